/*
 * Runs the ranking-expression panel of a stock screen. A virtual table lists the condition
 * indicators, each with a row label such as "#1", a parameter summary, a ranking direction and a
 * null-value rule. Below the table, a text box holds a comma-separated expression of RA(...) and
 * RD(...) terms over those labels. Choosing a direction in a row's drop menu rewrites the
 * expression through AddExpress or ExpressToNull, while the direction and null choices are kept in
 * dictionaries keyed by column number. The owner feeds columns and saved expressions in through
 * SetSource, AddRow, UpdateFilter and DeleteRow, which turn "#column" references into row labels,
 * and Excute goes the other way, validating the typed text and raising ExcuteEvent with the terms
 * rewritten to column numbers. colNoAndRowNoDict must hold a label for every listed column before
 * FillData, Excute or a table click reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.Data.DataCore.FilterManager.Util;
using CalveTor.Global;
using System.Windows.Forms;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.FilterManager.FilterForm;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore;
using Mark = CalveTor.Data.DataCore.FilterManager.Util.Mark;
using MarkType = CalveTor.Data.DataCore.FilterManager.Util.MarkType;

namespace CalveTor.UI.Module.BackAnalysis
{
    /// <summary>
    /// 排名表达式
    /// </summary>
    public class RankingCondition : ChartBase
    {
        /// <summary>
        /// Chart id handed to the parameter editor when the parameter cell of a row is clicked.
        /// </summary>
        private uint parentChartId;
        /// <summary>
        /// Editor laid over rectTxtbox. Excute reads its Text, and every method that changes
        /// strExpress copies the new value back into it.
        /// </summary>
        private CalveTor.UI.Controls.TextBoxChartNew textBoxNew;
        /// <summary>
        /// Current expression in row-label form, e.g. "RA(#1),RD(#2)". DrawBackground paints it,
        /// and AddExpress, ExpressToNull, DeleteRow and SetSource rewrite it.
        /// </summary>
        private string strExpress = "";
        /// <summary>
        /// Bounds of the white expression box, set in OnSizeChanged. SetTextBoxNew and
        /// DrawBackground derive their own rectangles from it.
        /// </summary>
        private Rectangle rectTxtbox = new Rectangle();
        private Rectangle filterStrRect = new Rectangle();
        private Rectangle btnRect = new Rectangle();
        /// <summary>
        /// Help icon bounds are assigned only while painting, so OnMouseClick can hit the icon only
        /// after the first DrawBackground has run.
        /// </summary>
        private Rectangle helpRect = new Rectangle();

        /// <summary>
        /// Height of the collapsed expression band under the table: 33 units, scaled for DPI.
        /// </summary>
        private int expressHeight;
        /// <summary>
        /// Extra band height while expanded (116 scaled units), zero while collapsed. It is added
        /// to the band, the text box and the editor alike.
        /// </summary>
        private int expandHeight = 0;

        /// <summary>
        /// The four buttons share BtnExtuce_ButtonClick and are told apart only by their ID
        /// strings.
        /// </summary>
        private ButtonExChart btnExtuce;
        private ButtonExChart btnClear;
        private ButtonExChart btnExpand;
        private ButtonExChart btnRankingAnaly;
        private DropContextMenu dropContextMenu;

        /// <summary>
        /// Parses the expression into marks and holds the label-to-column maps that Excute fills on
        /// each run.
        /// </summary>
        private StockFilterHelper _stockFilterHelper;
        private TableChart tableChart;
        /// <summary>
        /// Rows the virtual table is showing now, replaced on every FillDataChanged. rowList[i]
        /// displays colList[firstRowIndex + i].
        /// </summary>
        private List<GarmeRia> rowList;
        /// <summary>
        /// Together with lastRowIndex this gives the window of colList indexes on screen. FillData
        /// loops lastRowIndex - firstRowIndex times, so lastRowIndex is exclusive.
        /// </summary>
        private int firstRowIndex;
        private int lastRowIndex;
        /// <summary>
        /// After SetSource this is the caller's own list object, not a copy, so removals in
        /// DeleteRow are seen by the caller as well.
        /// </summary>
        private List<CyviRa> colList;

        /// <summary>
        /// 列号,排序方式
        /// </summary>
        private Dictionary<int, string> sortDict;
        /// <summary>
        /// 列号,空值排名
        /// </summary>
        private Dictionary<int, NullValueType> nullTypeDict;

        /// <summary>
        /// 列号,#1
        /// </summary>
        private Dictionary<int, string> colNoAndRowNoDict;

        /// <summary>
        /// True while the expression box is expanded. The expand button toggles it, and SetExpand
        /// applies it.
        /// </summary>
        private bool isUp = false;

        /// <summary>
        /// Time of the last accepted execute click. A repeat click within 80 ms of it is dropped.
        /// </summary>
        private DateTime curTime = DateTime.Now;

        /// <summary>
        /// Raised by SetExpand with the new extra height, so the owner can make room for the taller
        /// band.
        /// </summary>
        public event ExpressHeightChangeHandler ExpressHeightChange;
        /// <summary>
        /// Raised from a click on the delete icon, with the row's column number and the text
        /// "condition".
        /// </summary>
        public event DeleteHandler Delete;
        /// <summary>
        /// Carries the validated expressions and null rules out of Excute. Both arguments are null
        /// when the box was empty.
        /// </summary>
        public event ExcuteHandler ExcuteEvent;

        /// <summary>
        /// 点击事件（无论鼠标左击还是右击，都触发）
        /// </summary>
        public event MouseDownHandler RankingMouseDown;

        /// <summary>
        /// The band height is set before any layout happens. The three Ini calls fix the order in
        /// which the table, editor and buttons are added to Charts, and the four collections are
        /// created only after them.
        /// </summary>
        public RankingCondition(Control pControl, uint pChartId)
        {
            expressHeight = DPIHelper.Instance.GetDPIValue(33);

            ParentControl = pControl;
            _stockFilterHelper = new StockFilterHelper();
            parentChartId = pChartId;
            IniTable();
            IniButton();
            IniMenu();
            colList = new List<CyviRa>();
            sortDict = new Dictionary<int, string>();
            nullTypeDict = new Dictionary<int, NullValueType>();
            colNoAndRowNoDict = new Dictionary<int, string>();
        }
        /// <summary>
        /// Builds six columns whose positions are hard-coded elsewhere. They are 0 serial label, 1
        /// hidden label, 2 name with delete icon, 3 parameters with edit icon, 4 ranking direction
        /// and 5 null rule; columns 4 and 5 open drop menus.
        /// </summary>
        private void IniTable()
        {
            tableChart = new TableChart(ParentControl);
            tableChart.Property.IsDistinguishOddRow = true;
            tableChart.Property.IsDrawCellBorder = true;
            tableChart.Property.IsDrawBoder = true;
            tableChart.Property.IsHasFrozenLine = true;
            tableChart.Property.IsForbiddenHScrollBar = true;
            tableChart.Property.IsAllowDropColumn = false;
            tableChart.Property.IsHideParamter = true;
            tableChart.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(28);
            tableChart.Property.HeadMinHeight = DPIHelper.Instance.GetDPIValue(21);
            CyviRa col = tableChart.AddColumn("序号", null, true, ColumnMode.TextColumn, false);
            col.Width = DPIHelper.Instance.GetDPIValue(40);
            col.DataType = EmCore.Utils.DataType.Text;
            // Zero-width column that carries the same row label as column 0. The click and menu
            // handlers find a row's column by comparing against CellList[1].
            col = tableChart.AddColumn("", null, true, ColumnMode.TextColumn, false);
            col.DataType = EmCore.Utils.DataType.Text;
            col.Width = 0;
            // Button column: TableChart_TableMouseDown treats only the icon strip at the right
            // edge as the clickable delete area.
            col = tableChart.AddColumn("指标名称", null, false, ColumnMode.ButtonColumn, false);
            col.ClickImage = ImageIconManager.Tree_Delete_Clicked_Image;
            col.HoverImage = ImageIconManager.Tree_Delete_Focus_Image;
            col.SelectedImage = ImageIconManager.Tree_Delete_Nomal_Image;
            col.DataType = EmCore.Utils.DataType.Text;
            col.Width = DPIHelper.Instance.GetDPIValue(190);
            // Marked as the parameter column. Its edit icon opens the parameter editor through
            // case 3 of the mouse-down handler.
            col = tableChart.AddColumn("参数", null, false, ColumnMode.ButtonColumn, false);
            col.IsParamterCol = true;
            col.ClickImage = ImageIconManager.Tree_Edit_Clicked_Image;
            col.HoverImage = ImageIconManager.Tree_Edit_Focus_Image;
            col.SelectedImage = ImageIconManager.Tree_Edit_Nomal_Image;
            col.Width = DPIHelper.Instance.GetDPIValue(270);
            col.DataType = EmCore.Utils.DataType.Text;
            col = tableChart.AddColumn("排名方式", null, false, ColumnMode.ComboxColumn, false);
            col.Width = DPIHelper.Instance.GetDPIValue(100);
            col.DataType = EmCore.Utils.DataType.Text;
            col = tableChart.AddColumn("空值排名", null, false, ColumnMode.ComboxColumn, false);
            col.Width = DPIHelper.Instance.GetDPIValue(150);
            col.DataType = EmCore.Utils.DataType.Text;
            // FillDataChanged supplies the visible rows, and TableMouseDown routes clicks on the
            // icons and combo cells.
            tableChart.FillDataChanged += new TableChart.FillDataChangedHandler(TableChart_FillDataChanged);
            tableChart.TableMouseDown += new TableChart.TableMouseDownHandler(TableChart_TableMouseDown);
            Charts.Add(tableChart);
        }
        /// <summary>
        /// Creates the expression editor and the four buttons. The execute and ranking buttons use
        /// three 62x22 slices of one image, taken at x 0, 62 and 124, for the normal, hover and
        /// click states.
        /// </summary>
        private void IniButton()
        {
            textBoxNew = new CalveTor.UI.Controls.TextBoxChartNew(ParentControl);
            textBoxNew.IsDrawBorder = false;
            textBoxNew.IsToUpper = true;
            // When the editor closes, its text is copied into strExpress; see
            // TextBoxNew_TextBoxVisibleChanged.
            textBoxNew.TextBoxVisibleChanged += TextBoxNew_TextBoxVisibleChanged;
            Charts.Add(textBoxNew);


            Image imgNormal = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", 80, new Point(0, 0), 62, 22);
            Image imgHover = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", 80, new Point(62, 0), 62, 22);
            Image imgClick = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", 80, new Point(124, 0), 62, 22);

            btnExtuce = new ButtonExChart(ParentControl);
            btnExtuce.ID = "excute";
            btnExtuce.Caption = "执行";
            btnExtuce.BackImage = imgNormal;
            btnExtuce.MouseHoverImage = imgHover;
            btnExtuce.MouseClickImage = imgClick;
            btnExtuce.FontSolidBrush = BrushManager.Brush_255_255_255;
            btnExtuce.ButtonClick += new ButtonExChart.ButtonClickHandler(BtnExtuce_ButtonClick);
            Charts.Add(btnExtuce);

            btnRankingAnaly = new ButtonExChart(ParentControl);
            btnRankingAnaly.ID = "ranking";
            btnRankingAnaly.Caption = "排名分析";
            btnRankingAnaly.BackImage = imgNormal;
            btnRankingAnaly.MouseHoverImage = imgHover;
            btnRankingAnaly.MouseClickImage = imgClick;
            btnRankingAnaly.FontSolidBrush = BrushManager.Brush_255_255_255;
            // The ranking button shares the handler, but its ID "ranking" has no case in the
            // switch there, and OnSizeChanged gives it zero width.
            btnRankingAnaly.ButtonClick += new ButtonExChart.ButtonClickHandler(BtnExtuce_ButtonClick);
            Charts.Add(btnRankingAnaly);

            btnClear = new ButtonExChart(ParentControl);
            btnClear.ID = "clear";
            btnClear.BackImage = ImageIconManager.Filter_Reset_Image;
            btnClear.MouseClickImage = ImageIconManager.Filter_Reset_Click_Image;
            btnClear.MouseHoverImage = ImageIconManager.Filter_Reset_Click_Image;
            btnClear.ButtonClick += new ButtonExChart.ButtonClickHandler(BtnExtuce_ButtonClick);
            Charts.Add(btnClear);

            btnExpand = new ButtonExChart(ParentControl);
            btnExpand.ID = "expand";
            btnExpand.BackImage = ImageIconManager.Arrow_down_image;
            btnExpand.MouseClickImage = ImageIconManager.Arrow_down_hover_image;
            btnExpand.MouseHoverImage = ImageIconManager.Arrow_down_hover_image;
            btnExpand.ButtonClick += new ButtonExChart.ButtonClickHandler(BtnExtuce_ButtonClick);
            Charts.Add(btnExpand);
        }
        /// <summary>
        /// A single menu instance serves both combo columns. CreateDropMenuItem refills its items
        /// every time it opens.
        /// </summary>
        private void IniMenu()
        {
            dropContextMenu = new DropContextMenu();
            dropContextMenu.IsDrawTopLine = true;
            dropContextMenu.IconBackground = BrushManager.Brush_222_222_222;
            dropContextMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            dropContextMenu.SelectedItemChanged += new DropContextMenu.SelectedItemChangedHandler(DropContextMenu_SelectedItemChanged);
        }
        /// <summary>
        /// Places the editor inside rectTxtbox, inset 1 unit from the left and 3 from the top. It
        /// is 41 units narrower, which keeps it off the strip where the clear and expand buttons
        /// sit, and 20 units plus expandHeight tall. A chart of zero height gets a zero-height
        /// editor.
        /// </summary>
        private void SetTextBoxNew()
        {
            if (textBoxNew != null)
                textBoxNew.ClientRectangle = new Rectangle(rectTxtbox.Left + DPIHelper.Instance.GetDPIValue(1), rectTxtbox.Top + DPIHelper.Instance.GetDPIValue(3), rectTxtbox.Width - DPIHelper.Instance.GetDPIValue(41), this.Height > 0 ? DPIHelper.Instance.GetDPIValue(20) + expandHeight : 0);
        }
        /// <summary>
        /// Applies isUp. It swaps the arrow images, sets expandHeight, switches the editor to
        /// multi-line and resizes it, then reports the new extra height. The table and band are not
        /// laid out again here; that happens on the next OnSizeChanged.
        /// </summary>
        private void SetExpand()
        {
            btnExpand.BackImage = isUp ? ImageIconManager.Arrow_up_image : ImageIconManager.Arrow_down_image;
            btnExpand.MouseHoverImage = isUp ? ImageIconManager.Arrow_up_hover_image : ImageIconManager.Arrow_down_hover_image;
            btnExpand.MouseClickImage = isUp ? ImageIconManager.Arrow_up_hover_image : ImageIconManager.Arrow_down_hover_image;

            // Expanded adds 115 + 1 = 116 scaled units. Collapsed adds nothing.
            expandHeight = isUp ? DPIHelper.Instance.GetDPIValue(115 + 1) : 0;

            textBoxNew.MutiLine = isUp;
            if (textBoxNew.Height != 20 + expandHeight)
                SetTextBoxNew();

            if (ExpressHeightChange != null)
                ExpressHeightChange(expandHeight);
        }
        /// <summary>
        /// Validates the typed expression and hands it to the owner. An empty box only checks that
        /// no row has a null rule without a direction, then raises ExcuteEvent with two nulls.
        /// Otherwise the text is screened for forbidden signs, each used row label is tied to its
        /// column, and each distinct comma-separated term is rewritten and validated. The first
        /// failure shows a message and raises nothing.
        /// </summary>
        public void Excute()
        {
            try
            {
                strExpress = textBoxNew.Text;

                if (string.IsNullOrEmpty(strExpress))
                {
                    foreach (CyviRa col in colList)
                    {
                        // A listed column without a label makes this lookup throw. The catch at
                        // the end logs it.
                        string rowNo = colNoAndRowNoDict[col.ColumnNumber];
                        // A null rule only has meaning for a ranked row, so a rule set without a
                        // direction stops execution with a prompt naming the row.
                        if (nullTypeDict.ContainsKey(col.ColumnNumber) && !sortDict.ContainsKey(col.ColumnNumber))
                        {
                            CalveTor.UI.Base.MessageHelper.MessageShow("提示", "请选择" + rowNo + "的【排名方式】或清空" + rowNo + "的【空值排名】！");
                            return;
                        }
                    }
                    if (ExcuteEvent != null)
                        ExcuteEvent(null, null);
                    return;
                }

                strExpress = strExpress.ToUpper();
                // Ranking terms are plain expressions, so any comparison sign is rejected before
                // parsing.
                if (strExpress.Contains(">") ||
                    strExpress.Contains("=") ||
                    strExpress.Contains("<") ||
                    strExpress.Contains("<>"))
                {
                    CalveTor.UI.Base.MessageHelper.MessageShow("提示", "表达式中不能含有>,<,=,<>符号！");
                    return;
                }
                // Terms are split on the ASCII comma only, so a full-width comma would merge two
                // terms into one. It is rejected here instead.
                if (strExpress.Contains("，"))
                {
                    CalveTor.UI.Base.MessageHelper.MessageShow("提示", "表达式中不能含有全角逗号！");
                    return;
                }
                // The helper's previous state is reset before marks are read and DictNoColNo and
                // DictColNoNo are written for this run.
                _stockFilterHelper.ClearFileter();

                List<Mark> markList = _stockFilterHelper.GetMarkList(strExpress);

                List<string> rowNoList = new List<string>();
                // Values of ALGEBRA marks are compared with row labels below, so rowNoList gathers
                // the labels the expression refers to.
                foreach (Mark mark in markList)
                {
                    if (mark.Type() != MarkType.ALGEBRA)
                        continue;
                    rowNoList.Add(mark.Value());
                }

                Dictionary<string, IndicatorEntity> expressDict = new Dictionary<string, IndicatorEntity>();
                Dictionary<string, string> noNoDict = new Dictionary<string, string>();

                // A listed column whose label is unused may not carry a null rule. A used column
                // has its label and column recorded in both directions, plus its indicator entity.
                // For example, label "#2" on column 15 gives noNoDict["#2"] = "#15".
                foreach (CyviRa col in colList)
                {
                    string rowNo = colNoAndRowNoDict[col.ColumnNumber];
                    if (!rowNoList.Contains(rowNo))
                    {
                        if (nullTypeDict.ContainsKey(col.ColumnNumber))
                        {
                            CalveTor.UI.Base.MessageHelper.MessageShow("提示", "请选择" + rowNo + "的【排名方式】或清空" + rowNo + "的【空值排名】！");
                            return;
                        }
                        continue;
                    }

                    noNoDict[rowNo] = "#" + col.ColumnNumber;
                    expressDict[rowNo] = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(col.IndicatorId);
                    _stockFilterHelper.DictNoColNo[rowNo] = col.ColumnNumber;
                    _stockFilterHelper.DictColNoNo[col.ColumnNumber] = rowNo;

                    // Only columns with a chosen direction go on to get a filter entry in the
                    // helper.
                    if (!sortDict.ContainsKey(col.ColumnNumber))
                        continue;

                    // The stored caption is turned back into the token that produced it: "从小到大"
                    // gives "RA", anything else gives "RD".
                    string op = sortDict[col.ColumnNumber] == "从小到大" ? "RA" : "RD";
                    // Drops the leading '#' from the label, e.g. "#2" becomes 2.
                    int colNo = int.Parse(rowNo.Remove(0, 1));
                    _stockFilterHelper.Fileter(colNo, col.IndicatorId, TableContextMenu.MenuItemMode.None, "", 0, 0, 0, false, "");
                    if (string.IsNullOrEmpty(op))
                    {
                        if (_stockFilterHelper.DictFilter.ContainsKey(rowNo) && !string.IsNullOrEmpty(_stockFilterHelper.DictFilter[rowNo].Operation))
                            _stockFilterHelper.DictFilter[rowNo].Operation = op;
                    }
                }

                _stockFilterHelper.ValidExpress = strExpress;

                StringBuilder errorSb = new StringBuilder();
                //表达式合法性校验
                #region 表达式合法性校验

                strExpress = strExpress.ToUpper();
                // Splitting on ',' with RemoveEmptyEntries means stray commas such as
                // "RA(#1),,RD(#2)" still give two terms.
                string[] exprs = strExpress.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                List<RaRdExpress> raRdList = new List<RaRdExpress>(exprs.Length);
                List<string> checkedList = new List<string>();

                foreach (string express in exprs)
                {
                    // Repeated terms are skipped, so "RA(#1),RA(#1)" produces a single
                    // RaRdExpress.
                    if (checkedList.Contains(express))
                    {
                        continue;
                    }
                    checkedList.Add(express);
                    RaRdExpress raRd = new RaRdExpress();

                    //创建ColNoIndDict
                    if (raRd.ColNoIndDict == null)
                        raRd.ColNoIndDict = new Dictionary<int, IndicatorEntity>();

                    FilterExpressUtil util = new FilterExpressUtil();
                    // ColumnNoExpress is computed by FilterToString from the term and noNoDict,
                    // which maps each label to "#" plus its column number. Header keeps the label
                    // form, which UpdateFilter later joins back into the text.
                    raRd.ColumnNoExpress = util.FilterToString(express, noNoDict, null);
                    raRd.Header = express;

                    //给RaRdExpress的ColNoIndDict赋值
                    List<Mark> markListTemp = _stockFilterHelper.GetMarkList(strExpress);
                    // The marks are taken from the whole expression, not just this term. Each
                    // term's ColNoIndDict therefore receives the column numbers of all labels used
                    // anywhere in it, with null values.
                    if (markListTemp != null)
                    {
                        markListTemp = markListTemp.FindAll(t => t.Type() == MarkType.ALGEBRA);
                        if (markListTemp != null)
                        {
                            foreach (Mark mark in markListTemp)
                            {
                                string rowNo = mark.Value();
                                if (_stockFilterHelper.DictNoColNo.ContainsKey(rowNo))
                                    raRd.ColNoIndDict[_stockFilterHelper.DictNoColNo[rowNo]] = null;
                            }
                        }
                    }

                    // The term joins the list before validation. A later failure returns and
                    // discards the whole list.
                    raRdList.Add(raRd);

                    if (errorSb.Length > 0)
                        errorSb.Length = 0;
                    StringBuilder sb = new StringBuilder();
                    bool isValid = false;
                    using (ExpTree exp = new ExpTree())
                    {
                        // expressDict holds indicator entities only for labels that matched a
                        // listed column, and the term is validated against it.
                        isValid = exp.Validate(express, expressDict, out sb);
                    }
                    if (!isValid)
                    {
                        CalveTor.UI.Base.MessageHelper.MessageShow("提示", sb.ToString());
                        return;
                    }
                }

                // Null rules go out keyed "#" plus the column number, e.g. column 15 gives "#15".
                // This is the form ConvertToNullType parses back.
                Dictionary<string, NullValueType> rowNoWithNull = new Dictionary<string, NullValueType>();
                foreach (int colNo in nullTypeDict.Keys)
                {
                    rowNoWithNull["#" + colNo] = nullTypeDict[colNo];
                }

                #endregion

                // Reached only after every distinct term has validated.
                if (ExcuteEvent != null)
                    ExcuteEvent(raRdList, rowNoWithNull);

            }
            catch (Exception mex)
            {
                // Exceptions whose message contains "非法字符" are shown to the user. Any other
                // exception is only logged.
                if (mex.Message.Contains("非法字符"))
                {
                    CalveTor.UI.Base.MessageHelper.MessageShow("提示", mex.Message);
                }
                else
                    LogUtility.LogTableMessage("数据中心：" + mex.Message + mex.StackTrace);
            }
        }

        /// <summary>
        /// Nothing happens while the editor is open. When it closes, the typed text becomes
        /// strExpress, so DrawBackground paints what was entered.
        /// </summary>
        private void TextBoxNew_TextBoxVisibleChanged(object sender, EventArgs e)
        {
            if (textBoxNew.TextBoxEditVisible)
                return;
            if (textBoxNew.Text != strExpress)
            {
                strExpress = textBoxNew.Text;
            }
        }
        private void BtnExtuce_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart btnTemp = sender as ButtonExChart;
            switch (btnTemp.ID)
            {
                case "excute":
                    // A click within 80 ms of the last accepted one is ignored. For example, a
                    // second click 50 ms later does not run Excute again.
                    if ((DateTime.Now - curTime).TotalMilliseconds < 80)
                        return;
                    curTime = DateTime.Now;
                    Excute();
                    break;
                case "clear":
                    Clear();
                    break;
                case "expand":
                    isUp = !isUp;
                    SetExpand();
                    break;
            }
        }
        /// <summary>
        /// Fills the shared menu for column 4 (blank and two direction captions) or column 5 (blank
        /// and three null rules), and opens it one row height below the cell. colIndex must be 4 or
        /// 5. Any other value leaves the list empty, and reading itemList[0] then throws.
        /// </summary>
        private void CreateDropMenuItem(Point location,int colIndex)
        {
            List<Item> itemList = new List<Item>(0);
            switch(colIndex)
            {
                case 4:
                    itemList.Add(CreateItem("", "3null"));
                    itemList.Add(CreateItem("从小到大", "bigtosmall"));
                    itemList.Add(CreateItem("从大到小", "smalltobig"));
                    break;
                case 5:
                    itemList.Add(CreateItem("", "4null"));
                    itemList.Add(CreateItem("空值排在最前", "nulltop"));
                    itemList.Add(CreateItem("空值排在最后", "nullbottom"));
                    itemList.Add(CreateItem("空值按0计算", "nullzero"));
                    break;
            }
            // Menu height is one item height per entry plus 4. For example, three items of height
            // 24 give 76.
            int height = itemList.Count* itemList[0].ItemHeight + 4;
            dropContextMenu.ItemList.Clear();
            dropContextMenu.MenuItemHeight = height;
            // The menu is as wide as the column it drops from.
            dropContextMenu.Size =new Size(tableChart.ColumnList[colIndex].Width, height);
            dropContextMenu.ItemList = itemList;
            if(dropContextMenu.ItemList != null && dropContextMenu.ItemList.Count > 0)
                dropContextMenu.Show(ParentControl, new Point(location.X, location.Y + tableChart.Property.RowHeight));
        }
        private Item CreateItem(string caption, string name)
        {
            return new Item() { ItemText = caption, Name = name, Item_Type = Item.ItemType.Text };
        }
        /// <summary>
        /// Applies a menu choice to the selected row. The row is found by its hidden label cell,
        /// and the column number by a reverse lookup of that label in colNoAndRowNoDict, which
        /// stays 0 if the label is absent. The cell text, sortDict or nullTypeDict and the
        /// expression are then updated together.
        /// </summary>
        private void DropContextMenu_SelectedItemChanged(Item item)
        {
            try
            {
                string no = tableChart.SelectedCodeList[0];
                GarmeRia row = null;
                foreach (GarmeRia rowTemp in rowList)
                {
                    if (rowTemp.CellList[1].CellValue != no)
                    {
                        continue;
                    }
                    row = rowTemp;
                    break;
                }
                int colNo = 0;
                foreach (int colNoTemp in colNoAndRowNoDict.Keys)
                {
                    if (colNoAndRowNoDict[colNoTemp] != no)
                    {
                        continue;
                    }
                    colNo = colNoTemp;
                    break;
                }

                // Without a matching visible row, nothing changes.
                if (row == null) return;

                switch (item.Name)
                {
                    // A blank direction drops the row's exact RA or RD term and its sortDict
                    // entry.
                    case "3null":
                        row.CellList[4].CellValue = item.ItemText;
                        ExpressToNull(4, no);
                        if (sortDict.ContainsKey(colNo))
                            sortDict.Remove(colNo);
                        break;
                    // A blank null rule only removes the nullTypeDict entry and leaves the
                    // expression alone.
                    case "4null":
                        row.CellList[5].CellValue = item.ItemText;
                        if (nullTypeDict.ContainsKey(colNo))
                            nullTypeDict.Remove(colNo);
                        break;
                    // The "bigtosmall" item writes an RA term and "smalltobig" writes an RD term.
                    // AddExpress first removes any exact RA or RD term for the same label, so the
                    // two cannot both remain.
                    case "bigtosmall"://从小到大
                        row.CellList[4].CellValue = item.ItemText;
                        AddExpress("RA", no);
                        sortDict[colNo] = item.ItemText;
                        break;
                    case "smalltobig"://从大到小
                        row.CellList[4].CellValue = item.ItemText;
                        AddExpress("RD", no);
                        sortDict[colNo] = item.ItemText;
                        break;
                    case "nulltop":
                    case "nullbottom":
                    case "nullzero":
                        row.CellList[5].CellValue = item.ItemText;
                        // The rule is chosen by caption text. The three captions match the ones
                        // FillData writes back when it rebuilds the cells.
                        switch (item.ItemText)
                        {
                            case "空值排在最前":
                                nullTypeDict[colNo] = NullValueType.Top;
                                break;
                            case "空值排在最后":
                                nullTypeDict[colNo] = NullValueType.Bottom;
                                break;
                            case "空值按0计算":
                                nullTypeDict[colNo] = NullValueType.Zero;
                                break;
                        }
                        break;
                }
                // The editor is reset to strExpress, which AddExpress or ExpressToNull may just
                // have rewritten.
                textBoxNew.Text = strExpress;
                tableChart.Refresh();
            }
            catch (Exception mex)
            {
                LogUtility.LogTableMessage("数据中心：" + mex.Message + mex.StackTrace);
            }
        }
        /// <summary>
        /// 转成无效的表达式
        /// </summary>
        /// <param name="index"></param>
        /// <param name="no"></param>
        private void ExpressToNull(int index,string no)
        {
            // Removes the terms that are exactly "RA(no)" or "RD(no)" and rejoins the rest. For
            // example, "RA(#1),RD(#2)" with no "#1" becomes "RD(#2)". Longer terms that merely
            // include the label stay, and an empty expression is left as it is.
            if (string.IsNullOrEmpty(strExpress))
                return;

            string[] exprs = strExpress.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string raStr = "RA(" + no + ")";
            string rdStr = "RD(" + no + ")";
            List<string> exprTemp = new List<string>();
            for (int i = 0; i < exprs.Length; i++)
            {
                string expr = exprs[i];
                if (expr == raStr || expr == rdStr)
                    continue;
                exprTemp.Add(exprs[i]);
            }
            strExpress = string.Join(",", exprTemp.ToArray());
        }
        /// <summary>
        /// 添加表达式
        /// </summary>
        /// <param name="str"></param>
        /// <param name="no"></param>
        private void AddExpress(string str, string no)
        {
          
            // A null expression becomes empty; any other is trimmed and upper-cased before
            // splitting.
            strExpress = strExpress == null?"":strExpress.Trim().ToUpper();
            string[] exprs = strExpress.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string newExpress = str + "(" + no + ")";
            string raStr = "RA(" + no + ")";
            string rdStr = "RD(" + no + ")";

            string exp = "";
            // Existing RA or RD terms for this label are dropped and the new term goes last. For
            // example, "RA(#1),RD(#2)" with AddExpress("RD", "#1") becomes "RD(#2),RD(#1)".
            for (int i = 0; i < exprs.Length; i++)
            {
                string oldExp = exprs[i];
                if (oldExp == raStr || oldExp == rdStr)
                    continue;
                if (string.IsNullOrEmpty(exp))
                    exp = oldExp;
                else
                    exp = exp + "," + oldExp;
            }

            if (string.IsNullOrEmpty(exp))
                exp += newExpress;
            else
                exp = exp + "," + newExpress;
            strExpress = exp;
        }

        /// <summary>
        /// Merges null rules keyed "#n" into nullTypeDict under the integer n, e.g. "#15" becomes
        /// 15. Keys that do not parse once '#' is removed are skipped. Existing entries are kept
        /// unless they are overwritten.
        /// </summary>
        private void ConvertToNullType(Dictionary<string, NullValueType> tempDict)
        {
            if (nullTypeDict == null)
                nullTypeDict = new Dictionary<int, NullValueType>();

            if (tempDict == null || tempDict.Count == 0)
                return;

            foreach (string key in tempDict.Keys)
            {
                int tempKey;
                if (int.TryParse(key.Replace("#", ""), out tempKey))
                {
                    nullTypeDict[tempKey] = tempDict[key];
                }
            }
        }

        /// <summary>
        /// Writes the visible window of colList into the rows the table supplied. The cells are the
        /// label twice, the header, the parameter summary, the direction caption and the null-rule
        /// caption. Any exception, such as a missing label, is logged and the table is not
        /// refreshed.
        /// </summary>
        private void FillData()
        {
            try
            {
                if (rowList == null || rowList.Count == 0)
                    return;
                // For example, firstRowIndex 2 and lastRowIndex 7 fill five rows from colList[2]
                // through colList[6].
                int totalNumber = lastRowIndex - firstRowIndex;
                int index = firstRowIndex;
                for (int i = 0; i < totalNumber; i++)
                {
                    CyviRa col = colList[index];
                    rowList[i].CellList[0].CellValue = colNoAndRowNoDict[col.ColumnNumber];
                    // The hidden column 1 gets the same label. Click and menu handlers use it as
                    // the row key.
                    rowList[i].CellList[1].CellValue = colNoAndRowNoDict[col.ColumnNumber];
                    rowList[i].CellList[2].CellValue = col.Header;
                    // Calculated indicators show no parameter text.
                    rowList[i].CellList[3].CellValue = col.IsCalculateIndicator ? "" : GetParamContext(col.ParamContext,col.Header);
                    string sortType = "";
                    if (sortDict != null && sortDict.ContainsKey(col.ColumnNumber))
                        sortType = sortDict[col.ColumnNumber];
                    rowList[i].CellList[4].CellValue = sortType;
                    // Cleared first, so a column without a rule shows blank rather than text left
                    // in the cell earlier.
                    rowList[i].CellList[5].CellValue = "";

                    if (nullTypeDict != null)
                    {
                        if (nullTypeDict.ContainsKey(col.ColumnNumber))
                        {
                            switch (nullTypeDict[col.ColumnNumber])
                            {
                                case NullValueType.Zero:
                                    rowList[i].CellList[5].CellValue = "空值按0计算";
                                    break;
                                case NullValueType.Top:
                                    rowList[i].CellList[5].CellValue = "空值排在最前";
                                    break;
                                case NullValueType.Bottom:
                                    rowList[i].CellList[5].CellValue = "空值排在最后";
                                    break;
                            }
                        }
                    }

                    index++;
                }
                tableChart.Refresh();
            }
            catch (Exception mex)
            {
                LogUtility.LogTableMessage("数据中心：" + mex.Message + mex.StackTrace);
            }
        }
        /// <summary>
        /// Called when the table's visible window changes. Only the row window is used before
        /// refilling.
        /// </summary>
        private void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            this.rowList = rowList;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
            FillData();
        }

        /// <summary>
        /// Handles a click inside the table. On the name column it raises Delete, on the parameter
        /// column it opens the parameter editor, and on columns 4 and 5 it opens the drop menu.
        /// Exceptions are logged.
        /// </summary>
        private void TableChart_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            try
            {
                // Clicks before the table has supplied rows, or outside any row, do nothing.
                if (rowList == null || rowList.Count == 0 || rowIndex < 0)
                    return;

                GarmeRia row = rowList[rowIndex];
                CyviRa col = tableChart.ColumnList[colIndex];
                Rectangle rectCell = row.CellList[colIndex].TextRect;
                Rectangle rectSingle = rectCell;
                // For button columns, only the icon strip at the cell's right edge counts as a
                // hit: the edit icon width plus 8. Clicks on the text do nothing.
                if (col.ColumnType == ColumnMode.ButtonColumn)
                {
                    int width = ImageIconManager.Tree_Edit_Nomal_Image.Width + 8;
                    rectSingle = new Rectangle(rectSingle.Right - width, rectSingle.Top, width, rectSingle.Height);
                }

                if (!rectSingle.Contains(e.Location))
                    return;


                // The row's hidden label finds its column. colTempx stays null if no column has
                // that label, and cases 2 and 3 then throw into the catch.
                CyviRa colTempx = null;
                foreach (CyviRa colTemp in colList)
                {
                    if (colNoAndRowNoDict[colTemp.ColumnNumber] != row.CellList[1].CellValue)
                    {
                        continue;
                    }
                    colTempx = colTemp;
                    break;
                }

                switch (colIndex)
                {
                    case 2:
                        if (Delete != null)
                            Delete(colTempx.ColumnNumber, "condition");
                        break;
                    case 3:
                        IndicatorEntity indId = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(colTempx.IndicatorId);
                        // The editor opens only for indicators the parameter manager reports as
                        // having a parameter UI.
                        if (CalveTor.UI.Module.Parameter.ParameterManagerNew.Intance.IsShowParamUi(indId))
                        {
                            CalveTor.UI.Module.Parameter.ParameterManagerNew.Intance.ModifySingleParameter(parentChartId, indId, null, CalveTor.UI.Module.Parameter.ParameterManagerNew.ParamIn.Table, colTempx.ColumnNumber);
                        }
                        break;
                    case 4:
                    case 5:
                        // The menu is anchored at the cell's top-left corner; CreateDropMenuItem
                        // adds one row height.
                        CreateDropMenuItem(new Point(rectCell.Left,rectCell.Top),colIndex) ;
                        break;
                }
            }
            catch (Exception mex)
            {
                LogUtility.LogTableMessage("数据浏览器：" + mex.Message + mex.StackTrace);
            }
            finally
            {
                // The finally block runs even after the early returns above, so RankingMouseDown
                // fires for every mouse-down the table reports.
                if (RankingMouseDown != null)
                    RankingMouseDown();
            }
        }

        public void SetIsAction()
        {
            tableChart.IsAction = false;
        }
        /// <summary>
        /// Empties the expression and both choice dictionaries but keeps the columns and their
        /// labels. The rows are refilled only if the table has already supplied rowList.
        /// </summary>
        public void Clear()
        {
            strExpress = "";
            textBoxNew.Text = strExpress;

            if (nullTypeDict != null)
                nullTypeDict.Clear();

            if (sortDict != null)
                sortDict.Clear();

            if (rowList == null)
                return;

            FillData();
            InvalidateRegion(this);
        }
        public void Refresh()
        {
            InvalidateRegion(this);
        }

        //条件选股(RankingCondition)的col由Filter这边填充，所以这里没有根据col填充了，只是填充列名，参数
        public void UpdateParam(List<CyviRa> colList, bool isClear = false, bool isRefresh = true)
        {
            // Copies indicator, header, parameter and unit fields onto this chart's column with
            // the same ColumnNumber. A column with no match ends the method at once, which skips
            // the remaining columns and FillData.
            foreach (CyviRa col in colList)
            {
                CyviRa temp = this.colList.Find(t => t.ColumnNumber == col.ColumnNumber);
                if (temp == null)
                    return;
                temp.IndicatorId = col.IndicatorId;
                temp.Header = col.Header;
                temp.ParamContext = col.ParamContext;
                temp.UnitValue = col.UnitValue;
                temp.UnitString = col.UnitString;
                temp.OldUnitValue = col.OldUnitValue;
            }
            FillData();
        }
        //将FilterManager的列表发送过来，只负责显示，具体逻辑该类中表达
        public void SetSource(List<CyviRa> cList, List<RaRdExpress> expressList, Dictionary<string, NullValueType> nypeDict, bool isRefresh)
        {
            // Takes the caller's column list, labels its columns "#1", "#2"… by position, merges
            // the saved null rules and directions, and rebuilds the expression text from the saved
            // terms, turning column numbers into labels.
            try
            {
                if (colList == null)
                    colList = new List<CyviRa>();

                //直接赋值,colList是树中条件中列表的引用，所以避免自己做赋值，就将引用赋值过来
                colList = cList;

                // An empty source clears the expression and returns before the labels, RowCount or
                // the repaint below are touched.
                if (cList == null || cList.Count == 0)
                {
                    if (!string.IsNullOrEmpty(strExpress))
                    {
                        strExpress = "";
                        textBoxNew.Text = strExpress;
                    }
                    return;
                }

                if (colNoAndRowNoDict == null)
                    colNoAndRowNoDict = new Dictionary<int, string>();

                // Labels follow list position. For example, column numbers [12, 15, 20] get "#1",
                // "#2" and "#3".
                for (int i = 0; i < colList.Count; i++)
                {
                    colNoAndRowNoDict[colList[i].ColumnNumber] = "#" + (i + 1);
                }

                //条件
                ConvertToNullType(nypeDict);

                string temp = "";

                if (expressList != null)
                {
                    // Directions are read from the column-number form, so this runs before the
                    // terms are turned into labels.
                    UpdateSortType(expressList);

                    expressList.ForEach(t =>
                    {
                        string colNoExpress = t.ColumnNoExpress;
                        bool isHaveValue = false;
                        // Each "#digits" that is a known column number becomes its label, e.g.
                        // "RA(#15)" becomes "RA(#2)". Unknown numbers are left as written.
                        colNoExpress = System.Text.RegularExpressions.Regex.Replace(colNoExpress, @"#(\d+)", m =>
                        {
                            int colNo;
                            if (int.TryParse(m.Groups[1].Value, out colNo) && colNoAndRowNoDict.ContainsKey(colNo))
                            {
                                isHaveValue = true;
                                return colNoAndRowNoDict[colNo];
                            }
                            return m.Value;
                        });
                        // A term with no known column becomes empty but still takes a comma slot,
                        // e.g. "RA(#1),". Later splits with RemoveEmptyEntries drop it.
                        if (!isHaveValue)
                            colNoExpress = "";
                        if (string.IsNullOrEmpty(temp))
                            temp = colNoExpress;
                        else
                            temp = temp + "," + colNoExpress;
                    });
                }

                // With no usable saved terms, the current expression is kept.
                if (!string.IsNullOrEmpty(temp))
                {
                    strExpress = temp;
                }
                textBoxNew.Text = strExpress;
                tableChart.RowCount = colList.Count;
            }
            catch (Exception mex)
            {
                LogUtility.LogTableMessage("设置条件选股数据源：" + mex.Message + mex.StackTrace);
            }
            // Reached only on paths that did not return early. The empty-source path returns
            // without invalidating.
            InvalidateRegion(this);
        }
        //条件选股(RankingCondition)的col由Filter这边填充，所以这里没有根据col填充了，只是填充列名，参数
        public void AddRow(CyviRa col, bool isRefresh)
        {
            // Expects col to be in colList already and only gives it a label. The label is one
            // above the highest existing label, so labels keep increasing after deletions. For
            // example, labels #1 and #3 give #4. Every other column must already have a label, or
            // the lookup throws and is logged.
            try
            {
                /* 添加以后索引列最大的为了保证递增，加上去之前遍历一下索引列的值，取最大值加1 */
                int maxrowno = 0;
                for (int i = 0; i < colList.Count; i++)
                {
                    if (colList[i] == col)
                        continue;
                    int index;
                    if (int.TryParse(colNoAndRowNoDict[colList[i].ColumnNumber].Replace("#",""), out index))
                    {
                        if (index > maxrowno)
                            maxrowno = index;
                    }
                }
                maxrowno = maxrowno + 1;
                colNoAndRowNoDict[col.ColumnNumber] = "#" + maxrowno;
                tableChart.RowCount = colList.Count;
                FillData();
            }
            catch (Exception mex)
            {
                LogUtility.LogTableMessage("数据中心：" + mex.Message + mex.StackTrace);
            }
        }
        /// <summary>
        /// Merges saved null rules and directions, then rebuilds the text from each saved term's
        /// Header, the label form Excute stored. For example, headers "RA(#1)" and "RD(#2)" give
        /// "RA(#1),RD(#2)". A null list returns after merging the null rules, and a list that
        /// yields no text leaves the current expression in place.
        /// </summary>
        public void UpdateFilter(List<RaRdExpress> expressList, Dictionary<string, NullValueType> nTypeDict, bool isRefresh)
        {
            try
            {
                ConvertToNullType(nTypeDict);
                if (expressList == null || nullTypeDict == null)
                    return;

                UpdateSortType(expressList);

                string temp = "";

                if (expressList != null)
                {
                    expressList.ForEach(t =>
                    {
                        if (string.IsNullOrEmpty(temp))
                            temp = t.Header;
                        else
                            temp = temp + "," + t.Header;
                    });
                }

                if (!string.IsNullOrEmpty(temp))
                {
                    strExpress = temp;
                }
                textBoxNew.Text = strExpress;

                FillData();
            }
            catch (Exception mex)
            {
                LogUtility.LogTableMessage("数据中心：" + mex.Message + mex.StackTrace);
            }
        }

        /// <summary>
        /// 更新已经选择排序方式的指标
        /// </summary>
        /// <param name="expressList"></param>
        private void UpdateSortType(List<RaRdExpress> expressList)
        {
            // Sets a direction for each labelled column from saved terms in column-number form.
            // Entries for columns with no matching term are left as they were, never removed.
            if (colNoAndRowNoDict == null || colNoAndRowNoDict.Count == 0)
                return;

            if (sortDict == null)
                sortDict = new Dictionary<int, string>();

            foreach (CyviRa col in colList)
            {
                if (!colNoAndRowNoDict.ContainsKey(col.ColumnNumber))
                    continue;

                string temp = "#" + col.ColumnNumber;
                string raStr = "RA(" + temp + ")";
                string rdStr = "RD(" + temp + ")";

                if (expressList != null)
                {
                    foreach (RaRdExpress exp in expressList)
                    {
                        // Each term's ColNoIndDict must be non-null, as Excute always creates it.
                        if (!exp.ColNoIndDict.ContainsKey(col.ColumnNumber))
                            continue;
                        if (string.IsNullOrEmpty(exp.ColumnNoExpress))
                        {
                            continue;
                        }
                        // The first term that contains the column's RA or RD token ends the
                        // search. Only an exact term such as "RA(#15)" sets a direction, so a
                        // longer term containing the token leaves sortDict unchanged.
                        if (!exp.ColumnNoExpress.Contains(raStr) && !exp.ColumnNoExpress.Contains(rdStr))
                        {
                            continue;
                        }
                        if (exp.ColumnNoExpress == raStr)//"RA(#1)"
                        {
                            sortDict[col.ColumnNumber] = "从小到大";
                        }
                        else if (exp.ColumnNoExpress == rdStr)//"RD(#1)"
                        {
                            sortDict[col.ColumnNumber] = "从大到小";
                        }
                        break;
                    }
                }
            }
        }
        private void UpdateRowFilter(List<RaRdExpress> expressList, Dictionary<string, NullValueType> nullTypeDict, GarmeRia row)
        {
            // Applies the same matching as UpdateSortType to a single row identified by OutId. It
            // writes the direction caption into cell 3 and the null-rule caption into cell 4,
            // looking up null rules under "#" plus OutId.
            string temp = "#" + row.OutId;
            string raStr = "RA(" + temp + ")";
            string rdStr = "RD(" + temp + ")";

            if (expressList != null)
            {
                foreach (RaRdExpress exp in expressList)
                {
                    if (!exp.ColNoIndDict.ContainsKey(row.OutId))
                        continue;

                    if (string.IsNullOrEmpty(exp.ColumnNoExpress))
                        continue;
                    if (!exp.ColumnNoExpress.Contains(raStr) && !exp.ColumnNoExpress.Contains(rdStr))
                        continue;

                    if (exp.ColumnNoExpress == raStr)//"RA(#1)"
                    {
                        row.CellList[3].CellValue = "从小到大";
                    }
                    else if (exp.ColumnNoExpress == rdStr) //"RD(#1)"
                    {
                        row.CellList[3].CellValue = "从大到小";
                    }
                    break;
                }
            }
            if (nullTypeDict != null)
            {
                if (nullTypeDict.ContainsKey(temp))
                {
                    switch (nullTypeDict[temp])
                    {
                        case NullValueType.Zero:
                            row.CellList[4].CellValue = "空值按0计算";
                            break;
                        case NullValueType.Top:
                            row.CellList[4].CellValue = "空值排在最前";
                            break;
                        case NullValueType.Bottom:
                            row.CellList[4].CellValue = "空值排在最后";
                            break;
                    }
                }
            }
        }

        private string GetParamContext(List<string> paramContext,string header)
        {
            // Builds the parameter summary by skipping entry 0, unit entries and entries equal to
            // the header. It keeps the text after the first ']' of each remaining entry, joined by
            // ';'. For example, ["x", "[周期]日", "[N]5"] gives "日;5". Each kept entry must contain
            // ']', or contexts[1] throws and FillData logs it.
            StringBuilder paramSb = new StringBuilder();
            for (int i = 1; i < paramContext.Count; i++)
            {
                string context = paramContext[i];
                if (context.StartsWith("[单位]") || context == header)
                    continue;
                string[] contexts = context.Split(new char[] { ']' });
                paramSb.Append(contexts[1]).Append(";");
            }
            string paramStr = paramSb.ToString();
            if (paramStr.EndsWith(";"))
                paramStr = paramStr.Substring(0, paramStr.Length - 1);
            return paramStr;
        }

        public void DeleteRow(List<int> colNumberList)
        {
            // Removes the given columns from the shared list, keeps only the surviving labels, and
            // keeps only the terms that still mention one of them. Any exception is logged.
            try
            {
                if (colList == null || colNumberList == null || colNoAndRowNoDict == null)
                    return;

                for (int i = 0; i < colList.Count; i++)
                {
                    CyviRa col = colList[i];
                    if (!colNumberList.Contains(col.ColumnNumber))
                        continue;
                    colList.Remove(col);
                    // Stepping back after Remove keeps the loop on the element that slid into slot
                    // i.
                    i--;
                }

                // Surviving labels are not renumbered. Deleting #2 from #1..#3 leaves #1 and #3,
                // which is why AddRow counts up from the highest label.
                Dictionary<int, string> tempDict = new Dictionary<int, string>();
                List<string> rowNos = new List<string>(colList.Count);
                foreach (CyviRa col in colList)
                {
                    rowNos.Add(colNoAndRowNoDict[col.ColumnNumber]);
                    tempDict[col.ColumnNumber] = colNoAndRowNoDict[col.ColumnNumber];
                }

                colNoAndRowNoDict = tempDict;

                if (rowNos.Count > 0)
                {

                    string temp1 = "";
                    string[] tempx = strExpress.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // A term stays when its text contains any surviving label as a substring.
                    foreach (string z in tempx)
                    {
                        bool found = false;
                        foreach (string rowNo in rowNos)
                        {
                            if (z.Contains(rowNo))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            if (!string.IsNullOrEmpty(temp1))
                                temp1 += ",";
                            temp1 += z;
                        }
                    }
                    strExpress = temp1;
                }
                else
                {
                    strExpress = "";
                }

                if (textBoxNew != null)
                {
                    textBoxNew.Text = strExpress;
                }

                if (tableChart != null)
                    tableChart.RowCount = colList.Count;
                FillData();
                // Repaints only while the chart has height.
                if (Height > 0)
                    Refresh();
            }
            catch (Exception mex)
            {
                LogUtility.LogTableMessage("数据中心：" + mex.Message + mex.StackTrace);
            }
        }

        //以下为导入导出需要的内容
        public Dictionary<int, object> GetRankingInfo()
        {
            // Export form: key 1 holds sortDict, key 2 holds nullTypeDict (both keyed by column
            // number), and key 3 holds the trimmed editor text. The live dictionaries go into the
            // result, not copies.
            Dictionary<int, object> dict = new Dictionary<int, object>();
            try
            {
                if (sortDict == null)
                    sortDict = new Dictionary<int, string>();

                if (nullTypeDict == null)
                    nullTypeDict = new Dictionary<int, NullValueType>();

                string rowNoExpress = "";
                if (textBoxNew != null)
                {
                    if (!string.IsNullOrEmpty(textBoxNew.Text))
                        rowNoExpress = textBoxNew.Text.Trim();
                }

                dict[1] = sortDict;
                dict[2] = nullTypeDict;
                dict[3] = rowNoExpress;

            }
            catch (Exception mex)
            {
                LogUtility.LogTableMessage("数据中心：" + mex.Message + mex.StackTrace);
            }
            return dict;
        }
        public void SetRankingInfo(Dictionary<int, object> dict, Dictionary<int, int> oldNoNewNoDict)
        {
            try
            {
                // Only the three-entry shape produced by GetRankingInfo is accepted.
                if (dict == null || dict.Count != 3)
                    return;

                Dictionary<int, string> sortRankingDictTemp = dict[1] as Dictionary<int, string>;
                Dictionary<int, NullValueType> nullTypeDictTemp = dict[2] as Dictionary<int, NullValueType>;

                // Old column numbers are remapped, e.g. oldNoNewNoDict[12] = 30 moves the
                // direction for 12 onto 30. An old number missing from the map throws. The entries
                // already applied stay, and the expression and rows are not updated.
                foreach (int olddColNo in sortRankingDictTemp.Keys)
                {
                    sortDict[oldNoNewNoDict[olddColNo]] = sortRankingDictTemp[olddColNo];
                }

                foreach (int olddColNo in nullTypeDictTemp.Keys)
                {
                    nullTypeDict[oldNoNewNoDict[olddColNo]] = nullTypeDictTemp[olddColNo];
                }

                // A non-string value in key 3 leaves strExpress null.
                strExpress = dict[3] as string;
                textBoxNew.Text = strExpress;

                FillData();
            }
            catch (Exception mex)
            {
                LogUtility.LogTableMessage("数据中心：" + mex.Message + mex.StackTrace);
            }
        }

        #region 重写
        /// <summary>
        /// Paints the grey expression band under the table, its caption, the help icon and the
        /// white box, then the expression text itself. The editor and buttons are separate charts.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            //上一层浅灰色背景
            Rectangle rectTemp = new Rectangle(Left, tableChart.Bottom + 1, Width - 1, expressHeight + expandHeight);
            // The band starts one pixel below the table and is expressHeight plus expandHeight
            // tall. It matches the height OnSizeChanged takes from the table.
            graphics.FillRectangle(BrushManager.Brush_235_235_235, rectTemp);
            graphics.DrawLine(PenManager.Pen_189_189_189, rectTemp.Left, rectTemp.Top + 1, rectTemp.Right, rectTemp.Top + 1);
            graphics.DrawLine(PenManager.Pen_255_255_255, rectTemp.Left, rectTemp.Top + 2, rectTemp.Right, rectTemp.Top + 2);

            graphics.DrawString("排名表达式", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_57_57_57, filterStrRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));

            Rectangle rectSearch = new Rectangle(filterStrRect.Left + DPIHelper.Instance.GetDPIValue(65), rectTemp.Top + DPIHelper.Instance.GetDPIValue(11), DPIHelper.Instance.GetDPIValue(10), ImageIconManager.Express_Image.Height);
            graphics.DrawString("：", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_57_57_57, rectSearch, FontHelper.GetStringFormat(FontHelper.Anthor.Left));

            helpRect = new Rectangle(rectSearch.Left + DPIHelper.Instance.GetDPIValue(8), rectTemp.Top + DPIHelper.Instance.GetDPIValue(8), ImageIconManager.Express_Image.Width, ImageIconManager.Express_Image.Height);
            graphics.DrawImage(ImageIconManager.Express_Image, helpRect);

            graphics.FillRectangle(BrushManager.Brush_255_255_255, rectTxtbox);
            graphics.DrawRectangle(PenManager.Pen_153_153_153, rectTxtbox);

            //文字
            if (string.IsNullOrEmpty(strExpress))
                return;

            // Line breaks are removed while collapsed, so a multi-line expression still paints on
            // one line.
            string strExpr = strExpress.Trim();
            if (strExpr.Contains("\r\n") && !isUp)
                strExpr = strExpr.Replace("\r\n", "");
            // A box taller than 24 (expanded) paints text from the top with a small offset. A
            // collapsed box centres it vertically.
            int topTemp = rectTxtbox.Height > 24 ? rectTxtbox.Top + DPIHelper.Instance.GetDPIValue(6) : rectTxtbox.Top + DPIHelper.Instance.GetDPIValue(1);
            StringFormat sfTemp = rectTxtbox.Height > 24 ? StringFormatManager.StringFormat_VTop_HLeft : StringFormatManager.StringFormat_VCenter_HLeft;
            // The text area is 36 narrower than the box, which keeps it off the clear and expand
            // buttons inside the right edge.
            Rectangle rectt = new Rectangle(rectTxtbox.Left, topTemp, rectTxtbox.Width - 36, rectTxtbox.Height);
            graphics.DrawString(strExpr, FontHelper.GetCurrentFont(false, false, false), BrushManager.Brush_73_73_73, rectt, sfTemp);
        }

        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            base.OnMouseClick(sender, e);
            // Only a click on the help icon, as last painted, opens the modal description dialog.
            if (!helpRect.Contains(e.Location))
                return;
            CalveTor.UI.Module.FilterManager.FilterForm.FormConditionDes fcd = new CalveTor.UI.Module.FilterManager.FilterForm.FormConditionDes();
            fcd.ShowDialog();
        }

        /// <summary>
        /// Lays out the children. The table takes the height left above the expression band, and
        /// the caption, box and buttons sit below it. A zero or negative height collapses the table
        /// and buttons to nothing.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (tableChart == null)
                return;

            tableChart.ClientRectangle = new Rectangle(Left, Top, Width, Height <= 0 ? 0 : Height - expressHeight - expandHeight);

            filterStrRect = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(9), tableChart.Bottom + DPIHelper.Instance.GetDPIValue(10), DPIHelper.Instance.GetDPIValue(100), DPIHelper.Instance.GetDPIValue(20));

            // The box is 805 scaled units wide unless the chart is too narrow. At 100 % scaling, a
            // width of 900 gives 900 - 100 - 87 = 713.
            int dtFilterWidth = DPIHelper.Instance.GetDPIValue(805);
            if (filterStrRect.Width + DPIHelper.Instance.GetDPIValue(87)+ dtFilterWidth > Width)
            {
                dtFilterWidth = Width - filterStrRect.Width - DPIHelper.Instance.GetDPIValue(87);
            }

            Rectangle rectT = new Rectangle(Left + filterStrRect.Width + DPIHelper.Instance.GetDPIValue(2), tableChart.Bottom + DPIHelper.Instance.GetDPIValue(5), dtFilterWidth, DPIHelper.Instance.GetDPIValue(24) + expandHeight);
            rectTxtbox = rectT;

            btnRect = new Rectangle(rectTxtbox.Right + DPIHelper.Instance.GetDPIValue(5), rectTxtbox.Top + DPIHelper.Instance.GetDPIValue(1), DPIHelper.Instance.GetDPIValue(80), Height <= 0 ? 0 : DPIHelper.Instance.GetDPIValue(22));
            btnExtuce.ClientRectangle = btnRect;

            // The ranking button gets zero width, so it takes no space next to the execute button.
            btnRankingAnaly.ClientRectangle = new Rectangle(btnRect.Right + DPIHelper.Instance.GetDPIValue(5), btnRect.Top, 0, btnRect.Height);

            // The clear and expand buttons sit inside the box's right edge, 15 units square. The
            // expand button is 17 units left of the clear button.
            btnClear.ClientRectangle = new Rectangle(rectTxtbox.Right - DPIHelper.Instance.GetDPIValue(21), rectTxtbox.Top + DPIHelper.Instance.GetDPIValue(5), DPIHelper.Instance.GetDPIValue(15), Height > 0 ? DPIHelper.Instance.GetDPIValue(15) : 0);
            btnExpand.ClientRectangle = new Rectangle(btnClear.Left - DPIHelper.Instance.GetDPIValue(17), btnClear.Top, btnClear.Width, btnClear.Height);

            SetTextBoxNew();
            Refresh();
        }
        /// <summary>
        /// Drops the event subscribers, unhooks and disposes the menu, editor and table, and
        /// releases the shared collections. Exceptions are logged.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                ExpressHeightChange = null;
                Delete = null;
                ExcuteEvent = null;
                RankingMouseDown = null;
                btnExtuce = null;
                btnClear = null;
                btnExpand = null;
                btnRankingAnaly = null;
                if (dropContextMenu != null)
                {
                    dropContextMenu.SelectedItemChanged -= DropContextMenu_SelectedItemChanged;
                    dropContextMenu.Dispose();
                    dropContextMenu = null;
                }
                if (textBoxNew != null)
                {
                    textBoxNew.TextBoxVisibleChanged -= TextBoxNew_TextBoxVisibleChanged;
                    textBoxNew.Dispose();
                    textBoxNew = null;
                }
                if (tableChart != null)
                {
                    tableChart.Dispose();
                    tableChart = null;
                }
                _stockFilterHelper = null;
                rowList = null;
                colList = null;
                sortDict = null;
                nullTypeDict = null;
                colNoAndRowNoDict = null;

                ParentControl = null;
            }
            catch (Exception mex)
            {
                LogUtility.LogTableMessage("数据中心：" + mex.Message + mex.StackTrace);
            }
        }
        #endregion

        #region 事件

        //事件
        public delegate void DeleteHandler(int colNo, string contion);
        /// <summary>
        /// The argument is expandHeight: 0 when collapsed, the scaled extra height when expanded.
        /// </summary>
        public delegate void ExpressHeightChangeHandler(int changedHeight);

        /// <summary>
        /// nullTypeDict is keyed "#" plus column number. Both arguments are null when Excute ran on
        /// an empty box.
        /// </summary>
        public delegate void ExcuteHandler(List<RaRdExpress> raRdList, Dictionary<string, NullValueType> nullTypeDict);

        public delegate void MouseDownHandler();
        #endregion
    }
}
