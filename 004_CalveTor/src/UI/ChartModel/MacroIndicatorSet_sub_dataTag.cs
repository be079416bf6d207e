/*
 * Handles clicks on the data-tag position buttons. Clicking the button already recorded in
 * dataTagDict turns that tag off, and clicking any other button selects it. Pie charts keep one
 * "pie" entry and switch between Inside and None. Other charts update the MacroIndicatorDataSet of
 * the indicator GetId returns, from the cross dictionary in cross mode. Every change ends by
 * raising DataTagPostionChanged.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using EmChart.ChartControl;
using EmChart;

namespace CalveTor.UI.ChartModel
{
    // data tag
    partial class MacroIndicatorSet
    {
        void Btn_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart btn = sender as ButtonExChart;
            string id = GetId();

            // Only PieChart and Pie3DChart are treated as pies here.
            bool isPie = (SetInfo.ChartType == ChartType.Pie3DChart || SetInfo.ChartType == ChartType.PieChart);
            if (isPie)
            {
                // All buttons are reset first, so after the click at most one button shows as
                // selected.
                ResetButtonStatus();

                
                // A second click on the recorded button removes the entry and sets the pie
                // position to None.
                if (dataTagDict.ContainsKey("pie") && dataTagDict["pie"] == btn.ID)
                {
                    dataTagDict.Remove("pie");
                    setInfo.PieDataPostion = PieDataPostion.None;
                }
                else
                {
                    // Any other button turns pie tags on at Inside and lights left_btn, whichever
                    // button was clicked. dataTagDict stores the clicked ID, so a second click on
                    // that same button turns the tags off again.
                    dataTagDict["pie"] = btn.ID;
                    
                    setInfo.PieDataPostion = PieDataPostion.Inside;
                    SetButtonStatus(left_btn, true);
                }
                if (DataTagPostionChanged != null)
                    DataTagPostionChanged();

                return;
            }

            // When the current id has no settings entry, nothing changes and no event is raised.
            MacroIndicatorDataSet indicatorSetInfo = null;
            if (ShowDataType == ShowDataType.Cross)
            {
                if (!SetInfo.CrossIndiatorSetInfoDict.ContainsKey(id))
                    return;
                indicatorSetInfo = SetInfo.CrossIndiatorSetInfoDict[id];
            }
            else
            {
                if (!SetInfo.IndiatorSetInfoDict.ContainsKey(id))
                    return;
                indicatorSetInfo = SetInfo.IndiatorSetInfoDict[id];
            }


            // These six chart types store their position in BarDataTagPosition, and every other
            // type stores it in LineDataTagType.
            bool isBar =(indicatorSetInfo.ChartType == ChartType.BarChart || indicatorSetInfo.ChartType == ChartType.BarChart3D 
                || indicatorSetInfo.ChartType == ChartType.Bar3DChart
                || indicatorSetInfo.ChartType == ChartType.StackedBarChart
                || indicatorSetInfo.ChartType == ChartType.PercentBarChart
                || indicatorSetInfo.ChartType == ChartType.ColumnRangeChart);


            // Both flags are cleared before the switch, so turning a tag off leaves it hidden.
            // Only the branch that selects a button sets them again. A button ID not listed below
            // clears the flags, leaves dataTagDict unchanged and still raises the event.
            indicatorSetInfo.IsShowDataTag = false;
            indicatorSetInfo.IsOnlyMaxMin = false;
            
            ResetButtonStatus();


            switch (btn.ID)
            {
                case "center":
                    if (dataTagDict.ContainsKey(id) && dataTagDict[id] == btn.ID)
                    {
                        dataTagDict.Remove(id);
                        SetButtonStatus(center_btn, false);
                    }
                    else
                    {
                        if (isBar)
                        {
                            indicatorSetInfo.BarDataTagPosition = BarDataTagPostion.Center;
                        }
                        else
                        {
                            indicatorSetInfo.LineDataTagType = LineDataTagPosition.Center;
                        
                        }
                        dataTagDict[id] = btn.ID;
                        indicatorSetInfo.IsShowDataTag = true;
                        SetButtonStatus(center_btn, true);
                    }
                    break;
                case "left":
                    if (dataTagDict.ContainsKey(id) && dataTagDict[id] == btn.ID)
                    {
                        dataTagDict.Remove(id);
                        SetButtonStatus(left_btn, false);
                    }
                    else
                    {
                        // The left button always sets LineDataTagType to Inside, even for bar
                        // charts, whose BarDataTagPosition is left unchanged.
                        indicatorSetInfo.LineDataTagType = LineDataTagPosition.Inside;
                        dataTagDict[id] = btn.ID;
                        indicatorSetInfo.IsShowDataTag = true;
                        SetButtonStatus(left_btn, true);
                    }

                    break;
                case "right":
                    if (dataTagDict.ContainsKey(id) && dataTagDict[id] == btn.ID)
                    {
                        dataTagDict.Remove(id);
                        SetButtonStatus(right_btn, false);
                    }
                    else
                    {
                        if (isBar)
                        {
                            indicatorSetInfo.BarDataTagPosition = BarDataTagPostion.Right;
                        }
                        else
                        {
                            indicatorSetInfo.LineDataTagType = LineDataTagPosition.Right;
                        }
                        dataTagDict[id] = btn.ID;
                        indicatorSetInfo.IsShowDataTag = true;
                        SetButtonStatus(right_btn, true);
                    }
                    break;
                case "up":
                    if (dataTagDict.ContainsKey(id) && dataTagDict[id] == btn.ID)
                    {
                        dataTagDict.Remove(id);
                        SetButtonStatus(up_btn, false);
                    }
                    else
                    {
                     
                        if (isBar)
                        {
                            indicatorSetInfo.BarDataTagPosition = BarDataTagPostion.Top;
                        }
                        else
                        {
                            indicatorSetInfo.LineDataTagType = LineDataTagPosition.Top;
                        }
                        dataTagDict[id] = btn.ID;
                        indicatorSetInfo.IsShowDataTag = true;
                        SetButtonStatus(up_btn, true);
                    }
                    break;
                case "down":
                    if (dataTagDict.ContainsKey(id) && dataTagDict[id] == btn.ID)
                    {
                        dataTagDict.Remove(id);
                        SetButtonStatus(down_btn, false);
                    }
                    else
                    {
                        if (isBar)
                        {
                            indicatorSetInfo.BarDataTagPosition = BarDataTagPostion.Bottom;
                        }
                        else
                        {
                            indicatorSetInfo.LineDataTagType = LineDataTagPosition.Bottom;
                        }
                        dataTagDict[id] = btn.ID;
                        indicatorSetInfo.IsShowDataTag = true;
                        SetButtonStatus(down_btn, true);
                    }
                    break;
                case "maxmin":
                    if (dataTagDict.ContainsKey(id) && dataTagDict[id] == btn.ID)
                    {
                        dataTagDict.Remove(id);
                        SetButtonStatus(maxmin_btn, false);
                    }
                    else
                    {
                        // Max/min also resets the position, to Bottom for bars and Top for lines.
                        // SetTemplateInfo later restores maxmin_btn from IsOnlyMaxMin before it
                        // looks at the position.
                        if (isBar)
                        {
                            indicatorSetInfo.BarDataTagPosition = BarDataTagPostion.Bottom;
                        }
                        else
                        {
                            indicatorSetInfo.LineDataTagType = LineDataTagPosition.Top;
                        }
                        dataTagDict[id] = btn.ID;
                        indicatorSetInfo.IsOnlyMaxMin = true;
                        indicatorSetInfo.IsShowDataTag = true;
                        SetButtonStatus(maxmin_btn, true);
                    }
                    break;
            }
            // Raised on every non-pie path that gets past the id lookup, including when a tag is
            // turned off.
            if (DataTagPostionChanged != null)
                DataTagPostionChanged();
        }
    }
}
