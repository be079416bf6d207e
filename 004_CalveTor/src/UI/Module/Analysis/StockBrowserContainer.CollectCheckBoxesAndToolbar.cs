/*
 * Builds and wires the controls above a browser's data table: the check boxes that decide how a
 * double-clicked block changes the rows, and the toolbar button strip, whose buttons depend on
 * `browser_type`. It also dispatches the toolbar's drop-down menu items, runs the group-statistics
 * dialog, starts data extraction, collects or uncollects indicators in batches, and keeps a lazily
 * built indicator-calculator form. Most actions act on the shared `_tableContainer`, so it must
 * exist before any handler here runs. `IniButtons` must run before `ExtraData` or the menu
 * handler, because both read toolbar items it creates. Menu toggles follow one order: flip
 * `item.Checked`, store it in a field, persist it with `SerializeFormatHelper`, then apply it
 * through `SetParamMenu`.
 */
#region Using directives

using EmAppBase;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.CenterControl;
using CalveTor.UI.Module.Analysis.Statistics;
using CalveTor.UI.Module.IndexMgr.form;
using CalveTor.UI.Module.Parameter;
using System.Windows.Forms;

using System;
using System.Collections.Generic;
using StatisticDataType = CalveTor.Data.Define.CommonEnumerators.StatisticDataType;

#endregion

namespace CalveTor.UI.Module.Analysis
{
    public partial class StockBrowserContainer : ChartBase
    {
        /// <summary>
        /// Creates the calculator form only while the field is null, so later calls reuse the same
        /// form and its two handlers are subscribed once rather than once per call.
        /// </summary>
        private void InitCalculateIndicatorForm()
        {
            if (_calculateIndicatorForm == null)
            {
                _calculateIndicatorForm = new IndicatorCalculatorForm(browser_type);
                _calculateIndicatorForm.DeleteCustomerIndicatorEvent += new IndicatorCalculatorForm.DeleteCustomerIndicatorEventHandler(_calculateIndicatorForm_DeleteCustomerIndicatorEvent);
                _calculateIndicatorForm.SavedCustomerIndicatorEvent += new IndicatorCalculatorForm.SavedCustomerIndicatorEventHandler(_calculateIndicatorForm_SavedCustomerIndicatorEvent);
            }
        }

        /// <summary>
        /// Undoes `InitCalculateIndicatorForm` in reverse order: it unsubscribes, disposes and
        /// clears the field, so the next init builds a fresh form. Removing a newly built delegate
        /// works because C# delegates compare equal when their target and method match.
        /// </summary>
        private void DisposeCalculateIndicatorForm()
        {
            if (_calculateIndicatorForm != null)
            {
                _calculateIndicatorForm.DeleteCustomerIndicatorEvent -= new IndicatorCalculatorForm.DeleteCustomerIndicatorEventHandler(_calculateIndicatorForm_DeleteCustomerIndicatorEvent);
                _calculateIndicatorForm.SavedCustomerIndicatorEvent -= new IndicatorCalculatorForm.SavedCustomerIndicatorEventHandler(_calculateIndicatorForm_SavedCustomerIndicatorEvent);
                _calculateIndicatorForm.Dispose();
                _calculateIndicatorForm = null;
            }
        }

        // 删除定制指标触发的事件
        private void _calculateIndicatorForm_DeleteCustomerIndicatorEvent(List<int> customerIndicatorIdList, List<string> delIndCodeList)
        {
            // Passes the ids of the deleted custom indicators to the current table container.
            _tableContainer.DeleteCalculateIndicaor(customerIndicatorIdList);
        }

        // 保存定制指标触发的事件
        private void _calculateIndicatorForm_SavedCustomerIndicatorEvent(IndicatorEntity indicator)
        {
            // Looks up the custom indicator codes the current table already holds. A saved
            // indicator is registered with `DataCore` under -1 and this chart's `ChartID` only
            // when its code is not yet among them. A code that is already present changes nothing.
            List<string> indcodeList = _tableContainer.GetCustomerIndiatorCodeList();
            if (indcodeList.Contains(indicator.IndicatorCode))
            {
            }
            else
            {
                DataCore.CreateInstance().SetCustomerIndicatorEntity(indicator, -1, ChartID);
            }
        }

