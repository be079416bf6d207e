/*
 * Lays out, paints and routes input for the header strip of a time-series analysis view, which
 * runs in one of two modes. In market mode it shows start and end date pickers and a period combo;
 * in finance mode it shows a report-period button that opens SequenReportForm, plus an analysis
 * combo that pops up two checkable items. Marked or SetFinceUI chooses the mode, collapses the
 * other mode's controls to zero size and runs the layout, and OnSizeChanged re-runs that same
 * layout for the current timeDataType. Button clicks and drop-menu picks end up in public events:
 * ButtonClick with a parameter dictionary, ExportExcelClick, DataCompareClick,
 * StatiscalSelectItem, ShowValueChanged, MaxRestoreClick and ChartArrangePosition. When the strip
 * is too narrow, SetButtonClient zeroes the trailing buttons and moves their menu items into
 * hideMenuItemList, which opens from an arrow drawn in menuRect.
 */
#region 命名空间
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Statistics;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.Global;
#endregion

namespace CalveTor.UI.Module.Analysis.TimeData
{
    /// <summary>
    /// Every child control is added to the inherited Charts collection, while the popups
    /// (ListBoxDrop, DropContextMenu, SequenReportForm and ToolTip) are held only in fields.
    /// </summary>
    public class TimeDataTitle : ChartBase
    {
        #region 变量
        /// <summary>
        /// The period combo is laid out with a real size only in market mode and outside LocalDebt;
        /// its selected item's Id becomes the "period" parameter.
        /// </summary>
        ComboxExChart comboxCycle = null;           //周期
        ButtonExChart btnReport = null;             //报告期设置按钮
        ComboxExChart comboxAnalysis = null;        //分析指标
        /// <summary>
        /// Checkbox popup whose ItemList index 0 is "same" and index 1 is "huan"; IsHasSame,
        /// IsHasHuan, IsSameHalf and IsHuanHalf read and write by index, so the order in which
        /// IniFinance adds the items must stay as it is.
        /// </summary>
        ListBoxDrop comControlChart = null;          //同比和环比下拉控件

        ButtonExChart buttonOk = null;              //确定按钮
        ButtonExChart btnUpDownDraw = null;         //上下结构按钮
        ButtonExChart btnRestore = null;            //最大化还原按钮
        ButtonExChart buttonClose = null;           //关闭按钮
        ButtonExChart buttonExcel = null;           //导出Excel按钮
        ButtonExChart buttonCompare = null;         //数据对比
        ButtonExChart buttonStatial = null;         //数据统计按钮
        ButtonExChart buttonShowValue = null;       //显示数值

        DateChart startDateTimeChart = null;         //开始年月份
        DateChart endDateTimeChart = null;           //结束年月份

        /// <summary>
        /// Recomputed by MartedRect or FinanceRect, its right edge anchors the first label or
        /// button of the current mode; OnMouseMove also uses its horizontal span for the title
        /// tooltip.
        /// </summary>
        Rectangle titleRect = new Rectangle();      //标题区域
        /// <summary>
        /// Stays None until Marked or SetFinceUI runs; while it is None, OnSizeChanged lays nothing
        /// out, DrawBackground draws no labels and Excute raises nothing.
        /// </summary>
        private TimeDataType timeDataType = TimeDataType.None;
        SequenReportForm sequenReportForm;
        /// <summary>
        /// Label rectangles for the start, end and third captions; txtStrTRect is shared, holding
        /// the period label in market mode and the analysis label in finance mode.
        /// </summary>
        Rectangle txtStrFRect = new Rectangle();
        Rectangle txtStrSRect = new Rectangle();
        Rectangle txtStrTRect = new Rectangle();
        /// <summary>
        /// MarketParams and Excute clear and refill these same dictionary instances on every call,
        /// so a dictionary a subscriber received earlier changes contents on the next request.
        /// </summary>
        private Dictionary<string, object> marketParamDict = null;
        private Dictionary<string, object> financeParamDict = null;

        /// <summary>
        /// Drop menus for export, data comparison and statistics; their item Names are the keys
        /// matched in the selection handlers and copied into hideMenuItemList when buttons
        /// overflow.
        /// </summary>
        private DropContextMenu export_expand_menu;
        private DropContextMenu data_compare_menu;
        private DropContextMenu statial_menu;
        /// <summary>
        /// Hot zones covering the right 20 DPI units of the Excel, compare and statistics buttons;
        /// only a click inside one of them opens the matching drop menu.
        /// </summary>
        private Rectangle export_expand_rect = new Rectangle(0, 0, 0, 0);
        private Rectangle data_compare_rect = new Rectangle(0, 0, 0, 0);
        private Rectangle statial_rect = new Rectangle(0, 0, 0, 0);
        private ToolTip toolTip;
        /// <summary>
        /// Set on each mouse move when the pointer is inside menuRect, and used to pick the hover
        /// or normal arrow image while painting.
        /// </summary>
        private bool isExpandMouseHover;
        /// <summary>
        /// Computed during painting as whether the title text is wider than titleRect; OnMouseMove
        /// uses it to decide whether to show the full title as a tooltip.
        /// </summary>
        private bool isTitleShowTip;
        /// <summary>
        /// isUpdown drives the up/down button's image; isMax is kept through the IsMax property so
        /// that the restore button's images change with it.
        /// </summary>
        bool isUpdown = false;
        bool isMax = false;
        /// <summary>
        /// Popup listing the items of buttons hidden for lack of width; its ItemList is replaced
        /// with hideMenuItemList on every layout.
        /// </summary>
        private DropContextMenu hide_menu;
        /// <summary>
        /// Has zero width and height whenever nothing is hidden, so painting into it draws nothing
        /// and OnMouseDown's Contains test never matches.
        /// </summary>
        Rectangle menuRect = new Rectangle(0, 0, 0, 0);

        #region 标题
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        #endregion

        #region 上下结构
        /// <summary>
        /// 是否是上下结构
        /// </summary>
        public bool IsUpdown
        {
            get
            {
                return isUpdown;
            }
        }
        #endregion

        #region 最大化
        /// <summary>
        /// 是否最大化
        /// </summary>
        public bool IsMax
        {
            // Setting this updates only the flag and the restore button's three images and raises
            // no event; the restore click in buttonOk_ButtonClick raises MaxRestoreClick itself.
            set
            {
                isMax = value;
                btnRestore.BackImage = value ? ImageIconManager.Restore_Image : ImageIconManager.Max_Image; ;
                btnRestore.MouseHoverImage = value ? ImageIconManager.Restore_Click_Image : ImageIconManager.Max_Click_Image;
                btnRestore.MouseClickImage = value ? ImageIconManager.Restore_Click_Image : ImageIconManager.Max_Click_Image;
            }
            get
            {
                return isMax;
            }
        }
        #endregion

        #region 同比和环比
        /// <summary>
        /// 同比是否选中
        /// </summary>
        public bool IsHasSame
        {
            // Reads and writes through comControlChart.ItemList[0] directly, so the popup has to
            // be created, as IniFinance does, before this is used.
            set
            {
                comControlChart.ItemList[0].Checked = value;
            }
            get
            {
                return comControlChart.ItemList[0].Checked;
            }
        }
        /// <summary>
        /// 环比是否选中
        /// </summary>
        public bool IsHasHuan
        {
            set
            {
                comControlChart.ItemList[1].Checked = value;
            }
            get
            {
                return comControlChart.ItemList[1].Checked;
            }
        }
        /// <summary>
        /// 同比是否半选择
        /// </summary>
        public bool IsSameHalf
        {
            set
            {
                comControlChart.ItemList[0].IsHalfChecked = value;
            }
            get
            {
                return comControlChart.ItemList[0].IsHalfChecked;
            }
        }
        /// <summary>
        ///  环比是否半选择
        /// </summary>
        public bool IsHuanHalf
        {
            set
            {
                comControlChart.ItemList[1].IsHalfChecked = value;
            }
            get
            {
                return comControlChart.ItemList[1].IsHalfChecked;
            }
        }

        #endregion

        /// <summary>
        /// Updated only when a compare item becomes checked; it holds the value last sent through
        /// DataCompareClick.
        /// </summary>
        DataCompareType dataCompareType = DataCompareType.None;
        /// <summary>
        /// The constructor overwrites this default before any Ini method reads it; the menu
        /// captions, date formats and layout all branch on it.
        /// </summary>
        BrowserType browserType = BrowserType.STOCK;

        #endregion

