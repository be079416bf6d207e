/*
 * Turns the stored chart settings in setInfo into the state of the indicator settings panel.
 * SetTemplateInfo rebuilds dataTagDict, which maps an indicator id (or the key "pie") to the ID of
 * the data-tag button that should show as selected, using each indicator's max/min flag, tag flag
 * and tag position. SetChartType works out which chart type the panel shows: first the overall
 * type, then the selected list item's type, then the selected cross node's type, with the last
 * match winning. It then fills the legend box and sets the time and axis radios, refreshes the tag
 * buttons from dataTagDict and calls LayOut only if the type changed. The three MenuShowBefore
 * handlers set the highlighted row of the line-style dropdowns from the settings of the indicator
 * GetId returns.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using EmChart.ChartControl;
using EmChart;
using ChartControl = EmChart.ChartControl;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.ChartModel
{
    //Indicator Temp
    partial class MacroIndicatorSet
    {


        /// <summary>
        /// The third dropdown reads no stored value here; SetThreeBeforeShow does all of its work.
        /// </summary>
        void Line_three_combox_MenuShowBefore()
        {
            SetThreeBeforeShow();
        }
        void Line_two_combox_MenuShowBefore()
        {
            string id = GetId();
            // With no settings entry for the current id, the highlighted row stays as it was.
            if (!setInfo.IndiatorSetInfoDict.ContainsKey(id))
                return;
            // Line_Type is used directly as the zero-based row index of the dropdown.
            line_two_combox.MovingSelctedItemIndex = setInfo.IndiatorSetInfoDict[id].Line_Type;
        }

        void Line_one_combox_MenuShowBefore()
        {
            string id = GetId();
            if (!setInfo.IndiatorSetInfoDict.ContainsKey(id))
                return;


            // Line_Width counts from one and rows from zero, so a width of 1 highlights row 0 and
            // a width of 3 highlights row 2.
            line_one_combox.MovingSelctedItemIndex = (int)setInfo.IndiatorSetInfoDict[id].Line_Width - 1;
        }

        public void SetTemplateInfo( int maxCount)
        {
            // Both seasonal chart types switch the indicator list to radio buttons, so only one
            // indicator can be picked. TempChartType is aligned here, before the tags are rebuilt.
            if (setInfo.ChartType == ChartType.Season_ColumnAndLineChart || setInfo.ChartType == ChartType.Season_ColumnRangeChart)
            {
                TempChartType = setInfo.ChartType;
                SetListBoxType(ListControlChart.ListBoxType.RadioButton);
            }

    
            // Cleared first, so an indicator whose tags are now off, or that was removed, keeps no
            // stale button entry.
            dataTagDict.Clear();

            


            // A pie chart has a single entry under "pie", and only the Inside position maps to a
            // button (left_btn). Any other pie position leaves the map empty.
            if (setInfo.IsPie(setInfo.ChartType))
            {
                if( setInfo.PieDataPostion == PieDataPostion.Inside)
                    dataTagDict["pie"] = left_btn.ID; 
            }
            else
            {
                
                // For each line or seasonal indicator, IsOnlyMaxMin wins over any position. A
                // positional button is recorded only when tags are on and maxCount <=
                // MaxDataTagCount. For example, if maxCount is above the limit, an indicator with
                // tags on gets no entry, but a max/min-only indicator still gets maxmin_btn.
                foreach (string key in setInfo.IndiatorSetInfoDict.Keys)
                {
                    MacroIndicatorDataSet indicatorSetInfo = setInfo.IndiatorSetInfoDict[key];
                    if (setInfo.IsLine(indicatorSetInfo.ChartType)
                        || setInfo.IsSeason(indicatorSetInfo.ChartType))
                    {
                        if (indicatorSetInfo.IsOnlyMaxMin)
                            dataTagDict[key] = maxmin_btn.ID;
                        else
                        {
                            if (indicatorSetInfo.IsShowDataTag && maxCount <=MaxDataTagCount)
                            {
                                // Line positions map as Center to center_btn, Bottom to down_btn,
                                // Top to up_btn, Inside to left_btn and Right to right_btn. Any
                                // other value adds no entry.
                                switch (indicatorSetInfo.LineDataTagType)
                                {
                                    case LineDataTagPosition.Center:
                                        dataTagDict[key] = center_btn.ID;
                                        break;
                                    case LineDataTagPosition.Bottom:
                                        dataTagDict[key] = down_btn.ID;
                                        break;
                                    case LineDataTagPosition.Top:
                                        dataTagDict[key] = up_btn.ID;
                                        break;
                                    case LineDataTagPosition.Inside:
                                        dataTagDict[key] = left_btn.ID;
                                        break;
                                    case LineDataTagPosition.Right:
                                        dataTagDict[key] = right_btn.ID;
                                        break;
                                }
                            }
                        }


                    }
                    else if (setInfo.IsBar(indicatorSetInfo.ChartType))
                    {

                        // Bars follow the same precedence as lines, but their position enum has no
                        // Inside case, so left_btn is never recorded for a bar here.
                        if (indicatorSetInfo.IsOnlyMaxMin)
                            dataTagDict[key] = maxmin_btn.ID;
                        else
                        {

                            if (indicatorSetInfo.IsShowDataTag && maxCount <= MaxDataTagCount)
                            {
                                // Bar positions map as Top to up_btn, Bottom to down_btn, Right to
                                // right_btn and Center to center_btn.
                                switch (indicatorSetInfo.BarDataTagPosition)
                                {
                                    case BarDataTagPostion.Top:
                                        dataTagDict[key] = up_btn.ID;
                                        break;
                                    case BarDataTagPostion.Bottom:
                                        dataTagDict[key] = down_btn.ID;
                                        break;
                                    case BarDataTagPostion.Right:
                                        dataTagDict[key] = right_btn.ID;
                                        break;
                                    case BarDataTagPostion.Center:
                                        dataTagDict[key] = center_btn.ID;
                                        break;
                                }
                            }
                        }


                    }
                }
                // Cross indicators are mapped only when the source is SCObject, with the same
                // rules keyed by cross id. A key that appears in both dictionaries ends up with
                // the cross value, because it is written last.
                if (_source == ChartControl.Source.SCObject)
                {
                    foreach (string key in setInfo.CrossIndiatorSetInfoDict.Keys)
                    {
                        MacroIndicatorDataSet indicatorSetInfo = setInfo.CrossIndiatorSetInfoDict[key];

                        if (setInfo.IsLine(indicatorSetInfo.ChartType)
                            || setInfo.IsSeason(indicatorSetInfo.ChartType))
                        {
                            if (indicatorSetInfo.IsOnlyMaxMin)
                                dataTagDict[key] = maxmin_btn.ID;
                            else
                            {
                                if (indicatorSetInfo.IsShowDataTag && maxCount <= MaxDataTagCount)
                                {
                                    switch (indicatorSetInfo.LineDataTagType)
                                    {
                                        case LineDataTagPosition.Center:
                                            dataTagDict[key] = center_btn.ID;
                                            break;
                                        case LineDataTagPosition.Bottom:
                                            dataTagDict[key] = down_btn.ID;
                                            break;
                                        case LineDataTagPosition.Top:
                                            dataTagDict[key] = up_btn.ID;
                                            break;
                                        case LineDataTagPosition.Inside:
                                            dataTagDict[key] = left_btn.ID;
                                            break;
                                        case LineDataTagPosition.Right:
                                            dataTagDict[key] = right_btn.ID;
                                            break;
                                    }
                                }
                            }


                        }
                        else if (setInfo.IsBar(indicatorSetInfo.ChartType))
                        {

                            if (indicatorSetInfo.IsOnlyMaxMin)
                                dataTagDict[key] = maxmin_btn.ID;
                            else
                            {

                                if (indicatorSetInfo.IsShowDataTag && maxCount <= MaxDataTagCount)
                                {
                                    switch (indicatorSetInfo.BarDataTagPosition)
                                    {
                                        case BarDataTagPostion.Top:
                                            dataTagDict[key] = up_btn.ID;
                                            break;
                                        case BarDataTagPostion.Bottom:
                                            dataTagDict[key] = down_btn.ID;
                                            break;
                                        case BarDataTagPostion.Right:
                                            dataTagDict[key] = right_btn.ID;
                                            break;
                                        case BarDataTagPostion.Center:
                                            dataTagDict[key] = center_btn.ID;
                                            break;
                                    }
                                }
                            }


                        }
                    }
                }
            }

          

        }


        /// <summary>
        /// isSigleToDouble only decides how the seasonal time radios and the right-axis radio are
        /// set. The chart-type resolution above those steps runs the same way either way.
        /// </summary>
        public void SetChartType(bool isSigleToDouble)
        {
            // isSToDoubles stays true from here until SetListBoxChartType has been applied, and is
            // reset right after that call.
            isSToDoubles = true;
          
            bool isRefreshLayout = false;
            // A change of the overall type updates the period label, "月" for
            // Season_ColumnRangeChart and "年" otherwise, and marks the layout for a rebuild.
            if (TempChartType != setInfo.ChartType)
            {
                TempChartType =  setInfo.ChartType;
                yearLable.Text = TempChartType == ChartType.Season_ColumnRangeChart ? "月" : "年";
                isRefreshLayout = true;
            }

            // For non-seasonal charts, the selected indicator's own chart type overrides the
            // overall type, so a mixed chart shows the settings for the selected series.
            if (!setInfo.IsSeason(TempChartType))
            {
                if (listChart.SelectedItem != null)
                {
                    if (listChart.SelectedItem != null 
                        && setInfo.IndiatorSetInfoDict.ContainsKey(listChart.SelectedItem.Name)
                        && TempChartType !=setInfo.IndiatorSetInfoDict[listChart.SelectedItem.Name].ChartType)
                    {
                        TempChartType = setInfo.IndiatorSetInfoDict[listChart.SelectedItem.Name].ChartType;
                        isRefreshLayout = true;
                    }

                }
            }

            // In cross mode, the selected node's cross type is checked after the list item's, so
            // it has the final say.
            if (ShowDataType == ShowDataType.Cross)
            {
                if (SelectedNode != null)
                {
                    if (SelectedNode != null 
                        && setInfo.CrossIndiatorSetInfoDict.ContainsKey(SelectedNode.Id)
                        && TempChartType != setInfo.CrossIndiatorSetInfoDict[SelectedNode.Id].ChartType)
                    {
                       
                        TempChartType = setInfo.CrossIndiatorSetInfoDict[SelectedNode.Id].ChartType;
                        isRefreshLayout = true;
                    }
                }

            }
            SetListBoxChartType(TempChartType);
            isSToDoubles = false;

            // Seasonal charts take the legend from the season combo's selected series. The time
            // radios are forced to match IsBetween only when isSigleToDouble is set, and each
            // Checked value is written only when it differs.
            if (setInfo.IsSeason(setInfo.ChartType))
            {
                if (season_combox.SelectedItem != null && setInfo.IndiatorSetInfoDict.ContainsKey(season_combox.SelectedItem.Name))
                {
                    lengend_txtBox.Text = setInfo.IndiatorSetInfoDict[season_combox.SelectedItem.Name].LegedName;
                }
                if (isSigleToDouble)
                {
                    if (setInfo.IsBetween)
                    {
                        if (!time_between.Checked)
                            time_between.Checked = true;
                        if (time_radio.Checked)
                            time_radio.Checked = false;
                    }
                    else
                    {
                        if (!time_radio.Checked)
                            time_radio.Checked = true;
                        if (time_between.Checked)
                            time_between.Checked = false;
                    }
                }
            }
            else
            {
                // Non-seasonal charts take the legend from the selected list item, or from the
                // selected cross node in cross mode. With no matching entry, the text box keeps
                // its old text.
                switch (ShowDataType)
                {
                    case ShowDataType.All:
                    case ShowDataType.Sigle:
                    default:
                        if (setInfo.IndiatorSetInfoDict.Count > 0)
                            if(listChart.SelectedItem != null && setInfo.IndiatorSetInfoDict.ContainsKey(listChart.SelectedItem.Name))
                            lengend_txtBox.Text = setInfo.IndiatorSetInfoDict[listChart.SelectedItem.Name].LegedName;
                        break;
                    case ShowDataType.Cross:
                        if (setInfo.CrossIndiatorSetInfoDict.Count > 0 && SelectedNode != null
                            && setInfo.CrossIndiatorSetInfoDict.ContainsKey(SelectedNode.Id))
                            lengend_txtBox.Text = setInfo.CrossIndiatorSetInfoDict[SelectedNode.Id].LegedName;
                        break;
                }

            

            }


            // The axis flag comes from the dictionary that matches ShowDataType. A missing id
            // leaves isY2Axis false, which selects the left axis below.
            string id = GetId();
            bool isY2Axis = false;

            switch (ShowDataType)
            {
                case ShowDataType.Cross:
                    if (setInfo.CrossIndiatorSetInfoDict.ContainsKey(id))
                    {
                        isY2Axis = setInfo.CrossIndiatorSetInfoDict[GetId()].IsY2Axis;
                    }
                    break;
                default:
                    if (setInfo.IndiatorSetInfoDict.ContainsKey(id))
                    {
                        isY2Axis = setInfo.IndiatorSetInfoDict[GetId()].IsY2Axis;
                    }
                    break;
            }

            // For a right-axis indicator, isSigleToDouble sets the radios directly. Otherwise
            // Radio_CheckedChanged("right", true) runs only when y_radio is not already checked.
            // The left axis always goes through Radio_CheckedChanged("left", true) when x_radio is
            // unchecked.
            if (isY2Axis)
            {
                if (isSigleToDouble)
                {
                    if (!y_radio.Checked)
                        y_radio.Checked=true;
                    if (x_radio.Checked)
                        x_radio.Checked = false;
                }
                else
                { 
                    if(!y_radio.Checked)
                         Radio_CheckedChanged("right", true);
                }
            
            
            }
            else
            {
                if( !x_radio.Checked)
                  Radio_CheckedChanged("left", true);
            }

            // Runs after the type and axis are settled, so the tag buttons reflect the final state
            // of this indicator.
            SetDataTagSelectedStatus();

            // LayOut runs only when one of the type checks above changed TempChartType.
            if (isRefreshLayout)
                LayOut();

        }
    }
}
