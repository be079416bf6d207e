/*
 * Selects which chart panel of a single, two-panel or four-panel layout is current, rebuilds and
 * redraws the chart for the undo tool action, resets one panel to default settings, and passes
 * tool events on to the chart manager. DoubleChartChanged leaves at most one of the nine panel
 * chart sets in Charts. It records the chosen panel in both macroDefalutData.CurrentSelectSetDic
 * and chartManger.CurPanelLoc, and recolours the panel buttons. curUpOrDown holds the id of the
 * last chosen panel so that choosing it again is ignored, and curDateTime is shared by the two
 * undo methods. clearSinglePanel replaces a panel's settings with those of a freshly built
 * MacroDefalutData and reapplies style, series, cross data and axis spans to its pane, with extra
 * cross-section resets when the source is WindIndicator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EmChart;
using EmChart.ChartControl;
using EmChart.Graph;
using EmChart.Graph.CustomerShape;
using EmCore;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.ChartModel
{
    public partial class MacroChartContainter : ChartBase
    {
        /// <summary>
        /// p is tested against the client rectangle of the button that matches id. A point outside
        /// that button only changes which chart set is in Charts, and leaves the selection, button
        /// colours and curUpOrDown as they were. WindIndicator skips the hit test, so the selection
        /// is always applied there. For example, id "leftset" with p inside leftSet_btn while
        /// curUpOrDown is "rightset" selects PanelLoc.Left, highlights leftSet_btn, greys
        /// rightSet_btn and runs LayOut.
        /// </summary>
        private void DoubleChartChanged(string id, Point p)
        {
            // All nine panel chart sets are taken out first, so after the switch Charts holds only
            // the set that belongs to id.
            if (Charts.Contains(singleChartSet))
                Charts.Remove(singleChartSet);

            if (Charts.Contains(upChartSet))
                Charts.Remove(upChartSet);

            if (Charts.Contains(downChartSet))
                Charts.Remove(downChartSet);

            if (Charts.Contains(leftChartSet))
                Charts.Remove(leftChartSet);

            if (Charts.Contains(rightChartSet))
                Charts.Remove(rightChartSet);

            if (Charts.Contains(upLeftChartSet))
                Charts.Remove(upLeftChartSet);

            if (Charts.Contains(upRightChartSet))
                Charts.Remove(upRightChartSet);

            if (Charts.Contains(downLeftChartSet))
                Charts.Remove(downLeftChartSet);

            if (Charts.Contains(downRightChartSet))
                Charts.Remove(downRightChartSet);

            // Choosing the current panel again under WindIndicator returns early inside the
            // switch, before the reset that follows it. This block is therefore the only cross or
            // indicator reset that runs in that case.
            if (curUpOrDown == id)
            {
                // With Cross display the cross set is reset; any other ShowDataType resets the
                // indicator set.
                if (_source == EmChart.ChartControl.Source.WindIndicator)
                {
                    if (SetInfo.ShowDataType == ShowDataType.Cross)
                        CurMacroSet.ResetCrossSet();
                    else
                        CurMacroSet.ResetIndicatorSet();
                }
            }

            // Each case adds its chart set before any check. The early returns below therefore
            // still leave that set in Charts.
            switch (id)
            {
                // Single layout: stored under DoubleChartType.None with PanelLoc.None, and it has
                // no sibling button to grey out.
                case "chartset"://单图
                    Charts.Add(singleChartSet);
                    // The selection is applied only when the point falls on this button, or always
                    // under WindIndicator.
                    if (chartSet_btn.ClientRectangle.Contains(p) || _source == EmChart.ChartControl.Source.WindIndicator)
                    {
                        // Choosing the panel that is already selected stops here. The trailing
                        // reset and setIsQuartile call are skipped as well.
                        if (curUpOrDown == id)
                            return;

                        // The layout's entry in CurrentSelectSetDic and chartManger.CurPanelLoc
                        // are both set to the same panel, so the two agree.
                        macroDefalutData.CurrentSelectSetDic[DoubleChartType.None] = PanelLoc.None;
                        chartManger.CurPanelLoc = PanelLoc.None;
                        curUpOrDown = id;
                        // The chosen button gets the Brush_255_255_255 text and the 249_107_39
                        // fill and border.
                        chartSet_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
                        chartSet_btn.FillPathBrush = BrushManager.Brush_249_107_39;
                        chartSet_btn.BoderPen = PenManager.Pen_249_107_39;

                        // The tool is loaded with this panel's stored settings, and SetXYRSpan
                        // then applies the same info to the main pane and this chart set.
                        tool.SetDefaultInfo(macroDefalutData.ChartSetInfo);
                        SetXYRSpan(chartManger.MainPane, macroDefalutData.ChartSetInfo, singleChartSet);

                        // For season chart types, the item check states of the chart set are also
                        // refreshed.
                        if (singleChartSet.SetInfo.IsSeason(singleChartSet.SetInfo.ChartType))
                        {
                            singleChartSet.UpdateCheckedStatus();
                        }

                        // LayOut runs last, once the brushes and settings have changed.
                        LayOut();
                    }
                    break;
                // Up/down layout, two buttons under the UpDown key: the chosen one is highlighted
                // and the other is set back to the 51_51_51 text, 238_238_238 fill and border
                // brushes.
                case "upset"://上下
                    // Added before the hit test, so the upper set stays in Charts even when the
                    // click misses the button.
                    Charts.Add(upChartSet);
                    if (upSet_btn.ClientRectangle.Contains(p) || _source == EmChart.ChartControl.Source.WindIndicator)
                    {
                        if (curUpOrDown == id)
                            return;

                        macroDefalutData.CurrentSelectSetDic[DoubleChartType.UpDown] = PanelLoc.Up;
                        chartManger.CurPanelLoc = PanelLoc.Up;
                        curUpOrDown = id;
                        upSet_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
                        upSet_btn.FillPathBrush = BrushManager.Brush_249_107_39;
                        upSet_btn.BoderPen = PenManager.Pen_249_107_39;

                        downSet_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        downSet_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        downSet_btn.BoderPen = PenManager.Pen_238_238_238;

                        tool.SetDefaultInfo(macroDefalutData.UpChartSetInfo);
                        SetXYRSpan(chartManger.UpGraphPane, macroDefalutData.UpChartSetInfo, upChartSet);

                        if (upChartSet.SetInfo.IsSeason(upChartSet.SetInfo.ChartType))
                        {
                            upChartSet.UpdateCheckedStatus();
                        }

                        LayOut();
                    }
                    break;
                // Mirror of the up case: down is highlighted and up is greyed, still under
                // DoubleChartType.UpDown.
                case "downset":
                    Charts.Add(downChartSet);
                    if (downSet_btn.ClientRectangle.Contains(p) || _source == EmChart.ChartControl.Source.WindIndicator)
                    {
                        if (curUpOrDown == id)
                            return;

                        macroDefalutData.CurrentSelectSetDic[DoubleChartType.UpDown] = PanelLoc.Down;
                        chartManger.CurPanelLoc = PanelLoc.Down;
                        curUpOrDown = id;
                        downSet_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
                        downSet_btn.FillPathBrush = BrushManager.Brush_249_107_39;
                        downSet_btn.BoderPen = PenManager.Pen_249_107_39;

                        upSet_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        upSet_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        upSet_btn.BoderPen = PenManager.Pen_238_238_238;

                        tool.SetDefaultInfo(macroDefalutData.DownChartSetInfo);
                        SetXYRSpan(chartManger.DownGraphPane, macroDefalutData.DownChartSetInfo, downChartSet);

                        if (downChartSet.SetInfo.IsSeason(downChartSet.SetInfo.ChartType))
                        {
                            downChartSet.UpdateCheckedStatus();
                        }

                        LayOut();
                    }
                    break;
                // Left and right share the LeftRight key, so choosing either one overwrites the
                // other's entry in CurrentSelectSetDic.
                case "leftset":
                    Charts.Add(leftChartSet);
                    if (leftSet_btn.ClientRectangle.Contains(p) || _source == EmChart.ChartControl.Source.WindIndicator)
                    {
                        if (curUpOrDown == id)
                            return;

                        macroDefalutData.CurrentSelectSetDic[DoubleChartType.LeftRight] = PanelLoc.Left;
                        chartManger.CurPanelLoc = PanelLoc.Left;
                        curUpOrDown = id;
                        leftSet_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
                        leftSet_btn.FillPathBrush = BrushManager.Brush_249_107_39;
                        leftSet_btn.BoderPen = PenManager.Pen_249_107_39;

                        rightSet_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        rightSet_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        rightSet_btn.BoderPen = PenManager.Pen_238_238_238;

                        tool.SetDefaultInfo(macroDefalutData.LeftChartSetInfo);
                        SetXYRSpan(chartManger.LeftGraphPane, macroDefalutData.LeftChartSetInfo, leftChartSet);

                        if (leftChartSet.SetInfo.IsSeason(leftChartSet.SetInfo.ChartType))
                        {
                            leftChartSet.UpdateCheckedStatus();
                        }

                        LayOut();
                    }
                    break;
                // Same steps as leftset, with the two buttons' roles swapped.
                case "rightset":
                    Charts.Add(rightChartSet);
                    if (rightSet_btn.ClientRectangle.Contains(p) || _source == EmChart.ChartControl.Source.WindIndicator)
                    {
                        if (curUpOrDown == id)
                            return;

                        macroDefalutData.CurrentSelectSetDic[DoubleChartType.LeftRight] = PanelLoc.Right;
                        chartManger.CurPanelLoc = PanelLoc.Right;
                        curUpOrDown = id;
                        rightSet_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
                        rightSet_btn.FillPathBrush = BrushManager.Brush_249_107_39;
                        rightSet_btn.BoderPen = PenManager.Pen_249_107_39;

                        leftSet_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        leftSet_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        leftSet_btn.BoderPen = PenManager.Pen_238_238_238;

                        tool.SetDefaultInfo(macroDefalutData.RightChartSetInfo);
                        SetXYRSpan(chartManger.RightGraphPane, macroDefalutData.RightChartSetInfo, rightChartSet);

                        if (rightChartSet.SetInfo.IsSeason(rightChartSet.SetInfo.ChartType))
                        {
                            rightChartSet.UpdateCheckedStatus();
                        }

                        LayOut();
                    }
                    break;
                // Each four-panel case highlights one button and greys the other three, all stored
                // under DoubleChartType.Four.
                case "upleftset":
                    Charts.Add(upLeftChartSet);
                    if (upLeft_btn.ClientRectangle.Contains(p) || _source == EmChart.ChartControl.Source.WindIndicator)
                    {
                        if (curUpOrDown == id)
                            return;

                        // Picking a corner replaces whichever corner was stored for the Four
                        // layout before.
                        macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] = PanelLoc.UpLeft;
                        chartManger.CurPanelLoc = PanelLoc.UpLeft;
                        curUpOrDown = id;
                        upLeft_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
                        upLeft_btn.FillPathBrush = BrushManager.Brush_249_107_39;
                        upLeft_btn.BoderPen = PenManager.Pen_249_107_39;

                        upRight_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        upRight_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        upRight_btn.BoderPen = PenManager.Pen_238_238_238;

                        downLeft_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        downLeft_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        downLeft_btn.BoderPen = PenManager.Pen_238_238_238;

                        downRight_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        downRight_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        downRight_btn.BoderPen = PenManager.Pen_238_238_238;
                        // Settings and axis spans come from the upper-left info and pane only.
                        tool.SetDefaultInfo(macroDefalutData.UpLeftChartSetInfo);
                        SetXYRSpan(chartManger.UpLeftGraphPane, macroDefalutData.UpLeftChartSetInfo, upLeftChartSet);

                        if (upLeftChartSet.SetInfo.IsSeason(upLeftChartSet.SetInfo.ChartType))
                        {
                            upLeftChartSet.UpdateCheckedStatus();
                        }

                        LayOut();
                    }
                    break;
                // Upper-right corner: same steps as upleftset with the upper-right info and pane.
                case "uprightset":
                    Charts.Add(upRightChartSet);
                    if (upRight_btn.ClientRectangle.Contains(p) || _source == EmChart.ChartControl.Source.WindIndicator)
                    {
                        if (curUpOrDown == id)
                            return;

                        macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] = PanelLoc.UpRight;
                        chartManger.CurPanelLoc = PanelLoc.UpRight;
                        curUpOrDown = id;
                        upRight_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
                        upRight_btn.FillPathBrush = BrushManager.Brush_249_107_39;
                        upRight_btn.BoderPen = PenManager.Pen_249_107_39;

                        upLeft_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        upLeft_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        upLeft_btn.BoderPen = PenManager.Pen_238_238_238;

                        downLeft_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        downLeft_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        downLeft_btn.BoderPen = PenManager.Pen_238_238_238;

                        downRight_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        downRight_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        downRight_btn.BoderPen = PenManager.Pen_238_238_238;
                        tool.SetDefaultInfo(macroDefalutData.UpRightChartSetInfo);
                        SetXYRSpan(chartManger.UpRightGraphPane, macroDefalutData.UpRightChartSetInfo, upRightChartSet);

                        if (upRightChartSet.SetInfo.IsSeason(upRightChartSet.SetInfo.ChartType))
                        {
                            upRightChartSet.UpdateCheckedStatus();
                        }

                        LayOut();
                    }
                    break;
                // Lower-left corner: same steps with the lower-left info and pane.
                case "downleftset":
                    Charts.Add(downLeftChartSet);
                    if (downLeft_btn.ClientRectangle.Contains(p) || _source == EmChart.ChartControl.Source.WindIndicator)
                    {
                        if (curUpOrDown == id)
                            return;

                        macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] = PanelLoc.DownLeft;
                        chartManger.CurPanelLoc = PanelLoc.DownLeft;
                        curUpOrDown = id;
                        downLeft_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
                        downLeft_btn.FillPathBrush = BrushManager.Brush_249_107_39;
                        downLeft_btn.BoderPen = PenManager.Pen_249_107_39;

                        upLeft_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        upLeft_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        upLeft_btn.BoderPen = PenManager.Pen_238_238_238;

                        upRight_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        upRight_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        upRight_btn.BoderPen = PenManager.Pen_238_238_238;

                        downRight_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        downRight_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        downRight_btn.BoderPen = PenManager.Pen_238_238_238;

                        tool.SetDefaultInfo(macroDefalutData.DownLeftChartSetInfo);
                        SetXYRSpan(chartManger.DownLeftGraphPane, macroDefalutData.DownLeftChartSetInfo, downLeftChartSet);

                        if (downLeftChartSet.SetInfo.IsSeason(downLeftChartSet.SetInfo.ChartType))
                        {
                            downLeftChartSet.UpdateCheckedStatus();
                        }

                        LayOut();
                    }
                    break;
                // Lower-right corner: same steps with the lower-right info and pane.
                case "downrightset":
                    Charts.Add(downRightChartSet);
                    if (downRight_btn.ClientRectangle.Contains(p) || _source == EmChart.ChartControl.Source.WindIndicator)
                    {
                        if (curUpOrDown == id)
                            return;

                        macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four] = PanelLoc.DownRight;
                        chartManger.CurPanelLoc = PanelLoc.DownRight;
                        curUpOrDown = id;
                        downRight_btn.FontSolidBrush = BrushManager.Brush_255_255_255;
                        downRight_btn.FillPathBrush = BrushManager.Brush_249_107_39;
                        downRight_btn.BoderPen = PenManager.Pen_249_107_39;

                        upLeft_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        upLeft_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        upLeft_btn.BoderPen = PenManager.Pen_238_238_238;

                        upRight_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        upRight_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        upRight_btn.BoderPen = PenManager.Pen_238_238_238;

                        downLeft_btn.FontSolidBrush = BrushManager.Brush_51_51_51;
                        downLeft_btn.FillPathBrush = BrushManager.Brush_238_238_238;
                        downLeft_btn.BoderPen = PenManager.Pen_238_238_238;

                        tool.SetDefaultInfo(macroDefalutData.DownRightChartSetInfo);
                        SetXYRSpan(chartManger.DownRightGraphPane, macroDefalutData.DownRightChartSetInfo, downRightChartSet);

                        if (downRightChartSet.SetInfo.IsSeason(downRightChartSet.SetInfo.ChartType))
                        {
                            downRightChartSet.UpdateCheckedStatus();
                        }

                        LayOut();
                    }
                    break;
                // An unknown id adds no chart set, so Charts is left with none of the nine sets.
                default:
                    break;
            }

            // Reached only when no early return happened. Under WindIndicator, the cross or
            // indicator set is reset again after the new panel has been selected.
            if (_source == EmChart.ChartControl.Source.WindIndicator)
            {
                if (SetInfo.ShowDataType == ShowDataType.Cross)
                    CurMacroSet.ResetCrossSet();
                else
                    CurMacroSet.ResetIndicatorSet();
            }
            setIsQuartile(SetInfo.ChartType);
        }

        /// <summary>
        /// Undo handler with a 600 ms debounce. It rebuilds the current layout through
        /// SigleDoubleSwap, reloads dynamic data and redraws. It then refreshes the data count for
        /// the current panel and reapplies quartile handling to every panel of the layout. Any
        /// exception is caught and logged with its message and stack trace, leaving the chart as
        /// far as the steps got.
        /// </summary>
        private void Tool_UnDo()
        {
            try
            {
                // curDateTime is updated before the check, so every call, ignored or not, restarts
                // the window. Calls at 0, 400 and 800 ms run only the first one, because each gap
                // is 400 ms.
                TimeSpan timeSpan = DateTime.Now.Subtract(this.curDateTime);
                this.curDateTime = DateTime.Now;
                if (timeSpan.TotalMilliseconds < 600)
                    return;

                // The current layout type is passed as both arguments, so the swap targets the
                // layout already in use.
                SigleDoubleSwap(macroDefalutData.DoubleChartType, macroDefalutData.DoubleChartType, true);

                //设置动态数据
                setDynamicData(false, null);

                chartManger.DrawChart();

                // Indexing LabelCountDic throws if CurPanelLoc has no entry, and the catch below
                // logs that case.
                CurMacroSet.SetDataCount(chartManger.LabelCountDic[chartManger.CurPanelLoc]);

                // Each panel of the layout is handled, then CurpanelLoc once more, so a four-panel
                // layout makes five setIsQuartile calls. None and any unlisted type handle only
                // CurpanelLoc.
                switch (macroDefalutData.DoubleChartType)
                {
                    case DoubleChartType.None:
                    default:
                        setIsQuartile(CurpanelLoc);
                        break;
                    case DoubleChartType.LeftRight:
                        setIsQuartile(PanelLoc.Left);
                        setIsQuartile(PanelLoc.Right);
                        setIsQuartile(CurpanelLoc);
                        break;
                    case DoubleChartType.UpDown:
                        setIsQuartile(PanelLoc.Up);
                        setIsQuartile(PanelLoc.Down);
                        setIsQuartile(CurpanelLoc);
                        break;
                    case DoubleChartType.Four:
                        setIsQuartile(PanelLoc.UpLeft);
                        setIsQuartile(PanelLoc.UpRight);
                        setIsQuartile(PanelLoc.DownLeft);
                        setIsQuartile(PanelLoc.DownRight);
                        setIsQuartile(CurpanelLoc);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The log prefix means drawing tool.
                LogUtility.LogTableMessage("画图工具：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same rebuild, dynamic data reload, redraw and data-count refresh as Tool_UnDo, but with
        /// no debounce and no setIsQuartile calls.
        /// </summary>
        private void ToolUnDo()
        {
            try
            {
                // The elapsed time is not checked here, but curDateTime is still reset. A
                // Tool_UnDo call that follows within 600 ms is therefore skipped.
                TimeSpan timeSpan = DateTime.Now.Subtract(this.curDateTime);
                this.curDateTime = DateTime.Now;
                this.SigleDoubleSwap(this.macroDefalutData.DoubleChartType, this.macroDefalutData.DoubleChartType, true);
                this.setDynamicData(false, null);
                this.chartManger.DrawChart();
                this.CurMacroSet.SetDataCount(this.chartManger.LabelCountDic[this.chartManger.CurPanelLoc]);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("画图工具：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns one panel to default settings and rebuilds its pane. Settings are read from
        /// macroSet, while drawing and series dictionaries are addressed through graphPane and
        /// panelLoc, so all three must refer to the same panel.
        /// </summary>
        private void clearSinglePanel(MacroSet macroSet, GraphPane graphPane, PanelLoc panelLoc, bool isRestFour = false)
        {
            // WindIndicator panes go back to plain chart display, and the switch-chart-type flag
            // is cleared.
            if (_source == Source.WindIndicator)
            {
                graphPane.ShowDataType = ShowDataType.Chart;
                macroSet.SetInfo.IsSwitchChartType = false;
            }

            // Line is written to the container's chartType field as well as to this panel's
            // settings.
            chartType = ChartType.Line;
            macroSet.SetInfo.ChartType = chartType;

            // Custom drawings are cleared using the old settings, before those settings are
            // replaced below.
            ClearCustomerDraw(graphPane, macroSet.SetInfo);


            if (macroSet.SetInfo.IsPie(macroSet.SetInfo.ChartType))
                macroSet.ResetPieDateComboxSelect();


            // A new MacroDefalutData supplies fresh default settings, and only the entry for
            // panelLoc is used.
            MacroDefalutData macro = new MacroDefalutData();

            // The default info for panelLoc is set on macroSet and stored back into
            // macroDefalutData, so both hold the same settings. PanelLoc.None and unlisted values
            // use the single-chart settings.
            macroSet.IsChangeTitle = false;
            switch (panelLoc)
            {
                case PanelLoc.None:
                default:
                    macroSet.SetInfo = macro.ChartSetInfo;
                    macroDefalutData.ChartSetInfo = macroSet.SetInfo;
                    break;
                case PanelLoc.Left:
                    macroSet.SetInfo = macro.LeftChartSetInfo;
                    macroDefalutData.LeftChartSetInfo = macroSet.SetInfo;
                    break;
                case PanelLoc.Right:
                    macroSet.SetInfo = macro.RightChartSetInfo;
                    macroDefalutData.RightChartSetInfo = macroSet.SetInfo;
                    break;
                case PanelLoc.Up:
                    macroSet.SetInfo = macro.UpChartSetInfo;
                    macroDefalutData.UpChartSetInfo = macroSet.SetInfo;
                    break;
                case PanelLoc.Down:
                    macroSet.SetInfo = macro.DownChartSetInfo;
                    macroDefalutData.DownChartSetInfo = macroSet.SetInfo;
                    break;
                case PanelLoc.UpLeft:
                    macroSet.SetInfo = macro.UpLeftChartSetInfo;
                    macroDefalutData.UpLeftChartSetInfo = macroSet.SetInfo;
                    break;
                case PanelLoc.UpRight:
                    macroSet.SetInfo = macro.UpRightChartSetInfo;
                    macroDefalutData.UpRightChartSetInfo = macroSet.SetInfo;
                    break;
                case PanelLoc.DownLeft:
                    macroSet.SetInfo = macro.DownLeftChartSetInfo;
                    macroDefalutData.DownLeftChartSetInfo = macroSet.SetInfo;
                    break;
                case PanelLoc.DownRight:
                    macroSet.SetInfo = macro.DownRightChartSetInfo;
                    macroDefalutData.DownRightChartSetInfo = macroSet.SetInfo;
                    break;
            }

            // The right Y axis is turned off on the new settings before they are handed to the
            // tool and the pane.
            macroSet.SetInfo.XYAxis.IsHasY2Axixs = false;
            tool.ResetSigleShowText(macroDefalutData.DoubleChartType);
            tool.SetDefaultInfo(macroSet.SetInfo);

            tool.SetChartTypeSelected();
            // From here on, every call on graphPane reads the replaced macroSet.SetInfo, so the
            // pane takes the default date format, graph objects, title and legend positions and
            // grid lines.
            chartManger.DateFormat(graphPane, macroSet.SetInfo.XYAxis.X_Format);

            //设置完整参数
            chartManger.AddGraphObjList(graphPane, macroSet.SetInfo.ArrowObjList, macroSet.SetInfo.BoxObjList, macroSet.SetInfo.BoxTextList, macroSet.SetInfo.LineObjList, macroSet.SetInfo.RoundedRectangleObjList, macroSet.SetInfo.RoundRectTextList, macroSet.SetInfo.LableObjList, macroSet.SetInfo.lableObjText);
            chartManger.TemplateStyle(graphPane, macroSet.SetInfo.titlePos, macroSet.SetInfo.legendPos, macroSet.SetInfo.XYAxis.Title, macroSet.SetInfo.XYAxis.SourceTitle);
            chartManger.TemplateGridLine(graphPane, macroSet.SetInfo.GridLineShowType_X, macroSet.SetInfo.GridLineShowType_Y, macroSet.SetInfo.XYAxis.IsHasY2Axixs, macroSet.SetInfo.XYAxis.X_Color, macroSet.SetInfo.XYAxis.Y_Color, macroSet.SetInfo.XYAxis.Y_R_Color, macroSet.SetInfo.XYAxis.Grid_Line_Color, false);

            // One tick call is made per axis line type: X, left Y and right Y.
            chartManger.SetXYTick(graphPane, macroSet.SetInfo.XYAxis.X_Line_Type, false);
            chartManger.SetXYTick(graphPane, macroSet.SetInfo.XYAxis.Y_Line_Type, false);
            chartManger.SetXYTick(graphPane, macroSet.SetInfo.XYAxis.Y_R_Line_Type, false);

            // Fonts are set by section key: title, data source, legend and axis.
            SetFont(graphPane, "标题", macroSet.SetInfo.TitleFont, false);
            SetFont(graphPane, "数据来源", macroSet.SetInfo.SourceTitleFont, false);
            SetFont(graphPane, "图例", macroSet.SetInfo.LegendFont, false);
            SetFont(graphPane, "坐标轴", macroSet.SetInfo.XYFont, false);

            //初始化数据
            chartManger.ReSet(panelLoc, GetColor(0));

            // After the chart manager reset for this panel, Reset returns the item list. Only
            // checked items become series, each with its unit taken from the item's Tag, or empty
            // when Tag is null.
            List<Item> items = macroSet.Reset();
            foreach (var item in items)
            {
                if (!item.Checked)
                    continue;

                SeriesInfo info = CreateSeriesInfo(item.Name, item.ItemText, item.Name, macroSet.SetInfo, GetColor(0));
                info.SeasonType = GetSeasonType(macroSet);
                info.Unit = item.Tag == null ? "" : item.Tag.ToString();
                chartManger.PanlSeriesInfoDict[panelLoc].Add(info);
            }

            //重置经济指标截面图中的横、纵坐标
            if (_source == Source.WindIndicator)
            {
                // Under WindIndicator, checked cross items likewise become cross series for this
                // panel. Other sources add no cross series here.
                List<Item> crossItems = macroSet.ResetCross();
                foreach (var item in crossItems)
                {
                    if (!item.Checked)
                        continue;

                    SeriesInfo info = CreateCrossSeriesInfo(item.Name, item.ItemText, item.Name, macroSet.SetInfo, GetColor(0));
                    info.Unit = item.Tag == null ? "" : item.Tag.ToString();
                    chartManger.CrossPnelSeriesInfoDict[panelLoc].Add(info);
                }
            }

            // Cross data, its label list and the startTime to endTime range are applied after both
            // series lists are filled.
            setCrossData(panelLoc);
            setCrossShowLabelList(panelLoc);

            initMacroSetDataTime(macroSet, panelLoc, startTime, endTime);

            // Title box, data tag selection, chart type and indicator set are refreshed on
            // macroSet from its new settings.
            macroSet.UpdataTitleBox(false);
            macroSet.SetDataTagSelectedStatus();
            macroSet.SetChartTypeForIndicatorSet();
            macroSet.ResetIndicatorSet();

   
            // Axes go back to automatic for the current layout, and SetXYRSpan then recomputes the
            // spans from the reset settings.
            chartManger.ResetXYToAuto(switchDoubleChartType(macroDefalutData.DoubleChartType));
            SetXYRSpan(graphPane, macroSet.SetInfo, macroSet);
            //计算刷新框的数据量

            if (table != null)
            {
                // The data count is recalculated only when table is set; otherwise the previous
                // count is kept.
                macroSet.SetDataCount(calRealDataCount(null, macroSet, false));

            }

        }

        /// <summary>
        /// Handles a selection change in the tool. Only the "season" id is acted on; any other id
        /// returns true. Index 0 picks PointHistogramAccumulate and any other index picks
        /// PointPieAccumulateSeason, so index 1 converts through MutiToSingle to
        /// PointPieAccumulateSeason.
        /// </summary>
        private bool Tool_SelectedChanged(string id, int index)
        {
            if (id == "season")
            {
                // Both branches make the same conversion, so the current chart type does not
                // change the outcome.
                if (SetInfo.ChartType == ChartType.PointHistogramAccumulate || SetInfo.ChartType == ChartType.PointPieAccumulateSeason)
                {
                    // If the conversion fails, ShowError gets the same chart type and false is
                    // returned to the caller.
                    var res = CurMacroSet.MutiToSingle(index == 0 ? ChartType.PointHistogramAccumulate : ChartType.PointPieAccumulateSeason);
                    if (!res)
                        ShowError(index == 0 ? ChartType.PointHistogramAccumulate : ChartType.PointPieAccumulateSeason);
                    return res;
                }
                else
                {
                    var res = CurMacroSet.MutiToSingle(index == 0 ? ChartType.PointHistogramAccumulate : ChartType.PointPieAccumulateSeason);
                    if (!res)
                        ShowError(index == 0 ? ChartType.PointHistogramAccumulate : ChartType.PointPieAccumulateSeason);
                    return res;
                }
            }
            return true;
        }

        /// <summary>
        /// Passes the chosen shape straight to the chart manager.
        /// </summary>
        private void Tool_DrawCustomerShape(Shape shapeType)
        {
            chartManger.DrawCustomerShape(shapeType);
        }
    }
}
