/*
 * Declares the delegates and events this container raises, keeps table rows in step with portfolio
 * and tree edits, and handles Ctrl shortcuts. It also handles split-bar dragging, child panel
 * layout, resetting and teardown. A mouse move during a drag changes a stored height such as
 * sequenceHeight, bondsInHeight, filterUiHeight or blockHistoryHeight, then calls
 * SetTableChartClientRect. That method turns those heights into rectangles for the table and its
 * child panels, and a size change of the container calls it as well. Reset ends with fresh empty
 * collections so the container can be loaded again, whereas Dispose detaches handlers, disposes
 * owned objects and nulls the fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.FilterManager.FilterForm;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;

namespace CalveTor.UI.Module.Analysis
{
    /// <summary>
    /// 数据中心
    /// </summary>
    public partial class BrowserTableContainer : ChartBase
    {
        #region event委托

        /// <summary>
        /// 栏目有变动
        /// </summary>
        /// <param name="isAddColumn">是否增加栏目</param>
        public delegate void AddOrDelColumnHandler(bool isAddColumn);

        public delegate void AllReqeustDataHandler();

        /// <summary>
        /// Receives the total count, the count after filtering and the unchecked count;
        /// TriggerCheckedEvent always passes 0 as the third value in Block mode.
        /// </summary>
        public delegate void CheckedStateEventHandler(int sumCount, int filterCount, int unCheckedCount);

        public delegate void CollectIndicatorChangedHandler(bool isCollected, string indicatorCode);

        private delegate object CreateObject();

        public delegate void FilterChangeHandler(bool isHasFilter);

        public delegate void GroupSetHandler(GroupStatisEntity groupStatisEntity);

        public delegate void GuideMouseDownHandler(Point location);

        public delegate void HScrollBarStatusChangedHandler(int pageSize, int total, int pos);

        /// <summary>
        /// OnSizeChanged uses this delegate to run HideMapForm through ParentControl.Invoke, on the
        /// thread that owns the parent control.
        /// </summary>
        private delegate void HideControl();

        public delegate void OpenGroupStatisUIHandler(GroupStatisEntity gs);

        private delegate void OperatorQuoteIndDataDelegate();

        public delegate void OtherUICloseHandler(UIType type);

        public delegate void RepeatInsertIndicatorHandler(int indicatorId);

        public delegate void StopHscollBarHanlder();

        public delegate void TabPageSelectedChangedHandler(string id);

        public delegate void TimeDataMaxChangedHandler();

        /// <summary>
        /// Dispose sets most of these events to null, which drops every subscriber at once.
        /// </summary>
        public event HScrollBarStatusChangedHandler HScrollBarStatusChanged;
        public event AddOrDelColumnHandler AddOrDelColumnEvent;
        /// <summary>
        /// OtherUIOpen and OtherUIClose share one delegate type, so both receive the UIType of the
        /// other view involved.
        /// </summary>
        public event OtherUICloseHandler OtherUIClose;
        public event OtherUICloseHandler OtherUIOpen;
        public event CheckedStateEventHandler CheckedStateEvent;
        public event RepeatInsertIndicatorHandler RepeatInsertIndicatorEvent;
        public event FilterChangeHandler FilterChange;
        /// <summary>
        /// TimeDataMaxChanged, FundLMaxChanged and BondsInMaxChanged share a parameterless delegate
        /// type, so a handler learns which panel changed only from the event it is attached to.
        /// </summary>
        public event TimeDataMaxChangedHandler TimeDataMaxChanged;
        public event TimeDataMaxChangedHandler FundLMaxChanged;
        public event TimeDataMaxChangedHandler BondsInMaxChanged;
        public event GuideMouseDownHandler GuideMouseDown;
        public event TabPageSelectedChangedHandler TabPageSelectedChanged;
        public event StopHscollBarHanlder StopHscollBar;
        public event OpenGroupStatisUIHandler OpenGroupStatisUI;
        public event GroupSetHandler GroupSet;
        public event AllReqeustDataHandler AllReqeustData;
        public event CollectIndicatorChangedHandler CollectIndicatorChanged;
        public event EventHandler AddBlockNameToopTip;

        #endregion

        #region 函数

        /// <summary>
        /// Drops rows whose codes left a portfolio. The current member codes for portfoliosId come
        /// from combinaNodeAndStockEntity. Only shrinking is handled: nothing changes if the list
        /// is as long as blockDict or longer. Example: blockDict holds A, B and C and the new list
        /// is A and C, so only B is deleted.
        /// </summary>
        public void UpdatePortRow(string portfoliosId)
        {
            try
            {
                // The method returns at once if no stock codes are loaded or the portfolio id is
                // unknown, so an empty table is never touched.
                if (stockCodeList == null || stockCodeList.Count == 0 || !combinaNodeAndStockEntity.ContainsKey(portfoliosId))
                    return;
                List<string> newList = combinaNodeAndStockEntity[portfoliosId];
                // An empty member list means the portfolio has no holdings left, and the
                // parameterless DeleteRows overload is called.
                if (newList.Count == 0)
                {
                    DeleteRows();
                    return;
                }
                if (blockDict.Count > newList.Count)
                {
                    // Codes are gathered into a separate list first, so blockDict is no longer
                    // being enumerated when DeleteRows runs.
                    List<string> deleteCode = new List<string>();
                    foreach (string key in blockDict.Keys)
                    {
                        if (!newList.Contains(key))
                            deleteCode.Add(key);
                    }
                    DeleteRows(deleteCode);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with its stack trace and swallowed, so a bad push leaves
                // the rows as they were.
                LogUtility.LogTableMessage("长连接推送板块：更新成分行(持仓发生变化)" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Syncs rows after a portfolio tree edit; nodelist is the new node data and treeNodes the
        /// nodes it is compared against. With equal counts, nodes were edited in place, so code and
        /// name are copied into nodeDict and then into the visible cells. With fewer new nodes, one
        /// node was removed and its row is deleted. When nodelist has more nodes than treeNodes,
        /// nothing happens.
        /// </summary>
        public void UpdateRow(List<NodeData> nodelist, List<TreeNode> treeNodes)
        {
            try
            {
                if (nodelist != null && stockCodeList != null && stockCodeList.Count != 0 && treeNodes != null)
                {
                    if (nodelist.Count == treeNodes.Count)
                    {
                        List<string> idList = new List<string>();
                        // Both collections are keyed by node Id; if an Id repeats, ndDict keeps
                        // the last node while idList holds the Id twice.
                        Dictionary<string, NodeData> ndDict = new Dictionary<string, NodeData>();
                        nodelist.ForEach(t =>
                        {
                            idList.Add(t.Id);
                            ndDict[t.Id] = t;
                        });
                        List<string> blockList = new List<string>();
                        foreach (string key in nodeDict.Keys)
                        {
                            // A nodeDict entry is linked to tree data through its OutId, not
                            // through its own key.
                            string outId = nodeDict[key].OutId;
                            if (idList.Contains(outId))
                            {
                                blockList.Add(key);
                                // This lookup cannot miss, because idList and ndDict are filled
                                // from the same nodes.
                                nodeDict[key].Code = ndDict[outId].code;
                                nodeDict[key].Text = ndDict[outId].Name;
                            }
                        }
                        bool isUpdate = false;
                        foreach (GarmeRia row in rowList)
                        {
                            // Rows keep the nodeDict key in cell 1, the code in cell 2 and the
                            // display text in cell 3.
                            string key = row.CellList[1].CellValue;
                            if (!blockList.Contains(key))
                                continue;
                            row.CellList[2].CellValue = nodeDict[key].Code;
                            row.CellList[3].CellValue = nodeDict[key].Text;
                            isUpdate = true;
                        }
                        // The table repaints only when at least one cell value was rewritten.
                        if (isUpdate)
                            tableChart.Refresh();
                    }
                    else if (nodelist.Count < treeNodes.Count)
                    {
                        // If no missing node or matching OutId is found, key stays empty and
                        // DeleteRows still receives a one-item list holding that empty string.
                        string key = string.Empty;
                        for (int i = 0; i < treeNodes.Count; i++)
                        {
                            // Example: treeNodes n1, n2 and n3 against nodelist n1 and n3 finds
                            // n2, and then the nodeDict key whose OutId is n2.
                            bool isExist = nodelist.Exists(t => t.Id == treeNodes[i].Id);
                            if (isExist)
                                continue;
                            string treeId = treeNodes[i].Id;
                            foreach (string k in nodeDict.Keys)
                            {
                                if (nodeDict[k].OutId != treeId)
                                    continue;
                                key = k;
                                break;
                            }
                            // This outer break stops after the first missing node, so one call
                            // removes at most one row even if several nodes are gone.
                            break;
                        }
                        DeleteRows(new List<string>() { key });
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("组合设置改变更新table" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 修正keys操作
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool ModierKeys(KeyEventArgs e)
        {
            //修正home键
            if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.Home)
            {
                // Returns true once Ctrl is the only modifier held and the key matches; the caller
                // reports that value as handled.
                tableChart.Home();
                return true;
            }
            //修正end键
            if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.End)
            {
                tableChart.End();
                return true;
            }
            //修正ctrl+A全选
            if (Control.ModifierKeys == Keys.Control && e.KeyCode == Keys.A)
            {
                // Select-all replaces the selection with every code in StockCodeList, in list
                // order, and repaints the table.
                tableChart.SelectedCodeList.Clear();
                StockCodeList.ForEach(t => tableChart.SelectedCodeList.Add(t));
                tableChart.Refresh();
                return true;
            }
            // Any other key, or Ctrl combined with Shift or Alt, is left unhandled.
            return false;
        }

        /// <summary>
        /// 键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool OnKeyDown(object sender, KeyEventArgs e)
        {
            // Base key handling runs first; the value returned reports only whether one of the
            // Ctrl shortcuts was handled.
            bool result = base.OnKeyDown(sender, e);
            return ModierKeys(e);
        }

        /// <summary>
        /// 鼠标持续移动
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e"></param>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Handles split-bar drags; for every panel whose splitter is held, it adjusts that
            // panel's stored height by the delta from ModifySize and clamps it. Bottom-anchored
            // panels subtract the delta, and the top filter area adds it. Layout is recomputed
            // once at the end when any height changed.
            base.OnMouseMove(sender, e);
            try
            {
                int y = e.Y;
                // Clamps the pointer so it cannot go above the top strip: above Top plus
                // SplitHeight, y is pinned to Top + 3.
                if (y < Top + StockBrowserContainer.SplitHeight)
                {
                    y = Top + 3;
                }
                // Default minimum is 220 DPI-scaled pixels, raised to 260 while the time chart is
                // dragged; the later panels then use whatever value this variable holds.
                int timeDataMinHeight = DPIHelper.Instance.GetDPIValue(220);
                bool ischange = false;
                if (timeDataChart != null && timeDataChart.IsSplitMouseDown)
                {
                    timeDataMinHeight = DPIHelper.Instance.GetDPIValue(260);
                    ischange = true;
                    sequenceHeight -= timeDataChart.ModifySize(y);
                    // The lower bound is applied before UpdateTimeClienRect, and the upper bound
                    // after it.
                    if (sequenceHeight < timeDataMinHeight)
                        sequenceHeight = timeDataMinHeight;
                    UpdateTimeClienRect(false, 260);
                    if (browserMode == BrowserType.Block)
                    {
                        // In Block mode, the height is capped at the space below the block
                        // toolbar. Example: Bottom 900 and toolbar bottom 140 give a cap of 760.
                        // Otherwise the cap is the container Height.
                        int maxHeight = Bottom - blockToolManager.Bottom;
                        if (sequenceHeight > maxHeight)
                            sequenceHeight = maxHeight;
                    }
                    else
                    {
                        if (sequenceHeight > Height)
                            sequenceHeight = Height;
                    }
                    ParentControl.Cursor = Cursors.SizeNS;
                    timeDataChart.ResetHeight();
                }
                if (bondsInChart != null && bondsInChart.IsSplitMouseDown)
                {
                    ischange = true;
                    bondsInHeight -= bondsInChart.ModifySize(y);
                    // The bond panel shares the same minimum and upper bounds as the time chart,
                    // but refreshes its rectangle with 220.
                    if (bondsInHeight < timeDataMinHeight) bondsInHeight = timeDataMinHeight;
                    UpdateBondsInClienRect(false, 220);
                    if (browserMode == BrowserType.Block)
                    {
                        int maxHeight = Bottom - blockToolManager.Bottom;
                        if (bondsInHeight > maxHeight) bondsInHeight = maxHeight;
                    }
                    else
                    {
                        if (bondsInHeight > Height) bondsInHeight = Height;
                    }
                    ParentControl.Cursor = Cursors.SizeNS;
                    bondsInChart.ResetHeight();
                }
                if (backAnalysisContainer != null && backAnalysisContainer.IsSplitMouseDown)
                {
                    ischange = true;
                    int statisticsHeight = statisticsChart == null ? 0 : statisticsChart.Height;
                    // The pointer is stopped above the statistics strip and the table header, so
                    // the table header row stays visible while the filter area grows.
                    int maxHeight = Bottom - statisticsHeight - tableChart.Property.HeadHeight - 2;
                    if (y > maxHeight)
                        y = maxHeight;
                    filterUiHeight += backAnalysisContainer.ModifySize(y);
                    // Filter area height stays between 146 scaled pixels and Height minus header,
                    // statistics and 2. Example: Height 700, header 30 and statistics 40 give at
                    // most 628.
                    if (filterUiHeight < DPIHelper.Instance.GetDPIValue(146))
                        filterUiHeight = DPIHelper.Instance.GetDPIValue(146);
                    int otherHeight = tableChart.Property.HeadHeight + statisticsHeight;
                    if (filterUiHeight > Height - otherHeight - 2)
                        filterUiHeight = Height - otherHeight - 2;
                    ParentControl.Cursor = Cursors.SizeNS;
                }
                if (groupStatisticChart != null && groupStatisticChart.IsSplitMouseDown)
                {
                    ischange = true;
                    groupstatisticsHeight -= groupStatisticChart.ModifySize(y);
                    if (groupstatisticsHeight < timeDataMinHeight) groupstatisticsHeight = timeDataMinHeight;
                    // Group statistics height stays between the minimum and Height minus 200
                    // scaled pixels.
                    if (groupstatisticsHeight > Height - DPIHelper.Instance.GetDPIValue(200)) groupstatisticsHeight = Height - DPIHelper.Instance.GetDPIValue(200);
                    ParentControl.Cursor = Cursors.SizeNS;
                }

                // A maximized indicator-shape panel cannot be resized by dragging.
                if (stockIndicatorShape != null && stockIndicatorShape.IsSplitMouseDown && !stockIndicatorShape.IsMax)
                {
                    ischange = true;
                    stock_ind_shape_height -= stockIndicatorShape.ModifySize(y);
                    if (stock_ind_shape_height < timeDataMinHeight) stock_ind_shape_height = timeDataMinHeight;
                    if (stock_ind_shape_height > Height) stock_ind_shape_height = Height;
                    ParentControl.Cursor = Cursors.SizeNS;
                }
                if (blockHistory != null && blockHistory.IsSplitMouseDown)
                {
                    ischange = true;
                    blockHistoryHeight -= blockHistory.ModifySize(y);
                    // History panel height stays between 300 scaled pixels and the space below
                    // blockToolManager, which is read here without a null check.
                    if (blockHistoryHeight < DPIHelper.Instance.GetDPIValue(300)) blockHistoryHeight = DPIHelper.Instance.GetDPIValue(300);
                    int maxHeight = Bottom - blockToolManager.Bottom;
                    if (blockHistoryHeight > maxHeight) blockHistoryHeight = maxHeight;
                    ParentControl.Cursor = Cursors.SizeNS;
                }
                if (managerChart != null && managerChart.IsSplitMouseDown)
                {
                    ischange = true;
                    // The fund manager panel gets only a lower bound here; the table simply
                    // shrinks to make room.
                    fundManagerHeight -= managerChart.ModifySize(y);
                    if (fundManagerHeight < timeDataMinHeight) fundManagerHeight = timeDataMinHeight;
                    ParentControl.Cursor = Cursors.SizeNS;
                }

                // One layout pass covers every panel changed by this move.
                if (ischange) SetTableChartClientRect();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 鼠标弹起
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e"></param>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            // On release, the drag ends for the filter area and the time, bond and
            // group-statistics panels, and the cursor always returns to the default.
            base.OnMouseUp(sender, e);
            if (backAnalysisContainer != null && backAnalysisContainer.IsSplitMouseDown)
                backAnalysisContainer.CancelModifySize();
            if (timeDataChart != null && timeDataChart.IsSplitMouseDown)
                timeDataChart.CancelModifySize(e.Location);
            if (bondsInChart != null && bondsInChart.IsSplitMouseDown)
                bondsInChart.CancelModifySize(e.Location);
            if (groupStatisticChart != null && groupStatisticChart.IsSplitMouseDown)
                groupStatisticChart.CancelModifySize(e.Location);
            ParentControl.Cursor = Cursors.Default;
        }

        /// <summary>
        /// 窗体改变大小
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The layout is rebuilt for the new size.
            base.OnSizeChanged(e);
            SetTableChartClientRect();
            // Invoke blocks until HideMapForm has run on the parent control's thread.
            if (mForms != null)
                ParentControl.Invoke(new HideControl(HideMapForm));
        }

        /// <summary>
        /// 设置各控件布局位置
        /// </summary>
        private void SetTableChartClientRect()
        {
            // Lays out the table and child panels. The first matching case wins: maximized time
            // chart, maximized bond panel, maximized indicator shape, full-screen analysis,
            // maximized fund manager, then the normal stacked layout. A maximized panel fills
            // ParentRect, and every other panel gets an empty rectangle.
            try
            {
                if (timeDataChart != null && timeDataChart.IsMax)
                {
                    // If the time chart and another panel are both maximized, the time chart takes
                    // priority because its case is tested first.
                    timeDataChart.ClientRectangle = ParentRect;
                    Rectangle emptyRect = new Rectangle(0, 0, 0, 0);
                    if (bondsInChart != null)
                        bondsInChart.ClientRectangle = emptyRect;
                    if (groupStatisticChart != null)
                        groupStatisticChart.ClientRectangle = emptyRect;
                    if (backAnalysisContainer != null)
                        backAnalysisContainer.ClientRectangle = emptyRect;
                    if (stockIndicatorShape != null)
                        stockIndicatorShape.ClientRectangle = emptyRect;
                    if (statisticsChart != null)
                        statisticsChart.ClientRectangle = emptyRect;
                    if (managerChart != null)
                        managerChart.ClientRectangle = emptyRect;
                    tableChart.ClientRectangle = emptyRect;
                    if (blockHistory != null)
                        blockHistory.ClientRectangle = emptyRect;
                    if (blockToolManager != null)
                        blockToolManager.ClientRectangle = emptyRect;
                }
                else if (bondsInChart != null && bondsInChart.IsMax)
                {
                    bondsInChart.ClientRectangle = ParentRect;
                    Rectangle emptyRect = new Rectangle(0, 0, 0, 0);
                    if (timeDataChart != null)
                        timeDataChart.ClientRectangle = emptyRect;
                    if (groupStatisticChart != null)
                        groupStatisticChart.ClientRectangle = emptyRect;
                    if (backAnalysisContainer != null)
                        backAnalysisContainer.ClientRectangle = emptyRect;
                    if (stockIndicatorShape != null)
                        stockIndicatorShape.ClientRectangle = emptyRect;
                    if (statisticsChart != null)
                        statisticsChart.ClientRectangle = emptyRect;
                    if (managerChart != null)
                        managerChart.ClientRectangle = emptyRect;
                    tableChart.ClientRectangle = emptyRect;
                    if (blockHistory != null)
                        blockHistory.ClientRectangle = emptyRect;
                    if (blockToolManager != null)
                        blockToolManager.ClientRectangle = emptyRect;
                }
                else if (stockIndicatorShape != null && stockIndicatorShape.IsMax)
                {
                    Rectangle emptyRect = new Rectangle(0, 0, 0, 0);
                    if (groupStatisticChart != null)
                        groupStatisticChart.ClientRectangle = emptyRect;
                    stockIndicatorShape.ClientRectangle = ParentRect;
                    if (backAnalysisContainer != null)
                        backAnalysisContainer.ClientRectangle = emptyRect;
                    if (timeDataChart != null)
                        timeDataChart.ClientRectangle = emptyRect;
                    if (bondsInChart != null)
                        bondsInChart.ClientRectangle = emptyRect;
                    if (statisticsChart != null)
                        statisticsChart.ClientRectangle = emptyRect;
                    if (managerChart != null)
                        managerChart.ClientRectangle = emptyRect;
                    tableChart.ClientRectangle = emptyRect;
                    if (blockHistory != null)
                        blockHistory.ClientRectangle = emptyRect;
                    if (blockToolManager != null)
                        blockToolManager.ClientRectangle = emptyRect;
                }
                else if (isFillScreenForAnalysis)
                {
                    // In full-screen analysis the filter area takes the container's own bounds,
                    // not ParentRect.
                    if (backAnalysisContainer != null)
                        backAnalysisContainer.ClientRectangle = new Rectangle(Left, Top, Width, Height);
                    Rectangle sizeRect = new Rectangle(0, 0, 0, 0);
                    if (timeDataChart != null)
                        timeDataChart.ClientRectangle = sizeRect;
                    if (bondsInChart != null)
                        bondsInChart.ClientRectangle = sizeRect;
                    if (groupStatisticChart != null)
                        groupStatisticChart.ClientRectangle = sizeRect;
                    if (statisticsChart != null)
                        statisticsChart.ClientRectangle = sizeRect;
                    if (stockIndicatorShape != null)
                        stockIndicatorShape.ClientRectangle = sizeRect;
                    if (managerChart != null)
                        managerChart.ClientRectangle = sizeRect;
                    tableChart.ClientRectangle = sizeRect;
                    if (blockHistory != null)
                        blockHistory.ClientRectangle = sizeRect;
                    if (blockToolManager != null)
                        blockToolManager.ClientRectangle = sizeRect;
                }
                else if (managerChart != null && managerChart.IsMax)
                {
                    managerChart.ClientRectangle = ParentRect;
                    Rectangle emptyRect = new Rectangle(0, 0, 0, 0);
                    if (timeDataChart != null)
                        timeDataChart.ClientRectangle = emptyRect;
                    if (bondsInChart != null)
                        bondsInChart.ClientRectangle = emptyRect;
                    if (groupStatisticChart != null)
                        groupStatisticChart.ClientRectangle = emptyRect;
                    if (backAnalysisContainer != null)
                        backAnalysisContainer.ClientRectangle = emptyRect;
                    if (stockIndicatorShape != null)
                        stockIndicatorShape.ClientRectangle = emptyRect;
                    if (statisticsChart != null)
                        statisticsChart.ClientRectangle = emptyRect;
                    tableChart.ClientRectangle = emptyRect;
                    if (blockHistory != null)
                        blockHistory.ClientRectangle = emptyRect;
                    if (blockToolManager != null)
                        blockToolManager.ClientRectangle = emptyRect;
                }
                else
                {
                    // Stacked layout: the filter area at the top, the Block toolbar under it, the
                    // table next, and bottom-anchored panels placed from Bottom upward.
                    int filterRequestKHeight = 0;
                    int filterManagerBottom = 0;
                    if (backAnalysisContainer != null)
                    {
                        // The filter area height is the dragged height plus filterUIExpandHeight,
                        // or 0 while the container has no height.
                        filterRequestKHeight = Height > 0
                            ? filterUiHeight + filterUIExpandHeight
                            : 0;
                        if (browserMode == BrowserType.Block)
                        {
                            // In Block mode the filter area leaves at least 30 unscaled pixels for
                            // the content below it.
                            if (filterRequestKHeight + 30 > Height) filterRequestKHeight = Height - 30;
                        }

                        backAnalysisContainer.ClientRectangle = new Rectangle(Left, Top, Width, filterRequestKHeight);
                        filterManagerBottom = backAnalysisContainer.Bottom;
                    }
                    // The table starts under the filter area when the area has a height, and
                    // otherwise at Top.
                    int tableTop = filterRequestKHeight > 0 ? filterManagerBottom : Top;
                    if (browserMode == BrowserType.Block)
                    {
                        int blockToolHeight = DPIHelper.Instance.GetDPIValue(30);
                        if (statisticsHeight > 0)
                        {
                            // The 30 scaled-pixel toolbar shrinks to fit between tableTop and the
                            // statistics strip, but never below 0.
                            if (blockToolHeight > Bottom - tableTop - statisticsHeight)
                                blockToolHeight = Bottom - tableTop - statisticsHeight;
                            if (blockToolHeight < 0)
                                blockToolHeight = 0;
                        }
                        blockToolManager.ClientRectangle = new Rectangle(Left, tableTop, Width,
                            Height > 0 ? blockToolHeight : 0);
                        // The table starts one pixel under the toolbar.
                        tableTop = blockToolManager.Bottom + 1;
                    }
                    else
                    {
                        if (blockToolManager != null)
                            blockToolManager.ClientRectangle = new Rectangle(0, 0, 0, 0);
                    }
                    if (browserMode == BrowserType.Block)
                    {
                        if (Height > 0)
                        {
                            // The stored history height is capped to the space below the toolbar,
                            // keeping 2 pixels spare.
                            int maxHeight = Bottom - blockToolManager.Bottom - 2;

                            if (blockHistoryHeight > maxHeight)
                                blockHistoryHeight = maxHeight;
                        }
                    }
                    //统计参数
                    if (statisticsChart != null)
                        statisticsChart.ClientRectangle = new Rectangle(Left, Bottom - statisticsHeight + 1, Width,
                            statisticsChart.Visible && Height > 0 ? statisticsHeight : 0);
                    //组合统计
                    if (groupStatisticChart != null)
                        groupStatisticChart.ClientRectangle = new Rectangle(Left, Bottom - groupstatisticsHeight + 1, Width,
                            groupStatisticChart.Visible && Height > 0 ? groupstatisticsHeight : 0);
                    int timeDataHeight = 0;
                    if (timeDataChart != null)
                    {
                        // Each bottom panel is placed at Bottom minus its height plus 1, so all of
                        // them end at the same edge. A hidden panel, or any panel while Height is
                        // 0, gets height 0.
                        timeDataChart.ClientRectangle = new Rectangle(Left, Bottom - sequenceHeight + 1, Width,
                            timeDataChart.Visible && Height > 0 ? sequenceHeight : 0);
                        // The height is read back after assignment, so a hidden chart counts as 0
                        // when the table height is computed.
                        timeDataHeight = timeDataChart.Height;
                    }
                    // This local shadows the bondsInHeight field: this.bondsInHeight is the stored
                    // drag height, and the local is the height actually applied.
                    int bondsInHeight = 0;
                    if (bondsInChart != null)
                    {
                        bondsInChart.ClientRectangle = new Rectangle(Left, Bottom - this.bondsInHeight + 1, Width,
                            bondsInChart.Visible && Height > 0 ? this.bondsInHeight : 0);
                        bondsInHeight = bondsInChart.Height;
                    }
                    //指标形态
                    if (stockIndicatorShape != null)
                        stockIndicatorShape.ClientRectangle = new Rectangle(Left, Bottom - stock_ind_shape_height + 1, Width,
                            stockIndicatorShape.Visible && Height > 0 ? stock_ind_shape_height : 0);
                    //历史版块高度
                    if (blockHistory != null)
                        blockHistory.ClientRectangle = new Rectangle(Left, Bottom - blockHistoryHeight + 1, Width,
                            blockHistory.Visible && Height > 0 ? blockHistoryHeight : 0);
                    //基金经理
                    if (managerChart != null)
                        managerChart.ClientRectangle = new Rectangle(Left, Bottom - fundManagerHeight + 1, Width,
                            managerChart.Visible && Height > 0 ? fundManagerHeight : 0);

                    //指标形态高度
                    int shapeHeight = stockIndicatorShape == null ? 0 : stockIndicatorShape.Height;
                    int shisHeight = statisticsChart == null ? 0 : statisticsChart.Height;
                    int groupHeight = groupStatisticChart == null ? 0 : groupStatisticChart.Height;
                    // The table gets whatever height is left after the panels, and the stored
                    // blockHistoryHeight and fundManagerHeight are subtracted directly. Example:
                    // Height 800, filter 150, statistics 30 and time chart 260, with the rest 0,
                    // give 360.
                    int tableHeight = Height > 0 ? Height - filterRequestKHeight - shisHeight - groupHeight - timeDataHeight - bondsInHeight - shapeHeight - blockHistoryHeight - fundManagerHeight : 0;
                    if (browserMode == BrowserType.Block && Height > 0)
                    {
                        //减去板块工具
                        tableHeight -= blockToolManager.Height + 1;
                    }
                    tableChart.ClientRectangle = new Rectangle(Left, tableTop, Width, tableHeight);
                    // The repaint runs only in the stacked layout.
                    InvalidateAll();
                }
            }
            catch (Exception ex)
            {
                // A failure is logged, and the rectangles keep whatever values were assigned
                // before the error.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 触发删除
        /// </summary>
        /// <param name="sumCount">总的数量</param>
        /// <param name="filterCount">过滤之后数量</param>
        /// <param name="unCheckedCount">取消行情之后的数量</param>
        private void TriggerCheckedEvent(int sumCount, int filterCount, int unCheckedCount)
        {
            // Nothing is raised if no handler is attached; Block mode hides the unchecked count by
            // sending 0.
            if (CheckedStateEvent != null)
                CheckedStateEvent(sumCount, filterCount,
                    browserMode == BrowserType.Block ? 0 : unCheckedCount);
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Clears the table through ClearUpdateTable, which still sees the current collections,
            // then swaps in new empty collections. Other code holding the old instances keeps its
            // contents unchanged.
            try
            {
                ClearUpdateTable();
                indicatorColNoDict = new Dictionary<int, IndicatorEntity>();
                indIdColNoDict = new Dictionary<int, int>();
                colNoRaRdDataDict = new Dictionary<int, Dictionary<string, double>>();
                colIndexColNoRaRdDcit = new Dictionary<int, int>();
                innercodeStockDict = new Dictionary<int, StockEntity>();
                blockDict = new Dictionary<string, StockEntity>();
                selfDict = new Dictionary<string, string>();
                addStockCodeDict = new Dictionary<string, StockEntity>();
                combinaNodeAndStockEntity = new Dictionary<string, List<string>>();
                modifyCalcIndDict = new Dictionary<int, IndicatorEntity>();
                urlDictFilter = new Dictionary<string, StockFilter>();
                quoteBackgroundCellList = new List<EllaDex>();
                combinaAndTypeDict = new Dictionary<string, string>();
                quoteColNoList = new List<int>();
                zhongZhengIndIdList = new List<int>();
                zhongZhaiIndIdList = new List<int>();
                zhongZhaiCurrentIdList = new List<int>();
                zhongZhaiFutureIdList = new List<int>();
                zhongZhengRefIndIdList = new List<int>();
                zhongZhaiRefIndIdList = new List<int>();
                zhongZhaiCurrentRefIdList = new List<int>();
                zhongZhaiFutureRefIdList = new List<int>();
                quan3IdList = new List<int>();
                quan3RefIdList = new List<int>();
                collectedIndicatorCodeList = new List<string>();
                pCategoryCodeList = new List<string>();
                stockCodeList = new List<string>();
                filterStockCodeList = new List<string>();
                filterCheckedCodeList = new List<string>();
                delStockCodeList = new List<string>();
                crossMarketCodeList = new List<string>();
                crossCheckedCodeList = new List<string>();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 清理
        /// </summary>
        public void ClearUpdateTable()
        {
            // Removes all columns, then calls AddBlockForLocalDebt with an empty node list and
            // true.
            DeleteAllColumnList();
            AddBlockForLocalDebt(new List<TreeNode>(), true);//地方政府_代替交易所

        }
        /// <summary>
        /// 析构
        /// </summary>
        public override void Dispose()
        {
            // Teardown runs in one try block, so an exception stops every later step and is only
            // logged; the container must not be used afterwards.
            try
            {
                base.Dispose();
                // Only Issuer mode subscribes to the BondsInDataCore singleton's data event, so
                // only that mode must detach here; otherwise the singleton would keep calling into
                // this container.
                if (browserMode == BrowserType.Issuer)
                    BondsInDataCore.CreateInstance().BondInDataReceive -= BrowserTableContainer_BondInDataReceive;
                // Nulling the events drops the references this container holds to subscribers'
                // handlers.
                tableChart = null;
                CollectIndicatorChanged = null;
                GroupSet = null;
                TimeDataMaxChanged = null;
                FundLMaxChanged = null;
                BondsInMaxChanged = null;
                GuideMouseDown = null;
                OtherUIClose = null;
                FilterChange = null;
                RepeatInsertIndicatorEvent = null;
                CheckedStateEvent = null;
                AddOrDelColumnEvent = null;
                HScrollBarStatusChanged = null;
                AllReqeustData = null;
                StopHscollBar = null;
                TabPageSelectedChanged = null;
                RequestIndicatorData = null;
                OpenGroupStatisUI = null;
                OtherUIOpen = null;
                quoteDataPacket = null;
                statisticsChart = null;
                stockIndicatorShape = null;
                groupStatisticChart = null;
                timeDataChart = null;
                bondsInChart = null;
                blockToolManager = null;
                blockHistory = null;
                backAnalysisContainer = null;
                GroupStatisEntity = null;
                
                // The context menu and map form belong to this container and are disposed here;
                // the map form's handlers are detached before it is disposed.
                if (tableRightMenu != null)
                {
                    tableRightMenu.Dispose();
                    tableRightMenu = null;
                }

                if (mForms != null)
                {
                    mForms.SelectedItemChanged -= menuMap_SelectedItemChanged;
                    mForms.ButtonClick -= columnDrapDownMenu_ButtonClick;
                    mForms.ClosedEvent -= mForms_ClosedEvent;
                    mForms.Dispose();
                    mForms = null;
                }

                rankFilter = null;
                stockFilterHelper = null;
                indicatorColNoDict = null;
                indIdColNoDict = null;
                colNoRaRdDataDict = null;
                colIndexColNoRaRdDcit = null;
                innercodeStockDict = null;
                depthNodeDict = null;
                depthCodeDict = null;
                nodeDict = null;
                combineIdDict = null;
                blockDict = null;
                blockBondDict = null;
                addStockCodeDict = null;
                combinaNodeAndStockEntity = null;
                selfStockEntityDict = null;
                modifyCalcIndDict = null;
                selfDict = null;
                urlDictFilter = null;
                PlanPramterString = null;
                BackTestUrlParmter = null;

                // The background quote timer has its Elapsed handler removed before Close and
                // Dispose, so a later tick finds no handler attached.
                if (quoteBackgroundTimer != null)
                {
                    quoteBackgroundTimer.Elapsed -= QuoteBackgroundTimer_Elapsed;
                    quoteBackgroundTimer.Close();
                    quoteBackgroundTimer.Dispose();
                    quoteBackgroundTimer = null;
                }

                gs = null;
                weightedIndicator = null;
                sortCol = null;
                templateSortCol = null;
                AddBlockNameToopTip = null;


                // Owned lists are emptied and trimmed in place before their fields are nulled.
                if (stockFilterFormTemplate != null)
                {
                    stockFilterFormTemplate.Clear();
                    stockFilterFormTemplate.TrimExcess();
                    stockFilterFormTemplate = null;
                }

                if (quoteBackgroundCellList != null)
                {
                    quoteBackgroundCellList.Clear();
                    quoteBackgroundCellList.TrimExcess();
                    quoteBackgroundCellList = null;
                }

                if (nodeList != null)
                {
                    nodeList.Clear();
                    nodeList.TrimExcess();
                    nodeList = null;
                }

                if (rowList != null)
                {
                    rowList.Clear();
                    rowList.TrimExcess();
                    rowList = null;
                }

                combinaAndTypeDict = null;

                // These helpers empty the shared list objects, so any other holder of the same
                // list also sees it empty.
                ListIntDispose(quoteColNoList);
                ListIntDispose(zhongZhengIndIdList);
                ListIntDispose(zhongZhaiIndIdList);
                ListIntDispose(zhongZhaiCurrentIdList);
                ListIntDispose(zhongZhaiFutureIdList);
                ListIntDispose(zhongZhengRefIndIdList);
                ListIntDispose(zhongZhaiRefIndIdList);
                ListIntDispose(zhongZhaiCurrentRefIdList);
                ListIntDispose(zhongZhaiFutureRefIdList);
                ListIntDispose(quan3IdList);
                ListIntDispose(quan3RefIdList);
                ListIntDispose(requestIndIdList);
                ListStringDispose(updateStockIndCodeList);
                ListStringDispose(collectedIndicatorCodeList);
                ListStringDispose(pCategoryCodeList);
                ListStringDispose(stockCodeList);
                ListStringDispose(filterStockCodeList);
                ListStringDispose(filterCheckedCodeList);
                ListStringDispose(delStockCodeList);
                ListStringDispose(BlockNameList);

                // ParentControl is cleared last, after every step that needed it.
                ParentControl = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Ignores a null list; otherwise it clears the list and releases its spare capacity with
        /// TrimExcess.
        /// </summary>
        private void ListIntDispose(List<int> intList)
        {
            if (intList == null)
                return;
            intList.Clear();
            intList.TrimExcess();
            intList = null;
        }

        /// <summary>
        /// Same as ListIntDispose, for string lists.
        /// </summary>
        private void ListStringDispose(List<string> stringList)
        {
            if (stringList == null)
                return;
            stringList.Clear();
            stringList.TrimExcess();
            stringList = null;
        }

        #endregion
    }
}