        /// <summary>
        /// Updates every open browser, not just this one. It walks each `StockBrowserContainer` in
        /// the shared `CommanDispose` list and each table inside it, and tells every table the new
        /// collect status for the given category codes. It then repaints only this container's
        /// table. When the shared list is null, only that repaint happens.
        /// </summary>
        private void BatchCollectForUI(List<string> categoryCodeList, bool isCollect)
        {
            if (CommanDispose.Instance.BrowserContainer != null)
            {
                // The count is read again on each pass, so the loop bounds follow the shared list
                // while it is being walked.
                for (int index = 0; index < CommanDispose.Instance.BrowserContainer.Count; index++)
                {
                    if (index > CommanDispose.Instance.BrowserContainer.Count - 1)
                    {
                        break;
                    }
                    StockBrowserContainer container = CommanDispose.Instance.BrowserContainer[index];
                    foreach (BrowserTableContainer browserTable in container._tableCollection.Values)
                    {
                        browserTable.CollectIndStatus(isCollect, categoryCodeList);
                    }
                }
            }
            // Only the current table is refreshed here, even though all open tables had their
            // status changed.
            _tableContainer.Table.Refresh();
        }

        /// <summary>
        /// Collects or uncollects indicators with one call per module node. Indicators are first
        /// grouped by the node id that `CollectIndicator` gives for their category. Each group is
        /// then split by whether its collect name already exists under that node. Example: A and B
        /// map to node 3 and only A exists. Collecting sends [B] with key "3". Uncollecting sends
        /// ["A"] and then B's name, each with key "3".
        /// </summary>
        private void BatchCollect(List<IndicatorEntity> indicatorList, bool isCollect)
        {
             // 进行数据转换,将当前操作的指标按照模块进行分类
            Dictionary<int, List<IndicatorEntity>> catchRelation = new Dictionary<int, List<IndicatorEntity>>();
            // Builds the node-to-indicators map; the first indicator seen for a node creates that
            // node's list.
            foreach (IndicatorEntity indicator in indicatorList)
             {
                 // 指标所属模块
                int nodeId = Global.CollectIndicator.Intance.GetNodeId(browser_type, indicator.CategoryCode);
                 // 存在
                 if (catchRelation.ContainsKey(nodeId))
                 {
                     catchRelation[nodeId].Add(indicator);
                 }
                 else
                 {
                     List<IndicatorEntity> list = new List<IndicatorEntity>();
                     list.Add(indicator);
                     catchRelation.Add(nodeId, list);
                 }
             }

             // key nodeId
             foreach (int key in catchRelation.Keys)
             {
                 // 当前存在的集合
                 List<string> existIndicatorList = new List<string>();
                 List<IndicatorEntity> notExistIndicatorList = new List<IndicatorEntity>();
                 List<string> notExistNames = new List<string>();
                 // 调用一次。 当前模块指定编号节点下指标全部收藏或者全部取消收藏。
                 foreach (IndicatorEntity indicator in catchRelation[key])
                 {
                     // 设置名称 如 MA(5,5,5)
                     string collectIndicatorName = Global.CollectIndicator.Intance.CollectIndicatorName(indicator);
                     // 该指标已经收藏过，就不需要操作
                     bool isExist = Global.CollectIndicator.Intance.IsIndicatorExist(browser_type, key, collectIndicatorName);
                     // Existing entries are kept as names, because cancelling takes names. New
                     // entries are kept both as entities, which `BatchCollect` takes, and as
                     // names, which the cancel branch uses.
                     if (isExist)
                     {
                         existIndicatorList.Add(collectIndicatorName);
                     }
                     else
                     {
                         notExistNames.Add(collectIndicatorName);
                         notExistIndicatorList.Add(indicator);
                     }
                 }
                 // Collecting sends only the indicators not yet collected under this node, so
                 // existing entries are not added twice; an empty list skips the call.
                 if (isCollect)
                 {
                     if (notExistIndicatorList.Count > 0)
                     {
                         // 收藏
                         Global.CollectIndicator.Intance.BatchCollect(browser_type, notExistIndicatorList, key.ToString());
                     }
                 }
                 else
                 {
                     if (existIndicatorList.Count > 0)
                     {
                         // 取消收藏
                         Global.CollectIndicator.Intance.BatchCancelCollect(browser_type, existIndicatorList, key.ToString());
                     }
                     // On cancel, names that were not found are sent in a second, separate
                     // `BatchCancelCollect` call, with the same node key as the first.
                     if (notExistNames.Count > 0)
                     {
                        // 既然是要取消收藏，就没必要传null 或者“” , 保证传参的标准性
                        Global.CollectIndicator.Intance.BatchCancelCollect(browser_type, notExistNames, key.ToString());
                     }
                 }

            }
        }

