/*
 * Builds a single-row toolbar of four buttons and five level check boxes, and uses the check-box
 * state to decide which tree node ids are listed and in what order. GetStockCodeList picks ids in
 * one of two ways: by depth level when any box is checked, or by walking expanded nodes from depth
 * 1 when none is. Sort and SortForRaRd then order such a list. With boxes checked they keep a
 * sorted top-level order filtered by level; otherwise they walk the tree and sort each expanded
 * node's children right after their parent. Button clicks are turned into a ToolType and raised
 * through ButtonClick, and any check-box change raises CheckedChanged. The Restore button clears
 * every box before it raises its event. The check-box fields are created in the constructor and
 * read by IsChecked and SortForChecked, so every public method relies on the constructor having
 * run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Data.DataCore;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.Tree;

namespace CalveTor.UI.Module.Analysis.BlockBrowser
{
    /// <summary>
    /// Chart that owns one panel chart holding the toolbar controls, plus the stateless
    /// list-building and sorting helpers that read the check boxes.
    /// </summary>
    public class BlockToolManager : UI.Base.ChartBase
    {
        /// <summary>
        /// Raised with no arguments whenever any level check box changes; subscribers read
        /// IsChecked or call GetStockCodeList to get the new state.
        /// </summary>
        public delegate void CheckedChangedHandler();
        public event CheckedChangedHandler CheckedChanged;
        /// <summary>
        /// Raised after a toolbar button click with the ToolType mapped from that button's ID.
        /// </summary>
        public delegate void ButtonClickHandler(ToolType toolType);
        public event ButtonClickHandler ButtonClick;

        /// <summary>
        /// One value per button ID handled in ButtonContainer_ButtonClick; Show is also what an ID
        /// matching none of the cases yields.
        /// </summary>
        public enum ToolType { Expand, Restore, Show, Hide }

        /// <summary>
        /// The only chart added to Charts; all buttons and check boxes are placed inside it through
        /// AddChart, and OnSizeChanged resizes it.
        /// </summary>
        PanlChart panlChart = null;

        /// <summary>
        /// Kept as a field, unlike the other three buttons, because GetStockCodeList enables or
        /// disables it from the check-box state.
        /// </summary>
        ButtonExChart btnExpand = null;

        /// <summary>
        /// checkBox1 through checkBox5 stand for depth levels 1 to 5; the level is taken from which
        /// field is read, not from the ID string each box carries.
        /// </summary>
        CheckBoxExChart checkBox1 = null, checkBox2 = null, checkBox3 = null, checkBox4 = null, checkBox5 = null;

        /// <summary>
        /// ParentControl must be assigned before IniToolBar, because every button and check box is
        /// constructed with it.
        /// </summary>
        public BlockToolManager(Control pControl)
        {
            ParentControl = pControl;

            IniToolBar();
        }

        private void IniToolBar()
        {
            panlChart = new PanlChart(ParentControl);
            panlChart.IsSigleLine = true;
            panlChart.IsShowChildChart = true;
            panlChart.BottomLinePen = PenManager.Pen_153_153_153;
            panlChart.Background = BrushManager.Brush_235_235_235;
            this.Charts.Add(panlChart);

            // Sizes are DPI-scaled but the 10-pixel gaps are not. If GetDPIValue returned its
            // input unchanged, the buttons would sit at x = 10, 100, 190 and 280, and the first
            // check box at 370.
            int width = DPIHelper.Instance.GetDPIValue(80);
            int height = DPIHelper.Instance.GetDPIValue(22);

            int space = 10;
            int top = DPIHelper.Instance.GetDPIValue(2);

            btnExpand = CreatButton("展开", "expand");
            panlChart.AddChart(btnExpand, space, top, width, height);
            btnExpand.ParentChartBase = panlChart;

            // Each step advances by the previous control's width plus the fixed 10-pixel gap, so
            // inserting a control here shifts everything to its right.
            space += width + 10;
            var btnRestore = CreatButton("还原", "restore");
            panlChart.AddChart(btnRestore, space, top, width, height);
            btnRestore.ParentChartBase = panlChart;

            space += width + 10;
            var btnShow = CreatButton("显示成份", "showdetail");
            panlChart.AddChart(btnShow, space, top, width, height);
            btnShow.ParentChartBase = panlChart;

            space += width + 10;
            var btnHide = CreatButton("隐藏成份", "hidedetail");
            panlChart.AddChart(btnHide, space, top, width, height);
            btnHide.ParentChartBase = panlChart;

            // Check boxes are narrower and shorter than buttons; with an unscaled width of 50 they
            // would follow at x = 370, 430, 490, 550 and 610.
            int width1 = DPIHelper.Instance.GetDPIValue(50);
            int height1 = DPIHelper.Instance.GetDPIValue(16);

            space += width + 10;
            // The unscaled 4-pixel offset moves the shorter check boxes down so they sit within
            // the button row.
            int top1 = top + 4;

            checkBox1 = CreateCheckBox("一级", "1");
            panlChart.AddChart(checkBox1, space, top1, width1, height1);

            space += width1 + 10;
            checkBox2 = CreateCheckBox("二级", "2");
            panlChart.AddChart(checkBox2, space, top1, width1, height1);

            space += width1 + 10;
            checkBox3 = CreateCheckBox("三级", "3");
            panlChart.AddChart(checkBox3, space, top1, width1, height1);

            space += width1 + 10;
            checkBox4 = CreateCheckBox("四级", "4");
            panlChart.AddChart(checkBox4, space, top1, width1, height1);

            space += width1 + 10;
            checkBox5 = CreateCheckBox("五级", "5");
            panlChart.AddChart(checkBox5, space, top1, width1, height1);
        }

        /// <summary>
        /// Every button shares one click handler, which tells buttons apart only by ID, so an ID
        /// changed here must also be changed in the switch in ButtonContainer_ButtonClick.
        /// </summary>
        ButtonExChart CreatButton(string caption, string id)
        {
            ButtonExChart buttonContain = new ButtonExChart(ParentControl);
            buttonContain.Caption = caption;
            buttonContain.ID = id;
            buttonContain.BackImage = ImageIconManager.Statcal_Btn_Image;
            buttonContain.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            buttonContain.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            buttonContain.ButtonClick += new UI.Controls.ButtonExChart.ButtonClickHandler(ButtonContainer_ButtonClick);
            return buttonContain;
        }

        /// <summary>
        /// Each box reports changes to the same handler, which ignores which box fired and only
        /// raises CheckedChanged.
        /// </summary>
        CheckBoxExChart CreateCheckBox(string caption, string id)
        {
            CheckBoxExChart checkBox = new CheckBoxExChart(ParentControl);
            checkBox.Caption = caption;
            checkBox.ID = id;
            checkBox.BackColorBrush = BrushManager.Brush_235_235_235;
            checkBox.ParentControl = ParentControl;
            checkBox.CheckBoxCheckedChanged += new UI.Controls.CheckBoxExChart.CheckBoxCheckedChangedHandler(CheckBoxControl_CheckBoxCheckedChanged);
            return checkBox;
        }

        /// <summary>
        /// Collects ids depth-first in pre-order and descends only into expanded nodes. An id
        /// already in the list is skipped, but its expanded children are still visited. Example: A
        /// expanded with children B and C, then D collapsed with child E, gives [A, B, C, D].
        /// </summary>
        private void AddNodeIdList(List<Node> nodeList, ref List<string> stockCodeList)
        {
            foreach (var node in nodeList)
            {
                if (!stockCodeList.Contains(node.Id))
                    stockCodeList.Add(node.Id);

                if (node.ChildNodeList != null && node.IsExpand)
                    AddNodeIdList(node.ChildNodeList, ref stockCodeList);
            }
        }

        /// <summary>
        /// 获取当前选中的成分股
        /// </summary>
        /// <param name="level"></param>
        /// <param name="isChecked"></param>
        /// <param name="stockCodeList"></param>
        private void LevelSelected(int level, bool isChecked, ref List<string> stockCodeList, Dictionary<int, List<string>> depthCodeDict)
        {
            // Adds the ids of one level when isChecked is true and removes them when it is false.
            // GetStockCodeList starts from an empty list and calls levels 1 to 5 in order, so a
            // removal only cancels an id added by an earlier level. Example: level 1 checked with
            // [X] and level 2 unchecked with [X, Y] leaves the list empty. A null dictionary or a
            // missing level changes nothing. An exception is logged and the list is left as it
            // stood.
            try
            {
                if (depthCodeDict == null || !depthCodeDict.ContainsKey(level))
                    return;

                List<string> sCodeList = depthCodeDict[level];

                if (sCodeList != null)
                {
                    foreach (string sCode in sCodeList)
                    {
                        if (isChecked)
                        {
                            if (!stockCodeList.Contains(sCode))
                                stockCodeList.Add(sCode);
                        }
                        else
                        {
                            if (stockCodeList.Contains(sCode))
                                stockCodeList.Remove(sCode);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 设置所有节点的是否展开的状态
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="isExpand"></param>
        void SetNodeExpandStatus(List<Node> nodeList, bool isExpand)
        {
            // Only nodes that have children get IsExpand set; leaf nodes keep whatever flag they
            // had. The recursion then applies the same rule to every descendant.
            nodeList.ForEach(t =>
            {
                if (t.ChildNodeList != null && t.ChildNodeList.Count > 0)
                {
                    t.IsExpand = isExpand;
                    SetNodeExpandStatus(t.ChildNodeList, isExpand);
                }
            });
        }

        #region   排序相关


        /// <summary>
        /// Used when no level is checked. Only depth-1 ids that are also in stockCodeList are
        /// sorted, and the tree is then expanded under them. depthCodeDict must have key 1 and
        /// nodeDict must hold every matched id; otherwise the lookup throws and Sort returns null.
        /// </summary>
        List<string> SortNoChecked(CyviRa sortCol,
            List<string> stockCodeList,
            Dictionary<int, List<string>> depthCodeDict,
            Dictionary<string, Node> nodeDict,
            Dictionary<int, List<Node>> depthNodeDict,
            Dictionary<string, string> selfDict)
        {
            // sCodeList records codes already taken, so when two top-level nodes share a Code only
            // the first is sorted. parentIdList holds the node ids to sort, and columnValueList
            // holds their Text values at the same indexes.
            List<string> sCodeList = new List<string>();
            List<string> columnValueList = new List<string>(stockCodeList.Count);
            List<string> selfCList = new List<string>(stockCodeList.Count);
            List<string> innerSelfCList = new List<string>(stockCodeList.Count);
            List<string> parentIdList = new List<string>();
            Dictionary<string, string> keyIdDict = new Dictionary<string, string>();

            #region  数据准备，主要是取出所有一级Node列表

            foreach (var id in depthCodeDict[1])
            {
                if (!stockCodeList.Contains(id))
                    continue;

                string code = nodeDict[id].Code;
                // keyIdDict is filled before the repeated-code check, so ids dropped for a
                // repeated Code still appear in it.
                keyIdDict[id] = nodeDict[id].OutId;

                if (!sCodeList.Contains(code))
                {
                    // A code counts as a self entry when DataCore reports it as self and selfDict
                    // maps it. The mapped inner code then replaces OutId as the sort key.
                    // selfCList and innerSelfCList record the pair at the same index so it can be
                    // swapped back after sorting.
                    if (Data.DataCore.DataCore.CreateInstance().IsSelf(code)
                        && selfDict != null && selfDict.ContainsKey(code))
                    {
                        #region  自选调整

                        var innerCode = selfDict[code];
                        keyIdDict[id] = innerCode;
                        selfCList.Add(code);
                        innerSelfCList.Add(innerCode);
                        sCodeList.Add(innerCode);//后面sCodeList会用于取值运算，不能把代码删除，只能替换

                        parentIdList.Add(id);

                        #endregion
                    }
                    else
                    {
                        sCodeList.Add(code);
                        parentIdList.Add(id);
                    }
                    // Text is added only for ids that enter parentIdList, which keeps both lists
                    // aligned for the frozen-column sort.
                    columnValueList.Add(nodeDict[id].Text);
                }
            }

            //第一级内容，计算获得的排序代码
            var sortedCList = GetSortResult(sortCol, parentIdList, columnValueList, keyIdDict);

            //子节点总是直接跟父节点一起替换。所以先替换自选代码
            for (int i = 0; i < sortedCList.Count; i++)
            {
                // Any sorted entry equal to an inner code is replaced by the self code at the same
                // index. Example: selfCList [S1], innerSelfCList [I1] and sorted [N2, I1] become
                // [N2, S1].
                var fCode = sortedCList[i];
                for (int j = 0; j < innerSelfCList.Count; j++)
                {
                    if (innerSelfCList[j] == fCode)
                    {
                        sortedCList[i] = selfCList[j];
                        break;
                    }
                }
            }

            #endregion

            // The entries are then matched against depth-1 node Ids, so only entries equal to such
            // an Id produce output.
            return SortNoChecked(sortCol, sortedCList, nodeDict, depthNodeDict);
        }

        /// <summary>
        /// For each sorted entry, every depth-1 node with that Id is emitted once, followed by its
        /// sorted expanded subtree. An entry with no matching depth-1 node adds nothing.
        /// depthNodeDict must contain key 1.
        /// </summary>
        List<string> SortNoChecked(CyviRa sortCol, List<string> sortCodeList, Dictionary<string, Node> nodeDict, 
            Dictionary<int, List<Node>> depthNodeDict)
        {
            List<string> sortedCList = new List<string>(sortCodeList.Count);
       

            #region  组织目录树排序
            foreach (var fCode in sortCodeList)
            {
                var fd = depthNodeDict[1].FindAll(t => t.Id == fCode);
                if (fd == null)
                    continue;

                foreach (var fn in fd)
                {
                    if (!sortedCList.Contains(fn.Id))//目录树去重
                        sortedCList.Add(fn.Id);

                    if (fn.ChildNodeList != null && fn.ChildNodeList.Count > 0 && fn.IsExpand)
                    {
                        SortChildNodes(sortCol, fn.ChildNodeList, ref sortedCList, nodeDict);
                    }
                }
            }

            #endregion
            return sortedCList;
        }

        /// <summary>
        /// 给子节点排序
        /// </summary>
        /// <param name="col">列信息</param>
        /// <param name="childNodeList">子节点列表</param> 
        /// <param name="sortedCList">排序后代码</param>
        /// <param name="nodeDict">所有节点字典</param>
        void SortChildNodes(CyviRa col, List<Node> childNodeList, ref List<string> sortedCList, Dictionary<string, Node> nodeDict)
        {
            // Sorts one set of siblings, keyed by Id to OutId with Text as the frozen-column
            // values, and appends each result in order. Expanded children are recursed into right
            // away, so a subtree always follows its parent. Example: P with children [C1, C2]
            // sorted to [C2, C1], where C2 is expanded with child G, yields P, C2, G, C1.
            // Self-code swapping is not applied at this level, and every returned id must be in
            // nodeDict.
            Dictionary<string, string> keyIdDict = new Dictionary<string, string>();
            List<string> cList = new List<string>(childNodeList.Count);
            List<string> cNameList = new List<string>(cList.Count);

            foreach (var childNode in childNodeList)
            {
                cList.Add(childNode.Id);
                cNameList.Add(childNode.Text);
                keyIdDict[childNode.Id] = childNode.OutId;
            }

            //获得一个排序并插入到根据节点的子节点后
            List<string> codeList = GetSortResult(col, cList, cNameList, keyIdDict);

            foreach (var findCode in codeList)
            {
                // An id already present is not appended again, but its expanded children are still
                // walked and appended.
                if (!sortedCList.Contains(findCode))//同级去重
                    sortedCList.Add(findCode);

                var node = nodeDict[findCode];

                if (node.ChildNodeList != null && node.ChildNodeList.Count > 0 && node.IsExpand)
                    SortChildNodes(col, node.ChildNodeList, ref sortedCList, nodeDict);
            }
        }

        /// <summary>
        /// Used when a level is checked. Unlike SortNoChecked, every id in stockCodeList enters the
        /// sort, not only depth-1 ids, so nodeDict must hold each of them. An empty input returns
        /// an empty list before any lookup.
        /// </summary>
        List<string> SortForChecked(CyviRa sortCol, List<string> stockCodeList, Dictionary<string, Node> nodeDict, 
            Dictionary<int,List<Node>> depthNodeDict, Dictionary<string, string> selfDict)
        {
            List<string> sCodeList = new List<string>();

            if (stockCodeList.Count == 0)
            {
                return sCodeList;
            }
            else
            {
                List<string> columnValueList = new List<string>();
                List<string> selfCList = new List<string>();
                List<string> innerSelfCList = new List<string>();
                List<string> parentIdList = new List<string>();
                Dictionary<string, string> keyIdDict = new Dictionary<string, string>();
                //数据准备
                foreach (string id in stockCodeList)
                {
                    // Same preparation as in SortNoChecked: the first node for each Code goes into
                    // parentIdList, and self codes are replaced by their inner codes for the sort.
                    string code = nodeDict[id].Code;
                    keyIdDict[id] = nodeDict[id].OutId;

                    if (!sCodeList.Contains(code))
                    {
                        if (Data.DataCore.DataCore.CreateInstance().IsSelf(code)
                            && selfDict != null && selfDict.ContainsKey(code))
                        {
                            var innerCode = selfDict[code];
                            keyIdDict[id] = innerCode;
                            selfCList.Add(code);
                            innerSelfCList.Add(innerCode);
                            sCodeList.Add(innerCode);
                            parentIdList.Add(id);
                        }
                        else
                        { 
                            sCodeList.Add(code);
                            parentIdList.Add(id);
                        }
                        columnValueList.Add(nodeDict[id].Text);//挑选出来的2级节点，一级节点不在此范畴
                    }
                }

                //第一级内容，计算获得的排序代码
                var sortedCList = GetSortResult(sortCol, parentIdList, columnValueList, keyIdDict);

                //子节点总是直接跟父节点一起替换。所以先替换自选代码
                for (int i = 0; i < sortedCList.Count; i++)
                {
                    var fCode = sortedCList[i];
                    for (int j = 0; j < innerSelfCList.Count; j++)
                    {
                        if (innerSelfCList[j] == fCode)
                        {
                            sortedCList[i] = selfCList[j];
                            break;
                        }
                    }
                }
                // The level filter keeps the sorted order and drops ids that are not on any
                // checked level.
                return SortForChecked(sortedCList, depthNodeDict);
                
            }
        }

        /// <summary>
        /// For each id it collects the nodes with that Id from each checked level, in level order.
        /// All collected nodes share the same Id, so the net effect is that the id is appended at
        /// most once, and only if some checked level in depthNodeDict contains it. SortForRaRd
        /// calls this directly on its input, and there the output order is simply the input order.
        /// </summary>
        List<string> SortForChecked(List<string> sortCodeList, Dictionary<int, List<Node>> depthNodeDict)
        {
            List<string> sCodeList = new List<string>();

            foreach (var id in sortCodeList)
            {
                List<Node> nList = new List<Node>();

                if (checkBox1.IsChecked)
                {
                    AddLevelNodes(1, id, depthNodeDict, nList);
                }
                if (checkBox2.IsChecked)
                {
                    AddLevelNodes(2, id, depthNodeDict, nList);
                }
                if (checkBox3.IsChecked)
                {
                    AddLevelNodes(3, id, depthNodeDict, nList);
                }
                if (checkBox4.IsChecked)
                {
                    AddLevelNodes(4, id, depthNodeDict, nList);
                }
                if (checkBox5.IsChecked)
                {
                    AddLevelNodes(5, id, depthNodeDict, nList);
                }

                nList.ForEach(t =>
                {
                    if (!sCodeList.Contains(t.Id))
                        sCodeList.Add(t.Id);
                });
            }
            return sCodeList;
        }

        /// <summary>
        /// Appends the nodes at one depth whose Id equals code; a level missing from depthNodeDict
        /// adds nothing. Callers always pass a list they already created.
        /// </summary>
        private void AddLevelNodes(int level, string code, Dictionary<int, List<Node>> depthNodeDict, List<Node> nList)
        {
            if (nList == null)
                nList = new List<Node>();

            if (depthNodeDict.ContainsKey(level))
            {
                var nodeList = depthNodeDict[level].FindAll(t => t.Id == code);
                if (nodeList != null && nodeList.Count > 0)
                    nList.AddRange(nodeList);
            }
        }

        #endregion
        #region   辅助方法

        /// <summary>
        /// 执行一次排序算法并输出结果
        /// </summary>
        /// <param name="col"></param>
        /// <param name="cList"></param>
        /// <param name="cNameList"></param>
        /// <param name="codeDict"></param>
        /// <returns></returns>
        List<string> GetSortResult(CyviRa col, List<string> cList, List<string> cNameList, Dictionary<string, string> codeDict)
        {
            //数值类别排序
            if (col.Frozen)
            {
                // The frozen path sorts cList by the matching cNameList values in col.IsAsc order,
                // so both lists must be the same length and in the same order.
                return Module.Analysis.TableNew.FunctionHelper.FrozenColumnSort(cList, null, 2, col.IsAsc, cNameList);
            }
            else
            {
                // This path receives only codeDict, so the ids sorted are codeDict's keys and
                // cList and cNameList are not used. Callers treat the returned entries as node ids
                // in both paths.
                return Module.Analysis.TableNew.FunctionHelper.SortBlockCode(col.IndicatorId,
                    codeDict, col.IsAsc, col.IsCustomerIndicator);
            }

        }


        #endregion

        #region   杂收益下单

        #region   排序相关

        /// <summary>
        /// Same tree walk as SortNoChecked, but the children of each node are sorted by their
        /// dataDict values. Entries of sortCodeList that the walk did not place are then
        /// value-sorted and appended at the end. Example: for [A, X], where A is a depth-1 node and
        /// X is not, the result is A, A's expanded children, then X.
        /// </summary>
        List<string> SortNoCheckedForRaRd(bool isAsc, List<string> sortCodeList, Dictionary<string, Node> nodeDict,
            Dictionary<int, List<Node>> depthNodeDict, Dictionary<string, double> dataDict)
        {
            List<string> sortedCList = new List<string>(sortCodeList.Count);

            #region  组织目录树排序
            foreach (var fCode in sortCodeList)
            {
                // depthNodeDict must contain key 1 or this lookup throws, and SortForRaRd then
                // returns null.
                var fdList = depthNodeDict[1].FindAll(t => t.Id == fCode);
                if (fdList == null || fdList.Count == 0)
                    continue;

                foreach (var fn in fdList)
                {
                    if (!sortedCList.Contains(fn.Id))//目录树去重
                        sortedCList.Add(fn.Id);

                    if (fn.ChildNodeList != null && fn.ChildNodeList.Count > 0 && fn.IsExpand)
                    {
                        SortChildNodesForRaRd(isAsc, fn.ChildNodeList, ref sortedCList, nodeDict, dataDict);
                    }
                }
            }


            // Leftovers without a dataDict entry go into strTmp only; the sort receives dataTmp,
            // which holds just the leftovers that have values.
            var strTmp = new List<string>();
            var dataTmp = new Dictionary<string, double>();

            //有多余的项目要排序
            foreach (var s in sortCodeList)
            {
                if (sortedCList.Contains(s))
                    continue;
                strTmp.Add(s);
                if (dataDict.ContainsKey(s))
                    dataTmp[s] = dataDict[s];
            }
            //排序
            if(strTmp.Count > 0)
            {
                var sortResult = Module.Analysis.TableNew.FunctionHelper.RaRdColumnSort(dataTmp, isAsc);
                sortedCList.AddRange(sortResult);
            }
            #endregion

            return sortedCList;
        }

        /// <summary>
        /// Children without a dataDict entry are left out of cDict and are therefore not placed by
        /// this walk. Each result is appended once, and its expanded children are sorted and
        /// appended right after it. nodeDict must contain every returned id.
        /// </summary>
        void SortChildNodesForRaRd(bool isAsc, List<Node> childNodeList, ref List<string> sortedCList,
            Dictionary<string, Node> nodeDict, Dictionary<string, double> dataDict)
        {
            Dictionary<string, double> cDict = new Dictionary<string, double>();

            foreach(var item in childNodeList)
            {
                if (!dataDict.ContainsKey(item.Id))
                    continue;
                cDict[item.Id] = dataDict[item.Id];
            }
            var result = Module.Analysis.TableNew.FunctionHelper.RaRdColumnSort(cDict, isAsc);

            foreach (var fCode in result)
            {
                if (!sortedCList.Contains(fCode))//同级去重
                    sortedCList.Add(fCode);

                var node = nodeDict[fCode];

                if (node.ChildNodeList != null && node.ChildNodeList.Count > 0 && node.IsExpand)
                    SortChildNodesForRaRd(isAsc, node.ChildNodeList, ref sortedCList, nodeDict, dataDict);
            }
        }
        #endregion

        #endregion

        // 询问是否勾选
        public bool IsChecked {
            get
            {
                // True when any of the five level boxes is checked. This single flag chooses the
                // branch in GetStockCodeList, Sort and SortForRaRd.
                return checkBox1.IsChecked || checkBox2.IsChecked ||checkBox3.IsChecked ||
                    checkBox4.IsChecked ||checkBox5.IsChecked;
            }
        }

        /// <summary>
        /// 获取当前选中的成分股
        /// </summary>
        /// <param name="depthNodeDict"></param>
        /// <param name="depthCodeDict"></param>
        public List<string> GetStockCodeList(Dictionary<int, List<Node>> depthNodeDict, Dictionary<int,List<string>> depthCodeDict)
        {
            // The Expand button is disabled while any level is checked, because the list then
            // comes from levels rather than from expansion state.
            bool isChecked = IsChecked;
            btnExpand.Enabled = !isChecked;

            List<string> stockCodeList = new List<string>();
            if (isChecked)
            {
                LevelSelected(1, checkBox1.IsChecked, ref stockCodeList, depthCodeDict);
                LevelSelected(2, checkBox2.IsChecked, ref stockCodeList, depthCodeDict);
                LevelSelected(3, checkBox3.IsChecked, ref stockCodeList, depthCodeDict);
                LevelSelected(4, checkBox4.IsChecked, ref stockCodeList, depthCodeDict);
                LevelSelected(5, checkBox5.IsChecked, ref stockCodeList, depthCodeDict);
            }
            else
            {
                if (depthNodeDict != null && depthNodeDict.Count > 0)
                {
                    // When depthNodeDict is not empty it must contain key 1; this method does not
                    // catch the lookup failure if it doesn't.
                    AddNodeIdList(depthNodeDict[1], ref stockCodeList);
                }
            }
            return stockCodeList;
        }



        /// <summary>
        /// 设置所有节点的是否展开的状态
        /// </summary>
        /// <param name="depthNodeDict"></param>
        /// <param name="isExpand"></param>
        public void NodeExpandStatus(Dictionary<int, List<Node>> depthNodeDict, bool isExpand)
        {
            // Each depth's list is processed, so deeper nodes are reached both through their own
            // depth list and through their parents. Both passes set the same value.
            if (depthNodeDict != null)
            {
                foreach (var nodeList in depthNodeDict.Values)
                {
                    SetNodeExpandStatus(nodeList, isExpand);
                }
            }
        }


        /// <summary>
        /// 设置顺序
        /// </summary>
        /// <param name="sortCol"></param>
        /// <param name="stockCodeList"></param>
        /// <param name="depthCodeDict"></param>
        /// <param name="nodeDict"></param>
        /// <param name="depthNodeDict"></param>
        /// <returns></returns>
        public List<string> Sort(CyviRa sortCol, List<string> stockCodeList, Dictionary<int,List<string>> depthCodeDict, 
            Dictionary<string, Node> nodeDict, Dictionary<int, List<Node>> depthNodeDict, Dictionary<string, string> selfDict)
        {
            // Any exception is logged and null is returned, so callers must check for null rather
            // than an empty list.
            try
            {
                if (IsChecked)
                {
                    return SortForChecked(sortCol, stockCodeList, nodeDict, depthNodeDict, selfDict);
                }
                else
                {
                    return SortNoChecked(sortCol, stockCodeList, depthCodeDict,nodeDict, depthNodeDict, selfDict);
                }
            }
            catch(Exception err)
            {
                LogUtility.LogTableMessage("数据中心：排序---" + err.Message + err.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 执行杂收益下单排序
        /// </summary>
        /// <param name="isAsc"></param>
        /// <param name="stockCodeList"></param>
        /// <param name="nodeDict"></param>
        /// <param name="depthNodeDict"></param>
        /// <param name="dataDict"></param>
        /// <returns></returns>
        public List<string> SortForRaRd(bool isAsc, List<string> stockCodeList, 
            Dictionary<string, Node> nodeDict, Dictionary<int, List<Node>> depthNodeDict, Dictionary<string, double> dataDict)
        {
            try
            {
                if (IsChecked)
                {
                    // This branch does not use isAsc, nodeDict or dataDict; the order follows
                    // stockCodeList, filtered by the checked levels.
                    return SortForChecked(stockCodeList, depthNodeDict);
                }
                else
                {
                    return SortNoCheckedForRaRd(isAsc, stockCodeList, nodeDict, depthNodeDict, dataDict);
                }
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：排序---" + err.Message + err.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// The box id and new state are ignored; listeners get no arguments and must read the boxes
        /// again. Exceptions thrown by subscribers are logged here instead of propagating.
        /// </summary>
        void CheckBoxControl_CheckBoxCheckedChanged(string id,bool isChecked)
        {
            try
            {
                if (CheckedChanged != null)
                    CheckedChanged();
            }
            catch(Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }


        /// <summary>
        /// The sender must be a ButtonExChart created by CreatButton. An ID matching none of the
        /// cases raises Show.
        /// </summary>
        void ButtonContainer_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart contain = sender as ButtonExChart;

            ToolType toolType = ToolType.Show;

            switch (contain.ID)
            {
                case "expand":
                    toolType = ToolType.Expand;
                    break;
                case "restore":
                    toolType = ToolType.Restore;
                    // The boxes are cleared before ButtonClick is raised, so Restore listeners
                    // already see IsChecked as false.
                    if (checkBox1.IsChecked) checkBox1.IsChecked = false;
                    if (checkBox2.IsChecked) checkBox2.IsChecked = false;
                    if (checkBox3.IsChecked) checkBox3.IsChecked = false;
                    if (checkBox4.IsChecked) checkBox4.IsChecked = false;
                    if (checkBox5.IsChecked) checkBox5.IsChecked = false;
                    break;
                case "showdetail":
                    toolType = ToolType.Show;
                    break;
                case "hidedetail":
                    toolType = ToolType.Hide;
                    break;
            }

            if (ButtonClick != null)
                ButtonClick(toolType);

        }

        /// <summary>
        /// Keeps the panel filling this chart's bounds and sets its minimum height to the same
        /// height on every resize.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            panlChart.MinHeight = this.Height;
            panlChart.ClientRectangle = new Rectangle(this.Left, this.Top, this.Width, this.Height);
        }

        #region  销毁

        /// <summary>
        /// Runs base disposal first, then drops all event subscribers so no handler fires on a
        /// disposed toolbar, then releases the panel and child controls. Any exception is logged,
        /// not rethrown.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                CheckedChanged = null;
                ButtonClick = null;
                if (btnExpand != null)
                {
                    btnExpand.Dispose();
                    btnExpand = null;
                }

                if (panlChart != null)
                {
                    panlChart.Dispose();
                    panlChart = null;
                }

                CheckChartDispose(checkBox1);
                CheckChartDispose(checkBox2);
                CheckChartDispose(checkBox3);
                CheckChartDispose(checkBox4);
                CheckChartDispose(checkBox5);

            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// Disposes the given check box when it is not null.
        /// </summary>
        void CheckChartDispose(CheckBoxExChart chart)
        {
            if (chart != null)
            {
                chart.Dispose();
                chart = null;
            }
        }

        #endregion
    }

    #region  节点类
    /// <summary>
    /// Tree element referenced by the id, depth and code dictionaries above. ChildNodeList may be
    /// null, and the traversals check for that before descending.
    /// </summary>
    public class Node
    {
        /// <summary>
        /// IsShowCheckBox starts as true; every other property keeps its type default.
        /// </summary>
        public Node()
        {
            IsShowCheckBox = true;
        }
        /// <summary>
        /// 文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 节点Id 自身Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 节点父Id
        /// </summary>
        public string Pid { get; set; }

        /// <summary>
        /// 深度
        /// </summary>
        public int Depth { get; set; }

        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsExpand { get; set; }

        /// <summary>
        /// 外部Id
        /// </summary>
        public string OutId { get; set; }

        /// <summary>
        /// 是否在右侧板块详细中显示
        /// </summary>
        public bool IsShowHistory { get; set; }

        /// <summary>
        /// 是否被禁用
        /// </summary>
        public bool IsForbid { get; set; }

        /// <summary>
        /// 子节点列表
        /// </summary>
        public List<Node> ChildNodeList { get; set; }

        /// <summary>
        /// 节点状态
        /// </summary>
        public PortfolioNodeStatus NodeStatus { get; set; }

        /// <summary>
        /// 节点类型
        /// </summary>
        public PortfolioNodeType NodeType { get; set; }

        public int Plevel { get; set; }

        /// <summary>
        /// 是否是根节点
        /// </summary>
        public bool IsCatalog { get; set; }

        /// <summary>
        /// 是否显示CheckBox
        /// </summary>
        public bool IsShowCheckBox { get; set; }

        /// <summary>
        /// 是否显示更多按钮
        /// </summary>
        public bool IsShowButton { get; set; }

        /// <summary>
        /// 其它Id
        /// </summary>
        public int OtherId { get; set; }

        public object Tag { get; set; }
        public int Category { get; set; }

        /// <summary>
        /// 复制Node
        /// </summary>
        /// <returns></returns>
        public Node Copy(bool isContainChids = false)
        {
            // Copies every property value onto a new node. Tag is copied by reference, so the copy
            // and the source share that object.
            Node node = new Node();
            node.Text = this.Text;
            node.Code = this.Code;
            node.Id = this.Id;
            node.Pid = this.Pid;
            node.Depth = this.Depth;
            node.IsExpand = this.IsExpand;
            node.OutId = this.OutId;
            node.IsShowHistory = this.IsShowHistory;
            node.IsForbid = this.IsForbid;
            node.NodeStatus = this.NodeStatus;
            node.NodeType = this.NodeType;
            node.Plevel = this.Plevel;
            node.IsCatalog = this.IsCatalog;
            node.IsShowCheckBox = this.IsShowCheckBox;
            node.IsShowButton = this.IsShowButton;
            node.Tag = this.Tag;
            node.OtherId = this.OtherId;
            node.Category = this.Category;
            // The copy always gets a new list, so it never has a null ChildNodeList even when the
            // source did.
            node.ChildNodeList = new List<Node>();

            if (isContainChids && this.ChildNodeList != null)
            { 
                //子节点列表
                foreach (var child in this.ChildNodeList)
                {
                    // Children are copied with Copy(false), so only one level is duplicated.
                    // Example: A with child B, which has child C, copied with true gives A' with
                    // child B', and B' has an empty child list.
                    node.ChildNodeList.Add(child.Copy(false));
                }
            }

            return node;
        }
    }

    #endregion
}
