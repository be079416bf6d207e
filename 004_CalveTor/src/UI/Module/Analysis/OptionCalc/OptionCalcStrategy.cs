using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.UI.Controls;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.Global;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.Analysis.SearchControl;
using EmCore.Utils;
using CalveTor.Data.Define;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataPacket;
using CalveTor.Data.DataPacket.option;
using CalveTor.Data.DataCore;

namespace CalveTor.UI.Module.Analysis.OptionCalc
{
    /// <summary>
    /// 期权计算器
    /// </summary>
    public class OptionCalcStrategy : ChartBase
    {
        /// <summary>
        /// Raised to persist a template: Save passes false as the second argument and Save As
        /// passes true. The handler's return value decides whether the save counts as done; on
        /// false, Save sets isModify back to true so closing asks again.
        /// </summary>
        public event TemplateChangedHandler TemplateChanged;
        /// <summary>
        /// Asked by the save dialogs, through SaveForm_IsRepeatName, whether a name is already
        /// taken. It receives an empty template id for a new strategy or Save As, and the open
        /// template's TemplateId otherwise.
        /// </summary>
        public event IsRepeatNameHandler IsRepeatName;
        /// <summary>
        /// Supplies the default name put into the save dialogs; with no handler attached, the
        /// dialog keeps whatever default it has.
        /// </summary>
        public event CurrentTabNameHandler CurrentTabName;
        /// <summary>
        /// Raised by RequestQuoteData, only while the start date is today, with every inner code
        /// from GetInnerCodeList and the five indicator codes in indCodeList. UpdateQuoteData is
        /// the public method that then handles the first data after each such request.
        /// </summary>
        public event QuoteQuestDataHandler QuoteQuestData;
        /// <summary>
        /// Synchronous pull of quote values. GetValue calls it for one inner code at a time and
        /// treats a null dictionary, a missing inner code or a missing indicator as
        /// double.MinValue.
        /// </summary>
        public event GetQuoteDataHandler GetQuoteData;
        public delegate bool TemplateChangedHandler(OptionTemplate template, bool isOpen);
        public delegate bool IsRepeatNameHandler(string name, string templateId);
        public delegate string CurrentTabNameHandler();
        public delegate void QuoteQuestDataHandler(List<int> innerCodeList,List<string> indicatorCodeList);
        public delegate Dictionary<int, List<KeyValuePair<string, double>>> GetQuoteDataHandler(List<int> innerCodeList, List<string> indicatorCodeList);

        /// <summary>
        /// Underlying selector. Its selected item's Name plus the start date forms the key for
        /// tradeContractDict and for the DataCore caches, and its Id is the inner code passed to
        /// GetValue for the underlying's price.
        /// </summary>
        private ComboxExChart comChart;
        /// <summary>
        /// Underlying price box. Its Text is parsed by Calc, ShowMsg, Save and SetBaeInfo. Its side
        /// button, shown only while the start date is today, refreshes live values through
        /// NumericUpDown_ButtonClick.
        /// </summary>
        private TextBoxChart price_numericUpDown;
        /// <summary>
        /// Start date. Comparing it with today's date (IsQuote) switches the whole class between
        /// live-quote mode and historical-cache mode, and its yyyy-MM-dd text is the suffix of most
        /// cache keys.
        /// </summary>
        private DateTimeChart dateTimeChart;
        private ButtonExChart btnChart;
        private ButtonExChart btnAdd;
        private ButtonExChart btnSave;
        /// <summary>
        /// Calculate button. Calc disables it before sending requests, and the OptionRiskIndicator
        /// reply enables it again.
        /// </summary>
        private ButtonExChart btnCacl;
        /// <summary>
        /// Analysis chart below the table. SetBaeInfo gives it the underlying, price and start
        /// date, and the packet handler tells it to rebuild or update when close-price and risk
        /// replies arrive.
        /// </summary>
        private OptionAnysis optionAnysis;
        /// <summary>
        /// Totals shown in the total row. Statistics replaces it with a fresh object and re-sums
        /// each time, so it never carries values from legs that were removed.
        /// </summary>
        private OptionCalcInfoSum statisticInfo;
        /// <summary>
        /// Shared numeric in-cell editor, kept hidden on the parent control. SetNumbericsUpDown
        /// sets its range, decimals, position and text for the clicked column, and HideControl
        /// parses its text back into the leg and hides it.
        /// </summary>
        private MyTextBox num;
        /// <summary>
        /// Shared in-cell editor for the expiry column (10). It is shown by TableChart_TableMouseUp
        /// and committed by HideControl.
        /// </summary>
        private DateTimeControl dateTimeCon;
        /// <summary>
        /// Drop-down shared by the volatility-source column (13) and the rate-source column (15).
        /// ComMenu_SelectedItemChanged uses curColIndex to know which of the two the chosen item
        /// belongs to.
        /// </summary>
        private DropContextMenu comMenu;
        /// <summary>
        /// Drop-down under the save button's arrow holding the single Save As entry, handled by
        /// Save_expand_menu_SelectedItemChanged.
        /// </summary>
        private DropContextMenu save_expand_menu;
        private TableChart tableChart;
        /// <summary>
        /// Incremented once per input column in IniMergeTable, giving 19 (delete through steps).
        /// SetClient adds up the widths of these columns to place the save and calculate buttons.
        /// </summary>
        private int frozenColumnCount;
        /// <summary>
        /// Visible row objects handed over by the table's FillDataChanged callback; rowList[i]
        /// shows optionInfoIdList[firstRowIndex + i]. It is null until the first callback, so
        /// FillDataMerge and TableChart_TableMouseUp rely on that callback having run.
        /// </summary>
        private List<GarmeRia> rowList;
        /// <summary>
        /// First list index shown on screen, as reported by the table; it is added to a visible row
        /// index to find the leg.
        /// </summary>
        private int firstRowIndex;
        /// <summary>
        /// End of the visible window. FillDataMerge paints lastRowIndex − firstRowIndex rows.
        /// </summary>
        private int lastRowIndex;
        /// <summary>
        /// Column of the last clicked cell. HideControl uses it to know which field the open editor
        /// belongs to, and ComMenu_SelectedItemChanged uses it to tell the volatility menu (13)
        /// from the rate menu (15).
        /// </summary>
        private int curColIndex;
        /// <summary>
        /// Table height in pixels. It starts from a DPI-scaled 210, is recomputed from perHeight on
        /// resize, and is moved by dragging the splitter in OnMouseMove.
        /// </summary>
        private int tableHeight;
        /// <summary>
        /// Row order of the table, by leg id. The total row's id is kept as the last entry, and new
        /// legs are inserted just before it, at Count − 1.
        /// </summary>
        private List<string> optionInfoIdList;
        /// <summary>
        /// Leg id to leg data, including the total row. Every id in optionInfoIdList is expected to
        /// be a key here, because many loops index it without a ContainsKey check.
        /// </summary>
        private Dictionary<string, OptionInfo> optionInfoDict;
        /// <summary>
        /// Message ids of requests still waiting for a reply. The packet handler ignores replies
        /// whose id is not listed and removes each id it handles, so a reply is processed once.
        /// </summary>
        private List<int> requestIdList;
        /// <summary>
        /// Indicator codes sent with every quote request and query; GetValue then picks the one it
        /// was asked for out of the returned pairs.
        /// </summary>
        private List<string> indCodeList;
        /// <summary>
        /// The total row. It is created once in the constructor, marked IsSum, and re-added at the
        /// end whenever the row list is rebuilt. Its result cells are filled from statisticInfo
        /// rather than from its own fields.
        /// </summary>
        private OptionInfo sumInfo;
        /// <summary>
        /// Indicator codes looked up by GetValue in the host's quote data. The five are requested
        /// together through indCodeList and told apart only by these names.
        /// </summary>
        public const string NewPrice = "100000000015190";
        public const string Buy_One = "100000000015196";
        public const string Sell_One = "100000000015216";
        public const string Hide_Rate = "100000000018455";
        public const string History_Rate = "100000000018137";
        /// <summary>
        /// Template this panel was opened with or last saved to; null for a strategy not yet saved.
        /// It decides the load path in IniTableData and whether SaveTemplate asks for a name.
        /// </summary>
        private OptionTemplate optionTemplate;
        /// <summary>
        /// Exchange contracts for each underlying and start date. The outer key is the selector's
        /// Name plus yyyy-MM-dd; the inner key is built in TradeContract from type, exercise style,
        /// strike, expiry and multiplier. UpdateDisplayName builds the same inner key to recognize
        /// exchange contracts, so both builders must stay in step.
        /// </summary>
        private Dictionary<string, Dictionary<string, OptionInfo>> tradeContractDict;
        /// <summary>
        /// Leg id → column index → validation message. FillDataMerge paints error cells from it for
        /// columns 9, 10, 11, 12, 14 and 18; MergeContract and Selected clear it.
        /// </summary>
        private Dictionary<string, Dictionary<int, string>> errorDict;
        /// <summary>
        /// Last start date seen, so DateTimeChart_ValueChanged marks the strategy modified only
        /// when the date really changes.
        /// </summary>
        private DateTime curStartDateTime;
        /// <summary>
        /// Text of the last underlying price accepted by SetValue; a later, different, non-initial
        /// price marks the strategy modified.
        /// </summary>
        private string curPrice;
        /// <summary>
        /// Layout rectangles computed in OnSizeChanged and SetClient; DrawBackground paints the
        /// header labels, fills and separator lines into them.
        /// </summary>
        private Rectangle targetRect = default(Rectangle);
        private Rectangle priceRect = default(Rectangle);
        private Rectangle dateRect = default(Rectangle);
        private Rectangle optionStringRect = default(Rectangle);
        private Rectangle optionRect = default(Rectangle);
        private Rectangle paremRect = default(Rectangle);
        private Rectangle caclRect = default(Rectangle);
        /// <summary>
        /// Horizontal gap in pixels between header labels and their widgets in OnSizeChanged.
        /// </summary>
        private int padding = 6;
        /// <summary>
        /// List index of the leg whose cell was last clicked; −1 until the first click, and
        /// HideControl does nothing while it is negative.
        /// </summary>
        private int curRowIndex = -1;
        /// <summary>
        /// Menu items for the volatility-source column, by fixed position: 0 implied, 1 historical,
        /// 2 custom. Save stores the Data of items 0 and 1 in the template, and
        /// UpdateWaveRateItemList refreshes them for the clicked leg.
        /// </summary>
        private List<Item> waveItemList = new List<Item>();
        /// <summary>
        /// Menu items for the rate-source column. IniInterestRate fills it with eight Shibor tenors
        /// in a fixed order followed by a custom entry; SetInterestRate and Selected find a leg's
        /// rate by matching ItemText.
        /// </summary>
        private List<Item> interstItemList = new List<Item>();
        /// <summary>
        /// Unsaved-change flag. Most edits set it and a successful save clears it. SaveTemplate,
        /// Calc and CloseBeforeJudgeIsSave check it to decide whether identical legs must be merged
        /// first.
        /// </summary>
        private bool isModify = false;
        /// <summary>
        /// Set to false by each RequestQuoteData and to true when UpdateQuoteData handles the first
        /// data after it. While it is false, UpdateTargetPrice asks for quotes again outside its
        /// morning window.
        /// </summary>
        private bool isRecived = false;
        /// <summary>
        /// Inner code of the underlying last handled by ComChart_SelectedItemChanged. It starts at
        /// 0, so the first selection there always counts as a change.
        /// </summary>
        private int curId = 0;
        /// <summary>
        /// True until SetClient first runs with a positive height and sizes the table from
        /// perHeight.
        /// </summary>
        private bool isFirst = true;
        /// <summary>
        /// Table height as a share of the panel height, so resizing keeps the same split. Dragging
        /// the splitter updates it; the starting 0.2 gives 120 pixels on a 600-pixel panel.
        /// </summary>
        private float perHeight = 0.2f;
        private bool isNew = true;
        /// <summary>
        /// Set when opening a template, so the first price UpdateTargetPrice fetches does not
        /// overwrite the price saved in the template.
        /// </summary>
        private bool isTemplateFirst = false;
        /// <summary>
        /// Lets the first OptionContract reply build the table for a template even when that
        /// request carried the date-change flag, which otherwise stops the reply from calling
        /// IniTableData.
        /// </summary>
        private bool isFirstOpenTemplate = false;
        /// <summary>
        /// State of the price box: −1 before any quote arrived; 0 while text changes should not
        /// mark the strategy modified; 1 afterwards. UpdateQuoteData moves −1 to 0 and later to 1.
        /// Showing the text box or pressing refresh sets 1, and IniTableData sets 0 for a template
        /// with a past date.
        /// </summary>
        private int priceUpdate = -1;

        /// <summary>
        /// Order matters: the total row is registered first so every later insert can go before it,
        /// and IniParamter must run before the template branch reads comChart, dateTimeChart and
        /// price_numericUpDown.
        /// </summary>
        public OptionCalcStrategy(Control con, OptionTemplate template)
        {
            optionTemplate = template;
            indCodeList = new List<string>{NewPrice,Buy_One,Sell_One,Hide_Rate,History_Rate};
            errorDict = new Dictionary<string, Dictionary<int, string>>();
            tradeContractDict = new Dictionary<string, Dictionary<string, OptionInfo>>();
            optionInfoIdList = new List<string>();
            optionInfoDict = new Dictionary<string, OptionInfo>();
            requestIdList = new List<int>();
            sumInfo = CreateOptionInfo();
            sumInfo.IsSum = true;
            sumInfo.Id = Guid.NewGuid().ToString();
            optionInfoIdList.Add(sumInfo.Id);
            optionInfoDict[sumInfo.Id] = sumInfo;

            ParentControl = con;
            // The DPI-scaled 210 holds only until SetClient first runs with a positive height and
            // sizes the table from perHeight.
            tableHeight = DPIHelper.Instance.GetDPIValue(210);
            IniParamter();
            IniMergeTable();
            
            // The numeric editor is added to the parent at zero size and hidden;
            // SetNumbericsUpDown gives it a place and size each time a cell is clicked.
            num = new MyTextBox();
            num.IsNumberControl = true;
            num.DecimalPlaces = 2;
            num.Size = new Size(0, 0);
            ParentControl.Controls.Add(num);
            num.Visible = false;
            // The date editor is also added to the parent hidden and is placed over the expiry
            // cell when that cell is clicked.
            dateTimeCon = new DateTimeControl();
            ParentControl.Controls.Add(dateTimeCon);
            dateTimeCon.Visible = false;
            statisticInfo = new OptionCalcInfoSum();
            // The analysis chart's mouse-down is routed to HideControl so a click on the chart
            // commits an open cell edit.
            optionAnysis = new OptionAnysis(con);
            Charts.Add(optionAnysis);
            optionAnysis.OnMouseDownEvent += OptionAnysis_OnMouseDownEvent;

            // Replies to every request arrive through this shared ConnectManager event. The
            // handler filters them by message id and ChartID, and Dispose unsubscribes.
            ConnectManager.CreateInstance().DataPacketReceived += OptionCalcStrategy_DataPacketReceived;
            System.Timers.Timer DateTimer = new System.Timers.Timer(); 
            // Fires every 10 minutes (1000 × 60 × 10 ms). DateTimer_Elapsed hides the price
            // refresh button once the chosen start date is no longer today, for example after
            // midnight passes.
            DateTimer.Interval = 1000 * 60 * 10;
            DateTimer.Elapsed += new System.Timers.ElapsedEventHandler(DateTimer_Elapsed);
            DateTimer.Start();
            // Opening a template: both first-time flags are set, then the template's date and
            // underlying are applied to the widgets. The rows are built by IniTableData when an
            // OptionContract reply arrives; isFirstOpenTemplate lets that reply through.
            if (optionTemplate != null)
            {
                isTemplateFirst = true;
                isFirstOpenTemplate = true;
                // Seeds curPrice with the box's starting text, so a later SetValue with a
                // different price counts as a change.
                if (string.IsNullOrEmpty(curPrice)) curPrice = price_numericUpDown.Text;
                dateTimeChart.Value = optionTemplate.Date;
                // Selects the template's underlying by inner code; when no item matches, the first
                // underlying stays selected.
                foreach (Item item in comChart.ItemList)
                {
                    if (item.Id != optionTemplate.Id) continue;
                    comChart.SelectedItem = item;
                    break;
                }
                // Shows the price refresh button only when the template's date is today.
                IsShowRefreshButton();
            }
            else
            {
                // ReqeustOptionContract returns true only when contracts for this underlying and
                // date are already cached. Otherwise it sends a request, and IniTableData runs
                // later from the OptionContract reply.
                bool isReqeustOptionContract = ReqeustOptionContract();
                if (isReqeustOptionContract) IniTableData();
            }
        }

