/*
 * Decides whether chart series keep their data tags (IsShowDataTag) and applies template
 * formatting across the nine chart panes: single, up, down, left, right and the four corners. Tag
 * thinning only happens when the sheet `table` has more than 20 rows. Series whose counted data
 * points exceed 20 lose their tags, except bar series set to show only max/min. The matching
 * methods prune each pane's SeriesInfo list to the checked indicator ids, and rebuild it from
 * checked items when nothing is left. Season chart types rebuild their series and date range
 * instead. Cross-panel variants do the same work through CrossPnelSeriesInfoDict and
 * CrossIndiatorSetInfoDict.
 */
using EmChart;
using EmChart.ChartControl;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EmCore;
using QuateMex;

namespace CalveTor.UI.ChartModel
{
    public partial class MacroChartContainter : ChartBase
    {
        /// <summary>
        /// Does nothing unless the sheet has more than 20 rows. Outside template mode it first
        /// resets data tags on all nine chart sets. For source I9_FC it then copies each
        /// indicator's saved flag back onto the panel series through muteSetInfo. Button status is
        /// reset for G3 sources even in template mode, and always when not in template mode.
        /// </summary>
        private void ResetDataTag()
        {
            if (table.Rows.Count > 20)
            {
                if (!isTemplate)
                {
                    this.singleChartSet.SetInfo.ResetDataTag();
                    this.upChartSet.SetInfo.ResetDataTag();
                    this.downChartSet.SetInfo.ResetDataTag();
                    this.leftChartSet.SetInfo.ResetDataTag();
                    this.rightChartSet.SetInfo.ResetDataTag();
                    this.upLeftChartSet.SetInfo.ResetDataTag();
                    this.upRightChartSet.SetInfo.ResetDataTag();
                    this.downLeftChartSet.SetInfo.ResetDataTag();
                    this.downRightChartSet.SetInfo.ResetDataTag();

                    // muteSetInfo runs after the SetInfo resets above, so the values copied back
                    // into panel series come from the indicator dictionaries as they stand after
                    // the reset.
                    if (_source == Source.I9_FC)
                    {
                        muteSetInfo(PanelLoc.Single);
                        //多图
                        muteSetInfo(PanelLoc.Up);
                        muteSetInfo(PanelLoc.Down);
                        muteSetInfo(PanelLoc.Left);
                        muteSetInfo(PanelLoc.Right);
                        muteSetInfo(PanelLoc.UpLeft);
                        muteSetInfo(PanelLoc.UpRight);
                        muteSetInfo(PanelLoc.DownLeft);
                        muteSetInfo(PanelLoc.DownRight);
                    }

                }

                // The condition lets G3 sources reset buttons even in template mode; every other
                // source needs isTemplate to be false.
                if (_source == Source.G3 || !isTemplate)
                {
                    //如果有多个按钮并且多个按钮被选中不重置
                    this.singleChartSet.ResetButtonStautsExpectMaxMin();
                    this.upChartSet.ResetButtonStautsExpectMaxMin();
                    this.downChartSet.ResetButtonStautsExpectMaxMin();
                    this.leftChartSet.ResetButtonStautsExpectMaxMin();
                    this.rightChartSet.ResetButtonStautsExpectMaxMin();
                    this.upLeftChartSet.ResetButtonStautsExpectMaxMin();
                    this.upRightChartSet.ResetButtonStautsExpectMaxMin();
                    this.downLeftChartSet.ResetButtonStautsExpectMaxMin();
                    this.downRightChartSet.ResetButtonStautsExpectMaxMin();
                }

            }
        }

        /// <summary>
        /// Copies IsShowDataTag from the pane's MacroSet indicator dictionary onto each matching
        /// SeriesInfo in the panel list, so the panel series follow the stored indicator settings.
        /// Any exception is logged with its stack trace and not rethrown, so one failing pane does
        /// not stop the others.
        /// </summary>
        private void muteSetInfo(PanelLoc panelLoc)
        {
            try
            {
                // A null list for this pane skips the whole copy.
                if (chartManger.PanlSeriesInfoDict[panelLoc] != null)
                {
                    foreach (SeriesInfo info in chartManger.PanlSeriesInfoDict[panelLoc])
                    {
                        // A series with no entry under its Id in the indicator dictionary keeps
                        // its current flag.
                        if (getMacroSetByPanelLoc(panelLoc).SetInfo.IndiatorSetInfoDict.ContainsKey(info.Id))
                            info.IsShowDataTag = getMacroSetByPanelLoc(panelLoc).SetInfo.IndiatorSetInfoDict[info.Id].IsShowDataTag;
                    }
                }
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage(String.Format("画图工具：{0}{1}", e.Message, e.StackTrace));
            }
        }


