/*
 * Keeps the code list of a browser table in step with the blocks, bonds and hand-typed codes the
 * user picks, and fills the visible cells of custom and calculated indicator columns. Indicator
 * work starts in OpreateCustomerIndiatorData: OperatorCusInd collects the affected custom
 * indicators, DataCore computes them on a pool thread, and FillCusIndicatorData fills the cells
 * back on the UI thread through FillTable or FilleCustomerIndicatorData. The block methods share
 * stockCodeList, blockDict, innercodeStockDict, delStockCodeList, addStockCodeDict and
 * pCategoryCodeList with the table's CheckedCodeList. Each of them edits those collections first
 * and only then recounts rows, requests quotes and refills. SwitchIsIntersectionOrMerge rebuilds
 * the whole list from the block members held by DataCore, and needs at least two categories.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Data.DataCore;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.FilterManager;
using System.Threading;

namespace CalveTor.UI.Module.Analysis
{
    public partial class BrowserTableContainer : ChartBase
    {
       

        #region 新列设置
     
        #region 列设置辅助函数

        /// <summary>
        /// Returns true when the current unfrozen sort column shows one of the given indicators, so
        /// the caller can re-sort. Filling and any sort of a custom column happen later, on the UI
        /// thread, after the pool thread has computed the data.
        /// </summary>
        private bool OpreateCustomerIndiatorData(List<Data.Define.IndicatorEntity> indicatorList)
        {
            bool bSort = false;
            List<int> colIndexList = new List<int>();
            // Used only as a set of CustomerId values; a duplicate id just overwrites its own
            // entry.
            Dictionary<int, int> indIdDict = new Dictionary<int, int>(indicatorList.Count);
            for (int i = 0; i < indicatorList.Count; i++)
            {
                int indId = indicatorList[i].CustomerId;
                indIdDict[indId] = indId;
                // bSort is set only for an unfrozen sort column. A frozen sort column is never
                // counted here, even if it shows one of these indicators.
                if (sortCol != null)
                {
                    if (!sortCol.Frozen)
                    {
                        if (sortCol.IndicatorId == indId)
                        {
                            bSort = true;
                        }
                    }
                }
            }
            List<CalveTor.Data.Define.IndicatorEntity> cusIndList = new List<Data.Define.IndicatorEntity>();
            CyviRa tempCol = null;
            int index = -1;
            // Only unfrozen columns are scanned, from frozenColumnCount up to the last column.
            for (int i = this.frozenColumnCount; i < tableChart.ColumnList.Count; i++)
            {
                CyviRa col = tableChart.ColumnList[i];
                if (col.IsCustomerIndicator || col.IsCalculateIndicator)
                {
                    // Columns without an entry in indicatorColNoDict are skipped, because the
                    // IndicatorEntity that OperatorCusInd expands comes from that map.
                    if (indicatorColNoDict.ContainsKey(col.ColumnNumber))
                    {
                        Data.Define.IndicatorEntity indEntity = indicatorColNoDict[col.ColumnNumber];
                        // cusIndList and colIndexList are passed by ref and grow across all
                        // columns. colIndexList gets only columns that lie in the visible range
                        // firstColIndex..lastColIndex.
                        this.OperatorCusInd(indEntity, ref cusIndList, indIdDict, ref colIndexList, i);
                         #region 当前的排序列无需冻结
                        if (col.IsSort)
                        {
                            // If several columns have IsSort set, the last one found in the scan
                            // wins, together with its column index.
                            tempCol = col;
                            index = i;
                        }
                        #endregion
                    }
                }
            }
            //  新的数据
            if (cusIndList.Count > 0)
            {
                // The lambda captures cusIndList, tempCol and index. They are not changed after
                // this point, so the pool thread sees the values the scan built.
                ThreadPool.QueueUserWorkItem(a =>
                {
                    List<int> colIndex = new List<int>();
                    // Copies the column indexes, because FillCusIndicatorData removes each index
                    // from the list it is given as it fills that column.
                    if (colIndexList.Count > 0) colIndex.AddRange(colIndexList);
                    Data.DataCore.DataCore.CreateInstance().OperatorCustomerIndicatorData(this.browserMode, cusIndList, this.GetAllRequestCode(), nodeDict, selfDict);
                    // If no changed column is visible, nothing is filled or sorted, even when a
                    // sort column was found.
                    if (colIndex.Count > 0)
                    {
                        // Filling, sorting and FillData are posted back to the UI thread; the
                        // columns to fill were captured in colIndexList before queuing. A page
                        // closed meanwhile has no host or handle left, and nothing is filled.
                        Control host = this.ParentControl;
                        if (host == null || host.IsDisposed || !host.IsHandleCreated) return;
                        host.BeginInvoke(new MethodInvoker(() =>
                        {
                            // Runs on the UI thread; returns when the table has gone by the time
                            // the posted delegate runs.
                            if (this.tableChart == null) return;
                            this.FillCusIndicatorData(colIndex, cusIndList);
                            if (tempCol != null)
                            {
                                this.SortColumn(tempCol, index);
                                this.FillData(true, false);
                            }
                        }));
                    }
                });
            }
            // Returns before the queued work finishes, so the result only reports whether a sort
            // is needed, not that it has been done.
            return bSort;
        }

        /// <summary>
        /// Adds a custom indicator to cusIndList when any of its parts is one of the changed ids in
        /// indIdDict, or when any part is itself a custom indicator. It recurses through nested
        /// formulas and records column i when that column is visible.
        /// </summary>
        private void OperatorCusInd(Data.Define.IndicatorEntity indicator, ref List<Data.Define.IndicatorEntity> cusIndList, Dictionary<int, int> indIdDict, ref List<int> colIndexList, int i)
        {
            if (indicator.CustomIndicator != null)
            {
                // An indicator already collected, for example by another column, is not expanded
                // again.
                if (cusIndList.Contains(indicator)) return;
                for (int j = 0; j < indicator.CustomIndicator.IndicatorList.Count; j++)
                {
                    Data.Define.IndicatorEntity ind = indicator.CustomIndicator.IndicatorList[j];
                    // After the indicator has been added in an earlier pass of this loop, the
                    // remaining parts are skipped, so a single call adds it at most once.
                    if (cusIndList.Contains(indicator))
                    {
                        break;
                    }
                    if (ind.CustomIndicator != null)
                    {
                        // A nested custom part is expanded first, so its own entries come before
                        // the outer indicator in cusIndList. The outer one is added whether or not
                        // the nested one matched.
                        this.OperatorCusInd(ind, ref cusIndList, indIdDict, ref colIndexList, i);
                        cusIndList.Add(indicator);
                    }
                    else
                    {
                        if (indIdDict.ContainsKey(ind.CustomerId))
                        {
                            cusIndList.Add(indicator);
                            // Only a match on a plain part records the column, and only inside
                            // firstColIndex..lastColIndex. For example, with visible columns
                            // 5..12, a match in column 14 adds the indicator but not the column.
                            if (!colIndexList.Contains(i) && (i >= this.firstColIndex && i <= this.lastColIndex)) colIndexList.Add(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With filters active, the row set may change, so top and bottom filters are recomputed
        /// and a pending template sort is applied instead of filling single cells. Without filters,
        /// only the listed visible columns are refilled.
        /// </summary>
        private void FillCusIndicatorData(List<int> colIndexList, List<Data.Define.IndicatorEntity> cusIndList)
        {
            if (this.stockFilterHelper.DictFilter.Count > 0)
            {
                this.OpreateTopOrBottom(cusIndList);
                if (this.templateSortCol != null) this.OpreateTemplateSort(cusIndList);
                this.SetFilterRowCount();
            }
            else
            {
                // baseIndex is incremented before use, so column i maps to cell base + (i -
                // firstColIndex + 1). For example, if the helper returns 2 and firstColIndex is 5,
                // column 5 fills cell 3 and column 7 fills cell 5.
                int baseIndex = TableNew.FunctionHelper.FirstVisibleCellIndex(this.firstColIndex, this.lastColIndex, this.frozenColumnCount);
                for (int i = this.firstColIndex; i <= this.lastColIndex; i++)
                {
                    baseIndex++;
                    // Stops as soon as the visible range runs past the real column list.
                    if (i > this.tableChart.ColumnList.Count - 1) return;
                    CyviRa col = this.tableChart.ColumnList[i];
                    if (colIndexList.Contains(i))
                    {
                        // Removing the index keeps the column from being filled twice if the
                        // visible range repeats it.
                        colIndexList.Remove(i);
                        this.FillTable(this.indicatorColNoDict[col.ColumnNumber], baseIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Makes templateSortCol the current sort column and sorts by it when it is frozen or when
        /// it shows one of the given indicators. When it does neither, templateSortCol stays
        /// pending, to be applied by a later call once its data arrives.
        /// </summary>
        private bool OpreateTemplateSort(List<CalveTor.Data.Define.IndicatorEntity> indicatorList)
        {
            bool bSort = false;
            // Clears the flag on the old sort column before it is replaced.
            if (this.sortCol != null) this.sortCol.IsSort = false;
            if (this.templateSortCol != null) this.sortCol = this.templateSortCol;
            if (this.templateSortCol.Frozen)                               // 模板指标是冻结列
            {
                this.SortColumn(this.templateSortCol, this.templateColIndex);
                // Resets the pending template state, so the template sort is applied only once.
                this.templateColIndex = -1;
                this.templateSortCol = null;
                bSort = true;
            }
            else                                                          // 模板指标在非冻结列
            {
                foreach (CalveTor.Data.Define.IndicatorEntity ind in indicatorList)
                {
                    // Only a column whose IndicatorId equals a loaded CustomerId can be sorted
                    // now; otherwise its values are not ready yet.
                    if (this.templateSortCol.IndicatorId != ind.CustomerId)
                    {
                        continue;
                    }
                    this.SortColumn(this.templateSortCol, this.templateColIndex);
                    this.templateColIndex = -1;
                    this.templateSortCol = null;
                    bSort = true;
                    break;
                }
            }
            if (this.sortCol != null)
            {
                // Leaves IsSort true only when a sort actually ran in this call.
                if (this.sortCol.IsSort != bSort) this.sortCol.IsSort = bSort;
            }
            return bSort;
        }

        /// <summary>
        /// Applies top-N and bottom-N filters again after new indicator data arrives, because the
        /// threshold value may have changed. Each filter is stored under the key "#" plus the
        /// column number, so column 12 uses "#12".
        /// </summary>
        private void OpreateTopOrBottom(List<CalveTor.Data.Define.IndicatorEntity> indicatorList)
        {
            try
            {
                Dictionary<string, string> codeDict = this.GetCodeDict();
                foreach (CalveTor.Data.Define.IndicatorEntity ind in indicatorList)
                {
                    for (int i = this.frozenColumnCount; i < this.tableChart.ColumnList.Count; i++)
                    {
                        CyviRa col = this.tableChart.ColumnList[i];
                        // Only unfrozen columns that both carry a filter and show this indicator
                        // are handled.
                        if (!this.stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString()) || col.IndicatorId != ind.CustomerId)
                        {
                            continue;
                        }
                        StockFilter stockFilter = this.stockFilterHelper.DictFilter["#" + col.ColumnNumber.ToString()];
                        if (stockFilter.IsTop)
                        {
                            // With no codes loaded there is nothing to rank. The break leaves the
                            // column loop for this indicator only.
                            if (this.stockCodeList.Count <= 0)
                            {
                                break;
                            }
                            // The last argument, true, asks for the top value and false for the
                            // bottom one. TopNum gives the count. A null result is passed on as an
                            // empty string.
                            object objTop = DataCore.CreateInstance().GetTopValue(this.browserMode, stockFilter.TopNum, codeDict, col.IndicatorId, true);
                            stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, TableContextMenu.MenuItemMode.TenMax, objTop == null ? "" : objTop.ToString(), 0, 0, stockFilter.TopNum, false, "");
                        }
                        if (stockFilter.IsBottom)
                        {
                            if (this.stockCodeList.Count <= 0)
                            {
                                break;
                            }
                            object objBottom = DataCore.CreateInstance().GetTopValue(this.browserMode, stockFilter.TopNum, codeDict, col.IndicatorId, false);
                            stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, TableContextMenu.MenuItemMode.TenMin, objBottom == null ? "" : objBottom.ToString(), 0, 0, stockFilter.TopNum, false, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so a failing filter never stops the fill
                // that follows.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes one indicator into one cell index of each loaded row. When filters are active but
        /// no code passed them, it returns at once and leaves the cells as they are.
        /// </summary>
        private void FillTable(CalveTor.Data.Define.IndicatorEntity indicator, int cellIndex)
        {
            try
            {
                if (this.stockFilterHelper.DictFilter.Count > 0 && filterStockCodeList.Count == 0) return;
                if (indicator != null && indicator.CustomIndicator != null)
                {
                    this.FilleCustomerIndicatorData(indicator, cellIndex);
                }
                else
                {
                    // rowList holds only the rows in view, so i runs over the visible row count,
                    // lastRowIndex - firstRowIndex. It stops early when rows or cells run out.
                    for (int i = 0; i < this.lastRowIndex - this.firstRowIndex; i++)
                    {
                        if (i > this.rowList.Count - 1 || cellIndex > this.rowList[i].CellList.Count - 1)
                        {
                            break;
                        }
                        // Cell 1 of each row holds the row's code; rows with an empty code are
                        // skipped.
                        string strCode = this.rowList[i].CellList[1].CellValue;
                        if (string.IsNullOrEmpty(strCode))
                        {
                            continue;
                        }
                        if (this.browserMode == BrowserType.Combination || this.browserMode == BrowserType.Block)
                        {
                            // In Combination and Block mode, the cell holds a node key, which is
                            // mapped through nodeDict to its OutId. In Block mode, a self-defined
                            // code is also mapped through selfDict. Any step that yields nothing
                            // skips the row.
                            if (!this.nodeDict.ContainsKey(strCode) || this.nodeDict[strCode] == null) continue;
                            strCode = this.nodeDict[strCode].OutId;
                            if (string.IsNullOrEmpty(strCode)) continue;
                            if (DataCore.CreateInstance().IsSelf(strCode) && this.browserMode == BrowserType.Block && selfDict.ContainsKey(strCode))
                                strCode = selfDict[strCode];
                            if (string.IsNullOrEmpty(strCode)) continue;
                        }
                        string strValue = DataCore.CreateInstance().GetIndicatorFormatValue(this.browserMode, strCode, indicator);
                        // "0001-01-01" is the text of the default DateTime value, so an unset date
                        // shows the table's null text instead.
                        if (strValue == "0001-01-01") strValue = this.strNull;
                        bool show = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, this.blockDict.ContainsKey(strCode) ? this.blockDict[strCode] : null);
                        // When IsFibbenShowData returns true for the row's entity, the value is
                        // replaced by the null text.
                        if (show) strValue = this.strNull;
                        string preValue = this.rowList[i].CellList[cellIndex].CellValue;
                        // Key matched against updateStockIndCodeList, made by joining the code and
                        // the indicator code with no separator.
                        string updataCode = strCode + indicator.IndicatorCode;
                        // The grey background is set only for a pushed quote update of RefreshType
                        // 3 that changed a value from one non-empty text to another. The code plus
                        // indicator key must also be in the update list. Every other case clears
                        // the background, so an old highlight never lingers.
                        if (indicator.IsQuoteIndicator &&
                            preValue != strValue &&
                            !string.IsNullOrEmpty(preValue) &&
                            !string.IsNullOrEmpty(strValue) &&
                            quoteDataPacket != null &&
                            quoteDataPacket.RefreshType == 3 &&
                            isQuotePush &&
                            updateStockIndCodeList != null &&
                            updateStockIndCodeList.Contains(updataCode)
                            )
                        {
                            this.rowList[i].CellList[cellIndex].QuoteBackground = BrushManager.Brush_223_223_223;
                            // Highlighted cells are also kept in quoteBackgroundCellList, so they
                            // can be found again later.
                            this.quoteBackgroundCellList.Add(this.rowList[i].CellList[cellIndex]);
                        }
                        else
                        {
                            this.rowList[i].CellList[cellIndex].QuoteBackground = null;
                        }
                        // The value is written after the background decision, because that
                        // decision compares the new value with the old cell text.
                        this.rowList[i].CellList[cellIndex].CellValue = strValue;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：填充数据 " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 填充自定义指标数据
        /// </summary>
        private void FilleCustomerIndicatorData(CalveTor.Data.Define.IndicatorEntity indicator, int cellIndex)
        {
            try
            {
                // Same row walk as FillTable, but the code is resolved through DataCore.ParseCode
                // instead of the local node and self lookups.
                for (int i = 0; i < this.lastRowIndex - this.firstRowIndex; i++)
                {
                    if (i > this.rowList.Count - 1)
                    {
                        break;
                    }
                    GarmeRia row = this.rowList[i];
                    // Stops at the first row whose cell list is shorter than cellIndex.
                    if (row.CellList.Count < cellIndex)
                    {
                        break;
                    }
                    string strCode = row.CellList[1].CellValue;
                    if (string.IsNullOrEmpty(strCode))
                    {
                        continue;
                    }
                    strCode = DataCore.CreateInstance().ParseCode(this.browserMode, strCode, nodeDict, selfDict);
                    bool show = DataCore.CreateInstance().IsFibbenShowData(this.browserMode, this.blockDict.ContainsKey(strCode) ? this.blockDict[strCode] : null);
                    // When IsFibbenShowData returns true for the row, the null text is written;
                    // otherwise the formatted custom indicator value.
                    row.CellList[cellIndex].CellValue = show ? this.strNull : DataCore.CreateInstance().GetCustomerIndicatorFormatValue(this.browserMode, strCode, indicator);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

            // Refresh sits outside the try block, so the table repaints even after a logged
            // failure partway through the rows.
            this.tableChart.Refresh();
        }

        #endregion

        #endregion

        #region 板块数据
        /// <summary>
        /// 地方债功能，添加底层成份
        /// </summary>
        public void AddBlockForLocalDebt(List<Tree.TreeNode> treeNodeList, bool isChecked)
        {
            try
            {
                // Only LocalDebt mode uses this path; every other mode returns at once.
                if (browserMode != CalveTor.Global.BrowserType.LocalDebt) return;
                if (blockBondDict == null)
                    blockBondDict = new Dictionary<string, string>();
                // Every call clears all row state first, so the new node list replaces the
                // previous selection. With isChecked false, the table is left empty.
                blockBondDict.Clear();
                stockCodeList.Clear();
                blockDict.Clear();
                this.pCategoryCodeList.Clear();
                this.tableChart.CheckedCodeList.Clear();
                if (isChecked)
                {
                    foreach (Tree.TreeNode child in treeNodeList)
                    {
                        string strCode = child.InnerCode;
                        // blockDict is keyed by InnerCode here, so a node repeated in the list
                        // adds only one row.
                        if (blockDict.ContainsKey(strCode))
                        {
                            continue;
                        }
                        string pNodeId = child.GetParentNodeId();
                        // The parent node ids of the picked nodes become the table's category
                        // list, each added once.
                        if (!string.IsNullOrEmpty(pNodeId) && !pCategoryCodeList.Contains(pNodeId))
                        {
                            pCategoryCodeList.Add(pNodeId);
                        }
                        CalveTor.Data.Define.StockEntity stock = new CalveTor.Data.Define.StockEntity();
                        stock.InnerCode = strCode;
                        stock.CategoryCode = child.Category;
                        stock.StockCode = strCode;
                        stock.StockName = child.Text;
                        stockCodeList.Add(strCode);
                        // StockCode and InnerCode are both set to the node's inner code, so the
                        // row, the checked list and blockDict all use the same key.
                        blockDict[strCode] = stock;
                        this.blockBondDict[strCode] = child.Id; // 后台里面 makrket_v 表
                        this.tableChart.CheckedCodeList.Add(stock.StockCode);
                    }
                }
                // Logs how many rows were added before the row count is reset and the table
                // refilled.
                LogUtility.LogTableMessage("地方债务：添加成份 " + this.stockCodeList.Count.ToString());
                this.SetDataSourceRowCount();
                FillData(true, false);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.ToString());
            }
        }

        #region crossMarket 添加板块跨市场
        /// <summary>
        /// Replaces the table's codes with the given cross-market list, leaving out deleted codes.
        /// It keeps the check state of codes that were already checked, then re-sorts and refills.
        /// </summary>
        public void BlockCrossMarkedCodeList(List<string> mCodeList)
        {
            try
            {
                if (this.crossMarketCodeList == null) this.crossMarketCodeList = new List<string>();
                else { this.crossMarketCodeList.Clear(); this.crossMarketCodeList.TrimExcess(); }
                this.crossCheckedCodeList.Clear();
                if (mCodeList != null && mCodeList.Count > 0)
                {
                    for (int i = 0; i < mCodeList.Count; i++)
                    {
                        string strCode = mCodeList[i];
                        if (this.delStockCodeList.Contains(strCode)) continue;
                        this.crossMarketCodeList.Add(strCode);
                        // crossCheckedCodeList collects codes that were checked before this call,
                        // so their check state carries over to the new list.
                        if (this.tableChart.CheckedCodeList.Contains(strCode)) this.crossCheckedCodeList.Add(strCode);
                    }
                }
                // stockCodeList is replaced, not merged; a null or empty mCodeList leaves no rows.
                this.stockCodeList.Clear();
                this.filterCheckedCodeList.Clear();
                this.stockCodeList.AddRange(this.crossMarketCodeList);
                if (this.stockFilterHelper != null && this.stockFilterHelper.DictFilter.Count > 0)
                {
                    this.SetFilterRowCount();
                    if (filterStockCodeList.Count > 0)
                    {
                        // With active filters, the first filtered code is pinned as row 0. Without
                        // filters, the first code of the new list is pinned.
                        this.tableChart.FixRow(0, filterStockCodeList[0]);
                    }
                }
                else
                {
                    this.SetDataSourceRowCount();
                    if (this.stockCodeList.Count > 0)
                    {
                        this.tableChart.FixRow(0, this.stockCodeList[0]);
                    }
                }
                if (this.sortCol != null)
                {
                    // A frozen sort column is sorted by its real column index; the loop leaves -1
                    // when the column is no longer in the list.
                    if (this.sortCol.Frozen)
                    {
                        int colIndex = -1;
                        for (int i = 0; i < this.tableChart.ColumnList.Count; i++)
                        {
                            if (this.tableChart.ColumnList[i] != this.sortCol) continue;
                            colIndex = i;
                            break;
                        }
                        this.SortColumn(this.sortCol, colIndex);
                    }
                    else if (this.sortCol.Tag is CalveTor.UI.Module.FilterManager.RaRdExpress)
                    {
                        // Columns tagged with a RaRdExpress use their own sort routine.
                        this.SortColumnForRaRd(this.sortCol);
                    }
                    else
                    {
                        // Other unfrozen sort columns are sorted with a column index of 0.
                        this.SortColumn(this.sortCol, 0);
                    }
                }
                this.FillData(true, false);
                this.tableChart.Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 添加板块
        /// <summary>
        /// 添加板块
        /// </summary>
        public void AddCategoryCode(string categoryCode)
        {
            // Records a block category once and adds its display name to BlockNameList when that
            // name is non-empty and not already listed. It then raises AddBlockNameToopTip with
            // null arguments.
            if (!pCategoryCodeList.Contains(categoryCode)) pCategoryCodeList.Add(categoryCode);
            string blockName = DataCore.CreateInstance().GetBlockDataByInnerCode(categoryCode).name;
            if (!BlockNameList.Contains(blockName) && !string.IsNullOrEmpty(blockName)) BlockNameList.Add(blockName);
            if (this.AddBlockNameToopTip != null) this.AddBlockNameToopTip(null, null);
        }

        public void AddBlock(List<Data.Define.StockEntity> stockEntityList, string pCategoryCode, bool isTemplate, string combinaType)
        {
            // Stores the combination type and the member codes under the category code, then adds
            // the rows through the three-argument overload.
            combinaAndTypeDict[pCategoryCode] = combinaType;
            List<string> codeList = new List<string>();
            stockEntityList.ForEach(t => codeList.Add(t.StockCode));
            combinaNodeAndStockEntity[pCategoryCode] = codeList;
            AddBlock(stockEntityList, pCategoryCode, isTemplate);
        }

        /// <summary>
        /// Adds a block's members to the table. In intersection mode after the first block, it
        /// recomputes the whole list through SwitchIsIntersectionOrMerge instead; otherwise it
        /// merges the new members.
        /// </summary>
        public void AddBlock(List<CalveTor.Data.Define.StockEntity> stockEntityList, string pCategoryCode, bool isTemplate)
        {
            try
            {
                if (!string.IsNullOrEmpty(pCategoryCode))
                {
                    // A compound category code is split on '$', so "A$B" registers categories A
                    // and B one by one.
                    if (pCategoryCode.Contains("$"))
                    {
                        string[] codeArray = pCategoryCode.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string item in codeArray)
                        {
                            if (string.IsNullOrEmpty(item)) { continue; }
                            this.AddCategoryCode(item);
                        }
                    }
                    else
                    {
                        this.AddCategoryCode(pCategoryCode);
                    }
                }
                // Count taken before any change; comparing it afterwards shows whether new entries
                // need a quote request.
                int stockCount = innercodeStockDict == null ? 0 : innercodeStockDict.Count;
                if (stockEntityList == null) stockEntityList = new List<CalveTor.Data.Define.StockEntity>();
                if (stockEntityList.Count == 0)
                {
                    // An empty block in intersection mode, after the first block, empties the
                    // table, because any intersection with an empty set is empty. Otherwise an
                    // empty block changes nothing and returns before any refresh.
                    if (IsIntersection && !this.isFirstAddBlock)
                    {
                        this.isFirstAddBlock = false;
                        this.stockCodeList.Clear();
                        this.tableChart.CheckedCodeList.Clear();
                        this.blockDict = new Dictionary<string, CalveTor.Data.Define.StockEntity>();
                    }
                    else
                    {
                        this.isFirstAddBlock = false;
                        return;
                    }
                }
                else
                {
                    if (IsIntersection && !this.isFirstAddBlock)
                    {
                        foreach (CalveTor.Data.Define.StockEntity stockEntity in stockEntityList)
                        {
                            // A block that has been added again wins over a manual addition and
                            // over an earlier delete of the same code, except that template loads
                            // keep deleted codes deleted.
                            if (addStockCodeDict.ContainsKey(stockEntity.StockCode)) addStockCodeDict.Remove(stockEntity.StockCode);
                            if (this.delStockCodeList.Contains(stockEntity.StockCode))
                            {
                                // 这个是修改 7.0 模板需求
                                if (isTemplate) continue;
                                this.delStockCodeList.Remove(stockEntity.StockCode);
                            }
                        }
                        // Intersection mode rebuilds the list from all categories, then returns
                        // here, so the refresh steps below are skipped on this path.
                        this.SwitchIsIntersectionOrMerge(this.delStockCodeList.Count > 0);
                        return;
                    }
                    else
                    {
                        this.isFirstAddBlock = false;
                        foreach (CalveTor.Data.Define.StockEntity stockEntity in stockEntityList)
                        {
                            if (addStockCodeDict.ContainsKey(stockEntity.StockCode)) addStockCodeDict.Remove(stockEntity.StockCode);
                            if (this.delStockCodeList.Contains(stockEntity.StockCode))
                            {
                                // 这个是修改 7.0 模板需求
                                if (isTemplate) continue;
                                this.delStockCodeList.Remove(stockEntity.StockCode);
                            }
                            // Codes already in blockDict are skipped, so a code in two merged
                            // blocks appears once.
                            if (blockDict.ContainsKey(stockEntity.StockCode))
                            {
                                continue;
                            }
                            innercodeStockDict[stockEntity.PublishCode] = stockEntity;
                            this.blockDict[stockEntity.StockCode] = stockEntity;
                            // In cross-fund mode, a code that is not a main fund code stays in
                            // blockDict and innercodeStockDict but gets no row.
                            if (IsCrossFundCode && !DataCore.CreateInstance().GetAllFundMainCode().ContainsKey(stockEntity.StockCode))
                            {
                                continue;
                            }
                            stockCodeList.Add(stockEntity.StockCode);
                            this.tableChart.CheckedCodeList.Add(stockEntity.StockCode);
                            // When the block is cross-marked, the new code is also recorded as
                            // checked in the cross-market list.
                            if (this.isBlockCrossMarked && !this.crossCheckedCodeList.Contains(stockEntity.StockCode)) this.crossCheckedCodeList.Add(stockEntity.StockCode);
                        }
                    }
                }
                // The filter panel is recomputed only while it is shown, which is when
                // filterUiHeight is above zero.
                if (this.filterUiHeight > 0)
                    this.backAnalysisContainer.ExcuteNew(browserMode, false);
                this.SetDataSourceRowCount();

                // Quotes are requested only when new publish codes were added, or when
                // isFirstRequestQuoteInd is set.
                if (stockCount != innercodeStockDict.Count || isFirstRequestQuoteInd)
                {
                    RequestQuoteIndData();
                }
                if (isTemplate && gs != null)
                {
                    OpenGroupStatisFormTemplate(gs);
                }
                // Only intersection mode without indicator columns refills here. In other cases
                // the refill is left to the quote request or to the caller.
                if (IsIntersection)
                {
                    if (!this.IsHasIndicator)
                    {
                        FillData(true, false);
                    }
                }
                RequestBlockCrossMarked();
                // The first-row-change handler runs here only in FundManager mode and only while
                // isFirstRwoChange is set.
                if (isFirstRwoChange && this.browserMode == CalveTor.Global.BrowserType.FundManager) this.TableChart_TableSelectRowChange();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Drops manual additions whose code already belongs to one of the current categories,
        /// according to DataCore.BlockCodeStockDict. Such codes are then carried by their block and
        /// not as separate additions.
        /// </summary>
        public void RemoveAddStockListForTemplate()
        {
            Dictionary<string, Dictionary<string, Data.Define.StockEntity>> codeStockDict = DataCore.CreateInstance().BlockCodeStockDict;
            if (codeStockDict != null && codeStockDict.Count > 0 && addStockCodeDict != null && addStockCodeDict.Count > 0)
            {
                foreach (string pCategoryCode in pCategoryCodeList)
                {
                    if (!codeStockDict.ContainsKey(pCategoryCode)) continue;
                    foreach (string stockCode in codeStockDict[pCategoryCode].Keys)
                    {
                        if (addStockCodeDict.ContainsKey(stockCode)) addStockCodeDict.Remove(stockCode);
                    }
                }
            }
        }

        /// <summary>
        /// Adds codes typed by the user. Each code is recorded in addStockCodeDict and taken off
        /// the delete list, and it becomes a row unless blockDict already has it.
        /// </summary>
        public void AddBlockFromTextBox(List<Data.Define.StockEntity> stockEntityList)
        {
            try
            {
                int stockCount = innercodeStockDict.Count;
                foreach (CalveTor.Data.Define.StockEntity stockEntity in stockEntityList)
                {
                    // A code already added by hand is skipped completely, so typing it twice has
                    // no effect.
                    if (addStockCodeDict.ContainsKey(stockEntity.StockCode)) continue;
                    if (delStockCodeList != null && delStockCodeList.Contains(stockEntity.StockCode)) this.delStockCodeList.Remove(stockEntity.StockCode);
                    addStockCodeDict[stockEntity.StockCode] = stockEntity;
                    if (!blockDict.ContainsKey(stockEntity.StockCode))
                    {
                        innercodeStockDict[stockEntity.PublishCode] = stockEntity;
                        this.blockDict[stockEntity.StockCode] = stockEntity;
                        stockCodeList.Add(stockEntity.StockCode);
                        this.tableChart.CheckedCodeList.Add(stockEntity.StockCode);
                        if (this.isBlockCrossMarked && !this.crossCheckedCodeList.Contains(stockEntity.StockCode)) this.crossCheckedCodeList.Add(stockEntity.StockCode);
                    }
                }
                this.SetDataSourceRowCount();
                if (stockEntityList != null && stockEntityList.Count > 0)
                    this.FixRow(stockEntityList[0].StockCode);
                // Quotes are requested only when new publish codes were registered.
                if (stockCount != innercodeStockDict.Count)
                    this.RequestQuoteIndData();
                RequestBlockCrossMarked();
                if (isFirstRwoChange && this.browserMode == CalveTor.Global.BrowserType.FundManager)
                    this.TableChart_TableSelectRowChange();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds stockCodeList and blockDict from every category in pCategoryCodeList.
        /// Intersection mode keeps codes common to all categories and merge mode takes their union;
        /// deletes and manual additions are applied on top of either result.
        /// </summary>
        public void SwitchIsIntersectionOrMerge(bool isHasDeleteCodeList)
        {
            try
            {
                // Fewer than two categories leaves the list as it is, since there is nothing to
                // combine.
                if (this.pCategoryCodeList == null || this.pCategoryCodeList.Count < 2) return;
                this.isFirstAddBlock = false;
                List<string> codeList = new List<string>();
                codeList.AddRange(PCategoryCodeList);
                int stockCount = innercodeStockDict.Count;
                List<string> interCodeList = new List<string>();
                Dictionary<string, CalveTor.Data.Define.StockEntity> codeDict = new Dictionary<string, CalveTor.Data.Define.StockEntity>();
                if (IsIntersection)
                {
                    // Starts with the members shared by the first two categories, then narrows
                    // codeDict by one more category per loop.
                    interCodeList = GetIntersectionCodeList(codeList[0], codeList[1], ref codeDict);
                    codeList.RemoveAt(0);
                    codeList.RemoveAt(0);
                    // For example, with A {1,2,3}, B {2,3,4} and C {3,5}, the first step gives
                    // {2,3} and C narrows it to {3}. An empty result ends the loop early.
                    while (codeList.Count > 0 && codeDict.Count > 0)
                    {
                        string curCode = codeList[0];
                        codeList.Remove(curCode);
                        interCodeList = GetIntersectionCodeList(curCode, ref codeDict);
                        if (interCodeList.Count == 0)
                        {
                            break;
                        }
                        // The next codeDict keeps only codes in the returned list, so the next
                        // category is matched against the narrowed set.
                        Dictionary<string, Data.Define.StockEntity> curCodeDict = new Dictionary<string, Data.Define.StockEntity>();
                        interCodeList.ForEach(t =>
                            {
                                curCodeDict[t] = codeDict[t];
                            });

                        codeDict = curCodeDict;
                    }
                }
                else
                {
                    // Merge mode: the union of all categories. The first category that holds a
                    // code supplies its entity.
                    Dictionary<string, Dictionary<string, CalveTor.Data.Define.StockEntity>> codeStockDict = DataCore.CreateInstance().BlockCodeStockDict;
                    while (codeList.Count > 0)
                    {
                        string pCategoryCode = codeList[0];
                        codeList.Remove(pCategoryCode);
                        if (!codeStockDict.ContainsKey(pCategoryCode)) continue;
                        foreach (string stockCode in codeStockDict[pCategoryCode].Keys)
                        {
                            if (codeDict.ContainsKey(stockCode)) continue;
                            codeDict[stockCode] = codeStockDict[pCategoryCode][stockCode];
                            // In cross-fund mode, non-main fund codes stay in codeDict, and so
                            // reach blockDict, but get no row.
                            if (IsCrossFundCode && !DataCore.CreateInstance().GetAllFundMainCode().ContainsKey(codeDict[stockCode].StockCode))
                            {
                                continue;
                            }
                            interCodeList.Add(stockCode);
                        }
                    }
                }
                // Deleted codes are removed from both the entity map and the row list after the
                // set is built.
                if (delStockCodeList.Count > 0)
                {
                    delStockCodeList.ForEach(t =>
                    {
                        if (codeDict.ContainsKey(t))
                        {
                            codeDict.Remove(t);
                            interCodeList.Remove(t);
                        }
                    });
                }
                // Manual additions are added back unless the combined set already holds them, so
                // they show up in either mode.
                if (addStockCodeDict.Count > 0)
                {
                    foreach (string stockCode in addStockCodeDict.Keys)
                    {
                        if (codeDict.ContainsKey(stockCode)) continue;
                        codeDict[stockCode] = addStockCodeDict[stockCode];
                        interCodeList.Add(stockCode);
                    }
                }
                // Registers every entity under its PublishCode, keeping entries that already
                // exist. This is how the count comparison below notices new codes for quotes.
                foreach (string stockCode in codeDict.Keys)
                {
                    if (innercodeStockDict.ContainsKey(codeDict[stockCode].PublishCode)) continue;
                    innercodeStockDict[codeDict[stockCode].PublishCode] = codeDict[stockCode];
                }
                this.stockCodeList.Clear();
                this.tableChart.CheckedCodeList.Clear();
                this.stockCodeList.AddRange(interCodeList);
                this.tableChart.CheckedCodeList.AddRange(interCodeList);

                // blockDict is replaced by the newly built map, not merged with the old one.
                blockDict = codeDict;
                if (this.filterUiHeight > 0)
                    this.backAnalysisContainer.ExcuteNew(browserMode, false);
                this.SetDataSourceRowCount();
                if (stockCount != innercodeStockDict.Count || isFirstRequestQuoteInd)
                {
                    RequestQuoteIndData();
                }
                if (IsIntersection)
                {
                    if (!this.IsHasIndicator)
                    {
                        FillData(true, false);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the row list when the cross-fund switch changes. Turning it on narrows the
        /// current rows to main fund codes. Turning it off rebuilds the rows from blockDict without
        /// deleted codes. It then recounts, reselects and refills.
        /// </summary>
        public void CorssFundMianCode()
        {
            try
            {
                List<string> codeList = new List<string>();
                if (this.IsCrossFundCode)
                {
                    foreach (string code in stockCodeList)
                    {
                        if (DataCore.CreateInstance().GetAllFundMainCode().ContainsKey(code))
                        {
                            codeList.Add(code);
                        }
                    }
                }
                else
                {
                    // Deleted codes are put in a dictionary, so each code in blockDict is checked
                    // in constant time.
                    Dictionary<string, int> delCodeDict = new Dictionary<string, int>();
                    foreach (string code in delStockCodeList)
                    {
                        delCodeDict[code] = 0;
                    }
                    foreach (var code in blockDict.Keys)
                    {
                        if (delCodeDict.ContainsKey(code)) continue;
                        codeList.Add(code);
                    }
                }
                this.stockCodeList.Clear();
                this.tableChart.CheckedCodeList.Clear();
                this.stockCodeList.AddRange(codeList);
                this.tableChart.CheckedCodeList.AddRange(codeList);
                if (this.filterUiHeight > 0)
                    this.backAnalysisContainer.ExcuteNew(browserMode, false);
                // Every row is checked at this point, so hideRowCount starts at 0.
                this.tableChart.CodeList = this.stockCodeList;
                int rowCount = this.stockCodeList.Count;
                int hideRowCount = rowCount - this.tableChart.CheckedCodeList.Count;
                filterCheckedCodeList.Clear();
                if (this.stockFilterHelper.DictFilter.Count > 0)
                {
                    // With filters, counts come from the filtered list. For example, 10 codes of
                    // which 6 pass the filter and 4 are checked give rowCount 6 and hideRowCount
                    // 2.
                    this.filterStockCodeList = this.stockFilterHelper.Filter(browserMode, this.stockCodeList, selfDict, nodeDict, BlockDict);
                    this.filterStockCodeList.ForEach(t =>
                        {
                            if (this.tableChart.CheckedCodeList.Contains(t)) filterCheckedCodeList.Add(t);
                        });
                    rowCount = this.filterStockCodeList.Count;
                    hideRowCount = rowCount - filterCheckedCodeList.Count;
                    this.tableChart.CodeList = this.filterStockCodeList;
                    if (this.stockFilterHelper.DictFilter.Count > 0)
                    {
                        this.tableChart.SelectedCodeList.Clear();
                        // Selection moves to the first row of the list shown, filtered or not.
                        if (this.filterStockCodeList.Count > 0) this.tableChart.SetSelectedCode(this.filterStockCodeList[0]);
                    }
                }
                else
                {
                    if (this.filterStockCodeList.Count > 0) this.filterStockCodeList.Clear();
                    if (this.stockCodeList.Count > 0)
                    {
                        this.tableChart.SetSelectedCode(this.stockCodeList[0]);
                    }
                    // When the block is cross-marked, the hidden count is taken from the
                    // cross-market checked list instead.
                    if (this.isBlockCrossMarked) hideRowCount = rowCount - crossCheckedCodeList.Count;
                }
                // RowCount is assigned only when it changes.
                if (this.tableChart.RowCount != rowCount) this.tableChart.RowCount = rowCount;
                // Reports the total, filtered and hidden counts to listeners before the statistics
                // state is updated and the table is refilled.
                this.TriggerCheckedEvent(this.stockCodeList.Count, this.filterStockCodeList.Count, hideRowCount);
                CheckedStatusForStaticalAndShape();
                this.FillData(true, false);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 交集
        /// </summary>
        private List<string> GetIntersectionCodeList(string innerCode, string innerCode1, ref Dictionary<string, CalveTor.Data.Define.StockEntity> codeDict)
        {
            List<string> interCodeList = new List<string>();
            Dictionary<string, Dictionary<string, CalveTor.Data.Define.StockEntity>> codeStockDict = DataCore.CreateInstance().BlockCodeStockDict;
            if (!codeStockDict.ContainsKey(innerCode) || !codeStockDict.ContainsKey(innerCode1)) return interCodeList;
            // The keys of the larger category are walked and looked up in the other one. The
            // result holds the same codes either way; only the entity stored comes from the
            // category being walked.
            if (codeStockDict[innerCode].Count > codeStockDict[innerCode1].Count)
            {
                foreach (string stockCode in codeStockDict[innerCode].Keys)
                {
                    if (!codeStockDict[innerCode1].ContainsKey(stockCode)) continue;
                    codeDict[stockCode] = codeStockDict[innerCode][stockCode];
                    // In cross-fund mode, a non-main fund code is stored in codeDict but left out
                    // of the returned list.
                    if (IsCrossFundCode && !DataCore.CreateInstance().GetAllFundMainCode().ContainsKey(codeDict[stockCode].StockCode))
                    {
                        continue;
                    }
                    interCodeList.Add(stockCode);
                }
            }
            else
            {
                foreach (string stockCode in codeStockDict[innerCode1].Keys)
                {
                    if (!codeStockDict[innerCode].ContainsKey(stockCode)) continue;
                    codeDict[stockCode] = codeStockDict[innerCode1][stockCode];
                    if (IsCrossFundCode && !DataCore.CreateInstance().GetAllFundMainCode().ContainsKey(codeDict[stockCode].StockCode))
                    {
                        continue;
                    }
                    interCodeList.Add(stockCode);
                }
            }
            return interCodeList;
        }

        #endregion

        #endregion
    }
}