        #region 大盘模式构造函数
        /// <summary>
        /// Builds every control up front without choosing a mode; nothing is laid out or labelled
        /// until Marked or SetFinceUI is called.
        /// </summary>
        public TimeDataTitle(Control pControl, BrowserType _browserType)
        {
            ParentControl = pControl;
            this.browserType = _browserType;
            marketParamDict = new Dictionary<string, object>();
            financeParamDict = new Dictionary<string, object>();

            // The order matters: IniDetail styles controls created by IniMarket, IniFinance and
            // IniButton, and IniHideMenu reads statial_menu, which IniExportExpand creates.
            IniMarket();
            IniFinance();
            IniButton();
            IniDetail();
            IniExportExpand();
            IniHideMenu();

            // WinForms ToolTip delays are in milliseconds: the tip appears 50 ms after hovering,
            // disappears after 2 seconds, and reappears with no delay.
            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 2000;
            toolTip.InitialDelay = 50;
            toolTip.ReshowDelay = 0;
        }
        #endregion

        #region 初始化大盘UI
        /// <summary>
        /// Creates the market-mode controls; their positions are set later by MartedRect.
        /// </summary>
        private void IniMarket()
        {
            //开始日期控件
            startDateTimeChart = new DateChart(ParentControl);
            // The start and end pickers are added to Charts before the cycle combo.
            this.Charts.Add(startDateTimeChart);

            //截止日期控件
            endDateTimeChart = new DateChart(ParentControl);
            this.Charts.Add(endDateTimeChart);

            //地方债时间设置
            if (this.browserType == BrowserType.LocalDebt)
            {
                // LocalDebt switches both pickers to year-month, so MartedRect gives them the
                // narrower 84-unit width and MarketParams formats them as yyyy-MM.
                startDateTimeChart.TimeType = DateTimeType.YearMonth;
                endDateTimeChart.TimeType = DateTimeType.YearMonth;
            }

            //周期选择控件
            comboxCycle = new ComboxExChart(ParentControl);
            // The cycle combo starts hidden. The item Ids 1 to 4 set in IniDetail are the values
            // Marked maps from and Excute sends as "period".
            comboxCycle.MenuItemHeight = DPIHelper.Instance.GetDPIValue(91);
            // Sets the combo's menu row height and scrollbar minimum in DPI units; the combo is
            // hidden here while MartedRect still gives it a rectangle outside LocalDebt.
            comboxCycle.VscrollBarMinHeight = DPIHelper.Instance.GetDPIValue(15);
            comboxCycle.Visible = false;
            this.Charts.Add(comboxCycle);
        }
        #endregion

        #region 初始化财务UI
        /// <summary>
        /// Creates the finance-mode popups and the analysis combo; FinanceRect positions them
        /// later.
        /// </summary>
        private void IniFinance()
        {
            //连续报告期设置窗体
            sequenReportForm = new SequenReportForm(false);
            // The form's "ok" button runs the same Excute path as the OK button of this strip.
            sequenReportForm.ButtonClick += new SequenReportForm.ButtonClickHandler(sequenReportForm_ButtonClick);
            // This subscribes to a static event, which keeps this instance reachable until Dispose
            // removes the handler, so the subscription and its removal must stay paired.
            CtrlCommon.OuterMouseDown += CtrlCommon_OuterMouseDown;


            //选择业绩指标
            comboxAnalysis = new ComboxExChart(ParentControl);
            // Placeholder caption shown in the analysis combo; this combo carries no items of its
            // own, and clicking it opens comControlChart.
            comboxAnalysis.Caption = "请选择分析指标";
            this.Charts.Add(comboxAnalysis);

            //同比和环比
            comControlChart = new ListBoxDrop();
            // Checkbox changes are forwarded unchanged to the public CheckedChanged event.
            comControlChart.CheckedChanged += comControlChart_CheckedChanged;
            // Switches the list to checkbox rows, so that each item carries its own Checked and
            // IsHalfChecked state.
            comControlChart.ListBoxsType = ListControlChart.ListBoxType.CheckBox;
            List<Item> itemList = new List<Item>();
            Item item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.ItemText = "同比";
            item.Name = "same";
            itemList.Add(item);

            item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.ItemText = "环比";
            item.Name = "huan";
            itemList.Add(item);

            // The list is assigned once and never rebuilt, which keeps the indexes used by
            // IsHasSame and IsHasHuan stable.
            comControlChart.ItemList = itemList;
        }
        #endregion

        #region 初始化按钮
        /// <summary>
        /// Creates the buttons of the strip; each ID assigned here is a case label in
        /// buttonOk_ButtonClick, and "ok" and "close" also reach subscribers as the id argument of
        /// ButtonClick.
        /// </summary>
        private void IniButton()
        {
            //确定按钮
            buttonOk = new ButtonExChart(ParentControl);
            // Also used as the id in ButtonClick when Excute raises it from a hide-menu pick or
            // from the report form.
            buttonOk.ID = "ok";
            buttonOk.Caption = "确定";
            Charts.Add(buttonOk);

            buttonExcel = new ButtonExChart(ParentControl);
            buttonExcel.ID = "excel";
            buttonExcel.Caption = "导出";
            this.Charts.Add(buttonExcel);
            // The drop icon width set on the Excel button is copied to the compare, report,
            // statistics and show-value buttons.
            this.buttonExcel.DropIconWidth = DPIHelper.Instance.GetDPIValue(15);

            buttonCompare = new ButtonExChart(ParentControl);
            buttonCompare.ID = "datacompare";
            buttonCompare.Caption = "数据对比";
            this.Charts.Add(buttonCompare);
            this.buttonCompare.DropIconWidth = this.buttonExcel.DropIconWidth;

            btnReport = new ButtonExChart(ParentControl);
            btnReport.ID = "report";
            btnReport.Caption = "报告期设置";
            this.Charts.Add(btnReport);
            this.btnReport.DropIconWidth = this.buttonExcel.DropIconWidth;

            buttonStatial = new ButtonExChart(ParentControl);
            buttonStatial.ID = "statial";
            buttonStatial.Caption = "数据统计";
            this.Charts.Add(buttonStatial);
            this.buttonStatial.DropIconWidth = this.buttonExcel.DropIconWidth;

            buttonShowValue = new ButtonExChart(ParentControl);
            buttonShowValue.ID = "showValue";
            buttonShowValue.Caption = "显示数值";
            this.Charts.Add(buttonShowValue);
            this.buttonShowValue.DropIconWidth = this.buttonExcel.DropIconWidth;


            // The up/down, restore and close buttons have no caption; they rely on their images
            // and on the tooltips from OnMouseMove.
            btnUpDownDraw = new ButtonExChart(ParentControl);
            btnUpDownDraw.ID = "updown";
            this.Charts.Add(btnUpDownDraw);

            btnRestore = new ButtonExChart(ParentControl);
            btnRestore.ID = "restore";
            this.Charts.Add(btnRestore);

            buttonClose = new ButtonExChart(ParentControl);
            buttonClose.ID = "close";
            this.Charts.Add(buttonClose);

        }
        #endregion