        /// <summary>
        /// Creates the two block double-click check boxes: "add constituents to the current page"
        /// and "take the intersection on the current page". Both share the table's `GuideMouseDown`
        /// handler and are added to `Charts`. A third box, which drops funds that are not main
        /// codes, is created only for the fund browser.
        /// </summary>
        private void InitCheckBox()
        {
            _cbAddCurrentPage = new CheckBoxExChart(ParentControl);
            _cbAddCurrentPage.GuideMouseDown += new CheckBoxExChart.GuideMouseDownHandler(_tableContainer_GuideMouseDown);
            _cbAddCurrentPage.BackColorBrush = BrushManager.Brush_214_214_214;
            _cbAddCurrentPage.Caption = "双击板块在当前页添加成分";
            Charts.Add(_cbAddCurrentPage);

            checkBox = new CheckBoxExChart(ParentControl);
            checkBox.GuideMouseDown += new CheckBoxExChart.GuideMouseDownHandler(_tableContainer_GuideMouseDown);
            checkBox.BackColorBrush = BrushManager.Brush_214_214_214;
            checkBox.Caption = "双击板块在当前页取成分交集";
            Charts.Add(checkBox);

            // Checked-changed handlers are attached only after both boxes exist, because each
            // handler reads or sets the other box.
            _cbAddCurrentPage.CheckBoxCheckedChanged += new CheckBoxExChart.CheckBoxCheckedChangedHandler(_cbAddCurrentPage_CheckBoxCheckedChanged);
            checkBox.CheckBoxCheckedChanged += new CheckBoxExChart.CheckBoxCheckedChangedHandler(CheckBox_CheckBoxCheckedChanged);

            // Non-fund browsers stop here, so `fundMainBoxChart` is not created for them, which is
            // why its handler checks for null.
            if (browser_type != BrowserType.FUND) return;
            fundMainBoxChart = new CheckBoxExChart(ParentControl);
            fundMainBoxChart.GuideMouseDown += new CheckBoxExChart.GuideMouseDownHandler(_tableContainer_GuideMouseDown);
            fundMainBoxChart.BackColorBrush = BrushManager.Brush_214_214_214;
            fundMainBoxChart.Caption = "剔除非主代码基金";
            fundMainBoxChart.CheckBoxCheckedChanged += FundMainBoxChart_CheckBoxCheckedChanged;
            Charts.Add(fundMainBoxChart);
        }

        /// <summary>
        /// Stores the flag on the table first and then calls `CorssFundMianCode`, so the filter
        /// runs with the new value. The box is set only when it differs from `isChecked`, which
        /// lets this method also be called with a state the box does not yet show.
        /// </summary>
        private void FundMainBoxChart_CheckBoxCheckedChanged(string id, bool isChecked)
        {
            _tableContainer.IsCrossFundCode = isChecked;
            if (null != fundMainBoxChart && fundMainBoxChart.IsChecked != isChecked)
                fundMainBoxChart.IsChecked = isChecked;
            _tableContainer.CorssFundMianCode();
        }

        /// <summary>
        /// Keeps the two double-click modes exclusive. Checking "intersection" unchecks "add to
        /// current page". Unchecking it re-checks "add" only when the table has more than one
        /// parent category code. Example: two codes make "add" checked and merge mode is switched
        /// with false; one code or a null list leaves "add" unchecked and the switch is not called.
        /// </summary>
        private void CheckBox_CheckBoxCheckedChanged(string id, bool isChecked)
        {
            _tableContainer.IsIntersection = isChecked;
            if (isChecked)
            {
                if (_cbAddCurrentPage.IsChecked)
                    _cbAddCurrentPage.IsChecked = false;
                _tableContainer.SwitchIsIntersectionOrMerge(false);
            }
            else
            {
                _cbAddCurrentPage.IsChecked = _tableContainer.PCategoryCodeList != null && _tableContainer.PCategoryCodeList.Count > 1;
                //修改为cbAddCurrentPage 勾选后，点击其下方复选框取消勾选，取消对另一个是否打开下钻的影响
                if (_cbAddCurrentPage.IsChecked)
                    _tableContainer.SwitchIsIntersectionOrMerge(false);
            }
        }

