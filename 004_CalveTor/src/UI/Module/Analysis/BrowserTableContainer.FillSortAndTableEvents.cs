/*
 * Partial class of BrowserTableContainer that fills the visible table rows and columns and handles
 * the table's mouse, sort, tree, row-selection, drag and column-menu events. The code list shown
 * is `filterStockCodeList` whenever `stockFilterHelper.DictFilter` has entries, and
 * `stockCodeList` otherwise, and every handler picks its list by that rule. Sorting and row drags
 * reorder that list, hand it to `tableChart.CodeList`, then call `FillData` to rewrite the visible
 * rows. Column indexes are passed on to `statisticsChart` unchanged and to `groupStatisticChart`
 * shifted by one.
 */
using EmBlockMag;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using CalveTor.UI.Module.Analysis.CenterControl;
using static CalveTor.UI.Module.Analysis.CenterControl.ExpandMenu;
using CalveTor.UI.Module.Analysis.FundManager;
using CalveTor.UI.Module.Analysis.Statistics;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.TimeData;
using CalveTor.UI.Module.BackAnalysis;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.FilterManager.FilterForm;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis
{
    public partial class BrowserTableContainer : ChartBase
    {
        /// <summary>
        /// Rewrites only the rows and columns in the scroll window. Rows run from `firstRowIndex`
        /// to `lastRowIndex` and columns from `firstColIndex` to `lastColIndex`. `isUpdate`
        /// controls whether the table repaints; `isScrollBar` is passed to `Statical`. Any
        /// exception is logged and swallowed.
        /// </summary>
        private void FillData(bool isUpdate = true, bool isScrollBar = false)
        {
            try
            {
                // A filter that matches nothing leaves the current rows untouched rather than
                // drawing an empty window.
                if (stockFilterHelper.DictFilter.Count > 0 && filterStockCodeList.Count == 0)
                {
                    return;
                }
                // Sets the header checkbox of the last frozen column. It is checked when any code
                // is checked, and half-checked when some but not all are, using the filtered,
                // cross-marked or plain checked list. With 10 codes and 4 checked, it is checked
                // and half-checked; with 10 of 10, it is checked only.
                if (browserMode != BrowserType.BLOCKSEQUENCE)
                {
                    tableChart.ColumnList[frozenColumnCount - 1].IsChecked = stockFilterHelper.DictFilter.Count > 0 ? (filterCheckedCodeList.Count > 0) : (tableChart.CheckedCodeList.Count > 0);
                    if (stockFilterHelper.DictFilter.Count > 0)
                        tableChart.IsHalfChecked = (filterStockCodeList.Count != filterCheckedCodeList.Count) && filterCheckedCodeList.Count > 0;
                    else
                        if (isBlockCrossMarked)
                            tableChart.IsHalfChecked = (crossCheckedCodeList.Count != stockCodeList.Count) && crossCheckedCodeList.Count > 0;
                        else
                            tableChart.IsHalfChecked = stockCodeList.Count != tableChart.CheckedCodeList.Count && tableChart.CheckedCodeList.Count > 0;
                }

                // Row i of `rowList` shows code number `firstRowIndex + i`. With first 20 and last
                // 45, 25 rows are filled and row 0 gets serial "21".
                int visibileCount = lastRowIndex - firstRowIndex;
                int codeListIndex = firstRowIndex;
                for (int i = 0; i < visibileCount; i++)
                {
                    // `rowList` may hold fewer row objects than the window, and the code list may
                    // end first; either stops filling.
                    if (i > rowList.Count - 1) break;

                    string code = "";
                    if (stockFilterHelper.DictFilter.Count > 0)
                    {
                        if (codeListIndex > filterStockCodeList.Count - 1) break;
                        code = filterStockCodeList[codeListIndex];
                    }
                    else
                    {
                        if (codeListIndex > stockCodeList.Count - 1) break;
                        code = stockCodeList[codeListIndex];
                    }

                    // Column 0 always gets the 1-based position in the whole list, not the row's
                    // position on screen.
                    rowList[i].CellList[0].CellValue = (codeListIndex + 1).ToString();
                    switch (browserMode)
                    {
                        // Tree modes read node data from `nodeDict`. A code with no node leaves
                        // that row's cells as they were and skips the index increment.
                        case BrowserType.Combination:
                            if (nodeDict.ContainsKey(code))
                            {
                                Node node = nodeDict[code];
                                rowList[i].CellList[1].CellValue = node.Id;
                                rowList[i].CellList[2].CellValue = node.Code;
                                rowList[i].CellList[2].Level = node.Depth;
                                rowList[i].CellList[2].IsHasChild = node.ChildNodeList.Count > 0;
                                rowList[i].CellList[2].IsExpand = node.IsExpand;
                                rowList[i].CellList[3].CellValue = node.Text; ;
                                rowList[i].CellList[frozenColumnCount - 1].IsChecked = stockFilterHelper.DictFilter.Count > 0 ? filterCheckedCodeList.Contains(code) : tableChart.CheckedCodeList.Contains(code);
                            }
                            else
                            {
                                continue;
                            }
                            break;
                        case BrowserType.Block:
                            if (nodeDict.ContainsKey(code))
                            {
                                Node node = nodeDict[code];
                                // While the block tool is checked, every node is drawn flat at
                                // level 1 with no expand marker, whatever its real depth.
                                bool isActivityChange = blockToolManager.IsChecked;
                                rowList[i].CellList[1].CellValue = node.Id;
                                rowList[i].CellList[2].CellValue = node.Text;
                                rowList[i].CellList[2].Level = isActivityChange ? 1 : node.Depth;
                                rowList[i].CellList[2].IsHasChild = isActivityChange ? false : node.ChildNodeList.Count > 0;
                                rowList[i].CellList[2].IsExpand = node.IsExpand;
                            }
                            else
                            {
                                continue;
                            }
                            break;
                        // Plain stock modes index `blockDict` directly, so every shown code needs
                        // an entry there.
                        default:
                            rowList[i].CellList[1].CellValue = code;
                            rowList[i].CellList[2].CellValue = blockDict[code].StockName;
                            rowList[i].CellList[frozenColumnCount - 1].IsChecked = stockFilterHelper.DictFilter.Count > 0 ? filterCheckedCodeList.Contains(code) : tableChart.CheckedCodeList.Contains(code);
                            break;
                    }
                    codeListIndex++;
                }

                // `colNo` is the running data-cell number across the window. It advances only for
                // RaRd and indicator columns, so other columns do not shift the numbering used by
                // `FillRaRdColumn` and `FillTable`.
                int colNo = FunctionHelper.FirstVisibleCellIndex(firstColIndex, lastColIndex, frozenColumnCount);
                for (int i = firstColIndex; i <= lastColIndex; i++)
                {
                    // Stops when no rows are visible or the window runs past the last column.
                    if (visibileCount <= 0 || i > tableChart.ColumnList.Count - 1)
                    {
                        break;
                    }
                    CyviRa column = tableChart.ColumnList[i];
                    if (column.Tag is RaRdExpress)
                    {
                        colNo++;
                        FillRaRdColumn(column, i, colNo);
                    }
                    else if (column.IndicatorId > 0)
                    {
                        colNo++;
                        column.IsExtraData = true;
                        // Uses the entity cached for this column number when present, otherwise
                        // looks one up by indicator id.
                        IndicatorEntity entity = indicatorColNoDict.ContainsKey(column.ColumnNumber) ? indicatorColNoDict[column.ColumnNumber] : DataCore.CreateInstance().GetIndicatorEntityByCustomerId(column.IndicatorId, false);
                        FillTable(entity, colNo);
                    }
                }

                if (isUpdate)
                {
                    tableChart.Refresh();
                }
                // Statistics and the indicator shape are refreshed even when the table itself is
                // not repainted.
                Statical(false, isScrollBar);
                if (stockIndicatorShape != null)
                {
                    stockIndicatorShape.UpdateData();
                }
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Keeps the statistics charts scrolled in step with the table and re-raises the scroll
        /// event to outside listeners.
        /// </summary>
        private void TableChart_HScrollBarStatusChanged(int pageSize, int total, int pos)
        {
            if (statisticsChart != null) statisticsChart.HsMovingWidth = pos;
            if (groupStatisticChart != null) groupStatisticChart.SetHScrollBarPostion(pos);
            if (HScrollBarStatusChanged != null)
            {
                HScrollBarStatusChanged(pageSize, total, pos);
            }
        }

        /// <summary>
        /// Left click opens the sequence view for the clicked cell and closes the map form. Right
        /// click shows the column menu, but only over the table's used area.
        /// </summary>
        private void TableChart_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Builds the filter UI on first use, because `backAnalysisContainer` is needed
                    // immediately below.
                    if (backAnalysisContainer == null)
                        IniFilterUI();

                    backAnalysisContainer.SetIsAction();
                    if (isTriggerSequce)
                    {
                        // In fund mode, a column whose indicator lacks fund permission does
                        // nothing.
                        if (browserMode == BrowserType.FUND)
                        {
                            IndicatorEntity entity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(tableChart.ColumnList[colIndex].IndicatorId, false);
                            if (!DataCore.CreateInstance().IsHasFundPermission(entity.IndicatorCode))
                            {
                                return;
                            }
                        }
                        if (!SequenceUIVisible)
                            OpenOtherUI(UIType.Sequence, true, null);
                        // Tree modes take the display name from the node text; other modes take it
                        // from the stock name.
                        string name = (browserMode == BrowserType.Combination || browserMode == BrowserType.Block) ? nodeDict[code].Text : blockDict[code].StockName;
                        GetTimeDataChart().CompareDataTriggerNew(tableChart.ColumnList[colIndex], code, name, tableChart.CodeColNoSeqDict, tableChart.ColNoCodeSeqDcit);
                        if (OtherUIClose != null)
                            OtherUIClose(UIType.None);
                    }

                    if (rowIndex >= 0)
                    {
                        if (mForms != null && mForms.Visible)
                        {
                            mForms.CloseControl(new Point());
                            ParentControl.Invoke(new HideControl(HideMapForm));
                        }
                    }
                }

                if (e.Button == MouseButtons.Right)
                {
                    if (mForms != null && mForms.Visible)
                    {
                        mForms.CloseControl(new Point());
                        ParentControl.Invoke(new HideControl(HideMapForm));
                    }

                    // Ignores right clicks to the right of the column header's right edge.
                    if (e.Location.X > tableChart.ColumnList[colIndex].HeaderRect.Right) return;
                    if (rowList != null && rowList.Count > 0)
                    {
                        // Index of the last drawn row, clamped to `rowList`. A click below that
                        // row's text gets no menu; with no rows, a click below the header gets no
                        // menu.
                        int lastVisibleRowIndex = lastRowIndex - firstRowIndex - 1;
                        if (lastVisibleRowIndex > rowList.Count - 1) lastVisibleRowIndex = rowList.Count - 1;
                        if (e.Location.Y > rowList[lastVisibleRowIndex].CellList[0].TextRect.Bottom) return;
                    }
                    else
                    {
                        if (e.Location.Y > tableChart.ColumnList[colIndex].HeaderRect.Bottom) return;
                    }
                    ShowRightMenu(tableChart.Property.SelectedColumn, e.Location);

                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// A left click that ends on a sortable header (data or tree column) re-sorts by that
        /// column and refills the table. A mouse-up that ends a column swap does nothing.
        /// </summary>
        private void TableChart_TableMouseUp(MouseEventArgs e, int colIndex, int rowIndex, bool isSwap)
        {
            try
            {
                if (StopHscollBar != null)
                    StopHscollBar();

                if (isSwap)
                    return;
                if (e.Button == MouseButtons.Left)
                {
                    if (colIndex < 0 || colIndex > tableChart.ColumnList.Count - 1) return;
                    CyviRa column = tableChart.ColumnList[colIndex];
                    if ((column.ColumnType != ColumnMode.DataColumn) && column.ColumnType != ColumnMode.TreeColumn) return;
                    // In LocalDebt mode, a third consecutive click on the same header clears
                    // sorting and refills in the current order. The first click sets `sortCount`
                    // to 1 and the second to 2, and each of those toggles `IsAsc`.
                    if (sortCount >= 2 && browserMode == BrowserType.LocalDebt && column == sortCol && column.HeaderRect.Contains(e.Location))
                    {
                        sortCol.IsSort = false;
                        sortCount = 0;
                        sortCol = null;
                        FillData(true, false);
                        return;
                    }
                    bool isSortAction = false;
                    if (column.HeaderRect.Contains(e.Location))
                    {
                        // Only one column shows a sort mark at a time, and each click flips the
                        // direction.
                        if (sortCol != null) sortCol.IsSort = false;
                        column.IsSort = true;
                        column.IsAsc = !column.IsAsc;

                        if (browserMode == BrowserType.LocalDebt)
                        {
                            if (sortCol == column)
                            {
                                sortCount += 1;
                            }
                            else
                            {
                                sortCount = 1;
                            }
                        }

                        sortCol = column;
                        if (column.Frozen)
                        {
                            isSortAction = true;
                            // In block mode with a filter active, `SetFilterRowCount` is called
                            // instead of sorting here.
                            if (browserMode == BrowserType.Block && IsHasFilter)
                                SetFilterRowCount();
                            else
                                SortColumn(column, colIndex);
                        }
                        else if (column.Tag is RaRdExpress)
                        {
                            isSortAction = true;
                            if (browserMode == BrowserType.Block && IsHasFilter)
                                SetFilterRowCount();
                            else
                                SortColumnForRaRd(column);
                        }
                        else
                        {
                            // Non-frozen columns pass index 0; `SortColumn` uses the index only
                            // for frozen columns.
                            isSortAction = true;
                            if (browserMode == BrowserType.Block && IsHasFilter)
                                SetFilterRowCount();
                            else
                                SortColumn(column, 0);
                        }

                        // After the reorder, finds the first code in the new order that is
                        // selected and pins its row with `FixRow`. If nothing is selected, no row
                        // is pinned.
                        int index = -1;
                        List<string> codeList = StockCodeList;
                        string code = codeList.Count > 0 ? codeList[0] : "";
                        for (int i = 0; i < codeList.Count; i++)
                        {
                            if (!tableChart.SelectedCodeList.Contains(codeList[i]))
                                continue;
                            index = i;
                            code = codeList[index];
                            break;
                        }
                        if (index >= 0) tableChart.FixRow(index, code);
                        if (isSortAction) FillData(true, false);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// With `isTriggerHistory`, adds the node to the history. Otherwise, toggles the node's
        /// expansion and rebuilds the rows. Returns true only when an expansion was toggled.
        /// </summary>
        private bool TableChart_TreeNodeClick(bool isTriggerHistory, bool isTriggerNodeStatus, string nodeId, bool isChecked)
        {
            if (isTriggerHistory)
            {
                Dictionary<string, string> dictSelected = new Dictionary<string, string>();
                // History entries map node code to node text. `HistoryCodeList` keeps node ids,
                // skips duplicates and stops growing at 6.
                dictSelected[nodeDict[nodeId].Code] = nodeDict[nodeId].Text;
                if (tableChart.HistoryCodeList == null) tableChart.HistoryCodeList = new List<string>();
                if (!tableChart.HistoryCodeList.Contains(nodeId) && tableChart.HistoryCodeList.Count < 6)
                    tableChart.HistoryCodeList.Add(nodeId);

                BatchAddHistory(dictSelected, false);
            }
            else
            {
                if (nodeDict.ContainsKey(nodeId) && isTriggerNodeStatus)
                {
                    bool status = nodeDict[nodeId].IsExpand;
                    nodeDict[nodeId].IsExpand = !status;

                    // Block mode re-sorts the tree first, so newly visible children land in sorted
                    // order.
                    if (sortCol != null && browserMode == BrowserType.Block)
                    {
                        BlockSort();
                    }

                    // The row count is reset before sorting, and sorting reuses the column that is
                    // marked sorted.
                    SetTestRowCount();
                    if (sortCol != null)
                    {
                        int index = GetSortColumnIndex();
                        if (index > -1) SortColumn(sortCol, index);
                    }
                    FillData(true, false);

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 表格行改变事件
        /// </summary>

        private void TableChart_SelectRowChange(string id, string secCodeName)
        {
            // In Issuer mode, the first non-empty row selection opens the BondsIn view once and
            // disables its menu item.
            if (browserMode == BrowserType.Issuer && !BondsInUIVisible && !string.IsNullOrEmpty(id) && isFirstRwoChange)
            {
                OpenOtherUI(UIType.BondsIn, true, null);
                isFirstRwoChange = false;
                if (bondsInItem != null) bondsInItem.IsDisabled = true;
            }
            if (browserMode == BrowserType.Issuer && BondsInUIVisible && !string.IsNullOrEmpty(id))
            {
                // Without flow permission, no request is sent.
                if (!DataCore.CreateInstance().IsHasFlow(ParentControl)) return;

                if (string.IsNullOrEmpty(secCodeName))
                {
                    // When no name comes with the row, the first stock entity for the id supplies
                    // it.
                    List<StockEntity> stocks = DataCore.CreateInstance().GetStockEntityList(id);
                    if (stocks != null && stocks.Count > 0)
                        secCodeName = stocks[0].StockName;
                }
                var bondIndataPacket = new BondInDataPacket();
                bondIndataPacket.ChartID = ChartID.ToString();
                bondIndataPacket.TitleName = secCodeName;
                // Only the part of the id before the first dot is sent; "123.AB" gives "123".
                bondIndataPacket.SecCode = id.Split('.')[0];
                bondIndataPacket.isValueData = false;
                BondsInDataCore.CreateInstance().SendRequestBondsInData(bondIndataPacket);
            }
            else if (browserMode == BrowserType.Issuer && BondsInUIVisible && string.IsNullOrEmpty(id))
            {
                if (!DataCore.CreateInstance().IsHasFlow(ParentControl)) return;

                var bondIndataPacket = new BondInDataPacket();
                bondIndataPacket.ChartID = ChartID.ToString();
                bondIndataPacket.TitleName = "";
                bondIndataPacket.SecCode = "";
                bondIndataPacket.isValueData = false;
                BondsInDataCore.CreateInstance().SendRequestBondsInData(bondIndataPacket);
            }
        }

        /// <summary>
        /// In FundManager mode, the first selection opens the fund manager view through
        /// `OtherUIOpen`. Later selections retitle `managerChart` with the first selected code and
        /// its name, but only while the view has height.
        /// </summary>
        private void TableChart_TableSelectRowChange()
        {
            if (browserMode != BrowserType.FundManager) return;
            if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0) return;
            if (isFirstRwoChange && !FundManagerUIVisible)
            {
                isFirstRwoChange = false;
                if (OtherUIOpen != null)
                    OtherUIOpen(UIType.FundManager);
            }
            else if (managerChart != null && fundManagerHeight > 0)
                managerChart.SetTitle(tableChart.SelectedCodeList[0], blockDict[tableChart.SelectedCodeList[0]].StockName);
        }
        /// <summary>
        /// 时序窗口垂直滚动条处理
        /// </summary>

        private void TableChart_SeqCellBottomRefresh()
        {
            if (timeDataChart != null)
                timeDataChart.Refresh();
        }

        /// <summary>
        /// 行拖动事件
        /// </summary>

        private void TableChart_DropRowSwap(int rowIndex, int swapRowIndex)
        {
            // Moves the dragged code to the target position in the active list, then refills.
            // Dragging B from 1 to 3 in [A,B,C,D] inserts first, giving [A,B,C,B,D], then removes
            // index 1, giving [A,C,B,D]. Dragging C from 2 to 0 removes it first, then inserts it,
            // giving [C,A,B,D].
            if (rowIndex == swapRowIndex)
                return;
            if (stockFilterHelper.DictFilter.Count > 0)
            {
                string curCode = filterStockCodeList[rowIndex];
                if (swapRowIndex < rowIndex)
                {
                    filterStockCodeList.Remove(curCode);
                    filterStockCodeList.Insert(swapRowIndex, curCode);
                }
                else
                {
                    filterStockCodeList.Insert(swapRowIndex, curCode);
                    filterStockCodeList.RemoveAt(rowIndex);
                }
                tableChart.CodeList = filterStockCodeList;
            }
            else
            {
                string curCode = stockCodeList[rowIndex];
                if (swapRowIndex < rowIndex)
                {
                    stockCodeList.Remove(curCode);
                    stockCodeList.Insert(swapRowIndex, curCode);
                }
                else
                {
                    stockCodeList.Insert(swapRowIndex, curCode);
                    stockCodeList.RemoveAt(rowIndex);
                }
                tableChart.CodeList = stockCodeList;
            }
            FillData(true, false);
        }

        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="col"></param>
        private void SortColumnForRaRd(CyviRa col)
        {
            // Sorts by the precomputed RaRd values of this column, taken from `colNoRaRdDataDict`.
            // With a filter, only filtered codes that have a value are kept; without one, the
            // column's dictionary is used as is.
            Dictionary<string, double> dataDict = colNoRaRdDataDict[col.ColumnNumber];
            Dictionary<string, double> sortDict = new Dictionary<string, double>();
            List<string> sortColCodeList;
            if (stockFilterHelper.DictFilter.Count > 0)
            {
                foreach (string code in filterStockCodeList)
                {
                    if (dataDict.ContainsKey(code)) sortDict[code] = dataDict[code];
                }
            }
            else
            {
                sortDict = dataDict;
            }
            sortColCodeList = FunctionHelper.RaRdColumnSort(sortDict, col.IsAsc);
            // Block mode passes the sorted codes through the block tool so the tree structure from
            // `nodeDict` and `depthNodeDict` is kept.
            if (browserMode == BrowserType.Block)
                sortColCodeList = blockToolManager.SortForRaRd(col.IsAsc, sortColCodeList, nodeDict, depthNodeDict, sortDict);
            // The sorted result replaces the active list and the table's code list.
            if (stockFilterHelper.DictFilter.Count > 0)
                filterStockCodeList = sortColCodeList;
            else
                stockCodeList = sortColCodeList;
            tableChart.CodeList = sortColCodeList;
        }
        /// <summary>
        /// 排序功能
        /// </summary>
        /// <param name="col"></param>
        /// <param name="colIndex"></param>
        private void SortColumn(CyviRa col, int colIndex)
        {
            // Block mode sorts either by RaRd values or by the block tree. With a filter, the RaRd
            // branch has already set the filtered list, so it returns before the filter step
            // below.
            if (browserMode == BrowserType.Block)
            {
                if (col.Tag is RaRdExpress)
                {
                    GetRaRdData(col);
                    SortColumnForRaRd(col);
                    if (IsHasFilter) return;
                }
                else
                {
                    BlockSort();
                }
            }
            else
            {
                if (col.Frozen)
                {
                    // Combination mode builds a parallel list of node codes (index 2) or node
                    // texts (other indexes) for `FrozenColumnSort`. This is needed because these
                    // codes have no `blockDict` names.
                    List<string> supList = null;
                    if (browserMode == BrowserType.Combination)
                    {
                        supList = new List<string>();
                        foreach (string code in stockCodeList)
                        {
                            if (colIndex == 2)
                                supList.Add(nodeDict[code].Code);
                            else
                                supList.Add(nodeDict[code].Text);
                        }
                    }
                    stockCodeList = FunctionHelper.FrozenColumnSort(stockCodeList, blockDict, colIndex, col.IsAsc, supList);
                }
                else
                {
                    stockCodeList = FunctionHelper.SortBlockCode(col.IndicatorId, GetCodeDict(), col.IsAsc, col.IsCalculateIndicator || col.IsCustomerIndicator);
                }
            }

            // The full list is sorted, then the filtered list is rebuilt in that new order,
            // keeping only codes that were already filtered. Sorted [D,A,C,B] with filter {B,D}
            // gives [D,B].
            if (stockFilterHelper.DictFilter.Count > 0)
            {
                //记录已过滤原始数据、并排序数据
                List<string> filterStockCodeListOld = new List<string>(filterStockCodeList.Count);
                filterStockCodeListOld.AddRange(filterStockCodeList);
                filterStockCodeList.Clear();
                for (int i = 0; i < stockCodeList.Count; i++)
                {
                    string code = stockCodeList[i];
                    if (filterStockCodeListOld.Contains(code))
                        filterStockCodeList.Add(code);
                }
                if (tableChart != null) tableChart.CodeList = filterStockCodeList;
            }
            else
            {
                if (tableChart != null) tableChart.CodeList = stockCodeList;
            }
        }

        /// <summary>
        /// Returns the index of the first column marked `IsSort`. Returns -1 when no sort column is
        /// set, or when no column is marked.
        /// </summary>
        private int GetSortColumnIndex()
        {
            if (sortCol == null) return -1;
            int colIndex = -1;
            if (tableChart.ColumnList == null) return colIndex;
            for (int i = 0; i < tableChart.ColumnList.Count; i++)
            {
                CyviRa col = tableChart.ColumnList[i];
                if (col.IsSort)
                {
                    colIndex = i;
                    break;
                }
            }
            return colIndex;
        }

        /// <summary>
        /// 编辑列宽
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="colWidth"></param>
        private void TableChart_EditColumnWidth(int colIndex, int colWidth)
        {
            // Maps a table column to the two statistics charts: the main chart is offset by one
            // and the group chart by two. With `firstColIndex` 5, column 7 becomes main index 3
            // and group index 4.
            int mainColIndex = colIndex - firstColIndex + 1;
            int mainColWidth = colWidth;
            int timeDataColIndex = colIndex + 1 - firstColIndex + 1;
            int timeDataColWidth = colWidth;
            // A resized frozen column makes each chart treat all frozen columns as one cell. The
            // main chart gets index 0 with all frozen widths summed; the group chart gets index 1
            // with column 0's width left out. Widths 40, 80 and 100 give 220 and 180.
            if (colIndex < frozenColumnCount)
            {
                timeDataColIndex = 1;
                mainColIndex = 0;
                mainColWidth = 0;
                timeDataColWidth = 0;
                for (int i = 0; i < frozenColumnCount; i++)
                {
                    mainColWidth += tableChart.ColumnList[i].Width;
                    if (i > 0) timeDataColWidth += tableChart.ColumnList[i].Width;
                }
            }
            // Remembers the checkbox column's width after a resize.
            if (tableChart.ColumnList[colIndex].ColumnType == ColumnMode.CheckBoxColumn) checkedColumnWidth = tableChart.ColumnList[colIndex].Width;
            if (statisticsChart != null) statisticsChart.EditColumnWidth(mainColIndex, mainColWidth);
            if (groupStatisticChart != null) groupStatisticChart.EditColumnWidth(timeDataColIndex, timeDataColWidth);
        }

        /// <summary>
        /// Rebuilds the RaRd column map first, because the swap has changed column positions; then
        /// mirrors the swap into both statistics charts.
        /// </summary>
        private void TableChart_SwapColumnEvent(int startColIndex, int endColIndex)
        {
            SetColIndexForRaRdColumn();
            statisticsChart.SwapColumn(startColIndex, endColIndex, endColIndex > startColIndex);
            groupStatisticChart.SwapColumn(startColIndex + 1, endColIndex + 1);
        }

        /// <summary>
        /// Rebuilds the column-index to column-number map for RaRd columns over the non-frozen
        /// columns. This happens only when the map already has entries.
        /// </summary>
        private void SetColIndexForRaRdColumn()
        {
            if (colIndexColNoRaRdDcit != null && colIndexColNoRaRdDcit.Count > 0)
            {
                colIndexColNoRaRdDcit.Clear();
                for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++)
                {
                    CyviRa col = tableChart.ColumnList[i];
                    if (col.Tag is RaRdExpress)
                    {
                        colIndexColNoRaRdDcit[i] = col.ColumnNumber;
                    }
                }
            }
        }
        #region 列相关操作
        /// <summary>
        /// Selects the right-clicked column before showing its menu, so the menu acts on that
        /// column.
        /// </summary>
        private void ColMenu_MouseButtonRightEvent(Point location, int colIndex)
        {
            tableChart.UpdateSelectedColumn(colIndex);
            ShowRightMenu(tableChart.ColumnList[colIndex], location);
        }

        /// <summary>
        /// Handles the column menu's collect, edit and filter buttons for one column. The column
        /// becomes selected first, and errors are logged.
        /// </summary>
        private void Col_ExpandClickEvent(ExpandType expandType, int columnIndex)
        {
            try
            {
                CyviRa column = tableChart.ColumnList[columnIndex];
                tableChart.UpdateSelectedColumn(columnIndex);
                switch (expandType)
                {
                    case ExpandType.Collect:
                        // Collect toggles the menu's collected state and resets which menu buttons
                        // show. The stored state and the listeners change only for non-calculated
                        // columns that allow user collecting.
                        bool isCollected = !column.IsCollected;
                        column.ColMenu.IsCollected = isCollected;
                        if (column.IsCalculateIndicator)
                        {
                            column.ColMenu.IsEditVisible = false;
                        }
                        else
                        {
                            column.ColMenu.IsEditVisible = column.ParamContext != null && column.ParamContext.Count > 0;
                        }
                        column.ColMenu.IsFilterVisible = true;
                        column.ColMenu.IsCollectVisible = !column.IsCalculateIndicator && !column.IsCustomerIndicator;
                        if (!column.IsCalculateIndicator && column.AllowUserCollect)
                        {
                            FunctionHelper.CollectIndicatorOperate(browserMode, tableChart, isCollected, indicatorColNoDict[column.ColumnNumber]);
                            column.IsCollected = isCollected;
                            if (CollectIndicatorChanged != null)
                                CollectIndicatorChanged(isCollected, indicatorColNoDict[column.ColumnNumber].IndicatorCode);
                        }
                        break;
                    case ExpandType.Edit:
                        // Edit is ignored for calculated columns and for columns without shown
                        // parameters. `OtherControlShowing` is true only while the parameter
                        // editor runs.
                        if (column.IsCalculateIndicator || !column.IsParamterShow) return;
                        tableChart.OtherControlShowing = true;
                        column.ColMenu.OtherControlShowing = true;
                        FunctionHelper.ModifySingleParamter(parentChartId, column.ColumnNumber, indicatorColNoDict, browserMode);
                        tableChart.OtherControlShowing = false;
                        column.ColMenu.OtherControlShowing = false;
                        break;
                    case ExpandType.Filter:
                        // Filter marks another control as showing unless the column menu already
                        // has an operation, then opens the filter menu at the header's
                        // bottom-right corner.
                        if (column.ColMenu.IsHasOperation)
                        {
                            tableChart.OtherControlShowing = false;
                            column.ColMenu.OtherControlShowing = false;
                        }
                        else
                        {
                            tableChart.OtherControlShowing = true;
                            column.ColMenu.OtherControlShowing = true;
                        }
                        ShowColFilterMenu(column, new Point(column.HeaderRect.Right, column.HeaderRect.Bottom));
                        break;
                }
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("扩展功能：" + e.Message + Environment.NewLine + e.StackTrace);
            }
        }

        /// <summary>
        /// Sets a column's menu from its filter, collected and indicator kind. The order matters:
        /// later checks hide collect and edit for calculated and customer indicators even after the
        /// collected branch made collect visible.
        /// </summary>
        private void SetColMenuStatus(CyviRa col, string indicatorCode)
        {
            if (col.IsHasFilter)
            {
                SetFilterMenu(col);
            }
            if (collectedIndicatorCodeList.Contains(indicatorCode))
            {
                col.IsCollected = true;
                col.ColMenu.IsCollectVisible = true;
                col.ColMenu.IsCollected = true;
                col.ColMenu.IsColumnSelected = true;
            }
            if (col.IsCalculateIndicator)
            {
                col.ColMenu.IsEditVisible = false;
                col.ColMenu.IsCollectVisible = false;
            }
            if (col.IsCustomerIndicator) col.ColMenu.IsCollectVisible = false;
            if (col.ParamContext == null || col.ParamContext.Count == 0) col.ColMenu.IsEditVisible = false;
        }
        #endregion
    }
}
