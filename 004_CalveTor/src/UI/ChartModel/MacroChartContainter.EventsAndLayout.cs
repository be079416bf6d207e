/*
 * Handles the commands and setting changes raised by the toolbar and settings panels of a macro
 * chart container, redraws the chart, and lays out the toolbar, chart area, splitter, layout
 * buttons and settings panel. Most handlers first update SetInfo or CurMacroSet for the current
 * panel location, then call chartManger.DrawChart, then push the label count for that location
 * back with CurMacroSet.SetDataCount, then recompute axis spans with SetXYRSpan. A resize runs
 * SetClient, which calls LayOut, and then recomputes spans for each visible pane whose Y axis is
 * automatic. Dispose clears the events, disposes every owned child object, and detaches the data
 * packet handler from ConnectManager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using EmCore;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using EmGraph;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using EmChart;
using EmChart.ChartControl;

namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// 宏观图表容器图表
    /// </summary>
    public partial class MacroChartContainter : ChartBase
    {
        //相关事件
        public delegate void ExportHandler();//导出数据至excel
        /// <summary>
        /// Dispose sets this event and the other events declared here to null, which drops every
        /// subscriber when the container is disposed.
        /// </summary>
        public event ExportHandler Export;

        /// <summary>
        /// The meaning of saveType is decided by the subscriber; nothing here interprets the
        /// number.
        /// </summary>
        public delegate void SaveHandler(int saveType);
        public event SaveHandler Save;

        public delegate void MaxRestoreChangedHandler();//最大化或者还原
        public event MaxRestoreChangedHandler MaxRestoreChanged;

        public delegate void ReturnDataHandler();
        public event ReturnDataHandler ReturnDataEvent;

        public delegate void SaveImageWidthAndHeightHandler(int imageWidth, int imageHeight);

        public event SaveImageWidthAndHeightHandler SaveImageWidthAndHeight;

        #region 命令重写

        /// <summary>
        /// 设置终止时间
        /// </summary>
        /// <param name="dateTime"></param>
        private void Set_SetDataEndTime(DateTime dateTime)
        {
            // For the Cogency source, an end date on day 1 of a month becomes the last day of that
            // same month: adding one month and then subtracting one day turns the 1st of a 30-day
            // month into its 30th. Dates on any other day are kept as they are.
            if (_source == EmChart.ChartControl.Source.Cogency)//宏观不是到月份的最后一天 
            {
                if (dateTime.Day == 1)
                    dateTime = dateTime.AddMonths(1).AddDays(-1);
            }
            // The end date is stored in two places, the current macro settings and the manager's
            // per-location dictionary, so both see the same value before the redraw.
            CurMacroSet.SetInfo.DataEndDateTime = dateTime;
            chartManger.EndDateTimeDic[chartManger.CurPanelLoc] = dateTime;
            // The order matters: data tags are reset, the chart is redrawn, the quartile state is
            // refreshed for the chart type, and only then is the label count for this location
            // read back into the settings panel.
            ResetSeriesInfoDataTag(CurGraphPane, SetInfo, CurpanelLoc);
            chartManger.DrawChart();
            setIsQuartile(SetInfo.ChartType);
            CurMacroSet.SetDataCount(chartManger.LabelCountDic[chartManger.CurPanelLoc]);

            // Axis spans are recomputed last, after the redraw, so they are based on the new date
            // range.
            SetXYRSpan(CurGraphPane, SetInfo, CurMacroSet);
        }

        /// <summary>
        /// 交叉指标改变
        /// </summary>
        /// <param name="item"></param>
        /// <param name="panelLoc"></param>
        private void Set_CrossIndicatorCheckedChanged(Item item, PanelLoc panelLoc)
        {
            // Adds or removes one cross-section series in the current panel's
            // CurCrossSeriesInfoList. The adding branch returns early, without any redraw, when
            // the data source is being updated, when a series with the same Id as item.Name is
            // already listed, or when the chart type is a season type. Any exception is logged and
            // not rethrown, so the chart may be left partly updated.
            try
            {
                if (item.Checked)
                {
                    // Dynamic data is switched off before any of the early-return checks, so it
                    // stays off even when no series is added.
                    setDynamicData(false, null);
                    if (isUpdateDataSource)
                        return;
                    //是否已经在集合中
                    foreach (SeriesInfo info in CurCrossSeriesInfoList)
                    {
                        if (info.Id != item.Name)
                            continue;
                        return;
                    }

                    if (SetInfo.IsSeason(SetInfo.ChartType))
                        return;

                    // item.Name is passed both as the series id and as its third argument, and the
                    // item's display text is used as the series label. Colours are taken from the
                    // current colour list.
                    SeriesInfo seriesInfo = CreateCrossSeriesInfo(item.Name, item.ItemText, item.Name, SetInfo, CurColorList);
                    seriesInfo.SeasonType = GetSeasonType(CurMacroSet);
                    // A null item Tag gives an empty unit. Otherwise the unit is the Tag's string
                    // form.
                    seriesInfo.Unit = item.Tag == null ? "" : item.Tag.ToString();

                    // Pie and rose charts copy the pie label position into the series. Both the
                    // data-tag flag and the show-only-max/min flag are true unless that position
                    // is None.
                    if (SetInfo.ChartType == ChartType.Pie || SetInfo.ChartType == ChartType.Rose)
                    {
                        seriesInfo.IsShowDataTag = (SetInfo.PieDataPostion != EmChart.PieDataPostion.None);
                        seriesInfo.IsShowOnlyMaxMin = (SetInfo.PieDataPostion != EmChart.PieDataPostion.None);
                        seriesInfo.PieTagPostion = SetInfo.PieDataPostion;
                    }
                    else
                    {
                        // Any other chart type forces the pie label position back to None, so a
                        // pie-only setting does not stay in SetInfo after a switch to a non-pie
                        // chart.
                        if (SetInfo.PieDataPostion != EmChart.PieDataPostion.None)
                            SetInfo.PieDataPostion = EmChart.PieDataPostion.None;
                    }
                    CurCrossSeriesInfoList.Add(seriesInfo);
                }
                else
                {
                    // After a series is removed, the right Y axis state is recalculated from the
                    // remaining cross series, because the removed series may have been the only
                    // one that used it.
                    RemoveCrossSeriesInfo(item.Name);
                    SetY2AxiesStatusCross(CurMacroSet, CurGraphPane, CurCrossSeriesInfoList);
                }
                // Both branches that do not return early end here: the axis min/max/span is reset,
                // the data tags are reset, the chart is redrawn, the label count is read back, the
                // axis spans are recomputed, and the data-tag selection in the settings panel is
                // refreshed.
                ResetXYMinMaxSpan(CurGraphPane);
                ResetSeriesInfoDataTag(CurGraphPane, SetInfo, CurpanelLoc);
                chartManger.DrawChart();
                CurMacroSet.SetDataCount(chartManger.LabelCountDic[CurpanelLoc]);
                SetXYRSpan(CurGraphPane, SetInfo, CurMacroSet);
                CurMacroSet.SetDataTagSelectedStatus();
            }
            catch (Exception e)
            {
                // Errors are only written to the table log with the message and stack trace, so
                // the UI event never throws out of this handler.
                LogUtility.LogTableMessage("画图工具：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 交叉区域改变
        /// </summary>
        /// <param name="item"></param>
        /// <param name="panelLoc"></param>
        private void Set_CrossAreaCheckedChanged(Item item, PanelLoc panelLoc)
        {
            // The checked cross-area texts are copied from the settings of the given location to
            // the panel at that location, whether or not it is the current one. Only the current
            // location is redrawn right away.
            getPanelByLoc(panelLoc).CrossShowLabelList = getMacroSetByPanelLoc(panelLoc).CrossAreaCheckNodeTextDic;

            if (panelLoc == CurpanelLoc)
            {
                ResetSeriesInfoDataTag(CurGraphPane, SetInfo, CurpanelLoc);
                chartManger.DrawChart();
                // The label count is read from the dictionary entry for the current location after
                // the redraw, to match what was just drawn.
                CurMacroSet.SetDataCount(chartManger.LabelCountDic[CurpanelLoc]);
            }
        }

        /// <summary>
        /// 显示方式改变
        /// </summary>
        /// <param name="showDataType"></param>
        /// <param name="panelLoc"></param>
        private void Set_ShowDataTypeChanged(ShowDataType showDataType, PanelLoc panelLoc)
        {
            // For the Cogency source, when the changed panel is the current one and chart-type
            // switching is not active, the display type chooses the chart type: Cross uses
            // Contrast, while Historical, Total and any other value use Line. The toolbar defaults
            // are then refreshed from SetInfo.
            if (_source == EmChart.ChartControl.Source.Cogency)
            {
                if (panelLoc == CurpanelLoc)
                {
                    if (!SetInfo.IsSwitchChartType)
                    {
                        switch (showDataType)
                        {
                            case ShowDataType.Historical:
                                Tool_ChartChanged(ChartType.Line, false);
                                break;
                            case ShowDataType.Cross:
                                Tool_ChartChanged(ChartType.Contrast, false);
                                break;
                            case ShowDataType.Total:
                            default:
                                Tool_ChartChanged(ChartType.Line, false);
                                break;
                        }
                        tool.SetDefaultInfo(SetInfo);
                    }
                }
            }

            // The new display type is stored on the target panel for every location. Redrawing and
            // axis work below happen only for the current location.
            getPanelByLoc(panelLoc).ShowDataType = showDataType;

            if (panelLoc != CurpanelLoc)
                return;
            // In Cross mode the label list and the cross data are rebuilt, and the right Y axis
            // state is computed from the cross series list. Other modes compute it from the normal
            // series list, because the two modes draw different series collections.
            if (showDataType == ShowDataType.Cross)
            {
                setCrossShowLabelList(CurpanelLoc);
                //设置交叉数据
                setCrossData(CurpanelLoc);
                SetY2AxiesStatusCross(CurMacroSet, CurGraphPane, CurCrossSeriesInfoList);
            }
            else
                SetY2AxiesStatus(CurMacroSet, CurGraphPane, CurSeriesInfoList);
            chartManger.DrawChart();
            CurMacroSet.SetDataCount(chartManger.LabelCountDic[CurpanelLoc]);
            SetXYRSpan(CurGraphPane, SetInfo, CurMacroSet);
        }
        #endregion

        #region 系统参数改变

        /// <summary>
        /// Tick changes are ignored while the container is in template mode. Otherwise they are
        /// applied to the current pane, and any exception is logged.
        /// </summary>
        private void MacroRightChart_SetXyTick(string id)
        {
            try
            {
                if (isTemplate)
                    return;
                chartManger.SetXYTick(CurGraphPane, id, true);
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("画图工具：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 日期格式改变
        /// </summary>
        private void MacroRightChart_DateFormatChanged()
        {
            // Reapplies the X-axis date format stored in SetInfo to the current pane. It has no
            // template check or exception guard.
            chartManger.DateFormat(CurGraphPane, SetInfo.XYAxis.X_Format);
        }

        /// <summary>
        /// 宏观步长改变
        /// </summary>
        private void MacroRightChart_SetStepChanged(string type, double span, EmChart.DateUnit unit)
        {
            // As with tick changes, step changes are dropped in template mode and otherwise go
            // straight to the manager for the current pane.
            if (isTemplate)
                return;
            chartManger.SetAxisSpan(CurGraphPane, type, span, unit);
        }
        /// <summary>
        /// 宏观最大最小值改变
        /// </summary>
        private void MacroRightChart_SetMaxMinChanged(string type)
        {
            try
            {
                // Only the exact string "y" selects the left axis values. Any other type, such as
                // "yright", reads the right-axis span, max and min, so all three values always
                // come from the same axis.
                double step = type == "y" ? SetInfo.XYAxis.Y_Span : SetInfo.XYAxis.Y_R_Span;
                double max = type == "y" ? SetInfo.XYAxis.Y_Max : SetInfo.XYAxis.Y_R_Max;
                double min = type == "y" ? SetInfo.XYAxis.Y_Min : SetInfo.XYAxis.Y_R_Min;

                chartManger.SetAxisMaxMin(CurGraphPane, type, step, max, min, true, true);
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("画图工具：" + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// 宏观坐标轴重置
        /// </summary>
        /// <param name="type"></param>
        private void MacroRightChart_ResetChanged(string type)
        {
            try
            {
                // The manager resets the requested axis or grid on the pane first. Each branch
                // then copies the pane's reset values back into SetInfo, so the stored settings
                // match what is drawn.
                chartManger.ResetXYGrid(CurGraphPane, type);
                if (type == "x")
                {
                    // The X axis gets back the saved default format, the pane's current colour and
                    // the "xouter" line type. The data time range is then re-initialised from
                    // startTime and endTime for the manager's current location.
                    SetInfo.XYAxis.X_Format = xAxisFormat;
                    SetInfo.XYAxis.X_Color = CurGraphPane.XAxis.Color;
                    SetInfo.XYAxis.X_Line_Type = "xouter";

                    initMacroSetDataTime(CurMacroSet, chartManger.CurPanelLoc, startTime, endTime);
                }
                else if (type == "y")
                {
                    SetInfo.XYAxis.Y_Color = CurGraphPane.YAxis.Color;
                    SetInfo.XYAxis.Y_Line_Type = "youter";
                }
                else if (type == "yright")
                {
                    SetInfo.XYAxis.Y_R_Color = CurGraphPane.YAxis.Color;
                    SetInfo.XYAxis.Y_R_Line_Type = "yrightouter";
                }
                else if (type == "grid")
                {
                    // The grid colour stored in SetInfo is read from the X axis major grid of the
                    // pane.
                    SetInfo.XYAxis.Grid_Line_Color = ((EmChart.Axis)CurGraphPane.XAxis).MajorGrid.Color;
                }

                // Span recomputation and the redraw run for every type, including unknown strings
                // that matched no branch above.
                SetXYRSpan(CurGraphPane, SetInfo, CurMacroSet);
                chartManger.DrawChart();
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("画图工具：" + e.Message + e.StackTrace);
            }

        }


        #endregion

        #region 颜色选择

        /// <summary>
        /// The chosen target id is stored before the popup opens, because the shared ColorChanged
        /// handler uses it to decide what the colour applies to. The popup is created on first use
        /// only, so the handler is attached once, and it is shown at the bottom-left corner of the
        /// rectangle that was clicked.
        /// </summary>
        private void Tool_ColorSelected(string id, Rectangle rect)
        {
            curColorSelectedId = id;
            int bottom = rect.Bottom;
            if (colorPopupWindow == null)
            {
                colorPopupWindow = new PopupWindow();
                colorPopupWindow.ColorChanged += ColorPopupWindow_ColorChanged;
            }
            colorPopupWindow.Show(ParentControl, new Point(rect.Left, bottom));
        }

        /// <summary>
        /// 宏观颜色选择
        /// </summary>
        /// <param name="color"></param>
        private void ColorPopupWindow_ColorChanged(Color color)
        {
            try
            {
                // Each id chooses one target. Ids that match no case are ignored without error.
                // Chart and single-indicator colours pass true for fill and false for line. Axis
                // and grid colours are stored in SetInfo and then applied to the current pane.
                // Text colours change the font object returned by GetFont and then reapply it with
                // UpdateChartFont.
                switch (curColorSelectedId)
                {
                    case "chartset-fill":
                        SetCustomerChartColor(color, true);
                        break;
                    case "chartset-line":
                        SetCustomerChartColor(color, false);
                        break;
                    case "indset-fill":
                        SetColorForSigleIndicator(color, true);
                        break;
                    case "indset-line_fill":
                        SetColorForSigleIndicator(color, false);
                        break;
                    case "xyset-xcolor":
                        SetInfo.XYAxis.X_Color = color;
                        chartManger.SetXYGridColor(CurGraphPane, "x", color);
                        break;
                    case "xyset-ycolor":
                        SetInfo.XYAxis.Y_Color = color;
                        chartManger.SetXYGridColor(CurGraphPane, "y", color);
                        break;
                    case "xyset-yrightcolor":
                        SetInfo.XYAxis.Y_R_Color = color;
                        chartManger.SetXYGridColor(CurGraphPane, "yright", color);
                        break;
                    case "xyset-gridcolor":
                        SetInfo.XYAxis.Grid_Line_Color = color;
                        chartManger.SetXYGridColor(CurGraphPane, "grid", color);
                        break;
                    case "textset-fill":
                        GetFont().FillColor = color;
                        UpdateChartFont();
                        break;
                    case "textset-color":
                        GetFont().FontColor = color;
                        UpdateChartFont();
                        break;
                }
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("画图工具：" + e.Message + e.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// 背景重绘
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // The base background is drawn first, and then the whole client rectangle is filled
            // with the shared brush, which covers whatever the base drew inside that area.
            graphics.FillRectangle(BrushManager.Brush_246_246_246, ClientRectangle);
        }

        /// <summary>
        /// Layout is recomputed on every resize. Axis spans are refreshed only once default data
        /// exists, and then only for panes whose settings have automatic Y enabled, so manual Y
        /// ranges are left unchanged. The first pane of each layout is used without a null check.
        /// The other panes are checked for null before use.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetClient();

            if (macroDefalutData == null)
                return;

            switch (macroDefalutData.DoubleChartType)
            {
                case DoubleChartType.None:
                    if (singleChartSet.SetInfo.XYAxis.Y_IsAuto)
                        SetXYRSpan(chartManger.MainPane, singleChartSet.SetInfo, singleChartSet);
                    break;
                case DoubleChartType.LeftRight:
                    if (leftChartSet.SetInfo.XYAxis.Y_IsAuto)
                        SetXYRSpan(chartManger.LeftGraphPane, leftChartSet.SetInfo, leftChartSet);
                    if (chartManger.RightGraphPane != null && rightChartSet.SetInfo.XYAxis.Y_IsAuto)
                        SetXYRSpan(chartManger.RightGraphPane, rightChartSet.SetInfo, rightChartSet);
                    break;
                case DoubleChartType.UpDown:
                    if (upChartSet.SetInfo.XYAxis.Y_IsAuto)
                        SetXYRSpan(chartManger.UpGraphPane, upChartSet.SetInfo, upChartSet);
                    if (chartManger.DownGraphPane != null && downChartSet.SetInfo.XYAxis.Y_IsAuto)
                        SetXYRSpan(chartManger.DownGraphPane, downChartSet.SetInfo, downChartSet);
                    break;
                case DoubleChartType.Four:
                    if (upLeftChartSet.SetInfo.XYAxis.Y_IsAuto)
                        SetXYRSpan(chartManger.UpLeftGraphPane, upLeftChartSet.SetInfo, upLeftChartSet);
                    if (chartManger.UpRightGraphPane != null && upRightChartSet.SetInfo.XYAxis.Y_IsAuto)
                        SetXYRSpan(chartManger.UpRightGraphPane, upRightChartSet.SetInfo, upRightChartSet);
                    if (chartManger.DownLeftGraphPane != null && downLeftChartSet.SetInfo.XYAxis.Y_IsAuto)
                        SetXYRSpan(chartManger.DownLeftGraphPane, downLeftChartSet.SetInfo, downLeftChartSet);
                    if (chartManger.DownRightGraphPane != null && downRightChartSet.SetInfo.XYAxis.Y_IsAuto)
                        SetXYRSpan(chartManger.DownRightGraphPane, downRightChartSet.SetInfo, downRightChartSet);
                    break;
            }
            
        }

        //设置图表控件位置
        void SetClient()
        {
            // Padding and splitter width are scaled through DPIHelper, so all positions below
            // follow the display scale.
            padding = CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(6);
            var spitWidth = CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(5);
            // In double mode the chart width does not subtract rightWidth. For example, with
            // padding 6, rightWidth 300 and Width 1000, the width is 982 in double mode and 682 in
            // single mode.
            var chartWidth = isDouble ? Width - 3 * padding : Width - 3 * padding - rightWidth;//单双状态图表宽度
            // The toolbar is given a DPI-scaled height of 95, or 0 when the container has no
            // height. It starts at the container's Left plus the padding.
            tool.ClientRectangle = new Rectangle(Left + padding, Top, chartWidth, Height > 0 ? CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(95) : 0);
            // With no usable width or height the chart is given a zero size. Otherwise it sits one
            // padding below the toolbar, as wide as the toolbar, with height equal to Height minus
            // the toolbar height minus three paddings. For example, 600 - 95 - 18 gives 487.
            if (Width <=0  || Height <= 0)
                chartManger.SetSizeAndLocation(tool.Left, tool.Bottom + padding, 0, 0);
            else
                chartManger.SetSizeAndLocation(tool.Left, tool.Bottom + padding, tool.Width//单双状态图表宽度
                    , Height - tool.Height - 3 * padding);
            // The splitter sits 1 pixel to the right of the toolbar, spans down to Height minus
            // two paddings minus 1, and has zero height when the container has no height.
            _vSplit.ClientRectangle = new Rectangle(tool.Right + 1, tool.Top, spitWidth, Height > 0 ? Height - 2 * padding - 1  : 0);

            LayOut();
        }

        /// <summary>
        /// Every layout button and settings panel is first hidden by giving it an empty rectangle
        /// and removing it from Charts. Only the buttons for the current layout and the one panel
        /// named by curUpOrDown are then added back and placed to the right of the splitter.
        /// </summary>
        private void LayOut()
        {
            int right = _vSplit.Right + 1;
            Rectangle rect = new Rectangle(0, 0, 0, 0);
            chartSet_btn.ClientRectangle = rect;
            leftSet_btn.ClientRectangle = rect;
            rightSet_btn.ClientRectangle = rect;
            upSet_btn.ClientRectangle = rect;
            downSet_btn.ClientRectangle = rect;
            upLeft_btn.ClientRectangle = rect;
            upRight_btn.ClientRectangle = rect;
            downLeft_btn.ClientRectangle = rect;
            downRight_btn.ClientRectangle = rect;

            singleChartSet.ClientRectangle = rect;
            upChartSet.ClientRectangle = rect;
            downChartSet.ClientRectangle = rect;
            leftChartSet.ClientRectangle = rect;
            rightChartSet.ClientRectangle = rect;
            upLeftChartSet.ClientRectangle = rect;
            upRightChartSet.ClientRectangle = rect;
            downLeftChartSet.ClientRectangle = rect;
            downRightChartSet.ClientRectangle = rect;

            // Each remove is guarded with Contains, so running LayOut repeatedly never leaves
            // duplicates in Charts when the items are added again below.
            if (Charts.Contains(chartSet_btn))
                Charts.Remove(chartSet_btn);
            if (Charts.Contains(upSet_btn))
                Charts.Remove(upSet_btn);
            if (Charts.Contains(downSet_btn))
                Charts.Remove(downSet_btn);
            if (Charts.Contains(leftSet_btn))
                Charts.Remove(leftSet_btn);
            if (Charts.Contains(rightSet_btn))
                Charts.Remove(rightSet_btn);
            if (Charts.Contains(upLeft_btn))
                Charts.Remove(upLeft_btn);
            if (Charts.Contains(upRight_btn))
                Charts.Remove(upRight_btn);
            if (Charts.Contains(downLeft_btn))
                Charts.Remove(downLeft_btn);
            if (Charts.Contains(downRight_btn))
                Charts.Remove(downRight_btn);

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

            int top = 0;
            // Without default data no layout buttons are added, and top stays 0, so the settings
            // panel starts at the top edge.
            if (macroDefalutData != null)
            switch (macroDefalutData.DoubleChartType)
            {
                case DoubleChartType.None:
                    Charts.Add(chartSet_btn);
                    chartSet_btn.ClientRectangle = new Rectangle(right, tool.Top, rightWidth, Height > 0 ? CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(35) : 0);
                    // The settings panel starts 12 DPI-scaled units below the button row, whatever
                    // the layout.
                    top = chartSet_btn.Bottom + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(12);
                    break;
                case DoubleChartType.LeftRight:
                    Charts.Add(leftSet_btn);
                    Charts.Add(rightSet_btn);
                    // The buttons share rightWidth by integer division, and each following button
                    // starts 1 pixel after the previous one. With rightWidth 300, two buttons are
                    // 150 wide each; in the four-pane case each is 75 wide.
                    leftSet_btn.ClientRectangle = new Rectangle(right, tool.Top, rightWidth / 2,  Height > 0 ? CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(35):0);
                    rightSet_btn.ClientRectangle = new Rectangle(leftSet_btn.Right+1, leftSet_btn.Top, leftSet_btn.Width, leftSet_btn.Height);
                    top = leftSet_btn.Bottom + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(12);
                    break;
                case DoubleChartType.UpDown:
                    Charts.Add(upSet_btn);
                    Charts.Add(downSet_btn);
                    upSet_btn.ClientRectangle = new Rectangle(right, tool.Top, rightWidth / 2, Height > 0 ? CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(35) : 0);
                    downSet_btn.ClientRectangle = new Rectangle(upSet_btn.Right+1, upSet_btn.Top, upSet_btn.Width, upSet_btn.Height);
                    top = upSet_btn.Bottom + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(12);
                    break;
                case DoubleChartType.Four:
                    Charts.Add(upLeft_btn);
                    Charts.Add(upRight_btn);
                    Charts.Add(downLeft_btn);
                    Charts.Add(downRight_btn);
                    upLeft_btn.ClientRectangle = new Rectangle(right, tool.Top, rightWidth / 4, Height > 0 ? CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(35) : 0);
                    upRight_btn.ClientRectangle = new Rectangle(upLeft_btn.Right+1, upLeft_btn.Top, upLeft_btn.Width, upLeft_btn.Height);
                    downLeft_btn.ClientRectangle = new Rectangle(upRight_btn.Right+1, upRight_btn.Top, upRight_btn.Width, upRight_btn.Height);
                    downRight_btn.ClientRectangle = new Rectangle(downLeft_btn.Right+1, downLeft_btn.Top, downLeft_btn.Width, downLeft_btn.Height);
                    top = upLeft_btn.Bottom + CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(12);
                    break;
            }
            // The panel is rightWidth wide and Height minus a DPI-scaled 59 tall, or 0 tall when
            // the container has no height.
            Rectangle setPanelRect = new Rectangle(right, top, rightWidth, Height > 0 ? Height - CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(59): 0);
            // The panel is chosen by curUpOrDown alone, not by the layout type. "chartset" and any
            // unknown value show the single-chart panel.
            switch (curUpOrDown)
            {
                case "upset":
                    if (!Charts.Contains(upChartSet))
                        Charts.Add(upChartSet);
                    upChartSet.ClientRectangle = setPanelRect;
                    break;
                case "downset":
                    if (!Charts.Contains(downChartSet))
                        Charts.Add(downChartSet);
                    downChartSet.ClientRectangle = setPanelRect;
                    break;
                case "leftset":
                    if (!Charts.Contains(leftChartSet))
                        Charts.Add(leftChartSet);
                    leftChartSet.ClientRectangle = setPanelRect;
                    break;
                case "rightset":
                    if (!Charts.Contains(rightChartSet))
                        Charts.Add(rightChartSet);
                    rightChartSet.ClientRectangle = setPanelRect;
                    break;
                case "upleftset":
                    if (!Charts.Contains(upLeftChartSet))
                        Charts.Add(upLeftChartSet);
                    upLeftChartSet.ClientRectangle = setPanelRect;
                    break;
                case "uprightset":
                    if (!Charts.Contains(upRightChartSet))
                        Charts.Add(upRightChartSet);
                    upRightChartSet.ClientRectangle = setPanelRect;
                    break;
                case "downleftset":
                    if (!Charts.Contains(downLeftChartSet))
                        Charts.Add(downLeftChartSet);
                    downLeftChartSet.ClientRectangle = setPanelRect;
                    break;
                case "downrightset":
                    if (!Charts.Contains(downRightChartSet))
                        Charts.Add(downRightChartSet);
                    downRightChartSet.ClientRectangle = setPanelRect;
                    break;
                case "chartset":
                default:
                    if (!Charts.Contains(singleChartSet))
                        Charts.Add(singleChartSet);
                    singleChartSet.ClientRectangle = setPanelRect;
                    break;
            }
        }

        /// <summary>
        /// The base Dispose runs first. Then the events are cleared and each owned object is
        /// disposed and set to null. The null checks let a second call skip objects that are
        /// already released.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            Export = null;
            Save = null;
            MaxRestoreChanged = null;
            ReturnDataEvent = null;

            SaveImageWidthAndHeight = null;

            if (colorPopupWindow != null)
            {
                // The popup's handler is detached before the popup is disposed, so the popup keeps
                // no reference back to this container.
                colorPopupWindow.ColorChanged -= ColorPopupWindow_ColorChanged;
                colorPopupWindow.Dispose();
                colorPopupWindow = null;
            }
            
            if (rowYearDict != null)
            {
                rowYearDict.Clear();
                rowYearDict = null;
            }

            if (chartManger != null)
            {
                chartManger.Dispose();
                chartManger = null;
            }

            //图表属性按钮
            if (chartSet_btn != null)
            {
                chartSet_btn.Dispose();
                chartSet_btn = null;
            }

            if (leftSet_btn != null)
            {
                leftSet_btn.Dispose();
                leftSet_btn = null;
            }
            if (rightSet_btn != null)
            {
                rightSet_btn.Dispose();
                rightSet_btn = null;
            }
            if (upSet_btn != null)
            {
                upSet_btn.Dispose();
                upSet_btn = null;
            }
            if (downSet_btn != null)
            {
                downSet_btn.Dispose();
                downSet_btn = null;
            }
            if (upLeft_btn != null)
            {
                upLeft_btn.Dispose();
                upLeft_btn = null;
            }
            if (upRight_btn != null)
            {
                upRight_btn.Dispose();
                upRight_btn = null;
            }
            if (downLeft_btn != null)
            {
                downLeft_btn.Dispose();
                downLeft_btn = null;
            }
            if (downRight_btn != null)
            {
                downRight_btn.Dispose();
                downRight_btn = null;
            }
            
            if (singleChartSet != null)
            {
                singleChartSet.Dispose();
                singleChartSet = null;
            }
            if (upChartSet != null)
            {
                upChartSet.Dispose();
                upChartSet = null;
            }
            if (downChartSet != null)
            {
                downChartSet.Dispose();
                downChartSet = null;
            }
            if (leftChartSet != null)
            {
                leftChartSet.Dispose();
                leftChartSet = null;
            }
            if (rightChartSet != null)
            {
                rightChartSet.Dispose();
                rightChartSet = null;
            }
            if (upLeftChartSet != null)
            {
                upLeftChartSet.Dispose();
                upLeftChartSet = null;
            }
            if (upRightChartSet != null)
            {
                upRightChartSet.Dispose();
                upRightChartSet = null;
            }
            if (downLeftChartSet != null)
            {
                downLeftChartSet.Dispose();
                downLeftChartSet = null;
            }
            if (downRightChartSet != null)
            {
                downRightChartSet.Dispose();
                downRightChartSet = null;
            }
            // The data packet handler is removed from the instance returned by
            // ConnectManager.CreateInstance, without any condition, even after the chart manager
            // has been released.
            ConnectManager.CreateInstance().DataPacketReceived -= MacroChartManager_DataPacketReceived;
        }
    }
}