        /// <summary>
        /// Any change to this box turns table intersection off. Checking it also clears the
        /// intersection box if that box is checked. The non-short-circuit `&amp;` on two bools
        /// gives the same result as `&amp;&amp;`.
        /// </summary>
        private void _cbAddCurrentPage_CheckBoxCheckedChanged(string id, bool isChecked)
        {
            _tableContainer.IsIntersection = false;
            if (checkBox.IsChecked & isChecked)
                checkBox.IsChecked = false;
            if (isChecked)
                _tableContainer.SwitchIsIntersectionOrMerge(false);
        }

        /// <summary>
        /// Creates the "use historical constituents" box and registers it in `Charts`. Unlike the
        /// other boxes, no `GuideMouseDown` or checked-changed handler is attached here.
        /// </summary>
        private void IniHistoryCheckBox()
        {
            historyCheckBoxChart = new CheckBoxExChart(ParentControl);
            historyCheckBoxChart.BackColorBrush = BrushManager.Brush_214_214_214;
            historyCheckBoxChart.Caption = "使用历史成份";
            Charts.Add(historyCheckBoxChart);
        }

        private void HistoryCheckBoxChart_CheckBoxCheckedChanged(string id, bool isChecked)
        {
            // Only the block browser applies historical constituents; other browser types ignore
            // the change.
            if (browser_type == BrowserType.Block)
            {
                _tableContainer.SetHistory(isChecked);
            }
        }

