/*
 * Holds the multi-pane chart container's panel plumbing: it maps each panel location to its graph
 * pane, its MacroSet and its stored MacroSetInfo, and it keeps each set's data start and end times
 * in step with the chart manager. setDynamicData turns the loaded quote series into one
 * month-labelled DataTable holding every checked indicator across the nine sets. It also builds
 * per-month cross tables for the months selected in any panel, then hands these either to the data
 * source on the UI thread or to the chart manager. The quartile helpers enable or disable the
 * quartile tool from the chart type, the series count and the drawn point count. The remaining
 * helpers re-select the active panel, apply a line style to the visible panes, and switch window
 * redrawing off or on around bulk updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;

using CalveTor.UI.Controls.BC;
using CalveTor.UI.Base;
using CalveTor.UI.Module;
using EmChart;
using EmChart.ChartControl;
using CalveTor.UI.Controls;
using CalveTor.Data.DataPacket;


using CalveTor.UI.Module.Analysis;
using System.Drawing;
using BlockBrowser = CalveTor.UI.Module.Analysis.BlockBrowser;

namespace CalveTor.UI.ChartModel
{
    public partial class MacroChartContainter : ChartBase
    {
        /// <summary>
        /// Re-selects the settings button of the panel that is currently active in the stored
        /// layout by calling DoubleChartChanged with that button's name and a point one pixel
        /// inside its top-left corner. For example, a LeftRight layout whose stored choice is Right
        /// gives "rightset" at the right button's position.
        /// </summary>
        private void setCurMacorSet()
        {
            switch (macroDefalutData.DoubleChartType)
            {
                // Any layout value not listed below is handled like the single-chart layout.
                case DoubleChartType.None:
                default:
                    DoubleChartChanged("chartset", new Point(chartSet_btn.Left + 1, chartSet_btn.Top + 1));
                    break;
                case DoubleChartType.LeftRight:
                    // CurrentSelectSetDic must already hold an entry for the current layout, since
                    // the indexer throws on a missing key.
                    if (this.MacroDefalutData.CurrentSelectSetDic[DoubleChartType.LeftRight] == PanelLoc.Left)
                        DoubleChartChanged("leftset", new Point(leftSet_btn.Left + 1, leftSet_btn.Top + 1));
                    else
                        DoubleChartChanged("rightset", new Point(rightSet_btn.Left + 1, rightSet_btn.Top + 1));
                    break;
                case DoubleChartType.UpDown:
                    if (this.MacroDefalutData.CurrentSelectSetDic[DoubleChartType.UpDown] == PanelLoc.Up)
                        DoubleChartChanged("upset",  new Point(upSet_btn.Left + 1, upSet_btn.Top + 1));
                    else
                        DoubleChartChanged("downset", new Point(downSet_btn.Left + 1, downSet_btn.Top + 1));
                    break;
                case DoubleChartType.Four:
                    // In the four-pane layout, a stored location that is none of the four corners
                    // falls back to the upper-left pane.
                    switch (macroDefalutData.CurrentSelectSetDic[DoubleChartType.Four])
                    {
                        case PanelLoc.UpLeft:
                        default:
                            DoubleChartChanged("upleftset", new Point(upLeft_btn.Left + 1, upLeft_btn.Top + 1));
                            break;
                        case PanelLoc.UpRight:
                            DoubleChartChanged("uprightset", new Point(upRight_btn.Left + 1, upRight_btn.Top + 1));
                            break;
                        case PanelLoc.DownLeft:
                            DoubleChartChanged("downleftset", new Point(downLeft_btn.Left + 1, downLeft_btn.Top + 1));
                            break;
                        case PanelLoc.DownRight:
                            DoubleChartChanged("downrightset", new Point(downRight_btn.Left + 1, downRight_btn.Top + 1));
                            break;
                    }                   
                    break;
            }
        }
        /// <summary>
        /// 禁止面板绘图
        /// </summary>
        /// <param name="parent">当前面板</param>
        public static void SuspendDrawing(Control parent)
        {
            // WM_SETREDRAW with false makes the window skip painting until redrawing is switched
            // back on, so many changes can be made without flicker. Each call should be paired
            // with ResumeDrawing.
            SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
        }

        /// <summary>
        /// 允许绘图或重绘界面
        /// </summary>
        /// <param name="parent">当前面板</param>
        public static void ResumeDrawing(Control parent)
        {
            // Turning redraw back on does not paint what changed while it was off, so the Refresh
            // below forces a full repaint of the control and its children.
            SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
            parent.Refresh();
        }
        /// <summary>
        /// Fills unset bounds of a set's time range from the container's startTime and endTime
        /// members, lets the set recompute its range, and then publishes the result to the chart
        /// manager's per-panel start and end dictionaries.
        /// </summary>
        private void updateDataStartEndTime(MacroSet macroSet, PanelLoc panelLoc)
        {
            // A missing start, or a missing end, means the range is incomplete, so the start is
            // taken from the container.
            if (macroSet.SetInfo.DataStartDateTime == DateTime.MinValue || macroSet.SetInfo.DataEndDateTime == DateTime.MinValue)
                macroSet.SetInfo.DataStartDateTime = startTime;
            // DateTime.MaxValue is treated as an open end here, just like MinValue, and is
            // replaced by the container's end time.
            if (macroSet.SetInfo.DataEndDateTime == DateTime.MinValue || macroSet.SetInfo.DataEndDateTime == DateTime.MaxValue)
                macroSet.SetInfo.DataEndDateTime = endTime;
            // The set recalculates its own range before the values are read back, so the
            // dictionaries receive what the set decided and not the raw inputs.
            macroSet.UpdateDataStartEndTime();
            // MinValue never reaches the dictionaries, so a panel whose start is still unset keeps
            // its earlier entry.
            if (macroSet.SetInfo.DataStartDateTime != DateTime.MinValue)
                chartManger.StartDateTimeDic[panelLoc] = macroSet.SetInfo.DataStartDateTime;
            if (macroSet.SetInfo.DataEndDateTime != DateTime.MinValue)
                chartManger.EndDateTimeDic[panelLoc] = macroSet.SetInfo.DataEndDateTime;
        }
        /// <summary>
        /// Gives every one of the nine panel sets the same requested range, whether or not its
        /// panel is shown in the current layout.
        /// </summary>
        private  void initAllMacroSetDataTime(DateTime startTime, DateTime endTime)
        {
            initMacroSetDataTime(singleChartSet, PanelLoc.OnlyOne, startTime, endTime);
            initMacroSetDataTime(leftChartSet, PanelLoc.Left, startTime, endTime);
            initMacroSetDataTime(rightChartSet, PanelLoc.Right, startTime, endTime);
            initMacroSetDataTime(upChartSet, PanelLoc.Up, startTime, endTime);
            initMacroSetDataTime(downChartSet, PanelLoc.Down, startTime, endTime);
            initMacroSetDataTime(upLeftChartSet, PanelLoc.UpLeft, startTime, endTime);
            initMacroSetDataTime(upRightChartSet, PanelLoc.UpRight, startTime, endTime);
            initMacroSetDataTime(downLeftChartSet, PanelLoc.DownLeft, startTime, endTime);
            initMacroSetDataTime(downRightChartSet, PanelLoc.DownRight, startTime, endTime);       
        }
        /// <summary>
        /// Stores the requested range on the set and then normalises it through
        /// updateDataStartEndTime. For example, an end of MinValue becomes MaxValue here and is
        /// then replaced by the container's end time.
        /// </summary>
        private void initMacroSetDataTime(MacroSet macroSet,PanelLoc panelLoc, DateTime startTime, DateTime endTime)
        {
            if (startTime == DateTime.MinValue)
                startTime = DateTime.MinValue;
            if (endTime == DateTime.MinValue)
                endTime = DateTime.MaxValue;
            macroSet.SetInfo.DataStartDateTime = startTime;
                macroSet.SetInfo.DataEndDateTime = endTime;
            // The start and end parameters of this method only set the initial values; the
            // fallbacks inside updateDataStartEndTime read the container's own members.
            updateDataStartEndTime(macroSet, panelLoc);
        }
        /// <summary>
        /// Translates a panel location into the chart manager's pane for that slot.
        /// </summary>
        private GraphPane getPanelByLoc(PanelLoc panelLoc)
        {
            switch (panelLoc)
            { 
                case PanelLoc.OnlyOne:
                    return chartManger.MainPane;
                case PanelLoc.Left:
                    return chartManger.LeftGraphPane;
                case PanelLoc.Right:
                    return chartManger.RightGraphPane;
                case PanelLoc.Up:
                    return chartManger.UpGraphPane;
                case PanelLoc.Down:
                    return chartManger.DownGraphPane;
                case PanelLoc.UpLeft:
                    return chartManger.UpLeftGraphPane;
                case PanelLoc.UpRight:
                    return chartManger.UpRightGraphPane;
                case PanelLoc.DownLeft:
                    return chartManger.DownLeftGraphPane;
                case PanelLoc.DownRight:
                    return chartManger.DownRightGraphPane;
            }
            // A location outside the nine cases gets the main pane, so callers always receive a
            // pane.
            return chartManger.MainPane;
        }
        /// <summary>
        /// Same mapping as getPanelByLoc, but it returns the live MacroSet that owns the panel's
        /// indicators and selections.
        /// </summary>
        private MacroSet getMacroSetByPanelLoc(PanelLoc panelLoc)
        {
            switch (panelLoc)
            {
                case PanelLoc.OnlyOne:
                    return singleChartSet;
                case PanelLoc.Left:
                    return leftChartSet;
                case PanelLoc.Right:
                    return rightChartSet;
                case PanelLoc.Up:
                    return upChartSet;
                case PanelLoc.Down:
                    return downChartSet;
                case PanelLoc.UpLeft:
                    return upLeftChartSet;
                case PanelLoc.UpRight:
                    return upRightChartSet;
                case PanelLoc.DownLeft:
                    return downLeftChartSet;
                case PanelLoc.DownRight:
                    return downRightChartSet;
            }
            // A location outside the nine cases falls back to the single-chart set.
            return singleChartSet;
        }
        /// <summary>
        /// Returns the stored settings for a location from the default data. setIsQuartile reads
        /// the chart type from here rather than from the live set.
        /// </summary>
        private MacroSetInfo getMacroSetInfoByLoc(PanelLoc panelLoc)
        {
            switch (panelLoc)
            {
                case PanelLoc.OnlyOne:
                    return macroDefalutData.ChartSetInfo;
                case PanelLoc.Left:
                    return macroDefalutData.LeftChartSetInfo;
                case PanelLoc.Right:
                    return macroDefalutData.RightChartSetInfo;
                case PanelLoc.Up:
                    return macroDefalutData.UpChartSetInfo;
                case PanelLoc.Down:
                    return macroDefalutData.DownChartSetInfo;
                case PanelLoc.UpLeft:
                    return macroDefalutData.UpLeftChartSetInfo;
                case PanelLoc.UpRight:
                    return macroDefalutData.UpRightChartSetInfo;
                case PanelLoc.DownLeft:
                    return macroDefalutData.DownLeftChartSetInfo;
                case PanelLoc.DownRight:
                    return macroDefalutData.DownRightChartSetInfo;
            }
            return macroDefalutData.ChartSetInfo;
        }
        /// <summary>
        /// With isInit true, it also refreshes each panel's cross labels and data and then binds
        /// the new table through SetDataSource on the parent control's thread. Otherwise it keeps
        /// the table and gives it to the chart manager.
        /// </summary>
        private void setDynamicData(bool isInit = false, string tempGuid = null)
        {
            // Tables are built only for quote-sourced data (the local-debt editor's series). An
            // empty or null quote list leaves the existing table and cross data as they are.
            if (_source != Source.Quote && _source != Source.AllData)
                return;
            if (quoteList == null || quoteList.Count == 0)
            {
                return;
            }
            // The first column holds the month label; one column per distinct checked indicator
            // follows in the order collected below.
            DataTable dtSource = new DataTable();
            dtSource.Columns.Add("DateTime");
            // Cross tables are keyed by the same "yyyy-MM" text that labels the main rows.
            Dictionary<string, DataTable> crossDataTableDicSrouce = new Dictionary<string, DataTable>();
            // The indicator columns and area rows of every cross table come from the single-chart
            // set's lists, even for months that were selected in another panel.
            List<BlockBrowser.Node> earlyIndTreeNodeList = singleChartSet.CrossIndTreeNodeList;
            List<BlockBrowser.Node> newAreaTreeNodeList = singleChartSet.CrossAreaTreeNodeList;
            List<Item> markItemList = new List<Item>();
            List<string> nameList = new List<string>();
            // Collects the month chosen in any panel. Keys are the selected item's text, so the
            // lookup below only matches if that text uses the "yyyy-MM" format.
            Dictionary<string, bool> markCrossDateDic = new Dictionary<string, bool>();
            Item temp;
            temp = singleChartSet.SelectedDateTimeForReason;
            if (temp != null)
            {
                markCrossDateDic[temp.ItemText] = true;
            }
            temp = upChartSet.SelectedDateTimeForReason;
            if (temp != null)
            {
                markCrossDateDic[temp.ItemText] = true;
            }
            temp = downChartSet.SelectedDateTimeForReason;
            if (temp != null)
            {
                markCrossDateDic[temp.ItemText] = true;
            }
            temp = leftChartSet.SelectedDateTimeForReason;
            if (temp != null)
            {
                markCrossDateDic[temp.ItemText] = true;
            }
            temp = rightChartSet.SelectedDateTimeForReason;
            if (temp != null)
            {
                markCrossDateDic[temp.ItemText] = true;
            }
            temp = upLeftChartSet.SelectedDateTimeForReason;
            if (temp != null)
            {
                markCrossDateDic[temp.ItemText] = true;
            }
            temp = upRightChartSet.SelectedDateTimeForReason;
            if (temp != null)
            {
                markCrossDateDic[temp.ItemText] = true;
            }
            temp = downLeftChartSet.SelectedDateTimeForReason;
            if (temp != null)
            {
                markCrossDateDic[temp.ItemText] = true;
            }
            temp = downRightChartSet.SelectedDateTimeForReason;
            if (temp != null)
            {
                markCrossDateDic[temp.ItemText] = true;
            }
            // Columns are de-duplicated by indicator name, and the first set listing a name wins.
            // This matters because DataTable.Columns.Add throws when a column name is repeated.
            foreach (Item curItem in singleChartSet.IndicatorItemList)
            {
                if (curItem.Checked && !nameList.Contains(curItem.Name))
                {
                    nameList.Add(curItem.Name);
                    markItemList.Add(curItem);
                }
            }
            foreach (Item curItem in leftChartSet.IndicatorItemList)
            {
                if (curItem.Checked && !nameList.Contains(curItem.Name))
                {
                    nameList.Add(curItem.Name);
                    markItemList.Add(curItem);
                }
            }
            foreach (Item curItem in rightChartSet.IndicatorItemList)
            {
                if (curItem.Checked && !nameList.Contains(curItem.Name))
                {
                    nameList.Add(curItem.Name);
                    markItemList.Add(curItem);
                }
            }
            foreach (Item curItem in upChartSet.IndicatorItemList)
            {
                if (curItem.Checked && !nameList.Contains(curItem.Name))
                {
                    nameList.Add(curItem.Name);
                    markItemList.Add(curItem);
                }
            }
            foreach (Item curItem in downChartSet.IndicatorItemList)
            {
                if (curItem.Checked && !nameList.Contains(curItem.Name))
                {
                    nameList.Add(curItem.Name);
                    markItemList.Add(curItem);
                }
            }
            foreach (Item curItem in upLeftChartSet.IndicatorItemList)
            {
                if (curItem.Checked && !nameList.Contains(curItem.Name))
                {
                    nameList.Add(curItem.Name);
                    markItemList.Add(curItem);
                }
            }
            foreach (Item curItem in upRightChartSet.IndicatorItemList)
            {
                if (curItem.Checked && !nameList.Contains(curItem.Name))
                {
                    nameList.Add(curItem.Name);
                    markItemList.Add(curItem);
                }
            }
            foreach (Item curItem in downLeftChartSet.IndicatorItemList)
            {
                if (curItem.Checked && !nameList.Contains(curItem.Name))
                {
                    nameList.Add(curItem.Name);
                    markItemList.Add(curItem);
                }
            }
            foreach (Item curItem in downRightChartSet.IndicatorItemList)
            {
                if (curItem.Checked && !nameList.Contains(curItem.Name))
                {
                    nameList.Add(curItem.Name);
                    markItemList.Add(curItem);
                }
            }
            // The column order here fixes the index order used when each row is filled below.
            foreach (Item curItem in markItemList)
            {
                dtSource.Columns.Add(curItem.Name);
            }
            // The row dates are the union of the dates in every quote packet, with each date kept
            // once.
            List<DateTime> dateTimeList = new List<DateTime>();
            foreach (QuoteSeriesDataPacket quoteSeriesDataPacket in quoteList)
            {
                foreach (DateTime curDateTime in quoteSeriesDataPacket.DateList)
                {
                    if (!dateTimeList.Contains(curDateTime)) dateTimeList.Add(curDateTime);
                }
            }
            // Sorting and then reversing puts the newest date in the first row.
            dateTimeList.Sort();
            dateTimeList.Reverse();
            foreach (DateTime curDateTime in dateTimeList)
            {
                DataRow dataRow = dtSource.NewRow();
                // Only year and month are written, so two different days of the same month give
                // two rows with the same label.
                dataRow[0] = curDateTime.ToString("yyyy-MM");
                int index = 1;
                foreach (Item curItem in markItemList)
                {
                    // double.MaxValue marks "no value"; it stays when no packet exists for the
                    // indicator's OtherId, and it is written as an empty cell rather than a
                    // number.
                    double value = double.MaxValue;
                    if (indPacketDic.ContainsKey(curItem.OtherId))
                    {
                        value = indPacketDic[curItem.OtherId].GetValue(curItem.Code, curItem.OtherId, curDateTime);
                    }
                    string strValue = string.Empty;
                    if (value != double.MaxValue)
                        strValue = value.ToString();
                    dataRow[index] = strValue;
                    index++;
                }
                dtSource.Rows.Add(dataRow);
                // A cross table is built only for a month some panel selected, and only when the
                // current crossDataTableDic does not already hold that month. Because dates run
                // newest first, a second date in the same month overwrites the table built for the
                // later date.
                if (markCrossDateDic.ContainsKey(curDateTime.ToString("yyyy-MM")) && (crossDataTableDic==null||!crossDataTableDic.ContainsKey(curDateTime.ToString("yyyy-MM"))))
                {
                    // Each cross table has one row per area node and one column per indicator
                    // node, and every cell is looked up with the area's Code, the indicator's
                    // OtherId and the row date.
                    DataTable dt = new DataTable();
                    dt.Columns.Add("DateTime");
                    foreach (BlockBrowser.Node curIndNode in earlyIndTreeNodeList)
                    {
                        dt.Columns.Add(curIndNode.Id);
                    }
                    foreach (BlockBrowser.Node curAreaNode in newAreaTreeNodeList)
                    {
                        DataRow areaRow = dt.NewRow();
                        // The DateTime column of a cross table carries the area's display text,
                        // not a date.
                        areaRow["DateTime"] = curAreaNode.Text;
                        int areaIndex = 1;
                        foreach (BlockBrowser.Node curIndNode in earlyIndTreeNodeList)
                        {
                            double value = double.MaxValue;
                            if (indPacketDic.ContainsKey(curIndNode.OtherId))
                            {
                                value = indPacketDic[curIndNode.OtherId].GetValue(curAreaNode.Code, curIndNode.OtherId, curDateTime);
                            }
                            string strValue = string.Empty;
                            if (value != double.MaxValue)
                                strValue = value.ToString();
                            areaRow[areaIndex] = strValue;
                            areaIndex++;
                        }
                        dt.Rows.Add(areaRow);
                    }
                    crossDataTableDicSrouce[curDateTime.ToString("yyyy-MM")] = dt;
                }
            }
            // The previously kept table is cleared and disposed before it is replaced; in the
            // isInit branch the field then stays null.
            if (table != null)
            {
                table.Clear();
                table.Dispose();
                table = null;
            }
            // The cross tables are handed over before the per-panel cross labels and data are
            // rebuilt from them below.
            SetCrossDataDic(crossDataTableDicSrouce);
            if (isInit)
            {
                setCrossShowLabelList(PanelLoc.OnlyOne);//设置时间面板显示的列表值(表格，标签，交叉点)
                setCrossData(PanelLoc.OnlyOne);
                setCrossShowLabelList(PanelLoc.Up);//设置时间面板显示的列表值(表格，标签，交叉点)
                setCrossData(PanelLoc.Up);
                setCrossShowLabelList(PanelLoc.Down);//设置时间面板显示的列表值(表格，标签，交叉点)
                setCrossData(PanelLoc.Down);
                setCrossShowLabelList(PanelLoc.Left);//设置时间面板显示的列表值(表格，标签，交叉点)
                setCrossData(PanelLoc.Left);
                setCrossShowLabelList(PanelLoc.Right);//设置时间面板显示的列表值(表格，标签，交叉点)
                setCrossData(PanelLoc.Right);
                setCrossShowLabelList(PanelLoc.UpLeft);//设置时间面板显示的列表值(表格，标签，交叉点)
                setCrossData(PanelLoc.UpLeft);
                setCrossShowLabelList(PanelLoc.UpRight);//设置时间面板显示的列表值(表格，标签，交叉点)
                setCrossData(PanelLoc.UpRight);
                setCrossShowLabelList(PanelLoc.DownLeft);//设置时间面板显示的列表值(表格，标签，交叉点)
                setCrossData(PanelLoc.DownLeft);
                setCrossShowLabelList(PanelLoc.DownRight);//设置时间面板显示的列表值(表格，标签，交叉点)
                setCrossData(PanelLoc.DownRight);
                // Control.Invoke runs the binding on the thread that owns the parent control's
                // handle and blocks until it finishes, so this method may run on a worker thread.
                ParentControl.Invoke((MethodInvoker)delegate()
                {
                    SetDataSource(dtSource, tempGuid);
                });
            }
            else
            {
                // Without isInit the new table is kept in the field and passed straight to the
                // chart manager instead of the data source.
                table = dtSource;
                chartManger.SetDataTable(table);
            }
        }
        /// <summary>
        /// Decides whether the quartile option is offered for the current pane and keeps the pane's
        /// display flag in step. A refresh happens only when the shown state actually changes.
        /// </summary>
        private void setIsQuartile( ChartType chartType)
        {
            switch (chartType)
            {
                // These chart types never offer quartiles, so the option is disabled and any
                // quartile display is turned off.
                case ChartType.Pie:
                case ChartType.Cross:
                case ChartType.PointThread:
                case ChartType.Histogram:
                case ChartType.Range:
                case ChartType.TimeLine:
                case ChartType.PointLine:
                    tool.SetQuartileEnable(false);
                    if (CurGraphPane.isShowQuartile)
                    {
                        CurGraphPane.isShowQuartile = false;
                        chartManger.Refresh();
                    }
                    break;
                default:
                    // Quartiles are offered only when exactly one series is shown and the pane
                    // draws at least three points. For example, one series with two points
                    // disables the option, while one series with five points enables it.
                    if (CurSeriesInfoList != null && CurSeriesInfoList.Count == 1)
                    {
                        if (CurGraphPane.CurDrawPointCount() < 3)
                        {
                            tool.SetQuartileEnable(false);
                            if (CurGraphPane.isShowQuartile)
                            {
                                CurGraphPane.isShowQuartile = false;
                                chartManger.Refresh();
                            }
                        }
                        else
                        {
                            tool.SetQuartileEnable(true);
                            // The tool's selection and the pane's isQuartile flag both follow the
                            // saved IsQuartile setting.
                            tool.SetQuartileIsSelect(SetInfo.IsQuartile);
                            CurGraphPane.isQuartile = SetInfo.IsQuartile;
                            if (CurGraphPane.isShowQuartile != SetInfo.IsQuartile)
                            {
                                CurGraphPane.isShowQuartile = SetInfo.IsQuartile;
                                chartManger.Refresh();
                            }
                        }
                    }
                    else
                    {
                        tool.SetQuartileEnable(false);
                        if (CurGraphPane.isShowQuartile)
                        {
                            CurGraphPane.isShowQuartile = false;
                            chartManger.Refresh();
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Works like the ChartType overload but takes the chart type from the panel's stored
        /// settings and acts on that panel's pane. The series count, the saved IsQuartile value and
        /// the quartile tool are still the container's current ones.
        /// </summary>
        private void setIsQuartile(PanelLoc panelLoc)
        {
            ChartType innerChartType = getMacroSetInfoByLoc(panelLoc).ChartType;
            GraphPane innerGraphPane = getPanelByLoc(panelLoc);
            switch (innerChartType)
            {
                case ChartType.Pie:
                case ChartType.Cross:
                case ChartType.PointThread:
                case ChartType.Histogram:
                case ChartType.Range:
                case ChartType.TimeLine:
                case ChartType.PointLine:
                    tool.SetQuartileEnable(false);
                    if (innerGraphPane.isShowQuartile)
                    {
                        innerGraphPane.isShowQuartile = false;
                        chartManger.Refresh();
                    }
                    break;
                default:
                    if (CurSeriesInfoList != null && CurSeriesInfoList.Count == 1)
                    {
                        if (innerGraphPane.CurDrawPointCount() < 3)
                        {
                            tool.SetQuartileEnable(false);
                            if (innerGraphPane.isShowQuartile)
                            {
                                innerGraphPane.isShowQuartile = false;
                                chartManger.Refresh();
                            }
                        }
                        else
                        {
                            tool.SetQuartileEnable(true);
                            tool.SetQuartileIsSelect(SetInfo.IsQuartile);
                            innerGraphPane.isQuartile = SetInfo.IsQuartile;
                            if (innerGraphPane.isShowQuartile != SetInfo.IsQuartile)
                            {
                                innerGraphPane.isShowQuartile = SetInfo.IsQuartile;
                                chartManger.Refresh();
                            }
                        }
                    }
                    else
                    {
                        tool.SetQuartileEnable(false);
                        if (innerGraphPane.isShowQuartile)
                        {
                            innerGraphPane.isShowQuartile = false;
                            chartManger.Refresh();
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Applies the line style to each pane that the current layout shows, then redraws once
        /// after all of them are updated.
        /// </summary>
        private void SetCustomerChartLineStyle(int lineType)
        {
            switch (macroDefalutData.DoubleChartType)
            {
                case DoubleChartType.None:
                default:
                    UpdateCustomerLineStyle(chartManger.MainPane, lineType);
                    break;
                case DoubleChartType.LeftRight:
                    UpdateCustomerLineStyle(chartManger.LeftGraphPane, lineType);
                    UpdateCustomerLineStyle(chartManger.RightGraphPane, lineType);
                    break;
                case DoubleChartType.UpDown:
                    UpdateCustomerLineStyle(chartManger.UpGraphPane, lineType);
                    UpdateCustomerLineStyle(chartManger.DownGraphPane, lineType);
                    break;
                case DoubleChartType.Four:
                    UpdateCustomerLineStyle(chartManger.UpLeftGraphPane, lineType);
                    UpdateCustomerLineStyle(chartManger.UpRightGraphPane, lineType);
                    UpdateCustomerLineStyle(chartManger.DownLeftGraphPane, lineType);
                    UpdateCustomerLineStyle(chartManger.DownRightGraphPane, lineType);
                    break;
            }        
            chartManger.Refresh();
        }
    }
}
