/*
 * Provides the helper methods behind a multi-pane macro chart. They add and remove series
 * descriptions, pick colour palettes and fonts, reset axis scaling, data tags and user drawings,
 * and count how many dated data points each chart set actually has. GetSeasonType records the
 * selected item name in SetInfo.SeasonSelectedItemName, and calRealDataCount later uses that name
 * as the column to count for seasonal charts. So a seasonal count depends on GetSeasonType
 * (through AddSeriesInfo) having run for that set. Counting goes through setDataCount or
 * setSingleDataCount for all nine pane/set pairs, or through setCurrentDataCount for the active
 * one, and each result is stored with MacroSet.SetDataCount.
 */
using EmChart;
using EmChart.ChartControl;
using Graph = EmChart.Graph;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CalveTor.UI.ChartModel
{
    public partial class MacroChartContainter : Base.ChartBase
    {
        /// <summary>
        /// Maps the selected item's OutId to a season type: 1 gives S, 2 gives M, 3, 4 and 5 give
        /// N, 6 gives Y, and 7 or any other value falls back to W. As a side effect it stores the
        /// selected item's name in SetInfo.SeasonSelectedItemName, which calRealDataCount reads as
        /// the column to count for seasonal charts.
        /// </summary>
        private SeriesInfoSeasonType GetSeasonType(MacroSet macroSet)
        {
            // Written before the OutId test, so the name is recorded whichever season type is
            // returned.
            macroSet.SetInfo.SeasonSelectedItemName = macroSet.SelectedItem.Name;
            if (macroSet.SelectedItem.OutId == 1)
                return SeriesInfoSeasonType.S;
            else if (macroSet.SelectedItem.OutId == 2)
                return SeriesInfoSeasonType.M;
            else if (macroSet.SelectedItem.OutId == 5 || macroSet.SelectedItem.OutId == 3 || macroSet.SelectedItem.OutId == 4)
                return SeriesInfoSeasonType.N;
            else if (macroSet.SelectedItem.OutId == 6)
                return SeriesInfoSeasonType.Y;
            else if (macroSet.SelectedItem.OutId == 7)
                return SeriesInfoSeasonType.W;
            else
                return SeriesInfoSeasonType.W;
        }

        private void ReCreateChart()
        {
            // The secondary Y axis is shown or hidden from the current axis settings before the
            // series is added.
            CurGraphPane.Y2Axis.IsVisible = SetInfo.XYAxis.IsHasY2Axixs;

            // Only the current set's selected item is added back; other series already held in
            // CurSeriesInfoList are not rebuilt here.
            AddSeriesInfo(CurMacroSet.SelectedItem);
        }

        private void Clear()
        {
            // Both panel lists are emptied on every call, whether or not a template is loading.
            PanlSeriesInfoList.Clear();
            CrossPanlSeriesInfoList.Clear();
            // isTemplate is a one-shot flag. When it is set, the indicator settings that came with
            // the template survive this Clear and the flag is reset, so the next Clear empties
            // IndiatorSetInfoDict as usual.
            if (isTemplate)
            {
                isTemplate = false;
            }
            else
            {
                SetInfo.IndiatorSetInfoDict.Clear();
            }

        }

        private void AddSeriesInfo(Item item)
        {
            // The item name is passed as both the first and third argument, and the series is
            // coloured from CurColorList using the shared SetInfo.
            SeriesInfo info = CreateSeriesInfo(item.Name, item.ItemText, item.Name, SetInfo, CurColorList);
            // The season type comes from CurMacroSet's selected item, not from the item passed in.
            // This call also overwrites SeasonSelectedItemName on the current set.
            info.SeasonType = GetSeasonType(CurMacroSet);
            // A null Tag gives an empty unit string rather than "null" or an exception.
            info.Unit = item.Tag == null ? "" : item.Tag.ToString();
            CurSeriesInfoList.Add(info);
        }

        /// <summary>
        /// Removes one indicator from the current set, both from its settings dictionary and from
        /// the current series list. An id present in neither is ignored.
        /// </summary>
        private void RemoveSeriesInfo(string id)
        {
            if (SetInfo.IndiatorSetInfoDict.ContainsKey(id))
            {
               
                // The entry's ColorIndex is set to -1 before it leaves the dictionary, so the
                // removed settings object no longer carries a colour slot.
                SetInfo.IndiatorSetInfoDict[id].ColorIndex = -1;
                SetInfo.IndiatorSetInfoDict.Remove(id);
            }
            // Only the first series with a matching Id is removed. The break is required because
            // removing from a List while enumerating it with foreach throws on the next iteration.
            foreach (SeriesInfo info in CurSeriesInfoList)
            {
                if (info.Id == id)
                {
                    CurSeriesInfoList.Remove(info);
                    break;
                }
            }
        }

        /// <summary>
        /// Same as RemoveSeriesInfo, but for the cross-section settings dictionary and
        /// CurCrossSeriesInfoList.
        /// </summary>
        private void RemoveCrossSeriesInfo(string id)
        {
            if (SetInfo.CrossIndiatorSetInfoDict.ContainsKey(id))
            {
                
                SetInfo.CrossIndiatorSetInfoDict[id].ColorIndex = -1;
                SetInfo.CrossIndiatorSetInfoDict.Remove(id);
            }
            // The loop stops at the first match; without the break, the next step of the
            // enumeration would fail after the removal.
            foreach (SeriesInfo info in CurCrossSeriesInfoList)
            {
                if (info.Id == id)
                {
                    CurCrossSeriesInfoList.Remove(info);
                    break;
                }
            }
        }

        /// <summary>
        /// Overload that removes an indicator from a given set's settings and series list, so sets
        /// other than the current one can be edited.
        /// </summary>
        private void RemoveSeriesInfo(string id, MacroSetInfo macroSetInfo, List<SeriesInfo> seriesInfoList)
        {
            if (macroSetInfo.IndiatorSetInfoDict.ContainsKey(id))
            {
                
                macroSetInfo.IndiatorSetInfoDict[id].ColorIndex = -1;
                macroSetInfo.IndiatorSetInfoDict.Remove(id);
            }
            // Removes at most one series with this Id, then leaves the loop before the modified
            // list is enumerated again.
            foreach (SeriesInfo info in seriesInfoList)
            {
                if (info.Id == id)
                {
                    seriesInfoList.Remove(info);
                    break;
                }
            }
        }

        /// <summary>
        /// Cross-section counterpart of the overload above, working on CrossIndiatorSetInfoDict and
        /// the given list.
        /// </summary>
        private void RemoveCrossSeriesInfo(string id, MacroSetInfo macroSetInfo, List<SeriesInfo> seriesInfoList)
        {
            if (macroSetInfo.CrossIndiatorSetInfoDict.ContainsKey(id))
            {
                
                macroSetInfo.CrossIndiatorSetInfoDict[id].ColorIndex = -1;
                macroSetInfo.CrossIndiatorSetInfoDict.Remove(id);
            }
            // As in the other removal methods, the break keeps foreach from continuing over a list
            // it just changed.
            foreach (SeriesInfo info in seriesInfoList)
            {
                if (info.Id == id)
                {
                    seriesInfoList.Remove(info);
                    break;
                }
            }
        }

        /// <summary>
        /// Each of the nine pane positions gets its own palette, chosen by the DefaultColor index
        /// stored in that position's chart set.
        /// </summary>
        private void SetDefaultColors()
        {
            chartManger.CustomerColors = GetColor(singleChartSet.SetInfo.DefaultColor);
            chartManger.CustomerUpColors = GetColor(upChartSet.SetInfo.DefaultColor);
            chartManger.CustomerDownColors = GetColor(downChartSet.SetInfo.DefaultColor);
            chartManger.CustomerLeftColors = GetColor(leftChartSet.SetInfo.DefaultColor);
            chartManger.CustomerRightColors = GetColor(rightChartSet.SetInfo.DefaultColor);
            chartManger.CustomerUpLeftColors = GetColor(upLeftChartSet.SetInfo.DefaultColor);
            chartManger.CustomerUpRightColors = GetColor(upRightChartSet.SetInfo.DefaultColor);
            chartManger.CustomerDownLeftColors = GetColor(downLeftChartSet.SetInfo.DefaultColor);
            chartManger.CustomerDownRightColors = GetColor(downRightChartSet.SetInfo.DefaultColor);
        }

        /// <summary>
        /// Chooses the warning text by chart type. Season_Month warns that monthly seasonal charts
        /// accept only daily and weekly indicators. Every other type gets the yearly text, which
        /// also accepts monthly and quarterly indicators.
        /// </summary>
        private void ShowError(ChartType chartType)
        {
            string errorStr = chartType == ChartType.Season_Month ? "月度季节性图表仅支持日频、周频指标，请选择符合条件的指标！" : "年度季节性图表仅支持日频、周频、月频、季频指标，请选择符合条件的指标！";
            MessageHelper.MessageShow("提示", errorStr);
        }

        /// <summary>
        /// Returns one of five 40-colour palettes. All five hold the same colours in the same
        /// cyclic order, each starting at a different point. Index 0 starts at the first colour,
        /// and indexes 1, 2 and 3 start 8, 16 and 24 colours later. Any other value, including
        /// negatives, starts 32 colours in. For example, index 1 begins with (225,0,0), which is
        /// the ninth colour of palette 0.
        /// </summary>
        private Color[] GetColor(int index)
        {
            if (index == 0)
                return new Color[] { Color.FromArgb(38, 91, 146), Color.FromArgb(74, 134, 206), Color.FromArgb(145, 181, 213), Color.FromArgb(159, 172, 194),
                                Color.FromArgb(129, 140, 150), ColorTranslator.FromHtml("#bd4cee"),Color.FromArgb(0,76,148),Color.FromArgb(240,95,95),Color.FromArgb(225,0,0),
                                Color.FromArgb(200,200,200),Color.FromArgb(250,100,0),Color.FromArgb(255,192,0),Color.FromArgb(220,180,100),Color.FromArgb(177,0,18),
                                Color.FromArgb(247,187,118),Color.FromArgb(215,67,22),Color.FromArgb(15,40,145),Color.FromArgb(121,121,255),Color.FromArgb(233,124,48),
                                Color.FromArgb(251,207,129),Color.FromArgb(237,165,135),Color.FromArgb(62,62,176),Color.FromArgb(112,48,160),Color.FromArgb(143,143,143),
                                Color.FromArgb(192,0,0),Color.FromArgb(192,80,77),Color.FromArgb(216,169,168),Color.FromArgb(182,182,180),Color.FromArgb(219,219,219),
                                Color.FromArgb(224,160,154),Color.FromArgb(250,209,204),Color.FromArgb(122,69,65),Color.FromArgb(0,50,150),Color.FromArgb(230,95,95),
                                Color.FromArgb(100,215,255),Color.FromArgb(250,213,213),Color.FromArgb(255,41,41),Color.FromArgb(44,77,117),Color.FromArgb(158,0,0),
                                Color.FromArgb(0,170,235)};
            else if (index == 1)
                return new Color[] { Color.FromArgb(225,0,0),Color.FromArgb(200,200,200),Color.FromArgb(250,100,0),
                                Color.FromArgb(255,192,0),Color.FromArgb(220,180,100),Color.FromArgb(177,0,18),Color.FromArgb(247,187,118),Color.FromArgb(215,67,22),
                                Color.FromArgb(15,40,145),Color.FromArgb(121,121,255),Color.FromArgb(233,124,48),Color.FromArgb(251,207,129),Color.FromArgb(237,165,135),
                                Color.FromArgb(62,62,176),Color.FromArgb(112,48,160),Color.FromArgb(143,143,143),Color.FromArgb(192,0,0),Color.FromArgb(192,80,77),
                                Color.FromArgb(216,169,168),Color.FromArgb(182,182,180),Color.FromArgb(219,219,219),Color.FromArgb(224,160,154),Color.FromArgb(250,209,204),
                                Color.FromArgb(122,69,65),Color.FromArgb(0,50,150),Color.FromArgb(230,95,95),Color.FromArgb(100,215,255),Color.FromArgb(250,213,213),
                                Color.FromArgb(255,41,41),Color.FromArgb(44,77,117),Color.FromArgb(158,0,0),Color.FromArgb(0,170,235),Color.FromArgb(38,91,146),
                                Color.FromArgb(74,134,206),Color.FromArgb(145,181,213),Color.FromArgb(159,172,194),Color.FromArgb(129,140,150),ColorTranslator.FromHtml("#bd4cee"),
                                Color.FromArgb(0,76,148),Color.FromArgb(240,95,95)};
            else if (index == 2)
                return new Color[] { Color.FromArgb(15,40,145),Color.FromArgb(121,121,255),Color.FromArgb(233,124,48),Color.FromArgb(251,207,129),Color.FromArgb(237,165,135),
                                Color.FromArgb(62,62,176),Color.FromArgb(112,48,160),Color.FromArgb(143,143,143),Color.FromArgb(192,0,0),Color.FromArgb(192,80,77),
                                Color.FromArgb(216,169,168),Color.FromArgb(182,182,180),Color.FromArgb(219,219,219),Color.FromArgb(224,160,154),Color.FromArgb(250,209,204),
                                Color.FromArgb(122,69,65),Color.FromArgb(0,50,150),Color.FromArgb(230,95,95),Color.FromArgb(100,215,255),Color.FromArgb(250,213,213),
                                Color.FromArgb(255,41,41),Color.FromArgb(44,77,117),Color.FromArgb(158,0,0),Color.FromArgb(0,170,235),Color.FromArgb(38,91,146),
                                Color.FromArgb(74,134,206),Color.FromArgb(145,181,213),Color.FromArgb(159,172,194),Color.FromArgb(129,140,150),
                                ColorTranslator.FromHtml("#bd4cee"),Color.FromArgb(0,76,148),Color.FromArgb(240,95,95),Color.FromArgb(225,0,0),Color.FromArgb(200,200,200),
                                Color.FromArgb(250,100,0),Color.FromArgb(255,192,0),Color.FromArgb(220,180,100),Color.FromArgb(177,0,18),Color.FromArgb(247,187,118),
                                Color.FromArgb(215,67,22)};
            else if (index == 3)
                return new Color[] { Color.FromArgb(192,0,0),Color.FromArgb(192,80,77),Color.FromArgb(216,169,168),Color.FromArgb(182,182,180),Color.FromArgb(219,219,219),
                                Color.FromArgb(224,160,154),Color.FromArgb(250,209,204),Color.FromArgb(122,69,65),Color.FromArgb(0,50,150),Color.FromArgb(230,95,95),
                                Color.FromArgb(100,215,255),Color.FromArgb(250,213,213),Color.FromArgb(255,41,41),Color.FromArgb(44,77,117),Color.FromArgb(158,0,0),
                                Color.FromArgb(0,170,235),Color.FromArgb(38,91,146),Color.FromArgb(74,134,206),Color.FromArgb(145,181,213),Color.FromArgb(159,172,194),
                                Color.FromArgb(129,140,150),ColorTranslator.FromHtml("#bd4cee"),Color.FromArgb(0,76,148),Color.FromArgb(240,95,95),Color.FromArgb(225,0,0),
                                Color.FromArgb(200,200,200),Color.FromArgb(250,100,0),Color.FromArgb(255,192,0),Color.FromArgb(220,180,100),Color.FromArgb(177,0,18),
                                Color.FromArgb(247,187,118),Color.FromArgb(215,67,22),Color.FromArgb(15,40,145),Color.FromArgb(121,121,255),Color.FromArgb(233,124,48),
                                Color.FromArgb(251,207,129),Color.FromArgb(237,165,135),Color.FromArgb(62,62,176),Color.FromArgb(112,48,160),Color.FromArgb(143,143,143)};
            else
                return new Color[]{ Color.FromArgb(0,50,150),Color.FromArgb(230,95,95),Color.FromArgb(100,215,255),Color.FromArgb(250,213,213),Color.FromArgb(255,41,41),
                                Color.FromArgb(44,77,117),Color.FromArgb(158,0,0),Color.FromArgb(0,170,235),Color.FromArgb(38,91,146),Color.FromArgb(74,134,206),
                                Color.FromArgb(145,181,213),Color.FromArgb(159,172,194),Color.FromArgb(129,140,150), ColorTranslator.FromHtml("#bd4cee"),Color.FromArgb(0,76,148),
                                Color.FromArgb(240,95,95),Color.FromArgb(225,0,0),Color.FromArgb(200,200,200),Color.FromArgb(250,100,0),Color.FromArgb(255,192,0),
                                Color.FromArgb(220,180,100),Color.FromArgb(177,0,18),Color.FromArgb(247,187,118),Color.FromArgb(215,67,22),Color.FromArgb(15,40,145),
                                Color.FromArgb(121,121,255),Color.FromArgb(233,124,48),Color.FromArgb(251,207,129),Color.FromArgb(237,165,135),Color.FromArgb(62,62,176),
                                Color.FromArgb(112,48,160),Color.FromArgb(143,143,143),Color.FromArgb(192,0,0),Color.FromArgb(192,80,77),Color.FromArgb(216,169,168),
                                Color.FromArgb(182,182,180),Color.FromArgb(219,219,219),Color.FromArgb(224,160,154),Color.FromArgb(250,209,204),Color.FromArgb(122,69,65)
                };
        }

        /// <summary>
        /// Turns automatic min, max and major step back on for the value axes only. The other axis
        /// keeps its current scale settings.
        /// </summary>
        private void ResetXYMinMaxSpan(GraphPane gp)
        {
            // With BarBase.Y the bars lie along Y, so values are plotted on the X axis and only X
            // is reset. Otherwise both Y and Y2 are reset, so a secondary axis rescales too.
            if (gp.BarSettings.Base == BarBase.Y)
            {
                gp.XAxis.Scale.MaxAuto = true;
                gp.XAxis.Scale.MinAuto = true;
                gp.XAxis.Scale.MajorStepAuto = true;
            }
            else
            {
                gp.YAxis.Scale.MaxAuto = true;
                gp.YAxis.Scale.MinAuto = true;
                gp.YAxis.Scale.MajorStepAuto = true;
                gp.Y2Axis.Scale.MaxAuto = true;
                gp.Y2Axis.Scale.MinAuto = true;
                gp.Y2Axis.Scale.MajorStepAuto = true;
            }
        }

        /// <summary>
        /// Picks the font object that matches the font-type combo caption: title, data source,
        /// legend, axis or data label. Any other caption, including the "all text" option, returns
        /// the general SetInfo.Font.
        /// </summary>
        private FontClass GetFont()
        {
            if (tool.FontTypeCom.Caption == "标题")
                return SetInfo.TitleFont;
            else if (tool.FontTypeCom.Caption == "数据来源")
                return SetInfo.SourceTitleFont;
            else if (tool.FontTypeCom.Caption == "图例")
                return SetInfo.LegendFont;
            else if (tool.FontTypeCom.Caption == "坐标轴")
                return SetInfo.XYFont;
            else if (tool.FontTypeCom.Caption == "数值标签")
                return SetInfo.DataTagFont;
            else
                return SetInfo.Font;
        }

        /// <summary>
        /// Applies the font edited in the toolbar. For "all text" or "data label" it first copies
        /// SetInfo.DataTagFont onto every series, then calls SetFont on the current pane with the
        /// font that GetFont picks for the caption.
        /// </summary>
        private void UpdateChartFont()
        {
            if (tool.FontTypeCom.Caption == "全部文本")
            {
                // SetAllFont runs first so that the DataTagFont copied onto the series below
                // already reflects the all-text change.
                SetInfo.SetAllFont();
                foreach (SeriesInfo item in CurSeriesInfoList)
                {
                    item.SetDataTagFont(SetInfo.DataTagFont.FontFamily, SetInfo.DataTagFont.FontSize, SetInfo.DataTagFont.Bold,
                                    SetInfo.DataTagFont.Italic, SetInfo.DataTagFont.UnderLine, SetInfo.DataTagFont.FontColor, SetInfo.DataTagFont.FillColor);
                }
                // Cross-section series exist only for cross data, so that list is updated only
                // when _source is CrossData.
                if (_source == Source.CrossData)
                {
                    foreach (SeriesInfo item in CurCrossSeriesInfoList)
                    {
                        item.SetDataTagFont(SetInfo.DataTagFont.FontFamily, SetInfo.DataTagFont.FontSize, SetInfo.DataTagFont.Bold,
                                   SetInfo.DataTagFont.Italic, SetInfo.DataTagFont.UnderLine, SetInfo.DataTagFont.FontColor, SetInfo.DataTagFont.FillColor);

                    }
                }
            }
            else if (tool.FontTypeCom.Caption == "数值标签")
            {
                // Only the data-label font changed here, so only DataTagFont is pushed to the
                // series. The general font is left to SetFont below.
                foreach (SeriesInfo item in CurSeriesInfoList)
                {
                    item.SetDataTagFont(SetInfo.DataTagFont.FontFamily, SetInfo.DataTagFont.FontSize, SetInfo.DataTagFont.Bold,
                                    SetInfo.DataTagFont.Italic, SetInfo.DataTagFont.UnderLine, SetInfo.DataTagFont.FontColor, SetInfo.DataTagFont.FillColor);
                }
                if (_source == Source.CrossData)
                {
                    foreach (SeriesInfo item in CurCrossSeriesInfoList)
                    {
                        item.SetDataTagFont(SetInfo.DataTagFont.FontFamily, SetInfo.DataTagFont.FontSize, SetInfo.DataTagFont.Bold,
                                   SetInfo.DataTagFont.Italic, SetInfo.DataTagFont.UnderLine, SetInfo.DataTagFont.FontColor, SetInfo.DataTagFont.FillColor);

                    }
                }
            }
            // Runs for every caption, including ones that need no per-series update.
            SetFont(CurGraphPane, tool.FontTypeCom.Caption, GetFont(), true);
        }

        /// <summary>
        /// Turns data tags off everywhere they are recorded: in the set's indicator settings, in
        /// its DataTagDict, and on each series object in the given list. Clearing only one of these
        /// would leave the others still showing tags.
        /// </summary>
        private void ResetDataTag(MacroSet curSet, List<SeriesInfo> sInfoList)
        {
            foreach (string id in curSet.SetInfo.IndiatorSetInfoDict.Keys)
            {
                curSet.SetInfo.IndiatorSetInfoDict[id].IsShowDataTag = false;
                curSet.SetInfo.IndiatorSetInfoDict[id].IsOnlyMaxMin = false;
            }
            // Drops all stored per-point data tags after the per-indicator flags are cleared.
            curSet.DataTagDict.Clear();
            foreach (SeriesInfo item in sInfoList)
            {
                item.IsShowDataTag = false;
                item.IsShowOnlyMaxMin = false;
            }
        }

        /// <summary>
        /// Removes all user-drawn objects from the pane, then gives every drawing list in the
        /// settings a new empty list.
        /// </summary>
        private void ClearCustomerDraw(GraphPane gp, MacroSetInfo setInfo)
        {
            chartManger.ClearGraphObjList(gp);
            // New list instances are assigned rather than calling Clear, so any list these
            // properties held before is left as it was.
            setInfo.ArrowObjList = new List<ArrowObj>();
            setInfo.BoxObjList = new List<BoxObj>();
            setInfo.BoxTextList = new List<string>();
            setInfo.LineObjList = new List<LineObj>();
            setInfo.RoundedRectangleObjList = new List<Graph.RoundedRectangleObj>();
            setInfo.RoundRectTextList = new List<string>();
            setInfo.LableObjList = new List<Graph.LableObj>();
            setInfo.lableObjText = new List<string>();
        }

        /// <summary>
        /// Returns the number of non-blank cells (after trimming) for a set. For seasonal charts it
        /// counts, within the rows of the selected season group, the column named by
        /// SeasonSelectedItemName. Otherwise it counts each indicator column over all table rows
        /// and keeps the largest count, not the sum. Any exception is swallowed and the count
        /// reached so far is returned.
        /// </summary>
        private int calRealDataCount(Dictionary<string, List<DataRow>> seasonDataRowList, MacroSet macroSet, bool isSeason)
        {
            int count = 0;
            int valueCount = 0;
            int index = 1;
            try
            {
                if (isSeason)
                {
                    // The seasonal count needs both the recorded column to exist in the table and
                    // the season combo's selection to be a key of the row dictionary; otherwise it
                    // returns 0.
                    if (table.Columns.Contains(macroSet.SetInfo.SeasonSelectedItemName) && seasonDataRowList.ContainsKey(macroSet.SeasonComboxSelectedItem.Name))
                    {
                        index = table.Columns.IndexOf(macroSet.SetInfo.SeasonSelectedItemName);
                        foreach (DataRow row in seasonDataRowList[macroSet.SeasonComboxSelectedItem.Name])
                        {
                            if (!string.IsNullOrEmpty(row[index].ToString().Trim()))
                            {
                                count++;
                            }
                        }
                    }
                }
                else
                {
                    // Example: indicator A has 10 non-blank cells and B has 12, so the result is
                    // 12. Indicators with no column in the table are skipped.
                    foreach (var value in macroSet.SetInfo.IndiatorSetInfoDict)
                    {
                        // A null table leaves the count at 0 instead of throwing on the Columns
                        // access.
                        if (table != null)
                        {
                            if (table.Columns.Contains(value.Key))
                            {
                                // Reset for each indicator so counts are compared per column and
                                // never add up across indicators.
                                valueCount = 0;
                                index = table.Columns.IndexOf(value.Key);

                                foreach (DataRow row in table.Rows)
                                {
                                    if (!string.IsNullOrEmpty(row[index].ToString().Trim()))
                                    {
                                        valueCount++;
                                    }
                                }
                                if (valueCount > count)
                                {
                                    count = valueCount;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return count;
        }

        /// <summary>
        /// Counts data points for cross-section data. In IndicatorArea mode it counts the rows of
        /// the table stored for Pie_DateTime in which any column after the first is non-empty.
        /// Otherwise it counts the distinct dates that have a value for at least one indicator and
        /// fall inside the set's data start and end dates. Exceptions are swallowed, and the count
        /// reached so far is returned.
        /// </summary>
        private int calRealDataCountCross(MacroSet macroSet)
        {
            int count = 0;
            try
            {
                DataTable tableCross = null;
                if (macroSet.SetInfo.ShowDataType == ShowDataType.IndicatorArea)
                {
                    // With no cross-section table dictionary there is nothing to count, and the
                    // result is 0.
                    if (crossDataTableDic == null) return 0;
                    if (crossDataTableDic.ContainsKey(macroSet.SetInfo.Pie_DateTime))
                        tableCross = crossDataTableDic[macroSet.SetInfo.Pie_DateTime];
                    if (tableCross != null)
                    {
                        foreach (DataRow row in tableCross.Rows)
                        {
                            // Starts at column 1, so the first column is not treated as data. The
                            // break makes each row count once, however many of its cells are
                            // filled.
                            for (int i = 1; i < row.ItemArray.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(row.ItemArray[i].ToString()))
                                {
                                    count++;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    tableCross = table;
                    if (tableCross != null)
                    {
                        // Holds dates already counted, so a date that has values in several
                        // indicator columns adds only one to the count.
                        List<string> rowList = new List<string>();
                        string date;
                        foreach (var value in macroSet.SetInfo.IndiatorSetInfoDict)
                        {
                            if (tableCross.Columns.Contains(value.Key))
                            {
                                foreach (DataRow row in table.Rows)
                                {
                                    if (!string.IsNullOrEmpty(row[value.Key].ToString()))
                                    {
                                        string dateStr = row[XAxisFiledName].ToString();
                                        // A four-character value is treated as a year and moved to
                                        // its last day: "2020" becomes "2020-12-31".
                                        if (!string.IsNullOrEmpty(dateStr) && dateStr.Length == 4)
                                        {
                                            dateStr = $"{dateStr}-12-31";
                                        }
                                        else if (!string.IsNullOrEmpty(dateStr) && dateStr.Length == 7)
                                        {
                                            DateTime dt;
                                            if (DateTime.TryParse(dateStr, out dt))
                                            {
                                                dt = dt.AddMonths(1).AddDays(-1);
                                                dateStr = dt.ToString("yyyy-MM-dd");
                                            }
                                        }
                                        DateTime dtDate;
                                        // Date strings that still do not parse are skipped without
                                        // being counted.
                                        if (DateTime.TryParse(dateStr, out dtDate))
                                        {
                                            // Points before DataStartDateTime or after
                                            // DataEndDateTime are skipped. Both bounds are
                                            // inclusive.
                                            if (dtDate < macroSet.SetInfo.DataStartDateTime || dtDate > macroSet.SetInfo.DataEndDateTime)
                                            {
                                                continue;
                                            }
                                            // Dates are normalised to yyyy-MM-dd so the same day
                                            // written differently in the source counts once.
                                            date = dtDate.ToString("yyyy-MM-dd");
                                            if (!rowList.Contains(date))
                                            {
                                                rowList.Add(date);
                                                count++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return count;
        }

        /// <summary>
        /// Recomputes the stored data count for all nine chart sets, each paired with the pane at
        /// the same position.
        /// </summary>
        private void setDataCount()
        {
            setSingleDataCount(singleChartSet, chartManger.MainPane);
            setSingleDataCount(upChartSet, chartManger.UpGraphPane);
            setSingleDataCount(downChartSet, chartManger.DownGraphPane);
            setSingleDataCount(leftChartSet, chartManger.LeftGraphPane);
            setSingleDataCount(rightChartSet, chartManger.RightGraphPane);
            setSingleDataCount(upLeftChartSet, chartManger.UpLeftGraphPane);
            setSingleDataCount(upRightChartSet, chartManger.UpRightGraphPane);
            setSingleDataCount(downLeftChartSet, chartManger.DownLeftGraphPane);
            setSingleDataCount(downRightChartSet, chartManger.DownRightGraphPane);
        }

        /// <summary>
        /// Cross data always uses the cross-section count, whatever the chart type. Otherwise
        /// seasonal charts count through the pane's season row dictionary and other charts count
        /// the table columns.
        /// </summary>
        private void setSingleDataCount(MacroSet macroSet, GraphPane graphPane)
        {
            int count = 0;
            if (_source == Source.CrossData)
            {
                count = calRealDataCountCross(macroSet);
                macroSet.SetDataCount(count);
                return;
            }
            if (macroSet.SetInfo.IsSeason(macroSet.SetInfo.ChartType))
            {
                // When the season row dictionary is missing, SetDataCount is not called, and the
                // set keeps the count it already had.
                if (chartManger.MainPane != null && graphPane.SeasonDataRowDict != null)
                {
                    count = calRealDataCount(graphPane.SeasonDataRowDict, macroSet, true);
                    macroSet.SetDataCount(count);
                }
            }
            else
            {
                count = calRealDataCount(null, macroSet, false);
                macroSet.SetDataCount(count);
            }
        }

        /// <summary>
        /// Same as setSingleDataCount but for the current set and pane. It has no cross-data
        /// branch, so it always uses the time-series counting.
        /// </summary>
        private void setCurrentDataCount()
        {
            int count = 0;
            if (CurMacroSet.SetInfo.IsSeason(CurMacroSet.SetInfo.ChartType))
            {
                // If the current pane or its season rows are missing, the stored count stays
                // unchanged.
                if (CurGraphPane != null && CurGraphPane.SeasonDataRowDict != null)
                {
                    count = calRealDataCount(CurGraphPane.SeasonDataRowDict, CurMacroSet, true);
                    CurMacroSet.SetDataCount(count);
                }
            }
            else
            {
                count = calRealDataCount(null, CurMacroSet, false);
                CurMacroSet.SetDataCount(count);
            }
        }

        /// <summary>
        /// Overload for any set and pane, with the same rules as the parameterless version: it has
        /// no cross-data branch, and the count stays unchanged when the season rows are missing.
        /// </summary>
        private void setCurrentDataCount(MacroSet macroSet, GraphPane gp)
        {
            int count = 0;
            if (macroSet.SetInfo.IsSeason(macroSet.SetInfo.ChartType))
            {
                if (gp != null && gp.SeasonDataRowDict != null)
                {
                    count = calRealDataCount(gp.SeasonDataRowDict, macroSet, true);
                    macroSet.SetDataCount(count);
                }
            }
            else
            {
                count = calRealDataCount(null, macroSet, false);
                macroSet.SetDataCount(count);
            }
        }

        /// <summary>
        /// Returns the first pane position of each layout: main for a single chart, left for
        /// left/right, up for up/down, and upper-left for four panes. Unrecognised values fall back
        /// to main.
        /// </summary>
        private ZedGraphControl.GraphPanePostion switchDoubleChartType(DoubleChartType doubleChartType)
        {
            switch (doubleChartType)
            {
                case DoubleChartType.None:
                    return ZedGraphControl.GraphPanePostion.main;
                case DoubleChartType.LeftRight:
                    return ZedGraphControl.GraphPanePostion.left;
                case DoubleChartType.UpDown:
                    return ZedGraphControl.GraphPanePostion.up;
                case DoubleChartType.Four:
                    return ZedGraphControl.GraphPanePostion.upLeft;
                default:
                    return ZedGraphControl.GraphPanePostion.main;
            }
        }

    }
}
