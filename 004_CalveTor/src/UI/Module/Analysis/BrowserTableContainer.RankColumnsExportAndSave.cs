/*
 * Handles column removal, Excel export, block saving, popup dismissal and template saving for a
 * browser table container. Deleting computed columns finds matches by scanning each column's
 * expression text, then purges them from the rank filter, several column-number and index
 * dictionaries and the stock filter helper, and returns their positions and numbers. Export
 * gathers row codes and display labels by browser mode, runs Statical on non-computed columns
 * outside the firstColIndex to lastColIndex span, hands everything to FunctionHelper and records
 * usage points. Both template saves first let the back-analysis container commit its state and
 * give up with an empty string if that fails. Deletion, export and popup closing log exceptions
 * instead of rethrowing them.
 */
namespace CalveTor.UI.Module.Analysis
{
    using EmCore.Utils;
    using CalveTor.Data.DataCore;
    using CalveTor.Data.DataCore.Analysis.Entity;
    using CalveTor.Data.Define;
    using CalveTor.Global;
    using CalveTor.UI.Base;
    using CalveTor.UI.Controls;
    using CalveTor.UI.Module.Analysis.BlockBrowser;
    using CalveTor.UI.Module.Analysis.Table;
    using CalveTor.UI.Module.Analysis.TableNew;
    using CalveTor.UI.Module.BackAnalysis;
    using CalveTor.UI.Module.FilterManager;
    using CalveTor.UI.Module.FilterManager.FilterForm;
    using EmHost;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class BrowserTableContainer : ChartBase
    {
        /// <summary>
        /// Removes every trace of the non-frozen columns tagged with a RaRdExpress whose expression
        /// refers to any number in delColNoList. Element 0 of the result holds the positions and
        /// element 1 the column numbers. An empty outer list means the input was empty, nothing
        /// matched or an exception was logged. delColList is assigned before the try block, so it
        /// is never left unset, even on early return.
        /// </summary>
        private List<List<int>> DeleteRaRdColumn(List<int> delColNoList, out List<CyviRa> delColList)
        {
            delColList = new List<CyviRa>();
            List<List<int>> resultList = new List<List<int>>();
            try
            {
                if (delColNoList.Count == 0)
                {
                    return resultList;
                }
                List<int> positionList = new List<int>();
                List<int> colNoList = new List<int>();
                // Starting at frozenColumnCount means frozen columns are never removed here.
                for (int i = this.frozenColumnCount; i < this.tableChart.ColumnList.Count; i++)
                {
                    CyviRa column = this.tableChart.ColumnList[i];
                    if ((column.Tag != null) && (column.Tag is RaRdExpress))
                    {
                        RaRdExpress tag = column.Tag as RaRdExpress;
                        if (tag.ColNoIndDict != null)
                        {
                            foreach (int delColNo in delColNoList)
                            {
                                // A column matches when its expression text holds "#" plus the
                                // number, not followed by another digit. The first match ends the
                                // inner loop, so each column is recorded at most once.
                                if (!ContainsColumnNo(tag.ColumnNoExpress, delColNo))
                                {
                                    continue;
                                }
                                if (this.rankFilter.RaRdList != null)
                                {
                                    this.rankFilter.RaRdList.Remove(tag);
                                }
                                if (this.rankFilter.NullTypeDict != null)
                                {
                                    // The null-type key is built from the requested number, not
                                    // from the column's own ColumnNumber.
                                    this.rankFilter.NullTypeDict.Remove("#" + delColNo.ToString());
                                }
                                colNoList.Add(column.ColumnNumber);
                                delColList.Add(column);
                                // Positions are 1-based from the first non-frozen column: with
                                // frozenColumnCount 2, a column at index 5 is recorded as 4.
                                positionList.Add((i - this.frozenColumnCount) + 1);
                                if (this.indicatorColNoDict.ContainsKey(column.ColumnNumber))
                                {
                                    this.indicatorColNoDict.Remove(column.ColumnNumber);
                                }
                                if (this.indIdColNoDict.ContainsKey(column.ColumnNumber))
                                {
                                    this.indIdColNoDict.Remove(column.ColumnNumber);
                                }
                                if (this.colNoRaRdDataDict.ContainsKey(column.ColumnNumber))
                                {
                                    this.colNoRaRdDataDict.Remove(column.ColumnNumber);
                                }
                                // This dictionary is keyed by column index i, unlike the three
                                // above, which use ColumnNumber.
                                if (this.colIndexColNoRaRdDcit.ContainsKey(i))
                                {
                                    this.colIndexColNoRaRdDcit.Remove(i);
                                }
                                // Drops any stock filter set on the column, so filtering no longer
                                // depends on a column that is going away.
                                this.stockFilterHelper.RemoveFileterByColNo(column.ColumnNumber);
                                if (((this.rankFilter != null) && (this.rankFilter.RaRdList != null)) && this.rankFilter.RaRdList.Contains(tag))
                                {
                                    this.rankFilter.RaRdList.Remove(tag);
                                }
                                break;
                            }
                        }
                    }
                }
                // An empty outer list, rather than two empty inner lists, is what signals that
                // nothing was deleted.
                if (delColList.Count == 0)
                {
                    return resultList;
                }
                resultList.Add(positionList);
                resultList.Add(colNoList);
                return resultList;
            }
            catch (Exception exception)
            {
                LogUtility.LogTableMessage("数据中心：" + exception.Message + exception.StackTrace);
                return resultList;
            }
        }

        /// <summary>
        /// Example: in "#12+#3", colNo 1 finds "#1" at 0, but the next char '2' is a digit, so the
        /// search resumes and ends with false; colNo 3 finds "#3" at 4 and end equals the length,
        /// so the result is true.
        /// </summary>
        private static bool ContainsColumnNo(string express, int colNo)
        {
            string token = "#" + colNo.ToString();
            int index = express.IndexOf(token, StringComparison.Ordinal);
            while (index >= 0)
            {
                int end = index + token.Length;
                // Reaching the end of the string, or any non-digit, means the number is complete
                // rather than the prefix of a longer one.
                if ((end >= express.Length) || !char.IsDigit(express[end]))
                {
                    return true;
                }
                // Searching again from end skips the rejected prefix and finds a later occurrence
                // of the same token.
                index = express.IndexOf(token, end, StringComparison.Ordinal);
            }
            return false;
        }

        /// <summary>
        /// Collects the non-frozen columns whose IndicatorId is in customerIdList and deletes them
        /// in one DeleteIndciator call. A null or empty list does nothing, and so does a list that
        /// matches no column.
        /// </summary>
        public void DeleteCalculateIndicaor(List<int> customerIdList)
        {
            if ((customerIdList != null) && (customerIdList.Count != 0))
            {
                List<CyviRa> delIndList = new List<CyviRa>();
                List<int> delIndIndexList = new List<int>();
                for (int i = this.frozenColumnCount; i < this.tableChart.ColumnList.Count; i++)
                {
                    CyviRa item = this.tableChart.ColumnList[i];
                    if (customerIdList.Contains(item.IndicatorId))
                    {
                        delIndList.Add(item);
                        delIndIndexList.Add(i);
                    }
                }
                if ((delIndList.Count != 0) && (delIndIndexList.Count != 0))
                {
                    // The two lists are filled together, so entry k of delIndList is the column at
                    // table index entry k of delIndIndexList.
                    this.DeleteIndciator(delIndList, delIndIndexList, false);
                }
            }
        }

        /// <summary>
        /// Reuses the context-menu handler in ModifyParam mode, so this path behaves like choosing
        /// that menu item.
        /// </summary>
        public void ModifyIndicatorParamter()
        {
            this.tableRightMenu_MenuItemClick(CalveTor.UI.Module.Analysis.Table.TableContextMenu.MenuItemMode.ModifyParam, false);
        }

        /// <summary>
        /// Exports the current rows to Excel, either only the checked rows or the whole list,
        /// optionally as functions. When IsExport denies the mode, only a notice is shown and the
        /// finally block with its usage points is never reached.
        /// </summary>
        public void ExportExcel(bool isExportCheckedRowsData, bool isExportExcelFuntion)
        {
            if (!DataCore.CreateInstance().IsExport(this.browserMode))
            {
                MessageHelper.MessageShow("提示", "当前仅支持机构用户导出", CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);
            }
            else
            {
                try
                {
                    List<string> codeList = new List<string>(0);
                    if (isExportCheckedRowsData)
                    {
                        codeList = this.tableChart.SelectedCodeList;
                    }
                    else
                    {
                        // With any column filter active, the filtered code list is exported
                        // instead of the full one.
                        codeList = (this.stockFilterHelper.DictFilter.Count > 0) ? this.filterStockCodeList : this.stockCodeList;
                    }
                    List<string> values = new List<string>(codeList.Count);
                    List<string> comCodeList = new List<string>(codeList.Count);
                    // Combination rows are labelled "Code|Text" from nodeDict. values and
                    // comCodeList are built from the keys nodeDict uses, and only after that is
                    // codeList replaced through GuidToCode.
                    if (this.browserMode == CalveTor.Global.BrowserType.Combination)
                    {
                        foreach (string code in codeList)
                        {
                            comCodeList.Add(code);
                            values.Add(this.nodeDict[code].Code + "|" + this.nodeDict[code].Text);
                        }
                        codeList = this.GuidToCode(codeList, false);
                    }
                    else if (this.browserMode == CalveTor.Global.BrowserType.Block)
                    {
                        foreach (string code in codeList)
                        {
                            comCodeList.Add(code);
                            // Block rows keep their keys in comCodeList so the exporter can look the
                            // nodes up again.
                            values.Add(this.nodeDict[code].Text);
                        }
                    }
                    else
                    {
                        // All other modes label rows with the stock name from blockDict; a code
                        // missing from blockDict throws, and the exception is logged below.
                        foreach (string code in codeList)
                        {
                            values.Add(this.blockDict[code].StockName);
                        }
                    }
                    List<int> indIdList = new List<int>();
                    List<DataType> typeList = new List<DataType>();
                    List<int> indexList = new List<int>();
                    List<string> formatList = new List<string>();
                    List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
                    // The two loops cover the columns before firstColIndex and after lastColIndex,
                    // skipping computed RaRd columns; the span from firstColIndex to lastColIndex
                    // is left out. Every collected column must have an entry in
                    // indicatorColNoDict, or the lookup throws and the export is abandoned.
                    for (int i = this.frozenColumnCount; i < this.firstColIndex; i++)
                    {
                        CyviRa column = this.tableChart.ColumnList[i];
                        if (!(column.Tag is RaRdExpress))
                        {
                            indexList.Add(i);
                            indIdList.Add(column.IndicatorId);
                            typeList.Add(column.DataType);
                            formatList.Add(column.FormatString);
                            indicatorList.Add(this.indicatorColNoDict[column.ColumnNumber]);
                        }
                    }
                    for (int j = this.lastColIndex + 1; j < this.tableChart.ColumnList.Count; j++)
                    {
                        CyviRa column = this.tableChart.ColumnList[j];
                        if (!((column.Tag is RaRdExpress) || column.Frozen))
                        {
                            indexList.Add(j);
                            indIdList.Add(column.IndicatorId);
                            typeList.Add(column.DataType);
                            formatList.Add(column.FormatString);
                            indicatorList.Add(this.indicatorColNoDict[column.ColumnNumber]);
                        }
                    }
                    if (indexList.Count > 0)
                    {
                        // The five lists stay parallel: entry k of each describes the column at
                        // table index indexList[k].
                        this.Statical(indexList, indIdList, typeList, formatList, indicatorList, false);
                    }
                    // A function export with real-time quote columns asks for confirmation;
                    // cancelling returns here, yet the finally block still records usage points.
                    if (((isExportExcelFuntion && (this.quoteColNoList != null)) && ((this.quoteColNoList.Count > 0) && (MessageHelper.MessageShow("提示", "函数导出功能暂不支持实时行情指标，是否继续？", CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OKANDCANCEL) != DialogResult.OK))))
                    {
                        return;
                    }
                    // LocalDebt mode uses a fixed sheet title, while the other modes use
                    // CurrentSheetTitle.
                    FunctionHelper.ExportToExcel(this.browserMode, this.tableChart, isExportExcelFuntion, codeList, values, (this.browserMode == CalveTor.Global.BrowserType.LocalDebt) ? "地方债务数据浏览器" : this.CurrentSheetTitle, this.statisticsChart, this.colNoRaRdDataDict, this.nodeDict, this.selfDict, this.blockDict, comCodeList);
                }
                catch (Exception exception)
                {
                    LogUtility.LogTableMessage("数据中心：" + exception.Message + exception.StackTrace);
                }
                finally
                {
                    // Runs after success, failure or cancellation: one point for the export kind,
                    // one per indicator column, and one per category whose block data has a
                    // non-empty code.
                    ModuleStatical.Instance.BrowserPoint(this.browserMode, isExportExcelFuntion ? CalveTor.Global.ModuleEventType.FunctionExport : CalveTor.Global.ModuleEventType.WidgetQidian);
                    if (this.indicatorColNoDict != null)
                    {
                        foreach (int colNo in this.indicatorColNoDict.Keys)
                        {
                            ModuleStatical.Instance.BrowserPoint(this.browserMode, CalveTor.Global.ModuleEventType.Export, this.indicatorColNoDict[colNo]);
                        }
                    }
                    foreach (string categoryCode in this.pCategoryCodeList)
                    {
                        BkDataCpy blockDataByInnerCode = DataCore.CreateInstance().GetBlockDataByInnerCode(categoryCode);
                        if (!string.IsNullOrEmpty(blockDataByInnerCode.code))
                        {
                            ModuleStatical.Instance.BrowserPoint(this.browserMode, CalveTor.Global.ModuleEventType.Export, blockDataByInnerCode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the distinct codes of the indicators in indicatorColNoDict that carry a
        /// CustomIndicator, in the dictionary's enumeration order; the result is empty when none
        /// do.
        /// </summary>
        public List<string> GetCustomerIndiatorCodeList()
        {
            List<string> codeList = new List<string>();
            foreach (IndicatorEntity entity in this.indicatorColNoDict.Values)
            {
                if (entity.CustomIndicator == null)
                {
                    continue;
                }
                if (!codeList.Contains(entity.IndicatorCode))
                {
                    codeList.Add(entity.IndicatorCode);
                }
            }
            return codeList;
        }

        public void SetHideParamter(bool isHide)
        {
            this.tableChart.IsHideParamter = isHide;
        }

        public void SetShowParamName(bool isShow)
        {
            this.tableChart.IsShowParamterName = isShow;
        }

        /// <summary>
        /// BOND mode saves every code in the table, while other modes save only the selected codes.
        /// Either list is copied into a new list first. A null or empty source returns without
        /// calling FunctionHelper.
        /// </summary>
        public void SaveBlock()
        {
            if (this.browserMode == CalveTor.Global.BrowserType.BOND)
            {
                if ((this.tableChart.CodeList == null) || (this.tableChart.CodeList.Count == 0))
                {
                    return;
                }
                List<string> dataColl = new List<string>();
                dataColl.AddRange(this.tableChart.CodeList);
                FunctionHelper.SaveBlock(dataColl);
            }
            else
            {
                if ((this.tableChart.SelectedCodeList == null) || (this.tableChart.SelectedCodeList.Count == 0))
                {
                    return;
                }
                List<string> selectedCodeList = new List<string>();
                selectedCodeList.AddRange(this.tableChart.SelectedCodeList);
                FunctionHelper.SaveBlock(selectedCodeList);
            }
        }

        /// <summary>
        /// Closes the popups around the table for a click at location: the column filter menu, the
        /// back-analysis controls, mForms and the block history controls. isForceClose is passed
        /// only to the back-analysis container.
        /// </summary>
        public void CloseFileterMenu(Point location, bool isForceClose = false)
        {
            try
            {
                if ((this.tableChart != null) && this.tableChart.OtherControlShowing)
                {
                    this.tableChart.OtherControlShowing = false;
                }
                // Passing null with the click location is how this member is called to deal with
                // the column filter menu here.
                this.ShowColFilterMenu(null, location);
                if (this.backAnalysisContainer != null)
                {
                    this.backAnalysisContainer.CloseControl(location, isForceClose);
                }
                if (this.mForms != null)
                {
                    this.mForms.CloseControl(location);
                    // The comparisons are strict, so a click exactly on the edge of mForms counts
                    // as inside and leaves the map form shown.
                    if ((((location.X < this.mForms.Left) || (location.X > this.mForms.Right)) || (location.Y < this.mForms.Top)) || (location.Y > this.mForms.Bottom))
                    {
                        // Invoke runs HideMapForm on the thread that owns the parent control and
                        // waits for it to finish.
                        base.ParentControl.Invoke(new HideControl(this.HideMapForm));
                    }
                }
                if (this.blockHistory != null)
                {
                    this.blockHistory.SetControlVisible(location);
                }
            }
            catch (Exception exception)
            {
                LogUtility.LogTableMessage("数据中心：" + exception.Message + exception.StackTrace);
            }
        }

        /// <summary>
        /// Saves the current browser state as a template and returns the helper's result string. An
        /// empty string means the back-analysis container refused the save.
        /// </summary>
        public string SaveTemplates()
        {
            if (this.backAnalysisContainer != null)
            {
                // A positive filterUiHeight means the filter area is open, and it is closed before
                // saving; the point (0,0) goes with a non-forced close.
                if (this.filterUiHeight > 0)
                {
                    this.backAnalysisContainer.CloseControl(new Point(0, 0), false);
                }
                bool isOk;
                this.backAnalysisContainer.SaveTemplateExcute(out isOk);
                if (!isOk)
                {
                    return "";
                }
            }
            // The helpers receive an empty RankFilter rather than null when none exists yet.
            if (this.rankFilter == null)
            {
                this.rankFilter = new RankFilter();
            }
            Dictionary<string, List<IndicatorEntity>> tabPageIdAndIndList = null;
            // Only Block mode reads the per-tab-page indicator lists from blockHistory; other
            // modes pass null.
            if (this.browserMode == CalveTor.Global.BrowserType.Block)
            {
                tabPageIdAndIndList = this.blockHistory.GetTabPageIdAndIndList();
            }
            List<string> codeList = new List<string>();
            List<string> bondCodeList = new List<string>();
            // codeList takes every blockDict key, but bondCodeList only gets entries for keys
            // found in blockBondDict, so the two lists can differ in length and are not
            // index-aligned.
            foreach (string code in this.blockDict.Keys)
            {
                codeList.Add(code);
                if ((this.blockBondDict != null) && this.blockBondDict.ContainsKey(code))
                {
                    bondCodeList.Add(this.blockBondDict[code]);
                }
            }
            // Group statistics are saved only while their UI is visible; a missing blockHistory
            // gives a null history and an empty current tab page id.
            return FunctionHelper.SaveTemplate(this.browserMode, this.CurrentSheetTitle, this.tableChart, this.stockFilterHelper, this.pCategoryCodeList, this.delStockCodeList, this.addStockCodeDict, this.combinaAndTypeDict, this.rankFilter, this.quoteColNoList, this.GroupStatisticUIVisible ? this.GroupStatisEntity : null, tabPageIdAndIndList, (this.blockHistory == null) ? null : this.blockHistory.HistoryDict, codeList, bondCodeList, (this.blockHistory == null) ? "" : this.blockHistory.CurTabPageId, this.IsIntersection, this.MarcoShapeInfo, this.BlockNameList);
        }

        /// <summary>
        /// Works like SaveTemplates, with the same back-analysis commit and empty-string failure,
        /// but saves under templateName with paramString. No tab-page indicator lists or code lists
        /// are passed.
        /// </summary>
        public string SavePlanTemplate(string templateName, string paramString)
        {
            if (this.backAnalysisContainer != null)
            {
                if (this.filterUiHeight > 0)
                {
                    this.backAnalysisContainer.CloseControl(new Point(0, 0), false);
                }
                bool isOk;
                this.backAnalysisContainer.SaveTemplateExcute(out isOk);
                if (!isOk)
                {
                    return "";
                }
            }
            if (this.rankFilter == null)
            {
                this.rankFilter = new RankFilter();
            }
            return FunctionHelper.SaveTemplateRorPlan(this.browserMode, templateName, this.tableChart, this.stockFilterHelper, this.pCategoryCodeList, this.delStockCodeList, this.addStockCodeDict, this.combinaAndTypeDict, this.rankFilter, this.quoteColNoList, this.GroupStatisticUIVisible ? this.GroupStatisEntity : null, null, (this.blockHistory == null) ? null : this.blockHistory.HistoryDict, (this.blockHistory == null) ? "" : this.blockHistory.CurTabPageId, this.IsIntersection, paramString);
        }
    }
}
