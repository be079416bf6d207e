/*
 * Serves as a facade between table and browser screens and the indicator data core. It loads saved
 * templates into DataTemplate objects and assigns each indicator its CustomerId. It turns template
 * indicators into batched system or reference requests on the shared connection singleton, and
 * sends each batch's reply back to the caller under the caller's request id. It also reads and
 * formats indicator values, runs stock filters, and opens browser pages. The instance keeps its
 * own message-id lists, so it only reacts to replies to its own requests. A static counter of live
 * instances decides when Dispose may also release process-wide resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CalveTor.Global;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using static CalveTor.Data.Define.CommonEnumerators;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.IndexMgr;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.FilterManager;
using EmCore.Utils;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.UI.Module.Parameter;
using DataCore = CalveTor.Data.DataCore;

namespace CalveTor.DataInterface
{
    /// <summary>
    /// Each instance is tied to one BrowserType, which picks template lookups, formats and request
    /// kinds. The constructor subscribes to two singleton events, so every instance must be
    /// disposed or those singletons keep it alive and keep calling its handlers.
    /// </summary>
    public class DataCenterService : IDisposable
    {
        /// <summary>
        /// 找不到则国际化后的-
        /// </summary>
        private const string defaultString = "--";
        /// <summary>
        /// Set once in the constructor; every lookup, format call and page choice below branches on
        /// it.
        /// </summary>
        private BrowserType browser_type;

        /// <summary>
        /// Holds only the last system packet built by RequestIndicatorData; each new request
        /// overwrites it, and replies are matched through the id lists, not through this field.
        /// </summary>
        private IndicatorDataPacket indicatorDataPacket = null;
        /// <summary>
        /// Same as indicatorDataPacket, but for reference-indicator packets.
        /// </summary>
        private RefIndicatorDataPacket refIndicatorDataPacket = null;

        /// <summary>
        /// MsgIds of system-indicator packets still waiting for a reply; the receive handler
        /// ignores any packet whose MsgId is not listed here.
        /// </summary>
        private List<int> _indicatorIdTList = null;
        /// <summary>
        /// MsgIds of reference-indicator packets still waiting for a reply, checked in the same
        /// way.
        /// </summary>
        private List<int> _refIndicatorIdList = null;

        /// <summary>消息Id列表(以调用RequestData时记录ID,用来区分多次调用数据中心数据报错)</summary>
        private Dictionary<uint,List<int>> requestIdMsgIdDict = null;
        /// <summary>
        /// Chart ids sent through ModifyIndicatorParameter whose generated entities have not
        /// arrived yet; other charts' results are ignored.
        /// </summary>
        private List<uint> modifyParamIdList = null;
        /// <summary>
        /// Caches the numeric format string per CustomerId for GetQuoteIndicatorFormatValue; an
        /// entry is computed once and kept for the life of this instance.
        /// </summary>
        private Dictionary<int, string> quoteIndFormatDict = null;

        /// <summary>
        /// Counts live instances across the process: the constructor adds one and Dispose subtracts
        /// one. Shared teardown in Dispose runs only when this falls to zero or below.
        /// </summary>
        public static int index = 0;

        /// <summary>
        /// 数据返回事件
        /// </summary>
        public event DataPacketReceivedHandler DataPacketReceived;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="browserType"></param>
        public DataCenterService(BrowserType browserType)
        {
            // Stored before any request or template call so that they all use the same browser
            // type.
            browser_type = browserType;
            // The connection manager is a shared singleton that raises replies for every sender,
            // which is why the handler filters by MsgId.
            ConnectManager.CreateInstance().DataPacketReceived += new EventHandler<DataPacketEventArgs>(DataCenterService_DataPacketReceived);
            //自定义指标参数生成id后,请求返回
            DataCore.DataCore.CreateInstance().CustomerIndicatorEntityGenerated += new EventHandler<IndicatorEntityEventArgs>(DataCenterService_CustomerIndicatorEntityGenerated);

            // All collections are created here and set to null in Dispose, so calling members
            // after Dispose fails on null.
            _indicatorIdTList = new List<int>();
            _refIndicatorIdList = new List<int>();
            requestIdMsgIdDict = new Dictionary<uint, List<int>>();
            modifyParamIdList = new List<uint>();
            quoteIndFormatDict = new Dictionary<int, string>();
            // Resets before incrementing so the counter cannot overflow; after a reset the count
            // no longer matches the number of live instances.
            if (index == int.MaxValue) index = 0;
            index++;
        }

        #region 在getTemplate之前没有对NodeData的任何绘图等操作
        /// <summary>
        /// Returns the template tree for this browser type straight from the index manager, with no
        /// per-node changes.
        /// </summary>
        public List<NodeData> GetTemplateTree()
        {
            // The list comes back as IndexDataManager returns it; this method neither copies nor
            // filters it.
            return IndexDataManager.Instance.GetTemplateDataList(browser_type);
        }

        #endregion

        #region 在getTemplate之后过滤之前对NodeData进行绘图操作
        /// <summary>
        /// 获取模板
        /// </summary>
        /// <param name="id"></param>
        /// <param name="mark"></param>
        /// <returns></returns>
        public DataTemplate GetTemplate(string id, int mark)
        {
            // A mark of 5 selects the system-template lookup and loading path. The mark is also
            // copied into the result, so UpdateUseStatus can repeat the same lookup later.
            bool isSys = mark == 5;

            CalveTor.Global.Template templateBean = CollectIndicator.Intance.GetTemplate(browser_type, id, isSys);
            if (templateBean == null) return null;

            // Name, description and url come from the stored template bean. The indicator and
            // filter fields are filled in below and stay unset if loading throws.
            DataTemplate dataTemplate = new DataTemplate { TemplateId = id, TemplateName = templateBean.Name, Desc = templateBean.ModelDes,
                Url = templateBean.Url, Mark = mark };

            try
            {
                List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
                // Keyed by IndicatorCode, so quote indicators that share a code keep only the last
                // one seen.
                Dictionary<string, IndicatorEntity> quoteIndDict = new Dictionary<string, IndicatorEntity>();
                CollectIndicator.IndicatorType type = isSys ? CollectIndicator.IndicatorType.SystemTemplate : CollectIndicator.IndicatorType.Template;

                // Block-sequence browsers read template data through their own loader; all other
                // types pass the file name, format flags and old code file to GetTemplateData.
                Hashtable dataHt = browser_type == BrowserType.BLOCKSEQUENCE ? UserTemplate.Instance.GetTemplateDataForBlock(templateBean.DataFile)
                    : UserTemplate.Instance.GetTemplateData(templateBean.DataFile, templateBean.IsNew, type == CollectIndicator.IndicatorType.SystemTemplate,
                    templateBean.IsFromStockFilter, templateBean.OldCodeFile);
                // If the loaded table has no indicator list, this is null and the foreach below
                // throws; the catch logs it and IndicatorList stays unset.
                List<IndicatorEntity> list = dataHt[ModuleDataType.IndicatorEntity] as List<IndicatorEntity>;
                // Falls back to an empty list, so PcList is never null once this line runs.
                dataTemplate.PcList = dataHt[ModuleDataType.StockCategoryCode] as List<string> ?? new List<string>();

                // Maps "#" plus FilterKey to its entity, for example FilterKey 3 gives key "#3".
                // Filter entries are looked up by these same keys further down.
                Dictionary<string, IndicatorEntity> colNoIndDict = new Dictionary<string, IndicatorEntity>();
                // Nested indicators of a custom indicator are registered before the custom
                // indicator itself. If both use the same FilterKey, the outer entity wins.
                foreach (IndicatorEntity ind in list)
                {
                    indicatorList.Add(ind);
                    if (ind.CustomIndicator == null)
                    {
                        if (ind.IsQuoteIndicator)
                            quoteIndDict[ind.IndicatorCode] = ind;
                    }
                    else
                    {
                        if (ind.CustomIndicator.IndicatorList != null)
                        {
                            // Parameters are set before SetIndicatorId, so the nested ids are
                            // computed from the updated parameters.
                            CustomerIndicatorDataHelper.Intance.SetIndicatorParam(ind);
                            this.SetIndicatorId(ind.CustomIndicator.IndicatorList, ref quoteIndDict, ref colNoIndDict);
                        }
                    }
                    // Every top-level indicator, custom or not, gets its id here. RequestData and
                    // the value getters later key their data by this id.
                    ind.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(ind);
                    colNoIndDict["#" + ind.FilterKey] = ind;
                }
                dataTemplate.IndicatorList = indicatorList;
                dataTemplate.QuoteIndicatorList = quoteIndDict;

                List<IndicatorEntity> filterIndicatorList = new List<IndicatorEntity>();
                Dictionary<string, string> filterIndIdDict = new Dictionary<string, string>();
                StockFilterHelper filterHelper = dataHt.ContainsKey(ModuleDataType.Filter) ? dataHt[ModuleDataType.Filter] as StockFilterHelper : null;
                // Filter processing runs only when the template carries a helper with at least one
                // filter entry; otherwise FilterIndicatorList stays empty and FilterHelper may be
                // null.
                if (filterHelper != null && filterHelper.DictFilter.Count > 0)
                {
                    // Full-width parentheses in the saved expression are swapped for ASCII ones in
                    // both Express and ValidExpress, keeping the two in step for the filter
                    // parser.
                    if (filterHelper.Express.Contains("（"))
                    {
                        filterHelper.Express = filterHelper.Express.Replace("（", "(").Replace("）", ")");
                        filterHelper.ValidExpress = filterHelper.ValidExpress.Replace("（", "(").Replace("）", ")");
                    }
                    foreach (string colNo in filterHelper.DictFilter.Keys)
                    {
                        StockFilter sFilter = filterHelper.DictFilter[colNo];

                        // Every filter key must exist in colNoIndDict. A missing key throws
                        // KeyNotFoundException, which stops the remaining filter setup and is
                        // logged by the catch.
                        IndicatorEntity indEntity = colNoIndDict[colNo];
                        // Only plain indicators are added directly, and only once per column.
                        // Custom indicators contribute their sub-indicators through FilterDict
                        // instead.
                        if (indEntity.CustomIndicator == null && !filterIndIdDict.ContainsKey(colNo))
                        {
                            filterIndIdDict[colNo] = colNo;
                            filterIndicatorList.Add(indEntity);
                        }
                        // The filter carries the indicator's CustomerId so that Filter and
                        // GetTopValue can read values under the same id used by the data requests.
                        sFilter.IndicatorId = indEntity.CustomerId;
                        // Marks the template when any filtered column is a quote indicator, which
                        // callers can use to treat such filters apart.
                        if (quoteIndDict.ContainsKey(indEntity.IndicatorCode))
                            dataTemplate.IsFilterHasQuoteIndicator = true;

                        #region 板块筛选指标参数ID
                        // Block filter entries in FilterDict carry their own indicator copy, so
                        // the CustomerId is copied across and the ids of any sub-indicators are
                        // computed fresh.
                        if (filterHelper.FilterDict != null)
                        {
                            if (filterHelper.FilterDict.ContainsKey(colNo))
                            {
                                filterHelper.FilterDict[colNo].Indicator.CustomerId = indEntity.CustomerId;
                                if (filterHelper.FilterDict[colNo].Indicator.CustomIndicator != null)
                                    foreach (IndicatorEntity item in filterHelper.FilterDict[colNo].Indicator.CustomIndicator.IndicatorList)
                                    {
                                        item.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(item);
                                        // Sub-indicators are appended without a duplicate check,
                                        // so one indicator can appear more than once; RequestData
                                        // later removes duplicate ids.
                                        filterIndicatorList.Add(item);
                                    }
                            }
                        }
                        #endregion

                        // A compare filter also needs the compared column's indicator id. The key
                        // is built as "#" plus ComColNo, so it must match a key in colNoIndDict or
                        // the lookup throws.
                        if (sFilter.IsCompareIndicator)
                        {
                            string comColNo = "#" + sFilter.ComColNo;
                            IndicatorEntity comparehIndEntity = colNoIndDict[comColNo];
                            sFilter.CompareIndicatorId = comparehIndEntity.CustomerId;

                            // The same once-per-column rule as for the primary column, shared
                            // through filterIndIdDict, so a column used both ways is added once.
                            if (comparehIndEntity.CustomIndicator == null && !filterIndIdDict.ContainsKey(comColNo))
                            {
                                filterIndIdDict[comColNo] = comColNo;
                                filterIndicatorList.Add(comparehIndEntity);
                            }

                            #region 比较指标板块筛选
                            // This block-filter lookup uses CompareIndicatorNo, while the
                            // colNoIndDict lookup above uses ComColNo.
                            if (filterHelper.FilterDict != null && filterHelper.FilterDict.ContainsKey(sFilter.CompareIndicatorNo))
                            {
                                // The compare entry in FilterDict takes the CustomerId of the
                                // compare indicator comparehIndEntity.
                                filterHelper.FilterDict[sFilter.CompareIndicatorNo].Indicator.CustomerId = comparehIndEntity.CustomerId;
                                if (filterHelper.FilterDict[sFilter.CompareIndicatorNo].Indicator.CustomIndicator != null)
                                    foreach (IndicatorEntity item in filterHelper.FilterDict[sFilter.CompareIndicatorNo].Indicator.CustomIndicator.IndicatorList)
                                    {
                                        item.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(item);
                                        filterIndicatorList.Add(item);
                                    }
                            }
                            #endregion
                        }
                    }
                }
                // Only reached when no exception was thrown; otherwise both filter fields keep
                // their defaults.
                dataTemplate.FilterIndicatorList = filterIndicatorList;
                dataTemplate.FilterHelper = filterHelper;
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so the caller gets a partly built
                // template instead of an exception.
                LogUtility.LogTableMessage("数据中心：CenterService " + ex.Message + ex.StackTrace);
            }

            return dataTemplate;
        }

        #endregion

        /// <summary>
        /// 请求数据
        /// </summary>
        /// <param name="requestId">请求Id</param>
        /// <param name="stockList">股票列表</param>
        /// <param name="indList">指标列表</param>
        /// <param name="filterIndList">筛选指标列表</param>
        public void RequestData(uint requestId, List<StockEntity> stockList, List<IndicatorEntity> indList, List<IndicatorEntity> filterIndList = null)
        {
            // Nothing is sent, and so no DataPacketReceived event fires, when there are no stocks
            // or no indicators.
            if ((stockList.Count == 0 || indList == null) || indList.Count == 0)
                return;

            List<int> commonIndicatorIdList = new List<int>();
            List<int> commonReferIndicatorIdList = new List<int>();

            List<int> filterIndicatorIdList = new List<int>();
            List<int> filterReferIndicatorIdList = new List<int>();

            // Shared by the filter and the general passes, so each CustomerId is requested at most
            // once. An id already requested as a filter indicator is left out of the general
            // lists.
            Dictionary<int, int> existsIdDict = new Dictionary<int, int>();

            List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
            // Copied so that removing filter indicators below does not change the caller's list.
            indicatorList.AddRange(indList);

            if (filterIndList != null && filterIndList.Count > 0)
            {
                //筛选指标一定要剔除公式中不请求的指标(提高第一次请求速度)
                foreach (IndicatorEntity ind in filterIndList)
                {
                    // Removes the first entry equal to the filter indicator from the general list,
                    // so it is sorted only by the filter pass below.
                    indicatorList.Remove(ind);

                    if (ind.CustomIndicator == null)
                    {
                        if (ind.IsQuoteIndicator) continue;
                        // Reference indicators that the data core counts as technical indicators
                        // go to the system list; only the others are sent as reference requests.
                        if (ind.IsReferenceIndicator && !DataCore.DataCore.CreateInstance().IsTechIndicator(ind))
                        {
                            if (!existsIdDict.ContainsKey(ind.CustomerId))
                            {
                                existsIdDict[ind.CustomerId] = ind.CustomerId;
                                filterReferIndicatorIdList.Add(ind.CustomerId);
                            }
                        }
                        else
                        {
                            if (!existsIdDict.ContainsKey(ind.CustomerId))
                            {
                                existsIdDict[ind.CustomerId] = ind.CustomerId;
                                filterIndicatorIdList.Add(ind.CustomerId);
                            }
                        }
                    }
                    else
                    {
                        // For a custom indicator, only its sub-indicators are requested. The
                        // container has no separate request, and its sub-indicators follow the
                        // same quote, reference and system rules.
                        foreach (IndicatorEntity item in ind.CustomIndicator.IndicatorList)
                        {
                            if (item.IsQuoteIndicator) continue;
                            else if (item.IsReferenceIndicator && !DataCore.DataCore.CreateInstance().IsTechIndicator(item))
                            {
                                if (!existsIdDict.ContainsKey(item.CustomerId))
                                {
                                    existsIdDict[item.CustomerId] = item.CustomerId;
                                    filterReferIndicatorIdList.Add(item.CustomerId);
                                }
                            }
                            else
                            {
                                if (!existsIdDict.ContainsKey(item.CustomerId))
                                {
                                    existsIdDict[item.CustomerId] = item.CustomerId;
                                    filterIndicatorIdList.Add(item.CustomerId);
                                }
                            }
                        }
                    }
                }
            }

            // The general pass handles the remaining indicators the same way, and existsIdDict
            // keeps out ids the filter pass has already taken.
            foreach (IndicatorEntity ind in indicatorList)
            {
                if (ind.CustomIndicator == null)
                {
                    if (ind.IsQuoteIndicator) continue;
                    if (ind.IsReferenceIndicator && !DataCore.DataCore.CreateInstance().IsTechIndicator(ind))
                    {
                        if (!existsIdDict.ContainsKey(ind.CustomerId))
                        {
                            existsIdDict[ind.CustomerId] = ind.CustomerId;
                            commonReferIndicatorIdList.Add(ind.CustomerId);
                        }
                    }
                    else
                    {
                        if (!existsIdDict.ContainsKey(ind.CustomerId))
                        {
                            existsIdDict[ind.CustomerId] = ind.CustomerId;
                            commonIndicatorIdList.Add(ind.CustomerId);
                        }
                    }
                }
                else
                {
                    foreach (IndicatorEntity item in ind.CustomIndicator.IndicatorList)
                    {
                        if (item.IsQuoteIndicator) continue;
                        else if (item.IsReferenceIndicator && !DataCore.DataCore.CreateInstance().IsTechIndicator(item))
                        {
                            if (!existsIdDict.ContainsKey(item.CustomerId))
                            {
                                existsIdDict[item.CustomerId] = item.CustomerId;
                                commonReferIndicatorIdList.Add(item.CustomerId);
                            }
                        }
                        else
                        {
                            if (!existsIdDict.ContainsKey(item.CustomerId))
                            {
                                existsIdDict[item.CustomerId] = item.CustomerId;
                                commonIndicatorIdList.Add(item.CustomerId);
                            }
                        }
                    }
                }
            }

            // Filter batches are queued before the general ones, so filter data is requested
            // first.
            if (filterIndicatorIdList.Count > 0)
                RequestDate(requestId,filterIndicatorIdList, stockList, IndicatorType.SystemIndicator);
            if (filterReferIndicatorIdList.Count > 0)
                RequestDate(requestId, filterReferIndicatorIdList, stockList, IndicatorType.RefenceIndcator);

            //指标与筛选指标(板块筛选去重)
            if (commonIndicatorIdList.Count > 0)
                RequestDate(requestId, commonIndicatorIdList, stockList, IndicatorType.SystemIndicator);
            if (commonReferIndicatorIdList.Count > 0)
                RequestDate(requestId, commonReferIndicatorIdList, stockList, IndicatorType.RefenceIndcator);
        }


        /// <summary>
        /// Returns the stock codes that pass the helper's filters. With no helper or no filter
        /// entries, it returns the input list itself. When an exception is thrown it returns an
        /// empty list rather than the input.
        /// </summary>
        public List<string> Filter(List<string> stockList, StockFilterHelper filterHelper)
        {
            if (filterHelper == null || filterHelper.DictFilter.Count == 0)
                return stockList;

            List<string> filteredCodeList = new List<string>();

            try
            {
                #region 过滤掉已退市或者其他原因没有分类的股票
                // Puts the codes into a dictionary, which removes duplicates, for GetTopValue to
                // rank over.
                Dictionary<string, string> existsStockDict = new Dictionary<string, string>();
                foreach (string inCode in stockList)
                {
                    existsStockDict[inCode] = inCode;
                }
                #endregion


                #region 请求完板块排序值(Top)
                System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
                foreach (string colNo in filterHelper.DictFilter.Keys)
                {
                    int col;
                    // Only keys that are numbers after "#" is removed count; for example "#3"
                    // parses to 3, and other keys are skipped.
                    if (int.TryParse(colNo.Replace("#", ""), out col))
                    {
                        StockFilter sFilter = filterHelper.DictFilter[colNo];
                        // Top or bottom filters need a threshold value computed over the current
                        // codes before the helper can compare against it.
                        if (sFilter.IsTop || sFilter.IsBottom)
                        {
                            object topValue = DataCore.DataCore.CreateInstance().GetTopValue(browser_type, sFilter.TopNum, existsStockDict,
                                sFilter.IndicatorId, sFilter.IsTop);
                            // A null threshold is stored as an empty string. The helper's Filter
                            // call then reads this text.
                            sFilter.TopDoubleString = topValue == null ? "" : topValue.ToString();
                        }
                    }
                }
                #endregion

                // Runs on the original stockList, not the deduplicated dictionary, so the result
                // follows the helper's handling of the input order and duplicates.
                filteredCodeList = filterHelper.Filter(browser_type, stockList, null, null, null);
                // Logs the time taken by the threshold lookups and the filter together.
                LogUtility.LogTableMessage("数据中心接口筛选耗时：" + sw.ElapsedMilliseconds);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：接口筛选--" + ex.Message + ex.StackTrace);
            }

            return filteredCodeList;
        }

        /// <summary>
        /// 获取指标值(防漂移---string量化格式化)
        /// </summary>
        /// <param name="stockCodeList"></param>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetFormatValue(List<string> stockCodeList, IndicatorEntity indicator)
        {
            if (stockCodeList == null || stockCodeList.Count == 0 || indicator == null)
                return null;

            // A unit of 1 or 0 means the value needs no unit scaling, and this flag is passed on
            // to the formatter.
            bool isUnitIsOne = (indicator.UnitValue == 1 || indicator.UnitValue == 0);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (indicator.CustomIndicator == null)
            {
                stockCodeList.ForEach(t =>
                {
                    // Plain indicators are formatted by the data core through GetValue, which also
                    // swaps the empty date for the placeholder.
                    dict[t] = GetValue(t, indicator);
                });
            }
            else
            {
                if (IsDoubleIndicator(indicator))
                {
                    foreach (string stockCode in stockCodeList)
                    {
                        // The key joins the stock code and id with no separator, for example code
                        // "600000" and id 12 give "60000012".
                        string key = stockCode + indicator.CustomerId;
                        double dValue = DataCore.DataCore.CreateInstance().GetCustomerIndicatorValueByKey(browser_type, key, false);
                        // Bool custom indicators show one text when the stored value is exactly 1
                        // and the other text for every other value, including a missing one.
                        if (indicator.IndDataType == DataType.IDTBool)
                            dict[stockCode] = (dValue == 1) ? "是" : "否";
                        else
                        {
                            // double.MinValue marks a missing value and is shown as "--" rather
                            // than being formatted.
                            if (dValue == double.MinValue)
                                dict[stockCode] = defaultString;
                            else
                                dict[stockCode] = DataCore.DataCore.CreateInstance().GetIndicatorFormatValue(browser_type, indicator.IndDataType, dValue, isUnitIsOne, true);
                        }
                    }
                }
                else
                {
                    //字符串也要记得加上表格当时一次获取值时的过滤
                    foreach (string stockCode in stockCodeList)
                    {
                        string key = stockCode + indicator.CustomerId;
                        // String-valued custom indicators are returned as stored, with no
                        // placeholder swap.
                        dict[stockCode] = DataCore.DataCore.CreateInstance().GetCustomerStringIndicatorValueKey(key);
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// 获取指标值
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public string GetIndicatorFormatValue(string stockCode, IndicatorEntity indicator)
        {
            return this.GetValue(stockCode, indicator);
        }

        /// <summary>
        /// 获取指标原始值
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="inncodeList"></param>
        public Dictionary<int, string> GetQuoteIndicatorFormatValue(IndicatorEntity indicator, List<int> inncodeList)
        {
            if (!quoteIndFormatDict.ContainsKey(indicator.CustomerId))
            {
                string indFmt = "";
                // The user format only applies to stock browsers when the data core has it
                // enabled; otherwise the indicator's own format is used.
                if (DataCore.DataCore.CreateInstance().IsUserFormatString && browser_type == BrowserType.STOCK)
                {
                    indFmt = DataCore.DataCore.CreateInstance().userFormatString;
                }
                else
                {
                    indFmt = DataCore.DataCore.CreateInstance().GetIndicatorFormat(browser_type, indicator);
                }
                quoteIndFormatDict[indicator.CustomerId] = indFmt;
            }

            string format = quoteIndFormatDict[indicator.CustomerId];

            Dictionary<int, string> formatDict = new Dictionary<int, string>();
            Dictionary<int, double> dataDict = EmQDS.DataCenter.QuoteForDataCenterApi.GetQuoteDate(inncodeList, indicator.IndicatorCode);
            if (dataDict == null) return formatDict;

            foreach (int inncode in dataDict.Keys)
            {
                // A unit of 0 or 1 leaves the value as it is. Any other unit divides first, for
                // example 1500000 with unit 10000 is formatted from 150.
                if (indicator.UnitValue == 1 || indicator.UnitValue == 0)
                    formatDict[inncode] = dataDict[inncode].ToString(format);
                else
                    formatDict[inncode] = (dataDict[inncode] / indicator.UnitValue).ToString(format);
            }
            return formatDict;
        }

        /// <summary>
        /// 获取指标原始值(防漂移)
        /// </summary>
        /// <param name="stockCodeList"></param>
        /// <param name="indicator"></param>
        public Dictionary<string, double> GetOriginalValue(List<string> stockCodeList, IndicatorEntity indicator)
        {
            if (stockCodeList == null || stockCodeList.Count == 0 || indicator == null)
                return null;

            Dictionary<string, double> dict = new Dictionary<string, double>();

            if (indicator.CustomIndicator == null)
            {
                //通用指标
                stockCodeList.ForEach(t =>
                {
                    // Plain indicators go through GetIndicatorDoubleValueEx, the same call used by
                    // GetIndicatorDoubleValue.
                    dict[t] = DataCore.DataCore.CreateInstance().GetIndicatorDoubleValueEx(t, indicator);
                });
            }
            else
            {
                //自定义指标数据中心存储的key
                foreach (string stockCode in stockCodeList)
                {
                    string key = stockCode + indicator.CustomerId;
                    // Custom indicators are read under the stock code plus CustomerId key, the
                    // same scheme GetFormatValue uses.
                    dict[stockCode] = DataCore.DataCore.CreateInstance().GetCustomerIndicatorValueByKey(browser_type, key, false);
                }
            }
            return dict;
        }

        /// <summary>
        /// 获取指标原始值
        /// </summary>
        /// <param name="stockCodeList"></param>
        /// <param name="indicator"></param>
        public Dictionary<string, string> GetOrginalStringValue(List<string> stockCodeList, IndicatorEntity indicator)
        {
            if (stockCodeList == null || stockCodeList.Count == 0 || indicator == null)
                return null;

            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (indicator.CustomIndicator == null)
            {
                stockCodeList.ForEach(t =>
                {
                    dict[t] = this.GetIndicatorStringValue(t, indicator);
                });
            }
            else
            {
                foreach (string stockCode in stockCodeList)
                {
                    string key = stockCode + indicator.CustomerId;
                    dict[stockCode] = DataCore.DataCore.CreateInstance().GetCustomerStringIndicatorValueKey(key);
                }
            }
            return dict;
        }

        /// <summary>
        /// 获取指标原始值
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public double GetIndicatorDoubleValue(string stockCode, IndicatorEntity indicator)
        {
            // Passes straight to the data core's Ex lookup for one stock.
            return DataCore.DataCore.CreateInstance().GetIndicatorDoubleValueEx(stockCode, indicator);
        }

        /// <summary>
        /// 获取指标原始值
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public string GetIndicatorStringValue(string stockCode, IndicatorEntity indicator)
        {
            // Looks up by CustomerId, so the indicator must have had its id set first, for example
            // by GetTemplate or SetIndicatorEntityId.
            return DataCore.DataCore.CreateInstance().GetIndicatorStringValue(stockCode, indicator.CustomerId);
        }

        /// <summary>
        /// 写入指标值
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="indicator"></param>
        /// <param name="value"></param>
        public void WriteDateForQuote(string stockCode, IndicatorEntity indicator, double value)
        {
            string key = stockCode + indicator.IndicatorCode;
            if (value == double.MinValue || value == double.MaxValue)
                IndicatorTableDataCore.DoubleIndicatorDict.Remove(key);
            else
                IndicatorTableDataCore.DoubleIndicatorDict[key] = value;
        }

        /// <summary>
        /// 设置指标Id
        /// </summary>
        /// <param name="indicator"></param>
        public void SetIndicatorEntityId(IndicatorEntity indicator)
        {
            if (indicator.CustomIndicator == null)
                indicator.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);
            else
            {
                if (indicator.CustomIndicator.IndicatorList != null)
                {
                    indicator.CustomIndicator.IndicatorList.ForEach(t => t.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(t));
                }
            }
        }

        /// <summary>
        /// 修改指标参数
        /// </summary>
        /// <param name="chartId"></param>
        /// <param name="columnNo"></param>
        /// <param name="indicator"></param>
        /// <param name="indColNo"></param>
        public void ModifyIndicatorParameter(uint chartId, int columnNo, IndicatorEntity indicator, Dictionary<int, IndicatorEntity> indColNo = null)
        {
            this.modifyParamIdList.Add(chartId);

            // Reference parameter info is built only when the caller passes the
            // column-to-indicator map; otherwise null is passed.
            List<ReferenceParamInfo> referInfoList = indColNo == null ? null
                : ReferenceIndicatorParamManager.ConvertToReferenceParamInfo(indColNo, indicator);

            ParameterManagerNew.Intance.ModifySingleParameter(chartId, indicator, null, ParameterManagerNew.ParamIn.Table, columnNo, false, referInfoList, false);
        }

        /// <summary>
        /// 参数化指标描述
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public string GetIndicatorParmterString(IndicatorEntity indicator)
        {
            if (indicator.CustomIndicator == null)
            {
                List<string> paramWord = TableTools.GetParamList(indicator, BrowserType.STOCK);
                return TableTools.GetParamContext(paramWord, indicator.CategoryName);
            }
            return "";
        }

        /// <summary>
        /// 判断指标参数是否相同
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="compareIndicator"></param>
        /// <returns></returns>
        public bool IsSameIndicatorParamter(IndicatorEntity indicator, IndicatorEntity compareIndicator)
        {
            // The comparison is done entirely by the data core.
            return DataCore.DataCore.CreateInstance().IsSameIndicatorParamter(indicator, compareIndicator);
        }

        /// <summary>
        /// Returns CategoryName, with the unit text added in parentheses when isHasUnit is true and
        /// a unit parameter is found.
        /// </summary>
        public string GetIndicatorName(IndicatorEntity indicator, bool isHasUnit)
        {
            if (isHasUnit)
            {
                StringBuilder description = new StringBuilder();
                List<string> paramWord = TableTools.GetParamList(indicator, BrowserType.STOCK);
                // Scans from the last parameter word backwards and stops at the first one
                // containing the unit marker, so only the last such word is used.
                for (int i = paramWord.Count - 1; i >= 0; i--)
                {
                    if (!paramWord[i].Contains("单位"))
                    {
                        continue;
                    }
                    else
                    {
                        // Takes the text after the first ']', for example "[a]b" gives "b". A word
                        // with no ']' adds nothing, and the search still stops there.
                        string[] paramStr = paramWord[i].Split(']');
                        if (paramStr.Length > 1)
                        {
                            description.Append(paramStr[1]);
                        }
                        break;
                    }
                }

                if (String.IsNullOrEmpty(description.ToString()))
                {
                    return indicator.CategoryName;
                }
                // For example, category "X" with unit text "Y" gives "X(Y)".
                return indicator.CategoryName + "(" + description + ")";
            }
            else
            {
                return indicator.CategoryName;
            }
        }

        /// <summary>
        /// 判断指标是否是double类型
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public bool IsDoubleIndicator(IndicatorEntity indicator)
        {
            // Whether the value is numeric is decided by FunctionHelper. GetFormatValue uses this
            // to pick the double or string path for custom indicators.
            return FunctionHelper.IsDouble(indicator);
        }

        /// <summary>
        /// Whether the value is a date is decided by FunctionHelper.
        /// </summary>
        public bool IsDateTimeIndicator(IndicatorEntity indicator)
        {
            return FunctionHelper.IsDateTime(indicator);
        }

        /// <summary>
        /// An indicator counts as custom exactly when it holds a CustomIndicator.
        /// </summary>
        public bool IsCustomerIndicator(IndicatorEntity indicator)
        {
            return indicator.CustomIndicator != null;
        }

        /// <summary>
        /// 新建用户模板
        /// </summary>
        public void CreateTemplate()
        {
            // No window handle is passed to the page opener.
            IntPtr wParam = IntPtr.Zero;
            switch (browser_type)
            {
                // BLOCKSEQUENCE and Block open the same block page.
                case BrowserType.BLOCKSEQUENCE:
                    ServiceHelper.GetService<IApp>().OpenPage("板块数据浏览器", "EM://stockdatacenter?type=browser&modType=BLOCK", false, wParam);
                    break;
                // Each remaining case passes its own title and module type in the page address.
                case BrowserType.BOND:
                    ServiceHelper.GetService<IApp>().OpenPage("债券数据浏览器", "EM://stockdatacenter?type=browser&modType=BOND", false, wParam);
                    break;
                case BrowserType.FUND:
                    ServiceHelper.GetService<IApp>().OpenPage("基金数据浏览器", "EM://stockdatacenter?type=browser&modType=FUND", false, wParam);
                    break;
                case BrowserType.REITS:
                    ServiceHelper.GetService<IApp>().OpenPage("REITs数据浏览器", "EM://stockdatacenter?type=browser&modType=REITS", false, wParam);
                    break;
                case BrowserType.FUTURE:
                    ServiceHelper.GetService<IApp>().OpenPage("期货数据浏览器", "EM://stockdatacenter?type=browser&modType=FUTURE", false, wParam);
                    break;
                case BrowserType.INDEX:
                    ServiceHelper.GetService<IApp>().OpenPage("指数数据浏览器", "EM://stockdatacenter?type=browser&modType=INDEX", false, wParam);
                    break;
                case BrowserType.STOCK:
                    ServiceHelper.GetService<IApp>().OpenPage("股票数据浏览器", "EM://stockdatacenter?type=browser&modType=STOCK", false, wParam);
                    break;
                case BrowserType.Option:
                    ServiceHelper.GetService<IApp>().OpenPage("期权数据浏览器", "EM://stockdatacenter?type=browser&modType=Option", false, wParam);
                    break;
                case BrowserType.New3Board:
                    ServiceHelper.GetService<IApp>().OpenPage("新三板数据浏览器", "EM://stockdatacenter?type=browser&modType=new3broad", false, wParam);
                    break;
                case BrowserType.BankFinancial:
                    ServiceHelper.GetService<IApp>().OpenPage("银行据浏览器", "EM://stockdatacenter?type=browser&modType=BankFinancial", false, wParam);
                    break;
                // BrokerageFinancial and Broker share the same title text but pass different
                // module types.
                case BrowserType.BrokerageFinancial:
                    ServiceHelper.GetService<IApp>().OpenPage("券商数据浏览器", "EM://stockdatacenter?type=browser&modType=BrokerageFinancial", false, wParam);
                    break;
                case BrowserType.InsuranceFinancial:
                    ServiceHelper.GetService<IApp>().OpenPage("保险数据浏览器", "EM://stockdatacenter?type=browser&modType=InsuranceFinancial", false, wParam);
                    break;
                case BrowserType.SunshinePrivate:
                    ServiceHelper.GetService<IApp>().OpenPage("阳光私募数据浏览器", "EM://stockdatacenter?type=browser&modType=SunshinePrivate", false, wParam);
                    break;
                case BrowserType.TrustFinancial:
                    ServiceHelper.GetService<IApp>().OpenPage("信托数据浏览器", "EM://stockdatacenter?type=browser&modType=TrustFinancial", false, wParam);
                    break;
                case BrowserType.Block:
                    ServiceHelper.GetService<IApp>().OpenPage("板块数据浏览器", "EM://stockdatacenter?type=browser&modType=BLOCK", false, wParam);
                    break;
                case BrowserType.Broker:
                    ServiceHelper.GetService<IApp>().OpenPage("券商数据浏览器", "EM://stockdatacenter?type=browser&modType=Broker", false, wParam);
                    break;
                case BrowserType.Issuer:
                    ServiceHelper.GetService<IApp>().OpenPage("发行人数据浏览器", "EM://stockdatacenter?type=browser&modType=Issuer", false, wParam);
                    break;
                case BrowserType.Pensions:
                    ServiceHelper.GetService<IApp>().OpenPage("养老金数据浏览器", "EM://stockdatacenter?type=browser&modType=Pensions", false, wParam);
                    break;
            }
        }

        /// <summary>
        /// 打开系统模板
        /// </summary>
        public void OpenTemplate(string url, bool isOpenFilter)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                    return;
                if (isOpenFilter)
                {
                    // Appended with "&", so the url is expected to already have a query string.
                    url = url + "&isOpenFilter=true";
                }
                ServiceHelper.GetService<IApp>().OpenPage("数据浏览器", url, false, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心接口：" + ex.Message + ex.StackTrace);
            }
        }

        public int GetDecimalDigits()
        {
            // The user's digit count applies only to stock browsers with the user format on; every
            // other case uses 4.
            return browser_type == BrowserType.STOCK && DataCore.DataCore.CreateInstance().IsUserFormatString
                ? DataCore.DataCore.CreateInstance().WeiShu : 4;
        }

        /// <summary>
        /// 模板更改通知
        /// </summary>
        /// <param name="templateIdList"></param>
        public static void TemplateChangeNotify(List<string> templateIdList)
        {
            if (templateIdList == null || templateIdList.Count == 0)
                return;
            if (TemplateChanged != null)
                TemplateChanged(templateIdList);
        }

        /// <summary>
        /// 修改用户模板使用情况
        /// </summary>
        /// <param name="dataTemplate"></param>
        public void UpdateUseStatus(DataTemplate dataTemplate, bool isUse)
        {
            try
            {
                Template templateBean = CollectIndicator.Intance.GetTemplate(browser_type, dataTemplate.TemplateId, dataTemplate.Mark == 5);
                //未找到模板
                if (templateBean == null)
                    return;

                bool isUpdate = false;

                //修改模板使用状态(基础行情引用/没被引用)
                if (isUse)
                {
                    if (templateBean.RelaType != RelationType.Quote)
                    {
                        templateBean.RelaType = RelationType.Quote;
                        isUpdate = true;
                    }
                }
                else
                {
                    if (templateBean.RelaType != RelationType.None)
                    {
                        templateBean.RelaType = RelationType.None;
                        isUpdate = true;
                    }
                }

                // Saving is skipped when nothing changed, which avoids rewriting the template list
                // on repeated calls with the same state.
                if (isUpdate)
                {
                    CollectIndicator.Intance.SaveTemplateList();
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心接口：引用模板状态 " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// A plain indicator becomes a one-item list. A custom indicator returns its own list
        /// directly, so changes to the result change the indicator.
        /// </summary>
        public List<IndicatorEntity> GetCommonIndicatorList(IndicatorEntity ind)
        {
            if (ind.CustomIndicator == null)
                return new List<IndicatorEntity> { ind };
            return ind.CustomIndicator.IndicatorList;
        }

        /// <summary>
        /// 获取报价指标列表
        /// </summary>
        /// <param name="ind"></param>
        /// <returns></returns>
        public List<IndicatorEntity> GetQuoteIndicatorList(IndicatorEntity ind)
        {
            List<IndicatorEntity> indList = new List<IndicatorEntity>();
            if (ind == null) return indList;
            if (ind.CustomIndicator == null)
            {
                if (ind.IsQuoteIndicator)
                    indList.Add(ind);
            }
            else
            {
                if (ind.CustomIndicator.IndicatorList != null)
                {
                    ind.CustomIndicator.IndicatorList.ForEach(t =>
                    {
                        if (t.IsQuoteIndicator)
                            indList.Add(t);
                    });
                }
            }
            return indList;
        }

        /// <summary>
        /// 获取格式化后的指标值
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="indicator"></param>
        /// <returns></returns>
        private string GetValue(string stockCode, IndicatorEntity indicator)
        {
            string value = DataCore.DataCore.CreateInstance().GetIndicatorFormatValue(browser_type, stockCode, indicator);
            if (value == "0001-01-01")
                value = defaultString;
            return value;
        }

        /// <summary>
        /// 设置自定义指标中各指标的Id
        /// </summary>
        /// <param name="indicatorList"></param>
        /// <param name="quoteIndList"></param>
        /// <param name="colNoIndDict"></param>
        private void SetIndicatorId(List<IndicatorEntity> indicatorList, ref Dictionary<string, IndicatorEntity> quoteIndList, ref Dictionary<string, IndicatorEntity> colNoIndDict)
        {
            foreach (IndicatorEntity ind in indicatorList)
            {
                // The id is set before the entity is registered, so filters looked up later by key
                // see the final id.
                ind.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(ind);
                colNoIndDict["#" + ind.FilterKey] = ind;
                if (ind.CustomIndicator == null)
                {
                    if (ind.IsQuoteIndicator)
                        quoteIndList[ind.IndicatorCode] = ind;
                }
                else
                {
                    // Reads Count without a null check, so a nested custom indicator must have a
                    // non-null list.
                    if (ind.CustomIndicator.IndicatorList.Count > 0)
                        SetIndicatorId(ind.CustomIndicator.IndicatorList, ref quoteIndList, ref colNoIndDict);
                }
            }
        }

        /// <summary>
        /// 请求数据
        /// </summary>
        /// <param name="reqeustId"></param>
        /// <param name="stockEntityList"></param>
        /// <param name="indicatorIdList"></param>
        /// <param name="indType"></param>
        private void RequestIndicatorData(uint reqeustId, List<StockEntity> stockEntityList, List<int> indicatorIdList, IndicatorType indType)
        {
            IndicatorRequestType stkType = IndicatorRequestType.Fun;
            if (this.browser_type == BrowserType.BLOCKSEQUENCE || this.browser_type == BrowserType.Block)
            {
                stkType = IndicatorRequestType.Blk;
            }

            switch (indType)
            {
                case IndicatorType.SystemIndicator:
                    indicatorDataPacket = new IndicatorDataPacket(stkType, stockEntityList, indicatorIdList, false, BrowserType.STOCK);
                    // The MsgId is recorded before Request is called, so a reply that comes back
                    // quickly is already recognised by the handler.
                    _indicatorIdTList.Add(indicatorDataPacket.MsgId);
                    // A request id that several batches share collects all their MsgIds in one
                    // list, which the handler empties one reply at a time.
                    if (requestIdMsgIdDict.ContainsKey(reqeustId))
                        requestIdMsgIdDict[reqeustId].Add(indicatorDataPacket.MsgId);
                    else
                        requestIdMsgIdDict[reqeustId] = new List<int>() { indicatorDataPacket.MsgId };
                    ConnectManager.CreateInstance().Request(indicatorDataPacket);
                    break;
                case IndicatorType.RefenceIndcator:
                    refIndicatorDataPacket = new RefIndicatorDataPacket(stockEntityList, indicatorIdList, false, BrowserType.STOCK);
                    _refIndicatorIdList.Add(refIndicatorDataPacket.MsgId);
                    if (requestIdMsgIdDict.ContainsKey(reqeustId))
                        requestIdMsgIdDict[reqeustId].Add(refIndicatorDataPacket.MsgId);
                    else
                        requestIdMsgIdDict[reqeustId] = new List<int>() { refIndicatorDataPacket.MsgId };
                    ConnectManager.CreateInstance().Request(refIndicatorDataPacket);
                    break;
            }
        }

        /// <summary>
        /// Sends the ids in batches of six. For example, 14 ids give 14/6 = 2 plus 1 for the
        /// remainder, so 3 packets of 6, 6 and 2 ids. Zero ids give zero packs and one call with
        /// the empty list; the callers check for that before calling.
        /// </summary>
        private void RequestDate(uint requestId, List<int> indicatorIdList, List<StockEntity> stockList, IndicatorType indicatorType)
        {
            int reqCount = 6;

            int totalPack = indicatorIdList.Count / reqCount;
            if (indicatorIdList.Count % reqCount > 0)
                totalPack++;
            if (totalPack < 1)
            {
                RequestIndicatorData(requestId, stockList, indicatorIdList, indicatorType);
            }
            else
            {
                for (int i = 0; i < totalPack; i++)
                {
                    List<int> tempIndicatorIdList = new List<int>();

                    // The last batch end is clipped to the list length so the final, shorter batch
                    // does not read past the end.
                    int endIndex = (i + 1) * reqCount;
                    if (endIndex > indicatorIdList.Count)
                        endIndex = indicatorIdList.Count;
                    for (int j = i * reqCount; j < endIndex; j++)
                    {
                        tempIndicatorIdList.Add(indicatorIdList[j]);
                    }
                    RequestIndicatorData(requestId, stockList, tempIndicatorIdList, indicatorType);
                    tempIndicatorIdList.Clear();
                }
            }
        }

        /// <summary>
        /// 自定义指标实体生成,数据返回
        /// </summary>
        private void DataCenterService_CustomerIndicatorEntityGenerated(object sender, IndicatorEntityEventArgs e)
        {
            if (e.IndicatorExList == null || e.IndicatorExList.Count == 0)
                return;

            // Results for charts this instance did not start are ignored, because the data core
            // event is shared by every instance.
            if (!modifyParamIdList.Contains(e.ChartId))
                return;
            modifyParamIdList.Remove(e.ChartId);

            Dictionary<int, IndicatorEntity> indDict = new Dictionary<int, IndicatorEntity>();
            e.IndicatorExList.ForEach(t => 
            {
                // Entries with index -1 are skipped. If two entries share an index, the later one
                // replaces the earlier.
                if (t.IndicatorIndex == -1)
                    return;
                indDict[t.IndicatorIndex] = t.CustomerIndicatorEntity;
            });
            // The event is not raised when every entry was skipped, and the chart id has already
            // been removed.
            if (indDict.Count > 0 && ModifyIndicatorComplate != null)
                ModifyIndicatorComplate(e.ChartId, indDict);
        }

        /// <summary>
        /// 请求数据返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataCenterService_DataPacketReceived(object sender, DataPacketEventArgs e)
        {
            switch (e.DataPacket.RequestId)
            {
                case RequestType.IndicatorData:
                case RequestType.CombinaIndicatorData:
                    // Packets from other instances or other modules are dropped here. A failed
                    // reply is not removed from the pending list.
                    if (!_indicatorIdTList.Contains(e.DataPacket.MsgId))
                        return;
                    if (e.Success)
                    {
                        IndicatorDataPacket indicatorData = e.DataPacket as IndicatorDataPacket;
                        _indicatorIdTList.Remove(indicatorData.MsgId);

                        //回调请求消息对应的请求ID
                        uint reqId = 0;
                        // Finds the request id whose MsgId list holds this packet and removes the
                        // MsgId from it. A reqId of 0 means no owner was found, so requests made
                        // with id 0 are never reported.
                        foreach (uint item in requestIdMsgIdDict.Keys)
                        {
                            if (!requestIdMsgIdDict[item].Contains(indicatorData.MsgId))
                                continue;
                            reqId = item;
                            requestIdMsgIdDict[item].Remove(indicatorData.MsgId);
                            break;
                        }
                        if (DataPacketReceived != null && reqId != 0)
                        {
                            // The request is complete when its list is empty after removal; its
                            // entry is then removed. For example, with 3 batches only the third
                            // reply reports true, whichever order the replies arrive in.
                            bool isComplete = requestIdMsgIdDict[reqId].Count == 0;
                            DataPacketReceived(reqId, indicatorData.IndicatorList, isComplete);
                            if (isComplete) requestIdMsgIdDict.Remove(reqId);
                        }
                    }
                    break;
                // Reference replies follow the same steps, using the reference pending list and
                // packet type.
                case RequestType.RefIndicatorData:
                case RequestType.CombinaRefIndicatorData:
                    if (!_refIndicatorIdList.Contains(e.DataPacket.MsgId))
                        return;
                    if (e.Success)
                    {
                        RefIndicatorDataPacket indicatorData = e.DataPacket as RefIndicatorDataPacket;
                        _refIndicatorIdList.Remove(indicatorData.MsgId);

                        //回调请求消息对应的请求ID
                        uint reqId = 0;
                        foreach (uint item in requestIdMsgIdDict.Keys)
                        {
                            if (!requestIdMsgIdDict[item].Contains(indicatorData.MsgId))
                                continue;
                            reqId = item;
                            requestIdMsgIdDict[item].Remove(indicatorData.MsgId);
                            break;
                        }
                        if (DataPacketReceived != null && reqId != 0)
                        {
                            bool isComplete = requestIdMsgIdDict[reqId].Count == 0;
                            DataPacketReceived(reqId, indicatorData.IndicatorList, isComplete);
                            if (isComplete) requestIdMsgIdDict.Remove(reqId);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 模板变化通知
        /// </summary>
        public static event TemplateChangedHandler TemplateChanged;

        /// <summary>
        /// 指标参数修改完成
        /// </summary>
        public event ModifyIndicatorComplateHandler ModifyIndicatorComplate;

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            try
            {
                // A new delegate for the same target and method compares equal, so this removes
                // the handler added in the constructor.
                ConnectManager.CreateInstance().DataPacketReceived -= new EventHandler<DataPacketEventArgs>(DataCenterService_DataPacketReceived);
                //自定义指标参数生成id后,请求返回
                DataCore.DataCore.CreateInstance().CustomerIndicatorEntityGenerated -= new EventHandler<IndicatorEntityEventArgs>(DataCenterService_CustomerIndicatorEntityGenerated);

                // Clearing the events drops subscriber references so that callers are not kept
                // alive by this instance.
                DataPacketReceived = null;
                indicatorDataPacket = null;
                refIndicatorDataPacket = null;
                ModifyIndicatorComplate = null;

                if (modifyParamIdList != null)
                {
                    modifyParamIdList.Clear();
                    modifyParamIdList.TrimExcess();
                    modifyParamIdList = null;
                }

                if (_refIndicatorIdList != null)
                {
                    _refIndicatorIdList.Clear();
                    _refIndicatorIdList.TrimExcess();
                    _refIndicatorIdList = null;
                }
                if (_indicatorIdTList != null)
                {
                    _indicatorIdTList.Clear();
                    _indicatorIdTList.TrimExcess();
                    _indicatorIdTList = null;
                }

                // The dictionaries are set to null without clearing; later calls that use them
                // will fail on null.
                requestIdMsgIdDict = null;
                quoteIndFormatDict = null;

                // Teardown continues past this point only when this was the last counted instance.
                index--;
                if (index > 0)
                    return;
                // Another loaded plugin in the same process may still use the shared resources, so
                // its own counter is checked as well.
                if (CalveTor.UI.Module.CtrlStockDataCenter.index > 0)     //同一个进程加载多个插件
                    return;
                TemplateChanged = null;
                // Releases the shared resources only after both counters show no users.
                CommanDispose.Instance.Dispose();
                GC.Collect();//手动调用GC回收
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：对外接口 " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 数据返回处理
        /// </summary>
        /// <param name="reqeustId">请求ID</param>
        /// <param name="indicatorList">数据返回的指标列表</param>
        public delegate void DataPacketReceivedHandler(uint reqeustId, List<IndicatorEntity> indicatorList, bool isComplete);

        /// <summary>
        /// 模板列表改变通知事件
        /// </summary>
        /// <param name="templateIdList"></param>
        public delegate void TemplateChangedHandler(List<string> templateIdList);

        /// <summary>
        /// 指标参数修改完成
        /// </summary>
        public delegate void ModifyIndicatorComplateHandler(uint reqeustId, Dictionary<int, IndicatorEntity> indDict);
    }
}
