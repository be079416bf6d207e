/*
 * Loads the indicator and region trees of the local debt browser into a chart container with nine
 * panels, then asks for the matching series data. SetLocalDebtTreeData is the entry point. It
 * drops repeat calls, works out default start and end months from the first indicator that has
 * parameters, and clears the cached tables and packets. It then builds a two-branch tree, renames
 * legends of series already drawn, and calls SetCrossTreeNode, which gives each panel's chart set
 * its tree and applies the cross settings in a fixed panel order. Last, it sends the data requests
 * in groups of five indicators. State shared across calls includes lastDateTime, lastIndCount and
 * lastAreaConut, the request ids guarded by lockQuoteList, the cross tables guarded by
 * lockCrossDataDic, quoteList, table and setEnableThread.
 */
using CalveTor.Data.Define;
using static CalveTor.Data.Define.CommonEnumerators;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using QuateMex;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Xml.Serialization;
using EmChart.ChartControl;
using CalveTor.UI.Module.Analysis;
using CalveTor.Data.DataPacket;
using CalveTor.Global;
using EmBlockMag;

namespace CalveTor.UI.ChartModel
{
    public partial class MacroChartContainter : ChartBase
    {
        /// <summary>
        /// 十字线板块设置后处理相关缓存数据
        /// </summary>
        /// <param name="rootNodes">指标树型</param>
        /// <param name="nRoots">地区树型</param>
        private void SetCrossTreeNode(List<Node> rootNodes, List<Node> nRoots)
        {
            // When loading a template, the nine per-panel cross series lists are first made to
            // exist and emptied, and then refilled from the template's checked ids; otherwise the
            // default set infos get fresh empty cross lists and no ids are checked.
            if (isTemplate)
            {
                //图表的加载，如果是加载模板处理逻辑
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.Main] == null) chartManger.CrossPnelSeriesInfoDict[PanelLoc.Main] = new List<SeriesInfo>();
                // Any panel entry that is null gets a new list, so the Count checks and Clear
                // calls below never see a null.
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.UpPanel] == null) chartManger.CrossPnelSeriesInfoDict[PanelLoc.UpPanel] = new List<SeriesInfo>();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.DownPanel] == null) chartManger.CrossPnelSeriesInfoDict[PanelLoc.DownPanel] = new List<SeriesInfo>();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.Left] == null) chartManger.CrossPnelSeriesInfoDict[PanelLoc.Left] = new List<SeriesInfo>();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.Right] == null) chartManger.CrossPnelSeriesInfoDict[PanelLoc.Right] = new List<SeriesInfo>();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.LeftTop] == null) chartManger.CrossPnelSeriesInfoDict[PanelLoc.LeftTop] = new List<SeriesInfo>();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.RightTop] == null) chartManger.CrossPnelSeriesInfoDict[PanelLoc.RightTop] = new List<SeriesInfo>();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.LeftBottom] == null) chartManger.CrossPnelSeriesInfoDict[PanelLoc.LeftBottom] = new List<SeriesInfo>();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.RightBottom] == null) chartManger.CrossPnelSeriesInfoDict[PanelLoc.RightBottom] = new List<SeriesInfo>();
                // A list that is not empty is cleared, so every panel starts the template load
                // with no cross series.
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.Main].Count > 0) chartManger.CrossPnelSeriesInfoDict[PanelLoc.Main].Clear();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.UpPanel].Count > 0) chartManger.CrossPnelSeriesInfoDict[PanelLoc.UpPanel].Clear();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.DownPanel].Count > 0) chartManger.CrossPnelSeriesInfoDict[PanelLoc.DownPanel].Clear();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.Left].Count > 0) chartManger.CrossPnelSeriesInfoDict[PanelLoc.Left].Clear();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.Right].Count > 0) chartManger.CrossPnelSeriesInfoDict[PanelLoc.Right].Clear();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.LeftTop].Count > 0) chartManger.CrossPnelSeriesInfoDict[PanelLoc.LeftTop].Clear();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.RightTop].Count > 0) chartManger.CrossPnelSeriesInfoDict[PanelLoc.RightTop].Clear();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.LeftBottom].Count > 0) chartManger.CrossPnelSeriesInfoDict[PanelLoc.LeftBottom].Clear();
                if (chartManger.CrossPnelSeriesInfoDict[PanelLoc.RightBottom].Count > 0) chartManger.CrossPnelSeriesInfoDict[PanelLoc.RightBottom].Clear();

                // Each panel's chart set gets lists built by its own copyNodeList calls instead of
                // sharing rootNodes and nRoots, plus that panel's checked cross ids from the
                // template.
                singleChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots),
                    getTemplateCheckCorssIdList(PanelLoc.Main));
                upChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots),
                    getTemplateCheckCorssIdList(PanelLoc.UpPanel));
                downChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots),
                    getTemplateCheckCorssIdList(PanelLoc.DownPanel));
                leftChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots),
                    getTemplateCheckCorssIdList(PanelLoc.Left));
                rightChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots),
                    getTemplateCheckCorssIdList(PanelLoc.Right));
                upLeftChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots),
                    getTemplateCheckCorssIdList(PanelLoc.LeftTop));
                upRightChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots),
                    getTemplateCheckCorssIdList(PanelLoc.RightTop));
                downLeftChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots),
                    getTemplateCheckCorssIdList(PanelLoc.LeftBottom));
                downRightChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots),
                    getTemplateCheckCorssIdList(PanelLoc.RightBottom));
            }
            else
            {
                //图表初始化加载逻辑
                macroDefalutData.ChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                // Each of the nine default set infos gets a new empty CrossInfoList, matching the
                // emptied template lists in the other branch.
                macroDefalutData.UpChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                macroDefalutData.DownChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                macroDefalutData.LeftChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                macroDefalutData.RightChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                macroDefalutData.UpLeftChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                macroDefalutData.UpRightChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                macroDefalutData.DownLeftChartSetInfo.CrossInfoList = new List<SeriesInfo>();
                macroDefalutData.DownRightChartSetInfo.CrossInfoList = new List<SeriesInfo>();

                // A null third argument means no cross ids are passed as checked on a fresh load.
                singleChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots), null);
                upChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots), null);
                downChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots), null);
                leftChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots), null);
                rightChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots), null);
                upLeftChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots), null);
                upRightChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots), null);
                downLeftChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots), null);
                downRightChartSet.SetCrossTreeSource(copyNodeList(rootNodes), copyNodeList(nRoots), null);
            }

            // Runs only after every chart set has its tree source. Each call pairs one pane with
            // the same panel's cross list, chart set, default set info and custom colors, keyed by
            // the matching PanelLoc.
            SetSingleGraphCross(chartManger.MainPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.Main],
                singleChartSet, macroDefalutData.ChartSetInfo, chartManger.CustomerColors, PanelLoc.Main);

            SetSingleGraphCross(chartManger.UpGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.UpPanel],
                upChartSet, macroDefalutData.UpChartSetInfo, chartManger.CustomerUpColors, PanelLoc.UpPanel);

            SetSingleGraphCross(chartManger.DownGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.DownPanel],
                downChartSet, macroDefalutData.DownChartSetInfo, chartManger.CustomerDownColors, PanelLoc.DownPanel);


            SetSingleGraphCross(chartManger.LeftGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.Left],
                leftChartSet, macroDefalutData.LeftChartSetInfo, chartManger.CustomerLeftColors, PanelLoc.Left);

            SetSingleGraphCross(chartManger.RightGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.Right],
                rightChartSet, macroDefalutData.RightChartSetInfo, chartManger.CustomerRightColors, PanelLoc.Right);

            SetSingleGraphCross(chartManger.UpLeftGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.LeftTop],
                upLeftChartSet, macroDefalutData.UpLeftChartSetInfo, chartManger.CustomerUpLeftColors, PanelLoc.LeftTop);

            SetSingleGraphCross(chartManger.UpRightGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.RightTop],
                upRightChartSet, macroDefalutData.UpRightChartSetInfo, chartManger.CustomerUpRightColors, PanelLoc.RightTop);

            SetSingleGraphCross(chartManger.DownLeftGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.LeftBottom],
                downLeftChartSet, macroDefalutData.DownLeftChartSetInfo, chartManger.CustomerDownLeftColors, PanelLoc.LeftBottom);

            SetSingleGraphCross(chartManger.DownRightGraphPane, chartManger.CrossPnelSeriesInfoDict[PanelLoc.RightBottom],
                downRightChartSet, macroDefalutData.DownRightChartSetInfo, chartManger.CustomerDownRightColors, PanelLoc.RightBottom);
        }

        /// <summary>
        /// 设置地方债务 指标和地区树形数据
        /// </summary>
        /// <param name="indNodeList"></param>
        /// <param name="areaNodeList"></param>
        public void SetLocalDebtTreeData(List<Node> indNodeList, List<Node> areaNodeList)
        {
            // A null or empty list on either side leaves the chart unchanged.
            if (indNodeList == null || areaNodeList == null || indNodeList.Count == 0 || areaNodeList.Count == 0)
                return;

            //短时间内重复相同数量的数据加载请求则不重复加载数据
            if ((DateTime.Now - lastDateTime).TotalMilliseconds < 300)
                if (indNodeList.Count == lastIndCount && areaNodeList.Count == lastAreaConut)
                {
                    // A repeat call within 300 ms with the same two counts is dropped, and the
                    // timestamp moves forward. For example, calls at 0, 200 and 400 ms with equal
                    // counts load only once, because each drop resets the window.
                    lastDateTime = DateTime.Now;
                    return;
                }
            // Any exception in the rebuild is only logged; the enable thread at the end still
            // starts.
            try
            {
                // Turns off the container and all nine chart sets while the trees and requests are
                // rebuilt.
                Enable = false;
                this.singleChartSet.SetEnable(false);
                this.upChartSet.SetEnable(false);
                this.downChartSet.SetEnable(false);
                this.leftChartSet.SetEnable(false);
                this.rightChartSet.SetEnable(false);
                this.upLeftChartSet.SetEnable(false);
                this.upRightChartSet.SetEnable(false);
                this.downLeftChartSet.SetEnable(false);
                this.downRightChartSet.SetEnable(false);

                // The counts and time are saved before any work is done, so the debounce check
                // above compares against this call even if a later step throws.
                lastIndCount = indNodeList.Count;
                lastAreaConut = areaNodeList.Count;

                lastDateTime = DateTime.Now;

                // Caps the lists at maxIndCount and maxAreaCount by keeping the leading nodes;
                // GetRange(0, n) keeps the first n in their given order.
                List<Node> countryNodeList = indNodeList.Count > maxIndCount ? indNodeList.GetRange(0, maxIndCount) : indNodeList;
                List<Node> areaList = areaNodeList.Count > maxAreaCount ? areaNodeList.GetRange(0, maxAreaCount) : areaNodeList;

                //得到时间参数开始时间和结束时间
                foreach (Node nd in countryNodeList)
                {
                    // Looks up each indicator by its OtherId to read its parameter defaults.
                    IndicatorEntity indc = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(nd.OtherId, false);
                    if (indc != null)
                    {
                        // Only the first indicator that has a parameter list sets the default
                        // times; the break below ends the outer loop after it.
                        if (indc.ParaInfoList != null && indc.ParaInfoList.Count > 0)
                        {
                            foreach (ParamterObject p in indc.ParaInfoList)
                            {
                                // sTime stays unset unless the default value has one of the known
                                // forms: M or BM followed by a month count, or N for the latest
                                // month.
                                string sTime = "";
                                int m = 0;
                                DateTime t = System.DateTime.Now;
                                // For example, a default of M3 has the M removed to give 3, and
                                // GetBeforeNMonth(3) plus "-01" gives the first day of that month.
                                // Replace removes every M, not only the leading one.
                                string s = p.DefaultValue.ToString();
                                if (s.StartsWith("M"))
                                {
                                    s = s.Replace("M", "");
                                    if (int.TryParse(s, out m))
                                        sTime = TimeParameter.GetBeforeNMonth(m) + "-01";
                                }
                                else if (s.StartsWith("BM"))
                                {
                                    // The BM form is handled the same way as M once its prefix is
                                    // removed.
                                    s = s.Replace("BM", "");
                                    if (int.TryParse(s, out m))
                                        sTime = TimeParameter.GetBeforeNMonth(m) + "-01";
                                }
                                else if (s == "N")
                                {
                                    // N picks the latest month from TimeParameter and adds the
                                    // first day to it.
                                    sTime = TimeParameter.GetYearOrMonthLastest(false) + "-01";
                                }


                                // A parameter whose name starts with StartMonth sets
                                // defaultStartTime; only a date that parses replaces the current
                                // value.
                                if (p.Name.StartsWith("StartMonth"))
                                {
                                    if (DateTime.TryParse(sTime, out t))
                                        defaultStartTime = t;
                                }
                                else if (p.Name.StartsWith("EndMonth"))
                                {
                                    // An EndMonth parameter is moved to the last day of its month.
                                    // For example, 2016-02-01 plus one month gives 2016-03-01, and
                                    // minus one day gives 2016-02-29.
                                    if (DateTime.TryParse(sTime, out t)) //新的算法  2016-3-9
                                    {
                                        DateTime npTime = t.AddMonths(1); ;
                                        t = npTime.AddDays(-1);
                                        defaultEndTime = t;
                                    }
                                }
                            }
                            // Stops at the first indicator that has parameters, so later
                            // indicators never change the defaults.
                            break;
                        }
                    }
                }

                // The id list is shared with other code that locks lockQuoteList. It is emptied
                // here so that it holds only the ids of the requests sent below.
                lock (lockQuoteList)
                {
                    _quoteSeriesIdList.Clear();
                }

                // Clears and disposes the single data table held by the field, then sets the field
                // to null.
                if (table != null)
                {
                    table.Clear();
                    table.Dispose();
                    table = null;
                }

                // Every cached cross data table is cleared and disposed under lockCrossDataDic,
                // and the dictionary itself is then cleared and set to null.
                lock (lockCrossDataDic)
                {
                    if (crossDataTableDic != null)
                    {
                        foreach (var dt in crossDataTableDic)
                        {
                            if (dt.Value != null)
                            {
                                DataTable table = dt.Value;
                                if (table != null)
                                {
                                    table.Clear();
                                    table.Dispose();
                                    table = null;
                                }
                            }
                        }
                        crossDataTableDic.Clear();
                        crossDataTableDic = null;
                    }
                }

                // quoteList is created on first use; otherwise every packet it holds is disposed
                // before the list is emptied.
                if (quoteList == null)
                {
                    quoteList = new List<QuoteSeriesDataPacket>();
                }
                else
                {
                    for (int i = 0; i < quoteList.Count; i++)
                    {
                        QuoteSeriesDataPacket quote = quoteList[i];
                        if (quote != null)
                        {
                            quote.Dispose();
                            quote = null;
                        }
                    }
                    quoteList.Clear();
                }

                // The x axis reads its values from the DateTime column.
                XAxisFiledName = "DateTime";

                // The tree has two top-level catalog nodes: 001 for indicators and 002 for
                // regions. They are always expanded and have no checkbox, and the child nodes
                // below point to them through Pid.
                List<Node> ndList = new List<Node>(); //指标和地区树两个树型
                Node catalogNode = new Node();
                catalogNode.IsCatalog = true;
                catalogNode.Id = "001";
                catalogNode.IsExpand = true;
                catalogNode.Text = "指标";
                catalogNode.Depth = 0;
                catalogNode.IsShowCheckBox = false;
                ndList.Add(catalogNode);

                // catalogNode is reused for the second root; the first root object is already
                // stored in ndList.
                catalogNode = new Node();
                catalogNode.IsCatalog = true;
                catalogNode.Id = "002";
                catalogNode.IsExpand = true;
                catalogNode.Text = "地区";
                catalogNode.Depth = 0;
                catalogNode.IsShowCheckBox = false;
                ndList.Add(catalogNode);

                // nRoots collects the depth-1 children of both catalogs: indicators first, then
                // regions.
                List<Node> nRoots = new List<Node>();

                // index is counted up in both loops but never read.
                int index = 0;

                //锁定子节点项
                Dictionary<string, Node> _nodLockChildDict = new Dictionary<string, Node>();

                #region 获得指标和地区下的指标和地区
                // The indicator nodes are the caller's own objects and are changed in place: they
                // get Pid 001, depth 1 and, when Tag has text, the unit in brackets after the
                // name.
                if (countryNodeList != null && countryNodeList.Count > 0)
                {
                    foreach (Node nd in countryNodeList)
                    {
                        // Maps each indicator Id to its node, for renaming cross-panel series
                        // further down.
                        _nodLockChildDict[nd.Id] = nd;
                        index++;
                        nd.Pid = "001"; //找到指标地区两个子节点的父节点
                        nd.Depth = 1;
                        if (nd.Tag != null && !string.IsNullOrEmpty(nd.Tag.ToString()))
                            nd.Text += "(" + nd.Tag + ")"; //指标后面添加单位
                        nRoots.Add(nd);
                    }
                }

                index = 0;
                // Region nodes go under catalog 002 at depth 1 and keep their text unchanged.
                if (areaList != null && areaList.Count > 0)
                {
                    foreach (Node nd in areaList)
                    {
                        index++;
                        nd.Pid = "002";
                        nd.Depth = 1;
                        nRoots.Add(nd);
                    }
                }
                #endregion

                // Builds one filter item for every region and indicator pair, ordered by region
                // first. For example, 3 regions and 4 indicators give 12 items, so the dictionary
                // is sized to that product up front.
                List<Item> items = new List<Item>();
                Dictionary<string, Item> areaDic = new Dictionary<string, Item>(countryNodeList.Count * areaList.Count);

                foreach (Node cn in areaList)
                {
                    foreach (Node an in countryNodeList)
                    {
                        // The item name joins the region code and indicator Id with a © separator;
                        // series ids are matched against it below. Because the indexer assigns, a
                        // repeated name keeps only its last item.
                        Item item = new Item();
                        item.ItemText = cn.Text + ":" + an.Text;
                        item.Name = cn.Code + "©" + an.Id;

                        item.IndID = an.Id;
                        // OutId is fixed at 5 for every local debt item.
                        item.OutId = 5;

                        item.Tag = an.Tag;
                        item.Code = cn.Code;
                        item.OtherId = an.OtherId;
                        items.Add(item);

                        areaDic[item.Name] = item;
                    }
                }

                //更新已有线的单位和图例名称
                if (chartManger.PanlSeriesInfoDict != null)
                {
                    // Series already drawn in any panel whose Id equals an item name get the
                    // item's unit and its region:indicator text as the new title.
                    foreach (List<SeriesInfo> infos in chartManger.PanlSeriesInfoDict.Values)
                    {
                        if (infos != null && infos.Count > 0)
                        {
                            #region 线的公共处理
                            foreach (SeriesInfo info in infos)
                            {
                                if (areaDic.ContainsKey(info.Id))
                                {
                                    Item item = areaDic[info.Id];
                                    info.Unit = item.Tag != null ? item.Tag.ToString() : "";
                                    // A legend name that still equals the old title follows the
                                    // new text; a name that differs from the title is kept.
                                    if (info.LegendName == info.LegendTitle)
                                    {
                                        info.LegendName = item.ItemText;
                                    }
                                    info.LegendTitle = item.ItemText;
                                }
                            }
                            #endregion
                        }
                    }
                }

                //加载十字线地区和板块数据树型的处理
                if (chartManger.CrossPnelSeriesInfoDict != null)
                {
                    // Cross-panel series are matched by indicator Id instead, and take the node's
                    // unit and its text, which now includes the unit suffix.
                    foreach (List<SeriesInfo> infos in chartManger.CrossPnelSeriesInfoDict.Values)
                    {
                        if (infos != null && infos.Count > 0)
                        {
                            #region 线的公共处理
                            foreach (SeriesInfo info in infos)
                            {
                                if (_nodLockChildDict.ContainsKey(info.Id))
                                {
                                    Node nd = _nodLockChildDict[info.Id];
                                    info.Unit = nd.Tag != null ? nd.Tag.ToString() : "";
                                    if (info.LegendName == info.LegendTitle)
                                    {
                                        info.LegendName = nd.Text;
                                    }
                                    info.LegendTitle = nd.Text;
                                }
                            }
                            #endregion
                        }
                    }
                }

                // Refreshes the legend text of all nine panels after the renames above.
                updateLegendName(PanelLoc.Main);
                updateLegendName(PanelLoc.UpPanel);
                updateLegendName(PanelLoc.DownPanel);

                updateLegendName(PanelLoc.Right);
                updateLegendName(PanelLoc.Left);
                updateLegendName(PanelLoc.LeftTop);
                updateLegendName(PanelLoc.RightTop);
                updateLegendName(PanelLoc.LeftBottom);
                updateLegendName(PanelLoc.RightBottom);

                //设置板块树
                SetCrossTreeNode(ndList, nRoots);

                //设置指标地区下拉筛选
                SetListBoxItem(items);

                // Only the main chart set's trees, read after SetCrossTreeNode has set them,
                // decide which regions and indicators are requested.
                List<StockEntity> selectList = new List<StockEntity>();
                List<int> indicatorList = new List<int>();
                foreach (Node nd in this.singleChartSet.CrossAreaTreeNodeList)
                {
                    selectList.Add(new StockEntity() { CategoryCode = nd.Category, StockCode = nd.Code, StockName = nd.Text });
                }
                foreach (Node n in this.singleChartSet.CrossIndTreeNodeList)
                {
                    indicatorList.Add(n.OtherId);
                }

                // Indicators are sent in groups of five, and every request carries all selected
                // regions. For example, 12 indicators give ceil(12/5) = 3 requests, with lengths
                // 5, 5 and 2.
                List<QuoteSeriesDataPacket> requestList = new List<QuoteSeriesDataPacket>();
                //按每次5个指标拆分请求
                for (int i = 0; i < (int)Math.Ceiling((double)indicatorList.Count / 5); i++)
                {
                    // len is 5 except in the last group, where it is whatever remains.
                    int len = indicatorList.Count - i * 5 >= 5 ? 5 : indicatorList.Count - i * 5;
                    QuoteSeriesDataPacket qr = new QuoteSeriesDataPacket(
                        IndicatorRequestType.Fun,
                        selectList, indicatorList.GetRange(i * 5, len)
                        , BrowserType.LocalDebt);

                    // The message id of each request is recorded under the same lock that was used
                    // to clear the list.
                    lock (lockQuoteList)
                    {
                        _quoteSeriesIdList.Add(qr.MsgId);
                    }

                    // Every request asks for a fixed span from 1900-01 to a month 100 years ahead,
                    // not for the default times worked out above.
                    qr.ParamDictionary = new Dictionary<string, object>();
                    qr.ParamDictionary["startmonth"] = "1900-01";
                    qr.ParamDictionary["endmonth"] = System.DateTime.Now.AddYears(100).ToString("yyyy-MM");

                    requestList.Add(qr);
                }


                // Requests are sent only after all of them have been built and their ids recorded.
                foreach (QuoteSeriesDataPacket q in requestList)
                {
                    CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().Request(q);
                }
            }
            catch (Exception x)
            {
                // The message is logged with the exception's full text.
                LogUtility.LogTableMessage("地方债务数据设置异常：" + x.ToString());
            }

            // A thread still alive from an earlier call is aborted before a new one is made, so
            // only one setEanble thread is kept in the field.
            if (setEnableThread != null)
            {
                setEnableThread.Abort();
            }

            // Starts setEanble on its own thread, after both the normal path and the exception
            // path.
            setEnableThread = new Thread(new ThreadStart(setEanble));
            setEnableThread.Start();
        }
        /// <summary>
        /// 日线图隐藏，调用重写父类中的
        /// </summary>
        public void HideRight()
        {
            // Passes the call on to the split panel's double-click handler.
            _vSplit_DoubleClick();
        }

    }
}
