/*
 * Sends indicator data requests for the table and handles the replies. ExtractionDate and
 * ExtractionDateForBlock let FunctionHelper pick the columns that still need data. RequestIndData
 * expands custom indicators into their components, sorts ids by AuthorityType into separate lists
 * that are requested on their own, and sends the rest in one final batch. Quote push requests go
 * through quoteDataPacket and are keyed by the table's ChartID. Received consumes incoming
 * indicator data: it settles pending template filters, then re-filters, re-sorts by template or
 * fills the visible columns, and finally updates statistics. Most request paths clear isFrist and
 * raise AllReqeustData once their requests have been issued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EmCore.Utils;
using CalveTor.Data.DataCore;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.FilterManager;

namespace CalveTor.UI.Module.Analysis
{
    public partial class BrowserTableContainer : ChartBase
    {

        #region 表格数据抽取
        /// <summary>
        /// 数据抽取（冲击）
        /// </summary>        
        /// <param name="isBtnTrigger">true:点击按钮触发，false:通知消息冲击表格时第一次触发</param>
        /// <returns>true:需要请求指标数据  false:不需要请求</returns>
        public bool ExtractionDate(bool isBtnTrigger = false)
        {
            // isFrist is cleared on every extraction and copied to stockIndicatorShape, so its
            // first-time state lasts only until the first request.
            if (isFrist)
                isFrist = false;

            if (stockIndicatorShape != null)
                stockIndicatorShape.IsFirst = isFrist;

            // With refresh type 1, quote pushes are requested again only when the user pressed the
            // button; a call triggered by a notification skips this step.
            if (this.quoteDataPacket != null && this.quoteDataPacket.RefreshType == 1 && isBtnTrigger)
                RequestQuoteIndData();

            List<string> stockCodeList = GuidToCode(this.stockCodeList, true);            

            // FunctionHelper decides which columns need data and sends the requests through
            // RequestIndicatorData; the requested ids come back in requestIndIdList, and the
            // return value tells the caller whether any request was needed.
            bool isRequest = FunctionHelper.ExtractionDate(this.browserMode, this.tableChart, this.frozenColumnCount,
                GetALLStockEntity(),stockCodeList,
                this.RequestIndicatorData,out requestIndIdList);

            // Raised after the requests are issued, whether or not any were needed.
            if (this.AllReqeustData != null)
                this.AllReqeustData();

            return isRequest;
        }
        #endregion

        #region  表格数据抽取
        /// <summary>
        /// 数据抽取
        /// </summary>
        /// <param name="systemIndIdList">系统指标列表(股票数据中心)</param>
        /// <param name="cusIndList">自定义指标</param>
        /// <param name="refIndIdList">指标指标列表（债券数据中心）</param>
        public void RequestIndData(List<int> systemIndIdList, List<IndicatorEntity> cusIndList, List<int> refIndIdList)
        {
            // Null lists become empty ones so that the helpers below can append to them.
            if (systemIndIdList == null)
                systemIndIdList = new List<int>();

            if (cusIndList == null)
                cusIndList = new List<IndicatorEntity>();

            if (refIndIdList == null)
                refIndIdList = new List<int>();

            if (isFrist)
                isFrist = false;

            if (stockIndicatorShape != null)
                stockIndicatorShape.IsFirst = isFrist;

            #region  处理自定义指标
            if (cusIndList != null)
            {
                // Each custom indicator is flattened into the ids of its components, which are
                // appended to the system and reference lists. cusIndList is then emptied, so the
                // final request carries no custom indicators, and a list passed in by the caller
                // is emptied as well.
                for (int i = 0; i < cusIndList.Count; i++)
                {
                    CusIndicatorRequest(cusIndList[i], ref systemIndIdList,ref refIndIdList);
                }

                cusIndList.Clear();
                cusIndList.TrimExcess();
            }
            #endregion

            List<CalveTor.Data.Define.StockEntity> stockList = GetALLStockEntity();
            List<string> stockCodeList = GuidToCode(this.stockCodeList, true);

            // The per-authority lists are rebuilt on each call; without clearing, ids from a
            // previous request would be sent again.
            this.zhongZhengIndIdList.Clear();
            this.zhongZhaiIndIdList.Clear();
            this.zhongZhaiCurrentIdList.Clear(); this.zhongZhaiFutureIdList.Clear();
            this.zhongZhengRefIndIdList.Clear();
            this.zhongZhaiRefIndIdList.Clear();
            this.zhongZhaiCurrentRefIdList.Clear(); this.zhongZhaiFutureRefIdList.Clear();
            this.quan3IdList.Clear();
            this.quan3RefIdList.Clear();

            // These calls move every id that has an AuthorityType of 1 to 3 out of the main lists
            // into the per-authority lists, so such an id is not also sent in the final batch.
            GetAuthorityIdList(ref systemIndIdList);
            GetAuthorityRefIdList(ref refIndIdList);

            // Each authority group is requested on its own, with its system and reference ids
            // together; an empty group sends nothing.
            if (this.zhongZhengIndIdList.Count > 0 || this.zhongZhengRefIndIdList.Count > 0)
                FunctionHelper.RequestIndDataForAuthorInd(this.browserMode, this.zhongZhengIndIdList,this.zhongZhengRefIndIdList, stockList, stockCodeList, this.RequestIndicatorData);

            if (this.zhongZhaiIndIdList.Count > 0 || this.zhongZhaiRefIndIdList.Count > 0)
                FunctionHelper.RequestIndDataForAuthorInd(this.browserMode, this.zhongZhaiIndIdList, this.zhongZhaiRefIndIdList, stockList, stockCodeList, this.RequestIndicatorData);

            if (this.zhongZhaiCurrentIdList.Count > 0 || this.zhongZhaiCurrentRefIdList.Count > 0)
                FunctionHelper.RequestIndDataForAuthorInd(this.browserMode, this.zhongZhaiCurrentIdList, this.zhongZhaiCurrentRefIdList, stockList, stockCodeList, this.RequestIndicatorData);

            if (this.zhongZhaiFutureIdList.Count > 0 || this.zhongZhaiFutureRefIdList.Count > 0)
                FunctionHelper.RequestIndDataForAuthorInd(this.browserMode, this.zhongZhaiFutureIdList, this.zhongZhaiFutureRefIdList, stockList, stockCodeList, this.RequestIndicatorData);

            if (this.quan3IdList.Count > 0 || this.quan3RefIdList.Count > 0)
                FunctionHelper.RequestIndDataForAuthorInd(this.browserMode, this.quan3IdList, this.quan3RefIdList, stockList, stockCodeList, this.RequestIndicatorData);

            // The remaining ids go out in one request, and this call is made even when all lists
            // are empty.
            FunctionHelper.RequestIndData(this.browserMode, systemIndIdList, cusIndList, refIndIdList, stockList, stockCodeList, this.RequestIndicatorData);

            if (this.AllReqeustData != null)
                this.AllReqeustData();
        }
        #endregion

        #region 处理自定义指标
        /// <summary>
        /// 处理自定义指标
        /// </summary>
        /// <param name="indicator">自定义指标</param>
        /// <param name="indIdList">指标列表（股票数据中心数据）</param>
        /// <param name="refIndIdList">指标列表（债券数据中心数据）</param>
        private void CusIndicatorRequest(IndicatorEntity indicator, ref List<int> indIdList, ref List<int> refIndIdList)
        {            
            if (indicator.CustomIndicator == null) return;

            // Recursive: components that are custom indicators themselves are expanded further,
            // and leaf components go by CustomerId into the reference or system list according to
            // IsReferenceIndicator, with duplicates skipped.
            for (int i = 0; i < indicator.CustomIndicator.IndicatorList.Count; i++)
            {
                IndicatorEntity tempIndicator = indicator.CustomIndicator.IndicatorList[i];                

                // A component without fund permission is skipped together with everything nested
                // under it.
                if (!DataCore.CreateInstance().IsHasFundPermission(tempIndicator.IndicatorCode)) continue;

                if (tempIndicator.CustomIndicator == null)
                {
                    if (tempIndicator.IsReferenceIndicator)
                    {
                        if (!refIndIdList.Contains(tempIndicator.CustomerId)) refIndIdList.Add(tempIndicator.CustomerId);
                    }
                    else
                    {
                        if (!indIdList.Contains(tempIndicator.CustomerId)) indIdList.Add(tempIndicator.CustomerId);
                    }
                }
                else
                {
                    CusIndicatorRequest(tempIndicator, ref indIdList, ref refIndIdList);
                }
            }
        }
        #endregion

        #region 查看权限
        /// <summary>
        /// 权限分类（系统指标）
        /// </summary>
        /// <param name="idList">系统指标列表</param>
        private void GetAuthorityIdList(ref List<int> idList)
        {
            if (idList == null) return;            

            // authorIndDict records the ids moved during this call, so a later duplicate in idList
            // is removed too even when the Contains check below rejects it.
            Dictionary<int,int> authorIndDict = new Dictionary<int,int>();
            
            for (int i = 0; i < idList.Count; i++)
            {
                int id = idList[i];
                //权限 1中债 2中证 3全3
                IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(id,false);

                bool isAdd = false;

                // Ids with a null AuthorityType, or with a value other than 1, 2 or 3, stay in
                // idList for the final request.
                if (indicator.AuthorityType != null)
                {
                    switch (indicator.AuthorityType)
                    {
                        case 1:
                            if (!this.zhongZhaiIndIdList.Contains(id))
                            {
                                isAdd = true;
                                bool isFuture = false;

                                // Authority 1 ids are split three ways: the current list when
                                // IsCurrentIndicator returns true, otherwise the future list when
                                // isFuture is set, otherwise zhongZhaiIndIdList.
                                if (DataCore.CreateInstance().IsCurrentIndicator(indicator.Parameters, out isFuture))
                                {
                                    if (!this.zhongZhaiCurrentIdList.Contains(id)) this.zhongZhaiCurrentIdList.Add(id);
                                }
                                else 
                                {
                                    if (isFuture)
                                    {
                                        if (!this.zhongZhaiFutureIdList.Contains(id))
                                            this.zhongZhaiFutureIdList.Add(id);
                                    }
                                    else 
                                        this.zhongZhaiIndIdList.Add(id);
                                }

                                authorIndDict[id] = 0;
                            }
                            break;
                        case 2:
                            if (!this.zhongZhengIndIdList.Contains(id))
                            {
                                isAdd = true;
                                this.zhongZhengIndIdList.Add(id);
                                authorIndDict[id] = 0;
                            }
                            break;
                        case 3:
                            if (!this.quan3IdList.Contains(id))
                            {
                                isAdd = true;
                                this.quan3IdList.Add(id);
                                authorIndDict[id] = 0;
                            }
                            break;
                    }

                    // Removing shifts the next id into position i, so i is decremented to visit
                    // it. List.Remove deletes the first equal value, which is the one at i because
                    // earlier copies were already removed.
                    if (isAdd || authorIndDict.ContainsKey(id))
                    {
                        idList.Remove(id);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// 权限分类（系统指标：指标指标）
        /// </summary>
        /// <param name="idList">系统指标列表</param>
        private void GetAuthorityRefIdList(ref List<int> idList)
        {
            if (idList == null) return;

            // Applies the same split as GetAuthorityIdList to reference ids and fills the
            // reference-side lists.
            Dictionary<int, int> authorIndDict = new Dictionary<int, int>();

            for (int i = 0; i < idList.Count; i++)
            {
                int id = idList[i];

                IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(id, false);

                bool isAdd = false;

                if (indicator.AuthorityType != null)
                {
                    switch (indicator.AuthorityType)
                    {
                        case 1:
                            if (!this.zhongZhaiRefIndIdList.Contains(id))
                            {
                                isAdd = true;
                                bool isFuture = false;

                                if (DataCore.CreateInstance().IsCurrentIndicator(indicator.Parameters, out isFuture))
                                {
                                    if (!this.zhongZhaiCurrentRefIdList.Contains(id)) this.zhongZhaiCurrentRefIdList.Add(id);
                                }
                                else
                                {
                                    if (isFuture)
                                    {
                                        if (!this.zhongZhaiFutureRefIdList.Contains(id))
                                            this.zhongZhaiFutureRefIdList.Add(id);
                                    }
                                    else
                                        this.zhongZhaiRefIndIdList.Add(id);
                                }

                                authorIndDict[id] = 0;
                            }
                            break;
                        case 2:
                            if (!this.zhongZhengRefIndIdList.Contains(id))
                            {
                                isAdd = true;
                                this.zhongZhengRefIndIdList.Add(id);
                                authorIndDict[id] = 0;
                            }
                            break;
                        case 3:
                            if (!this.quan3RefIdList.Contains(id))
                            {
                                isAdd = true;
                                this.quan3RefIdList.Add(id);
                                authorIndDict[id] = 0;
                            }
                            break;
                    }

                    if (isAdd || authorIndDict.ContainsKey(id))
                    {
                        idList.Remove(id);
                        i--;
                    }
                }
            }
        }
        #endregion


        #region 板块抽取数据
        /// <summary>
        /// 板块抽取数据
        /// </summary>
        /// <returns></returns>
        private bool ExtractionDateForBlock(string selfString)
        {
            if (isFrist)
                isFrist = false;

            if (stockIndicatorShape != null)
                stockIndicatorShape.IsFirst = isFrist;

            // Extraction for one code: the list passed on holds only selfString, and unlike
            // ExtractionDate this method does not raise AllReqeustData.
            return FunctionHelper.ExtractionDate(this.browserMode, this.tableChart, this.frozenColumnCount,
                GetALLStockEntity(), new List<string>(){selfString},
                this.RequestIndicatorData,out requestIndIdList);
        }
        #endregion

        #region 板块交叉标注

        private void RequestBlockCrossMarked()
        {
            // Only bond mode asks for cross marking, and only when it is enabled and blocks exist;
            // AllReqeustData fires in bond mode even when nothing was requested.
            if (this.browserMode != BrowserType.BOND) return;

            if (this.RequestIndicatorData != null && this.IsRequestBlockCrossMarked)
            {
                if (this.blockDict != null && this.blockDict.Count>0)
                    this.RequestIndicatorData(GetALLStockEntity(), null, null, IndicatorType.BlockCrossMarked, null, false);
            }

            if (this.AllReqeustData != null)
                this.AllReqeustData();
        }
        #endregion

        #region  请求实时行情推送数据
        /// <summary>
        /// 请求实时行情推送数据
        /// </summary>
        public void RequestQuoteIndData()
        {
            // With no quote columns, any push already running for this chart is cancelled rather
            // than left running.
            if (this.quoteColNoList == null || this.quoteColNoList.Count == 0)
            {
                if (this.quoteDataPacket != null)
                    this.quoteDataPacket.CancelRequest(this.tableChart.ChartID);
            }
            else
            {
                List<IndicatorEntity> indList = new List<IndicatorEntity>(this.quoteColNoList.Count);
                List<string> indCodeList = new List<string>();

                foreach (int tempColNo in this.quoteColNoList)
                {
                    IndicatorEntity indicator = this.indicatorColNoDict[tempColNo];

                    // Plain indicators are de-duplicated by code; for a custom indicator only its
                    // quote-driven components are added, without that code check.
                    if (indicator.CustomIndicator == null)
                    {
                        if (indCodeList.Contains(indicator.IndicatorCode)) continue;

                        indCodeList.Add(indicator.IndicatorCode);
                        indList.Add(indicator);
                    }
                    else
                    {
                        indicator.CustomIndicator.IndicatorList.ForEach(t =>
                            {
                                if (!t.IsQuoteIndicator) return;

                                indCodeList.Add(t.IndicatorCode);
                                indList.Add(t);
                            });
                    }
                }

                // Nothing is sent while innercodeStockDict is empty, and then the first-request
                // flags also stay set.
                if (this.quoteDataPacket != null && this.innercodeStockDict.Count > 0)
                {
                    if (this.isFrist)
                        this.isFrist = false;

                    if (this.isFirstRequestQuoteInd)
                        this.isFirstRequestQuoteInd = false;

                    this.quoteDataPacket.Request(this.innercodeStockDict, indList, this.tableChart.ChartID);
                }
            }
        }

        /// <summary>
        /// 请求实时行情推送数据
        /// </summary>
        /// <param name="indList">指标列表</param>
        public void RequestQuoteIndData(List<IndicatorEntity> indList)
        {
            #region 请求实时行情

            int count = this.quoteColNoList.Count;
            List<IndicatorEntity> allIndList = new List<IndicatorEntity>(this.quoteColNoList.Count);
            List<string> indCodeList = new List<string>();

            foreach (int tempColNo in this.quoteColNoList)
            {
                IndicatorEntity indicator = this.indicatorColNoDict[tempColNo];
                if (indCodeList.Contains(indicator.IndicatorCode)) continue;
                indCodeList.Add(indicator.IndicatorCode);
                allIndList.Add(indicator);
            }

            foreach (IndicatorEntity indicator in indList)
            {
                if (indCodeList.Contains(indicator.IndicatorCode)) continue;
                indCodeList.Add(indicator.IndicatorCode);
                allIndList.Add(indicator);
            }

            // Nothing is requested when indList is empty or no stocks are loaded.
            if (this.quoteDataPacket != null && this.innercodeStockDict.Count > 0 && indList.Count > 0)
                this.quoteDataPacket.Request(this.innercodeStockDict, indList, this.tableChart.ChartID);
            #endregion
        }
 
        #endregion

        #region  接受数据

        /// <summary>
        /// 接受数据
        /// </summary>
        /// <param name="indicatorList"></param>
        public void Received(List<IndicatorEntity> indicatorList, bool isCustomerIndicaotr)
        {
            // The isDone result decides below whether each column is filled on its own (false), or
            // the fill is left to a re-sort and full refill when a sort column is set (true).
            bool isDone = OpreateCustomerIndiatorData(indicatorList);

            #region 处理筛选模板中的指标
            //处理筛选模板中的指标
            if (this.stockFilterFormTemplate != null && this.stockFilterFormTemplate.Count > 0)
            {
                // 筛选指标ID列表
                List<int> indIdList = new List<int>(indicatorList.Count);
                // Filters are matched to the arrived indicators by CustomerId.
                indicatorList.ForEach(t => indIdList.Add(t.CustomerId));

                // A template filter waits until data for its indicator arrives; once it does, its
                // top/bottom threshold is set, the filter is removed and i is decremented so the
                // next filter is not skipped.
                for (int i = 0; i < this.stockFilterFormTemplate.Count; i++)
                {
                    StockFilter stockFilter = this.stockFilterFormTemplate[i];
                    if (!indIdList.Contains(stockFilter.IndicatorId)) continue;

                    if (stockFilter.IsTop || stockFilter.IsBottom)
                    {
                        object topValue = Data.DataCore.DataCore.CreateInstance().GetTopValue(this.browserMode, stockFilter.TopNum, GetCodeDict(),
                            stockFilter.IndicatorId, stockFilter.IsTop);

                        stockFilter.TopDoubleString = topValue == null ? "" : topValue.ToString();
                    }

                    this.stockFilterFormTemplate.Remove(stockFilter);
                    i--;
                }

                // 获取模板
                if (this.filterUiHeight > 0)
                    this.backAnalysisContainer.ExcuteNew(this.browserMode, false);
            }
            #endregion

            try
            {
                // Template filters above are handled even when no stocks are loaded, but the rest
                // of the method needs stocks.
                if (this.stockCodeList.Count == 0) return;

                #region 处理筛选
                // Active filters take the place of the per-column fill below: the filtered row
                // count, rank columns and statistics are recomputed, and the method then returns.
                if (this.stockFilterHelper.DictFilter.Count > 0)
                {
                    // 处理topOrBottom
                    this.OpreateTopOrBottom(indicatorList);
                    // 模板筛选排序
                    if (templateSortCol != null)
                        OpreateTemplateSort(indicatorList);
                    this.SetFilterRowCount();
                    UpdateRaRdData();
                    this.Statical(false);
                    if (this.groupstatisticsHeight > 0) this.groupStatisticChart.UpdateData();
                    return;
                }
                #endregion

                #region 没有筛选
                // With no rows yet, only the row count is set.
                if (rowList == null || rowList.Count == 0)
                {
                    this.SetRowCount();
                    return;
                }

                #region 模板排序

                // A template sort takes priority, and the table is refilled only when
                // OpreateTemplateSort returns true.
                if (templateSortCol != null)
                {
                    UpdateRaRdData();
                    if (OpreateTemplateSort(indicatorList))
                    {
                        this.FillData();
                    }

                    return;
                }
                #endregion

                #region 普通排序 + 模板排序
                List<int> indIdList = new List<int>();
                List<DataType> dataTypeList = new List<DataType>();
                List<int> colIndexList = new List<int>();
                List<string> formatList = new List<string>();
                List<IndicatorEntity> indList = new List<IndicatorEntity>();

                // visibleColumnCount starts from the helper's offset for the visible range and
                // frozen columns and grows by one before each column, so it is the position passed
                // to FillTable and FillRaRdColumn.
                int visibleColumnCount = FunctionHelper.FirstVisibleCellIndex(firstColIndex, lastColIndex, frozenColumnCount);

                UpdateRaRdData();

                for (int i = firstColIndex; i <= lastColIndex; i++)
                {
                    visibleColumnCount++;
                    // lastColIndex can go past the end of ColumnList, so the loop stops at the
                    // last column.
                    if (i > this.tableChart.ColumnList.Count - 1) break;

                    Table.CyviRa column = this.tableChart.ColumnList[i];
                    // Columns whose Tag holds a RaRdExpress are filled from that expression
                    // instead of from indicatorList.
                    if (column.Tag is RaRdExpress)
                    {                        
                        FillRaRdColumn(column,i,visibleColumnCount);
                    }
                    else
                    {
                        // For a single-indicator update, every visible indicator column is
                        // collected for statistics, not only the matching one. Only the matching
                        // column is filled.
                        if (indicatorList.Count == 1)
                        {
                            if (!this.indicatorColNoDict.ContainsKey(column.ColumnNumber)) continue;

                            indIdList.Add(column.IndicatorId);
                            dataTypeList.Add(column.DataType);
                            colIndexList.Add(i);
                            formatList.Add(column.FormatString);

                            indList.Add(this.indicatorColNoDict[column.ColumnNumber]); 

                            column.IsExtraData = true;

                            // When isDone is set, filling is left to the refill after sorting
                            // below.
                            if (column.IndicatorId == indicatorList[0].CustomerId && !isDone)
                            {
                                this.FillTable(indicatorList[0], visibleColumnCount);
                            }
                        }
                        else
                        {
                            // Here continue only skips this indicator entry, not the whole column;
                            // a CustomerId listed twice collects the column twice.
                            foreach (IndicatorEntity index in indicatorList)
                            {
                                if (index.CustomerId == column.IndicatorId)
                                {
                                    if (!this.indicatorColNoDict.ContainsKey(column.ColumnNumber)) continue;

                                    indIdList.Add(index.CustomerId);
                                    dataTypeList.Add(column.DataType);
                                    colIndexList.Add(i);
                                    formatList.Add(column.FormatString);
                                    indList.Add(this.indicatorColNoDict[column.ColumnNumber]); 
                                    column.IsExtraData = true;

                                    if (!isDone)
                                        this.FillTable(index, visibleColumnCount);
                                }
                            }
                        }
                    }
                }

                // With a sort column the whole table is re-sorted and refilled; otherwise the
                // Refresh below only repaints.
                if (isDone)
                {
                    int sortColNo = GetSortColumnIndex();

                    if (sortColNo > -1)
                    {
                        SortColumn(this.sortCol, sortColNo);

                        FillData();
                    }
                }

                this.tableChart.Refresh();

                // Statistics are recomputed only for the collected columns, using parallel lists
                // that line up by index.
                this.Statical(colIndexList, indIdList, dataTypeList, formatList,indList);

                if (this.groupstatisticsHeight > 0) this.groupStatisticChart.UpdateData();

                if (this.stockIndicatorShape != null) this.stockIndicatorShape.UpdateData();
                
                #endregion
                #endregion
            }
            catch (Exception e)
            {
                // Errors are logged with their stack trace and not passed on to the caller.
                LogUtility.LogTableMessage("接收指标数据：" + e.Message + Environment.NewLine + e.StackTrace);
            }
        }
        #endregion
    }
}
