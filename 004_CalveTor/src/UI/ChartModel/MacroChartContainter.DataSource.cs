/*
 * Loads a table whose x-axis column holds year, year-month or year-month-day strings into a chart
 * that has a main pane and up to eight side panes. Each pane has its own settings object.
 * SetDataSource works out the axis date format from the last row, builds a row index by year and
 * by date, and finds the data's date range. It then gives every settings object the same date
 * dropdown items, refreshes the pie data and, outside template mode, resets tags and axis ranges.
 * IsSave checks that the indicators and areas used across all nine settings objects appear in the
 * given lists. SetCrossDataDic merges cross-indicator tables into a dictionary guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;


using EmChart;
using EmChart.ChartControl;
using CalveTor.UI.ChartModel;


namespace CalveTor.UI.ChartModel
{
    public partial class MacroChartContainter : ChartBase
    {
        /// <summary>
        /// 检查当前指标是否都存在
        /// 
        /// </summary>
        /// <param name="indList">指标List</param>
        /// <param name="areaList">地区List</param>
        /// <returns></returns>
        public bool IsSave(List<string> indList, List<string> areaList)
        {
            // Null or empty lists return false before any chart state is read, so an empty request
            // never counts as covering the current chart.
            if (indList == null || areaList == null || indList.Count == 0 || areaList.Count == 0)
            {
                return false;
            }

            // GetRange(0, max) keeps only the first entries; if maxIndCount were 10 and 12
            // indicators were passed, an indicator used by a chart that sits only at position 11
            // or 12 is reported as missing.
            List<string> newIndList = indList.Count > maxIndCount ? indList.GetRange(0, maxIndCount) : indList;
            List<string> newAreaList = areaList.Count > maxAreaCount ? areaList.GetRange(0, maxAreaCount) : areaList;
            bool result = true;

            //指标和地区
            Dictionary<string, bool> indicatorDictionary = new Dictionary<string, bool>(100);
            // These dictionaries serve only as sets: the bool value is never read, and the
            // capacities are initial sizes, not limits.
            Dictionary<string, bool> areaDictionary = new Dictionary<string, bool>(500);
            // Loading the truncated lists into dictionaries collapses duplicates and makes each
            // later membership test a key lookup.
            Dictionary<string, bool> indListDictionary = new Dictionary<string, bool>(newIndList.Count);
            Dictionary<string, bool> areaListDictionary = new Dictionary<string, bool>(newAreaList.Count);

            for (int i = 0; i < newIndList.Count; i++)
            {
                indListDictionary[newIndList[i]] = true;
            }
            for (int i = 0; i < newAreaList.Count; i++)
            {
                areaListDictionary[newAreaList[i]] = true;
            }

            // Gathers the checked indicator items from all nine settings objects into one union;
            // unchecked items are ignored, and an indicator checked in several panes is stored
            // once.
            foreach (Item item in singleChartSet.IndicatorItemList)
            {
                if (item.Checked)
                {
                    indicatorDictionary[item.IndID] = true;
                }
            }
            foreach (Item item in leftChartSet.IndicatorItemList)
            {
                if (item.Checked)
                {
                    indicatorDictionary[item.IndID] = true;
                }
            }
            foreach (Item item in rightChartSet.IndicatorItemList)
            {
                if (item.Checked)
                {
                    indicatorDictionary[item.IndID] = true;
                }
            }
            foreach (Item item in upChartSet.IndicatorItemList)
            {
                if (item.Checked)
                {
                    indicatorDictionary[item.IndID] = true;
                }
            }
            foreach (Item item in downChartSet.IndicatorItemList)
            {
                if (item.Checked)
                {
                    indicatorDictionary[item.IndID] = true;
                }
            }
            foreach (Item item in upLeftChartSet.IndicatorItemList)
            {
                if (item.Checked)
                {
                    indicatorDictionary[item.IndID] = true;
                }
            }
            foreach (Item item in upRightChartSet.IndicatorItemList)
            {
                if (item.Checked)
                {
                    indicatorDictionary[item.IndID] = true;
                }
            }
            foreach (Item item in downLeftChartSet.IndicatorItemList)
            {
                if (item.Checked)
                {
                    indicatorDictionary[item.IndID] = true;
                }
            }
            foreach (Item item in downRightChartSet.IndicatorItemList)
            {
                if (item.Checked)
                {
                    indicatorDictionary[item.IndID] = true;
                }
            }


            // Cross-indicator node IDs are added without any Checked filter, so every ID in these
            // lists must be present in indList for the result to be true.
            foreach (var item in singleChartSet.CrossIndCheckNodeIdList)
            {
                indicatorDictionary[item] = true;
            }
            foreach (var item in upChartSet.CrossIndCheckNodeIdList)
            {
                indicatorDictionary[item] = true;
            }
            foreach (var item in downChartSet.CrossIndCheckNodeIdList)
            {
                indicatorDictionary[item] = true;
            }
            foreach (var item in leftChartSet.CrossIndCheckNodeIdList)
            {
                indicatorDictionary[item] = true;
            }
            foreach (var item in rightChartSet.CrossIndCheckNodeIdList)
            {
                indicatorDictionary[item] = true;
            }
            foreach (var item in upLeftChartSet.CrossIndCheckNodeIdList)
            {
                indicatorDictionary[item] = true;
            }
            foreach (var item in upRightChartSet.CrossIndCheckNodeIdList)
            {
                indicatorDictionary[item] = true;
            }
            foreach (var item in downLeftChartSet.CrossIndCheckNodeIdList)
            {
                indicatorDictionary[item] = true;
            }
            foreach (var item in downRightChartSet.CrossIndCheckNodeIdList)
            {
                indicatorDictionary[item] = true;
            }

            // Areas come only from the cross-area lists; the plain indicator items contribute no
            // area IDs.
            foreach (var item in singleChartSet.CrossAreaCheckNodeIdList)
            {
                areaDictionary[item] = true;
            }
            foreach (var item in upChartSet.CrossAreaCheckNodeIdList)
            {
                areaDictionary[item] = true;
            }
            foreach (var item in downChartSet.CrossAreaCheckNodeIdList)
            {
                areaDictionary[item] = true;
            }
            foreach (var item in leftChartSet.CrossAreaCheckNodeIdList)
            {
                areaDictionary[item] = true;
            }
            foreach (var item in rightChartSet.CrossAreaCheckNodeIdList)
            {
                areaDictionary[item] = true;
            }
            foreach (var item in upLeftChartSet.CrossAreaCheckNodeIdList)
            {
                areaDictionary[item] = true;
            }
            foreach (var item in upRightChartSet.CrossAreaCheckNodeIdList)
            {
                areaDictionary[item] = true;
            }
            foreach (var item in downLeftChartSet.CrossAreaCheckNodeIdList)
            {
                areaDictionary[item] = true;
            }
            foreach (var item in downRightChartSet.CrossAreaCheckNodeIdList)
            {
                areaDictionary[item] = true;
            }

            // The test is one-way: each collected indicator must be in indList, but extra entries
            // in indList are allowed. For example, charts using {A,B} with indList [A,B,C] give
            // true, while indList [A] gives false.
            foreach (var key in indicatorDictionary.Keys)
            {
                if (!indListDictionary.ContainsKey(key))
                {
                    result = false;
                    break;
                }
            }

            // The area pass runs only if every indicator matched. When no pane uses any indicator
            // or area, both loops find nothing to reject and the result stays true.
            if (result)
            {
                foreach (var key in areaDictionary.Keys)
                {
                    if (!areaListDictionary.ContainsKey(key))
                    {
                        result = false;
                        break;
                    }
                }
            }       
            return result;
        }

        public void SetXAxisType(AxisType axisType)
        {
            // Only assigns the axis type on the chart manager; no data is reloaded here.
            chartManger.XAxisType = axisType;
        }

        /// <summary>
        /// 设置原始数据
        /// </summary>
        /// <param name="dt">数据表</param>
        public void SetDataSource(DataTable dt, string tempGuid = null)
        {
            try
            {
                // The field is replaced first; if a later step throws, the catch below leaves this
                // new table in place with the other fields partly rebuilt.
                table = dt;
            

                #region 加载下拉列表
                // After the loop this holds the x value of the last row in the table's original
                // order, which is the sample used to detect date granularity.
                string lastY = "";
                List<Item> itemList = new List<Item>();
                //加载下拉列表
                foreach (DataRow dr in table.Rows)
                {
                    // Items are built from the unsorted input, so the dropdown follows the input
                    // row order. Each Tag is a row of dt, not of the sorted copy made below.
                    string str = dr[XAxisFiledName].ToString();
                    lastY = str;
                    Item item = new Item()
                    {
                        ItemText = str,
                        Name = str,
                        Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                        Tag = dr,
                    };
                    itemList.Add(item);
                }
                #endregion
                var dv = table.DefaultView;
                // ToTable produces a new table sorted on the x-axis column. From here on, table
                // holds rows that are different objects from the DataRow tags stored in itemList.
                dv.Sort = XAxisFiledName;
                table = dv.ToTable();

                //检索一条记录，来判断数据格式，定义横坐标格式
                if (!string.IsNullOrEmpty(lastY))
                {
                    //是否含 "/"
                    var IsContainsSlash = ((Axis)chartManger.MainPane.XAxis).Scale.Format.Contains("/");
                    // Counting the dash-separated parts picks the granularity: "2020" gives 1
                    // (year), "2020-05" gives 2 (month), "2020-05-31" gives 3 (day). Any other
                    // count leaves xAxisFormat and the unit as they were.
                    string[] strArray = lastY.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

                    // Both branches choose the same format strings; only the unit setter differs,
                    // with SetFormatDataCenter for DataCenter_Macro and SetFormat for any other
                    // source.
                    if (_source == Source.DataCenter_Macro)
                    {
                        switch (strArray.Length)
                        {
                            case 1: //年
                                xAxisFormat = "yyyy";
                                SetFormatDataCenter(DateUnit.Year);
                                break;
                            case 2: //年月
                                // The slash form is chosen only when the main pane's current scale
                                // format already contains "/".
                                xAxisFormat = IsContainsSlash ? "yyyy/MM" : "yyyy-MM";
                                SetFormatDataCenter(DateUnit.Month);
                                break;
                            case 3: //年月日
                                xAxisFormat = IsContainsSlash ? "yyyy/MM/dd" : "yyyy-MM-dd";
                                SetFormatDataCenter(DateUnit.Day);
                                break;
                        }
                    }
                    else
                    {
                        switch (strArray.Length)
                        {
                            case 1: //年
                                xAxisFormat = "yyyy";
                                SetFormat(DateUnit.Year);
                                break;
                            case 2: //年月
                                xAxisFormat = IsContainsSlash ? "yyyy/MM" : "yyyy-MM";
                                SetFormat(DateUnit.Month);
                                break;
                            case 3: //年月日
                                xAxisFormat = IsContainsSlash ? "yyyy/MM/dd" : "yyyy-MM-dd";
                                SetFormat(DateUnit.Day);
                                break;
                        }
                    }
                }
                // The chart manager always receives the dash form, so "yyyy/MM" becomes "yyyy-MM".
                // When lastY is empty, the previous xAxisFormat is reused unchanged.
                chartManger.XAxisFormat = xAxisFormat.Replace("/", "-");
                // The year and date indexes are rebuilt from scratch on every call, so rows from
                // an earlier table never carry over.
                rowYearDict = new Dictionary<int, List<DataRow>>();
                dateTimeRowDict = new Dictionary<DateTime, DataRow>();
                yearList = new List<int>();
                // The sentinels start inverted, so the first parsed date sets both startTime and
                // endTime.
                startTime = DateTime.MaxValue;
                endTime = DateTime.MinValue;
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    var dr = table.Rows[i];
                    var str = dr[XAxisFiledName].ToString();
                    // A bare year is pinned to its last day, so "2019" becomes "2019-12-31" and
                    // yearly points sit at year end.
                    if (!string.IsNullOrEmpty(str) && str.Length == 4)
                    {
                        str = string.Format("{0}-12-31", str);
                    }
                    else if (!string.IsNullOrEmpty(str) && str.Length == 7)
                    {
                        // A year-month value that TryParse reads as the first of that month is
                        // moved to month end: "2019-02" gives Feb 1, plus one month is Mar 1,
                        // minus one day gives "2019-02-28".
                        DateTime date;
                        if (DateTime.TryParse(str, out date))
                        {
                            var month = date.AddMonths(1);
                            date = month.AddDays(-1);
                            str = date.ToString("yyyy-MM-dd");
                        }
                    }
                    DateTime time;
                    // Rows whose x value still fails to parse are left out of the indexes and the
                    // date range, but they remain in the table and the dropdown.
                    if (DateTime.TryParse(str, out time))
                    {
                        if (time < startTime) startTime = time;
                        if (time > endTime) endTime = time;
                        // If two rows map to the same date, the later row in sorted order replaces
                        // the earlier one in dateTimeRowDict, while both are kept in rowYearDict.
                        dateTimeRowDict[time] = dr;
                        //初始化年份数据表
                        if (rowYearDict.ContainsKey(time.Year))
                        {
                            rowYearDict[time.Year].Add(dr);
                        }
                        else
                        {
                            // yearList records each year once, when the year is first met in
                            // sorted-table order.
                            yearList.Add(time.Year);
                            rowYearDict[time.Year] = new List<DataRow> { dr };
                        }
                    }
                }

                //柱状图//设置数据源
                
                chartManger.SetDataTable(table);

                //如果没有数据的话，取默认时间作为X轴
                if (startTime == DateTime.MaxValue)
                {
                    // With no parsable row, the range falls back to the configured defaults. When
                    // no default is set, the range becomes the full DateTime.MinValue to MaxValue
                    // span.
                    if (defaultStartTime != default(DateTime))
                        startTime = defaultStartTime;
                    else
                        startTime = DateTime.MinValue;
                }
                if (endTime == DateTime.MinValue)
                {
                    if (defaultEndTime != default(DateTime))
                        endTime = defaultEndTime;
                    else
                        endTime = DateTime.MaxValue;
                }

                //主数据，月度
                if (itemList.Count == 0 && _source == Source.DataCenter_Macro)
                {
                    // For DataCenter_Macro with no rows, month items are generated newest first,
                    // stepping back from defaultEndTime. The check compares full dates, so end
                    // 2020-03-15 with start 2020-01-20 yields 2020-03 and 2020-02, then stops at
                    // 2020-01-15. The counter caps the list at 2401 items.
                    if (defaultStartTime != default(DateTime) && defaultEndTime != default(DateTime))
                    {
                        DateTime monthDate = defaultEndTime;
                        int i = 0;
                        while (true)
                        {
                            if (monthDate < defaultStartTime || i > 2400)
                            {
                                break;
                            }
                            Item item = new Item()
                            {
                                ItemText = monthDate.ToString("yyyy-MM"),
                                Name = monthDate.ToString("yyyy-MM"),
                                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                                Tag = null,
                            };
                            itemList.Add(item);
                            monthDate = monthDate.AddMonths(-1);
                            i++;
                        }
                    }
                    else
                    {
                        // Without both defaults, the dropdown gets a single item for the current
                        // month. Its Tag is null, so it never feeds pie data.
                        Item item = new Item()
                        {
                            ItemText = DateTime.Now.ToString("yyyy-MM"),
                            Name = DateTime.Now.ToString("yyyy-MM"),
                            Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                            Tag = null,
                        };
                        itemList.Add(item);
                    }
                }

                //这是要设置饼图的选中时间
                SetPieDataCombox(singleChartSet, itemList);
                /////////////////////////////////////////////////
                SetPieDataCombox(leftChartSet, itemList);
                // Every settings object receives the same itemList instance, so the dropdowns of
                // all panes share the same Item objects.
                SetPieDataCombox(rightChartSet, itemList);
                SetPieDataCombox(upChartSet, itemList);
                SetPieDataCombox(downChartSet, itemList);
                SetPieDataCombox(upLeftChartSet, itemList);
                SetPieDataCombox(upRightChartSet, itemList);
                SetPieDataCombox(downLeftChartSet, itemList);
                SetPieDataCombox(downRightChartSet, itemList);
                /////////////////////////////////////////////////
                //最近的date不一定有数据，因此最后一条经济数据相关的item，就显示经济数据的日期
                updateDataStartEndTime(singleChartSet, PanelLoc.CENTER);
                // Each settings object is paired with its own PanelLoc here; the pairing must stay
                // in step with the pane fields used further down.
                updateDataStartEndTime(leftChartSet, PanelLoc.LEFT);
                updateDataStartEndTime(rightChartSet, PanelLoc.RIGHT);
                updateDataStartEndTime(upChartSet, PanelLoc.UP);
                updateDataStartEndTime(downChartSet, PanelLoc.DOWN);
                updateDataStartEndTime(upLeftChartSet, PanelLoc.UPLEFT);
                updateDataStartEndTime(upRightChartSet, PanelLoc.UPRIGHT);
                updateDataStartEndTime(downLeftChartSet, PanelLoc.DOWNLEFT);
                updateDataStartEndTime(downRightChartSet, PanelLoc.DOWNRIGHT);
                /////////////////////////////////////////////////


                if (singleChartSet.SelectedDateTimeForReason != null)
                {
                    // Only items built from table rows carry a DataRow tag; generated month items
                    // have a null Tag and skip the pie update. The row comes from the unsorted
                    // input table.
                    var dr = singleChartSet.SelectedDateTimeForReason.Tag as DataRow;
                    if (dr != null) chartManger.UpdatePieData(chartManger.MainPane, dr);
                }
                // Side panes are updated only when the chart manager currently has them, while the
                // main pane is always assumed to exist.
                if (chartManger.LeftGraphPane != null)
                {
                    if (leftChartSet.SelectedDateTimeForReason != null)
                    {
                        var dr = leftChartSet.SelectedDateTimeForReason.Tag as DataRow;
                        if (dr != null) chartManger.UpdatePieData(chartManger.LeftGraphPane, dr);
                    }
                } 
                if (chartManger.RightGraphPane != null)
                {
                    if (rightChartSet.SelectedDateTimeForReason != null)
                    {
                        var dr = rightChartSet.SelectedDateTimeForReason.Tag as DataRow;
                        if (dr != null) chartManger.UpdatePieData(chartManger.RightGraphPane, dr);
                    }
                }
                if (chartManger.UpGraphPane != null)
                {
                    if (upChartSet.SelectedDateTimeForReason != null)
                    {
                        var dr = upChartSet.SelectedDateTimeForReason.Tag as DataRow;
                        if (dr != null) chartManger.UpdatePieData(chartManger.UpGraphPane, dr);
                    }
                }
                if (chartManger.DownGraphPane != null)
                {
                    if (downChartSet.SelectedDateTimeForReason != null)
                    {
                        var dr = downChartSet.SelectedDateTimeForReason.Tag as DataRow;
                        if (dr != null) chartManger.UpdatePieData(chartManger.DownGraphPane, dr);
                    }
                }
                if (chartManger.UpLeftGraphPane != null)
                {
                    if (upLeftChartSet.SelectedDateTimeForReason != null)
                    {
                        var dr = upLeftChartSet.SelectedDateTimeForReason.Tag as DataRow;
                        if (dr != null) chartManger.UpdatePieData(chartManger.UpLeftGraphPane, dr);
                    }
                }
                if (chartManger.UpRightGraphPane != null)
                {
                    if (upRightChartSet.SelectedDateTimeForReason != null)
                    {
                        var dr = upRightChartSet.SelectedDateTimeForReason.Tag as DataRow;
                        if (dr != null) chartManger.UpdatePieData(chartManger.UpRightGraphPane, dr);
                    }
                }
                if (chartManger.DownLeftGraphPane != null)
                {
                    if (downLeftChartSet.SelectedDateTimeForReason != null)
                    {
                        var dr = downLeftChartSet.SelectedDateTimeForReason.Tag as DataRow;
                        if (dr != null) chartManger.UpdatePieData(chartManger.DownLeftGraphPane, dr);
                    }
                }
                if (chartManger.DownRightGraphPane != null)
                {
                    if (downRightChartSet.SelectedDateTimeForReason != null)
                    {
                        var dr = downRightChartSet.SelectedDateTimeForReason.Tag as DataRow;
                        if (dr != null) chartManger.UpdatePieData(chartManger.DownRightGraphPane, dr);
                    }
                }

                //清空数据字典，重置数据字典内容
                //存双击趋势图时，不能进行重置
                if (isTemplate == false)
                {
                    ///////////////////////////////////////////////////////////////
                    singleChartSet.DataTagDict.Clear();
                    // Outside template mode, each settings object's data tags are cleared and
                    // every existing pane's axis ranges are reset. The settings then take the
                    // freshly computed date range. In template mode, tags, ranges and the per-set
                    // date range from the previous load are kept.
                    ResetXYMinMaxSpan(chartManger.MainPane);
                    leftChartSet.DataTagDict.Clear();
                    if (chartManger.LeftGraphPane != null) ResetXYMinMaxSpan(chartManger.LeftGraphPane);
                    rightChartSet.DataTagDict.Clear();
                    if (chartManger.RightGraphPane != null) ResetXYMinMaxSpan(chartManger.RightGraphPane);
                    upChartSet.DataTagDict.Clear();
                    if (chartManger.UpGraphPane != null) ResetXYMinMaxSpan(chartManger.UpGraphPane);
                    downChartSet.DataTagDict.Clear();
                    if (chartManger.DownGraphPane != null) ResetXYMinMaxSpan(chartManger.DownGraphPane);
                    upLeftChartSet.DataTagDict.Clear();
                    if (chartManger.UpLeftGraphPane != null) ResetXYMinMaxSpan(chartManger.UpLeftGraphPane);
                    upRightChartSet.DataTagDict.Clear();
                    if (chartManger.UpRightGraphPane != null) ResetXYMinMaxSpan(chartManger.UpRightGraphPane);
                    downLeftChartSet.DataTagDict.Clear();
                    if (chartManger.DownLeftGraphPane != null) ResetXYMinMaxSpan(chartManger.DownLeftGraphPane);
                    downRightChartSet.DataTagDict.Clear();
                    if (chartManger.DownRightGraphPane != null) ResetXYMinMaxSpan(chartManger.DownRightGraphPane);
                    ///////////////////////////////////////////////////////////////

                    initAllMacroSetDataTime(startTime, endTime);
                }

                // The single/double chart type from macroDefalutData sets the tool text, then adds
                // or removes panes. LayOut and ResetDataTag run afterwards, once the pane set
                // matches that type.
                tool.SetSigleText(macroDefalutData.DoubleChartType);
                chartManger.AddOrDeleteGraphPane(switchDoubleChartType(macroDefalutData.DoubleChartType));
                chartManger.SetSigleDouble(switchDoubleChartType(macroDefalutData.DoubleChartType));
                LayOut();
                ResetDataTag();

                // Only the DataCenter_Macro source records the data count and may leave template
                // mode. isTemplate is cleared when either GUID is missing or both match; otherwise
                // it stays set for the next load.
                if (_source == Source.DataCenter_Macro)
                {
                    //添加指标个数，方便拼模的时候，筛选模板
                    setDataCount();
                    //未指定模板，或者是一样的模板，则置为false
                    if (tempGuid == null || currentTemplateGuid == null || tempGuid == currentTemplateGuid)
                        isTemplate = false;
                }

            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and stack trace and is not rethrown, so
                // callers cannot tell that the load failed.
                LogUtility.LogTableMessage("画图工具：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 填充交叉指标对应的数据表
        /// </summary>
        /// <param name="value"></param>
        public void SetCrossDataDic(Dictionary<string, DataTable> value)
        {
            // The dictionary is created on first use outside the lock. The null check inside the
            // lock returns without merging if it is still null there.
            if (crossDataTableDic == null)
                crossDataTableDic = new Dictionary<string, DataTable>();
            lock (lockCrossDataDic)
            {
                if (crossDataTableDic == null) return;
                if (value != null)
                {
                    // Incoming entries are merged by key: a matching key has its table replaced,
                    // other existing keys are kept, and a null argument leaves the dictionary
                    // unchanged.
                    foreach (var key in value.Keys)
                    {
                        crossDataTableDic[key] = value[key];
                    }
                }
            }
        }
    }
}