        /// <summary>
        /// Builds the toolbar items and picks their order by browser type. Widths and gaps are
        /// scaled through `DPIHelper`, except the separator lines and a few fixed paddings and
        /// margins. Several items copy `item_edit_param.Width`, the DPI-scaled 92, at construction
        /// time. `item_combox` is the last entry in every branch.
        /// </summary>
        private void IniButtons()
        {
            buttonWidth = DPIHelper.Instance.GetDPIValue(81);
            int buttonpad = DPIHelper.Instance.GetDPIValue(10);
            int margon = DPIHelper.Instance.GetDPIValue(10);
            item_extra_data = new HtabItem { Id = "GetData", Caption = "提取数据", Padding = DPIHelper.Instance.GetDPIValue(8), Margon = margon, Width = buttonWidth };
            item_Shap = new HtabItem { Id = "shape", Caption = "图形展示", Padding = buttonpad, Margon = 8, Width = buttonWidth };
            item_edit_param = new HtabItem { Id = "EditParamter", Caption = "参数修改", Padding = buttonpad, Margon = margon, Width = DPIHelper.Instance.GetDPIValue(92) };
            // Separator entries are `Line` items two pixels wide; the Id letters only tell them
            // apart.
            HtabItem item_line_one = new HtabItem { ItemType = HtabItem.HabItemType.Line, Id = "f", Width = 2, Margon = 3 };
            item_blockCrossMarked = new HtabItem { Id = "BlockCrossMarked", Caption = "剔除跨市场债", Padding = buttonpad, Margon = margon, Width = DPIHelper.Instance.GetDPIValue(110) };
            item_filter = new HtabItem { Id = "DataFilter", Caption = "条件选股", Padding = buttonpad, Margon = margon, Width = buttonWidth };
            item_clear_filter = new HtabItem { Id = "CancelDataFilter", Caption = "清空条件", Padding = buttonpad, Margon = margon, Width = item_edit_param.Width };
            HtabItem item_line_two = new HtabItem { ItemType = HtabItem.HabItemType.Line, Id = "s", Width = 2, Margon = 3 };
            item_indicator_calculation = new HtabItem { Id = "IndicatorCalculation", Caption = "指标计算", Padding = buttonpad, Margon = margon, Width = item_edit_param.Width };
            item_data_statistics = new HtabItem { Id = "DataStatistics", Caption = "数据统计", Padding = buttonpad, Margon = margon, Width = item_edit_param.Width };
            HtabItem item_line_three = new HtabItem { ItemType = HtabItem.HabItemType.Line, Id = "t", Width = 2, Margon = 3 };
            item_del_indicator = new HtabItem { Id = "DeleteIndicator", Caption = "删除指标", Padding = buttonpad, Margon = DPIHelper.Instance.GetDPIValue(10), Width = item_edit_param.Width };
            item_save_template = new HtabItem { Id = "SaveModel", Caption = "保存模板", Padding = buttonpad, Margon = margon, Width = item_edit_param.Width };
            item_export = new HtabItem { Id = "ExportExcel", Caption = "导出EXCEL", Padding = buttonpad, Margon = margon, Width = DPIHelper.Instance.GetDPIValue(104) };
            item_quote_ind_set = new HtabItem { Id = "quote_ind_set", Caption = "指标设置", Margon = margon, Width = DPIHelper.Instance.GetDPIValue(14) };
            // The shape button's caption depends on the type: issuers get "bond list", fund
            // managers get "fund list", and all other types get "show chart".
            string indNameTitle = "显示图形";
            if (browser_type == BrowserType.Issuer)
                indNameTitle = "债券一览";
            else if (browser_type == BrowserType.FundManager)
                indNameTitle = "基金一览";
            item_stock_ind_shape = new HtabItem { Id = "stock_ind_shape", Caption = indNameTitle, Padding = buttonpad, Margon = margon, Width = buttonWidth };
            item_help = new HtabItem { Id = "Helper", Caption = "使用帮助", Margon = margon, Width = DPIHelper.Instance.GetDPIValue(14) };
            // The hidden "+" item is as wide as two characters of the 10-point font.
            HtabItem item_combox = new HtabItem { Id = "combox", Caption = "+", IsHide = true, Width = ((int)FontManager.CurrentFont.SzCharFont10.Width) * 2 };
            List<HtabItem> hbuttonsList = null;
            if (browser_type == BrowserType.Block)
            {
                HtabItem item_line_four = new HtabItem { ItemType = HtabItem.HabItemType.Line, Id = "f", Width = 2, Margon = 3 };
                item_del_block = new HtabItem { Id = "delblock", Caption = "删除板块", Padding = 3, Margon = 11, Width = buttonWidth };
                hbuttonsList = new List<HtabItem> {
                    item_extra_data,
                    item_edit_param,
                    item_line_one,
                    item_filter,
                    item_clear_filter,
                    item_line_two,
                    item_indicator_calculation,
                    item_data_statistics,
                    item_line_three,
                    item_del_indicator,
                    item_del_block,
                    item_line_four,
                    item_save_template,
                    item_export,
                    item_help,
                    item_quote_ind_set,item_combox
                };
            }
            else if (browser_type == BrowserType.BLOCKSEQUENCE)
            {
                // Narrows the edit-param button to the standard width for block sequences. The
                // items built above that copied its width are ints, so they keep the wider value.
                item_edit_param.Width = buttonWidth;
                item_blocktemplate = new HtabItem { Id = "BlockSaveModel", Caption = "保存模板", Padding = 3, Margon = 11, Width = buttonWidth };
                item_del_block = new HtabItem { Id = "delblock", Caption = "删除板块", Padding = 3, Margon = 11, Width = buttonWidth };
                hbuttonsList = new List<HtabItem>{
                    item_extra_data,
                    item_edit_param,
                    item_Shap,
                    item_blocktemplate,                  
                    item_del_indicator,
                    item_del_block,  
                    item_export,item_combox
                };
            }
            else
            {
                // Local-debt browsers get neither the filter buttons nor the shape button.
                if (browser_type == BrowserType.LocalDebt)
                {
                    hbuttonsList = new List<HtabItem> { item_extra_data, item_edit_param, item_line_one, item_indicator_calculation, item_data_statistics, item_line_three, item_del_indicator, item_save_template, item_export, item_help,item_combox };
                }
                else
                {
                    hbuttonsList = new List<HtabItem> {
                        item_extra_data,
                        item_edit_param,
                        item_line_one,
                        item_filter,
                        item_clear_filter,
                        item_line_two,
                        item_indicator_calculation,
                        item_data_statistics,
                        item_stock_ind_shape,
                        item_line_three,
                        item_del_indicator,
                        item_save_template,
                        item_export
                    };
                    // Index 3 puts the cross-market bond button right after the first separator,
                    // before "condition stock selection"; this is the only type-specific insert in
                    // the shared list.
                    if (browser_type == BrowserType.BOND)
                        hbuttonsList.Insert(3, item_blockCrossMarked);
                    hbuttonsList.Add(item_help);
                    // The indicator-settings item is added only for the listed types, always after
                    // help and before the hidden combo item.
                    switch (browser_type)
                    {
                        case BrowserType.STOCK:
                        case BrowserType.FUND:
                        case CalveTor.Global.BrowserType.REITS:
                        case CalveTor.Global.BrowserType.InsuranceFinancial:
                        case CalveTor.Global.BrowserType.BrokerageFinancial:
                        case CalveTor.Global.BrowserType.Pensions:
                        case CalveTor.Global.BrowserType.SunshinePrivate:
                        case CalveTor.Global.BrowserType.TrustFinancial:
                        case CalveTor.Global.BrowserType.BankFinancial:
                        case BrowserType.BOND:
                            hbuttonsList.Add(item_quote_ind_set);
                            break;
                    }
                    hbuttonsList.Add(item_combox);
                }
            }
            // The button strip shares the table's `GuideMouseDown` handler and is drawn as one
            // entry in `Charts`.
            _hbuttons = new HtabButtons(hbuttonsList, browser_type, false);
            _hbuttons.GuideMouseDown += new HtabButtons.GuideMouseDownHandler(_tableContainer_GuideMouseDown);
            Charts.Add(_hbuttons);
        }

