/*
 * Applies a saved template, delivered as a Hashtable keyed by ModuleDataType values, to the
 * browser table. It merges added stocks, restores the sort column, rewrites calculated indicators,
 * rank and group settings and filters so they follow the columns' current ColumnNumber, then
 * requests data and opens the back-test. AddTemplateBlock is the entry point. It calls
 * OpreatorTemplateCalcInd when the template carries indicator entities, and that method calls
 * OperatorCalcIndCoundDiff to rebuild a calculated indicator's expression from its sub-indicators'
 * NO values. Fields shared across the partial class (tableChart.ColumnList, frozenColumnCount,
 * stockFilterHelper, rankFilter, gs, indicatorColNoDict) are changed in place, so step order
 * matters: column FilterKey values keep the template numbering until the filter stage sets them to
 * ColumnNumber.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveTor.Data.DataCore;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Module.Analysis {
    public partial class BrowserTableContainer : CalveTor.UI.Base.ChartBase {

        /// <summary>
        /// Each template key is read only when present, so a key the template lacks leaves the
        /// matching field as it was. All work runs inside one try block. An exception is logged,
        /// and the changes made up to that point stay in place.
        /// </summary>
        public void AddTemplateBlock(Hashtable ht) {
            try {
                if (ht.ContainsKey(Global.ModuleDataType.Tag)) {
                    // A null Tag value is stored as an empty string, so PlanPramterString is not
                    // set to null from here.
                    PlanPramterString = ht[Global.ModuleDataType.Tag] == null ? "" : ht[Global.ModuleDataType.Tag].ToString();
                }

                // isLoadCache becomes true only for a non-empty StockCategoryCode list. Later it
                // suppresses both SetDataSourceRowCount and RequestQuoteIndData. For example, a
                // list holding one code means no quote request is made here.
                bool isLoadCache = false;
                if (ht.ContainsKey(Global.ModuleDataType.StockCategoryCode)) {
                    List<string> codeList = ht[Global.ModuleDataType.StockCategoryCode] as List<string>;
                    if (codeList != null && codeList.Count > 0) isLoadCache = true;
                }

                if (ht.ContainsKey(Global.ModuleDataType.DeleteStockEntity)) {
                    // A value that is not a List<string> replaces delStockCodeList with a new
                    // empty list. If the key is absent, the previous list is kept.
                    delStockCodeList = ht[Global.ModuleDataType.DeleteStockEntity] as List<string> ?? new List<string>(10);
                }

                if (ht.ContainsKey(Global.ModuleDataType.AddStockEntity)) {
                    // A value of any other type becomes an empty dictionary, so the null test
                    // below never sees null and only the Count check decides.
                    Dictionary<string, CalveTor.Data.Define.StockEntity> newBlockDict = ht[Global.ModuleDataType.AddStockEntity] as Dictionary<string, CalveTor.Data.Define.StockEntity> ?? new Dictionary<string, CalveTor.Data.Define.StockEntity>();
                    if (newBlockDict

     != null && newBlockDict.Count > 0) {
                        // Three calls pass the dictionary to UpdateStockCodeAndInnerCode, each
                        // with a fixed pair of codes, a name and a number. After that,
                        // GetStockEntityByCode receives the same dictionary. All four run only
                        // when the dictionary is non-empty.
                        DataInterface.UpDownFile.Intance.UpdateStockCodeAndInnerCode(newBlockDict,
                            "000022.SZ",
                            "001872.SZ",
                            "招商港口",
                            1001711097);

                        DataInterface.UpDownFile.Intance.UpdateStockCodeAndInnerCode(newBlockDict,
                            "200022.SZ",
                            "201872.SZ",
                            "招港B",
                            1001711099);

                        DataInterface.UpDownFile.Intance.UpdateStockCodeAndInnerCode(newBlockDict,
                            "000043.SZ",
                            "001914.SZ",
                            "招商积余",
                            1002079228);

                        Data.DataCore.DataCore.CreateInstance().GetStockEntityByCode(newBlockDict);
                    }

                    // Every added code is written to addStockCodeDict, with the last value
                    // winning. Only codes not already in blockDict are appended to stockCodeList,
                    // indexed by PublishCode in innercodeStockDict and checked in the table, so a
                    // repeated code never adds a second row.
                    foreach (string stockCode in newBlockDict.Keys) {
                        addStockCodeDict[stockCode] = newBlockDict[stockCode];
                        if (!blockDict.ContainsKey(stockCode)) {
                            CalveTor.Data.Define.StockEntity stockEntity = newBlockDict[stockCode];
                            blockDict[stockCode] = stockEntity;
                            stockCodeList.Add(stockCode);
                            innercodeStockDict[stockEntity.PublishCode] = stockEntity;
                            tableChart.CheckedCodeList.Add(stockCode);
                        }
                    }
                }




                // For a frozen column, ColIndex is used directly as a list position, and an index
                // outside 0..ColumnList.Count-1 is ignored. Otherwise the non-frozen columns are
                // searched for the first whose FilterKey equals the indicator's FilterKey. This
                // still uses template numbering, because FilterKey is reassigned only later.
                if (ht.ContainsKey(Global.ModuleDataType.TemplateSortInfo)) {
                    Global.TemplateSortInfo item = ht[Global.ModuleDataType.TemplateSortInfo] as Global.TemplateSortInfo;
                    if (item != null) {
                        if (item.IsFroze) {
                            if (item.ColIndex > -1 && item.ColIndex < tableChart.ColumnList.Count) {
                                tableChart.ColumnList[item.ColIndex].IsSort = true;
                                tableChart.ColumnList[item.ColIndex].IsAsc = item.IsAsc;
                                templateSortCol = tableChart.ColumnList[item.ColIndex];
                                templateColIndex = item.ColIndex;
                            }
                        } else {
                            if (item.Indicator != null) {
                                for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++) {
                                    CyviRa cyviRa = tableChart.ColumnList[i];
                                    if (cyviRa.FilterKey != item.Indicator.FilterKey) continue;
                                    cyviRa.IsSort = true;
                                    cyviRa.IsAsc = item.IsAsc;
                                    // Quote, customer and calculated indicators become sortCol.
                                    // Any other indicator becomes templateSortCol and records its
                                    // list position in templateColIndex.
                                    if (cyviRa.IsQuotesIndicator || cyviRa.IsCustomerIndicator || cyviRa.IsCalculateIndicator) {
                                        sortCol = cyviRa;
                                    } else {
                                        templateSortCol = cyviRa;
                                        templateColIndex = i;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }

                // This runs before the filter stage changes FilterKey, because
                // OpreatorTemplateCalcInd maps each calculated indicator to its column by the old
                // FilterKey.
                if (ht.ContainsKey(Global.ModuleDataType.IndicatorEntity)) OpreatorTemplateCalcInd(ht);

                // This flag changes only through the ref argument of TempalteRankFilter. Its final
                // value chooses between the two closing branches.
                bool  IsGroupFilter = false;
                // If the key is absent, the previous rankFilter is kept. A null result, from an
                // absent value or one of another type, is replaced by a new RankFilter, so
                // RaRdList and NullTypeDict can be read later.
                if (ht.ContainsKey(Global.ModuleDataType.RankingCondition)) rankFilter = ht[Global.ModuleDataType.RankingCondition] as FilterManager.RankFilter;
                if (rankFilter == null) rankFilter = new FilterManager.RankFilter();
                // gs changes only for a present, non-null GroupInfo. A value of another type sets
                // gs to null through the as cast.
                if (ht.ContainsKey(Global.ModuleDataType.GroupInfo))
                    if (ht[Global.ModuleDataType.GroupInfo] != null)
                        gs = ht[Global.ModuleDataType.GroupInfo] as Data.DataCore.Analysis.Entity.GroupStatisEntity;


                // In LocalDebt mode, TemplateColumnDict is cleared and rebuilt from the non-frozen
                // columns, mapping the FilterKey text to the ColumnNumber text. For example,
                // FilterKey 3 with ColumnNumber 7 gives "3" -> "7". TemplateIndicatorDict is not
                // cleared, so keys not seen again keep their old ids.
                if (browserMode == Global.BrowserType.LocalDebt) {
                    if (TemplateColumnDict == null) TemplateColumnDict = new Dictionary<string, string>();
                    TemplateColumnDict.Clear();
                    if (TemplateIndicatorDict == null) TemplateIndicatorDict = new Dictionary<string, int>();
                    for (int k = frozenColumnCount; k < tableChart.ColumnList.Count; k++) {
                        CyviRa col = tableChart.ColumnList[k];
                        string no = col.FilterKey.ToString();
                        TemplateColumnDict[no] = col.ColumnNumber.ToString();
                        TemplateIndicatorDict[no] = col.IndicatorId;
                    }
                }

                // The Filter value comes in two shapes. A StockFilterHelper is handled in this
                // branch, and a Dictionary<int, FilterEntity> keyed by old FilterKey is handled in
                // the else branch.
                if (ht.ContainsKey(Global.ModuleDataType.Filter)) {
                    object tempObj = ht[Global.ModuleDataType.Filter];
                    if (tempObj is FilterManager.StockFilterHelper) {
                        stockFilterHelper = tempObj as FilterManager.StockFilterHelper;

                        // The filter UI is created on demand so the container exists before it
                        // receives the helper.
                        if (backAnalysisContainer == null) IniFilterUI();
                        backAnalysisContainer.FilterHelper = stockFilterHelper;

                        // With no filters to move, only rank, group and data loading are done. The
                        // early return skips the stockFilterFormTemplate pass, the
                        // isOpreatorTemplate flag and OpenBackTest below. Column FilterKey values
                        // are left unchanged on this path.
                        if (stockFilterHelper == null || stockFilterHelper.DictFilter.Count == 0) {
                            if (ht.ContainsKey(Global.ModuleDataType.RankingCondition) && IsGroupFilter == false) {
                                // Group and right indicator numbers in gs are compared with each
                                // column's FilterKey. A match is moved to that column's
                                // ColumnNumber and IndicatorId.
                                for (int k = frozenColumnCount; k < tableChart.ColumnList.Count; k++) {
                                    CyviRa col = tableChart.ColumnList[k];
                                    if (gs != null) {
                                        if (gs.GroupIndicatorColNo == col.FilterKey) {
                                            gs.GroupIndicatorColNo = col.ColumnNumber;
                                            gs.GroupIndicatorId = col.IndicatorId;
                                        }

                                        if (gs.RightIndicatorColNo == col.FilterKey) {
                                            gs.RightIndicatorColNo = col.ColumnNumber;
                                            gs.RightIndicatorId = col.IndicatorId;
                                        }
                                    }
                                    TempalteRankFilter(col.FilterKey, col.ColumnNumber, ref IsGroupFilter);//设置排名，分组
                                }
                            }

                            // Ra and Rd columns are added before the group statistics form opens,
                            // so that form sees them.
                            if (IsGroupFilter) {
                                BackAnalysisContainer_AddRaOrRdColumn(rankFilter.RaRdList, rankFilter.NullTypeDict);
                                backAnalysisContainer.UpdateFilterFormTemplates(rankFilter.RaRdList, rankFilter.NullTypeDict);
                            }

                            // A row count is set only when nothing comes from cache and there are
                            // rows. Quote data is requested only when isLoadCache is false.
                            if (isLoadCache == false && stockCodeList != null && stockCodeList.Count > 0) SetDataSourceRowCount();
                            OpenGroupStatisFormTemplate(gs);
                            if (isLoadCache == false) RequestQuoteIndData();

                            return;
                        }

                        // These maps track the renumbering. oldFilterColumnDict maps "#old" to
                        // "#new", oldComInIndDict maps "#old" to the indicator id, newInIndColDict
                        // maps an indicator key to its new column, newColIndColDict maps a new
                        // column to its key, and newf holds the filters re-keyed by "#new".
                        Dictionary<string, string> oldFilterColumnDict = new Dictionary<string, string>();
                        Dictionary<string, int> oldComInIndDict = new Dictionary<string, int>();
                        Dictionary<string, int> newInIndColDict = new Dictionary<string, int>();
                        Dictionary<int, string> newColIndColDict = new Dictionary<int, string>();
                        Dictionary<string, FilterManager.StockFilter> newf = new Dictionary<string, FilterManager.StockFilter>();
                        bool hasCompareFilter = false;
                        List<int> colNoList = new List<int>(0);

                        // For each non-frozen column, FilterKey is set to ColumnNumber, then gs,
                        // the rank filter and the matching filter entry are moved to the new
                        // number. For example, FilterKey 4 with ColumnNumber 9 records "#4" ->
                        // "#9", and a filter found under "#4" ends up in newf["#9"] with No "#9".
                        for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++) {
                            CyviRa ecol = tableChart.ColumnList[i];
                            ecol.ColMenu.IsHasOperation = stockFilterHelper.IsHasOperator;
                            int oldNo = ecol.FilterKey;
                            string key = "#" + oldNo;
                            ecol.FilterKey = ecol.ColumnNumber;
                            oldComInIndDict[key] = ecol.IndicatorId;
                            oldFilterColumnDict[key] = "#" + ecol.ColumnNumber.ToString();

                            if (gs != null) {
                                if (gs.GroupIndicatorColNo == oldNo) {
                                    gs.GroupIndicatorColNo = ecol.ColumnNumber;
                                    gs.GroupIndicatorId = ecol.IndicatorId;
                                }

                                if (gs.RightIndicatorColNo == oldNo) {
                                    gs.RightIndicatorColNo = ecol.ColumnNumber;
                                    gs.RightIndicatorId = ecol.IndicatorId;
                                }
                            }

                            // TempalteRankFilter gets the old and new numbers and may set
                            // IsGroupFilter to true.
                            TempalteRankFilter(oldNo, ecol.ColumnNumber, ref IsGroupFilter);//设置排名，分组

                            string keyKeyName = key;

                            string keyName = keyKeyName;
                            // When DictColNoNo has entries, the DictNoColNo entry whose value is
                            // oldNo is consumed and removed. That is why a later test can check
                            // DictNoColNo for being empty. A column missing from DictColNoNo is
                            // skipped with no filter moved. If DictFilter lacks "#old", the lookup
                            // key becomes the stored column key instead.
                            if (stockFilterHelper.DictFilter.Count > 0) {
                                if (stockFilterHelper.DictColNoNo.Count > 0) {
                                    foreach (string indicatorKey in stockFilterHelper.DictNoColNo.Keys) {
                                        if (stockFilterHelper.DictNoColNo[indicatorKey] != oldNo) continue;
                                        keyName = indicatorKey;
                                        newInIndColDict[indicatorKey] = ecol.ColumnNumber;
                                        stockFilterHelper.DictNoColNo.Remove(indicatorKey);
                                        break;
                                    }
                                    if (stockFilterHelper.DictColNoNo.ContainsKey(oldNo)) {
                                        string colKey = stockFilterHelper.DictColNoNo[oldNo];
                                        stockFilterHelper.DictColNoNo.Remove(oldNo);

                                        newColIndColDict[ecol.ColumnNumber] = colKey;
                                    } else {
                                        continue;
                                    }

                                    if (!stockFilterHelper.DictFilter.ContainsKey(key)) {
                                        if (newColIndColDict.ContainsKey(ecol.ColumnNumber)) keyKeyName = newColIndColDict[ecol.ColumnNumber];
                                    }
                                }
                                // A column whose lookup key has no filter keeps its new FilterKey
                                // but gets no filter flags.
                                if (!stockFilterHelper.DictFilter.ContainsKey(keyKeyName)) continue;
                            } else {
                                continue;
                            }
                            // The filter is taken out of DictFilter and stored in newf under its
                            // new No. Because DictFilter is replaced by newf afterwards, any
                            // filter never matched to a column is dropped.
                            var stockFilter = stockFilterHelper.DictFilter[keyKeyName];
                            stockFilter.No = "#" + ecol.ColumnNumber;
                            stockFilter.IndicatorId = ecol.IndicatorId;
                            stockFilterHelper.DictFilter.Remove(keyKeyName);
                            newf[stockFilter.No] = stockFilter;
                            // The expression entity is looked up by the same key first, and
                            // otherwise by the DictNoColNo key. It receives the new IndicatorId,
                            // and a custom indicator's sub-indicators get their CustomerId looked
                            // up again.
                            if (stockFilterHelper.FilterDict != null) {
                                if (stockFilterHelper.FilterDict.ContainsKey(keyKeyName)) {
                                    stockFilterHelper.FilterDict[keyKeyName].Indicator.CustomerId = ecol.IndicatorId;
                                    if (stockFilterHelper.FilterDict[keyKeyName].Indicator.CustomIndicator != null) {
                                        foreach (CalveTor.Data.Define.IndicatorEntity subInd in stockFilterHelper.FilterDict[keyKeyName].Indicator.CustomIndicator.IndicatorList) {
                                            subInd.CustomerId = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(subInd);
                                        }
                                    }
                                } else {
                                    if (stockFilterHelper.FilterDict.ContainsKey(keyName))
                                        stockFilterHelper.FilterDict[keyName].Indicator.CustomerId = ecol.IndicatorId;
                                }
                            }
                            ecol.IsHasFilter = true;
                            ecol.ColMenu.IsFiltered = true;
                            ecol.ColMenu.IsFilterVisible = true;
                            // For a compare filter, a null placeholder is put into FilterDict
                            // under CompareIndicatorNo if missing. The second pass below fills it
                            // once all columns are renumbered.
                            if (stockFilter.IsCompareIndicator) {
                                hasCompareFilter = stockFilter.IsCompareIndicator;
                                if (!stockFilterHelper.FilterDict.ContainsKey(stockFilter.CompareIndicatorNo))
                                    stockFilterHelper.FilterDict[stockFilter.CompareIndicatorNo] = null;
                            }
                            colNoList.Add(ecol.ColumnNumber);
                        }
                        // Once the loop ends, the helper's three maps are replaced by the rebuilt
                        // ones, so stale numbering is discarded in one step.
                        SetTemplateIndId();
                        stockFilterHelper.DictColNoNo = newColIndColDict;
                        stockFilterHelper.DictNoColNo = newInIndColDict;
                        stockFilterHelper.DictFilter = newf;
                        // Compare filters are fixed only after every column's old-to-new mapping
                        // exists, because the compared column may come later in the list. The
                        // lookup key is "#ComColNo" when ComColNo > 0, and CompareIndicatorNo
                        // otherwise.
                        if (hasCompareFilter) {
                            foreach (string key in stockFilterHelper.DictFilter.Keys) {
                                FilterManager.StockFilter stockFilter = stockFilterHelper.DictFilter[key];
                                if (stockFilter.IsCompareIndicator == false) continue;

                                string keyN = stockFilter.ComColNo > 0 ? "#" + stockFilter.ComColNo.ToString() : stockFilter.CompareIndicatorNo;

                                if (oldComInIndDict.ContainsKey(keyN)) stockFilter.CompareIndicatorId = oldComInIndDict[keyN];
                                if (oldFilterColumnDict.ContainsKey(keyN)) {
                                    // Example: ComColNo 4 with mapping "#4" -> "#9" sets ComColNo
                                    // to 9 and, if column 9 has a stored key, CompareIndicatorNo
                                    // to that key. A failed parse leaves 0.
                                    if (stockFilter.ComColNo > 0) {
                                        string noOld = oldFilterColumnDict[keyN];
                                        int no;
                                        int.TryParse(noOld.Replace("#", ""), out no);
                                        stockFilter.ComColNo = no;
                                        if (newColIndColDict.ContainsKey(no)) stockFilter.CompareIndicatorNo = newColIndColDict[no];

                                        // An identity entry is added for CompareIndicatorNo when
                                        // absent. This makes oldFilterColumnDict non-empty and
                                        // includes the key in the expression rewrites below.
                                        if (!oldFilterColumnDict.ContainsKey(stockFilter.CompareIndicatorNo)) oldFilterColumnDict[stockFilter.CompareIndicatorNo] = stockFilter.CompareIndicatorNo;
                                    } else {
                                        // Without a column number, CompareIndicatorNo itself is
                                        // renumbered, for example "#4" becomes "#9", and ComColNo
                                        // is parsed from the result.
                                        stockFilter.CompareIndicatorNo = oldFilterColumnDict[stockFilter.CompareIndicatorNo];
                                        int no;
                                        int.TryParse(stockFilter.CompareIndicatorNo.Replace("#", ""), out no);
                                        stockFilter.ComColNo = no;
                                    }
                                }
                                // A null placeholder is filled with a new ExpressionFilterEntity
                                // only when CompareIndicatorNo is a known "#old" key. Otherwise it
                                // stays null. An existing entry only has its Indicator reloaded by
                                // CompareIndicatorId.
                                if (stockFilterHelper.FilterDict.ContainsKey(stockFilter.CompareIndicatorNo)) {
                                    if (stockFilterHelper.FilterDict[stockFilter.CompareIndicatorNo] == null) {
                                        if (oldComInIndDict.ContainsKey(stockFilter.CompareIndicatorNo)) {
                                            stockFilterHelper.FilterDict[stockFilter.CompareIndicatorNo] = new Data.DataCore.FilterManager.Entity.ExpressionFilterEntity() { No = stockFilter.CompareIndicatorNo, Indicator = Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(stockFilter.CompareIndicatorId, false), };
                                        }
                                    } else {
                                        stockFilterHelper.FilterDict[stockFilter.CompareIndicatorNo].Indicator = Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(stockFilter.CompareIndicatorId, false);
                                    }
                                }
                            }
                        }

                        // 中文括号转换
                        if (stockFilterHelper.Express.Contains("（")) {
                            // The test looks only at Express for the full-width opening bracket.
                            // ValidExpress is converted only when Express triggers it.
                            stockFilterHelper.Express = stockFilterHelper.Express.Replace("（", "(").Replace("）", ")");
                            stockFilterHelper.ValidExpress = stockFilterHelper.ValidExpress.Replace("（", "(").Replace("）", ")");
                        }

                        // 含筛选 转换表达式序号
                        if (!string.IsNullOrEmpty(stockFilterHelper.Express) && oldFilterColumnDict.Count > 0 && stockFilterHelper.DictNoColNo.Count == 0) {
                            // With operators, Express is rewritten through the "#old" -> "#new"
                            // map. Without operators, Express is cleared. This applies only once
                            // no DictNoColNo entries remain.
                            if (stockFilterHelper.IsHasOperator) {
                                FilterManager.FilterExpressUtil exU = new FilterManager.FilterExpressUtil();
                                stockFilterHelper.Express = exU.FilterToString(stockFilterHelper.Express, oldFilterColumnDict, null);
                            } else {
                                stockFilterHelper.Express = "";
                            }
                        }

                        // This is a plain substring test. If any "#old" key is still found in
                        // Express, it is rewritten again and the container is handed the helper
                        // afterwards.
                        if (!string.IsNullOrEmpty(stockFilterHelper.Express) && stockFilterHelper.IsHasOperator) {
                            bool IsChange = false;
                            foreach (string key in oldFilterColumnDict.Keys) {
                                if (!stockFilterHelper.Express.Contains(key)) continue;
                                IsChange = true;
                                break;
                            }
                            if (IsChange) {
                                FilterManager.FilterExpressUtil exU = new FilterManager.FilterExpressUtil();

                                stockFilterHelper.Express = exU.FilterToString(stockFilterHelper.Express, oldFilterColumnDict, null);

                                backAnalysisContainer.FilterHelper = stockFilterHelper;

                            }
                        }

                        // This is the same rewrite as above, applied to ValidExpress.
                        if (!string.IsNullOrEmpty(stockFilterHelper.ValidExpress) && stockFilterHelper.IsHasOperator) {
                            bool IsChange = false;
                            foreach (string key in oldFilterColumnDict.Keys) {
                                if (!stockFilterHelper.ValidExpress.Contains(key)) continue;
                                IsChange = true;
                                break;
                            }
                            if (IsChange) {
                                FilterManager.FilterExpressUtil exU = new FilterManager.FilterExpressUtil();

                                stockFilterHelper.ValidExpress = exU.FilterToString(stockFilterHelper.ValidExpress, oldFilterColumnDict, null);

                                backAnalysisContainer.FilterHelper = stockFilterHelper;
                            }
                        }

                        // 更新筛选菜单
                        if (backAnalysisContainer != null && backAnalysisContainer.Visible) {
                            // Only when the container is visible, each filtered column is found
                            // again by its new ColumnNumber. Numbers with no column are skipped,
                            // and UpdateParam runs only if at least one column was found.
                            List<CyviRa> colList = new List<CyviRa>();
                            foreach (int colNo in colNoList) {
                                CyviRa eml = tableChart.ColumnList.Find(t => t.ColumnNumber == colNo);
                                if (eml == null) continue;
                                colList.Add(eml);
                            }
                            if (colList.Count > 0) backAnalysisContainer.UpdateParam(colList, false,true);
                        }
                    } else {
                        // Entries in this older filter map are keyed by the template's FilterKey.
                        // A value of another type yields null and nothing is done.
                        Dictionary<int, Data.DataCore.FilterManager.Entity.FilterEntity> tempfMap = ht[Global.ModuleDataType.Filter] as Dictionary<int, Data.DataCore.FilterManager.Entity.FilterEntity>;
                        Dictionary<int, int> cfDict = new Dictionary<int, int>();
                        if (tempfMap != null && tempfMap.Count > 0) {
                            Dictionary<int, Data.DataCore.FilterManager.Entity.FilterEntity> tempfMapN = new Dictionary<int, Data.DataCore.FilterManager.Entity.FilterEntity>();
                            // A column with a map entry is flagged as filtered and its filter's
                            // LeftPart is set to the IndicatorId, one level down when LeftPart is
                            // itself a FilterEntity. A column without an entry has IsHasFilter
                            // cleared.
                            for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++) {
                                if (tempfMap.ContainsKey(tableChart.ColumnList[i].FilterKey)) {
                                    CyviRa ecol = tableChart.ColumnList[i];
                                    int key = ecol.FilterKey;
                                    ecol.IsHasFilter = true;
                                    ecol.ColMenu.IsFiltered = true;
                                    ecol.ColMenu.IsFilterVisible = true;
                                    Data.DataCore.FilterManager.Entity.FilterEntity mfe = tempfMap[key];
                                    if (mfe.LeftPart is Data.DataCore.FilterManager.Entity.FilterEntity) {
                                        Data.DataCore.FilterManager.Entity.FilterEntity lf = mfe.LeftPart as Data.DataCore.FilterManager.Entity.FilterEntity;
                                        lf.LeftPart = ecol.IndicatorId;
                                    } else mfe.LeftPart = ecol.IndicatorId;

                                    // For a compare against another indicator, RightPart must
                                    // parse as an int and CompareIndicatorInfo must split on '|'
                                    // into exactly two parts, code and parameters. The first
                                    // non-frozen column whose indicator matches both parts
                                    // supplies the new RightPart, and cfDict records its
                                    // CustomerId -> ColumnNumber.
                                    if (mfe.Operate == Data.Define.CommonEnumerators.FilterOperate.GtIndicator || mfe.Operate == Data.Define.CommonEnumerators.FilterOperate.LtIndicator) {
                                        int number = 0;
                                        if (int.TryParse(mfe.RightPart.ToString(), out number)) {

                                            if (!string.IsNullOrEmpty(mfe.CompareIndicatorInfo)) {
                                                string[] toks = mfe.CompareIndicatorInfo.Split(new char[] { '|' });
                                                if (toks.Length == 2) {
                                                    for (int k = frozenColumnCount; k < tableChart.ColumnList.Count; k++) {
                                                        CyviRa col = tableChart.ColumnList[k];
                                                        Data.Define.IndicatorEntity indEntity = Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
                                                        if (indEntity.IndicatorCode != toks[0]) continue;
                                                        if (indEntity.Parameters != toks[1]) continue;
                                                        mfe.RightPart = indEntity.CustomerId.ToString() ?? "";
                                                        cfDict[indEntity.CustomerId] = col.ColumnNumber;
                                                        break;
                                                    }

                                                }
                                            }
                                        }
                                    } else {
                                        // For any other operation, a nested RightPart filter also
                                        // gets the column's IndicatorId as its LeftPart.
                                        if (mfe.RightPart is Data.DataCore.FilterManager.Entity.FilterEntity) {
                                            Data.DataCore.FilterManager.Entity.FilterEntity rf = mfe.RightPart as Data.DataCore.FilterManager.Entity.FilterEntity;
                                            rf.LeftPart = ecol.IndicatorId;
                                        }
                                    }

                                    // If the key already equals ColumnNumber and an entry was
                                    // already moved there, only that entry's LeftPart is updated.
                                    // Otherwise the entry moves from tempfMap to tempfMapN under
                                    // ColumnNumber, and FilterKey follows. For example, key 3 with
                                    // column 5 gives tempfMapN[5].
                                    if (key == ecol.ColumnNumber && tempfMapN.ContainsKey(key)) {
                                        if (tempfMapN[key].LeftPart is Data.DataCore.FilterManager.Entity.FilterEntity) {
                                            Data.DataCore.FilterManager.Entity.FilterEntity lf = tempfMapN[key].LeftPart as Data.DataCore.FilterManager.Entity.FilterEntity;
                                            lf.LeftPart = ecol.IndicatorId;
                                        } else tempfMapN[key].LeftPart = ecol.IndicatorId;
                                    } else {
                                        ecol.FilterKey = ecol.ColumnNumber;
                                        tempfMapN.Add(ecol.ColumnNumber, mfe);
                                        tempfMap.Remove(key);
                                    }
                                } else {
                                    tableChart.ColumnList[i].IsHasFilter = false;
                                }
                            }
                            // ParseToNew receives the re-keyed map and the compare mapping only
                            // when at least one filter was moved.
                            if (tempfMapN.Count > 0) {
                                stockFilterHelper.ParseToNew(tempfMapN, cfDict);
                            }
                        }
                    }
                }

                // Top and bottom filters are appended to stockFilterFormTemplate, which is not
                // cleared first. Filters on quote indicator columns are left out. A No that does
                // not parse as a number counts as not a quote indicator, so that filter is added.
                if (stockFilterHelper.DictFilter != null && stockFilterHelper.DictFilter.Count > 0) {
                    if (stockFilterFormTemplate == null) stockFilterFormTemplate = new List<FilterManager.StockFilter>(0);
                    foreach (var filter in stockFilterHelper.DictFilter.Values) {
                        if (filter.IsBottom || filter.IsTop) {
                            bool isQuoteIndicator = false;
                            int colNo;
                            if (int.TryParse(filter.No.Replace("#", ""), out colNo)) {
                                if (indicatorColNoDict.ContainsKey(colNo)) isQuoteIndicator = indicatorColNoDict[colNo].IsQuoteIndicator;
                            }
                            if (isQuoteIndicator) {
                                continue;
                            }
                            stockFilterFormTemplate.Add(filter);
                        }
                    }
                    // FilterChange is raised only when at least one filter exists.
                    if (FilterChange != null) FilterChange(IsHasFilter);
                }

                isOpreatorTemplate = true;


                // Without grouping, only the row count, data request and back-test run. With
                // grouping, Ra and Rd columns and form templates come first, then the group
                // statistics form. Unlike the early return path, both branches also require
                // IsHasIndicator before setting the row count.
                if (IsGroupFilter == false) {
                    if (isLoadCache == false && IsHasIndicator && stockCodeList != null && stockCodeList.Count > 0) SetDataSourceRowCount();
                    if (isLoadCache == false) RequestQuoteIndData();
                    OpenBackTest();
                } else {
                    BackAnalysisContainer_AddRaOrRdColumn(rankFilter.RaRdList, rankFilter.NullTypeDict);
                    backAnalysisContainer.UpdateFilterFormTemplates(rankFilter.RaRdList, rankFilter.NullTypeDict);

                    if (isLoadCache == false && IsHasIndicator == true && stockCodeList != null && stockCodeList.Count > 0) SetDataSourceRowCount();
                    OpenGroupStatisFormTemplate(gs);
                    if (isLoadCache == false) RequestQuoteIndData();
                    OpenBackTest();
                }
            } catch (Exception ex) {
                // Any failure in the steps above ends here and is logged with its stack trace. The
                // method returns without rethrowing.
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Only template indicators whose CustomIndicator is a calculated indicator are collected,
        /// keyed by the template FilterKey, with the last one winning on a duplicate key. Each is
        /// matched to its column through the pre-renumbering FilterKey and to the live indicator
        /// through indicatorColNoDict. Its expression is rewritten to the new column numbers and
        /// the result is saved.
        /// </summary>
        private void OpreatorTemplateCalcInd(Hashtable ht) {
            List<CalveTor.Data.Define.IndicatorEntity> tempIndList = ht[CalveTor.Global.ModuleDataType.IndicatorEntity] as List<CalveTor.Data.Define.IndicatorEntity>;
            Dictionary<int, CalveTor.Data.Define.IndicatorEntity> noCalcMapping = new Dictionary<int, CalveTor.Data.Define.IndicatorEntity>();
            foreach (CalveTor.Data.Define.IndicatorEntity tempInd in tempIndList) {
                if (tempInd.CustomIndicator == null) continue;
                if (tempInd.CustomIndicator.IsCalculateIndicator == false) continue;
                noCalcMapping[tempInd.FilterKey] = tempInd;
            }

            // 收集已有结果
            Dictionary<int, Analysis.Table.CyviRa> fColNew = new Dictionary<int, Analysis.Table.CyviRa>();
            // columnFilterM maps "#oldFilterKey" to "#ColumnNumber". columnComKeyM maps an
            // indicator's NO to "#oldFilterKey", so a NO-based expression can be turned first into
            // old numbers and then into new numbers.
            Dictionary<string, string> columnFilterM = new Dictionary<string, string>();
            Dictionary<string, string> columnComKeyM = new Dictionary<string, string>();
            for (int j = frozenColumnCount; j < tableChart.ColumnList.Count; j++) {
                CyviRa ecol = tableChart.ColumnList[j];
                string oldFilterKey = "#" + ecol.FilterKey.ToString();

                string newColNo = "#" + ecol.ColumnNumber.ToString();
                columnFilterM[oldFilterKey] = newColNo;
                fColNew[ecol.FilterKey] = ecol;
                if (!indicatorColNoDict.ContainsKey(ecol.ColumnNumber)) continue;
                CalveTor.Data.Define.IndicatorEntity ind = indicatorColNoDict[ecol.ColumnNumber];
                if (!string.IsNullOrEmpty(ind.NO)) columnComKeyM[ind.NO] = oldFilterKey;
            }

            foreach (int fKey in noCalcMapping.Keys) {
                CyviRa ecol = fColNew[fKey];
                Data.Define.IndicatorEntity indEntity = noCalcMapping[fKey];
                string calcInd = indEntity.CustomIndicator.SimpleExpOutId; // 计算指标表达式
                List<string> iNoList = new List<string>();
                CalveTor.Data.Define.IndicatorEntity actInd = indicatorColNoDict[ecol.ColumnNumber];
                string newout = "";
                // An empty expression, or one equal to "/", is treated as empty and leaves iNoList
                // empty, which sends it to the fallback below.
                if (string.IsNullOrEmpty(calcInd) || calcInd == "/") calcInd = ""; else {
                    newout = Data.DataCore.DataCore.CreateInstance().ParseExpressForCalc(calcInd, columnFilterM);
                    iNoList = UI.Module.IndexMgr.CalculateIndicatorManager.Instance.GetExpressNo(newout);
                }

                bool IsRight = true;
                // The fallback rebuilds the expression from DefaultValue: NO values become "#old"
                // and then "#new". The result counts as valid only if its number count equals the
                // live indicator's sub-indicator count. For example, 2 numbers against 3
                // sub-indicators means nothing is saved.
                if (iNoList.Count == 0) { // 计算结果为0 关联替换
                    string newDefValue = OperatorCalcIndCoundDiff(indEntity);
                    calcInd = Data.DataCore.DataCore.CreateInstance().ParseExpressForCalc(newDefValue, columnComKeyM);
                    newout = Data.DataCore.DataCore.CreateInstance().ParseExpressForCalc(calcInd, columnFilterM);
                    iNoList = UI.Module.IndexMgr.CalculateIndicatorManager.Instance.GetExpressNo(newout);
                    if (iNoList.Count == 0 || iNoList.Count != actInd.CustomIndicator.IndicatorList.Count) IsRight = false;
                }
                if (IsRight) {
                    List<int> noList = new List<int>();
                    bool IsAdd = false;
                    Dictionary<int, int> noDict = new Dictionary<int, int>();
                    // The leading character of each token is dropped and the rest is parsed.
                    // noList keeps every number in order, duplicates included. IsAdd becomes true
                    // once any number parses. For example, "#3", "#5", "#3" gives [3, 5, 3].
                    foreach (string strN in iNoList) {
                        string toks = strN.Substring(1);
                        int no;
                        if (!int.TryParse(toks, out no)) continue;
                        if (noDict.ContainsKey(no)) {
                            noList.Add(no);
                        } else {
                            noDict[no] = no;
                            noList.Add(no);
                            IsAdd = true;
                        }
                    }
                    // The live indicator takes the rewritten expression before SetCalcIndicator
                    // builds the entity to save. That entity's expression is recomputed from
                    // calcInd with the same column map.
                    actInd.CustomIndicator.SimpleExpOutId = newout;
                    CalveTor.Data.Define.IndicatorEntity newInd = SetCalcIndicator(ecol, actInd, IsAdd, noList);
                    newInd.CustomIndicator.SimpleExpOutId = Data.DataCore.DataCore.CreateInstance().ParseExpressForCalc(calcInd, columnFilterM);
                    Data.DataCore.DataCore.CreateInstance().SaveIndicatorEntityCustomer(newInd);
                }
            }
        }

        /// <summary>
        /// Each sub-indicator is reloaded by CustomerId. If its stored NO differs from the
        /// template's NO, DefaultValue is rewritten. For example, "{a}+{b}" with "{a}" now stored
        /// as "{c}" becomes "{c}+{b}". A reloaded indicator with an empty NO is given a new braced
        /// Guid and saved, which is a side effect even when no rewrite follows.
        /// </summary>
        private string OperatorCalcIndCoundDiff(CalveTor.Data.Define.IndicatorEntity tempInd) {
            bool isSameNo = true;
            Dictionary<string, string> mapping = new Dictionary<string, string>();
            foreach (CalveTor.Data.Define.IndicatorEntity item in tempInd.CustomIndicator.IndicatorList) {
                CalveTor.Data.Define.IndicatorEntity cInd = Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(item.CustomerId, false);
                if (cInd.NO != item.NO) isSameNo = false;
                if (string.IsNullOrEmpty(cInd.NO)) {
                    cInd.NO = "{" + Guid.NewGuid().ToString() + "}";
                    Data.DataCore.DataCore.CreateInstance().SaveIndicatorEntityCustomer(cInd);
                }
                mapping[item.NO] = cInd.NO;
            }
            string newDefValue = tempInd.CustomIndicator.DefaultValue;
            if (isSameNo == false) {
                foreach (string key in mapping.Keys) {
                    newDefValue = newDefValue.Replace(key, mapping[key]);
                }
            }

            return newDefValue;
        }
    }
}
