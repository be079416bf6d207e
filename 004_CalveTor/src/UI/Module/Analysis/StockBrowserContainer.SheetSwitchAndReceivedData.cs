/*
 * Switches the browser between its sheet pages and handles the asynchronous data that arrives for
 * it. OnSheetChanged keeps one cached table container (or block-sequence browser) per sheet id. It
 * copies the active one's state into the menu items and buttons, then swaps which control sits in
 * Charts while collapsing the previous one to zero height. RegisterEvent subscribes handlers to
 * the ConnectManager and DataCore singletons; each handler drops events whose ChartId or message
 * id does not belong to this container. Packet handlers remove each answered message id from its
 * pending list and pass the data to the current container. Setitem1 then re-enables
 * item_extra_data once every tracked pending list is empty.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Reflection;

using CalveTor.Global;

using CalveTor.Data.Define;
using static CalveTor.Data.Define.EventArgsMgr;
using CalveTor.Data.DataPacket;
using CalveTor.Data.DataCore;
using CalveTor.Data.ConnectManager;

using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;


using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.Analysis.BlockSequenceBrowser;


namespace CalveTor.UI.Module.Analysis
{
    public partial class StockBrowserContainer : ChartBase
    {
        /// <summary>
        /// Runs under lockTable and branches on browser_type: block-sequence sheets, LocalDebt's
        /// table/macro-chart pair, or per-sheet table containers. Every exception is caught and
        /// logged, so a failure part-way leaves whatever state was set up to that point.
        /// </summary>
        private void OnSheetChanged(string oldId, string newId)
        {
            lock (lockTable)
            {
                try
                {
                    // Set before any early return, so curSheetId names the new sheet even if
                    // nothing below is swapped.
                    curSheetId = newId;  //当前选中的sheet页码
                    switch (browser_type)
                    {
                        case BrowserType.BLOCKSEQUENCE:
                            // With no dictionary the method returns here: nothing is added to
                            // Charts, and the tooltip refresh at the end is skipped.
                            if (_blockSequenceBrowserDict == null)
                                return;

                            // A sheet seen before reuses its cached browser. Otherwise
                            // CreateBlockSequenceBrowser runs, and whatever _blockSequenceBrowser
                            // then holds is cached under newId on the next step, so switching back
                            // later finds it.
                            if (_blockSequenceBrowserDict.ContainsKey(newId))
                                _blockSequenceBrowser = _blockSequenceBrowserDict[newId];
                            else
                                CreateBlockSequenceBrowser();

                            _blockSequenceBrowserDict[newId] = _blockSequenceBrowser;

                            // The item_Shap menu item is disabled exactly when the current browser
                            // is already showing its chart, so its state follows the sheet.
                            item_Shap.IsDisabled = _blockSequenceBrowser.IsShowingChart;

                            SetCurrentTableHScrollBar();//设置表格里面的横向滚动条
                            // The new browser is added and focused before the old one is removed,
                            // so Charts always holds an active control during the swap.
                            this.Charts.Add(_blockSequenceBrowser);
                            this.SetFocuse(_blockSequenceBrowser);
                            // The list and the chart share this control, so the chart part has to
                            // be shown explicitly for the incoming sheet and hidden for the
                            // outgoing one.
                            _blockSequenceBrowser.SetEmChartVisible(true); //因为列表和图形用的同一个控件，所以这里需要做下处理
                            // The outgoing browser is hidden, collapsed to height 0 and removed.
                            // The incoming one takes its left, top and width. Its height is the
                            // full Height when isMax, otherwise Height minus the sheet strip, the
                            // tab button and 2. Example: Height 600, _heightSheet 30, _tabButton
                            // 25 gives 600 − 30 − 25 − 2 = 543.
                            if (!string.IsNullOrEmpty(oldId) && _blockSequenceBrowserDict.ContainsKey(oldId))
                            {
                                _blockSequenceBrowserDict[oldId].SetEmChartVisible(false);

                                Rectangle rect = _blockSequenceBrowserDict[oldId].ClientRectangle;
                                _blockSequenceBrowserDict[oldId].ClientRectangle = new Rectangle(
                                    rect.Left, rect.Top, rect.Width, 0);
                                this.Charts.Remove(_blockSequenceBrowserDict[oldId]);

                                _blockSequenceBrowser.ClientRectangle = new Rectangle(
                                    rect.Left, rect.Top, rect.Width, isMax ? Height : Height - _heightSheet - _tabButton - 2);
                            }
                            else
                            {
                                // With no valid previous sheet (first display, or an unknown
                                // oldId) there is no rectangle to inherit, so the full layout is
                                // recomputed instead.
                                LayOut();
                            }

                            _blockSequenceBrowser.Refresh();
                            break;
                        // LocalDebt uses one _tableContainer for every sheet. The sheet id only
                        // decides whether the table or the macro chart is shown.
                        case BrowserType.LocalDebt:
                            // These menu items are disabled while the matching panel of the
                            // container is visible, so the menu cannot open a panel that is
                            // already open.
                            _tableContainer.SetOtherUIVisible(true);
                            item_data_statistics.IsDisabled = _tableContainer.StatistalUIVisible;
                            item_stock_ind_shape.IsDisabled = _tableContainer.StockIndicatorShapeUIVisible;
                            _tableContainer.SetHideParamter(isHideParam);
                            _tableContainer.SetIndicatorColumnWidth(isSarrow);

                            item_filter.IsDisabled = _tableContainer.FilterUIVisible;
                            //筛选菜单打开时，防止右键点击数据浏览器的空白处菜单一闪而过又出现
                            isShowFilterUi = item_filter.IsDisabled;

                            // The header buttons get the container-wide hide/default/name and
                            // width flags, so they match the table just synced above.
                            _hbuttons.SetHideAndDefaultParamter(isHideParam, isDefualtParam, isShowParamName);
                            _hbuttons.SetIndicatorWidth(isSarrow);

                            // Restores the extra-data item from the state the container saved.
                            // Setitem1 writes this value back once all requests have finished.
                            item_extra_data.IsDisabled = _tableContainer.ExcuteButtonStatus;

                            _tableContainer.RefreshCheckedCount();

                            _hbuttons.IsHasFilter = _tableContainer.IsHasFilter;
                            _hbuttons.IsHasIndicator = _tableContainer.IsHasIndicator;

                            SetCurrentTableHScrollBar();//设置表格里面的横向滚动条

                            #region 切换数据浏览器微笑图
                            // Only the id "data" shows the table. Any other id shows the macro
                            // chart: the table's side UI is hidden, its filter menu is closed, it
                            // is collapsed to height 0 and removed, and a statistics event is
                            // recorded.
                            if (newId == "data")
                            {
                                //切换到数据浏览
                                this.Charts.Add(_tableContainer);
                                this.SetFocuse(_tableContainer);
                                Rectangle rect = this.GetMacroChart().ClientRectangle;
                                this.GetMacroChart().ClientRectangle = new Rectangle(rect.Left, rect.Top, rect.Width, 0);
                                this.Charts.Remove(this.GetMacroChart());
                            }
                            else
                            {
                                isOpenShape = true;
                                this.Charts.Add(this.GetMacroChart());
                                this.SetFocuse(this.GetMacroChart());
                                _tableContainer.SetOtherUIVisible(false);
                                _tableContainer.CloseFileterMenu(new Point(), true);
                                Rectangle rect = _tableContainer.ClientRectangle;
                                _tableContainer.ClientRectangle = new Rectangle(rect.Left, rect.Top, rect.Width, 0);
                                this.Charts.Remove(_tableContainer);

                                //数据浏览器统计
                                ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.ToMarcoShape);
                            }
                            #endregion

                            // Both branches collapse one control to zero height, so a full LayOut
                            // always runs here to size whichever control remains.
                            LayOut();
                            break;
                        // All other browser types keep one container per sheet in
                        // _tableCollection. A new sheet id gets a container from CreateBrowser,
                        // and the result is cached on the following lines.
                        default:
                            if (_tableCollection == null)
                                return;

                            if (_tableCollection.ContainsKey(newId))
                            {
                                _tableContainer = _tableCollection[newId];
                            }
                            else
                            {
                                CreateBrowser();
                            }

                            // fundMainBoxChart exists only for some browser types, so it is synced
                            // only when present.
                            if (fundMainBoxChart != null)
                                fundMainBoxChart.IsChecked = _tableContainer.IsCrossFundCode;

                            // The intersection box and the add-current-page box never end up both
                            // checked. When intersection is off, add-current-page is checked only
                            // if the container holds more than one category code. Example: two
                            // codes and IsIntersection false gives add-current-page checked.
                            checkBox.IsChecked = _tableContainer.IsIntersection;

                            if (checkBox.IsChecked)
                                _cbAddCurrentPage.IsChecked = false;
                            else
                                _cbAddCurrentPage.IsChecked = (_tableContainer.PCategoryCodeList != null && _tableContainer.PCategoryCodeList.Count > 1);

                            // Caches the container (new or reused) under newId so a later switch
                            // back reuses it.
                            _tableCollection[newId] = _tableContainer;

                            // 板块相关数据浏览器的显示历史涨跌
                            if (browser_type == BrowserType.Block)
                            {
                                historyCheckBoxChart.IsChecked = _tableContainer.IsHistory;
                            }

                            _tableContainer.SetOtherUIVisible(true);
                            item_data_statistics.IsDisabled = _tableContainer.StatistalUIVisible;
                            item_stock_ind_shape.IsDisabled = _tableContainer.StockIndicatorShapeUIVisible;

                            // For Issuer and FundManager, the value set just above is overridden
                            // with the panel flag specific to that type.
                            if (browser_type == BrowserType.Issuer)
                                item_stock_ind_shape.IsDisabled = _tableContainer.BondsInUIVisible;
                            else if (browser_type == BrowserType.FundManager)
                                item_stock_ind_shape.IsDisabled = _tableContainer.FundManagerUIVisible;

                            _tableContainer.SetHideParamter(isHideParam);
                            _tableContainer.SetIndicatorColumnWidth(isSarrow);

                            item_filter.IsDisabled = _tableContainer.FilterUIVisible;
                            //筛选菜单打开时，防止右键点击数据浏览器的空白处菜单一闪而过又出现
                            isShowFilterUi = item_filter.IsDisabled;

                            _hbuttons.SetHideAndDefaultParamter(isHideParam, isDefualtParam, isShowParamName);
                            _hbuttons.SetIndicatorWidth(isSarrow);

                            item_extra_data.IsDisabled = _tableContainer.ExcuteButtonStatus;

                            _tableContainer.RefreshCheckedCount();

                            #region 屏蔽交叉品种
                            // For BOND, the cross-variety mark state is copied into the
                            // isBlockCrossMarked field, which SetStatialControlVisible later
                            // pushes back into the menu item and the container.
                            if (browser_type == BrowserType.BOND)
                            {
                                isBlockCrossMarked = _tableContainer.IsRequestBlockCrossMarked;
                                item_blockCrossMarked.IsDisabled = _tableContainer.IsRequestBlockCrossMarked;
                            }
                            #endregion

                            _hbuttons.IsHasFilter = _tableContainer.IsHasFilter;
                            _hbuttons.IsHasIndicator = _tableContainer.IsHasIndicator;

                            SetCurrentTableHScrollBar();//设置表格里面的横向滚动条

                            #region 切换数据浏览器微笑图
                            this.Charts.Add(_tableContainer);
                            this.SetFocuse(_tableContainer);
                            // For BOND, the incoming container requests quote indicator data
                            // unless the quote packet's RefreshType is 1. With no quoteDataPacket,
                            // nothing is requested.
                            if (browser_type == BrowserType.BOND)
                            {
                                if (quoteDataPacket != null)
                                {
                                    if (quoteDataPacket.RefreshType != 1)
                                        _tableContainer.RequestQuoteIndData();
                                }
                            }
                            // The outgoing container is hidden in the same way as in the
                            // block-sequence branch. For BOND, its quote request is also cancelled
                            // by its table's ChartID, so only the visible sheet keeps receiving
                            // quotes.
                            if (!string.IsNullOrEmpty(oldId) && _tableCollection.ContainsKey(oldId))
                            {
                                _tableCollection[oldId].SetOtherUIVisible(false);
                                _tableCollection[oldId].CloseFileterMenu(new Point(), true);
                                Rectangle rect = _tableCollection[oldId].ClientRectangle;
                                _tableCollection[oldId].ClientRectangle = new Rectangle(
                                    rect.Left, rect.Top, rect.Width, 0);
                                this.Charts.Remove(_tableCollection[oldId]);

                                _tableContainer.ClientRectangle = new Rectangle(
                                    rect.Left, rect.Top, rect.Width, isMax ? this.Height : this.Height - this._heightSheet - _tabButton - 2);

                                if (browser_type == BrowserType.BOND)
                                {
                                    if (quoteDataPacket != null)
                                        quoteDataPacket.CancelRequest(_tableCollection[oldId].Table.ChartID);
                                }
                            }
                            else
                            {
                                // No valid previous sheet means there is no rectangle to inherit,
                                // so the whole layout is recomputed.
                                this.LayOut();
                            }

                            #endregion

                            break;
                    }

                    // Called with null arguments after every branch that completes, to refresh the
                    // block-name tooltip for the newly active sheet.
                    _tableContainer_AddBlockNameToopTip(null, null);
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                }
            }
        }


        /// <summary>
        /// 设置股票，指数，板块统计显示图控件见面
        /// </summary>
        public void SetStatialControlVisible(bool visble)
        {
            // Only a true argument does any work; false returns with nothing changed. Exceptions
            // are swallowed without logging.
            try
            {
                if (_hTabIndex == null)
                    return;

                if (visble)
                {
                    #region 屏蔽交叉品种
                    // For BOND, the cross-variety state saved in OnSheetChanged is restored to
                    // both the menu item and the current container.
                    if (browser_type == BrowserType.BOND)
                    {
                        item_blockCrossMarked.IsDisabled = isBlockCrossMarked;
                        _tableContainer.IsRequestBlockCrossMarked = isBlockCrossMarked;
                    }
                    #endregion
                    // When the template tab is the current one, the first selected template node
                    // is focused again. Nothing happens when there is no selection.
                    if (_hTabIndex.CurrentId == StrTemplateIndex)
                    {
                        List<CalveTor.UI.Module.Analysis.Tree.TreeNode> nodeList = _templateTree.GetSelectedNodes();
                        if (nodeList != null && nodeList.Count > 0)
                        {
                            _templateTree.FoucusNode(nodeList[0].Id, false);
                        }
                    }

                    // FundManager views are fully redrawn when the panel becomes visible.
                    if (browser_type == BrowserType.FundManager)//基金经理
                    {
                        InvalidateAll();
                    }
                }

            }
            catch
            {

            }
        }

        #region RegisterEvent

        /// <summary>
        /// The event sources are singletons shared by every container, so each handler checks
        /// ChartId or message id itself. Each += adds another handler, so calling this method twice
        /// would deliver every event twice.
        /// </summary>
        void RegisterEvent()
        {
            ConnectManager.CreateInstance().DataPacketReceived += new EventHandler<DataPacketEventArgs>(BrowserTableContainerNew_DataPacketReceived);
            DataCore.CreateInstance().BlockElementsDataReceived += new EventHandler<BlockElementsEventArgs>(BrowserTableContainerNew_BlockElementsDataReceived);
            DataCore.CreateInstance().CustomerIndicatorEntityGenerated += new EventHandler<IndicatorEntityEventArgs>(BrowserTableContainerNew_CustomerIndicatorEntityGenerated);

            //接受模板板块数据
            DataCore.CreateInstance().TemlpateBlockElementsReceived += new Action<TemplateBlockElementsEventArgs>(StockBrowserContainer_TemlpateBlockElementsReceived);
        }

        # region BrowserTableContainerNew 指标事件回调函数

        /// <summary>
        /// Ignores indicators generated for other charts. Block-sequence browsers take a separate
        /// path because they hold indicators in _blockSequenceBrowser rather than _tableContainer.
        /// </summary>
        public void BrowserTableContainerNew_CustomerIndicatorEntityGenerated(object sender, IndicatorEntityEventArgs e)
        {
            if (e.ChartId != this.ChartID)
                return;

            if (browser_type == BrowserType.BLOCKSEQUENCE)
                ReceivedIndicatorForBlock(e.IndicatorExList);
            else
                ReceivedIndicator(e.IndicatorExList);
        }

        /// <summary>
        /// IndicatorIndex −1 marks an indicator to add as a new column. Any other value is the
        /// column to modify. A single entry is handled directly; several entries are batched so
        /// their data requests go out together.
        /// </summary>
        private void ReceivedIndicator(List<IndicatorEntityEx> indicatorExList)
        {
            try
            {
                if (indicatorExList == null || indicatorExList.Count == 0)
                    return;

                if (indicatorExList.Count == 1)
                {
                    IndicatorEntityEx indicatorEx = indicatorExList[0];

                    if (indicatorEx == null || indicatorEx.CustomerIndicatorEntity == null)
                        return;

                    // The entity gets its CustomerId from the wrapper before it is added or
                    // modified, so the column and its later data requests use that id.
                    indicatorEx.CustomerIndicatorEntity.CustomerId = indicatorEx.CustomerIndicatorId;

                    if (indicatorEx.IndicatorIndex == -1)
                    {
                        // While item_extra_data is disabled, new columns are ignored. Setitem1
                        // re-enables the item only once every tracked pending request list is
                        // empty.
                        if (item_extra_data.IsDisabled == true)
                        {
                            return;
                        }

                        // A negative ColumnNumber means no column was created. Otherwise the index
                        // is written back into the wrapper, so a later event for this entry
                        // modifies that column.
                        int newIndex = _tableContainer.AddIndicator(indicatorEx.CustomerIndicatorEntity, //指标数据
                            true, false, true).ColumnNumber;

                        if (newIndex < 0)
                            return;

                        indicatorEx.IndicatorIndex = newIndex;

                        // When the added indicator is the tree's pending default, the default is
                        // cleared and a "GetData" button press is run once.
                        if (_mainIndexTree.DefaultAddIndicatorId == indicatorEx.CustomerIndicatorEntity.IndicatorCode)
                        {
                            _mainIndexTree.DefaultAddIndicatorId = "";

                            this.HbuttonsBtnClick("GetData");
                        }
                    }
                    else
                    {
                        _tableContainer.ModifyIndicator(indicatorEx.CustomerIndicatorEntity, indicatorEx.IndicatorIndex);
                    }
                }
                else
                {
                    // For the batch, new indicators go into four request lists. quoteDict
                    // deduplicates by CustomerId across all four, so two entries with CustomerId 7
                    // produce one request, though each still gets its own column.
                    Dictionary<int, IndicatorEntity> modifyIndDict = new Dictionary<int, IndicatorEntity>();
                    List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
                    List<int> techIdList = new List<int>();
                    List<int> refIdList = new List<int>();
                    List<IndicatorEntity> quoteIndicatorList = new List<IndicatorEntity>();
                    Dictionary<int, int> quoteDict = new Dictionary<int, int>();

                    for (int i = 0; i < indicatorExList.Count; i++)
                    {
                        IndicatorEntityEx indicatorEx = indicatorExList[i];

                        if (indicatorEx == null || indicatorEx.CustomerIndicatorEntity == null)
                            continue;

                        indicatorEx.CustomerIndicatorEntity.CustomerId = indicatorEx.CustomerIndicatorId;

                        if (indicatorEx.IndicatorIndex == -1)
                        {
                            // Returning here drops the whole batch: earlier columns stay added,
                            // but no data is requested and no modifications are applied.
                            if (item_extra_data.IsDisabled == true)
                            {
                                return;
                            }

                            // Reference indicators that are not technical and have no
                            // CustomIndicator go to refIdList. Reference indicators that are
                            // technical fall to the else branch and are classed as quote or tech
                            // like any other.
                            if (indicatorEx.CustomerIndicatorEntity.IsReferenceIndicator &&
                                DataCore.CreateInstance().IsTechIndicator(indicatorEx.CustomerIndicatorEntity) == false &&
                                indicatorEx.CustomerIndicatorEntity.CustomIndicator == null)
                            {
                                if (!quoteDict.ContainsKey(indicatorEx.CustomerIndicatorEntity.CustomerId))
                                {
                                    quoteDict[indicatorEx.CustomerIndicatorEntity.CustomerId] = indicatorEx.CustomerIndicatorEntity.CustomerId;
                                    refIdList.Add(indicatorEx.CustomerIndicatorEntity.CustomerId);
                                }
                            }
                            else
                            {
                                // Entries without CustomIndicator split into quote indicators
                                // (requested as entities) and the rest (requested by id). Entries
                                // with CustomIndicator go to indicatorList.
                                if (indicatorEx.CustomerIndicatorEntity.CustomIndicator == null)
                                {
                                    if (indicatorEx.CustomerIndicatorEntity.IsQuoteIndicator)
                                    {
                                        if (!quoteDict.ContainsKey(indicatorEx.CustomerIndicatorEntity.CustomerId))
                                        {
                                            quoteDict[indicatorEx.CustomerIndicatorEntity.CustomerId] = indicatorEx.CustomerIndicatorEntity.CustomerId;
                                            quoteIndicatorList.Add(indicatorEx.CustomerIndicatorEntity);
                                        }
                                    }
                                    else
                                    {
                                        if (!quoteDict.ContainsKey(indicatorEx.CustomerIndicatorEntity.CustomerId))
                                        {
                                            quoteDict[indicatorEx.CustomerIndicatorEntity.CustomerId] = indicatorEx.CustomerIndicatorEntity.CustomerId;
                                            techIdList.Add(indicatorEx.CustomerIndicatorEntity.CustomerId);
                                        }
                                    }
                                }
                                else
                                {
                                    if (!quoteDict.ContainsKey(indicatorEx.CustomerIndicatorEntity.CustomerId))
                                    {
                                        quoteDict[indicatorEx.CustomerIndicatorEntity.CustomerId] = indicatorEx.CustomerIndicatorEntity.CustomerId;
                                        indicatorList.Add(indicatorEx.CustomerIndicatorEntity);
                                    }
                                }
                            }

                            // Unlike the single-entry path, the last argument is false here, and
                            // the data requests are sent afterwards in one batch.
                            int newIndex = _tableContainer.AddIndicator(indicatorEx.CustomerIndicatorEntity, //指标数据
                            true, false,false).ColumnNumber;

                            // On the first column that cannot be added, whatever has been gathered
                            // so far is requested, and the remaining entries are not processed.
                            if (newIndex < 0)
                            {
                                _tableContainer.RequestIndData(techIdList, indicatorList, refIdList);
                                if (quoteIndicatorList.Count > 0)
                                    _tableContainer.RequestQuoteIndData(quoteIndicatorList);
                                return;
                            }

                            indicatorEx.IndicatorIndex = newIndex;
                        }
                        else
                        {
                            // For existing columns, only the first entity seen for each index is
                            // kept.
                            if (!modifyIndDict.ContainsKey(indicatorEx.IndicatorIndex))
                                modifyIndDict.Add(indicatorEx.IndicatorIndex, indicatorEx.CustomerIndicatorEntity);
                        }
                    }

                    // When any modification is present, only BatchModifyIndicator runs. The
                    // request lists gathered in this call are then not sent, even if new columns
                    // were added.
                    if (modifyIndDict != null && modifyIndDict.Count > 0)
                        _tableContainer.BatchModifyIndicator(modifyIndDict);
                    else
                    {
                        _tableContainer.RequestIndData(techIdList, indicatorList, refIdList);
                        if (quoteIndicatorList.Count > 0)
                            _tableContainer.RequestQuoteIndData(quoteIndicatorList);
                    }

                    // Runs only after a batch; the single-entry path does not refresh the sheet
                    // strip and scroll bar here.
                    SetSheetAndHScollBar(false);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据浏览器-接收指标：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Mirrors ReceivedIndicator for _blockSequenceBrowser, without request lists.
        /// Modifications always go through BatchModifyIndicator, and the single-entry path wraps
        /// its one entry in a one-item dictionary.
        /// </summary>
        private void ReceivedIndicatorForBlock(List<IndicatorEntityEx> indicatorExList)
        {
            try
            {
                if (indicatorExList == null || indicatorExList.Count == 0)
                    return;

                if (indicatorExList.Count == 1)
                {
                    IndicatorEntityEx indicatorEx = indicatorExList[0];

                    if (indicatorEx == null)
                        return;

                    indicatorEx.CustomerIndicatorEntity.CustomerId = indicatorEx.CustomerIndicatorId;

                    if (indicatorEx.IndicatorIndex == -1)
                    {
                        if (item_extra_data.IsDisabled == true)
                        {
                            return;
                        }

                        _blockSequenceBrowser.AddIndicator(indicatorEx.CustomerIndicatorEntity, //指标数据
                            true, false);
                    }
                    else
                    {
                        Dictionary<int, IndicatorEntity> tempIndDict = new Dictionary<int, IndicatorEntity>();
                        tempIndDict[indicatorEx.IndicatorIndex] = indicatorEx.CustomerIndicatorEntity;
                        _blockSequenceBrowser.BatchModifyIndicator(tempIndDict);
                    }
                }
                else
                {
                    Dictionary<int, IndicatorEntity> tempIndDict = new Dictionary<int, IndicatorEntity>();

                    foreach (IndicatorEntityEx indicatorEx in indicatorExList)
                    {
                        // In the batch path, the extra-data item is not checked and new column
                        // indices are not written back. A repeated index keeps the last entity,
                        // because the indexer overwrites it.
                        if (indicatorEx.IndicatorIndex == -1)
                            _blockSequenceBrowser.AddIndicator(indicatorEx.CustomerIndicatorEntity, //指标数据
                                       true, false);
                        else
                            tempIndDict[indicatorEx.IndicatorIndex] = indicatorEx.CustomerIndicatorEntity;
                    }

                    // Called even when the dictionary is empty, for example when every entry was
                    // an addition.
                    _blockSequenceBrowser.BatchModifyIndicator(tempIndDict);
                    SetSheetAndHScollBar(false);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("板块时序数据-接收指标：" + ex.Message + ex.StackTrace);
            }

        }

        #endregion

        #region 板块成分数据回调函数

        /// <summary>
        /// Ignores block elements meant for other charts. A true third argument to AddBlock means
        /// the event came from the template (e.Id equals TemplateStr). Combination blocks also pass
        /// their element type.
        /// </summary>
        public void BrowserTableContainerNew_BlockElementsDataReceived(object sender, BlockElementsEventArgs e)
        {
            if (e.ChartId != this.ChartID)
                return;

            if (e.IsCombina)
            {
                _tableContainer.AddBlock(e.StockList, //股票代码列表
                    e.BlockCode,//当前板块代码
                    (e.Id == TemplateStr),
                   e.CombinaElmentType);
            }
            else
            {
                // A non-template block change on a BOND browser clears the cross-variety marking
                // before the new elements are applied.
                if (e.Id != TemplateStr && browser_type == BrowserType.BOND)
                {
                    CancleBlockCross();
                }

                // With more than one category, every category code is added first. Then the
                // container switches between intersection and merge instead of receiving
                // e.StockList directly.
                if (e.PcategoryList != null && e.PcategoryList.Count > 1)
                {
                    #region  设置是否交集按钮的状态

                    e.PcategoryList.ForEach(t =>
                    {
                        _tableContainer.AddCategoryCode(t);
                    });

                    #endregion

                    #region 添加板块
                    {
                        // For a template update, hasDel records whether the user had deleted
                        // stocks. It is read before the template's added-stock list is removed and
                        // is then passed to the intersection/merge switch.
                        bool hasDel = false;
                        if (e.Id == TemplateStr)
                        {
                            if (_tableContainer.DelStockCodeList != null && _tableContainer.DelStockCodeList.Count > 0)
                                hasDel = true;
                        }

                        if (e.Id == TemplateStr)
                            _tableContainer.RemoveAddStockListForTemplate();

                        _tableContainer.SwitchIsIntersectionOrMerge(hasDel);
                    }
                    #endregion
                }
                else
                    _tableContainer.AddBlock(e.StockList, //股票代码列表
                   e.BlockCode,//当前板块代码
                   (e.Id == TemplateStr));
            }
        }

        #endregion

        #region 接收数据包

        /// <summary>
        /// Each request type accepts a packet only if its MsgId is in that type's pending list. On
        /// success the elapsed time is logged, the id is removed and the data goes to the
        /// container. A failed packet leaves its id in the list, so Setitem1 keeps the extra-data
        /// item disabled. Returns inside the switch skip the refresh at the end.
        /// </summary>
        private void BrowserTableContainerNew_DataPacketReceived(object sender, DataPacketEventArgs e)
        {
            switch (e.DataPacket.RequestId)
            {
                case RequestType.IndicatorData:
                case RequestType.CombinaIndicatorData:
                    {
                        if (!_indicatorIdTList.Contains(e.DataPacket.MsgId))
                            return;

                        if (e.Success)
                        {
                            IndicatorDataPacket indicatorPacket = e.DataPacket as IndicatorDataPacket;

                            //数据返回分析测试
                            if (requestTimeDict.ContainsKey(indicatorPacket.MsgId))
                            {
                                ReviveTime(indicatorPacket.MsgId, requestTimeDict[indicatorPacket.MsgId]);
                                requestTimeDict.Remove(indicatorPacket.MsgId);
                            }
                            _indicatorIdTList.Remove(indicatorPacket.MsgId);
                            _tableContainer.Received(indicatorPacket.IndicatorList, false);
                        }
                    }
                    break;

                case RequestType.RefIndicatorData:
                case RequestType.CombinaRefIndicatorData:
                    {
                        if (!_refIndicatorIdList.Contains(e.DataPacket.MsgId))
                            return;

                        if (e.Success)
                        {
                            RefIndicatorDataPacket indicatorPacket = e.DataPacket as RefIndicatorDataPacket;

                            //数据返回分析测试
                            if (requestTimeDict.ContainsKey(indicatorPacket.MsgId))
                            {
                                ReviveTime(indicatorPacket.MsgId, requestTimeDict[indicatorPacket.MsgId]);
                                requestTimeDict.Remove(indicatorPacket.MsgId);
                            }
                            _refIndicatorIdList.Remove(indicatorPacket.MsgId);
                            _tableContainer.Received(indicatorPacket.IndicatorList, false);
                        }
                    }
                    break;

                // Block series data fills _blockSequenceBrowser. blockIndMsgIdList is not one of
                // the lists Setitem1 checks.
                case RequestType.BlockQuoteSeriesData:
                    {
                        if (!blockIndMsgIdList.Contains(e.DataPacket.MsgId))
                            return;

                        if (e.Success)
                        {
                            BlockIndicatorDataPacket blockIndPacket = e.DataPacket as BlockIndicatorDataPacket;
                            //数据返回分析测试
                            if (requestTimeDict.ContainsKey(blockIndPacket.MsgId))
                            {
                                ReviveTime(blockIndPacket.MsgId, requestTimeDict[blockIndPacket.MsgId]);
                                requestTimeDict.Remove(blockIndPacket.MsgId);
                            }
                            blockIndMsgIdList.Remove(e.DataPacket.MsgId);
                            _blockSequenceBrowser.FillData(blockIndPacket.IndicatorList);
                        }
                    }
                    break;

                case RequestType.AuthorityIndicatorData:
                case RequestType.AuthorityCombinaIndicatorData:
                    {
                        if (!_authorityIndTdList.Contains(e.DataPacket.MsgId))
                            return;

                        if (e.Success)
                        {
                            IndicatorDataPacket indicatorPacket = e.DataPacket as IndicatorDataPacket;
                            //数据返回分析
                            if (requestTimeDict.ContainsKey(indicatorPacket.MsgId))
                            {
                                ReviveTime(indicatorPacket.MsgId, requestTimeDict[indicatorPacket.MsgId]);
                                requestTimeDict.Remove(indicatorPacket.MsgId);
                            }
                            _authorityIndTdList.Remove(indicatorPacket.MsgId);

                            _tableContainer.Received(indicatorPacket.IndicatorList, false);
                        }
                    }
                    break;

                case RequestType.AuthorityRefIndicatorData:
                case RequestType.AuthorityCombinaRefIndicatorData:
                    {
                        if (!_authorityReefIndList.Contains(e.DataPacket.MsgId))
                            return;

                        if (e.Success)
                        {
                            RefIndicatorDataPacket indicatorPacket = e.DataPacket as RefIndicatorDataPacket;
                            //数据返回分析
                            if (requestTimeDict.ContainsKey(indicatorPacket.MsgId))
                            {
                                ReviveTime(indicatorPacket.MsgId, requestTimeDict[indicatorPacket.MsgId]);
                                requestTimeDict.Remove(indicatorPacket.MsgId);
                            }
                            _authorityReefIndList.Remove(indicatorPacket.MsgId);
                            _tableContainer.Received(indicatorPacket.IndicatorList, false);
                        }
                    }
                    break;

                // Acts only when a stored entity packet exists and its MsgId matches; a null
                // stored packet ignores the event. The stored packet, not e.DataPacket, is passed
                // on. ReserveFlag 1 makes the last argument true.
                case RequestType.IndicatorEntity:
                    {
                        if (e.DataPacket == null)
                            return;

                        if (_indicatorEntityDataPacket == null)
                        { }
                        else
                        {
                            if (e.DataPacket.MsgId != _indicatorEntityDataPacket.MsgId)
                                return;

                            SingleIndicatorEntity(_indicatorEntityDataPacket, true, e.DataPacket.ReserveFlag == 1);
                        }
                    }

                    break;

                case RequestType.IndicatorEntityList:
                    {
                        if (e.DataPacket != null && _indicatorEntityListDataPacket != null &&
                            e.DataPacket.MsgId == _indicatorEntityListDataPacket.MsgId)
                        {
                            // The entities are looked up from the stored packet's
                            // CategoryCodeList. The received packet is used only for its MsgId and
                            // ReserveFlag.
                            Dictionary<string, IndicatorEntity> indEntityDict =
                                DataCore.CreateInstance().GetIndicatorEntityListByCategoryCodes(_indicatorEntityListDataPacket.CategoryCodeList, true);

                            if (indEntityDict == null)
                            {
                                LogUtility.LogTableMessage("数据中心关键点：右击添加多个指标，DataPacketReceived 无数据！请求返回 RequestId:"
                                    + e.DataPacket.RequestId.ToString());
                            }
                            else
                            {
                                LogUtility.LogTableMessage("数据中心关键点：右击添加多个指标，请求返回 RequestId:" + e.DataPacket.RequestId.ToString());

                                List<IndicatorEntity> tempIndList = new List<IndicatorEntity>();
                                foreach (KeyValuePair<string, IndicatorEntity> tempDict in indEntityDict)
                                {
                                    // A trace-back type is recorded only the first time an
                                    // indicator code is seen; existing entries are kept.
                                    if (!DataCore.CreateInstance().traceCodeTypeDict.ContainsKey(tempDict.Value.IndicatorCode))
                                        DataCore.CreateInstance().traceCodeTypeDict[tempDict.Value.IndicatorCode] = tempDict.Value.TraceBackType;

                                    tempDict.Value.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(tempDict.Value);//添加指标后生成的唯一id
                                    tempIndList.Add(tempDict.Value);
                                }

                                // ReserveFlag 3 stops after the entities get their CustomerIds and
                                // trace types, so no columns are added.
                                if (e.DataPacket.ReserveFlag == 3)//添加主推指标数据
                                    return;

                                // ReserveFlag 1 marks the request as coming from the right-click
                                // menu; any other flag is passed on as false.
                                bool isRightMenu = e.DataPacket.ReserveFlag == 1;

                                AfterReceivedIndicatorEntityList(tempIndList, true, isRightMenu);
                            }
                        }
                    }

                    break;

                #region 交叉品种

                // The mark codes are applied only while item_blockCrossMarked is disabled.
                // Otherwise the id is still removed and the codes are discarded.
                case RequestType.BlockCorssMarked:
                    {
                        if (!_blockCrossMarkedIndList.Contains(e.DataPacket.MsgId))
                            return;

                        if (e.Success)
                        {
                            BlockExcludingCrossMarketDataPacket blockCrossDataPacket = e.DataPacket as BlockExcludingCrossMarketDataPacket;
                            _blockCrossMarkedIndList.Remove(blockCrossDataPacket.MsgId);

                            if (item_blockCrossMarked.IsDisabled)
                                _tableContainer.BlockCrossMarkedCodeList(blockCrossDataPacket.MarkCodeList);
                        }
                    }
                    break;

                #endregion

                // These request types need no work here, but they break rather than return, so the
                // refresh after the switch still runs for them.
                case RequestType.IndicatorLeaf:

                    break;

                case RequestType.CustomIndicatorData:

                    break;

                case RequestType.QuoteSeriesData:

                    break;

                case RequestType.FinanceSeriesData:

                    break;

                case RequestType.CombinaQuoteSeriesData:

                    break;
            }

            // Entity packets carry indicator definitions, not table data, so they skip the
            // post-data refresh.
            if (e.DataPacket.RequestId == RequestType.IndicatorEntity || e.DataPacket.RequestId == RequestType.IndicatorEntityList)
                return;

            // After any data packet, the container's request state is processed, Setitem1
            // re-checks the pending lists, and the header buttons are redrawn.
            this._tableContainer_AllReqeustData();

            Setitem1();

            if (_hbuttons != null)
                _hbuttons.Refresh();
        }

        /// <summary>
        /// Logs the stopwatch's elapsed milliseconds without stopping it. Example: MsgId 12 after
        /// 350 ms logs that id with 350.
        /// </summary>
        private void ReviveTime(int msgId, Stopwatch sw)
        {
            LogUtility.LogTableMessage("数据中心：请求数据到接收到数据 MsgId=" + msgId.ToString() + " 耗时：" + sw.ElapsedMilliseconds.ToString() + "毫秒");
        }

        #endregion

        #region 自定义指标数据

        /// <summary>
        /// A result whose Id is not pending is ignored, and logged only when it reports failure. A
        /// pending result is removed from the list. Null data becomes an empty list, so DataCore
        /// processing and Received still run for that request.
        /// </summary>
        private void ReceivedCustomerIndicator(CommonEventArgs cEventArgs)
        {
            try
            {
                //一个板块的请求数据发送完毕
                if (!_customerRequestGuidList.Contains(cEventArgs.Id))
                {
                    if (!cEventArgs.Success)
                        LogUtility.LogTableMessage("数据中心：接受自定义指标数据失败： " + cEventArgs.Ex.Message + cEventArgs.Ex.StackTrace);

                    return;
                }

                _customerRequestGuidList.Remove(cEventArgs.Id);

                List<IndicatorEntity> indEntityList = cEventArgs.Data as List<IndicatorEntity>;
                if (indEntityList == null)
                    indEntityList = new List<IndicatorEntity>();

                // DataCore gets the browser type plus the container's requested codes and node
                // dictionaries before the container receives the list. Keep this order so the data
                // is processed before it is shown.
                DataCore.CreateInstance().OperatorCustomerIndicatorData(browser_type, indEntityList, _tableContainer.GetAllRequestCode(), _tableContainer.NodeDict, _tableContainer.SelfDict);
                _tableContainer.Received(indEntityList, true);

                Setitem1();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：接受自定义指标数据 " + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        private void Setitem1()
        {
            // Only when all five pending lists are null or empty is the extra-data item
            // re-enabled. Its state is then copied into the container, so OnSheetChanged restores
            // it on the next switch. Block-series and cross-variety ids are not checked.
            if ((_indicatorIdTList == null || _indicatorIdTList.Count == 0) &&
             (_refIndicatorIdList == null || _refIndicatorIdList.Count == 0) &&
             (_customerRequestGuidList == null || _customerRequestGuidList.Count == 0) &&
                (_authorityIndTdList == null || _authorityIndTdList.Count == 0) &&
             (_authorityReefIndList == null || _authorityReefIndList.Count == 0))
            {
                SetButtonState(false);
                if (_tableContainer != null && item_extra_data != null)
                    _tableContainer.ExcuteButtonStatus = item_extra_data.IsDisabled;
            }
        }

        /// <summary>
        /// Passing false enables item_extra_data. The header buttons are redrawn whenever they
        /// exist.
        /// </summary>
        private void SetButtonState(bool isTrue)
        {
            item_extra_data.IsDisabled = isTrue;
            if (_hbuttons != null)
                _hbuttons.Refresh();
        }


        /// <summary>
        /// Ignores template block elements meant for other charts and passes this chart's
        /// block-to-elements map on with a true flag.
        /// </summary>
        private void StockBrowserContainer_TemlpateBlockElementsReceived(TemplateBlockElementsEventArgs obj)
        {
            if (obj.ChartId == this.ChartID)
            {
                TemlpateBlockReceived(obj.HashBlockAndElements, true);
            }
        }

        #endregion
    }
}
