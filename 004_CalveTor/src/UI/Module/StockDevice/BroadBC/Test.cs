/*
 * Builds a test screen that loads indicator templates from a data-center service and shows one
 * stock per row, with one column per indicator. Loading the template tree fills a list; picking an
 * entry rebuilds the indicator columns and asks DataCore for the template's stock list. That list
 * lands in stockDict and stockCodeList. From there the buttons request, filter or time the data.
 * Whenever the table reports its visible window through FillDataChanged, FillData writes only the
 * visible rows and columns. The request and block-elements events are matched to this chart by
 * ChartID, since both sources are shared with other charts.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.DataInterface;
using CalveTor.Global;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using CalveTor.UI.Module.Analysis.FinancialCompare;

namespace CalveTor.UI.Module.StockDevice.BroadBC
{
    /// <summary>
    /// Test screen combining a table, a template list, a text box and five buttons. All buttons
    /// share one click handler that switches on the button ID.
    /// </summary>
    public class Test : ChartBase
    {


        #region 变量

        private GroupBoxChart gbChart;
        private List<RadioButtonChart> rbList;
       
        /// <summary>
        /// 冻结列数
        /// </summary>
        int frozenColumnCount = 0;


        /// <summary>
        /// Three frozen columns (row number, code, name) followed by one column per indicator of
        /// the current template.
        /// </summary>
        private TableChart table;
        /// <summary>
        /// Codes in the order they appear as table rows; FillData maps visible row i to
        /// stockCodeList[firstRowIndex + i].
        /// </summary>
        private List<string> stockCodeList = new List<string>();
        private List<CalveTor.UI.Module.Analysis.BlockBrowser.Node> nodeList = new List<CalveTor.UI.Module.Analysis.BlockBrowser.Node>();
        private Dictionary<string, CalveTor.UI.Module.Analysis.BlockBrowser.Node> nodeDict = new Dictionary<string, CalveTor.UI.Module.Analysis.BlockBrowser.Node>();
        private Dictionary<string, CalveTor.UI.Module.Analysis.BlockBrowser.Node> checkedNodeDict = new Dictionary<string, CalveTor.UI.Module.Analysis.BlockBrowser.Node>();
        /// <summary>
        /// Row objects of the table's visible window, as handed over by the last FillDataChanged
        /// event; FillData writes cell values straight into them.
        /// </summary>
        private List<CalveTor.UI.Module.Analysis.Table.GarmeRia> rowList;
        private int firstColIndex;
        private int lastColIndex;

        private int firstRowIndex;
        private int lastRowIndex;


        private ComBoxTreeCheckedBoxNew boxNew;

        private ListControlChart listChart;


        private List<CalveTor.UI.Controls.BC.Item> itemList = new List<CalveTor.UI.Controls.BC.Item>();


        /// <summary>
        /// Created for the stock browser type; its DataPacketReceived and ModifyIndicatorComplate
        /// events are shared, so both handlers filter on ChartID.
        /// </summary>
        private CalveTor.DataInterface.DataCenterService service;
        private ButtonExChart btnChart, btnData, btnFilter, btnEidt, btnGetALLData;
        /// <summary>
        /// Template chosen in the list; stays null until a list item is selected, and most buttons
        /// do nothing until then.
        /// </summary>
        private CalveTor.DataInterface.DataTemplate dataTemplate;

        private TextBoxChart textBox;

        /// <summary>
        /// Started by the data button and read when the matching data packet arrives, to log the
        /// request's round-trip time.
        /// </summary>
        private System.Diagnostics.Stopwatch sss;

        private TestDraw testDraw;


        /// <summary>
        /// Stock entities keyed by code, filled from the block-elements reply and cleared on each
        /// template change; it also supplies the name column.
        /// </summary>
        private Dictionary<string, CalveTor.Data.Define.StockEntity> stockDict = new Dictionary<string, CalveTor.Data.Define.StockEntity>();





        #endregion



        /// <summary>
        /// Builds all child charts on the given parent control and hooks up the service and
        /// DataCore events. AddTable runs first, so the table is added to Charts before the buttons
        /// and the list.
        /// </summary>
        public Test(System.Windows.Forms.Control pControl)
        {
            ParentControl = pControl;

            stockCodeList = new List<string>();
            AddTable();
            #region 数据接口
            service = new CalveTor.DataInterface.DataCenterService(CalveTor.Global.BrowserType.STOCK);
            service.DataPacketReceived += Service_DataPacketReceived;
            service.ModifyIndicatorComplate += Service_ModifyIndicatorComplate;
            #endregion




            Image normal = ImageIconManager.Statcal_Btn_Image;
            Image down = ImageIconManager.Statcal_Btn_Click_Image;
            Image hover = ImageIconManager.Statcal_Btn_Moving_Image;
            btnChart = new ButtonExChart(ParentControl);
            btnChart.Caption = "读取模板";
            btnChart.ID = "load";
            btnChart.BackImage = normal;
            btnChart.MouseClickImage = down;
            btnChart.MouseHoverImage = hover;
            btnChart.ButtonClick += new ButtonExChart.ButtonClickHandler(BtnChart_ButtonClick);
            Charts.Add(btnChart);

            btnData = new ButtonExChart(ParentControl);
            btnData.Caption = "获取数据";
            btnData.ID = "data";
            btnData.BackImage = normal;
            btnData.MouseClickImage = down;
            btnData.MouseHoverImage = hover;
            btnData.ButtonClick += new ButtonExChart.ButtonClickHandler(BtnChart_ButtonClick);
            Charts.Add(btnData);

            btnFilter = new ButtonExChart(ParentControl);
            btnFilter.Caption = "筛选";
            btnFilter.ID = "filter";
            btnFilter.BackImage = normal;
            btnFilter.MouseClickImage = down;
            btnFilter.MouseHoverImage = hover;
            btnFilter.ButtonClick += new ButtonExChart.ButtonClickHandler(BtnChart_ButtonClick);
            Charts.Add(btnFilter);

            btnEidt = new ButtonExChart(ParentControl);
            btnEidt.Caption = "修改参数";
            btnEidt.ID = "edit";
            btnEidt.BackImage = normal;
            btnEidt.MouseClickImage = down;
            btnEidt.MouseHoverImage = hover;
            btnEidt.ButtonClick += new ButtonExChart.ButtonClickHandler(BtnChart_ButtonClick);
            Charts.Add(btnEidt);

            btnGetALLData = new ButtonExChart(ParentControl);
            btnGetALLData.Caption = "GetAll";
            btnGetALLData.ID = "getall";
            btnGetALLData.BackImage = normal;
            btnGetALLData.MouseClickImage = down;
            btnGetALLData.MouseHoverImage = hover;
            btnGetALLData.ButtonClick += new ButtonExChart.ButtonClickHandler(BtnChart_ButtonClick);
            Charts.Add(btnGetALLData);






            listChart = new ListControlChart(ParentControl);
            listChart.ItemList = itemList;
            listChart.SelectedItemChanged += ListChart_SelectedItemChanged;

            Charts.Add(listChart);

            textBox = new TextBoxChart(ParentControl);
            Charts.Add(textBox);
            testDraw = new TestDraw(ParentControl);
            Charts.Add(testDraw);

            DataCore.CreateInstance().BlockElementsDataReceived += Test_BlockElementsDataReceived;
        }

        /// <summary>
        /// Reacts to parameter-change replies; only the ChartID check is done, so a reply for this
        /// chart causes no further work.
        /// </summary>
        private void Service_ModifyIndicatorComplate(uint reqeustId, Dictionary<int, IndicatorEntity> indDict)
        {
            if (reqeustId != ChartID)
                return;
        }

        #region 接受数据
        /// <summary>
        /// Runs when requested indicator data arrives for this chart. It logs the time since the
        /// data button started sss and redraws the visible window with the new values.
        /// </summary>
        private void Service_DataPacketReceived(uint reqeustId, List<IndicatorEntity> indicatorList, bool isComplate)
        {
            if (reqeustId != ChartID)
                return;
            CalveTor.Global.LogUtility.LogTableMessage("接受数据："+sss.ElapsedMilliseconds.ToString()+"毫秒");
            FillData();
        }
        #endregion


        #region 测试数据

        /// <summary>
        /// Receives the stock list of the selected template's block. Codes already in stockDict are
        /// skipped, so a code that repeats within e.StockList becomes a single row. Because the
        /// list handler clears stockDict first, the reply normally rebuilds the rows from scratch.
        /// </summary>
        private void Test_BlockElementsDataReceived(object sender, BlockElementsEventArgs e)
        {
            if (e.ChartId != ChartID)
                return;

            stockCodeList.Clear();

            e.StockList.ForEach(t =>
            {
                if (!stockDict.ContainsKey(t.StockCode))
                {
                    stockDict[t.StockCode] = t;
                    stockCodeList.Add(t.StockCode);
                }
            });
            // Giving the table both the code list and the row count makes it size its rows and
            // raise FillDataChanged for the new window.
            table.CodeList = stockCodeList;



            table.RowCount = stockCodeList.Count;

        }


        #endregion
        /// <summary>
        /// Switches to the chosen template. Every column from index 3 onward is deleted, keeping
        /// the three frozen ones. For example, 3 frozen plus 5 indicator columns gives indices 3 to
        /// 7 to delete. One column is then added per indicator, and the block's stocks are
        /// requested asynchronously; the reply arrives in Test_BlockElementsDataReceived.
        /// </summary>
        private void ListChart_SelectedItemChanged(Controls.BC.Item item)
        {

            stockDict.Clear();
            dataTemplate = service.GetTemplate(item.Name, item.Id);


            List<int> colNumList = new List<int>();
            List<CyviRa> colList = new List<CyviRa>();
            for (int i = 3; i < table.ColumnList.Count; i++)
            {
                colNumList.Add(i);
                colList.Add(table.ColumnList[i]);
            }
            if (colNumList.Count > 0)
                table.DeleteColumn(colList, colNumList);

            dataTemplate.IndicatorList.ForEach(t =>
            {


                // The column keeps the indicator's CustomerId, which FillData later resolves back
                // to an IndicatorEntity; ids of 0 or below are skipped there.
                table.AddColumn(t.CategoryName).IndicatorId = t.CustomerId;
            });

            DataCore.CreateInstance().GetBlockElementsAsync(dataTemplate.PcList, ChartID);

        }


        /// <summary>
        /// Shared handler for the five buttons, dispatched on the ID set in the constructor.
        /// </summary>
        private void BtnChart_ButtonClick(object sender, MouseEventArgs e)
        {
           

            ButtonExChart btnChat = sender as ButtonExChart;
            // Without a selected template only load and edit run, since the other cases read
            // dataTemplate.
            if (dataTemplate == null && btnChat.ID != "load" && btnChat.ID != "edit")
                return;
            switch (btnChat.ID)
            {
                case "load":


                    // Only non-catalog nodes of the template tree become list items. Each item's
                    // Name holds the node Id and its Id holds Mark, the pair later passed to
                    // GetTemplate. itemList is appended to and not cleared, so each load adds the
                    // leaf entries after any already listed.
                    List<CalveTor.UI.Module.Analysis.Tree.NodeData> nd = service.GetTemplateTree();
                    if (nd != null)
                    {
                       

                        nd.ForEach(t =>
                        {
                            if (!t.IsCatalog)
                            {
                                itemList.Add(new CalveTor.UI.Controls.BC.Item()
                                {
                                    Id = t.Mark,
                                    ItemText = t.Name,
                                    Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                                    Name = t.Id
                                });
                            }
                        });
                        listChart.ItemList = itemList;
                    }


                    break;


                case "data":
                    // Rebuilds the row order from stockDict's keys, which also undoes an earlier
                    // filter, since filtering only replaces stockCodeList.
                    List<CalveTor.Data.Define.StockEntity> ltSt = new List<CalveTor.Data.Define.StockEntity>();
                    stockCodeList.Clear();

                    foreach (string key in stockDict.Keys)
                    {
                        ltSt.Add(stockDict[key]);
                        stockCodeList.Add(key);
                    }
                    
                    sss=System.Diagnostics.Stopwatch.StartNew();
                    // The request is asynchronous. The FillData call below shows whatever values
                    // the service already has, and Service_DataPacketReceived fills again once the
                    // packet arrives.
                    service.RequestData(ChartID, ltSt, dataTemplate.IndicatorList);
                    table.CodeList = stockCodeList;



                    table.RowCount = stockCodeList.Count;
                    FillData();
                    break;
                case "filter":
                    
                    // Filters over all codes in stockDict, not only the currently shown rows,
                    // using the template's FilterHelper; the result replaces the row order.
                    List<string> lt = new List<string>();
                    foreach (string key in stockDict.Keys)
                    {
                        lt.Add(key);


                    }
                    stockCodeList=service.Filter(lt, dataTemplate.FilterHelper);
                    
                    table.CodeList = stockCodeList;



                    table.RowCount = stockCodeList.Count;

                    FillData();
                    break;
                case "edit":
                    int num;
                    // The text box holds a table column index, counting the three frozen columns.
                    // An index outside the column list is ignored.
                    if (int.TryParse(textBox.Text, out num) && num >= 0 && num < table.ColumnList.Count)
                    {
                        // ColumnNumber and IndicatorId of the chosen column are sent so the
                        // service can change that indicator's parameters; the reply goes to
                        // Service_ModifyIndicatorComplate.
                        CyviRa ecc = table.ColumnList[num];
                        service.ModifyIndicatorParameter(ChartID, ecc.ColumnNumber, DataCore.CreateInstance().GetIndicatorEntityByCustomerId(ecc.IndicatorId));
                    }
                    break;
                case "getall":

                    // Timing run: fetches formatted values of every template indicator for every
                    // code in the table. The results are not kept; only the stock count and total
                    // milliseconds are logged.
                    CalveTor.Global.LogUtility.LogTableMessage("股票个数：" + table.CodeList.Count.ToString());
                    Stopwatch getAllWatch = System.Diagnostics.Stopwatch.StartNew();
                    foreach(IndicatorEntity ie in dataTemplate.IndicatorList)
                    {
                        service.GetFormatValue(table.CodeList, ie);
                    }
                    CalveTor.Global.LogUtility.LogTableMessage("获取所有数据：" + getAllWatch.ElapsedMilliseconds.ToString() + "毫秒");
                    break;


            }
        }





        /// <summary>
        /// Reads a CustomerConfig from a fixed file path; the result is not used, and any exception
        /// is caught and only its message kept in a local.
        /// </summary>
        private void OpenTemplate()
        {
            try
            {

                string FilePathAndName = @"E:\clicent\publish\ultimate\framework2.0\user\login\1000000000000001\FinancialCompare\tongbi.FCT";
               

                CalveTor.Global.CustomerConfig customerConfig = GetTemplate(FilePathAndName);


            }
            catch (Exception ex)
            {
                String ss = ex.Message;
            }
        }


        /// <summary>
        /// Deserializes a CustomerConfig from an XML file. It returns null when the file is missing
        /// or when deserialization throws, because o stays null in that case. An error while
        /// opening the stream is not caught here and reaches the caller.
        /// </summary>
        public static CalveTor.Global.CustomerConfig GetTemplate(string FilePathAndName)
        {
            CalveTor.Global.CustomerConfig cc = null;
            if (!File.Exists(FilePathAndName))
                return null;
            using (FileStream fStream = new FileStream(FilePathAndName, FileMode.Open))
            {
                object o = null;

                XmlSerializer xs = new XmlSerializer(typeof(CalveTor.Global.CustomerConfig));
                try
                {
                    // Prohibiting DTD processing and clearing the resolver makes a document-type
                    // declaration fail the read instead of being processed, and no external
                    // resources are fetched.
                    using (XmlReader reader = XmlReader.Create(fStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        o = xs.Deserialize(reader);
                    }
                }
                catch (Exception ex)
                {

                }
                // The as cast also yields null if the deserialized object is not a CustomerConfig.
                cc = o as CalveTor.Global.CustomerConfig;


               
            }
            return cc;
        }





        /// <summary>
        /// Builds a fixed two-level category tree of six top-level nodes. Child ids are the parent
        /// id followed by one digit, such as 1 giving 11, 12 and 13. Every node is registered in
        /// nodeDict. Add throws on a repeated id, so new ids must stay distinct.
        /// </summary>
        private void IniData()
        {
            Node node = new Node()
            {
                Text = "东财行业类",
                Id = "1",
                Depth = 1
            };
            node.ChildNodeList = new List<Node>()
            {
                new Node()
                {
                    Text = "东财一级行业",
                    Id = "11",
                    Depth = 2
                },
                 new Node()
                {
                    Text = "东财二级行业",
                    Id = "12",
                    Depth = 2
                },
                  new Node()
                {
                    Text = "东财三级行业",
                    Id = "13",
                    Depth = 2
                }
            };
            // Only the first category starts expanded, so SetRowCout would list its three children
            // plus the six top-level nodes, giving 9 rows.
            node.IsExpand = true;
            nodeList.Add(node);
            nodeDict[node.Id] = node;
            node.ChildNodeList.ForEach(t => nodeDict.Add(t.Id, t));

            node = new Node()
            {
                Text = "申万行业类",
                Id = "2",
                Depth = 1
            };

            node.ChildNodeList = new List<Node>()
            {
                new Node()
                {
                    Text = "申万一级行业",
                    Id = "21",
                    Depth = 2
                },
                 new Node()
                {
                    Text = "申万二级行业",
                    Id = "22",
                    Depth = 2
                },
                  new Node()
                {
                    Text = "申万三级行业",
                    Id = "23",
                    Depth = 2
                }
            };
            nodeList.Add(node);

            nodeDict[node.Id] = node;
            node.ChildNodeList.ForEach(t => nodeDict.Add(t.Id, t));

            node = new Node()
            {
                Text = "GICS行业类",
                Id = "3",
                Depth = 1
            };
            node.ChildNodeList = new List<Node>()
            {
                new Node()
                {
                    Text = "GICS一级行业",
                    Id = "31",
                    Depth = 2
                },
                 new Node()
                {
                    Text = "GICS二级行业",
                    Id = "32",
                    Depth = 2
                },
                  new Node()
                {
                    Text = "GICS三级行业",
                    Id = "33",
                    Depth = 2
                }
            };
            nodeList.Add(node);
            nodeDict[node.Id] = node;
            node.ChildNodeList.ForEach(t => nodeDict.Add(t.Id, t));
            node = new Node()
            {
                Text = "证监会行业类",
                Id = "4",
                Depth = 1
            };

            node.ChildNodeList = new List<Node>()
            {
                new Node()
                {
                    Text = "证监会门类",
                    Id = "41",
                    Depth = 2
                },
                 new Node()
                {
                    Text = "证监会大类",
                    Id = "42",
                    Depth = 2
                }
            };
            nodeList.Add(node);
            nodeDict[node.Id] = node;
            node.ChildNodeList.ForEach(t => nodeDict.Add(t.Id, t));

            // This category has no ChildNodeList, so it is never expanded into rows and only its
            // own id is registered.
            node = new Node()
            {
                Text = "概念类",
                Id = "5",
                Depth = 1
            };

            nodeList.Add(node);
            nodeDict[node.Id] = node;

            node = new Node()
            {
                Text = "地域类",
                Id = "6",
                Depth = 1
            };
            node.ChildNodeList = new List<Node>()
            {
                new Node()
                {
                    Text = "地区",
                    Id = "61",
                    Depth = 2
                },
                 new Node()
                {
                    Text = "省份",
                    Id = "62",
                    Depth = 2
                },
                  new Node()
                {
                    Text = "城市",
                    Id = "63",
                    Depth = 2
                }
            };
            nodeList.Add(node);
            nodeDict[node.Id] = node;
            node.ChildNodeList.ForEach(t => nodeDict.Add(t.Id, t));
        }






        #region table
        /// <summary>
        /// Creates the table with its three frozen columns and adds it to Charts. frozenColumnCount
        /// ends at 3 and is later passed to FunctionHelper.FirstVisibleCellIndex.
        /// </summary>
        private void AddTable()
        {
            table = new TableChart(ParentControl);
            table.Property.IsDistinguishOddRow = true;
            table.Property.IsShowHeader = true;
            table.Property.IsHideParamter = true;
            CyviRa mc = table.AddColumn("序号", null, true, ColumnMode.NumberColumn, false);
            mc.Width = 40;
            mc.ShowParam = false;
            frozenColumnCount++;
            mc = table.AddColumn("编码", null, true, ColumnMode.TextColumn, false);
            mc.ShowParam = false;
            mc.Width = 100;
            frozenColumnCount++;
            mc.DataType = EmCore.Utils.DataType.TEXT;
            // Negative indicator ids mark the code and name columns as non-indicator columns, so
            // FillData skips them.
            mc.IndicatorId = -1;

            mc = table.AddColumn("名称",null, true, ColumnMode.TextColumn, false);
            mc.ShowParam = false;
            mc.Width = 120;
            frozenColumnCount++;
            mc.DataType = EmCore.Utils.DataType.TEXT;
            mc.IndicatorId = -2;

            Charts.Add(table);

            // The table raises this whenever its visible window changes; the handler caches the
            // window and refills it.
            table.FillDataChanged += Table_FillDataChanged;




        }

        /// <summary>
        /// Handles a click on a category row. A status toggle flips IsExpand and rebuilds the rows.
        /// A checkbox click toggles the node in checkedNodeDict and sets its direct children to the
        /// same state; grandchildren are not touched. It returns false in every case.
        /// </summary>
        private bool Table_TreeNodeClick(bool isTriggerHistory, bool isTriggerNodeStatus, string nodeId, bool isClickCheckBox)
        {
            if (nodeDict.ContainsKey(nodeId))
            {
                if (isTriggerNodeStatus)
                {
                    bool val = nodeDict[nodeId].IsExpand;
                    nodeDict[nodeId].IsExpand = !val;
                    SetRowCout();
               
                    FillData();
                }
                if (isClickCheckBox)
                {
                    CalveTor.UI.Module.Analysis.BlockBrowser.Node n = nodeDict[nodeId];
                    if (checkedNodeDict.ContainsKey(nodeId))
                    {
                        checkedNodeDict.Remove(nodeId);
                        if (n.ChildNodeList != null)
                            ChildNodesUnCheckedAll(n.ChildNodeList);
                    }
                    else
                    {
                        checkedNodeDict[nodeId] = nodeDict[nodeId];
                        if (n.ChildNodeList != null)
                            ChildNodesCheckedAll(n.ChildNodeList);
                    }

                    FillData();
                    table.Refresh();
                }

            }

            return false;
        }
        /// <summary>
        /// Marks each node of the given list as checked, without descending into their children.
        /// </summary>
        private void ChildNodesCheckedAll(List<CalveTor.UI.Module.Analysis.BlockBrowser.Node> nodeList)
        {
            nodeList.ForEach(t =>
            {
                if (!checkedNodeDict.ContainsKey(t.Id))
                    checkedNodeDict[t.Id] = t;
            });
        }

        /// <summary>
        /// Removes each node of the given list from the checked set, without descending.
        /// </summary>
        private void ChildNodesUnCheckedAll(List<CalveTor.UI.Module.Analysis.BlockBrowser.Node> nodeList)
        {
            nodeList.ForEach(t =>
            {
                if (checkedNodeDict.ContainsKey(t.Id))
                    checkedNodeDict.Remove(t.Id);
            });
        }

        /// <summary>
        /// Flips the checked state of a node and then of each descendant separately. A child
        /// already in the opposite state from its parent ends up flipped too, so parent and
        /// children are not forced to agree.
        /// </summary>
        private void SetCheckedStatus(CalveTor.UI.Module.Analysis.BlockBrowser.Node n)
        {
            if (checkedNodeDict.ContainsKey(n.Id))
                checkedNodeDict.Remove(n.Id);
            else
                checkedNodeDict[n.Id] = n;
            if (n.ChildNodeList != null && n.ChildNodeList.Count > 0)
            {
                n.ChildNodeList.ForEach(t =>
                {
                    SetCheckedStatus(t);
                });
            }
        }

        /// <summary>
        /// Reports true once the given list holds at least one checked and one unchecked node. An
        /// empty list or one where all nodes share a state gives false.
        /// </summary>
        private bool IsHalfChecked(List<CalveTor.UI.Module.Analysis.BlockBrowser.Node> nodeList)
        {
            bool isHalf = false;
            bool isChecked = false;
            bool isUnChecked = false;
            nodeList.ForEach(t =>
            {
                if (checkedNodeDict.ContainsKey(t.Id))
                    isChecked = true;

                else
                    isUnChecked = true;
                if (isChecked && isUnChecked)
                    isHalf = true;
                if (t.ChildNodeList != null && t.ChildNodeList.Count > 0 && !isHalf)
                    IsHalfChecked(t.ChildNodeList);
            });



            return isHalf;
        }

        /// <summary>
        /// Rebuilds the rows from the category tree instead of stocks: node ids become the codes,
        /// in depth-first order.
        /// </summary>
        private void SetRowCout()
        {
            stockCodeList.Clear();
            nodeList.ForEach(t =>
            {

                AddNode(t);
            }
            );
            table.CodeList = stockCodeList;
            table.RowCount = stockCodeList.Count;
        }

        /// <summary>
        /// Adds the node's id and then, only if it is expanded and has children, each child's
        /// subtree before moving on to the next sibling.
        /// </summary>
        private void AddNode(CalveTor.UI.Module.Analysis.BlockBrowser.Node n)
        {
            stockCodeList.Add(n.Id);
            if (n.IsExpand && n.ChildNodeList != null && n.ChildNodeList.Count > 0)
            {
                n.ChildNodeList.ForEach(t =>
                {

                    AddNode(t);
                }
            );
            }
        }



        /// <summary>
        /// Stores the visible rows and the row and column range of the table's window, then refills
        /// it. The frozen-column range is not stored.
        /// </summary>
        private void Table_FillDataChanged(List<CalveTor.UI.Module.Analysis.Table.GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
		{
            this.rowList = rowList;
            this.firstColIndex = firstColumnIndex;
            this.lastColIndex = lastColumnIndex;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
            FillData();
        }
        /// <summary>
        /// Writes the table's visible window. First the three frozen cells of each visible row are
        /// filled from stockCodeList and stockDict. Then, for each visible indicator column, the
        /// formatted values for the visible codes are fetched and written in. Any exception ends
        /// the fill and is discarded, leaving the cells written so far.
        /// </summary>
        private void FillData()
        {
            try
            {
                // The window end is treated as exclusive. For rows 20 to 30 that gives 10 rows;
                // the first gets code index 20 and shows the row number 21.
                int rowsCount = lastRowIndex - firstRowIndex;



                int codeIndex = firstRowIndex;

                List<string> codeBh = new List<string>();

                for (int i = 0; i < rowsCount; i++)
                {
                    string code = "";
                    // Stops when the window runs past the last code, for example near the end of a
                    // short list, so the trailing rows keep their old cells.
                    if (codeIndex > stockCodeList.Count - 1)
                    {

                        break;
                    }
                    code = stockCodeList[codeIndex];
                    codeBh.Add(code);

                    rowList[i].CellList[0].CellValue = ((codeIndex + 1)).ToString();
                    rowList[i].CellList[1].CellValue = code;
                    rowList[i].CellList[2].CellValue = stockDict[code].StockName;
                    codeIndex++;
                }

                // Starting cell index for the scrollable columns. It is raised by one before each
                // indicator column is written, so indicator columns occupy consecutive cells after
                // it.
                int frozenCount = FunctionHelper.FirstVisibleCellIndex(firstColIndex, lastColIndex, frozenColumnCount);

                for (int i = firstColIndex; i <= lastColIndex; i++)
                {
                    if (rowsCount <= 0 || i > table.ColumnList.Count - 1)
                        break;
                    CyviRa ec = table.ColumnList[i];
                    // Skips the code and name columns, which carry ids -1 and -2, and any column
                    // without a positive indicator id.
                    if (ec.IndicatorId<=0)
                        continue;
                    frozenCount++;
                    IndicatorEntity ie = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(ec.IndicatorId);
                    // Values come back keyed by stock code for just the visible codes in codeBh,
                    // and each row looks up its value by the code in its second cell.
                    Dictionary<string, string> dic = service.GetFormatValue(codeBh,ie);
                    for (int j = 0; j < lastRowIndex - firstRowIndex; j++)
                    {
                        if (frozenCount > rowList[j].CellList.Count - 1)
                            break;
                        string key = rowList[j].CellList[1].CellValue;
                        if (string.IsNullOrEmpty(key))
                            continue;
                        rowList[j].CellList[frozenCount].CellValue = dic[key];
                    }


                }
            }
            catch
            {
            }
        }


        #endregion



        private void AddRadioControl()
        {
        }

        /// <summary>
        /// Keeps the radio buttons exclusive: when one becomes checked, every other checked button
        /// in rbList is unchecked. Unchecking one changes nothing else.
        /// </summary>
        private void Rb_CheckedChanged(string id, bool isChecked)
        {
            if (isChecked)
            {
                rbList.ForEach(t =>
                {
                    if (t.ID != id)
                    {
                        if (t.Checked)
                            t.Checked = false;
                    }

                });
            }

        }

        /// <summary>
        /// Lays out the children from the chart's top-left corner. The five 60x24 buttons sit in a
        /// row 10 px apart, so with Left 0 they start at x 10, 80, 150, 220 and 290. The 400x300
        /// list goes below them and the 500x400 test drawing below the list.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);


            btnChart.ClientRectangle = new Rectangle(Left + 10, Top + 10, 60, 24);
            btnData.ClientRectangle = new Rectangle(btnChart.Right + 10, btnChart.Top, btnChart.Width, btnChart.Height);
            btnFilter.ClientRectangle = new Rectangle(btnData.Right + 10, btnChart.Top, btnChart.Width, btnChart.Height);
            btnEidt.ClientRectangle = new Rectangle(btnFilter.Right+10,btnChart.Top, btnChart.Width, btnChart.Height);
            btnGetALLData.ClientRectangle = new Rectangle(btnEidt.Right + 10, btnChart.Top, btnChart.Width, btnChart.Height);


            listChart.ClientRectangle = new Rectangle(btnChart.Left, btnChart.Bottom + 10, 400, 300);

            // The table starts level with the buttons, right of the list. It stretches to 10 px
            // from the chart's right edge and matches the list's 300 px height.
            table.ClientRectangle = new Rectangle(listChart.Right + 10, btnChart.Top, Right - listChart.Right - 20, listChart.Height);
            testDraw.ClientRectangle = new Rectangle(btnChart.Left, listChart.Bottom + 10, 500, 400);

        }


    }


    /// <summary>
    /// Chart that only paints its client rectangle with BrushManager.Brush_255_255_255 on top of
    /// the base background.
    /// </summary>
    public class DrawLineHelper : ChartBase
    {
        public DrawLineHelper(Control pCon)
        {
            ParentControl = pCon;


        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(CalveTor.UI.Base.BrushManager.Brush_255_255_255, ClientRectangle);
        }


        /// <summary>
        /// Invalidates its own region after a resize so the background is repainted at the new
        /// size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            InvalidateRegion(this);
        }


    }
}
