/*
 * A WinForms control where the user builds calculated indicators from loaded ones. SetDataSouce
 * must be called first: it loads the indicators, numbers them by position in _allIndicators and
 * shows them in table 1. Double-clicking a row inserts "#n" into the expression editor, and the
 * operator buttons insert their Tag text. "Add" checks the name and expression, turns the "#n"
 * references into a CustomIndicatorEntity through CreateOrModifyCustomIndicator, and lists the
 * result in table 2. Table 2's button column edits or deletes entries. OK reports the deleted
 * indicators to subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CalveTor.Data.DataCore;
using CalveTor.Global;
using CalveTor.UI.Base;

namespace CalveTor.UI.Module.IndexMgr.form
{
    /// <summary>
    /// Consumers subscribe to OnBtnClick and DeleteCustomerIndicatorEvent to learn when the user
    /// confirms or cancels and which stored indicators were removed.
    /// </summary>
    public class IndicatorCalculatorUserControl : UserControl
    {
        /// <summary>
        /// Passed on to SaveCalculateIndicatorForm when the user saves the calculated indicators.
        /// </summary>
        private CalveTor.Global.BrowserType browser_type;
        /// <summary>
        /// BtnOkClick raises OnBtnClick with OK and BtnCancelClick raises it with Cancel.
        /// </summary>
        public enum BtnType { OK, Cancel, SaveAs, Quit };
        public delegate void DbtnClick(BtnType btnType);
        public event DbtnClick OnBtnClick;
        /// <summary>
        /// Receives the CustomerId of each deleted calculated indicator and their distinct
        /// IndicatorCodes, both gathered since the last SetDataSouce.
        /// </summary>
        public delegate void DeleteCustomerIndicatorEventHandler(List<int> customerIndicatorIdList, List<string> delIndCodeList);
        public event DeleteCustomerIndicatorEventHandler DeleteCustomerIndicatorEvent;
        public delegate void SavedCustomerIndicatorEventHandler(CalveTor.Data.Define.IndicatorEntity indicator);
        public event SavedCustomerIndicatorEventHandler SavedCustomerIndicatorEvent;

        #region 字段属性
        /// <summary>
        /// Table 1 lists every loaded indicator. Its first column shows the 1-based position that
        /// expressions use as "#n".
        /// </summary>
        private CalveTor.UI.Controls.TableNewControl _table1;
        /// <summary>
        /// Table 2 lists the calculated indicators. Its last column holds the edit (left half) and
        /// delete (right half) buttons.
        /// </summary>
        private CalveTor.UI.Controls.TableNewControl _table2;
        //当前已加载的自定义指标
        private List<MyCalculateIndicator> _allIndicators = new List<MyCalculateIndicator>();
        //当前已加载的计算指标
        private List<MyCalculateIndicator> _allCalculateIndicators = new List<MyCalculateIndicator>();
        /// <summary>
        /// A snapshot copy of _allIndicators made in RefreshTableData(1, …). FillData1 reads it by
        /// absolute row index.
        /// </summary>
        private List<MyCalculateIndicator> myIndiator1;
        /// <summary>
        /// The same list instance that was passed to RefreshTableData(2, …), normally
        /// _allCalculateIndicators, so removals from that list show up here.
        /// </summary>
        private List<MyCalculateIndicator> myIndictor2;
        /// <summary>
        /// Row slots for the rows table 2 currently shows. firstRowIndex2 is the absolute index of
        /// slot 0, and lastRowIndex2 is exclusive, because FillData2 fills lastRowIndex2 -
        /// firstRowIndex2 slots.
        /// </summary>
        private List<CalveTor.UI.Module.Analysis.Table.GarmeRia> rowList2;
        private int firstRowIndex2;
        private int lastRowIndex2;
        /// <summary>
        /// Same visible-window triple for table 1, kept up to date by _table1_FillDataChanged.
        /// </summary>
        private List<CalveTor.UI.Module.Analysis.Table.GarmeRia> rowList1;
        private int firstRowIndex1;
        private int lastRowIndex1;

        /// <summary>
        /// Visible-slot index of the last mouse-down in table 1. Table1DoubleClickEvent adds
        /// firstRowIndex1 to it to get the absolute position.
        /// </summary>
        private int rowIndex1;
        //需要删除的指标ID
        private List<int> deleteIndicatorList = new List<int>();
        /// <summary>
        /// IndicatorCodes of deleted calculated indicators. DeleteCalculatorIndicator adds a code
        /// only if it is not already present.
        /// </summary>
        private List<string> delIndCodeList = new List<string>();
        /// <summary>
        /// Set after the first successful Add. Until then btn_SaveAs_Click skips its duplicate-name
        /// check.
        /// </summary>
        private bool isCalculate = false;

        // 编辑的指标
        private MyCalculateIndicator _currentCalculateIndicator = null;
        /// <summary>
        /// True from Table2EditClickEvent until a successful Calculate or the deletion of the
        /// edited indicator. While true, Calculate rewrites _currentCalculateIndicator instead of
        /// adding a new one.
        /// </summary>
        private bool isEditCaIndicator = false;
        /// <summary>
        /// Maps each position in _allIndicators to a unique braced name, such as "{A}" or "{A_2}".
        /// It is rebuilt by CreateNewExpressNameDic whenever positions shift.
        /// </summary>
        private Dictionary<int, string> _dicExpressName = new Dictionary<int, string>();
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="browserType">窗口显示类型</param>
        public IndicatorCalculatorUserControl(BrowserType browserType)
        {
            // The order matters: the editor and both tables must exist before InitEvent wires the
            // buttons and before any SizeChanged triggers SetControlPostion, which positions all
            // of them.
            InitializeComponent();
            init_txt_exp();
            InitTable();
            InitEvent();
            browser_type = browserType;
            this.SizeChanged += new EventHandler(IndicatorCalculatorUserControl_SizeChanged);
        }

        /// <summary>
        /// All control positions are recomputed from the current size on every resize.
        /// InitializeComponent sets no Location values.
        /// </summary>
        private void IndicatorCalculatorUserControl_SizeChanged(object sender, EventArgs e)
        {
            SetControlPostion();
        }

        /// <summary>
        /// The Scintilla editor is created in code rather than in InitializeComponent. Margins 0–4
        /// are set to width 0 so no gutter shows beside the text, and word wrapping keeps long
        /// expressions visible in the fixed-height box.
        /// </summary>
        private void init_txt_exp()
        {
            txt_exp = new ScintillaNET.Scintilla();
            txt_exp.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            txt_exp.BackColor = Color.White;
            txt_exp.Name = "txt_regex";
            txt_exp.TabIndex = 1;
            txt_exp.Encoding = System.Text.Encoding.UTF8;
            txt_exp.Margins.Margin0.Width = 0;
            txt_exp.Margins.Margin1.Width = 0;
            txt_exp.LineWrapping.Mode = ScintillaNET.LineWrappingMode.Word;
            txt_exp.Margins.Margin2.Width = 0;
            txt_exp.Margins.Margin3.Width = 0;
            txt_exp.Margins.Margin4.Width = 0;
            txt_exp.Selection.BackColor = ColorThemeManager.CurrentColorTheme.Color_249_108_37;
            txt_exp.Selection.ForeColor = Color.White;
            this.Controls.Add(txt_exp);
        }

        /// <summary>
        /// Splits the control into two columns of width (Width - 3 × 10) / 2. For Width 874 that
        /// gives 422. The left column holds label3 and table 1. The right column stacks the name
        /// box, the expression editor and three rows of operator buttons (5, 5 and 4), with Add and
        /// Clear to their right. Table 2 spans the full width below, and the Ok, Cancel and Save
        /// buttons are right-aligned under it.
        /// </summary>
        private void SetControlPostion()
        {
            int posPadding = 10;//控件之间的边距
            int controlHeight = DPIHelper.Instance.GetDPIValue(24);
            int txtWidth = (this.Width - posPadding * 3) / 2;
            txt_name.Size = new Size(txtWidth, controlHeight);

            btn_add.Size = new Size(DPIHelper.Instance.GetDPIValue(60), controlHeight);
            btn_subtract.Size = btn_add.Size;
            btn_multiply.Size = btn_add.Size;
            btn_divide.Size = btn_add.Size;
            btn_sqrt.Size = btn_add.Size;
            btn_nsqrt.Size = btn_add.Size;
            btn_round.Size = btn_add.Size;
            btn_max.Size = btn_add.Size;
            btn_min.Size = btn_add.Size;
            btn_brackets.Size = btn_add.Size;
            btn_abs.Size = btn_add.Size;
            btn_log.Size = btn_add.Size;
            btn_ln.Size = btn_add.Size;
            btn_exp.Size = btn_add.Size;
            btn_calculate.Size = new Size(DPIHelper.Instance.GetDPIValue(40), controlHeight);
            btn_clear.Size = btn_calculate.Size;

            btn_Ok.Size = new Size(80, controlHeight);
            btn_Cancel.Size = btn_Ok.Size;
            btn_SaveAs.Size = new Size(DPIHelper.Instance.GetDPIValue(140), btn_Ok.Height);

            this.txt_exp.Size = new Size(txt_name.Width, DPIHelper.Instance.GetDPIValue(70));

            label3.Location = new Point(posPadding, posPadding);
            _table1.Location = new Point(label3.Left, label3.Bottom + posPadding);

            label1.Location = new Point(label3.Left + txtWidth + posPadding, label3.Top);
            txt_name.Location = new Point(label1.Left, label1.Bottom + posPadding);
            label2.Location = new Point(label1.Left, txt_name.Bottom + posPadding);
            txt_exp.Location = new Point(label1.Left, label2.Bottom + 4);

            btn_add.Location = new Point(label1.Left, txt_exp.Bottom + posPadding);
            btn_subtract.Location = new Point(btn_add.Right + posPadding, btn_add.Top);
            btn_multiply.Location = new Point(btn_subtract.Right + posPadding, btn_add.Top);
            btn_divide.Location = new Point(btn_multiply.Right + posPadding, btn_add.Top);
            btn_brackets.Location = new Point(btn_divide.Right + posPadding, btn_add.Top);

            btn_abs.Location = new Point(btn_add.Left, btn_add.Bottom + posPadding);
            btn_sqrt.Location = new Point(btn_subtract.Left, btn_abs.Top);
            btn_log.Location = new Point(btn_multiply.Left, btn_abs.Top);
            btn_ln.Location = new Point(btn_divide.Left, btn_abs.Top);
            btn_exp.Location = new Point(btn_brackets.Left, btn_abs.Top);

            btn_nsqrt.Location = new Point(btn_abs.Left, btn_abs.Bottom + posPadding);
            btn_round.Location = new Point(btn_subtract.Left, btn_nsqrt.Top);
            btn_max.Location = new Point(btn_multiply.Left, btn_nsqrt.Top);
            btn_min.Location = new Point(btn_divide.Left, btn_nsqrt.Top);

            btn_calculate.Location = new Point(btn_brackets.Right + posPadding, btn_add.Top);
            btn_clear.Location = new Point(btn_calculate.Left, btn_exp.Top);


            // Table 1 is made exactly as tall as the right column's span from the name box down to
            // the last operator row, so both columns end level.
            int table1Height = btn_nsqrt.Bottom - txt_name.Top;
            _table1.Size = new Size(txtWidth, table1Height);

            label4.Location = new Point(label3.Left, _table1.Bottom + posPadding);
            _table2.Location = new Point(label3.Left, label4.Bottom + posPadding);
            // Table 2 takes whatever height remains after label4, the bottom button row and
            // padding. Both a DPI-scaled 30 and an unscaled 30 are subtracted.
            int tabl2Height = this.Height - label4.Bottom - DPIHelper.Instance.GetDPIValue(posPadding * 3) - posPadding * 3 - btn_SaveAs.Height;
            _table2.Size = new Size(this.Width - posPadding * 2, tabl2Height);

            // The button row is anchored from the right: Save sits at table 2's right edge, and
            // Cancel and Ok are placed leftward from it, each 10 pixels apart.
            btn_SaveAs.Location = new Point(_table2.Right - btn_SaveAs.Width, _table2.Bottom + posPadding);
            btn_Cancel.Location = new Point(btn_SaveAs.Left - btn_Cancel.Width - posPadding, btn_SaveAs.Top);
            btn_Ok.Location = new Point(btn_Cancel.Left - btn_Ok.Width - posPadding, btn_SaveAs.Top);

           

        }
        /// <summary>
        /// 当前计算指标
        /// </summary>
        public List<MyCalculateIndicator> AllCalculateIndicators
        {
            // Returns the live list, not a copy. btn_SaveAs_Click replaces this field, so callers
            // holding an earlier reference keep the old list.
            get { return _allCalculateIndicators; }
        }
        /// <summary>
        /// Creates both tables only if they do not exist yet. The column order fixes the CellList
        /// indices that FillData1 and FillData2 write into. Column 1 has width 0 and is hidden. Any
        /// exception is logged and swallowed, leaving a table possibly half-built.
        /// </summary>
        private void InitTable()
        {
            try
            {

                if (_table1 == null)
                {
                    _table1 = new CalveTor.UI.Controls.TableNewControl();
                    _table1.Table.VscrollBarSizeChanged += new CalveTor.UI.Module.Analysis.TableNew.TableChart.VscrollBarSizeChangedHandler(Table_VscrollBarSizeChanged);
                    _table1.Table.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(28);//表头高度
                    _table1.Table.Property.HeadMinHeight = DPIHelper.Instance.GetDPIValue(21);//随着表的大小缩小而减少高度的最小值;
                    _table1.DoubleClickEvent += new CalveTor.UI.Controls.TableNewControl.DoubleClickHandler(Table1DoubleClickEvent);
                    // Table 1 columns are: sequence number, hidden indicator id, name, parameter
                    // and unit. FillData1 fills cells 0–4 in this order.
                    var column1 = this._table1.AddColumn("序号", null, true, CalveTor.UI.Module.Analysis.Table.ColumnMode.TextColumn);
                    column1.DataType = EmCore.Utils.DataType.STRING;
                    column1.Width = DPIHelper.Instance.GetDPIValue(44);
                    column1 = this._table1.AddColumn("", null, true, CalveTor.UI.Module.Analysis.Table.ColumnMode.TextColumn);
                    column1.DataType = EmCore.Utils.DataType.STRING;
                    column1.Width = 0;
                    column1 = this._table1.AddColumn("指标名称", null, true, CalveTor.UI.Module.Analysis.Table.ColumnMode.TextColumn);
                    column1.DataType = EmCore.Utils.DataType.STRING;
                    column1.Width = DPIHelper.Instance.GetDPIValue(150);
                    column1 = this._table1.AddColumn("参数", null, true, CalveTor.UI.Module.Analysis.Table.ColumnMode.TextColumn);
                    column1.DataType = EmCore.Utils.DataType.STRING;
                    column1.Width = DPIHelper.Instance.GetDPIValue(161);
                    column1 = this._table1.AddColumn("单位", null, true, CalveTor.UI.Module.Analysis.Table.ColumnMode.TextColumn);
                    column1.DataType = EmCore.Utils.DataType.STRING;
                    column1.Width = DPIHelper.Instance.GetDPIValue(72);

                    _table1.FillDataChanged += new CalveTor.UI.Controls.TableNewControl.FillDataChangedHandler(_table1_FillDataChanged);
                    _table1.TableMouseDown += new CalveTor.UI.Controls.TableNewControl.TableMouseDownHandler(_table1_TableMouseDown);
                    this.Controls.Add(_table1);
                }

                if (_table2 == null)
                {
                    _table2 = new CalveTor.UI.Controls.TableNewControl();
                    _table2.Table.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(28);//表头高度
                    _table2.Table.Property.HeadMinHeight = DPIHelper.Instance.GetDPIValue(21);//随着表的大小缩小而减少高度的最小值;
                    // Table 2 columns are: sequence number, hidden copy of it, name, expression
                    // and the MoreButtonColumn that _table2_TableMouseDown hit-tests.
                    CalveTor.UI.Module.Analysis.Table.CyviRa column2 = this._table2.AddColumn("序号", null, true, CalveTor.UI.Module.Analysis.Table.ColumnMode.TextColumn);
                    column2.DataType = EmCore.Utils.DataType.STRING;
                    column2.Width = DPIHelper.Instance.GetDPIValue(47);
                    column2 = this._table2.AddColumn("", null, true, CalveTor.UI.Module.Analysis.Table.ColumnMode.TextColumn);
                    column2.DataType = EmCore.Utils.DataType.STRING;
                    column2.Width = 0;
                    column2 = this._table2.AddColumn("名称", null, true, CalveTor.UI.Module.Analysis.Table.ColumnMode.TextColumn);
                    column2.DataType = EmCore.Utils.DataType.STRING;
                    column2.Width = DPIHelper.Instance.GetDPIValue(310);
                    column2 = this._table2.AddColumn("表达式", null, true, CalveTor.UI.Module.Analysis.Table.ColumnMode.TextColumn);
                    column2.DataType = EmCore.Utils.DataType.STRING;
                    column2.Width = DPIHelper.Instance.GetDPIValue(420);
                    column2 = _table2.AddColumn("", null, true, CalveTor.UI.Module.Analysis.Table.ColumnMode.MoreButtonColumn);
                    column2.Width = DPIHelper.Instance.GetDPIValue(78);

                    _table2.FillDataChanged += new CalveTor.UI.Controls.TableNewControl.FillDataChangedHandler(_table2_FillDataChanged);
                    _table2.TableMouseDown += new CalveTor.UI.Controls.TableNewControl.TableMouseDownHandler(_table2_TableMouseDown);
                    _table2.Table.VscrollBarSizeChanged += new CalveTor.UI.Module.Analysis.TableNew.TableChart.VscrollBarSizeChangedHandler(Table_VscrollBarSizeChanged1);
                    this.Controls.Add(_table2);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 78 is table 2's last-column width from InitTable, so the edit/delete column can return
        /// to its original width when the scrollbar disappears.
        /// </summary>
        private void Table_VscrollBarSizeChanged1(int width)
        {
            SetTableColumnWidth(_table2.Table, width, DPIHelper.Instance.GetDPIValue(78));
        }

        /// <summary>
        /// 72 is table 1's unit-column width from InitTable.
        /// </summary>
        private void Table_VscrollBarSizeChanged(int width)
        {
            SetTableColumnWidth(_table1.Table, width, DPIHelper.Instance.GetDPIValue(72));
        }
        /// <summary>
        /// 重新设置最后一列的宽度，
        /// </summary>
        /// <param name="table"></param>
        /// <param name="width"></param>
        /// <param name="lastColWidth">最后一列原始宽度</param>
        private void SetTableColumnWidth(CalveTor.UI.Module.Analysis.TableNew.TableChart table, int width, int lastColWidth)
        {
            int colCount = table.ColumnList.Count;
            table.ColumnList[colCount - 1].Width = width > 0 ? lastColWidth - DPIHelper.Instance.ScrollBarSize - 6 : lastColWidth;
            int allWidth = 0;
            for (int i = 0; i < table.ColumnList.Count; i++)
            {
                allWidth += table.ColumnList[i].Width;
            }
            if (width > 0)
                allWidth += DPIHelper.Instance.ScrollBarSize;
            if (table.Width > allWidth)
                table.ColumnList[colCount - 1].Width += table.Width - allWidth;
        }

        /// <summary>
        /// Only the visible slot is stored here. The double-click handler that reads it runs after
        /// the mouse-down.
        /// </summary>
        private void _table1_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            rowIndex1 = rowIndex;
        }

        /// <summary>
        /// Only clicks inside the text rectangle of the button column act. A click left of the
        /// rectangle's midpoint edits and a click right of it deletes. For example, with Left 700
        /// and Width 78, x = 720 edits and x = 760 deletes. rowIndex is a visible slot, so
        /// firstRowIndex2 is added to reach the index in _allCalculateIndicators.
        /// </summary>
        private void _table2_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            if (_table2.Table.ColumnList[colIndex].ColumnType == CalveTor.UI.Module.Analysis.Table.ColumnMode.MoreButtonColumn)
            {
                System.Drawing.Rectangle r = rowList2[rowIndex].CellList[colIndex].TextRect;
                if (r.Contains(e.Location))
                {
                    if (e.Location.X < r.Left + r.Width / 2)
                    {
                        this.Table2EditClickEvent(this.firstRowIndex2 + rowIndex);
                    }
                    else
                    {
                        this.Table2DeleteClickEvent(this.firstRowIndex2 + rowIndex);
                    }
                }
            }

        }
        /// <summary>
        /// The table calls this when its visible window changes. The window is stored first so that
        /// a later RefreshTableData can fill the same slots. Filling here is skipped until data has
        /// been loaded.
        /// </summary>
        private void _table2_FillDataChanged(List<CalveTor.UI.Module.Analysis.Table.GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex)
        {
            this.rowList2 = rowList;
            this.firstRowIndex2 = firstRowIndex;
            this.lastRowIndex2 = lastRowIndex;
            if (this.myIndictor2 != null)
            {
                this.FillData2();
            }
        }
        /// <summary>
        /// Same as the table 2 handler. FillData1 relies on myIndiator1 being non-null, which only
        /// RefreshTableData(1, …) ensures.
        /// </summary>
        private void _table1_FillDataChanged(List<CalveTor.UI.Module.Analysis.Table.GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex)
        {
            this.rowList1 = rowList;
            this.firstRowIndex1 = firstRowIndex;
            this.lastRowIndex1 = lastRowIndex;
            if (this.myIndiator1 != null)
            {
                this.FillData1();
            }
        }
        /// <summary>
        /// 填充第一个表
        /// </summary>
        private void FillData1()
        {
            // Any exception, such as a window reaching past the end of myIndiator1, is caught and
            // logged. The table then keeps whatever cells it already had.
            try
            {
                // Only the rows currently on screen are filled. j indexes the visible row slots in
                // rowList1, while index walks myIndiator1 from the first visible row onward.
                int visibleRowCount = this.lastRowIndex1 - this.firstRowIndex1;
                int index = this.firstRowIndex1;
                for (int j = 0; j < visibleRowCount; j++)
                {
                    MyCalculateIndicator indicator = this.myIndiator1[index];
                    int indicatorId = 0;
                    // OutId is built as "#" + id in LoadAllIndicators, so dropping the first
                    // character leaves the numeric key; for example "#42" gives 42. If parsing
                    // fails, indicatorId stays 0.
                    int.TryParse(indicator.OutId.Remove(0, 1), out indicatorId);
                    this.rowList1[j].CellList[0].CellValue = (index + 1).ToString();
                    this.rowList1[j].CellList[1].CellValue = indicatorId.ToString();
                    this.rowList1[j].CellList[2].CellValue = indicator.Name;
                    var haveUnit = false;
                    if (indicator.Indicator.CustomIndicator == null)
                    {
                        // For a plain indicator, the parameter cell gets the first bracketed run
                        // without whitespace in ParamValue. For example, "CLOSE[day] x" gives
                        // "[day]". If there is no match, the cell is not written.
                        var macths = System.Text.RegularExpressions.Regex.Matches(indicator.ParamValue, @"\[\S+\]");
                        if (macths.Count != 0)
                        {
                            this.rowList1[j].CellList[3].CellValue = macths[0].Value;
                        }
                    }
                    else
                    {
                        // For custom indicators, a calculated one shows an empty unit and any
                        // other custom one shows its Unit.
                        haveUnit = indicator.Indicator.CustomIndicator.IsCalculateIndicator;
                    }

                    this.rowList1[j].CellList[4].CellValue = haveUnit ? "" : indicator.Unit;
                    index++;
                }
                this._table1.Refresh();
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// 填充第二个表
        /// </summary>
        private void FillData2()
        {
            // Returns early when the table has not yet reported any visible rows, since there are
            // no slots to fill.
            try
            {
                if (this.rowList2 == null || this.rowList2.Count == 0)
                    return;
                int visibleRowCount = this.lastRowIndex2 - this.firstRowIndex2;
                int index = this.firstRowIndex2;
                for (int i = 0; i < visibleRowCount; i++)
                {
                    MyCalculateIndicator indicator = this.myIndictor2[index];
                    rowList2[i].CellList[0].CellValue = (index + 1).ToString();
                    // The hidden column 1 receives the sequence number here, unlike table 1, where
                    // it holds the numeric id taken from OutId.
                    rowList2[i].CellList[1].CellValue = (index + 1).ToString();
                    rowList2[i].CellList[2].CellValue = indicator.Name;
                    rowList2[i].CellList[3].CellValue = indicator.ParamValue;
                    index++;
                }
                this._table2.Refresh();
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// All fourteen operator buttons share BtnOperateClick, which inserts each button's Tag
        /// text. Add, Clear, OK, Cancel and Save have their own handlers.
        /// </summary>
        private void InitEvent()
        {
            btn_add.Click += new EventHandler(BtnOperateClick);
            btn_subtract.Click += new EventHandler(BtnOperateClick);
            btn_multiply.Click += new EventHandler(BtnOperateClick);
            btn_log.Click += new EventHandler(BtnOperateClick);
            btn_sqrt.Click += new EventHandler(BtnOperateClick);
            btn_nsqrt.Click += new EventHandler(BtnOperateClick);
            btn_round.Click += new EventHandler(BtnOperateClick);
            btn_max.Click += new EventHandler(BtnOperateClick);
            btn_min.Click += new EventHandler(BtnOperateClick);
            btn_abs.Click += new EventHandler(BtnOperateClick);
            btn_brackets.Click += new EventHandler(BtnOperateClick);
            btn_divide.Click += new EventHandler(BtnOperateClick);
            btn_exp.Click += new EventHandler(BtnOperateClick);
            btn_ln.Click += new EventHandler(BtnOperateClick);

            btn_calculate.Click += new EventHandler(this.btn_calculate_Click);
            btn_clear.Click += new EventHandler(this.btn_clear_Click);
            btn_Ok.Click += new EventHandler(this.BtnOkClick);
            btn_Cancel.Click += new EventHandler(this.BtnCancelClick);
            btn_SaveAs.Click += new EventHandler(this.btn_SaveAs_Click);
        }



        #region 辅助方法




        /// <summary>
        /// rowIndex is an absolute index into _allCalculateIndicators. Other lists are matched by
        /// Name, and only the first entry with that name is removed from _allIndicators and
        /// myIndiator1. Removing from _allIndicators shifts the "#n" position of every later
        /// indicator, so the braced-name map is rebuilt right away.
        /// </summary>
        private void DeleteCalculatorIndicator(int rowIndex)
        {
            MyCalculateIndicator indicator = _allCalculateIndicators[rowIndex];
            _allCalculateIndicators.RemoveAt(rowIndex);
            // If the deleted indicator is the one being edited, the editor is cleared and edit
            // mode ends, so a later Calculate cannot write to a removed entry.
            if (_currentCalculateIndicator != null && _currentCalculateIndicator.Name == indicator.Name)
            {
                txt_name.Text = string.Empty;
                txt_exp.Text = string.Empty;
                _currentCalculateIndicator = null;
                isEditCaIndicator = false;
            }
            for (int i = 0; i < _allIndicators.Count; i++)
            {
                if (_allIndicators[i].Name == indicator.Name)
                {
                    _allIndicators.RemoveAt(i);
                    break;
                }
            }
            CreateNewExpressNameDic();
            bool flag = false;
            for (int i = 0; i < myIndiator1.Count; i++)
            {
                if (myIndiator1[i].Name == indicator.Name)
                {
                    flag = true;
                    myIndiator1.RemoveAt(i);
                    break;
                }
            }
            // The deletion is recorded for DeleteCustomerIndicatorEvent, which is raised only from
            // BtnOkClick. Cancelling never reports it.
            deleteIndicatorList.Add(indicator.Indicator.CustomerId);
            if (!this.delIndCodeList.Contains(indicator.Indicator.IndicatorCode))
                this.delIndCodeList.Add(indicator.Indicator.IndicatorCode);

            // Table 2's list has already lost the entry. Table 1 is reset and refilled only when a
            // matching name was found in its snapshot.
            RefreshTableData(2, _allCalculateIndicators);
            if (flag)
            {
                _table1.RowCount = myIndiator1.Count;
                FillData1();
            }
        }
        /// <summary>
        /// Produces a braced name for each position in _allIndicators. The first pass collects
        /// names that occur more than once. The second pass numbers those names in order and leaves
        /// unique names plain. For example, the names A, B, A give 0 → "{A_1}", 1 → "{B}", 2 →
        /// "{A_2}". An empty or null list yields an empty map.
        /// </summary>
        private void CreateNewExpressNameDic()
        {
            if (_allIndicators == null || _allIndicators.Count == 0)
            {
                this._dicExpressName = new Dictionary<int, string>();
            }
            else
            {
                this._dicExpressName.Clear();
                List<string> listTopName = new List<string>();
                List<string> listExceptTop = new List<string>();
                foreach (MyCalculateIndicator item in _allIndicators)
                {
                    if (listExceptTop.Contains(item.Name))
                    {
                        if (!listTopName.Contains(item.Name))
                            listTopName.Add(item.Name);
                    }
                    else
                    {
                        listExceptTop.Add(item.Name);
                    }
                }
                Dictionary<string, int> dictCount = new Dictionary<string, int>();
                int index = 0;
                foreach (MyCalculateIndicator item in _allIndicators)
                {
                    if (dictCount.ContainsKey(item.Name))
                    {
                        dictCount[item.Name]++;
                        this._dicExpressName.Add(index, string.Format("{{{0}}}", item.Name + "_" + dictCount[item.Name]));
                    }
                    else
                    {
                        dictCount.Add(item.Name, 1);
                        string dicValue = item.Name;
                        if (listTopName.Contains(item.Name))
                            dicValue = item.Name + "_1";
                        this._dicExpressName.Add(index, string.Format("{{{0}}}", dicValue));
                    }
                    index++;
                }
            }
        }
        /// <summary>
        /// Table 1 copies dataSource into a new myIndiator1, replacing the rows of any earlier
        /// call. Table 2 takes dataSource as its list by reference.
        /// </summary>
        private void RefreshTableData(int tableIndex, List<MyCalculateIndicator> dataSource)
        {
            // Any tableIndex other than 1 or 2 does nothing. Nothing happens either while the
            // matching table is still null.
            if (tableIndex == 1)
            {
                if (_table1 != null)
                {
                    myIndiator1 = new List<MyCalculateIndicator>();
                    foreach (MyCalculateIndicator items in dataSource)
                    {
                        myIndiator1.Add(items);
                    }
                    // RowCount sets how many rows the table scrolls over. FillData1 then fills the
                    // window last reported by _table1_FillDataChanged.
                    _table1.RowCount = myIndiator1.Count;
                    FillData1();
                }
            }
            else if (tableIndex == 2)
            {
                if (_table2 != null)
                {
                    this.myIndictor2 = dataSource;
                    _table2.RowCount = dataSource.Count;
                    FillData2();
                }
            }
        }

        #region 公式计算事件
        /// <summary>
        /// 公共委托处理
        /// </summary>
        /// <param name="text"></param>
        /// <param name="txtBox"></param>
        private delegate void InsertExpress(string text, ScintillaNET.Scintilla txtBox);
        /// <summary>
        /// 表达式运算符插入
        /// </summary>
        private void InsertExp(string text)
        {
            // Control.Invoke runs the insertion synchronously on this control's UI thread.
            // CalculateIndicatorManager.InsertExp decides where the text goes in txt_exp.
            this.Invoke(new InsertExpress(CalculateIndicatorManager.Instance.InsertExp), text, txt_exp);
        }
        /// <summary>
        /// 计算
        /// </summary>
        private void Calculate()
        {
            // The name checks run in order: empty, sensitive word, special characters, byte
            // length, duplicate. The first failure shows a message and returns without touching
            // the expression.
            string name = txt_name.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                MessageHelper.MessageShow("提示", "请输入指标名称！");
                txt_name.Focus();
                return;
            }

            if (CalveTor.Data.DataCore.DataCore.CreateInstance().IsCheckSensitiveStr(name))
            {
                MessageHelper.MessageShow("提示", "暂不支持使用该名称，请修改！", CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);
                return;
            }

            if (PathUtility.IsContainsSpecChar(name))
            {
                MessageHelper.MessageShow("提示", "名称包含非法字符，请修改！");
                txt_name.SelectionLength = txt_name.TextLength;
                txt_name.Focus();
                return;
            }
            // The length is counted in bytes of the system default encoding, not in characters.
            // Where a Chinese character takes 2 bytes, 30 such characters (60 bytes) pass and 31
            // are rejected.
            if (Encoding.Default.GetBytes(name).Length > 60)
            {
                MessageHelper.MessageShow("提示", "指标名称不能超过60个字符，请修改！", CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);
                txt_name.Focus();
                return;
            }
            if (IsRepeatName(name))
            {
                MessageHelper.MessageShow("提示", "指标名称重复，请修改！");
                txt_name.SelectionLength = txt_name.TextLength;
                txt_name.Focus();
                return;
            }
            // The expression is upper-cased, so operator and function names are matched without
            // regard to case.
            string exp = txt_exp.Text.Trim().ToUpper();
            CalveTor.Data.Define.IndicatorEntity editIndicator = null;
            if (isEditCaIndicator)
                editIndicator = _currentCalculateIndicator.Indicator;
            int errorType = 0;
            // Any comparison or logical token, such as ">", "=", "AND", "OR" or "NOT", sends the
            // expression straight to the syntax-error path without building an entity. Because of
            // the upper-casing, lowercase "and" is caught as well.
            var calcelAutoChange = exp.Contains(">") || exp.Contains("<") || exp.Contains(">=") || exp.Contains("<=") || exp.Contains("=") || exp.Contains("<>") || exp.Contains("AND") || exp.Contains("OR") || exp.Contains("NOT");
            CalveTor.Data.Define.CustomIndicator.Entity.CustomIndicatorEntity editCustom = editIndicator != null ? editIndicator.CustomIndicator : null;
            // When editing, CreateOrModifyCustomIndicator changes the existing entity in place.
            // These five values are saved so they can be put back if the expression turns out to
            // be invalid.
            string oldCategoryName = null, oldIndicatorName = null, oldSimpleExp = null, oldSimpleExpOutId = null;
            bool oldIsNew = false;
            if (editCustom != null)
            {
                oldCategoryName = editIndicator.CategoryName;
                oldIndicatorName = editCustom.IndicatorName;
                oldSimpleExp = editCustom.SimpleExp;
                oldSimpleExpOutId = editCustom.SimpleExpOutId;
                oldIsNew = editCustom.IsNew;
            }
            CalveTor.Data.Define.CustomIndicator.Entity.CustomIndicatorEntity indicator = null;
            if (!calcelAutoChange)
                indicator = CreateOrModifyCustomIndicator(editIndicator, name, exp, out errorType);

            // errorType 1 means no "#n" reference matched a loaded indicator. The saved fields are
            // restored so the edited entity keeps its previous definition.
            if (errorType == 1 || calcelAutoChange)
            {
                if (editCustom != null)
                {
                    editIndicator.CategoryName = oldCategoryName;
                    editCustom.IndicatorName = oldIndicatorName;
                    editCustom.SimpleExp = oldSimpleExp;
                    editCustom.SimpleExpOutId = oldSimpleExpOutId;
                    editCustom.IsNew = oldIsNew;
                }
                MessageHelper.MessageShow("提示", "语法错误，请修改表达式");
                txt_exp.Focus();
                txt_exp.Selection.Length = txt_exp.TextLength;
                return;
            }
            // In edit mode, _currentCalculateIndicator's CustomIndicator is the object
            // CreateOrModifyCustomIndicator just rewrote. It is synced, checked and then rewrapped
            // in place, so the list needs no insertion.
            if (isEditCaIndicator)
            {
                // The entity's IndDataType is aligned with the DataType held on its
                // CustomIndicator before the syntax check.
                if (_currentCalculateIndicator.Indicator != null && _currentCalculateIndicator.Indicator.CustomIndicator != null && _currentCalculateIndicator.Indicator.IndDataType != _currentCalculateIndicator.Indicator.CustomIndicator.DataType)
                {
                    _currentCalculateIndicator.Indicator.IndDataType = _currentCalculateIndicator.Indicator.CustomIndicator.DataType;
                }
                StringBuilder message = new StringBuilder();
                if (!CalculateIndicatorManager.Instance.CheckSyntax(_currentCalculateIndicator.Indicator.CustomIndicator, out message, true))
                {
                    MessageHelper.MessageShow("提示", message.ToString());
                    txt_exp.Focus();
                    txt_exp.Selection.Length = txt_exp.TextLength;
                    return;
                }
                // The existing MyCalculateIndicator is rewritten in place. Because the name may
                // have changed, the braced-name map is rebuilt after table 2 refreshes.
                CreateOrModifyCalculateIndicator(_currentCalculateIndicator.Indicator, _currentCalculateIndicator);
                RefreshTableData(2, _allCalculateIndicators);
                CreateNewExpressNameDic();
                this.isEditCaIndicator = false;
            }
            else
            {
                // A null result without errorType 1 cannot reach here, because every null return
                // of CreateOrModifyCustomIndicator sets errorType 1. The check guards the
                // dereference below.
                if (indicator == null)
                    return;
                StringBuilder message = new StringBuilder();
                if (!CalculateIndicatorManager.Instance.CheckSyntax(indicator, out message, true))
                {
                    MessageHelper.MessageShow("提示", message.ToString());
                    txt_exp.Focus();
                    txt_exp.Selection.Length = txt_exp.TextLength;
                    return;
                }

                // A new IndicatorEntity is filled from the custom definition so that
                // CreateOrModifyCalculateIndicator can give it a NO and derive its display
                // strings.
                CalveTor.Data.Define.IndicatorEntity indictor = new CalveTor.Data.Define.IndicatorEntity();
                indictor.CopyFromDefine(indicator);
                MyCalculateIndicator cIndicator = this.CreateOrModifyCalculateIndicator(indictor, null);
                // The new indicator goes into both lists. In _allIndicators it is appended, so it
                // takes the next "#n" position for expressions built afterward.
                _allCalculateIndicators.Add(cIndicator);
                this._allIndicators.Add(cIndicator);
                RefreshTableData(2, _allCalculateIndicators);
            }

            txt_name.Text = "";
            txt_name.Focus();
            txt_exp.Text = "";
            // Only a successful Add reaches here, so failed attempts leave the editor text in
            // place for correction.
            this.isCalculate = true;
        }
        /// <summary>
        /// 创建或者更新已被数据计算的指标
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="cIndicator"></param>
        private MyCalculateIndicator CreateOrModifyCalculateIndicator(CalveTor.Data.Define.IndicatorEntity indicator, MyCalculateIndicator cIndicator)
        {
            if (indicator.CustomIndicator == null)
                return null;
            // An entity without a NO gets a braced GUID, so other expressions can refer to it by
            // NO.
            if (string.IsNullOrEmpty(indicator.NO))
            {
                indicator.NO = "{" + Guid.NewGuid().ToString() + "}";
            }
            string simpleExp = indicator.CustomIndicator.CalculateIndicatorExp;
            string paramValue = simpleExp;
            string paramName = simpleExp;
            string unit = string.Empty;
            foreach (MyCalculateIndicator item in _allIndicators)
            {
                if (!simpleExp.Contains(item.Indicator.NO))
                {
                    continue;
                }
                paramValue = paramValue.Replace(item.Indicator.NO, item.ParamValue);
                paramName = paramName.Replace(item.Indicator.NO, item.ParamName);
                if (string.IsNullOrEmpty(unit))
                {
                    unit = item.Unit;
                }
            }
            if (cIndicator == null)
            {
                cIndicator = new MyCalculateIndicator();
            }
            cIndicator.Name = indicator.CategoryName;
            cIndicator.ParamName = paramName;
            cIndicator.ParamValue = paramValue;
            cIndicator.Unit = unit;

            // The display strings are also stored on the custom entity. IsCalculateIndicator is
            // set here, and LoadCalculateIndicators later filters on it.
            indicator.CustomIndicator.ParamExp = paramValue;
            indicator.CustomIndicator.ParamNameExp = paramName;
            indicator.CustomIndicator.IsCalculateIndicator = true;

            cIndicator.Indicator = indicator;
            return cIndicator;
        }

        /// <summary>
        /// 收到保存指标名称快捷方式，将计算式已存在的指标（存在公共表里的指标），将其他计算指标修改为指标新的指标
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="isAdd"></param>
        private void UpdateExistIndicator(CalveTor.Data.Define.IndicatorEntity indicator, MyCalculateIndicator cIndicator, bool isAdd)
        {
            if (string.IsNullOrEmpty(indicator.NO))
            {
                indicator.NO = "{" + Guid.NewGuid().ToString() + "}";
            }
            MyCalculateIndicator tempCalIndicator = CalculateIndicatorManager.Instance.GetMyCalculateIndicator(indicator, cIndicator);
            if (isAdd) _allIndicators.Add(tempCalIndicator);
            else
            {
                for (int i = 0; i < _allIndicators.Count; i++)
                {
                    if (_allIndicators[i].Name == tempCalIndicator.Name)
                    {
                        _allIndicators[i] = tempCalIndicator;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 判断是否名称重复
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool IsRepeatName(string name)
        {
            foreach (MyCalculateIndicator item in _allIndicators)
            {
                if (_currentCalculateIndicator != null && _currentCalculateIndicator.Name == name)
                    return false;
                if (item.Name == name) return true;
            }
            return false;
        }


        #endregion 计算事件结束



        #region 加载指标


        /// <summary>
        /// 初始时加载所有指标
        /// </summary>
        /// <returns></returns>
        private List<MyCalculateIndicator> LoadAllIndicators(Dictionary<int, CalveTor.Data.Define.IndicatorEntity> indicatorDict)
        {
            List<MyCalculateIndicator> myIndicators = new List<MyCalculateIndicator>();
            if (indicatorDict == null || indicatorDict.Count == 0) return myIndicators;

            List<string> agoCode = new List<string>();
            Dictionary<int, CalveTor.Data.Define.IndicatorEntity> perfetIndicator = new Dictionary<int, CalveTor.Data.Define.IndicatorEntity>();
            List<string> existNo = new List<string>();
            Dictionary<string, CalveTor.Data.Define.IndicatorEntity> indicatorNoDict = new Dictionary<string, CalveTor.Data.Define.IndicatorEntity>();
            foreach (int id in indicatorDict.Keys)
            {
                CalveTor.Data.Define.IndicatorEntity indicator = indicatorDict[id];
                if (indicator.CustomIndicator != null)
                {
                    bool changeNo = false;
                    List<string> constituentCodeList = new List<string>();
                    Dictionary<string, string> changeNoDict = new Dictionary<string, string>();
                    for (int i = 0; i < indicator.CustomIndicator.IndicatorList.Count; i++)
                    {
                        CalveTor.Data.Define.IndicatorEntity constituentIndicator = indicator.CustomIndicator.IndicatorList[i];
                        string oldNo = constituentIndicator.NO;
                        // Within this load, a constituent whose NO was already seen under a
                        // different CustomerId gets a new braced-GUID NO and is saved. The same NO
                        // with the same CustomerId is skipped. Every old → new NO pair is recorded
                        // so the parent's text can be rewritten.
                        if (indicatorNoDict.ContainsKey(constituentIndicator.NO))
                        {
                            if (indicatorNoDict[constituentIndicator.NO].CustomerId == constituentIndicator.CustomerId)
                                continue;
                            changeNo = true;
                            constituentIndicator.NO = "{" + Guid.NewGuid().ToString() + "}";
                            indicatorNoDict[constituentIndicator.NO] = constituentIndicator;
                            DataCore.CreateInstance().SaveIndicatorEntityCustomer(constituentIndicator);
                        }
                        else
                        {
                            indicatorNoDict[constituentIndicator.NO] = constituentIndicator;
                        }
                        constituentCodeList.Add(constituentIndicator.NO);
                        changeNoDict[oldNo] = constituentIndicator.NO;
                    }
                    // When any constituent NO changed, each old NO in DefaultValue is replaced
                    // with its new one and the parent is saved, so the stored text matches the
                    // renamed constituents.
                    if (changeNo)
                    {
                        string defaultValue = indicator.CustomIndicator.DefaultValue;
                        foreach (string oldNo in changeNoDict.Keys)
                        {
                            defaultValue = defaultValue.Replace(oldNo, changeNoDict[oldNo]);
                        }
                        indicator.CustomIndicator.DefaultValue = defaultValue;
                        DataCore.CreateInstance().SaveIndicatorEntityCustomer(indicator);
                    }
                }
                // The first indicator seen for each CategoryCode is recorded with its NO. A later
                // indicator with the same code (other than "0") whose NO repeats a recorded NO,
                // and whose CustomerId is not a recorded first one, receives a fresh NO and is
                // saved.
                if (!string.IsNullOrEmpty(indicator.CategoryCode))
                {
                    if (agoCode.Contains(indicator.CategoryCode) && indicator.CategoryCode != "0")
                    {
                        if (existNo.Contains(indicator.NO) && !perfetIndicator.ContainsKey(indicator.CustomerId))
                        {
                            indicator.NO = "{" + Guid.NewGuid().ToString() + "}";
                            DataCore.CreateInstance().SaveIndicatorEntityCustomer(indicator);
                        }
                    }
                    else
                    {
                        perfetIndicator[indicator.CustomerId] = indicator;
                        agoCode.Add(indicator.CategoryCode);
                        if (!string.IsNullOrEmpty(indicator.NO))
                            existNo.Add(indicator.NO);
                    }
                }
                // Any indicator still without a NO receives one and is saved, so every loaded
                // wrapper carries a NO that expressions can refer to.
                if (string.IsNullOrEmpty(indicator.NO))
                {
                    indicator.NO = "{" + Guid.NewGuid().ToString() + "}";
                    DataCore.CreateInstance().SaveIndicatorEntityCustomer(indicator);
                }
                MyCalculateIndicator tempCIndicator = CalculateIndicatorManager.Instance.GetMyCalculateIndicator(indicator, null);
                tempCIndicator.OutId = "#" + id;
                myIndicators.Add(tempCIndicator);
            }
            return myIndicators;
        }
        /// <summary>
        /// 加载所有的计算指标
        /// </summary>
        /// <param name="indicators"></param>
        /// <returns></returns>
        private List<MyCalculateIndicator> LoadCalculateIndicators(List<MyCalculateIndicator> indicators)
        {
            List<MyCalculateIndicator> cIndicators = new List<MyCalculateIndicator>();
            if (indicators == null)
                return null;
            foreach (MyCalculateIndicator indicator in indicators)
            {
                if (indicator.Indicator == null || indicator.Indicator.CustomIndicator == null || !indicator.Indicator.CustomIndicator.IsCalculateIndicator)
                    continue;
                cIndicators.Add(indicator);
            }
            return cIndicators;
        }


        #endregion 加载指标


        #region 创建或修改自定义指标Entity


        /// <summary>
        /// 创建或修改自定义指标
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="name"></param>
        /// <param name="inputExp"></param>
        /// <returns></returns>
        private CalveTor.Data.Define.CustomIndicator.Entity.CustomIndicatorEntity CreateOrModifyCustomIndicator(CalveTor.Data.Define.IndicatorEntity indicator, string name, string inputExp, out int errorType)
        {
            errorType = 0;
            CalveTor.Data.Define.CustomIndicator.Entity.CustomIndicatorEntity customIndicator = new CalveTor.Data.Define.CustomIndicator.Entity.CustomIndicatorEntity();
            if (indicator != null)
            {
                customIndicator = indicator.CustomIndicator;
                indicator.CategoryName = name;
            }
            else
            {
                customIndicator.IndicatorCode = "{" + Guid.NewGuid().ToString() + "}";
                customIndicator.IndexDescription = string.Empty;
            }
            customIndicator.IsNew = true;
            customIndicator.IndicatorName = name;
            customIndicator.IndexType = 1;
            customIndicator.CategoryCode = "0";
            List<CalveTor.Data.Define.IndicatorEntity> customIndicatorList = new List<CalveTor.Data.Define.IndicatorEntity>();
            List<int> numberList = GetNumberFromExp(inputExp);

            // numberList is null when the expression is empty or has no "#n". That case takes the
            // errorType 1 path.
            if (numberList == null || _allIndicators == null)
            {
                customIndicatorList = null;
                errorType = 1;
            }
            else
            {
                //Id指标
                Dictionary<int, string> numberToNoDict = new Dictionary<int, string>();
                // Maps "#position" to each indicator's OutId, so DataCore.ParseExpress can store
                // the expression by load-time ids in SimpleExpOutId next to the NO-based
                // SimpleExp.
                var numberToONDitc = new Dictionary<string, string>();
                for (int i = 0; i < _allIndicators.Count; i++)
                {
                    int id = i + 1;
                    if (!numberToNoDict.ContainsKey(id))
                    {
                        numberToNoDict.Add(id, _allIndicators[i].Indicator.NO);
                    }
                    var outID = "#" + id;
                    if (!numberToONDitc.ContainsKey(outID))
                        numberToONDitc[outID] = _allIndicators[i].OutId;
                    if (numberList.Contains(id))
                    {
                        if (_allIndicators[i].Indicator.CustomIndicator == null)
                        {
                            customIndicatorList.Add(_allIndicators[i].Indicator);
                        }
                        else
                        {
                            customIndicatorList.AddRange(_allIndicators[i].Indicator.CustomIndicator.IndicatorList);
                        }
                        numberList.Remove(id);
                    }
                }
                customIndicator.SimpleExp = GetGuidExp(inputExp, numberToNoDict);
                customIndicator.SimpleExpOutId = DataCore.CreateInstance().ParseExpress(inputExp, numberToONDitc);
            }
            // If no reference matched a loaded position, errorType becomes 1 and null is returned.
            // Calculate then restores any edited fields.
            if (customIndicatorList == null || customIndicatorList.Count == 0)
            {
                errorType = 1;
                return null;
            }
            customIndicator.IndicatorList = customIndicatorList;
            // After the constituents are attached, the manager analyses the expression, builds
            // IndicatorPara and sets the parameter data types, in that order.
            CalculateIndicatorManager.Instance.AnalysisCalculateExpress(customIndicator, _allIndicators);

            customIndicator.IndicatorPara = CalculateIndicatorManager.Instance.CreateCustomerIndicatorParam(customIndicator);
            CalculateIndicatorManager.Instance.GetParamterDataType(customIndicator);
            return customIndicator;
        }
        /// <summary>
        /// 根据参与计算的指标，判断指标数据类型
        /// </summary>
        /// <param name="indicatorEntities"></param>
        /// <returns></returns>
        private EmCore.Utils.DataType GetIndicatorDataType(List<CalveTor.Data.Define.IndicatorEntity> indicatorEntities)
        {
            EmCore.Utils.DataType dataType = EmCore.Utils.DataType.TIME;
            if (indicatorEntities == null)
                return dataType;
            //是否有非数值型指标
            bool noNumerical = false;
            //是否有数值型指标
            bool numerical = false;
            foreach (CalveTor.Data.Define.IndicatorEntity indicator in indicatorEntities)
            {
                if (indicator.CustomIndicator != null)
                {
                    switch (indicator.CustomIndicator.DataType)
                    {
                        case EmCore.Utils.DataType.INT:
                        case EmCore.Utils.DataType.DOUBLE:
                            numerical = true;
                            dataType = indicator.IndDataType;
                            break;
                        case EmCore.Utils.DataType.STR8:
                        case EmCore.Utils.DataType.STR10:
                        case EmCore.Utils.DataType.STR20:
                        case EmCore.Utils.DataType.DATE:
                        case EmCore.Utils.DataType.TIME:
                            noNumerical = true;
                            dataType = EmCore.Utils.DataType.STR10;
                            break;
                        default:
                            dataType = indicator.IndDataType;
                            break;
                    }
                }
                else
                {
                    switch (indicator.IndDataType)
                    {
                        case EmCore.Utils.DataType.INT:
                        case EmCore.Utils.DataType.DOUBLE:
                            numerical = true;
                            dataType = indicator.IndDataType;
                            break;
                        case EmCore.Utils.DataType.STR8:
                        case EmCore.Utils.DataType.STR10:
                        case EmCore.Utils.DataType.STR20:
                        case EmCore.Utils.DataType.DATE:
                        case EmCore.Utils.DataType.TIME:
                            noNumerical = true;
                            dataType = EmCore.Utils.DataType.STR10;
                            break;
                        default:
                            dataType = indicator.IndDataType;
                            break;
                    }
                }
            }
            if (numerical)
            {
                if (noNumerical)
                    dataType = EmCore.Utils.DataType.DOUBLE;
                else if (indicatorEntities.Count > 0)
                    dataType = EmCore.Utils.DataType.STR10;
            }
            return dataType;

        }
        /// <summary>
        /// 公式中包含的指标序列号#
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        private List<int> GetNumberFromExp(string exp)
        {
            if (string.IsNullOrEmpty(exp)) return null;
            System.Text.RegularExpressions.MatchCollection macth = System.Text.RegularExpressions.Regex.Matches(exp, @"#\d+");
            if (macth.Count == 0) return null;
            List<int> numberList = new List<int>();
            foreach (System.Text.RegularExpressions.Match m in macth)
            {
                string number = m.Value.Replace("#", "");
                int num = Convert.ToInt32(number);
                if (!numberList.Contains(num))
                {
                    numberList.Add(num);
                }
            }
            return numberList;
        }
        /// <summary>
        /// 表达式guid转换
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="dicNumberCode">索引号，guid</param>
        /// <returns></returns>
        private string GetGuidExp(string exp, Dictionary<int, string> dicNumberCode)
        {
            if (string.IsNullOrEmpty(exp)) return "";
            List<int> numberList = GetNumberFromExp(exp);
            numberList.Sort(delegate(int left, int right)
            {
                if (left > right)
                {
                    return -1;
                }
                return 1;
            });
            foreach (int num in numberList)
            {
                if (dicNumberCode.ContainsKey(num))
                {
                    string target = "#" + num;
                    exp = exp.Replace(target, dicNumberCode[num]);
                }
            }
            return exp;
        }
        /// <summary>
        /// 表达式guid转换
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="dicNumberCode">索引号，guid</param>
        /// <returns></returns>
        private bool GetNumberExp(string exp, Dictionary<int, string> dicNumberCode, out string sExp)
        {
            sExp = string.Empty;
            if (string.IsNullOrEmpty(exp)) return false;
            foreach (int key in dicNumberCode.Keys)
            {
                exp = exp.Replace(dicNumberCode[key], "#" + key);
            }
            if (exp.Contains("{") || exp.Contains("}")) return false;
            sExp = exp;
            return true;
        }
        /// <summary>
        /// 判断编辑表达式是否有效
        /// </summary>
        /// <param name="express"></param>
        /// <param name="dictNo"></param>
        /// <returns></returns>
        private bool EditCheckValidExpress(string express, Dictionary<string, string> dictNo)
        {
            List<string> noList = CalculateIndicatorManager.Instance.GetExpressNo(express);
            bool flag = true;
            for (int i = 0; i < noList.Count; i++)
            {
                string no = noList[i];
                if (dictNo.ContainsKey(no))
                {
                    noList.Remove(no);
                    i--;
                    continue;
                }
                else
                {
                    flag = false;
                    break;
                }
            }
            if (noList.Count > 0) flag = false;
            return flag;
        }
        #endregion //END 创建或修改自定义指标Entity



        #endregion //END 辅助方法

        #region 控件公共接口
        /// <summary>
        /// 外部设置数据源，渲染控件
        /// </summary>
        /// <param name="indicatorDict"></param>
        public void SetDataSouce(Dictionary<int, CalveTor.Data.Define.IndicatorEntity> indicatorDict)
        {

            // Resets edit state and the pending deletion lists before loading, so deletions from
            // an earlier data set are never reported for this one. The default name stays only
            // when no calculated indicators exist.
            this._currentCalculateIndicator = null;
            isEditCaIndicator = false;
            this.deleteIndicatorList.Clear();
            this.delIndCodeList.Clear();
            txt_name.Text = "我的自定义指标";
            txt_exp.Text = "";

            _allIndicators = LoadAllIndicators(indicatorDict);
            // The calculated list shares its wrapper objects with _allIndicators. Table 1 then
            // receives a copy of _allIndicators.
            _allCalculateIndicators = LoadCalculateIndicators(_allIndicators);
            RefreshTableData(1, _allIndicators);
            if (_allCalculateIndicators != null && _allCalculateIndicators.Count > 0)
            {
                txt_name.Text = "";
                RefreshTableData(2, _allCalculateIndicators);
            }
        }
        #endregion

        #region 按钮Event
        private void btn_calculate_Click(object sender, EventArgs e)
        {
            Calculate();
        }

        /// <summary>
        /// The button's Tag holds the exact text to insert. For example, btn_nsqrt inserts
        /// "nsqrt(,)". Senders that are not UCLabel are ignored.
        /// </summary>
        private void BtnOperateClick(object sender, EventArgs e)
        {
            CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn = sender as CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel;
            if (btn == null) return;
            InsertExp(btn.Tag.ToString());
        }

        private void btn_clear_Click(object sender, EventArgs e)
        {
            this.txt_exp.Text = string.Empty;
        }

        /// <summary>
        /// The duplicate-name check runs only after a successful Add. Otherwise a non-empty list
        /// opens the modal save dialog, and the dialog's CIndicatorList then replaces the current
        /// list and table 2.
        /// </summary>
        private void btn_SaveAs_Click(object sender, EventArgs e)
        {
            if (isCalculate && IsRepeatName(txt_name.Text.Trim()))
            {
                MessageHelper.MessageShow("提示", "指标名称重复，请修改！");
                txt_name.SelectionLength = txt_name.TextLength;
                txt_name.Focus();
            }
            else if (_allCalculateIndicators == null || _allCalculateIndicators.Count == 0)
            {
                MessageHelper.MessageShow("提示", "请先建立计算指标！");
                txt_name.SelectionLength = txt_name.TextLength;
                txt_name.Focus();
            }
            else
            {
                SaveCalculateIndicatorForm saveForm = new SaveCalculateIndicatorForm(browser_type, _allCalculateIndicators);
                saveForm.ShowDialog();
                _allCalculateIndicators = saveForm.CIndicatorList;
                RefreshTableData(2, _allCalculateIndicators);
            }
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            if (OnBtnClick != null)
            {
                OnBtnClick(BtnType.Cancel);
            }
        }

        /// <summary>
        /// OnBtnClick(OK) is raised before the deletion report. The handler receives the control's
        /// own list instances, not copies.
        /// </summary>
        private void BtnOkClick(object sender, EventArgs e)
        {
            if (OnBtnClick != null)
            {
                OnBtnClick(BtnType.OK);
            }
            if (DeleteCustomerIndicatorEvent != null)
                DeleteCustomerIndicatorEvent(deleteIndicatorList, this.delIndCodeList);
        }
        #endregion

        #region 表格事件

        /// <summary>
        /// rowIndex is absolute. The current positions are mapped three ways: position → NO, OutId
        /// → "#position" and OutId → entity. Entries with an empty OutId are skipped and take no
        /// number. The stored expression is then translated back into "#n" form for the editor.
        /// </summary>
        private void Table2EditClickEvent(int rowIndex)
        {
            try
            {
                if (_allCalculateIndicators == null) return;
                this.isEditCaIndicator = true;
                _currentCalculateIndicator = _allCalculateIndicators[rowIndex];
                txt_name.Text = _currentCalculateIndicator.Name;
                //系统转译公式
                string sExp = _currentCalculateIndicator.Indicator.CustomIndicator.CalculateIndicatorExp;
                //指标转译公式
                string dbExp = _currentCalculateIndicator.Indicator.CustomIndicator.SimpleExpOutId;

                Dictionary<int, string> dictNoExp = new Dictionary<int, string>();
                Dictionary<string, string> dictNoRealExp = new Dictionary<string, string>();
                Dictionary<string, CalveTor.Data.Define.IndicatorEntity> dicOutId = new Dictionary<string, CalveTor.Data.Define.IndicatorEntity>();
                int index = 1;
                foreach (MyCalculateIndicator indicator in _allIndicators)
                {
                    if (string.IsNullOrEmpty(indicator.OutId))
                    {
                        continue;
                    }
                    string realNo = "#" + index;
                    dictNoExp[index] = indicator.Indicator.NO;
                    dictNoRealExp[indicator.OutId] = realNo;  //输出编号-实际编号
                    dicOutId[indicator.OutId] = indicator.Indicator;
                    index++;
                }

                //判断参数是否存在
                bool existIndicator = true; //存在公共表的参数（系统指标、自定义指标）
                // The stored OutId expression is used only when it has references and their count
                // equals the number of stored constituents. For example, "#5+#7" with two
                // constituents qualifies.
                if (string.IsNullOrEmpty(dbExp))
                {
                    existIndicator = false;
                }
                else
                {
                    List<string> outIds = CalculateIndicatorManager.Instance.GetExpressNo(dbExp);
                    if (outIds.Count == 0)
                        existIndicator = false;
                    else
                    {
                        int existIndicatorCount = 0;
                        bool isCustomIndicator = false;
                        //计算存在的指标
                        foreach (string outId in outIds)
                        {
                            if (!dicOutId.ContainsKey(outId))
                                continue;
                            CalveTor.Data.Define.IndicatorEntity indicatorEntity = dicOutId[outId];
                            if (indicatorEntity.CustomIndicator == null)
                                existIndicatorCount = existIndicatorCount + 1;
                            else
                            {
                                existIndicatorCount = existIndicatorCount + indicatorEntity.CustomIndicator.IndicatorList.Count;
                            }
                        }
                        if (isCustomIndicator)
                        {
                            if (existIndicatorCount != _currentCalculateIndicator.Indicator.CustomIndicator.IndicatorList.Count)
                                existIndicator = false;
                        }
                        else
                        {
                            if (outIds.Count != _currentCalculateIndicator.Indicator.CustomIndicator.IndicatorList.Count)
                                existIndicator = false;
                        }
                    }
                }
                string exp = string.Empty;
                bool isTransSucess = false;
                // A new-style entity whose references all resolve has each OutId rewritten to its
                // current "#position". For example, "#42" at position 3 becomes "#3".
                if (_currentCalculateIndicator.Indicator.CustomIndicator.IsNew && existIndicator)
                {
                    isTransSucess = EditCheckValidExpress(dbExp, dictNoRealExp);
                    if (isTransSucess)
                        exp = DataCore.CreateInstance().ParseExpress(dbExp, dictNoRealExp);
                }
                else
                {
                    // Otherwise each NO in the NO-based expression is mapped back to "#position".
                    // If the text comes back unchanged, the readable ParamExp is shown instead.
                    isTransSucess = GetNumberExp(sExp, dictNoExp, out exp);
                    if (exp == sExp)
                    {
                        exp = _currentCalculateIndicator.Indicator.CustomIndicator.ParamExp;
                    }

                }
                txt_exp.Text = exp;
                txt_exp.Focus();
                txt_exp.Selection.Start = txt_exp.TextLength;
                // Any failed translation still leaves edit mode on and the name filled in, but the
                // user is warned that referenced indicators are gone.
                if (!isTransSucess)
                {
                    MessageHelper.MessageShow("提示", "参与计算的指标已经不存在，无法正常显示表达式");
                }

            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        private void Table2DeleteClickEvent(int rowIndex)
        {
            DeleteCalculatorIndicator(rowIndex);
        }

        /// <summary>
        /// The absolute position is firstRowIndex1 + rowIndex1. Before inserting, the entity's
        /// ExpressName is set to that position's braced name. The inserted text is "#" plus the
        /// sequence cell. For example, absolute index 4 shows "5" and inserts "#5", which
        /// CreateOrModifyCustomIndicator maps back to _allIndicators[4].
        /// </summary>
        private void Table1DoubleClickEvent(CalveTor.UI.Module.Analysis.Table.GarmeRia row)
        {
            int index = this.firstRowIndex1 + rowIndex1;
            if (index < 0) return;
            //生成的公式
            string exp = string.Format("{{{0}}}", StringContainsKey.Analyticalexpression(_allIndicators[index].Name, ""));
            // The name map is rebuilt lazily when the position is missing, for example after
            // indicators were added.
            if (!_dicExpressName.ContainsKey(index))
            {
                CreateNewExpressNameDic();
            }

            if (!_dicExpressName.ContainsKey(index))
            {
                LogUtility.LogTreeMessage("IndicatorCalculatorUserControl ,未找到ExpressName Key,Row268");
                return;
            }
            _allIndicators[index].Indicator.ExpressName = _dicExpressName[index];
            string outId = rowList1[rowIndex1].CellList[0].CellValue;
            if (!outId.Contains("#"))
            {
                outId = "#" + outId;
            }
            InsertExp(outId);
        }
        #endregion

        #region 释放资源
        /// <summary>
        /// 释放资源
        /// </summary>
        public void DoDispose()
        {
            // Event subscribers are dropped first, so no handler runs during teardown. Any
            // exception is swallowed.
            try
            {
                SavedCustomerIndicatorEvent = null;
                DeleteCustomerIndicatorEvent = null;
                OnBtnClick = null;

                this._currentCalculateIndicator = null;
                this._dicExpressName = null;
                this.DispoeRowList(rowList1);
                this.DispoeRowList(rowList2);

                // The lists are cleared in place, which also empties the instances given out
                // through AllCalculateIndicators and DeleteCustomerIndicatorEvent.
                this.DispoeMyCalculateIndicator(_allIndicators);
                this.DispoeMyCalculateIndicator(_allCalculateIndicators);
                this.DispoeMyCalculateIndicator(myIndiator1);
                this.DispoeMyCalculateIndicator(myIndictor2);

                if (deleteIndicatorList != null)
                {
                    deleteIndicatorList.Clear();
                    deleteIndicatorList.TrimExcess();
                    deleteIndicatorList = null;
                }
                if (delIndCodeList != null)
                {
                    delIndCodeList.Clear();
                    delIndCodeList.TrimExcess();
                    delIndCodeList = null;
                }
                if (this._table1 != null)
                {
                    this._table1.Dispose();
                    this._table1 = null;
                }
                if (this._table2 != null)
                {
                    this._table2.Dispose();
                    this._table2 = null;
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Clear and TrimExcess act on the caller's list. Setting the parameter to null only
        /// changes the local reference, so the field keeps the now-empty list.
        /// </summary>
        private void DispoeRowList(List<CalveTor.UI.Module.Analysis.Table.GarmeRia> myList)
        {
            if (myList == null)
                return;
            myList.Clear();
            myList.TrimExcess();
            myList = null;
        }
        private void DispoeMyCalculateIndicator(List<MyCalculateIndicator> myList)
        {
            if (myList == null)
                return;
            myList.Clear();
            myList.TrimExcess();
            myList = null;
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so only base.Dispose, which disposes
            // child controls, frees controls here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                this._allIndicators = null;
                this._allCalculateIndicators = null;
                this._dicExpressName = null;
            }
            catch
            {

            }
            base.Dispose(disposing);

        }
        #endregion

        #region 控件布局
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private CalveTor.ParameterForm.UCTextBoxChar txt_name;
        private System.Windows.Forms.Label label2;
        private ScintillaNET.Scintilla txt_exp;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_add;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_subtract;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_multiply;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_log;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_sqrt;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_nsqrt;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_abs;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_calculate;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_brackets;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_divide;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_clear;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_exp;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_ln;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_round;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_max;
        private CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel btn_min;
        private CalveTor.ParameterForm.UCButton btn_Ok;
        private CalveTor.ParameterForm.UCButton btn_Cancel;
        private CalveTor.ParameterForm.UCButton btn_SaveAs;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;

        /// <summary>
        /// Creates the designer controls with their text and Tags, but no locations;
        /// SetControlPostion places them on resize. The Tag of each operator label is the text that
        /// BtnOperateClick inserts. Add and Clear have no Tag because they use their own handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txt_name = new CalveTor.ParameterForm.UCTextBoxChar();
            this.label2 = new System.Windows.Forms.Label();
            this.btn_add = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_subtract = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_multiply = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_log = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_sqrt = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_nsqrt = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_abs = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_calculate = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_brackets = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_divide = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_clear = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_exp = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_ln = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_round = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_max = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_min = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl.UCLabel();
            this.btn_Ok = new CalveTor.ParameterForm.UCButton();
            this.btn_Cancel = new CalveTor.ParameterForm.UCButton();
            this.btn_SaveAs = new CalveTor.ParameterForm.UCButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txt_name
            // 
            this.txt_name.BackColor = System.Drawing.Color.White;
            this.txt_name.Margin = new System.Windows.Forms.Padding(0);
            this.txt_name.Name = "txt_name";
            this.txt_name.TabIndex = 0;
            // 
            // btn_add
            // 
            this.btn_add.Name = "btn_add";
            this.btn_add.TabIndex = 2;
            this.btn_add.Tag = "+";
            this.btn_add.Text = "+";
            this.btn_add.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_subtract
            // 
            this.btn_subtract.Name = "btn_subtract";
            this.btn_subtract.TabIndex = 3;
            this.btn_subtract.Tag = "-";
            this.btn_subtract.Text = "-";
            this.btn_subtract.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_multiply
            // 
            this.btn_multiply.Name = "btn_multiply";
            this.btn_multiply.TabIndex = 4;
            this.btn_multiply.Tag = "*";
            this.btn_multiply.Text = "*";
            this.btn_multiply.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_divide
            // 
            this.btn_divide.Name = "btn_divide";
            this.btn_divide.TabIndex = 5;
            this.btn_divide.Tag = "/";
            this.btn_divide.Text = "/";
            this.btn_divide.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_brackets
            // 
            this.btn_brackets.Name = "btn_brackets";
            this.btn_brackets.TabIndex = 6;
            this.btn_brackets.Tag = "()";
            this.btn_brackets.Text = "( . . )";
            this.btn_brackets.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_abs
            // 
            this.btn_abs.Name = "btn_abs";
            this.btn_abs.TabIndex = 7;
            this.btn_abs.Tag = "abs()";
            this.btn_abs.Text = "abs( )";
            this.btn_abs.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_nsqrt
            // 
            this.btn_nsqrt.Name = "btn_nsqrt";
            this.btn_nsqrt.TabIndex = 12;
            this.btn_nsqrt.Tag = "nsqrt(,)";
            this.btn_nsqrt.Text = "nsqrt(,)";
            this.btn_nsqrt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_round
            // 
            this.btn_round.Name = "btn_round";
            this.btn_round.TabIndex = 12;
            this.btn_round.Tag = "round()";
            this.btn_round.Text = "round( )";
            this.btn_round.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_max
            // 
            this.btn_max.Name = "btn_max";
            this.btn_max.TabIndex = 12;
            this.btn_max.Tag = "max()";
            this.btn_max.Text = "max( )";
            this.btn_max.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_min
            // 
            this.btn_min.Name = "btn_min";
            this.btn_min.TabIndex = 12;
            this.btn_min.Tag = "min()";
            this.btn_min.Text = "min( )";
            this.btn_min.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_sqrt
            // 
            this.btn_sqrt.Name = "btn_sqrt";
            this.btn_sqrt.TabIndex = 8;
            this.btn_sqrt.Tag = "sqrt()";
            this.btn_sqrt.Text = "sqrt( )";
            this.btn_sqrt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_log
            // 
            this.btn_log.Name = "btn_log";
            this.btn_log.TabIndex = 9;
            this.btn_log.Tag = "log()";
            this.btn_log.Text = "log( )";
            this.btn_log.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_ln
            // 
            this.btn_ln.Name = "btn_ln";
            this.btn_ln.TabIndex = 10;
            this.btn_ln.Tag = "ln()";
            this.btn_ln.Text = "ln( )";
            this.btn_ln.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_exp
            // 
            this.btn_exp.Name = "btn_exp";
            this.btn_exp.TabIndex = 11;
            this.btn_exp.Tag = "exp()";
            this.btn_exp.Text = "exp( )";
            this.btn_exp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_calculate
            // 
            this.btn_calculate.Name = "btn_calculate";
            this.btn_calculate.TabIndex = 13;
            this.btn_calculate.Text = "添加";
            this.btn_calculate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_clear
            // 
            this.btn_clear.Name = "btn_clear";
            this.btn_clear.TabIndex = 14;
            this.btn_clear.Text = "清除";
            this.btn_clear.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_Ok
            // 
            this.btn_Ok.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.TabIndex = 12;
            this.btn_Ok.Text = "确定";
            this.btn_Ok.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.TabIndex = 12;
            this.btn_Cancel.Text = "取消";
            this.btn_Cancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btn_SaveAs
            // 
            this.btn_SaveAs.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btn_SaveAs.Name = "btn_SaveAs";
            this.btn_SaveAs.TabIndex = 12;
            this.btn_SaveAs.Text = "存为自定义指标";
            this.btn_SaveAs.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9.57F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "计算指标名称：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 9.57F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "表达式定义：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("微软雅黑", 9.57F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(83, 16);
            this.label3.TabIndex = 0;
            this.label3.Text = "现有指标：";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("微软雅黑", 9.57F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(83, 16);
            this.label4.TabIndex = 0;
            this.label4.Text = "指标表达式：";
            // 
            // IndicatorCalculatorUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btn_clear);
            this.Controls.Add(this.btn_exp);
            this.Controls.Add(this.btn_ln);
            this.Controls.Add(this.btn_calculate);
            this.Controls.Add(this.btn_brackets);
            this.Controls.Add(this.btn_divide);
            this.Controls.Add(this.btn_log);
            this.Controls.Add(this.btn_sqrt);
            this.Controls.Add(this.btn_nsqrt);
            this.Controls.Add(this.btn_abs);
            this.Controls.Add(this.btn_multiply);
            this.Controls.Add(this.btn_subtract);
            this.Controls.Add(this.btn_add);
            this.Controls.Add(this.txt_name);
            this.Controls.Add(this.btn_round);
            this.Controls.Add(this.btn_max);
            this.Controls.Add(this.btn_min);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_SaveAs);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Name = "IndicatorCalculatorUserControl";
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_237_237_237;
            this.Size = new System.Drawing.Size(874, 530);
            this.ResumeLayout(false);
        }
        #endregion

    }

}
