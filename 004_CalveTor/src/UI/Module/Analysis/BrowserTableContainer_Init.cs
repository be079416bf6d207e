/*
 * Manages a block and stock browsing table: it imports history templates, moves rank-filter column
 * references, handles favourite indicators, reacts to live quote pushes and turns columns into
 * tree nodes. In block mode, HistoryFormTemplate matches each indicator code to a node in
 * nodeDict, stores that node's path in tableChart.HistoryCodeList, refreshes each indicator's
 * CustomerId from the data core and passes everything to blockHistory. Quote pushes enter through
 * RefreshQuoteData, which keeps the changed codes in updateStockIndCodeList for
 * OperatorQuoteIndData. That method recomputes calculated indicators on a pool thread, refreshes
 * top/bottom filters or re-sorts the rows, and starts quoteBackgroundTimer. When the timer fires,
 * QuoteBackgroundTimer_Elapsed clears the highlighted cell backgrounds again. Most public entry
 * points catch exceptions and log them instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using EmCore.Utils;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.BackAnalysis;
using CalveTor.UI.Module.FilterManager;

namespace CalveTor.UI.Module.Analysis
{
    public partial class BrowserTableContainer : ChartBase
    {

        #region 把模板转换成数据中心数据格式（共用方法）

        /// <summary>
        /// 把模板转换成数据中心数据格式（板块）
        /// </summary>
        /// <param name="ht">数据对象（指标 证券等等）</param>
        public void HistoryFormTemplate(Hashtable ht)
        {
            try
            {
                // Only block browsing uses history templates, so in any other mode the call does
                // nothing.
                if (browserMode != BrowserType.Block) return;

                // 指标对象
                Dictionary<string, List<IndicatorEntity>> indicatorDictionary = null;
                // 证券对象
                Dictionary<string, List<StockEntity>> stockDictionary = null;

                // The stock dictionary is read only when the History key is present; if
                // HistoryStockInfo is missing or holds another type, it stays null and is passed
                // on as null.
                if (ht.ContainsKey(ModuleDataType.History))
                {
                    indicatorDictionary = ht[ModuleDataType.History] as Dictionary<string, List<IndicatorEntity>>;
                    stockDictionary = ht[ModuleDataType.HistoryStockInfo] as Dictionary<string, List<StockEntity>>;
                }

                // With no indicators nothing is imported, so HistoryCodeList and blockHistory stay
                // untouched.
                if (indicatorDictionary == null || indicatorDictionary.Count == 0) return;

                Dictionary<string, string> blockDictionary = new Dictionary<string, string>();

                // 通过Code获取板块ID
                foreach (string code in indicatorDictionary.Keys)
                {
                    string blockName = "";
                    string nodePath = "";

                    // Linear search for the first node whose Code matches: the key is stored as
                    // the node path in HistoryCodeList, while blockDictionary maps the code to the
                    // node's display text.
                    foreach (string key in this.nodeDict.Keys)
                    {
                        if (this.nodeDict[key].Code != code) continue;
                        nodePath = key;
                        blockName = this.nodeDict[key].Text;
                        break;
                    }

                    // Codes with no matching node, or whose node has empty text, are skipped here,
                    // but their indicators stay in indicatorDictionary with their old CustomerId
                    // and still reach AddIndicatorFormTemplate.
                    if (string.IsNullOrEmpty(blockName)) continue;

                    blockDictionary[code] = blockName;

                    if (this.tableChart.HistoryCodeList == null)
                        this.tableChart.HistoryCodeList = new List<string>();

                    // The path list holds at most six entries and no duplicates; with five entries
                    // one more new path is added and later ones are dropped, though their blocks
                    // still go into blockDictionary.
                    if (!this.tableChart.HistoryCodeList.Contains(nodePath) && this.tableChart.HistoryCodeList.Count < 6)
                        this.tableChart.HistoryCodeList.Add(nodePath);

                    // Every indicator under a resolved code gets the CustomerId the data core
                    // computes for it.
                    indicatorDictionary[code].ForEach(t => t.CustomerId = Data.DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(t));
                }

                // The batch holds only the codes that were resolved to a node above.
                this.BatchAddHistory(blockDictionary,false);
                string id = "";

                // The history id is optional: it stays empty when the key is absent and becomes
                // null when the stored value is not a string.
                if (ht.ContainsKey("historyid"))
                    id = ht["historyid"] as string;

                blockHistory.AddIndicatorFormTemplate(indicatorDictionary, stockDictionary, id);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a bad template leaves the earlier steps
                // applied and skips the rest.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 从筛选模板设置模板标示符
        /// </summary>
        private void SetTemplateIndId()
        {
            // Refreshes the CustomerId of each filter indicator and of the components one level
            // inside a custom indicator; deeper nesting is not walked here.
            if (this.stockFilterHelper.FilterDict != null)
            {
                foreach (string tempStr in this.stockFilterHelper.FilterDict.Keys)
                {
                    IndicatorEntity indicator = this.stockFilterHelper.FilterDict[tempStr].Indicator;
                    indicator.CustomerId = Data.DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);

                    if (indicator.CustomIndicator != null)
                    {
                        foreach (IndicatorEntity tempInd in indicator.CustomIndicator.IndicatorList)
                        {
                            tempInd.CustomerId = Data.DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(tempInd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 分组统计模板
        /// </summary>
        /// <param name="gs">分组统计模板</param>
        private void OpenGroupStatisFormTemplate(GroupStatisEntity gs)
        {
            if (this.OpenGroupStatisUI != null)
                this.OpenGroupStatisUI(gs);
        }
	
        /// <summary>
        /// 判断是否包含运算符
        /// </summary>
        /// <param name="str">运算式</param>
        /// <returns>true:有  false:没有</returns>
        private bool IsHasOperator(string str)
        {
            // Plain case-sensitive substring test: "A-B" or "FLOOR" returns true because of "-"
            // and "OR", while "a or b" returns false.
            if (!str.Contains("+") && !str.Contains("-") && !str.Contains("*") && !str.Contains("/") && !str.Contains("<") &&
                        !str.Contains("<=") && !str.Contains(">") && !str.Contains(">=") && !str.Contains("OR") && !str.Contains("=") &&
                        !str.Contains("CONTAIN") && !str.Contains("NOTCONTAIN") )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 模板排名筛选
        /// </summary>
        /// <param name="oldColNo">原始列号</param>
        /// <param name="colNumber">现有列号</param>
        /// <param name="isRankFilter">是否排名筛选</param>
        private void TempalteRankFilter(int oldColNo, int colNumber, ref bool isRankFilter)
        {
            // Column references use the form "#" plus the column number; isRankFilter is only ever
            // set to true here, so a caller can pass the same flag for several columns and read
            // whether any of them touched a rank filter.
            if (this.rankFilter == null)
                return;

            string oldColumnNo = "#" + oldColNo;

            // Example: with oldColNo 3 and colNumber 7 the null-value setting under "#3" moves to
            // "#7", and any existing "#7" entry is overwritten.
            if (this.rankFilter.NullTypeDict != null && this.rankFilter.NullTypeDict.ContainsKey(oldColumnNo))// 修改排名筛选中的空值列号
            {
                NullValueType nvType = this.rankFilter.NullTypeDict[oldColumnNo];
                this.rankFilter.NullTypeDict.Remove(oldColumnNo);
                this.rankFilter.NullTypeDict["#" + colNumber] = nvType;
                isRankFilter = true;
            }

            if (this.rankFilter.RaRdList != null)
            {
                foreach (RaRdExpress rrExpress in this.rankFilter.RaRdList)
                {
                    if (rrExpress.ColNoIndDict != null && rrExpress.ColNoIndDict.ContainsKey(oldColNo))
                    {
                        var colInd = rrExpress.ColNoIndDict[oldColNo];
                        rrExpress.ColNoIndDict.Remove(oldColNo);
                        // The indicator stored for the old column number moves to the new column.
                        rrExpress.ColNoIndDict[colNumber] = colInd;
                        isRankFilter = true;

                        // Contains is only a quick pre-test: for "#1" it also passes on a text
                        // holding just "#12", and the regex then leaves that text unchanged.
                        if (rrExpress.ColumnNoExpress.Contains(oldColumnNo))
                        {
                            // Only whole column references are rewritten, so "#1" does not
                            // match inside "#12".
                            rrExpress.ColumnNoExpress = Regex.Replace(rrExpress.ColumnNoExpress, Regex.Escape(oldColumnNo) + @"(?!\d)", "#" + colNumber);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 刷新横向滚动条的位置
        /// </summary>
        /// <param name="pos">位置</param>
        public void SetHScrollBarPostion(int pos)
        {
            // Keeps the main table, the statistics row and the group statistics chart at the same
            // horizontal position; the last two are optional.
            this.tableChart.SetHScrollBarPostion(pos);
            if (this.statisticsChart != null) this.statisticsChart.HsMovingWidth = pos;
            if (this.groupStatisticChart != null) this.groupStatisticChart.SetHScrollBarPostion(pos);
        }

        #endregion

        #region 回测对比区域

        /// <summary>
        /// 隐藏后筛选区域
        /// </summary>
        public void HideFilterCommunity()
        {
            // The filter UI is created on first use in every mode, but only Stock mode goes on to
            // hide its filter area.
            if (backAnalysisContainer == null) IniFilterUI();

            if (this.browserMode != BrowserType.Stock) return;

            backAnalysisContainer.HideFilterCommunity();
        }

        #endregion

        #region  获取需要拿来计算指标的数据

        /// <summary>
        /// 获取需要的计算的指标公式字符串
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, IndicatorEntity> GetIndDictForCalculation()
        {
            // The first frozenColumnCount positions are skipped; keys are column numbers, not list
            // positions, and columns without an indicator entry are left out.
            Dictionary<int, IndicatorEntity> indDict = new Dictionary<int, IndicatorEntity>();

            for (int i = this.frozenColumnCount; i < this.tableChart.ColumnList.Count; i++)
            {
                Table.CyviRa column = this.tableChart.ColumnList[i];

                if (!this.indicatorColNoDict.ContainsKey(column.ColumnNumber)) continue;

                indDict[column.ColumnNumber] = this.indicatorColNoDict[column.ColumnNumber];

            }

            return indDict;
        }

        #endregion

        #region 我的收藏

        /// <summary>
        /// 收藏指标
        /// </summary>
        /// <param name="isCollect">是否收藏</param>
        /// <param name="categoryCodeList">指标分类编码列表</param>
        public void CollectIndStatus(bool isCollect,List<string> categoryCodeList)
        {
            // Only unfrozen columns backed by an indicator whose code is in categoryCodeList are
            // changed.
            foreach (Table.CyviRa column in this.tableChart.ColumnList)
            {
                if (column.Frozen || !this.indicatorColNoDict.ContainsKey(column.ColumnNumber)) continue;

                IndicatorEntity indicator = this.indicatorColNoDict[column.ColumnNumber];

                if (!categoryCodeList.Contains(indicator.IndicatorCode))
                    continue;

                // When collecting, a code already in collectedIndicatorCodeList is skipped so the
                // helper is not run again; when removing, the code leaves the local list before
                // the shared helper runs.
                if (isCollect)
                {
                    if (this.collectedIndicatorCodeList.Contains(indicator.IndicatorCode))
                        continue;
                }
                else
                {
                    if (this.collectedIndicatorCodeList.Contains(indicator.IndicatorCode))
                        this.collectedIndicatorCodeList.Remove(indicator.IndicatorCode);
                }

                TableNew.FunctionHelper.CollectIndicatorOperate(this.browserMode, this.tableChart, isCollect, indicator);
            }

            // One repaint after all columns have been processed.
            this.tableChart.Refresh();
        }
        #endregion

        #region  获取排名筛选的列和表头

        /// <summary>
        /// 根据列号返回相对应的表头
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, string> GetRaRdHeader()
        {
            // A column counts here when its Tag holds a RaRdExpress; the result maps its column
            // number to its header text.
            Dictionary<int, string> raRdDict = new Dictionary<int, string>();

            foreach (Table.CyviRa tempColumn in this.tableChart.ColumnList)
            {
                if (tempColumn.Tag is RaRdExpress)
                {
                    raRdDict[tempColumn.ColumnNumber] = tempColumn.Header;
                }
            }

            return raRdDict;
        }

        #endregion

        #region  设置专家交流、短线精灵的当前页

        /// <summary>
        /// 设置专家交流、短线精灵的当前页
        /// </summary>
        public void SetCurrentPage()
        {
            // A height above zero is used as the visibility test for the back-analysis panel.
            if (this.backAnalysisContainer != null && this.backAnalysisContainer.Height > 0)
                this.backAnalysisContainer.SetCurrentTabPage();
        }
        #endregion

        #region  刷新实时行情数据

        /// <summary>
        /// 刷新实时行情数据
        /// </summary>
        /// <param name="chartId"></param>
        /// <param name="updateStockCodeIndCodeList"></param>
        public void RefreshQuoteData(uint chartId, List<string> updateStockCodeIndCodeList)
        {
            try
            {
                // Pushes for other charts arrive through the same entry point; only the one
                // matching this table's ChartID is handled.
                if (chartId != this.tableChart.ChartID) return;

                // The changed codes are kept in a field for OperatorQuoteIndData, which sets it
                // back to null when done.
                this.updateStockIndCodeList = updateStockCodeIndCodeList;

                OperatorQuoteIndData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：刷新实时行情数据 " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 处理实时行情数据
        /// </summary>
        private void OperatorQuoteIndData()
        {
            try
            {
                bool isHasQuoteIndicator = false;

                // Only the visible range firstColIndex..lastColIndex decides whether a push
                // matters; if no visible column is a quote indicator, nothing is recalculated,
                // re-sorted or highlighted.
                for (int i = this.firstColIndex; i <= this.lastColIndex; i++)
                {
                    Table.CyviRa column = this.tableChart.ColumnList[i];
                    if (!column.IsQuotesIndicator) continue;
                    isHasQuoteIndicator = true;
                    break;
                }

                #region 计算指标
                List<IndicatorEntity> cusIndList = new List<IndicatorEntity>();

                if (isHasQuoteIndicator)
                {
                    // Once a push matters, calculated and customer indicators fed by quotes are
                    // gathered from all unfrozen columns, not just the visible ones.
                    for (int i = this.frozenColumnCount; i < this.tableChart.ColumnList.Count; i++)
                    {
                        Table.CyviRa column = this.tableChart.ColumnList[i];

                        if (!column.IsQuotesIndicator) continue;

                        if (!column.IsCalculateIndicator && !column.IsCustomerIndicator) continue;

                        cusIndList.Add(this.indicatorColNoDict[column.ColumnNumber]);
                    }

                    if (cusIndList.Count > 0)
                    {
                        // 创建线程
                        ThreadPool.QueueUserWorkItem(
                            callBack =>
                            {
                                Data.DataCore.DataCore.CreateInstance().OperatorCustomerIndicatorData(
                                    browserMode, cusIndList, GetAllRequestCode(), nodeDict, selfDict);

                            });
                    }
                }
                #endregion

                #region 更新TOP50

                if (isHasQuoteIndicator)
                {
                    // isQuotePush marks the following refresh as driven by quotes and is set back
                    // to false at the end of this block.
                    this.isQuotePush = true;
                    if (this.stockFilterHelper != null && this.stockFilterHelper.DictFilter != null &&
                        this.stockFilterHelper.DictFilter.Count > 0)
                    {
                        foreach (StockFilter filter in this.stockFilterHelper.DictFilter.Values)
                        {
                            // Top and bottom filters keep a threshold taken from current values,
                            // so it is recomputed from the fresh quotes; a null result is stored
                            // as an empty string.
                            if (filter.IsTop || filter.IsBottom)
                            {
                                object topValue = Data.DataCore.DataCore.CreateInstance().GetTopValue(this.browserMode,
                                    filter.TopNum, GetCodeDict(),
                                    filter.IndicatorId, filter.IsTop);

                                filter.TopDoubleString = topValue == null ? "" : topValue.ToString();
                            }
                        }

                        this.SetFilterRowCount();
                    }
                    else
                    {
                        // Without filters, the current sort is applied again when a sort column
                        // exists (index above -1), and then the rows are refilled.
                        int sortColNo = GetSortColumnIndex();

                        if (sortColNo > -1) SortColumn(this.sortCol, sortColNo);

                        FillData(true);
                    }

                    if (this.groupstatisticsHeight > 0) this.groupStatisticChart.UpdateData();

                    this.isQuotePush = false;
                }

                #endregion

                #region 实时行情差异背景色
                // 追加定时器显示
                if (isHasQuoteIndicator &&
                    this.quoteBackgroundCellList != null && this.quoteBackgroundCellList.Count > 0)
                    this.quoteBackgroundTimer.Start();
                #endregion

                // Clearing the field marks the push as consumed.
                this.updateStockIndCodeList = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：刷新实时行情数据 " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region  刷新回测统计数据列表
        /// <summary>
        /// 刷新回测统计数据列表
        /// </summary>
        public void RefreshTestAnalysis()
        {
            if (this.backAnalysisContainer != null)
                this.backAnalysisContainer.RefreshTestAnalysis();
        }

        /// <summary>
        /// 定时器 显示行情差异的背景色
        /// </summary>
        private void QuoteBackgroundTimer_Elapsed(object sender, global::System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // The timer is stopped first so the highlight is cleared once per push;
                // OperatorQuoteIndData starts it again.
                this.quoteBackgroundTimer.Stop();

                if (this.quoteBackgroundCellList == null || this.quoteBackgroundCellList.Count == 0)
                    return;

                foreach (Table.EllaDex tempCell in this.quoteBackgroundCellList)
                {
                    // Clearing QuoteBackground removes the change colour from each cell, but the
                    // cell list itself is not emptied here.
                    tempCell.QuoteBackground = null;
                }

                this.tableChart.Refresh();
            }
            catch (Exception exp)
            {
                //文件日志
                LogUtility.LogTableMessage("数据中心：" + exp.Message + exp.StackTrace);
            }
        }
        #endregion

        #region  刷新实时行情数据

        /// <summary>
        /// 刷新实时行情数据
        /// </summary>
        public void UpdateDecPlateForUi()
        {
            try
            {
                // Refills the main table first, then refreshes each optional panel only while it
                // is visible.
                FillData();

                if (SequenceUIVisible)
                {
                    this.timeDataChart.RefreshData();
                }
                if (BondsInUIVisible)
                {
                    this.bondsInChart.RefreshData(null, "");
                }
                if (GroupStatisticUIVisible)
                {
                    this.groupStatisticChart.RefreshData();
                }

                if (this.blockHistory != null && this.blockHistory.Height > 0)
                {
                    this.blockHistory.RefreshData();
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 转换成Node对象

        /// <summary>
        /// 转换成Node对象
        /// </summary>
        /// <param name="id">节点ID</param>
        /// <returns>指标 信息</returns>
        public List<CalveTor.UI.Module.Analysis.BlockBrowser.Node> IndicatorToNode(string id, int depth) 
        {
            // Builds one node for each unfrozen plain indicator column; calculated and customer
            // indicator columns are excluded.
            List<CalveTor.UI.Module.Analysis.BlockBrowser.Node> list = new List<CalveTor.UI.Module.Analysis.BlockBrowser.Node>();

            for (int i = 0; i < this.tableChart.ColumnList.Count; i++)
            {
                Table.CyviRa column = this.tableChart.ColumnList[i];

                if (column.Frozen || column.IsCalculateIndicator || column.IsCustomerIndicator)
                    continue;

                string Tag = "";

                if (column.ParamContext != null && column.ParamContext.Count > 0)
                {
                    for (int j = 0; j < column.ParamContext.Count; j++)
                    {
                        string tempString = column.ParamContext[j];

                        // The first parameter containing the unit marker gives the Tag with the
                        // marker removed, so "[单位]元" becomes "元"; columns without one get an empty
                        // Tag.
                        if (tempString.Contains("[单位]"))
                        {
                            Tag = tempString.Replace("[单位]", "");
                            break;
                        }
                    }
                }

                // Id is the column number as text, so a checked node can be mapped back to its
                // column; OtherId holds the indicator id, and Pid and Depth place the node under
                // the given parent.
                CalveTor.UI.Module.Analysis.BlockBrowser.Node node = new BlockBrowser.Node()
                {
                    Id = column.ColumnNumber.ToString(),
                    Text = column.Header,
                    ChildNodeList = new List<CalveTor.UI.Module.Analysis.BlockBrowser.Node>(),
                    Tag = Tag,
                    Pid = id,
                    IsShowCheckBox = true,
                    Depth = depth,
                    OtherId = column.IndicatorId
                };

                list.Add(node);
            }

            return list;
        }
        #endregion
    }
}