        /// <summary>
        /// Counts non-empty values for each series and turns tags off once the count passes 20.
        /// `count` is declared once outside the loop and never reset, so it runs on across series.
        /// For example, series A with 15 values stays tagged (15), while series B with 10 values
        /// sees 25 and loses its tag. Tags are only ever cleared here, never set to true.
        /// </summary>
        private void ResetSeriesInfoDataTag(GraphPane gp, MacroSetInfo infoSet)
        {
            int count = 0;
            // Without a table there is nothing to count, so every flag is left as it is.
            if (table == null) return;
            if (table.Rows.Count > 20)
            {
                foreach (SeriesInfo info in infoSet.InfoList)
                {
                    //柱线图在有数据标记的情况下保留最大最小数据标记 绘制柱线图时会根据IsShowOnlyMaxMin（数据标记）重置IsShowDataTag（图线设置）
                    if (SetInfo.IsBar(info.ChartType))
                    {
                        // Skipped bar series add nothing to the running count.
                        if (info.IsShowOnlyMaxMin)
                        {
                            continue;
                        }
                    }

                    //--月度3 季度1 年度2数据小于20的数据使用行列式统计
                    if (infoSet.IsSeason(infoSet.ChartType))
                    {
                        // Season charts count the rows grouped for this series in the pane's
                        // SeasonDataRowDict. A row counts only if its own table has the series
                        // column and the cell is not empty.
                        if (gp.SeasonDataRowDict != null && gp.SeasonDataRowDict.ContainsKey(info.Id))
                        {
                            foreach (DataRow row in gp.SeasonDataRowDict[info.Id])
                            {
                                if (row.Table.Columns.Contains(info.Id))
                                    if (!string.IsNullOrEmpty(row[info.Id].ToString()))
                                        count++;
                            }
                        }
                        // The threshold is strict: 20 counted values keep the tag, 21 remove it.
                        if (count > 20) info.IsShowDataTag = false;
                    }
                    else
                    {
                        // Non-season charts count the sheet rows with a non-empty cell in the
                        // series column. If the column is missing, the count does not grow.
                        if (table.Columns.Contains(info.Id))
                        {
                            foreach (DataRow row in table.Rows)
                            {
                                if (!string.IsNullOrEmpty(row[info.Id].ToString()))
                                    count++;
                            }
                        }
                        if (count > 20) info.IsShowDataTag = false;
                    }
                }
            }
        }

