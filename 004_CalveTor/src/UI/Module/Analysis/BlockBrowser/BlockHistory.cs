/*
 * Shows the historical members of several blocks as closable tab pages, each holding one table of
 * fixed code and name columns plus user-chosen indicator columns, under a splitter and a tool
 * strip. Members arrive either as current block elements through a DataCore event or as dated
 * history through QueryBlockHistoryAsync. They are cached in historyDict, keyed by page id alone
 * for self pages and by page id plus date otherwise. Indicator values are requested in batches
 * through ConnectManager and matched back to a page by message id. Each table's FillDataChanged
 * records the visible row and column window, and FillData repaints that window from the cache and
 * from DataCore's formatted indicator values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using CalveTor.Global;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore;
using EmCore.Utils;
using CalveTor.UI.Controls;
using CalveTor.UI.Base;
using  CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.CommonChart;
using CalveTor.Data.DataPacket;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.Data.ConnectManager;
using System.Data;
using CalveTor.UI.Module.Analysis.CenterControl;
using CalveTor.UI.Module.Parameter;
using TabPage = CalveTor.UI.Controls.TabPage;

namespace CalveTor.UI.Module.Analysis.BlockBrowser
{
    public class BlockHistory : ChartBase
    {
        #region Instance Variables
        /// <summary>
        /// Holds one tab page per block code; its CloseTabPage event drives the cleanup in
        /// TabPageChart_CloseTabPage.
        /// </summary>
        private TabPageChart tabPageChart;
        /// <summary>
        /// 板块历史现标签
        /// </summary>
        private BlockHistoryTool blockHistoryTool;
        /// <summary>
        /// 历史成份容器
        /// </summary>
        private Dictionary<string, TableNew.TableChart> pageIdTableChartDict;
        /// <summary>
        /// 记录股票成份的数据源
        /// </summary>
        private Dictionary<string, List<StockEntity>> historyDict;
        /// <summary>
        /// 板块Id对应各日期的历史成份
        /// </summary>
        private Dictionary<string, Dictionary<string, List<StockEntity>>> dict;
        /// <summary>
        /// 数据包发出时需要分批次的指标列大小
        /// </summary>
        private const int requestIndCount = 20;
        /// <summary>
        /// 请求数据ID列表
        /// </summary>
        private List<int> _indicatorIdTList = new List<int>();
        /// <summary>
        /// 请求数据ID列表
        /// </summary>
        private List<int> _refIndicatorIdList = new List<int>();
        /// <summary>
        /// 请求ID与标签Id的字典
        /// </summary>
        private Dictionary<int, string> requestIdAndTabPageIdDict = new Dictionary<int, string>();
        /// <summary>
        /// 指标编辑区域的columnNo与标签Id对应关系
        /// </summary>
        private Dictionary<int, string> colEditParamDict;
        /// <summary>
        /// column中的columnNumber与对应的de.column
        /// </summary>
        private Dictionary<int, CyviRa> colNoAndcolDict;
        /// <summary>
        /// tabPageId对应的信息，包括：xml，tableRowList，需要填充的起始行与结束行
        /// </summary>
        private Dictionary<string, List<object>> tableInfoDict;
        /// <summary>
        /// 一个表格区域对应的tabPageId，用于填充数据时使用
        /// </summary>
        private Dictionary<uint, TabPage> tableTabPageDict;
        /// <summary>
        /// 一个标签页对应的排序状态列
        /// </summary>
        private Dictionary<string, CyviRa> sortColDict;
        /// <summary>
        /// Draggable splitter at the top of the area; ModifySize and CancelModifySize drive it and
        /// OnSizeChanged places it first.
        /// </summary>
        private HSplit hSplit = null;
        /// <summary>
        /// Keeps the most recently sent system indicator packet; replies are matched by MsgId
        /// through _indicatorIdTList, not through this field.
        /// </summary>
        private IndicatorDataPacket indicatorDataPacket = null;
        /// <summary>
        /// Keeps the most recently sent reference indicator packet; replies are matched by MsgId
        /// through _refIndicatorIdList.
        /// </summary>
        private RefIndicatorDataPacket refIndicatorDataPacket = null;

        #endregion

        /// <summary>
        /// Raised with true and a null list when everything closes, and with false and the closed
        /// page ids when only some pages close.
        /// </summary>
        public event UpdateDataSourceHandler CloseHander;

        public delegate void UpdateDataSourceHandler(bool isCloseAll, List<string> innerCodeList);

        #region Constructor
        /// <summary>
        /// Builds the splitter, tool strip and tab chart, and subscribes to three singleton events;
        /// ChartID is used later to drop events meant for other charts. Dispose removes the
        /// block-elements and data-packet handlers.
        /// </summary>
        public BlockHistory(Control pControl)
        {
            colNoAndcolDict = new Dictionary<int, CyviRa>();
            colEditParamDict = new Dictionary<int, string>();
            // Keys are a bare page id for self pages and for pages filled from
            // BlockElementsDataReceived, and page id plus the page's date string for dated
            // history; every reader below must build the key the same way.
            historyDict = new Dictionary<string, List<StockEntity>>();
            // Keeps each date's member list per block, so switching back to a date already fetched
            // needs no new query.
            dict = new Dictionary<string, Dictionary<string, List<StockEntity>>>();
            // Each value is the list stored by TableChart_FillDataChanged: rows, first row, last
            // row, first column and last column, read back in that order by FillData.
            tableInfoDict= new Dictionary<string, List<object>>();
            tableTabPageDict = new Dictionary<uint, TabPage>();
            sortColDict = new Dictionary<string, CyviRa>();

            this.ParentControl = pControl;
            // Tabs are 150 wide and a DPI-scaled 24 high, with close buttons and a context menu
            // enabled.
            tabPageChart = new TabPageChart(pControl);
            tabPageChart.ItemSize = new Size(150, DPIHelper.Instance.GetDPIValue(24));
            tabPageChart.IsShowRightMenu = true;
            tabPageChart.IsShowCloseButton = true;
            tabPageChart.IsUseBackImage = true;
            tabPageChart.IsDrawBottomLineForCurrentTabPage = true;
            tabPageChart.CloseTabPage += TabPageChart_CloseTabPage;
            this.Charts.Add(tabPageChart);

            hSplit = new HSplit();
            hSplit.BottomLine = true;
            hSplit.ParentControl = ParentControl;
            this.Charts.Add(hSplit);

            blockHistoryTool = new BlockHistoryTool(pControl);
            blockHistoryTool.AddIndiator += BlockHistoryTool_AddIndiator;
            blockHistoryTool.ButtonClick += BlockHistoryTool_ButtonClick;
            blockHistoryTool.ExportExcel += BlockHistoryTool_ExportExcel;
            blockHistoryTool.SaveBlockEvent += BlockHistoryTool_SaveBlockEvent;
            this.Charts.Add(blockHistoryTool);
            
            pageIdTableChartDict = new Dictionary<string, TableNew.TableChart>();

            // These handlers fire for every chart that uses the singletons, so each handler
            // filters by ChartID or by its own pending message ids.
            DataCore.CreateInstance().BlockElementsDataReceived += BrowserTableContainer_BlockElementsDataReceived;
            DataCore.CreateInstance().CustomerIndicatorEntityGenerated += this.BlockHistory_CustomerIndicatorEntityGenerated;
            ConnectManager.CreateInstance().DataPacketReceived += BrowserTableContainer_DataPacketReceived;
        }
        #region procedure
        /// <summary>
        /// Passes straight through to the tool strip, which owns the value.
        /// </summary>
        public string PsheetId
        {
            get { return blockHistoryTool.PsheetId; }
            set { blockHistoryTool.PsheetId = value; }
        }
        /// <summary>
        /// Returns the live dictionary, not a copy, so callers that change it change what FillData
        /// draws.
        /// </summary>
        public Dictionary<string, List<StockEntity>> HistoryDict
        {
            get
            {
                return this.historyDict;
            }
        }
        /// <summary>
        /// Empty string when no tab page is selected.
        /// </summary>
        public string CurTabPageId
        {
            get { return tabPageChart.CurrentTabPage == null ? "" : tabPageChart.CurrentTabPage.Id; }
        }

        /// <summary>
        /// 调整大小 并返回调整后hsplit的顶部坐标
        /// </summary>
        /// <param name="y"></param>
        /// <returns></returns>
        public int ModifySize(int y)
        {
            // The splitter computes its new top from the mouse y; the whole area is then
            // invalidated so the resized parts repaint.
            int hight = hSplit.DrapSplit(y);
            InvalidateRegion(this);
            return hight;
        }

        public bool IsSplitMouseDown
        {
            get { return hSplit.IsMouseDown; }
        }

        /// <summary>
        /// 取消调整大小
        /// </summary>
        /// <param name="location"></param>
        public void CancelModifySize(Point location)
        {
            // The location argument is not used; the splitter only drops its drag state.
            hSplit.CancelDrapSplit();
        }

        /// <summary>
        /// 表格的mouseUp处理事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="colIndex">当前鼠标所在列索引</param>
        /// <param name="rowIndex">当前鼠标所在行索引</param>
        /// <param name="isSwap">当前选中列（行）是否为交换一行停靠列（行）</param>
        void TableChart_TableMouseUp(MouseEventArgs e, int colIndex, int rowIndex, bool isSwap)
        {
            try
            {
                // Swapping a docked row or column also raises mouse up; that must not be read as a
                // sort click.
                if (isSwap) return;
                if (e.Button == MouseButtons.Left)
                {
                    CalveTor.UI.Module.Analysis.TableNew.TableChart currentTableChart = pageIdTableChartDict[tabPageChart.CurrentTabPage.Id];
                    CyviRa col = currentTableChart.ColumnList[colIndex];
                    // Only text and tree columns sort; number columns such as the sequence column
                    // are ignored.
                    if (col.ColumnType != ColumnMode.TextColumn && col.ColumnType != ColumnMode.TreeColumn) return;
                    // A click sorts only when it lands on the header, not on a cell of the column.
                    if (col.HeaderRect.Contains(e.Location))
                    {
                        // Only one column per page shows as sorted, so the previous sort column of
                        // this page loses its flag before the new one is marked.
                        if (sortColDict.ContainsKey(tabPageChart.CurrentTabPage.Id))
                        {
                            if (sortColDict[tabPageChart.CurrentTabPage.Id] != null)
                            {
                                sortColDict[tabPageChart.CurrentTabPage.Id].IsSort = false;
                            }
                        }
                        col.IsSort = true;
                        // Each header click flips the direction, so clicking twice returns to the
                        // first order.
                        col.IsAsc = !col.IsAsc;
                        sortColDict[tabPageChart.CurrentTabPage.Id] = col;
                        // Dated pages are cached under id plus date, for example an id followed by
                        // its date string, while self pages use the bare id.
                        string tabPageIdtim = tabPageChart.CurrentTabPage.Id + tabPageChart.CurrentTabPage.DateTime;
                        var entitiyList = new List<StockEntity>();
                        if (DataCore.CreateInstance().IsSelf(tabPageChart.CurrentTabPage.Id))
                        {
                            if (historyDict == null || !historyDict.ContainsKey(tabPageChart.CurrentTabPage.Id)) return;
                            entitiyList = historyDict[tabPageChart.CurrentTabPage.Id];
                        }
                        else
                        {
                            if (historyDict == null || !historyDict.ContainsKey(tabPageIdtim)) return;
                            entitiyList = historyDict[tabPageIdtim];
                        }
                        if (entitiyList == null || entitiyList.Count == 0) return;
                        var codeStockEntityDict = new Dictionary<string, StockEntity>();
                        var sortList = new List<string>(entitiyList.Count);
                        Dictionary<string, string> dictionary = new Dictionary<string, string>();
                        // Builds three views of the same members: a code set for the indicator
                        // sort, the current order for the frozen sort, and a code to entity map
                        // used to rebuild the list; a code listed twice maps to its last entity.
                        entitiyList.ForEach(new System.Action<StockEntity>(delegate (StockEntity t)
                        {
                            dictionary[t.StockCode] = t.StockCode;
                            sortList.Add(t.StockCode);
                            codeStockEntityDict[t.StockCode] = t;
                        }));
                        // Frozen columns (sequence, code, name) sort on entity fields by column
                        // index; other columns sort by their indicator's values, with calculated
                        // and customer indicators flagged separately.
                        if (col.Frozen)
                        {
                            sortList = FunctionHelper.FrozenColumnSort(sortList, codeStockEntityDict, colIndex, col.IsAsc);
                        }
                        else
                        {
                            sortList = FunctionHelper.SortBlockCode(col.IndicatorId, dictionary, col.IsAsc, col.IsCalculateIndicator || col.IsCustomerIndicator);
                        }
                        // The list is cleared and refilled in sorted order in place, so the same
                        // list object in historyDict now holds the new order.
                        entitiyList.Clear();
                        foreach (string s in sortList)
                        {
                            entitiyList.Add(codeStockEntityDict[s]);
                        }
                        if (DataCore.CreateInstance().IsSelf(tabPageChart.CurrentTabPage.Id))
                        {
                            historyDict[tabPageChart.CurrentTabPage.Id] = entitiyList;
                        }
                        else
                        {
                            historyDict[tabPageIdtim] = entitiyList;
                        }
                        // After sorting, the first selected code is scrolled into view; with no
                        // selection nothing is fixed and the view stays where it was.
                        int firstVisibleRowIndex = -1;
                        string rowCode = sortList.Count > 0 ? sortList[0] : "";
                        for (int i = 0; i < sortList.Count; i++)
                        {
                            if (!currentTableChart.SelectedCodeList.Contains(sortList[i])) continue;
                            firstVisibleRowIndex = i;
                            rowCode = sortList[firstVisibleRowIndex];
                            break;
                        }
                        if (firstVisibleRowIndex >= 0) currentTableChart.FixRow(firstVisibleRowIndex, rowCode);
                        // Repaints the page from the recorded row window using the new order.
                        FillData(tabPageChart.CurrentTabPage);
                    }
                }
                
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 双击跳转到行情走势界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TableChart_TableMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            CalveTor.UI.Module.Analysis.TableNew.TableChart tableChart = pageIdTableChartDict[tabPageChart.CurrentTabPage.Id];
            // A double click inside the header band, measured on the first column's header, opens
            // nothing.
            if (e.Location.Y >= tableChart.ColumnList[0].HeaderRect.Top && e.Location.Y <= tableChart.ColumnList[0].HeaderRect.Bottom) return;
            string innerCodeAndTime = tabPageChart.CurrentTabPage.Id + tabPageChart.CurrentTabPage.DateTime;
            var stockEntityList = new List<StockEntity>();
            if (DataCore.CreateInstance().IsSelf(tabPageChart.CurrentTabPage.Id))
            {
                if (historyDict == null || !historyDict.ContainsKey(tabPageChart.CurrentTabPage.Id)) return;
                stockEntityList = historyDict[tabPageChart.CurrentTabPage.Id];
            }
            else
            {
                if (historyDict == null || !historyDict.ContainsKey(innerCodeAndTime)) return;
                stockEntityList = historyDict[innerCodeAndTime];
            }
            // Builds a code to entity map from the page's cached members for the quote trend view;
            // a repeated code keeps its last entity.
            Dictionary<string, StockEntity> codeAndStockEntityDcit = new Dictionary<string, StockEntity>();
            foreach (var stockEntity in stockEntityList)
            {
                codeAndStockEntityDcit[stockEntity.StockCode] = stockEntity;
            }
            FunctionHelper.QuoteMarketTrend(tableChart, codeAndStockEntityDcit);
        }
        /// <summary>
        /// 表格填充数据时处理
        /// </summary>
        /// <param name="rowList"></param>
        /// <param name="firstRowIndex"></param>
        /// <param name="lastRowIndex"></param>
        /// <param name="firstFrozenColumnIndex"></param>
        /// <param name="lastFrozenColumnIndex"></param>
        /// <param name="firstColumnIndex"></param>
        /// <param name="lastColumnIndex"></param>
        /// <param name="chartId"></param>
        void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex
            , int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            // Only tables created by CreateTabPage are in tableTabPageDict, so events from other
            // tables are ignored.
            if (tableTabPageDict != null && tableTabPageDict.Count != 0 && tableTabPageDict.ContainsKey(chartId))
            {
                // Frozen column bounds and isScrollBar are not stored; FillData needs only the row
                // window and the scrolling column range.
                List<object> list = new List<object> { rowList, firstRowIndex, lastRowIndex, firstColumnIndex, lastColumnIndex };
                TabPage tbPage = tableTabPageDict[chartId];
                tableInfoDict[tbPage.Id] = list;
                FillData(tbPage);
            }
        }

        /// <summary>
        /// Repaints each page from the window its table last reported; pages whose table never
        /// reported a window are skipped inside FillData.
        /// </summary>
        public void RefreshData()
        {
            if (tabPageChart != null)
            {
                foreach (TabPage tbPage in tabPageChart.TabPages)
                {
                    FillData(tbPage);
                }
            }
        }

        /// <summary>
        /// Writes the cached members into the recorded row window, then writes formatted indicator
        /// values into the visible indicator columns, and refreshes the table. A page with no
        /// recorded window or no cached members is left as it is.
        /// </summary>
        private void FillData(TabPage tbPage)
        {
            try
            {
                if (tableInfoDict == null || tableInfoDict.Count == 0 || !tableInfoDict.ContainsKey(tbPage.Id)) return;
                List<object> list = tableInfoDict[tbPage.Id];
                List<GarmeRia> rowList = list[0] as List<GarmeRia>;
                int firstRowIndex = (int)list[1];
                int lastRowIndex = (int)list[2];
                int firstColumnIndex = (int)list[3];
                int lastColumnIndex = (int)list[4];
                // For a window from row 10 to row 15, five rows are drawn; the first shows
                // sequence 11 and the member at index 10.
                int toRender = lastRowIndex - firstRowIndex;//行总数
                int stockIndex = firstRowIndex;//将从第几行开始取数据
                //证券代码
                string tabPageId = DataCore.CreateInstance().IsSelf(tbPage.Id) ? tbPage.Id : tbPage.Id + tbPage.DateTime;
                if (!historyDict.ContainsKey(tabPageId)) return;
                List<StockEntity> entityList = historyDict[tabPageId];
                for (int i = 0; i < toRender; i++)
                {
                    // Stops when the cache runs out of members or the table has fewer row objects
                    // than the window.
                    if (stockIndex > entityList.Count - 1 || i > rowList.Count - 1)
                    {
                        break;
                    }
                    var code = entityList[stockIndex].StockCode;
                    // The three frozen cells always hold the 1-based position, the code and the
                    // name, in that order.
                    rowList[i].CellList[0].CellValue = (stockIndex + 1).ToString();
                    rowList[i].CellList[1].CellValue = entityList[stockIndex].StockCode;
                    rowList[i].CellList[2].CellValue = entityList[stockIndex].StockName;
                    stockIndex++;
                }
                CalveTor.UI.Module.Analysis.TableNew.TableChart tableChart = pageIdTableChartDict[tbPage.Id];
                // The returned value is the cell index before the first visible indicator cell; it
                // is advanced once for each indicator column, so if it returns 2 the first
                // indicator goes into cell 3.
                int showIndex = FunctionHelper.FirstVisibleCellIndex(firstColumnIndex, lastColumnIndex, 3);//指标列从第几列开始取数据
                for (int cl = firstColumnIndex; cl <= lastColumnIndex; cl++)
                {
                    //遍历行数据后退出
                    if (toRender <= 0 || cl > tableChart.ColumnList.Count - 1)
                    {
                        break;
                    }
                    CyviRa tableCol = tableChart.ColumnList[cl];
                    // Frozen columns use ids -1 and -2 or carry no indicator, so only positive ids
                    // get values.
                    if (tableCol.IndicatorId <= 0)
                    {
                        continue;
                    }
                    showIndex++;
                    tableCol.IsExtraData = true;
                    IndicatorEntity customerEntity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(tableCol.IndicatorId);
                    for (int j = 0; j < lastRowIndex - firstRowIndex; j++)
                    {
                        if (showIndex > rowList[j].CellList.Count || j > rowList.Count - 1)
                        {
                            break;
                        }
                        // Reads the code already written into cell 1 of the row above, so this
                        // pass depends on the row pass running first.
                        string code = rowList[j].CellList[1].CellValue;//取证券代码
                        if (string.IsNullOrEmpty(code))
                        {
                            continue;
                        }
                        string valve = DataCore.CreateInstance().GetIndicatorFormatValue(BrowserType.STOCK,code, customerEntity);
                        // A minimum-date value is shown as a dash pair instead of a meaningless
                        // date.
                        if (valve == "0001-01-01") valve = "--";
                        rowList[j].CellList[showIndex].CellValue = valve;
                    }
                }
                // One refresh after all cells change avoids a repaint per cell.
                tableChart.Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region System Method


        #region Private Methods
        /// <summary>
        /// 创建一个标签页
        /// </summary>
        /// <returns></returns>
        private TabPage CreateTabPage(string name, string inCode, string dateTime, List<IndicatorEntity> indList)
        {
            // The page id is the block code and pairs with the table key in pageIdTableChartDict,
            // so one code can own only one page.
            TabPage tbpage = new TabPage(ParentControl);
            tbpage.Text = name;
            tbpage.Id = inCode;
            tbpage.DateTime = dateTime;
            TableNew.TableChart tableChart = new TableNew.TableChart(ParentControl);
            tableChart.Property.IsDistinguishOddRow = true;
            tableChart.Property.IsAllowSelectedColumn = true;
            tableChart.Property.IsDrawCellBorder = true;
            tableChart.Property.IsDrawBoder = true;
            tableChart.Property.IsMultiSelectRows = true;
            tableChart.Property.IsHasFrozenLine = true;
            tableChart.Property.IsShowColumnMenu = true;
            tableChart.Property.IsAllowDropColumn = true;
            tableChart.Property.IsMultiSelectColumn = true;
            tableChart.Property.IsAllowEditColumnWidth = true;
            tableChart.Property.IsHasNullDefaultValue = true;
            // Maps the table's ChartID back to its page so TableChart_FillDataChanged knows which
            // page to fill.
            tableTabPageDict[tableChart.ChartID] = tbpage;
            CyviRa col;

            // The first three columns are always sequence, code and name; GetTabPageIdAndIndList
            // and FillData count indicator columns from index 3.
            col = tableChart.AddColumn("序号", null, true, ColumnMode.NumberColumn, false, -1);
            col.ShowParam = false;
            col.Width = DPIHelper.Instance.GetDPIValue(40);
            col = tableChart.AddColumn("证券代码", null, true, ColumnMode.TextColumn, false, -1);
            col.ShowParam = false;
            col.Width = DPIHelper.Instance.GetDPIValue(80);
            col.DataType = EmCore.Utils.DataType.STRING;
            col.IndicatorId = -1;
            col = tableChart.AddColumn("证券名称", null, true, ColumnMode.TextColumn, false, -1);
            col.ShowParam = false;
            col.Width = DPIHelper.Instance.GetDPIValue(80);
            col.DataType = EmCore.Utils.DataType.STRING;
            col.IndicatorId = -2;
            // New pages copy the indicator columns given by the caller, which BatchAddHistroy
            // takes from the current page.
            if (indList != null) indList.ForEach(new System.Action<IndicatorEntity>(delegate (IndicatorEntity t)
            {
                AddColumn(tableChart, t);
            }));
            tableChart.FillDataChanged += TableChart_FillDataChanged;
            tableChart.TableMouseDoubleClick += TableChart_TableMouseDoubleClick;
            tableChart.TableMouseUp += TableChart_TableMouseUp;
            pageIdTableChartDict[inCode] = tableChart;
            tbpage.TabPageControl.IsFill = true;
            tbpage.TabPageControl.AddChart(tableChart, tbpage.TabPageControl.ClientRectangle);
            return tbpage;
        }

        /// <summary>
        /// 接收返回的板块成分列表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BrowserTableContainer_BlockElementsDataReceived(object sender, BlockElementsEventArgs e)
        {
            try
            {
                // Block element replies for other charts share this event and are dropped here.
                if (e.ChartId != ChartID) return;
                if (e.StockList == null || e.StockList.Count == 0)
                {
                    // An empty reply stores nothing; the open table is only refreshed so it shows
                    // as empty rather than waiting.
                    if (tabPageChart.CurrentTabPage.Id == e.BlockCode) pageIdTableChartDict[e.BlockCode].Refresh();
                    return;
                }
                // Current members are stored under the bare block code, not code plus date.
                historyDict[e.BlockCode] = e.StockList;
                AddRows(e.BlockCode);
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 根据请求的板块数据码填充数据
        /// </summary>
        /// <param name="inCode"></param>
        private void AddRows(string inCode)
        {
            // Sets the table's codes and row count from the cached members under the bare id, then
            // fills the page if it is already in the tab chart.
            CalveTor.UI.Module.Analysis.TableNew.TableChart tableChart = pageIdTableChartDict[inCode];

            var stockEntityList = historyDict != null && historyDict.ContainsKey(inCode) ? historyDict[inCode] : new List<StockEntity>(0);
            List<string> codeList = new List<string>();
            if (stockEntityList != null)
            {
                stockEntityList.ForEach(new System.Action<StockEntity>(delegate (StockEntity t)
                {
                    codeList.Add(t.StockCode);
                }));
            }
            tableChart.CodeList = codeList;
            // Row count is set only when it differs, since setting it may reset the table's rows.
            if (tableChart.RowCount != codeList.Count)
                tableChart.RowCount = codeList.Count;
            TabPage tbPage = tabPageChart.TabPages.Find(new Predicate<TabPage>(delegate (TabPage t) { return t.Id == inCode; }));
            if (tbPage != null)
                FillData(tbPage);
        }

        /// <summary>
        /// 导出到Excel
        /// </summary>
        private void ExportToExcel(bool all)
        {
            try
            {
                // Builds one DataTable per page; with all set, pages whose conversion fails are
                // skipped, otherwise a failed current page cancels the export.
                List<DataTable> tables = new List<DataTable>(0);
                if (all)
                {
                    foreach (var page in tabPageChart.TabPages)
                    {
                        var table = DataToDataTable(page);
                        if (table == null) continue;
                        else tables.Add(table);
                    }
                }
                else
                {
                    var table = DataToDataTable(tabPageChart.CurrentTabPage);
                    if (table == null) return;
                    tables.Add(table);
                }
                if (tables.Count > 0)
                {
                    DataCore.CreateInstance().ExportDataToExcel(BrowserType.Block, tables, "历史成份.xls");
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("导出Excel:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        /// <summary>
        /// 保存板块
        /// </summary>
        /// <param name="isAll"></param>
        private void SaveBlock(bool isAll)
        {
            try
            {
                // With isAll every code in the current table is saved; otherwise only selected
                // codes, and nothing happens when none are selected.
                var tableChart = pageIdTableChartDict[tabPageChart.CurrentTabPage.Id];
                List<string> codeList = new List<string>();
                if (isAll)
                {
                    if (tableChart.CodeList != null) codeList.AddRange(tableChart.CodeList);
                }
                else
                {
                    if (tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count > 0)
                    {
                        codeList.AddRange(tableChart.SelectedCodeList);
                    }
                }
                if (codeList.Count > 0)
                    FunctionHelper.SaveBlock(codeList);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("导出Excel:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        /// <summary>
        /// 将一个tabpage对应的数据转为dataTable
        /// </summary>
        /// <param name="page"></param>
        private DataTable DataToDataTable(TabPage page)
        {
            try
            {
                Dictionary<string, string> columnHeadIndicatorDict = new Dictionary<string, string>();
                // Frozen columns are skipped, since DataToTable receives codes and names
                // separately.
                foreach (CyviRa col in pageIdTableChartDict[page.Id].ColumnList)
                {
                    if (col.Frozen) continue;
                    // Keys join indicator id and column number, so the same indicator added twice
                    // still gives two columns.
                    var indicatorIndex = col.IndicatorId.ToString() + "_" + col.ColumnNumber.ToString();
                    // With parameters hidden, or for calculated indicators, the header is used;
                    // otherwise the parameter lines joined by CRLF form a multi-line heading,
                    // falling back to the header when there are none.
                    if (pageIdTableChartDict[page.Id].IsHideParamter) columnHeadIndicatorDict[indicatorIndex] = col.Header;
                    else
                    {
                        if (col.IsCalculateIndicator) columnHeadIndicatorDict[indicatorIndex] = col.Header;
                        else columnHeadIndicatorDict[indicatorIndex] = col.ParamContext.Count == 0 ? col.Header : string.Join("\r\n", col.ParamContext.ToArray());
                    }
                }
                // Dated members are tried first; an id ending in U, D or C with a bare-id entry
                // uses that entry instead.
                List<StockEntity> entityList = historyDict.ContainsKey(page.Id + page.DateTime) ? historyDict[page.Id + page.DateTime] : new List<StockEntity>(0);
                if ((page.Id.EndsWith("U") || page.Id.EndsWith("D") || page.Id.EndsWith("C")) && historyDict.ContainsKey(page.Id))
                    entityList = historyDict[page.Id];
                List<string> codeList = new List<string>(0);
                List<string> nameList = new List<string>(0);
                Dictionary<string, StockEntity> stockDict = new Dictionary<string, StockEntity>();
                if (entityList.Count > 0)
                {
                    entityList.ForEach(new System.Action<StockEntity>(delegate (StockEntity t)
                    {
                        codeList.Add(t.StockCode);
                        nameList.Add(t.StockName);
                        stockDict[t.StockCode] = t;
                    }));
                }
                DataTable table = DataCore.CreateInstance().DataToTable(codeList, nameList, columnHeadIndicatorDict, null, BrowserType.STOCK, stockDict: stockDict);
                // The sheet is named after the tab text.
                table.TableName = page.Text;
                return table;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("导出Excel:" + ex.Message + Environment.NewLine + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 添加历史
        /// </summary>
        /// <param name="data"></param>
        /// <param name="id"></param>
        private void ReceiveHistoryElement(object data, string id)
        {
            // Called back by QueryBlockHistoryAsync with a DataTable of members for one page; it
            // caches them under the page date, reloads the table and either requests indicator
            // data or fills straight away.
            try
            {
                // A page closed before the reply came has no table, so the reply is ignored.
                if (data == null || !pageIdTableChartDict.ContainsKey(id)) return;
                // Set when any returned code is not already in the table's codes, which means
                // indicator values for those codes must be requested.
                bool iscontinue = false;//指标数据是否已全部缓存
                var sysInds = new List<int>(0);
                var cusInds = new List<IndicatorEntity>(0);
                var refInd = new List<int>(0);
                TabPage tabPage = tabPageChart.TabPages.Find(new Predicate<TabPage>((t) => { return t.Id == id; }));
                if (tabPage == null) return;
                TableNew.TableChart tableChart = pageIdTableChartDict[id];
                DataTable table = data as DataTable;
                List<StockEntity> stockEntityList = new List<StockEntity>(0);
                List<string> codeList = new List<string>();
                foreach (DataRow dr in table.Rows)
                {
                    int marketId;
                    // Columns 1 to 4 hold code, name, market and sort ids; an unparsable id
                    // becomes 0 through TryParse.
                    int.TryParse(dr[3].ToString(), out marketId);
                    int sortId;
                    int.TryParse(dr[4].ToString(), out sortId);
                    StockEntity entity = new StockEntity()
                    {
                        StockCode = dr[1].ToString(),
                        StockName = dr[2].ToString(),
                        PublishCode = marketId,
                        CategoryCode = sortId
                    };
                    stockEntityList.Add(entity);
                    if (tableChart.CodeList == null || !tableChart.CodeList.Contains(entity.StockCode))
                        iscontinue = true;
                    codeList.Add(entity.StockCode);
                }
                // The date comes from the page at reply time, so a page whose date changed
                // meanwhile stores the reply under its new date.
                string tabPageDateTime = tabPage.DateTime;
                if (dict.ContainsKey(id))
                {
                    dict[id][tabPageDateTime] = stockEntityList;
                }
                else
                {
                    Dictionary<string, List<StockEntity>> keyValuePairs = new Dictionary<string, List<StockEntity>>();
                    keyValuePairs[tabPageDateTime] = stockEntityList;
                    dict[id] = keyValuePairs;
                }
                // The same list object is cached both per date in dict and in historyDict under id
                // plus date.
                historyDict[id + tabPageDateTime] = stockEntityList;
                tableChart.CodeList = codeList;
                if (tableChart.RowCount != codeList.Count)
                    tableChart.RowCount = codeList.Count;
                if (iscontinue)
                {
                    foreach (CyviRa col in tableChart.ColumnList)
                    {
                        // Frozen columns and columns without a positive indicator id request
                        // nothing.
                        if (col.Frozen || col.IndicatorId < 1) continue;
                        var indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId);
                        // Reference indicators that are not technical and have no custom formula
                        // go to the reference request; the rest split into system and custom.
                        if (indicator.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(indicator) && indicator.CustomIndicator == null)
                        {
                            refInd.Add(indicator.CustomerId);
                        }
                        else
                        {
                            if (indicator.CustomIndicator == null)
                                sysInds.Add(indicator.CustomerId);
                            else
                                cusInds.Add(indicator);
                        }
                    }
                }
                if (iscontinue)
                {
                    // When a request is sent, FillData runs later from
                    // BrowserTableContainer_DataPacketReceived; with only custom indicators, the
                    // page is filled at once.
                    if (refInd.Count > 0 || sysInds.Count > 0)
                    {
                        RequestIndData(sysInds, cusInds, refInd);
                        return;
                    }
                }
                FillData(tabPage);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("接受板块历史成份：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reloads a page from cached members for a date already fetched and repaints it; no
        /// indicator data is requested here.
        /// </summary>
        private void FillHistroyData(TabPage tabPage, List<StockEntity> stockList)
        {
            TableNew.TableChart tableChart = pageIdTableChartDict[tabPage.Id];
            List<string> codeList = new List<string>();
            stockList.ForEach(new System.Action<StockEntity>(delegate (StockEntity t) { codeList.Add(t.StockCode); }));
            tableChart.CodeList = codeList;
            if (tableChart.RowCount != codeList.Count) tableChart.RowCount = codeList.Count;
            FillData(tabPage);
        }

        /// <summary>
        /// Adds the indicator as a new column to every page's table so all pages keep the same
        /// columns, then refreshes only the visible table.
        /// </summary>
        private void AddIndicator(IndicatorEntity indicator)
        {
            try
            {
                foreach (var key in pageIdTableChartDict.Keys)
                {
                    var tableChart = pageIdTableChartDict[key];
                    AddColumn(tableChart, indicator);
                }
                CalveTor.UI.Module.Analysis.TableNew.TableChart currChart = pageIdTableChartDict[tabPageChart.CurrentTabPage.Id];
                currChart.Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        private void AddColumn(TableNew.TableChart tableChart, IndicatorEntity indicator)
        {
            // Indicator columns are text columns with filter and collect menu items disabled and
            // no sequence handling; Col_ExpandClickEvent handles their edit menu.
            CyviRa col = tableChart.AddColumn(BrowserType.STOCK, indicator, false, ColumnMode.TextColumn, false, -1);
            col.IsParamterShow = ParameterManagerNew.Intance.IsShowParamUi(indicator);
            col.ColMenu.ParentControl = ParentControl;
            col.ColMenu.IsForbiddenFilter = true;
            col.ColMenu.IsForbiddenCollect = true;
            col.IsTemporalSeq = 0;
            col.IsHasSequence = false;
            col.ExpandClickEvent += Col_ExpandClickEvent;
        }
        #endregion


        /// <summary>
        /// 设置组件是否可见
        /// </summary>
        /// <param name="location"></param>
        public void SetControlVisible(Point location)
        {
            blockHistoryTool.SetControlVisible(location);
        }

        /// <summary>
        /// 批量增加板块历史成份股票
        /// </summary>
        /// <param name="codeNameDict"></param>
        /// <returns>True-已经达到标签上限无法添加 False</returns>
        public bool BatchAddHistroy(Dictionary<string, string> codeNameDict, bool isShowHistoryBtnTrigger = false, Dictionary<string, List<StockEntity>> selfStockEntityDict = null)
        {
            // Returned as true only when the six-page limit stopped the loop.
            bool isOverTop = false;
            try
            {
                string dateTime = "";
                List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
                if (tabPageChart.TabPages.Count > 0 && tabPageChart.CurrentTabPage != null)
                {
                    // Ids ending in U, D or C take the tool's date, since their own page holds
                    // none tied to history; other pages pass on the current page's date.
                    if (tabPageChart.CurrentTabPage.Id.EndsWith("U") || tabPageChart.CurrentTabPage.Id.EndsWith("D")
                        || tabPageChart.CurrentTabPage.Id.EndsWith("C"))
                        dateTime = blockHistoryTool.CurrentDateTime.ToString("yyyy-MM-dd");
                    else dateTime = tabPageChart.CurrentTabPage.DateTime;
                    TableNew.TableChart tableChart = pageIdTableChartDict[tabPageChart.CurrentTabPage.Id];
                    // Collects the current page's indicators so new pages open with the same
                    // columns.
                    for (int ic = 0; ic < tableChart.ColumnList.Count; ic++)
                    {
                        CyviRa col = tableChart.ColumnList[ic];
                        if (col.Frozen || col.IndicatorId < 1) continue;
                        var indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId);
                        indicatorList.Add(indicator);
                    }
                }
                else
                {
                    // With no page open, new pages take the tool's date as yyyy-MM-dd.
                    var i = blockHistoryTool.CurrentDateTime;
                    dateTime = blockHistoryTool.CurrentDateTime.ToString("yyyy-MM-dd");
                }
                var needCodeList = new List<string>(0);
                var needRequestHisList = new ChartList<TabPage>(0);
                var needCreatePageList = new ChartList<TabPage>(codeNameDict.Count);
                foreach (string code in codeNameDict.Keys)
                {
                    string name = codeNameDict[code];
                    // An existing code is skipped when the history button triggered the call;
                    // otherwise its page is closed, which makes the call act as a toggle.
                    if (pageIdTableChartDict.ContainsKey(code))
                    {
                        if (isShowHistoryBtnTrigger)
                        {
                            continue;
                        }
                        HideHistory(code);
                        // Stops here, so the later codes in the dictionary are not processed.
                        break;
                    }
                    // The limit counts open pages plus pages queued in this call; with four open
                    // and three new codes, two are created and the third sets the flag.
                    if (tabPageChart.TabPages.Count + needCreatePageList.Count == 6)
                    {
                        isOverTop = true;
                        break;
                    }
                    TabPage tbPage = CreateTabPage(name, code, "", indicatorList);
                    tbPage.DateTime = dateTime;
                    needCreatePageList.Add(tbPage);
                    // Caller-supplied members seed the cache only when it holds nothing for the
                    // code, so cached lists win.
                    if (selfStockEntityDict != null && selfStockEntityDict.ContainsKey(code))
                    {
                        if(!historyDict.ContainsKey(code))
                        historyDict[code] = selfStockEntityDict[code];
                    }
                    // Cached members are loaded at once; the rest are requested below, after the
                    // pages exist.
                    if (historyDict.ContainsKey(code))
                    {
                        AddRows(code);
                    }
                    else
                    {
                        var isSelfStockblock = code.EndsWith("D") || code.EndsWith("U") || code.EndsWith("C");
                        // With no date, or for a U, D or C id, current block elements are
                        // requested; all others query history for the page date.
                        if (string.IsNullOrEmpty(dateTime) || isSelfStockblock)
                            needCodeList.Add(code);
                        else
                            needRequestHisList.Add(tbPage);
                    }

                }
                // Pages are added in one batch before any request goes out, so replies can find
                // their page.
                if (needCreatePageList.Count > 0) tabPageChart.BatchAddTabPage(needCreatePageList);
                if (isOverTop) MessageHelper.MessageShow("提示", "板块成分最多添加6个！");
                foreach (var code in needCodeList)
                {
                    // Each code gets its own request with a fresh GUID; the reply comes back
                    // through BrowserTableContainer_BlockElementsDataReceived filtered by ChartID.
                    DataCore.CreateInstance().GetBlockElementsAsync(new List<string>() { code }, ChartID, Guid.NewGuid().ToString());
                }
                foreach (var tp in needRequestHisList)
                {
                    if (string.IsNullOrEmpty(tp.DateTime)) continue;
                    DateTime date;
                    // A date that fails to parse sends no query, leaving that page empty.
                    if (DateTime.TryParse(tp.DateTime, out date))
                        DataCore.CreateInstance().QueryBlockHistoryAsync(tp.Id, date, ReceiveHistoryElement);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("添加历史成份：" + ex.Message + ex.StackTrace);
            }
            return isOverTop;
        }

        /// <summary>
        /// 隐藏历史成分
        /// </summary>
        /// <param name="innerCode"></param>
        public void HideHistory(string innerCode)
        {
            // Nothing happens when no table exists for the id; otherwise only the first page with
            // that id is removed, which raises CloseTabPage.
            string id = innerCode;
            if (!pageIdTableChartDict.ContainsKey(id)) return;
            foreach (TabPage page in tabPageChart.TabPages)
            {
                if (page.Id != id)
                    continue;
                tabPageChart.BatchDelTabPage(new List<uint>() { page.ChartID });
                break;
            }
        }

        /// <summary>
        /// Clears the tables, pending requests and per-date cache, then tells listeners everything
        /// closed; historyDict is kept.
        /// </summary>
        public void Close()
        {
            if (tabPageChart != null)
                tabPageChart.Close();
            this.pageIdTableChartDict.Clear();
            _indicatorIdTList.Clear();
            _refIndicatorIdList.Clear();
            dict.Clear();
            if (CloseHander != null) CloseHander(true, null);
        }

        /// <summary>
        /// 传入id的list，关闭id在list中的标签页
        /// </summary>
        /// <param name="idList"></param>
        public void CloseOther(List<string> idList)
        {
            // Collects the chart ids of pages whose id is in the list and deletes them in one
            // call; ids without a page are ignored.
            List<uint> needCloseList = new List<uint>(idList.Count);
            foreach (TabPage page in tabPageChart.TabPages)
            {
                if (!idList.Contains(page.Id)) continue;
                needCloseList.Add(page.ChartID);
            }
            if (needCloseList.Count > 0) tabPageChart.BatchDelTabPage(needCloseList);
        }

        /// <summary>
        /// 传出当前标签页的id，和id对应的指标集合
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, List<IndicatorEntity>> GetTabPageIdAndIndList()
        {
            // Returns null rather than an empty dictionary when no page is open.
            if (tabPageChart == null || tabPageChart.TabPages == null || tabPageChart.TabPages.Count == 0) return null;
            Dictionary<string, List<IndicatorEntity>> idInfoDict = new Dictionary<string, List<IndicatorEntity>>();
            foreach (var tab in tabPageChart.TabPages)
            {
                CalveTor.UI.Module.Analysis.TableNew.TableChart tableProperty = pageIdTableChartDict[tab.Id];
                // Skips the three fixed columns, so each list holds one entity per indicator
                // column in column order.
                idInfoDict[tab.Id] = new List<IndicatorEntity>(tableProperty.ColumnList.Count - 3);
                for (int i = 3; i < tableProperty.ColumnList.Count; i++)
                {
                    var indicatorEntity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(tableProperty.ColumnList[i].IndicatorId);
                    idInfoDict[tab.Id].Add(indicatorEntity);
                }
            }
            return idInfoDict;
        }

        /// <summary>
        /// 从模板中添加表格数据
        /// </summary>
        /// <param name="idIndList"></param>
        /// <param name="hisDict"></param>
        /// <param name="curTabPageId"></param>
        public void AddIndicatorFormTemplate(Dictionary<string, List<IndicatorEntity>> idIndList, Dictionary<string, List<StockEntity>> hisDict, string curTabPageId)
        {
            try
            {
                // A supplied cache replaces the current one as a whole before any page is loaded.
                if (hisDict != null) historyDict = hisDict;
                if (idIndList == null || idIndList.Count == 0) return;
                TabPage curTabPage = null;
                foreach (TabPage page in tabPageChart.TabPages)
                {
                    if (page.Id == curTabPageId) curTabPage = page;
                    CalveTor.UI.Module.Analysis.TableNew.TableChart tableChart = pageIdTableChartDict[page.Id];
                    // Every open page must have an entry in idIndList; a missing one throws and
                    // the catch ends the loop for the remaining pages.
                    foreach (var indicator in idIndList[page.Id])
                    {
                        if (indicator == null) continue;
                        // Columns are set up the same way as in AddColumn.
                        CyviRa col = tableChart.AddColumn(BrowserType.STOCK, indicator, false, ColumnMode.TextColumn, false, -1);
                        col.IsParamterShow = ParameterManagerNew.Intance.IsShowParamUi(indicator);
                        col.ColMenu.ParentControl = ParentControl;
                        col.ColMenu.IsForbiddenFilter = true;
                        col.ColMenu.IsForbiddenCollect = true;
                        col.IsTemporalSeq = 0;
                        col.IsHasSequence = false;
                        col.ExpandClickEvent += Col_ExpandClickEvent;
                    }
                    var entityList = historyDict.ContainsKey(page.Id + page.DateTime) ? historyDict[page.Id + page.DateTime] : new List<StockEntity>(0);
                    //对于自选股不支持添加 对应日期的历史成份
                    if ((page.Id.EndsWith("U") || page.Id.EndsWith("D") || page.Id.EndsWith("C")) && historyDict.ContainsKey(page.Id))
                        entityList = historyDict[page.Id];
                    List<string> codeList = new List<string>();
                    if (entityList != null)
                    {
                        entityList.ForEach(new System.Action<StockEntity>(delegate (StockEntity t)
                        {
                            codeList.Add(t.StockCode);
                        }));
                    }
                    tableChart.CodeList = codeList;
                    // Row count is set even when unchanged, unlike AddRows.
                    tableChart.RowCount = codeList.Count;
                    var tabPage = tabPageChart.TabPages.Find(new Predicate<TabPage>(delegate (TabPage t) { return t.Id == page.Id; }));
                    if (tabPage != null) FillData(tabPage);
                }
                // Restores the selection saved with the template, then requests indicator data for
                // that page.
                if (curTabPage != null && tabPageChart.CurrentTabPage != curTabPage)
                {
                    tabPageChart.CurrentTabPage = curTabPage;
                }
                ExtractionDate();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // Fills the area with a light grey behind the child charts.
            graphics.FillRectangle(BrushManager.Brush_235_235_235, this.ClientRectangle);
        }

        #endregion

        #region 事件响应
        /// <summary>
        /// Only the Edit item of an indicator column with a parameter UI opens the editor; the
        /// column number is stored so the generated entity can be written back to this column.
        /// </summary>
        private void Col_ExpandClickEvent(ExpandMenu.ExpandType expandType, int columnIndex)
        {
            if (expandType != ExpandMenu.ExpandType.Edit) return;
            var col = pageIdTableChartDict[tabPageChart.CurrentTabPage.Id].ColumnList[columnIndex];

            if (!col.IsParamterShow)
                return;
            // Both maps key by column number and are cleared when the edited entity returns in
            // BlockHistory_CustomerIndicatorEntityGenerated.
            colNoAndcolDict[col.ColumnNumber] = col;
            colEditParamDict[col.ColumnNumber] = tabPageChart.CurrentTabPage.Id;
            ParameterManagerNew.Intance.ModifySingleParameter(ChartID, DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId), Stopwatch.StartNew(), ParameterManagerNew.ParamIn.Table, col.ColumnNumber, false);
        }
        /// <summary>
        /// 导出excel
        /// </summary>
        /// <param name="isAll"></param>
        private void BlockHistoryTool_ExportExcel(bool isAll)
        {
            ExportToExcel(isAll);
        }
        /// <summary>
        /// 保存板块
        /// </summary>
        /// <param name="isAll"></param>
        private void BlockHistoryTool_SaveBlockEvent(bool isAll)
        {
            SaveBlock(isAll);
        }

        /// <summary>
        /// 指标公式计算完成触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BlockHistory_CustomerIndicatorEntityGenerated(object sender, IndicatorEntityEventArgs e)
        {
            try
            {
                if (e.ChartId != this.ChartID)
                {
                    return;
                }
                foreach (var indicatorEx in e.IndicatorExList)
                {
                    // The -1 case pairs with the -1 passed by BlockHistoryTool_AddIndiator; other
                    // indexes are column numbers from Col_ExpandClickEvent.
                    if (indicatorEx.IndicatorIndex == -1)
                    {
                        IndicatorEntity customerEntity = indicatorEx.CustomerIndicatorEntity;
                        // The customer id is set before the column is added, since columns and
                        // later lookups use it.
                        customerEntity.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(customerEntity);
                        AddIndicator(customerEntity);
                        string tabPageId = tabPageChart.CurrentTabPage.Id;
                        CalveTor.UI.Module.Analysis.TableNew.TableChart tableChart = pageIdTableChartDict[tabPageId];
                        if (customerEntity.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(customerEntity) && customerEntity.CustomIndicator == null)
                        {
                            RequestIndData(null, null, new List<int>() { customerEntity.CustomerId });
                        }
                        else
                        {
                            if (customerEntity.CustomIndicator == null)
                                RequestIndData(new List<int>() { customerEntity.CustomerId }, null, null);
                            else RequestIndData(null, new List<IndicatorEntity>() { customerEntity }, null);
                        }
                    }
                    else
                    {
                        // An index with no stored column is ignored, for example when the column's
                        // edit was already applied.
                        if (colNoAndcolDict.ContainsKey(indicatorEx.IndicatorIndex))
                        {
                            indicatorEx.CustomerIndicatorEntity.CustomerId = indicatorEx.CustomerIndicatorId;
                            string editTabPageId = colEditParamDict[indicatorEx.IndicatorIndex];
                            IndicatorEntity ent = indicatorEx.CustomerIndicatorEntity;
                            CyviRa col = colNoAndcolDict[indicatorEx.IndicatorIndex];
                            col.IndicatorId = ent.CustomerId;
                            col.ParamContext = ent.GetParamList();
                            // The heading becomes the first parameter line of the edited
                            // indicator.
                            col.Header = col.ParamContext[0];
                            var tableChart = pageIdTableChartDict[editTabPageId];
                            colNoAndcolDict.Remove(indicatorEx.IndicatorIndex);
                            colEditParamDict.Remove(indicatorEx.IndicatorIndex);
                            // The edit may change which columns are visible, so the table
                            // recomputes them before refreshing.
                            tableChart.SetVisibleColumnIndex();
                            if (editTabPageId == tabPageChart.CurrentTabPage.Id)
                                tableChart.Refresh();
                            if (ent.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(ent) && ent.CustomIndicator == null)
                            {
                                RequestIndData(null, null, new List<int>() { ent.CustomerId });
                            }
                            else
                            {
                                if (ent.CustomIndicator == null)
                                    RequestIndData(new List<int>() { ent.CustomerId }, null, null);
                                else RequestIndData(null, new List<IndicatorEntity>() { ent }, null);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 删除tabpage后释放对应的表格资源，全部删除时关闭
        /// </summary>
        /// <param name="idList"></param>
        private void TabPageChart_CloseTabPage(List<string> idList)
        {
            // Closing the last page runs Close, which also raises CloseHander with true; otherwise
            // only the closed tables are dropped and listeners get the closed ids.
            if (tabPageChart.TabPages.Count == 0)
            {
                Close();
            }
            else
            {
                foreach (string id in idList)
                {
                    if (pageIdTableChartDict.ContainsKey(id))
                        pageIdTableChartDict.Remove(id);
                }
                if (CloseHander != null) CloseHander(false, idList);
            }
        }

        /// <summary>
        /// Dispatches the tool strip's button ids; an unknown id does nothing.
        /// </summary>
        private void BlockHistoryTool_ButtonClick(string id)
        {
            try
            {
                switch (id)
                {
                    case "data":
                        ExtractionDate();
                        break;
                    case "ok":
                        // Every dated page moves to the tool's date; a date already fetched is
                        // reloaded from dict, otherwise history is queried and filled in
                        // ReceiveHistoryElement.
                        string reportingPeriod = blockHistoryTool.CurrentDateTime.ToString("yyyy-MM-dd");
                        foreach (TabPage tbPage in tabPageChart.TabPages)
                        {
                            // This test uses the same "D", "U" and "C" suffix test used
                            // elsewhere.
                            if (tbPage.Id.EndsWith("D") || tbPage.Id.EndsWith("U") || tbPage.Id.EndsWith("C")) continue;
                            tbPage.DateTime = reportingPeriod;
                            if (dict.ContainsKey(tbPage.Id) && dict[tbPage.Id].ContainsKey(reportingPeriod))
                            {
                                tbPage.DateTime = reportingPeriod;
                                FillHistroyData(tbPage, dict[tbPage.Id][reportingPeriod]);
                            }
                            else
                                DataCore.CreateInstance().QueryBlockHistoryAsync(tbPage.Id, blockHistoryTool.CurrentDateTime, ReceiveHistoryElement);
                        }
                        // Requests indicator data only for the current page; it sends nothing when
                        // that page's members for the new date are not cached yet.
                        ExtractionDate();
                        break;
                    case "add":
                        FrmSystemIndicator frm = new FrmSystemIndicator();
                        frm.IniForBrowser(BrowserType.Special);
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            var sysInds = new List<int>();
                            var cusInds = new List<IndicatorEntity>();
                            var refInd = new List<int>();
                            // Each chosen indicator is added as a column on every page, and ids
                            // are collected without duplicates so one request covers all of them.
                            foreach (IndicatorEntityEx indEx in frm.ctrl.CustomIndicatorEntityExList)
                            {
                                IndicatorEntity ent = indEx.CustomerIndicatorEntity;
                                ent.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(ent);
                                AddIndicator(ent);
                                if (ent.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(ent) && ent.CustomIndicator == null)
                                {
                                    if (!refInd.Contains(ent.CustomerId)) refInd.Add(ent.CustomerId);
                                }
                                else
                                {
                                    if (ent.CustomIndicator == null)
                                    {
                                        if (!sysInds.Contains(ent.CustomerId)) sysInds.Add(ent.CustomerId);
                                    }
                                    else
                                    {
                                        if (!cusInds.Contains(ent)) cusInds.Add(ent);
                                    }
                                }
                            }
                            RequestIndData(sysInds, cusInds, refInd);
                        }
                        break;
                    case "del":
                        string tabPageId = tabPageChart.CurrentTabPage.Id;
                        // Deletes only when a column is selected in the current table.
                        if (pageIdTableChartDict[tabPageId].Property.SelectedColumn != null)
                        {
                            TableNew.TableChart currentTableChart = pageIdTableChartDict[tabPageId];
                            currentTableChart.DeleteColumn();
                        }
                        break;
                    case "close":
                        Close();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("历史成份板块添加列：" + ex.Message + ex.StackTrace);
            }
        }

        private void BlockHistoryTool_AddIndiator(IndicatorEntity indicator)
        {
            try
            {
                if (indicator == null) return;
                var sw = Stopwatch.StartNew();
                var isShow = ParameterManagerNew.Intance.IsShowParamUi(indicator);
                // Indicators with a parameter UI go through the editor first and return as new
                // columns through BlockHistory_CustomerIndicatorEntityGenerated; others are added
                // and requested at once.
                if (isShow)
                {
                    ParameterManagerNew.Intance.ModifySingleParameter(ChartID, indicator, sw, ParameterManagerNew.ParamIn.Tree, -1, false);
                }
                else
                {
                    AddIndicator(indicator);
                    if (indicator.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(indicator) && indicator.CustomIndicator == null)
                    {
                        RequestIndData(null, null, new List<int>() { indicator.CustomerId });
                    }
                    else
                    {
                        if (indicator.CustomIndicator == null) RequestIndData(new List<int>() { indicator.CustomerId }, null, null);
                        else RequestIndData(null, new List<IndicatorEntity>() { indicator }, null);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("历史成份板块添加列：" + ex.Message + ex.StackTrace);
            }

        }
        #endregion


        #region 数据请求处理

        /// <summary>
        /// 接收数据包时处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrowserTableContainer_DataPacketReceived(object sender, DataPacketEventArgs e)
        {
            switch (e.DataPacket.RequestId)
            {
                case Data.DataPacket.RequestType.IndicatorData:
                    // Only packets whose MsgId this object sent are handled, since the connection
                    // serves every chart.
                    if (!_indicatorIdTList.Contains(e.DataPacket.MsgId)) return;
                    if (e.Success)
                    {
                        IndicatorDataPacket idp = e.DataPacket as IndicatorDataPacket;
                        // The page comes from the id saved when the request was sent, not the
                        // current page, so a reply still fills its page after the user switches
                        // tabs.
                        string pageId = requestIdAndTabPageIdDict.ContainsKey(idp.MsgId) ? requestIdAndTabPageIdDict[idp.MsgId] : "";
                        _indicatorIdTList.Remove(idp.MsgId);
                        requestIdAndTabPageIdDict.Remove(idp.MsgId);
                        TabPage tbPage = tabPageChart.TabPages.Find(new Predicate<TabPage>(delegate (TabPage t) { return t.Id == pageId; }));
                        // A page closed meanwhile is not found and nothing is drawn.
                        if (tbPage != null)
                            FillData(tbPage);
                    }
                    break;
                case Data.DataPacket.RequestType.RefIndicatorData:
                    if (!_refIndicatorIdList.Contains(e.DataPacket.MsgId)) return;
                    if (e.Success)
                    {
                        RefIndicatorDataPacket idp = e.DataPacket as RefIndicatorDataPacket;
                        string pageId = requestIdAndTabPageIdDict.ContainsKey(idp.MsgId) ? requestIdAndTabPageIdDict[idp.MsgId] : "";
                        _refIndicatorIdList.Remove(idp.MsgId);
                        requestIdAndTabPageIdDict.Remove(idp.MsgId);
                        TabPage tbPage = tabPageChart.TabPages.Find(new Predicate<TabPage>(delegate (TabPage t) { return t.Id == pageId; }));
                        if (tbPage != null)
                            FillData(tbPage);
                    }
                    break;
            }
        }
        /// <summary>
        /// 收集指标
        /// </summary>
        /// <returns></returns>
        private bool ExtractionDate()
        {
            // Builds the request lists from the current page's non-frozen columns; columns whose
            // indicator cannot be found are skipped. The result is always true.
            if (tabPageChart.CurrentTabPage == null || !pageIdTableChartDict.ContainsKey(tabPageChart.CurrentTabPage.Id)) return true;
            List<int> sysInds = new List<int>();
            List<IndicatorEntity> cusInds = new List<IndicatorEntity>();
            List<int> refInd = new List<int>();
            CalveTor.UI.Module.Analysis.TableNew.TableChart tableChart = pageIdTableChartDict[tabPageChart.CurrentTabPage.Id];
            foreach (var col in tableChart.ColumnList)
            {
                if (col.Frozen) continue;
                IndicatorEntity customerEntity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId);
                if (customerEntity == null)
                {
                    continue;
                }
                if (customerEntity.IsReferenceIndicator && !DataCore.CreateInstance().IsTechIndicator(customerEntity) && customerEntity.CustomIndicator == null)
                {
                    refInd.Add(customerEntity.CustomerId);
                }
                else
                {
                    if (customerEntity.CustomIndicator == null)
                        sysInds.Add(col.IndicatorId);
                    else
                        cusInds.Add(customerEntity);
                }
            }
            if (sysInds.Count == 0 && cusInds.Count == 0 && refInd.Count == 0) return true;
            RequestIndData(sysInds, cusInds, refInd);
            return true;
        }
        /// <summary>
        /// Sends system and reference ids; only these two lists lead to a request here.
        /// </summary>
        private void RequestIndData(List<int> systemIndIdList, List<IndicatorEntity> cusIndList, List<int> refIndIdList)
        {
            if (systemIndIdList != null && systemIndIdList.Count > 0)
                RequestDate(systemIndIdList);
            if (refIndIdList != null && refIndIdList.Count > 0)
                RefIndicatorRequestData(refIndIdList);
        }
        private void RequestDate(List<int> indicatorIdList)
        {
            try
            {
                // Members for the request come from the current page, using the bare id for U, D
                // or C ids and id plus date otherwise.
                string tabPageOnlyId = tabPageChart.CurrentTabPage.Id + tabPageChart.CurrentTabPage.DateTime;
                if (tabPageChart.CurrentTabPage.Id.EndsWith("D") || tabPageChart.CurrentTabPage.Id.EndsWith("U")
                    || tabPageChart.CurrentTabPage.Id.EndsWith("C"))
                    tabPageOnlyId = tabPageChart.CurrentTabPage.Id; //自选股的强制设置
                if (!historyDict.ContainsKey(tabPageOnlyId)) return;
                List<StockEntity> stockEntityList = historyDict[tabPageOnlyId];
                if (indicatorIdList.Count == 0 || stockEntityList.Count == 0) return;
                //计算需要请求的次数
                int requestNum = indicatorIdList.Count / requestIndCount;
                if (indicatorIdList.Count % requestIndCount > 0) requestNum++;//加1控制当最后个数不足时请求每批大小的数据
                if (requestNum < 1)
                {
                    // IsHasFlow is checked before sending; when it fails, no further batch is
                    // sent.
                    if (!DataCore.CreateInstance().IsHasFlow(ParentControl)) return;
                    RequestIndicatorData(stockEntityList, indicatorIdList, IndicatorType.SystemIndicator);
                    // The expected cell count is members times ids; with 30 members and a batch of
                    // 20 ids that is 600.
                    DataCore.CreateInstance().SetSumNum(stockEntityList.Count * indicatorIdList.Count);
                }
                else
                {
                    //按每批大小发送请求
                    for (int rn = 0; rn < requestNum; rn++)
                    {
                        List<int> newIndicatorIdList = new List<int>();
                        // The batch end is capped at the list length so the last batch takes only
                        // what is left.
                        int signWhile = (rn + 1) * requestIndCount;
                        if (signWhile > indicatorIdList.Count) signWhile = indicatorIdList.Count;
                        string s = "";
                        for (int i = rn * requestIndCount; i < signWhile; i++)
                        {
                            newIndicatorIdList.Add(indicatorIdList[i]);
                            s += (indicatorIdList[i]).ToString() + "、";
                        }
                        if (!DataCore.CreateInstance().IsHasFlow(ParentControl)) return;
                        RequestIndicatorData(stockEntityList, newIndicatorIdList, IndicatorType.SystemIndicator);
                        DataCore.CreateInstance().SetSumNum(stockEntityList.Count * newIndicatorIdList.Count);
                        newIndicatorIdList.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：历史成份--" + ex.StackTrace + ex.Message);
            }
        }

        private void RefIndicatorRequestData(List<int> indIdList)
        {
            try
            {
                // Uses the same member lookup as RequestDate, bare id for U, D or C ids.
                string tabPageOnlyId = tabPageChart.CurrentTabPage.Id + tabPageChart.CurrentTabPage.DateTime;
                if (tabPageChart.CurrentTabPage.Id.EndsWith("U") || tabPageChart.CurrentTabPage.Id.EndsWith("D") 
                    || tabPageChart.CurrentTabPage.Id.EndsWith("C"))
                {
                    tabPageOnlyId = tabPageChart.CurrentTabPage.Id; //自选股的强制设置
                }
                if (!historyDict.ContainsKey(tabPageOnlyId)) return;
                List<StockEntity> stockEntityList = historyDict[tabPageOnlyId];
                if (indIdList.Count == 0 || stockEntityList.Count == 0) return;
                string tableColCaptionStr = "";
                foreach (int i in indIdList)
                {
                    // Joins the category names of the requested indicators with the list separator
                    // and trims the trailing one.
                    tableColCaptionStr += DataCore.CreateInstance().GetIndicatorEntityByCustomerId(i).CategoryName + "、";
                }
                if (tableColCaptionStr.EndsWith("、"))
                    tableColCaptionStr = tableColCaptionStr.Remove(tableColCaptionStr.Length - 1);
                //计算需要请求的次数
                int requestNum = indIdList.Count / requestIndCount;
                if (indIdList.Count % requestIndCount > 0) requestNum++;//加1控制当最后个数不足时请求每批大小的数据
                if (requestNum < 1)
                {
                    if (!DataCore.CreateInstance().IsHasFlow(ParentControl)) return;
                    RequestIndicatorData(stockEntityList, indIdList, IndicatorType.RefenceIndcator);
                    DataCore.CreateInstance().SetSumNum(stockEntityList.Count * indIdList.Count);
                }
                else
                {
                    //按每批大小发送请求
                    for (int rn = 0; rn < requestNum; rn++)
                    {
                        List<int> newIndicatorIdList = new List<int>();
                        int signWhile = (rn + 1) * requestIndCount;
                        if (signWhile > indIdList.Count) signWhile = indIdList.Count;
                        string s = "";
                        for (int i = rn * requestIndCount; i < signWhile; i++)
                        {
                            newIndicatorIdList.Add(indIdList[i]);
                            s += (indIdList[i]).ToString() + "、";
                        }
                        if (s.EndsWith("、")) s = s.Remove(s.Length - 1);
                        if (!DataCore.CreateInstance().IsHasFlow(ParentControl)) return;
                        RequestIndicatorData(stockEntityList, newIndicatorIdList, IndicatorType.RefenceIndcator);
                        DataCore.CreateInstance().SetSumNum(stockEntityList.Count * newIndicatorIdList.Count);
                        newIndicatorIdList.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：历史成份--" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        ///  按证券列表请求指标数据
        /// </summary>
        /// <param name="stockEntityList"></param>
        /// <param name="indicatorIdList"></param>
        /// <param name="indType"></param>
        private void RequestIndicatorData(List<StockEntity> stockEntityList, List<int> indicatorIdList, IndicatorType indType)
        {
            // Empty members or ids send no packet.
            if (stockEntityList.Count == 0 || indicatorIdList.Count == 0) return;
            CalveTor.Data.Define.CommonEnumerators.IndicatorRequestType  reqType = CalveTor.Data.Define.CommonEnumerators.IndicatorRequestType.Fun;
            switch (indType)
            {
                case IndicatorType.SystemIndicator:
                    //发送请求
                    indicatorDataPacket = new IndicatorDataPacket(reqType, stockEntityList, indicatorIdList, false, BrowserType.Block);
                    // The MsgId is registered and tied to the current page before sending, so the
                    // reply can be recognised and routed back to that page.
                    _indicatorIdTList.Add(indicatorDataPacket.MsgId);
                    requestIdAndTabPageIdDict[indicatorDataPacket.MsgId] = tabPageChart.CurrentTabPage.Id;
                    ConnectManager.CreateInstance().Request(indicatorDataPacket);
                    break;
                case IndicatorType.RefenceIndcator:
                    refIndicatorDataPacket = new RefIndicatorDataPacket(stockEntityList, indicatorIdList, false, BrowserType.Block);
                    _refIndicatorIdList.Add(refIndicatorDataPacket.MsgId);
                    requestIdAndTabPageIdDict[refIndicatorDataPacket.MsgId] = tabPageChart.CurrentTabPage.Id;
                    ConnectManager.CreateInstance().Request(refIndicatorDataPacket);
                    break;
            }
        }
        #endregion
        #region 释放资源等

        /// <summary>
        /// Stacks the parts top to bottom: a 5-pixel splitter one pixel below the top, the tool
        /// strip of a scaled 26 one pixel below it, and the tab chart in the rest.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            hSplit.ClientRectangle = new Rectangle(Left, Top+1, Width, Height > 0 ?5:0);
            blockHistoryTool.ClientRectangle = new Rectangle(Left, hSplit.Bottom + DPIHelper.Instance.GetDPIValue(1), Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(26) : 0);
            // At 100 percent DPI and a height of 300, the tab chart gets 300 minus 5 minus 26
            // minus 2, which is 267; a zero height collapses all three parts.
            tabPageChart.ClientRectangle = new Rectangle(Left, blockHistoryTool.Bottom + DPIHelper.Instance.GetDPIValue(1), Width,
                Height > 0 ? Height - hSplit.Height - blockHistoryTool.Height - DPIHelper.Instance.GetDPIValue(2) : 0);
        }
        public override void Dispose()
        {
            try
            {
                // Drops listeners and singleton handlers and clears every cache, so late replies
                // find nothing to fill.
                base.Dispose();
                CloseHander = null;
                DataCore.CreateInstance().BlockElementsDataReceived -= BrowserTableContainer_BlockElementsDataReceived;
                ConnectManager.CreateInstance().DataPacketReceived -= BrowserTableContainer_DataPacketReceived;
                pageIdTableChartDict.Clear();
                historyDict.Clear();
                requestIdAndTabPageIdDict.Clear();
                dict.Clear();
                colNoAndcolDict.Clear();
                colEditParamDict.Clear();
                tableInfoDict.Clear();
                tableTabPageDict.Clear();
                tabPageChart = null;
                blockHistoryTool = null;
                hSplit = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #endregion
    }
}
