/*
 * Keeps the big table and its side panels in step when indicator columns are edited, resized,
 * recalculated or filtered. A batch edit sorts the edited indicators to decide which data to
 * request. Calculated columns whose expressions point at edited columns are rebuilt. Statistic
 * rows are computed from the indicator columns and from waterfall (RaRd) columns. Waterfall
 * columns from back-analysis results are added or removed in the table and both statistic panels.
 * The methods share tableChart.ColumnList, indicatorColNoDict (column number to indicator),
 * colIndexColNoRaRdDcit (table column index to column number) and colNoRaRdDataDict (column number
 * to per-code values). Order matters: ClearCondition runs before new waterfall columns are added,
 * and GetRaRdData must fill colNoRaRdDataDict before FillRaRdColumn and the waterfall statistics
 * read it.
 */
namespace CalveTor.UI.Module.Analysis
{
    using BackAnalysis;
    using BlockBrowser;
    using BondsIn;
    using Data.DataCore;
    using Data.DataCore.Analysis.Entity;
    using Data.DataCore.IndexMgr;
    using Data.DataPacket;
    using Data.Define;
    using Data.Define.CustomIndicator.Entity;
    using FilterManager;
    using Global;
    using IndexMgr;
    using Statistics;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Forms;
    using Table;
    using TableNew;
    using TimeData;
    using UI.Base;
    using UI.Module.BackAnalysis;
    using Newtonsoft.Json;
    using EmCore;
    using EmCore.Utils;

    /// <summary>
    /// 大表
    /// </summary>
    public partial class BrowserTableContainer : ChartBase
    {
        #region public method

