/*
 * Applies a received template's block codes to the browser and hosts the browser's child charts.
 * TemlpateBlockReceived passes the template to the table container, turns its category codes into
 * a deduplicated list of inner codes and selects them in the block tree. For Block browsers it
 * resets addMainBlockTreeNodesEvent, asks the tree for leaf data and waits until
 * _mainBlockTree_TemplateRequestLeafComplate sets that event; other types send their requests
 * through DataCore. The rest builds the scroll bar, splitters and search boxes, places indicator
 * or block search results in the trees, and paints the step-by-step mask overlay used by STOCK
 * browsers.
 */
using EmAppBase;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.DataInterface;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.SearchControl;
using CalveTor.UI.Module.Analysis.Tree;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace CalveTor.UI.Module.Analysis
{
    public partial class StockBrowserContainer : ChartBase
    {
        /// <summary>
        /// 模板异步响应事件--模板数据描述和模板描述
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="isHasInd"></param>
        private void TemlpateBlockReceived(Hashtable ht, bool isHasInd = true)
        {
            // The table container gets the template before any check, so a template without
            // category codes still reaches it.
            _tableContainer.AddTemplateBlock(ht);

            // Without a category-code entry there is nothing to select or request.
            if (!ht.ContainsKey(ModuleDataType.StockCategoryCode))
            {
                return;
            }
            // A missing or non-list value becomes an empty list, so the loops below do nothing.
            List<string> pcLit = ht[ModuleDataType.StockCategoryCode] as List<string> ?? new List<string>();
            // Entries joined by "$" are split and repeats dropped, e.g. ["A$B", "B"] gives ["A",
            // "B"].
            List<string> noRepeatPcLit = RemoveRepeat(pcLit);
            List<string> stockCodeList = new List<string>();
            // Without the "ishasinnercode" key the entries are publish codes and are mapped to
            // inner codes; codes with no inner code are skipped, so the list can be shorter than
            // the input.
            if (!ht.ContainsKey("ishasinnercode"))
            {
                foreach (string pubshCode in noRepeatPcLit)
                {
                    string stockInnerCode = UpDownFile.Intance.GetInnercodeByPublishCode(pubshCode);
                    if (String.IsNullOrEmpty(stockInnerCode))
                    {
                        continue;
                    }
                    stockCodeList.Add(stockInnerCode);
                }
            }
            else
            {
                // With the key, the deduplicated list is used directly as inner codes.
                stockCodeList = noRepeatPcLit;
            }

            // Every code is registered with the table container and selected in the block tree
            // before any data is requested.
            foreach (var blockCode in stockCodeList)
            {
                _tableContainer.AddCategoryCode(blockCode);
                _mainBlockTree.SelectNode(blockCode);
            }

            //多证券数据重发
            if (!ht.ContainsKey(ModuleDataType.AddStockEntity))
            {
                // Templates without AddStockEntity stop here, after the codes have been selected.
                return;
            }
            // When no code is left, nothing is requested: ExtraData runs if the template has
            // indicators, otherwise templateHt is cleared.
            if (stockCodeList.Count == 0)
            {
                if (isHasInd)
                    ExtraData(isHasInd);
                else
                    templateHt = null;
                return;
            }
            if (browser_type == BrowserType.Block)
            {
                // delList stays null when the template has no DeleteStockEntity entry; if that
                // entry is not a List<string>, an empty list is used.
                List<string> delList = null;
                if (ht.ContainsKey(ModuleDataType.DeleteStockEntity))
                {
                    delList = (ht[ModuleDataType.DeleteStockEntity] as List<string>) ?? new List<string>(10);
                }
                // Resetting before the request keeps an earlier Set from ending the wait below at
                // once; _mainBlockTree_TemplateRequestLeafComplate sets the event again.
                addMainBlockTreeNodesEvent.Reset();
                if (_mainBlockTree.GetTemplateLeafData(stockCodeList, delList))
                {
                    // The wait is limited to 5 seconds and happens only when a request was
                    // actually issued. The leaves' replies come on this thread: they are let in while it waits.
                    for (DateTime end = DateTime.Now.AddSeconds(5); !addMainBlockTreeNodesEvent.WaitOne(10) && DateTime.Now < end; )
                        System.Windows.Forms.Application.DoEvents();
                }

                // Codes are added and selected a second time after the wait, when the leaf reply
                // may have put new nodes into the tree.
                foreach (var code in stockCodeList)
                {
                    _tableContainer.AddCategoryCode(code);
                    _mainBlockTree.SelectNode(code);
                }
                // selfList collects, without repeats, the codes DataCore reports as self blocks
                // that also exist as nodes in the block tree.
                List<string> selfList = new List<string>();
                stockCodeList.ForEach(t =>
                {
                    bool isSelfBlock = CalveTor.Data.DataCore.DataCore.CreateInstance().IsSelf(t);
                    TreeNode node = _mainBlockTree.FindNodeById(t);
                    if (node != null && isSelfBlock && !selfList.Contains(t))
                        selfList.Add(t);
                });
                // The button bar's block flag is copied only after all codes have been added to
                // the table container.
                _hbuttons.IsHasBlock = _tableContainer.IsHasBlock;

                // Codes already present in SelfDict are removed; i-- keeps the index on the
                // element that moved into the freed slot, e.g. ["A","B"] with A known: i=0 removes
                // A, then B is checked at index 0. HistoryFormTemplate is called in both branches.
                if (selfList.Count > 0)
                {
                    for (int i = 0; i < selfList.Count; i++)
                    {
                        string selfCode = selfList[i];
                        if (_tableContainer.SelfDict.ContainsKey(selfCode))
                        {
                            selfList.Remove(selfCode);
                            i--;
                        }
                    }
                    _tableContainer.HistoryFormTemplate(ht);
                }
                else
                {
                    _tableContainer.HistoryFormTemplate(ht);
                }

            }
            else
            {
                if (stockCodeList.Count > 0)
                {
                    // Local debt browsers request leaf data with the template's checked bond
                    // codes, and run LocalDebtTemplateExtra when the request reports failure.
                    if (browser_type == BrowserType.LocalDebt)
                    {
                        List<string> CheckedBondCodeList = new List<string>();
                        if (ht.ContainsKey(ModuleDataType.CheckedBondCodeList))
                        {
                            // The as cast yields null when the entry is not a List<string>.
                            CheckedBondCodeList = ht[ModuleDataType.CheckedBondCodeList] as List<string>;
                        }
                        bool isSuccess = _mainBlockTree.ReqeustTemplateLeafData(stockCodeList, CheckedBondCodeList);
                        CalveTor.Global.LogUtility.LogTableMessage("地方债务： 板块请求 事件");
                        if (!isSuccess)
                            LocalDebtTemplateExtra();
                    }
                    else
                    {
                        // Other browser types ask DataCore for the block elements, tagged with the
                        // chart id and TemplateStr so the reply can be matched.
                        CalveTor.Data.DataCore.DataCore.CreateInstance().GetBlockElemnetDicByInnerCodeList(stockCodeList, base.ChartID, TemplateStr);
                    }

                }
                // Combination info is read from templateHt, not from ht; every key is parsed as an
                // integer id, and Int32.Parse throws on a key that is not numeric.
                if (templateHt.ContainsKey(ModuleDataType.CombinaInfo))
                {
                    Dictionary<string, string> combinaDict = templateHt[ModuleDataType.CombinaInfo] as Dictionary<string, string>;
                    if (combinaDict != null)
                    {
                        foreach (string customId in combinaDict.Keys)
                        {
                            CalveTor.Data.DataCore.DataCore.CreateInstance()._GetCombinaElement(Int32.Parse(customId), combinaDict[customId], base.ChartID, BlockStr);
                        }
                    }
                }
                // Without indicators the stored template is dropped once its requests have been
                // sent.
                if (!isHasInd)
                {
                    templateHt = null;
                }
            }
        }

        /// <summary>
        /// 去除含有各种符号重复代码
        /// </summary>
        /// <returns></returns>
        private List<string> RemoveRepeat(List<string> pcLit)
        {
            // The order of first appearance is kept, and empty parts are dropped when splitting,
            // so "A$$B$" yields A and B; the Contains lookups scan the whole list for each entry.
            List<string> noRepeatPcLit = new List<string>();
            foreach (string pc in pcLit)
            {
                if (pc.Contains("$"))
                {
                    string[] split = pc.Split(new char[1] { '$' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in split)
                    {
                        if (noRepeatPcLit.Contains(s))
                        {
                            continue;
                        }
                        noRepeatPcLit.Add(s);
                    }
                }
                else
                {
                    if (noRepeatPcLit.Contains(pc))
                    {
                        continue;
                    }
                    noRepeatPcLit.Add(pc);
                }

            }
            return noRepeatPcLit;

        }

        /// <summary>
        /// 板块叶子请求完成--往表格添加数据
        /// </summary>
        /// <param name="sender">List:下标0：已获得数据的叶子信息 下表1：已选择的自选股板块信息</param>
        /// <param name="e"></param>
        private void _mainBlockTree_TemplateRequestLeafComplate(object sender, EventArgs e)
        {
            try
            {
                // The event is set first, so the wait in TemlpateBlockReceived ends even if the
                // parsing below throws.
                addMainBlockTreeNodesEvent.Set();
                // The sender is read as a dictionary: key 0 holds leaf ids with data, key 1 the
                // selected self blocks. Any other sender leaves both lists empty and adds nothing.
                Dictionary<int, List<string>> selectedBlockDic = sender as Dictionary<int, List<string>>;
                List<string> dataList = new List<string>();
                List<string> selfBlockList = new List<string>();
                if (selectedBlockDic != null)
                {
                    if (selectedBlockDic.ContainsKey(0) && selectedBlockDic[0] != null)
                        dataList = selectedBlockDic[0];
                    if (selectedBlockDic.ContainsKey(1) && selectedBlockDic[1] != null)
                        selfBlockList = selectedBlockDic[1];
                }

                // Ids that have no node in the block tree are skipped; AddBlock runs only when at
                // least one node was found.
                List<TreeNode> nodeList = new List<TreeNode>();
                dataList.ForEach(t =>
                            {
                                TreeNode node = _mainBlockTree.FindNodeById(t);
                                if (node != null)
                                {
                                    nodeList.Add(node);
                                }
                            });

                if (nodeList.Count > 0)
                { _tableContainer.AddBlock(nodeList, selfBlockList); }
            }
            catch (Exception ex)
            {
                // The handler logs exceptions and does not rethrow them.
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }
        /// <summary>
        /// Uses a click point to show a search text box when the click is inside its chart and to
        /// hide it when the click is outside, then returns focus to ParentControl.
        /// </summary>
        public void CloseControl(Point plocation)
        {
            // BLOCKSEQUENCE browsers need the block sequence browser; other types need the table
            // container, whose filter menu is closed first.
            if (browser_type == BrowserType.BLOCKSEQUENCE)
            {
                if (_blockSequenceBrowser == null)
                    return;
            }
            else
            {
                if (_tableContainer == null)
                    return;
                _tableContainer.CloseFileterMenu(plocation, false);
            }

            // The indicator search box is handled only while the main index tab is current. The
            // bounds are strict, so a click on an edge counts as outside.
            if (_currentTabTree == StrMainIndex)
            {
                if (plocation.X > search_box_chart.Left && plocation.X < search_box_chart.Right
                    && plocation.Y > search_box_chart.Top && plocation.Y < search_box_chart.Bottom)
                {
                    searchIndicatorTextBox.Visible = true;
                }
                else
                {
                    if (searchIndicatorTextBox.Visible)
                    {
                        searchIndicatorTextBox.Visible = false;
                        // Focus goes back to ParentControl only when a visible box was actually
                        // hidden.
                        ParentControl.Focus();

                    }
                }
            }
            if (plocation.X > securityCode_box_chart.Left && plocation.X < securityCode_box_chart.Right
                && plocation.Y > securityCode_box_chart.Top && plocation.Y < securityCode_box_chart.Bottom)
            {
                newSearchTextBoxControl.TextBoxVisible = true;
            }
            else
            {
                if (newSearchTextBoxControl.TextBoxVisible)
                {
                    newSearchTextBoxControl.TextBoxVisible = false;
                    ParentControl.Focus();

                }
            }

        }

        #region PrivateMethod

        private void IniHScrollBar()
        {
            hScrollBar = new HScrollBar
            {
                ParentControl = ParentControl,
            };
            // Issuer browsers never add the scroll bar to Charts; the panel chart is added for
            // every type.
            if (browser_type != BrowserType.Issuer)
            {
                Charts.Add(hScrollBar);
                hScrollBar.Visible = false;
            }
            panel_chart = new PanlChart(ParentControl)
            {
                Background = BrushManager.Brush_194_194_194,
                IsSigleLine = true,
                BottomLinePen = PenManager.Pen_103_103_103,
                RightLinePen = PenManager.Pen_103_103_103,
                LeftLinePen = PenManager.Pen_221_221_221,
                TopLinePen = PenManager.Pen_153_153_153,
                TopLinePen1 = PenManager.Pen_221_221_221
            };
            Charts.Add(panel_chart);
        }

        private void hScrollBar_VisibleChanged(object sender, EventArgs e)
        {
            // The panel is shown exactly when the scroll bar is hidden.
            panel_chart.SetVisible(!hScrollBar.Visible);
        }

        private void hScrollBar_PositionChanged(int pos, bool isArrowAction)
        {
            try
            {
                // For an arrow step the moving width shifts by twice the bar's step, e.g. width
                // 100 and pos 90 give moveWidth 10 and a new width of 80, clamped to [0, MaxPos];
                // when this differs from pos the bar is moved to match.
                if (browser_type == BrowserType.BLOCKSEQUENCE)
                {
                    if (isArrowAction)
                    {
                        int moveWidth = _blockSequenceBrowser.TableHScollBarMovingWidth - pos;
                        _blockSequenceBrowser.TableHScollBarMovingWidth -= (moveWidth * 2);
                        if (_blockSequenceBrowser.TableHScollBarMovingWidth < 0)
                            _blockSequenceBrowser.TableHScollBarMovingWidth = 0;
                        if (_blockSequenceBrowser.TableHScollBarMovingWidth > hScrollBar.MaxPos)
                            _blockSequenceBrowser.TableHScollBarMovingWidth = hScrollBar.MaxPos;
                    }
                    else
                    {
                        _blockSequenceBrowser.TableHScollBarMovingWidth = pos;
                    }

                    if (pos != _blockSequenceBrowser.TableHScollBarMovingWidth)
                    {
                        hScrollBar.SetPostion(_blockSequenceBrowser.TableHScollBarMovingWidth);
                    }
                }
                else
                {
                    // Other types pass the position to the table container and repaint everything.
                    _tableContainer.SetHScrollBarPostion(pos);
                    InvalidateAll();
                }

            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        private void SetCurrentTableHScrollBar()
        {
            int currentTableWidth = GetBrowserCurrentTableWidth();
            int currentTableRealWidth = GetBrowserCurrentTableRealWidth();
            if (currentTableWidth > 0)
            {
                // isMaxPos is read before the new data is set, so a bar scrolled to the end stays
                // at the end when the maximum grows.
                bool isMaxPos = hScrollBar.Visible && (hScrollBar.Position == hScrollBar.MaxPos);
                // The bar is shown only when the real width is larger than the visible width, e.g.
                // 800 against 500.
                hScrollBar.Visible = currentTableRealWidth > currentTableWidth;
                hScrollBar.SetScrollData(currentTableWidth, currentTableRealWidth);
                if (isMaxPos && hScrollBar.Position < hScrollBar.MaxPos)
                    hScrollBar.SetPostion(hScrollBar.MaxPos);
            }
            else
                hScrollBar.Visible = false;
            SetSheetAndHScollBar(false);
            // After the sheet layout update, a visible bar is moved to the moving width stored by
            // the block sequence browser.
            if (hScrollBar.Visible) hScrollBar.SetPostion(GetBrowserTableHScollBarMovingWidth());
        }

        private int GetBrowserCurrentTableWidth()
        {
            // This getter and the two below return values only for BLOCKSEQUENCE; every other type
            // gets 0.
            if (browser_type == BrowserType.BLOCKSEQUENCE)
                return _blockSequenceBrowser.CurrentTableWidth;

            return 0;
        }

        private int GetBrowserCurrentTableRealWidth()
        {
            if (browser_type == BrowserType.BLOCKSEQUENCE)
                return _blockSequenceBrowser.CurrentTableRealWidth;
            return 0;
        }

        private int GetBrowserTableHScollBarMovingWidth()
        {
            if (browser_type == BrowserType.BLOCKSEQUENCE)
                return _blockSequenceBrowser.TableHScollBarMovingWidth;
            return 0;
        }

        private void InitSplit()
        {
            _vSplit = new VSplit
            {
                ParentControl = ParentControl,
            };
            _hSplit = new HSplit
            {
                ParentControl = ParentControl,
                BottomLine = true,
            };
            // Both splitters use the table container's guide mouse-down handler; only the vertical
            // one handles double clicks.
            _vSplit.GuideMouseDown += _tableContainer_GuideMouseDown;
            _hSplit.GuideMouseDown += _tableContainer_GuideMouseDown;
            Charts.Add(_vSplit);
            Charts.Add(_hSplit);

            _vSplit.DoubleClick += _vSplit_DoubleClick;
        }

        private void IniSearchBox()
        {
            searchIndicatorTextBox = new SearchTextBox(ParentControl);
            searchIndicatorTextBox.Visible = false;
            searchIndicatorTextBox.BrowserType = browser_type;
            // The Contains check keeps the text box from being added to ParentControl twice.
            if (!ParentControl.Contains(searchIndicatorTextBox))
                ParentControl.Controls.Add(searchIndicatorTextBox);
        }

        /// <summary>
        /// 指标搜索定位节点
        /// </summary>
        /// <param name="nodeSource"></param>
        /// <param name="nodeId"></param>
        void searchIndicatorManager_TreeNodeFocusEvent(List<NodeData> nodeSource, string nodeId)
        {
            try
            {
                // Leaf nodes are added before selection so that the searched node can be found in
                // the tree.
                _mainIndexTree.AddLeafNodes(nodeSource);
                if (string.IsNullOrEmpty(nodeId))
                    return;
                // The selection runs on ParentControl's thread through Invoke.
                ParentControl.Invoke(new SelectedNodeHandler(SelectedNode), new object[] { nodeId });
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("指标搜索定位：" + ex.Message + ex.StackTrace);
            }

        }
        private void SelectedNode(string nodeId)
        {
            _mainIndexTree.SelectNode(nodeId);
        }

        private void FixTreeNode()
        {
            // The search is sent only when a path code is pending and both the layout and the
            // index tree are ready; clearing the code and both flags sends it once. The reply
            // arrives in StockBrowserContainer_SearchIndicatorDataReceived.
            if (!string.IsNullOrEmpty(strPathCode) && isLayoutOver && isIndtreeLoaded)
            {
                //拿上次搜索的结果来做查询显示
                CalveTor.Data.DataCore.DataCore.CreateInstance().SearchIndicatorInfosAsync(browser_type, _searchRequestId, strPathCode);//按名称请求指标路径
                isClear = true;
                strPathCode = null;
                isIndtreeLoaded = false;
                isLayoutOver = false;
            }
        }

        private void StockBrowserContainer_SearchIndicatorDataReceived(SearchIndicatorResultEntity obj)
        {
            try
            {
                // Replies carrying another request id, or without codes or nodes, are logged and
                // ignored.
                if (obj == null || !obj.RequestId.Equals(_searchRequestId)
                    || string.IsNullOrEmpty(obj.CategoryCodes) || obj.NodeList == null
                    || obj.CategoryCodes.Length == 0)
                {
                    CalveTor.Global.LogUtility.LogTableMessage("数据中心关键点|指标搜索请求数据：没有获取到数据！");
                    return;
                }
                var codes = obj.CategoryCodes.Split(new char[] { '/' });

                // The node id is the last "/" segment, e.g. "a/b/c" gives "c"; a trailing "/"
                // yields an empty id, so nodes are added but none is selected.
                var nodeId = codes.Length > 0 ? codes[codes.Length - 1] : "";
                searchIndicatorManager_TreeNodeFocusEvent(obj.NodeList, nodeId);
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("指标搜索定位:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }

        }
        private void IniNewSearchTextBox()
        {
            search_box_chart = new SearchTextBoxChart(ParentControl);
            search_box_chart.Context = "输入拼音查找指标：";
            search_box_chart.GuideMouseDown += _tableContainer_GuideMouseDown;
            Charts.Add(search_box_chart);
            securityCode_box_chart = new SearchTextBoxChart(ParentControl);
            securityCode_box_chart.Context = browser_type == BrowserType.LocalDebt ? "搜索板块" : "输入代码查找板块成份：";
            securityCode_box_chart.IsDrawLeftLine = false;

            securityCode_box_chart.GuideMouseDown += _tableContainer_GuideMouseDown;
            Charts.Add(securityCode_box_chart);
            newSearchTextBoxControl = new NewSearchTextBoxControl(ParentControl, browser_type);
            newSearchTextBoxControl.ContentType = SearchContentType.Block;
            newSearchTextBoxControl.TextBoxVisible = false;

            comBlockSearch = new ComboxExChart(ParentControl);
            comBlockSearch.BackImage = ImageIconManager.Block_Norlmal_Image_Up;
            comBlockSearch.MouseHoverImage = ImageIconManager.Block_Hover_Image_Up;
            comBlockSearch.MouseClickImage = ImageIconManager.Block_Click_Image_Up;
            comBlockSearch.SelectedItemChanged += comBlockSearch_SelectedItemChanged;
            comBlockSearch.GuideMouseDown += _tableContainer_GuideMouseDown;
            // Item ids 2, 0 and 1 match the cases in comBlockSearch_SelectedItemChanged; since the
            // list is in that order, list[1] is the block item with id 0.
            var list = new List<CalveTor.UI.Controls.BC.Item>();
            Item item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.Id = 2;
            item.ItemText = "全部";
            list.Add(item);
            item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.Id = 0;
            item.ItemText = "板块";
            list.Add(item);
            item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.Id = 1;
            item.ItemText = "成份";
            list.Add(item);
            comBlockSearch.ItemList = list;
            // Combination, Block and LocalDebt browsers start with block search; other types start
            // with the item that searches both.
            comBlockSearch.SelectedItem = (browser_type == BrowserType.Combination || browser_type == BrowserType.Block || browser_type == BrowserType.LocalDebt) ? list[1] : list[0];
            Charts.Add(comBlockSearch);
        }
        /// <summary>
        /// 股票指数搜索代码,板块中模块搜索代码的定位
        /// </summary>
        /// <param name="nodeId">名称</param>
        /// <param name="pid">板块Id</param>
        void newSearchTextBoxControl_BlockTreeNodeFocus(string nodeId, string pid)
        {
            try
            {
                // An empty id is ignored; otherwise the node is focused in the block tree under
                // the given parent id.
                if (string.IsNullOrEmpty(nodeId))
                    return;
                _mainBlockTree.FoucusNode(nodeId, false, pid);
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：板块定位--" + ex.Message + ex.StackTrace);
            }

        }
        /// <summary>
        /// The item id sets the search box hint and the text box content type; ids other than 0, 1
        /// and 2 change nothing.
        /// </summary>
        void comBlockSearch_SelectedItemChanged(CalveTor.UI.Controls.BC.Item item)
        {
            switch (item.Id)
            {
                case 0:
                    securityCode_box_chart.Context = browser_type == BrowserType.Combination ? "搜索组合名称查找组合：" : "输入拼音查找板块：";
                    // For LocalDebt the hint set just above is replaced.
                    if (browser_type == BrowserType.LocalDebt)
                        securityCode_box_chart.Context = "搜索省市地区";
                    newSearchTextBoxControl.ContentType = SearchContentType.Block;
                    break;
                case 1:
                    securityCode_box_chart.Context = "输入代码查找板块成份：";
                    newSearchTextBoxControl.ContentType = SearchContentType.Stock;
                    break;
                case 2:
                    securityCode_box_chart.Context = "搜索板块或成份：";
                    newSearchTextBoxControl.ContentType = SearchContentType.BlockOrStock;
                    break;
            }
        }
        void securityCode_box_AddBlockEvent(CalveTor.Data.Define.StockEntity stockEntity)
        {
            // STOCK browsers clear the filter and test-analysis flags and hide the filter
            // community before the block is added; BOND browsers cancel the block cross.
            if (browser_type == BrowserType.STOCK)
            {
                _hbuttons.IsFilterCommunity = false;
                _hbuttons.IsTestAnaly = false;
                _tableContainer.HideFilterCommunity();
            }
            else if (browser_type == BrowserType.BOND)
            {
                CancleBlockCross();
            }

            _tableContainer.AddBlockFromTextBox(new List<CalveTor.Data.Define.StockEntity>() { stockEntity });
            // After the entity is added as a one-item list, its stock code is reported to DataCore
            // for the search record.
            CalveTor.Data.DataCore.DataCore.CreateInstance().BlockSearchBuriedInformation(browser_type, stockEntity.StockCode);//添加板块请求埋点
        }

        /// <summary>
        /// 蒙层限制
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawForeground(Graphics graphics)
        {
            // The overlay is drawn only when the mask is on and the blocks have finished loading.
            // Each active step darkens some areas and draws its guide image and close button, and
            // each reassigns mengCengCloseRect, so the last active step decides where the close
            // button is.
            if (!isHasMengCeng || !isBlockLoadComp)
                return;
            Image firstImage = ImageIconManager.First_Step_Image;
            Image closeImage = mouseHover ? ImageIconManager.Step_close_hover_image : ImageIconManager.Step_close_image;
            if (isFirstStep)
            {
                // The first step darkens everything right of the vertical splitter and below the
                // horizontal splitter; its image sits 16 pixels left of that area's right edge and
                // half the index tree's height above the splitter.
                Rectangle scoRect = new Rectangle(_vSplit.Left, Top, Right - _vSplit.Left, Height);//左侧竖线和分屏之间可透过部分
                graphics.FillRectangle(BrushManager.Brush_0_0_0_100, scoRect);
                Rectangle belowHSplitRect = new Rectangle(_hSplit.Left, _hSplit.Top, _hSplit.Width + 1, Bottom - _hSplit.Top);
                graphics.FillRectangle(BrushManager.Brush_0_0_0_100, belowHSplitRect);
                Rectangle firstRect = new Rectangle(belowHSplitRect.Right - 16, _hSplit.Top - (_mainIndexTree.Height / 2), firstImage.Width, firstImage.Height);//指标Tab
                graphics.DrawImage(firstImage, firstRect);
                mengCengCloseRect = new Rectangle(firstRect.Right - 60, firstRect.Top + 110, closeImage.Width, closeImage.Height);
                graphics.DrawImage(closeImage, mengCengCloseRect);
            }
            if (isSecondStep)//分屏
            {
                // The second step darkens right of the vertical splitter and the region above the
                // bottom of the horizontal splitter.
                Rectangle secondRect = new Rectangle(_vSplit.Left, Top, Right - _vSplit.Left, Right);
                graphics.FillRectangle(BrushManager.Brush_0_0_0_100, secondRect);
                Rectangle aboveHSplitRect = new Rectangle(_hSplit.Left, Top, _hSplit.Width + 1, _hSplit.Bottom - Top);
                graphics.FillRectangle(BrushManager.Brush_0_0_0_100, aboveHSplitRect);
                Rectangle secondStepRect = new
                    Rectangle(aboveHSplitRect.Right - 10, aboveHSplitRect.Bottom - ImageIconManager.Second_Step_Image.Height + 100, ImageIconManager.Second_Step_Image.Width, ImageIconManager.Second_Step_Image.Height);
                graphics.DrawImage(ImageIconManager.Second_Step_Image, secondStepRect);
                mengCengCloseRect = new Rectangle(secondStepRect.Right - 60, secondStepRect.Top + 70, closeImage.Width, closeImage.Height);
                graphics.DrawImage(closeImage, mengCengCloseRect);
            }
            if (isThirdStep)//表格
            {
                Image thirdImage = ImageIconManager.Third_Step_Image;
                Rectangle thirdRect = new
                     Rectangle(Left, Top, _vSplit.Right - Left, Height);
                graphics.FillRectangle(BrushManager.Brush_0_0_0_100, thirdRect);
                Rectangle thirdStepRect = new Rectangle(thirdRect.Right - thirdImage.Width - 2, Top + 26, thirdImage.Width, thirdImage.Height);
                graphics.DrawImage(thirdImage, thirdStepRect);
                mengCengCloseRect = new Rectangle(thirdStepRect.Right - 40, thirdStepRect.Top + 110, closeImage.Width, closeImage.Height);
                graphics.DrawImage(closeImage, mengCengCloseRect);
            }
            if (isFourStep)
            {
                Image fourImage = ImageIconManager.Four_Step_Image;
                // The fourth step darkens the index tree column and the table area below the table
                // container's top, whose height is reduced by _tabButton.
                Rectangle fourRect = new Rectangle(Left, Top, _mainIndexTree.Width + 1, Height);
                graphics.FillRectangle(BrushManager.Brush_0_0_0_100, fourRect);
                Rectangle tableAreaRect = new Rectangle(_vSplit.Left, _tableContainer.Top, Right - _vSplit.Left, Height - _tabButton);
                graphics.FillRectangle(BrushManager.Brush_0_0_0_100, tableAreaRect);
                Rectangle fourStepRect = new
                    Rectangle(tableAreaRect.Left + 150, tableAreaRect.Top - 20, fourImage.Width, fourImage.Height);
                graphics.DrawImage(fourImage, fourStepRect);
                mengCengCloseRect = new Rectangle(fourStepRect.Right - 60, fourStepRect.Top + 30, closeImage.Width, closeImage.Height);
                graphics.DrawImage(closeImage, mengCengCloseRect);
            }

        }

        private void SetHasMengCeng(bool isMengCeng)
        {
            // Only STOCK browsers use the mask.
            if (browser_type != BrowserType.STOCK) return;
            // The close rectangle is cleared when the mask was off before this call, since the
            // check comes before the assignment.
            if (!isHasMengCeng)
                mengCengCloseRect = new Rectangle();//重置坐标
            // The flag is passed to every child chart so they all follow the mask state, and the
            // hover state is reset so the close button is drawn in its normal look.
            isHasMengCeng = isMengCeng;
            _hTabIndex.IsHasMengCeng = isHasMengCeng;
            _hbuttons.IsHasMengCeng = isHasMengCeng;
            _tableContainer.IsHasMengCeng = isHasMengCeng;
            comBlockSearch.IsHasMengCeng = isHasMengCeng;
            _mainIndexTree.TreeChart.IsHasMengCeng = isHasMengCeng;
            _hTabSheet.IsHasMengCeng = isHasMengCeng;
            _mainBlockTree.TreeChart.IsHasMengCeng = isHasMengCeng;
            search_box_chart.IsHasMengCeng = isHasMengCeng;
            securityCode_box_chart.IsHasMengCeng = isHasMengCeng;
            _hSplit.IsHasMengCeng = isHasMengCeng;
            _vSplit.IsHasMengCeng = isHasMengCeng;
            _cbAddCurrentPage.IsHasMengCeng = isHasMengCeng;
            mouseHover = false;
        }
        #endregion
    }
}