        /// <summary>
        /// Runs the action that matches the chosen menu item's name; unknown names do nothing. The
        /// parent window handle is worked out once for the page-opening cases and is `IntPtr.Zero`
        /// when there is no parent control. Most branches also record a usage point through
        /// `ModuleStatical`.
        /// </summary>
        private void _hbuttons_DropContextMenuSelectedItem(Item item)
        {
            IntPtr parent = ParentControl != null ? ParentControl.Handle : IntPtr.Zero;
            switch (item.Name)
            {
                case "hide":
                    {
                        // Toggle pattern: flip the menu check, keep it in the field, persist it,
                        // then apply it to the table through `SetParamMenu`.
                        item.Checked = !item.Checked;
                        isHideParam = item.Checked;
                        SerializeFormatHelper.SaveHideParamProperty(isHideParam);
                        SetParamMenu(item.Name);
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.HideParameter);
                        break;
                    }
                case "default":
                    {
                        // The default-parameter toggle is not applied through `SetParamMenu`; it
                        // is pushed to the clear-filter item instead, so that item must already
                        // exist from `IniButtons`.
                        item.Checked = !item.Checked;
                        isDefualtParam = item.Checked;
                        SerializeFormatHelper.SaveDefualtParamProperty(isDefualtParam);
                        item_clear_filter.IsDefaultParame = isDefualtParam;
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.DefualtParameter);
                        break;
                    }
                case "showparamname":
                    {
                        item.Checked = !item.Checked;
                        isShowParamName = item.Checked;
                        SerializeFormatHelper.SaveShowParmNameProperty(isShowParamName);
                        SetParamMenu(item.Name);
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.ShowPataeterName);
                        break;
                    }
                case "ind":
                    {
                        // For stocks, the filter panel is hidden before the indicator manager
                        // opens. The manager receives the custom indicator codes currently in use.
                        if (browser_type == BrowserType.STOCK)
                            _tableContainer.HideFilterCommunity();
                        List<string> customerIndicatorCodeList = GetUsingCustomerIndicator();
                        ParameterManagerNew.Intance.IndicatorM(browser_type, customerIndicatorCodeList, null, ParentControl);
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.IndicatorManager);