        // 批量编辑指标
        public void BatchModifyIndicator(Dictionary<int, IndicatorEntity> dict)
        {
            // Any exception in the batch edit is logged and swallowed, so callers never see a
            // failure.
            try
            {
                // BatchModifyInd returns the indicators that were actually changed; with none
                // changed there is nothing to request or repaint.
                Dictionary<int, IndicatorEntity> indDict = BatchModifyInd(dict);
                if (indDict.Count == 0) return;
                
                // 快照、历史同期、标准分析需要
                bool isReqQuoteData = false;

                // 请求数据指标
                List<int> referenceIndIdList = new List<int>(); // 引用类指标

                // Despite its name, this list takes every indicator that is neither a
                // non-technical reference indicator nor a quote indicator; both lists are later
                // sent to RequestIndData.
                List<int> rardIdList = new List<int>(); // 瀑布图指标
                // The scan stops at the first quote indicator, so indicators after it are not
                // added to either list; quote data is then refreshed as a whole instead.
                foreach (var indValue in indDict.Values)
                {
                    // A plain indicator is sorted directly, while a combination (CustomIndicator
                    // set) is sorted member by member below.
                    if (indValue.CustomIndicator == null)
                    {
                        // A reference indicator that DataCore also reports as technical falls
                        // through to the else branch and, unless it is a quote indicator, lands in
                        // rardIdList.
                        if (indValue.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(indValue))
                            referenceIndIdList.Add(indValue.CustomerId);
                        else if (!indValue.IsQuoteIndicator)
                            rardIdList.Add(indValue.CustomerId);
                        // A quote indicator is still sorted above first, then ends the scan.
                        if (!indValue.IsQuoteIndicator)
                            continue;
                        // 走到这里：快照、历史同期、标准分析
                        isReqQuoteData = true;
                        // Leaves the outer loop, since one quote indicator is enough to trigger
                        // the quote refresh.
                        break;
                    }
                    // 走到这里：组合
                    foreach (var indTemp in indValue.CustomIndicator.IndicatorList)
                    {
                        // Combination members are sorted by the same rule as plain indicators.
                        if (indTemp.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(indTemp))
                            referenceIndIdList.Add(indTemp.CustomerId);
                        else if (!indTemp.IsQuoteIndicator)
                            rardIdList.Add(indTemp.CustomerId);
                        if (!indTemp.IsQuoteIndicator)
                            continue;
                        // 走到这里：快照、历史同期、标准分析
                        isReqQuoteData = true;
                        // This break only leaves the member loop; the check below carries it out
                        // of the outer loop.
                        break;
                    }
                    // After the scan, quote data is requested anew when the packet's RefreshType
                    // is 3 and otherwise refilled from the existing packet with FillData.
                    if (isReqQuoteData)
                    {
                        break;
                    }
                }
                // 查询快照、历史同期、标准分析数据
                if (isReqQuoteData && quoteDataPacket != null && (quoteDataPacket.RefreshType == 3))
                    RequestQuoteIndData();
                // 填充快照、历史同期、标准分析数据
                if (isReqQuoteData && quoteDataPacket != null && quoteDataPacket.RefreshType != 3)
                    FillData(true, false);
                // Before the first load only a repaint is needed; otherwise the collected ids are
                // requested, with null passed as the middle argument.
                if (isFrist)
                {
                    tableChart.Refresh();
                }
                else
                {
                    // Skips the request when the edit touched only quote indicators or nothing
                    // requestable.
                    if (rardIdList.Count > 0 || referenceIndIdList.Count > 0)
                        RequestIndData(rardIdList, null, referenceIndIdList);
                }
            }
            catch (Exception ex)
            {
                // The message and stack trace are logged together under the same prefix used by
                // the other handlers here.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }


        // 批量编辑宽度
        public void SetIndicatorColumnWidth(bool isNarrow)
        {
            try
            {
                // The table applies the narrow or wide width and reports through the return value
                // whether the statistic panels need the same change.
                bool isSameWidth = tableChart.SetIndicatorColumnWidth(isNarrow);
                // Past this return isSameWidth is true, so the scroll bar reset at the end runs
                // every time.
                if (!isSameWidth) return;

                // The two panels number indicator columns differently: the statistics panel starts
                // at 1 after the frozen columns, the group statistics panel at 2.
                List<int> statisIndIndex = new List<int>();
                List<int> groupIndIndex = new List<int>();
                List<int> colNo = new List<int>();

                for (int i = this.frozenColumnCount; i < tableChart.ColumnList.Count; i++)
                {
                    // Example: with 3 frozen columns, table column 3 becomes statistics position 1
                    // and group position 2.
                    statisIndIndex.Add(i - frozenColumnCount + 1);
                    groupIndIndex.Add(i - frozenColumnCount + 2);
                    // The widths just set on the table are copied, so all three views share the
                    // same column widths.
                    colNo.Add(tableChart.ColumnList[i].Width);
                }

                // Both panels get the same width list, paired with their own position lists.
                statisticsChart.BatchEditColumnWidth(statisIndIndex, colNo);
                groupStatisticChart.BatchEditColumnWidth(groupIndIndex, colNo);
                // Hides the horizontal scroll bar after the resize.
                if (isSameWidth) tableChart.SetHScrollBar(false);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        // 计算指标
        private void OperatorCalcIndicator(Dictionary<int, IndicatorEntity> dict)
        {
            // Rebuilt on each call: column number to the indicator entity of every calculated
            // column that has a simple expression.
            modifyCalcIndDict.Clear();
            for (int i = this.frozenColumnCount; i < tableChart.ColumnList.Count; i++)
            {
                CyviRa col = tableChart.ColumnList[i];
                // Only calculated-indicator columns carry an expression that can refer to other
                // columns.
                if (!col.IsCalculateIndicator) continue;

                // The column's customer id is looked up in DataCore, and the simple expression is
                // read from the entity's CustomIndicator.
                IndicatorEntity customerInd = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);

                string simpleExpId = customerInd.CustomIndicator.SimpleExpOutId; // like:(#1+#3)/2

                // A calculated column without a simple expression has nothing to relink and is
                // left out of modifyCalcIndDict.
                if (string.IsNullOrEmpty(simpleExpId)) continue;

                // Each token has its first character dropped and the rest parsed as a column
                // number; a token "#3" gives 3, and tokens that don't parse are skipped.
                List<string> noList = CalculateIndicatorManager.Instance.GetExpressNo(simpleExpId);
                List<int> colNoList = new List<int>();
                bool isUpdate = false;
                foreach (var no in noList)
                {
                    string colNoText = no.Substring(1);
                    int noInt;
                    if (!int.TryParse(colNoText, out noInt)) continue;
                    // Every parsed number is kept, so the rebuild below sees all referenced
                    // columns, not just the edited ones.
                    colNoList.Add(noInt);
                    // The column needs rebuilding if any referenced column number is a key of the
                    // batch-edit dictionary.
                    if (!dict.ContainsKey(noInt)) continue;
                    isUpdate = true;
                }
                // Returns the entity unchanged when no referenced column was edited, so
                // modifyCalcIndDict still holds every calculated column with a simple expression.
                IndicatorEntity ind = this.SetCalcIndicator(col, customerInd, isUpdate, colNoList);
                // The column's filter is refreshed whether or not its indicator changed.
                SetCalcIndFilter(col.ColumnNumber);
                this.modifyCalcIndDict[col.ColumnNumber] = ind;
            }
        }


        //设置计算指标
        private IndicatorEntity SetCalcIndicator(CyviRa col, IndicatorEntity ind, bool isUpdate, List<int> colNoList)
        {
            // Nothing is rebuilt when none of the referenced columns changed.
            if (!isUpdate) return ind;
            List<IndicatorEntity> indList = new List<IndicatorEntity>();//计算公式下的指标数据
            // Filled below with "#n" keys mapped to the NO of the indicator in column n.
            Dictionary<string, string> sampleDict = new Dictionary<string, string>();//key=#{Guid},简单设计器输出的id
            // Maps each NO seen to the first CustomerId that used it, to find two columns sharing
            // one NO.
            Dictionary<string, int> dictGuidCustomerId = new Dictionary<string, int>();
            bool isCopy = false;

            // First pass only detects shared NOs; example: columns 1 and 3 both with NO "{x}" but
            // customer ids 10 and 11 set isCopy.
            foreach (int colNo in colNoList)
            {
                // Referenced columns with no entry in indicatorColNoDict are ignored in both
                // passes.
                if (!indicatorColNoDict.ContainsKey(colNo)) continue;
                IndicatorEntity indEntiy = indicatorColNoDict[colNo];
                if (string.IsNullOrEmpty(indEntiy.NO)) continue;
                if (dictGuidCustomerId.ContainsKey(indEntiy.NO))
                {
                    if (dictGuidCustomerId[indEntiy.NO] != indEntiy.CustomerId)
                    {
                        isCopy = true;
                    }
                }
                else
                {
                    dictGuidCustomerId[indEntiy.NO] = indEntiy.CustomerId;
                }
            }
            // Second pass gives fresh NOs and builds the lists handed to the expression builders.
            foreach (int colNo in colNoList)
            {
                // As in the first pass, a referenced column with no indicatorColNoDict entry is
                // left out of indList and sampleDict.
                if (!indicatorColNoDict.ContainsKey(colNo)) continue;
                IndicatorEntity indEntiy = indicatorColNoDict[colNo];
                //判断NO为空时，原指标是通过新建的我们为他生成一个NO
                //并更新建计算指标数据中的IndicatorParameter,同时保存本身指标
                if (string.IsNullOrEmpty(indEntiy.NO) || isCopy)
                {
                    // With isCopy set, every referenced indicator gets a new NO, not only those
                    // that collided; each new NO is a GUID in braces and is saved through
                    // DataCore.
                    indEntiy.NO = "{" + Guid.NewGuid().ToString() + "}";
                    DataCore.CreateInstance().SaveIndicatorEntityCustomer(indEntiy);
                }

                //自定义编辑器outId中的No和简单设计器SimpleId中的No对应数据
                sampleDict["#" + colNo.ToString()] = indEntiy.NO;
                // indList follows the order of the numbers parsed from the expression.
                indList.Add(indEntiy);
            }
            // Parameter objects are built from the old DefaultValue and the referenced indicators.
            List<ParamterObject> indParaObj = CalculateIndicatorManager.Instance.CreateCustomerIndicatorParam(ind.CustomIndicator.DefaultValue, indList);

            string simpleExpOutId = ind.CustomIndicator.SimpleExpOutId;
            // The simple expression and the "#n" to NO map go to ParseExpressForCalc, whose result
            // becomes the new DefaultValue.
            string sampleExpSaveId = DataCore.CreateInstance().ParseExpressForCalc(simpleExpOutId, sampleDict);

            ind.CustomIndicator.DefaultValue = sampleExpSaveId;
            ind.CustomIndicator.IndicatorPara = indParaObj;
            ind.CustomIndicator.IndicatorList = indList;
            // Parameters becomes an empty string when no parameter objects were built, otherwise
            // their JSON.
            ind.Parameters = indParaObj == null || indParaObj.Count == 0 ? "" : JSONHelper.SerializeObject(indParaObj);
            // The customer id is recomputed from the updated entity and the column is pointed at
            // it.
            ind.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(ind);
            col.IndicatorId = ind.CustomerId;
            // The entity is re-read by the new id, so indicatorColNoDict and the caller get it as
            // DataCore returns it.
            ind = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
            indicatorColNoDict[col.ColumnNumber] = ind;
            return ind;
        }
        #endregion

        #region 买卖力道中窗体控件事件
        private void timeDataChart_ButtonClick(string id)
        {
            // Only the "close" button is handled; other ids leave the panel as it is.
            if (id != "close") return;

            // When the panel's client rectangle starts at left 0 and spans the container's full
            // height, TimeDataMaxChanged is raised before the panel is hidden.
            if (timeDataChart.ClientRectangle.Left == 0 && timeDataChart.ClientRectangle.Height == Height)
                timeDataChart_WindownSizeChanged();
            // The panel is hidden first so the table layout computed next no longer reserves its
            // space.
            SetSequenceStatus(false);
            SetTableChartClientRect();
        }

        private void timeDataChart_WindownSizeChanged()
        {
            // Raised only when something is subscribed.
            if (TimeDataMaxChanged != null) TimeDataMaxChanged();
        }

        private void timeDataChart_ChartArrangePosition(bool isUpdown)
        {
            // Toggles sequenceHeight between the DPI-scaled 260 and 300 only when it holds exactly
            // the other value; any other height is kept.
            if (isUpdown)
            {
                if (sequenceHeight == DPIHelper.Instance.GetDPIValue(260))
                    sequenceHeight = DPIHelper.Instance.GetDPIValue(300);
            }
            else
            {
                if (sequenceHeight == DPIHelper.Instance.GetDPIValue(300))
                    sequenceHeight = DPIHelper.Instance.GetDPIValue(260);
            }
            // Then makes sure the height is at least the chosen base plus the statistical area.
            // Example: isUpdown true and sequenceHeight at DPI(260) becomes DPI(300), then grows
            // to DPI(300 + statistical height) if still smaller.
            UpdateTimeClienRect(false, isUpdown ? 300 : 260);
            // Relayout is done here because the call above passes isResize false.
            SetTableChartClientRect();
        }

        private void TimeDataChart_StatiscalSelectItemChanged()
        {
            // A change of the statistics item can make the statistical area taller, so the panel
            // is grown and relaid out if needed.
            UpdateTimeClienRect(true, 260);
        }

        private void UpdateTimeClienRect(bool isResize, int height = 220)
        {
            // The statistical height is added before DPI scaling, so the whole sum is scaled.
            int staticalHeight = GetTimeDataChart().GetStaticalHeight();
            int dpiHeight = DPIHelper.Instance.GetDPIValue(height + staticalHeight);
            // The height only ever grows here; a smaller requirement leaves sequenceHeight
            // unchanged.
            if (sequenceHeight < dpiHeight)
            {
                sequenceHeight = dpiHeight;
                // Callers passing false do their own relayout.
                if (isResize)
                    SetTableChartClientRect();
            }
        }
        #endregion

        #region 当日龙虎榜中窗体控件事件
        //关闭
        private void bondsInChart_ButtonClick(string id)
        {
            // Anything but "close" returns here, so the switch below only ever runs the "close"
            // case.
            if (id != "close") return;
            // Same full-height check as the time data panel, raising the size-changed handler
            // before hiding.
            if (bondsInChart.ClientRectangle.Left == 0 && bondsInChart.ClientRectangle.Height == Height)
                bondsInChart_WindownSizeChanged();
            SetBondsInStatus(false);
            SetTableChartClientRect();
            // With id equal to "close", OtherUIClose is raised with UIType.BondsIn after the panel
            // is hidden and the layout recomputed.
            switch (id)
            {
                // 最大化
                case "max":
                    bondsInChart_WindownSizeChanged();
                    break;

                // 关闭
                case "close":
                    if (OtherUIClose != null) { OtherUIClose(UIType.BondsIn); }
                    break;
            }
        }

        private void bondsInChart_WindownSizeChanged()
        {
            // 刷新resize事件
            if (TimeDataMaxChanged != null) TimeDataMaxChanged();
        }

        private void bondsInChart_ChartArrangePosition(bool isUpdown)
        {
            // Same toggle as the time data panel but between DPI-scaled 220 and 300, with no
            // statistical area added.
            if (isUpdown)
            {
                if (bondsInHeight == DPIHelper.Instance.GetDPIValue(220))
                    bondsInHeight = DPIHelper.Instance.GetDPIValue(300);
            }
            else
            {
                if (bondsInHeight == DPIHelper.Instance.GetDPIValue(300))
                    bondsInHeight = DPIHelper.Instance.GetDPIValue(220);
            }
            // Ensures the minimum height for the chosen arrangement, then lays out the table
            // directly.
            UpdateBondsInClienRect(false, isUpdown ? 300 : 220);
            SetTableChartClientRect();
        }

        private void UpdateBondsInClienRect(bool isResize, int height = 220)
        {
            // Only grows bondsInHeight, and relays out only when isResize is true.
            int dpiHeight = DPIHelper.Instance.GetDPIValue(height);
            if (bondsInHeight < dpiHeight)
            {
                bondsInHeight = dpiHeight;
                if (isResize)
                    SetTableChartClientRect();
            }
        }
        #endregion

        #region 统计中窗体控件事件
        // 統計界面按鈕
        private void statisticsChart_ButtonClickEvent(string btnType)
        {
            // The four selection buttons change which rows are eliminated and then repaint the
            // table; unknown button types are ignored.
            switch (btnType)
            {
                // AllEliminate(true) for select-all and AllEliminate(false) for the reverse.
                case "allSelected":
                    AllEliminate(true);
                    tableChart.Refresh();
                    break;

                case "allSelectedReverse":
                    AllEliminate(false);
                    tableChart.Refresh();
                    break;

                // Eliminate(true) and Eliminate(false) are the up and down variants.
                case "upEliminate":
                    Eliminate(true);
                    tableChart.Refresh();
                    break;

                case "downEliminate":
                    Eliminate(false);
                    tableChart.Refresh();
                    break;
                // Listeners are told first, then the panel is hidden and the table takes the freed
                // space.
                case "close":
                    if (OtherUIClose != null) { OtherUIClose(UIType.Statistic); }
                    ShowStatistics(false);
                    SetTableChartClientRect();
                    break;
            }
        }

        private void statisticsChart_StaticalKeyDown(object sender, KeyEventArgs e)
        {
            // ModifierKeys is the form-wide modifier state; when the condition holds the key is
            // passed to the table's key handler with a null sender, so the copy works from the
            // statistics panel too.
            if (ModifierKeys == Keys.Control && e.KeyData == Keys.C)
            {
                TableChart_TableKeyDown(null, e);
            }
        }

        private void statisticsChart_RowVisibleChanged(string mode, bool isVisible)
        {
            // Showing or hiding statistic rows changes the panel height, which changes the room
            // left for the filter area.
            statisticsHeight = statisticsChart.GetHeight();

            // The filter area may use at most Height minus header height minus statistics height
            // minus 2. Example: 600 − (30 + 120) − 2 = 448, so a filterUiHeight of 500 becomes
            // 448.
            int localFilterUiMaxHeight = tableChart.Property.HeadHeight + statisticsHeight;
            localFilterUiMaxHeight = Height - localFilterUiMaxHeight - 2;
            if (filterUiHeight > localFilterUiMaxHeight && filterUiHeight != localFilterUiMaxHeight)
            {
                filterUiHeight = localFilterUiMaxHeight;
            }

            // Layout is recomputed after every row visibility change, clamped or not.
            SetTableChartClientRect();
        }

        /// <summary>
        /// 等权 or 流通股本 发生改变响应事件
        /// </summary>
        /// <param name="customerIndicatorId"></param>
        private void statisticsChart_WeightedSelectedChanged(int customerIndicatorId)
        {
            try
            {
                // The weighting indicator is stored first so later statistics use it even when the
                // recompute below is skipped.
                weightedIndicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(customerIndicatorId, false);
                // Before the first load, or with no stock codes, there is nothing to recompute.
                if (isFrist || StockCodeList.Count == 0) return;

                List<int> indIdList = new List<int>();
                List<DataType> typeList = new List<DataType>();
                List<string> formatList = new List<string>();
                List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
                List<int> indexList = new List<int>();

                // Unlike the parameterless Statical, this walks every non-frozen column, not only
                // the visible range, skipping frozen and waterfall columns.
                for (int i = this.frozenColumnCount; i < tableChart.ColumnList.Count; i++)
                {
                    CyviRa col = tableChart.ColumnList[i];
                    if (col.Frozen || col.Tag is RaRdExpress) continue;
                    indexList.Add(i);
                    indIdList.Add(col.IndicatorId);
                    typeList.Add(col.DataType);
                    formatList.Add(col.FormatString);
                    // A column missing from indicatorColNoDict throws here, and the catch logs it.
                    indicatorList.Add(indicatorColNoDict[col.ColumnNumber]);
                }

                // The parallel lists stay aligned by position; waterfall statistics are merged in
                // inside Statical.
                Statical(indexList, indIdList, typeList, formatList, indicatorList);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 组合统计事件
        private void groupStatisticChart_CloseEvent()
        {
            // Hides the group statistics panel before the table layout is recomputed.
            SetGroupStatisStatus(false);
            SetTableChartClientRect();
        }

        private void groupStatisticChart_GroupKeyDown(KeyEventArgs e)
        {
            // Reuses the statistics key handler, so Ctrl+C in the group panel goes to the table
            // too.
            statisticsChart_StaticalKeyDown(null, e);
        }

        private void GroupStatisticChart_GroupSet()
        {
            // Passes the panel's current group settings to GroupSet subscribers.
            if (GroupSet != null) GroupSet(groupStatisticChart.GroupStatisEntity);
        }
        #endregion

        #region 统计方法
        // 更新统计
        private void Statical(bool isUpdate = false, bool isScrollBar = false)
        {
            // GetStatistics is called when the statistics chart does not exist yet.
            if (statisticsChart == null)
                GetStatistics();
            // A hidden statistics panel is skipped unless isUpdate forces the work.
            if (statisticsChart.Height <= 0 && !isUpdate) return;
            // Needs at least one column beyond the frozen ones.
            if (tableChart == null
                || tableChart.ColumnList == null
                || !(tableChart.ColumnList.Count > frozenColumnCount)
                ) return;
            // Scrolling only moves the view over the same columns, so a repaint suffices.
            if (isScrollBar)
            {
                //不需要做任何操作，因为没有增加或删除列
                statisticsChart.Refresh();
            }
            else
            {
                List<int> indIdList = new List<int>();
                List<DataType> typeList = new List<DataType>();
                List<int> indexList = new List<int>();
                List<string> formatList = new List<string>();
                List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
                // Only the visible range firstColIndex to lastColIndex, both inclusive, is
                // collected.
                for (int i = this.firstColIndex; i <= lastColIndex; i++)
                {
                    CyviRa col = tableChart.ColumnList[i];
                    // Waterfall columns are skipped here and added to the result from their own
                    // data inside the list overload.
                    if (col.Tag is RaRdExpress)
                        continue;
                    // Columns without an indicator entity have nothing to compute.
                    if (!indicatorColNoDict.ContainsKey(col.ColumnNumber))
                        continue;
                    indexList.Add(i);
                    indIdList.Add(col.IndicatorId);
                    typeList.Add(col.DataType);
                    formatList.Add(col.FormatString);
                    indicatorList.Add(indicatorColNoDict[col.ColumnNumber]);
                }

                Statical(indexList, indIdList, typeList, formatList, indicatorList);
            }
        }

        /// <summary>
        /// 获取统计值和列序号
        /// </summary>
        /// <param name="indexList"></param>
        /// <param name="indIdList"></param>
        /// <param name="typeList"></param>
        /// <param name="formatList"></param>
        /// <param name="indicatorList"></param>
        /// <param name="isReturnData"></param>
        /// <returns></returns>
        private List<object> Statical(List<int> indexList, List<int> indIdList, List<DataType> typeList,
            List<string> formatList, List<IndicatorEntity> indicatorList, bool isReturnData = false)
        {
            List<object> resultList = new List<object>();
            // Returns an empty list without touching the panel in BLOCKSEQUENCE mode, with no
            // columns, or when statisticsHeight is not positive.
            if (browserMode == BrowserType.BLOCKSEQUENCE
                || indexList.Count == 0
                || statisticsHeight <= 0) return resultList;

            try
            {
                // 賦值
                List<string> codeList = browserMode == BrowserType.Block
                                            ? tableChart.CodeList
                                            : tableChart.CheckedCodeList;

                // Block mode uses every code in the table, other modes the checked codes, and with
                // an active filter the non-Block modes use filterCheckedCodeList.
                if (stockFilterHelper.DictFilter.Count > 0)
                {
                    if (browserMode != BrowserType.Block) codeList = filterCheckedCodeList;
                }

                // The codes before GuidToCode are kept because waterfall statistics use them in
                // Combination and Block modes.
                List<string> comCodeList = codeList;
                codeList = GuidToCode(codeList, false);

                // stockCode,"data1,data2,data3,codes" 统计之后的数据
                Dictionary<int, List<string>> dictStaticalValue = DataCore.CreateInstance().Statitcal(browserMode,
                    codeList,
                    indIdList, typeList,
                    formatList,
                    indicatorList,
                    weightedIndicator,
                    blockDict,
                    false);

                // DataCore's result is keyed by indicator id; it is rekeyed here by column number
                // alongside each column's panel position.
                Dictionary<int, List<string>> colNoDictStaticalValue = new Dictionary<int, List<string>>();
                Dictionary<int, int> colNoIndex = new Dictionary<int, int>();
                for (int i = 0; i < indexList.Count; i++)
                {
                    // 1-based position after the frozen columns; example: with 2 frozen columns,
                    // table index 5 gives 4.
                    int index = indexList[i] - frozenColumnCount + 1;
                    List<string> staticalValueList = dictStaticalValue[indIdList[i]];
                    // One empty value list aborts the whole update: the panel is not updated and
                    // an empty result is returned.
                    if (staticalValueList.Count == 0) return resultList;
                    // Lists with at most three entries get a further entry appended from
                    // codeList.ToString().
                    if (staticalValueList.Count <= 3)
                    {
                        staticalValueList.Add(codeList.ToString());
                    }
                    int colNo = tableChart.ColumnList[indexList[i]].ColumnNumber;
                    colNoDictStaticalValue[colNo] = staticalValueList;
                    colNoIndex[colNo] = index;
                }

                // 设置瀑布图统计值
                if (colIndexColNoRaRdDcit != null && colIndexColNoRaRdDcit.Count > 0)
                {
                    // Waterfall values are merged in, each placed at the table index recorded for
                    // its column number in colIndexColNoRaRdDcit.
                    Dictionary<int, List<string>> dictRaRdData = GetStaticalForRaRd(comCodeList, codeList);
                    foreach (int colNo in dictRaRdData.Keys)
                    {
                        // If no recorded index maps to colNo, index stays 0 and the position
                        // becomes 1 − frozenColumnCount.
                        int index = 0;
                        foreach (int key in colIndexColNoRaRdDcit.Keys)
                        {
                            if (colIndexColNoRaRdDcit[key] != colNo)
                                continue;
                            index = key;
                            break;
                        }

                        int colIndex = index - frozenColumnCount + 1;
                        colNoDictStaticalValue[colNo] = dictRaRdData[colNo];
                        colNoIndex[colNo] = colIndex;
                    }
                }

                // With isReturnData the result holds the value dictionary then the position
                // dictionary, and the panel is left untouched.
                if (isReturnData)
                {
                    resultList.Add(colNoDictStaticalValue);
                    resultList.Add(colNoIndex);
                }

                if (!isReturnData) statisticsChart.SetColumnValue(colNoDictStaticalValue, colNoIndex);
            }
            catch (Exception ex)
            {
                // Errors, including a missing indicator id in the DataCore result, are logged and
                // an empty or partial result list is returned.
                LogUtility.LogTableMessage("统计：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }

            return resultList;
        }

        /// <summary>
        /// 统计瀑布图数据
        /// </summary>
        private void StaticalRaRd()
        {
            try
            {
                // Only runs while the statistics chart has no height; when it is showing, the
                // method returns at once.
                if (statisticsChart.Height > 0) return;

                if (colIndexColNoRaRdDcit != null && colIndexColNoRaRdDcit.Count > 0)
                {
                    Dictionary<int, int> indexList = new Dictionary<int, int>();
                    // Same code choice as Statical: the filtered list when a filter is active,
                    // else checked codes, and Block mode always uses all table codes.
                    List<string> comCodeList = stockFilterHelper.DictFilter.Count > 0 ? filterCheckedCodeList : tableChart.CheckedCodeList;
                    if (browserMode == BrowserType.Block)
                        comCodeList = tableChart.CodeList;
                    List<string> codeList = comCodeList;
                    codeList = GuidToCode(codeList, false);
                    Dictionary<int, List<string>> dictRaRdData = new Dictionary<int, List<string>>();
                    Dictionary<int, List<string>> dictValue = GetStaticalForRaRd(comCodeList, codeList);
                    // Each waterfall column number is matched to its recorded table index and
                    // turned into a 1-based panel position, as in Statical.
                    foreach (int colNo in dictValue.Keys)
                    {
                        int index = 0;
                        foreach (int key in colIndexColNoRaRdDcit.Keys)
                        {
                            if (colIndexColNoRaRdDcit[key] != colNo)
                                continue;
                            index = key;
                            break;
                        }

                        int colIndex = index - frozenColumnCount + 1;
                        dictRaRdData[colNo] = dictValue[colNo];
                        indexList[colNo] = colIndex;
                    }

                    // Pushes only the waterfall columns' values to the statistics panel.
                    statisticsChart.SetColumnValue(dictRaRdData, indexList);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("统计：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获取瀑布图列数据统计值
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, List<string>> GetStaticalForRaRd()
        {
            // Returns null, not an empty dictionary, when there are no waterfall columns.
            if (colIndexColNoRaRdDcit == null || colIndexColNoRaRdDcit.Count == 0) return null;
            // Code choice matches Statical, so callers get the same figures the panel shows.
            List<string> comCodeList = browserMode == BrowserType.Block
                                        ? tableChart.CodeList
                                        : tableChart.CheckedCodeList;

            if (stockFilterHelper.DictFilter.Count > 0)
            {
                if (browserMode != BrowserType.Block) comCodeList = filterCheckedCodeList;
            }

            List<string> codeList = comCodeList;
            codeList = GuidToCode(codeList, false);

            // 设置瀑布图统计值
            return GetStaticalForRaRd(comCodeList, codeList);
        }

        /// <summary>
        /// 获取瀑布图列数据统计值
        /// </summary>
        /// <param name="comCodeList"></param>
        /// <param name="cList"></param>
        /// <returns></returns>
        private Dictionary<int, List<string>> GetStaticalForRaRd(List<string> comCodeList, List<string> cList)
        {
            // Combination and Block modes get the codes before GuidToCode, other modes the
            // converted codes; the stored per-column data, weighting indicator, selfDict and
            // nodeDict go with them.
            return DataCore.CreateInstance().GetStaticalForRaRd(browserMode, colIndexColNoRaRdDcit,
                (browserMode == BrowserType.Combination
                 || browserMode == BrowserType.Block)
                    ? comCodeList
                    : cList,
                colNoRaRdDataDict, weightedIndicator,
                selfDict, false, nodeDict);
        }
        #endregion

        #region 股票指标形态
        /// <summary>
        /// 股票指标形态按钮
        /// </summary>
        /// <param name="id"></param>
        private void StockIndicatorShape_ButtonClick(string id)
        {
            switch (id)
            {
                // 最大化
                case "max":
                    // Maximizing reuses the time data handler and so raises TimeDataMaxChanged.
                    timeDataChart_WindownSizeChanged();
                    break;
                // 关闭
                case "close":
                    // Listeners are told first, then the panel is hidden and the table relaid out.
                    if (OtherUIClose != null) { OtherUIClose(UIType.StockIndShape); }
                    SetStockIndicatorShapeStatus(false);
                    SetTableChartClientRect();
                    break;
            }
        }
        #endregion

        #region 清除条件
        /// <summary>
        /// 清除条件
        /// </summary>
        /// <param name="isClearAll"></param>
        /// <param name="rardExpressList"></param>
        /// <returns></returns>
        private bool ClearCondition(bool isClearAll, ref List<RaRdExpress> rardExpressList)
        {
            // Returns true when at least one waterfall column was removed.
            bool isDeleteRaRdCol = false;
            List<int> colNoList = new List<int>();
            List<int> deleteIndexList = new List<int>();
            List<int> deleteIndList = new List<int>();
            List<CyviRa> delteColumnList = new List<CyviRa>();
            // num is increased for every column visited, so it equals i at each deletion.
            int num = 0;
            for (int i = 0; i < tableChart.ColumnList.Count; i++)
            {
                CyviRa col = tableChart.ColumnList[i];

                //不是瀑布图指标，我们不进行判断
                if (!(col.Tag is RaRdExpress))
                {
                    // Only waterfall columns can be removed or relinked here.
                    num++;
                    continue;
                }
                // Every waterfall column gets the filter's null-type map, including those about to
                // be deleted.
                col.Data = rankFilter.NullTypeDict;
                bool isExist = false;

                //清除所有其他的条件
                //n个瀑布图指标，若筛选其中的几个，则料定为此结果即未n个之中的几个
                //将表中的瀑布图指标都清除掉，替之为此结果;若没有筛选出瀑布图指标，则保留原样
                if (rankFilter.RaRdList != null && rankFilter.RaRdList.Count > 0 && !isClearAll)
                {
                    RaRdExpress rr = col.Tag as RaRdExpress;
                    foreach (RaRdExpress rd in rankFilter.RaRdList)
                    {
                        if (rd.Header != rr.Header)
                            continue;
                        //重置的话，统计需要再次请求
                        isExist = true;
                        // Kept expressions are returned to the caller so they are not added a
                        // second time.
                        rardExpressList.Add(rd);
                        col.Tag = rd;
                        break;
                    }
                }
                if (isExist)
                {
                    num++;
                    continue;
                }

                // Statistic panels use 1-based positions after the frozen columns; example: 2
                // frozen, column 6 gives 5.
                deleteIndexList.Add(num - frozenColumnCount + 1);
                delteColumnList.Add(col);
                deleteIndList.Add(i);
                // Column numbers are collected once each, in ascending column order.
                if (!colNoList.Contains(col.ColumnNumber))
                    colNoList.Add(col.ColumnNumber);
                isDeleteRaRdCol = true;
                num++;
            }

            //无论怎么删除，要么全删，要么只删瀑布图指标
            if (colNoList.Count > 0)
            {
                // All three views delete the same columns, so they stay aligned.
                tableChart.DeleteColumn(delteColumnList, deleteIndList);
                statisticsChart.DeleteColumn(deleteIndexList, colNoList);
                groupStatisticChart.DeleteColumn(deleteIndexList, colNoList);
            }

            // Waterfall data is updated and the table refilled even when nothing was deleted.
            UpdateRaRdData();
            FillData(true, false);

            return (isDeleteRaRdCol);
        }

        /// <summary>
        /// 清除所有条件
        /// </summary>
        public void ClearAllCondition()
        {
            try
            {
                // The back-analysis conditions are cleared first, then every waterfall column is
                // removed.
                backAnalysisContainer.ClearCondition();
                List<RaRdExpress> rardExpressList = new List<RaRdExpress>();
                // isClearAll true ignores the filter's list, so no column is kept and the returned
                // list is discarded.
                ClearCondition(true, ref rardExpressList);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region BackAnalysisContainer 事件
        /// <summary>
        /// 填充瀑布图数据
        /// </summary>
        /// <param name="col"></param>
        /// <param name="colIndex">大表colIndex</param>
        /// <param name="visibleColIndex"></param>
        private void FillRaRdColumn(CyviRa col, int colIndex, int visibleColIndex)
        {
            // Errors are logged; cells already written keep their new values.
            try
            {
                // 当前大表此大表不显示
                if (stockFilterHelper.DictFilter.Count > 0
                    && filterStockCodeList.Count == 0) return;
                // 行情数据
                if (!(col.Tag is RaRdExpress)) return;
                // The index is recorded before the data check, so statistics can place the column
                // even when it has no data yet.
                colIndexColNoRaRdDcit[colIndex] = col.ColumnNumber; // 记录瀑布图colIndex,colNo信息
                // Without stored data for this column the cells are left as they are.
                if (colNoRaRdDataDict == null || !colNoRaRdDataDict.ContainsKey(col.ColumnNumber)) return; // 筛选结果返回结果有误
                Dictionary<string, double> dictData = colNoRaRdDataDict[col.ColumnNumber];
                if (dictData.Count > 0)
                {
                    // Walks lastRowIndex − firstRowIndex rows of rowList; example: 10 and 30 give
                    // 20 rows.
                    for (int i = 0; i < lastRowIndex - firstRowIndex; i++)
                    {
                        // Stops at the first row too short to hold the target cell.
                        if (visibleColIndex > rowList[i].CellList.Count - 1)
                        {
                            break;
                        }
                        // The stock code is read from cell 1 of each row, and rows without a code
                        // are skipped.
                        string stockCode = rowList[i].CellList[1].CellValue;

                        if (string.IsNullOrEmpty(stockCode)) continue;

                        // Codes absent from the data get an empty string, so old values are
                        // overwritten.
                        string value = "";
                        if (dictData.ContainsKey(stockCode))
                        {
                            value = dictData[stockCode].ToString() ?? "";
                        }

                        rowList[i].CellList[visibleColIndex].CellValue = value;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 瀑布图
        /// </summary>
        /// <param name="col"></param>
        private void GetRaRdData(CyviRa col)
        {
            Dictionary<string, double> dictData = null;
            RaRdExpress rr = col.Tag as RaRdExpress;
            Dictionary<string, IndicatorEntity> dictIndId = new Dictionary<string, IndicatorEntity>();
            // Builds "#colNo" keys to the indicators of the columns the expression uses; columns
            // no longer in the table are skipped.
            foreach (int colNo in rr.ColNoIndDict.Keys)
            {
                CyviRa realCol = this.tableChart.ColumnList.Find(t => t.ColumnNumber == colNo);
                if (realCol == null) continue;
                // indicatorColNoDict must hold every such column, otherwise this lookup throws.
                dictIndId["#" + colNo.ToString()] = indicatorColNoDict[realCol.ColumnNumber];
            }
            // An empty null-type map is used unless the column's Data already holds one.
            Dictionary<string, NullValueType> nullTypeDict = new Dictionary<string, NullValueType>();
            if (col.Data is Dictionary<string, NullValueType>)
                nullTypeDict = col.Data as Dictionary<string, NullValueType>;
            // The filtered codes are used when a filter produced any, otherwise all codes.
            List<string> comCodeList = filterStockCodeList.Count > 0 ? filterStockCodeList : stockCodeList;
            dictData = CustomerIndicatorDataHelper.Intance.GetRaRdData(browserMode, rr.ColumnNoExpress, dictIndId, GetCodeDict(comCodeList), nullTypeDict);
            // Stored per column number, where FillRaRdColumn and the waterfall statistics read it.
            colNoRaRdDataDict[col.ColumnNumber] = dictData;
        }

        /// <summary>
        /// 新增并填充瀑布图列
        /// </summary>
        /// <param name="raRdList"></param>
        /// <param name="nullTypeDict"></param>
        private void BackAnalysisContainer_AddRaOrRdColumn(List<RaRdExpress> raRdList, Dictionary<string, NullValueType> nullTypeDict)
        {
            try
            {
                // Stored first because ClearCondition reads RaRdList and NullTypeDict from
                // rankFilter.
                rankFilter.RaRdList = raRdList;
                rankFilter.NullTypeDict = nullTypeDict;
                List<RaRdExpress> list = new List<RaRdExpress>();
                // Keeps waterfall columns whose headers match the new results and collects their
                // expressions into list.
                bool isDeleateRaRdCol = ClearCondition(false, ref list);

                //根据筛选结果判断是新增瀑布图指标还是筛选已有的瀑布图指标
                //没有筛选出瀑布图指标，就什么都不做
                if (raRdList != null)
                {
                    foreach (RaRdExpress rr in raRdList)
                    {
                        // list holds the same objects taken from raRdList, so Contains finds the
                        // ones already shown.
                        if (list.Contains(rr))
                            continue;

                        // 新增并填充瀑布图列
                        CyviRa col = tableChart.AddColumn(rr.Header);
                        // The new column is an indicator-value column whose column menu is
                        // disabled.
                        col.DataType = DataType.IndicatorValue;
                        col.ColMenu.IsForbidden = true;
                        col.Tag = rr;
                        col.Data = nullTypeDict;
                        // Cells are only filled when rows exist; otherwise the column starts
                        // empty.
                        if (rowList != null && rowList.Count > 0)
                        {
                            // The target cell is the last cell of a row when the table has more
                            // columns than cells, else the last column. Example: 12 cells and 15
                            // columns give 11; 12 cells and 10 columns give 9.
                            int operateColIndex = rowList[0].CellList.Count;
                            int visibleColIndex = tableChart.ColumnList.Count > operateColIndex
                                                      ? operateColIndex - 1
                                                      : tableChart.ColumnList.Count - 1;
                            // Data must be computed before the fill reads colNoRaRdDataDict.
                            GetRaRdData(col);
                            FillRaRdColumn(col, tableChart.ColumnList.Count - 1, visibleColIndex);
                        }

                        // 统计新增瀑布图列
                        statisticsChart.AddColumn(col, tableChart.HsMovingWitdh);
                        // The statistics panel gets the new column along with the table's
                        // HsMovingWitdh; the group panel gets only the column.
                        groupStatisticChart.AddColumn(col);

                        // Any added column counts as a change, so the scroll bar is updated below.
                        isDeleateRaRdCol = true;
                    }
                    // Called once after all additions.
                    SetColIndexForRaRdColumn();
                }

                // 如果大表瀑布图指标未删除，则不需要显示水平滚动条
                if (!isDeleateRaRdCol)
                {
                    //表格充满的时候，不需要more，清空条件后，还是需要more
                    StaticalRaRd();
                    // Both branches recompute waterfall statistics and refill the table; only this
                    // one skips the scroll bar update.
                    FillData(true, false);
                    return;
                }
                // Reached only with isDeleateRaRdCol true, so the scroll bar is shown.
                tableChart.SetHScrollBar(isDeleateRaRdCol);
                StaticalRaRd();
                FillData(true, false);
            }
            catch (Exception ex)
            {
                // Errors in clearing, adding or filling are logged and the handler returns
                // normally.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
