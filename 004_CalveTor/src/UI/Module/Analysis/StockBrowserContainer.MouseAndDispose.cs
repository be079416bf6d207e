/*
 * Lets the user drag the container's two splitters and tears the container down when it is
 * disposed. OnMouseMove works only while a splitter is pressed. The vertical splitter sets the
 * left tab width, snapped against half the main window's width, and the horizontal splitter
 * changes the index tree height within fixed bounds; either drag then runs LayOut and
 * InvalidateAll. OnMouseUp ends both drags and restores the cursor. Dispose runs in one try block:
 * it detaches handlers from data sources and child controls, stops and releases timers and
 * packets, disposes child items, empties lists and drops references, logging any exception instead
 * of rethrowing it.
 */
using CalveTor.Data.ConnectManager;
using CalveTor.UI.Module.BackAnalysis;
using System.Linq;
using CalveTor.UI.Module.Analysis.BlockSequenceBrowser;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.Data;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Statistics;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.Analysis.SearchControl;
using CalveTor.UI.Module.IndexMgr.form;
using CalveTor.UI.CommonChart;
using System.Diagnostics;
using CalveTor.UI.ChartModel;
using System.Timers;
using System.Diagnostics.CodeAnalysis;

namespace CalveTor.UI.Module.Analysis
{
    /// <summary>
    /// 股票浏览器，原来的页签的容器
    /// </summary>
    public partial class StockBrowserContainer : CalveTor.UI.Base.ChartBase
    {
        #region 变量声明
        private static readonly object obj1 = new object();
        /// <summary>
        /// 指标预警指标ID
        /// </summary>
        public static string curSheetId = "";
        /// <summary>
        /// Callback signature that carries one indicator entity, a Stopwatch and whether to show
        /// the parameter UI.
        /// </summary>
        private delegate void AfterReceivedIndicatorEntityEventHandler(IndicatorEntity indicatorEntity,
            System.Diagnostics.Stopwatch sw, bool isShowParamUI);
        /// <summary>
        /// List variant of the callback above; isShowParamUI defaults to true when omitted.
        /// </summary>
        private delegate void AfterReceivedIndicatorEntityListEventHandler(List<IndicatorEntity> indicatorEntity,
            bool isAddIndicator, bool isShowParamUI = true);
        #endregion

		#region 鼠标事件

		public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            // While the horizontal scrollbar thumb is being dragged, the whole move is ignored,
            // including base handling, so a scroll drag never also moves a splitter.
            if (hScrollBar != null && hScrollBar.IsThumbMoving) return;
            base.OnMouseMove(sender, e);
            if (_vSplit.IsMouseDown)
            {
                // w becomes half the width of the main window rectangle, and it serves as the
                // threshold for how narrow the area right of the splitter may get.
                var appHwnd =DPIHelper.Instance.GetCurMainRect(ParentControl) ;
                var w = appHwnd.Right - appHwnd.Left;
                w /= 2;
                // DrapSplit's result is used as the new absolute left width, not as a delta; only
                // a positive result is applied.
                var wChanged = _vSplit.DrapSplit(e.X, _widthTabLeft);
                if (wChanged > 0)
                {
                    _hTabSheet.isMoving = true;
                    ParentControl.Cursor = Cursors.SizeWE;

                    // Results under 5 collapse to 0, which the minimum check below then raises to
                    // 5.
                    if (wChanged < 5) wChanged = 0;
                    // curwith is the width left to the right of the splitter; it is snapped only
                    // when it would fall below half the main window.
                    var curwith = Width - wChanged;
                    if (curwith < w)
                    {
                        // Example: if the window is 1800 wide, w is 900, so the left width becomes
                        // 900 whatever the drag asked for.
                        if (w >= 820)
                        {
                            wChanged = w;
                        }
                        //如果是大于等于600小于820
                        else if (w >= 600)
                        {
                            // Example: w = 700 gives scrollWidth 233 and a left width of Width -
                            // 700, so the right part is exactly w wide.
                            scrollWidth = w - 467;
                            wChanged = Width - w;
                        }
                        else
                        {
                            if (curwith < 600)
                            {
                                // The right part snaps to 133 + 467 = 600 wide, so the left width
                                // becomes Width - 600.
                                scrollWidth = 133;
                                wChanged = Width - scrollWidth - 467;
                            }
                            else if (curwith < 820)
                            {
                                // The right part snaps to 353 + 467 = 820 wide, so the left width
                                // becomes Width - 820.
                                scrollWidth = 353;
                                wChanged = Width - scrollWidth - 467;
                            }
                            else
                            {
                                wChanged = w;
                            }
                        }
                    }

                    _widthTabLeft = wChanged;
                    if (_widthTabLeft < 5) _widthTabLeft = 5;
                    // At the 5-pixel minimum the left pane counts as collapsed, so the default
                    // item draws no caption.
                    defaultItem.IsDrawCaption = _widthTabLeft != 5;
                }

            }
            if (_hSplit.IsMouseDown)
            {
                isHsplitDrap = true;
                var hChanged = _hSplit.DrapSplit(e.Y);
                // Unlike the vertical splitter, the horizontal one returns a change that is added
                // to the current height.
                indexTreeHeight += hChanged;
                ParentControl.Cursor = Cursors.SizeNS;

                // The upper bound is applied second, so it wins: with Height = 300 the limit is
                // 100, and the height ends at 100 even though that is below 120.
                if (indexTreeHeight < 120) indexTreeHeight = 120;
                if (indexTreeHeight > Height - 200) indexTreeHeight = Height - 200;
            }

