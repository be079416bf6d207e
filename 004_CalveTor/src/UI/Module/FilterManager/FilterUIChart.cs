/*
 * Hosts a stock-screening condition editor. A table shows one row per indicator column (row
 * number, name, parameters, operator, value, unit), and below it an expression box combines the
 * rows by row number, such as #1 AND #2. SetSource and AddRow give each column a display row
 * number. UpdateFilter copies the StockFilterHelper's existing filters into the operator, value
 * and comparison dictionaries, and FillData copies those dictionaries into whichever table rows
 * are visible. Clicks on the table open menus and editors, and ItemClick,
 * operateMenu_SelectedItemChanged and CloseControl write the user's choices back and extend the
 * expression. ExcuteNew turns the referenced rows into helper filters, validates the expression in
 * column-number form and raises ExcuteEvent; the helper's IsHasOperator flag separates a
 * free-expression mode from a plain AND-join mode.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using EmCore.Utils;
using System.Collections.Generic;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.Data.DataCore;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.FilterManager.FilterForm;
using CalveTor.UI.Module.Parameter;

namespace CalveTor.UI.Module.FilterManager
{
    /// <summary>
    /// All per-row state lives in dictionaries keyed by the column's ColumnNumber, not by table
    /// position. Rows can therefore scroll, be deleted or be renumbered without losing their
    /// operators and values. The visible table is only a window that FillData rebuilds from these
    /// dictionaries.
    /// </summary>
    public class FilterUIChart : ChartBase
    {
        #region Variable Declaration
        /// <summary>
        /// 删除行委托
        /// </summary>
        public delegate void DeleteRowHandler(int colNumer, string filter);
        /// <summary>
        /// 删除行
        /// </summary>
        public event DeleteRowHandler DeleteRowEvent = null;

        /// <summary>
        /// 控件初始化委托
        /// </summary>
        private delegate void IniControlDelegate();
        /// <summary>
        /// 执行筛选
        /// </summary>
        public event EventHandler ExcuteEvent = null;

        /// <summary>
        /// 表达式高度变化
        /// </summary>
        public delegate void ExpressHeightChangeHandler(int changedHeight);
        /// <summary>
        /// 表达式高度变化
        /// </summary>
        public event ExpressHeightChangeHandler ExpressHeightChange = null;


        /// <summary>
        /// 鼠标按下
        /// </summary>
        public delegate void MouseDownHandler();
        /// <summary>
        /// 鼠标按下
        /// </summary>
        public event MouseDownHandler FilterMouseDown = null;

        /// <summary>
        /// Passed to ExcuteNew for TOP/BOTTOM thresholds. Together with DataCore's
        /// IsUserFormatString flag it decides whether UpdateFilter formats numbers with the user
        /// format string, which happens only in STOCK mode, or with the default FormatString.
        /// </summary>
        private BrowserType browserMode = BrowserType.STOCK;

        /// <summary>
        /// A plain WinForms text box that SetShowControl places over the value cell of a string
        /// column. CloseControl copies its text into operateValueDict once the user clicks outside
        /// it.
        /// </summary>
        private TextBox textBox = null;
        /// <summary>
        /// Value editor for numeric and date columns, showing either a single value or a start and
        /// end pair. CloseControl reads its Result list and formats it into the stored value text.
        /// </summary>
        private BetweenUserControl emBeweenControl = null;
        private uint parentChartId;
        /// <summary>
        /// In-chart editor for the condition expression. Its Text is the editable copy of
        /// strExpress and is kept in step from both sides: TextBoxNew_TextBoxVisibleChanged copies
        /// it back, while SetSource, UpdateFilter, ItemClick and ExcuteNew read or write it.
        /// </summary>
        private TextBoxChartNew textBoxNew = null;
        /// <summary>
        /// Serves both the operator list (SetOperater) and the unit list (SetUnitCombox).
        /// comIndMenu lists the columns a row can be compared against. Both menus raise the same
        /// operateMenu_SelectedItemChanged handler.
        /// </summary>
        private DropContextMenu operateMenu = null;
        private DropContextMenu comIndMenu = null;
        /// <summary>
        /// Set by Refresh from Height &gt; 0; while it is false DrawBackground paints nothing of
        /// the expression area.
        /// </summary>
        bool isShow = false;
        /// <summary>
        /// 
        /// </summary>
        private Rectangle rectTxtbox = new Rectangle();
        /// <summary>
        /// 分割条
        /// </summary>
        private HSplit hs_split = null;
        /// <summary>
        /// The expression as the user sees it, with conditions referenced by display row number
        /// such as #1. ExcuteNew translates it to the helper's "#" + column number keys before
        /// validation.
        /// </summary>
        string strExpress = "";

        /// <summary>
        /// filterStrRect and btnRect are laid out in OnSizeChanged. helpRect is set in
        /// DrawBackground and hit-tested in OnMouseClick, so the help icon only responds after the
        /// area has been painted at least once.
        /// </summary>
        private Rectangle filterStrRect = new Rectangle();
        private Rectangle btnRect = new Rectangle();
        private Rectangle helpRect = new Rectangle();
        /// <summary>
        /// Height of the split bar along the bottom edge. It is also subtracted from the painted
        /// background height while the split is shown.
        /// </summary>
        private const int cancelHeight = 5;
        /// <summary>
        /// Fixed height of the collapsed expression area under the table: 38 DPI-scaled units, or
        /// 33 once IsShowSplit is set to false. OnSizeChanged gives the table the height that
        /// remains after this and expandHeight.
        /// </summary>
        private int expressHeight;

        /// <summary>
        /// Used by BarchRemoveFilter and ItemClick to rewrite strExpress; ExpressParse creates its
        /// own instance instead.
        /// </summary>
        private FilterExpressUtil filterExpressUtil = new FilterExpressUtil();

        /// <summary>
        /// The three buttons are told apart only by their ID ("excute", "clear", "expand") in the
        /// single click handler btnExtuce_ButtonClick.
        /// </summary>
        private ButtonExChart btnExtuce = null;

        private ButtonExChart btnClear = null;
        private ButtonExChart btnExpand = null;

        /// <summary>
        /// Extra height of the expanded expression area: 116 DPI-scaled units while isUp, otherwise
        /// 0. It is added to the text box and the painted background, and subtracted from the table
        /// in OnSizeChanged.
        /// </summary>
        private int expandHeight = 0;
        /// <summary>
        /// True while the expression box is expanded to several lines; DrawBackground keeps line
        /// breaks only in this state.
        /// </summary>
        private bool isUp = false;

        /// <summary>
        /// Full-width semicolon separating the start and end of a between value, e.g.
        /// "1.0000；5.0000". UpdateFilter, CloseControl and ExcuteNew all build or split on this
        /// same character, so their formats must stay in step.
        /// </summary>
        private const string splitStr = "；";

        private Point showLocation = new Point();

        /// <summary>
        /// Time of the last accepted click on the execute button; clicks within 80 ms of it are
        /// ignored.
        /// </summary>
        DateTime curTime = DateTime.Now;

        /// <summary>
        /// Operator captions for "equals empty" and "not equal to empty"; neither carries a value.
        /// ExcuteNew encodes them with a marker value per data type, and UpdateFilter recognises
        /// the same markers to restore these captions.
        /// </summary>
        private const string str_null = "等于空值";
        private const string str_nonull = "不等于空值";

        /// <summary>
        /// Condition table with columns by index: 0 row number, 1 hidden copy of the row number
        /// used as the lookup key, 2 indicator name with delete button, 3 parameters with edit
        /// button, 4 operator, 5 value, 6 unit.
        /// </summary>
        private Analysis.TableNew.TableChart tableChart = null;
        /// <summary>
        /// Rows currently rendered, handed over in TableChart_FillDataChanged; entry j shows
        /// colList[firstRowIndex + j].
        /// </summary>
        private List<GarmeRia> rowList = null;

        private int firstRowIndex = 0;
        private int lastRowIndex = 0;

        /// <summary>
        /// Conditions in display order; SetSource gives position i the row number "#" + (i + 1).
        /// </summary>
        private List<CyviRa> colList = null;

        ///记录每个列列编号对应的列
        private Dictionary<int, CyviRa> colNoColDict = null;
        /// <summary>
        /// 表达式执行类
        /// </summary>
        StockFilterHelper _stockFilterHelper = null;


        /// <summary>
        /// Operator caption per column number as shown in table column 4, e.g. "&gt;=", "TOP" or
        /// the between caption. operateValueDict holds the value text for column 5.
        /// colNoAndRowNoDict holds the display row number, such as "#2", per column number.
        /// </summary>
        Dictionary<int, string> operateDict = null;//记录每一行的操作符
        Dictionary<int, string> operateValueDict = null;
        Dictionary<int, string> colNoAndRowNoDict = null;//记录列编号

        /// <summary>
        /// For rows using a compare-with-indicator operator, maps the row's column number to the
        /// column number it is compared with. ExcuteNew stops with a message when such a row has no
        /// entry.
        /// </summary>
        Dictionary<int, int> colNoAndCompreNoDict = null;
        /// <summary>
        /// Table-relative row and column of the last mouse down. Menu and editor handlers read them
        /// later to find the row being edited.
        /// </summary>
        int curRowIndex = 0;
        int curColumnIndex = 0;

        /// <summary>
        /// 是否显示分割条
        /// </summary>
        private bool isShowSplit = true;

        #endregion

        #region 构造函数
        /// <summary>
        /// 条件选股入口
        /// </summary>
        /// <param name="pControl"></param>
        /// <param name="parentChartId"></param>
        /// <param name="_browserMode"></param>
        public FilterUIChart(Control pControl, uint parentChartId, BrowserType _browserMode = BrowserType.STOCK)
        {
            // Collapsed expression height; assigning IsShowSplit = false can lower it afterwards.
            expressHeight = DPIHelper.Instance.GetDPIValue(38);

            colNoAndCompreNoDict = new Dictionary<int, int>();
            colNoColDict = new Dictionary<int, CyviRa>();
            operateDict = new Dictionary<int, string>();
            operateValueDict = new Dictionary<int, string>();
            colNoAndRowNoDict = new Dictionary<int, string>();

            // Assigning true leaves expressHeight at 38; only assigning false changes it.
            IsShowSplit = true;
            this.ParentControl = pControl;


            browserMode = _browserMode;
            this.parentChartId = parentChartId;
            // Child charts join Charts in this order: split bar, the three buttons, then the table
            // (IniTable) and the expression editor (IniControl).
            hs_split = new HSplit() { BottomLine = true };
            hs_split.ParentControl = this.ParentControl;
            this.Charts.Add(hs_split);

            // Only the execute button gets a caption; the clear and expand buttons are image-only,
            // and IniImage gives them their images.
            btnExtuce = new ButtonExChart(pControl);
            btnExtuce.ID = "excute";
            btnExtuce.Caption = "执行";
            btnExtuce.FontSolidBrush = BrushManager.Brush_255_255_255;
            this.Charts.Add(btnExtuce);

            btnClear = new ButtonExChart(pControl);
            btnClear.ID = "clear";
            this.Charts.Add(btnClear);

            btnExpand = new ButtonExChart(pControl);
            btnExpand.ID = "expand";
            this.Charts.Add(btnExpand);

            IniTable();

            // IniControl creates WinForms controls and adds them to the parent's Controls, so it
            // runs through Control.Invoke on the parent's UI thread. Invoke waits for it to
            // finish, so textBoxNew exists once the constructor returns. Invoke also needs the
            // parent's window handle to exist already.
            IniControlDelegate ini = new IniControlDelegate(IniControl);
            this.ParentControl.Invoke(ini);
        }
        /// <summary>
        /// Wires all three buttons to one handler. The execute button's normal, hover and pressed
        /// images are cut from one strip image at x = 0, 62 and 124, each 62 by 22.
        /// </summary>
        private void IniImage()
        {
            btnExtuce.ButtonClick += new ButtonExChart.ButtonClickHandler(btnExtuce_ButtonClick);
            btnClear.ButtonClick += new ButtonExChart.ButtonClickHandler(btnExtuce_ButtonClick);
            btnExpand.ButtonClick += new ButtonExChart.ButtonClickHandler(btnExtuce_ButtonClick);
            Image image1 = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", 80, new Point(0, 0), 62, 22);
            Image image2 = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", 80, new Point(62, 0), 62, 22);
            Image image3 = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", 80, new Point(124, 0), 62, 22);
            btnExtuce.BackImage = image1;
            btnExtuce.MouseHoverImage = image2;
            btnExtuce.MouseClickImage = image3;
            btnClear.BackImage = ImageIconManager.Filter_Reset_Image;
            btnClear.MouseClickImage = ImageIconManager.Filter_Reset_Click_Image;
            btnClear.MouseHoverImage = ImageIconManager.Filter_Reset_Click_Image;
            btnExpand.BackImage = ImageIconManager.Arrow_down_image;
            btnExpand.MouseClickImage = ImageIconManager.Arrow_down_hover_image;
            btnExpand.MouseHoverImage = ImageIconManager.Arrow_down_hover_image;
        }

        #endregion

        #region 绘制表达式背景
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            // Nothing below the table is painted while the chart has no height.
            if (isShow == false) return;

            // Example at a scale where GetDPIValue returns its argument: collapsed with the split
            // shown, 38 - 5 + 0 = 33 pixels; expanded, 33 + 116 = 149.
            int rectHeight = IsShowSplit ? expressHeight - cancelHeight + expandHeight : expressHeight + expandHeight;

            Rectangle rect = new Rectangle(Left, tableChart.Bottom + DPIHelper.Instance.GetDPIValue(1), Width - DPIHelper.Instance.GetDPIValue(1), rectHeight);

            // The two lines along the top form a grey and a white edge between the table and the
            // expression area.
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rect);
            graphics.DrawLine(PenManager.Pen_189_189_189, rect.Left, rect.Top + 1, rect.Right, rect.Top + 1);//边框绘制变动
            graphics.DrawLine(PenManager.Pen_255_255_255, rect.Left, rect.Top + 2, rect.Right, rect.Top + 2);

            graphics.DrawString("条件表达式", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_57_57_57, filterStrRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));

            graphics.DrawString("：", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_57_57_57, new Rectangle(filterStrRect.Left + DPIHelper.Instance.GetDPIValue(65), rect.Top + DPIHelper.Instance.GetDPIValue(11), DPIHelper.Instance.GetDPIValue(10), ImageIconManager.Express_Image.Height), FontHelper.GetStringFormat(FontHelper.Anthor.Left));

            // helpRect is rebuilt on every paint, and OnMouseClick hit-tests it to open the help
            // dialog.
            helpRect = new Rectangle(filterStrRect.Left + DPIHelper.Instance.GetDPIValue(65)+DPIHelper.Instance.GetDPIValue(8), rect.Top + DPIHelper.Instance.GetDPIValue(8), ImageIconManager.Express_Image.Width, ImageIconManager.Express_Image.Height);
            graphics.DrawImage(ImageIconManager.Express_Image, helpRect);

            graphics.FillRectangle(BrushManager.Brush_255_255_255, rectTxtbox);
            graphics.DrawRectangle(PenManager.Pen_153_153_153, rectTxtbox);
            if (string.IsNullOrEmpty(strExpress)) return;

            string showExp = strExpress.Trim();

            // While collapsed, line breaks are removed so a multi-line expression stays on the
            // single visible line.
            if (showExp.Contains("\r\n") && isUp == false) showExp=showExp.Replace("\r\n","");

            // rectTxtbox is taller than 24 only when expanded (24 + expandHeight). The text is
            // then top-aligned; otherwise it is vertically centred.
            int textY = rectTxtbox.Height > 24 ? rectTxtbox.Top + DPIHelper.Instance.GetDPIValue(6) : rectTxtbox.Top + 1;
            StringFormat sFormat = rectTxtbox.Height > 24 ? StringFormatManager.StringFormat_VTop_HLeft : StringFormatManager.StringFormat_VCenter_HLeft;
            // The 36 pixels taken off the right keep the text clear of the clear and expand
            // buttons at the box's right edge.
            Rectangle expRectangle = new Rectangle(rectTxtbox.Left, textY, rectTxtbox.Width - 36, rectTxtbox.Height);
            graphics.DrawString(showExp, FontHelper.GetCurrentFont(false, false, false), BrushManager.Brush_73_73_73, expRectangle, sFormat);
        }
        /// <summary>
        /// Passes through the table's vertical scroll bar visibility.
        /// </summary>
        public bool VscrollBarVisible
        {
            get
            {
                return tableChart.VscrollBarVisible;
            }
        }
        /// <summary>
        /// 获取执行筛选
        /// </summary>
        public string ExpressContext
        {
            get
            {
                // Trimmed of surrounding whitespace; the text uses row numbers, not column-number
                // keys.
                return strExpress.Trim();
            }
        }
        /// <summary>
        /// In operator mode (IsHasOperator) setting the helper copies its ValidExpress into
        /// strExpress; in AND-join mode SetSource and UpdateFilter rebuild the expression later. A
        /// null value is stored with no further change, but most other members use the helper
        /// without a null check.
        /// </summary>
        public StockFilterHelper stockFilterHelper
        {
            get { return _stockFilterHelper; }
            set
            {
                _stockFilterHelper = value;
                if (value == null) return;

                if (_stockFilterHelper.IsHasOperator == true)
                    strExpress = _stockFilterHelper.ValidExpress;

                if (textBoxNew != null) textBoxNew.Text = strExpress;
            }
        }

        /// <summary>
        /// 表达式区高度(-1)
        /// </summary>
        public int ExpandHeight
        {
            get
            {
                // The same value is passed to the owner through ExpressHeightChange whenever
                // SetExpand runs.
                return expandHeight;
            }
        }
        /// <summary>
        /// 是否隐藏浏览器上方分割条
        /// </summary>
        public bool IsShowSplit
        {
            get
            {
                return isShowSplit;
            }
            set
            {
                isShowSplit = value;

                // Only switching the split off changes the height: the collapsed area loses 5 DPI
                // units because no split bar is drawn.
                if (value) return;

                expressHeight = DPIHelper.Instance.GetDPIValue(33);
            }
        }

        /// <summary>
        /// 浏览器
        /// </summary>
        public BrowserTableContainer Browser_Container { get; set; } 
        #endregion

        #region 控件初始化
        /// <summary>
        /// Runs on the parent's UI thread through the constructor's Invoke. The text box and the
        /// between control both start hidden and disabled; SetShowControl shows them over a cell
        /// and CloseControl hides them again. Both menus share one selection handler, which
        /// recognises comparison picks by the "ci_" item name prefix.
        /// </summary>
        private void IniControl()
        {
            textBoxNew = new TextBoxChartNew(this.ParentControl);
            textBoxNew.IsDrawBorder = false;
            textBoxNew.IsToUpper = true;
            textBoxNew.TextBoxVisibleChanged += new EventHandler(TextBoxNew_TextBoxVisibleChanged);
            this.Charts.Add(textBoxNew);

            textBox = new TextBox();
            textBox.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            textBox.AutoSize = false;
            textBox.Visible = false;
            textBox.Enabled = false;
            if (!this.ParentControl.Controls.Contains(textBox))
                this.ParentControl.Controls.Add(textBox);

            emBeweenControl = new BetweenUserControl();
            emBeweenControl.Visible = false;
            emBeweenControl.Enabled = false;
            if (!this.ParentControl.Controls.Contains(emBeweenControl)) this.ParentControl.Controls.Add(emBeweenControl);

            operateMenu = new DropContextMenu();
            operateMenu.IsDrawTopLine = true;
            operateMenu.IconBackground = BrushManager.Brush_222_222_222;
            operateMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            operateMenu.SelectedItemChanged += new DropContextMenu.SelectedItemChangedHandler(operateMenu_SelectedItemChanged);

            comIndMenu = new DropContextMenu();
            comIndMenu.IsDrawTopLine = true;
            comIndMenu.IsShowEllipsis = true;
            comIndMenu.IconBackground = BrushManager.Brush_222_222_222;
            comIndMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            comIndMenu.SelectedItemChanged += new DropContextMenu.SelectedItemChangedHandler(operateMenu_SelectedItemChanged);

            IniImage();
        }

        /// <summary>
        /// 将编辑控件中的表达式同步到Lable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TextBoxNew_TextBoxVisibleChanged(object sender, EventArgs e)
        {
            // Syncs only once the editor is hidden, i.e. after editing ends; while it is visible
            // strExpress keeps the previous text.
            if (textBoxNew.TextBoxEditVisible == true) return;

            if (textBoxNew.Text != strExpress)
            {
                this.strExpress = textBoxNew.Text;
            }
        }
        /// <summary>
        /// Handles picks from both menus. The row is found through the row number in hidden cell 1
        /// and GetRow, so the choice lands on the right column even after scrolling. A comparison
        /// pick ("ci_" + column number, built in SetIndicatorCompare) stores the compared column
        /// and its header as the value. Every other pick goes to ItemClick.
        /// </summary>
        void operateMenu_SelectedItemChanged(Item item)
        {
            try
            {
                CyviRa col = GetRow(rowList[curRowIndex].CellList[1].CellValue);

                if (item.Name.StartsWith("ci_"))
                {
                    int comNo;
                    // Example: item "ci_12" stores 12 as the compared column. A name whose
                    // remainder is not a number leaves the comparison column unchanged, but the
                    // value text is still set.
                    if (int.TryParse(item.Name.Replace("ci_", ""), out comNo))
                        colNoAndCompreNoDict[col.ColumnNumber] = comNo;
                    operateValueDict[col.ColumnNumber] = item.ItemText;
                    FillData();
                }
                else
                {
                    ItemClick(item);

                    // After an operator is chosen in column 4, the value editor for cell 5 opens
                    // straight away. The empty and not-empty operators are excluded because they
                    // take no value.
                    if (this.curColumnIndex == 4 && item.ItemText != FilterUIChart.str_null && item.ItemText != FilterUIChart.str_nonull)//设置值单元格编辑属性
                    {
                        int colNo = col.ColumnNumber;
                        string operate = operateDict != null && operateDict.ContainsKey(colNo) ? operateDict[colNo] : "";
                        string operateValue = operateValueDict != null && operateValueDict.ContainsKey(colNo) ? operateValueDict[colNo] : "";
                        Rectangle rect = rowList[curRowIndex].CellList[5].TextRect;
                        SetShowControl(col.DataType, rect, operate, operateValue);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception, such as a row index outside rowList, is logged and the selection
                // is dropped.
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        #region 表格控件初始化
       
        /// <summary>
        /// Column order matters: FillData, TableChart_TableMouseDown and SetIndicatorCompare
        /// address cells and columns by index 0 to 6. Column 1 has width 0, so the row number it
        /// holds is invisible, yet GetRow uses it as each row's key.
        /// </summary>
        private void IniTable()
        {
            tableChart = new Analysis.TableNew.TableChart(this.ParentControl);
            tableChart.Property.IsDistinguishOddRow = true;
            tableChart.Property.IsDrawCellBorder = true;
            tableChart.Property.IsDrawBoder = true;
            tableChart.Property.IsHasFrozenLine = true;
            tableChart.Property.IsForbiddenHScrollBar = true;
            tableChart.Property.IsHideParamter = true;
            tableChart.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(28);
            tableChart.Property.HeadMinHeight = DPIHelper.Instance.GetDPIValue( 21);
            tableChart.Property.IsAllowDropColumn = false;

            CyviRa column = tableChart.AddColumn("序号", null, true, ColumnMode.TextColumn, false, -1, true);
            column.Width = DPIHelper.Instance.GetDPIValue( 40);
            column.DataType = DataType.STRING;

            column = tableChart.AddColumn("", null, true, ColumnMode.TextColumn, false, -1, true);
            column.DataType = DataType.STRING;
            // Width 0 hides this column; its value duplicates column 0 and serves as the row key.
            column.Width = 0;

            column = tableChart.AddColumn("指标名称", null, false, ColumnMode.ButtonColumn, false, -1, true);
            column.ClickImage = ImageIconManager.Tree_Delete_Clicked_Image;
            column.HoverImage = ImageIconManager.Tree_Delete_Focus_Image;
            column.SelectedImage = ImageIconManager.Tree_Delete_Nomal_Image;
            column.DataType = DataType.STRING;
            // The 190 and 310 widths are not DPI-scaled, unlike the other columns.
            column.Width = 190;

            column = tableChart.AddColumn("参数", null, false, ColumnMode.ButtonColumn, false, -1, true);
            column.IsParamterCol = true;
            column.ClickImage = ImageIconManager.Tree_Edit_Clicked_Image;
            column.HoverImage = ImageIconManager.Tree_Edit_Focus_Image;
            column.SelectedImage = ImageIconManager.Tree_Edit_Nomal_Image;
            column.Width = 310;
            column.DataType = DataType.STRING;

            column = tableChart.AddColumn("运算符", null, false, ColumnMode.ComboxColumn, false, -1, true);
            column.Width = DPIHelper.Instance.GetDPIValue( 100);
            column.DataType = DataType.STRING;

            column = tableChart.AddColumn("数值", null, false, ColumnMode.TextBoxColumn, false, -1, true);
            column.Width = DPIHelper.Instance.GetDPIValueFix( 295);
            column.DataType = DataType.STRING;

            column = tableChart.AddColumn("单位", null, false, ColumnMode.ComboxColumn, false, -1, true);
            column.Width = DPIHelper.Instance.GetDPIValue( 60);
            column.DataType = DataType.STRING;

            // FillDataChanged reports which rows are visible. TableMouseDown drives all cell
            // editing. The wheel handler commits any open editor before the rows move.
            tableChart.FillDataChanged += new Analysis.TableNew.TableChart.FillDataChangedHandler(TableChart_FillDataChanged);
            tableChart.TableMouseDown += new Analysis.TableNew.TableChart.TableMouseDownHandler(TableChart_TableMouseDown);
            tableChart.TableMouseWheel += new EventHandler(TableChart_TableMouseWheel);

            this.Charts.Add(tableChart);
        }


        #region 填充行
        /// <summary>
        /// 填充行事件
        /// </summary>
        /// <param name="rowList">展示数据</param>
        /// <param name="firstRowIndex">起始点(不等于当前展示页的第一行)</param>
        /// <param name="lastRowIndex">结束点\都等于lastRowIndex</param>
        void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex,
                                   int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            // firstRowIndex is an index into colList, so the first rendered row shows
            // colList[firstRowIndex].
            this.rowList = rowList;//当前显示行
            this.firstRowIndex = firstRowIndex;//显示行开始
            this.lastRowIndex = lastRowIndex;//显示行结束
            FillData();
        }
        /// <summary>
        /// Dispatches a click on the condition table by column. Moving to another cell first
        /// commits any open value editor through CloseControl. For button columns only a strip at
        /// the cell's right edge, the edit image width plus 8, reacts, so clicking the name or
        /// parameter text does nothing. FilterMouseDown is raised in finally, after every click,
        /// including ignored and failed ones.
        /// </summary>
        private void TableChart_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            try
            {
                if (curColumnIndex != colIndex || curRowIndex != rowIndex)
                {
                    if ((textBox != null && textBox.Visible == true) || (emBeweenControl != null && emBeweenControl.Visible == true))
                        CloseControl(e.Location);
                }

                // The indices are stored before any checks, so later menu handlers use them even
                // when this click is ignored.
                curColumnIndex = colIndex;
                curRowIndex = rowIndex;

                if (rowList == null || rowList.Count == 0) return;

                // Clicks that do not map to a rendered row, such as a click below the last row,
                // stop here.
                if (curRowIndex > rowList.Count - 1 || curRowIndex < 0) return;

                GarmeRia row = rowList[curRowIndex];

                CyviRa clickColumn = tableChart.ColumnList[curColumnIndex];
                Rectangle clickRect = row.CellList[curColumnIndex].TextRect;//point.X作为横坐标参考,点下位置为相对整个工作簿位置

                Rectangle eventRect = clickRect;
                if (clickColumn.ColumnType == ColumnMode.ButtonColumn)
                {
                    int eventWidth = ImageIconManager.Tree_Edit_Nomal_Image.Width + 8;
                    eventRect = new Rectangle(eventRect.Right - eventWidth, eventRect.Top, eventWidth, eventRect.Height);
                }
                // Clicks outside the cell's text rectangle, or outside the image strip of a button
                // column, are ignored.
                if (!eventRect.Contains(e.Location)) return;

                // Hidden cell 1 holds the row number, which GetRow maps back to the column
                // definition.
                CyviRa col = GetRow(row.CellList[1].CellValue);

                switch (curColumnIndex)
                {
                    case 2://指标名称
                        #region 行号不会变化，删除表达中相关条件

                        // Deleting a row that the expression still references asks for
                        // confirmation first. The check compares whole tokens from GetMarkList, so
                        // #1 is not matched by #12.
                        if (string.IsNullOrEmpty(strExpress) == false)
                        {
                            // Throws when the column has no row number; the catch below logs it.
                            string rowNo = colNoAndRowNoDict[col.ColumnNumber];
                            List<CalveTor.Data.DataCore.FilterManager.Util.Mark> MarkList =
                                _stockFilterHelper.GetMarkList(strExpress);
                            bool isContain = false;
                            foreach (var item in MarkList)
                            {
                                if (item.Type() != CalveTor.Data.DataCore.FilterManager.Util.MarkType.ALGEBRA
                                     || item.Value() != rowNo)
                                {
                                    continue;
                                }

                                isContain = true;
                                break;
                            }
                            if (isContain == true)
                            {
                                string msg = "你选择删除的条件" + rowNo + "在选股表达式中已被引用，如删除此条件需要修改条件表达式，是否确定删除？";
                                var dialogResult =
                                    MessageHelper.MessageShow("提示", msg, ButtonControlExChart.ButtonType.OKANDCANCEL);
                                // OK falls through to the deletion below; Cancel returns and
                                // nothing is removed.
                                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                                {
                                    //有相关条件,引用表达式
                                }
                                else
                                    return;
                            }
                        }

                        #endregion

                        // In AND-join mode DeleteRow also drops the row number from the expression
                        // via BarchRemoveFilter. In operator mode only the two maps lose the
                        // column; the row stays in colList and the expression is left unchanged.
                        if (this.stockFilterHelper.IsHasOperator == false)
                            DeleteRow(new List<int> { col.ColumnNumber });
                        else
                        {
                            if (colNoAndRowNoDict != null && colNoAndRowNoDict.ContainsKey(col.ColumnNumber))
                            {
                                colNoAndRowNoDict.Remove(col.ColumnNumber);
                            }
                            if (colNoColDict != null && colNoColDict.ContainsKey(col.ColumnNumber))
                                colNoColDict.Remove(col.ColumnNumber);
                        }
                        // The owner receives the column number and the fixed text "filter".
                        if (DeleteRowEvent != null) DeleteRowEvent(col.ColumnNumber, "filter");
                        break;
                    case 3://参数
                        { CalveTor.Data.Define.IndicatorEntity indicator = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId, false);
                        if (CalveTor.UI.Module.Parameter.ParameterManagerNew.Intance.IsShowParamUi(indicator) == true)
                        {
                            List<CalveTor.Data.Define.CustomIndicator.Entity.ReferenceParamInfo> paramList =
                                ReferenceIndicatorParamManager.ConvertToReferenceParamInfo(Browser_Container.IndicatorColNoDict, indicator);
                            CalveTor.UI.Module.Parameter.ParameterManagerNew.Intance.ModifySingleParameter(parentChartId,
                                              indicator, null, CalveTor.UI.Module.Parameter.ParameterManagerNew.ParamIn.Table, col.ColumnNumber, false, paramList, false);

                        }
                        break; }
                    case 4://操作符
                        Rectangle rect = rowList[curRowIndex].CellList[curColumnIndex].TextRect;
                        // The operator menu opens right under the cell, as wide as the column.
                        SetOperater(col.DataType, new Point(rect.Left, rect.Bottom), clickColumn.Width);
                        break;
                    case 5://数值
                        // The stored operator and value are passed so the editor opens pre-filled.
                        int curColNo = col.ColumnNumber;
                        string ope = operateDict != null && operateDict.ContainsKey(curColNo) ? operateDict[curColNo] : "";
                        string curOperateValue = operateValueDict != null && operateValueDict.ContainsKey(curColNo) ? operateValueDict[curColNo] : "";
                        Rectangle curRect = rowList[curRowIndex].CellList[curColumnIndex].TextRect;
                        SetShowControl(col.DataType, curRect, ope, curOperateValue);
                        break;
                    case 6://单位
                        // Calculated indicators have no unit to choose.
                        if (col.IsCalculateIndicator) return;
                        Rectangle unitRect = rowList[curRowIndex].CellList[curColumnIndex].TextRect;
                        SetUnitCombox(clickColumn.Width, new Point(unitRect.Left, unitRect.Bottom), col.IndicatorId);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("数据浏览器：" + ex.Message + ex.StackTrace);
            }
            finally
            {
                if (this.FilterMouseDown != null)  this.FilterMouseDown();
            }
        }
        /// <summary>
        /// 用户滚动滚动条时
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        private void TableChart_TableMouseWheel(object sender, EventArgs e)
        {
            // Point (0,0) is passed as the click location. Unless an editor covers the top-left
            // corner, that counts as outside, so open editors commit their values and close before
            // the rows move.
            CloseControl(new Point());
        }
        #endregion
        #endregion
        #endregion


        #region 数据的填充


        /// <summary>
        /// Copies state from colList, starting at firstRowIndex, into the rendered rows one by one,
        /// stopping at the end of colList. Example: firstRowIndex 3 and lastRowIndex 8 fill
        /// rowList[0..4] from colList[3..7]. Cells 4 and 5 come from operateDict and
        /// operateValueDict, and cell 6 gets the unit parameter. Errors, such as a null colList
        /// before SetSource, are logged and the table is not refreshed.
        /// </summary>
        private void FillData()
        {
            try
            {
                int loopCount = lastRowIndex - firstRowIndex;
                int loopColumn = firstRowIndex;

                for (int j = 0; j < loopCount; j++)
                {
                    if (loopColumn > colList.Count - 1 || loopColumn < 0)
                    {
                        break;
                    }

                    CyviRa ec = colList[loopColumn];

                    // Both cells get the row number; cell 1 is the hidden lookup key.
                    rowList[j].CellList[0].CellValue = colNoAndRowNoDict[ec.ColumnNumber];
                    rowList[j].CellList[1].CellValue = colNoAndRowNoDict[ec.ColumnNumber];
                    rowList[j].CellList[2].CellValue = ec.Header;
                    // Calculated indicators show no parameter text.
                    rowList[j].CellList[3].CellValue = ec.IsCalculateIndicator ? "" : TableTools.GetParamContext(ec.ParamContext, ec.Header);
                    rowList[j].CellList[4].CellValue = operateDict.ContainsKey(ec.ColumnNumber) ? operateDict[ec.ColumnNumber] : "";
                    rowList[j].CellList[5].CellValue = operateValueDict.ContainsKey(ec.ColumnNumber) ? operateValueDict[ec.ColumnNumber] : "";
                    string unitValue = "";
                    if (ec.ParamContext != null && ec.ParamContext.Count > 0 && ec.IsCalculateIndicator == false)
                    {
                        foreach (string p in ec.ParamContext)
                        {
                            // Only the first parameter starting with the "[单位]" prefix is used,
                            // with the prefix removed: "[单位]X" shows "X".
                            if (p.StartsWith("[单位]") == false) continue;

                            unitValue = p.Replace("[单位]", "");
                            break;
                        }
                    }
                    rowList[j].CellList[6].CellValue = unitValue;

                    loopColumn++;
                }

                tableChart.Refresh();
            }
            catch (System.Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        #endregion

        #region 浏览器到条件筛选
        /// <summary>
        /// 设置条件筛选值
        /// </summary>
        /// <param name="columnList">展示列表</param>
        /// <param name="express"></param>
        public void SetSource(List<CyviRa> columnList, string express)
        {
            // Loads the condition rows from the browser's columns and settles which expression to
            // show. Each column gets row number "#1", "#2"… by position, and dictNoRow maps its
            // "#" + column number key to that row number. Example: columns 7, 3, 12 give {7:"#1",
            // 3:"#2", 12:"#3"} and {"#7":"#1", "#3":"#2", "#12":"#3"}. Existing filters are then
            // read through UpdateFilter, and the chosen expression is converted to row-number
            // form.
            try
            {
                colList = columnList;

                // An empty list keeps the previous maps and row count, although colList is still
                // replaced.
                if (colList == null || colList.Count == 0) return;

                if (colNoAndRowNoDict == null)
                    colNoAndRowNoDict = new Dictionary<int, string>();
                Dictionary<string, string> dictNoRow = new Dictionary<string, string>();
                for (int i = 0; i < colList.Count; i++)
                {
                    CyviRa ec = colList[i];
                    colNoAndRowNoDict[ec.ColumnNumber] = "#" + (i + 1).ToString();
                    dictNoRow["#" + ec.ColumnNumber.ToString()] = "#" + (i + 1).ToString();

                    colNoColDict[ec.ColumnNumber] = ec;
                }

                // UpdateFilter needs the row numbers assigned above. In AND-join mode it also
                // appends any filtered row that is missing from strExpress.
                foreach (var item in this.colList)
                {
                    UpdateFilter(item, false);
                }

                #region

                // Expression source, in order of the checks below: the helper's Express when it
                // has no ValidExpress; ValidExpress in operator mode; otherwise the current text
                // if there is one, which is written back to ValidExpress; else ValidExpress.
                if (string.IsNullOrEmpty(_stockFilterHelper.ValidExpress))//选股后台没有缓存特定的表达式
                {
                    strExpress = string.IsNullOrEmpty(_stockFilterHelper.Express) ? "" : _stockFilterHelper.Express;
                }
                else
                {
                    if (_stockFilterHelper.IsHasOperator == true)
                    {
                        strExpress = _stockFilterHelper.ValidExpress;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(strExpress))
                        {
                            strExpress = _stockFilterHelper.ValidExpress;
                        }
                        else
                            _stockFilterHelper.ValidExpress = strExpress;
                    }
                }

                #endregion


                #region
                // In AND-join mode, or with no expression, the helper regenerates its ValidExpress
                // through GetExpress when it has filters. dictNoRow then converts that text to row
                // numbers for display.
                if (string.IsNullOrEmpty(strExpress) || _stockFilterHelper.IsHasOperator == false)
                {
                    if (_stockFilterHelper.DictFilter.Count > 0)
                    {
                        _stockFilterHelper.GetExpress();
                        strExpress = _stockFilterHelper.ValidExpress;
                    }
                    else
                        strExpress = "";
                    textBoxNew.Text = string.IsNullOrEmpty(strExpress) ? strExpress : ExpressParse(strExpress, dictNoRow);
                    strExpress = textBoxNew.Text;
                    this.InvalidateRegion(this);
                    // The row count follows colList, one table row per condition.
                    this.tableChart.RowCount = colList.Count;

                    return;
                }
                #endregion

                //编辑式保存模板
                #region
                bool isChanged = false;
                // Operator mode: isChanged is set while the text still contains a "#" + column
                // number key that must be shown as a row number.
                foreach (string key in dictNoRow.Keys)
                {
                    if (strExpress.Contains(key) == false) continue;
                    isChanged = true;
                    break;
                }
                //判断条件筛选表达式与列排序是否发生变化
                bool isExpChanged = false;
                bool isContain = false;
                Dictionary<string, string> curNoDict = new Dictionary<string, string>();
                // For every column the helper saw at the last execution, the row number it had
                // then (DictColNoNo) is compared with the current one. Example: column 7 was "#2"
                // and is now "#1", giving curNoDict {"#2":"#1"} and isExpChanged.
                foreach (int exNo in _stockFilterHelper.DictColNoNo.Keys)
                {
                    #region 条件创建后发生了增删改行，导致表达式与内存发生了变化，表达式中记录列号
                    if (!string.IsNullOrEmpty(strExpress) && strExpress.Contains("#" + exNo.ToString()))
                        isContain = true;
                    if (colNoAndRowNoDict.ContainsKey(exNo) == false) continue;

                    //原来编号与当前编号不一致，读取行编辑
                    if (_stockFilterHelper.DictColNoNo[exNo] != colNoAndRowNoDict[exNo])
                        isExpChanged = true;

                    curNoDict[_stockFilterHelper.DictColNoNo[exNo]] = colNoAndRowNoDict[exNo];
                    #endregion
                }
                //如果一个条件都没有了，strExpress就不会为空了
                if (!string.IsNullOrEmpty(strExpress))
                {
                    // Renumbering old row numbers is applied only when the text holds no
                    // column-number keys (isContain false), so the two translations are never
                    // mixed.
                    if (isExpChanged == true && curNoDict.Count > 0 && isContain == false)
                        strExpress = ExpressParse(strExpress, curNoDict);
                }

                // Any remaining column-number keys are turned into current row numbers before the
                // text reaches the editor and strExpress.
                textBoxNew.Text = string.IsNullOrEmpty(strExpress) == false && isChanged != false ?
                                ExpressParse(strExpress, dictNoRow) : strExpress;
                strExpress = textBoxNew.Text;
                this.InvalidateRegion(this);
                this.tableChart.RowCount = colList.Count;
                #endregion

            }
            catch (System.Exception e)
            {
                LogUtility.LogTableMessage("设置条件选股数据源：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 更新表头参数--指标参数弹框之后
        /// </summary>
        /// <param name="columnList"></param>
        /// <param name="isClear">是否清除条件筛选</param>
        public void UpdateParam(List<CyviRa> columnList, bool isClear = false, bool isRefresh = true, bool isSetText = false)
        {
            // Re-reads each given column's filter into the dictionaries. With isSetText it then
            // rebuilds the expression text through SetText, which acts in operator mode only.
            // Finally the visible rows are repainted once.
            foreach (var item in columnList)
            {
                UpdateFilter(item, false);
            }
            if (isSetText) SetText();
            FillData();
        }
        /// <summary>
        /// 更新单个指标
        /// </summary>
        /// <param name="column"></param>
        /// <param name="isRefresh"></param>
        public void UpdateFilter(CyviRa column, bool isRefresh = true)
        {
            // Mirrors the helper's filter for one column into operateDict, operateValueDict and
            // colNoAndCompreNoDict. The helper keys filters by "#" + column number, e.g. column 12
            // → "#12"; a column without a filter loses all three entries. In AND-join mode the row
            // number is then added to or removed from strExpress, so the expression stays the AND
            // of all filtered rows.
            try
            {
                string key = "#" + column.ColumnNumber.ToString();

                if (stockFilterHelper.DictFilter.ContainsKey(key))
                {
                    StockFilter sFilter = stockFilterHelper.DictFilter[key];

                    #region 移除同步数据记录
                    // Any old comparison column is dropped first; it is set again below only for
                    // compare filters.
                    if (this.colNoAndCompreNoDict.ContainsKey(column.ColumnNumber))
                        this.colNoAndCompreNoDict.Remove(column.ColumnNumber);

                    #endregion
                    //数值条件需要更新操作符及操作值
                    if (sFilter.IsCompareIndicator == true)//更新比较值记录和显示值
                    {
                        operateDict[column.ColumnNumber] = sFilter.CompareIndicatorOperation == ">" ? "大于指标" : "小于指标";
                        int comNo = sFilter.ComColNo;
                        colNoAndCompreNoDict[column.ColumnNumber] = comNo;
                        // Throws when the compared column is not a current row; the exception is
                        // logged and the remaining steps for this column are skipped.
                        var colDefine = colNoColDict[comNo];
                        string columnHeader = colDefine.Header;
                        if (colDefine.ParamContext != null && colDefine.ParamContext.Count > 0)
                            columnHeader = ParameterManagerNew.Intance.GetShowParam(colDefine.Header, colDefine.ParamContext);
                        operateValueDict[column.ColumnNumber] = columnHeader;
                    }
                    else if (sFilter.IsBetween == true)
                    {
                        operateDict[column.ColumnNumber] = "介于（区间）";
                        if (column.DataType == DataType.DATE)
                        {
                            // Date bounds lose the quotes stored around them, e.g. "'2020-01-01'"
                            // → "2020-01-01".
                            operateValueDict[column.ColumnNumber] = sFilter.StartValue.Trim('\'') + "；" + sFilter.EndValue.Trim('\'');
                        }
                        else
                        {
                            double startValue, endValue;
                            if (double.TryParse(sFilter.StartValue, out startValue) && double.TryParse(sFilter.EndValue, out endValue))
                            {
                                // Example: with format "N2", bounds "1" and "5" show as
                                // "1.00；5.00". Bounds that do not parse are shown as stored.
                                string format =browserMode == BrowserType.STOCK && DataCore.CreateInstance().IsUserFormatString == true ? DataCore.CreateInstance().userFormatString : DataCore.CreateInstance().FormatString;
                                operateValueDict[column.ColumnNumber] = startValue.ToString(format) + "；" + endValue.ToString(format);
                            }
                            else
                                operateValueDict[column.ColumnNumber] = sFilter.StartValue + "；" + sFilter.EndValue;
                        }
                    }
                    else if (sFilter.IsTop == true)
                    {
                        operateDict[column.ColumnNumber] = "TOP";
                        // TOP and BOTTOM show their count as the value.
                        operateValueDict[column.ColumnNumber] = sFilter.TopNum.ToString() ?? "";
                    }
                    else if (sFilter.IsBottom == true)
                    {
                        operateDict[column.ColumnNumber] = "BOTTOM";
                        operateValueDict[column.ColumnNumber] = sFilter.TopNum.ToString() ?? "";
                    }
                    else
                    {
                        //编辑式保存模板
                        operateDict[column.ColumnNumber] = sFilter.Operation;
                        if (string.IsNullOrEmpty(sFilter.OperationValue))
                        {
                            if (operateValueDict.ContainsKey(column.ColumnNumber))
                                operateValueDict.Remove(column.ColumnNumber);
                        }
                        else
                        {
                            switch (column.DataType)
                            {
                                case DataType.STRING:
                                case DataType.INT64:
                                    // Marker values written by ExcuteNew for the empty/not-empty
                                    // operators: "--" for STRING and INT64, DateTime.MinValue as
                                    // yyyy-MM-dd for DATETIME, double.MinValue text for other
                                    // types. A "<>" filter with a marker restores the not-empty
                                    // caption, any other operation the empty caption, and no value
                                    // is kept.
                                    if (sFilter.OperationValue == "--")
                                    {
                                        operateDict[column.ColumnNumber] = sFilter.Operation == "<>" ? str_nonull : str_null;
                                        if (operateValueDict.ContainsKey(column.ColumnNumber)) operateValueDict.Remove(column.ColumnNumber);
                                    }
                                    else
                                        operateValueDict[column.ColumnNumber] = sFilter.OperationValue;
                                    break;
                                case DataType.DATETIME:
                                    // The marker here is "0001-01-01" after the quotes are
                                    // trimmed.
                                    if (sFilter.OperationValue.Trim('\'') == DateTime.MinValue.ToString("yyyy-MM-dd"))
                                    {
                                        operateDict[column.ColumnNumber] = sFilter.Operation == "<>" ? str_nonull : str_null;
                                        if (operateValueDict.ContainsKey(column.ColumnNumber)) operateValueDict.Remove(column.ColumnNumber);
                                    }
                                    else
                                    {
                                        operateValueDict[column.ColumnNumber] = sFilter.OperationValue.Trim('\'');
                                    }
                                    break;
                                default:
                                    if (sFilter.OperationValue == double.MinValue.ToString())
                                    {
                                        operateDict[column.ColumnNumber] = sFilter.Operation == "<>" ? str_nonull : str_null;
                                        if (operateValueDict.ContainsKey(column.ColumnNumber)) operateValueDict.Remove(column.ColumnNumber);
                                    }
                                    else
                                    {
                                        string format =browserMode == BrowserType.STOCK && DataCore.CreateInstance().IsUserFormatString == true ?
                                            DataCore.CreateInstance().userFormatString : DataCore.CreateInstance().FormatString;
                                        // Numbers are reformatted with the active format; text
                                        // that does not parse is kept as it is.
                                        operateValueDict[column.ColumnNumber] = double.TryParse(sFilter.OperationValue, out double doubleValue) ? doubleValue.ToString(format) : sFilter.OperationValue;
                                    }
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    if (operateDict.ContainsKey(column.ColumnNumber))
                        operateDict.Remove(column.ColumnNumber);
                    if (operateValueDict.ContainsKey(column.ColumnNumber))
                        operateValueDict.Remove(column.ColumnNumber);


                    if (this.colNoAndCompreNoDict.ContainsKey(column.ColumnNumber))
                        this.colNoAndCompreNoDict.Remove(column.ColumnNumber);

                }

                // Operator mode leaves the expression alone, and this return also skips the
                // FillData below even when isRefresh is true. Columns without a row number return
                // here as well.
                if (stockFilterHelper.IsHasOperator == true || colNoAndRowNoDict.ContainsKey(column.ColumnNumber) == false) return;//条件选股或者行号不在表中

                string rowNo = colNoAndRowNoDict[column.ColumnNumber];
                #region 如果表达式中没有该条件，但筛选后台存在该条件，则将该条件增加到表达式后
                if (stockFilterHelper.DictFilter.ContainsKey(key))
                {
                    // Example: strExpress "#1 AND #2" and filtered row "#3" give "#1 AND #2 AND
                    // #3". Text already ending in AND is extended without another AND.
                    if (!strExpress.Contains(rowNo))
                    {
                        if (string.IsNullOrEmpty(strExpress)) strExpress += rowNo;
                        else
                        {
                            if (strExpress.ToUpper().EndsWith("AND"))
                                strExpress += rowNo;
                            else
                                strExpress = strExpress + " AND " + rowNo;
                        }
                        textBoxNew.Text = strExpress;
                    }
                }
                #endregion
                else
                {
                    //在筛选后台不存在改指标时，删除表达式中相应内容,可能存在参与运算筛选存在
                    this.BarchRemoveFilter(new List<string> { rowNo });
                }

                // The repaint runs only when the AND-join path above was reached.
                if (isRefresh == true) FillData();
            }
            catch (System.Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// The new row number follows the last row's number rather than the row count, so numbers
        /// stay unique after deletions. Example: rows "#1" and "#4" make the new row "#5"; an empty
        /// list gives "#1". Only the maps and the row count change; no filter is read for the new
        /// column.
        /// </summary>
        public void AddRow(CyviRa col, bool isRefresh)
        {
            int curIndex = colList.Count + 1;
            if (colList.Count > 0)
            {
                string lastNo = colNoAndRowNoDict[colList[colList.Count - 1].ColumnNumber].Replace("#", "");
                if (int.TryParse(lastNo, out curIndex))
                    curIndex++;
            }

            colList.Add(col);
            colNoAndRowNoDict[col.ColumnNumber] = "#" + curIndex.ToString();


            colNoColDict[col.ColumnNumber] = col;

            tableChart.RowCount = colList.Count;
        }
        /// <summary>
        /// Removes the listed columns, or every column when colNumberList is null, from colList and
        /// both maps. Their row numbers are collected so BarchRemoveFilter can drop them from the
        /// expression in AND-join mode. Operator and value entries stay in their dictionaries.
        /// Remaining rows keep their numbers, so deleting "#2" from three rows leaves "#1" and
        /// "#3".
        /// </summary>
        public void DeleteRow(List<int> colNumberList)
        {
            try
            {
                if (colList == null) return;

                List<string> rowNoList = new List<string>();
                for (int i = 0; i < colList.Count; i++)
                {
                    CyviRa col = colList[i];
                    if (colNumberList != null && !colNumberList.Contains(col.ColumnNumber)) continue;

                    if (colNoAndRowNoDict != null && colNoAndRowNoDict.ContainsKey(col.ColumnNumber))
                    {
                        rowNoList.Add(colNoAndRowNoDict[col.ColumnNumber]);
                        colNoAndRowNoDict.Remove(col.ColumnNumber);
                    }

                    colList.Remove(col);
                    if (colNoColDict != null && colNoColDict.ContainsKey(col.ColumnNumber))
                        colNoColDict.Remove(col.ColumnNumber);
                    // The list has shrunk at index i, so i steps back to examine the element that
                    // moved into that slot.
                    i--;
                }
                BarchRemoveFilter(rowNoList);
                tableChart.RowCount = colList.Count;
                FillData();
                Refresh();
            }
            catch (System.Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 查询清除按钮
        /// </summary>
        public void Clear(bool isClearOperate = true)
        {
            // Empties the expression and every operator, value and comparison entry but keeps the
            // rows and their numbers. The helper's filters are not touched here.
            this.strExpress = "";
            textBoxNew.Text = strExpress;
            colNoAndCompreNoDict.Clear();
            operateValueDict.Clear();
            operateDict.Clear();


            FillData();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // OnSizeChanged and DeleteRow call this after layout or row changes; a chart with no
            // height stops drawing its expression area.
            isShow = Height > 0;
            InvalidateRegion(this);
        }

        /// <summary>
        /// 设置标识--表头变化后设置为false
        /// </summary>
        public void SetIsAction()
        {
            tableChart.IsAction = false;
        }
        /// <summary>
        /// 获取Tab切换前条件
        /// </summary>
        public Dictionary<int, object> GetFilterInfo()
        {
            // Keys 1 to 3 hold the live dictionaries themselves, not copies, and key 4 holds the
            // trimmed expression text. A later Clear therefore empties the dictionaries a caller
            // is holding. SetFilterInfo expects exactly this layout.
            Dictionary<int, object> result = new Dictionary<int, object>();
            try
            {
                result[1] = operateDict;
                result[2] = operateValueDict;
                result[3] = colNoAndCompreNoDict;
                result[4] = textBoxNew.Text.Trim();
            }
            catch (System.Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// 设置Tab切换前条件
        /// </summary>
        public void SetFilterInfo(Dictionary<int, object> dict, Dictionary<int, int> oldNoNewNoDict)
        {
            // Merges a GetFilterInfo result into the current dictionaries, mapping every old
            // column number, including compared columns, through oldNoNewNoDict. A key missing
            // from that map throws; the error is logged and the entries copied so far stay. The
            // expression text is restored as saved, without renumbering.
            try
            {
                // Anything other than exactly four entries is ignored. Entries 1 to 3 must be the
                // dictionary types GetFilterInfo stores; otherwise the as-casts give null and the
                // loops throw.
                if (dict == null || dict.Count != 4) return;

                var dictOperate = dict[1] as Dictionary<int, string>;
                var dictOperateValue = dict[2] as Dictionary<int, string>;
                var dictComCol = dict[3] as Dictionary<int, int>;

                foreach (var item in dictOperate.Keys)
                {
                    operateDict[oldNoNewNoDict[item]] = dictOperate[item];
                }
                foreach (var item in dictOperateValue.Keys)
                {
                    operateValueDict[oldNoNewNoDict[item]] = dictOperateValue[item];
                }
                foreach (var item in dictComCol.Keys)
                {
                    colNoAndCompreNoDict[oldNoNewNoDict[item]] = oldNoNewNoDict[dictComCol[item]];
                }
                textBoxNew.Text = dict[4] as string;
                FillData();
            }
            catch (System.Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 模板保存,判断弹出窗口
        /// </summary>
        public void SaveTemplateExcute(out bool isOk)
        {
            // Before a template is saved, compares the current expression with the last executed
            // one (the helper's ValidExpress) and asks the user only when they differ. isOk is
            // true when nothing differs or the execution succeeds, and false on Cancel or a failed
            // ExcuteNew.
            isOk = true;
            if (this._stockFilterHelper.ValidExpress == null)
                this._stockFilterHelper.ValidExpress = "";
            if (this.strExpress == null) strExpress = "";
            Dictionary<string, string> tempDict = new Dictionary<string, string>();
            if (this.stockFilterHelper.DictNoColNo != null)
            {
                foreach (string key in this.stockFilterHelper.DictNoColNo.Keys)
                {
                    // tempDict maps each row number from the last execution to its "#" + column
                    // number key, e.g. "#1" → "#7".
                    tempDict[key] = "#" + stockFilterHelper.DictNoColNo[key].ToString();
                }
            }
            //curExpress
            string curExpress = strExpress;

            List<string> curMarkList = ExpressToList(curExpress);
            bool curIsChanged = false;
            // If any token is already a helper filter key, the text is taken to be in
            // column-number form and kept. Otherwise it is converted with tempDict, so both sides
            // are compared in the same form.
            foreach (string mark in curMarkList)
            {
                if (_stockFilterHelper.DictFilter.ContainsKey(mark)) curIsChanged = true;
            }

            curExpress = (curIsChanged == true) ? curExpress : ExpressParse(curExpress, tempDict);


            //lastExpress
            string lastExpress = this._stockFilterHelper.ValidExpress.ToUpper();

            List<string> lastMarkList = ExpressToList(lastExpress);
            bool lastIsChanged = false;
            foreach (string mark in lastMarkList)
            {
                if (_stockFilterHelper.DictFilter.ContainsKey(mark)) lastIsChanged = true;
            }
            lastExpress = (lastIsChanged == true) ? lastExpress : ExpressParse(lastExpress, tempDict);


            // Equal texts, compared ignoring case, or an empty current text need no prompt.
            if (curExpress.ToUpper() == lastExpress.ToUpper() || string.IsNullOrEmpty(curExpress)) return;

            #region 编辑式保存模板解决超过32767行
            // AND-join mode: the same set of condition tokens counts as unchanged even when the
            // order differs, e.g. "#7 AND #3" against "#3 AND #7".
            if (!this.stockFilterHelper.IsHasOperator)
            {
                List<string> curList = this.ExpressToList(curExpress);
                List<string> lastList = this.ExpressToList(this._stockFilterHelper.ValidExpress);
                if (curList.Count == lastList.Count && lastList.Count > 0)
                {
                    bool equal = true;
                    for (int i = 0; i < curList.Count; i++)
                    {
                        if (curList[i] == lastList[i]) continue;
                        equal = false;
                        break;
                    }
                    if (equal) return;
                }
            }
            #endregion

            string msg = "当前表达式与最后一次执行筛选的表达式不一致，是否保存当前表达式？";
            var dialogResult = MessageHelper.MessageShow("提示", msg, ButtonControlExChart.ButtonType.OKANDCANCEL);
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // Executing with saveTemplate stores the filters and ValidExpress without raising
                // ExcuteEvent.
                isOk = ExcuteNew(browserMode, true);
            }
            else
            {
                isOk = false;
            }
        }
        #endregion

        #region 私有公共方法

        /// <summary>
        /// List是排好序的列表
        /// </summary>
        /// <param name="strExp"></param>
        /// <returns></returns>
        private List<string> ExpressToList(string strExp)
        {
            // Returns the condition tokens (ALGEBRA marks) sorted as strings, so two expressions
            // can be compared as token sets. String order puts "#10" before "#2", which does not
            // matter because both sides are sorted the same way.
            List<string> result = new List<string>();
            if (string.IsNullOrEmpty(strExp)) return result;


            var markList = _stockFilterHelper.GetMarkList(strExp);

            foreach (var mark in markList)
            {
                if (mark.Type() != CalveTor.Data.DataCore.FilterManager.Util.MarkType.ALGEBRA)
                    continue;
                result.Add(mark.Value());
            }
            result.Sort();

            return result;
        }
        /// <summary>
        /// 设置文本框中的表达式
        /// </summary>
        private void SetText()
        {
            // Operator mode only: refreshes the expression box from the helper's ValidExpress.
            // Text still in column-number form is converted with exRowNoDict ("#7" → "#1").
            // Otherwise tokens are renumbered from the row numbers recorded at the last execution
            // to the current ones. A current column with no recorded number throws; the error is
            // logged and the box is left unchanged.
            try
            {
                //编辑式保存模板
                if (stockFilterHelper.IsHasOperator == false) return;

                Dictionary<string, string> exRowNoDict = new Dictionary<string, string>();
                foreach (var key in colNoAndRowNoDict.Keys)
                {
                    exRowNoDict["#" + key.ToString()] = colNoAndRowNoDict[key];
                }
                string curExpress = _stockFilterHelper.ValidExpress;
                if (string.IsNullOrEmpty(curExpress))
                    textBoxNew.Text = curExpress;
                else
                {
                    List<string> MarkList = ExpressToMark(curExpress);
                    bool isChanged = false;
                    foreach (var m in MarkList)
                    {
                        if (exRowNoDict.ContainsKey(m))
                        {
                            isChanged = true;
                            break;
                        }
                    }

                    if (isChanged)
                        textBoxNew.Text = ExpressParse(_stockFilterHelper.ValidExpress, exRowNoDict);
                    else
                    {
                        bool haContain = false;
                        Dictionary<string, string> curExRowNoDict = new Dictionary<string, string>();
                        foreach (var key in colNoAndRowNoDict.Keys)
                        {
                            string stockColNO = _stockFilterHelper.DictColNoNo[key];
                            string curColNO = colNoAndRowNoDict[key];
                            if (stockColNO != curColNO) haContain = true;
                            curExRowNoDict[stockColNO] = curColNO;
                        }

                        if (haContain)
                            textBoxNew.Text = ExpressParse(curExpress, curExRowNoDict);
                        else
                            textBoxNew.Text = curExpress;
                    }
                }
            }
            catch (System.Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// 获取列编号对应的表头
        /// </summary>
        /// <param name="rowNo"></param>
        /// <returns></returns>
        private CyviRa GetRow(string rowNo)
        {
            // Linear search of colList for the column whose row number equals rowNo; returns null
            // when none matches. Every column in colList must have a row number, or the lookup
            // throws.
            CyviRa col = null;
            foreach (var item in this.colList)
            {
                if (colNoAndRowNoDict[item.ColumnNumber] != rowNo) continue;
                col = item;
                break;
            }
            return col;
        }

        /// <summary>
        /// 将操作符转换为右键菜单
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        private TableContextMenu.MenuItemMode StringToItemMode(string operation)
        {
             // Maps an operator caption to the helper's menu mode. ">" and ">=" both become
             // MoreOrEqual, "<" and "<=" become LessOrEqual, and unknown captions fall back to
             // All. ExcuteNew handles the between and empty/not-empty operators in their own
             // branches before reaching its call to this method.
             TableContextMenu.MenuItemMode mode = TableContextMenu.MenuItemMode.All;
            switch (operation)
            {
                case "=":
                    mode = TableContextMenu.MenuItemMode.Equal;
                    break;
                case "<>":
                    mode = TableContextMenu.MenuItemMode.NotEqual;
                    break;
                case "包含":
                    mode = TableContextMenu.MenuItemMode.Contains;
                    break;
                case "不包含":
                    mode = TableContextMenu.MenuItemMode.NotContains;
                    break;
                case ">":
                case ">=":
                    mode = TableContextMenu.MenuItemMode.MoreOrEqual;
                    break;
                case "<":
                case "<=":
                    mode = TableContextMenu.MenuItemMode.LessOrEqual;
                    break;
                case "TOP":
                    mode = TableContextMenu.MenuItemMode.TenMax;
                    break;
                case "BOTTOM":
                    mode = TableContextMenu.MenuItemMode.TenMin;
                    break;
                case "大于指标":
                    mode = TableContextMenu.MenuItemMode.GeIndicator;
                    break;
                case "小于指标":
                    mode = TableContextMenu.MenuItemMode.LtIndicator;
                    break;

            }
            return mode;
        }
        /// <summary>
        /// 批量将删除表头筛选条件
        /// </summary>
        /// <param name="expNoList">存储行号</param>
        private void BarchRemoveFilter(List<string> expNoList)
        {
            // AND-join mode only: removes the given row numbers from strExpress. The expression's
            // tokens go into remainDict, the deleted ones are taken out, and FilterToString
            // receives what remains. Example: removing "#2" from "#1 AND #2 AND #3" leaves "#1"
            // and "#3" in the dictionary. Nothing changes when none of the numbers occur.
            if (expNoList == null || expNoList.Count == 0) return;
            if (string.IsNullOrEmpty(strExpress) || _stockFilterHelper.IsHasOperator == true) return;
            List<string> markList = ExpressToMark(strExpress);
            if (markList.Count == 0) return;
            Dictionary<string, string> remainDict = new Dictionary<string, string>();
            foreach (var mark in markList)
            {
                remainDict[mark] = mark;
            }
            bool isContain = false;
            foreach (string exp in expNoList)
            {
                if (!remainDict.ContainsKey(exp)) continue;
                remainDict.Remove(exp);
                isContain = true;
            }
            if (!isContain) return;
            strExpress = filterExpressUtil.FilterToString(strExpress, remainDict, null);
            textBoxNew.Text = strExpress;
        }
        #endregion

        /// <summary>
        /// 操作标签单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExtuce_ButtonClick(object sender, MouseEventArgs e)
        {
            // One handler serves all three buttons, dispatching on the ID given in the
            // constructor.
            ButtonExChart button = sender as ButtonExChart;
            switch (button.ID)
            {
                case "excute":
                    // Two click events closer than 80 ms run the filter only once.
                    if ((DateTime.Now - curTime).TotalMilliseconds < 80) return;
                    curTime = DateTime.Now;
                    ExcuteNew(browserMode);
                    break;
                case "clear":
                    Clear(false);
                    break;
                case "expand":
                    // Toggles first; SetExpand then applies the new state.
                    isUp = !isUp;
                    SetExpand();
                    break;
            }

        }

        /// <summary>
        /// Applies the current isUp state without toggling it. It swaps the arrow images, sets
        /// expandHeight, switches the editor to multi-line and passes the new extra height to the
        /// owner through ExpressHeightChange.
        /// </summary>
        private void SetExpand()
        {
            btnExpand.BackImage = isUp ? ImageIconManager.Arrow_up_image : ImageIconManager.Arrow_down_image;
            btnExpand.MouseHoverImage = isUp ? ImageIconManager.Arrow_up_hover_image : ImageIconManager.Arrow_down_hover_image;
            btnExpand.MouseClickImage = isUp ? ImageIconManager.Arrow_up_hover_image : ImageIconManager.Arrow_down_hover_image;

            expandHeight = isUp ? DPIHelper.Instance.GetDPIValue(116) : 0;
            textBoxNew.MutiLine = isUp;
            // The editor is laid out again only when its height does not already match the
            // expanded or collapsed size.
            if (textBoxNew.Height != 20 + expandHeight)
                SetTextBoxNew();

            if (this.ExpressHeightChange != null) ExpressHeightChange(expandHeight);
        }

        /// <summary>
        /// 执行条件选股
        /// </summary>
        public bool ExcuteNew(BrowserType browserType, bool saveTemplate = false)
        {
            // Reads the expression box, rebuilds every helper filter from the rows it references,
            // validates the expression in column-number form and raises ExcuteEvent. Returns false
            // with a message for unknown row numbers, compare rows without a compared column, a
            // TOP/BOTTOM count of 0, a failed validation, or an error text containing "非法字符";
            // other exceptions are only logged. With saveTemplate the filters and ValidExpress are
            // stored but ExcuteEvent is not raised.
            try
            {
                strExpress = textBoxNew.Text.Trim();
                string exp = strExpress;

                // Filters are cleared first, so a failure below leaves the helper holding only the
                // filters built up to that point.
                _stockFilterHelper.ClearFileter();//清空以筛选

                // An empty expression runs with no filters at all.
                if (string.IsNullOrEmpty(exp))
                {
                    if (ExcuteEvent != null) ExcuteEvent(null, null);
                    return true;
                }

                // The mode is decided from the text on every run, so typing an operator into a
                // plain AND-join expression switches to operator mode.
                _stockFilterHelper.IsHasOperator = IsHasOperator(exp);

                var markList = _stockFilterHelper.GetMarkList(exp);
                List<string> markStringList = new List<string>();
                foreach (var mark in markList)
                {
                    if (mark.Type() != CalveTor.Data.DataCore.FilterManager.Util.MarkType.ALGEBRA)
                        continue;
                    markStringList.Add(mark.Value());//拿出行号#1
                }

                Dictionary<string, int> newColNoDict = new Dictionary<string, int>();

                // Every current row number is a valid token; with rows #1 to #3, an expression
                // mentioning #5 fails here.
                foreach (var item in colNoAndRowNoDict.Values)
                {
                    newColNoDict[item] = 0;
                }
                foreach (var item in markStringList)
                {
                    if (newColNoDict.ContainsKey(item) == false)//找不到类似#1   (#5 or CHGRAT) > CHGRAT
                    {
                        MessageHelper.MessageShow("提示", "表达式中的【" + item + "】不存在，请修改！");
                        return false;
                    }
                }

                //筛选条件记录为0-3
                List<string> filterList = new List<string>(0);
                List<string> topList = new List<string>(0);
                List<string> bottomList = new List<string>(0);
                List<string> compareList = new List<string>(0);
                List<string> comIndList = new List<string>();
                //将存在的筛选条件信息写到筛选器中
                Dictionary<string, string> noColNoDict = new Dictionary<string, string>();
                foreach (var c in colList)
                {
                    string rowNo = colNoAndRowNoDict[c.ColumnNumber];
                    string operate = operateDict.ContainsKey(c.ColumnNumber) ? operateDict[c.ColumnNumber] : "";
                    string operateValue = operateValueDict.ContainsKey(c.ColumnNumber) ? operateValueDict[c.ColumnNumber] : "";
                    string filterValue = c.DataType == DataType.STRING ? operateValue : operateValue.Replace(",", "");//将String类型的逗号去掉
                    // Both directions of the row-number/column-number pairing are recorded for
                    // every row, referenced or not. SetSource, SetText and SaveTemplateExcute
                    // later use them to renumber saved expressions.
                    _stockFilterHelper.DictNoColNo[rowNo] = c.ColumnNumber;
                    _stockFilterHelper.DictColNoNo[c.ColumnNumber] = rowNo;//新旧编号对应

                    if (markStringList.Contains(rowNo) == false) continue;

                    // noColNoDict translates only the referenced rows, e.g. "#2" → "#7", for the
                    // text passed to FileterValidate.
                    noColNoDict[rowNo] = "#" + c.ColumnNumber.ToString();

                    //精确值、为空、不为空,z创建筛选器
                    _stockFilterHelper.Fileter(c.ColumnNumber, c.IndicatorId, TableContextMenu.MenuItemMode.None, filterValue, 0, 0, 0, true, "");
                    // A referenced row without an operator keeps its filter, with an empty
                    // Operation.
                    if (string.IsNullOrEmpty(operate))
                    {
                        if (_stockFilterHelper.DictFilter.ContainsKey(rowNo) && string.IsNullOrEmpty(_stockFilterHelper.DictFilter[rowNo].Operation) == false)
                            _stockFilterHelper.DictFilter[rowNo].Operation = operate;
                        continue;
                    }


                    switch (operate)
                    {
                        case "介于（区间）":
                            string startStr = string.Empty;
                            string endStr = string.Empty;

                            if (!string.IsNullOrEmpty(filterValue))
                            {
                                // The value must hold both bounds separated by the full-width
                                // semicolon, e.g. "1.0000；5.0000" → "1.0000" and "5.0000". A
                                // single bound throws, and the run ends in the catch below.
                                var values = filterValue.Split(new[] { splitStr }, StringSplitOptions.RemoveEmptyEntries);
                                startStr = values[0];
                                endStr = values[1];
                            }
                            stockFilterHelper.Fileter(c.ColumnNumber, c.IndicatorId, startStr, endStr);
                            filterList.Add(rowNo);
                            break;
                        case "大于指标":
                        case "小于指标":
                            // An empty value drops the stored comparison column, which leads to
                            // the missing-indicator message below.
                            if (string.IsNullOrEmpty(filterValue))
                            {
                                if (colNoAndCompreNoDict.ContainsKey(c.ColumnNumber))
                                    colNoAndCompreNoDict.Remove(c.ColumnNumber);
                            }

                            TableContextMenu.MenuItemMode comMode = StringToItemMode(operate);
                            int comColNo = 0;
                            int comID = 0;
                            if (colNoAndCompreNoDict.ContainsKey(c.ColumnNumber))
                            {
                                int oldNo;
                                int.TryParse(_stockFilterHelper.DictColNoNo[c.ColumnNumber].Replace("#", ""), out oldNo);
                                comColNo = colNoAndCompreNoDict[c.ColumnNumber];//比较列列号存储
                                comID = colNoColDict[comColNo].IndicatorId;
                            }
                            else
                            {
                                MessageHelper.MessageShow("提示", rowNo + "缺少要比较的指标！");
                                return false;
                            }
                            compareList.Add(rowNo);
                            //绕开数据显示控制条件去创建筛选器
                            stockFilterHelper.Fileter(c.ColumnNumber, c.IndicatorId, comMode, "", comColNo, comID, 0, false, colNoAndRowNoDict[comColNo]);
                            break;
                        case str_null://空字符会使条件过滤异常
                        case str_nonull:
                            // Empty and not-empty become Equal and NotEqual against a marker value
                            // per data type, the same markers UpdateFilter recognises. DATETIME
                            // compares with "0001-01-01", STRING and INT64 with "--", and numeric
                            // types with double.MinValue as text.
                            TableContextMenu.MenuItemMode mode = operate == str_null ?
                                TableContextMenu.MenuItemMode.Equal : TableContextMenu.MenuItemMode.NotEqual;
                            switch (c.DataType)
                            {
                                case DataType.DATETIME:
                                    filterValue = DateTime.MinValue.ToString("yyyy-MM-dd");
                                    break;
                                case DataType.STRING:
                                case DataType.INT64:
                                    filterValue = "--";
                                    break;
                                case DataType.INT32:
                                case DataType.DOUBLE:
                                case DataType.FLOAT:
                                case DataType.INT16:
                                case DataType.INT8:
                                case DataType.UINT32:
                                case DataType.UINT64:
                                case DataType.UINT16:
                                case DataType.UINT8:
                                    filterValue = double.MinValue.ToString();
                                    break;
                            }
                            stockFilterHelper.Fileter(c.ColumnNumber, c.IndicatorId, mode, filterValue, 0, 0, 0, true, "");
                            break;
                        default:
                            int top = 0;
                            if (operate == "TOP")
                            {
                                // The count is cut at the decimal point and its thousands
                                // separators are removed, e.g. "1,234.00" → "1234". Values above
                                // int.MaxValue are clamped to int.MaxValue - 1. Text that is not a
                                // number makes decimal.Parse throw, which ends the run as a logged
                                // failure.
                                int dotIndex = filterValue.IndexOf('.');
                                string filterValueTop = dotIndex > -1 ? filterValue.Substring(0, dotIndex) : filterValue;
                                if (filterValueTop.Contains(",")) filterValueTop = filterValueTop.Replace(",", "");
                                filterValueTop = decimal.Parse(filterValueTop) > int.MaxValue ? (int.MaxValue - 1).ToString() : filterValueTop;
                                int.TryParse(filterValueTop, out top);
                                // A count of 0 is rejected with a message naming the row.
                                if (top == 0 || top.ToString().Contains("."))
                                {
                                    MessageHelper.MessageShow("提示", rowNo + "的数值必须是正整数,请修改！");
                                    return false;
                                }

                                // When GetTopValue returns a value, that result replaces the count
                                // as the filter value; the count itself still reaches Fileter as
                                // top.
                                var tmpValue =
                                    DataCore.CreateInstance()
                                        .GetTopValue(browserType, top, Browser_Container.GetCodeDict(), c.IndicatorId, true);
                                if (tmpValue != null)
                                    filterValue = tmpValue.ToString();

                                // Only rows with a threshold that are named in the expression are
                                // rewritten further below.
                                if (string.IsNullOrEmpty(filterValue) == false &&
                                    exp.Contains(rowNo))
                                {
                                    topList.Add(rowNo);
                                }
                            }
                            // BOTTOM repeats the TOP steps but calls GetTopValue with false as its
                            // last argument.
                            if (operate == "BOTTOM")
                            {
                                int dotIndex = filterValue.IndexOf('.');
                                string filterValueBottom = dotIndex > -1 ? filterValue.Substring(0, dotIndex) : filterValue;
                                if (filterValueBottom.Contains(",")) filterValueBottom = filterValueBottom.Replace(",", "");
                                filterValueBottom = decimal.Parse(filterValueBottom) > int.MaxValue ? (int.MaxValue - 1).ToString() : filterValueBottom;
                                int.TryParse(filterValueBottom, out top);
                                if (top == 0 || top.ToString().Contains("."))
                                {
                                    MessageHelper.MessageShow("提示", rowNo + "的数值必须是正整数,请修改！");
                                    return false;
                                }

                                var tmpValue =
                                    DataCore.CreateInstance()
                                        .GetTopValue(browserType, top, Browser_Container.GetCodeDict(), c.IndicatorId, false);
                                if (tmpValue != null)
                                    filterValue = tmpValue.ToString();

                                if (string.IsNullOrEmpty(filterValue) == false &&
                                    exp.Contains(rowNo))
                                {
                                    bottomList.Add(rowNo);
                                }
                            }
                            TableContextMenu.MenuItemMode menuMode = StringToItemMode(operate);
                            // top stays 0 for every operator except TOP and BOTTOM.
                            stockFilterHelper.Fileter(c.ColumnNumber, c.IndicatorId, menuMode, filterValue, 0, 0, top, true, "");
                            break;
                    }
                }


                // resultstr, the text later given to SetExpress, stays the raw expression unless a
                // between, TOP, BOTTOM or compare row needs its token spelled out as a comparison.
                string resultstr = exp;

                //遍历存在行号的公式，如果需要修改则进行替换
                if (filterList.Count > 0 || topList.Count > 0 || compareList.Count > 0 || bottomList.Count > 0)
                {
                    resultstr = "";
                    for (int i = 0; i < markList.Count; i++)
                    {
                        CalveTor.Data.DataCore.FilterManager.Util.Mark mark = markList[i];
                        string oldKey = mark.Value();
                        string key = oldKey;

                        // Helper filters are keyed by column number, so the row token is
                        // translated, e.g. "#2" → "#7", before the lookup.
                        if (_stockFilterHelper.DictNoColNo.ContainsKey(oldKey))
                            key = "#" + _stockFilterHelper.DictNoColNo[oldKey].ToString();

                        if (mark.Type() == CalveTor.Data.DataCore.FilterManager.Util.MarkType.ALGEBRA)
                        {
                            if (filterList.Count > 0 && filterList.Contains(oldKey))
                            {
                                CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA newMark = mark as CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA;

                                if (stockFilterHelper.DictFilter.ContainsKey(key))
                                {
                                    StockFilter filter = stockFilterHelper.DictFilter[key];
                                    // filter.No is used when it differs from the key; otherwise
                                    // the row token itself is written.
                                    string rowNo = filter.No == key ? oldKey : filter.No;
                                    // Example: row #2 between 1 and 5 becomes "(#2>=1 and #2<=5)".
                                    newMark.value = "(" + rowNo + ">=" + filter.StartValue + " and " + rowNo + "<=" + filter.EndValue + ")";
                                }
                            }
                            if (topList.Count > 0 && topList.Contains(oldKey))
                            {
                                CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA newMark = mark as CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA;
                                if (stockFilterHelper.DictFilter.ContainsKey(key))
                                {
                                    StockFilter filter = stockFilterHelper.DictFilter[key];
                                    string rowNo = filter.No == key ? oldKey : filter.No;
                                    // TOP becomes a threshold comparison, "(#2>=" +
                                    // TopDoubleString + ")"; BOTTOM below uses "<=".
                                    newMark.value = "(" + rowNo + ">=" + filter.TopDoubleString + ")";
                                }
                            }
                            if (bottomList.Count > 0 && bottomList.Contains(oldKey))
                            {
                                CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA newMark = mark as CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA;
                                if (stockFilterHelper.DictFilter.ContainsKey(key))
                                {
                                    StockFilter filter = stockFilterHelper.DictFilter[key];
                                    string rowNo = filter.No == key ? oldKey : filter.No;
                                    newMark.value = "(" + rowNo + "<=" + filter.TopDoubleString + ")";
                                }
                            }
                            if (compareList.Count > 0 && compareList.Contains(oldKey))
                            {
                                CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA newMark = mark as CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA;
                                if (stockFilterHelper.DictFilter.ContainsKey(key))
                                {
                                    StockFilter filter = stockFilterHelper.DictFilter[key];
                                    string rowNo = filter.No == key ? oldKey : filter.No;
                                    newMark.value = "(" + rowNo + filter.CompareIndicatorOperation + filter.CompareIndicatorNo + ")";
                                    // comIndList collects each compared indicator once and is
                                    // passed to SetExpress with the text.
                                    if (comIndList.Contains(filter.CompareIndicatorNo) == false)
                                        comIndList.Add(filter.CompareIndicatorNo);
                                }
                            }

                            // The following mark decides, in ParseExpress, whether the token is
                            // rewritten once more; the last mark has no successor.
                            if (i < markList.Count - 1)
                            {
                                CalveTor.Data.DataCore.FilterManager.Util.Mark opMark = markList[i + 1];//先获取行号信息
                                if (filterList.Count > 0 && filterList.Contains(oldKey))
                                {
                                    ParseExpress(mark, opMark, false, false, false);
                                }


                                if (topList.Count > 0 && topList.Contains(oldKey))
                                {
                                    ParseExpress(mark, opMark, true, false, false);
                                }

                                if (bottomList.Count > 0 && bottomList.Contains(oldKey))
                                {
                                    ParseExpress(mark, opMark, false, false, true);
                                }

                                if (compareList.Count > 0 && compareList.Contains(oldKey))
                                {
                                    ParseExpress(mark, opMark, false, true, false);
                                }
                            }
                        }
                    }

                    #region 利用Mark值重建表达式
                    foreach (CalveTor.Data.DataCore.FilterManager.Util.Mark mark in markList)
                    {
                        // Reassembly: operators get a space on each side. A value that parses as a
                        // date but not as a number, e.g. 2020-01-01, and STRING marks are wrapped
                        // in single quotes; everything else is written as is.
                        if (mark.Type() == CalveTor.Data.DataCore.FilterManager.Util.MarkType.OPER)
                            resultstr += " " + mark.Value() + " ";
                        else
                        {
                            DateTime date;
                            double doubleValue;
                            if (DateTime.TryParse(mark.Value(), out date) && !double.TryParse(mark.Value(), out doubleValue))
                                resultstr += "'" + mark.Value() + "'";
                            else if (mark.Type() == CalveTor.Data.DataCore.FilterManager.Util.MarkType.STRING)
                            {
                                resultstr += "'" + mark.Value() + "'";
                            }
                            else
                                resultstr += mark.Value();
                        }
                    }
                    #endregion
                }


                //放置条件选股表达式筛选器
                string temp = ExpressParse(exp, noColNoDict);
                // ValidExpress receives the user's text with row numbers translated to
                // column-number keys, e.g. "#1 AND #2" → "#7 AND #3".
                _stockFilterHelper.ValidExpress = temp;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // On failure the validator's message is shown with "#" + column number replaced by
                // row numbers, so the user sees the numbers from the table, and all filters are
                // cleared.
                if (_stockFilterHelper.FileterValidate(temp, sb) == false)
                {
                    string tempStr = sb.ToString();
                    foreach (var key in _stockFilterHelper.DictColNoNo.Keys)
                    {
                        string keyNoStr = "#" + key.ToString();
                        if (tempStr.Contains(keyNoStr))
                            tempStr = tempStr.Replace(keyNoStr, _stockFilterHelper.DictColNoNo[key]);
                    }

                    MessageHelper.MessageShow("提示", tempStr);

                    _stockFilterHelper.ClearFileter();
                    return false;
                }


                //添加执行语句
                if (this.stockFilterHelper.IsHasOperator == true)
                    _stockFilterHelper.SetExpress(resultstr.Replace("（", "(").Replace("）", ")"), comIndList);

                // Before this, operator mode hands SetExpress the spelled-out text with full-width
                // parentheses turned into ASCII. Template saving stops here, so the screen is not
                // run and the expanded layout is not re-applied.
                if (saveTemplate) return true;

                //执行
                if (ExcuteEvent != null) ExcuteEvent(null, null);

            }
            catch (System.Exception ex)
            {
                //弹出字符提示
                if (ex.Message.Contains("非法字符"))
                {
                    // Errors whose text contains "非法字符" are shown to the user; every other
                    // exception is only logged.
                    MessageHelper.MessageShow("提示", ex.Message);
                    return false;
                }

                LogUtility.LogTableMessage("执行筛选：" + ex.Message + ex.StackTrace);
                return false;
            }



            // SetExpand does not toggle isUp here; it re-applies the expanded layout and raises
            // ExpressHeightChange again.
            if (isUp) SetExpand();

            return true;
        }

        /// <summary>
        /// Like ExpressToList but unsorted, returning the condition tokens in expression order; a
        /// null mark list gives an empty result.
        /// </summary>
        private List<string> ExpressToMark(string express)
        {
            List<string> result = new List<string>();

            //编辑式保存模板做相同处理
            if (string.IsNullOrEmpty(express)) return result;

            var markList = _stockFilterHelper.GetMarkList(express);
            if (markList == null) return result;

            foreach (var item in markList)
            {
                if (item.Type() != CalveTor.Data.DataCore.FilterManager.Util.MarkType.ALGEBRA) continue;
                result.Add(item.Value());
            }
            return result;
        }
        /// <summary>
        /// Hands the text and a token map to a fresh FilterExpressUtil. Callers use it in both
        /// directions: column-number keys to row numbers (dictNoRow) and row numbers to keys
        /// (noColNoDict, tempDict).
        /// </summary>
        private string ExpressParse(string exp, Dictionary<string, string> dictNo)
        {
            FilterExpressUtil filterUtil = new FilterExpressUtil();
            return filterUtil.FilterToString(exp, dictNo, null);
        }

        /// <summary>
        /// Plain substring test on the text. "#1 AND #2" gives false, while "#1 OR #2", "#1&gt;5"
        /// or any text containing a minus sign, such as a date, gives true. Case matters; the
        /// expression editor has IsToUpper set.
        /// </summary>
        private bool IsHasOperator(string str)
        {
            if (str.Contains("+") || str.Contains("-") || str.Contains("*") || str.Contains("/") ||
                str.Contains("<") || str.Contains("<=") || str.Contains(">") || str.Contains(">=") ||
                str.Contains("OR") || str.Contains("=") || str.Contains("CONTAIN") || str.Contains("NOTCONTAIN"))
                return true;
            return false;
        }



        /// <summary>
        /// Rewrites a between, TOP, BOTTOM or compare token from its helper filter when the next
        /// mark ends the condition. That means an operator outside the arithmetic, comparison and
        /// contains list, such as AND, or a closing parenthesis. Any other following mark leaves
        /// the token as it is. The filter is looked up by the mark's current value; TOP, BOTTOM and
        /// compare results are written without parentheses, between results with them.
        /// </summary>
        private void ParseExpress(CalveTor.Data.DataCore.FilterManager.Util.Mark m, CalveTor.Data.DataCore.FilterManager.Util.Mark opMark, bool isTop, bool isComInd, bool isBottom)
        {
            bool isAppendAnd = false;
            if (opMark.Type() == CalveTor.Data.DataCore.FilterManager.Util.MarkType.OPER)
            {
                string opStr = opMark.Value();
                switch (opStr)
                {
                    case "+":
                    case "-":
                    case "/":
                    case "*":
                    case "<":
                    case "<=":
                    case ">":
                    case ">=":
                    case "<>":
                    case "=":
                    case "CONTAIN":
                    case "包含":
                    case "NOTCONTAIN":
                    case "不包含":
                        break;
                    default:
                        isAppendAnd = true;
                        break;
                }

            }
            else if (opMark.Type() == CalveTor.Data.DataCore.FilterManager.Util.MarkType.LRP)
            {
                string str = opMark.Value();
                if (str == ")")
                    isAppendAnd = true;
            }

            if (isAppendAnd)
            {
                CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA newMark = m as CalveTor.Data.DataCore.FilterManager.Util.ALGEBRA;

                if (stockFilterHelper.DictFilter.ContainsKey(m.Value()))
                {
                    StockFilter filter = stockFilterHelper.DictFilter[m.Value()];
                    if (isTop)
                    {
                        newMark.value = filter.No + ">=" + filter.TopDoubleString;
                    }
                    else if (isBottom)
                    {
                        newMark.value = filter.No + "<=" + filter.TopDoubleString;
                    }
                    else if (isComInd)
                    {
                        newMark.value = filter.No + filter.CompareIndicatorOperation + filter.CompareIndicatorNo;
                    }
                    else
                    {
                        newMark.value = "(" + filter.No + ">=" + filter.StartValue + " and " + filter.No + "<=" + filter.EndValue + ")";
                    }
                }
            }
        }

        /// <summary>
        /// 设置操作符
        /// </summary>
        /// <param name="indDataType">指标数据类型</param>
        /// <param name="location">鼠标点击的位置</param>
        /// <param name="colWidth">列宽</param>
        private void SetOperater(DataType indDataType, Point location, int colWidth)
        {
            // The list always starts with the blank item, so itemList[0] exists. Height example: a
            // numeric column has 12 items, so with items 22 high the menu is 12 × 22 + 4 = 268
            // tall.
            MenuMode menuMode = FunctionHelper.GetMenuMode(indDataType);
            List<Item> itemList = CreateOperate(menuMode);
            int itemHeight = itemList.Count * itemList[0].ItemHeight + 4;

            operateMenu.ItemList.Clear();
            operateMenu.MenuItemHeight = itemHeight;
            operateMenu.Size = new Size(colWidth, itemHeight);
            operateMenu.ItemList = itemList;
            this.showLocation = location;

            if (operateMenu.ItemList != null && operateMenu.ItemList.Count > 0)
                operateMenu.Show(this.ParentControl, new Point(location.X, location.Y), "");
        }

        /// <summary>
        /// 创建操作菜单栏
        /// </summary>
        /// <param name="mmMode"></param>
        /// <returns></returns>
        private List<Item> CreateOperate(MenuMode mmMode)
        {
            // The first item, blank and named "null", clears the row's operator in ItemClick.
            // String columns get 6 further choices, numeric 11 and date 8; any other menu mode
            // gets only the blank item. Item names drive ItemClick's switch, while captions are
            // what end up in operateDict.
            List<Item> itemList = new List<Item>();
            itemList.Add(CreateItem("", "null"));
            switch (mmMode)
            {
                case MenuMode.String:
                    itemList.Add(CreateItem("=", "eq"));
                    itemList.Add(CreateItem("<>", "noteq"));
                    itemList.Add(CreateItem("包含", "contain"));
                    itemList.Add(CreateItem("不包含", "notcontain"));
                    itemList.Add(CreateItem(str_null, "eqnull"));
                    itemList.Add(CreateItem(str_nonull, "noeqnull"));
                    break;
                case MenuMode.Numerical:
                    itemList.Add(CreateItem(">=", "gle"));
                    itemList.Add(CreateItem("<=", "lte"));
                    itemList.Add(CreateItem("=", "eq"));
                    itemList.Add(CreateItem("<>", "noteq"));
                    itemList.Add(CreateItem("介于（区间）", "beween"));
                    itemList.Add(CreateItem("TOP", "top"));
                    itemList.Add(CreateItem("BOTTOM", "bottom"));
                    itemList.Add(CreateItem("大于指标", "glIndicator"));
                    itemList.Add(CreateItem("小于指标", "ltIndicator"));
                    itemList.Add(CreateItem("等于空值", "eqnull"));
                    itemList.Add(CreateItem("不等于空值", "noeqnull"));
                    break;
                case MenuMode.DateTime:
                    itemList.Add(CreateItem(">=", "gle"));
                    itemList.Add(CreateItem("<=", "lte"));
                    itemList.Add(CreateItem("=", "eq"));
                    itemList.Add(CreateItem("介于（区间）", "beween"));
                    itemList.Add(CreateItem("大于指标", "glIndicator"));
                    itemList.Add(CreateItem("小于指标", "ltIndicator"));
                    itemList.Add(CreateItem("等于空值", "eqnull"));
                    itemList.Add(CreateItem("不等于空值", "noeqnull"));
                    break;
            }
            return itemList;
        }

        /// <summary>
        /// 创建菜单项
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private Item CreateItem(string caption, string name)
        {
            // Text items only; Name is the key ItemClick switches on and ItemText the caption
            // stored as operator.
            return new Item() { ItemText = caption, Name = name, Item_Type = Item.ItemType.Text };
        }

        /// <summary>
        /// 设置单元格展示控件
        /// </summary>
        /// <param name="indDataType"></param>
        /// <param name="rect"></param>
        /// <param name="operate"></param>
        /// <param name="operateValue"></param>
        private void SetShowControl(DataType indDataType, Rectangle rect, string operate, string operateValue)
        {
            // Opens the value editor that matches the column type and operator, placed over the
            // value cell. Nothing opens for the empty/not-empty operators or while no operator is
            // set. String columns use the plain text box. Date and numeric columns use the between
            // control in single or range form, or the comparison menu for compare operators.
            if (operate == str_null || operate == str_nonull) return;
            MenuMode menuMode = FunctionHelper.GetMenuMode(indDataType);
            switch (menuMode)
            {
                case MenuMode.String:
                    if (!string.IsNullOrEmpty(operate))
                    {
                        textBox.Visible = true;
                        textBox.Enabled = true;
                        textBox.Focus();
                        textBox.Width = 295;
                        textBox.Location = new Point(rect.Left, rect.Top);
                        textBox.Size = new Size(rect.Width, rect.Height);

                        textBox.Text = operateValue;
                        textBox.SelectionStart = textBox.TextLength;
                    }
                    break;
                case MenuMode.DateTime:
                    if (!string.IsNullOrEmpty(operate))
                    {
                        // A range value left from an earlier between operator, e.g. "1；5", is
                        // discarded when a single-value operator is now selected.
                        if (!operate.StartsWith("介于") && operateValue != null && operateValue.Contains("；"))
                            operateValue = null;
                        if (operate == "大于指标" || operate == "小于指标")
                        {
                            //选中的行
                            string rowNo = rowList[curRowIndex].CellList[1].CellValue;
                            // The row is looked up again from hidden cell 1 of the current row.
                            CyviRa col = GetRow(rowNo);
                            SetIndicatorCompare(col);
                            if (comIndMenu.ItemList != null && comIndMenu.ItemList.Count > 0)
                                comIndMenu.Show(this.ParentControl, new Point(rect.Left, rect.Bottom), "");
                        }
                        else
                        {
                            emBeweenControl.Location = new Point(rect.Left, rect.Top);
                            emBeweenControl.Size = new Size(rect.Width, rect.Height);
                            emBeweenControl.Visible = true;
                            emBeweenControl.Enabled = true;
                            emBeweenControl.SetControlType(operate.StartsWith("介于") ?
                            BetweenUserControl.ShowControlType.BetweenDateTime : BetweenUserControl.ShowControlType.SingleDateTime, operateValue);
                        }
                    }
                    break;
                case MenuMode.Numerical:
                    if (!string.IsNullOrEmpty(operate))
                    {

                        if (!operate.StartsWith("介于") && operateValue != null && operateValue.Contains("；"))
                            operateValue = null;
                        if (operate == "大于指标" || operate == "小于指标")
                        {
                            //选中的行
                            string rowNo = rowList[curRowIndex].CellList[1].CellValue; ;
                            CyviRa col = GetRow(rowNo);
                            SetIndicatorCompare(col);
                            if (comIndMenu.ItemList != null && comIndMenu.ItemList.Count > 0)
                                comIndMenu.Show(this.ParentControl, new Point(rect.Left, rect.Bottom), "");
                        }
                        else
                        {
                            emBeweenControl.Location = new Point(rect.Left, rect.Top);
                            emBeweenControl.Size = new Size(rect.Width, rect.Height);
                            emBeweenControl.Visible = true;
                            emBeweenControl.Enabled = true;
                            emBeweenControl.SetControlType(operate.StartsWith("介于") ?
                            BetweenUserControl.ShowControlType.BetweenNumeric : BetweenUserControl.ShowControlType.SingleNumeric, operateValue);
                            // TOP and BOTTOM switch the numeric editor to its count mode.
                            emBeweenControl.SetNumericUpForTop((operate.ToLower().Trim() == "top" || operate.ToLower().Trim() == "bottom") ? true : false);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Reuses operateMenu for the indicator's units. Every item is named "unit", so ItemClick
        /// passes the chosen caption to ModifyUnit. Indicators without units open nothing.
        /// </summary>
        private void SetUnitCombox(int colWitdh, Point location, int indicatorId)
        {
            var unitList = ParameterManagerNew.Intance.GetUnitItemList(indicatorId);
            if (unitList == null || unitList.Count == 0) return;

            operateMenu.ItemList.Clear();
            List<Item> itemList = new List<Item>();
            foreach (var unit in unitList)
            {
                itemList.Add(CreateItem(unit.Name, "unit"));
            }

            int itemHeight = itemList.Count * itemList[0].ItemHeight + 4;
            operateMenu.MenuItemHeight = itemHeight;
            operateMenu.Size = new Size(colWitdh, itemHeight);
            operateMenu.ItemList = itemList;
            if (operateMenu.ItemList != null && operateMenu.ItemList.Count > 0)
                operateMenu.Show(this.ParentControl, new Point(location.X, location.Y), "");
        }



        /// <summary>
        /// 比较列表
        /// </summary>
        /// <param name="column"></param>
        private void SetIndicatorCompare(CyviRa column)
        {
            // Fills comIndMenu with the columns a row can be compared against. Numeric rows get
            // other indicators of numeric type; DATE or DATETIME rows get DATETIME columns, and
            // DATE columns are never offered. Columns with the same IndicatorId are skipped. The
            // row's current value is cleared, so a new pick is needed. Items are named "ci_" +
            // column number for operateMenu_SelectedItemChanged.
            List<Item> itemList = new List<Item>();

            bool isDateTime = column.DataType == DataType.DATE || column.DataType == DataType.DATETIME;
            if (operateValueDict.ContainsKey(column.ColumnNumber)) operateValueDict.Remove(column.ColumnNumber);
            rowList[curRowIndex].CellList[5].CellValue = "";

            foreach (var key in colNoColDict.Keys)
            {
                var c = colNoColDict[key];
                if (c.IndicatorId == column.IndicatorId) continue;
                switch (c.DataType)
                {
                    case DataType.INT32:
                    case DataType.DOUBLE:
                    case DataType.FLOAT:
                    case DataType.INT16:
                    case DataType.INT8:
                    case DataType.UINT32:
                    case DataType.UINT64:
                    case DataType.UINT16:
                    case DataType.UINT8:
                        if (isDateTime) break;
                        string header = c.Header;
                        if (c.ParamContext != null && c.ParamContext.Count > 0)
                            header = ParameterManagerNew.Intance.GetShowParam(c.Header, c.ParamContext);
                        itemList.Add(CreateItem(header, "ci_" + c.ColumnNumber));
                        break;
                    case DataType.DATETIME:
                        if (!isDateTime) break;
                        string headerDate = c.Header;
                        if (c.ParamContext != null && c.ParamContext.Count > 0)
                            headerDate = ParameterManagerNew.Intance.GetShowParam(c.Header, c.ParamContext);
                        itemList.Add(CreateItem(headerDate, "ci_" + c.ColumnNumber));
                        break;
                }
            }

            // The menu is as wide as the value column.
            int itemWith = tableChart.ColumnList[5].Width;
            //没有可比较的指标
            if (itemList.Count == 0)
            {
                // With no candidates the empty menu is still sized to one 22-pixel row; callers
                // show it only when it has items.
                comIndMenu.MenuItemHeight = 22;
                comIndMenu.Size = new Size(itemWith, 22);
                comIndMenu.ItemList = itemList;
                return;
            }
            // At most 20 items are visible at once; e.g. 25 candidates at item height 22 give 20 ×
            // 22 + 3 = 443.
            int itemRowHeight = itemList.Count > 20 ? 20 : itemList.Count;
            int itemHeight = itemRowHeight * itemList[0].ItemHeight + 3;

            comIndMenu.MenuItemHeight = itemHeight;
            comIndMenu.Size = new Size(itemWith, itemHeight);
            comIndMenu.ItemList = itemList;
        }


        /// <summary>
        /// 操作子项单击事件
        /// </summary>
        /// <param name="item">操作子项</param>
        private void ItemClick(Item item)
        {
            // Applies an operator or unit choice to the current row, then makes sure the row
            // appears in the expression. Example: expression "#1" and an operator chosen on row
            // "#3" give "#1 AND #3". Picking the blank operator or a unit does not add the row.
            GarmeRia row = rowList[curRowIndex];
            string rowNo = row.CellList[1].CellValue;
            CyviRa col = GetRow(rowNo);
            strExpress = strExpress.Trim();
            switch (item.Name)
            {
                case "unit":
                    ParameterManagerNew.Intance.ModifyUnit(col.IndicatorId, item.ItemText, this.parentChartId, col.ColumnNumber);
                    break;
                case "eqnull":
                case "noeqnull":
                    rowList[curRowIndex].CellList[5].CellValue = "";
                    if (operateValueDict.ContainsKey(col.ColumnNumber)) operateValueDict.Remove(col.ColumnNumber);
                    break;
                case "top":
                case "bottom":
                    if (col.DataType != DataType.DATETIME && col.DataType != DataType.DATE)
                    {
                        operateDict[col.ColumnNumber] = item.ItemText;
                        // TOP and BOTTOM start with a count of 10. On date columns this branch
                        // does nothing, and the caption reaches operateDict only through the
                        // column-4 step below.
                        operateValueDict[col.ColumnNumber] = "10";
                    }
                    break;
                case "glIndicator":
                case "ltIndicator":
                    //操作符记录
                    SetIndicatorCompare(col);
                    break;
                case "null":
                    if (operateDict.ContainsKey(col.ColumnNumber)) operateDict.Remove(col.ColumnNumber);
                    if (operateValueDict.ContainsKey(col.ColumnNumber)) operateValueDict.Remove(col.ColumnNumber);
                    #region 编辑式保存模板表达式中存在清空状态下，保存失败
                    // In AND-join mode, clearing an operator rebuilds the expression from the rows
                    // that still have a value or an empty/not-empty operator, so the cleared row
                    // drops out of the text.
                    if (!this.IsHasOperator(this.strExpress))
                    {
                        Dictionary<string, string> dictRow = new Dictionary<string, string>();
                        foreach (int key in colNoAndRowNoDict.Keys)
                        {
                            string curRow = colNoAndRowNoDict[key];
                            if (!dictRow.ContainsKey(curRow) && operateValueDict.ContainsKey(key)) dictRow.Add(curRow, curRow);
                            if (!dictRow.ContainsKey(curRow) && operateDict.ContainsKey(key) && (operateDict[key] == FilterUIChart.str_null || operateDict[key] == FilterUIChart.str_nonull)) dictRow.Add(curRow, curRow);
                        }
                        this.strExpress = this.filterExpressUtil.FilterToString(this.strExpress, dictRow, null);
                    }
                    #endregion
                    rowList[curRowIndex].CellList[5].CellValue = "";
                    break;
            }
            // In the operator column the caption is always stored, so the blank item leaves an
            // empty operator entry rather than none.
            if (curColumnIndex == 4) operateDict[col.ColumnNumber] = item.ItemText;
            string exp = strExpress;

            var markStrList = ExpressToMark(exp);
            //修改
            if (markStrList.Contains(rowNo) == false && item.Name != "null" && item.Name != "unit")
            {
                if (string.IsNullOrEmpty(exp)) exp += rowNo;
                else
                {
                    if (exp.ToUpper().EndsWith("AND") == false)
                        exp = exp + " AND " + rowNo;
                    else
                        exp = exp + " " + rowNo;
                }
            }

            strExpress = exp;
            textBoxNew.Text = exp;
            this.InvalidateRegion(this);
            FillData();
        }

        /// <summary>
        /// 关闭操作子菜单
        /// </summary>
        public void CloseControl(Point location, bool isForceClose = false)
        {
            // Closes open editors. A click outside an editor commits its value to operateValueDict
            // for the current row, while isForceClose hides it without saving. The parent regains
            // focus and the area is repainted only when something actually closed.
            try
            {
                bool canRefresh = false;
                if (textBoxNew.TextBoxEditVisible)
                {
                    // The expression editor decides itself whether this location closes it;
                    // strExpress then follows through TextBoxNew_TextBoxVisibleChanged.
                    textBoxNew.TextBoxHide(location);
                    if (!textBoxNew.TextBoxEditVisible)
                        canRefresh = true;
                }

                if (textBox != null && textBox.Visible == true)
                {
                    if (isForceClose)
                    {
                        textBox.Visible = false;
                        textBox.Enabled = false;
                        canRefresh = true;
                    }
                    else
                    {
                        if (location.X < textBox.Left || location.X > textBox.Right ||
                                location.Y < textBox.Top || location.Y > textBox.Bottom)
                        {
                            // The row index is checked again because the rendered rows may have
                            // changed since the editor opened.
                            if (curRowIndex >= 0 && curRowIndex < rowList.Count)
                            {
                                // The value is stored under the column whose row number matches
                                // hidden cell 1, not by row index.
                                rowList[curRowIndex].CellList[5].CellValue = textBox.Text;
                                string rowNo = rowList[curRowIndex].CellList[1].CellValue;
                                //赋给相应指标
                                foreach (int key in colNoAndRowNoDict.Keys)
                                {
                                    if (colNoAndRowNoDict[key] != rowNo) continue;
                                    operateValueDict[key] = textBox.Text;
                                    break;
                                }
                            }
                            textBox.Visible = false;
                            textBox.Enabled = false;
                            canRefresh = true;
                            textBox.Text = "";
                            FillData();
                        }
                    }
                }

                if (emBeweenControl != null && emBeweenControl.Visible == true)
                {
                    if (isForceClose)
                    {
                        emBeweenControl.Visible = false;
                        emBeweenControl.Enabled = false;
                        canRefresh = true;
                    }
                    else
                    {
                        if (location.X < emBeweenControl.Left || location.X > emBeweenControl.Right ||
                                location.Y < emBeweenControl.Top || location.Y > emBeweenControl.Bottom)
                        {
                            // If no column has this row number, colNoInt stays -1 and the result
                            // is stored under -1.
                            int colNoInt = -1;
                            string rowNo = rowList[curRowIndex].CellList[1].CellValue;
                            foreach (int key in colNoAndRowNoDict.Keys)
                            {
                                if (colNoAndRowNoDict[key] != rowNo) continue;
                                colNoInt = key;
                                break;
                            }
                            if (emBeweenControl.Visible) emBeweenControl.HideTextBox();
                            emBeweenControl.Visible = false;
                            emBeweenControl.Enabled = false;
                            canRefresh = true;

                            if (curRowIndex >= 0 && curRowIndex < rowList.Count)
                            {
                                //赋给相应指标
                                string result = "";
                                List<object> obj = emBeweenControl.Result;
                                string operate = operateDict.ContainsKey(colNoInt) ? operateDict[colNoInt] : "";
                                // Dates and numbers are formatted differently; a row that GetRow
                                // cannot find makes this throw, which is logged.
                                if (GetRow(rowNo).DataType == DataType.DATE || GetRow(rowNo).DataType == DataType.DATETIME)
                                {
                                    if (operate == "介于（区间）" && obj.Count == 2)
                                    {
                                        // Date range example: two dates become
                                        // "2020-01-01；2020-03-31".
                                        result = Convert.ToDateTime(obj[0]).ToString("yyyy-MM-dd") + splitStr + Convert.ToDateTime(obj[1]).ToString("yyyy-MM-dd");
                                    }
                                    else
                                    {
                                        if (obj.Count == 1)
                                        {
                                            result = Convert.ToDateTime(obj[0].ToString()).ToString("yyyy-MM-dd");
                                        }
                                    }
                                }
                                else
                                {
                                    if (operate == "介于（区间）" && obj.Count == 2)
                                    {
                                        // Two empty bounds mean no value.
                                        if (obj[0] == null && obj[1] == null)
                                            result = "";
                                        else
                                            result = Convert.ToDouble(obj[0]).ToString("N4") + splitStr + Convert.ToDouble(obj[1]).ToString("N4");
                                    }
                                    else
                                    {
                                        if (obj.Count == 1)
                                        {
                                            if (operate.ToLower() == "top" || operate.ToLower() == "bottom")
                                            {
                                                // A TOP/BOTTOM count is cut at the decimal point,
                                                // e.g. "10.5" → "10".
                                                string indicatorValue = obj[0].ToString();
                                                int dotIndex = indicatorValue.IndexOf('.');
                                                result = dotIndex > -1 ? indicatorValue.Substring(0, dotIndex) : indicatorValue;
                                            }
                                            else
                                            {
                                                result = Convert.ToDouble(obj[0]).ToString("N4");
                                            }
                                        }
                                    }
                                }

                                operateValueDict[colNoInt] = result;
                                FillData();
                            }

                        }
                    }
                }

                if (!canRefresh) return;

                this.ParentControl.Focus();
                this.InvalidateRegion(this);
            }
            catch (System.Exception e)
            {
                LogUtility.LogTableMessage("数据中心-条件选股：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 处理鼠标单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            // A click on the help icon opens a modal description dialog; helpRect comes from the
            // last DrawBackground.
            base.OnMouseClick(sender, e);
            if (helpRect.Contains(e.Location))
            {
                FormFilterDes filterDesForm = new FormFilterDes();
                filterDesForm.ShowDialog();
            }
        }

        /// <summary>
        /// 修改大小
        /// </summary>
        /// <param name="y"></param>
        /// <returns></returns>
        public int ModifySize(int y)
        {
            // The split bar handles the drag to y and reports how much the size changed; that
            // amount is returned after a repaint.
            int changeValue = hs_split.DrapSplit(y);
            this.InvalidateRegion(this);
            return changeValue;
        }

        /// <summary>
        /// True while the split bar is being dragged.
        /// </summary>
        public bool IsSplitMouseDown
        {
            get
            {
                return hs_split.IsMouseDown;
            }
        }

        /// <summary>
        /// Ends a split drag through the split bar.
        /// </summary>
        public void CancelModifySize()
        {
            hs_split.CancelDrapSplit();
        }

        /// <summary>
        /// 窗口变化发生
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Lays out from top to bottom. The table takes Height minus expressHeight and
            // expandHeight, and the label and expression box sit under it. The execute button goes
            // right of the box, the clear and expand buttons inside its right edge. Example at a
            // scale where GetDPIValue returns its argument: with Width 900, 100 + 87 + 805 exceeds
            // the width, so the box gets 900 - 100 - 87 = 713.
            base.OnSizeChanged(e);
            if (hs_split != null)
                hs_split.ClientRectangle = new Rectangle(Left, Bottom - cancelHeight - 1, Width, Height > 0 && IsShowSplit ? cancelHeight : 0);
            if (this.tableChart == null) return;
            tableChart.ClientRectangle = new Rectangle(Left, Top, Width, Height <= 0 ? 0 : Height - expressHeight - expandHeight);
            //条件表达式相对表格位置变化
            filterStrRect = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(9), tableChart.Bottom + DPIHelper.Instance.GetDPIValue(10), DPIHelper.Instance.GetDPIValue(100), DPIHelper.Instance.GetDPIValue(20));
            int expWidth = DPIHelper.Instance.GetDPIValue(805);
            if (filterStrRect.Width + DPIHelper.Instance.GetDPIValue(87) + expWidth > Width)
            {
                expWidth = Width - filterStrRect.Width - DPIHelper.Instance.GetDPIValue(87);
            }
            rectTxtbox = new Rectangle(Left + filterStrRect.Width + DPIHelper.Instance.GetDPIValue(2), tableChart.Bottom + DPIHelper.Instance.GetDPIValue(5), expWidth, DPIHelper.Instance.GetDPIValue(24) + expandHeight);

            btnRect = new Rectangle(rectTxtbox.Right + DPIHelper.Instance.GetDPIValue(5), rectTxtbox.Top + DPIHelper.Instance.GetDPIValue(1), DPIHelper.Instance.GetDPIValue(80), Height <= 0 ? 0 : DPIHelper.Instance.GetDPIValue(22));
            if (btnExtuce != null)
            {
                btnExtuce.ClientRectangle = btnRect;
            }
            // The clear button sits 21 DPI units in from the box's right edge, the expand button
            // 17 further left, both 15 square and zero high while the chart has no height.
            btnClear.ClientRectangle = new Rectangle(rectTxtbox.Right - DPIHelper.Instance.GetDPIValue(21), rectTxtbox.Top + DPIHelper.Instance.GetDPIValue(5),  DPIHelper.Instance.GetDPIValue(15),Height>0? DPIHelper.Instance.GetDPIValue(15) : 0);
            btnExpand.ClientRectangle = new Rectangle(btnClear.Left - DPIHelper.Instance.GetDPIValue(17), btnClear.Top, btnClear.Width, btnClear.Height);

            SetTextBoxNew();

            Refresh();
        }

        /// <summary>
        /// Places the editor inside the expression box, 41 DPI units narrower to leave room for the
        /// clear and expand buttons. Its height is 20 DPI units plus expandHeight, or 0 while the
        /// chart has no height.
        /// </summary>
        private void SetTextBoxNew()
        {
            if (textBoxNew != null) textBoxNew.ClientRectangle = new Rectangle(rectTxtbox.Left + DPIHelper.Instance.GetDPIValue(1), rectTxtbox.Top + DPIHelper.Instance.GetDPIValue(3), rectTxtbox.Width - DPIHelper.Instance.GetDPIValue(41), Height > 0 ? DPIHelper.Instance.GetDPIValue(20) + expandHeight : 0);

        }


        /// <summary>
        /// Disposes the base charts first, then detaches the shared selection handler from both
        /// menus and disposes the WinForms controls created in IniControl. Dictionaries, helper,
        /// container and events are set to null, so the chart cannot be used afterwards.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                this.hs_split = null;
                this.btnExtuce = null;
                this.btnExpand = null;
                this.btnClear = null;

                this.tableChart = null;

                _stockFilterHelper = null;

                this.Browser_Container = null;
                this.FilterMouseDown = null;

                this.DeleteRowEvent = null;
                this.ExcuteEvent = null;

                this.filterExpressUtil = null;
                this.ExpressHeightChange = null;
                this.rowList = null;
                this.colList = null;
                this.operateDict = null;
                this.operateValueDict = null;
                this.colNoAndRowNoDict = null;
                this.colNoColDict = null;
                this.colNoAndCompreNoDict = null;
                if (emBeweenControl != null)
                {
                    emBeweenControl.Dispose();
                    emBeweenControl = null;
                }
                if (textBox != null)
                {
                    textBox.Dispose();
                    textBox = null;
                }
                if (this.textBoxNew != null)
                {
                    textBoxNew.Dispose();
                    textBoxNew = null;
                }
                if (operateMenu != null)
                {
                    operateMenu.SelectedItemChanged -= new DropContextMenu.SelectedItemChangedHandler(operateMenu_SelectedItemChanged);
                    operateMenu.Dispose();
                    operateMenu = null;
                }
                if (comIndMenu != null)
                {
                    comIndMenu.SelectedItemChanged -= new DropContextMenu.SelectedItemChangedHandler(operateMenu_SelectedItemChanged);
                    comIndMenu.Dispose();
                    comIndMenu = null;
                }
                this.ParentControl = null;
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
