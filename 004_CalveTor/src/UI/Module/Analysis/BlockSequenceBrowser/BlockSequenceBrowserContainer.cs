/*
 * Builds a block time-series browser with three stacked areas: a parameter strip at the top, a
 * grid below it, and a trend-chart area that can be toggled at the bottom. In the grid each row is
 * a date, and each column pairs one indicator with one block under a two-level merged header.
 * AddIndicator and AddBlock keep several parallel collections in step (indicatorList,
 * indicatorIdList, indicatorDict, dictStock, stockCodeList) and insert columns and merge headers
 * according to mergeColumnStyle. A style switch rebuilds every column through
 * MergeColumnStyleChanged. A parameter change rebuilds the date rows. RequestDate raises
 * RequestIndicatorData in batches of up to 20 indicator ids. FillData and
 * blockCharts_FillChartData then read the values from the DataCore singleton. LayOut positions the
 * three areas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Base;
using System.Windows.Forms;
using System.Drawing;
using EmCore.Utils;
using CalveTor.Global;
using CalveTor.Data.Define;
using CalveTor.Data.DataPacket;
using DataCore = CalveTor.Data.DataCore;

namespace CalveTor.UI.Module.Analysis.BlockSequenceBrowser
{
    /// <summary>
    /// 板块时序浏览器容器
    /// </summary>
    public class BlockSequenceBrowserContainer : ChartBase
    {
        #region 成员变量
        /// <summary>
        /// Merge header list that MergeColumnStyleChanged builds and hands to
        /// table.MergeColumnList. Entry 0 is the frozen empty header over the date column, and a
        /// rebuild keeps that entry while discarding all the others.
        /// </summary>
        private List<MergeColumn> mergeColumnList = new List<MergeColumn>();
        private EMTable table;
        private EMTableChart tableChart;
        private BlockSequenceParamAreaSetting blockParamAreaSetting;
        /// <summary>
        /// Default and minimum height in pixels of the trend-chart area. ShowChart toggles to this
        /// value, and OnMouseMove clamps a dragged height between it and Height minus it.
        /// </summary>
        private const int blockChartHeight = 200;
        private BlockSequenceCharts blockCharts;
        /// <summary>
        /// Current height of the trend-chart area as used by LayOut. Zero means the chart is
        /// hidden, which is what IsShowingChart reports.
        /// </summary>
        private int tempBlockChartHeight;
        private uint parantChartId;
        /// <summary>
        /// Starting style: each indicator forms a top-level merged header, and the blocks are the
        /// columns beneath it.
        /// </summary>
        private MergeColumnStyle mergeColumnStyle = MergeColumnStyle.DateTimeIndicatorBlock;
        TableContextMenu rightMenu;
        /// <summary>
        /// Floor in pixels for every header row and column height computed in this class.
        /// </summary>
        const int ColMinHeight = 21;
        /// <summary>
        /// Maximum number of indicator ids sent in a single RequestIndicatorData call.
        /// </summary>
        private const int requestIndCount = 20;
        private List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
        /// <summary>
        /// Maps a block code to its display name. Its key order gives the column order for blocks,
        /// and stockCodeList holds the same codes in a parallel list.
        /// </summary>
        Dictionary<string, string> dictStock = new Dictionary<string, string>();
        private List<string> stockCodeList = new List<string>();
        /// <summary>
        /// Indicator CustomerId values sent with data requests. AddIndicator skips an id that is
        /// already present, so two instances of the same indicator share one entry.
        /// </summary>
        private List<int> indicatorIdList = new List<int>();
        /// <summary>
        /// Date strings supplied by the parameter area. AddDateTimeParamData turns each one into a
        /// grid row, and AddRowToTable turns each one into a DataTable row.
        /// </summary>
        private List<string> dateTimeParamList = new List<string>();
        /// <summary>
        /// Stays true until RequestDate is first called. While it is true, parameter and style
        /// changes rebuild the grid but send no request.
        /// </summary>
        private bool isFirstExtraData = true;
        /// <summary>
        /// Chart height remembered by SetEmChartVisible, so the chart can be restored to that
        /// height after it has been hidden.
        /// </summary>
        private int CurrentBlockChartsHeight = 0;
        /// <summary>
        /// True only from the constructor until the first MergeColumnStyleChanged run. During that
        /// run it makes the method skip the placeholder header and column it would otherwise add
        /// when no indicators or blocks exist.
        /// </summary>
        private bool isIni = false;
        /// <summary>
        /// Receives the block codes, one batch of indicator ids and the current filter settings.
        /// RequestDate raises it once per batch.
        /// </summary>
        public delegate void RequestIndicatorDataHandler(List<string> stockCodeList, List<int> indicatorIdList, BlockIndicatorParams blockIndicatorParams);
        public event RequestIndicatorDataHandler RequestIndicatorData;

        /// <summary>
        /// isAddColumn tells whether columns were added or removed, and isIndicator tells whether
        /// the change concerns indicators or blocks. count is the resulting number of indicator ids
        /// or block codes.
        /// </summary>
        public delegate void AddOrDelColumnHandler(bool isAddColumn, bool isIndicator, int count);
        public event AddOrDelColumnHandler AddOrDelColumnEvent;

        public delegate void VscrollBarVisibleChangedHandler(bool isVisible);
        public event VscrollBarVisibleChangedHandler VscrollBarVisibleChanged;

        /// <summary>
        /// 合并列样式
        /// </summary>
        public enum MergeColumnStyle
        {
            DateTimeIndicatorBlock = 0,
            DateTimeBlockIndicator = 1,
        }

        /// <summary>
        /// Maps each date to the DataRow that AddRowToTable created for it. Later table columns use
        /// this map to find the row for a date and write their value into it.
        /// </summary>
        Dictionary<DateTime, DataRow> rowDict = new Dictionary<DateTime, DataRow>();
        /// <summary>
        /// Id sent with block-element requests. BrowserTableContainer_BlockElementsDataReceived
        /// uses it to accept only the replies to this container's own requests.
        /// </summary>
        string requestStockGuid = Guid.NewGuid().ToString();

        /// <summary>
        /// Indicators keyed by the per-instance NO that AddIndicator assigns. Adding the same
        /// indicator twice therefore produces two separate entries.
        /// </summary>
        private Dictionary<string, IndicatorEntity> indicatorDict = new Dictionary<string, IndicatorEntity>();
        /// <summary>
        /// Maps the sequential ids produced by IdIndicatorNoDict back to indicator NO values.
        /// BatchModifyIndicator uses it to find which instance each modified indicator replaces.
        /// </summary>
        private Dictionary<int, string> idNoDict = new Dictionary<int, string>();

        #region 属性

        private Dictionary<int, IndicatorEntity> idindNoDict;
        /// <summary>
        /// 保存当前指标包含的接口ID与指标编号
        /// </summary>
        public Dictionary<int, IndicatorEntity> IdIndicatorNoDict
        {
            // Rebuilt on every read by numbering the entries of indicatorDict from 1 in
            // enumeration order. With two indicators the ids are 1 and 2. The same numbering is
            // also written into idNoDict.
            get
            {
                if (idindNoDict == null)
                    idindNoDict = new Dictionary<int, IndicatorEntity>();

                if (idindNoDict.Count > 0)
                    idindNoDict.Clear();
                int id =0;
                foreach (string no in indicatorDict.Keys)
                {
                    id++;
                    idNoDict[id] = no;
                    idindNoDict[id] = indicatorDict[no];
                }
                return idindNoDict;
            }
        }
        /// <summary>
        /// 是否包含指标
        /// </summary>
        public bool IsHasIndicator
        {
            get
            {
                return (indicatorList.Count > 0);
            }
        }

        /// <summary>
        /// 是否包含板块
        /// </summary>
        public bool IsHasBlock
        {
            get
            {
                return (dictStock.Count > 0);
            }
        }
        /// <summary>
        /// Display name remembered while an asynchronous block-element request is pending. The
        /// reply handler uses it as the name of the block it then adds.
        /// </summary>
        private string selftStockName = "";
        /// <summary>
        /// 表格当前显示的宽度
        /// </summary>
        public int CurrentTableWidth
        {
            get
            {
                return tableChart.CurrentWidth;
            }
        }

        /// <summary>
        /// Sum of the widths of all table columns, including any that are scrolled out of view.
        /// CurrentTableWidth instead reports the width the table chart is currently showing.
        /// </summary>
        public int CurrentTableRealWidth
        {
            get
            {
                int totalWidth = 0;
                foreach(CyviRa col in tableChart.DataSource.Columns)
                {
                    totalWidth += col.Width;
                }
                return totalWidth;
            }
        }

        public int TableHScollBarMovingWidth
        {
            set
            {
                tableChart.HsMovingWidth = value;
            }
            get
            {
                return tableChart.HsMovingWidth;
            }
        }

        /// <summary>
        /// 当前Sheet工作的的标题
        /// </summary>
        public string CurrentSheetCaption
        {
            get;
            set;
        }

        /// <summary>
        /// 是否正在显示多板块走势
        /// </summary>
        public bool IsShowingChart
        {
            get
            {
                return tempBlockChartHeight > 0;
            }
        }
        #endregion
        #endregion

        #region 成员方法
        #region 公有方法
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pControl">控件</param>
        public BlockSequenceBrowserContainer(Control pControl, uint pChartId)
        {
            // Set before MergeColumnStyleChanged runs, so the first build only creates the date
            // column and its frozen header, with no placeholder column.
            isIni = true;
            parantChartId = pChartId;
            ParentControl = pControl;

            //表格区域
            table = new EMTable();
            table.IsHideParamter = true;
            table.IsForbiddenColMenu = true;
            table.IsForbiddenHScrollBar = true;
            table.IsMultiHeader = true;
            // The parameter-hidden column height, the temporary height and the merge header height
            // all start at ColMinHeight. The swap at the end of MergeColumnStyleChanged therefore
            // changes nothing on this first run.
            table.HideParamterColHeight = ColMinHeight;      
            table.TempColumnHeight = table.HideParamterColHeight;
            table.MergeColumnHeight = table.TempColumnHeight;
            // Runs before blockCharts exists. With isIni set and no indicators loaded, the
            // indicator loop is empty and the blockCharts null check skips the chart setup.
            MergeColumnStyleChanged();

            //表格
            tableChart = new EMTableChart(pControl, BrowserType.BLOCKSEQUENCE);
            tableChart.ShowTableRightMenuEvent += new EMTableChart.ShowTableRightMenuEventHandler(tableChart_ShowTableRightMenuEvent);
            tableChart.EditColumnWidth += new EMTableChart.EditColumnWidthHandler(tableChart_EditColumnWidth);
            tableChart.BlockSequecSort += new EMTableChart.BlockSequecSortHandler(tableChart_BlockSequecSort);
            tableChart.VscrollBarVisibleChanged += new EMTableChart.VscrollBarVisibleChangedHandler(tableChart_VscrollBarVisibleChanged);

            // Areas are added in the order table, parameter strip, trend chart. LayOut positions
            // each of them explicitly.
            Charts.Add(tableChart);
            tableChart.DataSource = table;

            //参数区，包括日期周期等
            blockParamAreaSetting = new BlockSequenceParamAreaSetting(pControl);
            blockParamAreaSetting.SelelctedItemChanged += new BlockSequenceParamAreaSetting.SelelctedItemChangedHandler(blockParamAreaSetting_SelelctedItemChanged);
            blockParamAreaSetting.ParamterChanged += new BlockSequenceParamAreaSetting.ParamterChangedHandler(blockParamAreaSetting_ParamterChanged);
            Charts.Add(blockParamAreaSetting);
            // The one-year date range is selected by default.
            blockParamAreaSetting.IsOneYearChecked = true;

            //走势图区域
            blockCharts = new BlockSequenceCharts(pControl);
            blockCharts.FillChartData += new BlockSequenceCharts.FillChartDataHandler(blockCharts_FillChartData);
            Charts.Add(blockCharts);

            rightMenu = new TableContextMenu();
            rightMenu.BlockSequenceClick += new TableContextMenu.MenuItemClickHandler(rightMenu_BlockSequenceClick);

            ///订阅板块元素数据
            DataCore.DataCore.CreateInstance().BlockElementsDataReceived += new EventHandler<BlockElementsEventArgs>(BrowserTableContainer_BlockElementsDataReceived);
        }

        /// <summary>
        /// Passes the table chart's scrollbar visibility change on to this container's own
        /// subscribers.
        /// </summary>
        void tableChart_VscrollBarVisibleChanged(bool isVisible)
        {
            if (VscrollBarVisibleChanged != null)
                VscrollBarVisibleChanged(isVisible);
        }

        /// <summary>
        /// Sorting is done by DataCore, using the column's block code and indicator id with the
        /// current date cycle. It returns the codes in their new order.
        /// </summary>
        List<string> tableChart_BlockSequecSort(CyviRa col, List<string> codeList, CommonEnumerators.SortMode sortMode)
        {
            return CalveTor.Data.DataCore.DataCore.CreateInstance().SortBlockSeries(col.OutId,col.IndicatorId,codeList,blockParamAreaSetting.DateCycle,sortMode);
        }
        /// <summary>
        /// 添加首列日期时间
        /// </summary>
        private void AddFirstColumn()
        {
            // The date column gets IndicatorId -1 and sits at index 0. The data loops start at
            // index 1, and the height loop in DeleteIndicator skips negative ids, so this column
            // is excluded from both.
            CyviRa firstCol = table.AddColumn(0, "时间", null, true, ColumnMode.TextColumn, false);
            firstCol.ShowParam = false;
            firstCol.Width = 80;
            firstCol.IsUpDownMerge = true;
            firstCol.DataType = EmCore.Utils.DataType.STRING;
            firstCol.IndicatorId = -1;
        }

        /// <summary>
        /// Builds the two-row HTML header used by the Excel export. The first row holds the merge
        /// headers with colspans, and the second holds every column header, the date column
        /// included. For example, with 3 blocks and 2 indicators in DateTimeIndicatorBlock, the
        /// frozen empty header spans 1 and each indicator header spans 3.
        /// </summary>
        private string ConvertHeaderToHTML()
        {
            StringBuilder firstHeader = new StringBuilder();
            StringBuilder LastHeader = new StringBuilder();

            firstHeader.Append("<tr>");
            LastHeader.Append("<tr>");

            //第一排表书
            switch (mergeColumnStyle)
            {
                //日期，指标，板块
                case MergeColumnStyle.DateTimeIndicatorBlock:
                    foreach (MergeColumn m in table.MergeColumnList)
                    {
                        // A header with empty text spans one cell. This covers the frozen date
                        // header and the blank placeholder header.
                        int count1 = (string.IsNullOrEmpty(m.Header)) ? 1 : stockCodeList.Count;
                        firstHeader.Append("<td colspan = '" + count1.ToString() + "'>" + m.Header + "</td>");
                    }
                    break;
                //日期，板块，指标
                case MergeColumnStyle.DateTimeBlockIndicator:
                    foreach (MergeColumn m in table.MergeColumnList)
                    {
                        int count1 = (string.IsNullOrEmpty(m.Header)) ? 1 : indicatorList.Count;
                        firstHeader.Append("<td colspan = '" + count1.ToString() + "'>" + m.Header + "</td>");
                    }
                    break;
            }
            foreach (CyviRa col in table.Columns)
            {
                LastHeader.Append("<td colspan = '1'>" + col.Header + "</td>");
            }

            LastHeader.Append("</tr>");
            firstHeader.Append("</tr>");

            return "<table>" + firstHeader + LastHeader + "</table>";
        }
        /// <summary>
        /// 添加行数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="col"></param>
        private void AddRowToTable(DataTable dt, CyviRa col, bool isUserColNo = false)
        {
            //没有指标选择时，直接返回，不进行添加
            if (col.IndicatorId < 1)
                return;
            // The DataTable column name depends on the style: in DateTimeIndicatorBlock it is the
            // block code, otherwise the indicator id. The caller's table must already contain
            // columns with these names. The export path overrides this and uses ColumnNumber.
            string columnname = mergeColumnStyle == MergeColumnStyle.DateTimeIndicatorBlock ? col.OutId : col.IndicatorId.ToString();
            if (isUserColNo)
                columnname = col.ColumnNumber.ToString();

            // Dates are walked from the last to the first, and count is the number already
            // visited. If dt already holds more rows than count, the row for that date is taken
            // from rowDict. Otherwise a new row is appended. With 3 dates, the first column call
            // appends rows for indexes 2, 1 and 0 in that order. Later columns then find 3 rows
            // and go through rowDict.
            int count = -1;
            for (int i = dateTimeParamList.Count - 1; i > -1; i--)
            {
                try
                {
                    count++;
                    DateTime dateTimext;
                    // A date string that fails to parse is skipped, but count has already been
                    // advanced for it.
                    if (!DateTime.TryParse(dateTimeParamList[i], out dateTimext))
                        continue;

                    if (col.IndicatorId < 0)
                    {
                        if (dt.Rows.Count > count)
                            dt.Rows[i][0] = dateTimext.ToString("yyyy-MM-dd");
                        else
                        {
                            DataRow row = dt.NewRow();
                            row[0] = dateTimext.ToString("yyyy-MM-dd");
                            dt.Rows.Add(row);
                            rowDict[dateTimext] = row;
                        }
                    }
                    else
                    {
                        double val = DataCore.DataCore.CreateInstance().GetBlockSeriesValue(col.OutId,col.IndicatorId,dateTimext, blockParamAreaSetting.FilterInfo.Cycle);

                        // Values are rounded to 2 decimals before they are stored in the export or
                        // chart DataTable.
                        val = Math.Round(val, 2);
                        if (dt.Rows.Count > count)
                        {
                            rowDict[dateTimext][columnname] = val;
                        }
                        else
                        {
                            DataRow row = dt.NewRow();
                            row[0] = dateTimext.ToString("yyyy-MM-dd");
                            row[columnname] = val;
                            dt.Rows.Add(row);
                            rowDict[dateTimext] = row;
                        }
                    }
                }
                catch (Exception ex)
                {
                   // An exception for one date is logged and the loop continues with the next
                   // date.
                   LogUtility.LogTableMessage("板块时序数据："+ex.Message+ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// 添加时间参数和内码数据
        /// </summary>
        private void AddDateTimeParamData()
        {
            // Clears the grid rows and creates one row per date string, with only the date cell
            // filled in. If there are no indicators and no blocks it returns at once and leaves
            // the existing rows untouched.
            if (indicatorIdList.Count == 0 && stockCodeList.Count == 0)
                return;
            table.Rows.Clear();
            if (dateTimeParamList != null && dateTimeParamList.Count > 0)
            {
                foreach (string dateTime in dateTimeParamList)
                {
                    GarmeRia row = table.NewRow();
                    row.CellList[0].CellValue = dateTime;
                    table.Rows.Add(row);
                }
            }
            tableChart.Update(false, true);
        }

        /// <summary>
        /// Adds one merge header for an indicator, or a blank placeholder when indicator is null.
        /// The header spans stockCodeList.Count. One column per block is added beneath it, or a
        /// single unnamed column when no block exists. Each column carries the indicator's
        /// CustomerId (0 for the placeholder) and, where there is one, the block code as OutId.
        /// </summary>
        private void AddForDateTimeIndicatorBlock(string header, string outId, IndicatorEntity indicator)
        {
            bool sequenceIsNull = (indicator == null);
            MergeColumn mc = new MergeColumn();
            mc.Header = header;
            mc.IsShowParam = true;
            mc.OutId = outId;
            mc.MergeColumnCount = stockCodeList.Count;
            if (!sequenceIsNull)
                mc.ParamList = table.GetParamList(indicator);
            mergeColumnList.Add(mc);

            if (dictStock.Count == 0)
            {
                CyviRa col = table.AddColumn(sequenceIsNull ? 0 : indicator.CustomerId, "", null, false, ColumnMode.TextColumn, false);
                col.ShowParam = false;
            }
            else
            {
                foreach (string code in dictStock.Keys)
                {
                    CyviRa col = table.AddColumn(sequenceIsNull ? 0 : indicator.CustomerId, dictStock[code], null, false, ColumnMode.TextColumn, false);
                    col.ShowParam = false;
                    col.OutId = code;
                }
            }
        }

        /// <summary>
        /// Adds one merge header for a block, spanning indicatorList.Count, with one column per
        /// indicator beneath it. Without any indicators it adds a single blank column that carries
        /// the block code.
        /// </summary>
        private void AddForDateTimeBlockIndicator(string header, string outId)
        {
            MergeColumn mc = new MergeColumn();
            mc.Header = header;
            mc.IsShowParam = false;
            mc.MergeColumnCount = indicatorList.Count;
            mergeColumnList.Add(mc);

            if (indicatorList.Count == 0)
            {
                CyviRa col = table.AddColumn(0, "", null, false, ColumnMode.TextColumn, false);
                col.OutId = outId;
            }
            else
            {
                foreach (IndicatorEntity indicator in indicatorList)
                {
                    CyviRa col = table.AddColumn(indicator, true);

                    col.OutId = outId;
                    // Only columns with more than one parameter get a computed height. Every
                    // column is then raised to at least ColMinHeight.
                    if (col.ParamContext != null && col.ParamContext.Count > 1)
                    {
                        int height = table.GetMergeColumnHeightForBlock(col.ParamContext, indicator.CategoryName);
                        if (height < ColMinHeight)
                            height = ColMinHeight;
                        col.ColumnHeight = height;
                    }
                    // Tag holds the indicator's NO. ModifyIndicator uses it to find the columns
                    // that belong to this indicator instance in DateTimeBlockIndicator style.
                    col.Tag = indicator.NO;
                    if (col.ColumnHeight < ColMinHeight)
                        col.ColumnHeight = ColMinHeight;
                }
            }
        }

        ///<summary>
        ///请求数据
        /// </summary>
        public void RequestDate()
        {
            // Cleared before the validation checks, so after any call, even one that shows a
            // message and returns, later parameter and style changes also send requests.
            isFirstExtraData = false;

            //判断是否有指标，无指标弹出提示框并返回
            if (indicatorList.Count == 0)
            {
                MessageHelper.MessageShow("提示", "请在左边指标树上双击指标或指标上右键添加指标，再提取数据！");
                return;
            }
            if (stockCodeList.Count == 0)
            {
                MessageHelper.MessageShow("提示", "请在左下边板块树上双击板块添加板块成分，再提取数据！");
                return;
            }
            // Returns without any message when nothing is subscribed or the parameter area has no
            // filter settings.
            if (RequestIndicatorData == null||blockParamAreaSetting.FilterInfo==null)
                return;

            blockParamAreaSetting.UpdateBetweenDate();
            /////请求数据判断，如果指标小于20个指标则直接请求，大于20个则分组请求
            int n = indicatorIdList.Count / requestIndCount;
            if (indicatorIdList.Count % requestIndCount > 0)
                n++;
            //小于20个指标直接请求
            if (n < 1)
            {
                RequestIndicatorData(stockCodeList, indicatorIdList, blockParamAreaSetting.FilterInfo);
            }
            //批量请求数据，每次请求20个指标
            else
            {
                for (int i = 0; i < n; i++)
                {
                    List<int> inputIndicatorIdList = new List<int>();
                    int to = (i + 1) * requestIndCount;
                    if (to > indicatorIdList.Count)
                        to = indicatorIdList.Count;
                    for (int j = i * requestIndCount; j < to; j++)
                    {
                        inputIndicatorIdList.Add(indicatorIdList[j]);
                    }
                    RequestIndicatorData(stockCodeList, inputIndicatorIdList, blockParamAreaSetting.FilterInfo);
                    // Each batch list is cleared after the event returns, so a handler that keeps
                    // the list reference will later find it empty.
                    inputIndicatorIdList.Clear();
                }
            }

        }

        /// <summary>
        /// Rebuilds every data column and merge header for the current mergeColumnStyle, using the
        /// indicators and blocks already stored. It also resets the trend chart's items and data.
        /// The method is called from the constructor and after every style change.
        /// </summary>
        public void MergeColumnStyleChanged()
        {
            if (table.Columns.Count > 0)
            {
                // Decrementing i after each deletion keeps the index at 1, so the current column 1
                // is removed on every pass until only the date column remains.
                for (int i = 1; i < table.Columns.Count; i++)
                {
                    table.DeleteColumn(table.Columns[i]);
                    i--;
                }

                // Keeps the frozen date header created on the first call and drops every other
                // merge header.
                var tempMerge = mergeColumnList[0];
                mergeColumnList.Clear();
                mergeColumnList.Add(tempMerge);
            }
            else
            {
                //创建第一列
                AddFirstColumn();

                //创建空的第一列的第一排的合并各自
                MergeColumn marginMc = new MergeColumn();
                marginMc.Header = "";
                marginMc.IsFrozen = true;
                marginMc.MergeColumnCount = 0;
                mergeColumnList.Add(marginMc);
            }

            switch (mergeColumnStyle)
            {
                case MergeColumnStyle.DateTimeIndicatorBlock:
                    // When nothing is there to group by, a blank placeholder header and column are
                    // added, so that blocks still have a column to go into. During construction
                    // isIni sends execution to the other branch, which clears it.
                    if (indicatorList.Count == 0 && !isIni)
                    {
                        AddForDateTimeIndicatorBlock("", "", null);
                    }
                    else
                    {
                        isIni = false;
                        foreach (IndicatorEntity indicator in indicatorList)
                        {
                            // The chart gets one item per indicator in this style, matching the
                            // merge headers built alongside it.
                            blockCharts.AddItem(indicator.CustomerId, indicator.CategoryName);
                            AddForDateTimeIndicatorBlock(indicator.CategoryName, indicator.NO, indicator);
                        }
                        if (blockCharts != null)
                        {
                            blockCharts.IndicatorList = indicatorList;
                            blockCharts.StockCodeNameDict = dictStock;
                            blockCharts.SetDefault();
                        }
                    }
                    break;
                case MergeColumnStyle.DateTimeBlockIndicator:
                    // Mirror of the indicator case: when there are no blocks, a blank block header
                    // and column stand in as the placeholder.
                    if (dictStock.Count == 0 && !isIni)
                    {
                        AddForDateTimeBlockIndicator("", "");
                    }
                    else
                    {
                        isIni = false;
                        foreach (string code in dictStock.Keys)
                        {
                            // In this style the chart gets one item per block code.
                            blockCharts.AddItem(code, dictStock[code]);
                            AddForDateTimeBlockIndicator(dictStock[code], code);
                        }
                        if (blockCharts != null)
                        {
                            blockCharts.IndicatorList = indicatorList;
                            blockCharts.StockCodeNameDict = dictStock;
                            blockCharts.SetDefault();
                        }
                    }
                    break;
            }
            table.MergeColumnList = mergeColumnList;

            // The height sized for indicator parameter text follows the header row that currently
            // holds the indicators. That is the merge row in DateTimeIndicatorBlock and the column
            // row in DateTimeBlockIndicator. Each call swaps the two values, and AddIndicator and
            // DeleteIndicator write to the matching row for each style.
            int tempHeight = table.MergeColumnHeight;
            table.MergeColumnHeight = table.HideParamterColHeight;
            table.HideParamterColHeight = tempHeight;
            table.TempColumnHeight = tempHeight;
        }

        /// <summary>
        /// 导出结果数据
        /// </summary>
        public void ExcelExport(string strType)
        {
            try
            {
                DataTable dt = new DataTable();
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    CyviRa col = table.Columns[i];
                    // Each data column is filled as soon as it is added, so rowDict and the row
                    // count built by the first data column are reused by the columns after it.
                    dt.Columns.Add(col.ColumnNumber.ToString(), i>0? typeof(double): typeof(string));
                    if (i != 0)
                        AddRowToTable(dt, col, true);
                }

                string headerHtml = ConvertHeaderToHTML();
                switch (strType)
                {
                    case "data":
                        EmHost.ClientCallBack.GetInstance().ExportService.ExportDataTableToExcel(dt, headerHtml, "--", CurrentSheetCaption + "_时序数据.xls");
                        break;
                    case "chart":
                        SaveFileDialog sfd = new SaveFileDialog();
                        sfd.Filter = "Image Files|*.jpg;*.jpeg;*.jpe";
                        sfd.FileName = CurrentSheetCaption + "时序图.jpg";
                        if (sfd.ShowDialog() == DialogResult.OK)
                        {
                            if (!string.IsNullOrEmpty(sfd.FileName))
                            {
                                try
                                {
                                    blockCharts.ChartImage.Save(sfd.FileName);
                                    System.Diagnostics.Process pr = new System.Diagnostics.Process();
                                    pr.StartInfo.FileName = sfd.FileName;
                                    pr.StartInfo.Arguments = "rundll32.exe C://WINDOWS//system32//shimgvw.dll,ImageView_Fullscreen";
                                    pr.Start();
                                }
                                catch (Exception ex)
                                {
                                    LogUtility.LogTableMessage("时序数据导出失败："+ex.Message+ex.StackTrace);
                                }
                            }
                        }
                        break;
                    default:
                        EmHost.DataTableData dtData = new EmHost.DataTableData(dt, new Point(0, 0));
                        // The image's placement is computed from the number of data columns, so
                        // its position follows the width of the exported table.
                        EmHost.ImageData imageData = new EmHost.ImageData(blockCharts.ChartImage, 0, new Point(3, dt.Columns.Count + 1));
                        EmHost.ClientCallBack.GetInstance().ExportService.ExportDataTableToExcel(dtData, headerHtml, imageData, CurrentSheetCaption + "_时序数据.xls", false);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("板块时序数据导出："+ex.Message+ex.StackTrace);
            }
        }

        /// <summary>
        /// 显示走势图
        /// </summary>
        public void ShowChart()
        {
            // Toggles between hidden and the default height. Showing the chart resets it to its
            // default view before LayOut resizes the areas.
            tempBlockChartHeight = (tempBlockChartHeight > 0) ? 0 : blockChartHeight;
            if (tempBlockChartHeight > 0)
                blockCharts.SetDefault();
            LayOut();
        }

        /// <summary>
        /// 保存模板
        /// </summary>
        public void SaveTemplate()
        {
            // Asks for a template name and description, then packs the style, blocks, indicators,
            // cycle and date choice into a BlockTemplateInfo. An existing name leads to an
            // overwrite prompt. Both paths serialize the info to the template's DataFile and
            // upload the template.
            try
            {
                CalveTor.UI.Module.FilterManager.FilterForm.SaveModelForm smf = new CalveTor.UI.Module.FilterManager.FilterForm.SaveModelForm();      //保存条件对话框
                smf.ModelName = CurrentSheetCaption;
                smf.ShowDialog();
                if (smf.DialogResult != DialogResult.OK)
                    return;
                string tempName = smf.ModelName;
                string tempMsg = smf.ModelDes;
                BlockTemplateInfo bl = new BlockTemplateInfo();
                bl.ColumnStyle = this.mergeColumnStyle;
                bl.StockCodeNameDict = dictStock;
                bl.IndicatorList = indicatorList;
                bl.Cycle = blockParamAreaSetting.DateCycle;
                bl.RadioType = blockParamAreaSetting.SelectedParamDateTime;
                // Start and end dates are stored only when the "between" date option is selected.
                if (bl.RadioType == "between")
                {
                    bl.StartDateTime = blockParamAreaSetting.StartDateTime;
                    bl.EndDateTime = blockParamAreaSetting.EndDateTime;
                }

                object modelFind = null;
               
                if (CollectIndicator.Intance.IsTemplateExist(BrowserType.BLOCKSEQUENCE,tempName, out modelFind, "4"))
                {
                    DialogResult result = MessageHelper.MessageShow("提示", "该模板名称已经存在，是否覆盖！", CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OKANDCANCEL);

                    if (result == DialogResult.OK)
                    {
                        // Overwriting keeps the template's existing DataFile, so the serialized
                        // info replaces the earlier file. The template is also marked as new and
                        // its update time is refreshed.
                        Template temp = modelFind as Template;
                        temp.ModelDes = tempMsg;
                        temp.FilterExpress = table.FilterExparess;
                        temp.IsNew = true;
                        temp.UpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        CollectIndicator.Intance.UpdateTemplate(BrowserType.BLOCKSEQUENCE,temp);
                        SerializeFormatHelper.SaveBlockTemplate(bl, temp.DataFile);
                        DataInterface.UpDownFile.Intance.UpLoadTemplateSingle(temp);
                        MessageHelper.MessageShow("提示", "保存成功！");
                    }
                }
                else
                {
                    Template newModel = new Template();
                    // A new template gets one fresh Guid as its data file name, with the template
                    // suffix added, and another as its Id. The Url is formatted from the browser
                    // type and that Id.
                    newModel.DataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_IM;
                    newModel.Name = tempName;
                    newModel.MType = BrowserType.BLOCKSEQUENCE;
                    newModel.IsNew = true;
                    newModel.ModelDes = tempMsg;
                    newModel.Id = Guid.NewGuid().ToString();
                    newModel.Url = string.Format(CollectIndicator.templateUrl, BrowserType.BLOCKSEQUENCE, newModel.Id);
                    newModel.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    newModel.UpdateTime = newModel.CreateTime;
                    CollectIndicator.Intance.AddTemplate(BrowserType.BLOCKSEQUENCE,newModel);
                    SerializeFormatHelper.SaveBlockTemplate(bl, newModel.DataFile);
                    DataInterface.UpDownFile.Intance.UpLoadTemplateSingle(newModel);
                    MessageHelper.MessageShow("提示", "保存成功！");
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("保存模板："+ex.Message+Environment.NewLine+ex.StackTrace);
            }
        }

        /// <summary>
        /// 刷新所有图表
        /// </summary>
        public void Refresh()
        {
            // The table is always refreshed. The trend chart is refreshed only while its area has
            // a nonzero height.
            tableChart.Refresh();
            //走线图区域
            if (tempBlockChartHeight == 0)
                return;
            blockCharts.RefreshChart();
        }

        /// <summary>
        /// Takes over the template's indicator list and block dictionary as references. It adds
        /// indicator ids while skipping duplicates and appends every block code to stockCodeList
        /// without clearing it first. Finally it passes the template to the parameter area. It
        /// builds no columns and leaves indicatorDict unchanged.
        /// </summary>
        public void AddTemplateData(BlockTemplateInfo blockTemplate, List<IndicatorEntity> indList)
        {
            try
            {
                indicatorList = indList;
                dictStock = blockTemplate.StockCodeNameDict;
                foreach (var indicator in indicatorList)
                {
                    if (indicatorIdList.Contains(indicator.CustomerId))
                        continue;
                    else
                        indicatorIdList.Add(indicator.CustomerId);
                }

                foreach (var code in dictStock.Keys)
                {
                    stockCodeList.Add(code);
                }
                blockParamAreaSetting.IniUI(blockTemplate);
            }
            catch(Exception ex)
            {
               LogUtility.LogTableMessage("板块时序数据：添加模板数据信息 "+ex.Message+ex.StackTrace);
            }
        }

        public void SetEmChartVisible(bool isVisible)
        {
            // Remembers the current height while the chart is visible and shown. Showing restores
            // that height, and hiding sets it to 0. For example, a visible chart of 260 hidden and
            // then shown again comes back at 260. If the chart was never shown, the remembered
            // height stays 0 and the chart stays hidden.
            if (blockCharts.EmChartVisible && tempBlockChartHeight > 0)
                CurrentBlockChartsHeight = tempBlockChartHeight;
            if (isVisible && CurrentBlockChartsHeight > 0) tempBlockChartHeight = CurrentBlockChartsHeight; else tempBlockChartHeight = 0;
            LayOut();
        }

        /// <summary>
        /// Rebuilds the date rows, then fills every cell whose column matches a returned
        /// indicator's CustomerId and carries a block code. The formatted values come from
        /// DataCore, using the indicator's UnitValue and the current cycle. The table and chart are
        /// redrawn once at the end. Any exception is only logged.
        /// </summary>
        public void FillData(List<IndicatorEntity> indicatorEntityList)
        {
            try
            {
                AddDateTimeParamData();
                foreach (var indicator in indicatorEntityList)
                {
                    double modelValue = indicator.UnitValue;
                    for (int i = 1; i < table.Columns.Count; i++)
                    {
                        CyviRa col = table.Columns[i];
                        if (indicator.CustomerId != col.IndicatorId)
                            continue;

                        string outId = col.OutId;
                        // Placeholder columns that carry no block code have no series to look up
                        // and are left empty.
                        if (string.IsNullOrEmpty(outId))
                            continue;

                        foreach (var row in table.Rows)
                        {
                            DateTime dateTimext;
                            if (DateTime.TryParse(row.CellList[0].CellValue, out dateTimext))
                            {
                                row.CellList[i].CellValue = DataCore.DataCore.CreateInstance().GetBlockSeriesFormatValue(BrowserType.BLOCKSEQUENCE, outId, col.IndicatorId, dateTimext, blockParamAreaSetting.FilterInfo.Cycle, modelValue);
                            }
                        }
                    }
                }
                tableChart.Refresh();
                blockCharts.RefreshChart();
            }
            catch (Exception ex)
            {
               LogUtility.LogTableMessage("板块行情序列：填充数据："+ex.Message+ex.StackTrace);
            }
        }

        /// <summary>
        /// 检测是否有交易日数据并获取新交易日
        /// </summary>
        /// <param name="indicator"></param>
        private void GetNewTradeDate(IndicatorEntity indicator)
        {
            // Requests a fresh trade-date list only when the indicator uses a trade-date parameter
            // and the shared trade-date dictionary is missing or empty.
            string nullParaName = "";
            //有交易日参数
            if (!CalveTor.UI.Module.Parameter.ParameterManagerNew.Intance.IndicatorHasTradeDate(indicator, out nullParaName))
                return;
            //是否有交易日数据且数据条数大于0
            if (DataCore.Parameter.DataService.DataServiceHelper.Instance.tradeDateDict != null && DataCore.Parameter.DataService.DataServiceHelper.Instance.tradeDateDict.Count > 0)
                return;
            //请求更新交易日
            DataCore.Parameter.DataService.DataServiceHelper.Instance.GetNewTradeDate();
        }

        /// <summary>
        /// 添加指标
        /// </summary>
        /// <param name="indicator"></param>
        public CyviRa AddIndicator(IndicatorEntity indicator, bool isSingle = true, bool isFormTemplate = false)
        {
            try
            {
                //当为连续添加时，添加前先判断是否存在交易日参数
                indicator.NO = Guid.NewGuid().ToString();
                GetNewTradeDate(indicator);
                if (!indicatorIdList.Contains(indicator.CustomerId))
                    indicatorIdList.Add(indicator.CustomerId);
                indicatorList.Add(indicator);
                indicatorDict[indicator.NO] = indicator;
                blockCharts.IndicatorList = indicatorList;

                //计算高度
                List<string> pList = table.GetParamList(indicator);
                // The header height comes from the indicator's parameter list and is floored at
                // ColMinHeight.
                int mergeColumnHeight = table.GetMergeColumnHeightForBlock(pList, indicator.CategoryName);
                if (mergeColumnHeight < ColMinHeight) mergeColumnHeight = ColMinHeight;
                CyviRa firstCol = null;
                switch (mergeColumnStyle)
                {
                    case MergeColumnStyle.DateTimeIndicatorBlock:
                        if (mergeColumnHeight > table.MergeColumnHeight)
                            table.MergeColumnHeight = mergeColumnHeight;
                        blockCharts.AddItem(indicator.CustomerId, indicator.CategoryName);

                        // For the first indicator, if a blank placeholder header already exists
                        // after the frozen one, that header is taken over. The header gets the
                        // indicator's name and parameters, and the existing block columns get its
                        // CustomerId, so no new columns are added.
                        if (indicatorList.Count == 1 && table.MergeColumnList.Count > 1)
                        {
                            table.MergeColumnList[table.MergeColumnList.Count - 1].Header = indicator.CategoryName;
                            table.MergeColumnList[table.MergeColumnList.Count - 1].IsShowParam = true;
                            table.MergeColumnList[table.MergeColumnList.Count - 1].ParamList = pList;
                            table.MergeColumnList[table.MergeColumnList.Count - 1].OutId = indicator.NO;
                            for (int i = 1; i < table.Columns.Count; i++)
                            {
                                table.Columns[i].IndicatorId = indicator.CustomerId;
                            }
                        }
                        else
                        {
                            MergeColumn mc = new MergeColumn();
                            mc.Header = indicator.CategoryName;
                            mc.IsShowParam = true;
                            mc.OutId = indicator.NO;
                            // Spans one cell when there are no blocks, because only a single
                            // unnamed column is added in that case.
                            mc.MergeColumnCount = (stockCodeList.Count == 0) ? 1 : stockCodeList.Count;
                            mc.ParamList = pList;
                            table.MergeColumnList.Add(mc);

                            if (dictStock.Count > 0)
                            {
                                foreach (string code in dictStock.Keys)
                                {
                                    firstCol = table.AddColumn(indicator.CustomerId, dictStock[code], new List<string>(), false, ColumnMode.TextColumn, false);
                                    firstCol.OutId = code;
                                    firstCol.ColumnHeight = mergeColumnHeight;
                                }
                            }
                            else
                            {
                                firstCol = table.AddColumn(indicator.CustomerId, "", new List<string>(), false, ColumnMode.TextColumn, false);
                                firstCol.ColumnHeight = mergeColumnHeight;
                            }
                        }
                        break;
                    case MergeColumnStyle.DateTimeBlockIndicator:
                         // Inserts this indicator's column into each block's group. The index
                         // starts at indicatorList.Count and steps by that count. For example,
                         // with blocks A and B and a second indicator: before the insert the
                         // columns are date, A1, B1. Inserting at 2 gives date, A1, A2, B1, and
                         // inserting at 4 gives date, A1, A2, B1, B2. For the first indicator the
                         // placeholder columns at 1 and 2 are reused.
                         if (stockCodeList.Count > 0)
                         {
                             int columnStartIndex = indicatorList.Count;
                             for (int i = 0; i < stockCodeList.Count; i++)
                             {
                                 if (indicatorList.Count == 1)
                                 {
                                     table.Columns[columnStartIndex].Header = indicator.CategoryName;
                                     table.Columns[columnStartIndex].OutId = stockCodeList[i];
                                     table.Columns[columnStartIndex].Tag = indicator.NO;
                                     table.Columns[columnStartIndex].IndicatorId = indicator.CustomerId;
                                     firstCol = table.Columns[columnStartIndex];
                                 }
                                 else
                                 {
                                     firstCol = table.InsertColumn(indicator.CategoryName, columnStartIndex, indicator.CustomerId);
                                     firstCol.OutId = stockCodeList[i];
                                     firstCol.Tag = indicator.NO;
                                     firstCol.ColumnHeight = mergeColumnHeight; 
                                 }
                                 firstCol.ParamContext = pList;

                                 if (mergeColumnHeight > table.HideParamterColHeight)
                                 {
                                     table.HideParamterColHeight = mergeColumnHeight; 
                                     table.TempColumnHeight = table.HideParamterColHeight;
                                 }
                                 columnStartIndex += indicatorList.Count;
                             }
                         }
                         else
                         {
                             // With no blocks, a single blank header spanning the indicators is
                             // created once, and then one column per indicator is appended.
                             if (stockCodeList.Count == 0 && table.MergeColumnList.Count == 1)
                             {
                                 MergeColumn mc = new MergeColumn();
                                 mc.Header = "";
                                 mc.IsShowParam = false;
                                 mc.MergeColumnCount = indicatorList.Count;
                                 table.MergeColumnList.Add(mc);
                             }
                            //增加列数时设置列的高度
                             firstCol = table.AddColumn(indicator, true);
                             firstCol.Tag = indicator.NO;
                            firstCol.ColumnHeight = mergeColumnHeight;
                            if (mergeColumnHeight > table.HideParamterColHeight)
                            {
                                table.HideParamterColHeight = mergeColumnHeight;
                                table.TempColumnHeight = table.HideParamterColHeight;
                            }
                         }
                        // Brings every non-frozen header's span up to date with the new indicator
                        // count.
                        table.MergeColumnList.ForEach(t =>
                            {
                                if (t.IsFrozen)
                                    return;
                                t.MergeColumnCount = indicatorList.Count;
                            });
                        break;
                }      

                // Inserted indicators select the column created for them. Otherwise the last
                // column is selected.
                table.SelectedColumn = indicator.IsInsertIndicator ? firstCol : table.Columns[table.Columns.Count - 1];
                if (AddOrDelColumnEvent != null)
                    AddOrDelColumnEvent(true, true, indicatorIdList.Count);

                // In batch mode the refresh is skipped, because BatchAddIndicator updates the
                // table once after the loop. The column event is still raised for each indicator.
                if (!isSingle)
                    return firstCol;

                tableChart.Refresh();

                return firstCol;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("添加指标："+ex.Message+System.Environment.NewLine+ex.StackTrace);
                // Any failure is logged and null is returned in place of a column.
                return null;
            }
        }

        /// <summary>
        /// Adds each indicator without refreshing, then updates the table once and raises the
        /// column event with the final id count.
        /// </summary>
        public void BatchAddIndicator(List<IndicatorEntity> indicatorEntityList, bool isFormTemplate = false)
        {
            for (int i = 0; i < indicatorEntityList.Count; i++)
            {
                IndicatorEntity indicator = indicatorEntityList[i];
                AddIndicator(indicator, false,isFormTemplate);
            }

            //更新表格
            tableChart.Update(true, true);
            if (AddOrDelColumnEvent != null)
                AddOrDelColumnEvent(true, true, indicatorIdList.Count);
        }
        /// <summary>
        /// 批量修改指标参数
        /// </summary>
        /// <param name="indidDict"></param>
        public void BatchModifyIndicator(Dictionary<int, IndicatorEntity> indidDict)
        {
            // The ids follow the numbering from the most recent IdIndicatorNoDict read. Restoring
            // NO from idNoDict lets ModifyIndicator find the instance being replaced. Ids not
            // present in idNoDict are ignored.
            foreach (var id in indidDict.Keys)
            {
                if (!idNoDict.ContainsKey(id))
                    continue;
                string no = idNoDict[id];
                IndicatorEntity ind = indidDict[id];
                if (ind.NO != no) ind.NO = no;
                ModifyIndicator(ind);
            }
            tableChart.Refresh();
        }
        /// <summary>
        /// Swaps the stored instance that has the same NO for the new one and appends it to the end
        /// of indicatorList. One occurrence of the old id is removed from indicatorIdList and the
        /// new id is appended. The new parameter list is then written to the merge header or to the
        /// tagged columns, depending on the style.
        /// </summary>
        private void ModifyIndicator(IndicatorEntity indicator)
        {
            if (indicatorDict.ContainsKey(indicator.NO))
            {
                IndicatorEntity oldInd = indicatorDict[indicator.NO];
                indicatorList.Remove(oldInd);
                indicatorIdList.Remove(oldInd.CustomerId);
                indicatorList.Add(indicator);
                indicatorIdList.Add(indicator.CustomerId);
                indicatorDict[indicator.NO] = indicator;
            }

            switch (mergeColumnStyle)
            {
                case MergeColumnStyle.DateTimeIndicatorBlock:
                    foreach (MergeColumn m in table.MergeColumnList)
                    {
                        if (m.OutId != indicator.NO)
                            continue;
                        m.ParamList = table.GetParamList(indicator);
                        // NO is unique per instance, so the search stops at the first matching
                        // header.
                        break;
                    }
                    break;
                case MergeColumnStyle.DateTimeBlockIndicator:
                    foreach (var col in table.Columns)
                    {
                        if (col.Tag == null || col.Tag.ToString() != indicator.NO)
                            continue;
                        col.ParamContext = table.GetParamList(indicator);
                        col.IndicatorId = indicator.CustomerId;
                        
                    }
                    break;
            }
        }

        /// <summary>
        /// 主要用于指标参数修改，删除指标
        /// </summary>
        public void DeleteIndicator()
        {
            try
            {
                if (indicatorIdList.Count == 0 || table.SelectedColumn == null)
                    return;
                Dictionary<int, string> dictIndicatorName = new Dictionary<int, string>();
                foreach (CyviRa col in table.ColumnCollection)
                {
                    if (dictIndicatorName.ContainsKey(col.IndicatorId))
                        continue;

                    dictIndicatorName[col.IndicatorId] = "";
                }

                for (int i = 0; i < indicatorList.Count; i++)
                {
                    IndicatorEntity indicator = indicatorList[i];
                    if (!dictIndicatorName.ContainsKey(indicator.CustomerId))
                        continue;

                    dictIndicatorName[indicator.CustomerId] = indicator.CategoryName;

                    if (indicatorDict.ContainsKey(indicator.NO))
                        indicatorDict.Remove(indicator.NO);

                    // Each removal shifts the list, so i is decremented to look at the same index
                    // again.
                    indicatorList.Remove(indicator);
                    indicatorIdList.Remove(indicator.CustomerId);
                    i--;
                }

                DeleteIndicator(dictIndicatorName);

                tableChart.DataSource.SelectedColumn = tableChart.DataSource.Columns.Count > 1 ? tableChart.DataSource.Columns[1] : null;
                if (AddOrDelColumnEvent != null)
                    AddOrDelColumnEvent(false, true, indicatorList.Count);

                if (indicatorIdList.Count != 0)
                    return;
                table.Rows.Clear();
                tableChart.Update(false, true);
            }
            catch(Exception ex)
            {
               LogUtility.LogTableMessage("板块时序数据-删除指标："+ex.Message+ex.StackTrace);
            }
        }

        /// <summary>
        /// Deletes columns whose IndicatorId is in the dictionary, then tidies the merge headers,
        /// removes the chart items and recomputes the header height. When isClearInd is set, or no
        /// indicators remain, column heights reset to ColMinHeight. Otherwise the tallest remaining
        /// column height is used.
        /// </summary>
        private void DeleteIndicator(Dictionary<int, string> indIdAndName,bool isClearInd=false)
        {
            try
            {
                for (int i = 1; i < table.Columns.Count; i++)
                {
                    CyviRa col = table.Columns[i];
                    if (!indIdAndName.ContainsKey(col.IndicatorId))
                        continue;
                    //最后一列时处理
                    if (stockCodeList.Count == table.Columns.Count - 1)
                    {
                        if (mergeColumnStyle == MergeColumnStyle.DateTimeIndicatorBlock)
                        {
                            //指标时特殊处理
                            break;
                        }
                        // In DateTimeBlockIndicator the last columns stay as blank placeholders,
                        // with no indicator, header, tag or parameters.
                        col.IndicatorId = 0;
                        col.Header = "";
                        col.Tag = "";
                        if (col.ParamContext != null && col.ParamContext.Count > 0)
                            col.ParamContext.Clear();
                    }
                    else
                    {
                        table.DeleteColumn(col);
                        i--;
                    }
                }

                switch (mergeColumnStyle)
                {
                    case MergeColumnStyle.DateTimeIndicatorBlock:
                        // index is added to the indicator count to give the number of merge
                        // headers that may remain. A blanked header is removed only when
                        // MergeColumnList holds more than that many.
                        int index = (stockCodeList.Count > 0 && indIdAndName.Count > 1) ? 2 : 1;

                        foreach (string name in indIdAndName.Values)
                        {
                            foreach (MergeColumn m in table.MergeColumnList)
                            {
                                // Headers are matched by prefix against the deleted indicator's
                                // name. Only the first matching header is handled for each name.
                                if (string.IsNullOrEmpty(m.Header) || !m.Header.StartsWith(name))
                                    continue;

                                if (stockCodeList.Count == table.Columns.Count - 1)
                                {
                                    m.Header = "";
                                    if (m.ParamList != null && m.ParamList.Count > 0)
                                        m.ParamList.Clear();

                                    if (indicatorList.Count == 0)
                                    {
                                        if (stockCodeList.Count == 0)
                                        {
                                            if (table.MergeColumnList.Count > 1)
                                                table.MergeColumnList.Remove(m);
                                        }
                                        else
                                        {
                                            if (table.MergeColumnList.Count > 2)
                                                table.MergeColumnList.Remove(m);
                                        }
                                    }
                                    else
                                    {
                                        if (table.MergeColumnList.Count > indicatorList.Count + index)
                                            table.MergeColumnList.Remove(m);
                                    }
                                }
                                else
                                    table.MergeColumnList.Remove(m);

                                break;
                            }
                        }

                        break;
                    case MergeColumnStyle.DateTimeBlockIndicator:
                        table.MergeColumnList.ForEach(t =>
                        {
                            // Only headers with a positive span are updated, which leaves the
                            // frozen date header, whose span is 0, unchanged.
                            if (t.MergeColumnCount > 0)
                                t.MergeColumnCount = indicatorList.Count;
                        });
                        break;
                }

                if (indIdAndName.Count > 0)
                    blockCharts.BatchDeleteItem(indIdAndName);
                int maxColumnHeight = 0;
                foreach (CyviRa col in table.Columns)
                {
                    // The date column, with id -1, takes no part in the height calculation.
                    if (col.IndicatorId < 0)
                        continue;
                    if (isClearInd || indicatorList.Count == 0)
                    {
                        col.ColumnHeight = ColMinHeight;
                        maxColumnHeight = col.ColumnHeight;
                    }
                    else if (col.ColumnHeight > maxColumnHeight)
                        maxColumnHeight = col.ColumnHeight;
                }
                if (maxColumnHeight < ColMinHeight)
                    maxColumnHeight = ColMinHeight;
                // The new height goes to the header row that carries the indicators in the current
                // style, which matches the swap in MergeColumnStyleChanged.
                if (mergeColumnStyle == MergeColumnStyle.DateTimeIndicatorBlock)
                {
                    table.MergeColumnHeight = maxColumnHeight;
                }
                else
                {
                    table.HideParamterColHeight = maxColumnHeight;
                    table.TempColumnHeight = maxColumnHeight;
                }
            }
            catch(Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// 修改指标参数
        /// </summary>
        public void ModifyIndicatorParam()
        {
            try
            {
                // Reading IdIndicatorNoDict renumbers the indicators and refreshes idNoDict.
                // BatchModifyIndicator relies on that numbering.
                CalveTor.UI.Module.Parameter.ParameterManagerNew.Intance.ModifyBlockParam(parantChartId,IdIndicatorNoDict, BrowserType.BLOCKSEQUENCE);
            }
            catch (Exception ex)
            {
               LogUtility.LogTableMessage("板块时序数据修改参数："+ex.Message+ex.StackTrace);
            }
        }

        /// <summary>
        /// 添加板块或者板块股票
        /// </summary>
        /// <param name="sCode"></param>
        /// <param name="stockName"></param>
        /// <param name="parentCode"></param>
        public void AddBlock(string sCode, string stockName, string parentCode)
        {
            // When parentCode equals either of the two listed codes, the code is sent to DataCore
            // for an asynchronous element lookup instead of being added directly. The name is kept
            // for the reply. Any other code is added at once.
            try
            {
                string innerCode = sCode;
                if (!string.IsNullOrEmpty(parentCode))
                {
                    if (parentCode == "-100.U" || parentCode == "-1000.D")
                    {
                        selftStockName = stockName;
                        DataCore.DataCore.CreateInstance().GetBlockElementsAsync(new List<string>() { innerCode }, ChartID, requestStockGuid);
                        return;
                    }
                }
                AddBlock(innerCode,stockName);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("板块数据时序：添加板块："+ex.Message+ex.StackTrace);
            }
        }


        /// <summary>
        /// Ignores an empty or already-added code. It records the code and name, then adds or
        /// reuses columns and merge headers according to the style. The table is refreshed and
        /// listeners get the new block count.
        /// </summary>
        private void AddBlock(string innerCode, string stockName)
        {
            if (string.IsNullOrEmpty(innerCode) || dictStock.ContainsKey(innerCode))
                return;
            stockCodeList.Add(innerCode);
            dictStock[innerCode] = stockName;
            blockCharts.StockCodeNameDict = dictStock;
            switch (mergeColumnStyle)
            {
                case MergeColumnStyle.DateTimeIndicatorBlock:
                    if (indicatorList.Count > 0)
                    {
                        // Inserts this block's column into each indicator's group. For example,
                        // with indicators I1 and I2 and a second block: before the insert the
                        // columns are date, I1-A, I2-A. Inserting at 2 gives date, I1-A, I1-B,
                        // I2-A, and inserting at 4 adds I2-B. For the first block the columns
                        // already present at 1 and 2 are reused and simply renamed.
                        int columnStartIndex = stockCodeList.Count;
                        for (int i = 0; i < indicatorList.Count; i++)
                        {
                            if (stockCodeList.Count == 1)
                            {
                                table.Columns[columnStartIndex].Header = stockName;
                                table.Columns[columnStartIndex].OutId = innerCode;
                            }
                            else
                            {
                                CyviRa col = table.InsertColumn(stockName, columnStartIndex, 0);
                                col.OutId = innerCode;
                                col.IndicatorId = indicatorList[i].CustomerId;
                            }
                            columnStartIndex += stockCodeList.Count;
                        }
                    }
                    else
                    {
                        // With no indicators, a blank header spanning the blocks is created once,
                        // and one column per block is appended with IndicatorId 0.
                        if (indicatorList.Count == 0 && table.MergeColumnList.Count == 1)
                        {
                            MergeColumn mc = new MergeColumn();
                            mc.Header = "";
                            mc.IsShowParam = true;
                            mc.MergeColumnCount = stockCodeList.Count;
                            table.MergeColumnList.Add(mc);
                        }
                        CyviRa col = table.AddColumn(0, stockName, new List<string>(), false, ColumnMode.TextColumn, false);
                        col.OutId = innerCode;
                    }
                     table.MergeColumnList.ForEach(t =>
                         {
                             if (t.IsFrozen)
                                 return;
                             t.MergeColumnCount = stockCodeList.Count;
                         });
                    break;
                case MergeColumnStyle.DateTimeBlockIndicator:
                    blockCharts.AddItem(innerCode, stockName);
                    // The first block takes over the blank placeholder header that sits after the
                    // frozen one, and every existing column gets this code.
                    if (stockCodeList.Count == 1 && table.MergeColumnList.Count == 2)
                    {
                        table.MergeColumnList[table.MergeColumnList.Count - 1].IsShowParam = false;
                        table.MergeColumnList[table.MergeColumnList.Count - 1].Header = stockName;
                        for (int i = 1; i < table.Columns.Count; i++)
                        {
                            table.Columns[i].OutId = innerCode;
                        }
                    }
                    else
                    {
                        MergeColumn mc = new MergeColumn();
                        mc.Header = stockName;
                        mc.IsShowParam = false;
                        // A new block header spans one cell when there are no indicators, because
                        // only a single blank column is added under it.
                        mc.MergeColumnCount = (indicatorList.Count == 0) ? 1 : indicatorList.Count;
                        table.MergeColumnList.Add(mc);

                        if (indicatorList.Count > 0)
                        {
                            foreach (IndicatorEntity indicator in indicatorList)
                            {
                                CyviRa col = table.AddColumn(indicator, true);
                                col.OutId = innerCode;
                                col.Tag = indicator.NO;
                            }
                        }
                        else
                        {
                            CyviRa col = table.AddColumn(0, "", new List<string>(), false, ColumnMode.TextColumn, false);
                            col.OutId = innerCode;
                        }
                    }
                    break;
            }
            tableChart.Refresh();
            if (AddOrDelColumnEvent != null)
                AddOrDelColumnEvent(true, false, stockCodeList.Count);
        }

        public void DeleteBlock()
        {
            try
            {
                // Collects every block code found among the columns in ColumnCollection that is
                // still in dictStock, removing each one from dictStock and stockCodeList as it is
                // found. It then tidies the columns and headers, selects column 1, notifies
                // listeners, and clears the rows once no block remains.
                if (stockCodeList.Count == 0 || table.SelectedColumn == null)
                    return;
                Dictionary<string, string> dictStockName = new Dictionary<string, string>();
                foreach (CyviRa col in table.ColumnCollection)
                {
                    if (string.IsNullOrEmpty(col.OutId) || dictStockName.ContainsKey(col.OutId))
                        continue;
                    if (!dictStock.ContainsKey(col.OutId))
                        continue;

                    dictStockName[col.OutId] = dictStock[col.OutId];
                    dictStock.Remove(col.OutId);
                    stockCodeList.Remove(col.OutId);
                }

                DeleteBlock(dictStockName);

                tableChart.DataSource.SelectedColumn = tableChart.DataSource.Columns.Count > 1 ? tableChart.DataSource.Columns[1] : null;
                if (AddOrDelColumnEvent != null)
                    AddOrDelColumnEvent(false, false, stockCodeList.Count);

                if (stockCodeList.Count != 0)
                    return;
                table.Rows.Clear();
                tableChart.Update(false, true);
            }
            catch (Exception ex)
            {
               LogUtility.LogTableMessage("板块时序数据-删除板块："+ex.Message+ex.StackTrace);
            }
        }

        /// <summary>
        /// Mirror of the private DeleteIndicator for blocks. When only one block's worth of columns
        /// is left, those columns are kept with their code cleared rather than deleted. Headers are
        /// then tidied according to the style, and the chart items for the deleted codes are
        /// removed.
        /// </summary>
        private void DeleteBlock(Dictionary<string, string> delDict)
        {
            try
            {
                for (int i = 1; i < table.Columns.Count; i++)
                {
                    CyviRa col = table.Columns[i];
                    
                    if (string.IsNullOrEmpty(col.OutId) || !delDict.ContainsKey(col.OutId))
                        continue;

                    if (indicatorList.Count == table.Columns.Count - 1)
                    {
                        col.OutId = "";
                        if (mergeColumnStyle == MergeColumnStyle.DateTimeBlockIndicator)
                        {
                            //指数时特殊处理
                            break;
                        }
                        col.Header = "";
                    }
                    else
                    {
                        table.DeleteColumn(col);
                        i--;
                    }
                }

                switch (mergeColumnStyle)
                {
                    case MergeColumnStyle.DateTimeIndicatorBlock:
                        table.MergeColumnList.ForEach(t =>
                            {
                                if (t.MergeColumnCount > 0)
                                    t.MergeColumnCount = stockCodeList.Count;
                            });
                        break;
                    case MergeColumnStyle.DateTimeBlockIndicator:
                        // Headers are matched by exact name here. index plays the same role as in
                        // DeleteIndicator, limiting how many headers may remain.
                        int index = (indicatorList.Count > 0 && delDict.Count > 1) ? 2 : 1;

                        foreach (string name in delDict.Values)
                        {
                            foreach (MergeColumn m in table.MergeColumnList)
                            {
                                if (m.Header != name)
                                    continue;

                                if (indicatorList.Count == table.Columns.Count - 1)
                                {
                                    m.Header = "";
                                    if (stockCodeList.Count == 0)
                                    {
                                        if (indicatorList.Count == 0)
                                        {
                                            if (table.MergeColumnList.Count > 1)
                                                table.MergeColumnList.Remove(m);
                                        }
                                        else
                                        {
                                            if (table.MergeColumnList.Count > 2)
                                                table.MergeColumnList.Remove(m);
                                        }
                                    }
                                    else
                                    {
                                        if (table.MergeColumnList.Count > stockCodeList.Count + index)
                                            table.MergeColumnList.Remove(m);
                                    }
                                }
                                else
                                    table.MergeColumnList.Remove(m);

                                break;
                            }
                        }
                        break;
                }

                if (delDict.Count > 0)
                    blockCharts.BatchDeleteItem(delDict);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        #endregion
        #region 私有方法
        public void BrowserTableContainer_BlockElementsDataReceived(object sender, BlockElementsEventArgs e)
        {
            // Replies for another chart, or for another container's request id, are ignored.
            if (e.ChartId != ChartID || e.Id != requestStockGuid)
                return;

            if (e.StockList == null || e.StockList.Count == 0)
                return;
            
            try
            {
                // The element codes are joined into a single bracketed, bar-separated code, so
                // codes A and B become "[A|B]". This combined code is added as one block under the
                // remembered name.
                string stockCode = "[";
                foreach (var info in e.StockList)
                {
                    stockCode = stockCode + info.StockCode + "|";
                }
                if (stockCode.EndsWith("|"))
                    stockCode = stockCode.Substring(0, stockCode.Length - 1);
                stockCode += "]";
                AddBlock(stockCode,selftStockName);
            }
            catch (Exception ex)
            {
               LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 编辑列宽时触发
        /// </summary>
        /// <param name="colIndex">当前列索引</param>
        /// <param name="colWidth">列宽度</param>
        /// <param name="isStatic">是否是固定列</param>
        void tableChart_EditColumnWidth(int colIndex, int colWidth, bool isStatic)
        {
            //保存列宽参数
            if (AddOrDelColumnEvent != null)
                AddOrDelColumnEvent(false, false, stockCodeList.Count);
        }
        /// <summary>
        /// 右键菜单处理
        /// </summary>
        /// <param name="location"></param>
        void tableChart_ShowTableRightMenuEvent(Point location)
        {
            rightMenu.ShowBlockSequenceRightMenu(ParentControl, location);
        }

        /// <summary>
        /// Dispatches the right-click menu ids to parameter editing, deletion, clearing and the
        /// three export modes.
        /// </summary>
        void rightMenu_BlockSequenceClick(string id)
        {
            switch (id)
            {
                case "modifyparam"://修改参数

                    ModifyIndicatorParam();
                    break;
                case "delind":////删除指标
                    DeleteIndicator();
                    break;
                case "delblock"://删除所选中的板块
                    DeleteBlock();
                    break;
                case "clearblock":///清除全部板块
                    // The codes and names are copied before the dictionary is cleared, because
                    // DeleteBlock needs the names to find the headers to blank.
                    Dictionary<string, string> dictSTock = new Dictionary<string, string>();
                    foreach (string code in dictStock.Keys)
                    {
                        dictSTock[code] = dictStock[code];
                    }
                    dictStock.Clear();
                    stockCodeList.Clear();
                    DeleteBlock(dictSTock);

                    tableChart.DataSource.SelectedColumn = tableChart.DataSource.Columns.Count > 1 ? tableChart.DataSource.Columns[1] : null;
                    if (AddOrDelColumnEvent != null)
                        AddOrDelColumnEvent(false, false, stockCodeList.Count);

                    if (stockCodeList.Count == 0)
                    {
                        if (mergeColumnStyle == MergeColumnStyle.DateTimeBlockIndicator)
                        {
                            if (indicatorIdList.Count > 0 && table.MergeColumnList.Count > 2)
                            {
                                // Removing at index 2 until only two headers remain leaves the
                                // frozen header and a single indicator group header.
                                const int index = 2;
                                for (int i = index; i < table.MergeColumnList.Count; i++)
                                {
                                    table.MergeColumnList.RemoveAt(index);
                                    i--;
                                }
                            }
                        }
                        table.Rows.Clear();
                        tableChart.Update(false, true);
                    }
                    break;
                case "clearind":////清除全部指标
                    Dictionary<int, string> dictIndID = new Dictionary<int, string>();
                    foreach (var indicator in indicatorList)
                    {
                        dictIndID[indicator.CustomerId] = indicator.CategoryName;
                    }
                    indicatorList.Clear();
                    indicatorIdList.Clear();
                    indicatorDict.Clear();
                    // isClearInd resets every column to the minimum height because no indicator is
                    // left.
                    DeleteIndicator(dictIndID,true);
                    dictIndID.Clear();

                    tableChart.DataSource.SelectedColumn = tableChart.DataSource.Columns.Count > 1 ? tableChart.DataSource.Columns[1] : null;
                    if (AddOrDelColumnEvent != null)
                        AddOrDelColumnEvent(false, true, indicatorList.Count);
                    if (indicatorIdList.Count == 0)
                    {
                        if (mergeColumnStyle == MergeColumnStyle.DateTimeIndicatorBlock)
                        {
                            if (stockCodeList.Count > 0 && table.MergeColumnList.Count > 2)
                            {
                                const int index = 2;
                                for (int i = index; i < table.MergeColumnList.Count; i++)
                                {
                                    table.MergeColumnList.RemoveAt(index);
                                    i--;
                                }
                            }
                        }
                        table.Rows.Clear();
                        tableChart.Update(false, true);
                    }
                    break;
                case "export":
                    ExcelExport("");
                    break;
                case "exportdata":
                    ExcelExport("data");
                    break;
                case "exportimage":
                    ExcelExport("chart");
                    break;
            }
        }

        /// <summary>
        /// 参数改方式修改后
        /// </summary>
        /// <param name="dateTimeList"></param>
        void blockParamAreaSetting_ParamterChanged(List<string> dateTimeList)
        {
            // Stores the new date list and rebuilds the rows. A data request follows only after
            // the user has run an extraction once.
            dateTimeParamList = dateTimeList;
            AddDateTimeParamData();
            if (isFirstExtraData)
                return;
            
            RequestDate();
        }

        /// <summary>
        /// 合并样式发生改变时的处理
        /// </summary>
        /// <param name="id"></param>
         void blockParamAreaSetting_SelelctedItemChanged(int id)
        {
            // Id 5 selects indicator-over-block and id 6 selects block-over-indicator. Any other
            // id keeps the current style but still rebuilds.
            switch (id)
            {
                case 5://指标为大类，板块为小类
                    mergeColumnStyle = MergeColumnStyle.DateTimeIndicatorBlock;
                    break;
                case 6:///板块为大类，指标为小类
                    mergeColumnStyle = MergeColumnStyle.DateTimeBlockIndicator;
                    break;
            }

            // The selected column is remembered by index and restored after the rebuild, provided
            // that index still exists.
            int selectIndex = -1;
            if (table.SelectedColumn != null)
                selectIndex = table.GetColumnIndex(table.SelectedColumn.ColumnNumber);
            MergeColumnStyleChanged();

            if (selectIndex > -1 && selectIndex < table.Columns.Count)
                table.SelectedColumn = table.Columns[selectIndex];
            blockCharts.ColumnStyle = mergeColumnStyle;
            if (isFirstExtraData)
                return;

            RequestDate();
        }

        /// <summary>
        /// 更新图表后续数据
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dataTable"></param>
        void blockCharts_FillChartData(object obj, DataTable dataTable)
        {
            // obj is an indicator id in DateTimeIndicatorBlock and a block code in the other
            // style. Every matching grid column writes its series into the chart's DataTable
            // through AddRowToTable. An id that does not parse as an integer adds nothing.
            try
            {
                int indicatorId;
                switch (mergeColumnStyle)
                {
                    case MergeColumnStyle.DateTimeIndicatorBlock:
                        if (!int.TryParse(obj.ToString(), out indicatorId))
                            break;

                        foreach (CyviRa col in table.Columns)
                        {
                            if (col.IndicatorId != indicatorId)
                                continue;
                            AddRowToTable(dataTable, col, false);
                        }
                        break;
                    case MergeColumnStyle.DateTimeBlockIndicator:
                        string code = obj.ToString();
                        foreach (CyviRa col in table.Columns)
                        {
                            if (col.OutId != code)
                                continue;

                            AddRowToTable(dataTable, col, false);
                        }
                        break;
                }
            }
            catch(Exception ex)
            {
               LogUtility.LogTableMessage("板块数据数据：填充 "+ex.Message+ex.StackTrace);
            }
        }
        #endregion
        /// <summary>
        /// 鼠标移动处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Only reacts while the splitter between table and chart is held down.
            base.OnMouseMove(sender, e);
            if (blockCharts == null || !blockCharts.IsSplitMouseDown)
                return;
            int maxY = e.Y;
            // The drag position is kept below the parameter strip.
            if (maxY < blockParamAreaSetting.Bottom + StockBrowserContainer.SplitHeight)
            {
                maxY = blockParamAreaSetting.Bottom + 3;
            }
            // ModifySize returns a change that is subtracted from the chart height. The result is
            // clamped between 200 and Height minus 200. For example, with Height 600 the range is
            // 200 to 400.
            tempBlockChartHeight -= blockCharts.ModifySize(maxY);

            if (tempBlockChartHeight < blockChartHeight)
                tempBlockChartHeight = blockChartHeight;
            if (tempBlockChartHeight > Height - blockChartHeight)
                tempBlockChartHeight = Height - blockChartHeight;

            ParentControl.Cursor = Cursors.SizeNS;
            LayOut();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayOut();
        }
        /// <summary>
        /// 进行布局操作
        /// </summary>
        private void LayOut()
        {
            // The parameter strip takes a DPI-scaled height of 34 at the top and collapses to 0
            // when the container has no height. The table fills what remains after the strip, the
            // chart height and a 1-pixel gap. For example, with Height 600, a strip of 34 and a
            // chart of 200, the table is 365.
            blockParamAreaSetting.ClientRectangle = new Rectangle(Left, Top, Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(34) : 0);
            int tableHeight = 0;
            if (Height > 0)
                tableHeight = Height - blockParamAreaSetting.Height - tempBlockChartHeight - 1;
            tableChart.ClientRectangle = new Rectangle(Left, blockParamAreaSetting.Bottom + 1, Width, tableHeight);

            blockCharts.ClientRectangle = new Rectangle(Left, tableChart.Bottom + 1, Width, (Height <= 0) ? 0 : tempBlockChartHeight);

            InvalidateRegion(this);
        }

        public override void Dispose()
        {
            try
            {
                // Unsubscribed first, so the DataCore singleton cannot call back into this object
                // after its fields are set to null.
                DataCore.DataCore.CreateInstance().BlockElementsDataReceived -= new EventHandler<BlockElementsEventArgs>(BrowserTableContainer_BlockElementsDataReceived);
               base.Dispose();
                RequestIndicatorData = null;
                AddOrDelColumnEvent = null;
                VscrollBarVisibleChanged = null;
                tableChart = null;
                blockCharts = null;
                if (table != null)
                {
                    table.Dispose();
                    table = null;
                }
                if (blockParamAreaSetting != null)
                {
                    blockParamAreaSetting.SelelctedItemChanged -= new BlockSequenceParamAreaSetting.SelelctedItemChangedHandler(blockParamAreaSetting_SelelctedItemChanged);
                    blockParamAreaSetting.ParamterChanged -= new BlockSequenceParamAreaSetting.ParamterChangedHandler(blockParamAreaSetting_ParamterChanged);
                    blockParamAreaSetting = null;
                }
                if (stockCodeList != null)
                {
                    stockCodeList.Clear();
                    stockCodeList.TrimExcess();
                    stockCodeList = null;
                }
                if (indicatorIdList != null)
                {
                    indicatorIdList.Clear();
                    indicatorIdList.TrimExcess();
                    indicatorIdList = null;
                }
                if (dateTimeParamList != null)
                {
                    dateTimeParamList.Clear();
                    dateTimeParamList.TrimExcess();
                    dateTimeParamList = null;
                }
                mergeColumnList = null;
                indicatorList = null;
                rowDict = null;
                
                indicatorDict = null;
                idNoDict = null;
                idindNoDict = null;
                dictStock = null;
                if (rightMenu != null)
                {
                    rightMenu.BlockSequenceClick -= new TableContextMenu.MenuItemClickHandler(rightMenu_BlockSequenceClick);
                    rightMenu.Dispose();
                    rightMenu = null;
                }
            }
            catch (Exception ex)
            {
               LogUtility.LogTableMessage("数据中心："+ex.Message+ex.StackTrace);
            }
        }
        #endregion
    }
}
