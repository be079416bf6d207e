/*
 * Builds and wires the analysis browser's main table and the panels attached to it, and handles
 * the table's keyboard, double-click and checkbox input. IniTable picks the fixed leading columns
 * for the current browserMode and sums their count and width into frozenColumnCount and
 * frozenColumnWidth. The panel getters create their panel on first call and read those totals at
 * that moment, so IniTable must run before them. Each created panel is added to Charts and hooked
 * to handlers here. The input handlers keep the checked-code lists in step and then redraw through
 * FillData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using EmCore.Utils;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.Data.DataCore;
using CalveTor.Data.Define;
using CalveTor.UI.Module.Analysis.Statistics;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.Analysis.TimeData;
using CalveTor.UI.Module.Analysis.BondsIn;
using CalveTor.UI.Module.Analysis.FundManager;
using CalveTor.UI.Module.IndexMgr.form;
using CalveTor.UI.Module.BackAnalysis;

namespace CalveTor.UI.Module.Analysis
{
    public partial class BrowserTableContainer : ChartBase
    {
        private void IniTable()
        {
            // The table is created once per call and every setting and column below is applied to
            // this fresh instance, so the frozen totals assume the columns are added in this
            // order.
            this.tableChart = new TableChart(ParentControl);
            this.tableChart.Property.IsDistinguishOddRow = true;
            this.tableChart.Property.IsAllowSelectedColumn = true;
            this.tableChart.Property.IsDrawCellBorder = true;
            this.tableChart.Property.IsDrawBoder = true;
            this.tableChart.Property.IsMultiSelectRows = true;
            this.tableChart.Property.IsHasFrozenLine = true;
            this.tableChart.Property.IsShowColumnMenu = true;
            this.tableChart.Property.IsAllowDropColumn = true;
            this.tableChart.Property.IsMultiSelectColumn = true;
            this.tableChart.Property.IsAllowEditColumnWidth = true;
            this.tableChart.Property.IsHasNullDefaultValue = true;
            this.tableChart.Property.IsForbiddenHScrollBar = true;
            // 60 is the default header height, scaled for screen DPI; only the block-sequence mode
            // lowers it to 28.
            this.tableChart.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(60);
            // Reused for each column added in the switch so its width, type and indicator can be
            // set right after AddColumn.
            CyviRa column;
            // Each mode adds its fixed leading columns and counts them as frozen.
            // frozenColumnWidth is reset by the first column and then summed, so it only reflects
            // the columns whose width is added below.
            switch (this.browserMode)
            {
                // Block sequence gets a single tree column and leaves frozenColumnCount and
                // frozenColumnWidth untouched, so no header parameter edit is offered in this
                // mode.
                case BrowserType.BLOCKSEQUENCE:
                    this.tableChart.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(28);
                    this.tableChart.AddColumn("板块名称", null, true, ColumnMode.TreeColumn);
                    break;
                // Block mode freezes three columns. If GetDPIValue returns values as given, the
                // width is 40 + 0 + 200 = 240.
                case BrowserType.Block:
                    column = this.tableChart.AddColumn("序号", null, true, ColumnMode.NumberColumn);
                    column.Width = DPIHelper.Instance.GetDPIValue(40);
                    column.ShowParam = false; //隐藏参数
                    this.frozenColumnCount++;
                    this.frozenColumnWidth = column.Width;

                    column = this.tableChart.AddColumn("编码", null, true, ColumnMode.TextColumn);
                    column.ShowParam = false; //隐藏参数
                    // The code column is kept for its STOCKCODE value but drawn with zero width,
                    // so it still counts as frozen while adding nothing to frozenColumnWidth.
                    column.Width = 0;
                    this.frozenColumnCount++;
                    column.DataType = DataType.STRING;
                    column.IndicatorId = CalveTor.Global.IndicatorDefine.STOCKCODE;

                    column = this.tableChart.AddColumn("板块名称", null, true, ColumnMode.TreeColumn);
                    column.ShowParam = false; //隐藏参数
                    column.Width = DPIHelper.Instance.GetDPIValue(200);
                    column.IsHasBlockPort = true;
                    this.frozenColumnCount++;
                    column.DataType = DataType.STRING;
                    column.IndicatorId = CalveTor.Global.IndicatorDefine.STOCKNAME;
                    this.frozenColumnWidth += column.Width;
                    // The block case adds the table here, so the add after the switch skips
                    // this mode.
                    this.Charts.Add(this.tableChart);
                    break;
                // Combination mode freezes five columns and allows rows to be dragged. If
                // GetDPIValue returns values as given, the width is 40 + 0 + 145 + 145 + 30 = 360.
                case BrowserType.Combination:
                    this.tableChart.Property.IsAllowDropRow = true;
                    column = this.tableChart.AddColumn("序号", null, true, ColumnMode.NumberColumn);
                    column.Width = DPIHelper.Instance.GetDPIValue(40);
                    column.ShowParam = false; //隐藏参数
                    this.frozenColumnCount++;
                    this.frozenColumnWidth = column.Width;

                    column = this.tableChart.AddColumn("组合/账户ID", null, true, ColumnMode.TextColumn);
                    column.ShowParam = false; //隐藏参数
                    column.Width = 0;
                    column.DataType = DataType.STRING;
                    this.frozenColumnCount++;

                    column = this.tableChart.AddColumn("组合/账户代码", null, true, ColumnMode.TreeColumn);
                    column.ShowParam = false; //隐藏参数
                    column.Width = DPIHelper.Instance.GetDPIValue(145);
                    this.frozenColumnCount++;
                    column.DataType = DataType.STRING;
                    column.IndicatorId = CalveTor.Global.IndicatorDefine.STOCKCODE;
                    this.frozenColumnWidth += column.Width;

                    column = this.tableChart.AddColumn("组合/账户名称", null, true, ColumnMode.TextColumn);
                    column.ShowParam = false; //隐藏参数
                    column.Width = DPIHelper.Instance.GetDPIValue(145);
                    column.DataType = DataType.STRING;
                    this.frozenColumnCount++;
                    column.IndicatorId = CalveTor.Global.IndicatorDefine.STOCKNAME;
                    this.frozenColumnWidth += column.Width;

                    // The untitled checkbox column holds each row's ISCHECK value, and the
                    // checkbox handler below updates it.
                    column = this.tableChart.AddColumn("", null, true, ColumnMode.CheckBoxColumn);
                    column.ShowParam = false;  //隐藏参数
                    this.frozenColumnCount++;
                    column.Width = DPIHelper.Instance.GetDPIValue(30);
                    column.DataType = DataType.BOOLEAN;
                    column.IndicatorId = CalveTor.Global.IndicatorDefine.ISCHECK;
                    this.frozenColumnWidth += column.Width;
                    // In this mode the checkbox column starts out checked; the default mode does
                    // not set this.
                    column.IsChecked = true;
                    break;
                // The default layout covers securities, bonds, brokers, issuers, fund managers and
                // local debt, and only varies titles and widths by mode.
                default:
                    this.tableChart.Property.IsAllowDropRow = true;
                    column = this.tableChart.AddColumn("序号", null, true, ColumnMode.NumberColumn);
                    column.Width = DPIHelper.Instance.GetDPIValue(40);
                    column.ShowParam = false; //隐藏参数
                    this.frozenColumnCount++;
                    this.frozenColumnWidth = column.Width;

                    // Local debt rows are keyed by region code, so the code column gets that
                    // title; it still carries the STOCKCODE indicator.
                    column = this.tableChart.AddColumn(this.browserMode == BrowserType.LocalDebt ? "行政区划代码" : "证券代码", null, true, ColumnMode.TextColumn);
                    column.ShowParam = false; //隐藏参数
                    // Broker, issuer and fund manager hide the code column by giving it zero
                    // width. It stays frozen, so with the other widths as given the frozen width
                    // drops by 95.
                    column.Width = this.browserMode == BrowserType.Broker || this.browserMode == BrowserType.Issuer || this.browserMode == BrowserType.FundManager ? 0 : DPIHelper.Instance.GetDPIValue(95);
                    this.frozenColumnCount++;
                    column.DataType = DataType.STRING;
                    column.IndicatorId = CalveTor.Global.IndicatorDefine.STOCKCODE;  //证券代码指标编码为-1
                    this.frozenColumnWidth += column.Width;
                    // The name column title follows the mode and falls back to the security name.
                    string title = "证券名称";
                    if (this.browserMode == BrowserType.Issuer)
                        title = "发行人名称";
                    else if (this.browserMode == BrowserType.FundManager)
                        title = "基金经理名称";
                    else if (this.browserMode == BrowserType.LocalDebt)
                        title = "行政区划名称";
                    column = this.tableChart.AddColumn(title, null, true, ColumnMode.TextColumn);
                    column.ShowParam = false; //隐藏参数
                    column.Width = DPIHelper.Instance.GetDPIValue(125);
                    column.DataType = DataType.STRING;
                    this.frozenColumnCount++;
                    column.IndicatorId = CalveTor.Global.IndicatorDefine.STOCKNAME;   // 证券名称指标编码为-2
                    this.frozenColumnWidth += column.Width;

                    column = this.tableChart.AddColumn("", null, true, ColumnMode.CheckBoxColumn);
                    this.frozenColumnCount++;
                    // Bond mode hides the checkbox column with zero width. Other modes use
                    // checkedColumnWidth, which is added to frozenColumnWidth.
                    column.Width = this.browserMode == BrowserType.BOND ? 0 : this.checkedColumnWidth;
                    column.ShowParam = false;  //隐藏参数
                    column.DataType = DataType.BOOLEAN;
                    column.IndicatorId = CalveTor.Global.IndicatorDefine.ISCHECK;   //是否勾选指标编码为-3
                    this.frozenColumnWidth += column.Width;
                    break;
            }

            // Every mode except Block, including block sequence, registers the table here once its
            // columns exist.
            if (this.browserMode != BrowserType.Block) this.Charts.Add(this.tableChart);

            //事件处理
            this.tableChart.FillDataChanged += new TableChart.FillDataChangedHandler(TableChart_FillDataChanged);
            // Handlers are attached with +=, so calling IniTable again would leave these handlers
            // on the old table and attach fresh ones to the new table.
            this.tableChart.CheckBoxColumnCheckedChange += new TableChart.CheckBoxColumnCheckedChangeHandler(TableChart_CheckBoxColumnCheckedChange);
            this.tableChart.HScrollBarStatusChanged += new TableChart.HScrollBarStatusChangedHandler(TableChart_HScrollBarStatusChanged);
            this.tableChart.TableMouseDoubleClick += new TableChart.TableMouseDoubleClickHandler(TableChart_TableMouseDoubleClick);
            this.tableChart.TableKeyDown += new TableChart.TableKeyDownHandler(TableChart_TableKeyDown);
            this.tableChart.TableMouseDown += new TableChart.TableMouseDownHandler(TableChart_TableMouseDown);
            this.tableChart.EditColumnWidth += new TableChart.EditColumnWidthHandler(TableChart_EditColumnWidth);
            this.tableChart.SwapColumnEvent += new TableChart.SwapColumnHandler(TableChart_SwapColumnEvent);
            this.tableChart.GuideMouseDown += new TableChart.GuideMouseDownHandler(TableChart_GuideMouseDown);
            this.tableChart.TableMouseUp += new TableChart.TableMouseUpHandler(TableChart_TableMouseUp);
            this.tableChart.TreeNodeClick += new TableChart.TreeNodeClickHandler(TableChart_TreeNodeClick);
            this.tableChart.SelectRowChange += new TableChart.SelectRowChangeHandler(TableChart_SelectRowChange);
            this.tableChart.TableSelectRowChange += new TableChart.TableSelectRowChangeHandler(TableChart_TableSelectRowChange);
            this.tableChart.SeqCellBottomRefresh += new TableChart.SeqCellBottomRefreshHandler(TableChart_SeqCellBottomRefresh);
            this.tableChart.DropRowSwap += new TableChart.DropRowSwapHandler(TableChart_DropRowSwap);
        }

        private void IniFilterUI()
        {
            // The rank filter is created only if missing, so it survives repeated calls.
            if (this.rankFilter == null) this.rankFilter = new RankFilter();

            // A new back-analysis container is built on every call and gets this browser as its
            // owner, along with the parent chart id and mode.
            this.backAnalysisContainer = new BackAnalysisContainer(this.ParentControl, this.parentChartId, this.browserMode, this);    

            // It is registered with Charts but starts hidden, and its visibility changes come back
            // through filterUiChart_VisibleChanged.
            this.Charts.Add(this.backAnalysisContainer);
            this.backAnalysisContainer.Visible = false;
            // The container is given stockFilterHelper, the same helper whose DictFilter count
            // decides in the checkbox handler whether filtered lists are used.
            this.backAnalysisContainer.FilterHelper = this.stockFilterHelper;
           
            // 添加滤镜
            this.backAnalysisContainer.FilterExcute += new BackAnalysisContainer.FilterExcuteHandler(filterUiChart_ExcuteEvent);
            this.backAnalysisContainer.VisibleChanged += new System.EventHandler(filterUiChart_VisibleChanged);
            this.backAnalysisContainer.FilterDeleteRow += new BackAnalysisContainer.FilterDeleteRowHandler(filterUiChart_DeleteRowEvent);
            this.backAnalysisContainer.FilterIndicatorCompare += new BackAnalysisContainer.FilterIndicatorCompareHandler(filterUiChart_IndicatorCompareEvent);
            this.backAnalysisContainer.FilterExpressHeightChange += new BackAnalysisContainer.FilterExpressHeightChangeHandler(FilterUiChart_ExpressHeightChange);
            this.backAnalysisContainer.IsFillScreenChanged += new BackAnalysisContainer.IsFillScreenChangedHandler(BackAnalysisContainer_IsFillScreenChanged);

            //回溯相关的事件
            this.backAnalysisContainer.AddRaOrRdColumn += BackAnalysisContainer_AddRaOrRdColumn;
            // Tab, mouse and RA/RD column requests from the back-analysis panel are routed to this
            // container's handlers.
            this.backAnalysisContainer.TabPageSelectedChanged += BackAnalysisContainer_TabPageSelectedChanged;
            this.backAnalysisContainer.BackAnalysisMouseDown += BackAnalysisContainer_BackAnalysisMouseDown;
            // GetFilter lets the container ask this browser for its current filter when it needs
            // one.
            this.backAnalysisContainer.GetFilter += new BackAnalysisContainer.GetFilterHandler(BackAnalysisContainer_GetFilter);
        }

        private void IniStatistics()
        {
        }

        /// <summary>
        /// Collects the non-frozen data columns for the statistics panel's copy action and returns
        /// Statical's rows with the column numbers appended as the last item.
        /// </summary>
        private List<Object> StatisticsChart_CopyData()
        {
            try
            {
                List<int> listColId = new List<int>();
                List<DataType> listDataType = new List<DataType>();
                List<int> listNo = new List<int>();
                List<string> listFormatString = new List<string>();
                List<IndicatorEntity> listEntity = new List<IndicatorEntity>();

                // colNoList takes every data column, including RaRdExpress ones, while the other
                // lists skip them. For example, with 5 frozen and 8 total columns where index 6 is
                // RaRdExpress, listNo is [5, 7] and colNoList has three entries.
                List<int> colNoList = new List<int>();
                for (int startNo = frozenColumnCount; startNo < tableChart.ColumnList.Count; startNo++)
                {
                    CyviRa col = tableChart.ColumnList[startNo];
                    colNoList.Add(col.ColumnNumber);
                    // RaRdExpress columns have no entry to compute here, so they are left out of
                    // the statistics lists.
                    if (col.Tag is RaRdExpress)
                        continue;
                    listNo.Add(startNo);

                    listColId.Add(col.IndicatorId);
                    listDataType.Add(col.DataType);
                    listFormatString.Add(col.FormatString);
                    // Each non-RaRdExpress column needs an entry in indicatorColNoDict. A missing
                    // key throws, and the catch below then returns null.
                    listEntity.Add(indicatorColNoDict[col.ColumnNumber]);
                }
                // The final argument is passed as true on this copy path, and the five lists are
                // aligned by index.
                List<Object> copyData = Statical(listNo, listColId, listDataType, listFormatString, listEntity,true);
                // The caller gets the full column-number list as the last element, after the
                // statistics rows.
                copyData.Add(colNoList);
                return copyData;
            }
            catch (System.Exception e)
            {
                // Any failure is logged with its stack trace, and null is returned instead of
                // partial data.
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Block and combination modes get the block tool manager, and only block mode also gets
        /// the history panel.
        /// </summary>
        private void IniBlockHistory()
        {
            if (this.browserMode == BrowserType.Combination || this.browserMode == BrowserType.Block)
            {
                this.blockToolManager = new BlockToolManager(ParentControl);
                this.blockToolManager.ButtonClick += new BlockToolManager.ButtonClickHandler(BlockToolManager_ButtonClick);
                this.blockToolManager.CheckedChanged += new BlockToolManager.CheckedChangedHandler(BlockToolManager_CheckedChanged);
                this.Charts.Add(this.blockToolManager);
            }

            // Every mode other than Block stops here, so only block mode gets a BlockHistory.
            if (this.browserMode != BrowserType.Block) return;
            this.blockHistory = new BlockHistory(ParentControl);
            this.blockHistory.CloseHander += new BlockHistory.UpdateDataSourceHandler(BlockHistory_CloseHander);
            this.Charts.Add(this.blockHistory);
        }

        private void GetStockIndicatorShape()
        {
        }

        /// <summary>
        /// Created lazily: the first call builds the time-data panel, wires it and adds it hidden
        /// to Charts. Later calls return the same instance.
        /// </summary>
        private TimeDataChart GetTimeDataChart()
        {
            if (this.timeDataChart == null)
            {
                this.timeDataChart = new TimeDataChart(ParentControl, browserMode);
                this.timeDataChart.TableContainer = this;
                this.timeDataChart.ButtonClick += new TimeDataChart.ButtonClickHandler(timeDataChart_ButtonClick);
                this.timeDataChart.WindownSizeChanged += new TimeDataChart.WindownSizeChangedHandler(timeDataChart_WindownSizeChanged);
                this.timeDataChart.ChartArrangePosition += new TimeDataChart.ChartArrangePositionHandler(timeDataChart_ChartArrangePosition);
                // Changing the selected code in the time-data panel triggers a new statistics
                // calculation.
                this.timeDataChart.StatiscalSelectItemChanged += TimeDataChart_StatiscalSelectItemChanged; // 选择代码变化重新计算统计
                Charts.Add(timeDataChart);
                this.timeDataChart.Visible = false;
            }
            return timeDataChart;
        }

        /// <summary>
        /// Same lazy pattern as the time-data panel: built once, added to Charts and hidden until
        /// shown elsewhere.
        /// </summary>
        private BondsInChart GetBondsInChart()
        {
            if (this.bondsInChart == null)
            {
                this.bondsInChart = new BondsInChart(ParentControl, browserMode);
                this.bondsInChart.TableContainer = this;
                this.bondsInChart.ButtonClick += new BondsInChart.ButtonClickHandler(bondsInChart_ButtonClick);
                this.bondsInChart.WindownSizeChanged += new BondsInChart.WindownSizeChangedHandler(bondsInChart_WindownSizeChanged);
                this.bondsInChart.ChartArrangePosition += new BondsInChart.ChartArrangePositionHandler(bondsInChart_ChartArrangePosition);
                Charts.Add(this.bondsInChart);
                this.bondsInChart.Visible = false;
            }
            return bondsInChart;
        }

        /// <summary>
        /// Lazily builds the statistics panel. It is flagged as a block panel only in Block mode.
        /// </summary>
        private StatisticsChart GetStatistics()
        {
            if (this.statisticsChart == null)
            {
                this.statisticsChart = new StatisticsChart(this.ParentControl);
                this.statisticsChart.IsBlock = this.browserMode == BrowserType.Block;
                this.Charts.Add(statisticsChart);
                statisticsChart.Visible = false;
                // The width is read once at creation, so the statistics panel's first column
                // matches the frozen columns as they were when first requested.
                this.statisticsChart.FirstTableColumnWidth = this.frozenColumnWidth;
                this.statisticsChart.ButtonClickEvent += new StatisticsChart.ButtonClickEventHandler(this.statisticsChart_ButtonClickEvent);
                this.statisticsChart.WeightedSelectedChanged += new StatisticsChart.WeightedSelectedHandler(statisticsChart_WeightedSelectedChanged);
                this.statisticsChart.RowVisibleChanged += new StatisticsChart.RowVisibleChangedHandler(this.statisticsChart_RowVisibleChanged);
                this.statisticsChart.StaticalKeyDown += statisticsChart_StaticalKeyDown;
                // Statistics copy requests are answered by StatisticsChart_CopyData above.
                this.statisticsChart.CopyData += StatisticsChart_CopyData;
            }
            return statisticsChart;
        }

        /// <summary>
        /// Builds the group statistics panel on first use. It needs at least one table column,
        /// because it reads ColumnList[0].
        /// </summary>
        private GroupStatisticChart GetGroupStatisticChart()
        {
            if (this.groupStatisticChart == null)
            {
                // The group chart's first column takes the table's first column width and its
                // second takes the rest of the frozen width; for a default-mode table of 40 out of
                // 260, that is 40 and 220.
                this.groupStatisticChart = new GroupStatisticChart(this.ParentControl, this.browserMode);
                this.groupStatisticChart.Browser_Container = this;
                // 显示分组的第一列的宽度为第一排表格的第一列宽度
                this.groupStatisticChart.SetColumnWidth(this.tableChart.ColumnList[0].Width, this.frozenColumnWidth - this.tableChart.ColumnList[0].Width);
                this.Charts.Add(this.groupStatisticChart);
                this.groupStatisticChart.CloseEvent += new GroupStatisticChart.CloseHandler(groupStatisticChart_CloseEvent);
                this.groupStatisticChart.GroupKeyDown += new GroupStatisticChart.GroupKeyDownHandler(groupStatisticChart_GroupKeyDown);
                this.groupStatisticChart.GroupSet += new GroupStatisticChart.GroupSetHandler(GroupStatisticChart_GroupSet);
            }
            return groupStatisticChart;
        }

        /// <summary>
        /// Lazily builds the fund manager panel, adds it to Charts and keeps it hidden until shown.
        /// </summary>
        private ManagerChart GetFundManagerChart() 
        {
            if (this.managerChart == null)
            {
                this.managerChart = new ManagerChart(ParentControl, browserMode); 
                this.managerChart.ButtonClick += new ManagerChart.ButtonClickHandler(ManagerChart_ButtonClick);
                Charts.Add(this.managerChart);
                this.managerChart.Visible = false;
            }
            return managerChart;
        }

        /// <summary>
        /// Handles the fund manager panel's buttons by id, and ignores any other id.
        /// </summary>
        private void ManagerChart_ButtonClick(string id)
        {
            switch (id)
            {
                // The height switches between the two scaled presets, 220 and 300, only when it
                // currently equals the other preset. Any other height is left as is, and the table
                // is laid out again either way.
                case "updown":
                    if (this.managerChart.IsUpdown)
                    {
                        if (this.fundManagerHeight == DPIHelper.Instance.GetDPIValue(220)) this.fundManagerHeight = DPIHelper.Instance.GetDPIValue(300);
                    }
                    else
                    {
                        if (this.fundManagerHeight == DPIHelper.Instance.GetDPIValue(300)) this.fundManagerHeight = DPIHelper.Instance.GetDPIValue(220);
                    }
                    this.SetTableChartClientRect();
                    break;
                // Restore is passed on to FundLMaxChanged listeners, if any.
                case "restore":
                    if (this.FundLMaxChanged != null) this.FundLMaxChanged();
                    break;
                // Closing notifies listeners with UIType.FundManager, then hides the panel and
                // gives its space back to the table.
                case "close":
                    if (this.OtherUIClose != null) this.OtherUIClose(UIType.FundManager);
                    this.ShowFundManager(false);
                    this.SetTableChartClientRect();
                    break;
            }
        }

        /// <summary>
        /// Forwards guide clicks from the table to this container's own GuideMouseDown listeners,
        /// if any.
        /// </summary>
        private void TableChart_GuideMouseDown(Point location)
        {
            if (this.GuideMouseDown != null) this.GuideMouseDown(location);
        }

        /// <summary>
        /// Returns true when the key was fully handled, so other views do not act on it too.
        /// </summary>
        private bool TableChart_TableKeyDown(object sender, KeyEventArgs e)
        {
            bool isDeal = false;
            // Keys matched by ModierKeys are left unhandled right away.
            if (this.ModierKeys(e)) return isDeal;

            //复制快捷键 ctrl+c
            if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.C)
            {
                // Export rights are checked only when a sender is given, so a call with a null
                // sender skips this check and copies.
                if (!CalveTor.Data.DataCore.DataCore.CreateInstance().IsExport(browserMode) && sender != null)
                {
                    MessageHelper.MessageShow("提示", "当前仅支持机构用户导出", ButtonControlExChart.ButtonType.OK);
                    return isDeal;
                }

                string staric = "";
                string gstaric = "";
                // Statistics and group statistics text is added to the copy only when that panel
                // exists, is visible and has height above zero.
                if (this.statisticsChart != null && this.statisticsChart.Visible && this.statisticsHeight > 0)
                    staric = this.statisticsChart.GetCtrlC();
                if (this.groupStatisticChart != null && this.groupStatisticChart.Visible && this.groupstatisticsHeight > 0)
                    gstaric = this.groupStatisticChart.GetCtrlC();
                FunctionHelper.CtrlC(this.browserMode, this.tableChart, this.indicatorColNoDict, this.blockDict, nodeDict
                    ,colNoRaRdDataDict,selfDict,staric,gstaric);
            }

            // Ctrl+Q opens the modal file-copy form only for system template users. The using
            // block disposes the form after it closes, and the key is reported as unhandled.
            if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.Q && CollectIndicator.Intance.IsSystemTemplateUser)//文件拷贝权限
            {
                using (FileCopyForm copyForm = new FileCopyForm())
                {
                    copyForm.ShowDialog();
                }
                return isDeal;
            }

            // Ctrl+Delete does nothing here and skips the switch, so plain Delete row removal is
            // not triggered.
            if (Control.ModifierKeys == Keys.Control && e.KeyData == Keys.Delete)
            {
            }
            else
            {
                switch (e.KeyData)
                {
                    // F5 and F9 open quote and depth views for the selected row. Local debt passes
                    // them on unhandled.
                    case Keys.F5://报价、深度
                    case Keys.F9:
                        // Returning false lets other views handle the key in local debt mode.
                        if (this.browserMode == BrowserType.LocalDebt) return false;
                        if (this.browserMode != BrowserType.Broker && this.browserMode != BrowserType.Issuer)
                        {
                            if (browserMode == BrowserType.FundManager && e.KeyData == Keys.F5) // 基金经理没有f5
                            {
                                return false;
                            }
                            isDeal = FunctionHelper.QuoteOrDepth(e.KeyData, tableChart, this.blockDict, this.browserMode, nodeDict);
                        }
                        else isDeal = true;//不给别的界面响应了
                        break;
                    // In block mode Delete removes blocks; in other modes it deletes the selected
                    // rows through the context menu action.
                    case Keys.Delete:
                        if (browserMode == BrowserType.Block) DeleteBlock();
                        else tableRightMenu_MenuItemClick(TableContextMenu.MenuItemMode.DeleteSelectedRow, false);
                        isDeal = true;
                        break;
                }

            }

            return isDeal;
        }

        /// <summary>
        /// A left double click on the header band edits the selected column's parameters, and one
        /// on the body opens a quote or trend view for the row.
        /// </summary>
        private void TableChart_TableMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // The header band is taken from the first column's header rectangle, which all columns
            // share.
            if (e.Location.Y <= tableChart.ColumnList[0].HeaderRect.Bottom && e.Location.Y >= tableChart.ColumnList[0].HeaderRect.Top)
            {
                // The frozen columns come first, so the right edge of the last frozen header is
                // where the data headers begin; a double click to its left edits nothing. With
                // zero frozen columns no header edit is offered.
                if (this.frozenColumnCount > 0 && e.Location.X >= tableChart.ColumnList[this.frozenColumnCount - 1].HeaderRect.Right) //表头参数修改快捷入口
                {
                    if (this.tableChart.Property.SelectedColumn == null || this.tableChart.Property.SelectedColumn.Tag is RaRdExpress) return; //没有选中列或者是选中的是回溯条件列

                    // The selected column's number is the key into indicatorColNoDict for the
                    // parameter edit.
                    IndicatorEntity entity = this.indicatorColNoDict[this.tableChart.Property.SelectedColumn.ColumnNumber];
                    FunctionHelper.ModifySingleParamter(this.parentChartId, this.tableChart.Property.SelectedColumn.ColumnNumber,
                        this.indicatorColNoDict, this.browserMode);
                }
            }
            else //个股快捷入口
            {
                // Issuer mode opens the issuer page from the selected row and then stops at the
                // return below.
                if (this.browserMode == BrowserType.Issuer)
                {
                    FunctionHelper.IssuerWebUrl(this.tableChart, this.blockDict);
                }

                // Block, broker, issuer and local debt rows have no market trend view, so the body
                // double click ends here for them.
                if (this.browserMode == BrowserType.Block || this.browserMode == BrowserType.Broker || this.browserMode == BrowserType.Issuer 
                    || this.browserMode == BrowserType.LocalDebt) return;
                List<string> codeList = this.tableChart.SelectedCodeList;
                // Combination rows are resolved through nodeDict, and the other modes through
                // blockDict.
                if (this.browserMode == BrowserType.Combination || this.browserMode == BrowserType.Block) FunctionHelper.QuoteMarketTrend(this.tableChart,nodeDict);
                else FunctionHelper.QuoteMarketTrend(this.tableChart, this.blockDict);
            }
        }

        // 全选 / 全不选 当前选中的复选框
        private void TableChart_CheckBoxColumnCheckedChange(bool isCell, bool isChecked, string id)
        {
            // isCell marks one row's box with its code in id; otherwise the header box toggles all
            // rows. Three lists are kept: the table's checked codes, crossCheckedCodeList when
            // cross marking is on, and filterCheckedCodeList while any filter is active.
            if (isCell)
            {
                if (isChecked)
                {
                    // Codes are added only if absent, so repeated clicks never add a code twice.
                    if (!this.tableChart.CheckedCodeList.Contains(id))
                    {
                        this.tableChart.CheckedCodeList.Add(id);
                        if (this.isBlockCrossMarked && !this.crossCheckedCodeList.Contains(id))
                            this.crossCheckedCodeList.Add(id);
                    }
                    // While filtering, the code is recorded as checked under the filter even if it
                    // was already in the table's list.
                    if (this.stockFilterHelper.DictFilter.Count > 0)
                    {
                        if (!this.filterCheckedCodeList.Contains(id))
                            this.filterCheckedCodeList.Add(id);
                    }
                }
                else
                {
                    // Unchecking removes the code from every list. Remove on an absent code does
                    // nothing, so the cross list needs no mode check.
                    this.tableChart.CheckedCodeList.Remove(id);
                    this.crossCheckedCodeList.Remove(id);
                    if (this.stockFilterHelper.DictFilter.Count > 0)
                        this.filterCheckedCodeList.Remove(id);
                }
            }
            else
            {
                // With a filter active, check-all covers only the filtered codes; otherwise it
                // covers every code in stockCodeList.
                if (isChecked)
                {
                    List<string> codeList = this.stockCodeList;
                    if (this.stockFilterHelper.DictFilter.Count > 0)
                    {
                        // For example, with 100 codes and 30 shown by the filter, only those 30
                        // are added to each list.
                        codeList = this.filterStockCodeList;
                        foreach (string code in codeList)
                        {
                            if (!this.filterCheckedCodeList.Contains(code))
                                this.filterCheckedCodeList.Add(code);
                            if (!this.tableChart.CheckedCodeList.Contains(code))
                                this.tableChart.CheckedCodeList.Add(code);
                            if (this.isBlockCrossMarked && !this.crossCheckedCodeList.Contains(code))
                                this.crossCheckedCodeList.Add(code);
                        }
                    }
                    else
                    {
                        foreach (string Scode in codeList)
                        {
                            if (!this.tableChart.CheckedCodeList.Contains(Scode))
                            {
                                this.tableChart.CheckedCodeList.Add(Scode);
                                if (this.isBlockCrossMarked && !this.crossCheckedCodeList.Contains(Scode))
                                    this.crossCheckedCodeList.Add(Scode);
                            }
                        }
                    }
                }
                else
                {
                    // Uncheck-all under a filter removes only the codes checked while filtering,
                    // so codes checked before the filter stay checked.
                    if (this.stockFilterHelper.DictFilter.Count > 0)
                    {
                        foreach (string code in this.filterCheckedCodeList)
                        {
                            this.tableChart.CheckedCodeList.Remove(code);
                            this.crossCheckedCodeList.Remove(code);
                        }
                        this.filterCheckedCodeList.Clear();
                    }
                    else
                    {
                        // Without a filter, every checked and cross-checked code is cleared.
                        this.tableChart.CheckedCodeList.Clear();
                        this.crossCheckedCodeList.Clear();
                    }
                }
            }

            // The last value counts unchecked rows from the list that applies to the mode; with 50
            // codes and 12 checked it is 38.
            this.TriggerCheckedEvent(stockCodeList.Count, filterStockCodeList.Count, isBlockCrossMarked ? stockCodeList.Count - crossCheckedCodeList.Count : stockCodeList.Count - tableChart.CheckedCodeList.Count);
            // Statistics and shapes are refreshed for the new checked set before the table is
            // redrawn.
            this.CheckedStatusForStaticalAndShape();
            this.FillData(true, false);
        }

        /// <summary>
        /// Called when the table's visible window changes, such as on scroll or resize.
        /// </summary>
        private void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, 
            int firstFrozenColumnIndex, int lastFrozenColumnIndex,
            int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            // The visible rows and the row and column bounds are stored for FillData to use when
            // it fills the cells.
            this.rowList = rowList;
            this.firstColIndex = firstColumnIndex;
            this.lastColIndex = lastColumnIndex;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
            // isScrollBar is passed through so FillData knows the change came from scrolling.
            this.FillData(isScrollBar, false);
        }
    }
}
