/*
 * Holds the behaviour of the MacroIndicatorSet settings panel in two display modes: a flat
 * indicator list (listChart) and a cross-section tree (crossTreeChart) with an indicator branch
 * and an area branch. SetDataSource and ResetCross fill the tree's check state. They cap checked
 * indicator nodes at indNodeCheckCountMax and can mark the remaining indicator nodes forbidden.
 * Reset does the same for the list with InitChekItemCountMax. GetId picks the key of the current
 * selection, and that key looks up the per-indicator entries in setInfo's two setting
 * dictionaries, from which the combo boxes, x/y radios and legend text are synced. While
 * chart-type combos are set from code, the isSToDoubles flag is raised; the remaining helpers
 * create and style child controls and register each one in Charts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EmChart;
using EmChart.ChartControl;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using System.Drawing.Drawing2D;
using CalveTor.Global;
using CalveTor.UI.Controls.BC;
using Newtonsoft.Json;
using CalveTor.UI.Module.Analysis.BlockBrowser;

namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// 指标设置
    /// </summary>
    public partial class MacroIndicatorSet : ChartBase
    {
        #region  公有函数

        /// <summary>
        /// Returns true only for outId 1 or 2; every other value, including 0 and negatives, gives
        /// false.
        /// </summary>
        private bool SeasonMonthType(int outId)
        {
            if (outId == 1 || outId == 2)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 重置列表框
        /// </summary>
        public List<Item> Reset()
        {
            // Switches the list to check-box mode before the loop, so the Checked and IsForbit
            // flags written below appear as check boxes.
            SetListBoxType(ListControlChart.ListBoxType.CheckBox);
            List<Item> list = new List<Item>();
            // Checks items in list order until InitChekItemCountMax items have been taken. Each
            // later item is unchecked and forbidden. Example: with a cap of 5 and 8 items, items
            // 0–4 are checked and returned, and items 5–7 are forbidden.
            foreach (Item item in listChart.ItemList)
            {
                // Clears any forbidden mark left by an earlier call, so only items past the cap
                // end up forbidden.
                item.IsForbit = false;
                if (list.Count < InitChekItemCountMax)
                {
                    item.Checked = true;
                    list.Add(item);
                }
                else
                {
                    item.Checked = false;
                    item.IsForbit = true;
                }
            }
            // Moves the list selection to the first item whether or not that item is checked; on
            // an empty list the selection is left as it was.
            if (listChart.ItemList != null && listChart.ItemList.Count > 0)
                listChart.SetSelectedItem(listChart.ItemList[0]);
            // Returns only the newly checked items, in list order.
            return list;
        }

        /// <summary>
        /// Restores the tree's default check state and returns the checked indicators as Items. The
        /// first indNodeCheckCountMax children of the indicator root are checked, and every child
        /// of the area root is checked. If crossCheckIndList was never created (SetDataSource not
        /// yet run), the method returns an empty list and changes nothing.
        /// </summary>
        public List<Item> ResetCross()
        {
            if (crossCheckIndList == null)
                return new List<Item>();

            List<Item> list = new List<Item>();

            // Empties both the saved id lists and the tree's checks first, so the defaults below
            // replace the old state instead of adding to it.
            crossCheckIndList.Clear();
            crossCheckAreaList.Clear();
            crossTreeChart.SetCheckedList(new List<string>());
            List<string> checkList = new List<string>();

            //指标节点只选全省或首选所有
            if (indRootNode != null && indRootNode.ChildNodeList != null && indRootNode.ChildNodeList.Count > 0)
            {
                // Takes indicator children in tree order and stops once the cap is reached.
                int count = 0;
                foreach (Node node in indRootNode.ChildNodeList)
                {
                    checkList.Add(node.Id);
                    crossCheckIndList.Add(node.Id);
                    count += 1;
                    if (count >= indNodeCheckCountMax)
                        break;
                }

                // Runs only when the cap was actually reached. With fewer indicator children than
                // the cap, nothing is forbidden.
                if (count == indNodeCheckCountMax)
                {
                    foreach (Node node in indRootNode.ChildNodeList)
                    {
                        if (!crossCheckIndList.Contains(node.Id))
                            node.IsForbid = true;
                    }
                }
            }


            //区域节点只选全省
            if (areaRootNode != null && areaRootNode.ChildNodeList != null && areaRootNode.ChildNodeList.Count > 0)
            {
                // No cap applies to areas; every direct child of the area root is checked.
                foreach (Node node in areaRootNode.ChildNodeList)
                {
                    checkList.Add(node.Id);
                    crossCheckAreaList.Add(node.Id);
                }
            }

            // One SetCheckedList call applies indicator and area ids together.
            crossTreeChart.SetCheckedList(checkList);
            // Makes the first checked indicator in tree order the selected row and records its id
            // in lastSelectId. Because checks were taken from the front of the list, this is the
            // first indicator child.
            foreach (Node node in indRootNode.ChildNodeList)
            {
                if (crossCheckIndList.Contains(node.Id))
                {
                    lastSelectId = node.Id;
                    crossTreeChart.Table.SetSelectedCode(lastSelectId);
                    break;
                }
            }

            setNoSelectItem();



            // Builds the returned Items in crossCheckIndList order. Every id must be a key of
            // crossIndNodeDic, because the indexer is used without a ContainsKey check.
            foreach (string id in crossCheckIndList)
            {
                Node node = crossIndNodeDic[id];
                list.Add(switchNodeToItem(node,true,5));
            }


            return list;
        }

        /// <summary>
        /// 获取句柄树里的选中项（主要用于不正常的数据返回情况）
        /// </summary>
        /// <returns></returns>
        public List<Item> GetCrossIndCheckItemList()
        {
            // Unlike ResetCross, ids missing from crossIndNodeDic are skipped here, and an empty
            // list is returned when either collection is null or there are no checks.
            List<Item> list = new List<Item>();
            if (crossCheckIndList != null && crossCheckIndList.Count > 0&&crossIndNodeDic!=null)
            {
                foreach(string id in crossCheckIndList)
                {
                    if(crossIndNodeDic.ContainsKey(id))
                        list.Add(switchNodeToItem(crossIndNodeDic[id],true,5));
                }
            }
            return list;
        }

        /// <summary>
        /// 设置x、y轴选中触发联动
        /// </summary>
        public void XRSet()
        {
            // Does nothing when no list item is selected or when the selected item has no entry in
            // IndiatorSetInfoDict.
            if (listChart.SelectedItem == null) return;
            string selectdID = listChart.SelectedItem.Name;
            if (setInfo.IndiatorSetInfoDict.ContainsKey(selectdID))
                XYSet(setInfo.IndiatorSetInfoDict[selectdID].IsY2Axis);
        }

        /// <summary>
        /// Makes the two radios mutually exclusive from code. isRight selects y_radio (the
        /// secondary axis), otherwise x_radio. Each radio is assigned only when its value differs,
        /// and the opposite radio is always cleared before the target is set.
        /// </summary>
        private void XYSet(bool isRight)
        {
            if (isRight)
            {
                if (x_radio.Checked)
                    x_radio.Checked = false;
                if (!y_radio.Checked)
                    y_radio.Checked = true;
            }
            else
            {
                if (y_radio.Checked)
                    y_radio.Checked = false;
                if (!x_radio.Checked)
                    x_radio.Checked = true;
            }
        }

        /// <summary>
        /// 判断频度定位
        /// </summary>
        public void ListBoxRefresh()
        {
            // isBurn stays true unless the current selection is one of the checked items.
            bool isBurn = true;
            Item item = null;
            // Scans the whole list without breaking, so item ends up as the last checked item, not
            // the first.
            foreach (Item it in listChart.ItemList)
            {
                if (it.Checked)
                {
                    item = it;
                    if (listChart.SelectedItem == it)
                        isBurn = false;
                }
            }
            // Moves the selection only when it is not already on a checked item. Example: with A
            // checked, B unchecked and selected, and C checked, the selection moves to C. With
            // nothing checked, the selection is left alone.
            if (isBurn && item != null)
            {
                listChart.SelectedItem = item;
            }
            // Redraws even when the selection did not change, so new check states become visible.
            listChart.Refresh();
        }

        /// <summary>
        /// 确定数据长度事件
        /// </summary>
        public void SetDataCount(int count,bool isResetRect = true)
        {
            // Stores the count first so the selection handlers called next can read the new value.
            dataCount = count;
            // Re-runs the selection handler for the current view. In cross mode it uses the first
            // selected tree code and an empty second argument; otherwise it uses the list's
            // selected item, which may be null.
            if (ShowDataType == ShowDataType.Cross)
            {
                if (crossTreeChart.Table.SelectedCodeList != null &&
                    crossTreeChart.Table.SelectedCodeList.Count > 0)
                    CrossTreeChart_SelectRowChange(crossTreeChart.Table.SelectedCodeList[0], string.Empty);
            }
            else
                ListChart_SelectedItemChangedNoEvent(listChart.SelectedItem);
            // Skip the relayout by passing isResetRect = false.
            if(isResetRect)
                LayOut();
        }

        /// <summary>
        /// Forces the x-axis radio on without reading any indicator setting, unlike XRSet.
        /// </summary>
        public void ReSetxyRadio()
        {
            x_radio.Checked = true;
            y_radio.Checked = false;
        }

        /// <summary>
        /// 刷新指标说明
        /// </summary>
        public void UpdateLengedText()
        {
            if (listChart.SelectedItem == null)
                return;

            // Writes the legend text only when it differs from the stored LegedName, which avoids
            // needless text changes on the box.
            if (setInfo.IndiatorSetInfoDict.ContainsKey(listChart.SelectedItem.Name))
            {
                if (lengend_txtBox.Text != setInfo.IndiatorSetInfoDict[listChart.SelectedItem.Name].LegedName)
                    lengend_txtBox.Text = setInfo.IndiatorSetInfoDict[listChart.SelectedItem.Name].LegedName;
            }
        }

        /// <summary>
        /// Has an empty body; calling it changes nothing.
        /// </summary>
        public void SetAllInfo()
        {
        }

        /// <summary>
        /// 重置线型 实线 点样式 不填充
        /// </summary>
        public void ResetLineTypeAndPointType()
        {
            // Edits each setting object in place through its key, and the key collection itself is
            // not changed, so looping over Keys while assigning is valid. Each entry becomes width
            // 2, a solid dash style and Line_Type 0.
            if (setInfo.IndiatorSetInfoDict != null)
            {
                foreach (string str in setInfo.IndiatorSetInfoDict.Keys)
                {
                    setInfo.IndiatorSetInfoDict[str].Line_Width = 2.0f;
                    setInfo.IndiatorSetInfoDict[str].DashStyle = DashStyle.Solid;
                    setInfo.IndiatorSetInfoDict[str].Line_Type = 0;
                }
            }

            // Cross-section settings are reset only when the panel's source is Cross; otherwise
            // CrossIndiatorSetInfoDict is left untouched.
            if (_source == Source.Cross)
            {
                if (setInfo.CrossIndiatorSetInfoDict != null)
                {
                    foreach (string str in setInfo.CrossIndiatorSetInfoDict.Keys)
                    {
                        setInfo.CrossIndiatorSetInfoDict[str].Line_Width = 2.0f;
                        setInfo.CrossIndiatorSetInfoDict[str].DashStyle = DashStyle.Solid;
                        setInfo.CrossIndiatorSetInfoDict[str].Line_Type = 0;
                    }
                }
            }
            // Moves the first line combo to image index 1 and the second to image index 0 to match
            // the reset values.
            if (line_one_combox != null && line_one_combox.ItemImageList != null && line_one_combox.ItemImageList.Count > 0)
                line_one_combox.SelectedImage = line_one_combox.ItemImageList[1];
            if (line_two_combox != null && line_two_combox.ItemImageList != null && line_two_combox.ItemImageList.Count > 0)
                line_two_combox.SelectedImage = line_two_combox.ItemImageList[0];
        }

        /// <summary>
        /// isSToDoubles=true 不走事件 避免z图表不显示
        /// 区分用户通过什么事件触发该事件  使用开关控制
        /// </summary>
        public void UpdateChartType()
        {
            // Raises isSToDoubles so handlers triggered by the combo change can tell it came from
            // code rather than from the user.
            isSToDoubles = true;
            // With no selection the key is the empty string, and the lookup below then normally
            // returns early.
            string selectId = listChart.SelectedItem != null ? listChart.SelectedItem.Name : "";

            if (!setInfo.IndiatorSetInfoDict.ContainsKey(selectId))
                return;
            ChartType type = setInfo.IndiatorSetInfoDict[selectId].ChartType;
            SetListBoxChartType(type);
            isSToDoubles = false;
        }

        /// <summary>
        /// isSToDoubles=true 不走事件 避免z图表不显示
        /// 区分用户通过什么事件触发该事件  使用开关控制
        /// </summary>
        public void UpdateChartTypeCross()
        {
            // In cross mode the key is the selected tree node's id and the cross dictionary is
            // used; this branch does not touch isSToDoubles.
            if (ShowDataType == ShowDataType.Cross)
            {
                string selectId = SelectedNode != null ? SelectedNode.Id : "";

                if (!setInfo.CrossIndiatorSetInfoDict.ContainsKey(selectId))
                    return;
                ChartType type = setInfo.CrossIndiatorSetInfoDict[selectId].ChartType;
                SetListBoxChartType(type);
            }
            else
            {
                // The list branch behaves exactly like UpdateChartType.
                isSToDoubles = true;
                string selectId = listChart.SelectedItem != null ? listChart.SelectedItem.Name : "";

                if (!setInfo.IndiatorSetInfoDict.ContainsKey(selectId))
                    return;
                ChartType type = setInfo.IndiatorSetInfoDict[selectId].ChartType;
                SetListBoxChartType(type);
                isSToDoubles = false;
            }

        }

        /// <summary>
        /// 获取宏观指标中选择的指标
        /// </summary>
        /// <returns></returns>
        public Item GetSelectItem()
        {
            return listChart.SelectedItem;
        }

        /// <summary>
        /// 获取已选中的指标 并返回第一个
        /// </summary>
        /// <returns></returns>
        public Item GetFirstCheckItem()
        {
            // Returns the first checked item in list order, or null when nothing is checked or the
            // list is null.
            if (listChart.ItemList != null)
            {
                foreach (Item item in listChart.ItemList)
                {
                    if (item.Checked)
                        return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取句柄树中已选指标的第一个Text
        /// </summary>
        /// <returns></returns>
        public string CrossTreeFirstCheckText()
        {
            // The result follows the indicator root's child order, not the order of
            // crossCheckIndList. An empty string means no indicator is checked or the tree is not
            // loaded.
            if (crossCheckIndList != null && crossCheckIndList.Count > 0)
            {
                if (indRootNode != null && indRootNode.ChildNodeList != null && indRootNode.ChildNodeList.Count > 0)
                {
                    foreach (Node node in indRootNode.ChildNodeList)
                    {
                        if (crossCheckIndList.Contains(node.Id))
                            return node.Text;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 截面树数据源设置
        /// </summary>
        /// <param name="rootNodes"></param>
        /// <param name="nList"></param>
        public void SetDataSource(List<Node> rootNodes, List<Node> nList, List<string> checkNodeList = null)
        {
            // Loads the cross-section tree. rootNodes[0] must be the indicator root and
            // rootNodes[1] the area root, and nList holds the nodes beneath them. Checks come from
            // checkNodeList when it holds ids known to the tree. Otherwise they come from the
            // previous checks that still exist in the new data, and failing that from defaults:
            // the first indNodeCheckCountMax indicators and all areas.
            try
            {
                List<string> previousAreaList = new List<string>();
                List<string> previousIndList = new List<string>();
                //保存指标和区域节点的引用列表
                if (crossIndNodeDic == null)
                    crossIndNodeDic = new Dictionary<string, Node>();
                crossIndNodeDic.Clear();
                if (crossAreaNodeDic == null)
                    crossAreaNodeDic = new Dictionary<string, Node>();
                crossAreaNodeDic.Clear();
                //保存上一次的选项
                if (crossCheckIndList == null)
                    crossCheckIndList = new List<string>();
                else
                    previousIndList.AddRange(crossCheckIndList);
                crossCheckIndList.Clear();
                if (crossCheckAreaList == null)
                    crossCheckAreaList = new List<string>();
                else
                    previousAreaList.AddRange(crossCheckAreaList);
                crossCheckAreaList.Clear();

                //保存指标和区域根节点
                indRootNode = rootNodes[0];
                areaRootNode = rootNodes[1];

                if (crossTreeChart != null)
                {
                    //保存两类节点
                    foreach(Node node in nList)
                    {
                        // A node whose parent is the indicator root counts as an indicator. Every
                        // other node in nList, at any depth, lands in the area dictionary.
                        if (node.Pid == rootNodes[0].Id)
                            crossIndNodeDic[node.Id] = node;
                        else
                            crossAreaNodeDic[node.Id] = node;
                    }
                    //设置树数据源
                    crossTreeChart.SetDataSource(rootNodes, nList);

                    List<string> checkList = new List<string>();
                    // Keeps only requested ids that the tree's NodeDict knows; ids from other data
                    // are dropped silently.
                    if (checkNodeList != null && checkNodeList.Count > 0)
                    {
                        foreach (string kid in checkNodeList)
                        {
                            if (crossTreeChart.NodeDict.ContainsKey(kid))
                                checkList.Add(kid);
                        }
                    }
                    if (checkList != null && checkList.Count > 0)
                    {
                        crossTreeChart.SetCheckedList(checkList);
                        //指标和区域根节点保存选项
                        if (indRootNode != null && indRootNode.ChildNodeList != null && indRootNode.ChildNodeList.Count > 0)
                        {
                            // Rebuilds both saved lists from the roots' direct children in tree
                            // order, not in the caller's order. The number of checked indicators
                            // is not capped here.
                            int count = 0;
                            foreach (Node node in indRootNode.ChildNodeList)
                            {
                                if (checkList.Contains(node.Id))
                                {
                                    crossCheckIndList.Add(node.Id);
                                    count += 1;

                                }
                            }
                            foreach (Node node in areaRootNode.ChildNodeList)
                            {
                                if (checkList.Contains(node.Id))
                                {
                                    crossCheckAreaList.Add(node.Id);
                                }


                            }

                            // Forbids the unchecked indicators only when the checks exactly equal
                            // the cap. More or fewer than the cap leaves every node enabled.
                            if (count == indNodeCheckCountMax)
                            {
                                foreach (Node node in indRootNode.ChildNodeList)
                                {
                                    if (!checkList.Contains(node.Id))
                                        node.IsForbid = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        //1.保存之前的，设置
                        List<string> lastIndList = new List<string>();
                        List<string> lastAreaList = new List<string>();

                        // Keeps previous indicator ids only if they exist in the new indicator
                        // dictionary. Example: with old checks {a, b} and new data containing only
                        // a, the result is {a}. Since 1 is not the cap of 5, nothing is forbidden.
                        if (previousIndList.Count > 0)
                        {
                            //保存上一次指标选择
                            foreach (string id in previousIndList)
                            {
                                if (crossIndNodeDic.ContainsKey(id))
                                    lastIndList.Add(id);
                            }
                        }
                        if (previousAreaList.Count > 0)
                        {
                            //保存上一次区域选择
                            foreach (string id in previousAreaList)
                            {
                                if (crossAreaNodeDic.ContainsKey(id))
                                    lastAreaList.Add(id);
                            }
                        }

                        //用于设置树前端样式
                        List<string> tidList = new List<string>();
                        // Falls back to the first indNodeCheckCountMax indicator children only
                        // when no previous indicator survives.
                        if (lastIndList.Count > 0)
                        {
                            tidList.AddRange(lastIndList);
                            crossCheckIndList.AddRange(lastIndList);
                        }
                        else
                        {
                            if (indRootNode != null && indRootNode.ChildNodeList != null && indRootNode.ChildNodeList.Count > 0)
                            {
                                int count = 0;
                                foreach (Node node in indRootNode.ChildNodeList)
                                {
                                    tidList.Add(node.Id);
                                    crossCheckIndList.Add(node.Id);
                                    count += 1;
                                    if (count >= indNodeCheckCountMax)
                                        break;
                                }
                            }
                        }

                        // Areas are restored the same way, but the fallback checks all area
                        // children.
                        if (lastAreaList.Count > 0)
                        {
                            tidList.AddRange(lastAreaList);
                            crossCheckAreaList.AddRange(lastAreaList);
                        }
                        else
                        {
                            if (areaRootNode != null && areaRootNode.ChildNodeList != null && areaRootNode.ChildNodeList.Count > 0)
                            {
                                foreach (Node node in areaRootNode.ChildNodeList)
                                {
                                    tidList.Add(node.Id);
                                    crossCheckAreaList.Add(node.Id);
                                }
                            }
                        }

                        // tidList combines the indicator and area ids so that one call sets the
                        // tree's checks.
                        crossTreeChart.SetCheckedList(tidList);

                        if (indRootNode != null && indRootNode.ChildNodeList != null &&
                            indRootNode.ChildNodeList.Count > 0)
                        {
                            if (crossCheckIndList.Count == indNodeCheckCountMax)
                            {
                                foreach (Node node in indRootNode.ChildNodeList)
                                {
                                    if (!tidList.Contains(node.Id))
                                        node.IsForbid = true;
                                }
                            }
                        }
                    }

                }
                // Selects the first checked indicator in tree order and records it in
                // lastSelectId. This runs for every path, including when crossTreeChart is null.
                foreach (Node node in indRootNode.ChildNodeList)
                {
                    if (crossCheckIndList.Contains(node.Id))
                    {
                        lastSelectId = node.Id;
                        crossTreeChart.Table.SetSelectedCode(lastSelectId);
                        break;
                    }
                }
                setNoSelectItem();
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and stack trace and then swallowed.
                // Steps already done before the failure, such as cleared dictionaries and lists,
                // are not rolled back.
                LogUtility.LogTableMessage("截面树数据源设置异常："+ex.Message+ex.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// 四个combox设置
        /// </summary>
        public void SetLayout()
        {
            // Re-runs the selection handler for the current mode so the combo boxes repaint from
            // the stored settings. The mode is read from setInfo.ShowDataType, and nothing happens
            // when setInfo is null or nothing is selected.
            if (setInfo != null)
            {
                if (setInfo.ShowDataType == ShowDataType.Cross)
                {
                    if (SelectedNode != null)
                        CrossTreeChart_SelectRowChange(SelectedNode.Id, "");
                }
                else
                {
                    if (SelectedItem != null)
                        ListChart_SelectedItemChanged(SelectedItem);
                }
            }
        }


        #region  私有函数

        /// <summary>
        /// 根据选中ID显示3个辅助combox
        /// </summary>
        private void SetThreeBeforeShow()
        {
            // GetId returns the tree's selected code in cross mode, so the cross dictionary is
            // searched with the same kind of key.
            string selectId = GetId();
            if (ShowDataType == ShowDataType.Cross)
            {
                if (!setInfo.CrossIndiatorSetInfoDict.ContainsKey(selectId))
                    return;
                //3种点样式
                int index = 0;
                // Maps the symbol shape and fill to the point-style combo index: unfilled Cross,
                // Diamond and Circle are 0–2, and the filled forms are 3–5 in the same order.
                // Example: a filled Diamond gives 4. Any other SymbolType gives 0.
                switch (setInfo.CrossIndiatorSetInfoDict[selectId].SymbolType)
                {
                    case SymbolType.Cross:
                        index = setInfo.CrossIndiatorSetInfoDict[selectId].IsSymbolFill ? 3 : 0;
                        break;
                    case SymbolType.Diamond:
                        index = setInfo.CrossIndiatorSetInfoDict[selectId].IsSymbolFill ? 4 : 1;
                        break;
                    case SymbolType.Circle:
                        index = setInfo.CrossIndiatorSetInfoDict[selectId].IsSymbolFill ? 5 : 2;
                        break;
                }
                line_three_combox.MovingSelctedItemIndex = index;
            }
            else
            {
                if (!setInfo.IndiatorSetInfoDict.ContainsKey(selectId))
                    return;
                //3种点样式
                int index = 0;
                switch (setInfo.IndiatorSetInfoDict[selectId].SymbolType)
                {
                    case SymbolType.Cross:
                        index = setInfo.IndiatorSetInfoDict[selectId].IsSymbolFill ? 3 : 0;
                        break;
                    case SymbolType.Diamond:
                        index = setInfo.IndiatorSetInfoDict[selectId].IsSymbolFill ? 4 : 1;
                        break;
                    case SymbolType.Circle:
                        index = setInfo.IndiatorSetInfoDict[selectId].IsSymbolFill ? 5 : 2;
                        break;
                }
                line_three_combox.MovingSelctedItemIndex = index;
            }
        }

        /// <summary>
        /// 根据不同的线图方式 设置类型下拉框 和线型下拉框
        /// </summary>
        /// <param name="type"></param>
        public void SetListBoxChartType(ChartType type)
        {
            // Chooses the mapping by _source because the chart-type combo lists differ in cross
            // mode. The local functions below read type from the enclosing parameter. Both read
            // line_combox.SelectedItem.Id, so an item must already be selected.
            switch (_source)
            {
                case Source.Cross:
                    Cross();
                    break;
                default:
                    SingleOrMutil();
                    break;
            }


            void SingleOrMutil()
            {
                // Single/multi mode lists seven types with Ids 1–7 stored at ItemList index Id−1.
                // Example: Bars has Id 5 at index 4. The item is assigned only when the current Id
                // differs.
                switch (type)
                {
                    case ChartType.Line:
                        if (line_combox.SelectedItem.Id != 1)
                            line_combox.SelectedItem = line_combox.ItemList[0];
                        break;
                    case ChartType.SmoothLine:
                        if (line_combox.SelectedItem.Id != 2)
                            line_combox.SelectedItem = line_combox.ItemList[1];
                        break;
                    case ChartType.Point:
                        if (line_combox.SelectedItem.Id != 3)
                            line_combox.SelectedItem = line_combox.ItemList[2];
                        break;
                    case ChartType.Area:
                        if (line_combox.SelectedItem.Id != 4)
                            line_combox.SelectedItem = line_combox.ItemList[3];
                        break;
                    case ChartType.Bars:
                        if (line_combox.SelectedItem.Id != 5)
                            line_combox.SelectedItem = line_combox.ItemList[4];
                        break;
                    case ChartType.Bars2:
                        if (line_combox.SelectedItem.Id != 6)
                            line_combox.SelectedItem = line_combox.ItemList[5];
                        break;
                    case ChartType.CandleStick:
                        if (line_combox.SelectedItem.Id != 7)
                            line_combox.SelectedItem = line_combox.ItemList[6];
                        break;
                }
            }

            void Cross()
            {
                // Cross mode lists five types, so the same chart type has different Ids here.
                // Example: Bars is Id 3 at index 2, against Id 5 in the other mode.
                switch (type)
                {
                    case ChartType.Line:
                        if (line_combox.SelectedItem.Id != 1)
                            line_combox.SelectedItem = line_combox.ItemList[0];
                        break;
                    case ChartType.SmoothLine:
                        if (line_combox.SelectedItem.Id != 2)
                            line_combox.SelectedItem = line_combox.ItemList[1];
                        break;
                    case ChartType.Bars:
                        if (line_combox.SelectedItem.Id != 3)
                            line_combox.SelectedItem = line_combox.ItemList[2];
                        break;
                    case ChartType.Bars2:
                        if (line_combox.SelectedItem.Id != 4)
                            line_combox.SelectedItem = line_combox.ItemList[3];
                        break;
                    case ChartType.CandleStick:
                        if (line_combox.SelectedItem.Id != 5)
                            line_combox.SelectedItem = line_combox.ItemList[4];
                        break;
                    // Point and Area have no entry in the cross list and leave the current
                    // selection unchanged.
                    case ChartType.Point:
                        break;
                    case ChartType.Area:
                        break;
                }

            }
        }

        /// <summary>
        /// listbox 图片设置
        /// </summary>
        void SetListBoxImage()
        {
            // Gives all three checked states the orange check image and all three unchecked states
            // the empty box. Pair this with check-box mode.
            listChart.Icon_Checked_Hover_Down_Image = ImageIconManager.Checked_orange;
            listChart.Icon_Checked_Image = ImageIconManager.Checked_orange;
            listChart.Icon_Checked_Hover_Image = ImageIconManager.Checked_orange;
            listChart.Icon_Image = ImageIconManager.Unchecked_marco;
            listChart.Icon_Hover_Image = ImageIconManager.Unchecked_marco;
            listChart.Icon_Hover_Down_Image = ImageIconManager.Unchecked_marco;
            listChart.Forbit_Image = ImageIconManager.Forbit;
        }

        void SetListRadioImage()
        {

            // The radio-style counterpart of SetListBoxImage; both use the same forbidden image.
            listChart.Icon_Image = ImageIconManager.Radio_unchecked;
            listChart.Icon_Hover_Image = ImageIconManager.Radio_unchecked;
            listChart.Icon_Hover_Down_Image = ImageIconManager.Radio_unchecked;
            listChart.Icon_Checked_Image = ImageIconManager.Raido_checked_orange;
            listChart.Icon_Checked_Hover_Image = ImageIconManager.Raido_checked_orange;
            listChart.Icon_Checked_Hover_Down_Image = ImageIconManager.Raido_checked_orange;
            listChart.Forbit_Image = ImageIconManager.Forbit;
        }

        /// <summary>
        /// 复制数值
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        Item CreateItem(Item item)
        {
            // Builds a new Item from the listed properties only. Anything not named here, such as
            // IsForbit, keeps the new Item's default value.
            Item item_new = new Item()
            {
                ItemText = item.ItemText,
                Id = item.Id,
                Index = item.Index,
                Name = item.Name,
                Enabled = item.Enabled,
                Item_Type = item.Item_Type,
                Checked = item.Checked,
                IsHalfChecked = item.IsHalfChecked,
                Icon = item.Icon,
                SelectedIcon = item.SelectedIcon,
                MenuItemMode = item.MenuItemMode,
                Tag = item.Tag,
                OutId = item.OutId,
                IndID = item.IndID,
                Code = item.Code,
                Data = item.Data,
                OtherId = item.OtherId,
            };


            return item_new;
        }


        /// <summary>
        /// 选中线条变粗
        /// </summary>
        /// <param name="lineWidth"></param>
        private void SetLineWidth(float lineWidth,bool barBorderVisible)
        {
            string selectId = GetId();
            // The stored width is always one more than the argument. Example: 2 becomes 3. The key
            // from GetId must exist in IndiatorSetInfoDict, because the indexer is used directly.
            setInfo.IndiatorSetInfoDict[selectId].Line_Width = lineWidth + 1f;
            // Notifies subscribers only when LineCoarseandFine has a handler, passing the
            // barBorderVisible flag through unchanged.
            if (LineCoarseandFine != null)
                LineCoarseandFine(barBorderVisible);
        }

        /// <summary>
        /// 获取选中的id
        /// </summary>
        /// <returns></returns>
        string GetId()
        {
            // Key precedence: in cross mode, the first selected tree code; for Seasonal_5 or
            // Seasonal_6 charts, the season combo's selected Name; otherwise the list's selected
            // Name. Each falls back to an empty string.
            switch (ShowDataType)
            {
                case ShowDataType.Cross:
                    //如果是截面树 选中为 指标树
                    return crossTreeChart.Table.SelectedCodeList != null &&
                           crossTreeChart.Table.SelectedCodeList.Count > 0
                        ? crossTreeChart.Table.SelectedCodeList[0]
                        : "";
            }
            if (setInfo.ChartType == ChartType.Seasonal_6 || setInfo.ChartType == ChartType.Seasonal_5)
                return season_combox.SelectedItem == null ? "" : season_combox.SelectedItem.Name;
            else
                return listChart.SelectedItem == null ? "" : listChart.SelectedItem.Name;
        }

        private void SetComboxSize(ComboxExChart chart)
        {
           // Sizes the drop menu to fit every image plus 3 pixels, then scales the result for DPI.
           // Example: 6 images of height 20 give 123 before scaling. The list needs at least one
           // image because index 0 is read.
           int height = DPIHelper.Instance.GetDPIValue(chart.ItemImageList.Count * chart.ItemImageList[0].Height + 3);
            chart.DropMenu.MenuItemHeight = height;
            chart.DropMenu.Size = new System.Drawing.Size(chart.Width, height);
        }

        #region  控件创建函数
        /// <summary>
        /// 创建label控件
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        LableChart CreateLable(string text)
        {
            // Every factory below registers its control in Charts before returning it, so the
            // panel owns it.
            LableChart lable = new LableChart(ParentControl) { Text = text };
            Charts.Add(lable);
            return lable;
        }

        /// <summary>
        /// 创建说明框 只读
        /// </summary>
        /// <returns></returns>
        TextBoxChart CreateTextBox()
        {
            TextBoxChart textBoxChart_temp = new TextBoxChart(ParentControl);
            textBoxChart_temp.IsRadiusRect = true;
            // The corner radius uses the shared pad10 value, the same one the combo boxes use.
            textBoxChart_temp.Radius = pad10;
            textBoxChart_temp.BorderPen = PenManager.Pen_210_210_210;
            textBoxChart_temp.FontFormatManager = StringFormatManager.StringFormat_VCenter_HLeft;
            Charts.Add(textBoxChart_temp);
            return textBoxChart_temp;
        }

        RadioButtonChart CreateRadioButton(string text, string id)
        {
            RadioButtonChart radioButtonChart = new RadioButtonChart(ParentControl);
            radioButtonChart.BackgroundBrush = BrushManager.Brush_255_255_255;
            radioButtonChart.Text = text;
            radioButtonChart.IconImage = ImageIconManager.Radio_unchecked;
            radioButtonChart.HoverIconImage = ImageIconManager.Radio_unchecked;
            radioButtonChart.ClickIconImage = ImageIconManager.Radio_unchecked;
            radioButtonChart.Checked_IconImage = ImageIconManager.Raido_checked_orange;
            radioButtonChart.Checked_HoverIconImage = ImageIconManager.Raido_checked_orange;
            radioButtonChart.Checked_ClickIconImage = ImageIconManager.Raido_checked_orange;
            radioButtonChart.ID = id;
            // Every radio made here shares Radio_CheckedChanged; the id parameter is what
            // distinguishes them.
            radioButtonChart.CheckedChanged += Radio_CheckedChanged;
            Charts.Add(radioButtonChart);
            return radioButtonChart;
        }

        /// <summary>
        /// 创建Combox控件
        /// </summary>
        /// <returns></returns>
        ComboxExChart CreateCombox()
        {
            ComboxExChart combox = new ComboxExChart(ParentControl);
            combox.DrapArrowImage = ImageIconManager.Com_arrow;
            combox.IsDrowBorder = true;
            combox.IsRadiusRect = true;
            combox.Radius = pad10;
            combox.FontPadding = pad10;
            // Clearing the hover, click and back images leaves the combo drawn only by its rounded
            // border.
            combox.MouseClickImage = null;
            combox.MouseHoverImage = null;
            combox.BackImage = null;
            Charts.Add(combox);
            return combox;
        }

        /// <summary>
        /// 按钮样式
        /// </summary>
        /// <param name="text"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        ButtonExChart CreateButton(string text, string id,int raduis)
        {
            ButtonExChart btn = new ButtonExChart(ParentControl);
            btn.IsDrawBoder = false;
            btn.IsRadiusRect = true;
            btn.Radius = raduis;
            btn.BoderPen = PenManager.Pen_210_210_210;
            btn.MouseHoverBorderPen = PenManager.Pen_249_107_39;
            btn.FillPathBrush = BrushManager.Brush_255_255_255;
            btn.IsFillPath = true;
            btn.Caption = text;
            btn.ID = id;
            // Every button made here shares Btn_ButtonClick, and only the caption, id and radius
            // differ between them.
            btn.ButtonClick += new ButtonExChart.ButtonClickHandler(Btn_ButtonClick);
            Charts.Add(btn);
            return btn;
        }

        void SetButtonStatus(ButtonExChart btn, bool isSelected)
        {

            // Selected buttons get an orange border and text; unselected ones get a grey border
            // and dark text.
            btn.BoderPen = isSelected ? PenManager.Pen_249_107_39 : PenManager.Pen_210_210_210;
            btn.FontSolidBrush = isSelected ? BrushManager.Brush_249_107_39 : BrushManager.Brush_56_56_56;
            // Invalidates only the button's region so the new colours are redrawn.
            InvalidateRegion(btn);
        }

        public void ResetButtonStatus()
        {
            // Clears the highlight on all six layout buttons, including maxmin_btn.
            SetButtonStatus(center_btn, false);
            SetButtonStatus(left_btn, false);
            SetButtonStatus(right_btn, false);
            SetButtonStatus(up_btn, false);
            SetButtonStatus(down_btn, false);
            SetButtonStatus(maxmin_btn, false);
        }

        /// <summary>
        /// Clears five buttons and leaves maxmin_btn as it is. For Pie2d and Pie3d charts, left_btn
        /// is highlighted again unless PieDataPostion is ShowAll.
        /// </summary>
        public void ResetButtonStautsExpectMaxMin()
        {
            SetButtonStatus(center_btn, false);
            SetButtonStatus(left_btn, false);
            SetButtonStatus(right_btn, false);
            SetButtonStatus(up_btn, false);
            SetButtonStatus(down_btn, false);
            if (setInfo.ChartType == ChartType.Pie2d ||
                setInfo.ChartType == ChartType.Pie3d)
            {
                if (setInfo.PieDataPostion != PieDataPostion.ShowAll)
                    SetButtonStatus(left_btn, true);
            }
        }

        #endregion

        #endregion
    }
}
