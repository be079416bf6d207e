/*
 * Handles the browser's toolbar. HbuttonsBtnClick maps a button id string to an action: data
 * extraction, parameter editing, cross marking, filtering, indicator calculation, statistics,
 * deletion, template saving, Excel export, side panels, quote settings, help, and opening the
 * older browser pages. Most actions then record a usage point through ModuleStatical. The work
 * goes to whichever view fits browser_type: the table container, the block-sequence browser, or
 * the macro chart. OpenUI and CloseUI keep the filter, statistics and shape toggle buttons
 * consistent and tell the table container which side panel to show. On these toggle buttons
 * IsDisabled serves as the "on" flag, and it is mirrored into fields such as isShowFilterUi and
 * isBlockCrossMarked.
 */
namespace CalveTor.UI.Module.Analysis
{
    using EmAppBase;
    using EmCore.Utils;
    using CalveTor.Data.Define;
    using CalveTor.Data.DataCore;
    using CalveTor.Global;
    using CalveTor.UI.Base;
    using CalveTor.UI.Controls;
    using CalveTor.UI.Module.Analysis;
    using CalveTor.UI.Module.Analysis.BlockBrowser;
    using CalveTor.UI.Module.Analysis.BlockSequenceBrowser;
    using CalveTor.UI.Module.Analysis.Statistics;
    using CalveTor.UI.Module.Analysis.Tree;
    using EmHost;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;
    using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;

public partial class StockBrowserContainer : ChartBase
{
    #region Buttons相关
    /// <summary>
    /// Central toolbar dispatcher. The ids "0" and "GetData" share the extraction branch, and an
    /// unknown id falls through the switch with no action. After the switch, focus goes back to the
    /// table, and a template key produced by SaveModel is handed to the template tree. Cases that
    /// return early skip both of those steps. Any exception is logged together with the id and is
    /// not rethrown.
    /// </summary>
    private void HbuttonsBtnClick(string currentId)
    {
        try
        {
            // Only the SaveModel case assigns this. A non-empty value after the switch opens that
            // template for editing in the template tree.
            string key = "";

            switch (currentId)
            {
                #region 图形

                case "shape":
                    // The shape button is disabled for as long as the block-sequence browser
                    // reports that its chart is showing, so it cannot be pressed again while the
                    // chart is up.
                    _blockSequenceBrowser.ShowChart();
                    item_Shap.IsDisabled = _blockSequenceBrowser.IsShowingChart;
                    break;

                #endregion 图形

                #region 提取数据

                case "0":
                case "GetData":
                    // Local-debt browsers feed the macro chart as well as the table. Every other
                    // browser type goes straight to ExtraData.
                    if (this.browser_type == BrowserType.LocalDebt)
                    {
                        // The current tab's caption is copied into the table before extraction, so
                        // the results are tied to the visible sheet. SaveModel and ExportExcel
                        // repeat this step.
                        _tableContainer.CurrentSheetTitle = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
                        List<TreeNode> checkedCodeList = _mainBlockTree.GetAllCheckedNode();
                        List<Node> indicatorList = _tableContainer.IndicatorToNode("", 1);
                        // True only when at least one code is checked and at least one indicator
                        // exists. Example: 3 checked codes and 0 indicators gives false, so the
                        // data sheet is shown and plain extraction runs below.
                        isExtraDateed = checkedCodeList.Count > 0 && indicatorList.Count > 0;
                        if (!isExtraDateed)
                        {
                            // With nothing to chart, the data sheet is made current. LayOut runs
                            // only when a chart already exists, so the layout reflects the switch.
                            _hTabSheet.SheetCurrentId = "data";
                            if (macroChart != null) LayOut();
                        }

                        // The checked codes are pushed to the table only when the block tree's
                        // check state has changed since the last push. This avoids rebuilding the
                        // block rows on every click.
                        if (isCheckedStatusBlockTreeChanged)
                            _tableContainer.AddBlockForLocalDebt(checkedCodeList, true);

                        // The hint does not stop the handler. The queued chart update and any
                        // extraction below still run.
                        if (_tableContainer.IndicatorColNoDict == null || _tableContainer.IndicatorColNoDict.Count == 0)
                        {
                            MessageHelper.MessageShow("提示", "请在左边指标树上双击指标或指标上右键添加指标，再提取数据！");
                            SetFocuse(_tableContainer);
                        }
                        // BeginInvoke queues this work on the UI thread to run after the current
                        // click handler returns. The lambda captures checkedCodeList and
                        // indicatorList as they are at this moment.
                        ParentControl.BeginInvoke(new MethodInvoker(() =>
                        {
                            // Each checked tree node becomes a flat, non-catalog Node at depth 1
                            // whose Id and Code both come from InnerCode. This is the shape the
                            // macro chart's tree data expects.
                            List<Node> selectedNodeList = new List<Node>();
                            foreach (var item in checkedCodeList)
                            {
                                Node codeNode = new Node();
                                codeNode.ChildNodeList = new List<Node>();
                                codeNode.Id = item.InnerCode;
                                codeNode.Code = item.InnerCode;
                                codeNode.IsCatalog = false;
                                codeNode.Text = item.Text;
                                codeNode.Category = item.Category;
                                codeNode.IsShowCheckBox = true;
                                codeNode.Depth = 1;
                                selectedNodeList.Add(codeNode);
                            }
                            // The null check is read before GetMacroChart is called. If there was
                            // no chart at this point, LayOut runs once the data has been set.
                            bool isMarcoNull = this.macroChart == null;
                            // Template column mappings are used once. They translate old ids to
                            // new ones inside the chart and are then cleared, so a later
                            // extraction does not apply them again.
                            if (_tableContainer.TemplateColumnDict != null && _tableContainer.TemplateColumnDict.Count > 0)
                            {
                                GetMacroChart().SwitchIdOldToNew(_tableContainer.TemplateColumnDict, _tableContainer.TemplateIndicatorDict);
                                _tableContainer.TemplateColumnDict.Clear(); _tableContainer.TemplateIndicatorDict.Clear();
                            }
                            GetMacroChart().SetLocalDebtTreeData(indicatorList, selectedNodeList);
                            if (isMarcoNull)
                                LayOut();
                        }));

                        // Direct extraction happens here only when there is nothing to chart.
                        // Otherwise the queued chart update is the only data path started by this
                        // click.
                        if (!isExtraDateed)
                            ExtraData(false);
                    }
                    else
                    {
                        ExtraData(false);
                    }
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.ExtraData);
                    break;

                #endregion 提取数据

                #region 编辑参数

                case "EditParamter":
                    // The button stays disabled while the parameter dialog runs synchronously, so
                    // it cannot be re-entered, and is re-enabled afterwards.
                    item_edit_param.IsDisabled = true;
                    if (this.browser_type == BrowserType.BLOCKSEQUENCE)
                        _blockSequenceBrowser.ModifyIndicatorParam();
                    else
                        _tableContainer.ModifyIndicatorParamter();
                    item_edit_param.IsDisabled = false;
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.EditParamter);
                    break;

                #endregion 编辑参数

                #region 交叉标记

                case "BlockCrossMarked":
                    // The size limit is checked only when marking is being switched on, that is,
                    // when IsDisabled is still false. Switching it off is always allowed, even
                    // above 25000 blocks.
                    if (_tableContainer.BlockDict.Count > 25000 && !item_blockCrossMarked.IsDisabled)
                    {
                        MessageHelper.MessageShow("提示", "当前提取板块成分过多，请删减后重新提取");
                        return;
                    }
                    // Flips the toggle and copies the new state into isBlockCrossMarked and into
                    // the table's request flag, so the next request includes or drops cross marks.
                    item_blockCrossMarked.IsDisabled = !item_blockCrossMarked.IsDisabled;
                    isBlockCrossMarked = item_blockCrossMarked.IsDisabled;
                    _tableContainer.IsRequestBlockCrossMarked = isBlockCrossMarked;
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.CrossMarket);
                    break;

