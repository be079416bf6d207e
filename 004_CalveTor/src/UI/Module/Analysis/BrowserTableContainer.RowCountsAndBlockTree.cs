/*
 * Keeps the browser table's rows in step with the block tree, the active filters, the checked
 * codes and the selection, and handles adding, expanding, sorting and deleting block nodes. Adding
 * a block merges tree nodes into shared depth-indexed dictionaries (depthNodeDict, depthCodeDict,
 * nodeDict). The code list is then rebuilt through blockToolManager and narrowed by
 * stockFilterHelper. The resulting list, row count, selection and unchecked count are pushed to
 * tableChart, TriggerCheckedEvent, the statistics chart and the indicator shape. Member lists of
 * self-defined blocks arrive asynchronously through GetBlockCodeForBlock, and the history panel
 * and the history parameter on indicators are updated from here as well.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization.Json;

using CalveTor.Data.DataCore;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using CalveTor.UI.Module.FilterManager;
using EmCore;

using CalveTor.UI.Module.Analysis.Table;
using System.Diagnostics;
using QuateMex;
using CalveTor.Data.Define.CustomIndicator.Entity;
using EmSerDataService;
using EmQDS;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.Tree;

namespace CalveTor.UI.Module.Analysis
{
    public partial class BrowserTableContainer:ChartBase
    {

        /// <summary>
        /// Returns the codes of block innerCode, taken from DataCore's BlockCodeStockDict in that
        /// dictionary's key order, that are also keys of codeDict. An unknown block gives an empty
        /// list. codeDict is only read here, even though it is passed by ref.
        /// </summary>
        private System.Collections.Generic.List<string> GetIntersectionCodeList(string innerCode, ref System.Collections.Generic.Dictionary<string, CalveTor.Data.Define.StockEntity> codeDict)
        {
            var intersectionList = new System.Collections.Generic.List<string>();
            var codeStockDict = CalveTor.Data.DataCore.DataCore.CreateInstance().BlockCodeStockDict;
            if(!codeStockDict.ContainsKey(innerCode)) return intersectionList;
            var blockStockDict = codeStockDict[innerCode];          
            foreach(string code in blockStockDict.Keys)
            {
                if(!codeDict.ContainsKey(code)) continue;
                // With IsCrossFundCode set, a code also needs its entity's StockCode among the
                // fund main codes. Example: the block holds A, B and C, codeDict holds A and C,
                // and only C's StockCode is a fund main code, so the result is [C].
                if(IsCrossFundCode && !CalveTor.Data.DataCore.DataCore.CreateInstance().GetAllFundMainCode().ContainsKey(codeDict[code].StockCode)) continue;
                intersectionList.Add(code);
            }
            return intersectionList;
        }

        /// <summary>
        /// Looks for the row of code in the list the table is currently showing. That is
        /// filterStockCodeList when any filter exists, otherwise stockCodeList. Only the first
        /// match counts, and a code that is not found leaves the table untouched.
        /// </summary>
        private void FixRow(string code)
        {
            var scode = String.Empty;
            int rowIndex = -1;
            if (stockFilterHelper.DictFilter.Count > 0)
            {
                for(int i = 0;i < filterStockCodeList.Count;i++)
                {
                    if (filterStockCodeList[i] != code) continue;
                    rowIndex = i;
                    scode = filterStockCodeList[i];
                    break;
                }
            }
            else
            {
                for(int i = 0;i < stockCodeList.Count;i++)
                {
                    if (stockCodeList[i] != code) continue;
                    rowIndex = i;
                    scode = stockCodeList[i];
                    break;
                }
            }
            if (rowIndex > -1)
            {
                // A row outside firstRowIndex..lastRowIndex goes to tableChart.FixRow with its
                // index. A row inside that range is only selected and repainted.
                if (rowIndex < firstRowIndex || rowIndex > lastRowIndex)
                    tableChart.FixRow(rowIndex, scode);
                else
                {
                    tableChart.SetSelectedCode(scode);
                    tableChart.Refresh();
                }
            }
        }

        /// <summary>
        /// Builds a new list from blockDict's values in dictionary enumeration order. An empty
        /// blockDict gives an empty list.
        /// </summary>
        private System.Collections.Generic.List<StockEntity> GetALLStockEntity()
        {
            var stockEntityList = new System.Collections.Generic.List<StockEntity>();
            foreach (var entity in blockDict.Values)
            {
                stockEntityList.Add(entity);
            }
            return stockEntityList;
        }

        /// <summary>
        /// Full rebuild of the rows. In Block and Combination mode it regenerates stockCodeList
        /// from the depth dictionaries and recomputes top/bottom filter thresholds. Then it
        /// filters, chooses the selection, sets RowCount, raises the checked counts and refreshes
        /// statistics and shape. Indicator data is extracted last, once the list and row count are
        /// final.
        /// </summary>
        private void SetDataSourceRowCount()
        {
            #region 区块浏览器添加更新stockCodeList
            if (browserMode == BrowserType.Block || browserMode == BrowserType.Combination)
            {
                stockCodeList = blockToolManager.GetStockCodeList(depthNodeDict, depthCodeDict);
                if (IsHasFilter)
                {
                    foreach (var key in stockFilterHelper.DictFilter.Keys)
                    {
                        var filter = stockFilterHelper.DictFilter[key];
                        // Only top/bottom filters carry a threshold. It is recomputed here, before
                        // stockFilterHelper.Filter runs below. An empty list gives "0", and a null
                        // result from GetTopValue gives an empty string.
                        if (!filter.IsTop && !filter.IsBottom) continue;
                        if (stockCodeList.Count == 0) filter.TopDoubleString = "0";
                        else
                        {
                            var value = CalveTor.Data.DataCore.DataCore.CreateInstance().GetTopValue(browserMode, filter.TopNum, GetCodeDict(), filter.IndicatorId, filter.IsTop);
                            filter.TopDoubleString = value == null ? "" : value.ToString();
                        }
                    }
                }
            }
            #endregion
            tableChart.CodeList = stockCodeList;

            int rowCount = stockCodeList.Count;
            // Example: 50 codes with 12 entries in CheckedCodeList gives unCheckedCount 38. The
            // checked count is the table's whole CheckedCodeList, not only codes present in
            // stockCodeList.
            int unCheckedCount = rowCount - tableChart.CheckedCodeList.Count;

            #region 设置筛选列表数量

            // filterCheckedCodeList is rebuilt from scratch on every call. It holds the checked
            // codes that survive the filter, in filtered order.
            filterCheckedCodeList.Clear();
            if (stockFilterHelper.DictFilter.Count > 0)
            {
                // Example: 50 codes, the filters keep 20, and 5 of those are checked. rowCount
                // becomes 20, unCheckedCount becomes 15, and the table is switched to the filtered
                // list.
                filterStockCodeList = stockFilterHelper.Filter(browserMode, stockCodeList, selfDict, nodeDict,BlockDict);
                filterStockCodeList.ForEach(t => 
                {
                    if (tableChart.CheckedCodeList.Contains(t)) filterCheckedCodeList.Add(t);
                });
                rowCount = filterStockCodeList.Count;
                unCheckedCount = rowCount - filterCheckedCodeList.Count;
                tableChart.CodeList = filterStockCodeList;
                if (stockFilterHelper.DictFilter.Count > 0)
                {
                    // With filters the old selection is always dropped and the first filtered code
                    // selected. An empty filter result leaves nothing selected.
                    tableChart.SelectedCodeList.Clear();
                    if (filterStockCodeList.Count > 0)
                        tableChart.SetSelectedCode(filterStockCodeList[0]);
                }

            }
            else
            {
                // Without filters the stale filtered list is emptied, so the filtered count passed
                // to TriggerCheckedEvent below is 0. The first row is then selected.
                if (filterStockCodeList.Count > 0) filterStockCodeList.Clear();             
                if (stockCodeList.Count > 0)
                {
                    tableChart.SetSelectedCode(stockCodeList[0]);
                }
                // In block-cross mode the unchecked count is measured against crossCheckedCodeList
                // instead of the table's checked list.
                if (isBlockCrossMarked) unCheckedCount = rowCount - crossCheckedCodeList.Count;
            }
            #endregion
            #region 设置行数量
            // RowCount is assigned only when it differs, so an unchanged count does not reassign
            // the property.
            if (tableChart.RowCount != rowCount)
                tableChart.RowCount = rowCount;
            #endregion
            // Arguments are the total code count, the filtered code count and the unchecked count
            // computed above.
            TriggerCheckedEvent(stockCodeList.Count, filterStockCodeList.Count,unCheckedCount);
            CheckedStatusForStaticalAndShape();

            // Block and Combination mode need a non-empty nodeDict, and other modes a non-empty
            // blockDict. In both cases data is extracted only when indicators are present.
            if (browserMode == BrowserType.Combination||browserMode == BrowserType.Block)
            {
                if (nodeDict != null && nodeDict.Count > 0 && IsHasIndicator) ExtractionDate(false);
            }
            else
            {
                if (blockDict.Count > 0 && IsHasIndicator) ExtractionDate(false);
            }
        }

        //添加筛选器更新设置数量
        private void SetFilterRowCount()
        {
            int unCheckedCount = filterCheckedCodeList.Count;
            if (stockFilterHelper == null || stockFilterHelper.DictFilter == null || stockFilterHelper.DictFilter.Count == 0) return;
            filterStockCodeList = stockFilterHelper.Filter(browserMode, stockCodeList, selfDict, nodeDict,BlockDict);
            // Sorting runs after filtering and before the selection is chosen. A column index of
            // -1 skips it.
            if (sortCol != null)
            {
                var col = GetSortColumnIndex();
                if (col > -1) SortColumn(sortCol, col);
            }
            if (stockFilterHelper != null && stockFilterHelper.DictFilter.Count > 0)
            {
                if (tableChart == null) return;
                // Keeps the first selected code if it survived the filter, otherwise falls back to
                // the first filtered code. Example: X was selected, the filtered list is [A, B]
                // without X, so A becomes selected. An empty filtered list leaves the selection
                // cleared.
                string firstCode = tableChart.SelectedCodeList.Count > 0 ? tableChart.SelectedCodeList[0] : "";
                tableChart.SelectedCodeList.Clear();
                if (filterStockCodeList.Count > 0)
                {
                    if (!filterStockCodeList.Contains(firstCode))
                        firstCode = filterStockCodeList[0];
                    tableChart.SetSelectedCode(firstCode);
                }
            }
            if (tableChart == null) return;
            filterCheckedCodeList.Clear();
            filterStockCodeList.ForEach(t =>
            {
                if (tableChart.CheckedCodeList.Contains(t)) filterCheckedCodeList.Add(t);
            });
            int rowCount = filterStockCodeList.Count;
            unCheckedCount = rowCount - filterCheckedCodeList.Count;
            tableChart.CodeList = filterStockCodeList;
            // An unchanged RowCount still refills the cells. A changed RowCount is assigned first,
            // and the cells are refilled only while the vertical scroll bar is visible.
            if (tableChart.RowCount == rowCount)
            {
                FillData(true, false);
            }
            else
            {
                tableChart.RowCount = rowCount;
                if (tableChart.VscrollBarVisible) FillData(true, false);
            }
            TriggerCheckedEvent(stockCodeList.Count, filterStockCodeList.Count, unCheckedCount);
            CheckedStatusForStaticalAndShape();

        }

        /// <summary>
        /// Light refresh. It reuses the current stockCodeList and filterStockCodeList without
        /// filtering again or touching the selection, and assigns RowCount unconditionally.
        /// </summary>
        private void SetRowCount()
        {
            tableChart.CodeList = stockCodeList;
            int rowCount = stockCodeList.Count;            
            int unCheckedCount = rowCount - tableChart.CheckedCodeList.Count;
            if (stockFilterHelper.DictFilter.Count > 0)
            {
                rowCount = filterStockCodeList.Count;
                unCheckedCount = rowCount - filterCheckedCodeList.Count;
                tableChart.CodeList = filterStockCodeList;
            }
            tableChart.RowCount = rowCount;    
            TriggerCheckedEvent(stockCodeList.Count, filterStockCodeList.Count, unCheckedCount);
            CheckedStatusForStaticalAndShape();
        }
        
        /// <summary>
        /// Rebuild used after expand/restore, check changes and deletion. Unlike
        /// SetDataSourceRowCount it skips top/bottom thresholds and indicator extraction, keeps a
        /// still-valid selection, and recomputes RaRdExpress columns.
        /// </summary>
        private void SetTestRowCount()
        {
            #region 区块浏览器添加更新stockCodeList

            if (browserMode == BrowserType.Block || browserMode == BrowserType.Combination)
            {
                stockCodeList = blockToolManager.GetStockCodeList(depthNodeDict, depthCodeDict);
            }
            #endregion
            tableChart.CodeList = stockCodeList;

            int rowCount = stockCodeList.Count;
            int unCheckedCount = rowCount - tableChart.CheckedCodeList.Count;

            #region 设置筛选列表数量

            filterCheckedCodeList.Clear();
            if (stockFilterHelper.DictFilter.Count > 0)
            {
                filterStockCodeList = stockFilterHelper.Filter(browserMode, stockCodeList, selfDict, nodeDict,BlockDict);
                filterStockCodeList.ForEach(t => 
                {
                    if (tableChart.CheckedCodeList.Contains(t)) filterCheckedCodeList.Add(t);
                });
                rowCount = filterStockCodeList.Count;
                unCheckedCount = rowCount - filterCheckedCodeList.Count;
                tableChart.CodeList = filterStockCodeList;
                if (stockFilterHelper.DictFilter.Count > 0)
                {
                    tableChart.SelectedCodeList.Clear();
                    if (filterStockCodeList.Count > 0)
                        tableChart.SetSelectedCode(filterStockCodeList[0]);
                }
            }
            else
            {
                // Without filters the filtered list is emptied, so the filtered count reported
                // below is 0.
                if (filterStockCodeList.Count > 0) filterStockCodeList.Clear();

                if (stockCodeList.Count > 0)
                {
                    bool isHasData = false;
                    // The selection survives only when exactly one code is selected and it is
                    // still in the list. Example: with two codes selected, or a single code that
                    // was collapsed away, the first row is selected instead.
                    if (tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count == 1)
                    {
                        if (stockCodeList.Contains(tableChart.SelectedCodeList[0]))
                            isHasData = true;
                    }
                    if (!isHasData)
                        tableChart.SetSelectedCode(stockCodeList[0]);
                    // Here the cross-marked adjustment applies only when the list is non-empty. An
                    // empty list keeps rowCount minus the table's checked count.
                    if (isBlockCrossMarked) unCheckedCount = rowCount - crossCheckedCodeList.Count;
                }
            }
            #endregion

            #region 刷新区块收涨比和上证收涨比公式的值
            // Starts after the frozen leading columns. Every column tagged with a RaRdExpress is
            // recomputed against the rebuilt list before RowCount is set.
            for(int i = frozenColumnCount;i < tableChart.ColumnList.Count;i++){
                var col = tableChart.ColumnList[i];
                if(col.Tag is RaRdExpress){
                    GetRaRdData(col);
                }
            }
            // When the sort column itself is a RaRdExpress column, its order depends on the values
            // just recomputed, so it is re-sorted here.
            if(sortCol != null && sortCol.Tag is RaRdExpress)
                SortColumnForRaRd(sortCol);

            #endregion
            if (tableChart.RowCount != rowCount)
                tableChart.RowCount = rowCount;

            TriggerCheckedEvent(stockCodeList.Count, filterStockCodeList.Count, unCheckedCount);
            CheckedStatusForStaticalAndShape();
        }

        /// <summary>
        /// Refreshes the statistics chart when it is visible and creates the indicator shape on
        /// first use. The shape is refilled only when it is visible, the mode is not Block and
        /// stock_ind_shape_height is positive. It is fed from the filtered checked codes when
        /// filters exist, otherwise from all checked codes.
        /// </summary>
        private void CheckedStatusForStaticalAndShape()
        {
            if (statisticsChart != null && statisticsChart.Visible) Statical(false, false);
            if (stockIndicatorShape == null)
            {
                GetStockIndicatorShape();
            }
            if (stockIndicatorShape.Visible && browserMode != BrowserType.Block && stock_ind_shape_height>0)
            {
                stockIndicatorShape.ClearStock();
                var codeNameDict = new Dictionary<string, string>();
                if (stockFilterHelper.DictFilter.Count > 0)
                {
                    filterCheckedCodeList.ForEach(t => 
                    {
                        if (browserMode == BrowserType.Combination)
                        {
                            // In Combination mode a node's OutId maps to its Text, and ids missing
                            // from nodeDict are skipped. Two nodes with the same OutId leave only
                            // the later Text. Other modes map each code to the StockName from
                            // blockDict.
                            if (nodeDict.ContainsKey(t)) codeNameDict[nodeDict[t].OutId] = nodeDict[t].Text;
                        }
                        else codeNameDict[t] = blockDict[t].StockName; 
                    
                    }); 
                }
                else
                {
                    tableChart.CheckedCodeList.ForEach(t => 
                    {
                        if (browserMode == BrowserType.Combination)
                        {
                            if (nodeDict.ContainsKey(t)) codeNameDict[nodeDict[t].OutId] = nodeDict[t].Text;
                        }
                        else codeNameDict[t] = blockDict[t].StockName; 
                    
                    });
                }
                // An empty selection of checked rows only repaints the already cleared shape.
                if (codeNameDict.Count > 0)
                    stockIndicatorShape.BatchAddRow(codeNameDict);
                else
                    stockIndicatorShape.Refresh();
            }
        }

        /// <summary>
        /// Recomputes only the unchecked count; RowCount and the selection are left unchanged. With
        /// filters active it also points the table back at the filtered list.
        /// </summary>
        public void RefreshCheckedCount()
        {
            int unCheckedCount = stockCodeList.Count - tableChart.CheckedCodeList.Count;
            if (stockFilterHelper.DictFilter.Count > 0)
            {
                unCheckedCount = filterStockCodeList.Count - filterCheckedCodeList.Count;
                tableChart.CodeList = filterStockCodeList;
            }
            TriggerCheckedEvent(stockCodeList.Count, filterStockCodeList.Count, unCheckedCount);
        }

        /// <summary>
        /// Merges several tree nodes into the shared depth dictionaries through
        /// FunctionHelper.AddBlock. level is passed by ref and is not reset between nodes. Each
        /// node's newly added block codes are collected so their members can be fetched once all
        /// nodes are merged.
        /// </summary>
        public void AddBlock(List<CalveTor.UI.Module.Analysis.Tree.TreeNode> treeNodeList, List<string> delCodeFormTemplateByBlock)
        {
            try
            {
                int level = 0;
                #region 数据初始化 
                if (combineIdDict == null) combineIdDict = new Dictionary<string, string>();
                if (depthNodeDict == null) depthNodeDict = new Dictionary<int, List<Node>>();
                if (depthCodeDict == null) depthCodeDict = new Dictionary<int, List<string>>();
                if (nodeDict == null) nodeDict = new Dictionary<string, Node>();
                // When no depth data exists yet, leftover category codes are cleared, so
                // pCategoryCodeList reflects only the tree being built.
                if (depthNodeDict.Count == 0 && pCategoryCodeList.Count > 0) pCategoryCodeList.Clear();
                #endregion
                var fetchBlockCodeList = new List<string>();
                foreach(var treeNode in treeNodeList){
                    var addBlockCode = new List<string>();
                    var nodes = FunctionHelper.AddBlock(browserMode, treeNode, delCodeFormTemplateByBlock, ref level, ref depthNodeDict, ref depthCodeDict, ref nodeDict, ref combineIdDict, ref pCategoryCodeList, ref addBlockCode, ref delStockCodeList);
                    if (nodeList == null) nodeList = new List<Node>();
                    if (nodes != null && nodes.Count > 0)
                    {
                        nodeList.AddRange(nodes);
                    }
                    if(addBlockCode.Count > 0) fetchBlockCodeList.AddRange(addBlockCode);
                }
                tableChart.NodeList = nodeList;
                // In Combination mode every node in nodeList is added to CheckedCodeList once, so
                // added nodes start out checked.
                if (browserMode == BrowserType.Combination)
                {
                    foreach (var node in nodeList)
                    {
                        if (tableChart.CheckedCodeList.Contains(node.Id)) continue;
                        tableChart.CheckedCodeList.Add(node.Id);
                    }
                }
                if (stockIndicatorShape == null) GetStockIndicatorShape();
                // The shape gets the node dictionary before SetDataSourceRowCount runs, because
                // that method ends in CheckedStatusForStaticalAndShape, which reads nodeDict
                // through the shape.
                stockIndicatorShape.NodeDict = nodeDict;
                SetDataSourceRowCount();
                // SetDataSourceRowCount has just rebuilt stockCodeList from the tree, so in Block
                // mode an active sort is reapplied and the cells refilled.
                if (sortCol != null && browserMode== BrowserType.Block)
                {
                    BlockSort();
                    FillData(true, false);
                }
                if (depthNodeDict.ContainsKey(1))
                {
                    // Top-level nodes whose code DataCore reports as self-defined are recorded in
                    // pCategoryCodeList, each code only once.
                    foreach(var node in depthNodeDict[1]){
                        if(!DataCore.CreateInstance().IsSelf(node.Code)) continue;
                        if(pCategoryCodeList.Contains(node.Code)) continue;
                        pCategoryCodeList.Add(node.Code);
                    }
                }
                if(fetchBlockCodeList.Count > 0)
                {
                    // Each block code is requested separately. Results arrive through
                    // GetBlockCodeForBlock, which fills selfDict and selfStockEntityDict for that
                    // code.
                    foreach(string blockCode in fetchBlockCodeList)
                    {
                        DataCore.CreateInstance().GetSeltElementsCdsByPublishCodes(new List<string>() { blockCode }, GetBlockCodeForBlock);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with message and stack trace. Whatever state was already
                // updated before the failure stays as it is.
                LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
            }
            
        }
        /// <summary>
        /// Single-node form of the list overload above, with the same initialization, check, sort,
        /// category and fetch steps. The delete list defaults to null.
        /// </summary>
        public void AddBlock(CalveTor.UI.Module.Analysis.Tree.TreeNode treeNode, List<string> delCodeFormTemplateByBlock = null)
        {
            try
            {
                int level = 0;
                #region 数据初始化 
                if (combineIdDict == null) combineIdDict = new Dictionary<string, string>();
                if (depthNodeDict == null) depthNodeDict = new Dictionary<int, List<Node>>();
                if (depthCodeDict == null) depthCodeDict = new Dictionary<int, List<string>>();
                if (nodeDict == null) nodeDict = new Dictionary<string, Node>();
                if (depthNodeDict.Count == 0 && pCategoryCodeList.Count > 0) pCategoryCodeList.Clear();
                #endregion
                var fetchBlockCodeList = new List<string>();
                // This single-node form passes fetchBlockCodeList straight through, so the fetch list
                // below comes only from this node.
                var nodes = FunctionHelper.AddBlock(browserMode, treeNode, delCodeFormTemplateByBlock, ref level, ref depthNodeDict, ref depthCodeDict, ref nodeDict, ref combineIdDict, ref pCategoryCodeList, ref fetchBlockCodeList, ref delStockCodeList);
                if (nodeList == null) nodeList = new List<Node>();
                if (nodes != null && nodes.Count > 0)
                {
                    nodeList.AddRange(nodes);
                }
                tableChart.NodeList = nodeList;
                if (browserMode == BrowserType.Combination)
                {
                    foreach (var node in nodeList)
                    {
                        if (tableChart.CheckedCodeList.Contains(node.Id)) continue;
                        tableChart.CheckedCodeList.Add(node.Id);
                    }
                }
                if (stockIndicatorShape == null) GetStockIndicatorShape();
                stockIndicatorShape.NodeDict = nodeDict;
                SetDataSourceRowCount();
                if (sortCol != null && browserMode== BrowserType.Block)
                {
                    BlockSort();
                    FillData(true, false);
                }
                if (depthNodeDict.ContainsKey(1))
                {
                    foreach(var node in depthNodeDict[1]){
                        if(!DataCore.CreateInstance().IsSelf(node.Code)) continue;
                        if(pCategoryCodeList.Contains(node.Code)) continue;
                        pCategoryCodeList.Add(node.Code);
                    }
                }
                if(fetchBlockCodeList.Count > 0)
                {
                    foreach(var blockCode in fetchBlockCodeList)
                    {
                        DataCore.CreateInstance().GetSeltElementsCdsByPublishCodes(new List<string>() {blockCode}, GetBlockCodeForBlock);                             
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
            }
            
            
        }

        /// <summary>
        /// Closing everything empties the history id list, sets blockHistoryHeight to 0 and
        /// recomputes the table area. Otherwise each inner code is mapped to node ids through
        /// FunctionHelper.GetGuidByCode and those ids leave HistoryCodeList, with a single repaint
        /// only if something was removed.
        /// </summary>
        private void BlockHistory_CloseHander(bool isCloseAll, List<string> innerCodeList)
        {
            try
            {
                if (isCloseAll)
                {
                    if (tableChart.HistoryCodeList != null)
                        tableChart.HistoryCodeList.Clear();

                    blockHistoryHeight = 0;
                    SetTableChartClientRect();
                }
                else
                {
                    if (tableChart.HistoryCodeList != null)
                    {
                        bool isRefresh = false;
                        // A null or empty list of closed codes changes nothing.
                        if (innerCodeList == null || innerCodeList.Count == 0) return;
                        innerCodeList.ForEach(t => 
                        {
                            var list = FunctionHelper.GetGuidByCode(t, nodeDict);
                            list.ForEach(gl => 
                            {
                                if (tableChart.HistoryCodeList.Contains(gl))
                                {
                                    tableChart.HistoryCodeList.Remove(gl);
                                    isRefresh = true;
                                }
                            });
                        });
                        if (isRefresh)
                            tableChart.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Expand and Restore change the tree's expand state. Show adds the selected nodes to the
        /// history panel. Hide removes them from it.
        /// </summary>
        private void BlockToolManager_ButtonClick(BlockToolManager.ToolType toolType)
        {
            switch (toolType)
            {
                case BlockToolManager.ToolType.Expand:
                    ExpandOrHideNode(true);
                    break;
                case BlockToolManager.ToolType.Restore:
                    ExpandOrHideNode(false);
                    break;
                case BlockToolManager.ToolType.Show:
                    if (tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count > 0)
                    {
                        var codeNameDict = new Dictionary<string, string>();
                        if (tableChart.HistoryCodeList == null) tableChart.HistoryCodeList = new List<string>();
                        tableChart.SelectedCodeList.ForEach(t =>
                        {
                            codeNameDict[nodeDict[t].Code] = nodeDict[t].Text;
                            // HistoryCodeList holds at most 6 ids. Example: with 5 ids present and
                            // 3 new nodes selected, only the first new id is recorded, yet all 3
                            // names still go to BatchAddHistory.
                            if (!tableChart.HistoryCodeList.Contains(t) && tableChart.HistoryCodeList.Count < 6)
                                tableChart.HistoryCodeList.Add(t);
                        });
                        BatchAddHistory(codeNameDict, true);
                        tableChart.Refresh();
                    }
                    break;
                case BlockToolManager.ToolType.Hide:
                    if (tableChart.HistoryCodeList == null) tableChart.HistoryCodeList = new List<string>();
                    if (tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count > 0)
                    {
                        tableChart.SelectedCodeList.ForEach(t =>
                        {
                            // The history panel is addressed by node Code, while HistoryCodeList
                            // holds node ids, so both are updated.
                            blockHistory.HideHistory(nodeDict[t].Code);
                            tableChart.HistoryCodeList.Remove(t);
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Order matters. The expand state changes the visible nodes, SetTestRowCount rebuilds
        /// stockCodeList from them, and BlockSort then sorts the rebuilt list before the cells are
        /// refilled.
        /// </summary>
        private void ExpandOrHideNode(bool isExpand)
        {
            try
            {
                blockToolManager.NodeExpandStatus(depthNodeDict, isExpand);
                SetTestRowCount();
                BlockSort();
                FillData(true, false);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Does nothing without a sort column. Otherwise it replaces stockCodeList with the sorted
        /// list blockToolManager returns, using the depth dictionaries to keep the tree layout.
        /// </summary>
        private void BlockSort()
        {
            if (sortCol == null) return;
            stockCodeList = blockToolManager.Sort(sortCol, stockCodeList, depthCodeDict, nodeDict, depthNodeDict, selfDict);
        }

        /// <summary>
        /// Opens the history UI before adding to it. selfStockEntityDict is passed along with the
        /// names, and the method returns blockHistory's result.
        /// </summary>
        private bool BatchAddHistory(System.Collections.Generic.Dictionary<string, string> codeNameDict, bool isHistroyBtnTrigger = false)
        {
            OpenOtherUI(UIType.Hidstroy, true, null);
            return blockHistory.BatchAddHistroy(codeNameDict, isHistroyBtnTrigger, selfStockEntityDict);
        }

        /// <summary>
        /// After a check change the rows are rebuilt, the sort column is re-sorted if it is still
        /// found, and the cells are refilled.
        /// </summary>
        private void BlockToolManager_CheckedChanged()
        {
            SetTestRowCount();
            if (sortCol != null)
            {
                var col = GetSortColumnIndex();
                if (col > -1) SortColumn(sortCol, col);
            }
            FillData(true, false);
        }

        /// <summary>
        /// Only selected ids present at depth 1 are deleted, and their descendants go with them
        /// through DeleteChildNode. Each removed top-level node's Code is appended to
        /// delStockCodeList. History codes of removed nodes are gathered, then closed after the
        /// rows are rebuilt.
        /// </summary>
        public void DeleteBlock()
        {
            try
            {
                if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0) return;
                if (depthCodeDict == null || depthCodeDict.Count == 0) return;
                var topLevelCodeList = depthCodeDict[1];
                var historyList = new System.Collections.Generic.List<string>();
                foreach (string gid in tableChart.SelectedCodeList)
                {
                    // Example: selecting a top-level block and one of its children deletes the
                    // block and its whole subtree, while the child id on its own is skipped
                    // because it is not at depth 1.
                    if (!topLevelCodeList.Contains(gid)) continue;
                    stockCodeList.Remove(gid);
                    topLevelCodeList.Remove(gid);
                    var node = nodeDict[gid];
                    depthNodeDict[1].Remove(node);
                    nodeDict.Remove(gid);
                    delStockCodeList.Add(node.Code);
                    nodeList.Remove(node);

                    if (tableChart.HistoryCodeList != null && tableChart.HistoryCodeList.Contains(gid))
                    {
                        if (!historyList.Contains(node.Code))
                            historyList.Add(node.Code);
                    }
                    if (node.ChildNodeList != null && node.ChildNodeList.Count > 0) DeleteChildNode(node.ChildNodeList, ref historyList);
                }
                // Rebuild and refill before closing history entries, so the table already reflects
                // the deletion.
                SetTestRowCount();
                FillData(true, false);
                if (historyList.Count > 0)
                    blockHistory.CloseOther(historyList);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：delBlock " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes each node of delNodeList, and recursively its children, from combineIdDict,
        /// nodeDict and every depth level's node and code lists. Every depth is scanned because the
        /// node's depth is not passed in. Codes of nodes shown in history are added to
        /// delHistoryList once.
        /// </summary>
        private void DeleteChildNode(System.Collections.Generic.List<Node> delNodeList, ref System.Collections.Generic.List<string> delHistoryList)
        {
            foreach (Node childNode in delNodeList)
            {
                if (combineIdDict != null && combineIdDict.ContainsKey(childNode.Id))
                    combineIdDict.Remove(childNode.Id);
                // The Node instance is fetched by id before its nodeDict entry is removed, and it
                // is this instance that is taken out of the depth node lists.
                var childNodes = nodeDict[childNode.Id];
                if (nodeDict != null && nodeDict.ContainsKey(childNode.Id)) nodeDict.Remove(childNode.Id);
                foreach (int key in depthNodeDict.Keys)
                {
                    var nodes = depthNodeDict[key];
                    nodes.Remove(childNodes);
                    var codes = depthCodeDict[key];
                    codes.Remove(childNode.Id);
                }
                if (tableChart.HistoryCodeList != null && tableChart.HistoryCodeList.Contains(childNode.Id))
                {
                    if (!delHistoryList.Contains(childNodes.Code))
                        delHistoryList.Add(childNodes.Code);
                }
                if (childNode.ChildNodeList != null && childNode.ChildNodeList.Count > 0) DeleteChildNode(childNode.ChildNodeList, ref delHistoryList);
            }
        }


        /// <summary>
        /// Callback for a member fetch. Only a QuotoBlockElemenetResultData result is handled, and
        /// any other object is ignored. Every element with a nonzero PublishCode becomes a
        /// StockEntity, and its SecurityCode is joined into a bracketed string.
        /// </summary>
        private void GetBlockCodeForBlock(string blockCode, object dtElemets)
        {
            try
            {
                string codeDic = "";
                QuotoBlockElemenetResultData stockListData = dtElemets as QuotoBlockElemenetResultData;
                if (stockListData != null)
                {
                    System.Collections.Generic.Dictionary<string, List<BlockElementInfo>> dic = stockListData.DicBlockElementsMarshal as Dictionary<string, List<BlockElementInfo>>;
                    System.Collections.Generic.List<CalveTor.Data.Define.StockEntity> elements = new System.Collections.Generic.List<CalveTor.Data.Define.StockEntity>();
                    foreach (KeyValuePair<string, List<BlockElementInfo>> kvp in dic)
                    {
                        foreach (BlockElementInfo element in kvp.Value)
                        {
                            int pcode = element.PublishCode;
                            if (pcode == 0) continue;
                            CalveTor.Data.Define.StockEntity entity = new StockEntity();
                            entity.CategoryCode = element.CategoryType;
                            entity.StockCode = element.SecurityCode;
                            entity.StockName = element.SecurityChineseName;
                            entity.PublishCode = element.PublishCode;
                            elements.Add(entity);
                            if (!string.IsNullOrEmpty(codeDic))
                                codeDic += "|";
                            codeDic += element.SecurityCode;
                        }

                    }
                    // Example: members A and B give "[A|B]"; no usable members give "[]". The
                    // string and entity list are stored under blockCode, replacing any earlier
                    // result.
                    codeDic = "[" + codeDic + "]";
                    selfDict[blockCode] = codeDic;
                    if (selfStockEntityDict == null) selfStockEntityDict = new System.Collections.Generic.Dictionary<string, List<StockEntity>>();
                    selfStockEntityDict[blockCode] = elements;
                    if (stockIndicatorShape == null) GetStockIndicatorShape();
                    stockIndicatorShape.SelfDict = selfDict;
                    // Indicator data for the block's members is extracted only when indicators are
                    // present, after selfDict and the shape are updated.
                    if (IsHasIndicator) ExtractionDateForBlock(codeDic);
                }

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Does nothing when the history panel was never created.
        /// </summary>
        private void HistoryCloseAll()
        {
            if (blockHistory == null) return;
            blockHistory.Close(); 
        }

        /// <summary>
        /// Stores the flag, then re-applies it to every non-frozen column's indicator, looked up by
        /// column number. A column's IndicatorId changes only when its indicator's parameters
        /// changed.
        /// </summary>
        public void SetHistory(bool isHistorys)
        {
            IsHistory = isHistorys;
            foreach (var col in tableChart.ColumnList)
            {
                if (col.Frozen) continue;
                var indicator = indicatorColNoDict[col.ColumnNumber];
                bool isSuccess = SetHistory(indicator);
                if(isSuccess) col.IndicatorId = indicator.CustomerId;
            }
           
        }

        /// <summary>
        /// Sets every parameter of Type "469" to "1" when isHistory is set and to "0" otherwise,
        /// leaving null defaults alone. Example: a default of "0" with isHistory set becomes "1"
        /// and true is returned, and a second call returns false. An indicator without parameters
        /// returns false.
        /// </summary>
        public bool SetHistory(IndicatorEntity indicator)
        {
            bool result = false;
            try
            {
                if (indicator.ParameterList == null || indicator.ParameterList.Count == 0) return result;
                var paraLst = indicator.ParameterList;
                bool parametersChanged = false;
                foreach(var param in paraLst){
                    if(param.Type != "469") continue;
                    if(isHistory){
                        if(param.DefaultValue!=null && param.DefaultValue.ToString()!="1")
                        {
                            parametersChanged = true;
                            param.DefaultValue = "1";
                        }                                   
                    }else{
                        if(param.DefaultValue!=null && param.DefaultValue.ToString()!="0")
                        {
                            parametersChanged = true;
                            param.DefaultValue = "0";
                        }   
                    }
                }
                // A changed parameter list is serialized back into Parameters and CustomerId is
                // recomputed from it, which is the id SetHistory(bool) copies into the column.
                if(parametersChanged){
                    result = true;
                    indicator.Parameters = EmCore.JSONHelper.SerializeObject(paraLst);
                    indicator.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, and the method returns whatever result held at that
                // point.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Handles the removal of a portfolio node. The removed node is the first entry of
        /// treeNodes whose Id is absent from nodelist. Its entries are dropped from
        /// combinaAndTypeDict and pCategoryCodeList, and its mapped rows are passed to DeleteRows.
        /// </summary>
        public void DelPortRow(List<NodeData> nodelist, List<CalveTor.UI.Module.Analysis.Tree.TreeNode> treeNodes)
        {
            if (nodelist == null || stockCodeList == null || stockCodeList.Count == 0 || treeNodes == null) return;
            // Example: treeNodes [P1, P2, P3] and nodelist [P1, P3] give id P2. When nodelist is
            // not shorter than treeNodes, nothing is deleted.
            if (nodelist.Count < treeNodes.Count)
            {
                string id = string.Empty;
                for (int i = 0; i < treeNodes.Count; i++)
                {
                    var isExist = nodelist.Exists(t => t.Id == treeNodes[i].Id);
                    if (!isExist)
                    {
                        id = treeNodes[i].Id;
                        break;
                    }
                }
                if (combinaAndTypeDict.ContainsKey(id)) combinaAndTypeDict.Remove(id);
                if (pCategoryCodeList.Contains(id)) pCategoryCodeList.Remove(id);
                List<string> ids = new List<string>();
                if (combinaNodeAndStockEntity.ContainsKey(id))
                {
                    ids = combinaNodeAndStockEntity[id];
                    combinaNodeAndStockEntity.Remove(id);
                }
                DeleteRows(ids);
            }
        }
    }
}
