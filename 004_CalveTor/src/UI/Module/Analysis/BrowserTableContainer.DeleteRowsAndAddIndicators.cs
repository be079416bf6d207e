/*
 * Removes, checks and reorders rows and indicator columns of the analysis table, and keeps its
 * shared code lists, lookup dictionaries and statistics charts in step with each change. Row
 * deletion chooses between removing codes one by one (DelTest) and rebuilding the collections from
 * the codes that stay (LeftRows), whichever touches fewer codes. Afterwards it refreshes the
 * range-data columns, the row count, the selection and the drawn data. Indicator add and modify
 * paths update the table column first, then the statistics charts, filters and side views. Data is
 * requested last, split into plain, calculated, reference and quote requests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore.Parameter.DataService;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Parameter;
using CalveTor.Global;
using CalveTor.Data.DataCore;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.FilterManager;
using CalveTor.Data.DataCore.Parameter;
using CalveTor.UI.Module;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using CalveTor.UI.Module.Analysis.CenterControl;

namespace CalveTor.UI.Module.Analysis
{
    public partial class BrowserTableContainer : ChartBase
    {
        /// <summary>
        /// 删除数据集行
        /// </summary>
        /// <param name="isSelected"></param>
        private void DeleteRowsNew(bool isSelected)
        {
            // Any exception is logged instead of thrown, so a failed delete leaves the table in
            // whatever partial state it reached.
            try
            {
                // Nothing is removed without a selection, because both delete modes are defined
                // relative to SelectedCodeList.
                if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0) return;
                bool isLeftRow = false;
                // Only the visible window [firstRowIndex, lastRowIndex) is searched, so a first
                // selected code that is scrolled out of view leaves this at -1.
                int preSelectedIndex = -1; // 删除前选中行的在可见行的索引
                for (int i = this.firstRowIndex; i < this.lastRowIndex; i++)
                {
                    // Only the first selected code is compared; with several selected rows the
                    // position of the first one decides where the selection lands afterwards.
                    if (tableChart.CodeList[i] != tableChart.SelectedCodeList[0]) continue;
                    preSelectedIndex = i;
                    break;
                }
                if (isSelected)
                {
                    isLeftRow = DeleteRowSelected();
                }
                else
                {
                    isLeftRow = DeleteRowNoSelected();
                }

                // Both helpers return false when there was nothing to delete, and then the table
                // is left untouched.
                if (!isLeftRow) return;
                // Range columns are recomputed before SetRowCount so their values match the
                // reduced row set.
                UpdateRaRdData();
                SetRowCount();

                // 设定待选中的列
                if (preSelectedIndex < firstRowIndex || preSelectedIndex > lastRowIndex)
                {
                    // A -1 from a failed search falls below firstRowIndex when that is zero or
                    // more, so the selection falls back to the first visible row.
                    preSelectedIndex = firstRowIndex;
                }
                tableChart.SelectedCodeList.Clear();
                // The index is checked against the new CodeList length because rows are now gone;
                // for example, a former index 9 in a list reduced to 9 codes selects nothing.
                if (preSelectedIndex > -1 && preSelectedIndex < tableChart.CodeList.Count) tableChart.SetSelectedCode(tableChart.CodeList[preSelectedIndex]);

                // 重塑显示数据
                FillData(true, false);

                // 行情疑似异动指标
                if (quoteColNoList != null && quoteColNoList.Count > 0 && quoteDataPacket != null && quoteDataPacket.RefreshType == 3)
                    RequestQuoteIndData();
            }
            catch (Exception e)
            {
                // The prefix is part of the log text format used throughout this class.
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 更新高区间数据和低区间数据
        /// </summary>
        private void UpdateRaRdData()
        {
            // Frozen columns are skipped; only indicator columns can carry a RaRdExpress tag.
            for (int i = this.frozenColumnCount; i < tableChart.ColumnList.Count; i++)
            {
                CyviRa col = tableChart.ColumnList[i];
                if (col.Tag is RaRdExpress)
                {
                    // The range data is recomputed from the current rows, so deleted codes drop
                    // out of it.
                    GetRaRdData(col);
                    if (col.IsSort)
                    {
                        // A sorted range column is re-sorted and redrawn right away, so each
                        // sorted range column triggers its own FillData call.
                        this.SortColumnForRaRd(col);
                        this.FillData(true, false);
                    }
                }
            }
        }

        /// <summary>
        /// 删除代码数据源
        /// </summary>
        /// <param name="code"></param>
        private void DelTest(string code)
        {
            // Removes one code from every collection that tracks rows, and records it in
            // delStockCodeList at most once. Codes that are absent are skipped without error.
            stockCodeList.Remove(code);
            if (filterCheckedCodeList.Contains(code)) filterCheckedCodeList.Remove(code);
            if (filterStockCodeList.Contains(code)) filterStockCodeList.Remove(code);
            if (tableChart.CheckedCodeList.Contains(code)) tableChart.CheckedCodeList.Remove(code);
            if (crossCheckedCodeList.Contains(code)) crossCheckedCodeList.Remove(code);

            // The deletion record holds each code once, even when the same code is deleted twice.
            if (!delStockCodeList.Contains(code)) delStockCodeList.Add(code);
            if (addStockCodeDict.ContainsKey(code)) addStockCodeDict.Remove(code);

            // Only block and combination views keep the tree indexes, so only they need the node
            // detached from its depth buckets.
            if (this.browserMode == BrowserType.Block || this.browserMode == BrowserType.Combination)
            {
                if (this.nodeDict != null && this.nodeDict.ContainsKey(code))
                {
                    // The depth is read before the node is removed from nodeDict, since the depth
                    // buckets are keyed by it.
                    int depth = this.nodeDict[code].Depth;
                    if (this.depthNodeDict != null && this.depthNodeDict.ContainsKey(depth)) this.depthNodeDict[depth].Remove(this.nodeDict[code]);
                    if (this.depthCodeDict != null && this.depthCodeDict.ContainsKey(depth)) this.depthCodeDict[depth].Remove(code);
                    this.nodeDict.Remove(code);
                }
                if (this.combineIdDict != null && this.combineIdDict.ContainsKey(code)) this.combineIdDict.Remove(code);
            }

            if (blockDict.ContainsKey(code))
            {
                // The entity is fetched before its entry goes so the secondary index keyed by
                // PublishCode can be cleared too.
                StockEntity stock = blockDict[code];
                if (innercodeStockDict.ContainsKey(stock.PublishCode)) innercodeStockDict.Remove(stock.PublishCode);
                blockDict.Remove(code);
            }
        }

        /// <summary>
        /// 删除选中行
        /// </summary>
        /// <returns></returns>
        private bool DeleteRowSelected()
        {
            // Returns true whenever a selection exists, even if some selected codes are no longer
            // in the list.
            bool isLeftRow = false;
            if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0) return isLeftRow;
            else
            {
                isLeftRow = true;
                if (IsHasFilter)
                {
                    // Compares rows that stay with rows that go. Example: 100 filtered codes with
                    // 10 selected gives 90 > 10, so 10 single deletes. With 60 selected, 40 ≤ 60,
                    // so the 40 survivors are copied into fresh collections instead.
                    int modCount = this.filterStockCodeList.Count - tableChart.SelectedCodeList.Count;
                    if (modCount > tableChart.SelectedCodeList.Count)
                    {
                        tableChart.SelectedCodeList.ForEach(new System.Action<string>(t =>
                        {
                            DelTest(t);
                        }));
                    }
                    else
                    {
                        // Survivors keep their order in the filtered list; LeftRows rebuilds the
                        // filter collections from them and also drops deleted codes from
                        // stockCodeList, because IsHasFilter is true here.
                        List<string> newList = this.filterStockCodeList.FindAll(t => !tableChart.SelectedCodeList.Contains(t));
                        LeftRows(tableChart.SelectedCodeList, newList);
                    }
                }
                else
                {
                    int modCount = this.stockCodeList.Count - tableChart.SelectedCodeList.Count;
                    if (modCount > tableChart.SelectedCodeList.Count)
                    {
                        tableChart.SelectedCodeList.ForEach(new System.Action<string>(t =>
                        {
                            DelTest(t);
                        }));
                    }
                    else
                    {
                        // LeftRows leaves stockCodeList alone when there is no filter, so the list
                        // is replaced here with the survivors, in their original order.
                        List<string> newList = this.stockCodeList.FindAll(t => !tableChart.SelectedCodeList.Contains(t));
                        LeftRows(tableChart.SelectedCodeList, newList);
                        stockCodeList.Clear();
                        stockCodeList.AddRange(newList);
                    }
                }
                return isLeftRow;
            }
        }

        /// <summary>
        /// 删除非选中行
        /// </summary>
        /// <returns></returns>
        private bool DeleteRowNoSelected()
        {
            // Deletes every row that is not selected, using the same per-code versus rebuild
            // choice as DeleteRowSelected.
            bool isLeftRow = false;
            if (IsHasFilter)
            {
                // Returns false when every filtered row is selected, since there would be nothing
                // to delete.
                List<string> noSelecList = this.filterStockCodeList.FindAll(t => !tableChart.SelectedCodeList.Contains(t));
                if (noSelecList == null || noSelecList.Count == 0) return isLeftRow;
                isLeftRow = true;
                if (noSelecList.Count > this.filterStockCodeList.Count)
                {
                    LeftRows(noSelecList, tableChart.SelectedCodeList);
                }
                else
                {
                    // Each unselected filtered code is removed through DelTest.
                    noSelecList.ForEach(new System.Action<string>(t =>
                    {
                        DelTest(t);
                    }));
                }
            }
            else
            {
                List<string> noSelecList = this.stockCodeList.FindAll(t => !tableChart.SelectedCodeList.Contains(t));
                if (noSelecList == null || noSelecList.Count == 0) return isLeftRow;
                isLeftRow = true;

                // Example: 50 codes with 5 selected gives 45 > 5, so only the 5 selected codes are
                // kept through a rebuild; with 30 selected, the 20 others are deleted one by one.
                if (noSelecList.Count > tableChart.SelectedCodeList.Count)
                {
                    LeftRows(noSelecList, tableChart.SelectedCodeList);
                    stockCodeList.Clear();
                    // The row list becomes the selected codes in selection order, not their former
                    // table order.
                    stockCodeList.AddRange(tableChart.SelectedCodeList);
                }
                else
                {
                    noSelecList.ForEach(new System.Action<string>(t =>
                    {
                        DelTest(t);
                    }));
                }
            }
            return isLeftRow;
        }

        /// <summary>
        /// 保留剩余行
        /// </summary>
        /// <param name="delList"></param>
        /// <param name="leftList"></param>
        private void LeftRows(List<string> delList, List<string> leftList)
        {
            // Builds new collections from leftList alone and assigns them to the fields, so any
            // other holder of the old list or dictionary objects keeps the stale contents.
            List<string> checkedList = new List<string>(leftList.Count);
            List<string> filterList = new List<string>(checkedList.Count);
            Dictionary<string, StockEntity> stockDict = new Dictionary<string, StockEntity>();
            Dictionary<int, StockEntity> innerStockDict = new Dictionary<int, StockEntity>();
            foreach (string code in leftList)
            {
                if (filterCheckedCodeList.Contains(code)) checkedList.Add(code);
                if (filterStockCodeList.Contains(code)) filterList.Add(code);
                // addStockCodeDict is rebuilt from blockDict, so a survivor only stays in it if
                // blockDict holds an entity for it.
                if (blockDict.ContainsKey(code))
                {
                    StockEntity stock = blockDict[code];
                    stockDict[code] = stock;
                    // An inner-code entry survives only if it existed before and its entity
                    // belongs to a kept code.
                    if (innercodeStockDict.ContainsKey(stock.PublishCode)) innerStockDict[stock.PublishCode] = stock;
                }
            }
            this.filterCheckedCodeList = checkedList;
            this.filterStockCodeList = filterList;
            this.addStockCodeDict = stockDict;
            this.innercodeStockDict = innerStockDict;
            // The deleted codes still have to be taken out of the collections that were not
            // rebuilt above.
            delList.ForEach(new System.Action<string>(t =>
            {
                // With a filter active the callers do not rebuild stockCodeList, so deleted codes
                // are removed from it here.
                if (IsHasFilter) stockCodeList.Remove(t);
                tableChart.CheckedCodeList.Remove(t);
                crossCheckedCodeList.Remove(t);
                delStockCodeList.Add(t);
                blockDict.Remove(t);
                if (this.browserMode == BrowserType.Combination || this.browserMode == BrowserType.Block)
                {
                    if (this.nodeDict != null && this.nodeDict.ContainsKey(t))
                    {
                        // The node is captured before nodeDict loses it so its depth buckets can
                        // still be cleaned.
                        Node node = this.nodeDict[t];
                        this.nodeDict.Remove(t);
                        int depth = node.Depth;
                        if (this.depthNodeDict != null && this.depthNodeDict.ContainsKey(depth)) this.depthNodeDict[depth].Remove(node);
                        if (this.depthCodeDict != null && this.depthCodeDict.ContainsKey(depth)) this.depthCodeDict[depth].Remove(t);
                    }
                    if (this.combineIdDict != null && this.combineIdDict.ContainsKey(t)) this.combineIdDict.Remove(t);
                }
            }));
        }

        /// <summary>
        /// Deletes an explicit list of codes regardless of selection, then recounts rows. Unlike
        /// DelTest, it only removes nodeDict entries and leaves the depth and combination indexes
        /// as they are.
        /// </summary>
        private void DeleteRows(List<string> delCodeList)
        {
            foreach (string t in delCodeList)
            {
                if (filterCheckedCodeList.Contains(t)) filterCheckedCodeList.Remove(t);
                if (filterStockCodeList.Contains(t)) filterStockCodeList.Remove(t);
                if (tableChart.CheckedCodeList.Contains(t)) tableChart.CheckedCodeList.Remove(t);
                if (crossCheckedCodeList.Contains(t)) crossCheckedCodeList.Remove(t);

                if (!delStockCodeList.Contains(t)) delStockCodeList.Add(t);
                if (addStockCodeDict.ContainsKey(t)) addStockCodeDict.Remove(t);
                stockCodeList.Remove(t);
                if (blockDict.ContainsKey(t))
                {
                    StockEntity stock = blockDict[t];
                    if (innercodeStockDict.ContainsKey(stock.PublishCode)) innercodeStockDict.Remove(stock.PublishCode);
                    blockDict.Remove(t);
                }
                if (this.nodeDict != null && this.nodeDict.ContainsKey(t)) this.nodeDict.Remove(t);
            }
            // An active filter needs the filtered row count; otherwise the full row count applies.
            if (stockFilterHelper != null && stockFilterHelper.DictFilter != null && stockFilterHelper.DictFilter.Count > 0)
                this.SetFilterRowCount();
            else
                SetRowCount();

            // 行情疑似异动指标
            if (quoteColNoList != null && quoteColNoList.Count > 0 && quoteDataPacket != null && quoteDataPacket.RefreshType == 3)
                RequestQuoteIndData();
        }

        /// <summary>
        /// 删除所有数据
        /// </summary>
        public void DeleteRows()
        {
            // Clears every row collection and tree index, so the next block load starts from
            // scratch.
            isFirstAddBlock = true;
            addStockCodeDict.Clear();
            blockDict.Clear();
            delStockCodeList.Clear();
            // TrimExcess also releases the capacity of large lists after a full clear.
            delStockCodeList.TrimExcess();
            stockCodeList.Clear();
            stockCodeList.TrimExcess();


            this.filterStockCodeList.Clear();
            this.filterStockCodeList.TrimExcess();
            this.filterCheckedCodeList.Clear();
            this.filterCheckedCodeList.TrimExcess();

            this.tableChart.CheckedCodeList.Clear();
            this.tableChart.CheckedCodeList.TrimExcess();

            this.innercodeStockDict.Clear();

            this.pCategoryCodeList.Clear();
            this.pCategoryCodeList.TrimExcess();

            if (quoteBackgroundCellList != null)
            {
                this.quoteBackgroundCellList.Clear();
                this.quoteBackgroundCellList.TrimExcess();
            }

            if (this.nodeDict != null) this.nodeDict.Clear();
            if (this.depthNodeDict != null) this.depthNodeDict.Clear();
            if (this.depthCodeDict != null) this.depthCodeDict.Clear();
            if (this.combineIdDict != null) this.combineIdDict.Clear();
            if (this.nodeList != null)
            {
                this.nodeList.Clear();
                this.nodeList.TrimExcess();
            }

            // Expects frozenColumnCount to be at least 1, because the last frozen column is read.
            // If that column is the check-box column, its header check is reset to match the empty
            // check list.
            if (tableChart.ColumnList[frozenColumnCount - 1].ColumnType == ColumnMode.CheckBoxColumn)
                tableChart.ColumnList[frozenColumnCount - 1].IsChecked = false;
            SetRowCount();
            // The group statistics chart only needs refreshing when it is shown, which is when it
            // has a positive height.
            if (this.groupstatisticsHeight > 0) this.groupStatisticChart.UpdateData();
        }

        /// <summary>
        /// Replaces the check state with either the selected rows or the rows that are not
        /// selected, in the filtered view when a filter is active and otherwise in the full list.
        /// </summary>
        private void CheckedRows(bool isCheckedSelectedRows)
        {
            // Reads DictFilter with no null check, so stockFilterHelper must already exist.
            if (this.stockFilterHelper.DictFilter.Count > 0)
            {
                // Filtered codes are unchecked first so old checks do not mix with the new ones;
                // checks on codes outside the filter are kept.
                foreach (string t in this.filterStockCodeList)
                {
                    this.tableChart.CheckedCodeList.Remove(t);
                    this.crossCheckedCodeList.Remove(t);
                }
                this.filterCheckedCodeList.Clear();

                if (isCheckedSelectedRows)
                {
                    // With a filter, the new checks are stored only in filterCheckedCodeList; the
                    // table's CheckedCodeList is not refilled in this branch.
                    this.filterCheckedCodeList.AddRange(tableChart.SelectedCodeList);
                }
                else
                {
                    foreach (string t in this.filterStockCodeList)
                    {
                        if (tableChart.SelectedCodeList.Contains(t)) continue;
                        else this.filterCheckedCodeList.Add(t);
                    }
                }
            }
            else
            {
                this.tableChart.CheckedCodeList.Clear();
                this.crossCheckedCodeList.Clear();
                if (isCheckedSelectedRows)
                {
                    tableChart.CheckedCodeList.AddRange(tableChart.SelectedCodeList);
                    // Cross marks mirror the checks only while block cross-marking is on.
                    if (isBlockCrossMarked) this.crossCheckedCodeList.AddRange(tableChart.SelectedCodeList);

                }
                else
                {
                    foreach (string t in this.stockCodeList)
                    {
                        if (tableChart.SelectedCodeList.Contains(t)) continue;
                        else
                        {
                            tableChart.CheckedCodeList.Add(t);
                            // The Contains test keeps a code from entering the cross list twice.
                            if (isBlockCrossMarked && !crossCheckedCodeList.Contains(t))
                                crossCheckedCodeList.Add(t);
                        }
                    }
                }
            }
            // Row count and drawing are refreshed because the checks change what is shown.
            SetRowCount();
            FillData(true, false);
        }

        /// <summary>
        /// Lets the user reorder the non-frozen columns in a dialog, then rebuilds the table and
        /// both statistics charts in the new order.
        /// </summary>
        public void IndicatorSort()
        {
            try
            {
                List<CyviRa> colList = new List<CyviRa>();
                foreach (CyviRa col in tableChart.ColumnList)
                {
                    // Frozen columns are fixed at the left and are never offered for reordering.
                    if (col.Frozen) continue;
                    colList.Add(col);
                }
                IndicatorSortForm ids = new IndicatorSortForm();
                ids.ColList = colList;
                if (ids.ShowDialog() == DialogResult.OK)
                {
                    // Fewer than two columns cannot change order, so the rebuild is skipped even
                    // when the dialog returns OK.
                    if (colList.Count < 2) return;
                    List<CyviRa> newList = ids.ColList;
                    statisticsChart.IndicatorSort(newList);
                    groupStatisticChart.IndicatorSort(newList);
                    // Every column after the frozen block is removed and added back in the
                    // dialog's order; the frozen columns stay in place.
                    tableChart.ColumnList.RemoveRange(this.frozenColumnCount, tableChart.ColumnList.Count - frozenColumnCount);
                    tableChart.BatchAddColumn(newList);
                    // Column positions have changed, so the stored indexes of the range columns
                    // must be reset before statistics run.
                    SetColIndexForRaRdColumn();
                    Statical(true, false);
                }
            }
            catch (Exception e)
            {
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 如果指标中有交易日的话，加载交易日
        /// </summary>
        /// <param name="indicator"></param>
        private void GetNewTradeDate(IndicatorEntity indicator)
        {
            // Only needed to satisfy the out parameter; its value is not used.
            string tempTradeDate = "";
            if (this.browserMode == BrowserType.Combination)
            {
                // Combination views load their own trade dates for every indicator, before the
                // trade-date check below.
                DataServiceHelper.Instance.GetNewCombinaTradeDate_Special(indicator);
            }
            if (!ParameterManagerNew.Intance.IndicatorHasTradeDate(indicator, out tempTradeDate)) return;
            // A missing dictionary or one with fewer than 4 entries triggers a reload; otherwise
            // the loaded trade dates are reused.
            if (DataServiceHelper.Instance.tradeDateDict == null || DataServiceHelper.Instance.tradeDateDict.Count < 4)
                DataServiceHelper.Instance.GetNewTradeDate();
        }

        /// <summary>
        /// Adds one indicator as a table column and wires it into every side view. With isSingle
        /// false it stops before requesting data, so BatchAddIndicator can send one combined
        /// request. Returns null when the column cannot be created or an error occurs.
        /// </summary>
        public CyviRa AddIndicator(IndicatorEntity indicator, bool isSingle = true, bool isFormTemplate = false, bool isRequestData = true)
        {
            try
            {

                // 将自定义置于最近访问，放在这里要先于CollectIndicatorCodeList执行
                ParameterManagerNew.Intance.HasLastestTypeCode(indicator);

                // Reloaded for each add, because the call above can change which indicators count
                // as recent or favourite.
                collectedIndicatorCodeList = CollectIndicator.Intance.GetCollectIndicatorCodeList(browserMode); // 重置收藏指标

                // 更新机构交易日
                GetNewTradeDate(indicator);

                // 板块指标才记录历史
                if (this.browserMode == BrowserType.Block) SetHistory(indicator);

                // Insertion needs both the indicator's insert flag and a selected column to insert
                // next to.
                bool isInsert = indicator.IsInsertIndicator && tableChart.Property.SelectedColumn != null;

                if (isInsert)
                {
                    // Inserting after the last column is the same as appending, so the indicator's
                    // own flag is cleared and the column is appended.
                    if (tableChart.Property.SelctedColumnIndex == tableChart.ColumnList.Count - 1)
                    {
                        indicator.IsInsertIndicator = false;
                        isInsert = false;
                    }
                }
                CyviRa col = tableChart.AddColumn(browserMode, indicator, false, ColumnMode.TextColumn, isInsert, tableChart.Property.SelctedColumnIndex);
                if (col == null) return null;
                // A custom indicator counts as a quote column if any one of its child indicators
                // is a quote indicator.
                if (indicator.CustomIndicator == null)
                    col.IsQuotesIndicator = indicator.IsQuoteIndicator;
                else
                {
                    foreach (IndicatorEntity childInd in indicator.CustomIndicator.IndicatorList)
                    {
                        if (!childInd.IsQuoteIndicator) continue;
                        col.IsQuotesIndicator = true;
                        break;
                    }
                }
                col.IsHasAuthorityType = indicator.AuthorityType > 0 ? true : false;
                if (col.IsQuotesIndicator) quoteColNoList.Add(col.ColumnNumber); // 从收藏指标添加进来的指标可能没有标记为行情指标，这里需要添加进来
                // The entity is looked up again by the column's indicator id instead of reusing
                // the argument, so the column keeps the DataCore copy.
                indicatorColNoDict[col.ColumnNumber] = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
                indIdColNoDict[col.ColumnNumber] = col.IndicatorId;

                if (!string.IsNullOrEmpty(indicator.NO))
                {
                    // The lookup may return an entity without a number; the caller's number is
                    // copied in only when it is empty.
                    if (this.indicatorColNoDict[col.ColumnNumber].NO == null || this.indicatorColNoDict[col.ColumnNumber].NO == "")
                    {
                        this.indicatorColNoDict[col.ColumnNumber].NO = indicator.NO;
                    }
                }

                col.ColMenu.ParentControl = ParentControl;
                // Event handlers are attached once here; columns built by other paths do not get
                // them from this method.
                col.ExpandClickEvent += new CyviRa.ExpandClickEventHanlder(Col_ExpandClickEvent);
                col.ColMenu.MouseButtonRightEvent += new ExpandMenu.MouseButtonRightHandler(ColMenu_MouseButtonRightEvent);
                col.ColMenu.MouseUpClick += new ExpandMenu.MouseUpHandler(ColMenu_MouseUpClick);

                // 补全自定义指标子指标的CustomerId
                if (indicator.CustomIndicator != null)
                {
                    foreach (IndicatorEntity childInd in indicator.CustomIndicator.IndicatorList)
                    {
                        // Child indicators without an id get one from DataCore so later
                        // calculated-data requests can refer to them.
                        if (childInd.CustomerId != 0) continue;
                        childInd.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(childInd);
                    }
                }

                SetColMenuStatus(col, indicator.IndicatorCode);
                // The event argument is true for an append and false for an insert, and it is only
                // raised for single adds.
                if (AddOrDelColumnEvent != null && isSingle) AddOrDelColumnEvent(!isInsert);
                if (this.browserMode != BrowserType.BLOCKSEQUENCE)
                {
                    // Both statistics charts are created on first need, because they are used just
                    // below.
                    if (statisticsChart == null) this.GetStatistics();
                    if (groupStatisticChart == null) this.GetGroupStatisticChart();
                    if (isInsert)
                    {
                        // Widths of the columns from the inserted one onward are keyed by 1-based
                        // position after the frozen block. Example: with 2 frozen columns and the
                        // new column at index 4, the keys start at 3 and the column is inserted at
                        // position 3.
                        int index = tableChart.GetColumnIndex(col.ColumnNumber);
                        Dictionary<int, int> dic = new Dictionary<int, int>();
                        for (int i = index; i < tableChart.ColumnList.Count; i++)
                        {
                            dic.Add(i - this.frozenColumnCount + 1, tableChart.ColumnList[i].Width);
                        }
                        this.statisticsChart.InsertColumn(col, tableChart.HsMovingWitdh, indicator, index - this.frozenColumnCount + 1, dic);
                        this.groupStatisticChart.InsertColumn(col, indicator, index - this.frozenColumnCount + 1, dic);
                    }
                    else
                    {
                        this.statisticsChart.AddColumn(col, tableChart.HsMovingWitdh);
                        this.groupStatisticChart.AddColumn(col);
                    }
                }
                // The back-analysis panel gets a row for the column only while it is shown.
                if (this.filterUiHeight > 0)
                {
                    this.backAnalysisContainer.AddRow(col);
                }
                if (stockIndicatorShape == null) GetStockIndicatorShape();
                stockIndicatorShape.AddIndicator(col, false);
                ModuleStatical.Instance.BrowserPoint(browserMode, ModuleEventType.Add, indicator);

                // Batch adds leave range re-indexing and data requests to the caller.
                if (!isSingle) return col;

                if (isInsert)
                    SetColIndexForRaRdColumn();
                // With no rows there is no data to request; the new empty column is only redrawn.
                if (stockCodeList.Count == 0)
                {
                    tableChart.Refresh();
                    return col;
                }

                if (isRequestData)
                {
                    // Reference indicators that are not technical and not custom are fetched
                    // through the reference-id list.
                    if (indicator.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(indicator) && indicator.CustomIndicator == null)
                    {
                        RequestIndData(null, null, new List<int> { indicator.CustomerId });

                    }
                    else
                    {
                        if (indicator.CustomIndicator == null)
                        {
                            // A plain quote indicator comes from the quote request alone; other
                            // plain indicators are fetched by id.
                            if (col.IsQuotesIndicator) RequestQuoteIndData();
                            else
                                RequestIndData(new List<int> { indicator.CustomerId }, null, null);
                        }
                        else
                        {
                            // A custom indicator with a quote child needs both the quote data and
                            // its own calculated result.
                            if (col.IsQuotesIndicator) RequestQuoteIndData();
                            RequestIndData(null, new List<IndicatorEntity> { indicator }, null);
                        }
                    }
                }
                return col;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：添加指标：" + ex.Message + ex.StackTrace);
                return null;
            }
        }

        private void ColMenu_MouseUpClick()
        {
            // Stops the table's scroll bar motion when the column menu gets a mouse up.
            if (tableChart != null) tableChart.ScrollBarStop();
        }

        /// <summary>
        /// Adds many indicators through AddIndicator in batch mode, then sends at most one request
        /// of each kind. Returns FilterKey mapped to ColumnNumber for the columns that were
        /// created; failed adds are left out.
        /// </summary>
        public Dictionary<int, int> BatchAddIndicator(List<IndicatorEntity> indicatorList, bool isFormTemplate = false, Dictionary<int, int> colWidthDict = null)
        {
            if (indicatorList == null || indicatorList.Count == 0) return new Dictionary<int, int>();

            if (isFormTemplate)
            {
                // 宏观杠杆率模块用表格模版，添加指标前先清空数据集列
                if (this.browserMode == BrowserType.LocalDebt)
                {
                    // RemoveAt shifts the next column into the same index and index-- keeps it
                    // there, so the loop removes every column after the frozen block.
                    for (int index = this.frozenColumnCount; index < tableChart.ColumnList.Count; index++)
                    {
                        tableChart.ColumnList.RemoveAt(index);
                        index--;
                    }
                }
            }

            Stopwatch sw = Stopwatch.StartNew();
            Dictionary<int, int> filterKeyColNoDict = new Dictionary<int, int>();//filterKey：colNumber
            List<int> indCustomerIdList = new List<int>();
            List<IndicatorEntity> calcCustomerIndicatorList = new List<IndicatorEntity>();
            List<int> refIndCustomerIdList = new List<int>();
            // Set once any template width is applied, so the horizontal scroll bar is recalculated
            // after the loop.
            bool isBreakIndList = false; // 是否按模版设置了列宽
            bool hasOnlyQuoteIndList = false; // 是否包含行情指标
            // Shared by all three request lists, so an indicator id is requested only once even if
            // it appears several times or in different kinds.
            Dictionary<int, int> addDict = new Dictionary<int, int>();
            for (int index = 0; index < indicatorList.Count; index++)
            {
                IndicatorEntity indicator = indicatorList[index];
                int key = indicator.FilterKey;
                CyviRa col = this.AddIndicator(indicator, false, isFormTemplate);
                if (col == null) continue;
                filterKeyColNoDict[key] = col.ColumnNumber;
                if (isFormTemplate && colWidthDict != null && colWidthDict.Count > 0 && colWidthDict.ContainsKey(col.FilterKey))
                {
                    isBreakIndList = true;
                    col.Width = colWidthDict[col.FilterKey];
                    // NewColumn on each statistics chart is the column just added for this
                    // indicator, so its width is set to match.
                    if (statisticsChart != null && statisticsChart.NewColumn != null) this.statisticsChart.NewColumn.Width = col.Width;
                    if (groupStatisticChart != null && groupStatisticChart.NewColumn != null) this.groupStatisticChart.NewColumn.Width = col.Width;
                }
                if (indicator.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(indicator))
                {
                    if (!addDict.ContainsKey(indicator.CustomerId))
                    {
                        addDict[indicator.CustomerId] = indicator.CustomerId;
                        refIndCustomerIdList.Add(indicator.CustomerId);
                    }
                }
                else
                {
                    if (indicator.CustomIndicator == null)
                    {
                        // Plain quote indicators are not collected by id; they only mark that a
                        // quote request is needed.
                        if (indicator.IsQuoteIndicator)
                            hasOnlyQuoteIndList = true;
                        else
                        {
                            if (!addDict.ContainsKey(indicator.CustomerId))
                            {
                                addDict[indicator.CustomerId] = indicator.CustomerId;
                                indCustomerIdList.Add(indicator.CustomerId);
                            }
                        }
                    }
                    else
                    {
                        // A custom indicator is sent whole for calculation; a quote child also
                        // marks the quote request.
                        foreach (IndicatorEntity childInd in indicator.CustomIndicator.IndicatorList)
                        {
                            if (!childInd.IsQuoteIndicator) continue;
                            hasOnlyQuoteIndList = true;
                            break;
                        }
                        if (!addDict.ContainsKey(indicator.CustomerId))
                        {
                            addDict[indicator.CustomerId] = indicator.CustomerId;
                            calcCustomerIndicatorList.Add(indicator);
                        }
                    }
                }
            }
            if (isBreakIndList)
            {
                tableChart.SetHScrollBar(false);
            }
            sw.Stop();
            LogUtility.LogTableMessage(string.Format("数据中心：批量添加指标【{0}】个耗时：{1}毫秒", indicatorList.Count, sw.ElapsedMilliseconds));
            // Before first load or with no rows, only quote data is requested, and here without
            // the refresh-type check used below.
            if (isFrist || stockCodeList.Count == 0)
            {
                // Returns the column map without requesting plain, calculated or reference data.
                if (hasOnlyQuoteIndList) RequestQuoteIndData();
                return filterKeyColNoDict;
            }
            RequestIndData(indCustomerIdList, calcCustomerIndicatorList, refIndCustomerIdList);
            // 行情疑似异动指标
            if (hasOnlyQuoteIndList && this.quoteDataPacket != null && quoteDataPacket.RefreshType == 3)
                RequestQuoteIndData();

            return filterKeyColNoDict;
        }

        /// <summary>
        /// Replaces the indicator of one existing column through BatchModifyInd, then requests its
        /// data by the same routing as AddIndicator.
        /// </summary>
        public void ModifyIndicator(IndicatorEntity indicator, int colNumber)
        {
            try
            {
                Dictionary<int, IndicatorEntity> indDict = new Dictionary<int, IndicatorEntity>();
                indDict[colNumber] = indicator;
                Dictionary<int, IndicatorEntity> modDict = BatchModifyInd(indDict);
                // An empty result means no column has that number, so nothing is requested.
                if (modDict.Count == 0) return;
                // Before first load only a redraw is done; the data comes with the first full
                // request.
                if (isFrist) tableChart.Refresh();
                else
                {
                    if (indicator.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(indicator) && indicator.CustomIndicator == null)
                    {
                        RequestIndData(null, null, new List<int> { indicator.CustomerId });
                    }
                    else
                    {
                        if (indicator.CustomIndicator == null)
                        {
                            // Unlike AddIndicator, a quote request also requires an existing quote
                            // packet; otherwise the indicator is fetched by id.
                            if (indicator.IsQuoteIndicator && quoteDataPacket != null)
                            {
                                RequestQuoteIndData();
                            }
                            else
                                RequestIndData(new List<int> { indicator.CustomerId }, null, null);
                        }
                        else
                        {
                            bool hasOnlyQuoteInd = false;
                            foreach (IndicatorEntity childInd in indicator.CustomIndicator.IndicatorList)
                            {
                                if (!childInd.IsQuoteIndicator) continue;
                                hasOnlyQuoteInd = true;
                                break;
                            }
                            // The calculated request below is sent whether or not quote data is
                            // requested.
                            if (hasOnlyQuoteInd && quoteDataPacket != null)
                            {
                                RequestQuoteIndData();
                            }
                            RequestIndData(null, new List<IndicatorEntity> { indicator }, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 返回能替换的数据项
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        private Dictionary<int, IndicatorEntity> BatchModifyInd(Dictionary<int, IndicatorEntity> dict)
        {
            // Swaps indicators on the columns named in dict, keyed by column number, and returns
            // the entries that matched a column. On an exception it returns whatever was collected
            // up to that point.
            Dictionary<int, IndicatorEntity> modDict = new Dictionary<int, IndicatorEntity>();
            try
            {
                bool headerChanged = false;
                // Only non-frozen columns are checked; entries for unknown column numbers are
                // dropped from the result.
                for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++)
                {
                    CyviRa col = tableChart.ColumnList[i];
                    if (!dict.ContainsKey(col.ColumnNumber)) continue;
                    IndicatorEntity newInd = dict[col.ColumnNumber];
                    modDict[col.ColumnNumber] = newInd;
                    // A column that keeps the same indicator still counts as modified; calculated
                    // columns also take the new category name as their header.
                    if (newInd.CustomerId == col.IndicatorId)
                    {
                        if (col.IsCalculateIndicator)
                        {
                            string oldHeader = col.Header;
                            col.Header = newInd.CategoryName;
                            if (oldHeader != col.Header) headerChanged = true;
                        }
                        continue;
                    }
                }

                if (modDict.Count == 0) return modDict;

                // 替换数据集区指标
                foreach (int colNo in modDict.Keys)
                {
                    // A null indicator stays in the result but skips the map and filter updates.
                    if (modDict[colNo] == null) continue;
                    indIdColNoDict[colNo] = modDict[colNo].CustomerId;
                    indicatorColNoDict[colNo] = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(modDict[colNo].CustomerId, false);
                    // Must run after indicatorColNoDict is updated, since the filters take the new
                    // entity from it.
                    SetCalcIndFilter(colNo);

                    // 如果分组统计图在该列，则同步切换分组指标
                    if (this.groupStatisticChart != null && this.groupStatisticChart.GroupStatisEntity != null)
                    {
                        // The group statistics settings follow the new indicator when their right
                        // or group column is this column.
                        if (this.groupStatisticChart.GroupStatisEntity.RightIndicatorColNo == colNo) this.groupStatisticChart.GroupStatisEntity.RightIndicatorId = modDict[colNo].CustomerId;
                        if (this.groupStatisticChart.GroupStatisEntity.GroupIndicatorColNo == colNo) this.groupStatisticChart.GroupStatisEntity.GroupIndicatorId = modDict[colNo].CustomerId;
                    }
                }
                // 替换数据集列
                Dictionary<CyviRa, int> colDict = tableChart.UpdateColumn(modDict, browserMode);
                // Runs after UpdateColumn so the calculated indicators work on the replaced
                // columns.
                OperatorCalcIndicator(modDict);
                // 集合数据集列
                List<CyviRa> statisticsList = new List<CyviRa>();
                // The column list is walked again so modified columns are handled in table order,
                // with 1-based positions after the frozen block.
                for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++)
                {
                    CyviRa col = tableChart.ColumnList[i];
                    if (!modDict.ContainsKey(col.ColumnNumber)) continue;
                    statisticsList.Add(col);

                    // No null check here; stockIndicatorShape is expected to exist, which
                    // AddIndicator arranges on first add.
                    stockIndicatorShape.AddIndicator(col, true);
                    int colNo = i - frozenColumnCount + 1;
                    if (statisticsChart != null) statisticsChart.UpdateColumnIndicatorId(colNo, col.Width, col.IndicatorId);
                    if (groupStatisticChart != null) groupStatisticChart.UpdateColumnIndicatorId(colNo, col.Width, col.IndicatorId);
                }


                // 替换交叉统计指标
                if (backAnalysisContainer != null) backAnalysisContainer.UpdateParam(statisticsList, false, false);

                // 替换时间序列表图形
                if (colDict != null && colDict.Count > 0)
                {
                    // Only columns reported by UpdateColumn are passed on to the time-series
                    // chart.
                    GetTimeDataChart().UpdateIndicator(colDict);
                }
                // Header text width may have changed, so the scroll bar is recalculated only then.
                if (headerChanged) tableChart.SetHScrollBar(false);
                return modDict;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                return modDict;
            }
        }

        /// <summary>
        /// Points the filter conditions tied to column key at that column's new indicator. A filter
        /// on the column itself is keyed "#" plus the number; for column 7 that is "#7".
        /// </summary>
        private void SetCalcIndFilter(int key)
        {
            if (stockFilterHelper != null && stockFilterHelper.DictFilter != null && stockFilterHelper.DictFilter.Count > 0)
            {
                foreach (string str in stockFilterHelper.DictFilter.Keys)
                {
                    if (str == "#" + key.ToString())
                    {
                        // Reads indicatorColNoDict[key], which BatchModifyInd sets just before
                        // this call.
                        stockFilterHelper.DictFilter[str].IndicatorId = indicatorColNoDict[key].CustomerId;
                        if (stockFilterHelper.FilterDict.ContainsKey(str)) stockFilterHelper.FilterDict[str].Indicator = indicatorColNoDict[key];
                    }
                    // Filters that compare another column against this one follow the new
                    // indicator too, through the entry named by CompareIndicatorNo.
                    if (stockFilterHelper.DictFilter[str].ComColNo == key)
                    {
                        stockFilterHelper.DictFilter[str].CompareIndicatorId = indicatorColNoDict[key].CustomerId;
                        string cStr = stockFilterHelper.DictFilter[str].CompareIndicatorNo;
                        if (stockFilterHelper.FilterDict.ContainsKey(cStr)) stockFilterHelper.FilterDict[cStr].Indicator = indicatorColNoDict[key];
                    }
                }
            }
        }
    }
}
