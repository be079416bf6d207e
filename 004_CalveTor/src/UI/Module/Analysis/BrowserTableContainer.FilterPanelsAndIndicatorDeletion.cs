/*
 * Keeps the table's per-column filter flags in step with the stock filter conditions, sizes and
 * switches the panels shown beside the indicator table, and deletes indicator columns together
 * with everything that refers to them. Columns from index frozenColumnCount onward are the
 * indicator columns, and filter conditions are looked up in stockFilterHelper.DictFilter by "#"
 * plus the column number. Each panel has a height field that is zero while the panel is closed.
 * After a height changes, SetTableChartClientRect lays the table out again. OpenOtherUI closes any
 * exclusive panel that is open before it opens the one asked for. Deleting a column first asks for
 * confirmation, then clears the lookup dictionaries, adds linked ranking columns, updates each
 * panel, removes the columns from the table and redraws with FillData.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CalveTor.Global;
using EmCore.Utils;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using System.Web;
using System.Diagnostics;
using CalveTor.Data.DataPacket;
using CalveTor.Data.DataCore;
using DataCore = CalveTor.Data.DataCore;
using CalveTor.UI.Module.FilterManager;

namespace CalveTor.UI.Module.Analysis
{
    /// <summary>
    /// 用于封装指标窗体（指标表格窗体、展示窗体、数据统计等相关窗体）
    /// </summary>
    public partial class BrowserTableContainer : ChartBase
    {
        #region 高级选股
        /// <summary>
        /// 左侧选股ui发起的条件变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void filterUiChart_ExcuteEvent(object sender, EventArgs e)
        {
             // With no conditions left, only the non-frozen columns that still carry a filter flag
             // are reset and get SetFilterMenu; frozen columns are never looked at.
             if (stockFilterHelper.DictFilter.Count == 0)
            {
                for(int i=frozenColumnCount;i< tableChart.ColumnList.Count;i++)
                {
                    var col = tableChart.ColumnList[i];
                    if (!col.IsHasFilter)
                        continue;
                    col.IsHasFilter = false;
                    col.IsShowFileter = false;
                    SetFilterMenu(col);
                }
            }
            else
            {
                for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++)
                {
                    var col = tableChart.ColumnList[i];

                    // A condition on column 17 is stored under the key "#17". A matching column
                    // gets its own number as FilterKey and both flags set, and every other column
                    // has both flags cleared, so the flags end up matching the dictionary exactly.
                    if (stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString()))
                    {
                        col.FilterKey = col.ColumnNumber;
                        col.IsHasFilter = true;
                        col.IsShowFileter = true;
                    }
                    else
                    {
                        col.IsHasFilter = false;
                        col.IsShowFileter = false;
                    }
                    // In this branch SetFilterMenu runs for every non-frozen column, while the
                    // empty-dictionary branch calls it only for columns whose flag actually
                    // changed.
                    SetFilterMenu(col);
                }
            }

            // The message depends on the mode: Combination has its own text, Block replaces the
            // default afterwards, and every other mode keeps the constituent wording.
            string message = browserMode == BrowserType.Combination ? "请添加组合，再提取数据！" : "请添加板块成份，再提取数据！";
            if(browserMode == BrowserType.Block)
                message = "请添加板块，在提取数据！";
            // When no codes are listed, the column flags above are already updated, but the row
            // count, the FilterChange notification and the refill are all skipped.
            if (stockCodeList.Count == 0)
            {
                MessageHelper.MessageShow("提示", message);
                return;
            }
            // The first selected code is read before the row count is reset so that FixRow can
            // keep that row in place after filtering; the value is an empty string when nothing is
            // selected.
            string currentSelectedStock = (tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count > 0) ? tableChart.SelectedCodeList[0] : "";
            SetTestRowCount();
            if (FilterChange != null)
                FilterChange(IsHasFilter);

            // FixRow runs only when something was selected and quoteColNoList holds at least one
            // column number.
            if (!string.IsNullOrEmpty(currentSelectedStock) && quoteColNoList != null && quoteColNoList.Count > 0)
                FixRow(currentSelectedStock);

            FillData(true,false);
        }

        private void filterUiChart_VisibleChanged(object sender, EventArgs e)
        {
            // The height comes from backAnalysisContainer's visibility: 228 scaled for DPI when it
            // is shown, 0 otherwise. It is then capped so that the table header, the statistics
            // chart if there is one, and 2 pixels still fit. With Height 400, a header of 30 and
            // statistics of 100, the cap is 268, so 228 stays. With Height 300 the cap is 168.
            filterUiHeight = backAnalysisContainer.Visible ? DPIHelper.Instance.GetDPIValue(228) : 0;
            int minHeight =statisticsChart == null?tableChart.Property.HeadHeight: tableChart.Property.HeadHeight + statisticsChart.Height;
            if(filterUiHeight > Height - minHeight - 2)
            {
                filterUiHeight = Height - minHeight-2;
            }
            // If the control is shorter than the header and statistics together, the cap would be
            // negative, so the height is floored at 0.
            if (filterUiHeight < 0)
                filterUiHeight = 0;
        }


        #endregion

        #region 回测分析

        /// <summary>
        /// 修改回测窗体高度
        /// </summary>
        /// <param name="changedHeight"></param>
        private void FilterUiChart_ExpressHeightChange(int changedHeight)
        {
            // The expanded height is stored first, because SetTableChartClientRect reads it when
            // it lays out the table.
            filterUIExpandHeight = changedHeight;
            SetTableChartClientRect();
        }
        /// <summary>
        /// 最大化
        /// </summary>
        /// <param name="isFill"></param>
        private void BackAnalysisContainer_IsFillScreenChanged(bool isFill)
        {
            // If the fill-screen state has not changed, the method returns early and no relayout
            // takes place.
            if (isFillScreenForAnalysis == isFill)
                return;
            isFillScreenForAnalysis = isFill;

            SetTableChartClientRect();

        }
        #endregion

        #region  指标相关方法
        /// <summary>
        /// 同列名对比使用
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="indicatorId"></param>
        /// <returns></returns>
        private Dictionary<string, string> filterUiChart_IndicatorCompareEvent(DataType dataType, int indicatorId, bool isMapChart = false)
        {
            // Keys have the form "indicatorId|columnNumber", for example "5|12", and each value is
            // the header text to show. Columns of the indicator being compared are left out.
            Dictionary<string, string> dictHeader = new Dictionary<string, string>();
            // A numeric request (Number or NumberList) lists only numeric columns. Any other
            // request lists only Double, String and Datetime columns, and all other data types are
            // dropped.
            bool isNumberType = dataType == DataType.NumberList || dataType == DataType.Number;
            for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++)
            {
                var col = tableChart.ColumnList[i];
                if (col.IndicatorId == indicatorId)
                    continue;
                string showColumn = col.Header;
                // The display name with parameters filled in is used only when isMapChart is set.
                // Otherwise the plain Header is used.
                if (col.ParamContext != null && col.ParamContext.Count > 0)
                    showColumn = Parameter.ParameterManagerNew.Intance.GetShowParam(col.Header, col.ParamContext);
                if (isNumberType)
                {
                    if (col.DataType != DataType.NumberList && col.DataType != DataType.Number)
                        continue;

                    // If a key is already present, the first entry is kept and no duplicate-key
                    // exception is thrown. In this numeric branch, map charts take showColumn even
                    // when it is empty.
                    if (!dictHeader.ContainsKey(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString()))
                        dictHeader.Add(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString(), isMapChart ? showColumn : col.Header);
                    continue;
                }
                switch (col.DataType)
                {
                    case DataType.Double:
                    case DataType.String:
                    case DataType.Datetime:
                        if (!dictHeader.ContainsKey(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString()))
                        {
                            string showHeader = col.Header;
                            if (isMapChart)
                            {
                                // In the non-numeric branch, an empty parameter display name falls
                                // back to the plain Header.
                                showHeader = string.IsNullOrEmpty(showColumn)?showHeader:showColumn;
                            }
                            dictHeader.Add(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString(), showHeader);
                        }
                        break;
                }
            }
            return dictHeader;
        }
        /// <summary>
        /// 删除回测条件使用
        /// </summary>
        /// <param name="colNumer"></param>
        private void filterUiChart_DeleteRowEvent(int colNumer)
        {
            // Only the first non-frozen column with that number is taken. If none matches, both
            // lists stay empty and DeleteIndciator returns at once. Passing true skips the
            // confirmation dialog, because the request comes from the condition UI itself.
            List<CyviRa> colList = new List<CyviRa>(1);
            List<int> colIndex = new List<int>(1);
            for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++)
            {
                var col = tableChart.ColumnList[i];
                if (col.ColumnNumber != colNumer)
                    continue;
                colList.Add(col);
                colIndex.Add(i);
                break;
            }
            DeleteIndciator(colList, colIndex, true);
        }

        /// <summary>
        /// 取消筛选
        /// </summary>
        public void CancelFileter()
        {
            try
            {
                // The backtest panel, the filter conditions and both filtered code lists are
                // cleared before the column flags, so SetColumnFilterStatus sees the helper's
                // cleared operator state.
                if (backAnalysisContainer != null)
                    backAnalysisContainer.Clear(true);

                stockFilterHelper.ClearFileter();
                filterStockCodeList.Clear();
                filterCheckedCodeList.Clear();

                int visibleCell = FunctionHelper.FirstVisibleCellIndex(firstColIndex, lastColIndex, frozenColumnCount);
                // The visible range is done first and stops at the end of the list. The next two
                // loops cover the columns before and after it, so all non-frozen columns are
                // reset. The column at lastColIndex is visited twice, and on the second visit its
                // flags are already off, so it returns early.
                for (int i = firstColIndex; i <= lastColIndex; i++)
                {
                    visibleCell++;
                    if (i > tableChart.ColumnList.Count - 1)
                    {
                        break;
                    }
                    var col = tableChart.ColumnList[i];
                    SetColumnFilterStatus(col);
                }
                for (int i = frozenColumnCount; i < firstColIndex; i++)
                {
                    var col = tableChart.ColumnList[i];
                    SetColumnFilterStatus(col);
                }
                for (int i = lastColIndex; i < tableChart.ColumnList.Count; i++)
                {
                    var col = tableChart.ColumnList[i];
                    SetColumnFilterStatus(col);
                }
                // Once the flags are reset, the row count is recomputed, the table is redrawn and
                // listeners are told the new filter state through FilterChange.
                SetTestRowCount();
                //画表格内容
                FillData(true,false);

                if (FilterChange!=null)
                    FilterChange(IsHasFilter);
            }
            catch (Exception ex)
            {
                // An exception is logged and not rethrown, so any steps after the failing one do
                // not run.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 设置列头过滤状态
        /// </summary>
        /// <param name="col"></param>
        private void SetColumnFilterStatus(CyviRa col)
        {
            // The operation flag on the menu is updated for every column, even columns that return
            // early because they carry no filter flags.
            col.ColMenu.IsHasOperation = stockFilterHelper.IsHasOperator;
            if (!col.IsHasFilter && !col.IsShowFileter)
                return;

            if (col.IsHasFilter)
                col.IsHasFilter = false;
            if (col.IsShowFileter)
                col.IsShowFileter = false;
            col.ColMenu.IsFiltered = false;
            // IsHasFilter was cleared just above, so the filter icon in the column menu always
            // ends up hidden here.
            col.ColMenu.IsFilterVisible = col.IsHasFilter;
        }

        /// <summary>
        /// 获取回测条件
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, object> GetFilterInfo()
        {
            // A closed filter panel (height 0 or less) gives null rather than an empty dictionary,
            // so callers must check for null.
            if (filterUiHeight <= 0)
                return null;
            return backAnalysisContainer.GetFilterInfo();
        }
        /// <summary>
        /// 获取排名条件
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, object> GetRankingInfo()
        {
            if (filterUiHeight <= 0)
                return null;
            return backAnalysisContainer.GetRankingInfo();
        }
        /// <summary>
        /// 设置条件
        /// </summary>
        /// <param name="dict"></param>
        public void SetFilterInfo(Dictionary<int, object> dict, Dictionary<int, int> oldNoNewNoDict,Dictionary<int,object> rankingDict)
        {
            // Filter conditions are always applied. Ranking conditions are optional and are
            // skipped when null. oldNoNewNoDict is passed to both so that old column numbers can
            // be mapped to new ones.
            backAnalysisContainer.SetFilterInfo(dict, oldNoNewNoDict);
            if (rankingDict == null)
                return;
            backAnalysisContainer.SetRankingInfo(rankingDict, oldNoNewNoDict);
        }
        #endregion

        /// <summary>
        /// 表达式分页切换
        /// </summary>
        /// <param name="id"></param>
        private void BackAnalysisContainer_TabPageSelectedChanged(string id)
        {
            if (TabPageSelectedChanged != null)
                TabPageSelectedChanged(id);
        }
        /// <summary>
        /// 回测设置
        /// </summary>
        private void BackAnalysisContainer_BackAnalysisMouseDown()
        {
            // A mouse press inside the backtest panel switches off tableChart.IsAction.
            tableChart.IsAction = false;
        }
        /// <summary>
        /// URL参数传输选股条件
        /// </summary>
        private void OpenBackTest()
        {
            // A new dictionary holding the current conditions, with the same StockFilter objects,
            // is kept for BackAnalysisContainer_GetFilter. The backtest is rebuilt from the URL
            // parameter only when the filter UI has been opened and isOpreatorTemplate is set.
            urlDictFilter = new Dictionary<string, FilterManager.StockFilter>();
            foreach (string colNoNo in stockFilterHelper.DictFilter.Keys)
            {
                urlDictFilter[colNoNo] = stockFilterHelper.DictFilter[colNoNo];
            }
            if (!string.IsNullOrEmpty(BackTestUrlParmter) )
            {
                if (isOpendFilterUi && isOpreatorTemplate)
                    FixBackAnalysis();
            }
        }
        private void FixBackAnalysis()
        {
            //处理回测
            if (backAnalysisContainer != null && !string.IsNullOrEmpty(BackTestUrlParmter))
            {
                backAnalysisContainer.FixBackAnalysis(BackTestUrlParmter);
            }
        }

        /// <summary>
        /// 获取选股条件
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, FilterManager.StockFilter> BackAnalysisContainer_GetFilter()
        {
            Dictionary<string, FilterManager.StockFilter> dict = new Dictionary<string, FilterManager.StockFilter>();
            // Without a URL parameter, the helper's own dictionary instance is returned when it
            // has entries, and a new empty one otherwise.
            if (string.IsNullOrEmpty(BackTestUrlParmter))
            {
                if(stockFilterHelper!=null && stockFilterHelper.DictFilter!=null && stockFilterHelper.DictFilter.Count>0)
                dict= stockFilterHelper.DictFilter;
            }
            else
            {
                // With a URL parameter, the saved copy is returned and the parameter is cleared.
                // The copy is therefore used once, and later calls return the live conditions.
                dict = urlDictFilter;
                if (dict == null)
                    dict = new Dictionary<string, FilterManager.StockFilter>();
                BackTestUrlParmter = "";
            }
            return dict;
        }





        #region 证券时点
        /// <summary>
        /// 设置证券时点状态
        /// </summary>
        public void SetSequenceStatus(bool isOpen)
        {
            // Switching the time-point panel turns off fill-screen mode and the fund manager's
            // maximized state.
            isFillScreenForAnalysis = false;
            if (managerChart != null)
                managerChart.IsMax = false;
            if (isOpen)
            {
                // A positive height that is already set is kept; otherwise the panel opens at 260
                // scaled for DPI. Closing sets the height to 0.
                if (sequenceHeight <= 0)
                    sequenceHeight = DPIHelper.Instance.GetDPIValue(260);
                UpdateTimeClienRect(false, 220);
            }
            else
            {
                sequenceHeight = 0;
            }
            var chart = GetTimeDataChart();
            chart.Visible = isOpen;
            // When the panel closes, its data is reset so it starts empty on the next open.
            if (!isOpen)
                timeDataChart.Reset();
        }
        #endregion
        #region 债券一览
        /// <summary>
        /// 债券一览更新数据
        /// </summary>
        /// <param name="bondInDataPacket"></param>
        private void BrowserTableContainer_BondInDataReceive(BondInDataPacket bondInDataPacket)
        {
            try
            {
                // A packet is accepted only if its ChartID matches this chart, ignoring case, and
                // it either has no SecCode or its SecCode equals the selected code's part before
                // the first '.'. For example, "123456.SZ" is compared as "123456". Any exception
                // is logged.
                if (bondInDataPacket != null && string.Equals(bondInDataPacket.ChartID, ChartID.ToString(), StringComparison.OrdinalIgnoreCase) && (string.IsNullOrEmpty(bondInDataPacket.SecCode) || string.Equals(tableChart.SelectedCodeList[0].Split('.')[0], bondInDataPacket.SecCode, StringComparison.OrdinalIgnoreCase)))
                {
                    bondsInChart.RefreshData(bondInDataPacket.ResultData, bondInDataPacket.TitleName);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("债券一览：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 设置债券一览状态
        /// </summary>
        public void SetBondsInStatus(bool isOpen)
        {
            isFillScreenForAnalysis = false;
            if (bondsInChart != null)
                bondsInChart.IsMax = false;
            if (isOpen)
            {
                // A positive bond height that is already set is kept; otherwise the panel opens at
                // 220 scaled for DPI.
                if (bondsInHeight <= 0)
                    bondsInHeight = DPIHelper.Instance.GetDPIValue(220);
                UpdateBondsInClienRect(false, 220);
            }
            else
            {
                bondsInHeight = 0;
            }
            var chart = GetBondsInChart();
            chart.Visible = isOpen;
            if (!isOpen)
                bondsInChart.Reset();
            else
            {
                // On opening, data is requested for the first selected code only, and only when
                // DataCore reports a flow for ParentControl.
                if (tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count > 0)
                {
                    if (!DataCore.DataCore.CreateInstance().IsHasFlow(ParentControl))
                        return;
                    string currentrCode = tableChart.SelectedCodeList[0];
                    var rows = tableChart.RowList;
                    string titleName = string.Empty;
                    // The title is taken from the first row whose cell 1 equals the code, ignoring
                    // case, and is read from that row's cell 2. It stays empty if no row matches.
                    foreach (var temp in rows)
                    {
                        if (string.Equals(temp.CellList[1].CellValue, currentrCode, StringComparison.OrdinalIgnoreCase))
                        {
                            titleName = temp.CellList[2].CellValue;
                            break;
                        }
                    }
                    BondInDataPacket currRequest = new BondInDataPacket();
                    currRequest.ChartID = ChartID.ToString();
                    currRequest.TitleName = titleName;
                    // The exchange suffix is removed from the code here, in the same way the
                    // receive handler removes it before comparing, so the reply can be matched to
                    // the selection.
                    currRequest.SecCode = currentrCode.Split('.')[0];
                    currRequest.isValueData = false;
                    BondsInDataCore.CreateInstance().SendRequestBondsInData(currRequest);
                }

            }
        }
        #endregion

        #region 分组统计
        /// <summary>
        /// 设置分组统计状态
        /// </summary>
        public void SetGroupStatisStatus(bool isOpen)
        {
            isFillScreenForAnalysis = false;
            if (timeDataChart != null)
                timeDataChart.IsMax = false;
            // Group statistics remembers no earlier height: it opens at 200 scaled for DPI, or 0
            // when closed. The chart is created on first use.
            groupstatisticsHeight = isOpen ? DPIHelper.Instance.GetDPIValue(200) : 0;
            if (groupStatisticChart == null)
                GetGroupStatisticChart();
            groupStatisticChart.Visible = isOpen;
        }
        #endregion
        #region 选股形态分析
        public void SetStockIndicatorShapeStatus(bool isOpen)
        {
            isFillScreenForAnalysis = false;
            if (isOpen)
            {
                // A positive shape-panel height that is already set is kept; otherwise the panel
                // opens at 220 scaled for DPI.
                if (stock_ind_shape_height <= 0)
                    stock_ind_shape_height = DPIHelper.Instance.GetDPIValue(220);
            }
            else
            {
                stock_ind_shape_height = 0;
            }
            if (stockIndicatorShape == null)
                GetStockIndicatorShape();
            stockIndicatorShape.Visible = isOpen;
            if (!isOpen)
            {
                // When the panel closes, it is reset. If its client rectangle starts at the left
                // edge and is as tall as this control, timeDataChart_WindownSizeChanged lays the
                // other panels out again.
                stockIndicatorShape.ReSet();
                //当选股形态更改,要对应更改这些UI状态
                if ((stockIndicatorShape.ClientRectangle.Left == 0) && (stockIndicatorShape.ClientRectangle.Height == this.Height))
                    timeDataChart_WindownSizeChanged();
            }
            // In bond mode, column 3 is given checkedColumnWidth only while the shape panel is
            // shown with a positive height, and 0 otherwise. The vertical scroll bar is then
            // recomputed for the new width.
            if (browserMode == BrowserType.BOND)
            {
                tableChart.ColumnList[3].Width = (stockIndicatorShape.Visible && stock_ind_shape_height > 0) ? checkedColumnWidth : 0;
                tableChart.SetVSrollBar();
        }
        }
        #endregion
        #region 筛选UI

        /// <summary>
        /// 设置条件筛选UI状态
        /// </summary>
        public void FilterUI(bool isVisible)
        {
            isFillScreenForAnalysis = false;
            // The filter container is created on first use so that the Visible assignment and the
            // calls after it have something to act on.
            if (backAnalysisContainer == null)
                IniFilterUI();
            backAnalysisContainer.Visible = isVisible;
            if (!isVisible)
            {
                // Hiding clears the expanded height, so the layout no longer reserves space for
                // the expanded part.
                backAnalysisContainer.HideFilterCommunity();
                filterUIExpandHeight = 0;
            }
            else
            {
                if (timeDataChart != null)
                    timeDataChart.IsMax = false;
                if (bondsInChart != null)
                    bondsInChart.IsMax = false;

                // The condition editor receives every column that is neither frozen nor tagged as
                // RaRdExpress, in table order. The rank lists are passed as null when there is no
                // rankFilter.
                List<CyviRa> cols = new List<CyviRa>();
                foreach (var item in tableChart.ColumnList)
                {
                    if (item.Frozen || item.Tag is RaRdExpress)
                        continue;
                    cols.Add(item);
                }
                backAnalysisContainer.SetSource(cols, "", rankFilter==null?null:rankFilter.RaRdList, rankFilter == null ? null : rankFilter.NullTypeDict);
                // The container's expanded height is used only when it is above 21 scaled for DPI;
                // otherwise the earlier filterUIExpandHeight is kept.
                if (backAnalysisContainer.ExpandHeight > DPIHelper.Instance.GetDPIValue(21))
                {
                    filterUIExpandHeight = backAnalysisContainer.ExpandHeight;
                }
            }
        }
        #endregion
        #region 数据统计
        /// <summary>
        /// 统计设置
        /// </summary>
        public void ShowStatistics(bool isShow)
        {
            if (isShow)
            {
                if (timeDataChart != null)
                    timeDataChart.IsMax = false;
                if (bondsInChart != null)
                    bondsInChart.IsMax = false;
                // The statistics height is taken from the chart only when it is 0. The filter
                // height is then capped so the header and statistics fit. With Height 500,
                // statistics 150 and a header of 30, the filter is capped at 320. Unlike
                // filterUiChart_VisibleChanged, there is no 2-pixel margin here.
                if (statisticsHeight == 0)
                    statisticsHeight = GetStatistics().GetHeight();
                //当统计区高度发生变化的时候,要判断筛选区域高度是否有调整
                if (filterUiHeight > 0)
                {
                    int minHeight = statisticsHeight + tableChart.Property.HeadHeight;
                    if (filterUiHeight > this.Height - minHeight)
                        filterUiHeight = this.Height - minHeight;
                }
            }
            else
            {
                statisticsHeight = 0;
            }
            isFillScreenForAnalysis = false;
            if (statisticsChart != null)
                statisticsChart.Visible = isShow && statisticsHeight > 0;
            // If any column is a custom or calculated indicator, the statistics are recomputed
            // with Statical. Otherwise the chart is only repainted.
            bool isHasCacItem = false;
            foreach (var col in tableChart.ColumnList)
            {
                if (col.IsCustomerIndicator || col.IsCalculateIndicator)
                {
                    isHasCacItem = true;
                    break;
                }
            }
            if (isHasCacItem)
            {
                Statical(true,false);
            }
            else
            {
                if (statisticsChart != null)
                    statisticsChart.Refresh();
                // In bond mode, column 3 is shown only while the statistics chart is visible with
                // a positive height, and only in the branch without calculated columns.
                if (browserMode == BrowserType.BOND)
                {
                    tableChart.ColumnList[3].Width = (statisticsChart.Visible && statisticsHeight > 0) ? checkedColumnWidth : 0;
                    tableChart.SetVSrollBar();
                }
            }
        }

        #endregion
        #region 基金经理
        /// <summary>
        /// 设置基金经理状态
        /// </summary>
        public void ShowFundManager(bool isOpen)
        {
            isFillScreenForAnalysis = false;
            // The fund manager panel is 220 scaled for DPI when open and 0 when closed, and its
            // chart is created on first use.
            fundManagerHeight = isOpen ? DPIHelper.Instance.GetDPIValue(220) : 0;
            if (managerChart == null)
                GetFundManagerChart();
            managerChart.Visible = isOpen;
            if (isOpen)
            {
                // The title uses the first selected code and that code's StockName from blockDict.
                // This indexer read assumes the code is present as a key in blockDict.
                if (managerChart != null && fundManagerHeight > 0 && tableChart.SelectedCodeList.Count > 0)
                    managerChart.SetTitle(tableChart.SelectedCodeList[0], blockDict[tableChart.SelectedCodeList[0]].StockName);
            }
            else
            {
                // When the panel closes, maximized mode is turned off and the remaining panels are
                // laid out again.
                if (managerChart.IsMax)
                {
                    managerChart.IsMax = false;
                }
                timeDataChart_WindownSizeChanged();
            }
        }
        #endregion
        #region  更新UI界面
        /// <summary>
        /// 关闭统计和筛选UI
        /// </summary>
        private void CloseStaticalAndFilterUI()
        {
            // Used before opening panels that cannot share space with the filter or statistics
            // areas. Each one is closed only if it is currently visible.
            if (FilterUIVisible)
                FilterUI(false);
            if (StatistalUIVisible)
                ShowStatistics(false);
        }
        #endregion
        #region 指标编辑相关--指标增加、替换、删除
        /// <summary>
        /// 获取指标列信息
        /// </summary>
        /// <returns></returns>
        public List<string> GetIndicatorColumnNumber()
        {
            // Returns the column numbers of the non-frozen columns as strings, in table order.
            List<string> liIndicator = new List<string>();
            for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++)
            {
                liIndicator.Add(tableChart.ColumnList[i].ColumnNumber.ToString());

            }
            return liIndicator;
        }
        /// <summary>
        /// 更新新建指标的计算日期
        /// </summary>
        /// <param name="browserId"></param>
        public void UpdateNewDate(uint browserId)
        {
            //更新指标时间
            FunctionHelper.UpdateNewDate(tableChart, browserId == ChartID, browserMode);
        }
        /// <summary>
        /// 获取列表别码
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllRequestCode()
        {
            // isRequest is false here, so the conversion is not done in its request form.
            return GuidToCode(stockCodeList, false);
        }
        /// <summary>
        /// GUI转CODE，并返回对应关系
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetCodeDict()
        {
            return GetCodeDict(stockCodeList);
        }
        private Dictionary<string, String> GetCodeDict(List<string> cList)
        {
            return FunctionHelper.ParseToCode(browserMode, cList, nodeDict, SelfDict);
        }
        private List<string> GuidToCode(List<string> cList, bool isRequest)
        {
            return FunctionHelper.GuidToCode(browserMode, cList, nodeDict, selfDict, isRequest);
        }
        #endregion
        #region 对外接口
        public void SetOtherUIVisible(bool isVisible)
        {
            // A panel is shown only when isVisible is true and its height is positive, so panels
            // that are closed stay hidden when the others are shown again.
            if (statisticsChart != null)
                statisticsChart.Visible = isVisible && statisticsHeight > 0;
            if (timeDataChart != null)
                timeDataChart.Visible = isVisible && sequenceHeight > 0;
            if (bondsInChart != null)
                bondsInChart.Visible = isVisible && bondsInHeight > 0;
            if (groupStatisticChart != null)
            {
                groupStatisticChart.Visible = isVisible && groupstatisticsHeight > 0;
            }
            if (stockIndicatorShape != null)
                stockIndicatorShape.Visible = isVisible && stock_ind_shape_height > 0;
            // The filter container is created if needed so that SetEmChartVisible always has a
            // target. The table is then laid out again to suit the panels now shown.
            if (backAnalysisContainer == null)
                IniFilterUI();
            backAnalysisContainer.SetEmChartVisible(isVisible);
            SetTableChartClientRect();

        }
        public void OpenOtherUI(UIType type, bool isOpen, System.Data.DataTable dateDict)
        {
            try
            {
                uiType = type;
                // Every exclusive panel that is open is closed before the requested one opens.
                // When GetSequceMsg returns true, a confirmation form is shown before the
                // time-point panel closes.
                if (SequenceUIVisible)
                {
                    if (SerializeFormatHelper.GetSequceMsg())
                    {
                        FilterManager.FilterForm.IsShowForm msg = new FilterManager.FilterForm.IsShowForm(true);
                        msg.ShowDialog();
                    }
                    SetSequenceStatus(false);
                }
                if (GroupStatisticUIVisible)
                    SetGroupStatisStatus(false);
                if (StockIndicatorShapeUIVisible)
                    SetStockIndicatorShapeStatus(false);
                if (BondsInUIVisible)
                {
                    SetBondsInStatus(false);
                }

                if (FundManagerUIVisible)
                    ShowFundManager(false);
                switch (uiType)
                {
                    // The filter and statistics cases do not call CloseStaticalAndFilterUI, so
                    // those two areas can be open together. Every other panel closes both.
                    case UIType.Filter:
                        HistoryCloseAll();
                        FilterUI(isOpen);
                        
                        SetTableChartClientRect();
                        break;
                    case UIType.StockIndShape:
                        HistoryCloseAll();
                        CloseStaticalAndFilterUI();
                        SetStockIndicatorShapeStatus(isOpen);
                        SetTableChartClientRect();
                        // The shape panel's first open also loads its data once.
                        // isFirstOpenStockIndicatorShape is cleared afterwards so later opens only
                        // update the checked status.
                        if (isOpen && isFirstOpenStockIndicatorShape)
                        {
                            CheckedStatusForStaticalAndShape();
                            stockIndicatorShape.FirstLoadData();
                            isFirstOpenStockIndicatorShape = false;
                        }
                        else
                            CheckedStatusForStaticalAndShape();
                        break;
                    case UIType.Sequence:
                        HistoryCloseAll();
                        CloseStaticalAndFilterUI();
                        SetSequenceStatus(isOpen);
                        SetTableChartClientRect();
                        break;
                    case UIType.Statistic:
                        HistoryCloseAll();
                        ShowStatistics(isOpen);
                        SetTableChartClientRect();
                        // The statistics are computed once, the first time the chart becomes
                        // visible. Later opens rely on ShowStatistics.
                        if (statisticsChart != null && statisticsChart.Visible && isFirstOpenStatical)
                        {
                            isFirstOpenStatical = false;
                            Statical(false,false);
                        }
                        break;
                    case UIType.GroupStatistic:
                        HistoryCloseAll();
                        CloseStaticalAndFilterUI();
                        SetGroupStatisStatus(isOpen);
                        // Rows are added only when the panel has opened with a positive height and
                        // a data table was supplied.
                        if (groupstatisticsHeight > 0 && dateDict != null)
                            groupStatisticChart.AddRows(dateDict, GroupStatisEntity);

                        SetTableChartClientRect();
                        break;
                    case UIType.Hidstroy:
                        CloseStaticalAndFilterUI();
                        // The history height defaults to 300, which is not scaled for DPI.
                        // OtherUIClose is then raised with UIType.None.
                        if (blockHistoryHeight == 0)
                            blockHistoryHeight = 300;
                        SetTableChartClientRect();
                        if (OtherUIClose != null)
                            OtherUIClose(UIType.None);
                        break;
                    case UIType.BondsIn:
                        HistoryCloseAll();
                        CloseStaticalAndFilterUI();
                        SetBondsInStatus(isOpen);
                        SetTableChartClientRect();
                        break;
                    case UIType.FundManager:
                        HistoryCloseAll();
                        CloseStaticalAndFilterUI();
                        ShowFundManager(isOpen);
                        SetTableChartClientRect();
                        break;
                }

                // After any panel switch, a pending URL backtest parameter marks the filter UI as
                // opened and applies the saved conditions.
                if (!string.IsNullOrEmpty(BackTestUrlParmter))
                {
                    isOpendFilterUi = true;
                    OpenBackTest();
                }


            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        public void DeleteIndicator()
        {

            // Deletes the columns currently selected in the table. The confirmation dialog can
            // appear because isFromFilter is left false.
            DeleteIndciator(tableChart.Property.SelectedColumnList, tableChart.Property.SelectedColumnIndexList);

        }
        /// <summary>
        /// 删除表头数据
        /// </summary>
        /// <param name="colList"></param>
        /// <param name="colIndexList"></param>
        /// <param name="isFromFilter">是否来于条件选股</param>
        private void DeleteIndciator(List<CyviRa> colList, List<int> colIndexList, bool isFromFilter = false)
        {
            try
            {
                // A null or empty list returns before any state is changed.
                if (colList == null || colList.Count == 0)
                    return;
                bool hasOperator = false;
                string colName = "";
                #region 删除指标检测--（当指标已经被筛选时，需要判断是否删除。各个使用此列地方要删除）

                // This loop looks for the first column to be deleted that has a filter condition.
                // With an operator expression, the name shown comes from DictColNoNo for that
                // column number, which must hold the key. Otherwise the column header is used.
                // Both DictColNoNo branches apply the same key test.
                if (stockFilterHelper.DictFilter.Count > 0)
                {
                    foreach (var col in colList)
                    {
                        if (stockFilterHelper.IsHasOperator)
                        {
                            if (!stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString()))
                            {
                                continue;
                            }
                            hasOperator = true;
                            colName = stockFilterHelper.DictColNoNo[col.ColumnNumber];
                            break;
                        }
                        else
                        {
                            if (stockFilterHelper.DictColNoNo.Count == 0)
                            {
                                if (!stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString()))
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (!stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString()))
                                {
                                    continue;
                                }
                            }
                            hasOperator = true;
                            colName = col.Header;
                            break;
                        }
                    }

                }
                // Only deletions that do not come from the condition UI ask for confirmation.
                // Cancelling returns before anything has been removed.
                if (hasOperator && !isFromFilter)
                {
                    string message = "你选择删除的条件【" + colName + "】在选股表达式中已被引用，如删除此条件需要修改条件表达式，是否确定删除？";
                    DialogResult result = MessageHelper.MessageShow("提示", message, Controls.ButtonControlExChart.ButtonType.OKANDCANCEL);
                    if (result == DialogResult.OK)
                    {

                    }
                    else
                    {
                        return;
                    }

                }
                #endregion

                List<int> listColIndex = new List<int>(6);
                List<int> listColNo = new List<int>(6);
                Dictionary<int, int> colNoIndicatorIdDict = new Dictionary<int, int>();
                // colList and colIndexList are read by the same index and must be aligned and of
                // the same length. The panel index is the table index minus frozenColumnCount plus
                // 1. For example, with 4 frozen columns, table index 6 becomes 3.
                for (int i = 0; i < colIndexList.Count; i++)
                {
                    CyviRa col = colList[i];
                    colNoIndicatorIdDict[col.ColumnNumber] = col.IndicatorId;
                    listColNo.Add(col.ColumnNumber);
                    listColIndex.Add(colIndexList[i] - frozenColumnCount + 1);
                    if (indicatorColNoDict.ContainsKey(col.ColumnNumber))
                        indicatorColNoDict.Remove(col.ColumnNumber);
                    if (indIdColNoDict.ContainsKey(col.ColumnNumber))
                        indIdColNoDict.Remove(col.ColumnNumber);
                    if (colNoRaRdDataDict.ContainsKey(col.ColumnNumber))
                        colNoRaRdDataDict.Remove(col.ColumnNumber);
                    // colIndexColNoRaRdDcit is keyed by table index, while the other dictionaries
                    // are keyed by column number.
                    if (colIndexColNoRaRdDcit.ContainsKey(colIndexList[i]))
                        colIndexColNoRaRdDcit.Remove(colIndexList[i]);
                    stockFilterHelper.RemoveFileterByColNo(col.ColumnNumber);
                    if (quoteColNoList.Contains(col.ColumnNumber))
                        quoteColNoList.Remove(col.ColumnNumber);
                }
                if (listColNo.Count > 0)
                {
                    List<CyviRa> addRaRdList;
                    // Ranking columns linked to the deleted columns come back as an index list
                    // followed by a number list. They are appended to every list, including the
                    // caller's colList and colIndexList, which are extended in place.
                    List<List<int>> rankDeleteColIndex = DeleteRaRdColumn(listColNo, out addRaRdList);
                    if (rankDeleteColIndex.Count > 0)
                    {
                        List<int> listRaRdColIndex = rankDeleteColIndex[0];
                        List<int> listRaRdColNo = rankDeleteColIndex[1];
                        listColIndex.AddRange(listRaRdColIndex);
                        listColNo.AddRange(listRaRdColNo);
                        colIndexList.AddRange(listRaRdColIndex);
                        colList.AddRange(addRaRdList);
                    }


                    if (statisticsChart != null)
                        statisticsChart.DeleteColumn(listColIndex, listColNo);
                    if (groupStatisticChart != null)
                        groupStatisticChart.DeleteColumn(listColIndex, listColNo);
                    // The shape panel is created if needed so that BatchDeleteIndicator always has
                    // a target, and each other panel is updated only if it exists.
                    if (stockIndicatorShape == null)
                        GetStockIndicatorShape();
                    stockIndicatorShape.BatchDeleteIndicator(colNoIndicatorIdDict);
                    if (backAnalysisContainer != null)
                        backAnalysisContainer.DeleteRow(listColNo);
                    // If the sort column is deleted, the sort state is cleared so that no column
                    // that has been removed is used for sorting.
                    if (sortCol != null)
                    {
                        if (listColNo.Contains(sortCol.ColumnNumber))
                        {
                            sortCol = null;
                            sortCount = 0;
                        }
                    }
                }
                if (colList.Count > 0)
                    tableChart.DeleteColumn(colList, colIndexList);//删除指标

                // Table indexes shift once columns are removed, so the ranking column positions
                // are recomputed before anything reads them.
                SetColIndexForRaRdColumn();
                // When a deleted column had a filter condition, the row count and the listeners
                // are updated. Ranking data is then fetched for ranking columns positioned past
                // lastColIndex.
                if (hasOperator)
                {
                    SetTestRowCount();
                    if (FilterChange != null)
                        FilterChange(IsHasFilter);
                    if (colIndexColNoRaRdDcit != null && colIndexColNoRaRdDcit.Count > 0)
                    {
                        foreach (int colIndex in colIndexColNoRaRdDcit.Keys)
                        {
                            if (colIndex > lastColIndex)
                                GetRaRdData(tableChart.ColumnList[colIndex]);
                        }
                    }

                }

                // The table is redrawn after every deletion that gets this far, whether or not a
                // filter was involved.
                FillData(true,false);

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }



        /// <summary>
        /// 删除所有的指标
        /// </summary>
        private void DeleteAllColumnList()
        {
            // Every non-frozen column is collected with its table index. Nothing happens when only
            // frozen columns exist, and the confirmation dialog may appear because isFromFilter is
            // left false.
            List<CyviRa> colList = new List<CyviRa>();
            List<int> colIndexList = new List<int>();
            for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++)
            {
                CyviRa col = tableChart.ColumnList[i];
                colList.Add(col);
                colIndexList.Add(i);
            }
            if (colIndexList.Count > 0)
                DeleteIndciator(colList, colIndexList);
        }
        #endregion
    }
}
