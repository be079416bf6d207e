/*
 * Builds a stock-screening panel from tab strips (one strip per block in the data that
 * BroadDataHelper supplies), an expandable advanced-screening area, a row of buttons and an
 * EMTable. The constructor only stores the template ids; DelayLoad must run next to create the
 * child controls, subscribe to data events and call LoadData, which builds the strips and restores
 * any saved template. Picking a value in a strip pop-up goes through Filter, which adds or reuses
 * an indicator column, records a NewBroadFilterElement in columnFileterElementDict by column
 * number, applies the condition to stockFilterHelper and requests values. Picking blocks fills
 * sigleBlockCodeList or catalogChildCatalogDict, and RequestBlockElements fetches their stocks
 * under a fresh guid. Replies fill the master table, and FilterCombin shows either that table or a
 * filtered copy of it built by FilterTable.
 */
#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EmAppBase;
using EmBlockMag.BlockDetails;
using EmChart;
using EmCore;
using EmCore.Utils;
using DataCore = CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.DataCore.Parameter.DataService;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using static CalveTor.Data.Define.EventArgsMgr;
using CalveTor.DataInterface;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.FilterManager.FilterForm;
using CalveTor.UI.Module.IndexMgr;
using CalveTor.UI.Module.Parameter;
using CalveTor.UI.Module.StockDevice.BroadForm;
using CalveTor.UI.Module.StockDevice.NewTemplate;
using CalveTor.Data.ConnectManager;
using VScrollBar = CalveTor.UI.CommonChart.VScrollBar;
#endregion

namespace CalveTor.UI.Module.StockDevice.BroadBC {
    /// <summary>
    /// 3.0新的选股条件
    /// </summary>
    public class NewBroadSelectedStock : ChartBase {
        #region Fields
        /// <summary>
        /// 是否是系统模板
        /// </summary>
        bool isSystemplate = false;

        /// <summary>
        /// Template location; LoadData loads a saved plan only when both ids are non-empty, and the
        /// save buttons pass categoryId on to the save form.
        /// </summary>
        string categoryId = "";
        string templateId = "";
        /// <summary>
        /// 高级选股按钮
        /// </summary>
        private SeniorStockButton seniorStockFilter = null;
        /// <summary>
        /// 高级选股按钮Top
        /// </summary>
        private int seniorStockTop = 0;
        /// <summary>
        /// 高级选股Button的top
        /// </summary>
        bool isSeniorStockBtnHover = false;
        /// <summary>
        /// 高级选股Tile
        /// </summary>
        private string seniorTitle = "高级选股";
        /// <summary>
        /// 高级选股区域
        /// </summary>
        private Rectangle seniorTitleBtnRect = new Rectangle();

        /// <summary>
        /// 高级选股区域高度
        /// </summary>
        private int seniorHeight = 0;

        /// <summary>
        /// 另存模板
        /// </summary>
        private ButtonExChart btnSaveOtherTemplate;
        /// <summary>
        /// 保存模板
        /// </summary>
        private ButtonExChart btnSaveTemplate;
        /// <summary>
        /// 导出EXCEL
        /// </summary>
        private ButtonExChart btnExportExcel;
        /// <summary>
        /// 创建模板
        /// </summary>
        private ButtonExChart btnCreateTemplate;

        /// <summary>
        ///报表期
        /// </summary>
        private DropReportTemplate dropReportTemplate;
        /// <summary>
        /// 报告期
        /// </summary>
        private DropReportTemplate reportTemplateForParam;
        /// <summary>
        /// 可交易天数
        /// </summary>
        private DropTextEditTemplate dropTextEditTemplate;
        /// <summary>
        /// 行业
        /// </summary>
        private DropNodeTemplate dropIndustryTemplate;
        /// <summary>
        /// 公司
        /// </summary>
        private DropCompanyTemplate dropCompanyTemplate;
        /// <summary>
        /// 范围区间
        /// </summary>
        private SectionTemplateForm sectionTemplateForm;
        /// <summary>
        /// 日期勾选
        /// </summary>
        private DateCheckTemplateForm dateCheckTemplateForm;

        /// <summary>
        /// 表格、
        /// </summary>
        private EMTableChart emTableChart;
        /// <summary>
        /// 列表
        /// </summary>
        private EMTable table = null;

        /// <summary>
        /// TabControl列表
        /// </summary>
        private List<TabTextControlChart> tabControlList = null;

        /// <summary>
        /// Template code of the block element clicked last ("1" or "2"); GetBlockTreeList passes it
        /// to ShowTempalteTabControl to choose between the industry and company pickers.
        /// </summary>
        private string blockTemplate = "";
        /// <summary>
        /// 滚动条
        /// </summary>
        private VScrollBar vScrollBar = null;
        /// <summary>
        /// Pixels by which the strips, advanced area and buttons are pushed up by vertical
        /// scrolling; LayOut subtracts it from Top, and SetVsMovingHeight caps it at reduceRowCount
        /// rows.
        /// </summary>
        private int currentMovingHeight = 0;
        /// <summary>
        /// Horizontal inset in pixels used on both sides of every child area in LayOut and when
        /// drawing.
        /// </summary>
        private const int padding = 10;

        /// <summary>
        /// Click point saved before a pop-up opens, because the block tree arrives in an
        /// asynchronous callback after the click handler has returned.
        /// </summary>
        private Point tabLocation = new Point();

        /// <summary>
        /// Id of the latest block-stock request; NewBroadSelectedStock_FilterBlockElementsCompleted
        /// drops any reply with another id, so an older reply cannot overwrite a newer selection.
        /// </summary>
        private string blockGuid = "";
        /// <summary>
        /// Latest indicator-value request; only a reply with the same MsgId is written into the
        /// table.
        /// </summary>
        private IndicatorDataPacket indicatorDataPacket = null;

        /// <summary>
        /// Strip and item of the last click; the pop-up callbacks read them for the block id (the
        /// strip ID becomes the column Tag) and for placing the pop-up.
        /// </summary>
        TabTextControlChart curTabTextControlChart = null;
        TabText curSelectedTabText = null;

        /// <summary>
        /// 二级指标
        /// </summary>
        private Dictionary<string, List<string>> catalogChildCatalogDict = new Dictionary<string, List<string>>();
        /// <summary>
        /// 一级指标
        /// </summary>
        private Dictionary<string, StockEntity> blockElementDict = new Dictionary<string, StockEntity>();

        /// <summary>
        /// Top-level block codes chosen, mapped to their display names; a key may hold several
        /// codes joined by commas, which RequestBlockElements sends as one group.
        /// </summary>
        private Dictionary<string, string> sigleBlockCodeList = new Dictionary<string, string>();
        /// <summary>
        /// 数据
        /// </summary>
        private Dictionary<string, GarmeRia> dictRow = new Dictionary<string, GarmeRia>();
        /// <summary>
        /// 基础模板
        /// </summary>
        private TabTextControlChart tabTextControlChart = null;

        /// <summary>
        /// 板块的父节点
        /// </summary>
        private string currentBlockNode = "";

        /// <summary>
        /// 当前选中的指标
        /// </summary>
        private BroadElement currentSelectedIndicatorElement = null;
        /// <summary>
        /// 过滤后的指标列
        /// </summary>
        private List<NewBroadFilterElement> newBroadFilterElementList = new List<NewBroadFilterElement>();
        /// <summary>
        /// 右键菜单
        /// </summary>
        private TableContextMenu tableRightMenu = null;

        /// <summary>
        /// Saved template loaded in LoadData; stays null when no ids were given or nothing was
        /// found, and the save buttons branch on it.
        /// </summary>
        private BroadTemplatePlan broadTemplatePlan = null;

        /// <summary>
        /// Indicator filters from the saved template, grouped by strip id; SetSelectedControl fills
        /// it while the strips are built, and LoadData turns the entries into columns and then
        /// clears it.
        /// </summary>
        private Dictionary<string, List<NewBroadFilterElement>> filterIndicatorDict = new Dictionary<string, List<NewBroadFilterElement>>();
        /// <summary>
        /// 指标过滤菜单
        /// </summary>
        private MapForms mapForms = null;
        /// <summary>
        /// 列和筛选对象
        /// </summary>
        private Dictionary<int, NewBroadFilterElement> columnFileterElementDict = new Dictionary<int, NewBroadFilterElement>();

        /// <summary>
        /// 选股主要券商guid-推荐
        /// </summary>
        private string mainBrokerGuidRecommend = "";
        /// <summary>
        /// 选股主要券商-推荐
        /// </summary>
        private Dictionary<string, List<BrokerEntity>> mainBrokerRecommendDict = new Dictionary<string, List<BrokerEntity>>();
        /// <summary>
        /// 主要券商guid
        /// </summary>
        private string mainBrokerGuid = "";
        /// <summary>
        /// 主要券商列表
        /// </summary>
        private Dictionary<string, List<BrokerEntity>> mainBrokerDict = new Dictionary<string, List<BrokerEntity>>();
        /// <summary>
        /// 券商guid
        /// </summary>
        private string brokerGuid = "";
        /// <summary>
        /// 券商列表
        /// </summary>
        private Dictionary<string, List<BrokerEntity>> brokerDict = new Dictionary<string, List<BrokerEntity>>();
        /// <summary>
        /// 指标字典
        /// </summary>
        private Dictionary<string, IndicatorEntity> iniIndicatorDict = new Dictionary<string, IndicatorEntity>();

        /// <summary>
        /// Holds the active conditions keyed by "#" plus column number; FilterCombin asks it for
        /// the matching stock codes.
        /// </summary>
        private StockFilterHelper stockFilterHelper = new StockFilterHelper();

        /// <summary>
        /// 批量调用请求消息队列
        /// </summary>
        private List<int> batchRequestMsgIdList = new List<int>(0);
        /// <summary>
        /// 模板需要的请求指标队列
        /// </summary>
        private List<int> batchTemplateReqMsgIdList = new List<int>(0);
        #endregion

        #region Funs

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="pControl"></param>
        public NewBroadSelectedStock(Control pControl, string categoryId, string templateId, bool isMyTem) {
            try {
                // Set before anything else so every condition the helper evaluates is treated as
                // coming from this panel.
                stockFilterHelper.IsFromNewSanBan = true;
                ParentControl = pControl;
                this.categoryId = categoryId;
                this.templateId = templateId;
                // The flag stored from isMyTem decides how "save" behaves in button_ButtonClick
                // and whether LayOut gives the save-as button a width.
                this.isSystemplate = isMyTem;
                // Static event; the handler stays attached until Dispose removes it. It reads
                // mapForms, which IniFilterMenu creates during DelayLoad.
                CtrlCommon.OuterMouseDown+=CtrlCommon_OuterMouseDown;
            }
            catch (Exception ex) {
                LogUtility.LogTableMessage("选股器：" + ex);
            }
        }

        /// <summary>
        /// Closes the filter menu when a mouse-down happens outside its client rectangle while it
        /// is shown; closing runs through mapForms_ClosedEvent so the hide is invoked on
        /// ParentControl.
        /// </summary>
        private void CtrlCommon_OuterMouseDown(MouseEventArgs e) {
            if (!mapForms.Visible)
                return;
            if (!mapForms.ClientRectangle.Contains(e.Location)) {
                mapForms_ClosedEvent();
            }
        }

        /// <summary>
        /// 初始化按钮
        /// </summary>
        private void IniButton() {
            //另存模板
            btnSaveOtherTemplate = new ButtonExChart(ParentControl) {
                ID = "saveother", Caption = "另存模板", BackImage = ImageIconManager.Statcal_Btn_Image, 
                MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image, MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image
            };
            // All four buttons share button_ButtonClick, which switches on ID, and forward wheel
            // events so the panel keeps scrolling when the pointer is over a button.
            btnSaveOtherTemplate.ButtonClick+=button_ButtonClick;
            btnSaveOtherTemplate.MouseWheel+=emTableChart_TableOnMouseWheel;
            // Only created here; LayOut sets the rectangle of every button, and Dispose removes
            // both handlers again.
            Charts.Add(btnSaveOtherTemplate);

            //保存模板
            btnSaveTemplate = new ButtonExChart(ParentControl) {
                ID = "save", Caption = "保存模板", BackImage = ImageIconManager.Statcal_Btn_Image, 
                MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image, MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image
            };
            btnSaveTemplate.ButtonClick+=button_ButtonClick;
            btnSaveTemplate.MouseWheel+=emTableChart_TableOnMouseWheel;
            Charts.Add(btnSaveTemplate);

            //导出excel
            btnExportExcel = new ButtonExChart(ParentControl) {
                ID = "excel", Caption = "导出EXCEL", BackImage = ImageIconManager.Statcal_Btn_Image,
                MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image, MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image
            };
            btnExportExcel.ButtonClick+=button_ButtonClick;
            btnExportExcel.MouseWheel+=emTableChart_TableOnMouseWheel;
            Charts.Add(btnExportExcel);

            //创建模板
            btnCreateTemplate = new ButtonExChart(ParentControl) {
                ID = "create", Caption = "创建模板", BackImage = ImageIconManager.Statcal_Btn_Image,
                MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image, MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image
            };
            btnCreateTemplate.ButtonClick+=button_ButtonClick;
            btnCreateTemplate.MouseWheel+=emTableChart_TableOnMouseWheel;
            Charts.Add(btnCreateTemplate);
        }

        /// <summary>
        /// 初始化列表
        /// </summary>
        private void IniTable() {
            // Master table holding every row and column; the chart shows either this object or a
            // filtered copy that FilterTable builds from it.
            table = new EMTable();
            table.EmTableStyle.TableBorderPen = PenManager.Pen_171_171_171;
            table.IsDrawBoder = true;
            table.AllowShowColMenu = true;
            table.TempColumnHeight = 60;
            // The table's own vertical scrolling is turned off; the panel scrolls everything
            // through vScrollBar and SetVsMovingHeight.
            table.IsForbiddenVScrollBar = true;
            table.EmTableStyle.BoldBorderPen = PenManager.Pen_153_153_153;
            // Overrides the 60 set above; this header height is what SetVscrollBar and
            // SetVsMovingHeight subtract when counting visible rows.
            table.TempColumnHeight = table.HideParamterColHeight;
            table.MouseButtonRightEvent+=table_MouseButtonRightEvent;

            emTableChart = new EMTableChart(ParentControl,BrowserType.New3Board);
            emTableChart.MouseDown+=emTableChart_TableMouseDown;
            emTableChart.MouseWheel+=emTableChart_MouseWheel;
            emTableChart.ColumnInsert+=emTableChart_ColumnInsert;
            emTableChart.ShowTableRightMenuEvent+=emTableChart_ShowTableRightMenuEvent;
            emTableChart.HScrollBarVisible+=emTableChart_HScrollBarVisible;
            emTableChart.KeyDown+=emTableChart_KeyDown;
            Charts.Add(emTableChart);

            // The first three columns (row number, code, name) are fixed; loops over indicator
            // columns start at index 3, and CellList[1] is read everywhere as the stock code.
            CyviRa col = table.AddColumn(0, "序号", null, true, ColumnMode.NumberColumn,false);
            col.ShowParam = false;
            col = table.AddColumn(0, "证券代码", null, true, ColumnMode.TextColumn, false);
            col.ShowParam = false;
            col.Width = 80;
            col.DataType = DataType.STRING;
            // Negative ids mark the fixed columns; mapForms_ButtonClick returns early for a column
            // with an id below zero.
            col.IndicatorId = -1;
            col = table.AddColumn(0, "证券名称", null, true, ColumnMode.TextColumn, false);
            col.ShowParam = false;
            col.Width = 80;
            col.DataType = DataType.STRING;
            col.IndicatorId = -2;
            // The master table starts as the data source; FilterCombin and ReqeustIndicatorData
            // later swap in filtered copies.
            emTableChart.DataSource = table;
        }

