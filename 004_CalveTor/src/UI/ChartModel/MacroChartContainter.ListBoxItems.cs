/*
 * Rebuilds every chart panel after the indicator list changes: it takes a new list of items and
 * pushes it through nine chart-set objects (single/main, left, right, up, down and the four
 * corners), each paired with its own graph pane and series-info list. For the MacroLblLq source it
 * first copies each item's unit and display text onto matching series legends. Next it decides
 * whether the indicator set changed, which drives title refresh and the small-list reset flag. It
 * then either rebuilds series from the template or matches them against existing series, applies
 * titles and secondary-axis state, and draws. The shared fields isTemplate, isChangeTitle,
 * isReSetFour and isUpdateDataSource carry state between these steps.
 */
using System;
using System.Collections.Generic;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.Global;
using EmChart;
using EmChart.ChartControl;

namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// 左右画图版
    /// </summary>
    public partial class MacroChartContainter : ChartBase
    {
        #region 图例名称绑定COMBOBOX的事件
        /// <summary>
        /// Entry point for a new indicator list; itList may be null or empty, and both cases are
        /// treated as an empty list for the count comparison and the panel rebuild. The whole body
        /// runs inside one try, so any failure stops the remaining steps and is only logged.
        /// </summary>
        public void SetListBoxItem(List<Item> itList) {
            ///报价系统 图例名称可能会带单位信息
            try
            {

                // Only the MacroLblLq source refreshes units and legend text from the incoming
                // items; the comment above notes its legend names may carry unit information.
                if (_source == Source.MacroLblLq)
                {
                    if (itList != null && itList.Count > 0)
                    {
                        // Lookup keyed by item Name, sized to the list; used to match each
                        // existing series by its Id.
                        var itemDic = new Dictionary<string, Item>(itList.Count);
                        foreach (Item it in itList)
                        {
                            // Indexer assignment instead of Add, so a duplicate Name does not
                            // throw; the later item in the list wins.
                            itemDic[it.Name] = it;
                        }
                        // Every panel's series list is scanned; null or empty lists are skipped,
                        // so panels with no series are left as they are.
                        if (chartManger.PanlSeriesInfoDict != null)
                        {
                            foreach (var infos in chartManger.PanlSeriesInfoDict.Values)
                            {
                                if (infos != null && infos.Count > 0)
                                {
                                    foreach (var sInf in infos)
                                    {
                                        // Series and items are joined on sInf.Id equal to it.Name;
                                        // series without a matching item keep their unit and
                                        // legend text unchanged.
                                        if (itemDic.ContainsKey(sInf.Id))
                                        {
                                            var item = itemDic[sInf.Id];
                                            // The unit comes from the item's Tag as a string, or
                                            // an empty string when Tag is null, so Unit is never
                                            // left null by this step.
                                            sInf.Unit = item.Tag != null ? item.Tag.ToString() : "";
                                            // The legend name follows the new text only if it
                                            // still equals the old title. Example: name "A", title
                                            // "A", ItemText "A (unit)" gives name and title both
                                            // "A (unit)"; if the name had been changed to "My A",
                                            // only the title updates.
                                            if (sInf.LegendName == sInf.LegendTitle)
                                            {
                                                sInf.LegendName = item.ItemText;
                                            }
                                            // The title always takes the new text, so the next
                                            // call compares the legend name against this latest
                                            // value.
                                            sInf.LegendTitle = item.ItemText;
                                        }
                                    }
                                }
                            }
                        }
                        // Pushes the refreshed legend names to all nine panel locations; this runs
                        // only when the incoming list is non-empty.
                        updateLegendName(PanelLoc.Main);
                        updateLegendName(PanelLoc.Up);
                        updateLegendName(PanelLoc.Down);
                        updateLegendName(PanelLoc.Right);
                        updateLegendName(PanelLoc.Left);
                        updateLegendName(PanelLoc.UpLeft);
                        updateLegendName(PanelLoc.UpRight);
                        updateLegendName(PanelLoc.DownLeft);
                        updateLegendName(PanelLoc.DownRight);
                    }
                }
                // Cleared here and set again only by the indicator comparison below, so a previous
                // call's value never carries over.
                isChangeTitle = false;   //是否更改图例标题

                // A separate list, so itList itself is never handed on to the chart sets; it stays
                // empty when itList is null or empty.
                List<Item> curList = new List<Item>();
                if (itList != null && itList.Count > 0)
                {
                    curList.AddRange(itList);
                }


                // Each panel whose chart type is Ohlc or Quartile asks for a data-source update;
                // all nine are checked the same way.
                bool isUpDateDataSourceSingle = (singleChartSet.SetInfo.ChartType == ChartType.Ohlc || singleChartSet.SetInfo.ChartType == ChartType.Quartile);
                bool isUpDateDataSourceLeft = (leftChartSet.SetInfo.ChartType == ChartType.Ohlc || leftChartSet.SetInfo.ChartType == ChartType.Quartile);
                bool isUpDateDataSourceRight = (rightChartSet.SetInfo.ChartType == ChartType.Ohlc || rightChartSet.SetInfo.ChartType == ChartType.Quartile);
                bool isUpDateDataSourceUp = (upChartSet.SetInfo.ChartType == ChartType.Ohlc || upChartSet.SetInfo.ChartType == ChartType.Quartile);
                bool isUpDateDataSourceDown = (downChartSet.SetInfo.ChartType == ChartType.Ohlc || downChartSet.SetInfo.ChartType == ChartType.Quartile);
                bool isUpDateDataSourceUpLeft = (upLeftChartSet.SetInfo.ChartType == ChartType.Ohlc || upLeftChartSet.SetInfo.ChartType == ChartType.Quartile);
                bool isUpDateDataSourceUpRight = (upRightChartSet.SetInfo.ChartType == ChartType.Ohlc || upRightChartSet.SetInfo.ChartType == ChartType.Quartile);
                bool isUpDateDataSourceDownLeft = (downLeftChartSet.SetInfo.ChartType == ChartType.Ohlc || downLeftChartSet.SetInfo.ChartType == ChartType.Quartile);
                bool isUpDateDataSourceDownRight = (downRightChartSet.SetInfo.ChartType == ChartType.Ohlc || downRightChartSet.SetInfo.ChartType == ChartType.Quartile);

                // Sets isUpdateDataSource only to true, never to false at this point, so it stays
                // set through the SetListBoxItemList calls and is cleared once the title boxes are
                // updated.
                if (isUpDateDataSourceSingle || isUpDateDataSourceLeft || isUpDateDataSourceRight || isUpDateDataSourceUp || isUpDateDataSourceDown
                    || isUpDateDataSourceUpLeft || isUpDateDataSourceUpRight || isUpDateDataSourceDownLeft || isUpDateDataSourceDownRight)
                    isUpdateDataSource = true;

                // All nine panels start with the same curList reference; only the template branch
                // can swap a panel to its own saved list.
                List<Item> curListSingle = curList;
                List<Item> curListLeft = curList;
                List<Item> curListRight = curList;
                List<Item> curListUp = curList;
                List<Item> curListDown = curList;
                List<Item> curListUpLeft = curList;
                List<Item> curListUpRight = curList;
                List<Item> curListDownLeft = curList;
                List<Item> curListDownRight = curList;

                #region 模板情况判断是否需要刷新指标
                // In template mode each panel may use the item list stored in its own settings
                // instead of the incoming one, with check marks rebuilt from the saved indicator
                // settings.
                if (isTemplate)    //模板
                {
                    // Saved per-panel lists are applied only for the MacroLblLq source; other
                    // sources keep curList for every panel even in template mode.
                    if (_source == Source.MacroLblLq)
                    {
                        if (singleChartSet.SetInfo.ItemList != null && singleChartSet.SetInfo.ItemList.Count > 0)
                        {
                            // The saved list is used as is, so the Checked flags set below change
                            // the stored items themselves; an empty or null saved list falls back
                            // to curList.
                            curListSingle = singleChartSet.SetInfo.ItemList;
                            if (singleChartSet.SetInfo.IndiatorSetInfoDict != null)
                            {
                                foreach (Item it in curListSingle)
                                {
                                    // Checked becomes true exactly when the item's Name is a key
                                    // in the saved indicator dictionary. Example: saved keys {A,
                                    // C} and items A, B, C give A and C checked, B unchecked.
                                    it.Checked = singleChartSet.SetInfo.IndiatorSetInfoDict.ContainsKey(it.Name);
                                }
                            }
                        }
                        // Same replacement and check-mark rule as the single panel, applied to the
                        // left panel's saved settings.
                        if (leftChartSet.SetInfo.ItemList != null && leftChartSet.SetInfo.ItemList.Count > 0)
                        {
                            curListLeft = leftChartSet.SetInfo.ItemList;
                            if (leftChartSet.SetInfo.IndiatorSetInfoDict != null)
                            {
                                foreach (Item it in curListLeft)
                                {
                                    it.Checked = leftChartSet.SetInfo.IndiatorSetInfoDict.ContainsKey(it.Name);
                                }
                            }
                        }
                        // Same rule for the right panel.
                        if (rightChartSet.SetInfo.ItemList != null && rightChartSet.SetInfo.ItemList.Count > 0)
                        {
                            curListRight = rightChartSet.SetInfo.ItemList;
                            if (rightChartSet.SetInfo.IndiatorSetInfoDict != null)
                            {
                                foreach (Item it in curListRight)
                                {
                                    it.Checked = rightChartSet.SetInfo.IndiatorSetInfoDict.ContainsKey(it.Name);
                                }
                            }
                        }
                        // Same rule for the up panel.
                        if (upChartSet.SetInfo.ItemList != null && upChartSet.SetInfo.ItemList.Count > 0)
                        {
                            curListUp = upChartSet.SetInfo.ItemList;
                            if (upChartSet.SetInfo.IndiatorSetInfoDict != null)
                            {
                                foreach (Item it in curListUp)
                                {
                                    it.Checked = upChartSet.SetInfo.IndiatorSetInfoDict.ContainsKey(it.Name);
                                }
                            }
                        }
                        // Same rule for the down panel.
                        if (downChartSet.SetInfo.ItemList != null && downChartSet.SetInfo.ItemList.Count > 0)
                        {
                            curListDown = downChartSet.SetInfo.ItemList;
                            if (downChartSet.SetInfo.IndiatorSetInfoDict != null)
                            {
                                foreach (Item it in curListDown)
                                {
                                    it.Checked = downChartSet.SetInfo.IndiatorSetInfoDict.ContainsKey(it.Name);
                                }
                            }
                        }
                        // Same rule for the upper-left panel.
                        if (upLeftChartSet.SetInfo.ItemList != null && upLeftChartSet.SetInfo.ItemList.Count > 0)
                        {
                            curListUpLeft = upLeftChartSet.SetInfo.ItemList;
                            if (upLeftChartSet.SetInfo.IndiatorSetInfoDict != null)
                            {
                                foreach (Item it in curListUpLeft)
                                {
                                    it.Checked = upLeftChartSet.SetInfo.IndiatorSetInfoDict.ContainsKey(it.Name);
                                }
                            }
                        }
                        // Same rule for the upper-right panel.
                        if (upRightChartSet.SetInfo.ItemList != null && upRightChartSet.SetInfo.ItemList.Count > 0)
                        {
                            curListUpRight = upRightChartSet.SetInfo.ItemList;
                            if (upRightChartSet.SetInfo.IndiatorSetInfoDict != null)
                            {
                                foreach (Item it in curListUpRight)
                                {
                                    it.Checked = upRightChartSet.SetInfo.IndiatorSetInfoDict.ContainsKey(it.Name);
                                }
                            }
                        }
                        // Same rule for the lower-left panel.
                        if (downLeftChartSet.SetInfo.ItemList != null && downLeftChartSet.SetInfo.ItemList.Count > 0)
                        {
                            curListDownLeft = downLeftChartSet.SetInfo.ItemList;
                            if (downLeftChartSet.SetInfo.IndiatorSetInfoDict != null)
                            {
                                foreach (Item it in curListDownLeft)
                                {
                                    it.Checked = downLeftChartSet.SetInfo.IndiatorSetInfoDict.ContainsKey(it.Name);
                                }
                            }
                        }
                        // Same rule for the lower-right panel.
                        if (downRightChartSet.SetInfo.ItemList != null && downRightChartSet.SetInfo.ItemList.Count > 0)
                        {
                            curListDownRight = downRightChartSet.SetInfo.ItemList;
                            if (downRightChartSet.SetInfo.IndiatorSetInfoDict != null)
                            {
                                foreach (Item it in curListDownRight)
                                {
                                    it.Checked = downRightChartSet.SetInfo.IndiatorSetInfoDict.ContainsKey(it.Name);
                                }
                            }
                        }
                    }
                    // The template is applied after the per-panel lists and check marks are set;
                    // it runs for every source in template mode.
                    SetTemplateInfo();  //套用模板
                }
                #endregion

                #region 重置指标个数判断
                // Only the single panel's current indicator list is used as the reference for all
                // panels; if it is null, no change is detected here and isChangeTitle stays false.
                if (singleChartSet.IndicatorItemList != null)   //重置指标
                {
                    // Used only as a set of names from curList; the bool values are never read.
                    Dictionary<string, bool> dict = new Dictionary<string, bool>(singleChartSet.IndicatorItemList.Count);

                    // With equal counts, the indicator set counts as changed only when some old
                    // name is absent from the new list.
                    if (curList.Count == singleChartSet.IndicatorItemList.Count)
                    {
                        foreach (Item it in curList)
                        {
                            dict[it.Name] = true;
                        }
                        // Example: old {A, B}, new {A, C}: B is not in the new names, so
                        // isChangeTitle becomes true and the loop stops at the first miss.
                        foreach (Item it in singleChartSet.IndicatorItemList)
                        {
                            if (!dict.ContainsKey(it.Name))
                            {
                                isChangeTitle = true;
                                break;
                            }
                        }

                        // A change with four or fewer items also raises isReSetFour; with more
                        // than four items only isChangeTitle is set.
                        if (curList.Count <= 4)
                        {
                            if (isChangeTitle)
                                isReSetFour = true;
                        }

                    }
                    else
                    {
                        // A different count always counts as a change. Example: 3 old items and 5
                        // new ones set isChangeTitle, but 5 is above 4, so isReSetFour is not
                        // raised here.
                        isChangeTitle = true;
                        if (curList.Count <= 4)
                        {
                            isReSetFour = true;
                        }
                    }
                }
                // Template mode always clears isReSetFour, overriding anything the comparison set.
                if (isTemplate)
                {
                    isReSetFour = false;
                }
                else
                {
                    // Outside template mode, a detected change is written to all nine panels'
                    // settings; when no change is found, their stored IsChangeTitle values are
                    // left untouched.
                    if (isChangeTitle)
                    {
                        singleChartSet.SetInfo.IsChangeTitle = isChangeTitle;
                        leftChartSet.SetInfo.IsChangeTitle = isChangeTitle;
                        rightChartSet.SetInfo.IsChangeTitle = isChangeTitle;
                        upChartSet.SetInfo.IsChangeTitle = isChangeTitle;
                        downChartSet.SetInfo.IsChangeTitle = isChangeTitle;
                        upLeftChartSet.SetInfo.IsChangeTitle = isChangeTitle;
                        upRightChartSet.SetInfo.IsChangeTitle = isChangeTitle;
                        downLeftChartSet.SetInfo.IsChangeTitle = isChangeTitle;
                        downRightChartSet.SetInfo.IsChangeTitle = isChangeTitle;
                    }
                }
                #endregion

                // Each chart set receives its list, the template flag and a title flag: in
                // template mode the panel's own stored IsChangeTitle, otherwise the shared result
                // of the comparison. The returned lists feed the graph-building step below.
                List<Item> singleSeriesList = singleChartSet.SetListBoxItemList(curListSingle, isTemplate, isTemplate ? singleChartSet.SetInfo.IsChangeTitle : isChangeTitle);
                List<Item> leftSeriesList = leftChartSet.SetListBoxItemList(curListLeft, isTemplate, isTemplate ? leftChartSet.SetInfo.IsChangeTitle : isChangeTitle);
                List<Item> rightSeriesList = rightChartSet.SetListBoxItemList(curListRight, isTemplate, isTemplate ? rightChartSet.SetInfo.IsChangeTitle : isChangeTitle);
                List<Item> upSeriesList = upChartSet.SetListBoxItemList(curListUp, isTemplate, isTemplate ? upChartSet.SetInfo.IsChangeTitle : isChangeTitle);
                List<Item> downSeriesList = downChartSet.SetListBoxItemList(curListDown, isTemplate, isTemplate ? downChartSet.SetInfo.IsChangeTitle : isChangeTitle);
                List<Item> upLeftSeriesList = upLeftChartSet.SetListBoxItemList(curListUpLeft, isTemplate, isTemplate ? upLeftChartSet.SetInfo.IsChangeTitle : isChangeTitle);
                List<Item> upRightSeriesList = upRightChartSet.SetListBoxItemList(curListUpRight, isTemplate, isTemplate ? upRightChartSet.SetInfo.IsChangeTitle : isChangeTitle);
                List<Item> downLeftSeriesList = downLeftChartSet.SetListBoxItemList(curListDownLeft, isTemplate, isTemplate ? downLeftChartSet.SetInfo.IsChangeTitle : isChangeTitle);
                List<Item> downRightSeriesList = downRightChartSet.SetListBoxItemList(curListDownRight, isTemplate, isTemplate ? downRightChartSet.SetInfo.IsChangeTitle : isChangeTitle);

                // Each title box is refreshed with the inverse of the panel's stored flag. Outside
                // template mode with no detected change, this reads whatever value the panel
                // already held.
                singleChartSet.UpdataTitleBox(!singleChartSet.SetInfo.IsChangeTitle);
                leftChartSet.UpdataTitleBox(!leftChartSet.SetInfo.IsChangeTitle);
                rightChartSet.UpdataTitleBox(!rightChartSet.SetInfo.IsChangeTitle);
                upChartSet.UpdataTitleBox(!upChartSet.SetInfo.IsChangeTitle);
                downChartSet.UpdataTitleBox(!downChartSet.SetInfo.IsChangeTitle);
                upLeftChartSet.UpdataTitleBox(!upLeftChartSet.SetInfo.IsChangeTitle);
                upRightChartSet.UpdataTitleBox(!upRightChartSet.SetInfo.IsChangeTitle);
                downLeftChartSet.UpdataTitleBox(!downLeftChartSet.SetInfo.IsChangeTitle);
                downRightChartSet.UpdataTitleBox(!downRightChartSet.SetInfo.IsChangeTitle);


                // Cleared only after every SetListBoxItemList and title-box call, so those calls
                // all see the update request raised above.
                isUpdateDataSource = false;
                if (isTemplate)     //修改时，模板为TRUE
                {
                    // Template row settings are applied only when a table is loaded; its row count
                    // is passed to every panel.
                    if (table != null)
                    {
                        singleChartSet.SetTemplateInfo(table.Rows.Count);
                        leftChartSet.SetTemplateInfo(table.Rows.Count);
                        rightChartSet.SetTemplateInfo(table.Rows.Count);
                        upChartSet.SetTemplateInfo(table.Rows.Count);
                        downChartSet.SetTemplateInfo(table.Rows.Count);
                        upLeftChartSet.SetTemplateInfo(table.Rows.Count);
                        upRightChartSet.SetTemplateInfo(table.Rows.Count);
                        downLeftChartSet.SetTemplateInfo(table.Rows.Count);
                        downRightChartSet.SetTemplateInfo(table.Rows.Count);
                    }
                }


                // The names come from curList even when a panel uses its own saved list, so every
                // panel is matched against the incoming names.
                var normalSeriesName = new List<string>();
                foreach (Item item in curList)
                {
                    normalSeriesName.Add(item.Name);
                }

                #region 版面设置的坐标系/图例
                if (isTemplate)
                {
                    #region 自定义设置图例值
                    // The dictionary indexer needs each of the nine keys to exist, otherwise it
                    // throws and the outer catch ends the method; a null list is replaced with an
                    // empty one.
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.Main] == null) chartManger.PanlSeriesInfoDict[PanelLoc.Main] = new List<SeriesInfo>();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.Up] == null) chartManger.PanlSeriesInfoDict[PanelLoc.Up] = new List<SeriesInfo>();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.Down] == null) chartManger.PanlSeriesInfoDict[PanelLoc.Down] = new List<SeriesInfo>();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.Left] == null) chartManger.PanlSeriesInfoDict[PanelLoc.Left] = new List<SeriesInfo>();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.Right] == null) chartManger.PanlSeriesInfoDict[PanelLoc.Right] = new List<SeriesInfo>();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.UpLeft] == null) chartManger.PanlSeriesInfoDict[PanelLoc.UpLeft] = new List<SeriesInfo>();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.UpRight] == null) chartManger.PanlSeriesInfoDict[PanelLoc.UpRight] = new List<SeriesInfo>();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.DownLeft] == null) chartManger.PanlSeriesInfoDict[PanelLoc.DownLeft] = new List<SeriesInfo>();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.DownRight] == null) chartManger.PanlSeriesInfoDict[PanelLoc.DownRight] = new List<SeriesInfo>();

                    // Each panel's series-info list is emptied before being passed to
                    // SetSingleGraph for that panel in the template path.
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.Main].Count > 0) chartManger.PanlSeriesInfoDict[PanelLoc.Main].Clear();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.Up].Count > 0) chartManger.PanlSeriesInfoDict[PanelLoc.Up].Clear();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.Down].Count > 0) chartManger.PanlSeriesInfoDict[PanelLoc.Down].Clear();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.Left].Count > 0) chartManger.PanlSeriesInfoDict[PanelLoc.Left].Clear();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.Right].Count > 0) chartManger.PanlSeriesInfoDict[PanelLoc.Right].Clear();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.UpLeft].Count > 0) chartManger.PanlSeriesInfoDict[PanelLoc.UpLeft].Clear();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.UpRight].Count > 0) chartManger.PanlSeriesInfoDict[PanelLoc.UpRight].Clear();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.DownLeft].Count > 0) chartManger.PanlSeriesInfoDict[PanelLoc.DownLeft].Clear();
                    if (chartManger.PanlSeriesInfoDict[PanelLoc.DownRight].Count > 0) chartManger.PanlSeriesInfoDict[PanelLoc.DownRight].Clear();
                    #endregion

                    // Template path: each call pairs one pane with its series list, the shared
                    // names, that panel's series-info list, its chart set, its default settings,
                    // its custom colors and its location.
                    SetSingleGraph(chartManger.MainPane, singleSeriesList, normalSeriesName,
                        chartManger.PanlSeriesInfoDict[PanelLoc.Main], singleChartSet, macroDefalutData.ChartSetInfo,
                        chartManger.CustomerColors, PanelLoc.Main);

                    SetSingleGraph(chartManger.UpGraphPane, upSeriesList, normalSeriesName,
                        chartManger.PanlSeriesInfoDict[PanelLoc.Up], upChartSet, macroDefalutData.UpChartSetInfo,
                        chartManger.CustomerUpColors, PanelLoc.Up);

                    SetSingleGraph(chartManger.DownGraphPane, downSeriesList, normalSeriesName,
                        chartManger.PanlSeriesInfoDict[PanelLoc.Down], downChartSet, macroDefalutData.DownChartSetInfo,
                        chartManger.CustomerDownColors, PanelLoc.Down);

                    SetSingleGraph(chartManger.LeftGraphPane, leftSeriesList, normalSeriesName,
                        chartManger.PanlSeriesInfoDict[PanelLoc.Left], leftChartSet, macroDefalutData.LeftChartSetInfo,
                        chartManger.CustomerLeftColors, PanelLoc.Left);

                    SetSingleGraph(chartManger.RightGraphPane, rightSeriesList, normalSeriesName,
                        chartManger.PanlSeriesInfoDict[PanelLoc.Right], rightChartSet, macroDefalutData.RightChartSetInfo,
                        chartManger.CustomerRightColors, PanelLoc.Right);

                    SetSingleGraph(chartManger.UpLeftGraphPane, upLeftSeriesList, normalSeriesName,
                        chartManger.PanlSeriesInfoDict[PanelLoc.UpLeft], upLeftChartSet, macroDefalutData.UpLeftChartSetInfo,
                        chartManger.CustomerUpLeftColors, PanelLoc.UpLeft);

                    SetSingleGraph(chartManger.UpRightGraphPane, upRightSeriesList, normalSeriesName,
                        chartManger.PanlSeriesInfoDict[PanelLoc.UpRight], upRightChartSet, macroDefalutData.UpRightChartSetInfo,
                        chartManger.CustomerUpRightColors, PanelLoc.UpRight);

                    SetSingleGraph(chartManger.DownLeftGraphPane, downLeftSeriesList, normalSeriesName,
                        chartManger.PanlSeriesInfoDict[PanelLoc.DownLeft], downLeftChartSet, macroDefalutData.DownLeftChartSetInfo,
                        chartManger.CustomerDownLeftColors, PanelLoc.DownLeft);

                    SetSingleGraph(chartManger.DownRightGraphPane, downRightSeriesList, normalSeriesName,
                        chartManger.PanlSeriesInfoDict[PanelLoc.DownRight], downRightChartSet, macroDefalutData.DownRightChartSetInfo,
                        chartManger.CustomerDownRightColors, PanelLoc.DownRight);

                }
                else
                {
                    // Non-template path: Matching receives the same inputs except the location,
                    // and the series-info lists are passed without being cleared.
                    Matching(chartManger.MainPane, singleSeriesList, normalSeriesName, chartManger.PanlSeriesInfoDict[PanelLoc.Main], singleChartSet, macroDefalutData.ChartSetInfo, chartManger.CustomerColors);
                    Matching(chartManger.UpGraphPane, upSeriesList, normalSeriesName, chartManger.PanlSeriesInfoDict[PanelLoc.Up], upChartSet, macroDefalutData.UpChartSetInfo, chartManger.CustomerUpColors);
                    Matching(chartManger.DownGraphPane, downSeriesList, normalSeriesName, chartManger.PanlSeriesInfoDict[PanelLoc.Down], downChartSet, macroDefalutData.DownChartSetInfo, chartManger.CustomerDownColors);
                    Matching(chartManger.LeftGraphPane, leftSeriesList, normalSeriesName, chartManger.PanlSeriesInfoDict[PanelLoc.Left], leftChartSet, macroDefalutData.LeftChartSetInfo, chartManger.CustomerLeftColors);
                    Matching(chartManger.RightGraphPane, rightSeriesList, normalSeriesName, chartManger.PanlSeriesInfoDict[PanelLoc.Right], rightChartSet, macroDefalutData.RightChartSetInfo, chartManger.CustomerRightColors);
                    Matching(chartManger.UpLeftGraphPane, upLeftSeriesList, normalSeriesName, chartManger.PanlSeriesInfoDict[PanelLoc.UpLeft], upLeftChartSet, macroDefalutData.UpLeftChartSetInfo, chartManger.CustomerUpLeftColors);
                    Matching(chartManger.UpRightGraphPane, upRightSeriesList, normalSeriesName, chartManger.PanlSeriesInfoDict[PanelLoc.UpRight], upRightChartSet, macroDefalutData.UpRightChartSetInfo, chartManger.CustomerUpRightColors);
                    Matching(chartManger.DownLeftGraphPane, downLeftSeriesList, normalSeriesName, chartManger.PanlSeriesInfoDict[PanelLoc.DownLeft], downLeftChartSet, macroDefalutData.DownLeftChartSetInfo, chartManger.CustomerDownLeftColors);
                    Matching(chartManger.DownRightGraphPane, downRightSeriesList, normalSeriesName, chartManger.PanlSeriesInfoDict[PanelLoc.DownRight], downRightChartSet, macroDefalutData.DownRightChartSetInfo, chartManger.CustomerDownRightColors);
                }
                #endregion

                // Runs after all nine panels are built, so it works on the final series state.
                setCurMacorSet();
                setDataCount();
                //设置主副、上下标题
                chartManger.SetTitle(chartManger.MainPane, macroDefalutData.ChartSetInfo.XYAxis.Title);
                chartManger.SetTitle(chartManger.LeftGraphPane, macroDefalutData.LeftChartSetInfo.XYAxis.Title);
                chartManger.SetTitle(chartManger.RightGraphPane, macroDefalutData.RightChartSetInfo.XYAxis.Title);
                chartManger.SetTitle(chartManger.UpGraphPane, macroDefalutData.UpChartSetInfo.XYAxis.Title);
                chartManger.SetTitle(chartManger.DownGraphPane, macroDefalutData.DownChartSetInfo.XYAxis.Title);
                chartManger.SetTitle(chartManger.UpLeftGraphPane, macroDefalutData.UpLeftChartSetInfo.XYAxis.Title);
                chartManger.SetTitle(chartManger.UpRightGraphPane, macroDefalutData.UpRightChartSetInfo.XYAxis.Title);
                chartManger.SetTitle(chartManger.DownLeftGraphPane, macroDefalutData.DownLeftChartSetInfo.XYAxis.Title);
                chartManger.SetTitle(chartManger.DownRightGraphPane, macroDefalutData.DownRightChartSetInfo.XYAxis.Title);

                // Secondary Y-axis state is set per panel from that panel's series-info list after
                // titles are in place.
                SetY2AxiesStatus(singleChartSet, chartManger.MainPane, chartManger.PanlSeriesInfoDict[PanelLoc.Main]);
                SetY2AxiesStatus(upChartSet, chartManger.UpGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.Up]);
                SetY2AxiesStatus(downChartSet, chartManger.DownGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.Down]);
                SetY2AxiesStatus(leftChartSet, chartManger.LeftGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.Left]);
                SetY2AxiesStatus(rightChartSet, chartManger.RightGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.Right]);
                SetY2AxiesStatus(upLeftChartSet, chartManger.UpLeftGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.UpLeft]);
                SetY2AxiesStatus(upRightChartSet, chartManger.UpRightGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.UpRight]);
                SetY2AxiesStatus(downLeftChartSet, chartManger.DownLeftGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.DownLeft]);
                SetY2AxiesStatus(downRightChartSet, chartManger.DownRightGraphPane, chartManger.PanlSeriesInfoDict[PanelLoc.DownRight]);

                // For the Cross source, panels whose display type is Cross also get their
                // secondary axis set from the cross series-info dictionary.
                if (_source == Source.Cross)
                {
                    if (singleChartSet.SetInfo.ShowDataType == ShowDataType.Cross)
                        SetY2AxiesStatusCross(singleChartSet, chartManger.MainPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.Main]);
                    if (upChartSet.SetInfo.ShowDataType == ShowDataType.Cross)
                        SetY2AxiesStatusCross(upChartSet, chartManger.UpGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.Up]);
                    if (downChartSet.SetInfo.ShowDataType == ShowDataType.Cross)
                        SetY2AxiesStatusCross(downChartSet, chartManger.DownGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.Down]);
                    if (leftChartSet.SetInfo.ShowDataType == ShowDataType.Cross)
                        SetY2AxiesStatusCross(leftChartSet, chartManger.LeftGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.Left]);
                    if (rightChartSet.SetInfo.ShowDataType == ShowDataType.Cross)
                        SetY2AxiesStatusCross(rightChartSet, chartManger.RightGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.Right]);
                    if (upLeftChartSet.SetInfo.ShowDataType == ShowDataType.Cross)
                        SetY2AxiesStatusCross(upLeftChartSet, chartManger.UpLeftGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.UpLeft]);
                    if (upRightChartSet.SetInfo.ShowDataType == ShowDataType.Cross)
                        SetY2AxiesStatusCross(upRightChartSet, chartManger.UpRightGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.UpRight]);
                    if (downLeftChartSet.SetInfo.ShowDataType == ShowDataType.Cross)
                        SetY2AxiesStatusCross(downLeftChartSet, chartManger.DownLeftGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.DownLeft]);
                    if (downRightChartSet.SetInfo.ShowDataType == ShowDataType.Cross)
                        SetY2AxiesStatusCross(downRightChartSet, chartManger.DownRightGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.DownRight]);
                }

                #region 左右布局
                // In the Four layout the swap is called with Four as both arguments and false as
                // the flag.
                if (macroDefalutData.DoubleChartType == DoubleChartType.Four)
                {
                    SigleDoubleSwap(DoubleChartType.Four, DoubleChartType.Four, false);
                }
                #endregion

                // Drawing and the steps after it are skipped for the Cross source; isTemplate is
                // then left unchanged.
                if (_source != Source.Cross)
                {
                    // The chart is drawn first, because the label count read next comes from the
                    // current panel after drawing.
                    chartManger.DrawChart();

                    CurMacroSet.SetDataCount(chartManger.LabelCountDic[chartManger.CurPanelLoc]);

                    // Ranges are set for the current pane using its settings and the current chart
                    // set.
                    SetXYRSpan(CurGraphPane, SetInfo, CurMacroSet);

                    // The selected state of data tags is restored only outside template mode.
                    if (!isTemplate)
                        CurMacroSet.SetDataTagSelectedStatus();

                    // Cleared so the next call takes the non-template path unless the flag is set
                    // again.
                    isTemplate = false;
                    // Runs last, using the chart type of the current settings.
                    setIsQuartile(SetInfo.ChartType);
                }
              
            }
            catch (Exception err)
            {
                // Exceptions are logged with message and stack trace and are not rethrown, so the
                // caller cannot tell the rebuild failed, and panels may be left partly updated.
                LogUtility.LogTableMessage("画图工具：" + err.Message + err.StackTrace);
            }
        }
        #endregion

    }
}