        private void DateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            
            // Dates are compared as yyyy-MM-dd strings, so the time of day is ignored. This
            // handler only ever hides the button; IsShowRefreshButton shows it again when the date
            // changes back to today.
            if (price_numericUpDown != null && price_numericUpDown.IsShowButton)
            {
                if (dateTimeChart != null)
                {
                    string calendar = dateTimeChart.Value.ToString("yyyy-MM-dd");
                    string now = DateTime.Now.ToString("yyyy-MM-dd");
                    if (calendar != now)
                    {
                        price_numericUpDown.IsShowButton = false;
                    }
                }
            }
        }
        /// <summary>
        /// Creates the header widgets, the volatility and Save As menus and their item lists, and
        /// wires their events. The table itself is built separately in IniMergeTable.
        /// </summary>
        private void IniParamter()
        {
            waveItemList = new List<Item>();
            // Data holds the percentage each source offers for the clicked leg. It starts at 0 and
            // is filled by UpdateWaveRateItemList or from a template's HideRate and WaveRate.
            // ComMenu_SelectedItemChanged dispatches on Name: hide, history or customer.
            Item item = new Item { Id = 0, Item_Type = Item.ItemType.Text, ItemText = "隐含",Name="hide",Data=0 };
            waveItemList.Add(item);
            item = new Item { Id = 0, Item_Type = Item.ItemType.Text, ItemText = "历史",Name="history" ,Data=0 };
            waveItemList.Add(item);
            item = new Item { Id = 0, Item_Type = Item.ItemType.Text, ItemText = "自定义", Name = "customer",Code="customer" };
            waveItemList.Add(item);

            // Empty until IniInterestRate fills it; SetInterestRate calls IniInterestRate when it
            // finds the list still empty.
            interstItemList = new List<Item>();
            comChart = new ComboxExChart(ParentControl);
            Charts.Add(comChart);
            comChart.BackImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", 150, new Point(0, 0), 210, 20);
            comChart.MouseHoverImage = comChart.BackImage;
            comChart.TextFont = FontHelper.GetCurrentFont(false, true, false);
            comChart.MouseClickImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", 150, new Point(210, 0), 210, 20);
            // Each item's Name is the code used in cache keys and requests, and its Id is the
            // inner code used for quotes. GetInnerCodeList sends every one of these Ids to the
            // host.
            comChart.ItemList = new List<Item>{
                new Item{ Item_Type = Item.ItemType.Text, ItemText = "510050.SH[50ETF]" ,Name="510050.SH",Id=1000009080},         
                new Item{ Item_Type = Item.ItemType.Text, ItemText = "510300.SH[300ETF]",Name="510300.SH",Id=1000009846},         
                new Item{ Item_Type = Item.ItemType.Text, ItemText = "159919.SZ[300ETF]",Name="159919.SZ",Id=1000009266},        
                new Item{ Item_Type = Item.ItemType.Text, ItemText = "000300.SH[沪深300]",Name="000300.SH",Id=1000157500},        
                new Item{ Item_Type = Item.ItemType.Text, ItemText = "000852.SH[中证1000]",Name="000852.SH",Id=1000363509},
                new Item{ Item_Type = Item.ItemType.Text, ItemText = "510500.SH[500ETF]",Name="510500.SH",Id=1000159136},         
                new Item{ Item_Type = Item.ItemType.Text, ItemText = "159915.SZ[创业板ETF]",Name="159915.SZ",Id=1000008604},         
                new Item{ Item_Type = Item.ItemType.Text, ItemText = "159922.SZ[500ETF]" ,Name="159922.SZ",Id=1000149707},         
                new Item{ Item_Type = Item.ItemType.Text, ItemText = "159901.SZ[100ETF]" ,Name="159901.SZ",Id=1000010178},
                new Item{ Item_Type = Item.ItemType.Text, ItemText = "000016.SH[上证50]" ,Name="000016.SH",Id=1000158550}
            };
            // Drop-down height is item count × the first item's ItemHeight + 3; for example, 10
            // items of height 20 give 203.
            comChart.MenuItemHeight = comChart.ItemList.Count * comChart.ItemList[0].ItemHeight+3;
            // First underlying is the default; the constructor's template branch may select
            // another one.
            comChart.SelectedItem = comChart.ItemList[0];
            comChart.SelectedItemChanged += ComChart_SelectedItemChanged;

            dateTimeChart = new DateTimeChart(ParentControl);
            dateTimeChart.Value = DateTime.Now;
            // curStartDateTime starts equal to the picker, so DateTimeChart_ValueChanged marks a
            // change only for a different date.
            curStartDateTime=dateTimeChart.Value;
            dateTimeChart.ValueChanged += DateTimeChart_ValueChanged;
            Charts.Add(dateTimeChart);

            price_numericUpDown = new TextBoxChart(ParentControl);
            // Non-negative, with up to three decimals. It starts at "0", which Calc and ShowMsg
            // treat as "no price" and reject.
            price_numericUpDown.IsNumber = true;
            price_numericUpDown.MinValue = 0f;
            price_numericUpDown.MaxValue = double.MaxValue;
            price_numericUpDown.DecimalPlaces = 3;
            price_numericUpDown.IsContainNegative = false;
            price_numericUpDown.IsContainPoint = true;
            price_numericUpDown.TipInfo = "标的价格需大于0";
            price_numericUpDown.Text = "0";

            price_numericUpDown.Button_Image= ImageIconManager.Refresh_Image;
            price_numericUpDown.ButtonClick += NumericUpDown_ButtonClick;
            price_numericUpDown.NumberValueChanged += Price_numericUpDown_NumberValueChanged;
            price_numericUpDown.TextBoxVisibled += Price_numericUpDown_TextBoxVisibled;
            // Visible at first because the picker starts on today; IsShowRefreshButton and
            // DateTimer_Elapsed change it later.
            price_numericUpDown.IsShowButton = true;
            Charts.Add(price_numericUpDown);
            
            // Both button faces come from one sprite: the part at x 80 is used for pressed and
            // hover, the part at x 0 for the normal face.
            Image backDown = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", DPIHelper.Instance.GetDPIValue(112), new Point(80, 0), 80, 22);
            Image backUp = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", DPIHelper.Instance.GetDPIValue(112), new Point(0, 0), 80, 22);
            btnChart = new ButtonExChart(ParentControl);
            btnChart.Caption = "选择交易所期权";btnChart.ID = "select";
            btnChart.BackImage = backUp;btnChart.MouseClickImage = backDown;btnChart.MouseHoverImage = backDown;
            // BtnChart_ButtonClick tells the select, save and calculate buttons apart by their ID
            // strings set here.
            btnChart.ButtonClick += BtnChart_ButtonClick;
            Charts.Add(btnChart);

            // Shared menu for columns 13 and 15; SetOperater replaces its items and size each time
            // it opens.
            comMenu = new DropContextMenu();
            comMenu.IconBackground = BrushManager.Brush_222_222_222;
            comMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            comMenu.SelectedItemChanged += ComMenu_SelectedItemChanged;

            // btnAdd is wired through MouseUp to BtnAdd_MouseUp, which commits any open edit and
            // then calls AddNew.
            btnAdd = new ButtonExChart(ParentControl);
            btnAdd.Caption = "+添加期权";btnAdd.ID = "add";
            btnAdd.BackImage = ImageIconManager.Statcal_Btn_Image;
            btnAdd.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            btnAdd.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            btnAdd.MouseUp += BtnAdd_MouseUp;
            Charts.Add(btnAdd);
            
            // The save button has a drop arrow of DropIconWidth; BtnChart_ButtonClick sends clicks
            // on the arrow to the Save As menu and clicks on the body to SaveTemplate.
            btnSave = new ButtonExChart(ParentControl);
            btnSave.Caption = "保存策略";btnSave.ID = "save";
            btnSave.BackImage = ImageIconManager.Drop_Button_Image;
            btnSave.MouseClickImage = ImageIconManager.Drop_Button_Click_Image;
            btnSave.MouseHoverImage = ImageIconManager.Drop_Button_Click_Image;
            btnSave.DropIconWidth = DPIHelper.Instance.GetDPIValue(15);
            btnSave.ButtonClick += BtnChart_ButtonClick;
            Charts.Add(btnSave);
            
            // Reuses btnAdd's images, and uses the pressed image as the disabled look shown while
            // a calculation is pending.
            btnCacl = new ButtonExChart(ParentControl);
            btnCacl.Caption = "计算";btnCacl.ID = "cacl";
            btnCacl.BackImage = btnAdd.BackImage;
            btnCacl.MouseClickImage = btnAdd.MouseClickImage;
            btnCacl.MouseHoverImage = btnAdd.MouseHoverImage;
            btnCacl.DisabledImage = btnAdd.MouseClickImage;
            btnCacl.ButtonClick += BtnChart_ButtonClick;
            Charts.Add(btnCacl);

            // The Id "save" set here identifies this menu; its only item starts Save As.
            save_expand_menu = new DropContextMenu();
            save_expand_menu.Id = "save";
            save_expand_menu.IconBackground = BrushManager.Brush_222_222_222;
            save_expand_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            save_expand_menu.SelectedItemChanged += Save_expand_menu_SelectedItemChanged;

            List<Item> saveList = new List<Item>(); 
            Item saveItem = new Item { Name="save",ItemText = "另存为策略", Item_Type = Item.ItemType.Text };
            saveList.Add(saveItem);
            // Height is one row of item's ItemHeight (item is the last volatility item built
            // above) plus 3, for the single Save As entry.
            int saveHegith = saveList.Count * item.ItemHeight + 3;
            int saveWidth = DPIHelper.Instance.GetDPIValue(80);
            save_expand_menu.IconWidth = 0;
            save_expand_menu.Size = new Size(saveWidth, saveHegith);
            save_expand_menu.ItemList = saveList;
        }
        
