/*
 * Keeps the macro chart container's layout template in step with its nine panel positions: the
 * single chart, left, right, up, down and the four corners. Reading the template copies each
 * position's series lists out of the chart manager into the stored template object. Assigning a
 * template, or null for a fresh default, cleans and spreads its settings, binds each position's
 * settings to its chart-set control and panel, then rebuilds the panes and the layout. Helpers
 * remove duplicate items by Name and duplicate series by Id, and empty cached point lists so a
 * loaded template carries no plotted points. A forecast source also handles the cross series lists
 * and each pane's data display type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using EmChart.ChartControl;
using CalveTor.UI.Base;

namespace CalveTor.UI.ChartModel
{


    /// <summary>
    /// 宏图容器
    /// </summary>
    public partial class MacroChartContainter : ChartBase
    {
        #region 字段

        /// <summary>
        /// The getter refreshes the stored template from the chart manager before returning it. The
        /// setter loads a template into every panel and control, finishing with a pane rebuild and
        /// LayOut.
        /// </summary>
        public MacroDefalutData MacroDefalutData
        {
            get
            {
                // Each InfoList gets a new List before AddRange, so the template holds its own
                // list objects while sharing the SeriesInfo elements with the manager. The same
                // replace-then-fill pattern repeats for all nine positions.
                macroDefalutData.ChartSetInfo.InfoList = new List<SeriesInfo>();
                macroDefalutData.ChartSetInfo.InfoList.AddRange(chartManger.PanlSeriesInfoDict[PanelLoc.kSigleChart]);
                macroDefalutData.LeftChartSetInfo.InfoList = new List<SeriesInfo>();
                macroDefalutData.LeftChartSetInfo.InfoList.AddRange(chartManger.PanlSeriesInfoDict[PanelLoc.kLeft]);
                macroDefalutData.RightChartSetInfo.InfoList = new List<SeriesInfo>();
                macroDefalutData.RightChartSetInfo.InfoList.AddRange(chartManger.PanlSeriesInfoDict[PanelLoc.kRight]);
                macroDefalutData.UpChartSetInfo.InfoList = new List<SeriesInfo>();
                macroDefalutData.UpChartSetInfo.InfoList.AddRange(chartManger.PanlSeriesInfoDict[PanelLoc.kUp]);
                macroDefalutData.DownChartSetInfo.InfoList = new List<SeriesInfo>();
                macroDefalutData.DownChartSetInfo.InfoList.AddRange(chartManger.PanlSeriesInfoDict[PanelLoc.kDown]);
                macroDefalutData.UpLeftChartSetInfo.InfoList = new List<SeriesInfo>();
                macroDefalutData.UpLeftChartSetInfo.InfoList.AddRange(chartManger.PanlSeriesInfoDict[PanelLoc.kUpLeft]);
                macroDefalutData.UpRightChartSetInfo.InfoList = new List<SeriesInfo>();
                macroDefalutData.UpRightChartSetInfo.InfoList.AddRange(chartManger.PanlSeriesInfoDict[PanelLoc.kUpRight]);
                macroDefalutData.DownLeftChartSetInfo.InfoList = new List<SeriesInfo>();
                macroDefalutData.DownLeftChartSetInfo.InfoList.AddRange(chartManger.PanlSeriesInfoDict[PanelLoc.kDownLeft]);
                macroDefalutData.DownRightChartSetInfo.InfoList = new List<SeriesInfo>();
                macroDefalutData.DownRightChartSetInfo.InfoList.AddRange(chartManger.PanlSeriesInfoDict[PanelLoc.kDownRight]);

                // Cross series lists are refreshed only for a forecast source. For any other
                // source, whatever CrossInfoList the template already held is returned unchanged.
                if (_source == Source.kForecast)
                {
                    macroDefalutData.ChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                    macroDefalutData.ChartSetInfo.CrossInfoList.AddRange(chartManger.CrossPnelSeriesInfoDict[PanelLoc.kSigleChart]);
                    macroDefalutData.LeftChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                    macroDefalutData.LeftChartSetInfo.CrossInfoList.AddRange(chartManger.CrossPnelSeriesInfoDict[PanelLoc.kLeft]);
                    macroDefalutData.RightChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                    macroDefalutData.RightChartSetInfo.CrossInfoList.AddRange(chartManger.CrossPnelSeriesInfoDict[PanelLoc.kRight]);
                    macroDefalutData.UpChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                    macroDefalutData.UpChartSetInfo.CrossInfoList.AddRange(chartManger.CrossPnelSeriesInfoDict[PanelLoc.kUp]);
                    macroDefalutData.DownChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                    macroDefalutData.DownChartSetInfo.CrossInfoList.AddRange(chartManger.CrossPnelSeriesInfoDict[PanelLoc.kDown]);
                    macroDefalutData.UpLeftChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                    macroDefalutData.UpLeftChartSetInfo.CrossInfoList.AddRange(chartManger.CrossPnelSeriesInfoDict[PanelLoc.kUpLeft]);
                    macroDefalutData.UpRightChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                    macroDefalutData.UpRightChartSetInfo.CrossInfoList.AddRange(chartManger.CrossPnelSeriesInfoDict[PanelLoc.kUpRight]);
                    macroDefalutData.DownLeftChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                    macroDefalutData.DownLeftChartSetInfo.CrossInfoList.AddRange(chartManger.CrossPnelSeriesInfoDict[PanelLoc.kDownLeft]);
                    macroDefalutData.DownRightChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                    macroDefalutData.DownRightChartSetInfo.CrossInfoList.AddRange(chartManger.CrossPnelSeriesInfoDict[PanelLoc.kDownRight]);
                }
               
                
                // This returns the container's own stored instance, not a copy, so a caller that
                // changes it changes the container's template too.
                return macroDefalutData;
            }
            set
            {
                // Null builds a fresh default template. For a forecast source each of the nine
                // positions is set to show day data, then ToolUnDo and LayOut run. Execution still
                // falls through to the shared clean-up and binding steps below, so LayOut runs a
                // second time at the end.
                if (value == null)
                {
                    macroDefalutData = new MacroDefalutData();
                    if (_source == Source.kForecast)
                    {
                        macroDefalutData.ChartSetInfo.ShowDataType = ShowDataType.kDay;
                        macroDefalutData.LeftChartSetInfo.ShowDataType = ShowDataType.kDay;
                        macroDefalutData.RightChartSetInfo.ShowDataType = ShowDataType.kDay;
                        macroDefalutData.UpChartSetInfo.ShowDataType = ShowDataType.kDay;
                        macroDefalutData.DownChartSetInfo.ShowDataType = ShowDataType.kDay;
                        macroDefalutData.UpLeftChartSetInfo.ShowDataType = ShowDataType.kDay;
                        macroDefalutData.UpRightChartSetInfo.ShowDataType =ShowDataType.kDay;
                        macroDefalutData.DownLeftChartSetInfo.ShowDataType = ShowDataType.kDay;
                        macroDefalutData.DownRightChartSetInfo.ShowDataType = ShowDataType.kDay;
                    }              
                    ToolUnDo();
                    LayOut();               
                }
                else
                {
                    
                    // Each non-null assignment gets a new GUID and sets the template flag, so
                    // loading the same object twice still counts as two distinct templates.
                    currentTemplateGuid = Guid.NewGuid().ToString();
                    this.isTemplate = true;
                    this.macroDefalutData = value;                   
                    // VerifyData runs on the incoming object before any of its lists are read or
                    // changed below.
                    macroDefalutData.VerifyData();

                    // isFirstTemplate stays true while the template is being applied and is set
                    // back to false just before tool.SetDefaultInfo near the end of the setter.
                    isFirstTemplate = true;

                    // Every cached point list in all 18 series lists (nine InfoLists and nine
                    // CrossInfoLists) is emptied, so no plotted points come along with the
                    // template.
                    clearPointList(macroDefalutData.ChartSetInfo.InfoList);
                    clearPointList(macroDefalutData.LeftChartSetInfo.InfoList);
                    clearPointList(macroDefalutData.RightChartSetInfo.InfoList);
                    clearPointList(macroDefalutData.UpChartSetInfo.InfoList);
                    clearPointList(macroDefalutData.DownChartSetInfo.InfoList);
                    clearPointList(macroDefalutData.UpLeftChartSetInfo.InfoList);
                    clearPointList(macroDefalutData.UpRightChartSetInfo.InfoList);
                    clearPointList(macroDefalutData.DownLeftChartSetInfo.InfoList);
                    clearPointList(macroDefalutData.DownRightChartSetInfo.InfoList);

                    clearPointList(macroDefalutData.ChartSetInfo.CrossInfoList);
                    clearPointList(macroDefalutData.LeftChartSetInfo.CrossInfoList);
                    clearPointList(macroDefalutData.RightChartSetInfo.CrossInfoList);
                    clearPointList(macroDefalutData.UpChartSetInfo.CrossInfoList);
                    clearPointList(macroDefalutData.DownChartSetInfo.CrossInfoList);
                    clearPointList(macroDefalutData.UpLeftChartSetInfo.CrossInfoList);
                    clearPointList(macroDefalutData.UpRightChartSetInfo.CrossInfoList);
                    clearPointList(macroDefalutData.DownLeftChartSetInfo.CrossInfoList);
                    clearPointList(macroDefalutData.DownRightChartSetInfo.CrossInfoList);

                    // The single-chart first-load flag is always cleared for a loaded template,
                    // whether or not it is marked new.
                    macroDefalutData.IsFirstLoadSingle = false;
                    
                    

                    // For a template not marked new, the single chart's settings are spread to the
                    // other positions. This block sets the four-panel first-load flag and clears
                    // the left-right and up-down flags. A template marked new keeps each
                    // position's settings exactly as given.
                    if (!macroDefalutData.IsNewTemplate)
                    {
                        macroDefalutData.IsFirstLoadFour = true;
                        macroDefalutData.IsFirstLoadLeftRight = false;
                        macroDefalutData.IsFirstLoadUpDown = false;
                     


                        // The double-chart type decides which positions keep their own settings
                        // before the common copy below overwrites the rest.
                        switch (macroDefalutData.DoubleChartType)
                        {
                            case CalveTor.UI.ChartModel.DoubleChartType.None:                                
                                break;
                            case CalveTor.UI.ChartModel.DoubleChartType.LeftRight:

                                // Left-right: the down position copies the right position's
                                // settings and takes the same ItemList reference, so a change to
                                // either item list shows in both. Title-change flags are cleared
                                // on the single, left, right, up and down positions.
                                macroDefalutData.DownChartSetInfo.Copy(macroDefalutData.RightChartSetInfo);
                                macroDefalutData.DownChartSetInfo.ItemList = macroDefalutData.RightChartSetInfo.ItemList;
                                macroDefalutData.ChartSetInfo.IsChangeTitle = false;
                                macroDefalutData.LeftChartSetInfo.IsChangeTitle = false;
                                macroDefalutData.RightChartSetInfo.IsChangeTitle = false;
                                macroDefalutData.UpChartSetInfo.IsChangeTitle = false;
                                macroDefalutData.DownChartSetInfo.IsChangeTitle = false;
                                break;
                            // Up-down takes exactly the same steps as left-right: down mirrors
                            // right, and the five title flags are cleared.
                            case CalveTor.UI.ChartModel.DoubleChartType.UpDown:
                                macroDefalutData.DownChartSetInfo.Copy(macroDefalutData.RightChartSetInfo);
                                macroDefalutData.DownChartSetInfo.ItemList = macroDefalutData.RightChartSetInfo.ItemList;
                                macroDefalutData.ChartSetInfo.IsChangeTitle = false;
                                macroDefalutData.LeftChartSetInfo.IsChangeTitle = false;
                                macroDefalutData.RightChartSetInfo.IsChangeTitle = false;
                                macroDefalutData.UpChartSetInfo.IsChangeTitle = false;
                                macroDefalutData.DownChartSetInfo.IsChangeTitle = false;
                                break;
                            // Four: right and down keep their own settings here. The corners and
                            // left and up are still overwritten below.
                            case CalveTor.UI.ChartModel.DoubleChartType.Four:
                               
                                break;
                          
                            // Any other type: right copies the single chart, then down copies
                            // right, and both end up sharing the single chart's ItemList
                            // reference. Only the single chart's title flag is cleared.
                            default:
                                macroDefalutData.RightChartSetInfo.Copy(macroDefalutData.ChartSetInfo);
                                macroDefalutData.DownChartSetInfo.Copy(macroDefalutData.RightChartSetInfo);
                                macroDefalutData.RightChartSetInfo.ItemList = macroDefalutData.ChartSetInfo.ItemList;
                                macroDefalutData.DownChartSetInfo.ItemList = macroDefalutData.RightChartSetInfo.ItemList;
                                macroDefalutData.ChartSetInfo.IsChangeTitle = false;
                                break;
                        }

                        // Whatever the case above, left, up and the four corners always take the
                        // single chart's settings and share its ItemList reference. So in
                        // left-right mode, for example, left is still reset from the single chart.
                        macroDefalutData.LeftChartSetInfo.Copy(macroDefalutData.ChartSetInfo);
                        macroDefalutData.UpChartSetInfo.Copy(macroDefalutData.ChartSetInfo);
                        macroDefalutData.UpLeftChartSetInfo.Copy(macroDefalutData.ChartSetInfo);
                        macroDefalutData.UpRightChartSetInfo.Copy(macroDefalutData.ChartSetInfo);
                        macroDefalutData.DownLeftChartSetInfo.Copy(macroDefalutData.ChartSetInfo);
                        macroDefalutData.DownRightChartSetInfo.Copy(macroDefalutData.ChartSetInfo);
                        macroDefalutData.LeftChartSetInfo.ItemList = macroDefalutData.ChartSetInfo.ItemList;
                        macroDefalutData.UpChartSetInfo.ItemList = macroDefalutData.ChartSetInfo.ItemList;
                        macroDefalutData.UpLeftChartSetInfo.ItemList = macroDefalutData.ChartSetInfo.ItemList;
                        macroDefalutData.UpRightChartSetInfo.ItemList = macroDefalutData.ChartSetInfo.ItemList;
                        macroDefalutData.DownLeftChartSetInfo.ItemList = macroDefalutData.ChartSetInfo.ItemList;
                        macroDefalutData.DownRightChartSetInfo.ItemList = macroDefalutData.ChartSetInfo.ItemList;

                    }         

                }
                // Both branches reach this point. For each non-null position, items with a
                // repeated Name and series with a repeated Id are removed, then that position's
                // quartile flag is copied onto the panel found by getPanelByLoc.
                if (macroDefalutData.ChartSetInfo != null)
                {
                    removeRepeatItem(macroDefalutData.ChartSetInfo.ItemList);
                    removeRepeatSeriesInfo(macroDefalutData.ChartSetInfo.InfoList);
                    getPanelByLoc(PanelLoc.kSigleChart).isQuartile = macroDefalutData.ChartSetInfo.IsQuartile;
                }
                if (macroDefalutData.LeftChartSetInfo != null)
                {
                    removeRepeatItem(macroDefalutData.LeftChartSetInfo.ItemList);
                    removeRepeatSeriesInfo(macroDefalutData.LeftChartSetInfo.InfoList);
                    getPanelByLoc(PanelLoc.kLeft).isQuartile = macroDefalutData.LeftChartSetInfo.IsQuartile;
                }
                if (macroDefalutData.RightChartSetInfo != null)
                {
                    removeRepeatItem(macroDefalutData.RightChartSetInfo.ItemList);
                    removeRepeatSeriesInfo(macroDefalutData.RightChartSetInfo.InfoList);
                    getPanelByLoc(PanelLoc.kRight).isQuartile = macroDefalutData.RightChartSetInfo.IsQuartile;
                }
                if (macroDefalutData.UpChartSetInfo != null)
                {
                    removeRepeatItem(macroDefalutData.UpChartSetInfo.ItemList);
                    removeRepeatSeriesInfo(macroDefalutData.UpChartSetInfo.InfoList);
                    getPanelByLoc(PanelLoc.kUp).isQuartile = macroDefalutData.UpChartSetInfo.IsQuartile;
                }
                if (macroDefalutData.DownChartSetInfo != null)
                {
                    removeRepeatItem(macroDefalutData.DownChartSetInfo.ItemList);
                    removeRepeatSeriesInfo(macroDefalutData.DownChartSetInfo.InfoList);
                    getPanelByLoc(PanelLoc.kDown).isQuartile = macroDefalutData.DownChartSetInfo.IsQuartile;
                }
                if (macroDefalutData.UpLeftChartSetInfo != null)
                {
                    removeRepeatItem(macroDefalutData.UpLeftChartSetInfo.ItemList);
                    removeRepeatSeriesInfo(macroDefalutData.UpLeftChartSetInfo.InfoList);
                    getPanelByLoc(PanelLoc.kUpLeft).isQuartile = macroDefalutData.UpLeftChartSetInfo.IsQuartile;
                }
                if (macroDefalutData.UpRightChartSetInfo != null)
                {
                    removeRepeatItem(macroDefalutData.UpRightChartSetInfo.ItemList);
                    removeRepeatSeriesInfo(macroDefalutData.UpRightChartSetInfo.InfoList);
                    getPanelByLoc(PanelLoc.kUpRight).isQuartile = macroDefalutData.UpRightChartSetInfo.IsQuartile;
                }
                if (macroDefalutData.DownLeftChartSetInfo != null)
                {
                    removeRepeatItem(macroDefalutData.DownLeftChartSetInfo.ItemList);
                    removeRepeatSeriesInfo(macroDefalutData.DownLeftChartSetInfo.InfoList);
                    getPanelByLoc(PanelLoc.kDownLeft).isQuartile = macroDefalutData.DownLeftChartSetInfo.IsQuartile;
                }
                if (macroDefalutData.DownRightChartSetInfo != null)
                {
                    removeRepeatItem(macroDefalutData.DownRightChartSetInfo.ItemList);
                    removeRepeatSeriesInfo(macroDefalutData.DownRightChartSetInfo.InfoList);
                    getPanelByLoc(PanelLoc.kDownRight).isQuartile = macroDefalutData.DownRightChartSetInfo.IsQuartile;
                }
                // Only a forecast source uses cross series, so only then are duplicate Ids removed
                // from each position's CrossInfoList.
                if (_source == Source.kForecast)
                {

                    if (macroDefalutData.ChartSetInfo != null)
                    {
                        removeRepeatSeriesInfo(macroDefalutData.ChartSetInfo.CrossInfoList);
                    }
                    if (macroDefalutData.LeftChartSetInfo != null)
                    {
                        removeRepeatSeriesInfo(macroDefalutData.LeftChartSetInfo.CrossInfoList);
                    }
                    if (macroDefalutData.RightChartSetInfo != null)
                    {
                        removeRepeatSeriesInfo(macroDefalutData.RightChartSetInfo.CrossInfoList);
                    }
                    if (macroDefalutData.UpChartSetInfo != null)
                    {
                        removeRepeatSeriesInfo(macroDefalutData.UpChartSetInfo.CrossInfoList);
                    }
                    if (macroDefalutData.DownChartSetInfo != null)
                    {
                        removeRepeatSeriesInfo(macroDefalutData.DownChartSetInfo.CrossInfoList);
                    }
                    if (macroDefalutData.UpLeftChartSetInfo != null)
                    {
                        removeRepeatSeriesInfo(macroDefalutData.UpLeftChartSetInfo.CrossInfoList);
                    }
                    if (macroDefalutData.UpRightChartSetInfo != null)
                    {
                        removeRepeatSeriesInfo(macroDefalutData.UpRightChartSetInfo.CrossInfoList);
                    }
                    if (macroDefalutData.DownLeftChartSetInfo != null)
                    {
                        removeRepeatSeriesInfo(macroDefalutData.DownLeftChartSetInfo.CrossInfoList);
                    }
                    if (macroDefalutData.DownRightChartSetInfo != null)
                    {
                        removeRepeatSeriesInfo(macroDefalutData.DownRightChartSetInfo.CrossInfoList);
                    }


                }
                
               
                // Each position's settings object is bound to its chart-set control by reference.
                // Later edits made through a control therefore land in the stored template.
                singleChartSet.SetInfo = macroDefalutData.ChartSetInfo;
                leftChartSet.SetInfo = macroDefalutData.LeftChartSetInfo;
                rightChartSet.SetInfo = macroDefalutData.RightChartSetInfo;
                upChartSet.SetInfo = macroDefalutData.UpChartSetInfo;
                downChartSet.SetInfo = macroDefalutData.DownChartSetInfo;
                upLeftChartSet.SetInfo = macroDefalutData.UpLeftChartSetInfo;
                upRightChartSet.SetInfo = macroDefalutData.UpRightChartSetInfo;
                downLeftChartSet.SetInfo = macroDefalutData.DownLeftChartSetInfo;
                downRightChartSet.SetInfo = macroDefalutData.DownRightChartSetInfo;



                // The container's chart type follows the single chart, not any of the other
                // positions.
                chartType = singleChartSet.SetInfo.ChartType;

                // Each control's list box switches to season mode when IsSeason is true for its
                // chart type, and to day mode otherwise.
                singleChartSet.SetListBoxType(singleChartSet.SetInfo.IsSeason(singleChartSet.SetInfo.ChartType) ? Controls.ListControlChart.ListBoxType.kSeason : Controls.ListControlChart.ListBoxType.kDay);
                leftChartSet.SetListBoxType(leftChartSet.SetInfo.IsSeason(leftChartSet.SetInfo.ChartType) ? Controls.ListControlChart.ListBoxType.kSeason : Controls.ListControlChart.ListBoxType.kDay);
                rightChartSet.SetListBoxType(rightChartSet.SetInfo.IsSeason(rightChartSet.SetInfo.ChartType) ? Controls.ListControlChart.ListBoxType.kSeason : Controls.ListControlChart.ListBoxType.kDay);
                upChartSet.SetListBoxType(upChartSet.SetInfo.IsSeason(upChartSet.SetInfo.ChartType) ? Controls.ListControlChart.ListBoxType.kSeason : Controls.ListControlChart.ListBoxType.kDay);
                downChartSet.SetListBoxType(downChartSet.SetInfo.IsSeason(downChartSet.SetInfo.ChartType) ? Controls.ListControlChart.ListBoxType.kSeason : Controls.ListControlChart.ListBoxType.kDay);
                upLeftChartSet.SetListBoxType(upLeftChartSet.SetInfo.IsSeason(upLeftChartSet.SetInfo.ChartType) ? Controls.ListControlChart.ListBoxType.kSeason : Controls.ListControlChart.ListBoxType.kDay);
                upRightChartSet.SetListBoxType(upRightChartSet.SetInfo.IsSeason(upRightChartSet.SetInfo.ChartType) ? Controls.ListControlChart.ListBoxType.kSeason : Controls.ListControlChart.ListBoxType.kDay);
                downLeftChartSet.SetListBoxType(downLeftChartSet.SetInfo.IsSeason(downLeftChartSet.SetInfo.ChartType) ? Controls.ListControlChart.ListBoxType.kSeason : Controls.ListControlChart.ListBoxType.kDay);
                downRightChartSet.SetListBoxType(downRightChartSet.SetInfo.IsSeason(downRightChartSet.SetInfo.ChartType) ? Controls.ListControlChart.ListBoxType.kSeason : Controls.ListControlChart.ListBoxType.kDay);

                // For a forecast source each graph pane takes its show-data type from the matching
                // control's settings, for example the left pane from leftChartSet.
                if (_source == Source.kForecast)
                {
                    chartManger.MainPane.ShowDataType = singleChartSet.SetInfo.ShowDataType;
                    chartManger.LeftGraphPane.ShowDataType = leftChartSet.SetInfo.ShowDataType;
                    chartManger.RightGraphPane.ShowDataType = rightChartSet.SetInfo.ShowDataType;
                    chartManger.UpGraphPane.ShowDataType = upChartSet.SetInfo.ShowDataType;
                    chartManger.DownGraphPane.ShowDataType = downChartSet.SetInfo.ShowDataType;
                    chartManger.UpLeftGraphPane.ShowDataType = upLeftChartSet.SetInfo.ShowDataType;
                    chartManger.UpRightGraphPane.ShowDataType = upRightChartSet.SetInfo.ShowDataType;
                    chartManger.DownLeftGraphPane.ShowDataType = downLeftChartSet.SetInfo.ShowDataType;
                    chartManger.DownRightGraphPane.ShowDataType = downRightChartSet.SetInfo.ShowDataType;
                }

                // Indicator items left from the previous template are cleared on all nine
                // controls. A null or already empty list is skipped.
                if (singleChartSet.IndicatorItemList != null && singleChartSet.IndicatorItemList.Count > 0)
                {
                    singleChartSet.IndicatorItemList.Clear();
                }
                if (leftChartSet.IndicatorItemList != null && leftChartSet.IndicatorItemList.Count > 0)
                {
                    leftChartSet.IndicatorItemList.Clear();
                }
                if (rightChartSet.IndicatorItemList != null && rightChartSet.IndicatorItemList.Count > 0)
                {
                    rightChartSet.IndicatorItemList.Clear();
                }
                if (upChartSet.IndicatorItemList != null && upChartSet.IndicatorItemList.Count > 0)
                {
                    upChartSet.IndicatorItemList.Clear();
                }
                if (downChartSet.IndicatorItemList != null && downChartSet.IndicatorItemList.Count > 0)
                {
                    downChartSet.IndicatorItemList.Clear();
                }
                if (upLeftChartSet.IndicatorItemList != null && upLeftChartSet.IndicatorItemList.Count > 0)
                {
                    upLeftChartSet.IndicatorItemList.Clear();
                }
                if (upRightChartSet.IndicatorItemList != null && upRightChartSet.IndicatorItemList.Count > 0)
                {
                    upRightChartSet.IndicatorItemList.Clear();
                }
                if (downLeftChartSet.IndicatorItemList != null && downLeftChartSet.IndicatorItemList.Count > 0)
                {
                    downLeftChartSet.IndicatorItemList.Clear();
                }
                if (downRightChartSet.IndicatorItemList != null && downRightChartSet.IndicatorItemList.Count > 0)
                    downRightChartSet.IndicatorItemList.Clear();

                // The final steps run in order: the tool's single-chart text is reset for the
                // chosen type, the first-template flag is cleared, and default settings are taken
                // from the current macro set. Panes are then added or removed and the
                // single/double mode set from the mapped type. LayOut comes last so it sizes the
                // final set of panes.
                tool.ResetSigleShowText(macroDefalutData.DoubleChartType);

                isFirstTemplate = false;
                tool.SetDefaultInfo(CurMacroSet.SetInfo);
                chartManger.AddOrDeleteGraphPane(switchDoubleChartType(macroDefalutData.DoubleChartType));
                chartManger.SetSigleDouble(switchDoubleChartType(macroDefalutData.DoubleChartType));
                LayOut();

            }
        }

        /// <summary>
        /// The reading side differs from MacroDefalutData: it returns whatever
        /// GetMacroDefaultDataSave builds. Writing passes straight to the MacroDefalutData setter,
        /// including its null-reset path.
        /// </summary>
        public MacroDefalutData MacroDefalutDataOut
        {
            get
            {
                return GetMacroDefaultDataSave();
            }
            set { this.MacroDefalutData = value; }
        }


        /// <summary>
        /// Keeps the first item for each Name and removes later repeats, e.g. names A, B, A, C
        /// become A, B, C. Repeats are gathered first and removed after the loop, because removing
        /// from a List inside its own foreach throws InvalidOperationException. A null or empty
        /// list is left alone, and an item with a null Name makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        private void removeRepeatItem(List<Controls.BC.Item> ItemList)
        {
            List<Controls.BC.Item> removeList = new List<Controls.BC.Item>();
            Dictionary<string, Controls.BC.Item> itemDic = new Dictionary<string, Controls.BC.Item>();
            if (ItemList != null && ItemList.Count > 0)
            {
                foreach (var item in ItemList)
                {
                    if (!itemDic.ContainsKey(item.Name))
                        itemDic[item.Name] = item;
                    else
                        removeList.Add(item);
                }
            }
            if (removeList.Count > 0)
            {
                for (int i = 0; i < removeList.Count; i++)
                {
                    var item = removeList[i];
                    if (ItemList.Contains(item))
                        ItemList.Remove(item);
                }
            }
        }

        /// <summary>
        /// Does the same as removeRepeatItem but keys on SeriesInfo.Id. For example, Ids x, y, x
        /// leave x, y, and a null list is ignored. A null Id makes the dictionary throw.
        /// </summary>
        private void removeRepeatSeriesInfo(List<SeriesInfo> seriesInfos)
        {
            List<SeriesInfo> removeList = new List<SeriesInfo>();
            Dictionary<string, SeriesInfo> seriesInfoDic = new Dictionary<string, SeriesInfo>();
            if (seriesInfos != null && seriesInfos.Count > 0)
            {
                foreach (var info in seriesInfos)
                {
                    if (!seriesInfoDic.ContainsKey(info.Id))
                        seriesInfoDic[info.Id] = info;
                    else
                        removeList.Add(info);
                }
            }
            if (removeList.Count > 0)
            {
                for (int i = 0; i < removeList.Count; i++)
                {
                    var info = removeList[i];
                    if (seriesInfos.Contains(info))
                        seriesInfos.Remove(info);
                }
            }
        }


        /// <summary>
        /// Empties each series' cached point list and calls TrimExcess to release its spare
        /// capacity. A null list is skipped, and a point list that is null or already empty is left
        /// as it is.
        /// </summary>
        private void clearPointList(List<SeriesInfo> InfoList)
        {

            if (InfoList != null)
            {
                for (int i = 0; i < InfoList.Count; i++)
                {
                    SeriesInfo info = InfoList[i];
                    if (info._PointList != null && info._PointList.Count > 0)
                    {
                        info._PointList.Clear();
                        info._PointList.TrimExcess();
                    }
                }
            }

        }

        /// <summary>
        /// When either ImageWidth or ImageHeight is 0, the chart manager renders the image at its
        /// own size. Otherwise the container renders at the requested size, e.g. 800 by 0 falls
        /// back to the manager's size.
        /// </summary>
        public Image Image
        {
            get
            {
                    if (ImageWidth == 0 || ImageHeight == 0)
                    {
                        return chartManger.GetImage();
                    }
                    else
                        return this.GetImage(ImageWidth, ImageHeight);
            }
            
        }



        /// <summary>
        /// 图片宽度
        /// </summary>
        public int ImageWidth { get; set; }

        /// <summary>
        /// 图片高度
        /// </summary>
        public int ImageHeight { get; set; }

        /// <summary>
        /// Setting the flag to true always creates a new template GUID, even if it was already
        /// true. Setting it to false keeps the previous GUID.
        /// </summary>
        public bool IsTemplate
        {
            get { return isTemplate; }
            set
            {
                isTemplate = value;
                if (value)
                    currentTemplateGuid = Guid.NewGuid().ToString();
            }
        }

        #endregion
    }
}