                        break;
                    }
                case "model":
                    {
                        _tableContainer.SaveBlock();
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.SaveBlock);
                        break;
                    }
                case "exporttemplate":
                    {
                        // 导出模板的时候交换为导入模板事件
                        ImportTemplate("", false);
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.ExportInTempalte);
                        break;
                    }

                case "synctemplate":
                    {
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.TemplateAycy);
                        UserDataSyncForm userDataSyncForm = new UserDataSyncForm();
                        userDataSyncForm.ShowDialog();
                        break;
                    }

                case "excel":
                    {
                        // The three Excel entries differ only in the two flags: (false, true)
                        // here, (false, false) for "exportall" and (true, false) for
                        // "exportcheckedrow".
                        ExportExcel(false, true);
                        break;
                    }

                case "resetFilter":
                    {
                        _tableContainer.DeleteRows();
                        break;
                    }
                case "resetCondition":
                    {
                        _tableContainer.ClearAllCondition();
                        break;
                    }
                case "exportall":
                    {
                        ExportExcel(false, false);
                        break;
                    }
                case "exportcheckedrow":
                    {
                        ExportExcel(true, false);
                        break;
                    }
                //板块排序模块需要做到数据图形导出Excel
                case "block_export":
                    {
                        // Block-sequence exports pass a mode string: empty, "data" or "chart".
                        _blockSequenceBrowser.ExcelExport("");
                        break;
                    }
                case "block_export_data":
                    {
                        _blockSequenceBrowser.ExcelExport("data");
                        break;
                    }
                case "block_export_chart":
                    {
                        _blockSequenceBrowser.ExcelExport("chart");
                        break;
                    }
                case "colwidth":
                    {
                        item.Checked = !item.Checked;
                        isSarrow = item.Checked;
                        SerializeFormatHelper.SaveSallowColWidth(isSarrow);
                        SetParamMenu(item.Name);
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.ArrowColumnWidth);
                        break;
                    }
                case "numind":
                    {
                        // Each statistics entry opens the dialog with `isShow` true and its own
                        // data type.
                        OpenGroupStatisticForm(_tableContainer.GroupStatisEntity, true, StatisticDataType.Number);
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.DataGroupNumStatistics);
                        break;
                    }
                case "stringind":
                    {
                        OpenGroupStatisticForm(_tableContainer.GroupStatisEntity, true, StatisticDataType.Text);
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.DataGroupStringStatistics);
                        break;
                    }
                case "dateind":
                    {
                        OpenGroupStatisticForm(_tableContainer.GroupStatisEntity, true, StatisticDataType.Date);
                        ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.DataGroupDateStatistics);
                        break;
                    }
                case "retu_old":
                    {
                        // Opens the matching older browser page through `IApp`; browser types not
                        // listed here do nothing.
                        switch (browser_type)
                        {
                            case BrowserType.BLOCKSEQUENCE:
                                {
                                    ServiceHelper.GetService<IApp>().OpenPage("板块数据浏览器", "EM://BlockAnalysis", false, parent);
                                    break;
                                }
                            case BrowserType.BOND:
                                {
                                    ServiceHelper.GetService<IApp>().OpenPage("债券数据浏览器", "EM://Analysis?modType=BondBrowser", false, parent);
                                    break;
                                }
                            case BrowserType.FUND:
                                {
                                    ServiceHelper.GetService<IApp>().OpenPage("基金数据浏览器", "EM://Analysis?modType=FundBrowser", false, parent);
                                    break;
                                }
                            case BrowserType.FUTURE:
                                {
                                    ServiceHelper.GetService<IApp>().OpenPage("期货数据浏览器", "EM://Analysis?modType=FutureBrowser", false, parent);
                                    break;
                                }

                            case BrowserType.INDEX:
                                {
                                    ServiceHelper.GetService<IApp>().OpenPage("指数数据浏览器", "EM://Analysis?modType=IndexBrowser", false, parent);
                                    break;
                                }
                            case BrowserType.STOCK:
                                {
                                    ServiceHelper.GetService<IApp>().OpenPage("股票数据浏览器", "EM://Analysis?modType=StockBrowser", false, parent);
                                    break;
                                }
                            case BrowserType.Option:
                                {
                                    ServiceHelper.GetService<IApp>().OpenPage("期权数据浏览器", "EM://Analysis?modType=OptionBrowser", false, parent);
                                    break;
                                }
                            case BrowserType.New3Board:
                                {
                                    ServiceHelper.GetService<IApp>().OpenPage("新三板数据浏览器", "EM://Analysis?modType=New3BoardBrowser", false, parent);
                                    break;
                                }
                        }
                        break;
                    }
                case "retu_old_filter":
                    {
                        // Only bond, fund and stock browsers have a filter page to open; other
                        // types do nothing.
                        switch (browser_type)
                        {
                            case BrowserType.BOND:
                                {
                                    ServiceHelper.GetService<IApp>().OpenPage("债券筛选", "EM://SckStockFilterManager?modType=bond", false, parent);
                                    break;
                                }
                            case BrowserType.FUND:
                                {
                                    ServiceHelper.GetService<IApp>().OpenPage("基金筛选", "EM://SckStockFilterManager?modType=fund", false, parent);
                                    break;
                                }
                            case BrowserType.STOCK:
                                {
                                    ServiceHelper.GetService<IApp>().OpenPage("条件选股", "EM://SckStockFilterManager?modType=stock", false, parent);
                                    break;
                                }
                        }
                        break;
                    }
                case "indsort":
                    {
                        // This is the only branch that checks `_tableContainer` for null before
                        // using it.
                        if (_tableContainer != null)
                        {
                            if (browser_type == BrowserType.STOCK)
                                _tableContainer.HideFilterCommunity();
                            _tableContainer.IndicatorSort();
                            ModuleStatical.Instance.BrowserPoint(browser_type, ModuleEventType.IndicatorSort);
                        }
                        break;
                    }
            }
        }
        private void OpenGroupStatisticForm(GroupStatisEntity gsEntity, bool isShow, StatisticDataType statisDataType)
        {
            // Builds a new statistics form on each call. It subscribes `ButtonExcute`, copies the
            // table's column and code dictionaries into it, and titles it by type. It then either
            // shows it modally or runs it at once. The handler is removed at the end, so the form
            // reports back only while this call runs. Exceptions are logged and not rethrown.
            try
            {
                // The entity passed in is remembered so a cancelled dialog can put it back on the
                // table.
                GroupStatisEntity oldEntity = gsEntity;
                if (isShow)
                {
                    // Before showing, a non-numeric entity is cleared from the table. Example: a
                    // Text entity is cleared while the dialog is open; if the user does not press
                    // OK, the Text entity is restored.
                    if (gsEntity != null && gsEntity.StatisticType != StatisticDataType.Number)
                        _tableContainer.GroupStatisEntity = null;
                }
                groupStatisticForm = new GroupStatisticForm(browser_type);
                groupStatisticForm.TableContainer = _tableContainer;
                groupStatisticForm.ButtonExcute += groupStatisticForm_ButtonExcute;
                groupStatisticForm.IndIdColNoList = _tableContainer.IndIdColNoDict;
                groupStatisticForm.ColNoRaRdDataDict = _tableContainer.ColNoRaRdDataDict;
                groupStatisticForm.ColIndexColNoRaRdDict = _tableContainer.ColIndexColNoRaRdDcit;
                groupStatisticForm.CodeDict = _tableContainer.GetCodeDict();
                switch (statisDataType)
                {
                    case StatisticDataType.Number:
                        groupStatisticForm.Text = "数值分组统计";
                        break;
                    case StatisticDataType.Date:
                        groupStatisticForm.Text = "日期分组统计";
                        break;
                    case StatisticDataType.Text:
                        groupStatisticForm.Text = "文本分组统计";
                        break;
                }
                groupStatisticForm.SetData(gsEntity, statisDataType);
                if (isShow)
                {
                    if (groupStatisticForm.ShowDialog() != DialogResult.OK)
                        _tableContainer.GroupStatisEntity = oldEntity;
                }
                // With `isShow` false the dialog is skipped and the statistics run directly
                // through `Excute`.
                if (!isShow)
                    groupStatisticForm.Excute();
                groupStatisticForm.ButtonExcute -= groupStatisticForm_ButtonExcute;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        private void groupStatisticForm_ButtonExcute(System.Data.DataTable dateDict, GroupStatisEntity groupEntity)
        {
            // Block sequences do not keep the group entity on the table; every other type stores
            // it. Both cases then open the group-statistics view with the result table.
            if (browser_type == BrowserType.BLOCKSEQUENCE)
            {

            }
            else
            {
                _tableContainer.GroupStatisEntity = groupEntity;
            }
            OpenUI(UIType.GroupStatistic, dateDict);
        }

        private void SetParamMenu(String key)
        {
            // The hide and column-width settings apply only to the current table. Showing
            // parameter names applies to every table in `_tableCollection`. Other keys are
            // ignored.
            switch (key)
            {
                // 隐藏参数
                case "hide":
                    {
                        _tableContainer.SetHideParamter(isHideParam);
                        break;
                    }
                case "showparamname":
                    {
                        foreach (BrowserTableContainer container in _tableCollection.Values)
                        {
                            container.SetShowParamName(isShowParamName);
                        }
                        break;
                    }
                case "colwidth":
                    {
                        _tableContainer.SetIndicatorColumnWidth(isSarrow);
                        break;
                    }
            }
        }

        /// <summary>
        /// 提取数据
        /// </summary>
        private void ExtraData(bool isNoInd = false)
        {
            // The disabled state of the extract button doubles as a busy flag, so a second click
            // during an extraction returns at once.
            if (item_extra_data.IsDisabled)
                return;
            item_extra_data.IsDisabled = true;

            switch (browser_type)
            {
                // Block sequences request their data and enable the button again straight away.
                case BrowserType.BLOCKSEQUENCE:
                    _blockSequenceBrowser.RequestDate();
                    item_extra_data.IsDisabled = false;
                    return;
            }

            // With `isNoInd` set, the button state is reset through `SetButtonState(false)`, and
            // this method does not enable the extract button again.
            if (isNoInd)
                SetButtonState(false);
            else
            {
                // The table is told the button is busy before extraction starts. If
                // `ExtractionDate` returns false, both the table's flag and the button are set
                // back to enabled. On true, the button is left disabled by this method.
                _tableContainer.ExcuteButtonStatus = item_extra_data.IsDisabled;
                if (!_tableContainer.ExtractionDate(true))
                    _tableContainer.ExcuteButtonStatus = item_extra_data.IsDisabled = false;
            }
        }
    }
}
