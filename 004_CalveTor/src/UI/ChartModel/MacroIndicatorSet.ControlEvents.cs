/*
 * Turns events from the chart's settings panel into changes on setInfo, plus raised events and
 * calls to LayOut. There are two parallel paths. listChart edits IndiatorSetInfoDict, and
 * crossTreeChart, used when ShowDataType is CROSSSINGTCU, edits CrossIndiatorSetInfoDict; both
 * find the entry being edited through GetId(). Selection handlers copy an entry's settings into
 * the editor controls, and the combo handlers write the controls back into that entry. The
 * isSToDoubles, toolChanged and isRessetPieDateCombox flags stop a programmatic control change
 * from being treated as a user edit. The date handlers keep setInfo's start and end consistent and
 * report through DateTimeChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using System.Drawing.Drawing2D;
using System.Linq;
using CalveTor.UI.Module.Analysis;
using CalveTor.Global;

using EmChart;
using EmChart.ChartControl;
using BC = CalveTor.UI.Controls.BC;

namespace CalveTor.UI.ChartModel
{
    public partial class MacroIndicatorSet : ChartBase
    {
        /// <summary>
        /// Keeps the start date no later than endTime and limits the range to rn periods. For
        /// example, with seasonMax 8, QUARTER, start month 1 and end month 12 of one year, rn is 7,
        /// so the end is pulled in to month 8 and endTime is updated to match.
        /// </summary>
        private void StartTime_ValueChanged(DateTime dateTime)
        {
            // Nothing happens while isSet is true, or when the picked date already equals
            // setInfo.StartDateTime.
            if (isSet || dateTime == setInfo.StartDateTime) return;
            if (dateTime > endTime.Value)
            {
                // A start after the end is not accepted. The start is replaced by endTime minus 4
                // months for QUARTER, or minus 4 years for every other chart type, and the stored
                // start follows it.
                startTime.Value = setInfo.ChartType == ChartType.QUARTER ? endTime.Value.AddMonths(-4) : endTime.Value.AddYears(-4);
                setInfo.StartDateTime = startTime.Value;
                if (DateTimeChanged != null) DateTimeChanged();
            }
            else
            {
                setInfo.StartDateTime = startTime.Value;
                // rn is the largest allowed start-to-end distance: in months for QUARTER, in years
                // for HALFYEAR. Other chart types get no limit in this branch. The end is only
                // moved earlier, never later.
                int rn = seasonMax - 1;
                if (setInfo.ChartType == ChartType.QUARTER)
                {
                    if (setInfo.StartDateTime.AddMonths(rn) < setInfo.EndDateTime)
                    {
                        setInfo.EndDateTime = setInfo.StartDateTime.AddMonths(rn);
                        endTime.Value = setInfo.EndDateTime;
                    }
                }
                else if (setInfo.ChartType == ChartType.HALFYEAR)
                {
                    if (setInfo.StartDateTime.AddYears(rn) < setInfo.EndDateTime)
                    {
                        setInfo.EndDateTime = setInfo.StartDateTime.AddYears(rn);
                        endTime.Value = setInfo.EndDateTime;
                    }
                }
                if (DateTimeChanged != null) DateTimeChanged();
            }
        }

        /// <summary>
        /// Forwards the data-range end date to SetDataEndTime when a handler is attached; nothing
        /// is stored here.
        /// </summary>
        private void EndTimeData_ValueChanged(DateTime dateTime)
        {
            if (SetDataEndTime != null)
                SetDataEndTime(dateTime);
        }

        /// <summary>
        /// Forwards the data-range start date to SetDataStartTime when a handler is attached;
        /// nothing is stored here.
        /// </summary>
        private void StartTimeData_ValueChanged(DateTime dateTime)
        {
            if (SetDataStartTime != null)
                SetDataStartTime(dateTime);
        }
        /// <summary>
        /// Reacts to a check or uncheck in the cross tree. checkedIdList[0] is the node that
        /// changed, so the list must not be empty. The method keeps at least one indicator and one
        /// area checked, applies the indicator cap through IsForbid, keeps lastSelectId on a
        /// checked indicator, and then raises CrossIndicatorCheckedChanged or
        /// CrossAreaCheckedChanged for that node.
        /// </summary>
        void CrossTreeChart_CheckedChangedChanged(List<string> checkedIdList, bool isChecked)
        {
            // Both lists are rebuilt from the tree's CheckedIdList, which already holds the new
            // state. An id found in both dictionaries is added to both lists.
            crossCheckIndList.Clear();
            crossCheckAreaList.Clear();
            if (crossTreeChart.CheckedIdList != null)
            {
                foreach (string s in crossTreeChart.CheckedIdList)
                {
                    if (crossIndNodeDic.ContainsKey(s))
                    {
                        crossCheckIndList.Add(s);
                    }
                    if (crossAreaNodeDic.ContainsKey(s))
                    {
                        crossCheckAreaList.Add(s);
                    }
                }
            }
            //检查指标部分
            if (crossCheckIndList.Count == 0)//没有指标选中
            {
                // Unchecking the last indicator is reverted. The ids are put back into
                // CheckedIdList, lastSelectId moves to that node, and the method returns before
                // any event is raised.
                if (!isChecked && crossIndNodeDic.ContainsKey(checkedIdList[0]))//取消选中指标,需要选择区表内容
                {
                    crossTreeChart.CheckedIdList.AddRange(checkedIdList);//重新加载老数据
                    setNoSelectItem();//取消图表中指标项 -- 若第一步已经选择指标节点则是此作用
                    lastSelectId = checkedIdList[0];//记录最近被筛选的指标代码防止切换指标时,选中指标为前一个被选中的节点
                    crossTreeChart.Table.SetSelectedCode(lastSelectId);
                    return;
                }
            }
            else if (crossCheckIndList.Count == indNodeCheckCountMax)//指标选中数目达到最大,其他指标过滤掉
            {
                // At exactly indNodeCheckCountMax checked indicators, every unchecked indicator
                // node is marked IsForbid so it cannot be added.
                foreach (var v in crossIndNodeDic.Values)
                {
                    if (!crossCheckIndList.Contains(v.Id))
                    {
                        v.IsForbid = true; //筛掉其他节点
                    }
                }
            }
            else//指标有选中,但未达到最大数目.将过滤处理取消,全部标记此节点未滤除
            {
                // Any other nonzero count clears IsForbid on all indicator nodes, so unchecking
                // one indicator at the cap frees the rest again.
                foreach (var v in crossIndNodeDic.Values)
                {
                    v.IsForbid = false;
                }
            }


            //检查区域部分
            if (crossCheckAreaList.Count == 0)//没有区域
            {
                // Unchecking the last checked area is reverted in the same way, so one area stays
                // checked; the selected row is left unchanged.
                if (!isChecked && crossAreaNodeDic.ContainsKey(checkedIdList[0]))
                {
                    crossTreeChart.CheckedIdList.AddRange(checkedIdList);//重新加载老数据
                    setNoSelectItem();//取消图表中指标项
                    return;
                }
            }
            //需要执行选中操作
            setNoSelectItem();

            //设置部分
            if (crossIndNodeDic.ContainsKey(checkedIdList[0]))//指标节点被操作
            {
                if (isChecked)//1.新选中
                {
                    lastSelectId = checkedIdList[0];//记录最近被筛选的指标代码防止切换指标时,选中指标为前一个被选中的节点
                    crossTreeChart.Table.SetSelectedCode(lastSelectId);
                }
                else//1.取消选中
                {
                    if (checkedIdList[0] != lastSelectId)//当前筛选取消的不应该是选中的
                        crossTreeChart.Table.SetSelectedCode(lastSelectId);
                    else //当前取消的即为选中的, 那么选中未取消筛选的指标中下一个指标
                    {
                        // Picks the next checked indicator after the removed one, in indRootNode
                        // child order. With children A, B, C, where A and C are checked and
                        // selected B is unchecked, the walk starts at B and selects C. If C is the
                        // one removed, nothing follows it and A is chosen below.
                        bool found = false;
                        bool isFm = false;
                        foreach (var v in indRootNode.ChildNodeList)
                        {
                            if (v.Id == lastSelectId) found = true;
                            if (found && crossCheckIndList.Contains(v.Id))
                            {
                                lastSelectId = v.Id;
                                crossTreeChart.Table.SetSelectedCode(lastSelectId);
                                isFm = true;
                                break;
                            }
                        }
                        if (!isFm)
                        {
                            // crossCheckIndList cannot be empty here, because unchecking the last
                            // indicator returned earlier; its first entry follows CheckedIdList
                            // order.
                            lastSelectId = crossCheckIndList[0];
                            crossTreeChart.Table.SetSelectedCode(lastSelectId);
                        }
                    }
                }
            }
            if (crossIndNodeDic.ContainsKey(checkedIdList[0]))
            {
                if (CrossIndicatorCheckedChanged != null)
                {


                    // Converts the changed node into an item carrying its new check state and
                    // passes it to the listener.
                    Controls.BC.Item it = switchNodeToItem(crossIndNodeDic[checkedIdList[0]], isChecked, 5);//选中不用节点改变tag
                    CrossIndicatorCheckedChanged(it);
                    if (it.Checked)
                    {
                        // For a newly checked indicator, the chart type list box is synced to the
                        // stored settings of the GetId() entry, if one exists.
                        string idd = GetId();
                        if (setInfo.CrossIndiatorSetInfoDict.ContainsKey(idd))
                            SetListBoxChartType(setInfo.CrossIndiatorSetInfoDict[idd].ChartType);

                    }
                    else
                    {
                        // Unchecking clears the item's data-tag entry by name.
                        dataTagDict[it.Name] = "";
                    }
                    //判定下右键菜单
                    bool hasLeftAxisIndicator = false;
                    // Looks for any indicator left on the primary axis. An empty dictionary also
                    // leaves hasLeftAxisIndicator false.
                    foreach (var iIdd in setInfo.CrossIndiatorSetInfoDict.Keys)
                    {
                        MacroIndicatorDataSet mids = setInfo.CrossIndiatorSetInfoDict[iIdd];
                        if (mids.IsY2Axis)
                        {

                        }
                        else
                        {
                            hasLeftAxisIndicator = true;
                        }
                    }
                    // With no left-axis indicator, the left radio is forced on and every indicator
                    // is moved back to the left axis before XYAxisChanged fires. This keeps the
                    // chart from having series only on the secondary axis.
                    if (!hasLeftAxisIndicator)
                    {
                        if (!x_radio.Checked) x_radio.Checked = true;
                        if (y_radio.Checked) y_radio.Checked = false;
                        foreach (var mids in setInfo.CrossIndiatorSetInfoDict.Values)
                        {
                            mids.IsY2Axis = false;
                        }
                        if (XYAxisChanged != null)
                            XYAxisChanged();
                    }

                }
            }

            else
            {

                if (CrossAreaCheckedChanged != null)
                {
                    // Any node not in crossIndNodeDic is handled as an area, so indexing
                    // crossAreaNodeDic here expects the id to be an area node.
                    CrossAreaCheckedChanged(switchNodeToItem(crossAreaNodeDic[checkedIdList[0]], isChecked, 5));//选中不用节点改变tag
                }
            }
        }

        /// <summary>
        /// Loads the clicked indicator's stored settings into the legend, chart type, axis and line
        /// controls. Rows that are not indicators, or indicators that are not checked, cannot
        /// become the selection: the highlight goes back to lastSelectId when that id is still
        /// checked. Any exception is logged rather than propagated.
        /// </summary>
        void CrossTreeChart_SelectRowChange(string id, string secCodeName)
        {
            try
            {
                if (!crossIndNodeDic.ContainsKey(id))
                {
                    if (crossCheckIndList.Contains(lastSelectId))//暂时策略,如果选中的指标节点没有被筛选掉,选中指标不变.否则选中第一个指标
                    {
                        crossTreeChart.Table.SetSelectedCode(lastSelectId);
                    }
                    return;
                }

                if (!crossCheckIndList.Contains(id))
                {
                    if (crossCheckIndList.Contains(lastSelectId))//暂时策略,如果选中的指标节点没有被筛选掉,选中指标不变.否则选中第一个指标
                    {
                        crossTreeChart.Table.SetSelectedCode(lastSelectId);
                    }
                    return;
                }
                // Only a checked indicator reaches this point and becomes the new lastSelectId.
                lastSelectId = id;
                BC.Item it = switchNodeToItem(crossIndNodeDic[id], true, 5);//选中不用节点改变tag
                // An indicator with no stored settings yet shows its item text as the legend and
                // is put on the left axis.
                if (!setInfo.CrossIndiatorSetInfoDict.ContainsKey(id))//未设置--转换节点
                {
                    lengend_txtBox.Text = it.ItemText;
                    XYSet(false);
                    return;
                }
                if (string.IsNullOrEmpty(setInfo.CrossIndiatorSetInfoDict[id].LegedName))//如果没有名称
                {
                    // A missing legend name is filled from the item text and written back into the
                    // stored settings.
                    setInfo.CrossIndiatorSetInfoDict[id].LegedName = it.ItemText;
                }

                lengend_txtBox.Text = setInfo.CrossIndiatorSetInfoDict[id].LegedName;

                // isSToDoubles makes Line_combox_SelectedItemChanged return early, so showing the
                // stored chart type does not write it back or trigger LayOut.
                isSToDoubles = true;
                SetListBoxChartType(setInfo.CrossIndiatorSetInfoDict[id].ChartType);
                isSToDoubles = false;
                XYSet(setInfo.CrossIndiatorSetInfoDict[id].IsY2Axis);
                // The stored width maps to a combo index as width - 1, the inverse of
                // Line_one_combox_SelectedImageChanged. Width 2 selects index 1.
                line_one_combox.MovingSelctedItemIndex = (int)setInfo.CrossIndiatorSetInfoDict[id].Line_Width - 1;
                line_two_combox.MovingSelctedItemIndex = setInfo.CrossIndiatorSetInfoDict[id].Line_Type;

                SetThreeBeforeShow();
                //十字光标改变图表类型后就行更新图表
                if (!setInfo.IsPie(setInfo.ChartType))
                    SetDataTagSelectedStatus();
                // A re-layout happens only for a checked indicator whose chart type differs from
                // TempChartType, so clicking between indicators of the same type does not redraw.
                if (it.Checked)
                {
                    if (TempChartType == setInfo.CrossIndiatorSetInfoDict[id].ChartType) return;
                    TempChartType = setInfo.CrossIndiatorSetInfoDict[id].ChartType;
                    LayOut();


                }
            }
            catch (Exception exception)
            {
                LogUtility.LogTableMessage("数据中心：" + exception.Message + exception.StackTrace);// 错误日志信息
            }
        }
        /// <summary>
        /// Decides whether a check change in listChart may go ahead. It counts the checked items as
        /// they would be after the change: the changed item by its new state, the others by their
        /// current state. For example, with checkItemCountMax 3 and two items checked, checking a
        /// third gives 3, which is allowed, and every remaining item is forbidden. Unchecking the
        /// only checked item gives 0 and is refused.
        /// </summary>
        private bool ListChart_BeforeCheckedChanged(BC.Item it, bool isChecked)
        {
            int i = 0;
            foreach (BC.Item fitem in listChart.ItemList)
            {
                if (fitem == it)
                {
                    if (isChecked)
                        i++;
                }
                else
                {
                    if (fitem.Checked) i++;
                }
                // Every item's IsForbit is cleared first, so forbids from an earlier call do not
                // linger once the count drops below the cap.
                fitem.IsForbit = false;

            }
            // At or above the cap, every item that would end up unchecked is forbidden. This is
            // applied even when the change is then refused.
            if (i >= checkItemCountMax)
            {
                foreach (BC.Item fitem in listChart.ItemList)
                {
                    if (fitem == it)
                    {
                        if (isChecked)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (fitem.Checked) continue;
                    }
                    fitem.IsForbit = true;
                }
            }
            // The change is refused when it would exceed the cap or leave nothing checked.
            if (i > checkItemCountMax || i == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// For HALFYEAR and QUARTER charts, the switch to another indicator is allowed only if
        /// SeasonYearType or SeasonMonthType accepts its OutId. The result is reported through
        /// IndicatorChangedError and also returned. Other chart types are always allowed.
        /// </summary>
        private bool ListChart_SelectedItemBeforeChanged(BC.Item item)
        {
            if (setInfo.ChartType == ChartType.HALFYEAR)
            {

                bool ret_ = SeasonYearType(item.OutId);
                if (IndicatorChangedError != null) IndicatorChangedError(ret_);
                return ret_;

            }
            else if (setInfo.ChartType == ChartType.QUARTER)
            {
                bool ret_ = SeasonMonthType(item.OutId);
                if (IndicatorChangedError != null) IndicatorChangedError(ret_);
                return ret_;
            }
            else
                return true;
        }
        /// <summary>
        /// listChart version of the cross-tree row handler. It loads the selected indicator's
        /// settings into the editor controls, and for season chart types it publishes the item name
        /// through ListboxSelectedItemChanged. Returns at once for a null item or while isSeasonCom
        /// is set; exceptions are logged.
        /// </summary>
        private void ListChart_SelectedItemChanged(BC.Item item)
        {
            try
            {
                if (item == null) return;
                if (isSeasonCom) return;
                string id = GetId();
                if (!setInfo.IndiatorSetInfoDict.ContainsKey(id))
                {
                    lengend_txtBox.Text = item.ItemText;
                    // An indicator without stored settings still notifies season listeners for
                    // QUARTER and HALFYEAR before being put on the left axis.
                    if (ListboxSelectedItemChanged != null && (setInfo.ChartType == ChartType.QUARTER || setInfo.ChartType == ChartType.HALFYEAR))
                        ListboxSelectedItemChanged();
                    XYSet(false);
                    return;
                }
                if (string.IsNullOrEmpty(setInfo.IndiatorSetInfoDict[id].LegedName))//如果没有名称
                {
                    setInfo.IndiatorSetInfoDict[id].LegedName = item.ItemText;
                }

                lengend_txtBox.Text = setInfo.IndiatorSetInfoDict[id].LegedName;

                isSToDoubles = true;
                SetListBoxChartType(setInfo.IndiatorSetInfoDict[id].ChartType);
                isSToDoubles = false;
                XYSet(setInfo.IndiatorSetInfoDict[id].IsY2Axis);
                line_one_combox.MovingSelctedItemIndex = (int)setInfo.IndiatorSetInfoDict[id].Line_Width - 1;
                line_two_combox.MovingSelctedItemIndex = setInfo.IndiatorSetInfoDict[id].Line_Type;

                SetThreeBeforeShow();
                if (!setInfo.IsPie(setInfo.ChartType))
                    SetDataTagSelectedStatus();
                // Season charts record the selected item's name and raise
                // ListboxSelectedItemChanged. The name is stored only when a handler is attached.
                // Other chart types re-layout when the checked item's type differs from
                // TempChartType.
                if (setInfo.IsSeason(setInfo.ChartType))
                {
                    if (ListboxSelectedItemChanged != null)
                    {
                        setInfo.SeasonSelectedItemName = item.Name;
                        ListboxSelectedItemChanged();
                    }
                }
                else
                {
                    if (item.Checked)
                    {
                        if (TempChartType == setInfo.IndiatorSetInfoDict[id].ChartType) return;
                        TempChartType = setInfo.IndiatorSetInfoDict[id].ChartType;
                        LayOut();
                    }
                }

            }
            catch (Exception exception)
            {
                LogUtility.LogTableMessage("数据中心：" + exception.Message + exception.StackTrace);// 错误日志信息
            }
        }

        /// <summary>
        /// Same steps as ListChart_SelectedItemChanged. The one difference is the season branch,
        /// which only stores SeasonSelectedItemName and raises no event. The branch for an
        /// indicator without settings still raises ListboxSelectedItemChanged for QUARTER and
        /// HALFYEAR.
        /// </summary>
        private void ListChart_SelectedItemChangedNoEvent(BC.Item item)
        {
            try
            {
                if (item == null) return;
                if (isSeasonCom) return;
                string id = GetId();
                if (!setInfo.IndiatorSetInfoDict.ContainsKey(id))
                {
                    lengend_txtBox.Text = item.ItemText;
                    if (ListboxSelectedItemChanged != null && (setInfo.ChartType == ChartType.QUARTER || setInfo.ChartType == ChartType.HALFYEAR))
                        ListboxSelectedItemChanged();
                    XYSet(false);
                    return;
                }
                if (string.IsNullOrEmpty(setInfo.IndiatorSetInfoDict[id].LegedName))//如果没有名称
                {
                    setInfo.IndiatorSetInfoDict[id].LegedName = item.ItemText;
                }

                lengend_txtBox.Text = setInfo.IndiatorSetInfoDict[id].LegedName;

                isSToDoubles = true;
                SetListBoxChartType(setInfo.IndiatorSetInfoDict[id].ChartType);
                isSToDoubles = false;
                XYSet(setInfo.IndiatorSetInfoDict[id].IsY2Axis);
                line_one_combox.MovingSelctedItemIndex = (int)setInfo.IndiatorSetInfoDict[id].Line_Width - 1;
                line_two_combox.MovingSelctedItemIndex = setInfo.IndiatorSetInfoDict[id].Line_Type;

                SetThreeBeforeShow();
                if (!setInfo.IsPie(setInfo.ChartType))
                    SetDataTagSelectedStatus();
                if (setInfo.IsSeason(setInfo.ChartType))
                {
                    setInfo.SeasonSelectedItemName = item.Name;
                }
                else
                {
                    if (item.Checked)
                    {
                        if (TempChartType == setInfo.IndiatorSetInfoDict[id].ChartType) return;
                        TempChartType = setInfo.IndiatorSetInfoDict[id].ChartType;
                        LayOut();
                    }
                }

            }
            catch (Exception exception)
            {
                LogUtility.LogTableMessage("数据中心：" + exception.Message + exception.StackTrace);// 错误日志信息
            }
        }
        /// <summary>
        /// Shows the legend name for the current entry, filling an empty name from the item text.
        /// It then raises SeasonLegendChanged with setInfo and refreshes the data-tag state. item
        /// is used without a null check.
        /// </summary>
        private void Season_combox_SelectedItemChanged(BC.Item item)
        {

            string id = GetId();
            if (!setInfo.IndiatorSetInfoDict.ContainsKey(id))
            {
                lengend_txtBox.Text = item.ItemText;
                return;
            }
            if (string.IsNullOrEmpty(setInfo.IndiatorSetInfoDict[id].LegedName))//如果没有名称， 
            {
                setInfo.IndiatorSetInfoDict[id].LegedName = item.ItemText;
            }
            lengend_txtBox.Text = setInfo.IndiatorSetInfoDict[id].LegedName;
            if (SeasonLegendChanged != null)
            {
                SeasonLegendChanged(setInfo);
            }
            SetDataTagSelectedStatus();


        }
        /// <summary>
        /// Passes a listChart check change to IndicatorCheckedChanged, then syncs the chart type
        /// list or clears the item's data tag. Afterwards it applies the same rule as the cross
        /// tree: if no indicator is left on the primary axis, all are moved there and XYAxisChanged
        /// fires.
        /// </summary>
        private void ListChart_CheckedChanged(BC.Item item)
        {

            if (IndicatorCheckedChanged != null) IndicatorCheckedChanged(item);
            if (item.Checked)
            {
                string idd = GetId();
                if (setInfo.IndiatorSetInfoDict.ContainsKey(idd))
                    SetListBoxChartType(setInfo.IndiatorSetInfoDict[idd].ChartType);

            }
            else
            {
                dataTagDict[item.Name] = "";
            }
            //判定下右键菜单
            bool hasLeftAxisIndicator = false;
            // An empty dictionary counts as having no left-axis indicator, so the axis reset below
            // also runs then.
            foreach (var idd in setInfo.IndiatorSetInfoDict.Keys)
            {
                MacroIndicatorDataSet mids = setInfo.IndiatorSetInfoDict[idd];
                if (mids.IsY2Axis)
                {

                }
                else
                {
                    hasLeftAxisIndicator = true;
                }
            }
            if (!hasLeftAxisIndicator)
            {
                if (!x_radio.Checked) x_radio.Checked = true;
                if (y_radio.Checked) y_radio.Checked = false;
                foreach (var mids in setInfo.IndiatorSetInfoDict.Values)
                {
                    mids.IsY2Axis = false;
                }
                if (XYAxisChanged != null)
                    XYAxisChanged();
            }

        }
        /// <summary>
        /// Writes a chart type picked in the combo into the current entry, then re-lays out the
        /// chart.
        /// </summary>
        private void Line_combox_SelectedItemChanged(Controls.BC.Item item)
        {
            // While isSToDoubles is set, the combo is only showing a stored value, so nothing is
            // written back.
            if (isSToDoubles) return;
            // A set toolChanged swallows exactly one change event and is then reset.
            if (toolChanged)
            {
                toolChanged = false;
            }
            else
            {
                // Both modes need listChart.SelectedItem, including the cross-tree mode.
                if (listChart.SelectedItem == null) return;
                string id = GetId();
                if (ShowDataType == ShowDataType.CROSSSINGTCU)
                {
                    if (setInfo.CrossIndiatorSetInfoDict != null && setInfo.CrossIndiatorSetInfoDict.ContainsKey(id))
                    {
                        // item.Tag must hold a ChartType. A type change also resets the bar tag
                        // position to ABOVE and the line tag position to MIDDLE.
                        setInfo.CrossIndiatorSetInfoDict[id].ChartType = (ChartType)item.Tag;
                        setInfo.CrossIndiatorSetInfoDict[id].BarDataTagPosition = BarDataTagPostion.ABOVE;
                        setInfo.CrossIndiatorSetInfoDict[id].LineDataTagType = LineDataTagPosition.MIDDLE;
                        TempChartType = setInfo.CrossIndiatorSetInfoDict[id].ChartType;
                        //设置为柱状图后曲线变粗并去掉点状符
                        if (setInfo.IsBar(setInfo.CrossIndiatorSetInfoDict[id].ChartType))
                        {
                            // Bars get width 2, a solid dash and line type 0, and the width and
                            // style combos are moved to match: width 2 is combo index 1, line type
                            // 0 is index 0.
                            setInfo.CrossIndiatorSetInfoDict[id].Line_Width = 2;
                            setInfo.CrossIndiatorSetInfoDict[id].DashStyle = DashStyle.Solid;
                            setInfo.CrossIndiatorSetInfoDict[id].Line_Type = 0;
                            if ((line_one_combox != null) && (line_one_combox.ItemImageList != null && line_one_combox.ItemImageList.Count > 0))
                                line_one_combox.SelectedImage = line_one_combox.ItemImageList[1];
                            if ((line_two_combox != null) && (line_two_combox.ItemImageList != null && line_two_combox.ItemImageList.Count > 0))
                                line_two_combox.SelectedImage = line_two_combox.ItemImageList[0];
                        }
                    }
                    // The tag-status update, ChartTypeChanged, LayOut and the data-tag refresh run
                    // even when the id has no stored entry.
                    CrossChartTypeChangedBeforeTagStatus(id);
                    if (ChartTypeChanged != null) ChartTypeChanged(id);
                    LayOut();
                    SetDataTagSelectedStatus();
                }
                else
                {
                    if (setInfo.IndiatorSetInfoDict != null && setInfo.IndiatorSetInfoDict.ContainsKey(id))
                    {
                        setInfo.IndiatorSetInfoDict[id].ChartType = (ChartType)item.Tag;
                        setInfo.IndiatorSetInfoDict[id].BarDataTagPosition = BarDataTagPostion.ABOVE;
                        setInfo.IndiatorSetInfoDict[id].LineDataTagType = LineDataTagPosition.MIDDLE;
                        TempChartType = setInfo.IndiatorSetInfoDict[id].ChartType;
                        //设置为柱状图后曲线变粗并去掉点状符
                        if (setInfo.IsBar(setInfo.IndiatorSetInfoDict[id].ChartType))
                        {
                            setInfo.IndiatorSetInfoDict[id].Line_Width = 2;
                            setInfo.IndiatorSetInfoDict[id].DashStyle = DashStyle.Solid;
                            setInfo.IndiatorSetInfoDict[id].Line_Type = 0;
                            if ((line_one_combox != null) && (line_one_combox.ItemImageList != null && line_one_combox.ItemImageList.Count > 0))
                                line_one_combox.SelectedImage = line_one_combox.ItemImageList[1];
                            if ((line_two_combox != null) && (line_two_combox.ItemImageList != null && line_two_combox.ItemImageList.Count > 0))
                                line_two_combox.SelectedImage = line_two_combox.ItemImageList[0];
                        }
                    }
                    ChartTypeChangedBeforeTagStatus(id);
                    if (ChartTypeChanged != null) ChartTypeChanged(id);
                    LayOut();
                    SetDataTagSelectedStatus();
                }
            }
        }

        /// <summary>
        /// Maps the symbol combo index to a marker: 0 to 2 are unfilled circle, rectangle and
        /// diamond, and 3 to 5 are the same shapes filled. For example, index 4 gives a filled
        /// rectangle. Other indexes change nothing but still raise EndpointTypeChanged. An id
        /// without an entry returns before the event.
        /// </summary>
        private void Line_three_combox_SelectedImageChanged(Image image, int index)
        {
            string id = GetId();
            if (ShowDataType == ShowDataType.CROSSSINGTCU)
            {
                if (!setInfo.CrossIndiatorSetInfoDict.ContainsKey(id)) return;
                switch (index)
                {
                    case 0:
                    case 3:
                        setInfo.CrossIndiatorSetInfoDict[id].SymbolType = SymbolType.Circle;
                        setInfo.CrossIndiatorSetInfoDict[id].IsSymbolFill = index == 3;
                        break;
                    case 1:
                    case 4:
                        setInfo.CrossIndiatorSetInfoDict[id].SymbolType = SymbolType.Rectangle;
                        setInfo.CrossIndiatorSetInfoDict[id].IsSymbolFill = index == 4;
                        break;
                    case 2:
                    case 5:
                        setInfo.CrossIndiatorSetInfoDict[id].SymbolType = SymbolType.Diamond;
                        setInfo.CrossIndiatorSetInfoDict[id].IsSymbolFill = index == 5;
                        break;

                }
            }
            else
            {
                if (!setInfo.IndiatorSetInfoDict.ContainsKey(id)) return;
                switch (index)
                {
                    case 0:
                    case 3:
                        setInfo.IndiatorSetInfoDict[id].SymbolType = SymbolType.Circle;
                        setInfo.IndiatorSetInfoDict[id].IsSymbolFill = index == 3;
                        break;
                    case 1:
                    case 4:
                        setInfo.IndiatorSetInfoDict[id].SymbolType = SymbolType.Rectangle;
                        setInfo.IndiatorSetInfoDict[id].IsSymbolFill = index == 4;
                        break;
                    case 2:
                    case 5:
                        setInfo.IndiatorSetInfoDict[id].SymbolType = SymbolType.Diamond;
                        setInfo.IndiatorSetInfoDict[id].IsSymbolFill = index == 5;
                        break;

                }
            }



            if (EndpointTypeChanged != null) EndpointTypeChanged();
        }

        /// <summary>
        /// Stores the line style index for the current entry. Bar types are forced to style 0, and
        /// the event argument uses the overridden index, so a bar always reports false.
        /// </summary>
        private void Line_two_combox_SelectedImageChanged(Image image, int index)
        {
            string id = GetId();
            if (ShowDataType == ShowDataType.CROSSSINGTCU)
            {
                if (!setInfo.CrossIndiatorSetInfoDict.ContainsKey(id)) return;
                if (setInfo.IsBar(setInfo.CrossIndiatorSetInfoDict[id].ChartType)) index = 0;
                setInfo.CrossIndiatorSetInfoDict[id].Line_Type = index;
            }
            else
            {
                if (!setInfo.IndiatorSetInfoDict.ContainsKey(id)) return;
                if (setInfo.IsBar(setInfo.IndiatorSetInfoDict[id].ChartType)) index = 0;
                setInfo.IndiatorSetInfoDict[id].Line_Type = index;
            }
            if (LineStypeChange != null) LineStypeChange(index > 0);
        }

        /// <summary>
        /// Stores line width as index + 1. For a bar, index 0 is raised to 2 first. For example,
        /// index 0 gives width 1 on a line and width 3 on a bar. The event reports the original
        /// index, so that bar case still sends false.
        /// </summary>
        private void Line_one_combox_SelectedImageChanged(Image image, int index)
        {
            string id = GetId();
            if (ShowDataType == ShowDataType.CROSSSINGTCU)
            {
                if (!setInfo.CrossIndiatorSetInfoDict.ContainsKey(id)) return;
                float index_ = index;
                if (setInfo.IsBar(setInfo.CrossIndiatorSetInfoDict[id].ChartType) && index == 0) index_ = 2;
                setInfo.CrossIndiatorSetInfoDict[id].Line_Width = index_ + 1;
            }
            else
            {
                if (!setInfo.IndiatorSetInfoDict.ContainsKey(id)) return;
                float index_ = index;
                if (setInfo.IsBar(setInfo.IndiatorSetInfoDict[id].ChartType) && index == 0) index_ = 2;
                setInfo.IndiatorSetInfoDict[id].Line_Width = index_ + 1;

            }
            if (LineCoarseandFine != null) LineCoarseandFine(index > 0);
        }


        /// <summary>
        /// Asks the host to open a colour picker under the key "indset-fill", positioned by the
        /// combo's client rectangle.
        /// </summary>
        private void Fill_combox_MouseDown(object sender, EventArgs e)
        {
            if (ColorSelected != null) ColorSelected("indset-fill", fill_combox.ClientRectangle);
        }

        /// <summary>
        /// Same request for the line colour, under the key "indset-line_fill".
        /// </summary>
        private void Line_Fill_combox_MouseDown(object sender, EventArgs e)
        {
            if (ColorSelected != null) ColorSelected("indset-line_fill", line_Fill_combox.ClientRectangle);
        }
        /// <summary>
        /// The first change after Year_date_combox_MenuShowBefore re-syncs the selection is
        /// swallowed and the flag is reset. Any other change is forwarded through
        /// PieDateTimeChanged.
        /// </summary>
        private void Year_date_combox_SelectedItemChanged(Controls.BC.Item item)
        {
            if (isRessetPieDateCombox)
            {
                isRessetPieDateCombox = false;
                return;
            }
            if (PieDateTimeChanged != null) PieDateTimeChanged(item);
        }

        /// <summary>
        /// Before the menu opens, the selection is resynced to the item whose text matches the
        /// caption, ignoring case. The flag is set only when a matching item is found, so an
        /// unmatched caption leaves the selection and the flag unchanged.
        /// </summary>
        private void Year_date_combox_MenuShowBefore()
        {
            BC.Item it = year_date_combox.SelectedItem;
            if (it == null || (it != null && !String.Equals(it.ItemText, year_date_combox.Caption, StringComparison.OrdinalIgnoreCase)))
            {
                foreach (BC.Item rt in year_date_combox.ItemList)
                {
                    if (String.Equals(rt.ItemText, year_date_combox.Caption, StringComparison.OrdinalIgnoreCase))
                    {
                        isRessetPieDateCombox = true;
                        year_date_combox.SelectedItem = rt;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Handles the range and axis radios by id: "time", "between", "left" and "right".
        /// Unchecked events and unknown ids do nothing.
        /// </summary>
        private void Radio_CheckedChanged(string id, bool isChecked)
        {
            switch (id)
            {
                case "time"://按时间
                    {
                        if (isChecked)
                        {
                            // "time" mode uses a year count. The date pickers are disabled unless
                            // _source is Source.ZJK. Text that does not parse as an integer leaves
                            // setInfo.Years unchanged, but DateTimeChanged still fires.
                            if (time_between.Checked) time_between.Checked = false;
                            time_box.IsReadOnly = false;

                            startTime.Eabled = false;
                            endTime.Eabled = false;
                            if (_source == Source.ZJK)
                            {
                                startTime.Eabled = true;
                                endTime.Eabled = true;
                            }
                            int year = 0;
                            if (int.TryParse(time_box.Text, out year))
                            {
                                setInfo.Years = year;
                            }
                            setInfo.IsBetween = false;
                            if (DateTimeChanged != null) DateTimeChanged();


                        }
                        break;
                    }
                case "between":
                    {
                        // "between" mode enables both pickers, locks the year box and copies the
                        // pickers' current dates into setInfo.
                        if (isChecked)
                        {
                            if (time_radio.Checked) time_radio.Checked = false;
                            startTime.Eabled = true;
                            endTime.Eabled = true;
                            time_box.IsReadOnly = true;
                            setInfo.IsBetween = true;
                            setInfo.StartDateTime = startTime.Value;
                            setInfo.EndDateTime = endTime.Value;
                            if (DateTimeChanged != null) DateTimeChanged();

                        }
                        break;
                    }
                case "left"://左轴
                    {
                        // Moves the current indicator to the primary axis. Its entry is touched
                        // only when something is selected and has stored settings; XYAxisChanged
                        // fires either way.
                        if (isChecked)
                        {

                            if (y_radio.Checked) y_radio.Checked = false;
                            if (!x_radio.Checked) x_radio.Checked = true;
                            if (ShowDataType == ShowDataType.CROSSSINGTCU)
                            {
                                if (crossTreeChart.Table.SelectedCodeList != null && crossTreeChart.Table.SelectedCodeList.Count > 0)
                                {
                                    if (setInfo.CrossIndiatorSetInfoDict.Count > 0 && setInfo.CrossIndiatorSetInfoDict.ContainsKey(GetId()))
                                        setInfo.CrossIndiatorSetInfoDict[GetId()].IsY2Axis = false;
                                }
                            }
                            else
                            {
                                if (listChart.SelectedItem != null)
                                {
                                    if (setInfo.IndiatorSetInfoDict.Count > 0 && setInfo.IndiatorSetInfoDict.ContainsKey(GetId()))
                                        setInfo.IndiatorSetInfoDict[GetId()].IsY2Axis = false;
                                }
                            }
                            if (XYAxisChanged != null)
                                XYAxisChanged();

                        }
                        break;
                    }
                case "right"://右轴
                    {
                        if (isChecked)
                        {
                            // Moving to the secondary axis is refused unless at least two
                            // indicators are on the primary axis, counting the current one, so one
                            // always stays on the left. For example, two left-axis indicators
                            // allow one move; a second move then counts 1 and flips the radios
                            // back without raising an event.
                            if (ShowDataType == ShowDataType.CROSSSINGTCU)
                            {
                                int leftAxisCount = 0;
                                foreach (MacroIndicatorDataSet mids in setInfo.CrossIndiatorSetInfoDict.Values)
                                {
                                    if (mids.IsY2Axis)
                                    {

                                    }
                                    else
                                    {
                                        leftAxisCount++;
                                    }
                                }
                                if (leftAxisCount < 2)
                                {
                                    if (!x_radio.Checked) x_radio.Checked = true;
                                    if (y_radio.Checked) y_radio.Checked = false;
                                    return;
                                }
                            }
                            else
                            {
                                int leftAxisCount = 0;
                                foreach (MacroIndicatorDataSet mids in setInfo.IndiatorSetInfoDict.Values)
                                {
                                    if (mids.IsY2Axis)
                                    {

                                    }
                                    else
                                    {
                                        leftAxisCount++;
                                    }
                                }
                                if (leftAxisCount < 2)
                                {
                                    if (!x_radio.Checked) x_radio.Checked = true;
                                    if (y_radio.Checked) y_radio.Checked = false;
                                    return;
                                }
                            }
                            if (x_radio.Checked) x_radio.Checked = false;
                            if (!y_radio.Checked) y_radio.Checked = true;

                            if (ShowDataType == ShowDataType.CROSSSINGTCU)
                            {
                                if (crossTreeChart.Table.SelectedCodeList != null && crossTreeChart.Table.SelectedCodeList.Count > 0)
                                {
                                    string id_ = GetId();
                                    // An indicator already on the secondary axis returns here
                                    // without XYAxisChanged.
                                    if (setInfo.CrossIndiatorSetInfoDict.Count > 0 && setInfo.CrossIndiatorSetInfoDict.ContainsKey(id_) && setInfo.CrossIndiatorSetInfoDict[id_].IsY2Axis)
                                        return;
                                    if (setInfo.CrossIndiatorSetInfoDict.ContainsKey(id_))
                                        setInfo.CrossIndiatorSetInfoDict[GetId()].IsY2Axis = true;
                                }
                            }
                            else
                            {
                                if (listChart.SelectedItem != null)
                                {
                                    string id_ = GetId();
                                    if (setInfo.IndiatorSetInfoDict.Count > 0 && setInfo.IndiatorSetInfoDict.ContainsKey(id_) && setInfo.IndiatorSetInfoDict[id_].IsY2Axis)
                                        return;
                                    if (setInfo.IndiatorSetInfoDict.ContainsKey(id_))
                                        setInfo.IndiatorSetInfoDict[GetId()].IsY2Axis = true;
                                }
                            }

                            if (XYAxisChanged != null)
                                XYAxisChanged();
                        }
                        break;
                    }
                default:
                    return;
            }
        }
    }
}
