/*
 * Shows financial indicators over report periods in an EMChart. Beside the chart it lays out an
 * indicator list, a chart-title checkbox and a title text box. Callers feed in stock codes, block
 * filter items, report dates and indicators through the public properties and
 * AddIndicator/UpdateIndicator; RefreshData then rebuilds the shared DataTable and series list
 * from the list selection and redraws. GetValue reads every cell from IndicatorTableDataCore or
 * AnaysisConst, keyed by code, date, indicator and analysis type, then scales and rounds it. With
 * fewer than two stock or block columns the list allows several indicators as line series;
 * otherwise one indicator is shown across stocks as horizontal bars.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using EmGraph.EMChart;
using CalveTor.Data.Define;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataCore;

namespace CalveTor.UI.Module.Analysis.FinancialCompare
{
    public class FinancialEmChart : ChartBase
    {
        #region 定义
        /// <summary>
        /// Vertical bar between emChart on the left and the list on the right; dragging it changes
        /// leftWidth through OnMouseMove.
        /// </summary>
        VSplit vSplit;
        HSplit hSplit = null;//分割条
        /// <summary>
        /// Width reserved for the list column at the right; SetClient derives the first leftWidth
        /// from it.
        /// </summary>
        int rightWidth = DPIHelper.Instance.GetDPIValue(300);//列表总宽度
        /// <summary>
        /// Width of emChart. It is only meaningful after SetClient has seen a positive Width,
        /// because the control is usually still zero wide in the constructor.
        /// </summary>
        int leftWidth = 0;//左侧宽度
        ListControlChart listControlChart;
        EMChart emChart;
        CheckBoxExChart checkBoxChart;
        TextBoxChart textBoxChart;
        /// <summary>
        /// Set to false the first time SetClient sees a positive Width, so the initial leftWidth is
        /// taken once and later drags are kept across resizes.
        /// </summary>
        private bool isFirst = true;
        /// <summary>
        /// Each Item uses Name for the indicator code, Code for the analysis type ("" for the plain
        /// indicator), Tag for the unit divisor and ItemText for the label. In multi-indicator
        /// mode, Name + Code is also the DataTable column key and the series YAxisFiledName.
        /// </summary>
        private List<Item> itemList;
        /// <summary>
        /// Column 0 is the string column "dateTime" holding report dates. Every later column is a
        /// double series, one per selected indicator or one per stock/block, depending on the mode.
        /// Unfilled cells stay DBNull.
        /// </summary>
        private DataTable dt = new DataTable();
        /// <summary>
        /// Used as a set of indicator codes already present; the int value is always 0.
        /// UpdateIndicator removes codes from it so they can be added again.
        /// </summary>
        private Dictionary<string, int> addIndCodeDict;//已添加指标Code字典
        /// <summary>
        /// Maps indicator code to the divisor applied in GetValue. It is replaced by RefreshData,
        /// and CreateAnysisItem and BatchAddAnysis index it directly, so it must contain every code
        /// they see.
        /// </summary>
        private Dictionary<string, double> indicatorUnitDict;//指标与单位字典
        /// <summary>
        /// Its keys drive BatchAddAnysis and BatchAddAnysisByType; when it is null or empty, every
        /// compare-option setter only stores its flag.
        /// </summary>
        private Dictionary<string, string> indDict;//指标Code 与 指标名称字典

        /// <summary>
        /// Stock codes shown as columns in single-indicator mode. Several methods read .Count
        /// without a null check, so StockList should be assigned before RefreshData or list events.
        /// </summary>
        private List<string> _stockList;
        /// <summary>
        /// Holds only entries that DateTime.TryParse accepted; FillData sorts it in place and
        /// creates one row per entry.
        /// </summary>
        private List<string> reportDateList;
        /// <summary>
        /// Gates every per-indicator analysis flag below: the flags are stored while this is false,
        /// but items appear only once it turns true.
        /// </summary>
        private bool isShowCompare = false;
        /// <summary>
        /// Only stored; its effect shows the next time StockList, FilterItemList, RefreshData or a
        /// list event reads it.
        /// </summary>
        private bool isShowBlockCompare = false;
        /// <summary>
        /// Each of these ten flags matches an analysis type code: ss, ssr, sh, shr, sb, sbr, s, a,
        /// r and ra, in declaration order.
        /// </summary>
        private bool sameChecked = false;
        private bool sameRateChecked = false;
        private bool huanChecked = false;
        private bool huanRateChecked = false;
        private bool baseChecked = false;
        private bool baseRateChecked = false;
        private bool sumChecked = false;
        private bool avgChecked = false;
        private bool rateChecked = false;
        private bool rankingChecked = false;
        /// <summary>
        /// Block entries for block comparison. Each block adds one column per enabled Block*Checked
        /// option, keyed by Name plus s, a, r or ra.
        /// </summary>
        private List<Item> filterItemList;
        #endregion
        #region 构造函数
        public FinancialEmChart(Control pCon)
        {
            ParentControl = pCon;
            // Width is typically 0 here, so this value is provisional until SetClient runs with a
            // real width.
            leftWidth = this.Width - rightWidth;
            hSplit = new HSplit() { BottomLine = true, ParentControl = ParentControl };
            this.Charts.Add(hSplit);
            vSplit = new VSplit() { ParentControl = ParentControl, IsHasMinWidth = false};
            // Lets a drag on the guide line cancel the vertical split drag so the two drags do not
            // run together.
            vSplit.GuideMouseDown += VSplit_GuideMouseDown;
            this.Charts.Add(vSplit);
            listControlChart = new ListControlChart(ParentControl);
            listControlChart.IsDrawTopBorder = false;
            listControlChart.IsDrawRightBorder = false;
            listControlChart.IsDrawLeftBorder = false;//没有左右边框
            // Starts in multi-indicator mode; the StockList and FilterItemList setters switch it
            // by column count.
            listControlChart.IsMultiSelectd = true;
            listControlChart.SelectedItemChanged += ListControlChart_SelectedItemChanged;
            listControlChart.CheckedChanged += ListControlChart_CheckedChanged;
            listControlChart.AddOrRemoveItem += ListControlChart_AddOrRemoveItem;
            this.Charts.Add(listControlChart);
            checkBoxChart = new CheckBoxExChart(ParentControl);
            checkBoxChart.BackColorBrush = BrushManager.Brush_235_235_235;
            checkBoxChart.Caption = "图表名称";
            checkBoxChart.CheckBoxCheckedChanged += CheckBoxChart_CheckBoxCheckedChanged;
            this.Charts.Add(checkBoxChart);
            // Unlike the other parts, emChart is a real WinForms control added to
            // ParentControl.Controls rather than drawn through Charts. That is why Dispose removes
            // it explicitly and why its size and drawing are marshalled with Invoke.
            emChart = new EMChart();
            emChart.IsBold = true;
            emChart.ChartTitle.IsVisible = false;
            emChart.ifShowSourceFrom = true;
            emChart.XAxisColumnName = "报告期"; //横轴字段显示
            emChart.YAxisColumnName = "本期数据"; //竖轴字段显示
            // Collapses the chart to zero size until SetClient positions it.
            if (ParentControl != null) ParentControl.Invoke(new SetEmchartClient(SetSize));
            ParentControl.Controls.Add(emChart);
            textBoxChart = new TextBoxChart(ParentControl);
            textBoxChart.TextBoxValueChanged += TextBoxChart_TextBoxValueChanged;
            Charts.Add(textBoxChart);

           
        }
        #endregion
        #region 方法
        /// <summary>
        /// Forwards a vertical drag to the top split bar, repaints, and returns whatever DrapSplit
        /// reports.
        /// </summary>
        public int ModifySize(int y)
        { 
         int n = hSplit.DrapSplit(y);
         InvalidateRegion(this);
         return n; 
        }
        public bool IsSplitMouseDown { get { return hSplit.IsMouseDown; } }
        /// <summary>
        /// Ends a top-split drag; the location argument is not used.
        /// </summary>
        public void CancelModifySize(Point location)
        {
            hSplit.CancelDrapSplit();
        }
        /// <summary>
        /// Parameterless callback type used with ParentControl.Invoke so emChart work runs on the
        /// parent's UI thread.
        /// </summary>
        private delegate void SetEmchartClient();

        /// <summary>
        /// Draws only once a series list exists, and any exception from EMChart is swallowed, so a
        /// failed draw leaves the previous image.
        /// </summary>
        private void DrawChart()
        { 
            try
            {
                if (emChart.SeriesInfos != null) emChart.DrawChart(dt);
            }
            catch
            { 

            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// Setting this recomputes the mode: column count = stocks + (blocks × enabled block
        /// options when block compare is on). Example: 1 stock and 2 blocks with Sum and Avg
        /// checked gives 1 + 2 + 2 = 5, so bar mode with single selection. The Block*Checked flags
        /// and IsShowBlockCompare must already hold their new values.
        /// </summary>
        public List<string> StockList
        {
            get
            {
                return _stockList;
            }
            set
            {
                _stockList = value;
                // A null assignment is normalised to an empty list so later .Count reads work.
                if (_stockList == null) _stockList = new List<string>();
                int iCount = _stockList.Count;
                // Collects the column keys the block options will produce, for example block "B"
                // with Sum checked yields "Bs"; only membership is used.
                Dictionary<string, int> blockCodeDict = new Dictionary<string, int>();
                if (filterItemList != null && isShowBlockCompare)
                {
                    if (filterItemList.Count >0)
                    {
                        if (BlockSumChecked)
                        {
                            iCount += filterItemList.Count;
                            filterItemList.ForEach(t => { blockCodeDict[t.Name + "s"] = 0; });
                        }
                        if (BlockAvgChecked)
                        {
                            iCount += filterItemList.Count;
                            filterItemList.ForEach(t =>{ blockCodeDict[t.Name+"a"] = 0; });
                        }
                        if (BlockRateChecked)
                        {
                            iCount += filterItemList.Count;
                            filterItemList.ForEach(t =>{ blockCodeDict[t.Name + "r"] = 0; });
                        }
                        if (BlockRankingChecked)
                        {
                            iCount += filterItemList.Count;
                            filterItemList.ForEach(t =>{ blockCodeDict[t.Name + "ra"] = 0; });
                        }
                    }
                 
                }
               
               
                // Fewer than two columns means one stock or block, so several indicators can be
                // plotted side by side as lines; two or more means one indicator across stocks as
                // bars.
                listControlChart.IsMultiSelectd = iCount < 2;
                emChart.ChartType = iCount > 1 ? ChartType.BarHorizontal :ChartType.Line;
                if (emChart.SeriesInfos == null) emChart.SeriesInfos = new List<SeriesInfo>();
                // Only clean up when no stocks remain: with no block columns either, everything is
                // cleared; otherwise only block columns survive.
                if (listControlChart.IsMultiSelectd)
                {
                    if (_stockList.Count == 0)
                    {
                        if (blockCodeDict.Count == 0)
                        {
                            dt.Columns.Clear();
                            dt.Rows.Clear();
                            emChart.SeriesInfos.Clear();
                        }
                        else
                        {
                            // Starts at 1 so the dateTime column is kept; i-- compensates for the
                            // shift after each removal.
                            for (int i = 1; i < dt.Columns.Count; i++)
                            {
                                if (blockCodeDict.ContainsKey(dt.Columns[i].ColumnName)) continue;
                                dt.Columns.Remove(dt.Columns[i]);
                                i--;
                            }


                            // Series are pruned by the same keys so that SeriesInfos keeps
                            // matching the remaining DataTable columns.
                            for (int i = 0; i < emChart.SeriesInfos.Count; i++)
                            {
                                if (blockCodeDict.ContainsKey(emChart.SeriesInfos[i].YAxisFiledName)) continue;
                                emChart.SeriesInfos.Remove(emChart.SeriesInfos[i]);
                                i--;
                            }
                        }
                    }
                }
                else
                {
                    // Entering single-selection mode with several items selected keeps only the
                    // first as the selection.
                    if (listControlChart.SelectedItemList.Count > 1)
                    {
                        listControlChart.SelectedItem = listControlChart.SelectedItemList[0];
                    }
                }
            }
        }
        public  List<string> BlockIdList { get; set; }

        public bool IsSum { get; set; }
        public bool IsAvg { get; set; }

        /// <summary>
        /// Replaces the contents each time rather than appending; a null value leaves an empty
        /// list.
        /// </summary>
        public List<string> ReportDateList
        {
            get
            {
                return reportDateList;
            }
            set
            {
                // Both null checks guarantee a non-null list before Clear and Add.
                if (value == null) reportDateList = new List<string>();
                if (reportDateList == null) reportDateList = new List<string>();
                if (reportDateList.Count > 0) reportDateList.Clear();
                //处理数据，只保留可转为DateTime 格式的日期
                if (value != null && value.Count > 0)
                {
                    try
                    {
                        foreach (string strValue in value)
                        {
                            DateTime dt;
                            // The original string is stored, not a reformatted date. FillData's
                            // sort therefore orders by string comparison, which matches date order
                            // only when the strings sort that way.
                            if (DateTime.TryParse(strValue, out dt)) reportDateList.Add(strValue);
                        }
                    }
                    catch
                    {
                    }
                }

            }
        }

        /// <summary>
        /// Snapshot of the current chart as produced by EMChart.
        /// </summary>
        public Image Image
        {
            get
            {
                return emChart.GetImage;
            }
        }
        /// <summary>
        /// Turning this on rebuilds the list with each indicator followed by its enabled analysis
        /// items; turning it off strips every analysis item. A repeat value, or no indicators yet,
        /// changes only the flag.
        /// </summary>
        public bool IsShowCompare
        {
            get
            {
                return isShowCompare;
            }
            set
            {
                bool oldValue = isShowCompare;
                isShowCompare = value;
                // The field is updated before this guard, so a later AddIndicator or
                // BatchAddAnysis still honours the new value.
                if (oldValue == value || indDict == null || indDict.Count == 0) return;
                if (value)
                {
                    BatchAddAnysis();
                }
                else
                {
                    BatchRemoveAnysis();
                }
            }
        }
        /// <summary>
        /// No rebuild happens here.
        /// </summary>
        public bool IsShowBlockCompare
        {
            get
            {
                return isShowBlockCompare;
            }
            set
            {
                isShowBlockCompare = value;
                
            }
        }
        /// <summary>
        /// Can also be replaced wholesale by RefreshData.
        /// </summary>
        public Dictionary<string, double> IndicatorUnitDict
        {
            get { return indicatorUnitDict; }
            set { indicatorUnitDict = value; }
        }
        /// <summary>
        /// Acts only on a real change while compare is shown and indicators exist. On true, an "ss"
        /// item is inserted after each indicator's group; on false, all "ss" items are removed.
        /// Otherwise only the flag changes and is picked up by a later BatchAddAnysis.
        /// </summary>
        public bool SameChecked
        {
            get
            {
                return sameChecked;
            }
            set
            {
                bool oldValue = sameChecked;
                sameChecked = value;
                if (oldValue == value || (indDict == null || indDict.Count == 0) || !isShowCompare) return;
                if (value)
                {
                    BatchAddAnysisByType("ss", "_同比增长");
                }
                else
                {
                    BatchRemoveAnysisByType("ss");
                }
            }
        }
        /// <summary>
        /// Same gating as SameChecked, for type "ssr".
        /// </summary>
        public bool SameRateChecked
        {
            get
            {
                return sameRateChecked;
            }
            set
            {
                bool oldValue = sameRateChecked;
                sameRateChecked = value;
                if (oldValue == value || (indDict == null || indDict.Count == 0) || !isShowCompare) return;
                if (value)
                {
                    BatchAddAnysisByType("ssr", "_同比增长率");
                }
                else
                {
                    BatchRemoveAnysisByType("ssr");
                }
            }
        }
        /// <summary>
        /// Same gating as SameChecked, for type "sh".
        /// </summary>
        public bool HuanChecked
        {
            get
            {
                return huanChecked;
            }
            set
            {
                bool oldValue = huanChecked;
                huanChecked = value;
                if (oldValue == value || (indDict == null || indDict.Count == 0) || !isShowCompare) return;
                if (value)
                {
                    BatchAddAnysisByType("sh", "_环比增长");
                }
                else
                {
                    BatchRemoveAnysisByType("sh");
                }
            }
        }
        /// <summary>
        /// Same gating as SameChecked, for type "shr".
        /// </summary>
        public bool HuanRateChecked
        {
            get
            {
                return huanRateChecked;
            }
            set
            {
                bool oldValue = huanRateChecked;
                huanRateChecked = value;
                if (oldValue == value || (indDict == null || indDict.Count == 0) || !isShowCompare) return;
                if (value)
                {
                    BatchAddAnysisByType("shr", "_环比增长率");
                }
                else
                {
                    BatchRemoveAnysisByType("shr");
                }
            }
        }
        /// <summary>
        /// Same gating as SameChecked, for type "sb"; its values are measured against BaseDateTime.
        /// </summary>
        public bool BaseChecked
        {
            get
            {
                return baseChecked;
            }
            set
            {
                bool oldValue = baseChecked;
                baseChecked = value;
                if (oldValue == value || (indDict == null || indDict.Count == 0) || !isShowCompare) return;
                if (value)
                {
                    BatchAddAnysisByType("sb", "_定基比增长");
                }
                else
                {
                    BatchRemoveAnysisByType("sb");
                }
            }
        }
        /// <summary>
        /// Same gating as SameChecked, for type "sbr", also relative to BaseDateTime.
        /// </summary>
        public bool BaseRateChecked
        {
            get
            {
                return baseRateChecked;
            }
            set
            {
                bool oldValue = baseRateChecked;
                baseRateChecked = value;
                if (oldValue == value || (indDict == null || indDict.Count == 0) || !isShowCompare) return;
                if (value)
                {
                    BatchAddAnysisByType("sbr", "_定基比增长率");
                }
                else
                {
                    BatchRemoveAnysisByType("sbr");
                }
            }
        }
        /// <summary>
        /// Same gating as SameChecked, for type "s", which GetValue fills with a sum over
        /// reportDateList.
        /// </summary>
        public bool SumChecked
        {
            get
            {
                return sumChecked;
            }
            set
            {
                bool oldValue = sumChecked;
                sumChecked = value;
                if (oldValue == value || (indDict == null || indDict.Count == 0) || !isShowCompare) return;
                if (value)
                {
                    BatchAddAnysisByType("s", "_求和");
                }
                else
                {
                    BatchRemoveAnysisByType("s");
                }
            }
        }
        /// <summary>
        /// Same gating as SameChecked, for type "a", an average over reportDateList.
        /// </summary>
        public bool AvgChecked
        {
            get
            {
                return avgChecked;
            }
            set
            {
                bool oldValue = avgChecked;
                avgChecked = value;
                if (oldValue == value || (indDict == null || indDict.Count == 0) || !isShowCompare) return;
                if (value)
                {
                    BatchAddAnysisByType("a", "_平均");
                }
                else
                {
                    BatchRemoveAnysisByType("a");
                }
            }
        }
        /// <summary>
        /// Same gating as SameChecked, for type "r", read with BaseBlockName in the key.
        /// </summary>
        public bool RateChecked
        {
            get
            {
                return rateChecked;
            }
            set
            {
                bool oldValue = rateChecked;
                rateChecked = value;
                if (oldValue == value || (indDict == null || indDict.Count == 0) || !isShowCompare) return;
                if (value)
                {
                    BatchAddAnysisByType("r", "_占比");
                }
                else
                {
                    BatchRemoveAnysisByType("r");
                }
            }
        }
        /// <summary>
        /// Same gating as SameChecked, for type "ra", read with BaseBlockName in the key.
        /// </summary>
        public bool RankingChecked
        {
            get
            {
                return rankingChecked;
            }
            set
            {
                bool oldValue = rankingChecked;
                rankingChecked = value;
                if (oldValue == value || (indDict == null || indDict.Count == 0) || !isShowCompare) return;
                if (value)
                {
                    BatchAddAnysisByType("ra", "_排名");
                }
                else
                {
                    BatchRemoveAnysisByType("ra");
                }
            }
        }
        /// <summary>
        /// Second date passed to AnaysisConst.GetAnysisData for the "sb" and "sbr" types.
        /// </summary>
        public string BaseDateTime { get; set; }
        /// <summary>
        /// Appended, with "r" or "ra", to the data key for share and ranking values.
        /// </summary>
        public string BaseBlockName { get; set; }
        /// <summary>
        /// These four select which per-block columns exist (suffix s, a, r, ra). Where several are
        /// set, the single code used in multi-indicator mode takes the last checked suffix in the
        /// order s, a, r, ra.
        /// </summary>
        public bool BlockSumChecked { get; set; }
        public bool BlockAvgChecked { get; set; }
        public bool BlockRateChecked { get; set; }
        public bool BlockRankingChecked { get; set; }
        /// <summary>
        /// Same mode switch as StockList, counted from the new block list plus the current stocks.
        /// </summary>
        public List<Item> FilterItemList
        {
            get
            {
                return filterItemList;
            }
            set
            {
                filterItemList = value;
                if (filterItemList == null) filterItemList = new List<Item>();
                int newCount = 0;
                // Each enabled block option counts once per block, as in StockList.
                if (filterItemList.Count > 0 && isShowBlockCompare)
                {
                    if (BlockSumChecked) newCount += filterItemList.Count;
                    if (BlockAvgChecked) newCount += filterItemList.Count;
                    if (BlockRateChecked) newCount += filterItemList.Count;
                    if (BlockRankingChecked) newCount += filterItemList.Count;
                }
                // Stocks are added after the block check, so the count covers both even when block
                // compare is off.
                if (_stockList != null) newCount += _stockList.Count;
                listControlChart.IsMultiSelectd = newCount < 2;
                emChart.ChartType = newCount > 1 ? ChartType.BarHorizontal : ChartType.Line;
                if (listControlChart.IsMultiSelectd)
                {
                    if (filterItemList.Count == 0)
                    {
                        // With no blocks in multi-indicator mode, the table is reset only if it
                        // holds more than the dateTime column.
                        if (dt.Columns.Count > 1)
                        {
                            dt.Columns.Clear();
                            dt.Rows.Clear();
                            emChart.SeriesInfos.Clear();
                        }
                    }
                }
                else
                {
                    if (listControlChart.SelectedItemList.Count > 1)
                    {
                        listControlChart.SelectedItem = listControlChart.SelectedItemList[0];
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Appends new indicators to the list, skipping codes already present. Each new indicator
        /// gets a plain item, followed by one item per enabled analysis option when compare is
        /// shown. The plain item's unit comes from indUnitDict, the analysis items' unit from the
        /// indicatorUnitDict field.
        /// </summary>
        public void AddIndicator(List<IndicatorEntity> indList, Dictionary<string, string> indUnitStringDict, Dictionary<string, double> indUnitDict)
        {
            if (itemList == null) itemList = new List<Item>();
            if (addIndCodeDict == null) addIndCodeDict = new Dictionary<string, int>();
            if (indDict == null) indDict = new Dictionary<string, string>();
            bool isAdded = false;
            foreach (IndicatorEntity ind in indList)
            {
                // Duplicates in indList, or codes added earlier, are skipped, so calling again
                // with the same list adds nothing.
                if (addIndCodeDict.ContainsKey(ind.IndicatorCode)) continue;
                addIndCodeDict[ind.IndicatorCode] = 0;
                isAdded = true;
                string indName = FunctionHelper.GetIndicatorName(ind, indUnitStringDict);
                indDict[ind.IndicatorCode] = indName;
                // An empty Code marks the plain indicator item; the column key is then just the
                // indicator code.
                Item item = new Item { Name = ind.IndicatorCode, ItemText = indName, Item_Type = Item.ItemType.Text, Tag = indUnitDict[ind.IndicatorCode], Code = "" };
                itemList.Add(item);
                // Analysis items are placed directly after their indicator, so each indicator
                // forms a contiguous group starting with its plain item.
                if (IsShowCompare)
                {
                    if (SameChecked)
                    {
                        string ssName = indName + "_同比增长";
                        // Label example: indicator name N becomes "N_同比增长". UpdateIndicator later
                        // relies on the text before the first '_' being the name.
                        Item ssItem = CreateItem(ind.IndicatorCode, ssName, indicatorUnitDict[ind.IndicatorCode], "ss");
                        itemList.Add(ssItem);
                    }
                    if (SameRateChecked)
                    {
                        string ssrName = indName + "_同比增长率";
                        Item ssrItem = CreateItem(ind.IndicatorCode, ssrName, indicatorUnitDict[ind.IndicatorCode], "ssr");
                        itemList.Add(ssrItem);
                    }
                    if (HuanChecked)
                    {
                        string shName = indName + "_环比增长";
                        Item shItem = CreateItem(ind.IndicatorCode, shName, indicatorUnitDict[ind.IndicatorCode], "sh");
                        itemList.Add(shItem);
                    }
                    if (HuanRateChecked)
                    {
                        string shrName = indName + "_环比增长率";
                        Item shrItem = CreateItem(ind.IndicatorCode, shrName, indicatorUnitDict[ind.IndicatorCode], "shr");
                        itemList.Add(shrItem);
                    }
                    if (BaseChecked)
                    {
                        string sbName = indName + "_定基比增长";
                        Item sbItem = CreateItem(ind.IndicatorCode, sbName, indicatorUnitDict[ind.IndicatorCode], "sb");
                        itemList.Add(sbItem);
                    }
                    if (BaseRateChecked)
                    {
                        string sbrName = indName + "_定基比增长率";
                        Item sbrItem = CreateItem(ind.IndicatorCode, sbrName, indicatorUnitDict[ind.IndicatorCode], "sbr");
                        itemList.Add(sbrItem);
                    }
                    if (SumChecked)
                    {
                        string sName = indName + "_求和";
                        Item sItem = CreateItem(ind.IndicatorCode, sName, indicatorUnitDict[ind.IndicatorCode], "s");
                        itemList.Add(sItem);
                    }
                    if (AvgChecked)
                    {
                        string aName = indName + "_平均";
                        Item aItem = CreateItem(ind.IndicatorCode, aName, indicatorUnitDict[ind.IndicatorCode], "a");
                        itemList.Add(aItem);
                    }
                    if (RateChecked)
                    {
                        string rName = indName + "_占比";
                        Item rItem = CreateItem(ind.IndicatorCode, rName, indicatorUnitDict[ind.IndicatorCode], "r");
                        itemList.Add(rItem);
                    }
                    if (RankingChecked)
                    {
                        string raName = indName + "_排名";
                        Item raItem = CreateItem(ind.IndicatorCode, raName, indicatorUnitDict[ind.IndicatorCode], "ra");
                        itemList.Add(raItem);
                    }
                }
            }
            // Nothing new means the list control is left untouched.
            if (!isAdded) return;
            listControlChart.ItemList = itemList;
            // Guarantees a selection after the first add; an existing selection is kept.
            if (listControlChart.SelectedItem == null) listControlChart.SelectedItem = itemList[0];

        }
        /// <summary>
        /// A non-empty sortedIndicatorList ends the call with no change. Otherwise it deletes every
        /// item whose indicator code is in delIndList, plain and analysis alike, and relabels items
        /// whose code appears in updateUnitDict. Then it either resets the list (after deletes) or
        /// refreshes it and reloads the current selection.
        /// </summary>
        public void UpdateIndicator(List<string> delIndList, Dictionary<string, string> updateUnitDict, List<IndicatorEntity> sortedIndicatorList,
            Dictionary<string, IndicatorEntity> indicatorDict, Dictionary<string, double> indUnitDict)
        {
            if (sortedIndicatorList != null && sortedIndicatorList.Count > 0)
            {
                return;            
            }

            bool delSelected = false;
            bool isDel = false;
            if (delIndList != null && delIndList.Count > 0)
            {
                // Recorded before deleting so the selection can be moved once its item is gone.
                delSelected = delIndList.Contains(listControlChart.SelectedItem.Name);
                for (int i = 0; i < itemList.Count; i++)
                {
                    string code = itemList[i].Name;
                    if (!delIndList.Contains(code)) continue;
                    // Dropping the code from both dictionaries lets AddIndicator accept it again
                    // and keeps BatchAddAnysis from recreating it.
                    if (addIndCodeDict != null && addIndCodeDict.ContainsKey(code))
                        addIndCodeDict.Remove(code);
                    if (indDict != null && indDict.ContainsKey(code)) indDict.Remove(code);
                    // RemoveAt plus i-- keeps the index on the next unvisited item.
                    itemList.RemoveAt(i); i--;//删除指标
                    isDel = true;
                }

            }
            bool isRefreshUnit = false;
            if (updateUnitDict != null && updateUnitDict.Count > 0)
            {
                foreach (Item item in itemList)
                {
                    if (!updateUnitDict.ContainsKey(item.Name)) continue;

                    string indName = FunctionHelper.GetIndicatorName(indicatorDict[item.Name], updateUnitDict);
                    indDict[item.Name] = indName;
                    // Analysis items keep their suffix: "Old_同比增长" with new name N becomes
                    // "N_同比增长". The split drops empty parts, so doubled underscores collapse.
                    if (item.ItemText.Contains("_"))
                    {
                        var sArr = item.ItemText.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                        sArr[0] = indName;
                        item.ItemText = string.Join("_", sArr);
                    }
                    else
                    {
                        item.ItemText = indName;
                    }
                    // The unit divisor is refreshed along with the label so later GetValue results
                    // use the new scale.
                    item.Tag = indUnitDict[item.Name];//指标
                    isRefreshUnit = true;
                }
            }

            // After deletes, the list is reassigned; if the selected item was deleted, the first
            // remaining item is chosen, or null when none remain.
            if (isDel)
            {
                listControlChart.ItemList = itemList;
                if (delSelected)
                    listControlChart.SelectedItem = itemList.Count > 0 ? itemList[0] : null; ;

            }
            else
            {
                // A unit change alters cell values, so the selection handler is re-run to rebuild
                // rows for the current item.
                if (isRefreshUnit)
                {
                    listControlChart.Refresh();
                }
                 
                if (listControlChart.SelectedItem != null)
                    ListControlChart_SelectedItemChanged(listControlChart.SelectedItem);
            }
        }
        /// <summary>
        /// Rebuilds the table from scratch. If more than one list item is selected, each selected
        /// item becomes a column for one stock or block. Otherwise each stock and enabled block
        /// option becomes a column of the single selected indicator. The new series list and table
        /// are then handed to emChart and drawn on the UI thread. Errors are logged, not thrown.
        /// </summary>
        public void RefreshData(List<string> indCodeList, Dictionary<string, StockEntity> stockDict, Dictionary<string, double> indUnitDict)
        {
            try
            {
                // Stored first because GetValue and CreateAnysisItem read this field.
                indicatorUnitDict = indUnitDict;
                dt.Columns.Clear();
                dt.Rows.Clear();
                List<SeriesInfo> sInfoList = new List<SeriesInfo>();
                if (!dt.Columns.Contains("dateTime"))
                    dt.Columns.Add("dateTime", typeof(string));
                // Chooses the mode from the current selection count rather than from
                // IsMultiSelectd.
                bool isAdd = listControlChart.SelectedItemList != null && listControlChart.SelectedItemList.Count > 1;
                if (isAdd)
                {
                    string sCode = "";
                    if (_stockList.Count > 0) sCode = _stockList[0];
                    // Block compare overrides the stock. Example: block "B" with Sum and Rate
                    // checked gives "Br", since each later check overwrites the earlier one.
                    if (filterItemList != null && filterItemList.Count > 0 && isShowBlockCompare)
                    {
                        string blockCode = filterItemList[0].Name;
                        sCode = blockCode;
                        if (BlockSumChecked) sCode = blockCode + "s";
                        if (BlockAvgChecked) sCode = blockCode + "a";
                        if (BlockRateChecked) sCode = blockCode + "r";
                        if (BlockRankingChecked) sCode = blockCode + "ra";
                    }
                    listControlChart.SelectedItemList.ForEach(t =>
                    {
                    
                        string key = t.Name + t.Code; 
                        AddColumn(key, t.ItemText,sInfoList);
                        // The first selected item creates the rows, one per report date. Later
                        // items fill their new column row by row using the date in column 0.
                        if (dt.Rows.Count == 0) FillData(t);
                        else//填充数据列
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                string reportDate = dr[0].ToString();
                                // double.MinValue marks a missing value; such cells are left
                                // DBNull.
                                double value = GetValue(t.Name, sCode, reportDate, t.Code);
                                if (value != double.MinValue) dr[key] = value;
                            }
                        }
                    });
                }
                else
                {
                    // Stock columns are keyed by stock code and labelled with the stock name;
                    // stockDict must contain every code in StockList.
                    if (_stockList != null)
                    {
                        foreach (string stockCode in _stockList)
                        {
                            AddColumn(stockCode, stockDict[stockCode].StockName, sInfoList);

                        }

                        // Block columns are keyed Name plus suffix, matching the suffix parsing in
                        // GetValue; the label adds the option name in brackets.
                        if (filterItemList != null && isShowBlockCompare)
                        {
                            foreach (Item item in filterItemList)
                            {
                                if (BlockSumChecked)
                                {
                                    AddColumn(item.Name + "s", item.ItemText + "(" + "合计" + ")", sInfoList);
                                }
                                if (BlockAvgChecked)
                                {
                                    AddColumn(item.Name + "a", item.ItemText + "(" + "平均" + ")", sInfoList);
                                }
                                if (BlockRateChecked)
                                {
                                    AddColumn(item.Name + "r", item.ItemText + "(" + "占比" + ")", sInfoList);
                                }
                                if (BlockRankingChecked)
                                {
                                    AddColumn(item.Name + "ra", item.ItemText + "(" + "排名" + ")", sInfoList);
                                }
                            }
                        }
                    }
                    // FillData treats each column caption as the stock or block code here, so all
                    // columns show the same indicator.
                    if (listControlChart.SelectedItem != null)
                        FillData(listControlChart.SelectedItem);
                }
                emChart.SeriesInfos = sInfoList;
                emChart.DataTable = dt;
                // Invoke waits for the draw, so emChart is redrawn on ParentControl's thread
                // before this method returns.
                ParentControl.Invoke(new SetEmchartClient(DrawChart));
            } 
            catch (Exception exx)
            {
                LogUtility.LogTableMessage("财务纵比：" + exx.Message + exx.StackTrace);
            }
            
        }

        /// <summary>
        /// Adds a double column and a matching series only if the key is new, so repeated calls
        /// neither duplicate columns nor throw. The series type and the horizontal bar flag follow
        /// the stock count only, so block columns alone keep line series.
        /// </summary>
        private void AddColumn(string code,string name, List<SeriesInfo> sInfoList)
        {
            if (dt.Columns.Contains(code)) return;
            
            dt.Columns.Add(code, typeof(double));
            SeriesInfo seriesInfo = new SeriesInfo();
            seriesInfo.LegendName = name;
            seriesInfo.XAxisFiledName = "dateTime";
            seriesInfo.YAxisFiledName = code;
            seriesInfo.Visible = true;//可见
            seriesInfo.ChartType = _stockList != null && _stockList.Count > 1 ? ChartType.BarHorizon : ChartType.Line;//图表类型
            
            emChart.IsHorizontalBarVisible = _stockList != null && _stockList.Count > 1;
            sInfoList.Add(seriesInfo);
        }

        /// <summary>
        /// Removes columns whose caption is in the list, then series with the same YAxisFiledName,
        /// and redraws. The rows stay, so the remaining columns keep their values.
        /// </summary>
        public void DeleteStockCode(List<string> delCodeList)
        {
            try
            {
                if (delCodeList == null || delCodeList.Count == 0 || dt == null) return;

                // Index 0 is skipped so the dateTime column is never removed.
                for (int i = 1; i < dt.Columns.Count; i++)
                {
                    if (!delCodeList.Contains(dt.Columns[i].Caption)) continue;
                    dt.Columns.RemoveAt(i);
                    i--;
                }

                // The table may already be pruned when there is no series list; the redraw is
                // skipped in that case.
                if (emChart == null || emChart.SeriesInfos == null) return;
                for (int i = 0; i < emChart.SeriesInfos.Count; i++)
                {
                    if (!delCodeList.Contains(emChart.SeriesInfos[i].YAxisFiledName)) continue;
                    emChart.SeriesInfos.RemoveAt(i);
                    i--;
                }
                ParentControl.Invoke(new SetEmchartClient(DrawChart));
            }
            catch (Exception exx)
            {
                LogUtility.LogTableMessage("财务纵比：" + exx.Message + exx.StackTrace);
            }
           
        }

        /// <summary>
        /// Redraws with the current table and series without reloading any data.
        /// </summary>
        public void RefreshData()
        {
            if (ParentControl != null)
                ParentControl.Invoke(new SetEmchartClient(DrawChart));
        }

        #region 更改项目
        /// <summary>
        /// Rebuilds itemList with only plain items (empty or unknown Code), dropping every analysis
        /// type. Removed items are also taken out of the selection, and if the focused item went,
        /// focus moves to the one remaining selected item or to the first list item.
        /// </summary>
        private void BatchRemoveAnysis()
        {
            try
            {
                if (itemList == null || itemList.Count == 0) return;
                List<Item> itemTemp = new List<Item>();
                bool isSelected = false;
                foreach (Item item in itemList)
                {
                    // The ten cases are the analysis type codes set by the compare options;
                    // anything else counts as a plain item and is kept.
                    switch (item.Code)
                    {
                        case "ss":
                        case "ssr":
                        case "sh":
                        case "shr":
                        case "sb":
                        case "sbr":
                        case "s":
                        case "a":
                        case "r":
                        case "ra":
                            if (listControlChart.SelectedItemList.Contains(item))
                            {
                                if (listControlChart.SelectedItem == item) isSelected = true;
                                listControlChart.SelectedItemList.Remove(item);
                            }
                            break;
                        default:
                            itemTemp.Add(item);
                            break;
                    }
                }
                itemList = itemTemp;
                listControlChart.ItemList = itemList;

                // With several selected items left, the focus is not changed.
                if (isSelected)
                {

                    if (listControlChart.SelectedItemList.Count > 0)
                    {
                        if (listControlChart.SelectedItemList.Count == 1)
                            listControlChart.SelectedItem = listControlChart.SelectedItemList[0];
                        else
                        {
                        }
                    }
                    else
                    {
                        // itemList still holds every plain item here, so index 0 exists whenever
                        // indicators were added.
                        listControlChart.SelectedItem = itemList[0];
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as BatchRemoveAnysis but for one type code, editing itemList in place.
        /// </summary>
        private void BatchRemoveAnysisByType(string type)
        {
            try
            {
                if (itemList == null || itemList.Count == 0) return;
                bool isSelected = false;
                for (int i = 0; i < itemList.Count; i++)
                {
                    Item item = itemList[i];
                    // Only exact matches are removed, so type "s" does not touch "ss" or "sbr"
                    // items.
                    if (item.Code != type) continue;
                    if (listControlChart.SelectedItemList.Contains(item))
                    {
                        if (listControlChart.SelectedItem == item) isSelected = true;
                        listControlChart.SelectedItemList.Remove(item);
                    }
                    // Remove followed by i-- keeps the loop index aligned after the list shifts.
                    itemList.Remove(item);
                    i--;
                }

                listControlChart.ItemList = itemList;

                if (isSelected)
                {

                    if (listControlChart.SelectedItemList.Count > 0)
                    {
                        if (listControlChart.SelectedItemList.Count == 1)
                            listControlChart.SelectedItem = listControlChart.SelectedItemList[0];
                        else
                        {
                        }
                    }
                    else
                    {
                        listControlChart.SelectedItem = itemList[0];
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds itemList by walking indDict: each indicator's plain item followed by items for
        /// every enabled option. Existing Item objects are reused, so items that stay listed keep
        /// their object identity and remain in SelectedItemList.
        /// </summary>
        private void BatchAddAnysis()
        {
            if (indDict == null || indDict.Count == 0) return;
            List<Item> itemTemp = new List<Item>();

            foreach (string code in indDict.Keys)
            {
                // IsHasIndicator returns the first item with this code; groups start with their
                // plain item, so that is the plain one.
                Item indItem = IsHasIndicator(code);
                string indName = indDict[code];
                // If the plain item is missing, a new one is created with an empty type code.
                if (indItem == null) indItem = CreateItem(code, indName, indicatorUnitDict[code], "");
                itemTemp.Add(indItem);
                if (IsShowCompare)
                {
                    if (SameChecked)
                    {
                        Item ssItem = CreateAnysisItem(indName, code, "ss", "_同比增长");
                        itemTemp.Add(ssItem);
                    }
                    if (SameRateChecked)
                    {
                        Item ssrItem = CreateAnysisItem(indName, code, "ssr", "_同比增长率");
                        itemTemp.Add(ssrItem);
                    }
                    if (HuanChecked)
                    {
                        Item shItem = CreateAnysisItem(indName, code, "sh", "_环比增长");
                        itemTemp.Add(shItem);
                    }
                    if (HuanRateChecked)
                    {
                        Item shrItem = CreateAnysisItem(indName, code, "shr", "_环比增长率");
                        itemTemp.Add(shrItem);
                    }
                    if (BaseChecked)
                    {
                        Item sbItem = CreateAnysisItem(indName, code, "sb", "_定基比增长");
                        itemTemp.Add(sbItem);
                    }
                    if (BaseRateChecked)
                    {
                        Item sbrItem = CreateAnysisItem(indName, code, "sbr", "_定基比增长率");
                        itemTemp.Add(sbrItem);
                    }
                    if (SumChecked)
                    {
                        Item sItem = CreateAnysisItem(indName, code, "s", "_求和");
                        itemTemp.Add(sItem);
                    }
                    if (AvgChecked)
                    {
                        Item aItem = CreateAnysisItem(indName, code, "a", "_平均");
                        itemTemp.Add(aItem);
                    }
                    if (RateChecked)
                    {
                        Item rItem = CreateAnysisItem(indName, code, "r", "_占比");
                        itemTemp.Add(rItem);
                    }
                    if (RankingChecked)
                    {
                        Item raItem = CreateAnysisItem(indName, code, "ra", "_排名");
                        itemTemp.Add(raItem);
                    }
                }
            }
            itemList = itemTemp;
            listControlChart.ItemList = itemList;
        }

        /// <summary>
        /// For each indicator, finds its last item in itemList and inserts the new analysis item
        /// right after it. Example: [A, A_同比增长] plus type "sh" gives [A, A_同比增长, A_环比增长]. An
        /// indicator with no item in the list gets nothing.
        /// </summary>
        private void BatchAddAnysisByType(string type, string suffix)
        {
            try
            {
                foreach (string code in indDict.Keys)
                {
                    // Scanning from the end finds the group's last entry, so the new item goes
                    // after all existing items of that indicator.
                    for (int i = itemList.Count - 1; i >= 0; i--)
                    {
                        string sCode = itemList[i].Name;
                        if (sCode != code) continue;
                        Item item = CreateAnysisItem(indDict[code], code, type, suffix);
                        // Inserting behind index i leaves earlier indices unchanged; break stops
                        // after one insert per indicator.
                        itemList.Insert(i + 1, item);
                        break;
                    }
                }
                listControlChart.ItemList = itemList;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the existing item for this indicator and type if there is one, otherwise a new
        /// item labelled text + suffix. A reused item keeps its old label.
        /// </summary>
        private Item CreateAnysisItem(string text, string indicatorCode, string type, string suffix)
        {
            string str = text + suffix;
            Item ai = IsHasAnysis(indicatorCode, type);
            if (ai == null)
                ai = CreateItem(indicatorCode, str, indicatorUnitDict[indicatorCode], type);
            return ai;
        }
        /// <summary>
        /// Tag carries the unit divisor and Code the type, which GetValue and the column keys read
        /// later.
        /// </summary>
        private Item CreateItem(string indicatorCode, string text, double indicatorUnit, string type)
        {
            return new Item() { Name = indicatorCode, ItemText = text, Item_Type = Item.ItemType.Text, Tag = indicatorUnit, Code = type };
        }

        /// <summary>
        /// First item matching both indicator code and type code, or null.
        /// </summary>
        private Item IsHasAnysis(string indicatorCode, string type)
        {
            foreach (Item item in itemList)
            {
                if (item.Name != indicatorCode || item.Code != type) continue;
                return item;//已存在
            }
            return null;
        }
        /// <summary>
        /// First item with this indicator code regardless of type, or null.
        /// </summary>
        private Item IsHasIndicator(string indicatorCode)
        {
            foreach (Item item in itemList)
            {
                if (item.Name != indicatorCode) continue;
                return item;//已存在
            }
            return null;
        }
        #endregion

        #region 事件
        /// <summary>
        /// Shows or hides the chart title. Applying the text box value redraws when checked; when
        /// unchecked that handler does nothing, so the redraw happens here.
        /// </summary>
        private void CheckBoxChart_CheckBoxCheckedChanged(string id, bool isChecked)
        {
            emChart.ChartTitle.IsVisible = isChecked;

            TextBoxChart_TextBoxValueChanged(id, "");
            if (!isChecked)
                ParentControl.Invoke(new SetEmchartClient(DrawChart));
        }
        private void VSplit_GuideMouseDown(Point location)
        {
            vSplit.CancelDrapSplit();//引导线拖动时，取消竖向分割条的拖动效果
        }
        /// <summary>
        /// Ticking an item cancels any vertical split drag still in progress.
        /// </summary>
        private void ListControlChart_CheckedChanged(Item item)
        {
            vSplit.CancelDrapSplit();
        }
        /// <summary>
        /// Keeps columns in step with items the list reports as added to or removed from the
        /// selection in multi-indicator mode. Each item's column key is Name + Code, and values are
        /// read for the single stock or block code. Added columns are filled for the existing rows.
        /// Removed columns and their series are dropped, then the chart is redrawn.
        /// </summary>
        private void ListControlChart_AddOrRemoveItem(List<Item> itemList, ListControlChart.OperateType operateType)
        {
            try
            {
                List<SeriesInfo> seriesList = emChart.SeriesInfos;
                string sCode = "";
                // Same code choice as in RefreshData: first stock, replaced by the first block
                // plus its last checked suffix.
                if (_stockList.Count > 0) sCode = _stockList[0];
                if (filterItemList != null && filterItemList.Count > 0 && isShowBlockCompare)
                {
                    string blockCode = filterItemList[0].Name;
                    sCode = blockCode;
                    if (BlockSumChecked) sCode = blockCode + "s";
                    if (BlockAvgChecked) sCode = blockCode + "a";
                    if (BlockRateChecked) sCode = blockCode + "r";
                    if (BlockRankingChecked) sCode = blockCode + "ra";
                }
               
                switch (operateType)
                {
                     
                    // Existing keys are skipped. With no rows yet, the new column stays empty
                    // until the next FillData.
                    case ListControlChart.OperateType.Add:
                        foreach (Item item in itemList)
                        {
                            string key = item.Name + item.Code;
                            if (dt.Columns.Contains(key)) continue;
                            AddColumn(key, item.ItemText, seriesList);
                            foreach (DataRow dr in dt.Rows)
                            {
                                string reportDate = dr[0].ToString();
                                double value = GetValue(item.Name, sCode, reportDate, item.Code);
                                if (value != double.MinValue) dr[key] = value;
                            }
                        }
                        break;
                    // Columns are matched by key, but series are matched by legend text, so the
                    // series label must still equal the item's ItemText.
                    case ListControlChart.OperateType.Remove:
                        foreach (Item item in itemList)
                        {
                            string key = item.Name + item.Code;
                            for (int i = 1; i < dt.Columns.Count; i++)
                            {
                                if (dt.Columns[i].ColumnName != key) continue;
                                dt.Columns.RemoveAt(i);
                                i--;
                            }
                            for (int i = 0; i < seriesList.Count; i++)
                            {
                                if (seriesList[i].LegendName != item.ItemText) continue;
                                seriesList.RemoveAt(i);
                            }
                        }
                        break;
                }
                // Reassigning makes emChart pick up the edited series list and table before the
                // redraw.
                emChart.SeriesInfos = seriesList;
                emChart.DataTable = dt;
                ParentControl.Invoke(new SetEmchartClient(DrawChart));
            }
            catch (Exception exx)
            {
                LogUtility.LogTableMessage("财务纵比：" + exx.Message + exx.StackTrace);
            }
        }
       
        /// <summary>
        /// Reloads rows when the focused list item changes. In multi-indicator mode the table is
        /// cut back to dateTime plus one column, and that column and its series are renamed to the
        /// new item's key, or everything is cleared when item is null. In single-indicator mode the
        /// stock columns stay and only rows are rebuilt.
        /// </summary>
        private void ListControlChart_SelectedItemChanged(Item item)
        {
            try
            {
                // No columns means RefreshData has not built the table yet, so there is nothing to
                // refill.
                if (dt.Columns.Count == 0)
                {
                    return;
                }

                if (listControlChart.IsMultiSelectd)
                {
                    if (item == null)
                    {
                        dt.Columns.Clear();
                        emChart.SeriesInfos.Clear();
                    }
                    else
                    {
                        // Two columns means dateTime plus one data column, and one series to
                        // match; extra ones are trimmed from the end.
                        int miss = 2;
                        while (dt.Columns.Count > miss)
                        {
                            dt.Columns.RemoveAt(dt.Columns.Count - 1);
                        }
                        while (emChart.SeriesInfos.Count > (miss-1))
                        {
                            emChart.SeriesInfos.RemoveAt(emChart.SeriesInfos.Count - 1);
                        }
                        // Renaming rather than recreating keeps the existing series object
                        // pointing at the column under its new key.
                        if (dt.Columns.Count > 1) dt.Columns[1].ColumnName = item.Name + item.Code;
                        if (emChart.SeriesInfos.Count >0)
                        {
                            emChart.SeriesInfos[0].LegendName=item.ItemText;
                            emChart.SeriesInfos[0].YAxisFiledName= item.Name+item.Code;
                        }

                    }
                }
                // Rows are always rebuilt from the current SelectedItem, which may differ from the
                // item argument when it is null.
                dt.Rows.Clear();
                if (listControlChart.SelectedItem != null)
                {

                    FillData(listControlChart.SelectedItem);
                }
                ParentControl.Invoke(new SetEmchartClient(DrawChart));
            }
            catch (Exception exx)
            {
                LogUtility.LogTableMessage("财务纵比：" + exx.Message + exx.StackTrace);
            }
        }

        /// <summary>
        /// Appends one row per report date, in sorted order, and fills columns 1..n with values of
        /// the given item's indicator and type. In multi-indicator mode every column reads the
        /// single stock or block code; otherwise each column reads the code in its caption.
        /// </summary>
        private void FillData(Item item)
        {
            string indicatorCode = item.Name;
            string typeString = item.Code;

            // Sorts the shared list in place, so later readers such as GetSumOrAvg see the sorted
            // order.
            reportDateList.Sort();
            foreach (string date in reportDateList)
            {
                DataRow dr = dt.NewRow();
                dr[0] = date;
                for (int i = 1; i < dt.Columns.Count; i++)
                {
                    string sCode = dt.Columns[i].Caption;//这里因为 设置的是股票代码，所以用到了 Caption
                    // The single code is recomputed for every cell; it is the first stock,
                    // replaced by the first block plus its last checked suffix when block compare
                    // is on.
                    if (listControlChart.IsMultiSelectd)
                    {
                        if (_stockList.Count > 0) sCode = _stockList[0];
                        if (filterItemList != null && filterItemList.Count > 0 && isShowBlockCompare)
                        {
                            string blockCode = filterItemList[0].Name;
                            sCode = blockCode;
                            if (BlockSumChecked) sCode = blockCode + "s";
                            if (BlockAvgChecked) sCode = blockCode + "a";
                            if (BlockRateChecked) sCode = blockCode + "r";
                            if (BlockRankingChecked) sCode = blockCode + "ra";
                        }
                    }
                    double data = GetValue(indicatorCode, sCode, date, typeString);
                    // Missing values leave the cell DBNull instead of writing double.MinValue.
                    if (data != double.MinValue) dr[i] = data;
                }
                dt.Rows.Add(dr);
            }
        }
        /// <summary>
        /// Returns one cell value, or double.MinValue when none is found. A code ending in ra, r, s
        /// or a is treated as a block key with that suffix stripped. The key is code + date +
        /// indicator. Plain types read DoubleDataDict, and analysis types call AnaysisConst or read
        /// share/ranking keys. The result is divided by the unit and rounded when user formatting
        /// is on.
        /// </summary>
        private double GetValue(string indCode, string stockCode, string reportDate, string type)
        {
            // double.MinValue is the not-found marker every caller tests before writing a cell.
            double value = double.MinValue;
            bool isBlock = false;
            string blockType = "";
            string sCode = stockCode;
            // "ra" is tested before "a" because a ranking key also ends in "a" and would otherwise
            // be read as an average key.
            if (stockCode.EndsWith("ra"))
            {
                isBlock = true;
                blockType = "ra";
                sCode = stockCode.Replace(blockType, "");
            }
            else if(stockCode.EndsWith("r"))
            {
                isBlock = true;
                blockType = "r";
                sCode = stockCode.Replace(blockType, "");
            }
            else if (stockCode.EndsWith("s"))
            {
                isBlock = true;
                blockType = "s";
                sCode = stockCode.Replace(blockType, "");
            }
            else if (stockCode.EndsWith("a"))
            {
                isBlock = true;
                blockType = "a";
                sCode = stockCode.Replace(blockType, "");
            }
            // Example: block B with Sum gives stockCode "Bs", so sCode is "B" and the key is "B" +
            // date + indicator, with "s" added back for the block lookups.
            string strKey = sCode  + reportDate + indCode ;
            // Indicators without a unit entry use 1, which the scaling step treats as no scaling.
            double unit = indicatorUnitDict != null && indicatorUnitDict.ContainsKey(indCode) ? indicatorUnitDict[indCode] : 1;
            // Plain type: a stock reads key directly; a block reads key + block suffix.
            if (string.IsNullOrEmpty(type))
            {
                string strTemp = strKey;
                if (isBlock) strTemp = strKey + blockType;
                if (IndicatorTableDataCore.DoubleDataDict.ContainsKey(strTemp))
                    value = IndicatorTableDataCore.DoubleDataDict[strTemp];
            }
            else
            {
                double unitDefault;
                // The growth cases take GetAnysisData's return value. The matching rate cases
                // ("ssr", "shr", "sbr") take its out parameter and ignore the return. Blocks
                // instead read a precomputed value via GetAnysisDataForBlock with a one- or
                // two-letter tag.
                switch (type)
                {
                    // Year-on-year growth compares reportDate with the date that GetSameDateTime
                    // derives from it.
                    case "ss":
                        if (isBlock)
                            value = AnaysisConst.GetAnysisDataForBlock(strKey + blockType, "s");//同比增长
                        else
                            value = AnaysisConst.GetAnysisData(reportDate, AnaysisConst.GetSameDateTime(reportDate), indCode, stockCode, out unitDefault);//同比增长
                        break;
                    case "ssr":
                        if (isBlock)
                            value = AnaysisConst.GetAnysisDataForBlock(strKey + blockType, "sr");//同比增长率
                        else
                            AnaysisConst.GetAnysisData(reportDate, AnaysisConst.GetSameDateTime(reportDate), indCode, stockCode, out value);//同比增长率
                        break;
                    // Period-on-period growth uses GetHuanDateTime for the comparison date.
                    case "sh":
                        if (isBlock)
                            value = AnaysisConst.GetAnysisDataForBlock(strKey + blockType, "h");//环比增长
                        else
                            value = AnaysisConst.GetAnysisData(reportDate, AnaysisConst.GetHuanDateTime(reportDate), indCode, stockCode, out unitDefault);//环比增长
                        break;
                    case "shr":
                        if (isBlock)
                            value = AnaysisConst.GetAnysisDataForBlock(strKey + blockType, "hr");//环比增长率
                        else
                            AnaysisConst.GetAnysisData(reportDate, AnaysisConst.GetHuanDateTime(reportDate), indCode, stockCode, out value);//环比增长率
                        break;
                    // Fixed-base growth compares each date with BaseDateTime, which must be set
                    // before these types are shown.
                    case "sb":
                        if (isBlock)
                            value = AnaysisConst.GetAnysisDataForBlock(strKey + blockType, "b");//定基比增长
                        else
                            value = AnaysisConst.GetAnysisData(reportDate, BaseDateTime, indCode, stockCode, out unitDefault);//定基比增长
                        break;
                    case "sbr":
                        if (isBlock)
                            value = AnaysisConst.GetAnysisDataForBlock(strKey + blockType, "br");//定基比增长率
                        else
                            AnaysisConst.GetAnysisData(reportDate, BaseDateTime, indCode, stockCode, out value);//定基比增长率
                        break;
                    // Sum and average span all report dates, so every row of that column gets the
                    // same value; the unstripped stockCode is passed on.
                    case "s":
                        value = AnaysisConst.GetSumOrAvg(indCode, stockCode, false, reportDateList);//求和
                        break;
                    case "a":
                        value = AnaysisConst.GetSumOrAvg(indCode, stockCode, true, reportDateList);//平均
                        break;
                    // Share and ranking read precomputed entries keyed with BaseBlockName; the
                    // stockCode suffix is not added.
                    case "r":
                        string strTemp = strKey + BaseBlockName + "r";
                        if (IndicatorTableDataCore.DoubleDataDict.ContainsKey(strTemp))
                            value = IndicatorTableDataCore.DoubleDataDict[strTemp];
                        break;
                    case "ra":
                        string strTemp2 = strKey + BaseBlockName + "ra";
                        if (IndicatorTableDataCore.DoubleDataDict.ContainsKey(strTemp2))
                            value = IndicatorTableDataCore.DoubleDataDict[strTemp2];
                        break;
                    default:
                        break;
                }


            }
            if (value != double.MinValue)
            {
                double result = value;
                // Growth rates ("ssr", "shr", "sbr"), shares and rankings are not amounts, so they
                // skip unit scaling. A unit
                // of 0 or 1 is also skipped, which avoids dividing by zero. Example: with unit
                // 10000, a value of 1500000 becomes 150.
                if ((unit == 1 || unit == 0) ||
                    ((type == "ssr") || (type == "shr")) || (type == "sbr") ||
                    (type == "r") || (type == "ra") ||
                    (string.IsNullOrEmpty(type) && (blockType == "r" || blockType == "ra")))
                {
                    result = value;
                }
                else
                {
                    result = value / unit;
                }
                // WeiShu gives the decimal places; zero or negative leaves the value unrounded.
                // Example: WeiShu 2 turns 150.456 into 150.46.
                double temp = result;
                if (DataCore.CreateInstance().IsUserFormatString)
                {
                    int miss = DataCore.CreateInstance().WeiShu;
                    if (miss > 0)
                    {
                        temp = Math.Round(result, miss);
                    }
                }
                value = temp;
            }

            return value;
        }
        /// <summary>
        /// Acts only while the title checkbox is ticked: it copies the text box into the chart
        /// title, shows it, fixes its font scale and redraws. Unticked changes are ignored until
        /// the box is ticked again.
        /// </summary>
        private void TextBoxChart_TextBoxValueChanged(string id, string value)
        {
            if (checkBoxChart.IsChecked)
            {
                if (emChart != null && emChart.ChartTitle != null && textBoxChart != null)
                    emChart.ChartTitle.Text = textBoxChart.Text;
                emChart.ChartTitle.IsVisible = true;
                emChart.ChartTitle.FontSpec.IgnoreScale = true;
                ParentControl.Invoke(new SetEmchartClient(DrawChart));
            }
        }
        #endregion

        #region 继承
        /// <summary>
        /// While the vertical bar is held, the new split position becomes leftWidth and the layout
        /// is redone. A result of zero or less leaves the width unchanged.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            try
            {
                if (!vSplit.IsMouseDown) return;
                ParentControl.Cursor = Cursors.SizeWE;
                int x = vSplit.DrapSplit(e.X, leftWidth);
                if (x <= 0) return;
                leftWidth = x;//向右拖动
                SetClient();
            }
            catch (Exception exx)
            {

                LogUtility.LogTableMessage("财务纵比：" + exx.Message + exx.StackTrace);
            }
        }

        /// <summary>
        /// Any release ends the split drag and restores the cursor, even if no drag was active.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            ParentControl.Cursor = Cursors.Default;
            vSplit.CancelDrapSplit();
        }
        /// <summary>
        /// Every resize recomputes the full layout.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetClient();
        }
        /// <summary>
        /// Lays out the parts top to bottom and left to right: the split bar at the top, emChart
        /// below it with width leftWidth, vSplit just right of emChart, then the list, and under
        /// the list the checkbox and title text box. Each later rectangle is measured from the one
        /// before, so the order matters.
        /// </summary>
        private void SetClient()
        {
            try
            {
                // The first positive width gives the chart everything except rightWidth; later
                // resizes keep the dragged leftWidth.
                if (isFirst)
                {
                    if (Width > 0)
                    {
                        isFirst = false;
                        leftWidth = Width - rightWidth;
                    }
                }
                // Keeps at least 50 pixels for the chart and 50 for the right side. The upper
                // clamp runs last, so with Width 80 leftWidth ends at 30.
                if (leftWidth < 50) leftWidth = 50;
                if (leftWidth > Width - 50 && Width > 0)//日期列过多
                    leftWidth = Width - 50;
                int miss = DPIHelper.Instance.GetDPIValue(1);
                // The top split bar is 5 DPI-scaled pixels tall, one pixel below the top, and zero
                // height when the control is collapsed.
                hSplit.ClientRectangle = new Rectangle(Left, Top + miss, Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(5) : 0);
                // Invoke is synchronous, so emChart has its new bounds before vSplit is positioned
                // from them.
                if (ParentControl != null) ParentControl.Invoke(new SetEmchartClient(SetEmChartClient));
                if (emChart != null)
                    vSplit.ClientRectangle = new Rectangle(this.emChart.Right + 1, this.emChart.Top, DPIHelper.Instance.GetDPIValue(5), this.emChart.Height + 4);

                int listItemHeight = DPIHelper.Instance.GetDPIValue(30);
                // The list fills the space right of vSplit and leaves a 30-pixel strip at the
                // bottom for the title row.
                listControlChart.ClientRectangle = new Rectangle(vSplit.Right + 1, vSplit.Top, this.Right - vSplit.Right, vSplit.Height - listItemHeight);


                // The checkbox is 80 scaled pixels wide under the list; the text box takes the
                // rest of the row minus an 8-pixel margin.
                checkBoxChart.ClientRectangle = new Rectangle(listControlChart.Left + 4, listControlChart.Bottom + 1, DPIHelper.Instance.GetDPIValue(80), Height > 0 ? listItemHeight : 0);
                textBoxChart.ClientRectangle = new Rectangle(checkBoxChart.Right, checkBoxChart.Top + 2, this.Right - checkBoxChart.Right - 8, DPIHelper.Instance.GetDPIValue(23));

                this.InvalidateAll();
            }
            catch (Exception exx)
            {

                LogUtility.LogTableMessage("财务纵比：" + exx.Message + exx.StackTrace);
            }
        }
        /// <summary>
        /// Places emChart under the top split bar with width leftWidth, and hides it when the
        /// control has no height so it does not cover the parent.
        /// </summary>
        private void SetEmChartClient()
        {
            emChart.Visible = Height > 0;
            emChart.Location = new Point(this.Left, hSplit.Bottom + 1);
            emChart.Size = new Size(leftWidth, Height > 0 ? this.Height - hSplit.Height - 4 : 0);
        }
        /// <summary>
        /// Zero size keeps the newly added control invisible until the first layout.
        /// </summary>
        private void SetSize()
        { 
            emChart.Size = new Size(0, 0); 
        }
        /// <summary>
        /// Removes emChart from the parent's controls, since it was added there directly, then
        /// drops references to the data and dictionaries. The instance should not be used
        /// afterwards.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (emChart != null && emChart != null)
            {
                emChart.Visible = false;
                if (ParentControl != null) ParentControl.Controls.Remove(emChart);
            }
            emChart = null;
            itemList = null;
            dt = null;
            addIndCodeDict = null;
            indDict = null;
        }
        #endregion
    }
}