        /// <summary>
        /// Defines the table's 29 columns and the merged headers above them. The cell indexes used
        /// throughout the class follow the order of the AddColumn calls here: 0 delete, 1 hidden
        /// id, 2 number, 3–18 inputs, 19 contract, 20–28 results.
        /// </summary>
        private void IniMergeTable()
        {
            tableChart = new TableChart(ParentControl);
            // Options for the table's look and input: alternating row shading, cell borders,
            // single-row selection, a frozen-column line, fixed column order and height, and
            // editable widths except for frozen columns.
            tableChart.Property.IsDistinguishOddRow = true;
            tableChart.Property.IsAllowSelectedColumn = true;
            tableChart.Property.IsDrawCellBorder = true;
            tableChart.Property.IsDrawBoder = true;
            tableChart.Property.IsMultiSelectRows = false;
            tableChart.Property.IsHasFrozenLine = true;
            tableChart.Property.IsAllowDropColumn = false;
            tableChart.Property.IsAllowEditColumnWidth = true;
           
            tableChart.Property.IsHasNullDefaultValue = true;
            tableChart.Property.IsAllowEditFrozenColumnWidth = false;
            tableChart.Property.IsHideParamter = true;
            tableChart.Property.HeadMinHeight = 0;
            tableChart.Property.IsAllowSetCellBackBrush = true;
            tableChart.IsStartLeftRightKeyDown = false;
            tableChart.Property.IsAllowEditColumnHeight = false;
            tableChart.Property.RowHeight = DPIHelper.Instance.GetDPIValue(26);
            FunctionHelper.ColumnCount = 50;
            #region 第一层表头
            // Two header levels: each MergeColumn puts one caption over one or two real columns,
            // so paired columns such as Buy and Sell share a single caption.
            tableChart.Property.IsMutiHead = true;
            tableChart.Property.MergeColumnHeight = DPIHelper.Instance.GetDPIValue(21);
            tableChart.Property.MergeColumnList = new List<MergeColumn>();

            int menuWidth = DPIHelper.Instance.GetDPIValue(40);
            int buttonWidth = DPIHelper.Instance.GetDPIValue(60);
            int numWidth = DPIHelper.Instance.GetDPIValue(79);
            int border = DPIHelper.Instance.GetDPIValue(120);

            MergeColumn mergeColumn = new MergeColumn { Header = "删除", MergeColumnCount = 1, 
                StartColumnIndex = 0, EndColumnIndex = 0
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Column 0 is the delete button. Here IndicatorId is negative for input columns and 1
            // to 10 for the result columns from 19 onward.
            CyviRa deleteColumn = tableChart.AddColumn("删除", null, true, ColumnMode.ButtonColumn, false, -1,true);
            deleteColumn.Width = DPIHelper.Instance.GetDPIValue(40);
            deleteColumn.Image = ImageIconManager.Tree_Delete_Focus_Image;
            deleteColumn.ClickImage = ImageIconManager.Tree_Delete_Focus_Image;
            deleteColumn.HoverImage = ImageIconManager.Tree_Delete_Focus_Image;
            deleteColumn.SelectedImage = ImageIconManager.Tree_Delete_Focus_Image;
            deleteColumn.IsAllowSetCellBackBrush = true;
            deleteColumn.ShowParam = false;
            deleteColumn.IndicatorId = -11;
            frozenColumnCount++;
            
            mergeColumn = new MergeColumn { Header = "序号", MergeColumnCount = 2, 
                StartColumnIndex = 1, EndColumnIndex = 3 
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Column 1 has zero width and holds the leg id, which FillDataMerge writes into it.
            CyviRa codeColumn = tableChart.AddColumn("code", null, true, ColumnMode.TextColumn, false, -1, true);
            codeColumn.Width = 0;
            codeColumn.IsAllowSetCellBackBrush = true;
            codeColumn.ShowParam = false;
            frozenColumnCount++;

            // Column 2 shows the 1-based row number; FillDataMerge leaves it blank for the total
            // row.
            CyviRa indexColumn = tableChart.AddColumn("序号", null, true, ColumnMode.NumberColumn, false, -1,true);
            indexColumn.Width = DPIHelper.Instance.GetDPIValue(40);
            indexColumn.ShowParam = false;
            frozenColumnCount++;

            mergeColumn = new MergeColumn { Header = "买/卖", MergeColumnCount = 2, StartColumnIndex = 3, EndColumnIndex = 5 };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Columns 3 and 4 are the Buy and Sell halves of one toggle. TableChart_TableMouseUp
            // sets the side from the half clicked, and FillDataMerge highlights the active half.
            CyviRa buySellColumn = tableChart.AddColumn("买/卖", null, false, ColumnMode.MoreButtonBorderColumn,false,-1,true);
            buySellColumn.ShowParam = false;
            buySellColumn.Width = DPIHelper.Instance.GetDPIValue(20);
            buySellColumn.DataType = DataType.StringType;
            buySellColumn.IsAllowSetCellBackBrush = true;
            buySellColumn.IndicatorId = -1;
            frozenColumnCount++;

            buySellColumn = tableChart.AddColumn("买/卖", null, false, ColumnMode.MoreButtonBorderColumn, false, -1,true);
            buySellColumn.ShowParam = false;
            buySellColumn.Width = DPIHelper.Instance.GetDPIValue(20);
            buySellColumn.IsAllowSetCellBackBrush = true;
            buySellColumn.DataType = DataType.StringType;
            buySellColumn.IndicatorId = -11;
            frozenColumnCount++;

            mergeColumn = new MergeColumn { Header = "认购/认沽", MergeColumnCount = 2, StartColumnIndex = 5, EndColumnIndex = 7 };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Columns 5 and 6 are the call and put halves of one toggle, handled the same way as
            // Buy and Sell.
            CyviRa gouguColumn = tableChart.AddColumn("认购/认沽", null, false, ColumnMode.MoreButtonBorderColumn , false, -1,true);
            gouguColumn.ShowParam = false;
            gouguColumn.Width = menuWidth;
            gouguColumn.DataType = DataType.StringType;
            gouguColumn.IsAllowSetCellBackBrush = true;
            gouguColumn.IndicatorId = -2;
            frozenColumnCount++;

            gouguColumn = tableChart.AddColumn("认购/认沽", null, false, ColumnMode.MoreButtonBorderColumn, false, -1, true);
            gouguColumn.ShowParam = false;
            gouguColumn.Width = menuWidth;
            gouguColumn.DataType = DataType.StringType;
            gouguColumn.IsAllowSetCellBackBrush = true;
            gouguColumn.IndicatorId = -21;
            frozenColumnCount++;

            // Exercise-style header shows an info icon (IsShowMsg with MsgImage) next to its
            // caption.
            mergeColumn = new MergeColumn
            {
                Header = "行权方式",
                MergeColumnCount = 2,
                StartColumnIndex = 7,
                EndColumnIndex = 9,
                 IsShowMsg=true,
                 MsgImage=ImageIconManager.Info_Image
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Columns 7 and 8 pick European or American exercise; choosing American makes the
            // steps column (18) editable.
            CyviRa exerColumn = tableChart.AddColumn("行权方式", null, false, ColumnMode.MoreButtonBorderColumn, false, -1,true);
            exerColumn.ShowParam = false;
            exerColumn.Width = DPIHelper.Instance.GetDPIValue(46);
            exerColumn.DataType = DataType.StringType;
            exerColumn.IsAllowSetCellBackBrush = true;
            exerColumn.IndicatorId = -3;
            frozenColumnCount++;

            exerColumn = tableChart.AddColumn("行权方式", null, false, ColumnMode.MoreButtonBorderColumn, false, -1,true);
            exerColumn.ShowParam = false;
            exerColumn.Width = DPIHelper.Instance.GetDPIValue(46);
            exerColumn.DataType = DataType.StringType;
            exerColumn.IsAllowSetCellBackBrush = true;
            exerColumn.IndicatorId = -31;
            frozenColumnCount++;

            mergeColumn = new MergeColumn { Header = "执行价格", MergeColumnCount = 1, StartColumnIndex = 9, EndColumnIndex = 10 };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Column 9 is the strike price, edited with the shared numeric editor at three
            // decimals and checked to be above 0.
            CyviRa priceColumn = tableChart.AddColumn("执行价格", null, false, ColumnMode.MoreButtonBorderColumn,false,-1,true);
            priceColumn.ShowParam = false;
            priceColumn.Width = DPIHelper.Instance.GetDPIValue(90);
            priceColumn.DataType = DataType.StringType;
            priceColumn.IsAllowSetCellBackBrush = true;
            priceColumn.IndicatorId = -4;
            frozenColumnCount++;

            mergeColumn = new MergeColumn
            {
                Header = "到期日期",
                MergeColumnCount = 1,
                StartColumnIndex = 10,
                EndColumnIndex = 11
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Column 10 is the expiry date, edited with dateTimeCon; it must be after the start
            // date.
            CyviRa dateColumn = tableChart.AddColumn("到期日期", null, false,
                ColumnMode.MoreButtonBorderColumn ,false,-1,true);
            dateColumn.ShowParam = false;
            dateColumn.Width = DPIHelper.Instance.GetDPIValue(116);
            dateColumn.DataType = DataType.DateType;
            dateColumn.IsAllowSetCellBackBrush = true;
            dateColumn.IndicatorId = -5;
            frozenColumnCount++;

            mergeColumn = new MergeColumn
            {
                Header = "手数|合约乘数",
                MergeColumnCount = 2,
                StartColumnIndex = 11,
                EndColumnIndex = 13
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Columns 11 and 12 are lots and contract multiplier, both edited as whole numbers and
            // checked to be above 0.
            CyviRa unitColumn = tableChart.AddColumn("手数|合约乘数", null, false, 
                ColumnMode.MoreButtonBorderColumn,false,-1,true);
            unitColumn.ShowParam = false;
            unitColumn.Width = DPIHelper.Instance.GetDPIValue(54);
            unitColumn.DataType = DataType.Int32Type;
            unitColumn.IsAllowSetCellBackBrush = true;
            unitColumn.IndicatorId = -6;
            frozenColumnCount++;

            unitColumn = tableChart.AddColumn("手数|合约乘数", null, false, 
                ColumnMode.MoreButtonBorderColumn, false, -1, true);
            unitColumn.ShowParam = false;
            unitColumn.Width = DPIHelper.Instance.GetDPIValue(60);
            unitColumn.DataType = DataType.Int32Type;
            unitColumn.IsAllowSetCellBackBrush = true;
            unitColumn.IndicatorId = -61;
            frozenColumnCount++;

            mergeColumn = new MergeColumn
            {
                Header = "波动率%",
                MergeColumnCount = 2,
                StartColumnIndex = 13,
                EndColumnIndex = 15
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Column 13 opens the volatility-source menu, and column 14 edits the value; a typed
            // value switches the leg to a custom source.
            CyviRa waveColumn = tableChart.AddColumn("波动率%", null, false, 
                ColumnMode.ComboxBorderColumn,false,-1,true);
            waveColumn.ShowParam = false;
            waveColumn.Width = buttonWidth;
            waveColumn.DataType = DataType.StringType;
            waveColumn.IsAllowSetCellBackBrush = true;
            waveColumn.IndicatorId = -7;
            frozenColumnCount++;

            waveColumn = tableChart.AddColumn("波动率%", null, false,
                 ColumnMode.MoreButtonBorderColumn,false,-1,true);
            waveColumn.ShowParam = false;
            waveColumn.Width = buttonWidth;
            waveColumn.DataType = DataType.Int32Type;
            waveColumn.IsAllowSetCellBackBrush = true;
            waveColumn.IndicatorId = -71;
            frozenColumnCount++;

            mergeColumn = new MergeColumn
            {
                Header = "利率%",
                MergeColumnCount = 2,
                StartColumnIndex = 15,
                EndColumnIndex = 17
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Column 15 opens the rate-source menu, and column 16 edits the rate, which must lie
            // in 0–100.
            CyviRa interestColumn= tableChart.AddColumn("利率%", null, false, 
                ColumnMode.ComboxBorderColumn,false,-1,true);
            interestColumn.ShowParam = false;
            interestColumn.Width = DPIHelper.Instance.GetDPIValue(86);
            interestColumn.DataType = DataType.StringType;
            interestColumn.IsAllowSetCellBackBrush = true;
            interestColumn.IndicatorId = -8;
            frozenColumnCount++;

            interestColumn = tableChart.AddColumn("利率%", null, false, ColumnMode.MoreButtonBorderColumn, false, -1, true);
            interestColumn.ShowParam = false;
            interestColumn.Width = buttonWidth;
            interestColumn.DataType = DataType.Int32Type;
            interestColumn.IsAllowSetCellBackBrush = true;
            interestColumn.IndicatorId = -81;
            frozenColumnCount++;

            mergeColumn = new MergeColumn
            {
                Header = "股息率%",
                MergeColumnCount = 1,
                StartColumnIndex = 17,
                EndColumnIndex = 18
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Column 17 is the dividend yield in percent, which must lie in 0–100.
            CyviRa stockColumn = tableChart.AddColumn("股息率%", null,false,
                ColumnMode.MoreButtonBorderColumn,false,-1,true);
            stockColumn.ShowParam = false;
            stockColumn.Width = buttonWidth;
            stockColumn.DataType = DataType.Int32Type;
            stockColumn.IsAllowSetCellBackBrush = true;
            stockColumn.IndicatorId = -9;
            frozenColumnCount++;

            mergeColumn = new MergeColumn
            {
                Header = "执行步数",
                MergeColumnCount = 1,
                StartColumnIndex = 18,
                EndColumnIndex = 19
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Column 18 is the step count, editable only for American exercise, where JudgeError
            // requires 100–1000.
            CyviRa stepColumn= tableChart.AddColumn("执行步数", null, false,
                ColumnMode.MoreButtonBorderColumn,false,-1,true);
            stepColumn.ShowParam = false;
            stepColumn.Width = buttonWidth;
            stepColumn.DataType = DataType.Int32Type;
            stepColumn.IsAllowSetCellBackBrush = true;
            stepColumn.IndicatorId = -10;
            frozenColumnCount++;

            mergeColumn = new MergeColumn
            {
                Header = "合约",
                MergeColumnCount = 1,
                StartColumnIndex = 19,
                EndColumnIndex = 20
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Column 19 is the first non-frozen column and shows the contract's display name, or
            // 合计 for the total row.
            CyviRa contractColumn= tableChart.AddColumn("合约", null, false, ColumnMode.TextColumn, false, -1, true);
            contractColumn.ShowParam = false;
            contractColumn.Width = DPIHelper.Instance.GetDPIValue(100);
            contractColumn.DataType = DataType.StringType;
            contractColumn.IndicatorId = 1;

            mergeColumn = new MergeColumn
            {
                Header = "市价(单个)",
                MergeColumnCount = 1,
                StartColumnIndex = 20,
                EndColumnIndex = 21
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Column 20 shows the market price of one contract, negative for a sell leg, or "--"
            // when none is known.
            CyviRa priceSingleColumn= tableChart.AddColumn("市价(单个)", null, false, ColumnMode.TextColumn, false, -1, true);
            priceSingleColumn.ShowParam = false;
            priceSingleColumn.Width = numWidth;
            priceSingleColumn.DataType = DataType.Int32Type;
            priceSingleColumn.IndicatorId = 2;

            mergeColumn = new MergeColumn
            {
                Header = "理论价格(总计)",
                MergeColumnCount = 1,
                StartColumnIndex = 21,
                EndColumnIndex = 22
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            // Columns 21–28 show the returned results (theory price total, single and percent,
            // then Delta, Gamma, Vega, Theta, Rho), each formatted N4 or shown as "--".
            CyviRa priceSumColumn= tableChart.AddColumn("理论价格(总计)", null, false, ColumnMode.TextColumn, false, -1, true);
            priceSumColumn.ShowParam = false;
            priceSumColumn.Width = border;
            priceSumColumn.DataType = DataType.Int32Type;
            priceSumColumn.IndicatorId = 3;

            mergeColumn = new MergeColumn
            {
                Header = "理论价格(单个)",
                MergeColumnCount = 1,
                StartColumnIndex = 22,
                EndColumnIndex = 23
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            CyviRa priceSignColumn= tableChart.AddColumn("理论价格(单个)", null, false, ColumnMode.TextColumn, false, -1, true);
            priceSignColumn.ShowParam = false;
            priceSignColumn.Width = border;
            priceSignColumn.DataType = DataType.Int32Type;
            priceSignColumn.IndicatorId = 4;

            mergeColumn = new MergeColumn
            {
                Header = "理论价%",
                MergeColumnCount = 1,
                StartColumnIndex = 23,
                EndColumnIndex = 24
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            CyviRa pricePerColumn= tableChart.AddColumn("理论价%", null, false, ColumnMode.TextColumn, false, -1, true);
            pricePerColumn.ShowParam = false;
            pricePerColumn.Width = numWidth;
            pricePerColumn.DataType = DataType.Int32Type;
            pricePerColumn.IndicatorId = 5;

            mergeColumn = new MergeColumn
            {
                Header = "Delta",
                MergeColumnCount = 1,
                StartColumnIndex = 24,
                EndColumnIndex = 25
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            CyviRa deltaColumn= tableChart.AddColumn("Delta", null, false, ColumnMode.TextColumn, false, -1, true);
            deltaColumn.ShowParam = false;
            deltaColumn.Width = numWidth;
            deltaColumn.DataType = DataType.Int32Type;
            deltaColumn.IndicatorId = 6;

            mergeColumn = new MergeColumn
            {
                Header = "Gamma",
                MergeColumnCount = 1,
                StartColumnIndex = 25,
                EndColumnIndex = 26
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            CyviRa gammaColumn= tableChart.AddColumn("Gamma", null, false, ColumnMode.TextColumn, false, -1, true);
            gammaColumn.ShowParam = false;
            gammaColumn.Width = numWidth;
            gammaColumn.DataType = DataType.Int32Type;
            gammaColumn.IndicatorId = 7;

            mergeColumn = new MergeColumn
            {
                Header = "Vega",
                MergeColumnCount = 1,
                StartColumnIndex = 26,
                EndColumnIndex = 27
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            CyviRa vegaColumn= tableChart.AddColumn("Vega", null, false, ColumnMode.TextColumn, false, -1, true);
            vegaColumn.ShowParam = false;
            vegaColumn.Width = numWidth;
            vegaColumn.DataType = DataType.Int32Type;
            vegaColumn.IndicatorId = 8;

            mergeColumn = new MergeColumn
            {
                Header = "Theta",
                MergeColumnCount = 1,
                StartColumnIndex = 27,
                EndColumnIndex = 28
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            CyviRa thetaColumn= tableChart.AddColumn("Theta", null, false, ColumnMode.TextColumn, false, -1, true);
            thetaColumn.ShowParam = false;
            thetaColumn.Width = numWidth;
            thetaColumn.DataType = DataType.Int32Type;
            thetaColumn.IndicatorId = 9;

            mergeColumn = new MergeColumn
            {
                Header = "Rho",
                MergeColumnCount = 1,
                StartColumnIndex = 28,
                EndColumnIndex = 29
            };
            tableChart.Property.MergeColumnList.Add(mergeColumn);

            CyviRa rhoColumn= tableChart.AddColumn("Rho", null, false, ColumnMode.TextColumn, false, -1, true);
            rhoColumn.ShowParam = false;
            rhoColumn.Width = 104;
            rhoColumn.DataType = DataType.Int32Type;
            rhoColumn.IndicatorId = 10;
            
            // The table is added to Charts after all columns exist, so it is set up fully before
            // it joins the panel's charts.
            Charts.Add(tableChart);
            #endregion
            
            // FillDataChanged supplies visible rows for painting; mouse, wheel and scroll events
            // all end an open cell edit through HideControl.
            tableChart.FillDataChanged += TableChart_FillDataChanged;
            tableChart.TableMouseDown += TableChart_TableMouseDown;
            tableChart.GuideMouseDown += TableChart_GuideMouseDown;
            tableChart.TableMouseUp += TableChart_TableMouseUp;
            tableChart.TableMouseWheel += TableChart_TableMouseWheel;
            tableChart.HScrollBarPositionChanged += TableChart_HScrollBarPositionChanged;
            tableChart.VScrollBarPositionChanged += TableChart_VScrollBarPositionChanged;
        }

        private void TableChart_VScrollBarPositionChanged(int pos)
        {
            // Scrolling moves cells out from under the floating editor, so the open edit is
            // committed first. (-1,-1) is outside every ClientRectangle, which starts at 0,0, so
            // any open editor is committed and hidden.
            HideControl(new Point(-1, -1));
        }

        private void TableChart_HScrollBarPositionChanged(int pos)
        {
            // Horizontal scrolling moves cells too, so the open edit is committed the same way as
            // for vertical scrolling.
            HideControl(new Point(-1, -1));
        }

        private void TableChart_TableMouseWheel(object sender, EventArgs e)
        {
            // Wheel scrolling also ends the open edit before the rows move.
            HideControl(new Point(-1, -1));
        }

        /// <summary>
        /// Save As: merges identical legs if anything changed, validates, asks for a new name, then
        /// gives TemplateChanged a fresh template with a new id. optionTemplate itself is not
        /// replaced, so a later plain save still writes to the template that was open.
        /// </summary>
        private void Save_expand_menu_SelectedItemChanged(Item item)
        {
            try
            {
                bool isCloseBefore = false;
                // Merging happens before validation, so error messages refer to the merged rows
                // that will be saved.
                if (isModify)
                {
                    MergeContract(false);
                    isCloseBefore = true;
                }
                string errorInfo = "";
                // On a validation error the table is repainted so the red error cells show, and
                // nothing is saved.
                if (ShowMsg(out errorInfo))
                {
                    ShowErrorInfo(errorInfo);
                    FillDataMerge();
                    isCloseBefore = false;
                    return;
                }
                if (isCloseBefore)
                {
                    // After a merge the table is repainted so the merged rows show before the name
                    // dialog opens.
                    FillDataMerge();
                }
                SaveForm frm = new SaveForm();
                frm.Text = "另存为策略";
                frm.IsSaveAs = true;
                frm.IsRepeatName += SaveForm_IsRepeatName;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    OptionTemplate template = new OptionTemplate();
                    template.TemplateId = Guid.NewGuid().ToString();
                    template.Name = frm.ModelName;
                    // The new template records the underlying's inner code, the date-only start
                    // date and the current box price along with the legs.
                    template.Id = comChart.SelectedItem.Id;
                    template.Date = GetStateDate();
                    template.Price = Convert.ToDouble(price_numericUpDown.Text);
                    List<OptionInfo> infoList = new List<OptionInfo>();
                    // Only real legs are stored; the total row is rebuilt on load, so it is left
                    // out.
                    foreach (OptionInfo info in optionInfoDict.Values)
                    {
                        if (info.IsSum) continue;
                        infoList.Add(info);
                    }
                    template.InfoList = infoList;
                    bool isOk=false;
                    if (TemplateChanged != null)
                    {
                        // Only a true result clears isModify and shows the success message; on
                        // false the strategy stays marked unsaved.
                        isOk = TemplateChanged(template,true);
                        if (isOk)
                        {
                            ModuleStatical.Instance.OptionCalcBuringPoint(OptionCalcModuleType.SaveAs, template.TemplateId);
                            isModify = false;
                            ShowErrorInfo("保存成功！");
                            frm.IsRepeatName -= SaveForm_IsRepeatName;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("期权计算器：" + e.Message + e.StackTrace);
            }
        }

        private void TableChart_GuideMouseDown(Point location)
        {
            // Clicks on the guide area commit an open cell edit at that point.
            HideControl(location);
        }

        /// <summary>
        /// Main cell click handler: commits any open editor, maps the visible row to a leg, then
        /// either toggles a field or opens an editor, depending on the column.
        /// </summary>
        private void TableChart_TableMouseUp(MouseEventArgs e, int colIndex, int rowIndex, bool isSwap)
        {
            try
            {
                // Must run before curColIndex and curRowIndex are overwritten below, because
                // HideControl writes the pending edit to the cell the editor was opened for.
                HideControl(e.Location);
                // Clicks lower than the bottom of the second-to-last visible row's first cell (the
                // only row when just one is visible) are ignored, and the stored indexes stay as
                // they were.
                if (rowList.Count > 0)
                {
                    int count = rowList.Count == 1 ? 0 : rowList.Count - 2;
                    Rectangle rc = rowList[count].CellList[0].TextRect;
                    if (e.Location.Y > rc.Bottom) return;
                }
                curColIndex = colIndex;
                // Maps the visible row to the list; for example, firstRowIndex 5 and rowIndex 2
                // give optionInfoIdList[7].
                curRowIndex = firstRowIndex + rowIndex;
                // A click in the header area (negative rowIndex) stops here.
                if (rowIndex < 0) return;
                string id = optionInfoIdList[curRowIndex];
                OptionInfo curInfo = optionInfoDict[id];
                EllaDex cell = rowList[rowIndex].CellList[colIndex];
                Rectangle curRect = cell.TextRect;
                // The click must land inside the cell's text rectangle, and clicks on the total
                // row do nothing.
                if (!curRect.Contains(e.Location) ||
                    curInfo.IsSum) return;
                bool isFillData = false;
                switch (colIndex)
                {
                    // Column 0 deletes the leg after confirmation; FillDataMerge marks list row 0
                    // IsForbid, so the first leg cannot be deleted. The selection stays at the
                    // same index unless that was past the last real leg: with [a, b, c, sum],
                    // deleting c clamps curRowIndex 2 to 1, selecting b.
                    case 0:
                        if (cell.IsForbid || curInfo.IsSum) return;
                        DialogResult dialogResult = MessageHelper.MessageShow("提示", "是否确认删除成分？");
                        if (dialogResult == DialogResult.OK)
                        {
                            // The deleted leg's error messages go with it, so errorDict keeps no
                            // entries for ids that no longer exist.
                            if(errorDict.ContainsKey(id)) errorDict.Remove(id);
                            optionInfoIdList.Remove(id);
                            optionInfoDict.Remove(id);
                            if (curRowIndex > optionInfoIdList.Count - 2)
                                curRowIndex = optionInfoIdList.Count - 2;
                            SetDataSource();
                            tableChart.SelectedCodeList.Clear();
                            tableChart.SelectedCodeList.Add(optionInfoIdList[curRowIndex]);
                            isFillData = true;
                        }
                        break;
                    // Columns 3–8 are toggle halves: each click sets one field, marks the strategy
                    // modified and asks for a repaint of which half is highlighted.
                    case 3:
                        isFillData = true;
                        isModify = true;
                        curInfo.BuySellType = BuySell.Buy;
                        break;
                    case 4:
                        isFillData = true;
                        isModify = true;
                        curInfo.BuySellType = BuySell.Sell;
                        break;
                    case 5:
                        isFillData = true;
                        isModify = true;
                        curInfo.GouGuType = GouGu.Gou;
                        break;
                    case 6:
                        isFillData = true;
                        isModify = true;
                        curInfo.GouGuType = GouGu.Gu;
                        break;
                    // European exercise has no step count, so any step error on column 18 is
                    // cleared.
                    case 7:
                        isFillData = true;
                        isModify = true;
                        curInfo.ExerType = Exer.European;
                        Error(curInfo.Id, 18, "");
                        break;
                    // Switching to American flags the step cell at once when the current Step is
                    // out of range, so the user sees it before validating.
                    case 8:
                        isFillData = true;
                        isModify = true;
                        curInfo.ExerType = Exer.American;
                        if (curInfo.ExerType == Exer.American && 
                            (curInfo.Step < 1 || curInfo.Step > 1000)
                            )
                        {
                            Error(curInfo.Id, 18, "范围从1~1000，仅可为范围内的正整数");
                        }
                        break;
                    // Opens the shared editor for the strike: minimum 0, three decimals, decimal
                    // point allowed. HideControl writes the value back when the user clicks
                    // elsewhere.
                    case 9:
                        SetNumbericsUpDown(curRect, 0, double.MaxValue, 3,
                            curInfo.Price, true, false, 9);
                        break;
                    case 10:
                        // Shows the date editor over the cell, starting on the leg's expiry.
                        dateTimeCon.Value = curInfo.Date;
                        // The editor uses the (0,120,215) pen instead of the grey one when this
                        // leg already has an expiry error.
                        if (errorDict.ContainsKey(curInfo.Id) &&
                            errorDict[curInfo.Id].ContainsKey(10))
                        {
                            dateTimeCon.BorderPen = PenManager.Pen_0_120_215;
                        }
                        else
                        {
                            dateTimeCon.BorderPen=PenManager.Pen_171_171_171;
                        }
                        dateTimeCon.Location = new Point(curRect.Left + 3, curRect.Top + 2);
                        dateTimeCon.Size = new Size(curRect.Width - 1, curRect.Height - 3);
                        dateTimeCon.Visible = true;
                        break;
                    // Lots: whole numbers from 1 upward, no decimal point.
                    case 11:
                        SetNumbericsUpDown(curRect, 1, int.MaxValue, 0,
                            curInfo.ShouCount, false, false, 11);
                        break;
                    // Multiplier: whole numbers; a 0 typed here is accepted by the editor but
                    // flagged when committed.
                    case 12:
                        SetNumbericsUpDown(curRect, 0, int.MaxValue, 0,
                            curInfo.Unit, false, false, 12);
                        break;
                    // Refreshes the implied and historical values for this leg into waveItemList
                    // before opening the menu, so picking one copies a current value into the leg.
                    case 13:
                        UpdateWaveRateItemList(curInfo);
                        SetOperater(waveItemList, new Point(curRect.Left + 4, curRect.Bottom - 1), curRect.Width);
                        break;
                    // Edits the value of the active source: the custom value when the source is
                    // custom, otherwise the fetched value. HideControl switches the leg to custom
                    // only if the number actually changes.
                    case 14:
                        SetNumbericsUpDown(curRect, 0, double.MaxValue, 2,
                            (curInfo.WaveRateType== WaveRate.Customer?curInfo.WaveRateValue_Customer:curInfo.WaveRateValue),
                            true, false, 14);
                        break;
                    // Rate-source menu; items come from interstItemList, which IniInterestRate
                    // fills.
                    case 15:
                        SetOperater(interstItemList, new Point(curRect.Left + 4, curRect.Bottom - 1), curRect.Width);
                        break;
                    // Rate value: 0–100 with three decimals; as with volatility, a changed number
                    // switches the leg to a custom rate.
                    case 16:
                        SetNumbericsUpDown(curRect, 0, 100, 3,
                            (curInfo.InterestRateType == InterestRate.Customer ? curInfo.InterestRateValue_Customer : curInfo.InterestRateValue)
                            , true, false, 16);
                        break;
                    // Dividend yield: 0–100 with two decimals.
                    case 17:
                        SetNumbericsUpDown(curRect, 0, 100, 2,curInfo.StockRateLv, true, false, 17);
                        break;
                    // Steps are only editable for American exercise, as whole numbers from 100 to
                    // 1000; clicking the cell on a European leg does nothing.
                    case 18:
                        if (curInfo.ExerType == Exer.American)
                        {
                            SetNumbericsUpDown(curRect, 100, 1000, 0, curInfo.Step, false, false, 18);
                        }
                        break;
                }
                // Only toggles and deletion repaint here; editors repaint when HideControl commits
                // them.
                if (isFillData) FillDataMerge();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }
        private void TableChart_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            TableChart_GuideMouseDown(e.Location);
        }

        private void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            // The table calls this whenever its visible rows change; storing the rows and range
            // here is what lets FillDataMerge and the click handler map screen rows to legs.
            this.rowList = rowList;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
            FillDataMerge();
        }
        /// <summary>
        /// 当前日期是否为今日
        /// </summary>
        public bool IsQuote
        {
            get
            {
                if (dateTimeChart == null) return false;
                return dateTimeChart.Value.Year == DateTime.Now.Year &&
                    dateTimeChart.Value.Month == DateTime.Now.Month &&
                    dateTimeChart.Value.Day == DateTime.Now.Day;
            }
        }
        private void SetBaeInfo()
        {
            optionAnysis.Code = comChart.SelectedItem.Name;
            optionAnysis.ExcePrice = Convert.ToDouble(price_numericUpDown.Text);
            optionAnysis.StartDateTime = GetStateDate();
        }
        private OptionInfo CreateOptionInfo()
        {
            // Every result field starts at double.MinValue, the marker FillDataMerge shows as "--"
            // and Statistics and UpdateDisplayName treat as "no value".
            return new OptionInfo
            {
                Price_Single = double.MinValue,
                Price_Theory = double.MinValue,
                Price_Theory_Single = double.MinValue,
                Price_Theory_Sum = double.MinValue,
                Vega = double.MinValue,
                Gamma = double.MinValue,
                Theta = double.MinValue,
                Rho = double.MinValue,
                Delta = double.MinValue
            };
        }
        /// <summary>
        /// Rebuilds the row list from scratch: from the template's legs, or by picking one default
        /// contract. The finally block then calculates (template) or requests market data (no
        /// template), even if building failed.
        /// </summary>
        private void IniTableData()
        {
            try
            {
                // Starts again from only the total row, so repeated replies do not stack legs.
                optionInfoIdList.Clear(); optionInfoDict.Clear();
                optionInfoIdList.Add(sumInfo.Id);
                optionInfoDict[sumInfo.Id] = sumInfo;
                if (optionTemplate != null)
                {
                    // The template's saved implied and historical values go into the volatility
                    // menu items; a value of 0 leaves the item as it is.
                    if (waveItemList != null && waveItemList.Count > 0)
                    {
                        if (optionTemplate.HideRate != 0)
                            waveItemList[0].Data = optionTemplate.HideRate;
                        if (optionTemplate.WaveRate != 0)
                            waveItemList[1].Data = optionTemplate.WaveRate;
                    }
                    // A template without legs is given an empty list, so the loop below simply
                    // adds nothing.
                    if (optionTemplate.InfoList == null) optionTemplate.InfoList = new List<OptionInfo>();
                    List<OptionInfo> infoList = new List<OptionInfo>();
                    // Each template leg is copied with CopyBaseInfo into a fresh object with a new
                    // id, with lots defaulting to 1, and inserted before the total row.
                    foreach (OptionInfo info in optionTemplate.InfoList)
                    {
                        OptionInfo newInfo = CreateOptionInfo();
                        newInfo.CopyBaseInfo(info);
                        newInfo.Id = Guid.NewGuid().ToString();
                        if (newInfo.ShouCount == 0) newInfo.ShouCount = 1;

                        if (!info.IsSum) infoList.Add(newInfo);
                        optionInfoIdList.Insert(optionInfoIdList.Count - 1, newInfo.Id);
                        optionInfoDict[newInfo.Id] = newInfo;
                    }

                    // For a past date the template's price must not count as an edit, so
                    // priceUpdate 0 keeps Price_numericUpDown_NumberValueChanged from setting
                    // isModify.
                    if (!IsQuote) priceUpdate = 0;
                    SetValueForNumber set = new SetValueForNumber(SetValue);
                    // Invoke runs SetValue on ParentControl's thread; isIni true writes the
                    // template price without marking the strategy modified.
                    ParentControl.Invoke(set, optionTemplate.Price,true );
                    SetDataSource();
                    FillDataMerge();
                }
                else
                {
                    // Without a template, one default leg is chosen: among call contracts for this
                    // underlying and date, keep those with the nearest expiry, then take the
                    // strike closest to the underlying price.
                    OptionInfo bestInfo = null;
                    double price = 0;
                    // Price comes from the box or, if that reads 0, from the live NewPrice quote.
                    // If it is still 0, the closest strike is simply the lowest one.
                    double.TryParse(price_numericUpDown.Text, out price);
                    if (price == 0)
                    {
                        double newPrice = GetValue(NewPrice, comChart.SelectedItem.Id, comChart.SelectedItem.Name);
                        if (newPrice != double.MinValue) price = newPrice;
                    }
                    double beforePrice = double.MinValue;
                    double bedore_Date = double.MinValue;
                    DateTime startDate = dateTimeChart.Value;
                    string dateStr = comChart.SelectedItem.Name + StateDateString;
                    Dictionary<double, List<OptionInfo>> dateDict = new Dictionary<double, List<OptionInfo>>();
                    // Relies on TradeContract having filled the entry for this key; if it is
                    // missing the indexer throws, the catch logs it, and only the total row
                    // remains.
                    var codeDict = tradeContractDict[dateStr];
                    foreach (OptionInfo info in codeDict.Values)
                    {
                        if (info.GouGuType == GouGu.Gu) continue;
                        // Whole days from the start date to expiry; TimeSpan.Days drops the
                        // fraction, so 29.6 days counts as 29.
                        double min = (info.Date - startDate).Days;
                        // Keeps only the nearest expiry: for days 30, 58, 30, 12 the map holds 30,
                        // skips 58, appends the second 30, then drops 30 for 12.
                        if (bedore_Date == double.MinValue)
                        {
                            bedore_Date = min;
                            dateDict[bedore_Date] = new List<OptionInfo> { info };
                        }
                        else
                        {
                            if (min > bedore_Date) continue;
                            if (dateDict.ContainsKey(bedore_Date)&&min!=bedore_Date ) dateDict.Remove(bedore_Date);
                            bedore_Date = min;
                            if (dateDict.ContainsKey(bedore_Date))
                                dateDict[bedore_Date].Add(info);
                            else dateDict[bedore_Date] = new List<OptionInfo> { info };
                        }
                    }
                    // Closest strike wins and ties keep the first one found: for price 2.93 and
                    // strikes 2.85, 2.90, 3.00 the differences 0.08, 0.03, 0.07 pick 2.90.
                    foreach (double d in dateDict.Keys)
                    {
                        foreach (OptionInfo info in dateDict[d])
                        {
                            double abs = Math.Abs(price - info.Price);
                            if (beforePrice == double.MinValue)
                            {
                                beforePrice = abs;
                                bestInfo = info;
                            }
                            else
                            {
                                if (beforePrice > abs)
                                {
                                    beforePrice = abs;
                                    bestInfo = info;
                                }
                            }
                        }
                    }
                    // Clears the analysis chart before the new default leg is added.
                    optionAnysis.Clear();
                    if (bestInfo != null)
                    {
                        // The chosen contract is copied into a new leg with its own id, lots
                        // defaulting to 1, and gets its Shibor rate and volatility filled in.
                        OptionInfo newInfo = CreateOptionInfo();
                        newInfo.Copy(bestInfo);
                        newInfo.Id = Guid.NewGuid().ToString();
                        if (newInfo.ShouCount == 0) newInfo.ShouCount = 1;
                        optionInfoIdList.Insert(optionInfoIdList.Count - 1, newInfo.Id);
                        optionInfoDict[newInfo.Id] = newInfo;
                        SetInterestRate(newInfo);
                        UpdateWaveRate(newInfo);
                        SetDataSource();
                        FillDataMerge();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
            finally
            {
                // With a template the finally block runs Calc at once; otherwise it asks for live
                // quotes if the date is today, or for historical volatility and rates if not.
                if (optionTemplate != null)
                {
                    Calc();
                }
                else
                {
                    if (IsQuote)
                    {
                        RequestQuoteData();
                    }
                    else
                    {
                        ReqeustWaveRate();
                        ReqeustRate();
                    }
                }
            }
        }
        private void IsShowRefreshButton()
        {
            // The refresh button on the price box only makes sense for live quotes, so it is shown
            // just when the start date is today.
            DateTime curDate = dateTimeChart.Value;
            price_numericUpDown.IsShowButton = curDate.Year == DateTime.Now.Year &&
                curDate.Month == DateTime.Now.Month &&
                curDate.Day == DateTime.Now.Day;
        }
        private void Statistics()
        {
			// Totals are rebuilt from a fresh object on each call, so removed legs leave no trace
			// in them.
			statisticInfo = new OptionCalcInfoSum();
            foreach (string id in optionInfoIdList)
            {
                if (!optionInfoDict.ContainsKey(id)) continue;
                OptionInfo info = optionInfoDict[id];
                if (info.IsSum) continue;
                // Market price is summed only from legs that have one; the other fields are summed
                // for every real leg.
                if (info.Price_Single != double.MinValue)
                {
                    // A total still equal to double.MinValue takes the first value as it is, and
                    // later values are added; for example, Delta 0.5 and −0.3 give 0.2.
                    if (statisticInfo.Price_Single == double.MinValue) statisticInfo.Price_Single = info.Price_Single;
                    else statisticInfo.Price_Single = statisticInfo.Price_Single + info.Price_Single;
                }
                if (statisticInfo.Price_Theory_Sum == double.MinValue) statisticInfo.Price_Theory_Sum = info.Price_Theory_Sum;
                else statisticInfo.Price_Theory_Sum = statisticInfo.Price_Theory_Sum + info.Price_Theory_Sum;

                if (statisticInfo.Price_Theory_Single == double.MinValue) statisticInfo.Price_Theory_Single = info.Price_Theory_Single;
                else statisticInfo.Price_Theory_Single = statisticInfo.Price_Theory_Single + info.Price_Theory_Single;

                if (statisticInfo.Price_Theory == double.MinValue) statisticInfo.Price_Theory = info.Price_Theory;
                else statisticInfo.Price_Theory = statisticInfo.Price_Theory + info.Price_Theory;

                if (statisticInfo.Delta == double.MinValue) statisticInfo.Delta = info.Delta;
                else statisticInfo.Delta = statisticInfo.Delta + info.Delta;

                if (statisticInfo.Gamma == double.MinValue) statisticInfo.Gamma = info.Gamma;
                else statisticInfo.Gamma = statisticInfo.Gamma + info.Gamma;

                if (statisticInfo.Vega == double.MinValue) statisticInfo.Vega = info.Vega;
                else statisticInfo.Vega = statisticInfo.Vega + info.Vega;

                if (statisticInfo.Theta == double.MinValue) statisticInfo.Theta = info.Theta;
                else statisticInfo.Theta = statisticInfo.Theta + info.Theta;

                if (statisticInfo.Rho == double.MinValue) statisticInfo.Rho = info.Rho;
                else statisticInfo.Rho = statisticInfo.Rho + info.Rho;
                
            }
            // Repaints so the total row shows the new sums.
            FillDataMerge();
        }
        private void SetOperater(List<Item> itemList, Point location, int colWidth)
        {
            // Shows nothing for an empty or null list. Otherwise the height is count × the first
            // item's ItemHeight + 2, and the width is 4 pixels narrower than the column, so the
            // menu fits under the cell.
            if (itemList == null || itemList.Count == 0) return;
            int height = itemList.Count * itemList[0].ItemHeight + 2;
            comMenu.MenuItemHeight = height;
            comMenu.Size = new Size(colWidth-4, height);
            comMenu.ItemList = itemList;
            comMenu.Show(ParentControl, location, "");
        }
        private void SetNumbericsUpDown(Rectangle rect, double minValue,double maxValue,int decimalPlaces,double value,
            bool isContainPoint, bool isContainNegative, int index)
        {
            // Reconfigures the single shared editor for the clicked column: its range, decimals,
            // and whether a point or minus sign may be typed.
            num.MinValue = minValue;num.MaxValue = maxValue;num.DecimalPlaces = decimalPlaces;
            num.IsContainNegative = isContainNegative;
            num.IsContainPoint = isContainPoint;
            // Per-column left offsets line the editor up with each column's cell button layout.
            switch (index)
            {
                case 9:
                case 17:
                case 18:
                    num.Location = new Point(rect.Left + 3, rect.Top + 3);
                    break;
                case 11:
                    num.Location = new Point(rect.Left + 5, rect.Top + 3);
                    break;
                case 12:
                case 14:
                case 16:
                    num.Location = new Point(rect.Left + 1, rect.Top + 3);
                    break;
            }
            
            // Inset 6 pixels narrower and 8 shorter than the cell, so the cell border stays
            // visible around the editor.
            num.Size = new Size(rect.Width - 6, rect.Height - 8);
            // The N format adds group separators, so 12345.5 with two decimals shows as 12,345.50
            // in the en-US culture; double.TryParse in HideControl accepts thousands separators,
            // so the text reads back.
            num.TextBox.Text = value.ToString("N" + decimalPlaces);
            // The caret goes to the start for a zero value and to the end otherwise.
            num.TextBox.SelectionStart = value == 0 ? 0 : num.TextBox.TextLength;
            num.Visible = true;

        }

        private void SetDataSource()
        {
            // Gives the table the id list, and changes its row count only when it differs. Called
            // after every add, delete, merge or reload.
            tableChart.CodeList = optionInfoIdList;
            if (tableChart.RowCount != optionInfoIdList.Count) tableChart.RowCount = optionInfoIdList.Count;
            
        }
        private void FillDataMerge()
        {
            try
            {
                // Paints only the visible window: rowList[i] shows optionInfoIdList[firstRowIndex
                // + i], stopping at the end of either list.
                int visRows = lastRowIndex - firstRowIndex;
                int firstRow = firstRowIndex;
                for (int i = 0; i < visRows; i++)
                {
                    if (firstRow >= optionInfoIdList.Count || i > rowList.Count - 1)
                    {
                        break;
                    }
                    string id = optionInfoIdList[firstRow];
                    if (!optionInfoDict.ContainsKey(id)) continue;
                    OptionInfo info = optionInfoDict[id];
                    Dictionary<int, string> eDict = errorDict.ContainsKey(info.Id) ? errorDict[info.Id] : null;
                    bool isSum = info.IsSum;
                    rowList[i].CellList[0].IsSum = isSum;
                    // The first leg in the list has its delete button disabled, which
                    // TableChart_TableMouseUp checks through IsForbid.
                    rowList[i].CellList[0].IsForbid = firstRow == 0;
                    rowList[i].CellList[1].CellValue = id;
                    // Row numbers are 1-based: list index 0 shows "1".
                    rowList[i].CellList[2].CellValue = isSum ? "" : (firstRow + 1).ToString();
                    rowList[i].CellList[3].CellValue = "买";
                    rowList[i].CellList[3].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Right;
                    // The active side is filled red (222,0,0) for Buy and green (21,127,0) for
                    // Sell; the inactive half stays near white.
                    rowList[i].CellList[3].CellButtonBorderBackground = info.BuySellType == BuySell.Buy ? BrushManager.Brush_222_0_0 : BrushManager.Brush_253_253_253;
                    rowList[i].CellList[3].FontBrush = info.BuySellType == BuySell.Buy ? tableChart.Style.RowSelectedFontBrush : tableChart.Style.RowFontBrush;
                    rowList[i].CellList[4].CellValue = "卖";
                    rowList[i].CellList[4].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Left;
                    rowList[i].CellList[4].CellButtonBorderBackground = info.BuySellType == BuySell.Sell ? BrushManager.Brush_21_127_0 : BrushManager.Brush_253_253_253;
                    rowList[i].CellList[4].FontBrush = info.BuySellType == BuySell.Sell ? tableChart.Style.RowSelectedFontBrush : tableChart.Style.RowFontBrush;
                    rowList[i].CellList[5].CellValue = "认购";
                    rowList[i].CellList[5].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Right;
                    // Call/put and European/American halves use one highlight color (245,98,1) for
                    // the active choice.
                    rowList[i].CellList[5].CellButtonBorderBackground = info.GouGuType == GouGu.Gou ? BrushManager.Brush_245_98_1 : BrushManager.Brush_253_253_253;
                    rowList[i].CellList[5].FontBrush = info.GouGuType == GouGu.Gou ? tableChart.Style.RowSelectedFontBrush : tableChart.Style.RowFontBrush;
                    rowList[i].CellList[6].CellValue = "认沽";
                    rowList[i].CellList[6].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Left;
                    rowList[i].CellList[6].CellButtonBorderBackground = info.GouGuType == GouGu.Gu ? BrushManager.Brush_245_98_1 : BrushManager.Brush_253_253_253;
                    rowList[i].CellList[6].FontBrush = info.GouGuType == GouGu.Gu ? tableChart.Style.RowSelectedFontBrush : tableChart.Style.RowFontBrush;
                    rowList[i].CellList[7].CellValue = "欧式";
                    rowList[i].CellList[7].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Right;
                    rowList[i].CellList[7].CellButtonBorderBackground =info.ExerType == Exer.European ? BrushManager.Brush_245_98_1 : BrushManager.Brush_253_253_253;
                    rowList[i].CellList[7].FontBrush = info.ExerType == Exer.European ? tableChart.Style.RowSelectedFontBrush : tableChart.Style.RowFontBrush;
                    rowList[i].CellList[8].CellValue = "美式";
                    rowList[i].CellList[8].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Left;
                    rowList[i].CellList[8].CellButtonBorderBackground = info.ExerType == Exer.American ? BrushManager.Brush_245_98_1 : BrushManager.Brush_253_253_253;
                    rowList[i].CellList[8].FontBrush = info.ExerType == Exer.American ? tableChart.Style.RowSelectedFontBrush : tableChart.Style.RowFontBrush;
                    // Strike shows three decimals and expiry shows as yyyy-MM-dd.
                    rowList[i].CellList[9].CellValue = info.Price.ToString("N3");
                    rowList[i].CellList[9].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Center;
                    rowList[i].CellList[10].CellValue = info.Date.ToString("yyyy-MM-dd");
                    rowList[i].CellList[10].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Center;
                    rowList[i].CellList[11].CellValue = info.ShouCount.ToString("N0");
                    rowList[i].CellList[11].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Right;
                    rowList[i].CellList[12].CellValue = info.Unit.ToString("N0");
                    rowList[i].CellList[12].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Left;
                    // Source labels come from GetWaveRate and GetInterestRate; the value cells
                    // show the custom value when the source is custom and the fetched value
                    // otherwise.
                    rowList[i].CellList[13].CellValue = GetWaveRate(info.WaveRateType);
                    rowList[i].CellList[13].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Right;
                    rowList[i].CellList[14].CellValue = info.WaveRateType== WaveRate.Customer ? 
                        info.WaveRateValue_Customer.ToString("N2"): info.WaveRateValue.ToString("N2");
                    rowList[i].CellList[14].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Left;
                    rowList[i].CellList[15].CellValue = GetInterestRate(info.InterestRateType);
                    rowList[i].CellList[15].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Right;
                    rowList[i].CellList[16].CellValue = info.InterestRateType== InterestRate.Customer ? 
                        info.InterestRateValue_Customer.ToString("N3")
                        : info.InterestRateValue.ToString("N3");
                    rowList[i].CellList[16].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Left;
                    rowList[i].CellList[17].CellValue = info.StockRateLv.ToString("N2");
                    rowList[i].CellList[17].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Center;
                    // Steps show "-" for European legs and for an unset Step of int.MinValue.
                    rowList[i].CellList[18].CellValue = info.ExerType != Exer.European && info.Step != int.MinValue
                        ? info.Step.ToString("N0") : "-";
                    rowList[i].CellList[18].CellButtonAnthor = EllaDex.CellButtonBorderAnthor.Center;
                    // Error borders and messages are applied for the strike, expiry, lots,
                    // multiplier, volatility value and steps columns from this leg's errorDict
                    // entry.
                    SetRowError(rowList[i], eDict, 9);
                    SetRowError(rowList[i], eDict, 10);
                    SetRowError(rowList[i], eDict, 11);
                    SetRowError(rowList[i], eDict, 12);
                    SetRowError(rowList[i], eDict, 14);
                    SetRowError(rowList[i], eDict, 18);

                    // Input columns 3–18 share a pale yellow (255,255,204) background and no
                    // selection border. Columns 9–18 have their font and button background reset,
                    // since only the toggles use highlight colors.
                    for (int c = 3; c < 19; c++)
                    {
                        rowList[i].CellList[c].IsSum = isSum;
                        rowList[i].CellList[c].IsDrawSeletedCellBorder = false;
                        if (c!=18) rowList[i].CellList[c].IsDrawRightLine = false;
                        rowList[i].CellList[c].CellBackground = BrushManager.Brush_255_255_204;

                        if (c > 8)
                        {
                            rowList[i].CellList[c].FontBrush = tableChart.Style.RowFontBrush;
                            rowList[i].CellList[c].CellButtonBorderBackground = BrushManager.Brush_253_253_253;
                        }
                        
                    }
                    rowList[i].CellList[19].CellValue = isSum 
                        ?  "合计": info.DisplayName;
                    // double.MinValue shows as "--"; any other value is formatted to four
                    // decimals.
                    string price_single = info.Price_Single == double.MinValue ? "--" : info.Price_Single.ToString("N4");
                    string price_theory_sum = info.Price_Theory_Sum == double.MinValue ? "--" : info.Price_Theory_Sum.ToString("N4");
                    string price_theory_single = info.Price_Theory_Single == double.MinValue ? "--" : info.Price_Theory_Single.ToString("N4");
                    string price_theory = info.Price_Theory == double.MinValue ? "--" : info.Price_Theory.ToString("N4");
                    string delta = info.Delta == double.MinValue ? "--" : info.Delta.ToString("N4");
                    string gamma = info.Gamma == double.MinValue ? "--" : info.Gamma.ToString("N4");
                    string vega = info.Vega == double.MinValue ? "--" : info.Vega.ToString("N4");
                    string theta = info.Theta == double.MinValue ? "--" : info.Theta.ToString("N4");
                    string rho = info.Rho == double.MinValue ? "--" : info.Rho.ToString("N4");
                    // The total row shows statisticInfo's sums instead of its own fields.
                    if(isSum)
                    {
                        price_single = statisticInfo.Price_Single == double.MinValue ? "--" : statisticInfo.Price_Single.ToString("N4");
                        price_theory_sum = statisticInfo.Price_Theory_Sum == double.MinValue ? "--" : statisticInfo.Price_Theory_Sum.ToString("N4");
                        price_theory_single = statisticInfo.Price_Theory_Single == double.MinValue ? "--" : statisticInfo.Price_Theory_Single.ToString("N4");
                        price_theory = statisticInfo.Price_Theory == double.MinValue ? "--" : statisticInfo.Price_Theory.ToString("N4");
                        delta = statisticInfo.Delta == double.MinValue ? "--" : statisticInfo.Delta.ToString("N4");
                        gamma = statisticInfo.Gamma == double.MinValue ? "--" : statisticInfo.Gamma.ToString("N4");
                        vega = statisticInfo.Vega == double.MinValue ? "--" : statisticInfo.Vega.ToString("N4");
                        theta = statisticInfo.Theta == double.MinValue ? "--" : statisticInfo.Theta.ToString("N4");
                        rho = statisticInfo.Rho == double.MinValue ? "--" : statisticInfo.Rho.ToString("N4");
                    }
                    rowList[i].CellList[20].CellValue = price_single;
                    rowList[i].CellList[21].CellValue = price_theory_sum;
                    rowList[i].CellList[22].CellValue = price_theory_single;
                    rowList[i].CellList[23].CellValue = price_theory;
                    rowList[i].CellList[24].CellValue =  delta;
                    rowList[i].CellList[25].CellValue = gamma;
                    rowList[i].CellList[26].CellValue = vega;
                    rowList[i].CellList[27].CellValue = theta;
                    rowList[i].CellList[28].CellValue = rho;
                    
                    firstRow++;
                }
                tableChart.Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }
        private void SetRowError(GarmeRia row,Dictionary<int,string> eDict,int colIndex)
        {
            // An empty or missing message clears the cell's error state and red border; a
            // non-empty one sets both.
            string msg = GetErrorInfo(eDict, colIndex);
            bool isTrue = !string.IsNullOrEmpty(msg);
            row.CellList[colIndex].IsShowErrorInfo = isTrue;
            row.CellList[colIndex].ErrorInfo = msg;
            row.CellList[colIndex].CellBorderPen = isTrue ? PenManager.Pen_223_0_0 : null;
        }
        private string GetErrorInfo(Dictionary<int, string> eDict, int index)
        {
            // A leg with no entry in errorDict has no errors, so an empty message is returned.
            if (eDict == null) return "";
            if (eDict.ContainsKey(index)) return eDict[index];
            return "";
        }
        /// <summary>
        /// Commits and hides whichever in-cell editor is open when point lies outside it. Every
        /// click, scroll and button press routes through here first, and the edit goes to
        /// curRowIndex and curColIndex, the cell it was opened for.
        /// </summary>
        public void HideControl(Point point)
        {
            try
            {
                // Does nothing until a cell was clicked, or when the stored row no longer exists
                // after deletions.
                if (curRowIndex < 0 || curColIndex < 0 || curRowIndex > optionInfoIdList.Count - 1) return;
                string id = optionInfoIdList[curRowIndex];
                OptionInfo curInfo = optionInfoDict[id];
                bool is_Fill_Data = false;
                // Expiry must be after the start date; a date equal to or before it is flagged on
                // column 10.
                if (dateTimeCon.Visible && !dateTimeCon.ClientRectangle.Contains(point))
                {
                    is_Fill_Data = true;
                    DateTime date = dateTimeCon.Value;
                    dateTimeCon.Visible = false;
                    curInfo.Date = date;
                    isModify = true;
                    Error(curInfo.Id, 10, curInfo.Date <= dateTimeChart.Value ? "到期日期要大于起始日期" : "");
                }
                if (num.Visible && !num.ClientRectangle.Contains(point))
                {
                    double value;
                    // Unparseable text leaves value at 0, which the checks below flag for each
                    // column that requires a positive value.
                    double.TryParse(num.TextBox.Text, out value);
                    switch (curColIndex)
                    {
                        case 9:
                            curInfo.Price = value;
                            is_Fill_Data = true;
                            Error(curInfo.Id, curColIndex, value <= 0 ? "执行价格不能为0或负数" : "");
                            break;
                        case 11:
                            // The cast truncates, so 2.9 lots become 2.
                            curInfo.ShouCount = (int)value;
                            is_Fill_Data = true;
                            Error(curInfo.Id, curColIndex, value <= 0 ? "手数请填写正整数" : "");
                            break;
                        case 12:
                            curInfo.Unit = (int)value;
                            is_Fill_Data = true;
                            Error(curInfo.Id, curColIndex, value <= 0 ? "合约乘数请填写正整数" : "");
                            break;
                        case 14:
                            // Leaving the number as it was keeps the current source; a change
                            // makes it custom. For example, an implied 21.50 left at 21.50 stays
                            // implied, but typing 25 sets custom 25.
                            bool isUpdateWaveRate = false;
                            if (curInfo.WaveRateType == WaveRate.Customer)
                            {
                                if (curInfo.WaveRateValue_Customer.ToString("N2") != value.ToString("N2")) isUpdateWaveRate = true;
                            }
                            else
                            {
                                if (curInfo.WaveRateValue.ToString("N2") != value.ToString("N2")) isUpdateWaveRate = true;
                            }
                            if (isUpdateWaveRate)
                            {
                                curInfo.WaveRateValue_Customer = value;
                                curInfo.WaveRateType = WaveRate.Customer;
                                Error(curInfo.Id, curColIndex, value <= 0 ? "波动率不能为0或负数" : "");
                                is_Fill_Data = true;
                            }
                            break;
                        case 16:
                            // Same rule as volatility, compared at three decimals: only a changed
                            // number switches the leg to a custom rate.
                            bool isUpdateInterestValue = false;
                            if (curInfo.InterestRateType == InterestRate.Customer)
                            {
                                if (curInfo.InterestRateValue_Customer.ToString("N3") != value.ToString("N3"))
                                    isUpdateInterestValue = true;
                            }
                            else
                            {
                                if (curInfo.InterestRateValue.ToString("N3") != value.ToString("N3"))
                                    isUpdateInterestValue = true;
                            }
                            if (isUpdateInterestValue)
                            {
                                curInfo.InterestRateType = InterestRate.Customer;
                                curInfo.InterestRateValue_Customer = value;
                                Error(curInfo.Id, curColIndex, value < 0 || value > 100 ? "利率不能为负数,不能大于100%" : "");
                                is_Fill_Data = true;
                            }
                            break;
                        case 17:
                            curInfo.StockRateLv = value;
                            Error(curInfo.Id, curColIndex, value < 0 || value > 100 ? "股息率不能为负数,不能大于100%" : "");
                            is_Fill_Data = true;
                            break;
                        case 18:
                            // Steps must be whole numbers from 100 to 1000; anything else,
                            // including a truncated 99.9, is flagged.
                            curInfo.Step = (int)value;
                            is_Fill_Data = true;
                            Error(curInfo.Id, curColIndex, !(curInfo.Step >= 100 && curInfo.Step <= 1000) ? "执行步数请填写100~1000的整数" : "");
                            break;
                    }
                    // The strategy is marked modified when the numeric editor closes, even if the
                    // value did not change.
                    isModify = true;
                    num.Visible = false;
                    
                }
                if(is_Fill_Data)
                {
                    string msg = "";
                    // JudgeError re-checks the whole leg, so messages in other columns are
                    // refreshed along with the edited one.
                    JudgeError(curInfo, out msg);
                    FillDataMerge();
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the set of inner codes the host is asked to quote: every underlying in the
        /// selector, the eight Shibor tenors, then each cached contract for the current underlying
        /// and date that is not already listed.
        /// </summary>
        private List<int> GetInnerCodeList()
        {
            List<int> list = new List<int>();
            foreach(Item item in comChart.ItemList)
            {
                list.Add(item.Id);
            }
            list.Add(1000162901);//Shibor隔夜
            list.Add(1000162902);//Shibor1周
            list.Add(1000162903);//Shibor2周
            list.Add(1000162904);//Shibor1月
            list.Add(1000162905);//Shibor3月
            list.Add(1000162906);//Shibor6月
            list.Add(1000162907);//Shibor9月
            list.Add(1000162908);//Shibor1年
            // Contract inner codes are added only when TradeContract has cached contracts for this
            // underlying and date.
            string dateStr = comChart.SelectedItem.Name + StateDateString;
            if (tradeContractDict.ContainsKey(dateStr))
            {
                foreach (OptionInfo info in tradeContractDict[dateStr].Values)
                {
                    if(info.IsSum||
                        list.Contains(info.InnerCode)) continue;
                    list.Add(info.InnerCode);
                }
            }
            return list;
        }
        private void SaveTemplate()
        {
            try
            {
                // Same merge and validate steps as Save As: identical legs are merged first, and a
                // validation error stops the save after repainting.
                bool isCloseBefore = false;
                if (isModify)
                {
                    MergeContract(false);
                    isCloseBefore = true;
                }
                string errorInfo = "";
                if (ShowMsg(out errorInfo))
                {
                    ShowErrorInfo(errorInfo);
                    FillDataMerge();
                    isCloseBefore = false;
                    return;
                }
                if (isCloseBefore)
                {
                    FillDataMerge();
                }
                // An opened or already saved template is saved under its own name without a
                // dialog.
                if (optionTemplate != null)
                {
                    isModify = false;
                    Save(true, optionTemplate.Name);
                    return;
                }
                // First save: the dialog starts with the tab name, and Save creates
                // optionTemplate, so the statistics call after it has a TemplateId.
                SaveForm frm = new SaveForm();
                if (CurrentTabName != null) frm.ModelName = CurrentTabName();
                frm.IsRepeatName += SaveForm_IsRepeatName;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    isModify = false;
                    Save(true, frm.ModelName);
                    if(optionTemplate!=null)ModuleStatical.Instance.OptionCalcBuringPoint(OptionCalcModuleType.Save, optionTemplate.TemplateId);
                }
                // The handler is detached whether the dialog was confirmed or cancelled.
                frm.IsRepeatName -= SaveForm_IsRepeatName;
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("期权计算器：" + e.Message + e.StackTrace);
            }
        }
        private void Save(bool isShowInfo,string templateName)
        {
            // The first save creates the template with a new Guid id; later saves reuse it, so the
            // host sees the same TemplateId.
            if (optionTemplate == null)
            {
                optionTemplate = new OptionTemplate();
                optionTemplate.TemplateId = Guid.NewGuid().ToString();
            }
            optionTemplate.Name = templateName;
            optionTemplate.Id = comChart.SelectedItem.Id;
            // Start date is stored without its time, and the price is parsed from the box's text.
            optionTemplate.Date = GetStateDate();
            optionTemplate.Price = Convert.ToDouble(price_numericUpDown.Text);
            // The volatility menu's implied and historical values are saved so IniTableData can
            // restore them on load.
            optionTemplate.HideRate = waveItemList[0].Data;
            optionTemplate.WaveRate = waveItemList[1].Data;
            List<OptionInfo> infoList = new List<OptionInfo>();
            foreach (OptionInfo info in optionInfoDict.Values)
            {
                if (info.IsSum) continue;
                infoList.Add(info);
            }
            optionTemplate.InfoList = infoList;
            if (TemplateChanged != null)
            {
                bool isOk = TemplateChanged(optionTemplate, false);
                // A refused save leaves the strategy marked modified, so closing will ask again.
                if (!isOk) isModify = true;
                if (isOk & isShowInfo)
                {
                    ShowErrorInfo("保存成功！");
                }
            }
        }
        private bool SaveForm_IsRepeatName(string name, bool isSaveAs)
        {
            // | binds tighter than ?:, so the empty id is passed when there is no template or the
            // dialog is Save As, and the open template's id otherwise.
            if (IsRepeatName != null) return IsRepeatName(name, optionTemplate == null| isSaveAs ? "" : optionTemplate.TemplateId);
            return false;
        }
        /// <summary>
        /// Validation for save and calculate: rejects an empty or "0" price box first, then runs
        /// JudgeError on every real leg so each leg's error cells are refreshed.
        /// </summary>
        private bool ShowMsg(out string msg)
        {
            msg = "";
            if (string.IsNullOrEmpty(price_numericUpDown.Text) ||
                price_numericUpDown.Text == "0")
            {
                msg = "标的价格不能为0或负数";
                price_numericUpDown.Focus();
                return true;
            }
            bool isError = false;
            foreach (OptionInfo info in optionInfoDict.Values)
            {
                if (info.IsSum) continue;
                string tempStr = "";
                if (JudgeError(info,out tempStr)) isError = true;
                // msg ends up as the message from the last leg that had one: legs A (bad strike)
                // and B (bad lots) give B's lots message.
                if (!string.IsNullOrEmpty(tempStr)) msg = tempStr;
            }
            return isError;
        }
        /// <summary>
        /// Checks one leg in a fixed order: strike, expiry, lots, multiplier, volatility, rate,
        /// dividend yield, steps. Each column's message is recorded or cleared, and the result is
        /// true if any check failed; msg is the first failure, so strike 0 and lots 0 report the
        /// strike message with both cells marked.
        /// </summary>
        private bool JudgeError(OptionInfo info,out string msg)
        {
            msg = "";
            Dictionary<int, string> eDict = new Dictionary<int, string>();
            // Creates the leg's errorDict entry when missing, so the Error calls below have a
            // dictionary to record into.
            if (errorDict.ContainsKey(info.Id)) eDict = errorDict[info.Id];
            else errorDict[info.Id] = eDict;
            bool isError = false;
            if (info.Price <= 0)
            {
                isError = true;
                msg = "执行价格不能为0或负数";
                Error(info.Id, 9, "执行价格不能为0或负数");
            }
            else
            {
                Error(info.Id, 9, "");
            }
            // Expiry must be strictly after the start picker's value, time of day included.
            if (info.Date <= dateTimeChart.Value)
            {
                isError = true;
                if (string.IsNullOrEmpty(msg)) msg = "到期日期要大于起始日期";
                Error(info.Id, 10, "到期日期要大于起始日期");
            }
            else
            {
                Error(info.Id, 10, "");
            }
            if (!(info.ShouCount > 0))
            {
                isError = true;
                if (string.IsNullOrEmpty(msg)) msg = "手数请填写正整数";
                Error(info.Id, 11, "手数请填写正整数");
            }
            else
            {
                Error(info.Id, 11, "");
            }
            if (!(info.Unit > 0))
            {
                isError = true;
                if (string.IsNullOrEmpty(msg)) msg = "合约乘数请填写正整数";
                Error(info.Id, 12, "合约乘数请填写正整数");
            }
            else
            {
                Error(info.Id, 12, "");
            }
            bool isWaveRateOperaError = false;
            // Volatility is checked on the value the leg uses: the custom value for a custom
            // source, otherwise the fetched one.
            if (info.WaveRateType == WaveRate.Customer)
            {
                isWaveRateOperaError = info.WaveRateValue_Customer <= 0;
            }
            else
            {
                isWaveRateOperaError = info.WaveRateValue <= 0;
            }

            if (isWaveRateOperaError)
            {
                isError = true;
            }
            if (isWaveRateOperaError)
            {
                if (string.IsNullOrEmpty(msg)) msg = "波动率不能为0或负数";
            }
            Error(info.Id, 14, isWaveRateOperaError ? "波动率不能为0或负数" : "");

            isWaveRateOperaError = false;
            // The rate check reuses the same flag variable and applies the 0–100 range to
            // whichever value the source selects.
            if (info.InterestRateType == InterestRate.Customer)
            {
                isWaveRateOperaError = info.InterestRateValue_Customer < 0 ||
                    info.InterestRateValue_Customer > 100;
            }
            else
            {
                isWaveRateOperaError = info.InterestRateValue < 0 ||
                   info.InterestRateValue > 100;
            }

            if (isWaveRateOperaError)
            {
                isError = true;
            }
            if (isWaveRateOperaError)
            {
                if (string.IsNullOrEmpty(msg)) msg = "利率不能为负数,不能大于100%";
            }
            Error(info.Id, 16, isWaveRateOperaError ? "利率不能为负数,不能大于100%" : "");
            if (info.StockRateLv < 0 || info.StockRateLv > 100)
            {
                isError = true;
                if (string.IsNullOrEmpty(msg)) msg = "股息率不能为负数,不能大于100%";
                Error(info.Id, 17, "股息率不能为负数,不能大于100%");
            }
            else
            {
                Error(info.Id, 17, "");
            }
            // Steps are checked only for American exercise; European legs always have the step
            // message cleared.
            if (info.ExerType == Exer.American && (info.Step < 100 || info.Step > 1000))
            {
                isError = true;
                if (string.IsNullOrEmpty(msg)) msg = "执行步数请填写100~1000的整数";
                Error(info.Id, 18, "执行步数请填写100~1000的整数");
            }
            else
            {
                Error(info.Id, 18, "");
            }
            return isError;
        }
        /// <summary>
        /// Sets a column's message, or removes it for an empty message. Messages persist only for
        /// legs that already have an entry in errorDict, which JudgeError creates.
        /// </summary>
        private void Error(string id,int index,string msg)
        {
            Dictionary<int, string> eDict = new Dictionary<int, string>();
            if (errorDict.ContainsKey(id)) eDict = errorDict[id];
            if (string.IsNullOrEmpty(msg))
            {
                if (eDict.ContainsKey(index)) eDict.Remove(index);
            }
            else
            {
                eDict[index] = msg;
            }
        }
        private void ShowMessage(string msg)
        {
            // Blocking message box with the 提示 caption; ShowErrorInfo is the way in from any
            // thread.
            MessageHelper.MessageShow("提示",msg);
        }
        private void ShowErrorInfo(string msg)
        {
            ShowMessageHandler show = new ShowMessageHandler(ShowMessage);
            // Invoke runs the message box on ParentControl's thread, since callers include
            // data-reply paths such as IniTableData.
            ParentControl.Invoke(show, msg);
        }
        private void FixRow(string code)
        {
            // Selects and scrolls to the leg with this id; an unknown id leaves the selection as
            // it was.
            int id = -1;
            for (int i = 0; i < optionInfoIdList.Count; i++)
            {
                if (optionInfoIdList[i] != code) continue;
                id = i;
                break;
            }
            if (id > -1)
            {
                tableChart.SelectedCodeList.Clear();
                tableChart.SelectedCodeList.Add(code);
                tableChart.FixRowAndMaxPostion();
            }
        }
        private DateTime GetStateDate()
        {
            // The start date without its time, used for templates and history lookups.
            return new DateTime(dateTimeChart.Value.Year, dateTimeChart.Value.Month, dateTimeChart.Value.Day);
        }
        private string StateDateString
        {
            get
            {
                // yyyy-MM-dd text of the start date, appended to the underlying's Name to form
                // cache and request keys.
                return dateTimeChart.Value.ToString("yyyy-MM-dd");
            }
        }
        /// <summary>
        /// 波动率
        /// </summary>
        /// <returns></returns>
        private string GetWaveRate(WaveRate wave)
        {
            // Implied is the label for any value other than History and Customer.
            string value="隐含";
            switch (wave)
            {
                case WaveRate.History:
                    value = "历史";
                    break;
                case WaveRate.Customer:
                    value = "自定义";
                    break;
            }
            return value;
        }
        /// <summary>
        /// 利率
        /// </summary>
        /// <returns></returns>
        private string GetInterestRate(InterestRate interest)
        {
            // 股息率 is the label for values not listed. SetInterestRate and Selected find a rate
            // item by this text, so these labels must match the ItemText built in IniInterestRate.
            string rate = "股息率";
            switch (interest)
            {
                case InterestRate.One_Year:
                    rate = "Shibor1年";
                    break;
                case InterestRate.One_Month:
                    rate = "Shibor1月";
                    break;
                case InterestRate.One_Week:
                    rate = "Shibor1周";
                    break;
                case InterestRate.Two_Week:
                    rate = "Shibor2周";
                    break;
                case InterestRate.Three_Month:
                    rate = "Shibor3月";
                    break;
                case InterestRate.Six_Month:
                    rate = "Shibor6月";
                    break;
                case InterestRate.Nine_Month:
                    rate = "Shibor9月";
                    break;
                case InterestRate.Overnight:
                    rate = "Shibor隔夜";
                    break;
                case InterestRate.Customer:
                    rate = "自定义";
                    break;
            }
            return rate;
        }
        private List<OptionRate> GetOptionRateList()
        {
            // Historical Shibor rates cached for the date-only start date; a null result becomes
            // an empty list, so callers can test Count.
            DateTime date = GetStateDate();
            List<OptionRate> list = DataCore.CreateInstance().GetOptionRate(date);
            if (list == null) list = new List<OptionRate>();
            return list;
        }
        /// <summary>
        /// 设置利率 OptionRate
        /// </summary>
        /// <param name="info"></param>
        private void SetInterestRate(OptionInfo info)
        {
            // Picks the Shibor tenor from the start month: January uses 1 month, February–March 3
            // months, April–June 6 months, July–September 9 months, October–December 1 year. For
            // example, a May start gives Six_Month.
            switch (dateTimeChart.Value.Month)
            {
                case 1://1月=1
                    info.InterestRateType = InterestRate.One_Month;
                    break;
                case 2://2月，3月=3
                case 3:
                    info.InterestRateType = InterestRate.Three_Month;
                    break;
                case 4://4月，5月，6月=6
                case 5:
                case 6:
                    info.InterestRateType = InterestRate.Six_Month;
                    break;
                case 7://7月，8月，9月=9
                case 8:
                case 9:
                    info.InterestRateType = InterestRate.Nine_Month;
                    break;
                case 10://10，11，12=12
                case 11:
                case 12:
                    info.InterestRateType = InterestRate.One_Year;
                    break;
            }
            // The tenor's label is matched against the rate items' ItemText to copy the rate value
            // into the leg.
            string rate = GetInterestRate(info.InterestRateType);
            if (interstItemList.Count > 0)
            {
                foreach (Item item in interstItemList)
                {
                    if (item.ItemText != rate) continue;
                    info.InterestRateValue = item.Data;
                    break;
                }
            }
            else
            {
                // With no rate items yet, the list is built first. If it stays empty (no cached
                // rates for a past date), the leg's value is left unchanged.
                IniInterestRate();
                foreach (Item item in interstItemList)
                {
                    if (item.ItemText != rate) continue;
                    info.InterestRateValue = item.Data;
                    break;
                }
            }
        }
        
        private void IniInterestRate()
        {
            // For today, the eight Shibor items carry live values from GetQuoteInterRate; a tenor
            // without a quote gets double.MinValue.
            if (IsQuote) //是否是当天,当天请求行情数据
            {
                interstItemList = new List<Item>();
                //利率Shibor
                Item item = new Item { 
                    Id = 1000162901, Code = "ShiborO/N.IB", Item_Type = Item.ItemType.Text, ItemText = "Shibor隔夜" };
                item.Data = GetQuoteInterRate(InterestRate.Overnight);
                interstItemList.Add(item);
                
                item = new Item { Id = 1000162902, Code = "Shibor1W.IB",
                    Item_Type = Item.ItemType.Text, ItemText = "Shibor1周" };
                item.Data = GetQuoteInterRate(InterestRate.One_Week);
                interstItemList.Add(item);

                item = new Item { Id = 1000162903, Code = "Shibor2W.IB", 
                    Item_Type = Item.ItemType.Text, ItemText = "Shibor2周" };
                item.Data = GetQuoteInterRate(InterestRate.Two_Week);
                interstItemList.Add(item);

                item = new Item { Id = 1000162904, Code = "Shibor1M.IB", Item_Type = Item.ItemType.Text, ItemText = "Shibor1月" };
                item.Data = GetQuoteInterRate(InterestRate.One_Month);
                interstItemList.Add(item);

                item = new Item { Id = 1000162905, Code = "Shibor3M.IB", Item_Type = Item.ItemType.Text, ItemText = "Shibor3月" };
                item.Data = GetQuoteInterRate(InterestRate.Three_Month);
                interstItemList.Add(item);

                item = new Item { Id = 1000162906, Code = "Shibor6M.IB", Item_Type = Item.ItemType.Text, ItemText = "Shibor6月" };
                item.Data = GetQuoteInterRate(InterestRate.Six_Month);
                interstItemList.Add(item);

                item = new Item { Id = 1000162907, Code = "Shibor9M.IB", Item_Type = Item.ItemType.Text, ItemText = "Shibor9月" };
                item.Data = GetQuoteInterRate(InterestRate.Nine_Month);
                interstItemList.Add(item);

                item = new Item { Id = 1000162908, Code = "Shibor1Y.IB", Item_Type = Item.ItemType.Text, ItemText = "Shibor1年" };
                item.Data = GetQuoteInterRate(InterestRate.One_Year);
                interstItemList.Add(item);

                // The custom entry is last and carries no rate; choosing it keeps the leg's own
                // custom value.
                item = new Item { Id = 2, Item_Type = Item.ItemType.Text, ItemText = "自定义", Name = "customer" ,Code="customer" };
                interstItemList.Add(item);
            }
            else
            {
                // For a past date the list is rebuilt only when cached rates exist; otherwise the
                // previous list stays as it is.
                List<OptionRate> list = GetOptionRateList();
                if (list == null || list.Count == 0)
                {
                    return;
                }
                interstItemList = new List<Item>();
                bool isQuote = IsQuote;
                Dictionary<int, Item> dict = new Dictionary<int, Item>();
                foreach (OptionRate rate in list)
                {
                    Item item = new Item { Id = rate.InnerCode,Code = rate.Code,Item_Type = Item.ItemType.Text, ItemText = rate.Name, Data = rate.Rate };

                    // Maps each Shibor inner code to a fixed slot, so the menu order (overnight
                    // through 1 year) does not depend on the order of the cached data.
                    switch (rate.InnerCode)
                    {
                        case 1000162901:
                            dict[0] = item;
                            break;
                        case 1000162902:
                            dict[1] = item;
                            break;
                        case 1000162903:
                            dict[2] = item;
                            break;
                        case 1000162904:
                            dict[3] = item;
                            break;
                        case 1000162905:
                            dict[4] = item;
                            break;
                        case 1000162906:
                            dict[5] = item;
                            break;
                        case 1000162907:
                            dict[6] = item;
                            break;
                        case 1000162908:
                            dict[7] = item;
                            break;
                    }
                }
                // Expects all eight Shibor inner codes in the cached list; a missing slot makes
                // dict[i] throw KeyNotFoundException.
                for (int i = 0; i < 8; i++)
                {
                    interstItemList.Add(dict[i]);
                }
                Item customer = new Item { Id = 2, Item_Type = Item.ItemType.Text, 
                   ItemText = "自定义", Name = "customer" ,Code="customer"};
                interstItemList.Add(customer);
            }
        }
        private double GetQuoteInterRate(InterestRate interestRate)
        {
            // Custom, and any value not listed, returns double.MinValue, which callers read as "no
            // live rate".
            double dou = double.MinValue;
            switch (interestRate)
            {
                case InterestRate.One_Year:
                    dou = GetValue(NewPrice, 1000162908, "");
                    break;
                case InterestRate.One_Month:
                    dou = GetValue(NewPrice, 1000162904, "");
                    break;
                case InterestRate.One_Week:
                    dou = GetValue(NewPrice, 1000162902, "");
                    break;
                case InterestRate.Two_Week:
                    dou = GetValue(NewPrice, 1000162903, "");
                    break;
                case InterestRate.Three_Month:
                    dou = GetValue(NewPrice, 1000162905, "");
                    break;
                case InterestRate.Six_Month:
                    dou = GetValue(NewPrice, 1000162906, "");
                    break;
                case InterestRate.Nine_Month:
                    dou = GetValue(NewPrice, 1000162907, "");
                    break;
                case InterestRate.Overnight:
                    dou = GetValue(NewPrice, 1000162901, "");
                    break;
                case InterestRate.Customer:
                    break;
            }
            return dou;
        }
        private void UpdateInterestRate(bool isDateTimeModifyTrigger = false)
        {
            // With isDateTimeModifyTrigger only the rate menu is rebuilt; otherwise every real leg
            // has its tenor re-picked from the start month and its value re-read, then the table
            // is repainted.
            IniInterestRate();
            if (isDateTimeModifyTrigger) return;
            foreach (string id in optionInfoIdList)
            {
                OptionInfo info = optionInfoDict[id];
                if (info.IsSum) continue;
                SetInterestRate(info);//updates利率
            }
            FillDataMerge();
        }
        private void UpdateWaveRate(OptionInfo info)
        {
            
            // Live volatility quotes are fractions and are stored as percentages: 0.215 becomes
            // 21.5. A missing quote leaves the old value, and custom legs are left alone.
            if (IsQuote)
            {
                switch (info.WaveRateType)
                {
                    case WaveRate.History:
                         double newPrice = GetValue(History_Rate, info.InnerCode, info.Secucode);
                         if (newPrice != double.MinValue)
                            info.WaveRateValue = newPrice * 100;
                        break;
                    case WaveRate.Hide:
                        double price = GetValue(Hide_Rate, info.InnerCode, info.Secucode);
                        if (price != double.MinValue)
                            info.WaveRateValue = price * 100;
                        break;
                    case WaveRate.Customer:
                        break;
                }
            }
            else
            {
                // For past dates, values come from the underlying's history cache, keyed by the
                // capped date from GetDate followed by the leg's Secucode.
                Dictionary<string, OptionHistoryInfo> waveDictManager =
                    DataCore.CreateInstance().GetOptionHistory(comChart.SelectedItem.Name);
                if (waveDictManager == null || optionInfoDict == null) return;
                string id = GetDate() + info.Secucode;
                if (waveDictManager.ContainsKey(id))
                {
                    OptionHistoryInfo waveInfo = waveDictManager[id];
                    switch (info.WaveRateType)
                    {
                        case WaveRate.History:
                            info.WaveRateValue = waveInfo.WaveRate60Day;
                            break;
                        case WaveRate.Hide:
                            info.WaveRateValue = waveInfo.HideWaveRate;
                            break;
                        case WaveRate.Customer:
                            break;
                    }
                }
            }
        }
        private void UpdateWaveRateOrPrice()
        {
            // Refreshes every leg's fetched volatility. In live mode a missing quote sets 0, which
            // JudgeError then flags; custom legs are not touched.
            if (IsQuote)
            {
                foreach (OptionInfo info in optionInfoDict.Values)
                {
                    switch (info.WaveRateType)
                    {
                        case WaveRate.History:
                            double newPrice = GetValue(History_Rate, info.InnerCode, info.Secucode);
                            info.WaveRateValue = newPrice == double.MinValue ? 0 : newPrice * 100;
                            break;
                        case WaveRate.Hide:
                            double price = GetValue(Hide_Rate, info.InnerCode, info.Secucode);
                            info.WaveRateValue = price == double.MinValue ? 0 : price * 100;
                            break;
                        case WaveRate.Customer:
                            break;
                    }
                }
                FillDataMerge();
            }
            else
            {
                Dictionary<string, OptionHistoryInfo> waveDictManager =
                    DataCore.CreateInstance().GetOptionHistory(comChart.SelectedItem.Name);
                // Without a history cache nothing changes; legs with no entry for the date keep
                // their values.
                if (waveDictManager == null || optionInfoDict == null) return;
                string date = GetDate();
                foreach (OptionInfo info in optionInfoDict.Values)
                {
                    string id = date + info.Secucode;
                    if (!waveDictManager.ContainsKey(id)) continue;
                    OptionHistoryInfo waveInfo = waveDictManager[id];
                    switch (info.WaveRateType)
                    {
                        case WaveRate.History:
                            info.WaveRateValue = waveInfo.WaveRate60Day;
                            break;
                        case WaveRate.Hide:
                            info.WaveRateValue = waveInfo.HideWaveRate;
                            break;
                        case WaveRate.Customer:
                            break;
                    }
                }
                FillDataMerge();
            }
        }
        private void UpdatePriceSingle(OptionInfo info,double dou)
        {
                // No market price is shown for a future start date or a custom leg; the
                // double.MinValue marker makes those cells show "--".
                if (dateTimeChart.Value > DateTime.Now || info.IsCustomer) info.Price_Single = double.MinValue;
                else info.Price_Single = dou;
        }
        private void UpdateWaveRateItemList(OptionInfo info)
        {
            // Fills the implied (item 0) and historical (item 1) menu values for the clicked leg,
            // so choosing one copies that value; a missing live quote gives 0.
            if (IsQuote)
            {
                double price = GetValue(Hide_Rate, info.InnerCode, info.Secucode);
                waveItemList[0].Data = price == double.MinValue ? 0 : price * 100;
                price = GetValue(History_Rate, info.InnerCode, info.Secucode);
                waveItemList[1].Data = price == double.MinValue ? 0 : price * 100;
            }
            else
            {
                Dictionary<string, OptionHistoryInfo> waveDictManager =
                   DataCore.CreateInstance().GetOptionHistory(comChart.SelectedItem.Name);
                // With no history cache yet, history is requested and the menu opens with the
                // values it already had.
                if (waveDictManager == null || optionInfoDict == null)
                {
                    ReqeustWaveRate();
                    return;
                }
                string id = GetDate() + info.Secucode;
                if (waveDictManager.ContainsKey(id))
                {
                    waveItemList[0].Data = waveDictManager[id].HideWaveRate;
                    waveItemList[1].Data = waveDictManager[id].WaveRate60Day;
                }
            }
        }
        /// <summary>
        ///若日期为当天则返回当天日期，否则返回历史日期
        /// </summary>
        /// <returns></returns>
        private string GetDate()
        {
            // Caps the date used in history-cache keys at today, so a future start date reads
            // today's data.
            return dateTimeChart.Value > DateTime.Now ?
                    DateTime.Now.ToString("yyyy-MM-dd") :
                    dateTimeChart.Value.ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// 交易合约
        /// </summary>
        private void TradeContract()
        {
            try
            {
                // Nothing is built without a selected underlying.
                if (comChart.SelectedItem == null) return;
                string name = comChart.SelectedItem.Name + StateDateString;
                if (tradeContractDict == null) tradeContractDict =
                    new Dictionary<string, Dictionary<string, OptionInfo>>();
                // The entry for this underlying and date is replaced fresh each time, so repeated
                // replies do not keep stale contracts.
                tradeContractDict[name] = new Dictionary<string, OptionInfo>();
                DateTime date = GetStateDate();
                Dictionary<DateTime, Dictionary<string, OptionInfo>> contractDict =
                    DataCore.CreateInstance().GetOptionContract(comChart.SelectedItem.Name);
                if (contractDict == null) return;
                foreach (DateTime dt in contractDict.Keys)
                {
                    // Expiry groups before the start date are skipped. Each contract must also be
                    // listed on or before the start date and expire on or after it.
                    if (date > dt) continue;
                    foreach (OptionInfo info in contractDict[dt].Values)
                    {
                        if (info.Listing_Date > date ||
                           date > info.Date) continue;
                        // Contract key, for example Gou + European + 3.1 + expiry as yyyy-MM-dd +
                        // 10000. A later contract with the same key overwrites an earlier one.
                        string key = info.GouGuType.ToString() + info.ExerType.ToString() +
                            info.Price + info.Date.ToString("yyyy-MM-dd") + info.Unit;
                        tradeContractDict[name][key] = info;
                    }
                }
                // For today's date the new contracts' live quotes are requested right away.
                if (IsQuote) RequestQuoteData();//请求实时行情快照数据
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("期权计算器：" + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// 合约合并
        /// </summary>
        private void MergeContract(bool isCloseBefore = false)
        {
            // Error messages are cleared because legs are about to be replaced; JudgeError
            // rebuilds them on the next validation.
            errorDict.Clear();
            Dictionary<string, OptionInfo> mergeDict = new Dictionary<string, OptionInfo>();
            Dictionary<string, string> sameIdDict = new Dictionary<string, string>();
            foreach (string id in optionInfoDict.Keys)
            {
                OptionInfo info = optionInfoDict[id];
                if (info.IsSum) continue;
                double rate = info.InterestRateType == InterestRate.Customer
                    ? info.InterestRateValue_Customer : info.InterestRateValue;
                double wave = info.WaveRateType == WaveRate.Customer
                    ? info.WaveRateValue_Customer : info.WaveRateValue;
                string step = info.ExerType == Exer.European ? "" : info.Step.ToString();
                // Two legs merge only when side, type, exercise, strike, expiry, multiplier, both
                // sources, the rate and volatility values in use, and (for American) steps all
                // match.
                string key = info.GouGuType.ToString() + info.ExerType.ToString() +
                   info.Price + info.Date.ToString("yyyy-MM-dd") + info.Unit + info.BuySellType +
                   info.WaveRateType + info.InterestRateType + rate + wave + step;
                // Merged legs add their lots into the first one: two otherwise identical legs with
                // 2 and 3 lots become one leg with 5.
                if (mergeDict.ContainsKey(key))
                {
                    mergeDict[key].ShouCount += info.ShouCount;
                }
                else
                {
                    mergeDict[key] = info;
                    sameIdDict[info.Id] = info.Id;
                }
            }
            List<string> delIdList = new List<string>();
            // Legs absorbed into another are dropped from optionInfoDict here; the survivors come
            // back from UpdateDisplayName.
            foreach (string id in optionInfoIdList)
            {
                if (optionInfoDict[id].IsSum||sameIdDict.ContainsKey(id)) continue;
                delIdList.Add(id);
                optionInfoDict.Remove(id);
            }
            // The row list is rebuilt in the order UpdateDisplayName returns the survivors, with
            // the total row appended last.
            List<OptionInfo> list=UpdateDisplayName(mergeDict, isCloseBefore);
            optionInfoIdList.Clear(); optionInfoDict.Clear();
            foreach (OptionInfo info in list)
            {
                optionInfoIdList.Add(info.Id);
                optionInfoDict[info.Id] = info;
            }
            optionInfoIdList.Add(sumInfo.Id);
            optionInfoDict[sumInfo.Id] = sumInfo;
            SetDataSource();
        }
        private List<OptionInfo> UpdateDisplayName(Dictionary<string, OptionInfo> mergeDict, bool isCloseBefore=false)
        {
            List<OptionInfo> list = new List<OptionInfo>();
            try
            {
                string showCode = "";
                // Custom-leg names get a short underlying label only for these four underlyings;
                // for any other the label is empty.
                switch (comChart.SelectedItem.Id)
                {
                    case 1000009080://  510050.SH
                        showCode = "50ETF";
                        break;
                    case 1000009846://  510300.SH
                        showCode = "300ETF";
                        break;
                    case 1000009266://  159919.SZ
                        showCode = "300ETF";
                        break;
                    case 1000157500://  沪深300
                        showCode = "沪深300";
                        break;
                }
                string dateStr = comChart.SelectedItem.Name + StateDateString;
                // Contracts cached for this underlying and date decide whether a leg is an
                // exchange contract; with no cache every leg is treated as custom.
                Dictionary<string, OptionInfo> infoDict = tradeContractDict.ContainsKey(dateStr) ? tradeContractDict[dateStr] : new Dictionary<string, OptionInfo>();
                bool isRepeatReqeust = dateTimeChart.Value > DateTime.Now;
                bool isQuote = IsQuote;
                Dictionary<string, OptionHistoryInfo> hisDictManager = DataCore.CreateInstance().GetOptionHistory(comChart.SelectedItem.Name);
                foreach (OptionInfo info in mergeDict.Values)
                {

                    if (info.IsSum) continue;
                    // Starts from the magnitude of the current market price, so a sell leg at
                    // −0.12 begins as 0.12 and is negated again below.
                    double price = info.Price_Single == double.MinValue ? double.MinValue : Math.Abs(info.Price_Single);
                    string key = info.GouGuType.ToString() + info.ExerType.ToString() +
                      info.Price + info.Date.ToString("yyyy-MM-dd") + info.Unit;
                    // A leg matching a cached contract key takes the contract's codes and name and
                    // shows as Secucode[Contract_Name], with "A" added for IsShare.
                    if (infoDict.ContainsKey(key))
                    {
                        info.IsCustomer = false;
                        info.Secucode = infoDict[key].Secucode;
                        info.InnerCode = infoDict[key].InnerCode;
                        info.Contract_Name = infoDict[key].Contract_Name;
                        info.DisplayName = info.Secucode+"["+info.Contract_Name+(info.IsShare ? "A" : "")+"]";
                    }
                    else
                    {
                        // Any other leg is custom: for example, a 50ETF call expiring in June at
                        // strike 3 is named 自定义期权[50ETF购6月3].
                        info.IsCustomer = true;
                        string msg = "[" + showCode + (info.GouGuType == GouGu.Gou ? "购" : "沽") + info.Date.Month + "月"
                            + info.Price + (info.IsShare ? "A" : "") + "]";
                        info.DisplayName = "自定义期权"+msg;
                    }

                        // Live mode prices a buy leg with Sell_One and a sell leg with Buy_One.
                        // Past dates read the close price from the history cache for the capped
                        // date.
                        if (isQuote)
                            price = GetValue(info.BuySellType == BuySell.Buy ? Sell_One : Buy_One,
                            info.InnerCode, info.Secucode);
                        else
                        {
                            string dqdate = GetDate() + info.Secucode;
                            if (hisDictManager!=null&&hisDictManager.ContainsKey(dqdate))
                            {
                                price = hisDictManager[dqdate].Price;
                            }
                        }
                        // With isCloseBefore, used when closing, the market price fields are left
                        // unchanged.
                        if (!isCloseBefore) UpdatePriceSingle(info, price);

                    if (info.Price_Single != double.MinValue)
                    {
                        // Sell legs carry a negative market price, so summing in Statistics nets
                        // buys against sells.
                        if (info.BuySellType == BuySell.Sell) info.Price_Single = -price;
                    }
                    list.Add(info);
                }
                // Totals are recomputed after all legs have their new prices.
                Statistics();
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("期权计算器：" + e.Message + e.StackTrace);
            }
            return list;
        }
        /// <summary>
        /// Asked before the panel closes: commits any open edit, and if there are unsaved changes
        /// merges, validates and offers to save. Returns false to keep the panel open on a
        /// validation error or when the dialog ends without confirm or IsCancel.
        /// </summary>
        public bool CloseBeforeJudgeIsSave()
        {
            HideControl(new Point(-1, -1));
            bool isCloseBefore = isModify;
            if (isModify)
            {
                // isCloseBefore true keeps the legs' market prices as they were while merging.
                MergeContract(true);
            }
            if (isCloseBefore)
            {
                string errorInfo = "";
                if (ShowMsg(out errorInfo))
                {
                    ShowErrorInfo(errorInfo);
                    FillDataMerge();
                    return false;
                }
                SaveForm frm = new SaveForm();
                frm.IsShowTip = true;
                frm.BtnOkText = "保存";
                frm.BtnCancelText = "不保存";
                frm.LabelText = "策略已修改，尚未保存，是否保存到我的策略中？";
                if (CurrentTabName != null) frm.ModelName = CurrentTabName();
                frm.IsRepeatName += SaveForm_IsRepeatName;
                // Confirm saves without a success message; IsCancel lets the panel close without
                // saving.
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    Save(false, frm.ModelName);
                    frm.IsRepeatName -= SaveForm_IsRepeatName;
                    return true;
                }
                else if (frm.IsCancel)
                {
                    return true;
                }
                else
                {
                    // Any other way of leaving the dialog keeps the panel open and the strategy
                    // marked modified.
                    isModify = true;
                    return false;
                }
            }
            return true;
        }
        public void ReqeustInterestAndWaveRate()
        {
            // Only needed for a template on a past date; both requests carry the date-change flag,
            // so their replies refresh caches without overwriting the legs.
            if (optionTemplate == null || IsQuote) return;
            ReqeustRate(true);
            ReqeustWaveRate(null, true);
        }
        public void RefreshRiskProfitData()
        {
            // With no legs there is nothing to show. When the chart has no data it is logged, and
            // indicator, risk and close-price data are requested again.
            if (optionInfoDict == null || optionInfoDict.Count == 0) return;
            if (optionAnysis.IsNoData())
            {
                string name = optionTemplate == null ? "new" : optionTemplate.Name;
                LogUtility.LogTableMessage("----------无数据------" + name);
                ReqeustCalcData();
            }
        }
        #region 画图片
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // Fills the whole panel and the header strip, then draws the header labels centered in
            // the rectangles set by OnSizeChanged and the separator lines around the option row
            // and the calculate bar.
            graphics.FillRectangle(BrushManager.Brush_235_235_235,ClientRectangle);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, paremRect);
            graphics.DrawRectangle(PenManager.Pen_153_153_153, paremRect.Left, paremRect.Bottom, paremRect.Right, paremRect.Bottom);
            Font font = FontHelper.GetCurrentFont(false, true, false);
            StringFormat sfCenter = StringFormatManager.StringFormat_VCenter_HCenter;
            graphics.DrawString("标的", font, BrushManager.Brush_73_73_73, targetRect, sfCenter);
            graphics.DrawString("标的价格", font, BrushManager.Brush_73_73_73, priceRect, sfCenter);
            graphics.DrawString("起始日期", font, BrushManager.Brush_73_73_73, dateRect, sfCenter);
            graphics.DrawString("期权", font, BrushManager.Brush_73_73_73, optionStringRect, sfCenter);
            graphics.DrawLine(PenManager.Pen_153_153_153, Left, optionRect.Bottom, Right, optionRect.Bottom);
            graphics.FillRectangle(BrushManager.Brush_194_194_194,caclRect );
            graphics.DrawLine(PenManager.Pen_153_153_153, Left, caclRect.Top, Right, caclRect.Top);
            graphics.DrawLine(PenManager.Pen_153_153_153, Left, caclRect.Bottom, Right, caclRect.Bottom);
        }
        #endregion
        private void OptionCalcStrategy_DataPacketReceived(object sender, DataPacketEventArgs e)
        {
            try
            {
                // Replies for other charts or for requests not made here are ignored; removing the
                // id means a duplicate reply is ignored too.
                if (!requestIdList.Contains(e.DataPacket.MsgId) ||
                    e.DataPacket.ChartId != ChartID) return;
                requestIdList.Remove(e.DataPacket.MsgId);
                switch (e.DataPacket.RequestId)
                {
                    case RequestType.OptionClosePrice60Day:
                        break;
                    // Close price type 3 is the underlying's price for a past date and feeds
                    // UpdateTargetPrice with isReveData true; other types rebuild the profit
                    // chart.
                    case RequestType.OptionClosePrice:
                        OptionClosePriceDataPacket cp = e.DataPacket as OptionClosePriceDataPacket;
                        if (cp.Type == 3) UpdateTargetPrice(true);
                        else optionAnysis.BuiltProfitChart();
                        break;
                    case RequestType.OptionIndicator:
                        // Indicator results refresh the totals row.
                        Statistics();
                        break;
                    case RequestType.OptionRiskIndicator:
                        // Risk results end a calculation: the calculate button is enabled again
                        // and the chart updated.
                        btnCacl.IsDisabled = false;
                        optionAnysis.UpdateData();
                        break;
                    case RequestType.OptionRate:
                        OptionRateDataPacket rateDataPacket = e.DataPacket as OptionRateDataPacket;
                        // Rates arrived; with the date-change flag only the rate menu is rebuilt,
                        // otherwise every leg's rate is re-picked.
                        UpdateInterestRate(rateDataPacket.IsDateTimeModifyTrigger);
                        break;
                    case RequestType.OptionContract:
                        // Contracts arrived: TradeContract caches them. Then the table is rebuilt,
                        // unless the request came from a date or underlying change, in which case
                        // only the first template open rebuilds it.
                        TradeContract();
                        OptionContractDataPacket ocdpack = e.DataPacket as OptionContractDataPacket;
                        if (!ocdpack.IsDateTimeModifyTrigger || isFirstOpenTemplate)
                        {
                            isFirstOpenTemplate = false;
                            IniTableData();
                        }
                        break;
                    case RequestType.OptionHistory:
                        OptionHistoryInfoDataPacket hpack = e.DataPacket as OptionHistoryInfoDataPacket;
                        // History arrived; it refreshes the legs' volatility unless it was
                        // requested by a date change.
                        if(!hpack.IsDateTimeModifyTrigger)
                        UpdateWaveRateOrPrice();
                        break;
                }
            
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Sends the calculation for all real legs: the indicator and risk requests carry the legs,
        /// the box price and the start date, followed by the underlying's and the options' close
        /// prices. With no real legs nothing is sent.
        /// </summary>
        private void ReqeustCalcData()
        {
            List<OptionInfo> list = new List<OptionInfo>();
            foreach (string id in optionInfoIdList)
            {
                OptionInfo info = optionInfoDict[id];
                if (info == null||info.IsSum) continue;
                list.Add(info);
            }
            if (list.Count > 0)
            {
                double price = 0;
                double.TryParse(price_numericUpDown.Text, out price);
                OptionIndicatorDataPacket dataPack = new OptionIndicatorDataPacket(list, price, StateDateString);
                dataPack.ChartId = ChartID;
                requestIdList.Add(dataPack.MsgId);
                ConnectManager.CreateInstance().Request(dataPack);
                OptionRiskIndicatorDataPacket riskPack=new OptionRiskIndicatorDataPacket(list, price, StateDateString, comChart.SelectedItem.Name);
                riskPack.ChartId = ChartID;
                requestIdList.Add(riskPack.MsgId);
                ConnectManager.CreateInstance().Request(riskPack);
                ReqeustClosePrice(1);
                ReqeustClosePrice(2);
            }
        }
        private bool ReqeustRate(bool isDateTimeModifyTrigger = false)
        {
            // Live rates come from quotes, so for today's date this reports the rates as ready
            // without a request.
            if (IsQuote) return true;
            List<OptionRate> list = GetOptionRateList();
            // With no cached rates, a request is sent for the start date capped at today, and
            // false tells the caller to wait for the OptionRate reply.
            if (list.Count==0)
            {
                DateTime date = dateTimeChart.Value;
                if (date > DateTime.Now) date = DateTime.Now;
                OptionRateDataPacket rateDataPack = new OptionRateDataPacket(date);
                rateDataPack.IsDateTimeModifyTrigger = isDateTimeModifyTrigger;
                rateDataPack.ChartId = ChartID;
                requestIdList.Add(rateDataPack.MsgId);
                ConnectManager.CreateInstance().Request(rateDataPack);
                return false;
            }
            else
            {
                // Cached rates exist; a date change rebuilds the rate menu from them straight
                // away.
                if (isDateTimeModifyTrigger) IniInterestRate();
                return true;
            }
        }
        private void ReqeustWaveRate(List<string> codeList = null,bool isDateTimeModifyTrigger = false)
        {
            // History is only used for past dates, and it is requested only when IsRequestWaveRate
            // finds something missing.
            if (IsQuote) return;
            bool waveRateState=IsRequestWaveRate();
            if (!waveRateState) return;
            DateTime date = dateTimeChart.Value;
            // A future start date asks for today's history, matching the capped date GetDate uses
            // for cache keys.
            if (date > DateTime.Now) date = DateTime.Now;
            OptionHistoryInfoDataPacket historyDataPack = new OptionHistoryInfoDataPacket(comChart.SelectedItem.Name,codeList,date);
            historyDataPack.IsDateTimeModifyTrigger = isDateTimeModifyTrigger;
            historyDataPack.ChartId = ChartID;
            requestIdList.Add(historyDataPack.MsgId);
            ConnectManager.CreateInstance().Request(historyDataPack);
        }
        private bool IsRequestWaveRate()
        {
            Dictionary<string, OptionHistoryInfo> waveDictManager =
                   DataCore.CreateInstance().GetOptionHistory(comChart.SelectedItem.Name);
            // An empty cache always needs a request; otherwise a request is needed when any leg in
            // optionInfoDict has no entry for the capped date.
            if(waveDictManager==null||waveDictManager.Count==0)return true;
            bool isTrue = false;
            string date = GetDate();
            foreach (OptionInfo info in optionInfoDict.Values)
            {
                string id = date + info.Secucode;
                if (!waveDictManager.ContainsKey(id))
                {
                    isTrue = true;
                    break;
                }
            }
            return isTrue;
        }
        /// <summary>
        /// 请求期权历史投资标的列表
        /// </summary>
        /// <param name="isDateTimeModifyTrigger"></param>
        private bool ReqeustOptionContract(bool isDateTimeModifyTrigger = false)
        {
            // Cached contracts for this underlying and date mean no request; true tells the caller
            // the table can be built now.
            string str = comChart.SelectedItem.Name + StateDateString;
            if (tradeContractDict.ContainsKey(str)) return true;
            OptionContractDataPacket contractDataPack = new OptionContractDataPacket(comChart.SelectedItem.Name,StateDateString);
            contractDataPack.IsDateTimeModifyTrigger = isDateTimeModifyTrigger;
            contractDataPack.ChartId = ChartID;
            requestIdList.Add(contractDataPack.MsgId);
            ConnectManager.CreateInstance().Request(contractDataPack);
            return false;
        }
        private void ReqeustClosePrice(int type)
        {
            // Type 1 asks for the underlying's close prices for this underlying and date, only
            // when none are cached.
            if (type == 1)
            {
                string optionCloseStr = comChart.SelectedItem.Name + StateDateString;
                List<double> closeList = DataCore.CreateInstance().GetOptionClosePriceData(optionCloseStr);
                if (closeList == null || closeList.Count == 0)
                {
                    OptionClosePriceDataPacket priceDataPack = new OptionClosePriceDataPacket(
                    comChart.SelectedItem.Name, StateDateString, 1);
                    requestIdList.Add(priceDataPack.MsgId);
                    priceDataPack.ChartId = ChartID;
                    ConnectManager.CreateInstance().Request(priceDataPack);
                }
            }
            else if (type == 2)
            {
                // Type 2 asks once per distinct Secucode for option close prices not already
                // cached for the start date; when nothing is missing, no request is sent.
                List<string> waveCodeList = new List<string>();
                foreach (OptionInfo info in optionInfoDict.Values)
                {
                    if (info.IsSum) continue;
                    double waveRateValue = DataCore.CreateInstance().GetOptionHistoryClosePrice(info.Secucode + StateDateString);
                    if (waveCodeList.Contains(info.Secucode) || waveRateValue != double.MinValue) continue;
                    waveCodeList.Add(info.Secucode);
                }
                if (waveCodeList.Count == 0) return;
                OptionClosePriceDataPacket priceDataPack = new OptionClosePriceDataPacket(
                comChart.SelectedItem.Name, StateDateString, waveCodeList);
                requestIdList.Add(priceDataPack.MsgId);
                priceDataPack.ChartId = ChartID;
                ConnectManager.CreateInstance().Request(priceDataPack);
            }
            else
            {
                // Any other type asks for the underlying's price on a past date; skipped for
                // today, where live quotes are used.
                if (IsQuote) return;
                OptionClosePriceDataPacket priceDataPack = new OptionClosePriceDataPacket(
                    comChart.SelectedItem.Name, StateDateString, 3);
                requestIdList.Add(priceDataPack.MsgId);
                priceDataPack.ChartId = ChartID;
                ConnectManager.CreateInstance().Request(priceDataPack);
            }
        }
        public void RequestQuoteData()
        {
            // Asks the host for live quotes of every code in GetInnerCodeList, only for today's
            // date, and marks the data as not yet received.
            List<int> innerCodeList = GetInnerCodeList();
            if (IsQuote)
            {
                isRecived = false;
                if (QuoteQuestData != null) QuoteQuestData(innerCodeList, indCodeList);
            }
        }
        public void UpdateQuoteData()
        {
            // Acts once per request: the first call after RequestQuoteData rebuilds the Shibor
            // menu and refreshes the price, volatility and rates; later calls do nothing until the
            // next request.
            if (!isRecived)
            {
                isRecived = true;
                if (IsQuote)
                {
                    // The first quote arrival moves priceUpdate from −1 to 0, so the price it sets
                    // does not count as an edit; later arrivals set 1.
                    if (priceUpdate == -1) priceUpdate = 0;
                    else priceUpdate = 1;
                    IniInterestRate();
                    RefreshPramaData();
                }
                if (isNew)
                {
                    isNew = false;
                }
            }
        }
        private double GetValue(string indCode, int innerCode, string code)
        {
            // double.MinValue is the "no value" marker used throughout the class for a missing
            // handler, dictionary, inner code or indicator.
            if (GetQuoteData == null) return double.MinValue;
            Dictionary<int, List<KeyValuePair<string, double>>> dict=
            GetQuoteData(new List<int> { innerCode }, indCodeList);
            if (dict == null) return double.MinValue;
            if(dict!=null&&dict.ContainsKey(innerCode))
            {
                foreach (KeyValuePair<string, double> kPair in dict[innerCode])
                {
                    if (kPair.Key != indCode) continue;
                    TestLog(indCode, code, kPair.Value);
                    return kPair.Value;
                }
            }
            TestLog(indCode, code, double.MinValue);
            return double.MinValue;
        }
        private void TestLog(string str,string code,double dvalue)
        {
        }
        private void UpdateTargetPrice(bool isReveData=false)
        {
            // Live mode: before 8:35 or after 9:30 a missing price, or quotes not yet received,
            // triggers a new quote request. Inside that window nothing is requested; for example,
            // at 9:00 a missing price is simply left as it is.
            if (IsQuote)
            {
                DateTime now = DateTime.Now;
                DateTime dtBefore = new DateTime(now.Year, now.Month, now.Day, 8, 35, 0);
                DateTime dtAfter = new DateTime(now.Year, now.Month, now.Day, 9, 30, 0);
                bool isTime = now < dtBefore || now > dtAfter;
                double price = GetValue(NewPrice, comChart.SelectedItem.Id, comChart.SelectedItem.Name);
                if ((price == double.MinValue || !isRecived) && isTime)
                {
                    RequestQuoteData();
                }
                else if (price != double.MinValue)
                {
                    // The first price fetched after opening a template is skipped, so the
                    // template's saved price stays; SetBaeInfo is not called on that path.
                    if (isTemplateFirst)
                    {
                        isTemplateFirst = false;
                        return;
                    }
                    SetValueForNumber cc = new SetValueForNumber(SetValue);
                    ParentControl.Invoke(cc, price, false);
                }
            }
            else
            {
                // Past dates read the cached close. If none is cached, type 3 is requested, unless
                // this call is from that reply, in which case the value is written as it is.
                double price = DataCore.CreateInstance().GetOptionHistoryClosePrice(comChart.SelectedItem.Name + StateDateString);
                if (price == double.MinValue && !isReveData) ReqeustClosePrice(3);
                else
                {
                    if (isTemplateFirst)
                    {
                        isTemplateFirst = false;
                        return;
                    }
                    SetValueForNumber cc = new SetValueForNumber(SetValue);
                    ParentControl.Invoke(cc, price, false);
                }
            }
            // The analysis chart gets the resulting underlying, price and start date.
            SetBaeInfo();
        }
        
        private delegate void SetValueForNumber(double dou, bool isIni);
        private void SetValue(double dou,bool isIni)
        {
            // The first value only records curPrice. Later, a different price marks the strategy
            // modified unless isIni is true, as for a loaded template price.
            if (string.IsNullOrEmpty(curPrice))
            {
                curPrice = dou.ToString();
            }
            else
            {
                if (curPrice != dou.ToString() && !isIni)
                {
                    curPrice = dou.ToString();
                    isModify = true;
                }
            }
            price_numericUpDown.Text = dou.ToString();
            // The box border turns red for a price of 0 or less.
            price_numericUpDown.BorderPen = dou > 0 ? PenManager.Pen_153_153_153 : PenManager.Pen_223_0_0;
        }
        private void Calc()
        {
            // Calc can be reached from IniTableData, so focus and the message are sent through
            // Invoke to ParentControl's thread.
            if (string.IsNullOrEmpty(price_numericUpDown.Text) ||
                price_numericUpDown.Text == "0")
            {
                ControlFocus focus = new ControlFocus(PriceNumFocus);
                ParentControl.Invoke(focus);
                ShowErrorInfo("标的价格需大于0");
                return;
            }
            string errorInfo = "";
            // Validation failures repaint the error cells, show the first message and stop before
            // anything is requested.
            if (ShowMsg(out errorInfo))
            {
                FillDataMerge();
                ShowErrorInfo(errorInfo);
                return;
            }
            
            SetBaeInfo();
            // The calculate button stays disabled until the OptionRiskIndicator reply arrives.
            btnCacl.IsDisabled = true;
            // Changed strategies merge identical legs (which also updates names and prices);
            // unchanged ones only refresh names and market prices.
            if (isModify) MergeContract(false);
            else UpdateDisplayName(optionInfoDict, false);
            optionAnysis.UpdateCheckBox(optionInfoDict);
            ReqeustCalcData();
        }
        private void AddNew()
        {
            // Needs at least one real leg to clone, and stops at 21 entries: 20 legs plus the
            // total row.
            if (optionInfoIdList.Count < 2) return;
            if (optionInfoIdList.Count >= 21)
            {
                ShowErrorInfo("最大可添加条数20");
                return;
            }
            isModify = true;
            // Clones the last real leg, the one just above the total row, gives it a new id and
            // inserts it before the total row.
            string id = optionInfoIdList[optionInfoIdList.Count - 2];
            OptionInfo info = optionInfoDict[id];
            OptionInfo newInfo = CreateOptionInfo();
            newInfo.Copy(info);
            newInfo.Id = Guid.NewGuid().ToString();
            int index = optionInfoIdList.Count - 1;
            optionInfoIdList.Insert(index, newInfo.Id);
            optionInfoDict[newInfo.Id] = newInfo;
            
            SetDataSource();
            // Selects and scrolls to the new leg.
            FixRow(newInfo.Id);
            FillDataMerge();
        }
        private void Selected()
        {
            List<OptionInfo> list = new List<OptionInfo>();
            foreach (string id in optionInfoIdList)
            {
                OptionInfo info = optionInfoDict[id];
                if (info.IsSum) continue;
                // Each leg passed to the picker dialog is written to the log with its contract
                // name, strike and expiry.
                LogUtility.LogTableMessage("Contract_Name="+info.Contract_Name + " Price=" + info.Price+" Date="+info.Date);
                list.Add(info);
            }
            SelectOptionForm frm = new SelectOptionForm();
            string key = comChart.SelectedItem.Name + StateDateString;
            // The dialog is given this underlying's cached contracts and the current legs.
            Dictionary<string, OptionInfo> infoDict=tradeContractDict.ContainsKey(key)?tradeContractDict[key]:new Dictionary<string,OptionInfo>();
            frm.SelectedOption.SelectedChart.SetContract(infoDict, list);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                Dictionary<string, OptionInfo> dict=  frm.SelectedOption.SelectedChart.GetOptionInfoList();
                // An empty choice leaves the table as it was.
                if (dict.Count == 0) return;
                isModify = true;
                // The chosen legs replace the table entirely, and their rates are filled from a
                // freshly built Shibor menu.
                errorDict.Clear();
                optionInfoIdList.Clear(); optionInfoDict.Clear();
                List<OptionInfo> infoList=new List<OptionInfo>();
                IniInterestRate();
                foreach (OptionInfo info in dict.Values)
                {
                    optionInfoIdList.Add(info.Id);
                    optionInfoDict[info.Id] = info;
                    infoList.Add(info);
                    if (info.IsSum) continue;
                    string rate = GetInterestRate(info.InterestRateType);
                    if (interstItemList.Count > 0)
                    {
                        foreach (Item item in interstItemList)
                        {
                            if (item.ItemText != rate) continue;
                            info.InterestRateValue = item.Data;
                            break;
                        }
                    }
                }
                // The total row is appended last, then volatility is refreshed for the new legs.
                optionInfoIdList.Add(sumInfo.Id);
                optionInfoDict[sumInfo.Id] = sumInfo;
                UpdateWaveRateOrPrice();
                SetDataSource();
                if (tableChart.SelectedCodeList != null)
                {
                    tableChart.SelectedCodeList.Clear();
                    // The first leg is selected when there is at least one.
                    if (optionInfoIdList.Count > 1) tableChart.SelectedCodeList.Add((optionInfoIdList[0]));
                }
                FillDataMerge();
            }
            frm = null;

        }
        private delegate void ControlFocus();
        private void PriceNumFocus()
        {
            price_numericUpDown.Focus();
        }
        private void Price_numericUpDown_TextBoxVisibled(bool isVisible)
        {
            if (isVisible)
            {
                // Showing the text box counts as the user starting to edit, so later changes mark
                // the strategy modified.
                if (priceUpdate == 0) priceUpdate = 1;
            }
        }
        private void Price_numericUpDown_NumberValueChanged(string id, double value)
        {
            double dou = 0;
            if (Double.TryParse(price_numericUpDown.Text, out dou))
            {
                // While priceUpdate is 0 a price change is treated as loaded data, not an edit. A
                // value of 0 shows the tip and a red border.
                if (priceUpdate != 0) isModify = true;
                price_numericUpDown.IsShowTip = dou==0;
                price_numericUpDown.BorderPen = price_numericUpDown.IsShowTip ? PenManager.Pen_223_0_0 : PenManager.Pen_153_153_153;
            }
        }
        private void NumericUpDown_ButtonClick(object sender, EventArgs e)
        {
            // A manual refresh counts as an edit, so the refreshed price marks the strategy
            // modified if it differs.
            priceUpdate = 1;
            RefreshPramaData();
        }
        private void RefreshPramaData()
        {
            try
            {
                // Refreshes the underlying's price, then each real leg's live volatility (implied
                // or historical ×100) and its Shibor rate from quotes.
                UpdateTargetPrice(false);
                bool isH_Or_W = false;
                for (int i = 0; i < optionInfoIdList.Count; i++)
                {
                    string id = optionInfoIdList[i];
                    OptionInfo info = optionInfoDict[id];
                    if (info.IsSum) continue;
                    double wave = double.MinValue;
                    switch (info.WaveRateType)
                    {
                        case WaveRate.Hide:
                            double price = GetValue(Hide_Rate, info.InnerCode, info.Secucode);
                            if (price != double.MinValue) 
                                wave = price *100;
                            break;
                        case WaveRate.History:
                            double newPrice = GetValue(History_Rate, info.InnerCode, info.Secucode);
                            if (newPrice != double.MinValue) 
                                wave = newPrice *100;
                            break;
                    }
                    // Only legs with a quoted volatility are updated and revalidated; the table
                    // repaints only if at least one was.
                    if (wave != double.MinValue)
                    {
                        isH_Or_W = true;
                        info.WaveRateValue = wave;
                        Error(info.Id, 14, wave <= 0 ? "波动率不能为0或负数" : "");
                    }

                    
                    double interestValue = GetQuoteInterRate(info.InterestRateType);
                    if (interestValue != double.MinValue)
                    {
                        info.InterestRateValue = interestValue;
                        // The rate menu is rebuilt each time a leg gets a live rate, so the menu
                        // shows current values.
                        IniInterestRate();
                    }
                }
                if (isH_Or_W) FillDataMerge();
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("期权计算器：" + e.Message + e.StackTrace);
            }
        }
        private void DateTimeChart_ValueChanged(DateTime dateTime)
        {
            // Refresh button visibility and the underlying's price follow the new date first.
            IsShowRefreshButton();
            UpdateTargetPrice(false);
            // Only a different date marks the strategy modified.
            if (curStartDateTime != dateTime)
            {
                curStartDateTime = dateTime;//起始日期 
                isModify = true;
            }
            // Rates, history and contracts are requested with the date-change flag, so their
            // replies refresh caches and menus without rebuilding or re-pricing the legs.
            bool isShibor = ReqeustRate(true);
            if (isShibor) UpdateInterestRate(true);
            ReqeustWaveRate(null,IsQuote);
            ReqeustOptionContract(true);
        }
        private void OptionAnysis_OnMouseDownEvent(object sender, EventArgs e)
        {
            // The chart passes MouseEventArgs, so the location can be used to commit an open edit.
            MouseEventArgs temp = (MouseEventArgs)e;
            HideControl(temp.Location);
        }
        private void ComMenu_SelectedItemChanged(Item item)
        {
            // The chosen source applies to the table's selected leg; with no selection nothing
            // happens.
            if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0) return;
            isModify = true;
            OptionInfo info = optionInfoDict[tableChart.SelectedCodeList[0]];
            switch (curColIndex)
            {
                // Implied and historical copy the menu item's value into the leg; custom keeps the
                // leg's own custom value. Each choice re-checks the volatility value.
                case 13:
                    switch (item.Name)
                    {
                        case "hide":
                            info.WaveRateValue = item.Data;
                            info.WaveRateType = WaveRate.Hide;
                            Error(info.Id, 14, item.Data <= 0 ? "波动率不能为0或负数" : "");
                            break;
                        case "history":
                            info.WaveRateValue = item.Data;
                            info.WaveRateType = WaveRate.History;
                            Error(info.Id, 14, item.Data <= 0 ? "波动率不能为0或负数" : "");
                            break;
                        case "customer":
                            info.WaveRateType = WaveRate.Customer;
                            Error(info.Id, 14, info.WaveRateValue_Customer <= 0 ? "波动率不能为0或负数" : "");
                            break;
                    }
                    break;
                case 15:
                    // Shibor items are matched by code and copy their rate into the leg; custom
                    // keeps the leg's own custom rate.
                    switch (item.Code)
                    {
                        case "Shibor1Y.IB":
                            info.InterestRateType = InterestRate.One_Year;
                            info.InterestRateValue = item.Data;
                            break;
                        case "Shibor1M.IB":
                            info.InterestRateType = InterestRate.One_Month;
                            info.InterestRateValue = item.Data;
                            break;
                        case "Shibor1W.IB":
                            info.InterestRateType = InterestRate.One_Week;
                            info.InterestRateValue = item.Data;
                            break;
                        case "Shibor2W.IB":
                            info.InterestRateType = InterestRate.Two_Week;
                            info.InterestRateValue = item.Data;
                            break;
                        case "Shibor3M.IB":
                            info.InterestRateType = InterestRate.Three_Month;
                            info.InterestRateValue = item.Data;
                            break;
                        case "Shibor6M.IB":
                            info.InterestRateType = InterestRate.Six_Month;
                            info.InterestRateValue = item.Data;
                            break;
                        case "Shibor9M.IB":
                            info.InterestRateType = InterestRate.Nine_Month;
                            info.InterestRateValue = item.Data;
                            break;
                        case "ShiborO/N.IB":
                            info.InterestRateType = InterestRate.Overnight;
                            info.InterestRateValue = item.Data;
                            break;
                        case "customer":
                            info.InterestRateType = InterestRate.Customer;
                            break;
                    }
                    break;
            }
            FillDataMerge();
        }
        private void ComChart_SelectedItemChanged(Item item)
        {
            try
            {
                HideControl(new Point(-1, -1));
                // Re-selecting the same underlying does nothing.
                if (curId == item.Id) return;
                if (optionTemplate != null)
                {
                    // For a template, switching back to its own underlying does not count as a
                    // change.
                    if (optionTemplate.Id != item.Id) isModify = true;
                }
                else
                {
                    if (curId != item.Id)
                    {   
                        isModify = true;
                    }
                }
                curId = item.Id;
                // The new underlying's price and contracts are fetched; the contract request has
                // the date-change flag, so existing legs are kept.
                UpdateTargetPrice(false);
                    ReqeustOptionContract(true);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }
        private void BtnChart_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart btn = sender as ButtonExChart;
            try
            {
                
                // Commits any open cell edit before the button acts, so saves and calculations see
                // it.
                HideControl(e.Location);
                switch (btn.ID)
                {
                    case "select":
                        ModuleStatical.Instance.OptionCalcBuringPoint(OptionCalcModuleType.SelectOption, null);
                        Selected();
                        break;
                    case "add":
                        ModuleStatical.Instance.OptionCalcBuringPoint(OptionCalcModuleType.AddOption, null);
                        AddNew();
                        break;
                    case "save":
                        // The rightmost DPI-scaled 14 pixels of the save button open the Save As
                        // menu; the rest of the button saves.
                        int bwidth = DPIHelper.Instance.GetDPIValue(14);
                        Rectangle drop = new Rectangle(btn.Right - bwidth, btn.Top, bwidth, btn.Height);
                        if (drop.Contains(e.Location))
                        {
                            save_expand_menu.Show(ParentControl, new Point(btn.Left, btn.Bottom), "");
                        }
                        else
                        {
                            SaveTemplate();
                        }
                        break;
                    case "cacl":
                        ModuleStatical.Instance.OptionCalcBuringPoint(OptionCalcModuleType.CalcButton, null);
                        Calc();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace+" id="+btn.ID);
            }
        }
        private void BtnAdd_MouseUp(object sender, EventArgs e)
        {
            HideControl(new Point(-1, -1));
            ModuleStatical.Instance.OptionCalcBuringPoint(OptionCalcModuleType.AddOption, null);
            AddNew();
        }
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            // Any click on the panel commits an open cell edit.
            HideControl(e.Location);
        }
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // Dragging the splitter changes the table height, clamped between 64 and Height − 102.
            // For example, a 600-pixel panel caps it at 498, so 520 becomes 498 and perHeight
            // 0.83.
            if (optionAnysis != null && optionAnysis.IsSplitMouseDown)
            {
                tableHeight += optionAnysis.ModifySize(e.Y);
                int max = Height - 84 - 18;
                if (tableHeight < 64) tableHeight = 64;
                if (tableHeight > max) tableHeight = max;
                perHeight = tableHeight * 1.0f / Height;
                SetClient(true);
            }
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Lays out the header row left to right: 标的 label, underlying selector, price label,
            // price box, date label, date picker. The option row with its select button goes
            // beneath it.
            paremRect = new Rectangle(Left, Top, Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
            targetRect = new Rectangle(Left + padding, paremRect.Top + 2, DPIHelper.Instance.GetDPIValue(36), Height > 0 ? paremRect.Height : 0);
            int comHeight = DPIHelper.Instance.GetDPIValue(22);
            comChart.ClientRectangle = new Rectangle(targetRect.Right, paremRect.Top + (paremRect.Height - comHeight) / 2,
                DPIHelper.Instance.GetDPIValue(180), Height > 0 ? comHeight : 0);
            priceRect = new Rectangle(comChart.Right + padding, targetRect.Top, DPIHelper.Instance.GetDPIValue(65), targetRect.Height);
            price_numericUpDown.ClientRectangle = new Rectangle(priceRect.Right, comChart.Top, DPIHelper.Instance.GetDPIValue(100), comChart.Height);
            dateRect = new Rectangle(price_numericUpDown.Right + padding, targetRect.Top, priceRect.Width, targetRect.Height);
            dateTimeChart.ClientRectangle = new Rectangle(dateRect.Right, comChart.Top, DPIHelper.Instance.GetDPIValue(120), comChart.Height);

            optionRect = new Rectangle(targetRect.Left, paremRect.Bottom + 1, paremRect.Width, paremRect.Height);
            optionStringRect = new Rectangle(optionRect.Left, optionRect.Top + 2, targetRect.Width, optionRect.Height);
            btnChart.ClientRectangle = new Rectangle(optionStringRect.Right, optionRect.Top + (optionStringRect.Height - comHeight) / 2,
                DPIHelper.Instance.GetDPIValue(112), comHeight);
            
            // The table, calculate bar, buttons and chart are placed by SetClient, which here
            // recomputes the table height from perHeight.
            SetClient(false);
        }
        private void SetClient(bool isDrop)
        {
            // The table height is taken from perHeight the first time the panel has a height, and
            // on every resize; while dragging, the height set by OnMouseMove is kept.
            if (isFirst && Height > 0)
            {
                isFirst = false;
                tableHeight = Convert.ToInt32(Height * perHeight);
            }
            if (!isDrop)
            {
                tableHeight = Convert.ToInt32(Height * perHeight);
            }
            int mergeHeight = Height > 0 ? tableHeight : 0;
            
            tableChart.ClientRectangle =
                    new Rectangle(Left, optionStringRect.Bottom + 1, Width, mergeHeight);
            caclRect = new Rectangle(Left, tableChart.Bottom + 1, Width, paremRect.Height);
            int colWidth = Left;
            // Total width of the 19 frozen columns, used to line the save and calculate buttons up
            // with the end of the input columns.
            for (int i = 0; i < frozenColumnCount; i++)
            {
                colWidth += tableChart.ColumnList[i].Width;
            }
            btnAdd.ClientRectangle = new Rectangle(
                Left + 80, 
                caclRect.Top + (caclRect.Height - btnChart.Height)/2, 
                DPIHelper.Instance.GetDPIValue(80), btnChart.Height);
            // The save button starts 170 pixels left of that edge, then is pulled left so save and
            // calculate fit before Right. For example, with Right 850 and buttons 80 wide, 730
            // becomes 670.
            int xpos = Left + colWidth - 170;
            if (xpos + btnAdd.Width * 2 + 20 > Right) xpos = Right - btnAdd.Width * 2 - 20;
            // The save button never overlaps btnAdd; it moves to 10 pixels after btnAdd when
            // needed.
            if (xpos <= btnAdd.Right) xpos = btnAdd.Right + 10;
            btnSave.ClientRectangle = new Rectangle(xpos, btnAdd.Top, btnAdd.Width, btnAdd.Height);
            btnCacl.ClientRectangle = new Rectangle(btnSave.Right  + 10, btnAdd.Top, btnAdd.Width, btnAdd.Height);

            // The analysis chart fills the rest of the panel below the calculate bar.
            optionAnysis.ClientRectangle = new Rectangle(Left, caclRect.Bottom + 1, Width, Height > 0 ? Bottom - caclRect.Bottom - 1 : 0);
            InvalidateAll();
        }
        public override void Dispose()
        {
            try
            {
                // Detaches from the shared ConnectManager event first, so replies arriving during
                // disposal are not handled.
                ConnectManager.CreateInstance().DataPacketReceived -= OptionCalcStrategy_DataPacketReceived;
                base.Dispose();
#region Events
        // Clearing the delegates drops references to the host's handlers.
        QuoteQuestData = null;
                GetQuoteData = null;
                IsRepeatName = null;
                CurrentTabName = null;
                TemplateChanged = null;
#endregion
                comChart = null;
                price_numericUpDown = null;
                dateTimeChart = null;
                btnChart = null;
                btnAdd = null;
                btnSave = null;
                btnCacl = null;
                optionAnysis = null;
                statisticInfo = null;
                // The in-cell editors and menus are disposed because this class created them; the
                // others are only released.
                if (num != null)
                {
                    num.Dispose(); num = null;
                }
                if (comMenu != null)
                {
                    comMenu.Dispose(); comMenu = null;
                }
                if (save_expand_menu != null)
                {
                    save_expand_menu.Dispose();save_expand_menu = null;
                }
                if (dateTimeCon != null)
                {
                    dateTimeCon.Dispose();
                    dateTimeCon = null;
                }
                tableChart = null;
                rowList = null;
                sumInfo = null;
                optionTemplate = null;
                // Lists are emptied so their items and ids are released along with this object.
                ItemDispose(waveItemList);
                ItemDispose(interstItemList);
                ListIntDispose(requestIdList);
                ListStringDispose(indCodeList);
                ListStringDispose(optionInfoIdList);
                tradeContractDict = null;
                errorDict = null;
                optionInfoDict = null;
                ParentControl = null;
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("期权计算器：" + e.Message + e.StackTrace);
            }
        }
        private delegate void ShowMessageHandler(string msg);
        private void ItemDispose(List<Item> itemList)
        {
            // Empties the list and trims its capacity; a null list is ignored.
            if (itemList == null) return;
            itemList.Clear();
            itemList.TrimExcess();
            itemList = null;
        }
        private void ListIntDispose(List<int> intList)
        {
            if (intList == null) return;
            intList.Clear();
            intList.TrimExcess();
            intList = null;
        }
        private void ListStringDispose(List<string> intList)
        {
            if (intList == null) return;
            intList.Clear();
            intList.TrimExcess();
            intList = null;
        }
    }
}