        /// <summary>
        /// 初始化过滤菜单
        /// </summary>
        private void IniFilterMenu() {
            //条件筛选
            mapForms = new MapForms();
            // Each of the three handlers first hides the menu through ParentControl.Invoke before
            // acting on the selected column.
            mapForms.SelectedItemChanged+=mapForms_SelectedItemChanged;
            mapForms.ButtonClick+=mapForms_ButtonClick;
            mapForms.ClosedEvent+=mapForms_ClosedEvent;
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData() {
            try {
                // A fresh list is built on each call; Dispose walks this list to unhook the
                // strips.
                tabControlList = new List<TabTextControlChart>();
                Stopwatch st = Stopwatch.StartNew();
                var broadData = BroadDataHelper.Intance.GetBroadData();
                st.Stop();
                LogUtility.LogTableMessage("加载三板数据耗时："+st.ElapsedMilliseconds+"毫秒");

                // Both ids must be present to load a plan; its name is shown in brackets by
                // DrawBackground and also decides the button widths in LayOut.
                if(!string.IsNullOrEmpty(categoryId) && !string.IsNullOrEmpty(templateId)) {
                    broadTemplatePlan = BoradInterface.GetBroadTemplate(categoryId, templateId, isSystemplate);//加载模板
                    if(broadTemplatePlan != null)TemplateName = broadTemplatePlan.TemplateName;
                }

                // With no blocks there are no strips, and a loaded template's filters are not
                // applied either.
                if(broadData.BroadBlockList == null || broadData.BroadBlockList.Count == 0)
                    return;

                tabControlList.Clear();
                // One strip per block, all the same width as the panel; only the first strip draws
                // a solid top line, the rest draw dashed ones.
                for(int i = 0; i < broadData.BroadBlockList.Count; i++) {
                    BroadBlock broadBlock = broadData.BroadBlockList[i];
                    // The field is reassigned before CreateTabText runs because that method writes
                    // the item list into this field.
                    tabTextControlChart = new TabTextControlChart(ParentControl);
                    tabTextControlChart.Header = broadBlock.Name;
                    tabTextControlChart.ContextHeight = 34;
                    tabTextControlChart.Width = Width;
                    tabTextControlChart.IsAllowMutiSelected = true;
                    tabTextControlChart.ID = broadBlock.ID;
                    // i == 0 marks the top strip; for example, with three blocks, strip 0 gets the
                    // solid line and strips 1 and 2 get dashed ones.
                    if(i == 0) {
                        tabTextControlChart.IsDrawTopLine = true;
                        tabTextControlChart.IsDrawTopDashLine = false;
                    }
                    else {
                        tabTextControlChart.IsDrawTopDashLine = true;
                        tabTextControlChart.IsDrawTopLine = false;
                    }
                    CreateTabText(broadBlock);
                    tabTextControlChart.MouseDownClick+=tabControl_MouseDownClick;
                    tabTextControlChart.MouseWheel+=emTableChart_TableOnMouseWheel;
                    tabControlList.Add(tabTextControlChart);
                    Charts.Add(tabTextControlChart);
                }
                //是否存在高级选股
                if(broadTemplatePlan != null && broadTemplatePlan.NewBroadFilterElementList != null && broadTemplatePlan.NewBroadFilterElementList.Count > 0) {
                    // Only indicator filters (Type "2") are looked at here; block filters (Type
                    // "1") were applied to the strips in SetSelectedControl.
                    var list = new List<NewBroadFilterElement>();
                    foreach(NewBroadFilterElement filter in broadTemplatePlan.NewBroadFilterElementList) {
                        // Filters of other types are skipped; their customer ids are not
                        // recomputed.
                        if(filter.Type != "2")
                            continue;
                        //确定customerId值
                        if(filter.Indicator != null) {
                            filter.Indicator.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(filter.Indicator);
                        }
                        //确定对比指标的customerId值
                        if(filter.CompareIndicator != null) {
                            filter.CompareIndicator.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(filter.CompareIndicator);
                        }
                        // Customer ids are recomputed through the data core for the indicator and
                        // the compared indicator before only the advanced ones are handed to the
                        // advanced area.
                        if(filter.IsFormSenior) list.Add(filter);
                    }
                    // The advanced area rebuilds its rows from these filters; its
                    // AddFilterIndicator event then adds the matching columns.
                    if(list.Count > 0) seniorStockFilter.AddDataInfoForTemplate(list);
                }
                //下载股票和指标数据
                if(tabControlList.Count > 0) {
                    //加载板块代码
                    if(sigleBlockCodeList.Count > 0 || catalogChildCatalogDict.Count > 0) {
                        // SetSelectedControl filled these dictionaries from the template while the
                        // strips were built, so the stocks of the saved blocks are fetched here.
                        RequestBlockElements();
                    }
                    //加载指标
                    if(filterIndicatorDict.Count > 0) {
                        // Four index-aligned lists, one entry per restored column, reported to the
                        // host in a single AddIndicatorClick call.
                        List<CyviRa> colList = new List<CyviRa>(0);
                        List<string> reportList = new List<string>(0);
                        List<string> filterList = new List<string>(0);
                        List<string> paramterList = new List<string>(0);
                        foreach(var item in filterIndicatorDict.Keys) {
                            foreach(NewBroadFilterElement filterElement in filterIndicatorDict[item]) {
                                // An indicator fetched by the list request is preferred. If none
                                // is cached, the local lookup by category code, then the one the template saved.
                                IndicatorEntity indicator = iniIndicatorDict.ContainsKey(filterElement.Code) ? iniIndicatorDict[filterElement.Code] : DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(filterElement.Code, false) ?? filterElement.Indicator;
                                // Filter both adds or reuses the column and applies the saved
                                // range; a null result (no indicator found, or an error) skips
                                // that entry.
                                CyviRa col = Filter(indicator, item, filterElement.StartReportDate, filterElement.EndReportDate, filterElement.StartValue, filterElement.EndValue, filterElement.ShowValue, filterElement.ShowParamter);
                                if(col == null)
                                    continue;
                                // The column's final id can differ from the source indicator's
                                // (for example a dated variant), so its parameters are looked up
                                // again by that id.
                                IndicatorEntity newIndicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
                                colList.Add(col);
                                reportList.Add(filterElement.ShowParamter);
                                filterList.Add(filterElement.ShowValue);
                                // An empty string stands in when the resolved entity is missing or
                                // has no parameters, so the lists keep their alignment.
                                paramterList.Add(newIndicator != null && !string.IsNullOrEmpty(newIndicator.Parameters) ? newIndicator.Parameters : "");
                            }
                        }
                        if(colList.Count > 0) {
                            // The host gets all restored columns at once; the lists are then
                            // cleared for reuse.
                            if(AddIndicatorClick != null)
                                AddIndicatorClick(colList, reportList, filterList, paramterList);
                            colList.Clear();
                            reportList.Clear();
                            filterList.Clear();
                            paramterList.Clear();
                        }
                        // Cleared so that a later pass does not add the same template columns a
                        // second time.
                        filterIndicatorDict.Clear();
                    }
                }
            }
            catch(Exception ex) {
                LogUtility.LogTableMessage("选股器加载界面：" + ex);
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void IniRegister() {
            // The three subscriptions are shared by every listener on these singletons, so each
            // handler checks a guid or MsgId before acting; Dispose removes all three.
            DataCore.DataCore.CreateInstance().QueryBrokerReceived+=NewBroadSelectedStock_QueryBrokerReceived;
            DataCore.DataCore.CreateInstance().FilterBlockElementsCompleted+=NewBroadSelectedStock_FilterBlockElementsCompleted;
            ConnectManager.CreateInstance().DataPacketReceived+=StockVeviceContainer_DataPacketReceived;

        }
        /// <summary>
        /// 初始化高级选股按钮
        /// </summary>
        private void IniSeniorStockButton() {
            // The advanced area gets a back-reference to this panel; its events add indicator
            // columns and delete rows here.
            seniorStockFilter = new SeniorStockButton(ParentControl);
            seniorStockFilter.BroadSelectedStock = this;
            seniorStockFilter.AddFilterIndicator+=seniorStockFilter_AddFilterIndicator;
            seniorStockFilter.DeleteRowClick+=seniorStockFilter_DeleteRowClick;
            seniorStockFilter.MouseWheel+=seniorStockFilter_MouseWheel;
            Charts.Add(seniorStockFilter);
        }

        /// <summary>
        ///初始化滚动条
        /// </summary>
        private void IniVscrollBar() {
            // The bar scrolls the whole panel, not only the table; SetVscrollBar decides whether
            // it is shown.
            vScrollBar = new VScrollBar() { ParentControl = ParentControl };
            vScrollBar.PositionChanged+=vScrollBar_PositionChanged;
            vScrollBar.VisibleChanged+=vScrollBar_VisibleChanged;
            vScrollBar.VscrollBarMouseDown+=vScrollBar_VscrollBarMouseDown;
            Charts.Add(vScrollBar);

            // Starts hidden until SetVscrollBar finds more rows than fit.
            vScrollBar.Visible = false;
        }

        /// <summary>
        /// Passes a point off the panel (-100,-100) to the advanced area, as CloseControl does with
        /// real click points; the scroll, wheel and click paths here make this call first.
        /// </summary>
        void vScrollBar_VscrollBarMouseDown() {
            seniorStockFilter.SetNewBroadTableChildControlVisible(new Point(-100, -100));
        }

        /// <summary>
        /// Each picker serves one template type in ShowTempalteTabControl: industry "1", company
        /// "2", range "3", date check "4", report period "5", tradable days "6", report years "7".
        /// </summary>
        private void IniTemplate() {
            dropReportTemplate = new DropReportTemplate() { Header = "报告期：" };
            // All drop pickers share dropReportTemplate_ClosedEvent for closing; the industry and
            // company pickers also share one item handler.
            dropReportTemplate.ClosedEvent+=dropReportTemplate_ClosedEvent;
            dropReportTemplate.CustoemrSelectedFilter+=dropReportTemplate_CustoemrSelectedFilter;

            dropIndustryTemplate = new DropNodeTemplate();
            dropIndustryTemplate.ClosedEvent+=dropReportTemplate_ClosedEvent;
            dropIndustryTemplate.ItemSelected+=dropCompanyTemplate_ItemSelected;

            dropCompanyTemplate = new DropCompanyTemplate();
            dropCompanyTemplate.ClosedEvent+=dropReportTemplate_ClosedEvent;
            dropCompanyTemplate.ItemSelected+=dropCompanyTemplate_ItemSelected;

            // The two pop-up forms report closing by Deactivate instead of a close event, so their
            // handlers also reset the Selected flag.
            sectionTemplateForm = new SectionTemplateForm();
            sectionTemplateForm.CustoemrSelectedFilter+=sectionTemplateForm_CustoemrSelectedFilter;
            sectionTemplateForm.SectionTemplateDeactivate+=sectionTemplateForm_SectionTemplateDeactivate;

            dateCheckTemplateForm = new DateCheckTemplateForm();
            dateCheckTemplateForm.FilterValueEvent+=dropDateCheckTemplate_FilterValueEvent;
            dateCheckTemplateForm.DateCheckTemplateDeactivate+=dateCheckTemplateForm_DateCheckTemplateDeactivate;


            //年度选择
            reportTemplateForParam = new DropReportTemplate() { 
                Header = "报告年度", IsShowTextEditBox = true, LabelText = "年数"
            };
            // The year picker reuses the report-period close handler but has its own selection
            // handler that writes year parameters into the indicator.
            reportTemplateForParam.ClosedEvent+=dropReportTemplate_ClosedEvent;
            reportTemplateForParam.CustoemrSelectedFilter+=ReportTemplateForParam_CustoemrSelectedFilter;

            //可交易天数
            dropTextEditTemplate = new DropTextEditTemplate() { LableText = "可交易天数" };
            // Wired through an adapter because this picker's close event has no arguments.
            dropTextEditTemplate.ClosedEvent+=DropTextEditTemplate_ClosedEvent;
            dropTextEditTemplate.CustoemrSelectedFilter+=DropTextEditTemplate_CustoemrSelectedFilter;

        }

        /// <summary>
        /// Adapts the parameterless close event to the shared handler; the handler ignores both
        /// arguments.
        /// </summary>
        void DropTextEditTemplate_ClosedEvent() {
            dropReportTemplate_ClosedEvent(null,null);
        }


        void dateCheckTemplateForm_DateCheckTemplateDeactivate(object sender,EventArgs e) {
            // When the form closed without a value being applied, the strip's selected item is
            // cleared so no highlight remains.
            if(!dateCheckTemplateForm.Selected && curSelectedTabText != null) {
                curTabTextControlChart.SelectedTabText = null;
            }
            // Reset for the next time the form opens, then the shared close-all path hides the
            // other pop-ups.
            dateCheckTemplateForm.Selected = false;
            emTableChart_TableMouseDown(null);
        }

        /// <summary>
        /// Same as the date-check form: clear the selection if nothing was applied, reset Selected,
        /// then close the other pop-ups.
        /// </summary>
        void sectionTemplateForm_SectionTemplateDeactivate(object sender,EventArgs e) {
            if(!sectionTemplateForm.Selected && curSelectedTabText != null) {
                curTabTextControlChart.SelectedTabText = null;
            }
            sectionTemplateForm.Selected = false;
            emTableChart_TableMouseDown(null);
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dropReportTemplate_ClosedEvent(object sender,EventArgs e) {
            // Acts only while the strip is marked as showing a pop-up; a selected item that was
            // not checked is cleared, and a checked one keeps its tick.
            if(curTabTextControlChart == null || !curTabTextControlChart.OtherControlShowing)
                return;
            if(curTabTextControlChart.SelectedTabText != null && !curTabTextControlChart.SelectedTabText.IsChecked) {
                curTabTextControlChart.SelectedTabText = null;
            }
            curTabTextControlChart.OtherControlShowing = false;
        }
        /// <summary>
        /// Builds the strip items for one block; every item's Tag is its BroadElement. Indicator
        /// codes missing from the local data core are collected and requested from the server in
        /// one batch.
        /// </summary>
        private void CreateTabText(BroadBlock broadBlock) {
            // This local list holds the strip's items and hides the field of the same name inside
            // this method.
            List<TabText> tabControlList = new List<TabText>();
            try {
                if(broadBlock.ElementList == null || broadBlock.ElementList.Count == 0)
                    return;
                List<string> categoryCodeList = new List<string>();
                List<string> pCategoryCodeList = new List<string>();
                for(int i = 0; i < broadBlock.ElementList.Count; i++) {
                    var broadElement = broadBlock.ElementList[i];
                    // The block id is written back onto each element; pickers later copy it into
                    // TabText.ID, and SetSelectedValue compares that with column Tags.
                    broadElement.BlockID = broadBlock.ID;
                    TabText tab = new TabText();
                    tab.ID = broadBlock.ID;
                    tab.Text = broadElement.Name;
                    tab.Tag = broadElement;
                    // Only items of the block whose ID is "1" count as block items, which changes
                    // how clicks on them are handled.
                    tab.IsBlock = broadBlock.ID == "1";
                    // With a template, SetSelectedControl ticks the saved items and returns the
                    // codes that need fetching; without one, each Type "1" element is cached
                    // locally or queued.
                    if(broadTemplatePlan != null && broadTemplatePlan.NewBroadFilterElementList != null && broadTemplatePlan.NewBroadFilterElementList.Count > 0) {
                        List<string> list = new List<string>();
                        var codeList = SetSelectedControl(broadElement, tab, broadBlock.ID, out list);
                        if(codeList.Count > 0) {
                            categoryCodeList.AddRange(codeList);
                            pCategoryCodeList.AddRange(list);
                        }
                    }
                    else {
                        // Only indicator elements (Type "1") with a code are looked up; a hit is
                        // cached in iniIndicatorDict so later clicks do not go to the data core
                        // again.
                        if(!string.IsNullOrEmpty(broadElement.Code) && broadElement.Type == "1") {
                            IndicatorEntity newIndicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(broadElement.Code, false);
                            if (newIndicator == null) {//本地没有值
                                categoryCodeList.Add(broadElement.Code);
                                pCategoryCodeList.Add(broadElement.Pcode);
                            }
                            else iniIndicatorDict[broadElement.Code] = newIndicator;
                        }
                    }
                    tabControlList.Add(tab);
                }
                // Written into the field that LoadData set just before calling this method.
                tabTextControlChart.ContextList = tabControlList; //赋值
                // Returns without sending when nothing was missing; the reply is merged into
                // iniIndicatorDict by MsgId.
                ReqeustIndicator(categoryCodeList,pCategoryCodeList,false);
            }
            catch(Exception ex) {
                LogUtility.LogTableMessage("加载数据：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 判断是否需要选中三板头部和底部指标
        /// </summary>
        /// <param name="element"></param>
        /// <param name="tab"></param>
        /// <param name="blockId"></param>
        /// <param name="pCategoryCodeList"></param>
        /// <returns></returns>
        private List<string> SetSelectedControl(BroadElement element,TabText tab,string blockId,out List<string> pCategoryCodeList) {
            // Checks one strip item against every saved filter. Block filters tick the item and
            // record the block, and indicator filters tick it and queue the filter for LoadData.
            // Returns the codes not found locally, with their parent codes through the out list in
            // the same order.
            List<string> categoryCodeList = new List<string>();
            pCategoryCodeList = new List<string>();

            // An item can match several filters; each match adds to the state and may queue its
            // code again.
            foreach(var filter in broadTemplatePlan.NewBroadFilterElementList) {
                switch(filter.Type) {
                    case "1": //板块
                        // A filter without ParentCode is a top-level block matched by its own
                        // code; otherwise the item is its parent and the child is stored under it.
                        if(string.IsNullOrEmpty(filter.ParentCode)) {//一级代码
                            if(element.Code == filter.Code) {
                                tab.IsChecked = true;
                                // Recorded once per code; AddBlockClick is raised on every match
                                // so the host shows the block tag.
                                if(!sigleBlockCodeList.ContainsKey(element.Code)) sigleBlockCodeList.Add(element.Code,filter.BlockName);
                                if(AddBlockClick != null)
                                    AddBlockClick(blockId,filter.BlockName,filter.ParentCode,filter.Code);
                            }
                        }
                        else {
                            //二级以上代码
                            if(element.Code == filter.ParentCode) {
                                tab.IsChecked = true;
                                // Stored as "code|name"; RequestBlockElements, DeleteBlockCode and
                                // the block-clear click split it on '|'.
                                string text = filter.Code + "|" + filter.BlockName;
                                if(catalogChildCatalogDict.ContainsKey(element.Code)) {
                                    if(!catalogChildCatalogDict[element.Code].Contains(text))
                                        catalogChildCatalogDict[element.Code].Add(text);
                                }
                                else {
                                    // AddBlockClick is raised only when the parent key is first
                                    // created; later children of the same parent are added without
                                    // the event.
                                    catalogChildCatalogDict[element.Code] = new List<string>() { text };
                                    if(AddBlockClick != null)
                                    AddBlockClick(blockId,filter.BlockName,filter.ParentCode,filter.Code);
                                }
                            }
                        }
                        break;
                    case "2": //指标
                        // Type "3" elements are block pickers and are never looked up as
                        // indicators.
                        if(!string.IsNullOrEmpty(element.Code) && element.Type != "3") {
                            IndicatorEntity newIndicator =  DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(element.Code, false);
                            // Advanced filters are excluded here; they are restored through the
                            // advanced area in LoadData.
                            if(element.Code == filter.Code && filter.IsFormSenior == false) {//属于指标并且是指标勾选或者非高级选股
                                tab.IsChecked = true;
                                if(!filterIndicatorDict.ContainsKey(blockId)) filterIndicatorDict[blockId] = new List<NewBroadFilterElement>() { filter };
                                else {
                                    if(!filterIndicatorDict[blockId].Contains(filter))
                                        filterIndicatorDict[blockId].Add(filter);
                                }
                                if(newIndicator == null) {
                                    categoryCodeList.Add(element.Code);
                                    pCategoryCodeList.Add(element.Pcode);

                                }
                            }
                            else {
                                // Non-matching Type "1" indicators are still queued when missing,
                                // so a later click finds them in iniIndicatorDict.
                                if(newIndicator == null && element.Type == "1") {
                                    categoryCodeList.Add(element.Code);
                                    pCategoryCodeList.Add(element.Pcode);
                                }
                            }
                        }
                        break;
                }
            }

            // Empty when every needed indicator was already local.
            return categoryCodeList;
        }

        /// <summary>
        /// 延迟加载
        /// </summary>
        public void DelayLoad() {
            // Must run once after construction; LayOut, the handlers and Dispose all use the
            // controls created here. The step order matters: events are subscribed before any
            // request is sent, and LoadData needs the table and advanced area already built.
            Stopwatch sw = Stopwatch.StartNew();
            Stopwatch sw1 = Stopwatch.StartNew();
            // Subscribing first means replies to the requests below cannot arrive unheard.
            IniRegister();
            IniVscrollBar();
            IniButton();
            IniTable();
            IniFilterMenu();
            // Three asynchronous broker-list requests whose results fill the company picker's data
            // sources.
            ReqeustMainBrokers();
            //右键菜单
            IniTableRightMenu();
            sw1.Stop();
            LogUtility.LogTableMessage("选股器：第一步 " + sw1.ElapsedMilliseconds.ToString() + "毫秒");
            Stopwatch sw2 = Stopwatch.StartNew();
            IniTemplate();//初始化
            sw2.Stop();
            LogUtility.LogTableMessage("选股器：第二步-初始化模板控件： " + sw2.ElapsedMilliseconds.ToString() + "毫秒");
            Stopwatch sw4 = Stopwatch.StartNew();
            IniSeniorStockButton();
            sw4.Stop();
            LogUtility.LogTableMessage("选股器：第三步-初始化高级： " + sw4.ElapsedMilliseconds.ToString() + "毫秒");
            Stopwatch sw3 = Stopwatch.StartNew();
            // Builds the strips, restores the template and sends its block and indicator requests.
            LoadData();
            sw3.Stop();
            LogUtility.LogTableMessage("选股器：第四步-加载数据： " + sw3.ElapsedMilliseconds.ToString() + "毫秒");

            //获取交易日
            Stopwatch swrq = Stopwatch.StartNew();
            swrq.Start();
            // Trade-date caches are filled only when empty; SetSelectedValue reads tradeDateDict
            // to set default date ranges.
            if(DataServiceHelper.Instance.tradeDateDict.Count == 0) {
                DataServiceHelper.Instance.GetNewTradeDate();
            }
            // Fewer than two combined trade dates triggers both further requests.
            if(DataServiceHelper.Instance.tradeDateDict_Combina.Count < 2) {
                DataServiceHelper.Instance.GetTradingDateBeforeClosingDate();
                DataServiceHelper.Instance.GetLatestTradeDateCommandStrNoBeforeAfter();
            }
            swrq.Stop();
            LogUtility.LogTableMessage("选股器：第五步-请求时间： " + swrq.ElapsedMilliseconds.ToString() + "毫秒");

            LogUtility.LogTableMessage("选股器：DelayLoad " + sw.ElapsedMilliseconds.ToString() + "毫秒");
        }

        /// <summary>
        /// 右键菜单
        /// </summary>
        private void IniTableRightMenu() {
            // The menu raises MenuItemClick for most entries and Add_Click with a target block id
            // for adding to a self-selected block.
            tableRightMenu = new TableContextMenu();
            tableRightMenu.MenuItemClick += tableRightMenu_MenuItemClick;
            tableRightMenu.Add_Click+=tableRightMenu_Add_Click;
        }

        /// <summary>
        /// 右键菜单-添加选股
        /// </summary>
        void tableRightMenu_Add_Click(string blockId) {
            // Adds the shown (possibly filtered) stocks to the chosen block; nothing is sent when
            // no rows are shown.
            List<string> codeList = GetStockCodeList();
            if(codeList.Count == 0) return;
            DataInterface.ExternalInterface.AddSeftSelectedStock(blockId, codeList);
        }

        /// <summary>
        /// 右键菜单-功能点击
        /// </summary>
        /// <param name="itemMode"></param>
        /// <param name="text"></param>
        void tableRightMenu_MenuItemClick(TableContextMenu.MenuItemMode itemMode, bool text) {
            // DepthData and MarketTrend go through the same handler as the F9 and F5 keys; AddSelf
            // has no action in this switch.
            switch(itemMode) {
                case TableContextMenu.MenuItemMode.SaveBlock:
                    List<string> lst = GetStockCodeList();
                    if(lst.Count > 0) {
                        AddBlockForm dlg = new AddBlockForm();
                        dlg.LstAddCodes = lst;
                        ((EMBaseForm)dlg).ShowDialog();
                    }
                    break;
                case TableContextMenu.MenuItemMode.DepthData: //行情-查看-深度资料
                    // "F9" opens depth data for the selected row's code.
                    emTableChart_ShowMarketTrendEvent("F9");
                    break;
                case TableContextMenu.MenuItemMode.MarketTrend: //行情-查看-走势图
                    emTableChart_ShowMarketTrendEvent("F5");
                    break;
                case TableContextMenu.MenuItemMode.ExcelExport: //导出EXCEL
                    ExportToExcel();
                    break;
                // Adding to a self-selected block goes through Add_Click instead.
                case TableContextMenu.MenuItemMode.AddSelf:
                    break;
            }
        }

        /// <summary>
        /// Acts on the selected row of the shown table; F5 also passes the publish codes of every
        /// shown row joined by '|', so two rows A and B give "pA|pB".
        /// </summary>
        void emTableChart_ShowMarketTrendEvent(string strType) {
            GarmeRia row = emTableChart.DataSource.SelectedRow;
            if(row == null)
                return;
            // Column 1 holds the stock code, as set up in IniTable.
            string stockCode = row.CellList[1].CellValue;
            switch(strType) {
                case "F5":
                    string strStockList = "";
                    // Each shown code is looked up in blockElementDict; shown rows come from the
                    // current block result, so each one has an entry there.
                    foreach(GarmeRia garmeRia in emTableChart.DataSource.Rows) {
                        string str = garmeRia.CellList[1].CellValue;
                        if(string.IsNullOrEmpty(strStockList))
                            strStockList = blockElementDict[str].PublishCode.ToString() ?? "";
                        else strStockList = strStockList + "|" + blockElementDict[str].PublishCode;
                    }
                    string stockName = row.CellList[2].CellValue;
                    // Type and publish code come from the row itself; AddRows copied them from the
                    // StockEntity.
                    ExternalInterface.QuoteMarketTrend(row.StockTypeCode, row.PublishCode, stockCode, stockName, strStockList, false);
                    break;
                case "F9":
                    ExternalInterface.DepthData(stockCode);
                    break;
            }
        }
       

        /// <summary>
        /// 表格右键菜单
        /// </summary>
        /// <param name="location"></param>
        void emTableChart_ShowTableRightMenuEvent(Point location) {
            // Opens the menu at the point the table reports.
            tableRightMenu.ShowRBroadRightMenu(ParentControl,location);
        }

        /// <summary>
        /// Header right-click: the clicked column is selected first so that menu actions reading
        /// SelectedColumn act on it.
        /// </summary>
        void table_MouseButtonRightEvent(Point location,int colIndex) {
            
            // Indexes the master table's columns by the position the event gives.
            emTableChart.DataSource.SelectedColumn = table.Columns[colIndex];
            tableRightMenu.ShowRBroadRightMenu(ParentControl,location);
        }

        /// <summary>
        /// Codes of the rows currently shown, in row order without duplicates; an empty list, never
        /// null, when the table has no rows.
        /// </summary>
        private List<string> GetStockCodeList() {
            var list = new List<string>();
            if(emTableChart.DataSource.RowCollection == null || emTableChart.DataSource.RowCollection.Count == 0)
                return list;
            foreach(GarmeRia row in emTableChart.DataSource.RowCollection) {
                string stockCode = row.CellList[1].CellValue;
                if(!list.Contains(stockCode))
                    list.Add(stockCode);
            }
            return list;
        }
        #endregion

        #region Property

        /// <summary>
        /// 当前的模板名称
        /// </summary>
        public string TemplateName {
            // Set from a loaded template or a successful save and cleared when no filter elements
            // remain; a non-empty name also makes LayOut give width to the create and save-as
            // buttons.
            get;
            set;
        }

        /// <summary>
        /// 按钮面板高度
        /// </summary>
        public int ButtonPanlHeight {
            get;
            set;
        }

        /// <summary>
        /// 获取当前列表的证券代码
        /// </summary>
        public List<string> StockCodeList {
            // All stocks of the current block result, before conditions are applied; a new list is
            // built on every read.
            get {
                List<string> list = new List<string>();
                foreach(string stockCode in blockElementDict.Keys) {
                    list.Add(stockCode);
                }
                return list;
            }
        }

        /// <summary>
        /// 获取过滤
        /// </summary>
        public StockFilterHelper StockFilterHelper {
            get {
                return stockFilterHelper;
            }
        }

        #endregion
        #region Events


        /// <summary>
        /// 返回模板中心
        /// </summary>
        public event ReturnTemlateClickHandler ReturnTemlateClick;

        /// <summary>
        /// 添加指标
        /// </summary>
        public event AddIndicatorClickHandler AddIndicatorClick;
        /// <summary>
        /// 移除按钮
        /// </summary>
        public event RemoveButtonHandler RemoveButtonEvent;

        /// <summary>
        /// 添加选股
        /// </summary>
        public event AddBlockClickHandler AddBlockClick;

        /// <summary>
        /// 删除选股
        /// </summary>
        public event DeleteBlockHandler DeleteBlockClick;

        /// <summary>
        /// 板块选择
        /// </summary>
        /// <param name="selectedTabText"></param>
        void dropCompanyTemplate_ItemSelected(TabText selectedTabText) {
            // Tag holds the block's inner code, set in GetBlockTreeList; items without one are
            // ignored.
            if(selectedTabText.Tag == null || string.IsNullOrEmpty(selectedTabText.Tag.ToString()))
                return;
            string code = selectedTabText.Tag.ToString();
            // The "全部" entry carries its parent node's name in ID, so picking "全部" under node X
            // records the name X.
            string text = selectedTabText.Text == "全部" ? selectedTabText.ID : selectedTabText.Text;
            string codeData = code + "|" + text;
            // Stored under currentBlockNode, the code of the strip item that opened the picker; a
            // repeated pick is not added twice.
            if(catalogChildCatalogDict.ContainsKey(currentBlockNode)) {
                if(!catalogChildCatalogDict[currentBlockNode].Contains(codeData))
                    catalogChildCatalogDict[currentBlockNode].Add(codeData);
            }
            else {
                catalogChildCatalogDict[currentBlockNode] = new List<string>() { codeData };
            }
            // Raised on every pick, including a repeat, so the host can show the block tag.
            if(AddBlockClick != null) AddBlockClick(curTabTextControlChart.ID,text,currentBlockNode,code);
     
            // Refetches the stocks of all selected blocks.
            RequestBlockElements();

        }

        /// <summary>
        /// 选中了筛选出框
        /// </summary>
        /// <param name="startReportDate"></param>
        /// <param name="endReportDate"></param>
        /// <param name="isAchice"></param>
        void dropDateCheckTemplate_FilterValueEvent(string startReportDate,string endReportDate,bool isAchice) {
            // The date-check form supplies a date range and a yes/no flag.
            if(curTabTextControlChart != null)curTabTextControlChart.OtherControlShowing = false;
            // The label is "(start~end)", "(start)" when there is no end, or empty when there is
            // no start date either.
            string report = startReportDate;
            if(!string.IsNullOrEmpty(endReportDate)) report = report + "~" + endReportDate;
            if(!string.IsNullOrEmpty(report)) report = "(" + report + ")";
            // The flag becomes "是" or "否" and is passed as both start value and shown text;
            // SetFilter turns such a start value into an Equal condition.
            string dateValue = isAchice ? "是" : "否";
            // The end value stays empty so that a one-sided value is what SetFilter sees.
            BatchAddInicatorButton(startReportDate,endReportDate,dateValue,"",dateValue,report);
        }

        /// <summary>
        /// 选择范围
        /// </summary>
        void sectionTemplateForm_CustoemrSelectedFilter(string startReportDate,string endReportDate,TabText selectedTabText) {
            // Range picker: preset items carry their bounds in the Tag; the input item supplies
            // typed bounds.
            if(curTabTextControlChart != null) {
                curTabTextControlChart.OtherControlShowing = false;
            }
            string startValue, endValue, result;
            string showText = selectedTabText.Text;
            // Preset bounds are used as they are, and the shown text stays the item's own text.
            if(selectedTabText.Tag is BroadParamterValueValue) {
                BroadParamterValueValue valueValue = selectedTabText.Tag as BroadParamterValueValue;
                startValue = valueValue.StartValue;
                endValue = valueValue.EndValue;
            }
            else {
                // Typed bounds build the text: start 1, end 5 and unit u give "1-5u"; only a start
                // gives "1u以上"; only an end gives "5u以下".
                startValue = selectedTabText.InputStartValue;
                endValue = selectedTabText.InputEndValue;
                // When neither bound is typed, the item's own text is shown.
                if(!string.IsNullOrEmpty(startValue)) {
                    showText = startValue;
                    if(!string.IsNullOrEmpty(endValue))
                        showText = showText + "-" + endValue+sectionTemplateForm.Unit;
                    else showText = showText +sectionTemplateForm.Unit+ "以上";
                }
                else {
                    if(!string.IsNullOrEmpty(endValue))
                        showText = endValue +sectionTemplateForm.Unit+ "以下";
                }
            }
            // Date label: "(start~end)", "(start)", or "(end)" when only an end date exists.
            result = "";
            if(string.IsNullOrEmpty(startReportDate)) {
                if(!string.IsNullOrEmpty(endReportDate))
                    result += endReportDate;
            }
            else {
                result += startReportDate;
                if(!string.IsNullOrEmpty(endReportDate))
                    result = result + "~" + endReportDate;
            }
            if(!string.IsNullOrEmpty(result)) result = "(" + result + ")";
            // BatchAddInicatorButton resolves the indicator of the clicked item and runs Filter
            // with these values.
            BatchAddInicatorButton(startReportDate,endReportDate,startValue,endValue,showText,result);
        }

        /// <summary>
        /// YYYY年报选中事件
        /// </summary>
        /// <param name="startReportDate"></param>
        /// <param name="isCustomer"></param>
        void dropReportTemplate_CustoemrSelectedFilter(string startReportDate,TabText selectedTabText,bool isCustomer = false) {
            // Report-period picker: bounds come from a preset or typed input, in the same way as
            // the range picker, but use this picker's unit.
            string startValue, endValue, result;
            string showText = selectedTabText.Text;
            // A preset's Tag is a BroadParamterValueValue with its own bounds.
            if(selectedTabText.Tag is BroadParamterValueValue) {
                BroadParamterValueValue valueValue = selectedTabText.Tag as BroadParamterValueValue;
                startValue = valueValue.StartValue;
                endValue = valueValue.EndValue;
            }
            else {
                startValue = selectedTabText.InputStartValue;
                endValue = selectedTabText.InputEndValue;
                // With no typed start, only an end gives "end+unit以下"; with a start,
                // "start-end+unit" or "start+unit以上".
                if(string.IsNullOrEmpty(startValue)) {
                    if(!string.IsNullOrEmpty(endValue))
                        showText = endValue + dropReportTemplate.Unit + "以下";
                }
                else {
                    showText = startValue;
                    if(!string.IsNullOrEmpty(endValue)) {
                        if(!string.IsNullOrEmpty(showText))
                            showText += "-";
                        showText = showText + endValue +dropReportTemplate.Unit;
                    }
                    else showText = showText + dropReportTemplate.Unit + "以上";
                }
            }
            // The label names the report: the current year becomes "今年", the previous year "去年",
            // others "YYYY年"; a December date from the previous year gives "(去年年报)".
            result = "";
            if(!string.IsNullOrEmpty(startReportDate)) {
                // The picker passes report dates as parseable date strings, such as the Tags built
                // by CreateReport.
                DateTime date = Convert.ToDateTime(startReportDate);
                string year = date.Year.ToString() + "年";
                if(date.Year == DateTime.Now.Year)
                    year = "今年";
                else if(date.Year == DateTime.Now.Year - 1) {
                    year = "去年";
                }
                // Months 6 and 9 give the mid-year label and months 3 and 12 the annual one; any
                // other month leaves the label empty.
                switch(date.Month) {
                    case 6:
                    case 9:
                        result = "(" + year + "二季/中报)";
                        break;
                    case 3:
                    case 12:
                        result = "(" + year + "年报)";
                        break;
                }
            }
            // Only a start date is passed; report periods have no end date.
            BatchAddInicatorButton(startReportDate,"",startValue,endValue,showText,result);
        }

        /// <summary>
        /// Report-year picker (template "7"): builds the shown text, writes the chosen year and the
        /// year count into the indicator's parameters, then adds the column through Filter.
        /// </summary>
        void ReportTemplateForParam_CustoemrSelectedFilter(string startReportDate,TabText selectedTabText,bool isCustomer = false) {
            string startValue, endValue, showText = selectedTabText.Text;
            if(selectedTabText.Tag is BroadParamterValueValue) {
                BroadParamterValueValue valueValue = selectedTabText.Tag as BroadParamterValueValue;
                startValue = valueValue.StartValue;
                endValue = valueValue.EndValue;
            }
            else {
                startValue = selectedTabText.InputStartValue;
                endValue = selectedTabText.InputEndValue;
                if(string.IsNullOrEmpty(startValue)) {
                    if(!string.IsNullOrEmpty(endValue))
                        showText = endValue + reportTemplateForParam.Unit + "以下";
                }
                else {
                    showText = startValue;
                    if(!string.IsNullOrEmpty(endValue)) {
                        if(!string.IsNullOrEmpty(showText))
                            showText += "-";
                        showText = showText + endValue + reportTemplateForParam.Unit;
                    }
                    else showText = showText + reportTemplateForParam.Unit + "以上";
                }
            }
            // For example, picking year Y gives the label "(Y年)"; with no year the label is empty.
            string showReport = "";
            if(!string.IsNullOrEmpty(startReportDate)) {
                showReport = "(" + startReportDate + "年)";
            }

            // The indicator fetched by the list request is preferred, then the local lookup by
            // category code.
            IndicatorEntity indicator =  iniIndicatorDict.ContainsKey(currentSelectedIndicatorElement.Code) ? iniIndicatorDict[currentSelectedIndicatorElement.Code] : DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(currentSelectedIndicatorElement.Code, false);
            if(indicator != null && indicator.ParameterList != null && indicator.ParameterList.Count > 0) {
                List<ParamterObject> list = indicator.ParameterList;
                bool flag = false;
                foreach(ParamterObject obj in list) {
                    // Parameter type "116" takes the chosen year, and "122" takes the number typed
                    // into the year-count box.
                    if(obj.Type == "116") {
                        flag = true;
                        obj.DefaultValue = startReportDate;
                    }
                    // Both types can appear on the same indicator; each one found sets the flag.
                    if(obj.Type == "122") {
                        flag = true;
                        obj.DefaultValue = reportTemplateForParam.TextEditText;
                    }
                }
                // When a parameter changed, the parameters are serialised again and the customer
                // id is recomputed, so Filter resolves a column for these exact parameters.
                if(flag) {
                    indicator.Parameters = JSONHelper.SerializeObject(list);
                    indicator.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);
                }
            }

            // The year is passed as the start date so Filter can ask for a dated indicator id.
            CyviRa col = Filter(indicator, curTabTextControlChart.ID, startReportDate, "", startValue, endValue, showText, showReport);
            if(col == null)
                return;
            // The column's parameters are reported with it so the host can show them.
            IndicatorEntity newIndicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
            string paramter = newIndicator != null && !string.IsNullOrEmpty(newIndicator.Parameters) ? newIndicator.Parameters : "";
            if(AddIndicatorClick != null)
                AddIndicatorClick(new List<CyviRa>() { col }, new List<string>() { showReport }, new List<string>() { showText }, new List<string>() { paramter });
        }

        /// <summary>
        /// Tradable-days picker (template "6"): the number typed into the box is written into
        /// parameter type "298" before the column is added.
        /// </summary>
        void DropTextEditTemplate_CustoemrSelectedFilter(TabText selectedTabText) {
            string startValue, endValue, showText = selectedTabText.Text;
            if(selectedTabText.Tag is BroadParamterValueValue) {
                BroadParamterValueValue valueValue = selectedTabText.Tag as BroadParamterValueValue;
                startValue = valueValue.StartValue;
                endValue = valueValue.EndValue;
            }
            else {
                startValue = selectedTabText.InputStartValue;
                endValue = selectedTabText.InputEndValue;
                if(string.IsNullOrEmpty(startValue)) {
                    if(!string.IsNullOrEmpty(endValue))
                        showText = endValue + dropReportTemplate.Unit + "以下";
                }
                else {
                    showText = startValue;
                    if(!string.IsNullOrEmpty(endValue)) {
                        if(!string.IsNullOrEmpty(showText))
                            showText += "-";
                        showText = showText + endValue + dropReportTemplate.Unit;
                    }
                    else showText = showText + dropReportTemplate.Unit + "以上";
                }
            }
            // Same lookup order as the other pickers: the fetched list first, then the local data
            // core.
            IndicatorEntity indicator = iniIndicatorDict.ContainsKey(currentSelectedIndicatorElement.Code) ? iniIndicatorDict[currentSelectedIndicatorElement.Code] : DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(currentSelectedIndicatorElement.Code, false);
            if(indicator != null && indicator.ParameterList != null && indicator.ParameterList.Count > 0) {
                List<ParamterObject> list = indicator.ParameterList;
                bool flag = false;
                foreach(ParamterObject param in list) {
                    // Only type "298" parameters take the typed day count.
                    if(param.Type != "298") continue;
                    flag = true;
                    param.DefaultValue = dropTextEditTemplate.TextEditText;
                }
                if(flag) {
                    indicator.Parameters = JSONHelper.SerializeObject(list);
                    indicator.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);
                }
            }

            // No dates are passed, so Filter falls back to the indicator's own customer id.
            CyviRa col = Filter(indicator, curTabTextControlChart.ID, "", "", startValue, endValue, showText, "");
            if(col == null)
                return;
            IndicatorEntity newIndicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
            string paramter = newIndicator != null && !string.IsNullOrEmpty(newIndicator.Parameters) ? newIndicator.Parameters : "";
            if(AddIndicatorClick != null)
                AddIndicatorClick(new List<CyviRa>() { col }, new List<string>() { "" }, new List<string>() { showText }, new List<string>() { paramter });
        }

        /// <summary>
        /// 筛选
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="blockId"></param>
        /// <param name="startReportDate"></param>
        /// <param name="endReportDate"></param>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="showValue"></param>
        /// <param name="showPramter"></param>
        /// <returns></returns>
        private CyviRa Filter(IndicatorEntity indicator, string blockId, string startReportDate,string endReportDate, string startValue, string endValue,string showValue, string showPramter) {
            // Shared by every picker and by LoadData. It resolves the indicator for the dates,
            // adds or reuses its column, writes the values into the column's filter element,
            // applies the condition and requests data. Returns the column, or null for a null
            // indicator or any exception.
            try {
                // A null indicator means nothing was found for the code, and no column is added.
                if(indicator == null)
                    return null;

                //户均指标添加计算类型
                HuJunChiGuShuLiang(indicator);


                // A dated variant id is asked for only when a date is given; 0 means none was
                // produced and falls back to the plain customer id.
                int newID = 0;
                if(!string.IsNullOrEmpty(startReportDate) || !string.IsNullOrEmpty(endReportDate)) {
                    newID = ParameterManagerNew.Intance.GetNewIndicatorId(indicator, startReportDate, endReportDate, "");//得到要筛选的指标id
                }
                if(newID == 0)
                    newID = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);
                // The entity behind the final id is what the column and the filter element refer
                // to.
                IndicatorEntity newIndicatorEntity = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(newID, false);


                // For this one indicator code, parameters of types "106", "274" and "275" are
                // forced to "前复权" and types "513" and "519" to 3.
                if(newIndicatorEntity.IndicatorCode == "100000000006290") {
                    List<ParamterObject> paramList = indicator.ParameterList;
                    bool falg = false;
                    //复权方式,单位
                    foreach(ParamterObject param in paramList) {
                        // Parameters without a value are left as they are.
                        if(param.DefaultValue == null)
                            continue;
                        switch(param.Type) {
                            case "106"://日期复权
                            case "274":
                            case "275":
                                if(param.DefaultValue.ToString() != "前复权") {
                                    param.DefaultValue = "前复权";
                                    falg = true;
                                }
                                break;
                            case "513":
                            case "519":
                                if(param.DefaultValue.ToString() != "3") {
                                    falg = true;
                                    param.DefaultValue = 3;
                                }
                                break;
                        }

                    }
                    // The list is read from the source indicator, but the serialised result is
                    // written onto the resolved entity, and only when a value changed.
                    if(falg) {
                        newIndicatorEntity.Parameters = JSONHelper.SerializeObject(paramList);
                    }
                }

                // Reuses a non-advanced column with the same customer id, so picking the same
                // indicator again updates its column.
                CyviRa chartCol = AddIndicatorByUI(newIndicatorEntity, blockId);
               
                // The existing element for that column is reused; otherwise a new one is created
                // with advanced key 0 and registered in the list and the dictionary.
                NewBroadFilterElement filterElement = columnFileterElementDict.ContainsKey(chartCol.ColumnNumber) ? columnFileterElementDict[chartCol.ColumnNumber] : CreateBroadFilterElementByCyviRa(chartCol, 0);
                // Every field is overwritten, so a new pick replaces the old range, dates and
                // labels.
                filterElement.Type = "2";
                filterElement.StartReportDate = startReportDate;
                filterElement.EndReportDate = endReportDate;
                filterElement.StartValue = startValue;
                filterElement.EndValue = endValue;
                filterElement.Code = newIndicatorEntity.IndicatorCode;
                filterElement.ShowParamter = showPramter;
                filterElement.ShowValue = showValue;
                filterElement.Indicator = newIndicatorEntity;

                // Must follow the element update because SetFilter reads the element's values and
                // shown text.
                SetFilter(chartCol);
                emTableChart.Update(true, true);
                UpdateUi();
                // Requests values for all indicator columns, or shows the filtered table when no
                // stocks are loaded.
                ReqeustIndicatorData();
                return chartCol;
            }
            catch(Exception e) {
                // Failures are logged and reported as null, which callers treat as "no column".
                LogUtility.LogTableMessage("添加指标：" + e);
                return null;
            }
        }

        /// <summary>
        /// 户均指标添加计算类型
        /// </summary>
        /// <param name="indicator"></param>
        private void HuJunChiGuShuLiang(IndicatorEntity indicator) {
            // Applies only to one fixed indicator code, and only when the clicked item is a
            // BroadElement and the indicator has a type "443" parameter.
            if(curSelectedTabText == null || indicator == null)
                return;
            // Any other indicator leaves its parameters untouched.
            if(indicator.IndicatorCode != "100000000006086")
                return;
            if(!(curSelectedTabText.Tag is BroadElement))
                return;
            if(indicator.ParameterList == null || indicator.ParameterList.Count == 0)
                return;
            List<ParamterObject> list = indicator.ParameterList;
            ParamterObject param = null;
            foreach(ParamterObject obj in list) {
                if(obj.Type != "443")
                    continue;
                param = obj;
                break;
            }
            if(param == null)
                return;
            // The clicked item's text picks the value: "户均流通股本" gives 1, anything else 2.
            // BatchDelete tells these columns apart by their parameter text.
            param.DefaultValue = curSelectedTabText.Text == "户均流通股本" ? 1 : 2;
            // The entity fetched by the current customer id with the flag set to true receives the
            // new parameters and a recomputed customer id.
            IndicatorEntity newIndicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicator.CustomerId, true);
            newIndicator.Parameters = JSONHelper.SerializeObject(list);
            newIndicator.CustomerId = DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(newIndicator);
        }
        /// <summary>
        /// 刷新列表
        /// </summary>
        private void UpdateUi() {
            // Unticks the strip's Type "0" items once another item has been chosen, then ticks the
            // current item.
            if(curTabTextControlChart != null) {
                foreach(TabText tabText in curTabTextControlChart.ContextList) {
                    if(!(tabText.Tag is BroadElement))
                        continue;
                    BroadElement broadElement = tabText.Tag as BroadElement;
                    // Only ticked Type "0" items are changed; a selected one is also deselected.
                    if(broadElement.Type != "0" || !tabText.IsChecked)
                        continue;
                    tabText.IsChecked = false;
                    if(curTabTextControlChart.SelectedTabText == tabText) curTabTextControlChart.SelectedTabText = null;
                }
            }
            // The current item is ticked last, so it stays ticked even when it is itself Type "0".
            if(curSelectedTabText != null && !curSelectedTabText.IsChecked) {
                curSelectedTabText.IsChecked = true;
            }
            if(curTabTextControlChart != null) curTabTextControlChart.Refresh();
        }

        /// <summary>
        /// Dragging the bar closes the advanced pop-ups and then lays the panel out again for the
        /// new position.
        /// </summary>
        void vScrollBar_PositionChanged(int pos) {
            seniorStockFilter.SetNewBroadTableChildControlVisible(new Point(-100, -100));
            if(table.Rows.Count == 0)
                return;
            SetVsMovingHeight(pos);
            LayOut();
            InvalidateAll();
        }

        /// <summary>
        /// One wheel notch moves one position: a positive delta scrolls up. For example, at
        /// position 5 a delta of +120 gives 4, and at 0 it stays at 0.
        /// </summary>
        private void MouseWheel(int delta) {
            seniorStockFilter.SetNewBroadTableChildControlVisible(new Point(-100, -100));
            if(!vScrollBar.Visible || table.Rows.Count == 0)
                return;
            // Only the sign of the delta is used, not its size.
            int pos = delta > 0 ? vScrollBar.Position - 1 : vScrollBar.Position + 1;
            if(pos < 0) pos = 0;
            // Clamped at MaxPos at the bottom end.
            if(pos >= vScrollBar.MaxPos) pos = vScrollBar.MaxPos;
            SetVsMovingHeight(pos);
            LayOut();
            InvalidateAll();
        }

       
        /// <summary>
        /// Scrolls in two phases. The first reduceRowCount positions move the panel up by pos rows,
        /// and later positions keep the panel at that limit and scroll inside the table. Example
        /// with 24-pixel rows, advanced area closed, no horizontal bar: pos 10 gives a 240-pixel
        /// shift; pos 20 gives a 384-pixel shift and a table offset of 4 rows (96 pixels).
        /// </summary>
        private void SetVsMovingHeight(int pos) {
            int fixPageCount = 30;
            GarmeRia row = table.Rows[0];
            // 25 rows when the advanced area is open (170 pixels more to scroll past), 16 when it
            // is closed.
            int reduceRowCount = seniorHeight > 0 ? 25 : 16;
            // Positions beyond the limit go into the table's own offset.
            if(pos > reduceRowCount) {
                int temp = 0;
                int tempPos = pos - reduceRowCount;
                // With a horizontal bar the table offset grows by one more row, so the last row
                // can be reached.
                if(emTableChart.HscrollBarVisible) {
                    temp = emTableChart.HscrollBarHeight;
                    tempPos++;
                }

                // Rows that fit on one page of the table after the header and the horizontal bar.
                fixPageCount = (emTableChart.Height - table.TempColumnHeight - temp) / table.RowHeight;

                // The panel shift stops at the limit; the rest of the scroll is handed to the
                // table.
                currentMovingHeight = reduceRowCount * table.RowHeight;
                int savePos = tempPos * table.RowHeight;
                emTableChart.SetVsMovingHeightforNewBroad(savePos, fixPageCount);
            }
            else {
                // Back inside the first phase, a table offset left from earlier is reset to 0.
                if(emTableChart.VsMovingHeight > 0) emTableChart.SetVsMovingHeightforNewBroad(0, fixPageCount);
                currentMovingHeight = pos * table.RowHeight;
            }

            // Syncs the bar when pos was clamped or came from the wheel.
            if(pos != vScrollBar.Position) vScrollBar.SetPostion(pos);
        }

        /// <summary>
        /// Strips are 20 pixels narrower while the bar shows; reassigning ContextList to itself, as
        /// LayOut also does, reapplies the items for the new width.
        /// </summary>
        void vScrollBar_VisibleChanged(object sender,EventArgs e) {
            if(seniorStockFilter != null) seniorStockFilter.SetNewBroadTableChildControlVisible(new Point(-100, -100));
            if(tabControlList == null || tabControlList.Count == 0)
                return;
            foreach(TabTextControlChart controlChart in tabControlList) {
                // Uses the panel width directly, not the DPI scroll bar size that LayOut uses.
                controlChart.Width = vScrollBar.Visible ? Width - 20 : Width;
                // Same list object, assigned again on purpose.
                controlChart.ContextList = controlChart.ContextList;
            }

        }

        /// <summary>
        /// Shows the bar only when the rows are taller than the table's visible area, and sets its
        /// range and position. Example: a 500-pixel table with a 30-pixel header, no horizontal bar
        /// and no shift, and 25-pixel rows, leaves 470 pixels; 20 rows need 500, so the bar shows
        /// with 18 rows per page.
        /// </summary>
        private void SetVscrollBar() {
            bool temp = vScrollBar.Visible;
            int rowCount = emTableChart.DataSource.Rows.Count;
            if(rowCount > 0) {
                int height = 0;
                if(emTableChart.HscrollBarVisible) {
                    height = emTableChart.HscrollBarHeight;
                }
                // The current panel shift is subtracted, so scrolling in the first phase changes
                // the count.
                int rowHeight = emTableChart.Height - table.TempColumnHeight - height - currentMovingHeight;
                // The open advanced area is subtracted only when the horizontal bar also shows.
                if(emTableChart.HscrollBarVisible && seniorHeight > 0) rowHeight -= seniorHeight;
                int fillHeight = rowCount * table.RowHeight;
                // Counts the shown table's rows, so a filter that shrinks the result can hide the
                // bar.
                vScrollBar.Visible = fillHeight > rowHeight && emTableChart.DataSource.Rows.Count > 0;

                if(vScrollBar.Visible) {
                    // The page size is what SetScrollData uses together with the row count for the
                    // bar's range.
                    int pageCount = rowHeight / table.RowHeight;
                    int tempRowCount = rowCount;
                    vScrollBar.SetScrollData(pageCount, tempRowCount);
                    // The position is clamped to the new range, because a smaller result lowers
                    // MaxPos.
                    if(vScrollBar.Position > vScrollBar.MaxPos)
                        vScrollBar.Position = vScrollBar.MaxPos;
                    if(vScrollBar.Position < 0) vScrollBar.Position = 0;
                    SetVsMovingHeight(vScrollBar.Position);
                    vScrollBar.SetPostion(vScrollBar.Position);

                }
                else {
                    // With no bar the panel is not shifted.
                    currentMovingHeight = 0;
                }
            }
            else {
                vScrollBar.Visible = false;
                currentMovingHeight = 0;
                vScrollBar.SetPostion(0);
            }
            int scrollBarH = 0;
            if(Height > 0 && vScrollBar.Visible) scrollBarH = Height;
            // A hidden bar gets zero width and height but keeps its place at the right edge.
            vScrollBar.ClientRectangle = new Rectangle(Right - DPIHelper.Instance.ScrollBarSize, Top, vScrollBar.Visible ? DPIHelper.Instance.ScrollBarSize : 0, scrollBarH);
            // LayOut reruns only when visibility flipped, since the content width depends on it.
            if(temp != vScrollBar.Visible) {
                LayOut();
            }
            // While scrolling, the advanced area and all its nested charts get this panel's
            // rectangle as their scroll clip.
            if(Height > 0 && vScrollBar != null && vScrollBar.Visible) {
                seniorStockFilter.ParentScrollRect = ClientRectangle;
                SetChildScrollRect(seniorStockFilter);
            }
        }

        /// <summary>
        /// Walks the chart tree depth-first and gives every descendant the same clip rectangle.
        /// </summary>
        void SetChildScrollRect(ChartBase chart) {
            foreach(ChartBase charts in chart.Charts) {
                charts.ParentScrollRect = ClientRectangle;
                if(charts.Charts.Count > 0)SetChildScrollRect(charts);
            }
        }

        /// <summary>
        /// Central click handler for strip items; the element's Type picks the action: "0" clears,
        /// "1" opens a value picker, "3" picks blocks, and "2" does nothing.
        /// </summary>
        void tabControl_MouseDownClick(TabTextControlChart textControlChart,Point location,TabText selectedTabText) {
            seniorStockFilter.SetNewBroadTableChildControlVisible(new Point(-100, -100));
            if(selectedTabText == null)
                return;
            // The previous strip's pop-up state is cleared before the click is recorded on the new
            // strip.
            if(curTabTextControlChart != null) {
                curTabTextControlChart.OtherControlShowing = false;
                curTabTextControlChart.Refresh();
            }
            curTabTextControlChart = textControlChart;
            curSelectedTabText = selectedTabText;
            curTabTextControlChart.SelectedTabText = selectedTabText;
            // Items without a BroadElement Tag are only acted on when they belong to a block
            // strip.
            if(selectedTabText.Tag is BroadElement) {

                BroadElement element = selectedTabText.Tag as BroadElement;
                switch(element.Type) {
                    // Type "0" resets the strip: on a block strip it also drops every selected
                    // block and all loaded stocks.
                    case "0":
                        // Clearing rows and the code maps here means the next block request starts
                        // from nothing.
                        if(selectedTabText.IsBlock) {
                            table.Rows.Clear();
                            emTableChart.DataSource.Rows.Clear();
                            dictRow.Clear();
                            blockElementDict.Clear();
                            SetVscrollBar();
                            InvalidateRegion(this);

                            // Child codes are collected from the "code|name" entries without
                            // duplicates; top-level codes are then appended, and DeleteBlockClick
                            // reports them all to the host.
                            List<string> categoryCodeList = new List<string>();
                            foreach(List<string> list in catalogChildCatalogDict.Values) {
                                foreach(string str in list) {
                                    string[] strArray = str.Split('|');
                                    if(categoryCodeList.Contains(strArray[0]))
                                        continue;
                                    categoryCodeList.Add(strArray[0]);
                                }

                            }

                            //增加全部板块
                            if(sigleBlockCodeList.Count > 0) {
                                // Top-level codes are added as they are, including comma-joined
                                // keys.
                                foreach(string code in sigleBlockCodeList.Keys) {
                                    categoryCodeList.Add(code);
                                }
                            }
                            // Both selections are emptied after the codes are collected.
                            catalogChildCatalogDict.Clear();
                            sigleBlockCodeList.Clear();
                            // Raised only when at least one block was selected.
                            if(categoryCodeList.Count > 0) if(DeleteBlockClick != null) DeleteBlockClick(categoryCodeList);
                            // More than three columns means indicator columns exist, so their data
                            // is requested again; otherwise the table is only redrawn.
                            if(table.Columns.Count > 3)
                                ReqeustIndicatorData();
                            else emTableChart.Update(false,true);
                        }

                        //全部取消其它TabText选中
                        foreach(TabText tab in curTabTextControlChart.ContextList) {
                            // Every other ticked item that is not Type "0" is unticked, and then
                            // the clicked item is ticked.
                            if(!(tab.Tag is BroadElement))
                                continue;
                            BroadElement broadElement = tab.Tag as BroadElement;
                            if(broadElement.Type == "0" || !tab.IsChecked)
                                continue;
                            tab.IsChecked = false;
                        }
                        // The clicked Type "0" item stays ticked as the strip's current state.
                        curSelectedTabText.IsChecked = true;
                        curTabTextControlChart.Refresh();
                        break;
                    // Type "1" is an indicator; the element is remembered because the picker
                    // callbacks read its code.
                    case "1":
                        currentSelectedIndicatorElement = element;
                        // Elements without parameters get a value picker; those with parameters
                        // also get report or year choices.
                        if(element.ParamterList == null || element.ParamterList.Count <= 0) {
                            ShowIndicatorFilterValue(element,location);
                        }
                        else {
                            ShowIndicatorParamterFilterValue(element,location);
                        }
                        break;
                    // Type "2" items have no action here.
                    case "2":
                        break;
                    // Type "3" is a block picker; its Template picks a direct top-level block
                    // ("0") or a tree of sub-blocks ("1"/"2").
                    case "3":
                        // Saved so that GetBlockTreeList, which runs later, opens the right
                        // picker.
                        blockTemplate = element.Template;
                        switch(element.Template) {
                            case "0"://一级板块
                                // A top-level block is recorded once and reported once; an item
                                // with an empty code is only ticked.
                                if(!sigleBlockCodeList.ContainsKey(element.Code) & !string.IsNullOrEmpty(element.Code)) {
                                    sigleBlockCodeList.Add(element.Code, selectedTabText.Text);
                                  if(AddBlockClick != null)
                                    AddBlockClick(textControlChart.ID,selectedTabText.Text,"",element.Code);
                                }
                                curSelectedTabText.IsChecked = true;
                                curTabTextControlChart.Refresh();
                                RequestBlockElements();
                                break;
                            // For sub-blocks, the tree is fetched asynchronously and the picker
                            // opens in the callback.
                            case "1":
                            case "2": //子板块
                                //把当前父节点存储
                                currentBlockNode = element.Code;
                                // The request names the clicked code as the child category;
                                // GetBlockTreeList keeps only the nodes under currentBlockNode.
                                BlockCatRequestEntity block = new BlockCatRequestEntity();
                                block.Browser = BrowserType.New3Board;
                                block.ChildCategoryCode = element.Code;
                                block.CategoryList = new List<string>();
                                // The callback receives the node list; placement uses tabLocation,
                                // saved just after.
                                DataCore.DataCore.CreateInstance().GetBlockTreeListAsync(block, GetBlockTreeList);
                                // Saved after the request is sent; the callback is marshalled onto
                                // ParentControl and reads it from there.
                                tabLocation = location;
                                break;
                        }
                        break;
                }
            }
            else {//其它类型，更新数据
                // Other items on block strips trigger a refetch of the selected blocks' stocks.
                if(selectedTabText.IsBlock) {
                    RequestBlockElements();
                }
            }
        }

        /// <summary>
        /// Builds the choices for an indicator with parameters: report-period or year items for
        /// date-type parameters, plus value ranges; the picker is opened once for each parameter
        /// that has a range list.
        /// </summary>
        private void ShowIndicatorParamterFilterValue(BroadElement element,Point location) {
            foreach(BroadParamter paramter in element.ParamterList) {
                List<TabText> reportTabTextList = new List<TabText>();
                //日期类型，检查日期
                if(!string.IsNullOrEmpty(paramter.TypeCode)) {
                    // The latest report date for this parameter type anchors the list of periods
                    // offered.
                    DateTime dt = DataServiceHelper.Instance.GetLastestReportDateOnlyOne(paramter.TypeCode);
                    int year = dt.Year;
                    // Only the two type codes below produce report items; any other code leaves
                    // the report list empty.
                    switch(paramter.TypeCode) {
                        // Financial periods: the latest date's month picks the current-year
                        // entries, then the annual and mid-year reports of the two previous years
                        // are added.
                        case "100|285": //财务报告期
                            string year0 = year.ToString() + "年";
                            if(year == DateTime.Now.Year) {
                                year0 = "今年";
                            }
                            else if(year == DateTime.Now.Year - 1) {
                                year0 = "去年";
                            }
                            // Month 3 adds no current-year entry; months 6 and 9 add the mid-year
                            // report; other months add annual and mid-year. With a December anchor
                            // in year Y the list is Y annual, Y mid, then Y-1 and Y-2 annual and
                            // mid.
                            switch(dt.Month) {
                                case 3:
                                    break;
                                case 6:
                                case 9:
                                    TabText tt = CreateReport(year0 + "中报", year + "-06-30");
                                    reportTabTextList.Add(tt);
                                    break;
                                default:
                                    TabText tt1 = CreateReport(year0 + "年报", year + "-12-31");
                                    reportTabTextList.Add(tt1);
                                    TabText tt2 = CreateReport(year0 + "中报", year + "-06-30");
                                    reportTabTextList.Add(tt2);
                                    break;
                            }
                            // If the anchor year is labelled "今年", the previous year is labelled
                            // "去年"; otherwise it is written as a number, even when the anchor
                            // itself was "去年".
                            string yearv = year0 == "今年" ? "去年" : (year - 1).ToString() + "年";
                            TabText tt3 = CreateReport(yearv + "年报", (year - 1) + "-12-31");
                            reportTabTextList.Add(tt3);
                            TabText tt4 = CreateReport(yearv + "中报", (year - 1) + "-06-30");
                            reportTabTextList.Add(tt4);
                            // The oldest two entries are always written with numeric year labels.
                            TabText tt5 = CreateReport((year - 2) + "年报", (year - 2) + "-12-31");
                            reportTabTextList.Add(tt5);
                            TabText tt6 = CreateReport((year - 2) + "中报", (year - 2) + "-06-30");
                            reportTabTextList.Add(tt6);
                            break;
                        // Year choice: five entries from the anchor year down, for example Y, Y-1,
                        // Y-2, Y-3, Y-4, each tagged with the bare year.
                        case "116"://年选股
                            // The Tag is the year string that
                            // ReportTemplateForParam_CustoemrSelectedFilter writes into parameter
                            // type "116".
                            for(int i = year; i > year - 5; i--) {
                                reportTabTextList.Add(CreateReport(i + "年", i.ToString()));
                            }
                            break;
                    }
                }
                //可用值
                if(paramter.ParamterValueValue != null) {
                    // Parameters without a range list add nothing to the picker.
                    if(paramter.ParamterValueValue.ParamterValueRangeList != null) {
                        List<TabText> tabTextList = new List<TabText>();
                        for(int j = 0; j < paramter.ParamterValueValue.ParamterValueRangeList.Count; j++) {
                            BroadParamterValueValue valueRange = paramter.ParamterValueValue.ParamterValueRangeList[j];
                            TabText tabText = new TabText() { ID = element.BlockID, Text = valueRange.ShowName, Tag = valueRange };
                            tabTextList.Add(tabText);
                        }
                        //自定义显示
                        if(paramter.ParamterValueValue.IsInPut) {
                            // The input item starts with the configured custom bounds.
                            TabText tabText = new TabText() { ID = element.BlockID, IsInput = true, InputStartValue = paramter.ParamterValueValue.CustomerStartValue, InputEndValue = paramter.ParamterValueValue.CustomerEndValue };
                            tabTextList.Add(tabText);
                        }
                        tabLocation = location;
                        // The element's Template decides which picker ShowTempalteTabControl
                        // opens.
                        ShowTempalteTabControl(tabTextList, reportTabTextList, element.Template, element.Name, paramter.ParamterValueValue.Unit);
                    }
                }
            }
        }
        /// <summary>
        /// The Tag holds the date or year string that SetSelectedValue compares with the
        /// indicator's current report value.
        /// </summary>
        private TabText CreateReport(string text,string tag) {
            return new TabText() { Text = text, Tag = tag };
        }
        /// <summary>
        /// Picker for an indicator without parameters: preset ranges plus an optional input item,
        /// with no report list.
        /// </summary>
        private void ShowIndicatorFilterValue(BroadElement element,Point location) {
            if(element.ElementParamterValue == null)
                return;
            var elementParamterValue = element.ElementParamterValue;
            if(elementParamterValue != null) {
                //值范畴
                List<TabText> tabTextList = new List<TabText>();
                if(elementParamterValue.ParamterValueRangeList != null) {
                    for(int i = 0; i < elementParamterValue.ParamterValueRangeList.Count; i++) {
                        BroadParamterValueValue valueRange = elementParamterValue.ParamterValueRangeList[i];
                        TabText tabText = new TabText() { ID = element.BlockID, Text = valueRange.ShowName, Tag = valueRange };
                        tabTextList.Add(tabText);
                    }
                }
                //自定义范畴
                if(elementParamterValue.IsInPut) {
                    // The input item starts with the element's custom bounds.
                    TabText tabText = new TabText() { ID = element.BlockID, IsInput = true, InputStartValue = elementParamterValue.CustomerStartValue, InputEndValue = elementParamterValue.CustomerEndValue };
                    tabTextList.Add(tabText);
                }
                tabLocation = location;
                // A null report list is passed, so only templates that do not read report items
                // should come here.
                ShowTempalteTabControl(tabTextList, null, element.Template, element.Name, elementParamterValue.Unit);
            }
        }
        /// <summary>
        /// 点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void button_ButtonClick(object sender,MouseEventArgs e) {
            // Every button click first closes the open pop-ups, then acts on the button's ID.
            try {
                // Passes the click through the shared close-all path.
                emTableChart_TableMouseDown(e);
                ButtonExChart btn = sender as ButtonExChart;
                switch(btn.ID) {
                    // Save-as requires a loaded template and at least one filter element, and
                    // opens the save form prefilled from the template.
                    case "saveother":
                        // Without a loaded template this button does nothing.
                        if(broadTemplatePlan == null)
                            return;
                        // Blocks and indicators both count as elements, so either kind is enough.
                        if(newBroadFilterElementList.Count == 0) {
                            MessageHelper.MessageShow("提示", "请先选择指标或板块,再另存为模板！");
                            return;
                        }
                        BroadSaveModelForm saveModelForm = new BroadSaveModelForm();
                        // The form is put in save-as mode before the current template is loaded
                        // into it.
                        saveModelForm.IsOtherSave = true;
                        if(broadTemplatePlan != null) {
                            saveModelForm.EditTemplate(categoryId, broadTemplatePlan);
                        }
                        saveModelForm.FilterHelper = stockFilterHelper;
                        saveModelForm.NewBroadFilterElementList = newBroadFilterElementList;
                        if(saveModelForm.ShowDialog() == DialogResult.OK) {
                            string tip = saveModelForm.IsSaveSucc ? "模板保存成功！" : "模板保存失败！";
                            MessageHelper.MessageShow("提示", tip);
                            BoradInterface.RefreshModel();
                        }
                        break;
                    // With the flag set (or no template loaded) the save form opens; with a loaded
                    // template and the flag clear, the template's element list is replaced and
                    // saved directly.
                    case "save":
                        if(newBroadFilterElementList.Count == 0) {
                            MessageHelper.MessageShow("提示", "请先选择指标或板块,再保存模板！");
                            return;
                        }
                        BroadSaveModelForm model = new BroadSaveModelForm();
                        if(broadTemplatePlan != null) {
                            // The form is prefilled from the loaded template before opening.
                            if(isSystemplate) {//系统模板保存新的板卡
                                model.EditTemplate(categoryId, broadTemplatePlan);
                            }
                            else {
                                //保存自己模板
                                broadTemplatePlan.NewBroadFilterElementList = newBroadFilterElementList;
                                // The plan now refers to the live element list, so the save writes
                                // the current selections.
                                string msg = BroadDataHelper.Intance.SaveBroadTemplate() ? "模板保存成功！" : "模板保存失败！";
                                MessageHelper.MessageShow("提示", msg);
                                BoradInterface.RefreshModel();
                                return;
                            }
                        }
                        model.FilterHelper = stockFilterHelper;
                        model.NewBroadFilterElementList = newBroadFilterElementList;
                        // Only a confirmed form reports a result and refreshes the template list.
                        if(model.ShowDialog() == DialogResult.OK) {
                            bool flag = model.IsSaveSucc;
                            string tip = flag ? "模板保存成功！" : "模板保存失败！";
                            // A successful save shows the new name, which also changes the button
                            // widths at the next LayOut.
                            if(flag) TemplateName = model.TempalteName;
                            MessageHelper.MessageShow("提示", tip);
                            BoradInterface.RefreshModel();
                        }
                        break;
                    // Toggles the caption between "显示参数" and "隐藏参数" and hides parameters while the
                    // caption reads "显示参数".
                    case "showparamter":
                        Controls.ButtonExChart bChart = btn;
                        bChart.Caption = btn.Caption == "显示参数" ? "隐藏参数" : "显示参数";
                        table.IsHideParamter = btn.Caption != "隐藏参数";
                        emTableChart.DataSource.IsHideParamter = table.IsHideParamter;
                        emTableChart.UpdateColWidth();
                        emTableChart.Refresh();
                        SetVscrollBar();
                        InvalidateRegion(this);
                        break;
                    // Export requires at least one filter element.
                    case "excel":
                        if(newBroadFilterElementList.Count == 0) {
                            MessageHelper.MessageShow("提示", "请先选择指标或板块,再导出！");
                            return;
                        }
                        ExportToExcel();
                        break;
                    // Passes the request to the host through ReturnTemlateClick.
                    case "returntemplatecenter": //返回模板中心
                        if(ReturnTemlateClick != null)
                            ReturnTemlateClick();
                        break;

                    // Opens template creation with an empty name.
                    case "create":
                        BoradInterface.CreateSelectStock("");
                        break;
                }
            }
            catch(Exception ex) {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 导出EXCEL
        /// </summary>
        private void ExportToExcel() {
            // Builds a DataTable with code and name columns plus one column per column that is not
            // frozen, and collects the codes and names of the shown rows.
            try {
                DataTable dtData = new DataTable();
                dtData.Columns.Add("股票代码", typeof(string));
                dtData.Columns.Add("股票名称", typeof(string));
                // Maps each column key to its header text for the export.
                Dictionary<string, string> colDict = new Dictionary<string, string>();
                // Frozen columns are skipped; their data is added as the two fixed columns above.
                foreach(CyviRa column in table.Columns) {
                    if(column.Frozen)
                        continue;
                    // The key joins indicator id and column number, so two columns of the same
                    // indicator stay apart, for example "1234_5" and "1234_7".
                    string key = column.IndicatorId.ToString() + "_" + column.ColumnNumber.ToString();
                    // Columns with parameters get their parameter lines joined by CRLF as the
                    // header; others use the plain header.
                    colDict[key] = column.ParamContext.Count == 0 ? column.Header : string.Join("\r\n", column.ParamContext.ToArray());
                    dtData.Columns.Add(key, typeof(string));
                }
                // Codes and names are gathered in shown-row order.
                List<string> stockCodeList = new List<string>(0);
                List<string> stockNameList = new List<string>(0);
                for(int i = 0; i < emTableChart.DataSource.Rows.Count; i++) {
                    string stockCode = emTableChart.DataSource.Rows[i].CellList[1].CellValue;
                    // Rows whose code is not in the current block result are left out.
                    if(!blockElementDict.ContainsKey(stockCode))
                        continue;
                    stockCodeList.Add(stockCode);
                    stockNameList.Add(blockElementDict[stockCode].StockName);
                }
            }
            catch(Exception ex) {
                LogUtility.LogTableMessage("导出Excel:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shared close-all step used by clicks, buttons, pop-up deactivation and resizing; it does
        /// not read e, so a null argument is accepted.
        /// </summary>
        void emTableChart_TableMouseDown(MouseEventArgs e) {
            seniorStockFilter.SetNewBroadTableChildControlVisible(new Point(-100, -100));
            HideSectionTemplate();
            HideDateCheckTemplate();
        }

        /// <summary>
        ///插入事件
        /// </summary>
        /// <param name="startColIndex">起始列</param>
        /// <param name="endColIndex">结束列</param>
        /// <param name="isInsertAfter">true:后面,false:前面</param>
        void emTableChart_ColumnInsert(int startColIndex,int endColIndex,bool isInsertAfter,bool isStatic) {
            // Static column moves are ignored here.
            if(isStatic) return;
            // With conditions active the shown table is a separate copy, so the move is applied to
            // the master and swapped in the copy to keep both orders equal; without conditions one
            // insert suffices.
            if(stockFilterHelper.DictFilter.Count > 0) {
                table.InsertColumn(startColIndex, endColIndex, isInsertAfter);
                emTableChart.DataSource.SwapColumn(startColIndex, endColIndex, isInsertAfter);
            }
            else emTableChart.DataSource.InsertColumn(startColIndex, endColIndex, isInsertAfter);
        }

        /// <summary>
        /// Table wheel events scroll the whole panel one row per notch.
        /// </summary>
        void emTableChart_MouseWheel(object sender,MouseEventArgs e) {
            try {
                MouseWheel(e.Delta);
            }
            catch(Exception ex) {
                LogUtility.LogTableMessage("滚动条-滑轮：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        bool emTableChart_KeyDown(object sender,KeyEventArgs e) {
            // Returns true only for F5 and F9 so other keys keep their default handling.
            bool isKeyDown = false;
            switch(e.KeyData) {
                case Keys.F5:
                    emTableChart_ShowMarketTrendEvent("F5");
                    isKeyDown = true;
                    break;
                case Keys.F9:
                    emTableChart_ShowMarketTrendEvent("F9");
                    isKeyDown = true;
                    break;
            }
            return isKeyDown;
        }

        /// <summary>
        /// 水平滚动条变化
        /// </summary>
        /// <param name="isVisible"></param>
        void emTableChart_HScrollBarVisible(bool isVisible) {
            // A horizontal bar appearing or disappearing changes the visible height, so the
            // vertical bar is recalculated.
            SetVscrollBar();
        }

        /// <summary>
        /// 获取板块列表
        /// </summary>
        /// <param name="nodeDataList"></param>
        /// <returns></returns>
        void GetBlockTreeList(List<NodeData> nodeDataList) {
            // Callback of the asynchronous block-tree request; it builds the picker items from the
            // nodes under currentBlockNode and opens the picker on ParentControl's thread.
            List<TabText> tabControlList = new List<TabText>();
            foreach(NodeData nodeData in nodeDataList) {
                // Only direct children of the clicked block become top items; deeper nodes are
                // attached by AddBlockNodeList.
                if(nodeData.ParentId != currentBlockNode)
                    continue;
                TabText tabText = new TabText();
                tabText.Text = nodeData.Name;
                // The Tag carries the inner code that the item handler records as the block code.
                tabText.Tag = nodeData.InnerCode;
                tabText.IsBlock = true;
                tabControlList.Add(tabText);
                tabText.ChildTabTextList = new List<TabText>();
                // One "全部" item per top item; its ID holds the node name and its Tag the node's
                // inner code, so choosing it picks the whole node.
                TabText allTabText = new TabText() { Text = "全部", ID = nodeData.Name, Tag = nodeData.InnerCode };
                allTabText.ChildTabTextList = new List<TabText>();
                // Attaches descendants recursively and inserts "全部" in front of each list that
                // gets children.
                AddBlockNodeList(nodeDataList, tabText, nodeData, allTabText);
            }
            // No picker opens when the clicked block has no children.
            if(tabControlList.Count == 0) return;
            // The delegate carries the picker call across threads; blockName and unit are empty
            // for block pickers.
            ShowBlockTabControlDelegate showBlockTabControl = new ShowBlockTabControlDelegate(ShowTempalteTabControl);
            // Invoke runs ShowTempalteTabControl on ParentControl's thread and waits for it to
            // finish.
            ParentControl.Invoke(showBlockTabControl,tabControlList, null, blockTemplate, "", "");
        }
        /// <summary>
        /// 添加子板块
        /// </summary>
        /// <param name="nodeDataList"></param>
        /// <param name="pTabText"></param>
        /// <param name="nodeData"></param>
        private void AddBlockNodeList(List<NodeData> nodeDataList,TabText pTabText,NodeData nodeData,TabText allText) {
            // Adds every node whose parent is nodeData under pTabText, then recurses into it. For
            // A with child B and B with child C, A's list is [全部, B] and B's list is [全部, C],
            // holding the same "全部" object.
            foreach(NodeData childNodeData in nodeDataList) {
                if(nodeData.Id != childNodeData.ParentId)
                    continue;
                // Inserted once per list, at the front, and only when the node has at least one
                // child.
                if(!pTabText.ChildTabTextList.Contains(allText)) pTabText.ChildTabTextList.Insert(0, allText);//小于3层级需要增加“全部”
                TabText tabText = new TabText();
                tabText.Text = childNodeData.Name;
                tabText.Tag = childNodeData.InnerCode;
                tabText.IsBlock = true;
                tabText.ChildTabTextList = new List<TabText>();
                pTabText.ChildTabTextList.Add(tabText);
                // Recursion depth equals the depth of the tree under the clicked block.
                AddBlockNodeList(nodeDataList, tabText, childNodeData, allText);
            }
        }

        /// <summary>
        /// Matches ShowTempalteTabControl so the block-tree callback can call it through Invoke.
        /// </summary>
        private delegate void ShowBlockTabControlDelegate(List<TabText> tabTextList,List<TabText> reportTabTextList,string templateType,string blockName = "",string unit = "");

        /// <summary>
        /// 下载板块数据完毕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void NewBroadSelectedStock_FilterBlockElementsCompleted(object sender,BlockElementsEventArgs e) {
            // Replies to older requests, or to other panels' requests, are dropped by their id.
            if(e.Id != blockGuid)
                return;
            // The stock map is rebuilt from the reply; duplicate codes keep their first entry and
            // their first position.
            blockElementDict.Clear();
            List<string> codeList = new List<string>();
            foreach(var stock in e.StockList) {
                // The order of first appearance becomes the row order.
                if(blockElementDict.ContainsKey(stock.StockCode))
                    continue;
                codeList.Add(stock.StockCode);
                blockElementDict[stock.StockCode] = stock;
            }
            // Rows and the code-to-row map are cleared before the new rows are added, so row
            // numbers start again at 1.
            table.Rows.Clear();
            dictRow.Clear();
            // Adds one row per code with fixed columns only; indicator cells are filled when the
            // data reply arrives.
            AddBlockCodeToTable(codeList);
            UpdateUi();
            // Requests indicator values for the new stocks before the table is redrawn.
            ReqeustIndicatorData();
            emTableChart.Update(false, true);
            SetVscrollBar();
            InvalidateRegion(this);
        }

        /// <summary>
        /// 请求板块元素
        /// </summary>
        private void RequestBlockElements() {
            //加入板块元素
            List<List<string>> codeList = new List<List<string>>();
            // Builds one group of block codes per parent in catalogChildCatalogDict and one per
            // top-level entry, and sends them with a new guid. Example: {P: ["a|A","b|B"]} and a
            // top-level key "x,y" give [[a,b],[x,y]].
            List<string> childCodes = new List<string>();
            // Each parent contributes one group, even when all its entries are skipped as empty.
            foreach(string key in catalogChildCatalogDict.Keys) {
                List<string> stockCodeList = new List<string>();
                foreach(string list in catalogChildCatalogDict[key]) {
                    string[] strArray = list.Split('|');
                    if(string.IsNullOrEmpty(strArray[0])) continue;
                    childCodes.Add(strArray[0]);
                   
                    stockCodeList.Add(strArray[0]);
                    // Also makes sure each selected block has a Type "1" filter element so it is
                    // saved with the template.
                    GetCurrentBroadFilterElementByBlockCode(key, strArray[0], strArray[1]);
                }
                // The group is added after its loop, so its codes stay together.
                codeList.Add(stockCodeList);
            }
            //加载一级指标
            foreach(var blockCode in sigleBlockCodeList.Keys) {
                // Empty keys are skipped entirely.
                if(string.IsNullOrEmpty(blockCode)) continue;
                // A comma-joined key becomes one group, with empty pieces removed.
                if(blockCode.Contains(",")) {
                    string[] array = blockCode.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
                    if(array.Length > 0) {
                        List<string> list = new List<string>();
                        foreach(string code in array) {
                            list.Add(code);
                        }
                        codeList.Add(list);
                    }
                }
                else {
                    // A single code becomes a group of one.
                    codeList.Add(new List<string>() { blockCode });
                }
                // Top-level blocks get elements with an empty ParentCode, which DeleteBlockCode
                // matches on.
                GetCurrentBroadFilterElementByBlockCode("", blockCode, sigleBlockCodeList[blockCode]);
            }
            // With no blocks selected everything is cleared and the data step runs, which may
            // select the first strip item as a default.
            if(codeList.Count == 0) {
                table.Rows.Clear();
                emTableChart.DataSource.Rows.Clear();
                dictRow.Clear();
                blockElementDict.Clear();
                SetVscrollBar();
                emTableChart.Refresh();
                InvalidateRegion(this);
                ReqeustIndicatorData();
                return;
            }
            // A new guid makes replies to any earlier request stale.
            blockGuid = Guid.NewGuid().ToString();
            // The reply arrives through FilterBlockElementsCompleted.
            DataCore.DataCore.CreateInstance().FilterBlockElemenstAsync(blockGuid, codeList);
        }

        /// <summary>
        /// Adds rows for codes that are already keys of blockElementDict; an empty list clears the
        /// table and both maps.
        /// </summary>
        private void AddBlockCodeToTable(List<string> blockCodeList) {
            // The empty case also clears the shown table and redraws.
            if(blockCodeList.Count == 0) {
                table.Rows.Clear();
                emTableChart.DataSource.Rows.Clear();
                dictRow.Clear();
                blockElementDict.Clear();
                emTableChart.Refresh();
                InvalidateRegion(this);
            }
            else {
                // Row numbers follow list order, starting at 1.
                for(int i = 0; i < blockCodeList.Count; i++) {
                    // Each code must be present in blockElementDict, which the completion handler
                    // fills first.
                    StockEntity stockEntity = blockElementDict[blockCodeList[i]];
                    AddRows(stockEntity, i);
                }
            }
        }

        /// <summary>
        /// 添加行列
        /// </summary>
        /// <param name="stockEntity"></param>
        /// <param name="i"></param>
        private void AddRows(StockEntity stockEntity,int i) {
            // Creates a row with the table's columns and fills only the three fixed cells.
            GarmeRia row = table.NewRow();
            // Publish and type codes ride on the row for the F5 trend view.
            row.PublishCode = stockEntity.PublishCode;
            row.StockTypeCode = stockEntity.CategoryCode;
            // Shown number is position + 1; FilterTable renumbers rows in filtered views.
            row.CellList[0].CellValue = (i + 1).ToString() ?? "";
            row.CellList[1].CellValue = stockEntity.StockCode;
            row.CellList[2].CellValue = stockEntity.StockName;
            table.Rows.Add(row);
            // The map lets FilterTable pick rows by code; a later code with the same key replaces
            // the earlier row.
            dictRow[stockEntity.StockCode] = row;
        }

        #region Broad选股 选择板块，然后删除功能
        /// <summary>
        ///批量删除板块
        /// </summary>
        /// <param name="blockPcodeList">剩余的必备板块</param> 
        /// <param name="dictBlockIdAndCode">记录每个TAB中需要删除的代码</param>
        public void DeleteBlockCode(Dictionary<string,List<string>> dictBlockIdAndCode,List<string> blockPcodeList,bool isClear = false) {
            // Called by the host when block tags are removed. It drops the named child and
            // top-level codes from the selections and their filter elements, unticks the matching
            // strip items and fetches stocks again.
            try {
                // The current strip is redrawn first so its pop-up state is cleared.
                if(curTabTextControlChart != null) curTabTextControlChart.Refresh();
                var list = new List<string>();
                // Only parents present in the child map are processed; others are skipped.
                foreach(string pcode in blockPcodeList) {
                    if(!catalogChildCatalogDict.ContainsKey(pcode))
                        continue;
                    List<string> codeData = catalogChildCatalogDict[pcode];
                    // The index is stepped back after each removal so no entry is skipped.
                    for(int i = 0; i < codeData.Count; i++) {
                        var contextData = codeData[i];
                        var strArray = contextData.Split('|');
                        // A child is removed when any strip's list contains its code; one match is
                        // enough.
                        foreach(string tabId in dictBlockIdAndCode.Keys) {
                            if(!dictBlockIdAndCode[tabId].Contains(strArray[0])) continue;
                            // Removing while iterating by index is balanced by the i-- below.
                            codeData.Remove(contextData);
                            list.Add(strArray[0]);
                            // For example, with entries [a,b,c] and b removed at index 1, i
                            // returns to 0 and the loop continues at index 1 with c.
                            i--;
                            //删除FilterList里筛除掉
                            for(int j = 0;j < newBroadFilterElementList.Count;j++) {
                                // Only the first element with this parent and code is removed.
                                NewBroadFilterElement filter = newBroadFilterElementList[j];
                                if(filter.ParentCode != pcode || filter.Code != strArray[0])
                                    continue;
                                // Stops after the first match, so a second element for the same
                                // block would stay.
                                newBroadFilterElementList.RemoveAt(j); break;
                            }
                            // Leaves the strip loop once the entry is removed.
                            break;
                        }
                    }
                    // A parent with no children left is removed from the map.
                    if(catalogChildCatalogDict[pcode].Count == 0)
                        catalogChildCatalogDict.Remove(pcode);
                }
                //删除一级指标中的板块
                foreach(string id in dictBlockIdAndCode.Keys) {
                    // Top-level codes are matched by exact key, so comma-joined keys are removed
                    // only when the same joined string is passed.
                    foreach(string sigleCode in dictBlockIdAndCode[id]) {
                        // Codes not selected at top level are skipped here; they may have been
                        // child codes above.
                        if(!sigleBlockCodeList.ContainsKey(sigleCode)) continue;
                        sigleBlockCodeList.Remove(sigleCode);
                            
                        list.Add(sigleCode);
                        //删除FilterList里筛除掉
                        for(int j = 0;j < newBroadFilterElementList.Count;j++) {
                            NewBroadFilterElement filter = newBroadFilterElementList[j];
                            // Top-level elements are identified by an empty ParentCode.
                            if(filter.ParentCode != "" || filter.Code != sigleCode)
                                continue;
                            newBroadFilterElementList.RemoveAt(j); break;
                        }
                    }
                }
                // Only strips named in the dictionary have items unticked.
                foreach(TabTextControlChart controlChart in tabControlList) {
                    //删除三板缓存的TABTEXT
                    if(!dictBlockIdAndCode.ContainsKey(controlChart.ID)) continue;
                    var codeList = dictBlockIdAndCode[controlChart.ID];
                    foreach(TabText tabText in controlChart.ContextList) {
                        if(!(tabText.Tag is BroadElement))
                            continue;
                        BroadElement broadElement = tabText.Tag as BroadElement;
                        // Parent block items listed in blockPcodeList are unticked and deselected.
                        if(tabText.IsBlock && blockPcodeList.Contains(broadElement.Code)) {
                            tabText.IsChecked = false;
                            if(controlChart.SelectedTabText == tabText) controlChart.SelectedTabText = null;
                            if(curSelectedTabText == tabText) curSelectedTabText = null;
                        }
                        // Items whose code was deleted are unticked as well.
                        if(!codeList.Contains(broadElement.Code)) continue;
                        tabText.IsChecked = false;
                        if(controlChart.SelectedTabText == tabText) controlChart.SelectedTabText = null;
                        if(curSelectedTabText == tabText) curSelectedTabText = null;
                    }
                    controlChart.Refresh();

                }
                // Clears the caller's dictionary.
                dictBlockIdAndCode.Clear();
                // When asked to, or when no element remains, every selection and condition is
                // reset.
                if(isClear || newBroadFilterElementList.Count == 0) {
                    catalogChildCatalogDict.Clear();
                    sigleBlockCodeList.Clear();
                    newBroadFilterElementList.Clear();
                    stockFilterHelper.ClearFileter();
                    InvalidateRegion(this);
                }
              
                // Refetches stocks for what is left, or clears the table when nothing is.
                RequestBlockElements();
            }
            catch(Exception x) {
                LogUtility.LogTableMessage("选股器：" + x.StackTrace + x.Message);
            }
        }

        /// <summary>
        /// Adds a Type "1" element for a block unless one with the same code and parent already
        /// exists.
        /// </summary>
        private void GetCurrentBroadFilterElementByBlockCode(string parentBlockCode,string blockCode,string blockName) {
            // A linear scan keeps blocks unique by (parent, code).
            foreach(NewBroadFilterElement filter in newBroadFilterElementList) {
                if(filter.Code == blockCode && filter.ParentCode == parentBlockCode)
                    return;
            }
            // Only block fields are set; values, dates and indicators stay empty for blocks.
            NewBroadFilterElement element = new NewBroadFilterElement();
            element.ParentCode = parentBlockCode;
            element.Code = blockCode;
            element.BlockName = blockName;
            element.Type = "1";
            newBroadFilterElementList.Add(element);
        }
        #endregion

        /// <summary>
        /// 批量添加指标
        /// </summary>
        /// <param name="startReportDate"></param>
        /// <param name="endReportDate"></param>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="showText"></param>
        /// <param name="report"></param>
        private void BatchAddInicatorButton(string startReportDate,string endReportDate,string startValue,string endValue,string showText,string report) {
            // Resolves the indicator of the clicked item, adds its column with the given values,
            // and reports the column to the host.
            IndicatorEntity indicator =  iniIndicatorDict.ContainsKey(currentSelectedIndicatorElement.Code) ? iniIndicatorDict[currentSelectedIndicatorElement.Code] : DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(currentSelectedIndicatorElement.Code, false);
            // The current strip's ID becomes the column's Tag; SetSelectedValue and BatchDelete
            // read it back.
            CyviRa col = Filter(indicator, curTabTextControlChart.ID, startReportDate,endReportDate, startValue, endValue, showText, report);
            if(col == null)
                return;
            // The column's own id is used to fetch its parameters, since it may differ from the
            // picked indicator's.
            IndicatorEntity newIndicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
            string paramter = newIndicator != null && !string.IsNullOrEmpty(newIndicator.Parameters) ? newIndicator.Parameters : "";
            if(AddIndicatorClick != null)
                AddIndicatorClick(new List<CyviRa>() { col },new List<string>() { report } ,new List<string>() { showText } ,new List<string>() { paramter });

        }

        /// <summary>
        /// 添加指标
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="blockId"></param>
        private CyviRa AddIndicator(IndicatorEntity indicator,string blockId = "") {

            // Adds the column to the master table and sets up its menu, data type and parameter
            // text.
            CyviRa col = table.AddColumn(indicator, false);
            col.ColMenu.ParentControl = ParentControl;
            col.ColMenu.IsForbiddenCollect = true; //禁止指标收藏
            col.ColMenu.IsForbiddenEdit = true;//禁止指标编辑
            col.DataType = indicator.IndDataType;
            // Parameter lines are shown in the header and used by BatchDelete and the export.
            col.ParamContext = GetIndicatorParamList(indicator);
            table.SetColumn(col, false, false);
            // The block id tag ties the column to its strip.
            col.Tag = blockId;
            // The expand menu's filter entry opens the filter pop-up for this column.
            col.ExpandClickEvent+=col_ExpandClickEvent;
            // When the shown table is a separate copy, its column count differs, so the column is
            // added there as well.
            if(emTableChart.DataSource.Columns.Count != table.Columns.Count) {
                emTableChart.DataSource.Columns.Add(col);
                emTableChart.DataSource.SelectedColumn = col;
                emTableChart.DataSource.Copy(table);
            }
            // Column menus are only added when the master allows them, which IniTable turns on.
            if(table.AllowShowColMenu) {
                emTableChart.AddColMenu(col, indicator.IsInsertIndicator);
                col.ColMenu.BackSolidBrush = table.GetColBackSolidBrush(col);
            }
            col.ColMenu.IsCollectVisible = false;
            // Custom indicators are marked so averages and unit handling treat them differently.
            col.IsCustomerIndicator = indicator.CustomIndicator != null;
            // Runs after the parameter text is set, because it returns early without it.
            RecodeIndicatorUnit(col);
            
            return col;
        }

        /// <summary>
        /// Keeps the column's unit in line with the indicator's, remembering the previous one for
        /// conversion.
        /// </summary>
        private void RecodeIndicatorUnit(CyviRa col) {
            // Computed, custom and parameterless columns keep their units.
            if(col.IsCalculateIndicator || col.IsCustomerIndicator || col.ParamContext == null || col.ParamContext.Count == 0) return;
            // Reads the unit of the entity behind the column's id.
            double unitValue = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false).UnitValue;
            //金额、长度、股本、货币
            if(col.UnitValue == unitValue) return;
            // The old unit is kept for FiliterToDouble, which converts with both.
            col.OldUnitValue = col.UnitValue;
            col.UnitValue = unitValue;
        }
        /// <summary>
        /// 指标参数列表
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        private List<string> GetIndicatorParamList(IndicatorEntity indicator) {
            // The indicator supplies its own parameter lines.
            return indicator.GetParamList();
        }
        
        /// <summary>
        /// Returns the first non-advanced indicator column with the same customer id, or a new
        /// column. Every such column must have an entry in columnFileterElementDict, since the
        /// indexer below throws on a missing key.
        /// </summary>
        private CyviRa AddIndicatorByUI(IndicatorEntity indicator,string blockId) {
            bool flag = false;
            CyviRa col = null;
            // Starts after the three fixed columns.
            for(int i = 3; i < table.Columns.Count; i++) {
                col = table.Columns[i];
                // Advanced columns are never reused by strip pickers.
                if(columnFileterElementDict[col.ColumnNumber].IsFormSenior) continue;
                if(col.IndicatorId != indicator.CustomerId)
                    continue;
                flag = true;
                break;
            }
            // After a full scan without a match, col still holds the last column, but the flag
            // sends control to AddIndicator.
            return flag ? col : AddIndicator(indicator,blockId);
        }

        /// <summary>
        /// 批量删除指标
        /// </summary>
        /// <param name="colNumberList"></param>
        public void BatchDelete(List<int> colNumberList) {
            // Removes the given columns with their conditions and filter elements, then unticks
            // strip items whose indicator no longer has any column. Advanced columns are sent back
            // to the advanced area as row keys.
            try {
                List<int> customerIdList = new List<int>();
                Dictionary<string,List<string>> blockDict = new Dictionary<string,List<string>>();
                List<CyviRa> colMenuList = new List<CyviRa>();
                // The index is stepped back after each deletion, so the positions stay correct.
                for(int i = 3; i < table.Columns.Count; i++) {
                    CyviRa col = table.Columns[i];
                    if(!colNumberList.Contains(col.ColumnNumber))
                        continue;
                    colMenuList.Add(col);
                    // Removed from the master table first.
                    table.DeleteColumn(col);
                    // When the shown table is a separate copy, the column at the same index is
                    // removed there too.
                    if(emTableChart.DataSource.Columns.Count != table.Columns.Count)
                        emTableChart.DataSource.Columns.RemoveAt(i);
                    // Stepping back keeps i on the column that moved into this position.
                    i--;
                    // Drops the condition keyed to this column number.
                    stockFilterHelper.RemoveFileterByColNo(col.ColumnNumber);
                    // The element is fetched before the dictionary entry is removed.
                    NewBroadFilterElement filterElement = columnFileterElementDict[col.ColumnNumber];
                    if(columnFileterElementDict.ContainsKey(col.ColumnNumber))
                        columnFileterElementDict.Remove(col.ColumnNumber);
                    newBroadFilterElementList.Remove(filterElement);
                    // Advanced columns carry their row key in OutId; each positive key is
                    // collected once.
                    if(filterElement.IsFormSenior) {
                        int customerId = 0;
                        // A non-numeric OutId parses as 0 and is skipped.
                        int.TryParse(col.OutId, out customerId);
                        if(customerId > 0 && !customerIdList.Contains(customerId))
                            customerIdList.Add(customerId);
                    }
                    else {
                        // Strip columns are grouped by their block tag.
                        string blockId = col.Tag.ToString();
                        string code = filterElement.Code;
                        if(col.ParamContext != null) {
                            // Columns of the same indicator are told apart by share type:
                            // "[股本类型]总股本" adds "_1", "[股本类型]流通股本" adds "_2".
                            if(col.ParamContext.Contains("[股本类型]总股本")) code = code + "_1";
                            if(col.ParamContext.Contains("[股本类型]流通股本")) code = code + "_2";

                        }
                        // Codes are collected once per block.
                        if(blockDict.ContainsKey(blockId)) {
                            if(!blockDict[blockId].Contains(code))
                                blockDict[blockId].Add(code);
                        }
                        else {
                            blockDict[blockId] = new List<string>() { code };
                        }
                    }
                }
                // Column menus are removed in one batch.
                if(colMenuList.Count > 0)emTableChart.BatchDeleteColMenu(colMenuList);
                // The advanced area deletes its rows for these keys.
                if(customerIdList.Count > 0) seniorStockFilter.DeleteRowsBySeniorKey(customerIdList);
                //删除指标控件里所对应的勾选
                if(blockDict.Count > 0) {
                    // Collects the codes still used by the remaining strip columns, with the same
                    // suffixes, so an item stays ticked while another column of its indicator
                    // exists.
                    List<string> codeList = new List<string>();
                    for(int i = 3; i < table.Columns.Count; i++) {
                        CyviRa col = table.Columns[i];
                        NewBroadFilterElement elementFilter = columnFileterElementDict[col.ColumnNumber];
                        string code = elementFilter.Code;
                        if(col.ParamContext != null) {
                            if(col.ParamContext.Contains("[股本类型]总股本")) code = code + "_1";
                            if(col.ParamContext.Contains("[股本类型]流通股本")) code = code + "_2";
                        }
                        // Advanced columns do not keep strip items ticked.
                        if(elementFilter.IsFormSenior || codeList.Contains(code)) continue;
                        codeList.Add(code);
                    }


                    // Example: two columns of one code in a block, one deleted; the code is still
                    // in codeList, so the item stays ticked.
                    foreach(TabTextControlChart controlChart in tabControlList) {
                        if(!blockDict.ContainsKey(controlChart.ID)) continue;
                        var codeData = blockDict[controlChart.ID];
                        foreach(TabText tabText in controlChart.ContextList) {
                            if(!(tabText.Tag is BroadElement))
                                continue;
                            BroadElement broadElement = tabText.Tag as BroadElement;
                            string code = broadElement.Code;
                            // Items of this indicator get "_1" when their name contains "总股本",
                            // else "_2", matching the column suffixes above.
                            if(code == "100000000006086") {
                                if(broadElement.Name.Contains("总股本")) code = code + "_1";
                                else code = code + "_2";
                            }
                            // Only items whose code was removed and is no longer used are
                            // unticked.
                            if(!codeData.Contains(code) || codeList.Contains(code))
                                continue;
                            if(!tabText.IsChecked)
                                continue;
                            tabText.IsChecked = false;
                            if(controlChart.SelectedTabText == tabText) controlChart.SelectedTabText = null;
                        }
                        controlChart.Refresh();
                    }
                }
                // The table updates, then values are requested for the columns that remain.
                emTableChart.Update(false, true);
                ReqeustIndicatorData();
            }
            catch(Exception ex) {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// The advanced area's wheel scrolls the whole panel.
        /// </summary>
        void seniorStockFilter_MouseWheel(object sender, MouseEventArgs e) {
            try {
                MouseWheel(e.Delta);
            }
            catch (Exception ex) {
                LogUtility.LogTableMessage("滚动条-滑轮：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Deletes the column of one advanced row and tells the host its column number.
        /// </summary>
        void seniorStockFilter_DeleteRowClick(int seniorKey) {
            // Only the first column with this key is removed, then the loop stops.
            for(int i = 3; i < table.Columns.Count; i++) {
                CyviRa col = table.Columns[i];
                if(!columnFileterElementDict.ContainsKey(col.ColumnNumber)) continue;
                NewBroadFilterElement filterElement = columnFileterElementDict[col.ColumnNumber];
                // Strip columns and other advanced rows are skipped.
                if(!filterElement.IsFormSenior || filterElement.SeniorKey != seniorKey) continue;
                // The column menu goes first, then the column in both tables.
                emTableChart.BatchDeleteColMenu(new List<CyviRa>() { col });
                table.DeleteColumn(col);
                if(emTableChart.DataSource.Columns.Count != table.Columns.Count)
                    emTableChart.DataSource.Columns.RemoveAt(i);
                // Drops the condition and the column's element entry.
                stockFilterHelper.RemoveFileterByColNo(col.ColumnNumber);
                if(columnFileterElementDict.ContainsKey(col.ColumnNumber))
                    columnFileterElementDict.Remove(col.ColumnNumber);
                // The host gets the column number in a list of one.
                List<int> rowNos = new List<int>() { col.ColumnNumber };
                // Raised once per deleted column.
                if(RemoveButtonEvent != null) RemoveButtonEvent(rowNos);
                emTableChart.Update(false, true);
                ReqeustIndicatorData();
                break;
            }
            // Realigns the expand menus while indicator columns remain.
            if(table.Columns.Count > 3) emTableChart.UpdateExpandMenuLeft(false);
        }

        /// <summary>
        /// Applies the advanced area's rows. Keys are the row keys stored in each column's OutId:
        /// existing columns are reused, new ones are added, and each row's condition from
        /// filterHelper ("#"+key) is copied into this panel's helper under the column's number.
        /// </summary>
        void seniorStockFilter_AddFilterIndicator(Dictionary<int,IndicatorEntity> dictIndicator, StockFilterHelper filterHelper) {
            try {
                List<CyviRa> colList = new List<CyviRa>();
                List<string> reportList = new List<string>(0);
                List<string> filterList = new List<string>(0);
                List<string> paramter = new List<string>(0);
                // Rows the user cancelled have their conditions removed below.
                List<int> cancelFilterRowNoList = seniorStockFilter.CancelFilterRowNoList;
                // Maps row keys to columns, both existing and new.
                Dictionary<int, CyviRa> existSeniorColumnNoDict = new Dictionary<int, CyviRa>();
                //首先将已经添加的指标列
                foreach(CyviRa col in table.Columns) {
                    // Only columns with an element are examined.
                    if(!columnFileterElementDict.ContainsKey(col.ColumnNumber))
                        continue;
                    // Only advanced columns with an OutId are matched.
                    if(!columnFileterElementDict[col.ColumnNumber].IsFormSenior ||
                        string.IsNullOrEmpty(col.OutId)) continue;
                    int customerId = 0;
                    // A non-numeric OutId parses as 0 and is skipped.
                    int.TryParse(col.OutId, out customerId);
                    if(customerId == 0) continue;
                    //判断是否需要删除
                    if(cancelFilterRowNoList != null && cancelFilterRowNoList.Contains(customerId)) {
                        // A cancelled row loses its condition, but its column stays.
                        stockFilterHelper.DictFilter.Remove("#" + col.ColumnNumber.ToString());
                    }
                    // Registered by key so the loop below reuses it.
                    existSeniorColumnNoDict[customerId] = col;
                }
                // Each row either updates its column's parameter text or gets a new column.
                foreach(int key in dictIndicator.Keys) {
                    IndicatorEntity indicator = dictIndicator[key];
                    CyviRa col;
                    // Existing columns keep their position and get the new parameters.
                    if(existSeniorColumnNoDict.ContainsKey(key)) {
                        col = existSeniorColumnNoDict[key];
                        colList.Add(col);
                        col.ParamContext = GetIndicatorParamList(indicator);
                    }
                    else {
                        // New advanced columns have an empty block tag.
                        col = AddIndicator(indicator);
                        existSeniorColumnNoDict[key] = col;
                        // The row key is stored in OutId so later calls can find this column
                        // again.
                        col.OutId = key.ToString();
                        colList.Add(col);
                        //首先添加一个筛选对象默认值
                        CreateBroadFilterElementByCyviRa(col, key);

                    }
                    // The column's id follows the indicator the row now holds.
                    col.IndicatorId = indicator.CustomerId;
                }

                //更新筛选对象
                foreach(int key in dictIndicator.Keys) {
                    // Every key has a column by now, from reuse or creation.
                    CyviRa col = existSeniorColumnNoDict[key];
                    // New columns got their element from CreateBroadFilterElementByCyviRa.
                    NewBroadFilterElement filterElement = columnFileterElementDict[col.ColumnNumber];
                    IndicatorEntity indicator = dictIndicator[key];
                    filterElement.Indicator = indicator;
                    //高级筛选的指标
                    StockFilter stockFilter = null;
                    // The row's condition is looked up in the advanced area's helper by "#" plus
                    // row key.
                    if(filterHelper.DictFilter.ContainsKey("#" + key.ToString()))
                        stockFilter = filterHelper.DictFilter["#" + key.ToString()];
                    if(stockFilter != null) {
                        // Top-N conditions carry their threshold and count.
                        if(stockFilter.IsTop) {
                            stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, TableContextMenu.MenuItemMode.TenMax, stockFilter.TopDoubleString, 0, 0, stockFilter.TopNum);
                        }
                        else if(stockFilter.IsBetween) {
                            // Between conditions carry both bounds.
                            stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, stockFilter.StartValue, stockFilter.EndValue);
                        }
                        else if(stockFilter.IsCompareIndicator) {
                            // ">" maps to GeIndicator; any other operation maps to LtIndicator.
                            TableContextMenu.MenuItemMode mode = stockFilter.CompareIndicatorOperation == ">" ? TableContextMenu.MenuItemMode.GeIndicator : TableContextMenu.MenuItemMode.LtIndicator;
                            int outId = 0;
                            // The compared column is found by OutId, because the advanced
                            // condition names it by "#" plus row key.
                            foreach(CyviRa column in table.Columns) {
                                if("#" + column.OutId != stockFilter.CompareIndicatorNo)
                                    continue;
                                outId = column.ColumnNumber;
                                break;
                            }
                            // outId holds the compared column's number; it is 0 when no column
                            // matched.
                            stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, mode, "", outId, stockFilter.CompareIndicatorId);
                            // The element records the compared indicator for saving.
                            filterElement.CompareIndicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(stockFilter.CompareIndicatorId, false);
                        }
                        else {
                            // Any other condition is converted from its operation string.
                            stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, seniorStockFilter.StringToItemMode(stockFilter.Operation), stockFilter.OperationValue,0,0,0,true);
                            // When this helper did not accept the condition, it is also removed
                            // from the source, so the column is shown as unfiltered.
                            if(!stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString()))
                                filterHelper.DictFilter.Remove("#" + key.ToString());
                        }
                    }
                    //更新筛选对象
                    UpdateFileterElement(filterElement, indicator, stockFilter);
                    // The shown value and parameters come from the element that
                    // UpdateFileterElement just refreshed.
                    string showValue = filterElement.ShowValue;
                    // '|' characters are removed from the shown text.
                    if(showValue.Contains("|")) showValue = showValue.Replace("|","");
                    string showPramter = filterElement.ShowParamter;
                    reportList.Add(showPramter);
                    filterList.Add(showValue);
                    paramter.Add(indicator != null && !string.IsNullOrEmpty(indicator.Parameters) ? indicator.Parameters : "");
                    //刷新筛选标志
                    col.IsHasFilter = filterHelper.DictFilter.ContainsKey("#" + key.ToString());
                    // The filter flag was set above from the source helper; this refreshes the
                    // column menu.
                    SetFilterMenu(col);
                }
                // The host gets every affected column in one call.
                if(colList.Count > 0 && AddIndicatorClick != null)
                    AddIndicatorClick(colList, reportList, filterList, paramter);
                // Returns when the advanced area supplied no rows.
                if(colList.Count == 0)
                    return;
                // Redraws, then requests values for the new columns.
                emTableChart.Update(colList.Count > 0, true);
                ReqeustIndicatorData();
            }
            catch(Exception e) {
                LogUtility.LogTableMessage("选股器-高级选股-添加指标：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Creates an empty element for a column: OutId is the column number and SeniorKey the
        /// advanced row key, 0 for strip columns.
        /// </summary>
        private NewBroadFilterElement CreateBroadFilterElementByCyviRa(CyviRa col, int seniorKey) {
            NewBroadFilterElement filterElement = new NewBroadFilterElement();
            // The column number is stored as text.
            filterElement.OutId = col.ColumnNumber.ToString() ?? "";
            filterElement.SeniorKey = seniorKey;
            // Added to the saved list right away; callers fill in the values.
            newBroadFilterElementList.Add(filterElement);
            // Keyed by column number; a second call for the same column replaces the dictionary
            // entry but leaves the first element in the list.
            columnFileterElementDict[col.ColumnNumber] = filterElement;
            return filterElement;
        }

        /// <summary>
        /// 跟新筛选元素
        /// </summary>
        /// <param name="filterElement"></param>
        /// <param name="indicator"></param>
        /// <param name="stockFilter"></param>
        private void UpdateFileterElement(NewBroadFilterElement filterElement, IndicatorEntity indicator, StockFilter stockFilter) {
            // The report date comes from the indicator's current parameters.
            filterElement.StartReportDate = ParameterManagerNew.Intance.GetReportDate(indicator);
            filterElement.Code = indicator.IndicatorCode;
            filterElement.Type = "2";
            //更新筛选文本框内容
            filterElement.ShowParamter = seniorStockFilter.DcitFilterReport != null && seniorStockFilter.DcitFilterReport.ContainsKey(filterElement.SeniorKey) ? seniorStockFilter.DcitFilterReport[filterElement.SeniorKey] : "";
            filterElement.ShowValue = seniorStockFilter.DictFilterValue != null && seniorStockFilter.DictFilterValue.ContainsKey(filterElement.SeniorKey) ? seniorStockFilter.DictFilterValue[filterElement.SeniorKey] : "";
            // Without a condition the bounds keep their earlier values.
            if(stockFilter == null)
                return;
            // Bounds are copied only when the row has a condition.
            filterElement.StartValue = stockFilter.StartValue;
            filterElement.EndValue = stockFilter.EndValue;
        }
        /// <summary>
        /// col扩展菜单
        /// </summary>
        /// <param name="expandType"></param>
        /// <param name="columnIndex"></param>
        void col_ExpandClickEvent(CalveTor.UI.Module.Analysis.CenterControl.ExpandMenu.ExpandType expandType,int columnIndex) {
            // Any open filter menu is hidden first.
            if(mapForms != null && mapForms.Visible) mapForms.Visible = false;
            // Only the Filter entry opens the filter menu.
            if(expandType != CalveTor.UI.Module.Analysis.CenterControl.ExpandMenu.ExpandType.Filter)
                return;
            // The fixed columns (0–2) and indexes past the shown columns are ignored.
            CyviRa col = columnIndex > 2 && columnIndex < emTableChart.DataSource.Columns.Count ? emTableChart.DataSource.Columns[columnIndex] : null;
            if(col == null)
                return;
            emTableChart.DataSource.SelectedColumn = col;
            // The table is marked as showing a pop-up only when the helper has no combining
            // operation.
            emTableChart.OtherControlShowing = !col.ColMenu.IsHasOperation;
            col.ColMenu.OtherControlShowing = !col.ColMenu.IsHasOperation;
            // Anchors at the header's bottom-right corner.
            Point point = new Point(col.HeaderRect.Right, col.HeaderRect.Bottom);
            // ShowFilterForm returns at once while an operation is active.
            ShowFilterForm(col, point);
        }

        private void ShowFilterForm(CyviRa col, Point location) {
            try {
                // While the helper has a combining operation, the menu does not open.
                if(stockFilterHelper.IsHasOperator) return;
                // The main window's rectangle bounds the menu's placement.
                DPIHelper.RECT r = DPIHelper.Instance.GetCurMainRect(ParentControl);
                Point point = ParentControl.PointToScreen(location);
                mapForms.Visible = true;
                // The menu opens to the left of the anchor, in screen coordinates.
                mapForms.Location = new Point(point.X - mapForms.Width, point.Y);
                // When it passes the right edge, it is shifted right by the filter icon's width
                // less the padding.
                if(mapForms.Right > r.Right) {
                    mapForms.Location = new Point(point.X - mapForms.Width + ImageIconManager.Filter_Black_Hover_Image.Width - padding, point.Y);
                }
                // The condition is looked up by "#" plus column number, then by the alias that
                // DictColNoNo holds for the column.
                string key = "#" + col.ColumnNumber.ToString();
                // The alias is used only when the direct key is missing and the alias has a
                // condition.
                if(!stockFilterHelper.DictFilter.ContainsKey(key)) {
                    string newKey = "";
                    if(stockFilterHelper.DictColNoNo.ContainsKey(col.ColumnNumber))
                        newKey = stockFilterHelper.DictColNoNo[col.ColumnNumber];
                    if(stockFilterHelper.DictFilter.ContainsKey(newKey))
                        key = newKey;
                }
                // The data type decides how bounds are read and how tall the menu is.
                bool isDouble = IsDouble(col.IndicatorId);
                bool isDateTime = IsDateTime(col.IndicatorId);
                // The extreme values mean "unbounded" on each side.
                double startDouble = double.MinValue;
                double endDouble = double.MaxValue;
                DateTime startDate = new DateTime(1, 1, 1);
                DateTime endDate = new DateTime(1, 1, 1);
                string compareIndicator = "";
                List<string> stockCodeList = StockCodeList;
                // Bounds are read only when a condition exists.
                if(stockFilterHelper.DictFilter.ContainsKey(key)) {
                    if(isDouble) {
                        StockFilter filter = stockFilterHelper.DictFilter[key];
                        compareIndicator = filter.IsCompareIndicator ? filter.CompareIndicatorOperation : "";
                        // Between conditions give both bounds.
                        if(filter.IsBetween) {
                            startDouble = FiliterToDouble(col, filter.StartValue, false);
                            endDouble = FiliterToDouble(col, filter.EndValue, false);
                        }
                        //前10大的特殊处理
                        else if(filter.IsTop) {
                            // A top-N condition stores its threshold as start and sets end to
                            // MinValue.
                            double value = double.MinValue;
                            double.TryParse(filter.TopDoubleString, out value);
                            startDouble = value;
                            endDouble = double.MinValue;
                        }
                        else {
                            // ">" and ">=" fill the start; any other operation fills the end.
                            if(filter.Operation == ">" || filter.Operation == ">=")
                                startDouble = FiliterToDouble(col, filter.OperationValue, false);
                            else endDouble = FiliterToDouble(col, filter.OperationValue, false);
                        }
                    }
                    else if(isDateTime) {
                        StockFilter filter = stockFilterHelper.DictFilter[key];
                        compareIndicator = filter.IsCompareIndicator ? filter.CompareIndicatorOperation : "";
                        if(filter.IsBetween) {
                            // Date bounds may be quoted; the quotes are trimmed before parsing,
                            // and a failed parse leaves the date at 0001-01-01.
                            DateTime.TryParse(filter.StartValue.Trim('\''), out startDate);
                            DateTime.TryParse(filter.EndValue.Trim('\''), out endDate);
                        }
                        else {
                            if(!string.IsNullOrEmpty(filter.OperationValue)) {
                                // Operations starting with ">" set the start date, and those
                                // starting with "<" set the end date.
                                if(filter.Operation.StartsWith(">")) DateTime.TryParse(filter.OperationValue.Trim('\''), out startDate);
                                if(filter.Operation.StartsWith("<")) DateTime.TryParse(filter.OperationValue.Trim('\''), out endDate);
                            }
                        }
                    }
                }
                // Numeric menus are MapDataHelper.Height + 140 tall; when that passes the bottom,
                // the menu flips above the anchor with 20 pixels to spare.
                if(isDouble) {
                    // For example, with Y at 900, height 400 and bottom 1000, the menu moves to Y
                    // 480.
                    int height = MapDataHelper.Height + 140;
                    if(mapForms.Location.Y + height > r.Bottom) mapForms.Location = new Point(mapForms.Location.X, mapForms.Location.Y - height - 20);
                }
                else if(isDateTime) {
                    // Date menus need 234 pixels above the chart height.
                    int height = MapDataHelper.Height + 234;
                    if(mapForms.Location.Y + height > r.Bottom) mapForms.Location = new Point(mapForms.Location.X, mapForms.Location.Y - height - 20);
                }
                else {
                    // Other types use a fixed 116-pixel menu.
                    int height = 116;
                    if(mapForms.Location.Y + height > r.Bottom) mapForms.Location = new Point(mapForms.Location.X, mapForms.Location.Y - height - 20);
                }

            }
            catch(Exception ex) {
                LogUtility.LogTableMessage("筛选菜单可见性：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        private double FiliterToDouble(CyviRa col, object obj, bool isUserUnit = false) {
            // MinValue marks "no value" and blocks unit conversion below.
            double value = double.MinValue;
            if(obj != null && !string.IsNullOrEmpty(obj.ToString())) {
                value = Convert.ToDouble(obj);
            }
            // Converts only when asked and both units are set: 5 with old unit 100 and unit 1
            // gives 500.
            if(col.UnitValue != 0 && col.OldUnitValue != 0 && value != double.MinValue && isUserUnit)
                value = (value * col.OldUnitValue) / col.UnitValue;
            return value;
        }

        /// <summary>
        /// True for the numeric data types listed; every other type, dates included, gives false.
        /// </summary>
        private bool IsDouble(int indicatorId) {
            IndicatorEntity indicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId, false);
            switch(indicator.IndDataType) {
                case DataType.INT:
                case DataType.FLOAT:
                case DataType.INT_AMOUNT:
                case DataType.INT_FINANCE_AMOUNT:
                case DataType.INT_SUBTOTAL:
                case DataType.SHARE:
                case DataType.MONETARY: //货币
                case DataType.DATE_RATIO:
                case DataType.NEWRATIO:
                case DataType.HEAD_RATIO:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Only DATETIME counts here; GetCompareIndicatorInfoDict also treats DATE as a date.
        /// </summary>
        private bool IsDateTime(int indicatorId) {
            IndicatorEntity indicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId, false);
            // The indicator is looked up by the column's id.
            return indicator.IndDataType == DataType.DATETIME;
        }

        /// <summary>
        /// Clears the table's pop-up flag and hides the menu; called through Invoke from the menu
        /// events.
        /// </summary>
        private void HideMapForm() {
            if(emTableChart.OtherControlShowing)
                emTableChart.OtherControlShowing = false;
            if(mapForms != null && mapForms.Visible)
                mapForms.Visible = false;
        }

        /// <summary>
        /// MapForms菜单关闭事件
        /// </summary>
        void mapForms_ClosedEvent() {
            // Invoke runs the hide on ParentControl's thread and waits for it.
            ParentControl.Invoke(new HideFilterControl(HideMapForm));
        }

        /// <summary>
        /// 选择范围
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="isDate"></param>
        void mapForms_ButtonClick(object startValue,object endValue,bool isDate) {
            try {
                // Hides the menu before the custom range is applied.
                ParentControl.Invoke(new HideFilterControl(HideMapForm));
                CyviRa col = emTableChart.DataSource.SelectedColumn;
                // The fixed columns have negative ids and get no conditions.
                if(col == null || col.IndicatorId < 0)
                    return;
                // An existing condition on this column gets the column's current id; otherwise a
                // condition under the column's alias is dropped.
                if(stockFilterHelper.DictFilter.Count > 0) {
                    // The direct key is "#" plus column number.
                    if(stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString())) {
                        stockFilterHelper.DictFilter["#" + col.ColumnNumber.ToString()].IndicatorId = col.IndicatorId;
                    }
                    else {
                        // An alias condition is removed so the new range replaces it.
                        if(stockFilterHelper.DictColNoNo.ContainsKey(col.ColumnNumber)) {
                            string key = stockFilterHelper.DictColNoNo[col.ColumnNumber];
                            if(stockFilterHelper.DictFilter.ContainsKey(key)) {
                                stockFilterHelper.DictFilter.Remove(key);
                            }
                        }
                    }
                }
                //筛选
                NewBroadFilterElement newFilterEle = columnFileterElementDict[col.ColumnNumber];
                // The element records the column's current indicator, and any compared indicator
                // is cleared.
                newFilterEle.Indicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
                // A custom range replaces any compare-indicator condition.
                newFilterEle.CompareIndicator = null;
                newFilterEle.StartValue = startValue != null ? startValue.ToString() : "";
                newFilterEle.EndValue = endValue != null ? endValue.ToString() : "";
                // One bound gives a one-sided condition, and both give a range; example: start 10,
                // no end gives "10以上" with MoreOrEqual.
                if(startValue == null) {
                    // Only an end gives LessOrEqual; with neither bound no condition is set and
                    // the shown text stays as it was.
                    if(endValue != null) {//小于等于
                        newFilterEle.ShowValue = newFilterEle.EndValue + "以下";
                        stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, TableContextMenu.MenuItemMode.LessOrEqual, endValue.ToString());
                    }
                }
                else if(endValue == null) {//大于等于
                    // Only a start gives MoreOrEqual.
                    newFilterEle.ShowValue = newFilterEle.StartValue + "以上";
                    stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, TableContextMenu.MenuItemMode.MoreOrEqual, startValue.ToString());
                }
                else {//之间
                    // Both bounds give a range shown as "start-end".
                    newFilterEle.ShowValue = newFilterEle.StartValue + "-" + newFilterEle.EndValue;
                    stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, startValue.ToString(), endValue.ToString());
                }
                // No menu item is passed, so MapFilter sets the column's menu id to -1.
                MapFilter(col, null);
            }
            catch(Exception ex) {
                LogUtility.LogTableMessage("选股器-筛选：" + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// 菜单点击事件
        /// </summary>
        /// <param name="mMode"></param>
        void mapForms_SelectedItemChanged(Controls.BC.Item selelctedItem,MenuMode mMode) {
            try {
                // Preset menu items: all, compare with another column, or conditions computed from
                // the current stocks.
                ParentControl.Invoke(new HideFilterControl(HideMapForm));
                CyviRa col = emTableChart.DataSource.SelectedColumn;
                if(col == null)
                    return;
                TableContextMenu.MenuItemMode mode = selelctedItem.MenuItemMode;
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // Compare modes need other comparable columns; without any, the pick is ignored.
                if(mode == TableContextMenu.MenuItemMode.LtIndicator || mode == TableContextMenu.MenuItemMode.GeIndicator) {
                    // Keys of the candidates are "IndicatorId|ColumnNumber".
                    dict = GetCompareIndicatorInfoDict(col.DataType, col.IndicatorId);
                    // No candidates means nothing to compare with, so nothing changes.
                    if(dict == null || dict.Count == 0)
                        return;
                }
                // Every indicator column has an element keyed by its number.
                int colNumber = col.ColumnNumber;
                NewBroadFilterElement newFilterEle = columnFileterElementDict[colNumber];
                newFilterEle.Indicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
                newFilterEle.CompareIndicator = null;
                // The mode decides the condition and the shown text.
                switch(mode) {
                    // "All" removes the condition and clears the bounds.
                    case TableContextMenu.MenuItemMode.All: //全部
                        stockFilterHelper.RemoveFileterByColNo(colNumber);
                        newFilterEle.ShowValue = "全部";
                        newFilterEle.StartValue = "";
                        newFilterEle.EndValue = "";
                        break;

                    // Both compare modes use the same path; the mode decides the direction.
                    case TableContextMenu.MenuItemMode.GeIndicator: //大于指标
                    case TableContextMenu.MenuItemMode.LtIndicator: //小于指标
                        if(dict.Count > 0) {
                            // The helper returns the chosen candidate as
                            // "indicatorId|columnNumber".
                            string result = stockFilterHelper.CompareIndicator(mMode, mode, dict);
                            // The first part is the compared indicator id and the second the
                            // compared column's number.
                            string[] valueElements = result.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            // int.Parse throws when a part is not a number; the catch below logs
                            // it.
                            int comparisonIndicatorId = int.Parse(valueElements[0]);
                            int colId = int.Parse(valueElements[1]);
                            stockFilterHelper.Fileter(colNumber, col.IndicatorId, mode, "", colId, comparisonIndicatorId);
                            newFilterEle.CompareIndicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(comparisonIndicatorId, false);
                            string unit = "";
                            // The shown text is the item text followed by the indicator's category
                            // name and the compared parameters.
                            string paramter = newFilterEle.Indicator.CategoryName + GetParamterString(newFilterEle.CompareIndicator, out unit);
                            newFilterEle.ShowValue = selelctedItem.ItemText + paramter;
                        }
                        break;
                    // Other modes compute their threshold from all stocks of the block result, not
                    // only the shown rows.
                    default:
                        // Top-N ("TenMax") sets nothing here, but MapFilter still runs.
                        List<string> stockCodeList = StockCodeList;
                        //前十大不处理
                        if(mode != TableContextMenu.MenuItemMode.TenMax) {
                            // The average of this indicator over all the block's stocks is the
                            // threshold.
                            var filterValue = DataCore.DataCore.CreateInstance().GetAverge(BrowserType.New3Board, stockCodeList, newFilterEle.Indicator, col.DataType, col.IsCustomerIndicator);
                            stockFilterHelper.Fileter(colNumber, col.IndicatorId, mode, filterValue.ToString());
                            newFilterEle.ShowValue = selelctedItem.ItemText;
                            // Above-average stores the average as the start bound; the other modes
                            // store it as the end bound.
                            if(mode == TableContextMenu.MenuItemMode.AboveAverage) {
                                newFilterEle.StartValue = filterValue != null ? filterValue.ToString() : "";
                                newFilterEle.EndValue = "";
                            }
                            else {
                                newFilterEle.StartValue = "";
                                newFilterEle.EndValue = filterValue != null ? filterValue.ToString() : "";
                            }
                        }
                        break;
                }
                // The menu item is passed so its id is recorded on the column.
                MapFilter(col, selelctedItem);
            }
            catch(Exception ex) {
                LogUtility.LogTableMessage("选股器-筛选；" + ex.Message + ex.StackTrace);
            }
        }



        /// <summary>
        /// Marks the column from whether a condition now exists, pushes the change to the host and
        /// the advanced area, then rebuilds the shown table.
        /// </summary>
        private void MapFilter(CyviRa col, Controls.BC.Item selelctedItem) {
            // Without a condition the column's menu id is reset to -1.
            if(!stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString())) {
                col.MapMenuId = -1;
                col.IsHasFilter = false;
                col.ColMenu.IsFiltered = false;
            }
            else {
                // With a condition, the menu item's id is stored, or -1 for a custom range.
                col.MapMenuId = selelctedItem == null ? -1 : selelctedItem.Id;
                col.IsHasFilter = true;
                col.ColMenu.IsFiltered = true;
            }
            // The menu state comes first, then the outward updates, then the new view.
            SetFilterMenu(col);
            UpdateUiOrSenior();
            FilterCombin();
        }
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        private string GetParamterString(IndicatorEntity indicator,out string unit) {
            // Builds a short parameter text from the caption lines: "[单位]" lines give the unit;
            // the category name line is skipped; other lines keep the text after the first ']'.
            // "[股本类型]总股本" becomes "总股本".
            unit = "";
            if(indicator.ParameterList == null || indicator.ParameterList.Count == 0)
                return "";
            // The caption holds one parameter per CRLF-separated line.
            string paramter = IndicatorParamUtil.GetParaCaption(indicator);
            // Empty lines are dropped.
            string[] text = paramter.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder content = new StringBuilder();
            for(int i = 0; i < text.Length; i++) {
                string temp = text[i];
                // The unit line is read out and not shown.
                if(temp.StartsWith("[单位]")) {
                    unit = temp.Replace("[单位]", "");
                    continue;
                }
                // The line equal to the category name is left out.
                if(temp == indicator.CategoryName)
                    continue;
                // The text after the first ']' is kept.
                string[] array = temp.Split(new char[] { ']' });
                content.Append(array[1]).Append(";");
            }
            string result = content.ToString();
            // The trailing separator is removed: "A;B;" becomes "A;B".
            if(result.EndsWith(";")) result = result.Substring(0, result.Length - 1);
            return result;
        }
        /// <summary>
        /// 刷新过滤菜单
        /// </summary>
        /// <param name="col"></param>
        private void SetFilterMenu(CyviRa col) {
            // The column menu mirrors the column's filter flag and the helper's combining state.
            col.ColMenu.IsFiltered = col.IsHasFilter;
            // The helper's combining state is shown on every column menu.
            col.ColMenu.IsHasOperation = stockFilterHelper.IsHasOperator;
            col.ColMenu.IsFilterVisible = col.IsHasFilter;
        }

        /// <summary>
        /// 获取对比指标集合
        /// </summary>
        /// <param name="indicatorId">当前选中指标ID</param>
        /// <returns></returns>
        Dictionary<string, string> GetCompareIndicatorInfoDict(DataType dataType, int indicatorId, bool isMapChart = false) {
            // Lists the other indicator columns that can be compared with the given type, keyed
            // "IndicatorId|ColumnNumber". Columns of the same indicator are excluded.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // DATE and DATETIME count as date types here.
            bool isDateType = dataType == DataType.DATETIME || dataType == DataType.DATE;
            for(int i = 3; i < table.Columns.Count; i++) {
                CyviRa col = table.Columns[i];
                // A column is never compared with another column of its own indicator.
                if(col.IndicatorId == indicatorId)
                    continue;
                string name = "";
                // The parameter display name is built only for columns with parameters; map charts
                // show it instead of the header.
                if(col.ParamContext != null && col.ParamContext.Count > 0)
                    name = ParameterManagerNew.Intance.GetShowParam(col.Header, col.ParamContext);
                // Date indicators can only be compared with date columns.
                if(isDateType) {
                    if(col.DataType != DataType.DATETIME && col.DataType != DataType.DATE)
                        continue;
                    if(!dict.ContainsKey(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString()))
                        dict.Add(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString(), isMapChart ? name : col.Header);
                }
                else {
                    // Numeric indicators can be compared with these numeric types; INT is not
                    // among them.
                    switch(col.DataType) {
                        case DataType.SHARE:
                        case DataType.INT_FINANCE_AMOUNT:
                        case DataType.INT_AMOUNT:
                        case DataType.INT_SUBTOTAL:
                        case DataType.FLOAT:
                        case DataType.MONETARY: //货币
                        case DataType.DATE_RATIO:
                        case DataType.NEWRATIO:
                        case DataType.HEAD_RATIO:
                            // Keys are unique per column, so two columns of the same indicator
                            // both appear.
                            if(!dict.ContainsKey(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString())) {
                                string header = col.Header;
                                if(isMapChart) {
                                    header = string.IsNullOrEmpty(name) ? header : name;
                                }
                                dict.Add(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString(), header);
                            }
                            break;
                    }
                }
            }
            return dict;
        }
        /// <summary>
        /// 设置筛选对象
        /// </summary>
        /// <param name="col"></param>
        private void SetFilter(CyviRa col) {
            // Turns the column's element into a condition. "全部" removes it; with no bounds nothing
            // changes; only an end gives LessOrEqual; only a start gives Equal or MoreOrEqual;
            // both give a range.
            NewBroadFilterElement filterElement = columnFileterElementDict[col.ColumnNumber];
            // "全部" clears the condition and the column's filter marks.
            if(filterElement.ShowValue == "全部") {
                col.ColMenu.IsFiltered = false;
                col.ColMenu.IsHasOperation = stockFilterHelper.IsHasOperator;
                col.ColMenu.IsFilterVisible = false;
                // Removed after the menu flags are reset, and the flags are then read back from
                // the helper.
                stockFilterHelper.RemoveFileterByColNo(col.ColumnNumber);
                col.IsHasFilter = stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString());
                SetFilterMenu(col);
            }
            else {
                // Without a start, only an end gives a condition.
                if(string.IsNullOrEmpty(filterElement.StartValue)) {
                    // With neither bound the column keeps whatever condition it had.
                    if(string.IsNullOrEmpty(filterElement.EndValue)) return;
                    stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, TableContextMenu.MenuItemMode.LessOrEqual, filterElement.EndValue);
                }
                else {
                    // A start with no end.
                    if(string.IsNullOrEmpty(filterElement.EndValue)) {
                        IndicatorEntity indicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
                        // For this one category the start value is a required equal value.
                        if(indicator.CategoryCode == "101004005001015") { //特殊处理上市板块，那么条件为等于指定值
                            stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, TableContextMenu.MenuItemMode.Equal, filterElement.StartValue);
                        }
                        else {
                            //是否高级成
                            if(filterElement.StartValue == "是" || filterElement.StartValue == "否") {
                                // Yes/no values from the date-check picker become Equal
                                // conditions, with the trailing flag set.
                                stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, TableContextMenu.MenuItemMode.Equal, filterElement.StartValue,0,0,0,true);
                            }
                            else {
                                // Any other single start is a lower bound.
                                stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, TableContextMenu.MenuItemMode.MoreOrEqual, filterElement.StartValue);
                            }
                        }
                            
                    }
                    else {
                        // Both bounds give a range.
                        stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId, filterElement.StartValue, filterElement.EndValue);
                    }
                }
                // The filter flag follows the helper, so a condition the helper did not take
                // leaves the column unmarked.
                col.IsHasFilter = stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString());
                SetFilterMenu(col);
            }
        }
        
        /// <summary>
        /// After a condition change, pushes the selected column's condition to the advanced area
        /// when the column is advanced, and sends its labels to the host.
        /// </summary>
        private void UpdateUiOrSenior() {

            // Works on the shown table's selected column, which the menu handlers set.
            CyviRa col = emTableChart.DataSource.SelectedColumn;
            if(col == null)
                return;
            int colNumber = col.ColumnNumber;
            
            NewBroadFilterElement filterElement = columnFileterElementDict[colNumber];
            // The element's indicator is refreshed from the column's current id.
            filterElement.Indicator = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
            //更新高级选股条件
            if(filterElement.IsFormSenior) {
                int outId = 0;
                int.TryParse(col.OutId, out outId);
                // Only advanced columns with a positive key are pushed back.
                if(outId > 0) {
                    StockFilter stockFilter = stockFilterHelper.DictFilter.ContainsKey("#" + colNumber.ToString()) ? stockFilterHelper.DictFilter["#"+colNumber.ToString()] : null;
                    // Passes the current condition, or null when it was removed.
                    seniorStockFilter.UpdateFilter(outId,stockFilter);
                }
            }
            // Without a host handler there is nothing more to report.
            if(AddIndicatorClick == null)
                return;
            string paramter = filterElement.Indicator != null && !string.IsNullOrEmpty(filterElement.Indicator.Parameters) ? filterElement.Indicator.Parameters : "";
            // Lists of one entry each, in the same order as the other AddIndicatorClick calls.
            AddIndicatorClick(new List<CyviRa>() { col }, new List<string>() { filterElement.ShowParamter }, new List<string>() { filterElement.ShowValue }, new List<string>() { paramter });
        }
        #endregion

        /// <summary>
        /// 请求主要券商
        /// </summary>
        private void ReqeustMainBrokers() {
            // Three broker lists, requested with types 0, 1 and 2; each is requested only while
            // its dictionary is empty.
            if(mainBrokerRecommendDict.Count == 0) {
                mainBrokerGuidRecommend = Guid.NewGuid().ToString();
                // Each request gets a fresh guid, which QueryBrokerReceived matches.
                DataCore.DataCore.CreateInstance().GetMainBrokersAsync(mainBrokerGuidRecommend, 0);
            }
            if(mainBrokerDict.Count == 0) {
                mainBrokerGuid = Guid.NewGuid().ToString();
                // Type 1 fills mainBrokerDict.
                DataCore.DataCore.CreateInstance().GetMainBrokersAsync(mainBrokerGuid, 1);
            }
            if(brokerDict.Count == 0) {
                brokerGuid = Guid.NewGuid().ToString();
                // Type 2 fills brokerDict.
                DataCore.DataCore.CreateInstance().GetMainBrokersAsync(brokerGuid, 2);
            }
        }

        /// <summary>
        /// 请求相应指标列表
        /// </summary>
        /// <param name="categoryCodeList"></param>
        /// <returns></returns>
        private void ReqeustIndicator(List<string> categoryCodeList,List<string> pCategoryCodeList,bool isSenior =false) {
            // The advanced path sends even an empty list and tracks the message in its own list.
            if(isSenior) { //是否高级选股
                IndicatorEntityListDataPacket dataPacket = new IndicatorEntityListDataPacket(categoryCodeList ,pCategoryCodeList);
                // The reply handler only reads batchRequestMsgIdList.
                batchTemplateReqMsgIdList.Add(dataPacket.MsgId);
                ConnectManager.CreateInstance().Request(dataPacket);
            }
            else {
                // Nothing is sent for an empty list.
                if(categoryCodeList == null || categoryCodeList.Count == 0)
                    return;
                IndicatorEntityListDataPacket dataPacket = new IndicatorEntityListDataPacket(categoryCodeList, pCategoryCodeList);
                
                // The id is tracked so only this panel's replies are merged into iniIndicatorDict.
                batchRequestMsgIdList.Add(dataPacket.MsgId);
                ConnectManager.CreateInstance().Request(dataPacket);
            }
        }

        /// <summary>
        /// 取指标数据
        /// </summary>
        private void ReqeustIndicatorData() {
            // With no rows and no blocks selected, an existing indicator column makes the panel
            // click the first strip's first item, so a default block loads. This needs at least
            // one strip with one item.
            if(table.Rows.Count <= 0 && catalogChildCatalogDict.Count == 0 && sigleBlockCodeList.Count == 0) {//默认第一个板块,请求指标
                // Only done when indicator columns exist; otherwise nothing is loaded.
                if(table.Columns.Count > 3) {
                    if(curTabTextControlChart != null) {
                        curTabTextControlChart.OtherControlShowing = false;
                        curTabTextControlChart.Refresh();
                    }
                    // The previous strip's pop-up state is cleared first.
                    curTabTextControlChart = tabControlList[0];
                    curSelectedTabText = tabControlList[0].ContextList[0];
                    // Runs the same path as a real click at (0,0).
                    tabControl_MouseDownClick(curTabTextControlChart, new Point(0, 0), curSelectedTabText);
                }
            }
            else if(table.Columns.Count < 4) {
                // Without indicator columns, an empty element list clears the template name;
                // otherwise the shown table is rebuilt from all block stocks.
                if(newBroadFilterElementList.Count == 0) {
                    // The cleared name also narrows the buttons at the next LayOut.
                    TemplateName = "";
                    InvalidateRegion(this);
                }
                else {
                    // No conditions apply to the fixed columns, so every stock is shown.
                    emTableChart.DataSource = FilterTable(StockCodeList);
                    SetVscrollBar();
                }
            }
            else {
                //根据代码和指标取数据
                List<StockEntity> tempStockList = new List<StockEntity>();
                // Values are requested for every stock of the block result, not only the shown
                // ones.
                foreach(StockEntity entity in blockElementDict.Values) tempStockList.Add(entity);
                List<int> fields = new List<int>();
                // Each indicator id is requested once, even when several columns share it.
                for(int i = 3; i < table.Columns.Count; i++) {
                    CyviRa col = table.Columns[i];
                    if(fields.Contains(col.IndicatorId))
                        continue;
                    fields.Add(col.IndicatorId);
                }
                // Nothing is sent without stocks or indicator columns.
                if(tempStockList.Count == 0 || fields.Count == 0) return;
                // Keeping the packet lets the reply handler ignore older replies.
                indicatorDataPacket = new IndicatorDataPacket(CommonEnumerators.IndicatorRequestType.Fun, tempStockList, fields, false, BrowserType.STOCK);
                // The reply arrives through DataPacketReceived.
                ConnectManager.CreateInstance().Request(indicatorDataPacket);
            }
        }
        #region 数据返回
        /// <summary>
        /// 选股
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void StockVeviceContainer_DataPacketReceived(object sender, DataPacketEventArgs e) {
            // Packets from the shared connection are accepted only when their MsgId belongs to
            // this panel.
            try {
                // Only indicator lists and indicator data are handled; the other request types are
                // ignored.
                switch(e.DataPacket.RequestId) {
                    case RequestType.IndicatorEntityList: //请求指标列表
                        if(e.Success) {
                            IndicatorEntityListDataPacket dataPacket = e.DataPacket as IndicatorEntityListDataPacket;
                            // Each list reply is handled once and its id removed; entries
                            // overwrite earlier ones by code.
                            if(batchRequestMsgIdList.Contains(dataPacket.MsgId)) {
                                // Removed before merging, so a repeat of the same reply is
                                // ignored.
                                batchRequestMsgIdList.Remove(dataPacket.MsgId);
                                foreach(string key in dataPacket.IndicatorEntityDict.Keys) {
                                    iniIndicatorDict[key] = dataPacket.IndicatorEntityDict[key];
                                }
                            }
                        }
                        break;
                    case RequestType.IndicatorData: //请求指标数据
                        if(e.Success) {
                            IndicatorDataPacket dataPacket = e.DataPacket as IndicatorDataPacket;

                            // Only the reply to the latest data request fills the table.
                            if(indicatorDataPacket != null && dataPacket.MsgId == indicatorDataPacket.MsgId) {
                                // Cells are written into the master table, then conditions are
                                // applied again to the new values.
                                FillTable(dataPacket.IndicatorList);
                                FilterCombin();
                                emTableChart.Refresh();
                                InvalidateRegion(this);
                            }
                        }
                        break;
                    // These request types have no handling here.
                    case RequestType.CustomIndicatorData: //请求自定义指标数据
                        break;
                    case RequestType.QuoteSeriesData: //请求多周期行情序列数据
                        break;
                    case RequestType.FinanceSeriesData:
                        break;
                }
            }
            catch(Exception ex) {
                LogUtility.LogTableMessage("选股器-接收数据：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 填充表
        /// </summary>
        /// <param name="indicatorList"></param>
        private void FillTable(List<IndicatorEntity> indicatorList) {
            try {
                // Fills every indicator column whose id matches an entity in the reply; columns
                // sharing an id are all filled.
                for(int i = 3; i < table.Columns.Count; i++) {
                    CyviRa col = table.Columns[i];
                    // A reply with one entity skips the inner search.
                    if(indicatorList.Count == 1) {
                        if(col.IndicatorId != indicatorList[0].CustomerId)
                            continue;
                        col.IsExtraData = true;
                        FillTable(indicatorList[0], i);
                    }
                    else {
                        // With several entities each column checks them all.
                        foreach(IndicatorEntity newIndicator in indicatorList) {
                            if(newIndicator.CustomerId != col.IndicatorId)
                                continue;
                            col.IsExtraData = true;
                            FillTable(newIndicator, i);
                        }
                    }

                }
            }
            catch(Exception e) {
                LogUtility.LogTableMessage("选股器：填充数据--" + e);
            }
        }

        /// <summary>
        /// 填充表
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="colIndex"></param>
        private void FillTable(IndicatorEntity indicator,int colIndex) {
            // Values are written for each row of the master table, found by the code in column 1.
            for(int i = 0; i < table.Rows.Count; i++) {
                string stockCode = table.Rows[i].CellList[1].CellValue;

                // The data core formats each value for the stock.
                string value = DataCore.DataCore.CreateInstance().GetIndicatorFormatValue(BrowserType.New3Board,stockCode, indicator);
                // The formatted minimum DateTime means no date and is shown as "--".
                if(value == "0001-01-01") value = "--";
                table.Rows[i].CellList[colIndex].CellValue = value;

            }
        }

        /// <summary>
        /// 组合条件过滤
        /// </summary>
        private void FilterCombin() {
            // Rebuilds the shown table from the current conditions, then recalculates the scroll
            // bar on ParentControl's thread.
            try {
                // The delegate carries SetVscrollBar through Invoke.
                InvokeSetVscrollBar isv=new InvokeSetVscrollBar(SetVscrollBar);
                // With no conditions the master table itself is shown.
                if(stockFilterHelper.DictFilter.Count == 0) {
                    emTableChart.DataSource = table;
                    // Invoke waits until the scroll bar is updated.
                    ParentControl.Invoke(isv);
                    return;
                }
                // Otherwise the rows shown are the block result's stocks that meet every condition.
                emTableChart.DataSource = FilterTable(stockFilterHelper.Filter(BrowserType.New3Board, StockCodeList, null, null, blockElementDict));
                ParentControl.Invoke(isv);
            }
            catch(Exception e) {
                LogUtility.LogTableMessage("选股器：组合筛选条件--" + e);
            }
        }

        /// <summary>
        /// Builds a view with the master's settings and column objects and the rows for the given
        /// codes, in list order, numbered from 1. Every code must be a key of dictRow.
        /// </summary>
        private EMTable FilterTable(List<string> codeList) {
            EMTable temp = new EMTable();
            // Settings are copied first; columns and rows are added below.
            temp.Copy(table);
            for(int i = 0; i < table.Columns.Count; i++) {
                CyviRa col = table.Columns[i];
                // Columns are shared with the master and deselected.
                col.Selected = false;
                temp.Columns.Add(col);
            }
            foreach(string code in codeList) {
                // Row objects are shared, not rebuilt.
                GarmeRia row = dictRow[code];
                temp.Rows.Add(row);
            }
            for(int i = 0; i < temp.Rows.Count; i++) {
                GarmeRia row = temp.Rows[i];
                // Each shared row now points at the copy and carries the copy's numbering until
                // the next rebuild.
                row.Table = temp;
                // For example, a filter leaving rows 3 and 7 shows them as 1 and 2.
                row.CellList[0].CellValue = (i + 1).ToString();
            }
            return temp;
        }

        /// <summary>
        /// Stores each broker list when its guid matches; data of another type gives null.
        /// </summary>
        void NewBroadSelectedStock_QueryBrokerReceived(CommonEventArgs obj) {
            //主推荐的
            if(obj.Id == mainBrokerGuidRecommend) mainBrokerRecommendDict = obj.Data as Dictionary<string, List<BrokerEntity>>;
            // The same event answers all three requests, told apart by guid.
            if(obj.Id == mainBrokerGuid) mainBrokerDict = obj.Data as Dictionary<string, List<BrokerEntity>>;
            if(obj.Id == brokerGuid) brokerDict = obj.Data as Dictionary<string, List<BrokerEntity>>;

        }
        #endregion

        /// <summary>
        /// Lets FilterCombin run SetVscrollBar through Invoke.
        /// </summary>
        private delegate void InvokeSetVscrollBar();

        #region 显示TabTextControl
        /// <summary>
        /// 显示模板区域TabControl
        /// </summary>
        /// <param name="tabTextList"></param>
        /// <param name="reportTabTextList"></param>
        private void ShowTempalteTabControl(List<TabText> tabTextList,List<TabText> reportTabTextList,string templateType,string blockName = "",string unit = "") {
            // Opens the picker for the template type. Its left edge starts at the strip's first
            // item and moves right only when the picker would end short of the selected item.
            // Example: first item at 10, width 300, item right at 500, so 310 < 500 gives 201.
            Point location = new Point(tabLocation.X, tabLocation.Y);
            // Types "1"–"7" map to the pickers created in IniTemplate; other types open nothing.
            switch(templateType) {
                case "1"://行业
                    // The strip must have at least one item.
                    location.X = curTabTextControlChart.ContextList[0].ClientRect.Left;
                    // The +1 overlaps the picker by one pixel with the item's right edge.
                    if(location.X + dropIndustryTemplate.Width < curSelectedTabText.ClientRect.Right)
                        location.X = curSelectedTabText.ClientRect.Right - dropIndustryTemplate.Width + 1;
                    HideSectionTemplate();
                    HideDateCheckTemplate();
                    // The strip is marked as showing a pop-up until a close handler clears the
                    // mark.
                    if(curTabTextControlChart != null) curTabTextControlChart.OtherControlShowing = true;
                    // BreadRect marks the selected item's span relative to the picker's left edge.
                    dropIndustryTemplate.BreadRect = new Rectangle(curSelectedTabText.ClientRect.Left - location.X, 0, curSelectedTabText.ClientRect.Width, 0);
                    dropIndustryTemplate.FontAnthor = FontHelper.Anthor.Left;
                    dropIndustryTemplate.ValueTabTextList = tabTextList;
                    // Drop pickers take client coordinates and ParentControl.
                    dropIndustryTemplate.Show(ParentControl, location);
                    break;
                case "2"://公司
                    // Company picker: same placement as the industry picker.
                    location.X = curTabTextControlChart.ContextList[0].ClientRect.Left;
                    if(location.X + dropCompanyTemplate.Width < curSelectedTabText.ClientRect.Right)
                        location.X = curSelectedTabText.ClientRect.Right - dropCompanyTemplate.Width + 1;
                    HideSectionTemplate();
                    HideDateCheckTemplate();
                    if(curTabTextControlChart != null) curTabTextControlChart.OtherControlShowing = true;

                    dropCompanyTemplate.BreadRect = new Rectangle(curSelectedTabText.ClientRect.Left - location.X, 0, curSelectedTabText.ClientRect.Width, 0);
                    // The clicked element's code is given to the picker.
                    string catalogCode = "";
                    if(curSelectedTabText.Tag is BroadElement) {
                        BroadElement element = curSelectedTabText.Tag as BroadElement;
                        catalogCode = element.Code;
                    }
                    dropCompanyTemplate.CatalogCode = catalogCode;
                    // Index list: "主要公司" first, then the letters A–Z.
                    dropCompanyTemplate.CatalogTabTextList = GetCatalogtList();
                    string code = "";
                    if(curSelectedTabText != null && curSelectedTabText.Tag is BroadElement) {
                        BroadElement element = curSelectedTabText.Tag as BroadElement;
                        code = element.Code;
                    }
                    //根据模板Code选取不同的数据源生成不同的TabText列表
                    switch(code) {
                        // Three fixed element codes choose the broker list; other codes leave the
                        // picker's earlier list in place.
                        case "2000044207":
                            dropCompanyTemplate.ValueTabTextList = mainBrokerDict;
                            break;
                        case "2000046520":
                            dropCompanyTemplate.ValueTabTextList = brokerDict;
                            break;
                        case "2001070879":
                            dropCompanyTemplate.ValueTabTextList = mainBrokerRecommendDict;
                            break;
                    }
                    // Opens with the list chosen above.
                    dropCompanyTemplate.Show(ParentControl, location);
                    break;
                // Range form: a top-level form, so it gets screen coordinates.
                case "3"://范围
                    location.X = curTabTextControlChart.ContextList[0].ClientRect.Left;
                    if(location.X + sectionTemplateForm.Width < curSelectedTabText.ClientRect.Right)
                        location.X = curSelectedTabText.ClientRect.Right - sectionTemplateForm.Width + 1;
                    HideDateCheckTemplate();
                    if(curTabTextControlChart != null) curTabTextControlChart.OtherControlShowing = true;
                    // Converted to screen coordinates for the form.
                    Point newLocation = ParentControl.PointToScreen(location);
                    sectionTemplateForm.Location = newLocation;
                    // Preloads current values before the form shows them.
                    SetSelectedValue(tabTextList, reportTabTextList, templateType);
                    sectionTemplateForm.Unit = unit;
                    sectionTemplateForm.BreadRect = new Rectangle(curSelectedTabText.ClientRect.Left - location.X, 0, curSelectedTabText.ClientRect.Width, 0);
                    sectionTemplateForm.ValueTabTextList = tabTextList;
                    // Kept above other windows while open.
                    sectionTemplateForm.TopMost = true;
                    sectionTemplateForm.Show();
                    // Started after Show.
                    sectionTemplateForm.Start();
                    break;
                // Date-check form: prefilled from the saved element for the current indicator, if
                // one exists.
                case "4"://表示勾选
                    location.X = curTabTextControlChart.ContextList[0].ClientRect.Left;
                    if(location.X + dateCheckTemplateForm.Width < curSelectedTabText.ClientRect.Right)
                        location.X = curSelectedTabText.ClientRect.Right - dateCheckTemplateForm.Width + 1;
                    HideSectionTemplate();
                    if(curTabTextControlChart != null) curTabTextControlChart.OtherControlShowing = true;
                    Point newLocation1 = ParentControl.PointToScreen(location);
                    dateCheckTemplateForm.Location = newLocation1;
                    // Uses the first element whose code matches the current indicator's code.
                    if(currentSelectedIndicatorElement != null && newBroadFilterElementList.Count > 0) {
                        bool flag = false;
                        // Unparseable dates become 0001-01-01.
                        foreach(NewBroadFilterElement element in newBroadFilterElementList) {
                            if(element.Code != currentSelectedIndicatorElement.Code)
                                continue;
                            DateTime startDate, endDate;
                            DateTime.TryParse(element.StartReportDate, out startDate);
                            DateTime.TryParse(element.EndReportDate, out endDate);
                            dateCheckTemplateForm.StartDateTime = startDate;
                            dateCheckTemplateForm.EndDateTime = endDate;
                            dateCheckTemplateForm.IsCheck = element.StartValue;
                            flag = true;
                            break;
                        }
                        // No matching element clears the check state.
                        if(!flag) {
                            dateCheckTemplateForm.IsCheck = "";
                        }
                    }
                    else {
                        // With no elements at all, the check state is cleared and the start goes
                        // back one year from now.
                        dateCheckTemplateForm.IsCheck = "";
                        // A one-year default window.
                        dateCheckTemplateForm.StartDateTime = DateTime.Now.AddYears(-1);
                    }

                    // The current indicator must have been set by a Type "1" click.
                    IndicatorEntity entity = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(currentSelectedIndicatorElement.Code, false);
                    if(entity != null) {
                        ParamterObject reportParamter = ParameterManagerNew.Intance.GetStartDateForSelectedStock(entity, false);
                        dateCheckTemplateForm.StartDateString = reportParamter.Description;
                        ParamterObject endReportParamter = ParameterManagerNew.Intance.GetStartDateForSelectedStock(entity, true);
                        dateCheckTemplateForm.EndDateString = endReportParamter.Description;
                    }
                    // The question text is "是否" followed by the element name.
                    dateCheckTemplateForm.Context = "是否" + blockName;
                    dateCheckTemplateForm.BreadRect = new Rectangle(curSelectedTabText.ClientRect.Left - location.X, 0, curSelectedTabText.ClientRect.Width, 0);
                    dateCheckTemplateForm.TopMost = true;
                    dateCheckTemplateForm.Show();
                    dateCheckTemplateForm.Start();
                    break;
                // Report-period picker opens just below the item, 2 pixels up.
                case "5"://报告期
                    location.X = curTabTextControlChart.ContextList[0].ClientRect.Left;
                    if(location.X + dropReportTemplate.Width < curSelectedTabText.ClientRect.Right)
                        location.X = curSelectedTabText.ClientRect.Right - dropReportTemplate.Width + 1;
                    // Drop pickers anchor at the item's bottom edge.
                    location.Y = curSelectedTabText.ClientRect.Bottom-2;
                    HideSectionTemplate();
                    HideDateCheckTemplate();
                    if(curTabTextControlChart != null) curTabTextControlChart.OtherControlShowing = true;
                    // Preselects the report and value from the existing column, if any.
                    SetSelectedValue(tabTextList, reportTabTextList, templateType);
                    dropReportTemplate.Unit = unit;
                    dropReportTemplate.BreadRect = new Rectangle(curSelectedTabText.ClientRect.Left - location.X, 0, curSelectedTabText.ClientRect.Width, 0);
                    dropReportTemplate.ValueTabTextList = tabTextList;
                    dropReportTemplate.ReportTabTextList = reportTabTextList;
                    dropReportTemplate.Show(ParentControl, location);
                    break;
                // Tradable-days picker is placed using the year picker's width.
                case "6"://日计数
                    location.X = curTabTextControlChart.ContextList[0].ClientRect.Left;
                    // The width of reportTemplateForParam is used for this placement.
                    if(location.X + reportTemplateForParam.Width < curSelectedTabText.ClientRect.Right)
                        location.X = curSelectedTabText.ClientRect.Right - reportTemplateForParam.Width + 1;
                    location.Y = curSelectedTabText.ClientRect.Bottom - 2;
                    HideSectionTemplate();
                    HideDateCheckTemplate();
                    if(curTabTextControlChart != null) curTabTextControlChart.OtherControlShowing = true;
                    SetSelectedValue(tabTextList, reportTabTextList, templateType);
                    // Day count and bounds come from SetSelectedValue above.
                    dropTextEditTemplate.Unit = unit;
                    dropTextEditTemplate.BreadRect = new Rectangle(curSelectedTabText.ClientRect.Left - location.X, 0, curSelectedTabText.ClientRect.Width, 0);
                    dropTextEditTemplate.ValueTabTextList = tabTextList;
                    dropTextEditTemplate.Show(ParentControl, location);
                    break;
                // Year-count picker shows years and a count box.
                case "7"://年数
                    location.X = curTabTextControlChart.ContextList[0].ClientRect.Left;
                    if(location.X + reportTemplateForParam.Width < curSelectedTabText.ClientRect.Right)
                        location.X = curSelectedTabText.ClientRect.Right - reportTemplateForParam.Width + 1;
                    location.Y = curSelectedTabText.ClientRect.Bottom - 2;
                    HideSectionTemplate();
                    HideDateCheckTemplate();
                    if(curTabTextControlChart != null) curTabTextControlChart.OtherControlShowing = true;
                    SetSelectedValue(tabTextList, reportTabTextList, templateType);
                    reportTemplateForParam.Unit = unit;
                    reportTemplateForParam.BreadRect = new Rectangle(curSelectedTabText.ClientRect.Left - location.X, 0, curSelectedTabText.ClientRect.Width, 0);
                    reportTemplateForParam.ValueTabTextList = tabTextList;
                    reportTemplateForParam.ReportTabTextList = reportTabTextList;
                    // Report items here are the year entries built for type "116".
                    reportTemplateForParam.Show(ParentControl, location);
                    break;
            }
        }
        /// <summary>
        /// 主要公司
        /// </summary>
        /// <returns></returns>
        private List<TabText> GetCatalogtList() {
            // The first entry is read-only and tagged "0"; letters follow.
            List<TabText> tabTextList = new List<TabText>();
            TabText tabText0 = new TabText();
            // ID "main" marks the company list's first entry.
            tabText0.ID = "main";
            tabText0.Text = "主要公司";
            tabText0.Tag = "0";
            tabText0.ReadOnly = true;
            tabTextList.Add(tabText0);
            // Character codes 65–90 give 'A' to 'Z'; the Tag is the letter's position, so 'A' gets
            // "1" and 'Z' gets "26".
            for(int i = 65; i < 91; i++) {
                TabText tabText = new TabText();
                tabText.Text = ((char)i).ToString() ?? "";
                // 65 minus 64 gives 1.
                tabText.Tag = (i - 64).ToString() ?? "";
                tabTextList.Add(tabText);
            }
            return tabTextList;
        }

        /// <summary>
        /// Preloads a picker. A ticked item gets the bounds of its existing column; an unticked one
        /// gets the first preset and default values.
        /// </summary>
        private void SetSelectedValue(List<TabText> tabTextList,List<TabText> reportTabTextList,string templateType) {
            // An empty list preloads nothing.
            if(tabTextList.Count == 0)
                return;
            // All items share the block id set from the element.
            string blockId = tabTextList[0].ID;
            string catgoryCode = "";
            //从筛选列表里得到选中的项目
            if(curSelectedTabText.Tag is BroadElement) {
                // Items without a BroadElement keep an empty code and match no column.
                BroadElement element = curSelectedTabText.Tag as BroadElement;
                catgoryCode = element.Code;
            }
            // Ticked means a column already exists for this item.
            if(curSelectedTabText.IsChecked) {
                string startValue = "";
                string endValue = "";
                IndicatorEntity entity = null;
                // Searches the shown table's columns, so a column is found whether or not filters
                // are active.
                for(int i = 3; i < emTableChart.DataSource.Columns.Count; i++) {
                    CyviRa col = emTableChart.DataSource.Columns[i];
                    NewBroadFilterElement element = columnFileterElementDict[col.ColumnNumber];
                    // Advanced columns are skipped.
                    if(element.IsFormSenior) continue;
                    // The column must belong to the same strip, and its element must carry the
                    // same code.
                    if(col.Tag == null || col.Tag.ToString() != blockId) continue;
                    // The first match is used.
                    if(element.Code != catgoryCode) continue;
                    startValue = element.StartValue;
                    endValue = element.EndValue;
                    entity = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
                    break;
                }
                // A preset whose bounds equal the column's bounds is selected; otherwise the
                // bounds go into the input boxes.
                TabText filterTabText = null;
                foreach(TabText tabText in tabTextList) {
                    if(!(tabText.Tag is BroadParamterValueValue)) continue;
                    BroadParamterValueValue valueValue1 = tabText.Tag as BroadParamterValueValue;
                    // Bounds are compared as strings: "10" and "10.0" do not match.
                    if(valueValue1.StartValue != startValue || valueValue1.EndValue != endValue)
                        continue;
                    filterTabText = tabText;
                    break;
                }
                // Each template type preloads its own picker.
                switch(templateType) {
                    case "3"://范围
                        // Dates default to empty and are then filled from the column's indicator
                        // parameters.
                        sectionTemplateForm.SelectedStartDataTime = "";
                        if(entity != null) {
                            ParamterObject reportParamter = ParameterManagerNew.Intance.GetStartDateForSelectedStock(entity, false);
                            if(reportParamter.DefaultValue != null)
                                sectionTemplateForm.SelectedStartDataTime = reportParamter.DefaultValue.ToString();
                            sectionTemplateForm.StartDateString = reportParamter.Description;

                            // The end-date row shows only when the indicator has an end-date
                            // parameter.
                            ParamterObject endReportParamter = ParameterManagerNew.Intance.GetStartDateForSelectedStock(entity, true);
                            // Visibility follows whether the end parameter was found.
                            sectionTemplateForm.IsEndDataTimeVisible = endReportParamter != null;
                            sectionTemplateForm.SelectedEndDataTime = "";
                            if(sectionTemplateForm.IsEndDataTimeVisible) {
                                if(endReportParamter.DefaultValue != null)
                                    sectionTemplateForm.SelectedEndDataTime = endReportParamter.DefaultValue.ToString();
                                sectionTemplateForm.EndDateString = endReportParamter.Description;
                            }
                        }
                        // No matching preset means custom bounds fill the input boxes.
                        if(filterTabText == null) {
                            sectionTemplateForm.InputStartValue = startValue;
                            sectionTemplateForm.InputEndValue = endValue;
                        }
                        else {
                            // A matching preset is selected, and the input boxes are cleared.
                            sectionTemplateForm.InputStartValue = "";
                            sectionTemplateForm.InputEndValue = "";
                            sectionTemplateForm.SelectedTabText = filterTabText;
                        }
                        break;
                    case "4":
                        break;
                    // The report item whose Tag equals the column's report date is selected;
                    // otherwise the first one is.
                    case "5"://报告期
                        // The column's indicator supplies its current report date.
                        string report = ParameterManagerNew.Intance.GetReportDate(entity);
                        bool isFirst = false;
                        foreach(TabText t in reportTabTextList) {
                            if(t.Tag == null || t.Tag.ToString() != report)
                                continue;
                            dropReportTemplate.SelctedReportTabText = t;
                            isFirst = true;
                            break;
                        }
                        // Falls back to the first report item.
                        if(!isFirst && reportTabTextList.Count > 0)
                            dropReportTemplate.SelctedReportTabText = reportTabTextList[0];
                        // Same preset-or-input rule as the range form.
                        if(filterTabText == null) {
                            dropReportTemplate.InputStartValue = startValue;
                            dropReportTemplate.InputEndValue = endValue;
                        }
                        else {
                            dropReportTemplate.InputStartValue = "";
                            dropReportTemplate.InputEndValue = "";
                            dropReportTemplate.SelectedTabText = filterTabText;
                        }
                        break;
                    //可交易天数
                    case "6":
                        // Default 60 days; a type "298" parameter with a value replaces it.
                        string temptextEditValue = "60";
                        if(entity != null && entity.ParameterList != null && entity.ParameterList.Count > 0) {
                            foreach(ParamterObject param in entity.ParameterList) {
                                if(param.Type != "298")
                                    continue;
                                // The first type "298" parameter wins.
                                temptextEditValue = param.DefaultValue == null ? temptextEditValue : param.DefaultValue.ToString();
                                break;
                            }
                        }

                        // Same preset-or-input rule.
                        if(filterTabText == null) {
                            dropTextEditTemplate.InputStartValue = startValue;
                            dropTextEditTemplate.InputEndValue = endValue;
                        }
                        else {
                            dropTextEditTemplate.InputStartValue = "";
                            dropTextEditTemplate.InputEndValue = "";
                            dropTextEditTemplate.SelectedTabText = filterTabText;
                        }
                        dropTextEditTemplate.TextEditText =temptextEditValue;
                        break;
                    //年数
                    case "7":
                        // The year comes from parameter "116" and the count from "122"; the count
                        // defaults to 3.
                        string tempPbStrValue = "";
                        // Default count 3.
                        string tempTextEditValue = "3";
                        if(entity != null && entity.ParameterList != null && entity.ParameterList.Count > 0) {
                            foreach(ParamterObject param in entity.ParameterList) {
                                switch(param.Type) {
                                    // The last parameter of each type wins.
                                    case "116":
                                        tempPbStrValue = param.DefaultValue == null ? "" : param.DefaultValue.ToString();
                                        break;
                                    case "122":
                                        tempTextEditValue = param.DefaultValue == null ? tempTextEditValue : param.DefaultValue.ToString();
                                        break;
                                }
                            }
                        }
                        // The year item whose Tag equals the saved year is selected; otherwise the
                        // first one is.
                        bool isFirst1 = false;
                        foreach(TabText t in reportTabTextList) {
                            if(t.Tag == null || t.Tag.ToString() != tempPbStrValue)
                                continue;
                            reportTemplateForParam.SelctedReportTabText = t;
                            isFirst1 = true;
                            break;
                        }
                        // Falls back to the first year item.
                        if(!isFirst1 && reportTabTextList.Count > 0)
                            reportTemplateForParam.SelctedReportTabText = reportTabTextList[0];
                        if(filterTabText == null) {
                            reportTemplateForParam.InputStartValue = startValue;
                            reportTemplateForParam.InputEndValue = endValue;
                        }
                        else {
                            reportTemplateForParam.InputStartValue = "";
                            reportTemplateForParam.InputEndValue = "";
                            reportTemplateForParam.SelectedTabText = filterTabText;
                        }
                        reportTemplateForParam.TextEditText = tempTextEditValue;
                        break;
                }
            }
            else {
                // Unticked items start from defaults.
                switch(templateType) {
                    // Range: first preset, empty inputs, dates taken from the indicator's
                    // parameters.
                    case "3":
                        if(tabTextList.Count > 0)
                            sectionTemplateForm.SelectedTabText = tabTextList[0];
                        sectionTemplateForm.InputStartValue = "";
                        sectionTemplateForm.InputEndValue = "";
                        // The indicator is looked up by the item's code, since no column exists
                        // yet.
                        IndicatorEntity entity = DataCore.DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(catgoryCode, false);
                        if(entity != null) {
                            ParamterObject reportParamter = ParameterManagerNew.Intance.GetStartDateForSelectedStock(entity, false);
                            sectionTemplateForm.StartDateString = reportParamter.Description;

                            ParamterObject endReportParamter = ParameterManagerNew.Intance.GetStartDateForSelectedStock(entity, true);
                            sectionTemplateForm.IsEndDataTimeVisible = endReportParamter != null;
                            // Today's date, unless a latest trade date is cached.
                            string localTime = DateTime.Now.ToString("yyyy-MM-dd");
                            // The "Other" trade date, filled by DelayLoad, becomes the reference
                            // day.
                            if(DataServiceHelper.Instance.tradeDateDict.ContainsKey(DataServiceHelper.NewTradeDateType.Other))
                                localTime = DataServiceHelper.Instance.tradeDateDict[DataServiceHelper.NewTradeDateType.Other];
                            // With an end row the window is one year back to the reference day;
                            // without one the start is the reference day.
                            if(sectionTemplateForm.IsEndDataTimeVisible) {
                                DateTime localDateTime = DateTime.Parse(localTime);
                                sectionTemplateForm.EndDateString = endReportParamter.Description;
                                // For example, a reference day one year on gives a start exactly
                                // one year earlier.
                                sectionTemplateForm.SelectedStartDataTime = localDateTime.AddYears(-1).ToString("yyyy-MM-dd");
                                sectionTemplateForm.SelectedEndDataTime = localTime;
                            }
                            else sectionTemplateForm.SelectedStartDataTime = localTime;
                            
                        }
                        break;
                    // Report: first report item and first preset.
                    case "5":
                        if(reportTabTextList.Count > 0)
                            dropReportTemplate.SelctedReportTabText = reportTabTextList[0];
                        if(tabTextList.Count > 0)
                            dropReportTemplate.SelectedTabText = tabTextList[0];
                        dropReportTemplate.InputStartValue = "";
                        dropReportTemplate.InputEndValue = "";
                        break;
                    //可交易天数
                    case "6":
                        // Tradable days: first preset, empty inputs, 60 days.
                        if(tabTextList.Count > 0)
                            dropTextEditTemplate.SelectedTabText = tabTextList[0];
                     
                        dropTextEditTemplate.InputStartValue = "";
                        dropTextEditTemplate.InputEndValue = "";
                        // Same default as the ticked case.
                        dropTextEditTemplate.TextEditText = "60";
                        break;
                    //年数
                    case "7":
                        if(reportTabTextList.Count > 0)
                            reportTemplateForParam.SelctedReportTabText = reportTabTextList[0];
                        if(tabTextList.Count > 0)
                            reportTemplateForParam.SelectedTabText = tabTextList[0];
                        reportTemplateForParam.InputStartValue = "";
                        reportTemplateForParam.InputEndValue = "";
                        // Year count defaults to 3.
                        reportTemplateForParam.TextEditText = "3";
                        break;
                }
            }
        }

        /// <summary>
        /// Closes the range form, then clears the strip's pop-up flag and redraws it.
        /// </summary>
        public void HideSectionTemplate() {
            // SetMouseDown is called whenever the form exists.
            if(sectionTemplateForm != null) sectionTemplateForm.SetMouseDown();
            if(curTabTextControlChart == null)
                return;
            if(curTabTextControlChart.OtherControlShowing)
                curTabTextControlChart.OtherControlShowing = false;
            curTabTextControlChart.Refresh();
        }


        /// <summary>
        /// Same as HideSectionTemplate for the date-check form.
        /// </summary>
        public void HideDateCheckTemplate() {
            if(dateCheckTemplateForm != null) dateCheckTemplateForm.SetMouseDown();
            if(curTabTextControlChart == null)
                return;
            if(curTabTextControlChart.OtherControlShowing)
                curTabTextControlChart.OtherControlShowing = false;
            curTabTextControlChart.Refresh();
        }

        /// <summary>
        /// Given a click point, closes the advanced pop-ups and the filter menu's sub-controls, and
        /// hides the menu when the point lies outside it.
        /// </summary>
        public void CloseControl(Point point) {
            // The point is passed as is to the advanced area.
            seniorStockFilter.SetNewBroadTableChildControlVisible(point);
            if(mapForms != null) {
                mapForms.CloseControl(point);
                // A point on an edge counts as inside.
                if(point.X < mapForms.Left || point.X > mapForms.Right || point.Y < mapForms.Top || point.Y > mapForms.Bottom)
                    ParentControl.Invoke(new HideFilterControl(HideMapForm));
            }
        }
        #endregion

        #region 界面绘制
        /// <summary>
        /// 背景
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics) {
            // Paints white, the advanced-area title box and its side lines, the result count and
            // the template name.
            base.DrawBackground(graphics);
            // Fills the whole client area before any line is drawn.
            graphics.FillRectangle(BrushManager.Brush_255_255_255, ClientRectangle);
            // Hover draws in the highlight colour and otherwise in grey.
            Pen pen = isSeniorStockBtnHover ? PenManager.Pen_249_107_39 : PenManager.Pen_223_223_223;
            //画线
            graphics.DrawLine(pen, Left + padding, seniorTitleBtnRect.Top, seniorTitleBtnRect.Left, seniorTitleBtnRect.Top);
            // The right line stops before the scroll bar.
            graphics.DrawLine(pen, seniorTitleBtnRect.Right, seniorTitleBtnRect.Top, Right - padding - vScrollBar.Width, seniorTitleBtnRect.Top);
            graphics.DrawLine(pen, seniorTitleBtnRect.Left, seniorTitleBtnRect.Top, seniorTitleBtnRect.Left, seniorTitleBtnRect.Bottom);
            graphics.DrawLine(pen, seniorTitleBtnRect.Right, seniorTitleBtnRect.Top, seniorTitleBtnRect.Right, seniorTitleBtnRect.Bottom);
            graphics.DrawLine(pen, seniorTitleBtnRect.Left, seniorTitleBtnRect.Bottom, seniorTitleBtnRect.Right, seniorTitleBtnRect.Bottom);
            // Text uses the same hover colour rule.
            Brush brush = isSeniorStockBtnHover ? BrushManager.Brush_249_107_39 : BrushManager.Brush_80_80_80;
            graphics.DrawString(seniorTitle, FontHelper.GetCurrentFont(true, true, false), brush, seniorTitleBtnRect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
            // Counts the shown rows, so it reflects active conditions.
            int rowCount = emTableChart.DataSource == null ? 0 : emTableChart.DataSource.Rows.Count;
            // For example, 12 shown rows give "筛选结果（12）条".
            string filterResultText = "筛选结果（" + rowCount.ToString() + "）条";
            // Placed 14 pixels below the strips and the open advanced area.
            Rectangle filterText = new Rectangle(Left + padding, seniorStockTop + 14 + seniorHeight, 150, 30);
            graphics.DrawString(filterResultText, FontHelper.GetCurrentFont(true, true, false), BrushManager.Brush_80_80_80, filterText, FontHelper.GetStringFormat(FontHelper.Anthor.Left));

            // The name starts 10 pixels before the count's box ends.
            Rectangle templateNameRect = new Rectangle(filterText.Right - padding, seniorStockTop + 14 + seniorHeight, 300, 30);
            // Drawn only when set, inside 【】.
            graphics.DrawString(string.IsNullOrEmpty(TemplateName) ? "" : "【" + TemplateName + "】", FontHelper.GetCurrentFont(true, true, false), BrushManager.Brush_202_78_78, templateNameRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
        }
        #endregion

        /// <summary>
        /// 滑轮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void emTableChart_TableOnMouseWheel(object sender, EventArgs e) {
            // Wheel events from buttons and strips scroll the panel.
            try {
                // A non-mouse argument ends as a logged exception.
                MouseEventArgs eventArgs = e as MouseEventArgs;
                MouseWheel(eventArgs.Delta);
            }
            catch(Exception ex) {
                LogUtility.LogTableMessage("滚动条-滑轮：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 滑轮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool OnMouseWheel(object sender,MouseEventArgs e) {
            // Base handling runs first; its result is returned.
            bool flag = base.OnMouseWheel(sender, e);
            // Then the panel scrolls.
            MouseWheel(e.Delta);
            return flag;
        }

        /// <summary>
        /// Tracks hover over the advanced title box or the 2-pixel line at its top edge.
        /// </summary>
        public override void OnMouseMove(object sender,MouseEventArgs e) {
            base.OnMouseMove(sender, e);
            // The line band spans the width minus 20.
            Rectangle rect = new Rectangle(Left, seniorTitleBtnRect.Top, Width - 20, 2);
            // The box is widened by the padding on the left and 20 pixels in total.
            Rectangle rect1 = new Rectangle(seniorTitleBtnRect.Left - padding, seniorTitleBtnRect.Top, seniorTitleBtnRect.Width + 20, seniorTitleBtnRect.Height);
            // Either area counts as hover.
            isSeniorStockBtnHover = rect.Contains(e.Location) || rect1.Contains(e.Location);
            // Redraws on every move.
            InvalidateRegion(this);
        }

        public override void OnMouseDown(object sender,MouseEventArgs e) {
            // Open pickers close before the click reaches the strips, so a picker the click opens
            // stays open.
            emTableChart_TableMouseDown(e);
            base.OnMouseDown(sender, e);
            // A click on the title line or the box toggles the advanced area.
            Rectangle rect = new Rectangle(Left, seniorStockTop, vScrollBar.Visible ? Width - 20 : Width, 2);
            Rectangle rect1 = new Rectangle(seniorTitleBtnRect.Left - padding, seniorTitleBtnRect.Top, seniorTitleBtnRect.Width + 20, seniorTitleBtnRect.Height);
            // Uses the strips' bottom edge here, whereas hover uses the box top.
            if(rect.Contains(e.Location) || rect1.Contains(e.Location)) {
                // The label switches between "高级选股" (closed) and "收起" (open).
                seniorTitle = seniorTitle == "高级选股" ? "收起" : "高级选股";
                // The area is 170 pixels tall when open and 0 when closed.
                seniorHeight = seniorTitle == "高级选股" ? 0 : 170;
                // Layout runs before the scroll bar, because the area height changes the visible
                // rows.
                LayOut();
                SetVscrollBar();
            }
            // Redraws after any click.
            InvalidateRegion(this);
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            // The size event is not a mouse event, so this cast usually gives null, which the next
            // call accepts.
            MouseEventArgs eventArgs = e as MouseEventArgs;
            // Closes pop-ups that would be left at their old places.
            emTableChart_TableMouseDown(eventArgs);
            LayOut();
            SetVscrollBar();
            // The scroll offset is applied again for the new height.
            if(vScrollBar.Visible && emTableChart.DataSource.Rows.Count > 0) {
                SetVsMovingHeight(vScrollBar.Position);
                emTableChart.Refresh();
            }
            InvalidateAll();
            // A panel of zero height hides the filter menu.
            if(mapForms != null && Height <= 0) ParentControl.Invoke(new HideFilterControl(HideMapForm));
        }

        /// <summary>
        /// 布局
        /// </summary>
        private void LayOut() {
            // Stacks from top to bottom, shifted by the scroll: strips, advanced area, title box,
            // buttons, table. A height of 0 or less collapses every part to zero height.
            int scrollBarW = vScrollBar != null && vScrollBar.Visible ? DPIHelper.Instance.ScrollBarSize : 0;
            int clientW = Width - scrollBarW;
            // Scrolling moves the whole stack up.
            int top = Top - currentMovingHeight;
            // Start of the advanced area, moved below each strip.
            seniorStockTop = top;

            if(tabControlList != null) {
                // Each strip is placed one pixel below the previous one.
                for(int i = 0; i < tabControlList.Count; i++) {
                    TabTextControlChart controlChart = tabControlList[i];
                    // Height 0 while the panel is collapsed.
                    controlChart.ClientRectangle = new Rectangle(Left + padding, top, clientW - padding*2, Height <=0 ? 0 : controlChart.TabHeight);
                    // Adds one pixel between strips.
                    top = top + controlChart.TabHeight + 1;
                    // The advanced area starts under the last strip.
                    seniorStockTop = controlChart.Bottom;
                    controlChart.ContextList = controlChart.ContextList;
                    if(controlChart.ClientRectangle.Height != controlChart.TabHeight && Height > 0)
                        controlChart.Height = controlChart.TabHeight;
                }
            }
            //高级选股
           int seniorH =  Height <= 0 ? 0 : seniorHeight;
            // Placed one pixel below the strips; height is 0 when closed.
            seniorStockFilter.ClientRectangle = new Rectangle(Left + padding, seniorStockTop + 1, clientW - padding*2, seniorH);

            //高级选股
            int btTop = seniorStockFilter.Bottom + 1;
            // The title box is 100 DPI-scaled pixels wide, 34 high.
            int btW = DPIHelper.Instance.GetDPIValue(100);
            // Centred horizontally, then shifted by the padding.
            seniorTitleBtnRect = new Rectangle(Left + (Width - btW) / 2 + padding, btTop, btW, Height <= 0 ? 0 : 34);

            //四个按钮
            int width = DPIHelper.Instance.GetDPIValue(94);
            // Buttons are right-aligned in 94-pixel steps. Example at Right 1000 with a template
            // name: create 906 (width 84), export 812, save 718, save-as 624. Without a name
            // create and save-as have width 0, export sits at 906 and save at 812.
            int btnCreateTemplateRight = Right - width;
            // Room for the scroll bar is kept when it shows.
            if(vScrollBar != null && vScrollBar.Visible)
                btnCreateTemplateRight = btnCreateTemplateRight - 18;//先预留位置
            int btnExportExcelLeft = btnCreateTemplateRight;
            int tempWidth = 0;
            // A template name gives the create button a width and moves export one step left.
            if(!string.IsNullOrEmpty(TemplateName)) {
                btnExportExcelLeft = btnExportExcelLeft - width;
                tempWidth = DPIHelper.Instance.GetDPIValue(84);
            }
            // Buttons sit 7 pixels below the title box, 28 high.
            btnCreateTemplate.ClientRectangle = new Rectangle(btnCreateTemplateRight, btTop+7, tempWidth, Height <= 0 ? 0 : 28);
            //导出Excel
            btnExportExcel.ClientRectangle = new Rectangle(btnExportExcelLeft, btnCreateTemplate.Top, DPIHelper.Instance.GetDPIValue(84), btnCreateTemplate.Height);

            //保存模板
            btnSaveTemplate.ClientRectangle = new Rectangle(btnExportExcel.Left - width, btnExportExcel.Top, btnExportExcel.Width, btnExportExcel.Height);

            //另存模板
            int widthTemp = tempWidth <= 0 || isSystemplate ? 0 : btnExportExcel.Width;
            // Save-as has width only with a template name and the flag clear.
            btnSaveOtherTemplate.ClientRectangle = new Rectangle(btnSaveTemplate.Left - width, btnExportExcel.Top, widthTemp, btnExportExcel.Height);

            //列表区域
            int emTableChartTop = btnSaveTemplate.Bottom + 6;//预留滚动条高度
            // When scrolled up past the top, the table top is held at the panel's top.
            if(emTableChartTop < Top && Height > 0)
                emTableChartTop = Top;
            // Fills down to the panel's bottom, 7 pixels below the buttons.
            int emTableChartHeight = Bottom - btnSaveTemplate.Bottom - 7;
            // When the table top meets the scroll bar's top, the bar's height is used instead.
            if(vScrollBar.Visible && emTableChartTop == vScrollBar.Top) {
                emTableChartHeight = vScrollBar.Height - 1;
            }
            // The table width excludes the scroll bar.
            emTableChart.ClientRectangle = new Rectangle(Left + padding, emTableChartTop, clientW - padding*2, Height <=0 ? 0 : emTableChartHeight);
        }
        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose() {
            // Removes the handlers added in the Ini methods and on the shared singletons, so those
            // publishers stop calling this panel; it needs DelayLoad to have run.
            btnSaveOtherTemplate.ButtonClick-=button_ButtonClick;
            btnSaveOtherTemplate.MouseWheel -= emTableChart_TableOnMouseWheel;

            btnSaveTemplate.ButtonClick-=button_ButtonClick;
            btnExportExcel.ButtonClick-=button_ButtonClick;
            btnSaveTemplate.MouseWheel -= emTableChart_TableOnMouseWheel;
            btnExportExcel.MouseWheel -= emTableChart_TableOnMouseWheel;

            btnCreateTemplate.ButtonClick -= button_ButtonClick;
            btnCreateTemplate.MouseWheel -= emTableChart_TableOnMouseWheel;

            // The pop-up form handlers are removed before the forms are disposed.
            sectionTemplateForm.CustoemrSelectedFilter-=sectionTemplateForm_CustoemrSelectedFilter;
            sectionTemplateForm.SectionTemplateDeactivate-=sectionTemplateForm_SectionTemplateDeactivate;

            dropReportTemplate.ClosedEvent-=dropReportTemplate_ClosedEvent;
            dropReportTemplate.CustoemrSelectedFilter-=dropReportTemplate_CustoemrSelectedFilter;
            dateCheckTemplateForm.FilterValueEvent-=dropDateCheckTemplate_FilterValueEvent;
            dateCheckTemplateForm.DateCheckTemplateDeactivate-=dateCheckTemplateForm_DateCheckTemplateDeactivate;

            dropIndustryTemplate.ClosedEvent-=dropReportTemplate_ClosedEvent;
            dropIndustryTemplate.ItemSelected-=dropCompanyTemplate_ItemSelected;

            dropCompanyTemplate.ClosedEvent-=dropReportTemplate_ClosedEvent;
            dropCompanyTemplate.ItemSelected-=dropCompanyTemplate_ItemSelected;

            emTableChart.MouseDown-=emTableChart_TableMouseDown;
            emTableChart.ShowTableRightMenuEvent -= emTableChart_ShowTableRightMenuEvent;
            emTableChart.KeyDown -= emTableChart_KeyDown;
            emTableChart.MouseWheel-=emTableChart_MouseWheel;
            table.MouseButtonRightEvent -= table_MouseButtonRightEvent;

            seniorStockFilter.AddFilterIndicator-=seniorStockFilter_AddFilterIndicator;
            seniorStockFilter.DeleteRowClick-=seniorStockFilter_DeleteRowClick;
            seniorStockFilter.MouseWheel -= seniorStockFilter_MouseWheel;

            // Singleton events would keep calling this panel after disposal if left attached.
            DataCore.DataCore.CreateInstance().QueryBrokerReceived-=NewBroadSelectedStock_QueryBrokerReceived;
            DataCore.DataCore.CreateInstance().FilterBlockElementsCompleted-=NewBroadSelectedStock_FilterBlockElementsCompleted;
            ConnectManager.CreateInstance().DataPacketReceived-=StockVeviceContainer_DataPacketReceived;

            // The static mouse-down hook added in the constructor.
            CtrlCommon.OuterMouseDown-=CtrlCommon_OuterMouseDown;

            // The pop-up forms are hidden before disposal.
            sectionTemplateForm.Hide();
            sectionTemplateForm.Dispose();

            dateCheckTemplateForm.Hide();
            dateCheckTemplateForm.Dispose();

            // Strip handlers are removed through the list built in LoadData.
            foreach(TabTextControlChart controlChart in tabControlList) {
                controlChart.MouseDownClick-=tabControl_MouseDownClick;
                controlChart.MouseWheel -= emTableChart_TableOnMouseWheel;
            }
            // The right-click menu is disposed when it exists.
            if(tableRightMenu != null) tableRightMenu.Dispose();
            mapForms.SelectedItemChanged-=mapForms_SelectedItemChanged;
            mapForms.ButtonClick-=mapForms_ButtonClick;
            mapForms.ClosedEvent-=mapForms_ClosedEvent;
            // Public events are cleared so the host's handlers are no longer referenced.
            ReturnTemlateClick = null;
            AddIndicatorClick = null;
            RemoveButtonEvent = null;
            AddBlockClick = null;
            DeleteBlockClick = null;
            // Base disposal runs last.
            base.Dispose();
        }

        /// <summary>
        /// Arguments are strip id, shown name, parent code (empty for top-level blocks) and block
        /// code.
        /// </summary>
        public delegate void AddBlockClickHandler(string blockId, string text, string parentCode, string blockCode);

        /// <summary>
        /// Four index-aligned lists: columns, report labels, shown values and serialised
        /// parameters.
        /// </summary>
        public delegate void AddIndicatorClickHandler(List<CyviRa> colList, List<string> reportList, List<string> filterList, List<string> paramter);

        /// <summary>
        /// Codes of all blocks that were dropped together.
        /// </summary>
        public delegate void DeleteBlockHandler(List<string> blockCodeList);

        /// <summary>
        /// Parameterless delegate used with ParentControl.Invoke to hide the filter menu.
        /// </summary>
        private delegate void HideFilterControl();

        /// <summary>
        /// Column numbers of the removed advanced columns.
        /// </summary>
        public delegate void RemoveButtonHandler(List<int> colNumList);

        /// <summary>
        /// TAB切换
        /// </summary>
        public delegate void ReturnTemlateClickHandler();

        public enum UIState : int {
            None = 0,
            MouseDown = 1,
            Selected = 2,
        }
    }
}