            // Both drags share one relayout and repaint, so a move that touches either splitter
            // redraws everything once.
            if (_hSplit.IsMouseDown || _vSplit.IsMouseDown)
            {
                LayOut();
                InvalidateAll();
            }

        }
        /// <summary>
        /// Runs on every mouse up, even without a drag, and resets the tab-sheet moving flag, the
        /// cursor and both splitter drags.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            _hTabSheet.isMoving = false;
            this.ParentControl.Cursor = Cursors.Default;
            _vSplit.CancelDrapSplit();
            _hSplit.CancelDrapSplit();
        }
        /// <summary>
        ///     取消滚动条拖动
        /// </summary>
        /// <param name="p"></param>
        private void CancelHsCrollBar(Point p)
        {
            // The scrollbar drag is cancelled only when the point lies outside the scrollbar's
            // client area and the scrollbar is visible.
            if (hScrollBar != null && !hScrollBar.ClientRectangle.Contains(p) && hScrollBar.Visible) hScrollBar.Cancel();
        }
        #endregion
        #region Dispose
        public override void Dispose()
        {
            // The first exception skips every later step, so handlers, timers and references after
            // that point stay as they were; the exception is only logged.
            try
            {
                // Removing these handlers stops the publishers returned by CreateInstance from
                // calling into this container or keeping it reachable through their event lists.
                ConnectManager.CreateInstance().DataPacketReceived -= BrowserTableContainerNew_DataPacketReceived;
                DataCore.CreateInstance().BlockElementsDataReceived -= BrowserTableContainerNew_BlockElementsDataReceived;
                DataCore.CreateInstance().CustomerIndicatorEntityGenerated -=
                    BrowserTableContainerNew_CustomerIndicatorEntityGenerated;
                DataCore.CreateInstance().SearchIndicatorDataReceived -= StockBrowserContainer_SearchIndicatorDataReceived;
                DataCore.CreateInstance().TemlpateBlockElementsReceived -= StockBrowserContainer_TemlpateBlockElementsReceived;
                CommonAnalysis.TemplateDownComplated -= CommonAnalysis_TemplateDownComplated;

                UnSubscribeTreeEvent();
                UnSubscribeOutterEvent();

                // LocalDebt browsers skip this detach step for the tab sheet's handlers.
                if (_hTabSheet != null  && browser_type != BrowserType.LocalDebt)
                {
                    _hTabSheet.AddSheetUpdateHScrollBar -= _hTabSheet_AddSheetUpdateHScrollBar;
                    _hTabSheet.SelectChanged -= _hTabSheet_SelectChanged;
                    _hTabSheet.DeleteChanged -= _hTabSheet_DeleteChanged;
                    _hTabSheet.SheetMouseUp -= _tableContainer_TableMouseDown;
                    _hTabSheet.BeforeSlelectedChanged -= _hTabSheet_BeforeSlelectedChanged;
                }

                if (timer != null)
                {
                    // Tick is detached before Stop and Dispose, so a pending tick cannot reach
                    // Timer_Tick during teardown.
                    timer.Tick -= Timer_Tick;
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }

                if (tradeDateTimer != null)
                {
                    // This is a System.Timers timer, whose Elapsed runs on a thread-pool thread;
                    // it is detached before being disposed.
                    tradeDateTimer.Elapsed -= TradeDateTimer_Elapsed;
                    tradeDateTimer.Dispose();
                    tradeDateTimer = null;
                }

                if (quoteDataPacket != null)
                {
                    quoteDataPacket.QuoteReceiveData -= QuoteDataPacket_QuoteReceiveData;
                    quoteDataPacket.Dispose();
                    quoteDataPacket = null;
                }
                // The holding-stock subscription is cancelled after the receive handler is
                // detached and before the service reference is dropped.
                if (_IPortfoliosService !=null)
                {
                    _IPortfoliosService.OnReceiveData -= _IPortfoliosService_OnReceiveData;
                    CancelSubscribePorfoliosHoldStock();
                    _IPortfoliosService = null;
                }

                // Base disposal runs after the unsubscriptions above and before the child
                // references below are cleared.
                base.Dispose();
                search_box_chart = null;
                securityCode_box_chart = null;

                _vSplit = null;
                _hSplit = null;
                _cbAddCurrentPage = null;
                checkBox = null;
                historyCheckBoxChart = null;
                // The loop only reads the dictionary, so it can enumerate Keys safely; the whole
                // collection is dropped afterwards rather than having entries removed.
                if (_tableCollection != null)
                {
                    foreach (var nodeId in _tableCollection.Keys)
                    {
                        var tableContainer = _tableCollection[nodeId];
                        DiposeTableContainerEvent(tableContainer);
                    }

                    _tableCollection = null;
                }

                // The current container gets the same detach-and-dispose step; removing a handler
                // that is no longer attached with -= has no effect.
                if (_tableContainer != null)
                {
                    DiposeTableContainerEvent(_tableContainer);
                }

                if (searchIndicatorTextBox != null)
                {
                    searchIndicatorTextBox.TreeNodeFocusEvent -= searchIndicatorManager_TreeNodeFocusEvent;
                    searchIndicatorTextBox.Dispose();
                    searchIndicatorTextBox = null;
                }

                if (groupStatisticForm != null)
                {
                    groupStatisticForm.ButtonExcute -= groupStatisticForm_ButtonExcute;
                    groupStatisticForm.Dispose();
                    groupStatisticForm = null;
                }

                // The block search combo only has its handler detached; it is not disposed here.
                if (comBlockSearch != null)
                {
                    comBlockSearch.SelectedItemChanged -= comBlockSearch_SelectedItemChanged;
                    comBlockSearch = null;
                }

                if (newSearchTextBoxControl != null)
                {
                    newSearchTextBoxControl.BlockTreeNodeFocus -= newSearchTextBoxControl_BlockTreeNodeFocus;
                    newSearchTextBoxControl.AddBlockEvent -= securityCode_box_AddBlockEvent;
                    newSearchTextBoxControl.Dispose();
                    newSearchTextBoxControl = null;
                }

                // Each helper call disposes the item it is given, but the field itself is not
                // cleared by the helper.
                HtabItemDispose(item_extra_data);
                HtabItemDispose(item_edit_param);
                HtabItemDispose(item_filter);
                HtabItemDispose(item_clear_filter);
                HtabItemDispose(item_indicator_calculation);
                HtabItemDispose(item_data_statistics);
                HtabItemDispose(item_del_indicator);
                HtabItemDispose(item_save_template);
                HtabItemDispose(item_export);
                HtabItemDispose(item_help);
                HtabItemDispose(item_Shap);
                HtabItemDispose(item_blocktemplate);
                HtabItemDispose(item_del_block);
                // These lists are emptied and trimmed, but the fields still point to the now-empty
                // lists.
                ListStringDispose(_customerRequestGuidList);
                ListIntDispose(_authorityIndTdList);
                ListIntDispose(_authorityReefIndList);
                ListIntDispose(_refIndicatorIdList);
                ListIntDispose(_indicatorIdTList);
                ListIntDispose(blockIndMsgIdList);
                ListIntDispose(_blockCrossMarkedIndList);
                _mainBlockTree = null;
                defaultItem = null;
                _hTabIndex = null;
                panel_chart = null;
                hScrollBar = null;
                _hbuttons = null;
                _hTabSheet = null;
                searchIndicatorTextBox = null;
                // This is the only item field above that is also set to null directly.
                item_clear_filter = null;
                _dicTabTree = null;
                if (_mainIndexTree != null) // 如果是 单一指标浏览器 那么 指标主树为空
                {
                    _mainIndexTree = null;
                }
                _customTree = null;
                _templateTree = null;

                _indicatorEntityDataPacket = null;
                _indicatorEntityListDataPacket = null;
                // These collections are emptied and trimmed before their fields are dropped, so
                // anything else still holding the same list instance sees it empty.
                if (treeCharts != null)
                {
                    treeCharts.Clear();
                    treeCharts.TrimExcess();
                    treeCharts = null;
                }
                if (indDataPacketList != null)
                {
                    indDataPacketList.Clear();
                    indDataPacketList.TrimExcess();
                    indDataPacketList = null;
                }
                if (refIndDataPacketList != null)
                {
                    refIndDataPacketList.Clear();
                    refIndDataPacketList.TrimExcess();
                    refIndDataPacketList = null;
                }
                if (blockCrossMarkedDataPacket != null)
                {
                    blockCrossMarkedDataPacket.Clear();
                    blockCrossMarkedDataPacket.TrimExcess();
                    blockCrossMarkedDataPacket = null;
                }
                afterReceivedIndicatorEntityEventHandler = null;
                afterReceivedIndicatorEntityListEventHandler = null;
                _blockSequenceBrowserDict = null;
                requestTimeDict = null;
                quoteIndCodeNoDict = null;

                if (_calculateIndicatorForm != null)
                {
                    _calculateIndicatorForm = null;
                }

                blockIndicatorDataPacket = null;

                _blockSequenceBrowser = null;
                _searchRequestId = null;
                ParentControl = null;

                if (macroChart != null)
                {
                    // The current isShapeMax state is saved before the macro chart is detached and
                    // disposed.
                    Global.SerializeFormatHelper.SaveLoacalDebetDrawState(isShapeMax);
                    // Removal works with a new delegate instance because delegate equality
                    // compares the target and the method, not the instance.
                    macroChart.Export -= new MacroChartContainter.ExportHandler(MacroChart_Export);
                    macroChart.Save -= new MacroChartContainter.SaveHandler(MacroChart_Save);
                    macroChart.MaxRestoreChanged -= new MacroChartContainter.MaxRestoreChangedHandler(MacroChart_MaxRestoreChanged);
                    macroChart.ReturnDataEvent -= new MacroChartContainter.ReturnDataHandler(MacroChart_ReturnDataEvent);
                    macroChart.SaveImageWidthAndHeight -= new MacroChartContainter.SaveImageWidthAndHeightHandler(MacroChart_SaveImageWidthAndHeight);
                    macroChart.Dispose();
                    macroChart = null;
                }
            }
            catch (Exception e)
            {
                // The log keeps both the message and the stack trace, since the exception does not
                // propagate to the caller.
                LogUtility.LogTableMessage("数据中心：dispose " + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// Disposes the item if it is not null; setting the parameter to null changes only the
        /// local copy.
        /// </summary>
        private void HtabItemDispose(HtabItem item)
        {
            if (item == null) return;
            item.Dispose();
            item = null;
        }
        /// <summary>
        /// Empties the list and releases its spare capacity, so the caller's reference stays valid
        /// but the list is empty.
        /// </summary>
        private void ListIntDispose(List<int> intList)
        {
            if (intList == null) return;
            intList.Clear();
            intList.TrimExcess();
            intList = null;
        }
        /// <summary>
        /// Same as ListIntDispose, for string lists such as request GUIDs.
        /// </summary>
        private void ListStringDispose(List<string> intList)
        {
            if (intList == null) return;
            intList.Clear();
            intList.TrimExcess();
            intList = null;
        }
        /// <summary>
        /// Detaches every handler this container attaches to a table container, then disposes it; a
        /// null argument does nothing.
        /// </summary>
        private void DiposeTableContainerEvent(BrowserTableContainer tableContainer)
        {
            if (tableContainer == null) return;
            tableContainer.CheckedStateEvent -= _tableContainer_CheckedStateEvent;
            tableContainer.HScrollBarStatusChanged -= _tableContainer_HScrollBarStatusChanged;
            tableContainer.FilterChange -= _tableContainer_FilterChanged;
            tableContainer.RequestIndicatorData -= _tableContainer_RequestIndicatorData;
            tableContainer.RepeatInsertIndicatorEvent -= _tableContainer_RepeatInsertIndicatorEvent;
            tableContainer.OtherUIClose -= _tableContainer_OtherUIClose;
            tableContainer.TabPageSelectedChanged -= _tableContainer_TabPageSelectedChanged;
            tableContainer.AddOrDelColumnEvent -= _tableContainer_AddOrDelColumnEvent1;
            tableContainer.StopHscollBar -= _tableContainer_StopHscollBar;
            tableContainer.TimeDataMaxChanged -= _tableContainer_TimeDataMaxChanged;
            tableContainer.GuideMouseDown -= _tableContainer_GuideMouseDown;
            tableContainer.OpenGroupStatisUI -= _tableContainer_OpenGroupStatisUI;
            tableContainer.GroupSet -= _tableContainer_GroupSet;
            tableContainer.AllReqeustData -= _tableContainer_AllReqeustData;
            // FundLMaxChanged shares the same handler as TimeDataMaxChanged, so both events are
            // detached from one method.
            tableContainer.FundLMaxChanged -= _tableContainer_TimeDataMaxChanged;

            tableContainer.CollectIndicatorChanged -= _tableContainer_CollectIndicatorChanged;//【自定义分析】取消关注操作后，过程中可能会导致数据面板异常

            tableContainer.Dispose();
            tableContainer = null;
        }
        #endregion
        #region 自定义类型

        /// <summary>
        /// Signature for callbacks that take a tree node id.
        /// </summary>
        private delegate void SelectedNodeHandler(string nodeId);
        #endregion

    }
}