        #region 初始化详情信息
        /// <summary>
        /// Styles the controls and wires their click handlers inside one try block: an exception at
        /// any step is logged and skips every step after it.
        /// </summary>
        private void IniDetail()
        {
            // Everything below depends on the controls that IniMarket, IniFinance and IniButton
            // already created.
            try
            {
                // Takes two 210x20 source regions from big_combox.png, at x 0 for the normal look
                // and at x 210 for the pressed look, with the DPI-scaled 64 matching the combo
                // width in MartedRect.
                comboxCycle.BackImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", DPIHelper.Instance.GetDPIValue(64), new Point(0, 0), 210, 20);
                comboxCycle.MouseHoverImage = comboxCycle.BackImage;
                comboxCycle.MouseClickImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", DPIHelper.Instance.GetDPIValue(64), new Point(210, 0), 210, 20);
                List<Item> itemList = new List<Item>();
                // The list index of each item is one less than its Id (day 1 at index 0 up to year
                // 4 at index 3); Marked relies on this when it selects by index.
                Item item = new Item { Id = 1, Name = "day", ItemText = "日" };
                itemList.Add(item);
                item = new Item { Id = 2, Name = "week", ItemText = "周" };
                itemList.Add(item);
                item = new Item { Id = 3, Name = "month", ItemText = "月" };
                itemList.Add(item);
                item = new Item { Id = 4, Name = "year", ItemText = "年" };
                itemList.Add(item);
                comboxCycle.ItemList = itemList;

                // Uses the same two source regions with a width argument of 122, which matches the
                // analysis combo width that FinanceRect sets.
                comboxAnalysis.BackImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", DPIHelper.Instance.GetDPIValue(122), new Point(0, 0), 210, 20);
                comboxAnalysis.MouseHoverImage = comboxAnalysis.BackImage;
                comboxAnalysis.MouseClickImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", DPIHelper.Instance.GetDPIValue(122), new Point(210, 0), 210, 20);
                // A mouse-down on the combo opens the same/huan checkbox popup instead of a normal
                // item list.
                comboxAnalysis.MouseDown += comboxAnalysis_MouseDown;

                // OK and show-value share one image set, and Excel, compare and statistics share
                // another image set that includes a drop arrow.
                buttonOk.BackImage = ImageIconManager.Statcal_Btn_Image;
                buttonOk.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
                buttonOk.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
                // Every button except close is routed to buttonOk_ButtonClick, which tells them
                // apart by ID.
                buttonOk.ButtonClick += buttonOk_ButtonClick;


                buttonExcel.BackImage = ImageIconManager.Drop_Button_Image;
                buttonExcel.MouseClickImage = ImageIconManager.Drop_Button_Click_Image;
                buttonExcel.MouseHoverImage = ImageIconManager.Drop_Button_Moving_Image;
                buttonExcel.ButtonClick += buttonOk_ButtonClick;

                buttonCompare.BackImage = ImageIconManager.Drop_Button_Image;
                buttonCompare.MouseClickImage = ImageIconManager.Drop_Button_Click_Image;
                buttonCompare.MouseHoverImage = ImageIconManager.Drop_Button_Moving_Image;
                buttonCompare.ButtonClick += buttonOk_ButtonClick;

                buttonStatial.BackImage = ImageIconManager.Drop_Button_Image;
                buttonStatial.MouseClickImage = ImageIconManager.Drop_Button_Click_Image;
                buttonStatial.MouseHoverImage = ImageIconManager.Drop_Button_Moving_Image;
                buttonStatial.ButtonClick += buttonOk_ButtonClick;

                buttonShowValue.BackImage = ImageIconManager.Statcal_Btn_Image;
                buttonShowValue.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
                buttonShowValue.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
                buttonShowValue.ButtonClick += buttonOk_ButtonClick;


                // Takes three 80x24 frames from drop_button.png at x 0, 80 and 160; the report
                // button uses them as normal, click and hover images in that order.
                Image image2 = ImageIconManager.GetImage(PathUtility.ImagePath + "drop_button.png", DPIHelper.Instance.GetDPIValue(100), new Point(0, 0), 80, 24);
                Image image3 = ImageIconManager.GetImage(PathUtility.ImagePath + "drop_button.png", DPIHelper.Instance.GetDPIValue(100), new Point(80, 0), 80, 24);
                Image image4 = ImageIconManager.GetImage(PathUtility.ImagePath + "drop_button.png", DPIHelper.Instance.GetDPIValue(100), new Point(80 * 2, 0), 80, 24);

                // The report button has no DPI-based drop zone; any click on it opens the report
                // form.
                btnReport.BackImage = image2;
                btnReport.MouseClickImage = image3;
                btnReport.MouseHoverImage = image4;
                btnReport.ButtonClick += buttonOk_ButtonClick;

                btnUpDownDraw.BackImage = ImageIconManager.Updown_Image;
                btnUpDownDraw.MouseHoverImage = ImageIconManager.Updown_Click_Image;
                btnUpDownDraw.MouseClickImage = ImageIconManager.Updown_Click_Image;
                btnUpDownDraw.ButtonClick += buttonOk_ButtonClick;

                btnRestore.BackImage = ImageIconManager.Max_Image;
                btnRestore.MouseHoverImage = ImageIconManager.Max_Click_Image;
                btnRestore.MouseClickImage = ImageIconManager.Max_Click_Image;
                btnRestore.ButtonClick += buttonOk_ButtonClick;

                buttonClose.BackImage = ImageIconManager.Close_Image;
                buttonClose.MouseClickImage = ImageIconManager.Close_Click_Image;
                buttonClose.MouseHoverImage = ImageIconManager.Close_Click_Image;
                // Close has its own handler because it must reset the layout flags before raising
                // ButtonClick.
                buttonClose.ButtonClick += buttonClose_ButtonClick;

            }
            catch (Exception ex)
            {
                // Only the message and the stack trace are logged; the constructor carries on with
                // a partly styled control.
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 初始化导出Expand
        /// <summary>
        /// Builds the export menu and then the compare and statistics menus, so all three exist
        /// before IniHideMenu and the first layout.
        /// </summary>
        private void IniExportExpand()
        {
            // The Id, brushes and size are set first; the item list is assigned after the size has
            // been computed from it.
            export_expand_menu = new DropContextMenu();
            export_expand_menu.Id = "export";
            export_expand_menu.IconBackground = BrushManager.Brush_222_222_222;
            export_expand_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            // The same handler serves the compare menu and the hide menu, and tells the source of
            // each pick by item Name.
            export_expand_menu.SelectedItemChanged += export_expand_menu_SelectedItemChanged;
            List<Item> expand_item_list = new List<Item>();

            Item i0 = new Item();
            i0.Name = "EXCELDATAIMAGE";
            i0.ItemText = "导出EXCEL";
            i0.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i0);

            Item i1 = new Item();
            i1.Name = "EXCELDATA";
            i1.ItemText = "导出数据";
            i1.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i1);

            Item i2 = new Item();
            i2.Name = "EXCELIMAGE";
            i2.ItemText = "导出图像";
            i2.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i2);
            // Height is rows times item height plus 3; with three rows of height h that comes to
            // 3h + 3.
            int height = expand_item_list.Count * i0.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(80);
            export_expand_menu.Size = new Size(width, height);
            export_expand_menu.ItemList = expand_item_list;

            // IniHideMenu sizes itself from statial_menu, so that menu must exist before the
            // constructor reaches it.
            IniDataCompareMenu();
            IniStatilMenu();
        }

        /// <summary>
        /// Builds the three-entry compare menu, in which only one item is kept checked at a time by
        /// CacelChecked.
        /// </summary>
        private void IniDataCompareMenu()
        {
            data_compare_menu = new DropContextMenu();
            data_compare_menu.IsShowIcon = true;
            data_compare_menu.IsDrawTopLine = true;
            data_compare_menu.Id = "datacompare";
            data_compare_menu.IconBackground = BrushManager.Brush_222_222_222;
            data_compare_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            // Shares export_expand_menu_SelectedItemChanged; the names "indicator", "stock" and
            // "cancel" select the compare branch of that handler.
            data_compare_menu.SelectedItemChanged += export_expand_menu_SelectedItemChanged;
            List<Item> expand_item_list = new List<Item>();

            Item i0 = new Item();
            i0.Name = "indicator";
            i0.ItemText = "指标对比";
            i0.SelectedIcon = ImageIconManager.Selected_Image;
            i0.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i0);

            Item i1 = new Item();
            i1.Name = "stock";
            i1.SelectedIcon = ImageIconManager.Selected_Image;
            i1.Item_Type = Item.ItemType.Text;
            i1.ItemText = "股票对比";
            // Only the caption of the second entry changes with browserType; its Name stays
            // "stock", so DataCompareClick always reports Stock for it, and types not listed,
            // including STOCK, keep the default caption.
            switch (this.browserType)
            {
                case BrowserType.Combination:
                    i1.ItemText = "组合对比";
                    break;
                case BrowserType.Block:
                    i1.ItemText = "板块对比";
                    break;
                case BrowserType.FUND:
                    i1.ItemText = "基金对比";
                    break;
                case BrowserType.REITS:
                    i1.ItemText = "REITs对比";
                    break;
                case BrowserType.INDEX:
                    i1.ItemText = "指数对比";
                    break;
                case BrowserType.FUTURE:
                    i1.ItemText = "期货对比";
                    break;
                case BrowserType.Option:
                    i1.ItemText = "期权对比";
                    break;
                case BrowserType.BOND:
                case BrowserType.Issuer:
                    i1.ItemText = "债券对比";
                    break;
                case BrowserType.BankFinancial:
                case BrowserType.BrokerageFinancial:
                case BrowserType.InsuranceFinancial:
                case BrowserType.SunshinePrivate:
                case BrowserType.TrustFinancial:
                case BrowserType.Pensions:
                    i1.ItemText = "证券对比";
                    break;
                case BrowserType.LocalDebt:
                    i1.ItemText = "地区对比";
                    break;
            }

            expand_item_list.Add(i1);