                #endregion 交叉标记

                #region 数据筛选

                case "DataFilter":
                    // With all arguments null, ShowFilterUI only toggles the filter panel and sets
                    // no filter information.
                    ShowFilterUI(null, null, null);
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.ConditionStock);
                    break;

                #endregion 数据筛选

                #region 清空数据筛选

                case "CancelDataFilter":
                    // The clear-filter button is held disabled while CancelFileter runs, then
                    // re-enabled.
                    item_clear_filter.IsDisabled = true;
                    _tableContainer.CancelFileter();
                    item_clear_filter.IsDisabled = false;
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.ClearConditionStock);
                    break;

                #endregion 清空数据筛选

                #region 指标计算

                case "IndicatorCalculation":
                    // For stock browsers the filter community panel is hidden before the
                    // calculation dialog opens.
                    if (this.browser_type == BrowserType.STOCK)
                        _tableContainer.HideFilterCommunity();

                    item_indicator_calculation.IsDisabled = true;
                    Dictionary<int, IndicatorEntity> indColDict = _tableContainer.GetIndDictForCalculation();
                    Dictionary<int, IndicatorEntity> showCalculationDict = new Dictionary<int, IndicatorEntity>();
                    // Only columns whose data type is in the case list below are offered for
                    // calculation. Example: with column 3 of type DEC_PRICE and column 5 of a type
                    // not listed, only column 3 reaches the dialog.
                    foreach (int colNo in indColDict.Keys)
                    {
                        #region 一期支持计算的AU类型的指标
                        IndicatorEntity indEntity = indColDict[colNo];
                        switch (indEntity.IndDataType)
                        {
                            case EmCore.Utils.DataType.Logical:
                            case EmCore.Utils.DataType.DEC_SINGLE:
                            case EmCore.Utils.DataType.DEC_ORIGINAL:
                            case EmCore.Utils.DataType.DEC_PRICE:
                            case EmCore.Utils.DataType.DEC_BOND_NET_PRICE:
                            case EmCore.Utils.DataType.DEC_RATE:
                            case EmCore.Utils.DataType.CHAR1024:
                            case EmCore.Utils.DataType.CHAR1024_UN_CACHE:
                            case EmCore.Utils.DataType.DEC_SINGLE_ORIGINAL:
                            case EmCore.Utils.DataType.DEC_PRICE_ORIGINAL:
                            case EmCore.Utils.DataType.DEC_BOND_NET_PRICE_ROGINAL:
                            case EmCore.Utils.DataType.DEC_RATE_ORIGINAL:
                                showCalculationDict[colNo] = indEntity;
                                break;
                            default:
                                break;
                        }
                        #endregion
                    }
                    // The dialog is created and shown only when at least one supported column
                    // exists. Otherwise the case goes straight to disposal and re-enabling.
                    if (showCalculationDict.Count > 0)
                    {
                        InitCalculateIndicatorForm();
                        _calculateIndicatorForm.SetDataSouce(showCalculationDict);
                        if (_calculateIndicatorForm.ShowDialog() == DialogResult.OK)
                        {
                            // Codes of the custom indicators already in this table. They decide
                            // below whether a returned indicator updates an existing column or is
                            // added as a new one.
                            List<string> customIndCodeList = _tableContainer.GetCustomerIndiatorCodeList();
                            List<IndicatorEntity> result = _calculateIndicatorForm.GetIndicators();
                            if (result != null)
                            {
                                foreach (IndicatorEntity item in result)
                                {
                                    // An indicator already in the table is written back only if it
                                    // is a calculated indicator. Its column number comes from the
                                    // first column whose CustomerId matches.
                                    if (customIndCodeList.Contains(item.IndicatorCode))
                                    {
                                        if (item.CustomIndicator != null && item.CustomIndicator.IsCalculateIndicator)
                                        {
                                            foreach (var temp in indColDict)
                                            {
                                                if (item.CustomerId == temp.Value.CustomerId)
                                                {
                                                    DataCore.CreateInstance().SetCustomerIndicatorEntityEx(item, temp.Key, this.ChartID);
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // A new custom indicator is registered with column -1,
                                        // which marks it as having no existing column.
                                        if (item.CustomIndicator != null)
                                            DataCore.CreateInstance().SetCustomerIndicatorEntityEx(item, -1, this.ChartID);
                                    }
                                }
                            }
                        }
                    }
                    // Runs whether or not the dialog was shown or confirmed, so the form is
                    // released on every path through this case.
                    DisposeCalculateIndicatorForm();
                    item_indicator_calculation.IsDisabled = false;
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.IndicatorCalculation);
                    break;

                #endregion 指标计算

                #region 数据统计

                case "DataStatistics":
                    // OpenUI toggles the statistics panel according to the table's current
                    // visibility of that panel.
                    this.OpenUI(UIType.Statistic);
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.DataStatistics);
                    break;

                #endregion 数据统计

                #region 删除指标

                case "DeleteIndicator":
                    // The delete goes to the block-sequence browser or to the table, depending on
                    // the type. For local debt, the toolbar's indicator flag is then refreshed
                    // from the table.
                    item_del_indicator.IsDisabled = true;
                    if (this.browser_type == BrowserType.BLOCKSEQUENCE)
                        _blockSequenceBrowser.DeleteIndicator();
                    else
                        _tableContainer.DeleteIndicator();
                    item_del_indicator.IsDisabled = false;
                    if (this.browser_type == BrowserType.LocalDebt)
                        _hbuttons.IsHasIndicator = _tableContainer.IsHasIndicator;
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.DeleteIndicator);
                    break;

                #endregion 删除指标

                #region 删除板块

                case "delblock":
                    // For Block browsers the table deletes the block and the toolbar's block flag
                    // is refreshed. Every other type delegates to the block-sequence browser.
                    if (this.browser_type == BrowserType.Block)
                    {
                        _tableContainer.DeleteBlock();
                        _hbuttons.IsHasBlock = _tableContainer.IsHasBlock;
                    }
                    else
                        _blockSequenceBrowser.DeleteBlock();
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.DeleteBlock);
                    break;

                #endregion 删除板块

                #region 保存模板

                case "SaveModel":
                    // The save button stays disabled until SaveTemplates returns, or until the
                    // user cancels in the mismatch prompt below.
                    item_save_template.IsDisabled = true;
                    //保存时，倒算一下当前表格持有的TitleOnly
                    _tableContainer.CurrentSheetTitle = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
                    //宏图的图形处理
                    if (this.browser_type == BrowserType.LocalDebt)
                    {
                        List<string> columns = _tableContainer.GetIndicatorColumnNumber();//当前页非默认的指标列
                        List<string> blockCodes = _tableContainer.GetAllRequestCode();//当前页存在的板块

                        // With a shape open, its data is saved only if the chart confirms that it
                        // matches the current indicator columns and block codes. With no shape
                        // open, any shape info is cleared.
                        if (isOpenShape)
                        {
                            bool isSave = GetMacroChart().IsSave(columns, blockCodes);
                            if (isSave)
                            {
                                //数据列有效，可以保存数据列和图形
                                _tableContainer.MarcoShapeInfo = GetMacroChart().MacroDefalutDataOut;
                            }
                            //图形对数据列无效，或者，无有效板块
                            else
                            {
                                // If the chart and data do not match, OK drops the shape and saves
                                // only the data. Cancel re-enables the button and returns, so no
                                // template is saved and the focus step at the end is skipped.
                                if (MessageHelper.MessageShow("提示", "当前图形页与数据页展示内容不一致，点击确定后将直接保存数据页内容，您绘制的图形将无法被保存，是否继续？", ButtonControlExChart.ButtonType.OKANDCANCEL) == DialogResult.OK)
                                {
                                    _tableContainer.MarcoShapeInfo = null;
                                    SetFocuse(_tableContainer);
                                }
                                else
                                {
                                    item_save_template.IsDisabled = false;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            _tableContainer.MarcoShapeInfo = null;
                        }

                    }
                    // SaveTemplates returns the template key, which is used after the switch to
                    // open that template in the template tree.
                    key = _tableContainer.SaveTemplates();
                    item_save_template.IsDisabled = false;
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.SaveTemplate);
                    break;

                // Block-sequence template save. The sheet caption goes to the block browser
                // instead of the table, and no key is returned.
                case "BlockSaveModel":
                    item_blocktemplate.IsDisabled = true;
                    _blockSequenceBrowser.CurrentSheetCaption = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
                    _blockSequenceBrowser.SaveTemplate();
                    item_blocktemplate.IsDisabled = false;
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.SaveTemplate);
                    break;

                #endregion 保存模板

                #region 导出EXCEL

                // Exports all rows without functions. This case records no usage point of its own.
                case "ExportExcel":
                    ExportExcel(false, false);
                    break;

                #endregion 导出EXCEL

                #region 扩展窗口

                case "stock_ind_shape":
                    // One button opens a different side panel depending on the type: the bond
                    // panel for issuers, the fund-manager panel for fund managers, and the stock
                    // indicator shape panel otherwise.
                    if (browser_type == BrowserType.Issuer)
                        OpenUI(UIType.BondsIn);
                    else if (browser_type == BrowserType.FundManager)
                    {
                        OpenUI(UIType.FundManager);
                    }
                    else
                    {
                        OpenUI(UIType.StockIndShape);
                    }
                    CalveTor.Global.ModuleStatical.Instance.BrowserPoint(this.browser_type, ModuleEventType.ShowShape);
                    break;

                #endregion 扩展窗口

                #region 行情指标配置

                case "quote_ind_set":
                    // A modal quote-settings dialog for this browser type. The follow-up steps run
                    // only when the user confirms with OK.
                    CenterControl.QuoteIndSet indSet = new CenterControl.QuoteIndSet(this.browser_type);
                    if (indSet.ShowDialog() == DialogResult.OK)
                    {
                        DataCore.CreateInstance().IniDeplace();
                        // Refresh-frequency changes apply only to stock browsers that have a quote
                        // packet. The new rate is then copied to every other stock container, so
                        // all stock pages refresh at the same rate.
                        if (this.quoteDataPacket != null && this.browser_type == BrowserType.STOCK)
                        {
                            this.quoteDataPacket.RefreshType = indSet.QuoteRefreshFrequency;
                            if (CalveTor.Global.CommanDispose.Instance.BrowserContainer != null)
                            {
                                //所有的股票市场模板相互同步刷新频率，保持刷新频率相同
                                foreach (StockBrowserContainer container in CalveTor.Global.CommanDispose.Instance.BrowserContainer)
                                {
                                    if (container != this && container.browser_type == BrowserType.STOCK && container.quoteDataPacket != null && container.quoteDataPacket.RefreshType != this.quoteDataPacket.RefreshType)
                                    {
                                        container.quoteDataPacket.RefreshType = this.quoteDataPacket.RefreshType;
                                    }
                                }
                            }
                            // Quote indicator data is requested again after the frequency change,
                            // so the table picks up the new setting.
                            if (_tableContainer != null)
                                _tableContainer.RequestQuoteIndData();
                        }
                    }
                    // RefreshUI runs for every type except block sequence, whether or not the
                    // dialog was confirmed.
                    switch (this.browser_type)
                    {
                        case BrowserType.BLOCKSEQUENCE:
                            break;

                        default:
                            RefreshUI();
                            break;
                    }
                    break;

                #endregion 行情指标配置

                #region 帮助

                case "Helper":
                    // The help base URL is looked up from the server list by key. Bond browsers
                    // then append one article path and all other types another.
                    var url = PublicInterfaceForModel.GetUrlFromUrlServerList("CLUBJG");
                    switch (this.browser_type)
                    {
                        case BrowserType.BOND:
                            ServiceHelper.GetService<IApp>().OpenPage("使用说明", url + "/?/article/9527", false);
                            break;
                        default:
                            ServiceHelper.GetService<IApp>().OpenPage("使用说明", url + "/?/article/32", false);
                            break;
                    }
                    break;

                #endregion 帮助

                #region 返回老浏览器

                case "RetuOld":
                    // The parent window handle is passed to OpenPage when a parent control exists,
                    // and IntPtr.Zero otherwise. Types not listed in the switch open nothing.
                    IntPtr parentWndHandle = ParentControl != null ? ParentControl.Handle : IntPtr.Zero;
                    switch (this.browser_type)
                    {
                        case BrowserType.BLOCKSEQUENCE:
                            ServiceHelper.GetService<IApp>().OpenPage("板块数据浏览器", "EM://BlockAnalysis", false, parentWndHandle);
                            break;

                        case BrowserType.BOND:
                            ServiceHelper.GetService<IApp>().OpenPage("债券数据浏览器", "EM://Analysis?modType=BondBrowser", false, parentWndHandle);
                            break;

                        case BrowserType.FUND:
                            EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>().OpenPage("基金数据浏览器", "EM://Analysis?modType=FundBrowser", false, parentWndHandle);
                            break;

                        case BrowserType.FUTURE:
                            ServiceHelper.GetService<IApp>().OpenPage("期货数据浏览器", "EM://Analysis?modType=FutureBrowser", false, parentWndHandle);
                            break;

                        case BrowserType.INDEX:
                            ServiceHelper.GetService<IApp>().OpenPage("指数数据浏览器", "EM://Analysis?modType=IndexBrowser", false, parentWndHandle);
                            break;

                        case BrowserType.STOCK:
                            ServiceHelper.GetService<IApp>().OpenPage("股票数据浏览器", "EM://Analysis?modType=StockBrowser", false, parentWndHandle);
                            break;
                        case BrowserType.Option:
                            ServiceHelper.GetService<IApp>().OpenPage("期权数据浏览器", "EM://Analysis?modType=OptionBrowser", false, parentWndHandle);
                            break;

                        case BrowserType.New3Board:
                            ServiceHelper.GetService<IApp>().OpenPage("新三板数据浏览器", "EM://Analysis?modType=New3BoardBrowser", false, parentWndHandle);
                            break;
                        case BrowserType.BankFinancial:
                            ServiceHelper.GetService<IApp>().OpenPage("银行据浏览器", "EM://Analysis?modType=FundBrowser&subType=BankFinancial", false, parentWndHandle);
                            break;

                        case BrowserType.BrokerageFinancial:
                            ServiceHelper.GetService<IApp>().OpenPage("券商数据浏览器", "EM://Analysis?modType=FundBrowser&subType=BrokerageFinancial", false, parentWndHandle);
                            break;
                        case BrowserType.InsuranceFinancial:
                            ServiceHelper.GetService<IApp>().OpenPage("保险数据浏览器", "EM://Analysis?modType=FundBrowser&subType=InsuranceFinancial", false, parentWndHandle);
                            break;
                        case BrowserType.SunshinePrivate:
                            ServiceHelper.GetService<IApp>().OpenPage("阳光私募数据浏览器", "EM://Analysis?modType=FundBrowser&subType=SunshinePrivate", false, parentWndHandle);
                            break;
                        case BrowserType.TrustFinancial:
                            ServiceHelper.GetService<IApp>().OpenPage("信托数据浏览器", "EM://Analysis?modType=FundBrowser&subType=TrustFinancial", false, parentWndHandle);
                            break;
                        case BrowserType.Block:
                            ServiceHelper.GetService<IApp>().OpenPage("板块数据浏览器", "EM://BlockAnalysis", false, parentWndHandle);
                            break;
                    }
                    break;

                #endregion 返回老浏览器
            }
            // Focus returns to the table after every case that reaches the end of the switch.
            SetFocuse(_tableContainer);
            if (!string.IsNullOrEmpty(key))
                _templateTree_OnEditTemplateEvent(new List<string> { key });
        }
        catch (Exception ex)
        {
            // The log line combines the message, stack trace and button id. The exception is
            // swallowed, so the UI keeps running.
            CalveTor.Global.LogUtility.LogTableMessage("按钮事件：" + ex.Message + ex.StackTrace + " currentId=" + currentId);
        }
    }
    /// <summary>
    /// Walks every registered browser container and, for those whose type passes the filter,
    /// updates the decimal-place display of each of its tables. Containers with no table collection
    /// are skipped.
    /// </summary>
    public void RefreshUI()
    {
        if (CalveTor.Global.CommanDispose.Instance.BrowserContainer == null)
            return;
        foreach (StockBrowserContainer container in CalveTor.Global.CommanDispose.Instance.BrowserContainer)
        {
            if (container._tableCollection == null)
                continue;
            // The condition combines the container's own type with this instance's browser_type.
            // Bond containers always pass.
            if (!(container.browser_type != BrowserType.STOCK && container.browser_type != BrowserType.FUND && container.browser_type != BrowserType.REITS && container.browser_type != BrowserType.InsuranceFinancial && container.browser_type != BrowserType.SunshinePrivate && container.browser_type != BrowserType.TrustFinancial && this.browser_type != BrowserType.Pensions && container.browser_type != BrowserType.BrokerageFinancial && container.browser_type != BrowserType.BankFinancial && container.browser_type != BrowserType.Block) || container.browser_type == BrowserType.BOND)
            {
                foreach (BrowserTableContainer tab in container._tableCollection.Values)
                {
                    // The same style of filter is applied per table, using the table's browserMode
                    // together with this instance's browser_type.
                    if (!(tab.browserMode != BrowserType.STOCK && tab.browserMode != BrowserType.FUND && this.browser_type != BrowserType.REITS && tab.browserMode != BrowserType.InsuranceFinancial && tab.browserMode != BrowserType.SunshinePrivate && tab.browserMode != BrowserType.TrustFinancial && this.browser_type != BrowserType.Pensions && tab.browserMode != BrowserType.BrokerageFinancial && tab.browserMode != BrowserType.BankFinancial && tab.browserMode != BrowserType.Block) || tab.browserMode == BrowserType.BOND)
                    {
                        tab.UpdateDecPlateForUi();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Exports the current sheet, either from the block-sequence browser or from the table. The two
    /// flags choose checked rows only and formula export, and are passed to the table path only.
    /// </summary>
    private void ExportExcel(bool isExportCheckedRowsData, bool isExportFuntion)
    {
        // Mouse-move handling on the macro chart is switched off before the permission check, so
        // it happens on both the allowed and the refused path.
        if (this.macroChart != null)
            this.macroChart.ForbitMouseMove(true);
        // DataCore decides per browser type whether export is allowed. A refused export shows the
        // message and leaves the export button untouched.
        if (!DataCore.CreateInstance().IsExport(this.browser_type))
        {
            MessageHelper.MessageShow("提示", "当前仅支持机构用户导出", ButtonControlExChart.ButtonType.OK);
            return;
        }
        // The export button is disabled during the synchronous export and re-enabled afterwards.
        item_export.IsDisabled = true;
        if (this.browser_type == BrowserType.BLOCKSEQUENCE)
        {
            _blockSequenceBrowser.CurrentSheetCaption = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
            _blockSequenceBrowser.ExcelExport("");
        }
        else
        {
            _tableContainer.CurrentSheetTitle = _hTabSheet._itemList[_hTabSheet.CurrentIndex].Caption;
            _tableContainer.ExportExcel(isExportCheckedRowsData, isExportFuntion);
        }
        item_export.IsDisabled = false;
    }


    /// <summary>
    /// Concatenates the custom indicator codes used by every table in this container. Duplicates
    /// across tables are kept.
    /// </summary>
    private List<string> GetUsingCustomerIndicator()
    {
        List<string> result = new List<string>();
        foreach (BrowserTableContainer tc in this._tableCollection.Values)
        {
            List<string> indColNoList = tc.GetCustomerIndiatorCodeList();
            if (indColNoList.Count > 0)
                result.AddRange(indColNoList);
        }
        return result;
    }
    /// <summary>
    /// Toggles the filter panel. When a filter dictionary is supplied, it is also loaded into the
    /// table together with the column renumbering map and the ranking settings.
    /// </summary>
    private void ShowFilterUI(Dictionary<int, object> dict, Dictionary<int, int> oldNoNewNoDict, Dictionary<int, Object> rankingDict)
    {
        OpenUI(UIType.Filter);
        if (dict == null) return;
        _tableContainer.SetFilterInfo(dict, oldNoNewNoDict, rankingDict);
    }
    /// <summary>
    /// Flips the filter flag and mirrors it to the filter button and the toolbar, without asking
    /// the table to show or hide any panel.
    /// </summary>
    private void SetFilterUi()
    {
        isShowFilterUi = !isShowFilterUi;
        item_filter.IsDisabled = isShowFilterUi;
        _hbuttons.IsShwoFilterUi = isShowFilterUi;
    }
    /// <summary>
    /// Sets the toolbar toggle states for the requested panel, works out whether that panel should
    /// end up open, and passes that result to the table. Example: for Statistic with the panel
    /// currently visible, the statistics button becomes false, so isOpen is false and the table
    /// closes the panel.
    /// </summary>
    private void OpenUI(UIType uiType, DataTable dateDict = null)
    {
        bool isOpen = false;
        switch (uiType)
        {
            case UIType.Statistic:
                // A shape, bond or fund-manager panel that is visible gets its button cleared.
                // Other panels use the same step so that only one toggle shows as active.
                if (_tableContainer.StockIndicatorShapeUIVisible || _tableContainer.BondsInUIVisible || _tableContainer.FundManagerUIVisible)
                    item_stock_ind_shape.IsDisabled = false;
                item_data_statistics.IsDisabled = !_tableContainer.StatistalUIVisible;
                _hbuttons.Refresh();
                isOpen = item_data_statistics.IsDisabled;
                break;
            // Group statistics and sequence always open. They first clear the filter and
            // statistics toggles so those buttons no longer appear active.
            case UIType.GroupStatistic:
                if (item_filter.IsDisabled)
                {
                    item_filter.IsDisabled = false;
                    _hbuttons.IsShwoFilterUi = false;
                    isShowFilterUi = false;
                }
                if (item_data_statistics.IsDisabled)
                    item_data_statistics.IsDisabled = false;
                if (_tableContainer.StockIndicatorShapeUIVisible || _tableContainer.BondsInUIVisible || _tableContainer.FundManagerUIVisible)
                    item_stock_ind_shape.IsDisabled = false;
                _hbuttons.Refresh();
                isOpen = true;
                break;
            case UIType.Sequence:
                if (item_filter.IsDisabled)
                {
                    item_filter.IsDisabled = false;
                    _hbuttons.IsShwoFilterUi = false;
                    isShowFilterUi = false;
                }
                if (item_data_statistics.IsDisabled)
                    item_data_statistics.IsDisabled = false;
                if (_tableContainer.StockIndicatorShapeUIVisible || _tableContainer.BondsInUIVisible || _tableContainer.FundManagerUIVisible)
                    item_stock_ind_shape.IsDisabled = false;
                _hbuttons.Refresh();
                isOpen = true;
                break;
            // Filter flips isShowFilterUi and opens or closes the panel to match. The statistics
            // and shape buttons are cleared first.
            case UIType.Filter:
                if (item_data_statistics.IsDisabled)
                    item_data_statistics.IsDisabled = false;
                if (_tableContainer.StockIndicatorShapeUIVisible || _tableContainer.BondsInUIVisible || _tableContainer.FundManagerUIVisible)
                    item_stock_ind_shape.IsDisabled = false;
                isShowFilterUi = !isShowFilterUi;
                item_filter.IsDisabled = isShowFilterUi;
                _hbuttons.IsShwoFilterUi = isShowFilterUi;
                _hbuttons.Refresh();
                isOpen = isShowFilterUi;
                break;
            // The three side-panel types share one toggle button. Its new state decides whether
            // the table opens or closes the requested panel.
            case UIType.StockIndShape:
            case UIType.BondsIn:
            case UIType.FundManager:
                if (item_filter.IsDisabled)
                {
                    item_filter.IsDisabled = false;
                    _hbuttons.IsShwoFilterUi = false;
                    isShowFilterUi = false;
                }
                if (item_data_statistics.IsDisabled)
                    item_data_statistics.IsDisabled = false;
                item_stock_ind_shape.IsDisabled = !item_stock_ind_shape.IsDisabled;
                _hbuttons.Refresh();
                isOpen = item_stock_ind_shape.IsDisabled;
                break;
        }
        // The table does the actual showing or hiding. dateDict passes optional data to the panel
        // and is null by default.
        _tableContainer.OpenOtherUI(uiType, isOpen, dateDict);
        // The back-analysis parameter is cleared after each panel change.
        backAnalysisPatam = "";
    }
    /// <summary>
    /// Applies the same toolbar toggle adjustments as OpenUI, but isOpen stays false. The table is
    /// told to close the panel, is given an empty DataTable, and has its open type reset to None.
    /// </summary>
    private void CloseUI(UIType uiType)
    {
        bool isOpen = false;
        switch (uiType)
        {
            case UIType.Statistic:
                if (_tableContainer.StockIndicatorShapeUIVisible || _tableContainer.BondsInUIVisible || _tableContainer.FundManagerUIVisible)
                    item_stock_ind_shape.IsDisabled = false;
                item_data_statistics.IsDisabled = !_tableContainer.StatistalUIVisible;
                _hbuttons.Refresh();
                break;
            case UIType.GroupStatistic:
                if (item_filter.IsDisabled)
                {
                    item_filter.IsDisabled = false;
                    _hbuttons.IsShwoFilterUi = false;
                    isShowFilterUi = false;
                }
                if (item_data_statistics.IsDisabled)
                    item_data_statistics.IsDisabled = false;
                if (_tableContainer.StockIndicatorShapeUIVisible || _tableContainer.BondsInUIVisible || _tableContainer.FundManagerUIVisible)
                    item_stock_ind_shape.IsDisabled = false;
                _hbuttons.Refresh();
                break;
            case UIType.Sequence:
                if (item_filter.IsDisabled)
                {
                    item_filter.IsDisabled = false;
                    _hbuttons.IsShwoFilterUi = false;
                    isShowFilterUi = false;
                }
                if (item_data_statistics.IsDisabled)
                    item_data_statistics.IsDisabled = false;
                if (_tableContainer.StockIndicatorShapeUIVisible || _tableContainer.BondsInUIVisible || _tableContainer.FundManagerUIVisible)
                    item_stock_ind_shape.IsDisabled = false;
                _hbuttons.Refresh();
                break;
            // In the Filter and shape cases the flags are flipped rather than forced off, so the
            // result depends on their state before the call.
            case UIType.Filter:
                if (item_data_statistics.IsDisabled)
                    item_data_statistics.IsDisabled = false;
                if (_tableContainer.StockIndicatorShapeUIVisible || _tableContainer.BondsInUIVisible || _tableContainer.FundManagerUIVisible)
                    item_stock_ind_shape.IsDisabled = false;
                isShowFilterUi = !isShowFilterUi;
                item_filter.IsDisabled = isShowFilterUi;
                _hbuttons.IsShwoFilterUi = isShowFilterUi;
                _hbuttons.Refresh();
                break;
            case UIType.StockIndShape:
            case UIType.BondsIn:
            case UIType.FundManager:
                if (item_filter.IsDisabled)
                {
                    item_filter.IsDisabled = false;
                    _hbuttons.IsShwoFilterUi = false;
                    isShowFilterUi = false;
                }
                if (item_data_statistics.IsDisabled)
                    item_data_statistics.IsDisabled = false;
                item_stock_ind_shape.IsDisabled = !item_stock_ind_shape.IsDisabled;
                _hbuttons.Refresh();
                break;
        }
        // Passing isOpen false with an empty table closes the panel without handing it any data.
        _tableContainer.OpenOtherUI(uiType, isOpen, new DataTable());
        _tableContainer.UIOpenType = UIType.None;
        backAnalysisPatam = "";
    }
    /// <summary>
    /// Switches block cross marking off, and only when it is currently on. Calling it when marking
    /// is already off changes nothing.
    /// </summary>
    private void CancleBlockCross()
    {
        if (!item_blockCrossMarked.IsDisabled)
            return;
        item_blockCrossMarked.IsDisabled = !item_blockCrossMarked.IsDisabled;
        isBlockCrossMarked = item_blockCrossMarked.IsDisabled;
        _tableContainer.IsRequestBlockCrossMarked = isBlockCrossMarked;
    }
    /// <summary>
    /// Creates the block-sequence browser under the same parent control and chart id. Its
    /// data-request, column-change and scrollbar-visibility events are routed to this container's
    /// handlers.
    /// </summary>
    private void CreateBlockSequenceBrowser()
    {
        _blockSequenceBrowser = new BlockSequenceBrowserContainer(this.ParentControl, this.ChartID);

        _blockSequenceBrowser.RequestIndicatorData += new BlockSequenceBrowserContainer.RequestIndicatorDataHandler(_blockBrowser_RequestIndicatorData);
        _blockSequenceBrowser.AddOrDelColumnEvent += new BlockSequenceBrowserContainer.AddOrDelColumnHandler(_blockBrowser_AddOrDelColumnEvent);
        // The vertical-scrollbar event reuses the table container's handler, so both views drive
        // the scrollbar in the same way.
        _blockSequenceBrowser.VscrollBarVisibleChanged += new BlockSequenceBrowserContainer.VscrollBarVisibleChangedHandler(_tableContainer_VscrollBarVisibleChanged);

    }
    /// <summary>
    /// Runs when the block browser adds or removes a column. It updates the indicator flag and
    /// resizes the horizontal scrollbar so that its position stays within the table's scrollable
    /// range.
    /// </summary>
    private void _blockBrowser_AddOrDelColumnEvent(bool isAddColumn, bool isIndicator, int count)
    {
        if (isIndicator)
            _hbuttons.IsHasIndicator = count > 0;
        int width = _blockSequenceBrowser.CurrentTableWidth;
        int realWidth = _blockSequenceBrowser.CurrentTableRealWidth;
        // The scrollbar is visible only when the content is wider than the view. Example: width
        // 800 with realWidth 1200 shows it, and the scroll data is then set from those two widths.
        hScrollBar.Visible = realWidth > width;
        hScrollBar.SetScrollData(width, realWidth);
        SetSheetAndHScollBar(false);
        if (!hScrollBar.Visible)
        {
            _blockSequenceBrowser.TableHScollBarMovingWidth = 0;
            if (hScrollBar.IsThumbMoving)
                hScrollBar.Cancel();
        }
        else
        {
            // After a column is added, the view jumps to the right end so that the new column is
            // in view.
            if (isAddColumn)
                hScrollBar.SetPostion(hScrollBar.MaxPos);
            // At or past the end, the position is pinned to MaxPos and the table offset follows
            // it. Otherwise the offset is clamped to the range 0 to MaxPos.
            if (hScrollBar.Position >= hScrollBar.MaxPos)
            {
                hScrollBar.SetPostion(hScrollBar.MaxPos);
                if (_blockSequenceBrowser.TableHScollBarMovingWidth != hScrollBar.MaxPos)
                    _blockSequenceBrowser.TableHScollBarMovingWidth = hScrollBar.MaxPos;
            }
            else
            {
                if (_blockSequenceBrowser.TableHScollBarMovingWidth > hScrollBar.MaxPos)
                    _blockSequenceBrowser.TableHScollBarMovingWidth = hScrollBar.MaxPos;
                if (_blockSequenceBrowser.TableHScollBarMovingWidth < 0)
                    _blockSequenceBrowser.TableHScollBarMovingWidth = 0;
            }
        }
    }
    #endregion Buttons相关
}
}
