/*
 * Connects a browser container's tab sheets to one table or block-sequence browser per sheet, and
 * passes the table's events on to the button bar, horizontal scroll bar, info label and first-use
 * guide overlay. Indicator requests from the table are not sent right away:
 * _tableContainer_RequestIndicatorData builds a packet for each indicator type and queues it.
 * _tableContainer_AllReqeustData later sends at most one cross-market packet and one indicator or
 * reference packet per call, starting a Stopwatch for each in requestTimeDict under its MsgId.
 * Sheet charts live in dictionaries keyed by sheet id. Deleting sheets removes their charts and
 * disposes them, and selecting a sheet updates currentSheetId, which raises OnSheetChanged only
 * when the id really changes.
 */
using CalveTor.Data;
using CalveTor.Data.DataPacket;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Module.Analysis.BlockSequenceBrowser;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace CalveTor.UI.Module.Analysis
{
    /// <summary>
    /// 区块浏览器容器
    /// </summary>
    public partial class StockBrowserContainer : ChartBase
    {
        /// <summary>
        /// 请求区块指标数据
        /// </summary>
        /// <param name="stockCodeList">证券代码列表</param>
        /// <param name="indicatorIdList">指标Id</param>
        private void _blockBrowser_RequestIndicatorData(List<string> stockCodeList, List<int> indicatorIdList, BlockIndicatorParams blockIndicatorParams)
        {
            // The single blockIndicatorDataPacket field is overwritten on every request and always
            // uses the Blk request type.
            blockIndicatorDataPacket = new BlockIndicatorDataPacket(Data.Define.CommonEnumerators.IndicatorRequestType.Blk, stockCodeList, indicatorIdList, blockIndicatorParams);
            // The timer starts under the packet's MsgId before the packet is handed to
            // ConnectManager, and the id is also kept in blockIndMsgIdList. Unlike table requests,
            // this packet is sent at once and not queued.
            requestTimeDict[blockIndicatorDataPacket.MsgId] = Stopwatch.StartNew();
            blockIndMsgIdList.Add(blockIndicatorDataPacket.MsgId);
            Data.ConnectManager.ConnectManager.CreateInstance().Request(blockIndicatorDataPacket);
        }

        #region private field
        /// <summary>
        /// 当前页签id
        /// </summary>
        private string currentSheetId
        {
            get { return _currentSheetId; }
            set
            {
                // Setting the same id again does nothing, so OnSheetChanged fires only on a real
                // change; oldId is captured before the backing field is overwritten so the handler
                // gets both ids.
                if (value != _currentSheetId)
                {
                    string oldId = _currentSheetId;
                    _currentSheetId = value;
                    OnSheetChanged(oldId, value);
                }
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// 表格
        /// </summary>
        private void InitTable()
        {
            lockTable = new object();
            // Block-sequence mode keeps its browsers in a separate dictionary and returns early,
            // so _tableCollection is not created on that path.
            if (browser_type == Global.BrowserType.BLOCKSEQUENCE)
            {
                _blockSequenceBrowserDict = new Dictionary<string, BlockSequenceBrowserContainer>();
                CreateBlockSequenceBrowser();
                // The backing field is assigned directly, so OnSheetChanged is not raised for the
                // initial sheet.
                _currentSheetId = _hTabSheet.SheetCurrentId;
                _blockSequenceBrowserDict[_currentSheetId] = _blockSequenceBrowser;
                Charts.Add(_blockSequenceBrowser);
                return;
            }
            _tableCollection = new Dictionary<string, BrowserTableContainer>();
            //初始化表格。
            CreateBrowser();
            _currentSheetId = _hTabSheet.SheetCurrentId;
            _tableCollection[_currentSheetId] = _tableContainer;
            Charts.Add(_tableContainer);
        }

        public BrowserTableContainer CurTableContainer
        {
            // Returns null when the current sheet id has no table in _tableCollection.
            get { return _tableCollection.ContainsKey(_currentSheetId) ? _tableCollection[_currentSheetId] : null; }
        }

        /// <summary>
        /// 创建表格
        /// </summary>
        private void CreateBrowser()
        {
            _tableContainer = new BrowserTableContainer(ParentControl, ChartID, browser_type, quoteDataPacket, item_stock_ind_shape);

            if (browser_type == Global.BrowserType.Issuer)
            {
                _tableContainer.IsShowHScroll = true;
            }
            _tableContainer.BackTestUrlParmter = backAnalysisPatam;
            // backAnalysisPatam is used once: after the first table takes it, the field is
            // cleared, so tables created later get an empty string.
            backAnalysisPatam = "";
            _tableContainer.CheckedStateEvent += _tableContainer_CheckedStateEvent;

            _tableContainer.HScrollBarStatusChanged += _tableContainer_HScrollBarStatusChanged;
            _tableContainer.FilterChange += _tableContainer_FilterChanged;
            _tableContainer.RequestIndicatorData += _tableContainer_RequestIndicatorData;
            _tableContainer.RepeatInsertIndicatorEvent += _tableContainer_RepeatInsertIndicatorEvent;
            _tableContainer.OtherUIClose += _tableContainer_OtherUIClose;
            _tableContainer.TabPageSelectedChanged += _tableContainer_TabPageSelectedChanged;
            _tableContainer.AddOrDelColumnEvent += _tableContainer_AddOrDelColumnEvent1;
            _tableContainer.StopHscollBar += _tableContainer_StopHscollBar;
            _tableContainer.TimeDataMaxChanged += _tableContainer_TimeDataMaxChanged;
            _tableContainer.GuideMouseDown += _tableContainer_GuideMouseDown;
            _tableContainer.OpenGroupStatisUI += _tableContainer_OpenGroupStatisUI;
            _tableContainer.GroupSet += _tableContainer_GroupSet;
            _tableContainer.AllReqeustData += _tableContainer_AllReqeustData;
            _tableContainer.CollectIndicatorChanged += _tableContainer_CollectIndicatorChanged;
            // FundLMaxChanged shares the TimeDataMaxChanged handler, so both events only trigger
            // LayOut.
            _tableContainer.FundLMaxChanged += _tableContainer_TimeDataMaxChanged;
            _tableContainer.OtherUIOpen += _tableContainer_OtherUIOpen;
            _tableContainer.AddBlockNameToopTip += _tableContainer_AddBlockNameToopTip;
            // isFirst makes IniBaseInfo run only for the first table this container creates.
            if (isFirst)
            {
                isFirst = false;
                IniBaseInfo();
            }
            // Each new table copies the current intersection checkbox and the parameter display
            // and column width settings, and the button bar is set to the same values, so a new
            // sheet matches the others.
            _tableContainer.IsIntersection = checkBox.IsChecked;
            _tableContainer.SetShowParamName(isShowParamName);
            _tableContainer.SetHideParamter(isHideParam);
            _tableContainer.SetIndicatorColumnWidth(isSarrow);
            _hbuttons.SetHideAndDefaultParamter(isHideParam, isDefualtParam, isShowParamName);
            _hbuttons.SetIndicatorWidth(isSarrow);
        }

        private void _tableContainer_AddBlockNameToopTip(object sender, EventArgs e)
        {
            // With BlockNameList holding "A" and "B", Info becomes the label text, then "：", then
            // "A、B". A null or empty list clears Info.
            if (_tableContainer.BlockNameList!=null&&_tableContainer.BlockNameList.Count>0)
            {
                lblInfo.Info = lblInfo.Text + "：" + string.Join("、", _tableContainer.BlockNameList.ToArray());
            }
            else
            {
                lblInfo.Info = "";
            }
        }

        private void _tableContainer_CollectIndicatorChanged(bool isCollected, string indicatorCode)
        {
            // A single collect or uncollect change is wrapped in a one-item list so it goes
            // through the batch path.
            BatchCollectForUI(new List<string>() { indicatorCode }, isCollected);
        }

        private void _tableContainer_GroupSet(Data.DataCore.Analysis.Entity.GroupStatisEntity gStatisEntity)
        {
            if (gStatisEntity == null) return;
            // The entity is stored on the table before the switch, so it is kept even when its
            // StatisticType matches none of the three cases and no form opens.
            _tableContainer.GroupStatisEntity = gStatisEntity;

            switch (gStatisEntity.StatisticType)
            {
                case Data.Define.CommonEnumerators.StatisticDataType.Number:
                    // All three cases pass the entity's own type with the flag set to true; only
                    // the case chosen differs.
                    OpenGroupStatisticForm(gStatisEntity, true, Data.Define.CommonEnumerators.StatisticDataType.Number);
                    break;
                case Data.Define.CommonEnumerators.StatisticDataType.Text:
                    OpenGroupStatisticForm(gStatisEntity, true, Data.Define.CommonEnumerators.StatisticDataType.Text);
                    break;
                case Data.Define.CommonEnumerators.StatisticDataType.Date:
                    OpenGroupStatisticForm(gStatisEntity, true, Data.Define.CommonEnumerators.StatisticDataType.Date);
                    break;
            }
        }

        private void _tableContainer_OpenGroupStatisUI(Data.DataCore.Analysis.Entity.GroupStatisEntity gs)
        {
            if (gs == null) return;
            try
            {
                // The group-statistics path passes false where the group-set path passes true, and
                // failures are logged instead of thrown.
                OpenGroupStatisticForm(gs, false, gs.StatisticType);
            }
            catch (Exception e)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }

        }

        private void _tableContainer_StopHscollBar()
        {
            // Cancel is only called when the scroll bar exists and is visible.
            if (hScrollBar != null && hScrollBar.Visible)
                hScrollBar.Cancel();
        }

        private void _tableContainer_AddOrDelColumnEvent1(bool isAddColumn)
        {
            // Copies the table's IsHasIndicator to the button bar only when the two differ.
            if (_hbuttons.IsHasIndicator != _tableContainer.IsHasIndicator) _hbuttons.IsHasIndicator = _tableContainer.IsHasIndicator;
        }

        private void _tableContainer_TabPageSelectedChanged(string id)
        {
            // Only bond browsers react; each flag is true only for its exact page id, so any other
            // id clears both.
            if (browser_type != Global.BrowserType.Bonds) return;
            _hbuttons.IsFilterCommunity = id == "FilterCommunity";
            _hbuttons.IsTestAnaly = id == "BackTestAnalysis";
        }


        private void _tableContainer_GuideMouseDown(Point location)
        {
            try
            {
                // The guide overlay is used only on stock browsers. The close area ends it from any
                // step; otherwise each click moves one step on, and the step after the fourth
                // closes it.
                if (!isHasMengCeng || browser_type != Global.BrowserType.STOCK) return;
                // The close area is checked before the step flags, so clicking it ends the guide
                // from whatever step is showing.
                if (mengCengCloseRect.Contains(location))
                {
                    isFirstStep = false;
                    isSecondStep = false;
                    isThirdStep = false;
                    isFourStep = false;
                    SetHasMengCeng(false);
                    InvalidateAll();
                    // Saving false keeps the guide from showing again; the final step below does
                    // the same.
                    Global.SerializeFormatHelper.SaveShowGuide(false);
                    return;
                }
                if (isFirstStep)
                {
                    isFirstStep = false;
                    isSecondStep = true;
                    // A step change redraws only this region, while ending the guide calls
                    // InvalidateAll.
                    InvalidateRegion(this);
                    return;
                }
                if (isSecondStep)
                {
                    isSecondStep = false;
                    isThirdStep = true;
                    InvalidateRegion(this);
                    return;
                }
                if (isThirdStep)
                {
                    isThirdStep = false;
                    isFourStep = true;
                    InvalidateRegion(this);
                    return;
                }
                if (isFourStep)
                {
                    isFourStep = false;
                    SetHasMengCeng(false);
                    InvalidateAll();
                    Global.SerializeFormatHelper.SaveShowGuide(false);
                    return;
                }
            }
            catch (Exception e)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }

        }

        /// <summary>
        /// UI关闭
        /// </summary>
        /// <param name="type"></param>
        private void _tableContainer_OtherUIClose(Global.UIType type)
        {
            // Re-enables the menu item that belongs to the closed UI. StockIndShape, BondsIn and
            // FundManager share one item, and None re-enables all three items and clears both
            // filter-UI flags. Types not listed change nothing but still refresh the bar.
            switch (type)
            {
                case Global.UIType.Statistic:
                    item_data_statistics.IsDisabled = false;
                    break;
                case Global.UIType.StockIndShape:
                case Global.UIType.BondsIn:
                case Global.UIType.FundManager:
                    item_stock_ind_shape.IsDisabled = false;
                    break;
                case Global.UIType.None:
                    item_data_statistics.IsDisabled = false;
                    item_stock_ind_shape.IsDisabled = false;
                    item_filter.IsDisabled = false;
                    _hbuttons.IsShwoFilterUi = false;
                    isShowFilterUi = false;
                    break;
            }
            _hbuttons.Refresh();
        }

        private void _tableContainer_OtherUIOpen(Global.UIType type)
        {
            // Only FundManager is handled: its menu item is re-enabled and the bar refreshed
            // before OpenUI opens it with a null argument.
            if (type == Global.UIType.FundManager)
            {
                item_stock_ind_shape.IsDisabled = false;
                _hbuttons.Refresh();
                OpenUI(type, null);
            }
        }

        /// <summary>
        /// 滚动条状态改变
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="total"></param>
        /// <param name="pos"></param>
        private void _tableContainer_HScrollBarStatusChanged(int pageSize, int total, int pos)
        {
            try
            {
                // The bar shows only when total exceeds pageSize. For example, pageSize 10 and
                // total 25 make it visible with MovingOffeset 12 by integer division, while total
                // 10 hides it.
                hScrollBar.Visible = total > pageSize;
                hScrollBar.SetScrollData(pageSize, total);
                if (hScrollBar.Visible) hScrollBar.MovingOffeset = total / 2;

                // The sheet and scroll-bar layout and the indicator flag are updated whether or
                // not the bar is shown.
                SetSheetAndHScollBar(false);
                _hbuttons.IsHasIndicator = _tableContainer.IsHasIndicator;
                if (!hScrollBar.Visible)
                {
                    // When the bar is hidden, a thumb drag in progress is cancelled and the
                    // position is not set.
                    if (hScrollBar.IsThumbMoving) hScrollBar.Cancel();
                    return;
                }
                // The position is applied only after SetScrollData has set the new range.
                hScrollBar.SetPostion(pos);
            }
            catch (Exception e)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        private void _tableContainer_TimeDataMaxChanged()
        {
            LayOut();
        }

        private void _tableContainer_TableMouseDown(Point obj)
        {
            // Passes the mouse-down point to CancelHsCrollBar.
            CancelHsCrollBar(obj);
        }
        private void _tableContainer_RequestIndicatorData(List<Data.Define.StockEntity> stockEntityList, List<int> indicatorIdList, List<Data.Define.IndicatorEntity> indicatorEntityList, Global.IndicatorType indType, List<string> idList = null, bool isAuthorInd = false)
        {
            // The request type defaults to Fun. BLOCKSEQUENCE and Block use Blk, and Combination
            // uses Combina but returns without queuing anything when idList is null.
            Data.Define.CommonEnumerators.IndicatorRequestType reType = Data.Define.CommonEnumerators.IndicatorRequestType.Fun;
            if (browser_type == Global.BrowserType.BLOCKSEQUENCE || browser_type == Global.BrowserType.Block)
                reType = Data.Define.CommonEnumerators.IndicatorRequestType.Blk;
            else if (browser_type == Global.BrowserType.Combination)
            {
                if (idList == null)
                    return;
                reType = Data.Define.CommonEnumerators.IndicatorRequestType.Combina;
            }
            if (browser_type == Global.BrowserType.Block)
            {
                // Block browsers also return when idList is empty, so no packet is built and no
                // GUID is recorded.
                if (idList == null || idList.Count == 0)
                    return;
            }
            switch (indType)
            {
                case Global.IndicatorType.SystemIndicator:
                    {
                        IndicatorDataPacket packetIndicatorDataPacket;

                        // Combination and Block browsers address the packet by idList; every other
                        // browser type uses stockEntityList.
                        if (browser_type == Global.BrowserType.Combination || browser_type == Global.BrowserType.Block)
                            packetIndicatorDataPacket = new IndicatorDataPacket(reType, idList, indicatorIdList, false, browser_type);
                        else
                            packetIndicatorDataPacket = new IndicatorDataPacket(reType, stockEntityList, indicatorIdList, false, browser_type);
                        // The packet is queued and its MsgId recorded, but nothing is sent until
                        // _tableContainer_AllReqeustData takes it from indDataPacketList.
                        _indicatorIdTList.Add(packetIndicatorDataPacket.MsgId);
                        indDataPacketList.Add(packetIndicatorDataPacket);
                        break;
                    }
                case Global.IndicatorType.CustomerIndicator:
                    {
                        // Custom indicators skip the queue: each request gets a new GUID kept in
                        // _customerRequestGuidList and goes straight to DataCore, with results
                        // returned through ReceivedCustomerIndicator.
                        string guid = Guid.NewGuid().ToString();
                        _customerRequestGuidList.Add(guid);
                        if (browser_type == Global.BrowserType.Combination || browser_type == Global.BrowserType.Block)
                            Data.DataCore.DataCore.CreateInstance().RequestCustomerIndicatorData(guid, stockEntityList, indicatorEntityList, x => { ReceivedCustomerIndicator(x); }, reType, idList, browser_type);
                        else
                            Data.DataCore.DataCore.CreateInstance().RequestCustomerIndicatorData(guid, stockEntityList, indicatorEntityList, x => { ReceivedCustomerIndicator(x); }, reType, browser_type: browser_type);
                        break;
                    }
                case Global.IndicatorType.RefenceIndcator:
                    {
                        // For non-Combination, non-Block browsers the reference packet is built
                        // from stock entities and no reType is passed.
                        Data.DataPacket.RefIndicatorDataPacket packet = browser_type == Global.BrowserType.Combination || browser_type==Global.BrowserType.Block ?
                                                                    new RefIndicatorDataPacket(idList, indicatorIdList, reType, isAuthorityInd: false, browserType: browser_type) :
                                                                    new RefIndicatorDataPacket(stockEntityList, indicatorIdList, false, browserType: browser_type);
                        // Reference packets wait in refIndDataPacketList, which is sent only once
                        // the system-indicator queue is empty.
                        _refIndicatorIdList.Add(packet.MsgId);
                        refIndDataPacketList.Add(packet);
                        break;
                    }

                case Global.IndicatorType.AuthoritySystemIndicator:
                    {
                        IndicatorDataPacket packetIndicatorDataPacket;
                        if (browser_type == Global.BrowserType.Combination || browser_type == Global.BrowserType.Block)
                            packetIndicatorDataPacket = new IndicatorDataPacket(reType, idList, indicatorIdList, true, browser_type);
                        else
                            packetIndicatorDataPacket = new IndicatorDataPacket(reType, stockEntityList, indicatorIdList, true, browser_type);
                        //将权限数据设置到数据包中
                        packetIndicatorDataPacket.Permission = Data.DataCore.DataCore.CreateInstance().GetPermission(browser_type);
                        _authorityIndTdList.Add(packetIndicatorDataPacket.MsgId);
                        indDataPacketList.Add(packetIndicatorDataPacket);
                        break;
                    }
                case Global.IndicatorType.AuthorityRefenceIndicator:
                    {
                        Data.DataPacket.RefIndicatorDataPacket packet = browser_type == Global.BrowserType.Combination || browser_type==Global.BrowserType.Block ?
                                                                    new RefIndicatorDataPacket(idList, indicatorIdList, reType, isAuthorityInd: true, browserType: browser_type) :
                                                                    new RefIndicatorDataPacket(stockEntityList, indicatorIdList, true, browserType: browser_type);
                        //将权限数据设置到数据包中
                        packet.Permission = Data.DataCore.DataCore.CreateInstance().GetPermission(browser_type);
                        // Authority reference ids are tracked apart from _refIndicatorIdList, but
                        // the packets share refIndDataPacketList.
                        _authorityReefIndList.Add(packet.MsgId);
                        refIndDataPacketList.Add(packet);
                        break;
                    }
                case Global.IndicatorType.BlockCrossMarked://区块所含个股的交叉市场
                    {
                        // The cross-market packet is always built from stockEntityList, whatever
                        // the browser type. Indicator types not listed in this switch queue
                        // nothing.
                        BlockExcludingCrossMarketDataPacket packet = new BlockExcludingCrossMarketDataPacket(stockEntityList);
                        _blockCrossMarkedIndList.Add(packet.MsgId);
                        blockCrossMarkedDataPacket.Add(packet);
                        break;
                    }
            }
        }

        private void _tableContainer_AllReqeustData()
        {
            try
            {
                // FunctionHelper.Dispose runs on every call, before anything is sent.
                TableNew.FunctionHelper.Dispose();
                if (blockCrossMarkedDataPacket != null && blockCrossMarkedDataPacket.Count > 0)
                {
                    // Queues are first in, first out: the head packet is removed and then sent,
                    // one per call.
                    var packetTemp = blockCrossMarkedDataPacket[0];
                    blockCrossMarkedDataPacket.Remove(packetTemp);
                    Data.ConnectManager.ConnectManager.CreateInstance().Request(packetTemp);
                }

                if (indDataPacketList != null && indDataPacketList.Count > 0)
                {
                    // When IsHasFlow reports false for the parent control, both the indicator and
                    // reference queues are cleared and nothing more is sent.
                    if (!Data.DataCore.DataCore.CreateInstance().IsHasFlow(this.ParentControl))
                    {
                        indDataPacketList.Clear();
                        if (refIndDataPacketList != null && refIndDataPacketList.Count > 0) refIndDataPacketList.Clear();
                        return;
                    }
                    Data.DataPacket.IndicatorDataPacket packetTemp = indDataPacketList[0];
                    if (packetTemp.IndicatorList != null)
                    {
                        // The total passed to SetSumNum is indicators times stocks. The stock
                        // count comes from StockList, or from IdList when StockList is null; for
                        // example, 5 indicators and 200 ids give 1000. A null IndicatorList skips
                        // SetSumNum.
                        int stockNum = 0;
                        if (packetTemp.StockList == null)
                        {
                            if (packetTemp.IdList != null) stockNum = packetTemp.IdList.Count;
                        }
                        else
                            stockNum = packetTemp.StockList.Count;
                        Data.DataCore.DataCore.CreateInstance().SetSumNum(packetTemp.IndicatorList.Count * stockNum);
                    }
                    requestTimeDict[packetTemp.MsgId] = Stopwatch.StartNew();
                    indDataPacketList.Remove(packetTemp);
                    Data.ConnectManager.ConnectManager.CreateInstance().Request(packetTemp);
                    // Returning here means reference packets wait until the indicator queue is
                    // empty; each later call sends the next packet.
                    return;
                }

                if (refIndDataPacketList != null && refIndDataPacketList.Count > 0)
                {
                    if (!Data.DataCore.DataCore.CreateInstance().IsHasFlow(this.ParentControl))
                    {
                        refIndDataPacketList.Clear();
                        if (indDataPacketList != null && indDataPacketList.Count > 0)
                            indDataPacketList.Clear();
                        return;
                    }
                    Data.DataPacket.RefIndicatorDataPacket packetTemp = refIndDataPacketList[0];
                    // Reference packets set the total only when both lists are present; unlike
                    // indicator packets there is no IdList fallback.
                    if (packetTemp.IndicatorList != null && packetTemp.StockList != null)
                        Data.DataCore.DataCore.CreateInstance().SetSumNum(packetTemp.IndicatorList.Count * packetTemp.StockList.Count);
                    requestTimeDict[packetTemp.MsgId] = Stopwatch.StartNew();
                    refIndDataPacketList.Remove(packetTemp);
                    Data.ConnectManager.ConnectManager.CreateInstance().Request(packetTemp);
                }

            }
            catch (Exception e)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }

        }

        /// <summary>
        /// 重复插入已经插入的指标
        /// </summary>
        /// <param name="indicatorId"></param>
        private void _tableContainer_RepeatInsertIndicatorEvent(int indicatorId)
        {
            // The indicator is looked up by customer id with true; if nothing is found the event
            // is ignored. Otherwise it is marked as an insert and handed to
            // AfterReceivedIndicatorEntity with a new timer and true.
            Data.Define.IndicatorEntity indEntity = Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId, true);
            if (indEntity == null) return;
            indEntity.IsInsertIndicator = true;
            AfterReceivedIndicatorEntity(indEntity, Stopwatch.StartNew(), true);
        }

        private void _tableContainer_VscrollBarVisibleChanged(bool isVisible)
        {
            SetCurrentTableHScrollBar();
        }

        private void _tableContainer_FilterChanged(bool isHasFilter)
        {
            // The flag is assigned only when it differs from the current value.
            if (_hbuttons.IsHasFilter != isHasFilter) _hbuttons.IsHasFilter = isHasFilter;
        }

        /// <summary>
        /// 选股结果改变
        /// </summary>
        /// <param name="sumCount"></param>
        /// <param name="filterCount"></param>
        /// <param name="unCheckedCount"></param>
        private void _tableContainer_CheckedStateEvent(int sumCount, int filterCount, int unCheckedCount)
        {
            // Passes the total, filtered and unchecked counts to the tab sheet.
            _hTabSheet.CheckedState(sumCount, filterCount, unCheckedCount);
        }

        private void _hTabSheet_AddSheetUpdateHScrollBar()
        {
            SetCurrentTableHScrollBar();
        }

        /// <summary>
        /// 删除页签
        /// </summary>
        /// <param name="list"></param>
        private void _hTabSheet_DeleteChanged(List<string> list)
        {
            // Removed charts are collected here with capacity 20 and disposed together in
            // ClearCharts.
            var chartList = new ChartList<ChartBase>(20);
            if (browser_type == Global.BrowserType.BLOCKSEQUENCE)
            {
                foreach (var id in list)
                {
                    // Ids with no entry in the dictionary are skipped.
                    if (!_blockSequenceBrowserDict.ContainsKey(id))
                        continue;
                    var item = _blockSequenceBrowserDict[id];
                    Charts.Remove(item);
                    // A block-sequence browser is hidden and taken out of Charts and the
                    // dictionary. It is disposed later in ClearCharts, and the browser in
                    // _blockSequenceBrowser is then refreshed.
                    item.SetEmChartVisible(false);
                    _blockSequenceBrowserDict.Remove(id);
                    chartList.Add(item);
                }
                if (_blockSequenceBrowser != null) _blockSequenceBrowser.Refresh();
            }
            else
            {
                foreach (string id in list)
                {
                    if (!_tableCollection.ContainsKey(id))
                        continue;
                    // The table is removed from Charts before its Dispose call, then taken out of
                    // _tableCollection and added to chartList.
                    Charts.Remove(_tableCollection[id]);
                    BrowserTableContainer container = _tableCollection[id];
                    container.Dispose();
                    _tableCollection.Remove(id);
                    chartList.Add(container);
                }
                // After table sheets are deleted, isShowFilterUi is set from the filter item's
                // disabled state.
                isShowFilterUi = item_filter.IsDisabled;
            }

            ClearCharts(chartList);
        }

        private void ClearCharts(ChartList<ChartBase> chartList)
        {
            //删除动态加载的数据
            if (chartList.Count > 0)
            {
                try
                {
                    // Each item is cast by browser type: BLOCKSEQUENCE items to the block-sequence
                    // container, all others to the table container. An exception from any Dispose
                    // ends the loop, and the list is still cleared.
                    chartList.ForEach(item =>
                    {
                        switch (browser_type)
                        {
                            case Global.BrowserType.BLOCKSEQUENCE:
                            {
                                ((BlockSequenceBrowserContainer)item).Dispose();
                                break;
                            }
                            default:
                            {
                                ((BrowserTableContainer)item).Dispose();
                                break;
                            }
                        }
                    });

                }
                catch (Exception)
                {
                }
                chartList.Clear();
            }
        }

        private void _hTabSheet_SelectChanged(string currentid)
        {
            // Setting the property raises OnSheetChanged before the caption below is updated.
            currentSheetId = currentid;
            if (browser_type == Global.BrowserType.BLOCKSEQUENCE)
            {
                // The caption comes from the tab item at CurrentIndex. Block-sequence mode writes
                // it to CurrentSheetCaption of _blockSequenceBrowser, and other modes write it to
                // CurrentSheetTitle of the _tableContainer field.
                _blockSequenceBrowser.CurrentSheetCaption = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
            }
            else
            {
                _tableContainer.CurrentSheetTitle = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
            }

            InvalidateAll();
        }

        /// <summary>
        /// 切换页签的时候检查参数是否正确
        /// </summary>
        /// <returns></returns>
        private bool _hTabSheet_BeforeSlelectedChanged()
        {
            // Local-debt browsers block a sheet switch until data has been extracted: a prompt is
            // shown, MarcoShapeInfo is cleared and false is returned. All other browser types
            // always allow the switch.
            if (browser_type == Global.BrowserType.LocalDebt)
            {
                if (!isExtraDateed)
                {
                    MessageHelper.MessageShow("提示", "暂无数据，请先点击“提取数据”加载新增指标内容");
                    _tableContainer.MarcoShapeInfo = null;
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