            Item i2 = new Item();
            i2.Name = "cancel";
            i2.ItemText = "取消对比";
            i2.SelectedIcon = ImageIconManager.Selected_Image;
            i2.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i2);
            // Three rows give 3h + 3, the same formula as the export menu, but with a width of 100
            // DPI units.
            int height = expand_item_list.Count * i0.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(100);
            data_compare_menu.Size = new Size(width, height);
            data_compare_menu.ItemList = expand_item_list;
            // LocalDebt starts with the indicator entry as the selected item and other types start
            // with cancel; the Checked flags that CacelChecked manages are not set here.
            data_compare_menu.SelectedItem = this.browserType == BrowserType.LocalDebt ? expand_item_list[0] : i2;

        }


        /// <summary>
        /// Builds the nine statistics entries; their Names map to StatitcalRowMode values in
        /// Statial_menu_SelectedItemChanged.
        /// </summary>
        private void IniStatilMenu()
        {
            statial_menu = new DropContextMenu();
            statial_menu.IsDrawTopLine = true;
            statial_menu.IsShowIcon = true;
            statial_menu.Id = "statial";
            statial_menu.IconBackground = BrushManager.Brush_222_222_222;
            statial_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            // Statistics picks are handled on their own because they toggle independently instead
            // of replacing one another.
            statial_menu.SelectedItemChanged += Statial_menu_SelectedItemChanged;
            List<Item> expand_item_list = new List<Item>();

            Item i1 = new Item();
            i1.Name = "max";
            i1.ItemText = "最大值";
            i1.SelectedIcon = ImageIconManager.Selected_Image;
            i1.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i1);

            Item i2 = new Item();
            i2.Name = "min";
            i2.ItemText = "最小值";
            i2.SelectedIcon = ImageIconManager.Selected_Image;
            i2.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i2);

            Item i3 = new Item();
            i3.Name = "minabovezero";
            i3.ItemText = "最小正值";
            i3.SelectedIcon = ImageIconManager.Selected_Image;
            i3.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i3);

            Item i4 = new Item();
            i4.Name = "middle";
            i4.ItemText = "中位数";
            i4.SelectedIcon = ImageIconManager.Selected_Image;
            i4.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i4);

            Item i5 = new Item();
            i5.Name = "biaozhuicha";
            i5.ItemText = "标准差";
            i5.SelectedIcon = ImageIconManager.Selected_Image;
            i5.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i5);

            Item i6 = new Item();
            i6.Name = "fangcha";
            i6.ItemText = "方差";
            i6.SelectedIcon = ImageIconManager.Selected_Image;
            i6.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i6);

            Item i7 = new Item();
            i7.Name = "avg";
            i7.ItemText = "均值";
            i7.SelectedIcon = ImageIconManager.Selected_Image;
            i7.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i7);

            Item i8 = new Item();
            i8.Name = "count";
            i8.ItemText = "计数";
            i8.SelectedIcon = ImageIconManager.Selected_Image;
            i8.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i8);

            Item i9 = new Item();
            i9.Name = "sum";
            i9.ItemText = "总和";
            i9.SelectedIcon = ImageIconManager.Selected_Image;
            i9.Item_Type = Item.ItemType.Text;
            expand_item_list.Add(i9);

            // Nine rows give 9h + 3, with a width of 150 DPI units.
            int height = expand_item_list.Count * i1.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(150);
            statial_menu.Size = new Size(width, height);
            // MenuItemHeight is given the whole menu height instead of the height of one row.
            statial_menu.MenuItemHeight = height;
            statial_menu.ItemList = expand_item_list;

        }

        /// <summary>
        /// 创建隐藏菜单
        /// </summary>
        private void IniHideMenu()
        {
            // The hide menu starts with no items; ButtonClientRect gives it hideMenuItemList on
            // every layout.
            hide_menu = new DropContextMenu();
            hide_menu.IsDrawTopLine = true;
            hide_menu.IsShowIcon = true;
            hide_menu.Id = "hidemenu";
            hide_menu.IconBackground = BrushManager.Brush_222_222_222;
            hide_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            hide_menu.SelectedItemChanged += Hide_menu_SelectedItemChanged;
            // SetButtonClient clears and refills this list on every layout, so it always reflects
            // the latest width check.
            hideMenuItemList = new List<Item>();
            // A fixed height of ten rows (10h + 3), based on the statistics item height, whatever
            // the number of hidden items.
            int height = statial_menu.ItemList[0].ItemHeight * 10 + 3;
            int width = DPIHelper.Instance.GetDPIValue(150);
            hide_menu.Size = new Size(width, height);
            hide_menu.MenuItemHeight = height;
        }
        #endregion

        #region 更新大盘信息
        /// <summary>
        /// Switches to market mode, shows the given range and period, collapses the finance
        /// controls, then lays out and repaints.
        /// </summary>
        public void Marked(DateTime startDateTime, DateTime endDateTime, int sequenceCycle)
        {
            try
            {
                // A value from 1 to 4 selects the item at index value minus 1 and sets the
                // matching caption; any other value leaves the combo's caption and selection
                // unchanged.
                switch (sequenceCycle)
                {
                    case 1:
                        comboxCycle.Caption = "日";
                        comboxCycle.SelectedItem = comboxCycle.ItemList[0];
                        break;
                    case 2:
                        comboxCycle.Caption = "周";
                        comboxCycle.SelectedItem = comboxCycle.ItemList[1];
                        break;
                    case 3:
                        comboxCycle.Caption = "月";
                        comboxCycle.SelectedItem = comboxCycle.ItemList[2];
                        break;
                    case 4:
                        comboxCycle.Caption = "年";
                        comboxCycle.SelectedItem = comboxCycle.ItemList[3];
                        break;
                }
                // Setting the mode before the layout lets MartedRect and SetButtonClient take the
                // market branches, where buttonOk gets an 80-unit width.
                timeDataType = TimeDataType.Market;
                startDateTimeChart.Value = startDateTime;
                endDateTimeChart.Value = endDateTime;

                //隐藏财务
                this.btnReport.ClientRectangle = new Rectangle(btnReport.Left, btnReport.Top, btnReport.Width, 0);
                // Giving both finance controls a zero height, while keeping their left, top and
                // width, hides them and takes them out of hit tests.
                this.comboxAnalysis.ClientRectangle = new Rectangle(comboxAnalysis.Left, comboxAnalysis.Top, comboxAnalysis.Width, 0);

                // Lays out the date pickers, the period combo, the buttons and the hide arrow from
                // the current size.
                MartedRect();

                // Repaints so that DrawBackground draws the market labels.
                this.InvalidateRegion(this);
            }
            catch (Exception ee)
            {
                LogUtility.LogTableMessage("Marked：" + ee.StackTrace);
            }
        }

        #endregion

        #region 更新财务信息
        /// <summary>
        /// 财务信息
        /// </summary>
        /// <param name="dateTimes">报告期</param>
        /// <param name="reportTypeId">报告期ID</param>
        /// <param name="customerReport"></param>
        public void SetFinceUI(DateTime[] dateTimes, int reportTypeId, string customerReport)
        {
            // Any exception is logged with only its stack, and in that case the mode and layout
            // may be left partly updated.
            try
            {
                // The report form keeps the dates and type id; Excute reads them back from the
                // form as ReportDate and type.
                sequenReportForm.SetReportDate(dateTimes, customerReport);
                sequenReportForm.ReportTypeId = reportTypeId;
                // Set before FinanceRect so that SetButtonClient gives buttonOk zero width and
                // begins the Excel button 8 units after it.
                this.timeDataType = TimeDataType.Finance;

                //隐藏大盘
                this.txtStrFRect = new Rectangle(titleRect.Right, titleRect.Top + 2, 0, 0);
                // The date pickers and the cycle combo get zero width and height, so they are not
                // painted and no click can hit them.
                this.startDateTimeChart.ClientRectangle = new Rectangle(startDateTimeChart.Left, startDateTimeChart.Top, 0, 0);
                this.endDateTimeChart.ClientRectangle = new Rectangle(endDateTimeChart.Left, endDateTimeChart.Top, 0, 0);
                this.comboxCycle.ClientRectangle = new Rectangle(comboxCycle.Left, comboxCycle.Top, 0, 0);
                // Lays out the report button, the analysis label and combo, then the shared
                // buttons.
                FinanceRect();
                this.InvalidateRegion(this);
            }
            catch (Exception ee)
            {
                LogUtility.LogTableMessage("Finance：" + ee.StackTrace);
            }

        }
        #endregion

        /// <summary>
        /// Clears both the same and huan checkboxes, writing each one only when it is currently
        /// checked.
        /// </summary>
        public void ResetSameHuanCompare()
        {
            if (IsHasSame)
                IsHasSame = false;
            if (IsHasHuan)
                IsHasHuan = false;
        }

        #region 绘制背景
        /// <summary>
        /// Paints the strip: a white top line, a grey fill, the title, the mode's captions, then
        /// the hide-menu arrow.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.DrawLine(PenManager.Pen_255_255_255, Left, Top, Right, Top);
            // The fill starts one pixel below Top so that the white line drawn on Top stays
            // visible.
            Rectangle rect = new Rectangle(Left, Top + 1, Width, Height - 1);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);
            // Updated on every paint, so the title tooltip decision in OnMouseMove follows the
            // last painted title and titleRect.
            isTitleShowTip = FontHelper.GetMessString(FontManager.CurrentFont.FontMicFont12B, this.Title).Width > titleRect.Width;
            graphics.DrawString(this.Title, FontManager.CurrentFont.FontMicFont12B, BrushManager.Brush_73_73_73, titleRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));


            // In mode None no captions are drawn, only the title and the arrow.
            switch (this.timeDataType)
            {
                case TimeDataType.Market:
                    graphics.DrawString("开始日期", FontHelper.GetCurrentFont(), BrushManager.Brush_73_73_73, txtStrFRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
                    graphics.DrawString("截止日期", FontHelper.GetCurrentFont(), BrushManager.Brush_73_73_73, txtStrSRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
                    // MartedRect gives txtStrTRect zero size for LocalDebt, so the period caption
                    // is skipped in that case.
                    if (txtStrTRect.Width > 0 && txtStrTRect.Height > 0)
                        graphics.DrawString("周期", FontHelper.GetCurrentFont(), BrushManager.Brush_73_73_73, txtStrTRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
                    break;
                case TimeDataType.Finance:
                    graphics.DrawString("分析指标", FontHelper.GetCurrentFont(), BrushManager.Brush_73_73_73, txtStrTRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
                    break;
            }

            // Drawn even when nothing is hidden; menuRect then has zero size, so the image does
            // not appear.
            Image image = isExpandMouseHover ? ImageIconManager.Gray_arrow_Hover_Image : ImageIconManager.Gray_arrow_Image;
            graphics.DrawImage(image, menuRect);
        }
        #endregion

        #region 菜单改变

        /// <summary>
        /// Dispatches a pick from the overflow menu to the handler of the control the item came
        /// from.
        /// </summary>
        private void Hide_menu_SelectedItemChanged(Item item)
        {
            // "ok" runs Excute, export and compare names go to the shared menu handler,
            // "showValue" toggles values, and everything else is treated as a statistics entry.
            switch (item.Name)
            {
                case "ok": Excute(); break;
                case "EXCELDATAIMAGE":
                case "EXCELDATA":
                case "EXCELIMAGE":
                case "indicator":
                case "stock":
                case "cancel":
                    export_expand_menu_SelectedItemChanged(item);
                    break;
                case "showValue": ShowValue(); break;
                default:
                    // An unmatched name falls through to the statistics handler, which sends mode
                    // None with the toggled Checked state.
                    Statial_menu_SelectedItemChanged(item);
                    break;
            }
        }
        /// <summary>
        /// Relays the popup's checkbox item as it is; subscribers read Name ("same" or "huan") and
        /// Checked from it.
        /// </summary>
        void comControlChart_CheckedChanged(Item item)
        {
            if (CheckedChanged != null)
                CheckedChanged(item);
        }

        /// <summary>
        /// Opens the same/huan popup directly under the analysis combo, using the combo's width of
        /// 122 DPI units and a height of 46.
        /// </summary>
        void comboxAnalysis_MouseDown(object sender, EventArgs e)
        {
            // The popup host is 122 by 46 DPI units, sized for the two checkbox rows.
            Size size = new Size(DPIHelper.Instance.GetDPIValue(122), DPIHelper.Instance.GetDPIValue(46));
            comControlChart.SetHostSize(size);
            comControlChart.Show(ParentControl, new Point(comboxAnalysis.Left, comboxAnalysis.Bottom));
        }

        #endregion

        #region 按钮点击事件
        /// <summary>
        /// Builds the request for the current mode and raises ButtonClick with id "ok"; with no
        /// subscriber it returns before any date check runs.
        /// </summary>
        void Excute()
        {
            // With no subscriber attached, even an invalid date range produces no message.
            if (this.ButtonClick == null) return;
            switch (this.timeDataType)
            {
                case TimeDataType.Market:
                    // Only a start later than the end is rejected with a message box; equal dates
                    // pass and are sent.
                    if (startDateTimeChart.Value > endDateTimeChart.Value)
                    {
                        MessageHelper.MessageShow("提示", "开始日期不能大于截止日期！");
                    }
                    else
                    {
                        ButtonClick(buttonOk.ID, MarketParams());
                    }
                    break;
                case TimeDataType.Finance:
                    // Both dictionaries are cleared first so that no market keys are left behind
                    // in a finance request.
                    marketParamDict.Clear();
                    financeParamDict.Clear();
                    financeParamDict.Add("ReportDate", sequenReportForm.ReportDate);
                    financeParamDict.Add("type", sequenReportForm.ReportTypeId);
                    ButtonClick(buttonOk.ID, financeParamDict);
                    break;
            }
        }

        /// <summary>
        /// The market request's parameters from the dates and period shown (the dictionary Excute
        /// sends).
        /// </summary>
        public Dictionary<string, object> MarketParams()
        {
            // Both dictionaries are cleared even though only the market one is filled, so neither
            // holds a previous request.
            marketParamDict.Clear();
            financeParamDict.Clear();
            // LocalDebt sends "startmonth" and "endmonth" as yyyy-MM with no period.
            // Other types send "startdate", "enddate" and "period".
            if (this.browserType == BrowserType.LocalDebt)
            {
                marketParamDict.Add("startmonth", startDateTimeChart.Value.ToString("yyyy-MM"));
                marketParamDict.Add("endmonth", endDateTimeChart.Value.ToString("yyyy-MM"));
            }
            else
            {
                marketParamDict.Add("startdate", startDateTimeChart.Value.ToString("yyyy-MM-dd"));
                marketParamDict.Add("enddate", endDateTimeChart.Value.ToString("yyyy-MM-dd"));
                // Sends the selected item's Id as an int, for example 3 when month is selected;
                // this relies on Marked having set a selected item.
                marketParamDict.Add("period", comboxCycle.SelectedItem.Id);
            }
            return marketParamDict;
        }

        /// <summary>
        /// Toggles the show-values flag and raises ShowValueChanged with the new state; the flag
        /// starts out false.
        /// </summary>
        void ShowValue()
        {
            isShowValue = !isShowValue;
            if (this.ShowValueChanged != null)
                this.ShowValueChanged(isShowValue);
        }

        /// <summary>
        /// Unchecks every compare item whose Name differs from the given one, and leaves the given
        /// item's state for the caller to decide.
        /// </summary>
        private void CacelChecked(Item item)
        {
            foreach (Item ite in data_compare_menu.ItemList)
            {
                if (ite.Name == item.Name)
                    continue;
                if (ite.Checked) ite.Checked = false;
            }
        }

        #endregion

        #region  连续财务窗体按钮点击
        /// <summary>
        /// Only the form's "ok" id leads to a request; every other id is ignored here.
        /// </summary>
        void sequenReportForm_ButtonClick(string id)
        {
            if (id != "ok")
                return;
            Excute();
        }
        #endregion

        #region 导出Excel按钮选中选择事件
        /// <summary>
        /// Handles picks from the export and compare menus, and hide-menu picks forwarded by
        /// Hide_menu_SelectedItemChanged.
        /// </summary>
        void export_expand_menu_SelectedItemChanged(Item item)
        {
            switch (item.Name)
            {
                case "EXCELDATAIMAGE":
                    if (this.ExportExcelClick != null)
                        this.ExportExcelClick(ExportType.DataAndImage);
                    break;
                case "EXCELDATA":
                    if (this.ExportExcelClick != null)
                        this.ExportExcelClick(ExportType.Data);
                    break;
                case "EXCELIMAGE":
                    if (this.ExportExcelClick != null)
                        this.ExportExcelClick(ExportType.Image);
                    break;
                // The compare entries act like radio buttons: the others are cleared, and picking
                // the entry that is already checked returns without raising DataCompareClick.
                case "indicator":
                    this.CacelChecked(item);
                    // For example, with cancel checked, picking indicator clears cancel, checks
                    // indicator and raises DataCompareClick(Indicator).
                    if (item.Checked)
                    {
                        return;
                    }
                    else
                    {
                        item.Checked = true;
                        this.dataCompareType = DataCompareType.Indicator;
                        if (this.DataCompareClick != null)
                            this.DataCompareClick(this.dataCompareType);
                    }
                    break;
                case "stock":
                    this.CacelChecked(item);
                    if (item.Checked == true)
                    {
                        return;
                    }
                    else
                    {
                        item.Checked = true;
                        this.dataCompareType = DataCompareType.Stock;
                        if (this.DataCompareClick != null)
                            this.DataCompareClick(this.dataCompareType);
                    }
                    break;
                // Cancel is a real radio state: it sets dataCompareType to None and reports None
                // to subscribers.
                case "cancel":
                    this.CacelChecked(item);
                    if (item.Checked)
                    {
                        return;
                    }
                    else
                    {
                        item.Checked = true;
                        this.dataCompareType = DataCompareType.None;
                        if (this.DataCompareClick != null)
                            this.DataCompareClick(this.dataCompareType);
                    }
                    break;
            }
        }
        #endregion

        #region 大盘按钮点击事件
        /// <summary>
        /// Resets the up/down and maximise state and its images before raising ButtonClick with id
        /// "close" and a null dictionary; MaxRestoreClick and ChartArrangePosition are not raised.
        /// </summary>
        void buttonClose_ButtonClick(object sender, MouseEventArgs e)
        {
            // Setting IsMax through the property also switches the restore button back to the
            // maximise images.
            isUpdown = false;
            IsMax = false;
            SetUpDownDrawState();
            if (ButtonClick != null)
                ButtonClick(buttonClose.ID, null);
        }

        /// <summary>
        /// Dispatches every button except close by ID; e.Location is compared with the drop zones
        /// that SetButtonClient computed.
        /// </summary>
        void buttonOk_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart button = sender as ButtonExChart;
            switch (button.ID)
            {
                case "ok":
                    Excute();
                    break;
                case "excel":
                    // A click in the right 20-unit zone opens the export menu under the button; a
                    // click anywhere else on it exports data and image directly.
                    if (export_expand_rect.Contains(e.Location))
                    {
                        export_expand_menu.Show(ParentControl, new Point(buttonExcel.Left, buttonExcel.Bottom), "");
                    }
                    else
                    {
                        if (this.ExportExcelClick != null)
                            this.ExportExcelClick(ExportType.DataAndImage);
                    }
                    break;
                case "datacompare":
                    // The compare button acts only on its drop zone; a click on the rest of the
                    // button does nothing.
                    if (data_compare_rect.Contains(e.Location))
                    {
                        data_compare_menu.Show(ParentControl, new Point(buttonCompare.Left, buttonCompare.Bottom), "");
                    }
                    break;
                case "report":
                    // The report form is shown first and then moved to the screen point under the
                    // report button's bottom-left corner.
                    sequenReportForm.Visible = true;
                    // PointToScreen converts this strip's coordinates inside ParentControl into
                    // the screen coordinates used by the form's Location.
                    Point location = ParentControl.PointToScreen(new Point(btnReport.Left, btnReport.Bottom));
                    sequenReportForm.Location = location;
                    break;
                case "updown":
                    isUpdown = !isUpdown;
                    SetUpDownDrawState();
                    if (this.ChartArrangePosition != null)
                        this.ChartArrangePosition(isUpdown);
                    break;
                case "restore":
                    // The property setter swaps the restore images before the arrangement follows.
                    this.IsMax = !isMax;
                    // The arrangement is forced to match the new maximise state: maximising turns
                    // on the up/down arrangement and restoring turns it off, and only
                    // MaxRestoreClick is raised.
                    isUpdown = isMax;
                    SetUpDownDrawState();
                    if (MaxRestoreClick != null)
                        MaxRestoreClick(isMax);
                    break;
                // The statistics button, like compare, opens its menu only from the drop zone.
                case "statial":
                    if (statial_rect.Contains(e.Location))
                    {
                        statial_menu.Show(ParentControl, new Point(buttonStatial.Left, buttonStatial.Bottom), "");
                    }
                    break;
                case "showValue":
                    ShowValue();
                    break;
            }
        }

        /// <summary>
        /// Shows the left/right images while the up/down arrangement is on and the up/down images
        /// otherwise; hover and click share one image.
        /// </summary>
        void SetUpDownDrawState()
        {
            btnUpDownDraw.BackImage = isUpdown ? ImageIconManager.Leftright_Image : ImageIconManager.Updown_Image;
            btnUpDownDraw.MouseHoverImage = isUpdown ? ImageIconManager.Leftright_Click_Image : ImageIconManager.Updown_Click_Image;
            btnUpDownDraw.MouseClickImage = btnUpDownDraw.MouseHoverImage;
        }



        /// <summary>
        /// Maps a statistics item Name to its StatitcalRowMode and toggles the item, so several
        /// statistics can be on together.
        /// </summary>
        void Statial_menu_SelectedItemChanged(Item item)
        {
            StatisticsChart.StatitcalRowMode mode = StatisticsChart.StatitcalRowMode.None;
            switch (item.Name)
            {
                case "max":
                    mode = StatisticsChart.StatitcalRowMode.Max;
                    break;
                case "min":
                    mode = StatisticsChart.StatitcalRowMode.Min;
                    break;
                case "minabovezero":
                    mode = StatisticsChart.StatitcalRowMode.MinAboveZero;
                    break;
                case "middle":
                    mode = StatisticsChart.StatitcalRowMode.Middle;
                    break;
                case "biaozhuicha":
                    mode = StatisticsChart.StatitcalRowMode.StandardDeviation;
                    break;
                case "fangcha":
                    mode = StatisticsChart.StatitcalRowMode.Variance;
                    break;
                case "avg":
                    mode = StatisticsChart.StatitcalRowMode.Average;
                    break;
                case "count":
                    mode = StatisticsChart.StatitcalRowMode.Count;
                    break;
                case "sum":
                    mode = StatisticsChart.StatitcalRowMode.Sum;
                    break;
            }
            // The Checked state is toggled on every pick and the new value is reported, for
            // example picking "avg" twice sends (Average, true) and then (Average, false).
            item.Checked = !item.Checked;
            if (this.StatiscalSelectItem != null)
                this.StatiscalSelectItem(mode, item.Checked);
        }
        #endregion

        #region  鼠标按下事件
        /// <summary>
        /// Opens the overflow menu when the press falls inside menuRect; when menuRect has zero
        /// width Contains is false, so nothing opens.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            if (menuRect.Contains(e.Location))
            {
                // The menu is right-aligned to the arrow, its left edge being menuRect.Right minus
                // the menu width, and it opens just below the arrow.
                hide_menu.Show(ParentControl, new Point(menuRect.Right - hide_menu.Size.Width, menuRect.Bottom), "");
            }
        }
        #endregion

        #region 鼠标移动
        /// <summary>
        /// Show-values state toggled by ShowValue and reported through ShowValueChanged.
        /// </summary>
        bool isShowValue;
        /// <summary>
        /// Updates the arrow hover flag and chooses a tooltip: the full title when it is truncated,
        /// else a hint for the up/down or restore button.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // Refreshed on every move so that the next paint uses the hover or normal arrow image.
            isExpandMouseHover = menuRect.Contains(e.Location);
            string strTip = "";
            if (btnUpDownDraw != null && btnUpDownDraw.ClientRectangle.Contains(e.Location))
                strTip = isUpdown ? "左表右图" : "上表下图";
            if (btnRestore != null && btnRestore.ClientRectangle.Contains(e.Location))
                strTip = isMax ? "还原" : "全屏";
            // The title hit area spans titleRect horizontally and the whole strip height
            // vertically.
            Rectangle rect = new Rectangle(titleRect.Left, Top, titleRect.Width, Height);
            // The title tooltip takes priority over the button hints; this branch sets the tooltip
            // without repainting.
            if (isTitleShowTip && rect.Contains(e.Location))
            {
                this.toolTip.Active = true;
                toolTip.SetToolTip(this.ParentControl, Title);
            }
            else if (string.IsNullOrEmpty(strTip))
                InvalidateRegion(this);
            else
            {
                this.toolTip.Active = true;
                toolTip.SetToolTip(this.ParentControl, strTip);
                InvalidateRegion(this);
            }
        }

        /// <summary>
        /// Turns the tooltip off when the pointer leaves the strip; within the strip it stays
        /// active once set.
        /// </summary>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.toolTip.Active = false;
        }
        #endregion

        #region  鼠标点击窗体外面
        /// <summary>
        /// Hides the report form after a mouse-down outside its client rectangle, and does nothing
        /// while the form is hidden.
        /// </summary>
        void CtrlCommon_OuterMouseDown(MouseEventArgs e)
        {
            // A press inside the form's ClientRectangle, or any press while the form is hidden,
            // returns without changing its visibility.
            if (!sequenReportForm.Visible || sequenReportForm.ClientRectangle.Contains(e.Location))
                return;
            sequenReportForm.Visible = false;
        }
        #endregion

        #region 设置位置
        /// <summary>
        /// Re-runs the layout of the current mode; in mode None it only repaints.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            switch (this.timeDataType)
            {
                case TimeDataType.Market:
                    MartedRect();
                    break;
                case TimeDataType.Finance:
                    FinanceRect();
                    break;
            }
            InvalidateRegion(this);
        }

        /// <summary>
        /// Lays out market mode from left to right; with GetDPIValue returning its input and Left
        /// 0, the title spans x 6 to 236, the start picker 293 to 409, the end picker 475 to 591,
        /// the cycle combo 632 to 696, and the buttons start at 707.
        /// </summary>
        void MartedRect()
        {
            int tabHeight = DPIHelper.Instance.GetDPIValue(20);
            titleRect = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(6), Top, DPIHelper.Instance.GetDPIValue(230), Height > 0 ? Height : 0);
            txtStrFRect = new Rectangle(titleRect.Right, titleRect.Top, DPIHelper.Instance.GetDPIValue(65), titleRect.Height);
            // Each picker overlaps its label by 8 units and is vertically centred with a 1-unit
            // lift; for example, a Height of 30 puts the top at Top + 4, and a zero Height gives
            // the pickers zero height.
            startDateTimeChart.ClientRectangle = new Rectangle(txtStrFRect.Right - DPIHelper.Instance.GetDPIValue(8), Top + (Height - tabHeight) / 2 - DPIHelper.Instance.GetDPIValue(1), startDateTimeChart.TimeType == DateTimeType.YearMonth ? DPIHelper.Instance.GetDPIValue(84) : DPIHelper.Instance.GetDPIValue(116), Height > 0 ? tabHeight : 0);
            txtStrSRect = new Rectangle(startDateTimeChart.Right + DPIHelper.Instance.GetDPIValue(9), txtStrFRect.Top, txtStrFRect.Width, titleRect.Height);
            endDateTimeChart.ClientRectangle = new Rectangle(txtStrSRect.Right - DPIHelper.Instance.GetDPIValue(8), startDateTimeChart.Top, startDateTimeChart.Width, startDateTimeChart.Height);
            // For LocalDebt the period caption and the combo collapse to zero size at the end
            // picker's right edge, so the buttons start 11 units after the end picker.
            if (this.browserType == BrowserType.LocalDebt)
            {
                txtStrTRect = new Rectangle(endDateTimeChart.Right, 0, 0, 0);
                comboxCycle.ClientRectangle = new Rectangle(txtStrTRect.Right, 0, 0, 0);
            }
            else
            {
                txtStrTRect = new Rectangle(endDateTimeChart.Right + DPIHelper.Instance.GetDPIValue(9), txtStrFRect.Top, DPIHelper.Instance.GetDPIValue(40), titleRect.Height);
                comboxCycle.ClientRectangle = new Rectangle(txtStrTRect.Right - DPIHelper.Instance.GetDPIValue(8), startDateTimeChart.Top + DPIHelper.Instance.GetDPIValue(1), DPIHelper.Instance.GetDPIValue(64), startDateTimeChart.Height);
            }
            // The buttons take their top and height from the start picker, so they line up with
            // the date controls.
            ButtonClientRect(this.comboxCycle.Right + DPIHelper.Instance.GetDPIValue(11), this.startDateTimeChart.Top, this.startDateTimeChart.Height);
        }

        /// <summary>
        /// Lays out finance mode; with GetDPIValue returning its input and Left 0, the title spans
        /// 6 to 236, the report button 236 to 336, the analysis combo 404 to 526, and the buttons
        /// start at 530.
        /// </summary>
        void FinanceRect()
        {
            titleRect = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(6), Top + DPIHelper.Instance.GetDPIValue(1), DPIHelper.Instance.GetDPIValue(230), Height > 0 ? Height - 1 : 0);
            int tabHeight = DPIHelper.Instance.GetDPIValue(20);
            // The report button is 100 units wide and vertically centred like the pickers, with
            // zero height when the strip has no height.
            btnReport.ClientRectangle = new Rectangle(titleRect.Right, Top + (Height - tabHeight) / 2, DPIHelper.Instance.GetDPIValue(100), Height > 0 ? tabHeight : 0);
            txtStrTRect = new Rectangle(btnReport.Right + DPIHelper.Instance.GetDPIValue(10), titleRect.Top + 1, DPIHelper.Instance.GetDPIValue(65), titleRect.Height);
            // The combo starts 7 units inside the end of its 65-unit label and uses the report
            // button's top and height.
            comboxAnalysis.ClientRectangle = new Rectangle(txtStrTRect.Right - DPIHelper.Instance.GetDPIValue(7), btnReport.Top, DPIHelper.Instance.GetDPIValue(122), btnReport.Height);
            ButtonClientRect(this.comboxAnalysis.Right + DPIHelper.Instance.GetDPIValue(4), btnReport.Top, btnReport.Height);
        }

        /// <summary>
        /// Shared overflow list: SetButtonClient refills it, hide_menu displays it, and its count
        /// decides whether the arrow is shown.
        /// </summary>
        List<Item> hideMenuItemList;
        /// <summary>
        /// Places the buttons (filling the overflow list), hands the list to hide_menu, then places
        /// the arrow and the three window buttons relative to the right edge.
        /// </summary>
        void ButtonClientRect(int buttonLeft, int buttonTop, int buttonHeiht)
        {
            SetButtonClient(buttonLeft, buttonTop, buttonHeiht);
            // The same list instance is reassigned on each layout after SetButtonClient has
            // rebuilt its contents.
            this.hide_menu.ItemList = hideMenuItemList;
            int buttonSpan = DPIHelper.Instance.GetDPIValue(5);
            int btnWH = DPIHelper.Instance.GetDPIValue(15);//按钮宽高相等
            // With hidden items the arrow starts at Right - 80, otherwise at Right - 70 with zero
            // width; with Right 1000 and nothing hidden, the up/down, restore and close buttons
            // span 935-950, 955-970 and 975-990.
            int menuRight = Right;
            bool isMink = false;//是否可以显示左向箭头
            if (hideMenuItemList != null && hideMenuItemList.Count > 0)
            {
                isMink = true;
                menuRight = Right - DPIHelper.Instance.GetDPIValue(10) * 8;
            }
            else
                menuRight = Right - DPIHelper.Instance.GetDPIValue(10) * 7;

            int menuHeight = ImageIconManager.Gray_arrow_Image.Height;
            // Vertically centred on the arrow image height; width and height are zero when nothing
            // is hidden.
            menuRect = new Rectangle(menuRight, Top + (Height - menuHeight) / 2, isMink ? ImageIconManager.Gray_arrow_Image.Width : 0, isMink ? menuHeight : 0);
            btnUpDownDraw.ClientRectangle = new Rectangle(menuRect.Right + buttonSpan, buttonTop + DPIHelper.Instance.GetDPIValue(3), btnWH, Height > 0 ? btnWH : 0);
            btnRestore.ClientRectangle = new Rectangle(btnUpDownDraw.Right + buttonSpan, btnUpDownDraw.Top, btnUpDownDraw.Width, btnUpDownDraw.Height);
            buttonClose.ClientRectangle = new Rectangle(btnRestore.Right + buttonSpan, btnUpDownDraw.Top, btnUpDownDraw.Width, btnUpDownDraw.Height);
        }


        /// <summary>
        /// Places OK, Excel, compare, statistics and show-value from buttonLeft, then hides the
        /// first one whose right edge passes maxRight together with everything after it, moving
        /// their menu items into hideMenuItemList.
        /// </summary>
        void SetButtonClient(int buttonLeft, int buttonTop, int buttonHeiht)
        {
            int spanSize=DPIHelper.Instance.GetDPIValue(8);
            // In finance mode OK gets zero width and Excel starts 8 units after it; in market mode
            // OK is 80 wide and Excel starts 12 units after it.
            buttonOk.ClientRectangle = new Rectangle(buttonLeft, buttonTop, this.timeDataType == TimeDataType.Finance ? 0 : DPIHelper.Instance.GetDPIValue(80), buttonHeiht);
            int buttonWidth = this.timeDataType == TimeDataType.Finance ? this.buttonOk.Right +spanSize: this.buttonOk.Right + DPIHelper.Instance.GetDPIValue(12);
            buttonExcel.ClientRectangle = new Rectangle(buttonWidth, buttonTop, DPIHelper.Instance.GetDPIValue(80), this.buttonOk.Height);
            // The Excel drop zone is its right 20 units; with Excel at 799 to 879 the zone covers
            // 859 to 879, and the compare and statistics zones are computed the same way.
            export_expand_rect = new Rectangle(buttonExcel.Right - DPIHelper.Instance.GetDPIValue(20), buttonTop, DPIHelper.Instance.GetDPIValue(20), this.buttonOk.Height);
            buttonCompare.ClientRectangle = new Rectangle(buttonExcel.Right + DPIHelper.Instance.GetDPIValue(11), buttonTop, buttonExcel.Width, this.buttonOk.Height);
            buttonStatial.ClientRectangle = new Rectangle(buttonCompare.Right + DPIHelper.Instance.GetDPIValue(11), buttonTop, buttonExcel.Width, this.buttonOk.Height);
            data_compare_rect = new Rectangle(buttonCompare.Right - DPIHelper.Instance.GetDPIValue(20), buttonTop, export_expand_rect.Width, this.buttonOk.Height);
            statial_rect = new Rectangle(buttonStatial.Right - DPIHelper.Instance.GetDPIValue(20), buttonTop, data_compare_rect.Width, this.buttonOk.Height);
            // The show-value button is always given zero width and height here, so it is not drawn
            // in the strip.
            buttonShowValue.ClientRectangle = new Rectangle(buttonStatial.Right + DPIHelper.Instance.GetDPIValue(11), buttonTop, 0, 0);


            Rectangle zeroRect = new Rectangle(0, 0, 0, 0);
            // The limit is Right - 70, or Right - 80 when the previous layout hid anything,
            // because the count is read before Clear.
            int maxRight = Right - DPIHelper.Instance.GetDPIValue(10) * 7;
            // For example, market mode with buttonLeft 707 and Right 1000 puts compare at 890 to
            // 970, beyond 930, so compare and statistics are hidden and twelve items are listed;
            // the next layout then uses the limit 920.
            if (hideMenuItemList != null && hideMenuItemList.Count > 0)
            {
                maxRight = Right - DPIHelper.Instance.GetDPIValue(10) * 8;
                hideMenuItemList.Clear();
            }
            // The checks run in button order and the first match hides that button and all that
            // follow, so a later branch runs only when every earlier button fits.
            if (this.buttonOk.Right > maxRight)
            {
                buttonOk.ClientRectangle = zeroRect;
                buttonExcel.ClientRectangle = zeroRect;
                export_expand_rect = zeroRect;
                buttonCompare.ClientRectangle = zeroRect;
                buttonStatial.ClientRectangle = zeroRect;
                data_compare_rect = zeroRect;
                statial_rect = zeroRect;
                buttonShowValue.ClientRectangle = zeroRect;
                // When even OK overflows, all three menus are listed, followed by a synthetic "ok"
                // item that Hide_menu_SelectedItemChanged routes to Excute.
                hideMenuItemList.AddRange(statial_menu.ItemList);
                hideMenuItemList.AddRange(data_compare_menu.ItemList);
                hideMenuItemList.AddRange(export_expand_menu.ItemList);
                // In finance mode OK has zero width, so its right edge equals buttonLeft and this
                // branch runs only if buttonLeft itself passes the limit.
                hideMenuItemList.Add(new Item() { Name = "ok", ItemText = "确定", Item_Type = Item.ItemType.Text });
            }
            else if (buttonExcel.Right > maxRight)
            {
                buttonExcel.ClientRectangle = zeroRect;
                export_expand_rect = zeroRect;
                buttonCompare.ClientRectangle = zeroRect;
                buttonStatial.ClientRectangle = zeroRect;
                data_compare_rect = zeroRect;
                statial_rect = zeroRect;
                buttonShowValue.ClientRectangle = zeroRect;
                hideMenuItemList.AddRange(statial_menu.ItemList);
                hideMenuItemList.AddRange(data_compare_menu.ItemList);
                hideMenuItemList.AddRange(export_expand_menu.ItemList);
            }
            else if (buttonCompare.Right > maxRight)
            {
                buttonCompare.ClientRectangle = zeroRect;
                buttonStatial.ClientRectangle = zeroRect;
                data_compare_rect = zeroRect;
                statial_rect = zeroRect;
                buttonShowValue.ClientRectangle = zeroRect;
                hideMenuItemList.AddRange(statial_menu.ItemList);
                hideMenuItemList.AddRange(data_compare_menu.ItemList);
            }
            else if (buttonStatial.Right > maxRight)
            {
                buttonStatial.ClientRectangle = zeroRect;
                statial_rect = zeroRect;
                buttonShowValue.ClientRectangle = zeroRect;
                hideMenuItemList.AddRange(statial_menu.ItemList);
            }
            else if (buttonShowValue.Right > maxRight)
            {
                if (buttonShowValue.Width > 0)
                {
                    buttonShowValue.ClientRectangle = zeroRect;
                    hideMenuItemList.Add(new Item() { Name = "showValue", ItemText = "显示数值", Item_Type = Item.ItemType.Text });
                }
            }
        }
        #endregion

        #region 释放资源
        /// <summary>
        /// Detaches from the static mouse event first, releases the popups after removing their
        /// handlers, then drops the references; any exception is logged.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // The static event must be unsubscribed, or it would keep this instance reachable
                // after disposal.
                CtrlCommon.OuterMouseDown -= CtrlCommon_OuterMouseDown;
                base.Dispose();
                ButtonClick = null;
                ExportExcelClick = null;
                MaxRestoreClick = null;
                ChartArrangePosition = null;
                DataCompareClick = null;
                CheckedChanged = null;
                StatiscalSelectItem = null;
                ShowValueChanged = null;

                // Each menu has its handler removed before being disposed and set to null.
                if (export_expand_menu != null)
                {
                    export_expand_menu.SelectedItemChanged -= export_expand_menu_SelectedItemChanged;
                    export_expand_menu.Dispose();
                    export_expand_menu = null;
                }

                if (data_compare_menu != null)
                {
                    data_compare_menu.SelectedItemChanged -= export_expand_menu_SelectedItemChanged;
                    data_compare_menu.Dispose();
                    data_compare_menu = null;
                }
                if (statial_menu != null)
                {
                    statial_menu.SelectedItemChanged -= Statial_menu_SelectedItemChanged;
                    statial_menu.Dispose();
                    statial_menu = null;
                }
                if (hide_menu != null)
                {
                    hide_menu.Dispose();
                    hide_menu = null;
                }

                if (sequenReportForm != null)
                {
                    sequenReportForm.ButtonClick -= sequenReportForm_ButtonClick;
                    sequenReportForm.Dispose();
                    sequenReportForm = null;
                }

                if (hideMenuItemList != null)
                {
                    hideMenuItemList.Clear();
                    hideMenuItemList.TrimExcess();
                    hideMenuItemList = null;
                }
                financeParamDict = null;
                marketParamDict = null;
                if (toolTip != null)
                {
                    toolTip.Dispose();
                    toolTip = null;
                }
                if (comControlChart != null)
                {
                    comControlChart.Dispose();
                    comControlChart = null;
                }

                comboxCycle = null;
                btnReport = null;
                comboxAnalysis = null;
                buttonOk = null;
                btnUpDownDraw = null;
                btnRestore = null;
                buttonClose = null;
                buttonExcel = null;
                buttonCompare = null;
                buttonStatial = null;
                buttonShowValue = null;
                startDateTimeChart = null;
                endDateTimeChart = null;
                ParentControl = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 数据中心按钮点击委托
        /// <summary>
        /// For "ok" the dictionary is MarketParams or the finance dictionary, both reused between
        /// calls; for "close" it is null.
        /// </summary>
        public delegate void ButtonClickHandler(string id, Dictionary<string, object> dict);
        /// <summary>
        /// 按钮被点击后的委托
        /// </summary>
        public event ButtonClickHandler ButtonClick;
        #endregion

        #region 导出Excel委托
        /// <summary>
        /// ExportType.DataAndImage is the default argument, and it is also what a plain click on
        /// the Excel button sends.
        /// </summary>
        public delegate void ExportExcelHandler(ExportType exportType = ExportType.DataAndImage);
        /// <summary>
        /// 按钮被点击后的委托
        /// </summary>
        public event ExportExcelHandler ExportExcelClick;

        /// <summary>
        /// Tells subscribers whether to export data, image, or both.
        /// </summary>
        public enum ExportType
        {
            Data,
            DataAndImage,
            Image
        }
        #endregion

        #region 最大最小委托
        /// <summary>
        /// Shared by two events: MaxRestoreClick passes the new isMax value and
        /// ChartArrangePosition passes the new isUpdown value.
        /// </summary>
        public delegate void ButtonClickChangedHandler(bool isMax);
        /// <summary>
        /// 按钮被点击后的委托
        /// </summary>
        public event ButtonClickChangedHandler MaxRestoreClick;
        #endregion

        #region 图形上下布局同左右变化
        /// <summary>
        /// 图形上下布局同左右变化
        /// </summary>
        public event ButtonClickChangedHandler ChartArrangePosition;
        #endregion

        #region 数据对比
        /// <summary>
        /// Stock is reported for the second compare entry whatever its caption for the current
        /// browserType.
        /// </summary>
        public enum DataCompareType
        {
            None,
            Indicator,
            Stock
        }

        /// <summary>
        /// Raised only when a compare entry changes from unchecked to checked.
        /// </summary>
        public delegate void DataCompareClickHandler(DataCompareType dataCompareType);
        public event DataCompareClickHandler DataCompareClick;
        #endregion

        #region 同比环比增长委托
        /// <summary>
        /// Receives the same/huan checkbox item straight from the popup.
        /// </summary>
        public delegate void CheckedChangedHandler(Item item);
        public event CheckedChangedHandler CheckedChanged;

        #endregion

        #region 数据统计委托
        /// <summary>
        /// Raised on every statistics pick with its mode (None for an unmatched name) and the new
        /// Checked state.
        /// </summary>
        public delegate void StatiscalSelectItemHandler(StatisticsChart.StatitcalRowMode statitcalMode, bool isChecked);
        /// <summary>
        /// 统计指定项
        /// </summary>
        public event StatiscalSelectItemHandler StatiscalSelectItem;
        #endregion

        #region 显示数值委托
        /// <summary>
        /// Carries the flag's state after the toggle.
        /// </summary>
        public delegate void ShowValueChangedHandler(bool showValue);
        /// <summary>
        /// 显示数值变化
        /// </summary>
        public event ShowValueChangedHandler ShowValueChanged;
        #endregion

        #region 数据类型枚举
        /// <summary>
        /// None is the state before Marked or SetFinceUI runs; Market and Finance pick the layout,
        /// the captions and the request built by Excute.
        /// </summary>
        public enum TimeDataType
        {
            Market, Finance, None
        }
        #endregion
    }
}