        /// <summary>
        /// Per-pane variant that uses the largest per-series count (maxCount) instead of judging
        /// each series on its own. If any series exceeds 20 points, every series in the pane loses
        /// its tag, except bar series showing only max/min. The cross branch counts distinct item
        /// names with numeric Y values. The normal branch counts rows with numeric Y values that
        /// fall inside the set's date range. The resulting flags are then written back to the
        /// indicator dictionaries. Exceptions are logged, and flags already cleared stay cleared.
        /// </summary>
        private void ResetSeriesInfoDataTag(GraphPane gp, MacroSetInfo infoSet,PanelLoc panelLoc)
        {
            try
            {
                List<SeriesInfo> infoList = null;
                int maxCount = 0,count = 0;
                // Cross-panel panes read series from CrossPnelSeriesInfoDict and rows from
                // gp.CrossDataTable instead of the sheet table.
                if (gp.ShowDataType == EmChart.ChartControl.ShowDataType.Cross)
                {
                    Dictionary<string, bool> dic = getMacroSetByPanelLoc(panelLoc).CrossAreaCheckNodeTextDic;
                    infoList = chartManger.CrossPnelSeriesInfoDict[panelLoc];
                    // With a null cross table, or 20 rows or fewer, nothing in this branch runs,
                    // including the write-back further down.
                    if (gp.CrossDataTable != null && gp.CrossDataTable.Rows.Count > 20)
                    {
                        foreach (SeriesInfo info in infoList)
                        {
                            // A fresh dictionary per series makes each series' count a number of
                            // distinct items, not of rows.
                            Dictionary<string, int> dicTemp = new Dictionary<string, int>();
                            count = 0;
                            // A series whose Y column is missing is skipped and leaves maxCount
                            // unchanged.
                            if (!gp.CrossDataTable.Columns.Contains(info.YFileName)) continue;
                            foreach (DataRow row in gp.CrossDataTable.Rows)
                            {
                                //获取到列名
                                string filedname = row[info.FiledName].ToString();
                                //对比跨版块数据点中跨版块的项目，这里的dic是存储当前跨版块的所有项目，若没有则跳过
                                if (!dic.ContainsKey(filedname)) continue;

                                double dNum;
                                // Non-numeric Y values are never counted; only the else branch
                                // increments.
                                if (!double.TryParse(row[info.YFileName].ToString(), out dNum))
                                {
                                    dNum = double.MaxValue;
                                }
                                else
                                {

                                    //一个日期只计一次数
                                    if (dicTemp.ContainsKey(filedname)) continue;

                                    // Once an item name is recorded, later rows with the same name
                                    // add nothing. For example, rows with items A, A, B and
                                    // numeric values give a count of 2.
                                    dicTemp[filedname] = 0;
                                    count++;
                                }
                            }
                            
                            // maxCount keeps the largest count seen so far. Once it passes 20 the
                            // outcome is decided, so the remaining series are not counted.
                            if (count > maxCount)
                            {
                                maxCount = count;
                                if (maxCount > 20) break;
                            }
                        }

                        // Counts of 12 and 25 give a maxCount of 25, so every series loses its
                        // tag; counts of 12 and 18 give 18, so nothing changes.
                        if (maxCount > 20)
                        {
                            if (infoList != null && infoList.Count > 0)
                            {
                                foreach (SeriesInfo info in infoList)
                                {
                                    if (infoSet.IsBar(info.ChartType))
                                    {
                                        if (info.IsShowOnlyMaxMin)
                                        {
                                            continue;
                                        }
                                    }
                                    // The flag is only cleared here, never switched back on.
                                    info.IsShowDataTag = false;
                                }
                            }
                        }

                        //更新指标集中各指标是否显示数据标记
                        foreach (var info in infoList)
                        {
                            // Mirrors the series flags into the cross indicator settings so both
                            // stay in step. Null entries and ids missing from the dictionary are
                            // skipped.
                            if (infoSet.CrossIndiatorSetInfoDict.ContainsKey(info.Id))
                            {
                                if(infoSet.CrossIndiatorSetInfoDict[info.Id]!=null)
                                    infoSet.CrossIndiatorSetInfoDict[info.Id].IsShowDataTag = info.IsShowDataTag;
                            }
                        }
                    }
                }else //非跨版块数据才进行操作
                {
                    // The non-cross branch uses the panel's SeriesInfo list and the whole sheet
                    // table.
                    infoList = chartManger.PanlSeriesInfoDict[panelLoc];
                    //判断表格行数（整个sheet页）
                    if (table != null && table.Rows.Count > 20)
                    {
                        List<string> listDateTimes = new List<string>();
                        if (infoList != null && infoList.Count > 0)
                        {
                            string fileDateTime;


                            foreach (SeriesInfo info in infoList)
                            {
                                // Unlike the two-argument overload, the count restarts for every
                                // series.
                                count = 0;
                                //--月度3 季度1 年度2数据小于20的数据使用行列式统计  
                                if (infoSet.IsSeason(infoSet.ChartType))
                                {
                                    // Season charts count from the pane's SeasonDataRowDict. Rows
                                    // count only if they have a value in the series column and a
                                    // non-empty X field.
                                    if (gp.SeasonDataRowDict != null && gp.SeasonDataRowDict.ContainsKey(info.Id))
                                    {
                                        //遍历每一个序列的数据行列集
                                        foreach (DataRow row in gp.SeasonDataRowDict[info.Id])
                                        {
                                            if (!row.Table.Columns.Contains(info.Id))//每一行是否有当前序列的数据
                                                continue;

                                            if (string.IsNullOrEmpty(row[info.Id].ToString()))//数值数据是否为空（图线数据）
                                                continue;

                                            string tempValue = row[info.FiledName].ToString();

                                            if (string.IsNullOrEmpty(tempValue)) continue;

                                            DateTime currentDate;
                                            // Falls back to an exact parse against dateFormats. If
                                            // both parses fail, currentDate is DateTime.MinValue.
                                            if (!DateTime.TryParse(tempValue, out currentDate))
                                            {
                                                DateTime.TryParseExact(tempValue, dateFormats, null, System.Globalization.DateTimeStyles.None, out currentDate);
                                            }

                                            double dNum;
                                            bool isNum = true;
                                            // SEASON_YEAR series of Season1 or Season2 type
                                            // rebuild the date using the current year, with a
                                            // slash or dash separator chosen by whether the X axis
                                            // format contains "/". Other year series keep only the
                                            // month, and month charts keep only the day.
                                            if (info.ChartType == ChartType.SEASON_YEAR)
                                            {
                                                if (info.SeasonType == SeriesInfoSeasonType.Season1 || info.SeasonType == SeriesInfoSeasonType.Season2)
                                                {
                                                    string year = DateTime.Now.Year.ToString();
                                                    tempValue = gp.XAxis.Scale.Format.Contains("/") ? currentDate.ToString(year + "/MM/dd") : currentDate.ToString(year + "-MM-dd");
                                                }
                                                else
                                                {

                                                    tempValue = currentDate.ToString("MM");//只有月
                                                }

                                            }
                                            else
                                            {
                                                tempValue = currentDate.ToString("dd");
                                            }
                                            // Only rows whose Y value parses as a double reach the
                                            // increment.
                                            if (double.TryParse(row[info.YFileName].ToString(), out dNum))
                                            {
                                                //存在不是double的数据情况加个判断
                                                //若不加个判断浏览量会统计不准确，无法显示数据标记（浏览量虽然可以变横条图）
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            count++;


                                        }

                                        //大于20个数据就退出
                                        if (count > maxCount)
                                        {
                                            // Same early stop as the cross branch: once one series
                                            // passes 20, the others need not be counted.
                                            maxCount = count;
                                            if (maxCount > 20) break;
                                        }

                                    }
                                }
                                else //正常流程
                                {
                                    // Normal charts count sheet rows for the series column.
                                    // Nothing is counted if the column is absent.
                                    if (table.Columns.Contains(info.Id))
                                    {
                                        foreach (DataRow row in table.Rows)
                                        {
                                            #region 20170607 跳过空数据，解决使用合并图形后数据为空无法显示数据标记
                                            if (string.IsNullOrEmpty(row[info.Id].ToString()))
                                                continue;
                                            #endregion


                                    // The X value is normalised to a full date before range
                                    // checking. A 4-character year becomes 31 December of that
                                    // year. A 7-character year-month becomes the last day of that
                                    // month.
                                    string XFieldName = row[XAxisFiledName].ToString();
                                    if(!string.IsNullOrEmpty(XFieldName) && XFieldName.Length==4)
                                    {
                                        XFieldName = string.Format("{0}-12-31",XFieldName);
                                    }
                                    else if(!string.IsNullOrEmpty(XFieldName) && XFieldName.Length==7)
                                    {
                                        DateTime lastDayOfTheMoth;
                                        // A year-month is parsed to the first of the month, moved
                                        // one month ahead, then back one day, which gives that
                                        // month's last day (28 to 31). Values that do not parse
                                        // stay unchanged.
                                        if(DateTime.TryParse(XFieldName,out lastDayOfTheMoth))
                                        {
                                            lastDayOfTheMoth = lastDayOfTheMoth.AddMonths(1).AddDays(-1);
                                            XFieldName = lastDayOfTheMoth.ToString("yyyy-MM-dd");
                                        }
                                        
                                    }
                                            DateTime dTime;
                                            // Rows whose X value still cannot be parsed as a date
                                            // are not counted.
                                            if (DateTime.TryParse(XFieldName, out dTime))
                                            {
                                                // Only rows between DataStartDateTime and
                                                // DataEndDateTime, both inclusive, are counted, so
                                                // the threshold applies to the visible range.
                                                if (dTime < infoSet.DataStartDateTime || dTime > infoSet.DataEndDateTime) continue;

                                                fileDateTime = dTime.ToString("yyyy-MM-dd");
                                                double dNum;
                                                if (double.TryParse(row[info.YFileName].ToString(), out dNum))
                                                {
                                                    //存在不是double的数据情况加个判断
                                                    //若不加个判断浏览量会统计不准确，无法显示数据标记（浏览量虽然可以变横条图）
                                                }
                                                else
                                                {
                                                    continue;
                                                }

                                                count++;
                                            }
                                        }

                                        //大于20个数据就退出
                                        if (count > maxCount)
                                        {
                                            maxCount = count;
                                            if (maxCount > 20) break;
                                        }
                                    }
                                }
                            }
                        }

                        // Same rule as the cross branch: one series above 20 points clears the
                        // tags on all series except max/min-only bars.
                        if (maxCount > 20)
                        {
                            if (infoList != null && infoList.Count > 0)
                            {
                                foreach (SeriesInfo info in infoList)
                                {
                                    if (infoSet.IsBar(info.ChartType))
                                    {
                                        if (info.IsShowOnlyMaxMin)
                                        {
                                            continue;
                                        }
                                    }
                                    info.IsShowDataTag = false;
                                }
                            }
                        }
                    }

                    //更新指标集中各指标是否显示数据标记
                    foreach (var info in infoList)
                    {
                        // This write-back sits outside the row-count check, so it runs even when
                        // the table has 20 rows or fewer. In that case it just copies the
                        // unchanged flags. Null or missing dictionary entries are skipped.
                        if (infoSet.IndiatorSetInfoDict.ContainsKey(info.Id))
                        {
                            if (infoSet.IndiatorSetInfoDict[info.Id] != null)
                                infoSet.IndiatorSetInfoDict[info.Id].IsShowDataTag = info.IsShowDataTag;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged only; callers get no signal that the reset stopped part way.
                LogUtility.LogTableMessage(String.Format("画图工具：重置IsShowDataTag信息异常：{0}{1}", e.Message, e.StackTrace));
            }
        }

        #region 季度年度事件

        /// <summary>
        /// Sets a fixed five-period window for season charts. The end date comes from column 0 of
        /// the last table row. If the table is empty or that value fails to parse against
        /// dateFormats, the previous EndDateTime is kept. SetDateTime is called last so it sees the
        /// new start and end.
        /// </summary>
        private void SetSeasonDateTime(MacroSet mSet, ChartType chartType)
        {
            mSet.SetInfo.Years = 5;

            if (table.Rows.Count > 0)
            {
                //最新年月
                DateTime ss;
                // The last row is taken as the newest period, so this depends on the rows being
                // sorted by date.
                if (DateTime.TryParseExact(table.Rows[table.Rows.Count - 1][0].ToString(), dateFormats, null, System.Globalization.DateTimeStyles.None, out ss))
                {
                    mSet.SetInfo.EndDateTime = ss;
                }
            }

            //开始年月
            int iyears = mSet.SetInfo.Years - 1;
            // Years is 5, so iyears is 4. A SEASON_YEAR chart therefore starts four years before
            // the end date, covering five years inclusive. Any other chart type starts four months
            // before it.
            mSet.SetInfo.StartDateTime = chartType == ChartType.SEASON_YEAR ? mSet.SetInfo.EndDateTime.AddYears(-iyears) : mSet.SetInfo.EndDateTime.AddMonths(-iyears);
            mSet.SetDateTime();
        }
        #endregion

        #region 设置X轴坐标轴焦点显示内部
        /// <summary>
        /// Only hides the right-hand Y axis. A null pane is ignored.
        /// </summary>
        private void SetToXAxies(GraphPane gp)
        {
            if (gp != null)
            {
                gp.Y2Axis.IsVisible = false;
            }
        }
        #endregion

        /// <summary>
        /// Applies the default template format to all nine panes. Each pane is paired with its own
        /// MacroSet and the matching settings from macroDefalutData. Default colors are set before
        /// any pane is formatted.
        /// </summary>
        private void SetTemplateInfo()
        {
            ////设置颜色序列
            SetDefaultColors();
            //主图默认格式
            setTemplateSingleInfo(chartManger.MainPane, singleChartSet, macroDefalutData.ChartSetInfo);

            //上图默认格式
            setTemplateSingleInfo(chartManger.UpGraphPane, upChartSet, macroDefalutData.UpChartSetInfo);

            //下图默认格式
            setTemplateSingleInfo(chartManger.DownGraphPane, downChartSet, macroDefalutData.DownChartSetInfo);

            //左图默认格式
            setTemplateSingleInfo(chartManger.LeftGraphPane, leftChartSet, macroDefalutData.LeftChartSetInfo);

            //右图默认格式
            setTemplateSingleInfo(chartManger.RightGraphPane, rightChartSet, macroDefalutData.RightChartSetInfo);

            //左上图默认格式
            setTemplateSingleInfo(chartManger.UpLeftGraphPane, upLeftChartSet, macroDefalutData.UpLeftChartSetInfo);

            //右上图图默认格式
            setTemplateSingleInfo(chartManger.UpRightGraphPane, upRightChartSet, macroDefalutData.UpRightChartSetInfo);

            //左下图默认格式
            setTemplateSingleInfo(chartManger.DownLeftGraphPane, downLeftChartSet, macroDefalutData.DownLeftChartSetInfo);

            //右下图默认格式
            setTemplateSingleInfo(chartManger.DownRightGraphPane, downRightChartSet, macroDefalutData.DownRightChartSetInfo);
        }
        /// <summary>
        /// Clears the pane's graph objects first, so the objects SetChartInfo adds start from an
        /// empty list. A null pane skips formatting, but the set's chart types and labels are still
        /// updated. UpdateLable runs after SetChartTypeForIndicatorSet.
        /// </summary>
        private void setTemplateSingleInfo(GraphPane graphPane,MacroSet macroSet,MacroSetInfo macroSetInfo)
        {
            if (graphPane != null)
            {
                //清除所有图形对象
                if (graphPane.GraphObjList != null && graphPane.GraphObjList.Count > 0) graphPane.GraphObjList.Clear();
                SetChartInfo(macroSetInfo, graphPane);
            }

            macroSet.SetChartTypeForIndicatorSet();
            UpdateLable(macroSet);
        }

        

        /// <summary>
        /// 设置模版信息
        /// </summary>
        /// <param name="macroSetInfo">模版信息</param>
        /// <param name="gp">绘图板块</param>
        private void SetChartInfo(MacroSetInfo macroSetInfo, GraphPane gp)
        {
            // Horizontal bar charts set the bar base to Y, and the axis roles swap accordingly
            // further down.
            bool isBar = macroSetInfo.IsHorBar(macroSetInfo.ChartType);
            chartManger.DateFormat(gp, macroSetInfo.XYAxis.X_Format);
            if (isBar)
                gp.BarSettings.Base = BarBase.Y;
            // Re-adds the template's arrows, boxes, lines, rounded rectangles, labels and their
            // texts to the pane.
            chartManger.AddGraphObjList(gp, 
                macroSetInfo.ArrowObjList, 
                macroSetInfo.BoxObjList,
                macroSetInfo.BoxTextList, 
                macroSetInfo.LineObjList, 
                macroSetInfo.RoundedRectangleObjList,
                macroSetInfo.RoundRectTextList,
                macroSetInfo.LableObjList,
                macroSetInfo.lableObjText);
            chartManger.TemplateStyle(gp,
                macroSetInfo.titlePos,
                macroSetInfo.legendPos,
                macroSetInfo.XYAxis.Title,
                macroSetInfo.XYAxis.SourceTitle
            );
            chartManger.TemplateGridLine(gp,
                macroSetInfo.GridLineShowType_X,
                macroSetInfo.GridLineShowType_Y,
                macroSetInfo.XYAxis.IsHasY2Axixs,
                macroSetInfo.XYAxis.X_Color,
                macroSetInfo.XYAxis.Y_Color,
                macroSetInfo.XYAxis.Y_R_Color,
                macroSetInfo.XYAxis.Grid_Line_Color,
                isBar);

            // Each axis's line type string from the template goes through the same SetXYTick call,
            // always with false.
            chartManger.SetXYTick(gp, macroSetInfo.XYAxis.X_Line_Type, false);
            chartManger.SetXYTick(gp, macroSetInfo.XYAxis.Y_Line_Type, false);
            chartManger.SetXYTick(gp, macroSetInfo.XYAxis.Y_R_Line_Type, false);


            //文字部分
            SetFont(gp, "标题", macroSetInfo.TitleFont, false);
            // Each call pairs a fixed element label with the template's FontClass, passing
            // isUpdate as false.
            SetFont(gp, "数据来源", macroSetInfo.SourceTitleFont, false);
            SetFont(gp, "图例", macroSetInfo.LegendFont, false);
            SetFont(gp, "坐标轴", macroSetInfo.XYFont, false);
            //坐标轴部分



            if (isBar)
            {
                // For horizontal bars the Y axis always auto-scales. The template's Y auto flag
                // then governs the X axis, which carries the values in this layout.
                gp.YAxis.Scale.MaxAuto = true;
                gp.YAxis.Scale.MinAuto = true;
                gp.YAxis.Scale.MajorStepAuto = true;
                if (macroSetInfo.XYAxis.Y_IsAuto)
                {
                    gp.XAxis.Scale.MaxAuto = true;
                    gp.XAxis.Scale.MinAuto = true;
                    gp.XAxis.Scale.MajorStepAuto = true;
                }
            }
            // A manual Y range applies the template span, max and min. Otherwise max, min and
            // major step all auto-scale.
            if (!macroSetInfo.XYAxis.Y_IsAuto)
                chartManger.SetAxisMaxMin(gp, "y", macroSetInfo.XYAxis.Y_Span, macroSetInfo.XYAxis.Y_Max, macroSetInfo.XYAxis.Y_Min, false, false);
            else
            {
                gp.YAxis.Scale.MaxAuto = true;
                gp.YAxis.Scale.MinAuto = true;
                gp.YAxis.Scale.MajorStepAuto = true;
            }
            // The right axis follows the same rule using its own span, max and min under the
            // "yright" key.
            if (!macroSetInfo.XYAxis.Y_R_IsAuto)
                chartManger.SetAxisMaxMin(gp, "yright", macroSetInfo.XYAxis.Y_R_Span, macroSetInfo.XYAxis.Y_R_Max, macroSetInfo.XYAxis.Y_R_Min, false, false);
            else
            {
                gp.Y2Axis.Scale.MaxAuto = true;
                gp.Y2Axis.Scale.MinAuto = true;
                gp.Y2Axis.Scale.MajorStepAuto = true;
            }
        }

        private void UpdateLable(MacroSet set)
        {
            // Only BAR, BAR_STACKED and BAR_HOR count as bars here. Other chart types are passed
            // to UpdateLable as non-bar.
            bool isBar = (set.SetInfo.ChartType == ChartType.BAR || set.SetInfo.ChartType == ChartType.BAR_STACKED || set.SetInfo.ChartType == ChartType.BAR_HOR);
            set.UpdateLable(isBar);
        }

        /// <summary>
        /// 设置字体
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="isUpdate"></param>
        private void SetFont(GraphPane gp, string text, FontClass font, bool isUpdate = false)
        {
            // Unpacks every FontClass property into chartManger.SetFont, so font must not be null.
            chartManger.SetFont(gp, text, font.FontFamily, font.FontSize, font.Bold, font.Italic, font.UnderLine, font.FontColor, font.FillColor, isUpdate);
        }



        /// <summary>
        /// 设置饼形图日期下拉列表
        /// </summary>
        /// <param name="itemList"></param>
        private void SetPieDataCombox(MacroSet set, List<CalveTor.UI.Controls.BC.Item> itemList)
        {
            // The date list is always filled. In template mode the method returns before the pie
            // date selection is reset.
            set.SetDateTimeComBox(itemList, isTemplate);
            if (isTemplate) return;
            set.ResetPieDateComboxSelect();
        }


        /// <summary>
        /// 将图形和节点匹配
        /// </summary>
        /// <param name="infoList">图形列表</param>
        /// <param name="idList">被选中的idlist</param>
        private void ValidCheckedMatchSeriser(List<SeriesInfo> infoList, List<string> idList, MacroSetInfo setInfo)
        {
            // Removes every series whose Id is not checked and, outside template mode, its
            // indicator entry. The index steps back after each removal so the next element is not
            // skipped. For example, with [A, B, C] and checked [A, C], B is removed at i = 1, i
            // drops to 0, and the loop moves on to C. Kept series lose their tags whenever the
            // table exceeds 20 rows, except max/min-only bars; no per-series count is done here.
            for (int i = 0; i < infoList.Count; i++)
            {

                string id = infoList[i].Id;
                if (idList.Contains(id))
                {
                    //判断表格行数（整个sheet页）
                    if (table != null && table.Rows.Count > 20)
                    {
                        if (setInfo.IsBar(infoList[i].ChartType))
                        {
                            if (!infoList[i].IsShowOnlyMaxMin)
                                infoList[i].IsShowDataTag = false;
                        }
                        else
                        {
                            infoList[i].IsShowDataTag = false;
                        }
                    }
                }
                else
                {
                    infoList.RemoveAt(i);
                    if (!isTemplate) setInfo.IndiatorSetInfoDict.Remove(id);
                    i--;
                }
            }
        }

        /// <summary>
        /// Cross version of the pruning above. It only removes unchecked series and, outside
        /// template mode, their cross indicator entries; tags are not touched.
        /// </summary>
        private void ValidCheckedMatchSeriserCross(List<SeriesInfo> infoList, List<string> idList, MacroSetInfo setInfo)
        {
            for (int i = 0; i < infoList.Count; i++)
            {

                string id = infoList[i].Id;
                if (idList.Contains(id))
                {

                }
                else
                {
                    infoList.RemoveAt(i);
                    if (!isTemplate)
                        setInfo.CrossIndiatorSetInfoDict.Remove(id);
                    i--;
                }
            }
        }

        /// <summary>
        /// 匹配图线
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="itemList"></param>
        /// <param name="idList"></param>
        /// <param name="sInfoList"></param>
        private void Matching(GraphPane gp, List<Item> itemList, List<string> idList, List<SeriesInfo> sInfoList, MacroSet mSet, MacroSetInfo mSetInfo, Color[] colors)
        {
            // Season year charts discard the current series and indicator entries and rebuild them
            // from the pane's data. Outside template mode they also force non-between axes, outer
            // axis line types and a five-year window. When a season combo item is selected, the
            // data count is recalculated before being stored with SetDataCount.
            if (mSetInfo.ChartType == ChartType.SEASON_YEAR)
            {
                sInfoList.Clear();
                mSetInfo.IndiatorSetInfoDict.Clear();
                tool.UpdateColorSelectedStatus(mSetInfo.DefaultColor);
                int count = CreateSeasonYearSeriesInfo(gp, mSet, mSetInfo, sInfoList, colors);

                if (!isTemplate)
                {
                    mSet.SetInfo.IsBetween = false;
                    mSet.SetInfo.XYAxis.X_Line_Type = "xouter";
                    mSet.SetInfo.XYAxis.Y_Line_Type = "youter";
                    SetSeasonDateTime(mSet, mSet.SetInfo.ChartType);
                }
                if (mSet.SeasonComboxSelectedItem != null)
                {
                    count = calRealDataCount(gp.SeasonDataRowDict, mSet, true);//年数据 计算出数据显示个数;
                }
                mSet.SetDataCount(count);
            }
            else if (mSetInfo.ChartType == ChartType.SEASON_MONTH)
            {
                sInfoList.Clear();
                mSetInfo.IndiatorSetInfoDict.Clear();
                tool.UpdateColorSelectedStatus(mSetInfo.DefaultColor);
                int count = CreateSeasonMonthSeriesInfo(gp, mSet, mSetInfo, sInfoList, colors);
                if (!isTemplate)
                {
                    mSet.SetInfo.IsBetween = false;
                    mSet.SetInfo.XYAxis.X_Line_Type = "xouter";
                    mSet.SetInfo.XYAxis.Y_Line_Type = "youter";
                    SetSeasonDateTime(mSet, mSet.SetInfo.ChartType);
                }
                if (mSet.SeasonComboxSelectedItem != null)
                {
                    count = calRealDataCount(gp.SeasonDataRowDict, mSet, true);//月数据 计算出数据显示个数;
                }
                mSet.SetDataCount(count);
            }
            else
            {
                // For other chart types, existing series are pruned against the checked ids. If
                // none survive, new series are created from the checked items only.
                ValidCheckedMatchSeriser(sInfoList, idList, mSetInfo);
                if (sInfoList.Count == 0)
                {
                    SetToXAxies(gp);
                    foreach (var item in itemList)
                    {
                        if (!item.Checked) continue;

                        SeriesInfo info = CreateSeriesInfo(item.Name, item.ItemText, item.Name, mSetInfo, colors);
                        info.SeasonType = GetSeasonType(mSet);
                        // A null item Tag gives an empty unit string.
                        info.Unit = item.Tag == null ? "" : item.Tag.ToString();
                        sInfoList.Add(info);
                    }
                }
                else
                {
                    // A lone series has no need for a right axis. It is moved to the left axis in
                    // both the series and its indicator entry, and the right axis is hidden.
                    if (sInfoList.Count == 1)
                    {
                        if (sInfoList[0].IsY2Axis)
                        {
                            sInfoList[0].IsY2Axis = false;
                            mSetInfo.IndiatorSetInfoDict[sInfoList[0].Id].IsY2Axis = false;
                        }
                        SetToXAxies(gp);
                    }
                }
                // UpdateChartType runs only on this non-season path.
                mSet.UpdateChartType();
            }
        }

        /// <summary>
        /// Cross-panel counterpart of Matching with no season handling. After pruning, it rebuilds
        /// from checked cross items when empty, moves a lone series off the right axis, and always
        /// calls UpdateChartTypeCross.
        /// </summary>
        private void MatchingCross(GraphPane gp, List<Item> itemList, List<string> idList, List<SeriesInfo> sInfoList, MacroSet mSet, MacroSetInfo mSetInfo, Color[] colors)
        {
            ValidCheckedMatchSeriserCross(sInfoList, idList, mSetInfo);
            if (sInfoList.Count == 0)
            {
                SetToXAxies(gp);
                foreach (var item in itemList)
                {
                    if (!item.Checked) continue;

                    SeriesInfo info = CreateCrossSeriesInfo(item.Name, item.ItemText, item.Name, mSetInfo, colors);
                    info.Unit = item.Tag == null ? "" : item.Tag.ToString();
                    sInfoList.Add(info);
                }
            }
            else
            {
                if (sInfoList.Count == 1)
                {
                    if (sInfoList[0].IsY2Axis)
                    {
                        sInfoList[0].IsY2Axis = false;
                        mSetInfo.CrossIndiatorSetInfoDict[sInfoList[0].Id].IsY2Axis = false;
                    }
                    SetToXAxies(gp);
                }
            }

            mSet.UpdateChartTypeCross();
        }

        /// <summary>
        /// 设置单个图形
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="itemList"></param>
        /// <param name="idList"></param>
        /// <param name="sInfoList"></param>
        /// <param name="mSet"></param>
        /// <param name="mSetInfo"></param>
        /// <param name="colors"></param>
        /// <param name="panelLoc"></param>
        private void SetSingleGraph(GraphPane gp, List<Item> itemList, List<string> idList, List<SeriesInfo> sInfoList, MacroSet mSet, MacroSetInfo mSetInfo, Color[] colors, PanelLoc panelLoc)
        {
            // When the set already holds series, season charts reset any selected indicator and
            // rebuild through UpdateSeason, storing the returned count. Other charts thin their
            // data tags and append the series to the pane's panel list. A set with no series goes
            // through Matching instead. Every exception is swallowed without logging.
            try
            {
                if (mSetInfo != null && mSetInfo.InfoList != null && mSetInfo.InfoList.Count > 0)
                {
                    if (mSet.SetInfo.IsSeason(mSet.SetInfo.ChartType))
                    {
                        if (!string.IsNullOrEmpty(mSet.SetInfo.SelectedIndicatorId))//有uuid 代表已经选中
                        {
                            mSet.ResetSetSeasonSelected();
                        }
                        // The final argument is true only for SEASON_MONTH.
                        int count = UpdateSeason(gp, mSet, mSet.SetInfo, sInfoList, colors, mSet.SetInfo.ChartType == ChartType.SEASON_MONTH?true:false);
                        mSet.SetDataCount(count);
                    }
                    else
                    {
                        ResetSeriesInfoDataTag(gp, mSetInfo);
                        // Series are appended to the pane's panel list, so this list has to exist
                        // for the pane.
                        chartManger.PanlSeriesInfoDict[panelLoc].AddRange(mSetInfo.InfoList);
                    }
                }
                else
                    Matching(gp, itemList, idList, sInfoList, mSet, mSet.SetInfo, colors);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the checked cross items and ids from the set. When cross series already exist, the
        /// data-tag reset runs only outside template mode. The AddRange that follows is not inside
        /// that if, so it runs in both modes. Otherwise MatchingCross builds the list. Exceptions
        /// are swallowed.
        /// </summary>
        private void SetSingleGraphCross(GraphPane gp, List<SeriesInfo> sInfoList, MacroSet mSet, MacroSetInfo mSetInfo, Color[] colors, PanelLoc panelLoc)
        {
            try
            {

                List<Item> itemList = mSet.GetCrossIndCheckItemList();
                List<string> idList = mSet.CrossIndCheckNodeIdList;
                if (mSetInfo != null && mSetInfo.CrossInfoList != null && mSetInfo.CrossInfoList.Count > 0)
                {
                    if (!isTemplate)
                        ResetSeriesInfoDataTag(gp, mSetInfo,panelLoc);
                        chartManger.CrossPnelSeriesInfoDict[panelLoc].AddRange(mSetInfo.CrossInfoList);
                }
                else 
                {
                    MatchingCross(gp, itemList, idList, sInfoList, mSet, mSet.SetInfo, colors);
                }
                
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Builds a rounded button bound to ParentControl. It has a DPI-scaled radius of 10,
        /// rounded at the left-top corner, no drawn border, no hover border and a white fill. Its
        /// click goes to Btn_ButtonClick. The button is returned without being added to any control
        /// here.
        /// </summary>
        private ButtonExChart CreateButton(string text, string id)
        {
            // 自定义按钮
            ButtonExChart BtnAddCt = new ButtonExChart(ParentControl);
            BtnAddCt.IsDrawBoder = false;
            BtnAddCt.IsRadiusRect = true;
            BtnAddCt.Radius = DPIHelper.Instance.GetDPIValue(10);
            BtnAddCt.BoderPen = PenManager.Pen_210_210_210;
            BtnAddCt.RadiusMode = ButtonExChart.RadiusType.LeftTop;
            BtnAddCt.MouseHoverBorderPen = null;
            BtnAddCt.FillPathBrush = BrushManager.Brush_255_255_255;
            BtnAddCt.IsFillPath = true;

            BtnAddCt.Caption = text;
            BtnAddCt.ID = id;
            BtnAddCt.ButtonClick += new ButtonExChart.ButtonClickHandler(Btn_ButtonClick); // 按钮设置
            return BtnAddCt;
        }
    }
}
