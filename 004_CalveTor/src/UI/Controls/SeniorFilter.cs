/*
 * Hosts an editable table of filter conditions, one row per item, with OK and Cancel buttons
 * beneath it. SeniorFilter is a thin wrapper that builds a SeniorFilterChart, forwards SetData,
 * mouse clicks and sizing to it, and re-raises its ButtonClick. The chart keeps a working copy of
 * the conditions in a dictionary keyed by item Name. Clicking the operation column opens a drop
 * menu of operations, and clicking the condition column overlays a TextBox or a
 * BetweenUserControl. A later click elsewhere, a wheel turn or a button press commits the editor's
 * value back into the dictionary and redraws the visible rows. Callers must call SetData before
 * editing and should read FilterItemDict after ButtonClick fires.
 */
using EmCore.Utils;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.FilterManager.FilterForm;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
namespace CalveTor.UI.Controls
{
    /// <summary>
    /// 筛选窗体
    /// </summary>
    public partial class SeniorFilter : CtrlCommon
    {
        /// <summary>
        /// Every public member of this wrapper delegates to this single chart.
        /// </summary>
        private SeniorFilterChart filterChart;

        public SeniorFilter()
        {
            this.InitializeComponent();
            this.IsInstanceCreated = true;
            // The control is created before the chart is built, because the chart's constructor
            // runs IniControl through this control's Invoke.
            this.CreateControl();
            //初始化筛选图表
            this.filterChart =new SeniorFilterChart(this);
            this.filterChart.ButtonClick += FilterChart_ButtonClick;
            this.ControlBases.Add(this.filterChart);
        }
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        public delegate void ButtonClickHandler(string id);
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        public event ButtonClickHandler ButtonClick;
        /// <summary>
        /// 传递信息到选项中
        /// </summary>
        /// <param name="id"></param>
        private void FilterChart_ButtonClick(string id)
        {
            // Passes the button id from the chart, "ok" or another value, through to this
            // control's subscribers.
            if (this.ButtonClick != null)
                this.ButtonClick(id);
        }
      
        /// <summary>
        /// 筛选项的字典
        /// </summary>
        public Dictionary<string, FilterItem> FilterItemDict
        {
            get
            {
                // This is the chart's working dictionary, not the one given to SetData; after a
                // cancel it is a new empty dictionary, so read it only after ButtonClick fires
                // instead of holding on to an earlier reference.
                return this.filterChart.FilterItemDict;
            }
        }

        /// <summary>
        /// 设置数据表数据
        /// </summary>
        /// <param name="itemList"></param>
        /// <param name="filterDict"></param>
        public void SetData(List<CalveTor.UI.Controls.BC.Item> itemList, Dictionary<string, FilterItem> filterDict)
        {
            this.filterChart.SetData(itemList, filterDict);
        }

        #region public function
        /// <summary>
        /// 设置弹出窗的显示
        /// </summary>
        /// <param name="location"></param>
        public void CloseControl(Point location)
        {
            // Commits and hides any open editor that the given point lies outside of.
            this.filterChart.CloseControl(location);
        }
        #endregion
        #region 重写属性
        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A press anywhere on the host control gives an open cell editor the chance to commit
            // and close.
            this.CloseControl(e.Location);
        }
        /// <summary>
        /// 重写尺寸改变方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The chart fills the whole host, and it lays out its table and button strip inside
            // that area.
            this.filterChart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);
            if (this.IsInstanceCreated)
                this.InvalidateAll();
        }
        /// <summary>
        /// 取消注册
        /// </summary>
        protected override void DoDispose()
        {
            // The event is cleared before base disposal and the chart reference is dropped after
            // it, so no handler fires while the control is being torn down.
            this.ButtonClick = null;
            base.DoDispose();
            this.filterChart = null;
        }
        #endregion
    }

    /// <summary>
    /// 筛选Chart
    /// </summary>
    public class SeniorFilterChart : ChartBase
    {
        /// <summary>
        /// 委托
        /// </summary>
        private delegate void IniControlDelegate();
        #region 成员
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="id"></param>
        public delegate void ButtonClickHandler(string id);
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        public event ButtonClickHandler ButtonClick;
        /// <summary>
        /// 数据表
        /// </summary>
        private TableChart tableChart;
        /// <summary>
        /// 数据集
        /// </summary>
        private List<CalveTor.UI.Module.Analysis.Table.GarmeRia> rowList;
        /// <summary>
        /// 填充第一行
        /// </summary>
        private int firstRowIndex;
        /// <summary>
        /// 填充的最后一行
        /// </summary>
        private int lastRowIndex;
        /// <summary>
        /// 按钮区域
        /// </summary>
        private ButtonControlExChart buttonControlEx;
        /// <summary>
        /// 行的id
        /// </summary>
        private List<CalveTor.UI.Controls.BC.Item> itemList;
        /// <summary>
        /// 操作的thoerList
        /// </summary>
        private Dictionary<string, FilterItem> filterItemDict;
        /// <summary>
        /// 操作菜单
        /// </summary>
        private DropContextMenu operateMenu;
        /// <summary>
        /// 筛选中的分割符
        /// </summary>
        private const string splitStr = "；";
        /// <summary>
        /// 当前行
        /// </summary>
        private int curRowIndex;
        /// <summary>
        /// 当前列
        /// </summary>
        private int curColumnIndex;
        /// <summary>
        /// 输入框
        /// </summary>
        private TextBox textBox = null;
        /// <summary>
        /// 大于，小于控件
        /// </summary>
        private BetweenUserControl emBeweenControl = null;
        #endregion
        /// <summary>
        /// Sets up the WinForms editors and the menu, then a five-column table and an OK and Cancel
        /// button strip. The event handlers rely on the column order: 0 row number, 1 code, 2 name,
        /// 3 operation, 4 condition.
        /// </summary>
        public SeniorFilterChart(Control pControl)
        {
            this.ParentControl = pControl;
            itemList = new List<CalveTor.UI.Controls.BC.Item>();
            filterItemDict = new Dictionary<string, FilterItem>();
            IniControlDelegate del = new IniControlDelegate(IniControl);
            // The TextBox and BetweenUserControl are real child controls of the parent, so they
            // are created through the parent's Invoke on its UI thread.
            this.ParentControl.Invoke(del);

            this.tableChart = new TableChart(pControl);
            this.tableChart.Property.IsHideParamter = true;
            this.tableChart.Property.IsDistinguishOddRow = true;
            this.tableChart.Property.IsDrawCellBorder = true;
            this.tableChart.Property.IsDrawBoder = true;
            this.tableChart.Property.IsAllowEditColumnWidth = true;
            this.tableChart.Property.IsHasNullDefaultValue = true;
            this.tableChart.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(20);
            this.tableChart.Style.TableBorderPen = PenManager.Pen_135_135_135;
            // Column 0 has width 0 and is not shown, but its text (row number plus one) is how
            // every handler maps a visible row back to an itemList index.
            CyviRa col = this.tableChart.AddColumn("序号", null, true, ColumnMode.NumberColumn, false, -1);
            col.Width = 0;
            col.ShowParam = false;
            // The code column is also zero width; it only carries item.Name in each row.
            col = this.tableChart.AddColumn("证券代码", null, false, ColumnMode.TextColumn, false, -1);
            col.ShowParam = false;
            col.Width = 0;
            col.DataType = DataType.STR;
            col.IndicatorId = -1;//防止此列关联其他列的参数名称规则
            col = this.tableChart.AddColumn("列名称", null, false, ColumnMode.TextColumn, false, -1);
            col.ShowParam = false;
            col.Width = DPIHelper.Instance.GetDPIValue(300);
            col.DataType = DataType.STR;
            // Column 3 is the combo-style operation column; a click there opens operateMenu in
            // TableChart_TableMouseDown.
            col = this.tableChart.AddColumn("筛选依据", null, false, ColumnMode.ComboxColumn, false, -1);
            col.ShowParam = false;
            col.Width = DPIHelper.Instance.GetDPIValue(100);
            col.DataType = DataType.STR;
            // Column 4 shows the condition and is the cell over which the text or range editor is
            // placed.
            col = this.tableChart.AddColumn("筛选条件", null, false, ColumnMode.TextColumn, false, -1);
            col.ShowParam = false;
            col.Width = DPIHelper.Instance.GetDPIValue(200);
            col.DataType = DataType.STR;
            this.Charts.Add(this.tableChart);
            // FillDataChanged supplies the visible row objects and window, which FillData depends
            // on to write cell text.
            this.tableChart.FillDataChanged += TableChart_FillDataChanged;
            this.tableChart.TableMouseDown += TableChart_TableMouseDown;
            this.tableChart.VscrollBarSizeChanged += TableChart_VscrollBarSizeChanged;
            this.tableChart.TableMouseWheel += TableChart_TableMouseWheel;
            // The OK and Cancel strip is drawn in the parent control and reports its result
            // through ButtonControlEx_ButtonClick.
            this.buttonControlEx = new ButtonControlExChart(this.ParentControl, ButtonControlExChart.ButtonType.OKANDCANCEL);
            this.buttonControlEx.ButtonClick += ButtonControlEx_ButtonClick;
            this.Charts.Add(this.buttonControlEx);

        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        private void IniControl()
        {
            //输入框
            textBox = new TextBox();
            textBox.Font = new Font("微软雅黑", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            textBox.AutoSize = false;
            textBox.Visible = false;
            textBox.Enabled = false;
            // Both editors start hidden and disabled, and CloseControl and SetShowControl switch
            // them on and off over the cells.
            if (!this.ParentControl.Controls.Contains(textBox))
                this.ParentControl.Controls.Add(textBox);
            //大于，小于控件
            emBeweenControl = new CalveTor.UI.Module.FilterManager.FilterForm.BetweenUserControl();
            emBeweenControl.Visible = false;
            emBeweenControl.Enabled = false;
            if (!this.ParentControl.Controls.Contains(emBeweenControl))
                this.ParentControl.Controls.Add(emBeweenControl);
            //下拉表格
            this.operateMenu = new DropContextMenu();
            this.operateMenu.IsDrawTopLine = true;
            this.operateMenu.IconBackground = BrushManager.Brush_222_222_222;
            this.operateMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            // Menu choices arrive here for the row recorded by the last table mouse-down.
            this.operateMenu.SelectedItemChanged += OperateMenu_SelectedItemChanged;
        }

        #region 下拉菜单和文本框操作

        /// <summary>
        /// 筛选项的字典
        /// </summary>
        public Dictionary<string, FilterItem> FilterItemDict
        {
            get
            {
                return filterItemDict;
            }
        }
        /// <summary>
        /// 设置数据表数据
        /// </summary>
        /// <param name="itemList"></param>
        /// <param name="filterDict"></param>
        public void SetData(List<CalveTor.UI.Controls.BC.Item> itemList, Dictionary<string, FilterItem> filterDict)
        {
            // The item list is kept by reference, while each FilterItem is copied so edits stay in
            // the working dictionary until the caller reads it back.
            this.itemList = itemList;
            filterItemDict = new Dictionary<string, FilterItem>();
            if (filterDict != null)
            {
                foreach (var key in filterDict.Keys)
                {
                    var v = filterDict[key];
                    // The copy keeps the caller's keys, so each entry stays bound to the item
                    // whose Name equals the key.
                    filterItemDict[key] = new FilterItem
                    {
                        EndValue = v.EndValue,
                        Id = v.Id,
                        IsBetween = v.IsBetween,
                        Operation = v.Operation,
                        OperationString = v.OperationString,
                        OperationValue = v.OperationValue,
                        StartValue = v.StartValue,
                        Text = v.Text
                    };
                }
            }
            if (this.itemList == null)
                this.itemList = new List<Item>();
            if (filterItemDict == null)
                filterItemDict = new Dictionary<string, FilterItem>();

            // Incoming "contain" and "notcontain" operations, matched in any letter case, become
            // the display labels 包含 and 不包含 for editing; the OK handler turns them back.
            foreach (string key in filterItemDict.Keys)
            {
                if (filterItemDict[key].Operation.ToLower() == "CONTAIN".ToLower())
                    filterItemDict[key].Operation = "包含";
                if (filterItemDict[key].Operation.ToLower() == "NOTCONTAIN".ToLower())
                    filterItemDict[key].Operation = "不包含";
            }

            List<string> codeList = new List<string>();
            foreach (var item in this.itemList)
            {
                codeList.Add(item.Name);
            }
            // One table row is requested per item, and the codes list gives the table each row's
            // code in item order.
            tableChart.CodeList = codeList;
            tableChart.RowCount = codeList.Count;
            this.FillData();
        }
        /// <summary>
        /// 填充数据
        /// </summary>
        private void FillData()
        {
            try
            {
                // The visible window is [firstRowIndex, lastRowIndex), and rowList[i] shows item
                // firstRowIndex + i; for example first 10 and last 25 fill 15 rows with items 10
                // to 24, whose column 0 reads "11" to "25".
                int count = this.lastRowIndex - this.firstRowIndex;
                int index = this.firstRowIndex;
                for (int i = 0; i < count; i++)
                {
                    // Stops at the end of the item list, so a window reaching past the last item
                    // leaves the remaining rows untouched.
                    if (index > itemList.Count - 1||index<0)
                    {
                        break;
                    }
                    Item item = itemList[index];
                    this.rowList[i].CellList[0].CellValue = (index + 1).ToString();
                    this.rowList[i].CellList[1].CellValue = item.Name;
                    this.rowList[i].CellList[2].CellValue = item.ItemText;
                    // Rows without a filter entry get empty operation and condition cells.
                    FilterItem filterItem = this.filterItemDict.ContainsKey(item.Name) ? this.filterItemDict[item.Name] : null;
                    if (filterItem == null)
                    {
                        this.rowList[i].CellList[3].CellValue = "";
                        this.rowList[i].CellList[4].CellValue = "";
                    }
                    else
                    {
                        this.rowList[i].CellList[3].CellValue = filterItem.OperationString;
                        string tempStr = filterItem.OperationValue;
                        if (filterItem.IsBetween)
                            tempStr = filterItem.StartValue + splitStr + filterItem.EndValue;
                        this.rowList[i].CellList[4].CellValue = tempStr;
                    }
                    index++;
                }
                this.tableChart.Refresh();
            }
            catch (Exception ex)
            {
                // Any failure is logged rather than thrown, so a bad row stops filling without
                // breaking the paint or event that called this.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 设置表格的列度
        /// </summary>
        /// <param name="width"></param>
        /// <param name="lastColWidth"></param>
        private void SetTableColumnWidth(int width, int lastColWidth)
        {
            // The last column absorbs the slack. With a scrollbar shown (width > 0) it loses the
            // scrollbar size plus 6, then grows back by any gap left. For example, with other
            // columns 400 wide, lastColWidth 200, scrollbar 17 and a table width of 600, it is set
            // to 177, the sum becomes 577 + 17 = 594, and it grows by 6 to 183.
            int count = tableChart.ColumnList.Count;
            //设置最后一列的长度
            tableChart.ColumnList[count - 1].Width = width > 0 ? lastColWidth - DPIHelper.Instance.ScrollBarSize - 6 : lastColWidth;
            int tempWidth = 0;
            for (int i = 0; i < tableChart.ColumnList.Count; i++)
            {
                tempWidth += tableChart.ColumnList[i].Width;
            }
            if (width > 0)
                tempWidth += DPIHelper.Instance.ScrollBarSize;
            if (tableChart.Width > tempWidth)
                tableChart.ColumnList[count - 1].Width += tableChart.Width - tempWidth;
        }
        /// <summary>
        /// 设置操作
        /// </summary>
        private void SetOperater(DataType indDataType, Point location,int colWidth)
        {
            // The item's data type picks which operation set the menu offers.
            MenuMode mmMode = FunctionHelper.GetMenuMode(indDataType);

            List<Item> itemList = CreateOperate(mmMode);
            // CreateOperate always adds the clear entry first, so itemList[0] exists; with an
            // ItemHeight of 24 the five string operations give 5 * 24 + 4 = 124.
            int menuHeight = itemList.Count * itemList[0].ItemHeight + 4;
            this.operateMenu.ItemList.Clear();
            this.operateMenu.MenuItemHeight = menuHeight;
            this.operateMenu.Size = new Size(colWidth, menuHeight);
            this.operateMenu.ItemList = itemList;
            // The menu opens at the given point, which the caller sets to the bottom-left of the
            // operation cell, at the column's width.
            if (this.operateMenu.ItemList != null && this.operateMenu.ItemList.Count > 0)
                this.operateMenu.Show(this.ParentControl, new Point(location.X, location.Y), "");
        }
        /// <summary>
        /// 设置显示控件
        /// </summary>
        /// <param name="indDataType"></param>
        /// <param name="rect"></param>
        /// <param name="filterItem"></param>
        private void SetShowControl(DataType indDataType, Rectangle rect, FilterItem filterItem)
        {
            // The editor follows the menu mode of the item's type, and types that map to none of
            // these three modes get no editor.
            MenuMode mmMode = FunctionHelper.GetMenuMode(indDataType);
            switch (mmMode)
            {
                case MenuMode.String:

                    // Text and date editors open only once an operation has been chosen, while the
                    // numeric case below opens without this check.
                    if (!string.IsNullOrEmpty(filterItem.Operation))
                    {
                        this.textBox.Visible = true;
                        this.textBox.Enabled = true;
                        this.textBox.Focus();
                        this.textBox.Width = 295;
                        this.textBox.Location = new Point(rect.Left, rect.Top);
                        this.textBox.Size = new Size(rect.Width, rect.Height);
                        // The editor starts with the stored value and the caret at its end, and
                        // CloseControl writes the edited text back.
                        this.textBox.Text = filterItem.OperationValue;
                        this.textBox.SelectionStart = this.textBox.TextLength;
                    }
                    break;
                case MenuMode.DateTime:
                    if (!string.IsNullOrEmpty(filterItem.Operation))
                    {
                        emBeweenControl.Location = new Point(rect.Left, rect.Top);
                        emBeweenControl.Size = new Size(rect.Width, rect.Height);
                        if (filterItem.IsBetween)
                            emBeweenControl.SetControlType(BetweenUserControl.ShowControlType.BeweenDateTime, filterItem.StartValue + splitStr + filterItem.EndValue);
                        else
                            emBeweenControl.SetControlType(BetweenUserControl.ShowControlType.DateTime, filterItem.OperationValue);
                        emBeweenControl.Visible = true;
                        emBeweenControl.Enabled = true;
                    }
                    break;
                case MenuMode.Numerical:
                    emBeweenControl.Location = new Point(rect.Left, rect.Top);
                    emBeweenControl.Size = new Size(rect.Width, rect.Height);
                    if (filterItem.IsBetween)
                        emBeweenControl.SetControlType(BetweenUserControl.ShowControlType.BeweenNumericUp, filterItem.StartValue + splitStr + filterItem.EndValue);
                    else
                        emBeweenControl.SetControlType(BetweenUserControl.ShowControlType.NumericUp, filterItem.OperationValue);
                    string temp = filterItem.Operation.ToLower().Trim();
                    // Operations named top or bottom, which can arrive through SetData, switch the
                    // numeric editor into its separate top/bottom setting.
                    emBeweenControl.SetNumericUpForTop(temp == "top" || temp == "bottom");
                    emBeweenControl.Visible = true;
                    emBeweenControl.Enabled = true;

                    break;
            }
        }
        /// <summary>
        /// 创建操作的列表
        /// </summary>
        /// <param name="mmMode"></param>
        /// <returns></returns>
        private List<CalveTor.UI.Controls.BC.Item> CreateOperate(MenuMode mmMode)
        {
            // The first entry, with an empty caption and the name "null", is the clear-condition
            // choice, and OperateMenu_SelectedItemChanged removes the row's filter when it is
            // picked.
            List<CalveTor.UI.Controls.BC.Item> itemList = new List<CalveTor.UI.Controls.BC.Item>();
            //清除条件
            itemList.Add(CreateItem("", "null"));
            switch (mmMode)
            {
                case MenuMode.String:
                    itemList.Add(CreateItem("等于", "="));
                    itemList.Add(CreateItem("不等于", "<>"));
                    // Item names are the stored operation codes ("contain", "notcontain"), while
                    // the captions become OperationString for display.
                    itemList.Add(CreateItem("包含", "CONTAIN".ToLower()));
                    itemList.Add(CreateItem("不包含", "NOTCONTAIN".ToLower()));
                    break;
                case MenuMode.Numerical:
                    itemList.Add(CreateItem("等于", "="));
                    itemList.Add(CreateItem("大于等于", ">="));
                    itemList.Add(CreateItem("小于等于", "<="));
                    // "beween" is the exact name OperateMenu_SelectedItemChanged compares against
                    // to set IsBetween.
                    itemList.Add(CreateItem("介于", "beween"));
                    itemList.Add(CreateItem("不等于", "<>"));
                    break;
                case MenuMode.DateTime:
                    itemList.Add(CreateItem("等于", "="));
                    itemList.Add(CreateItem("大于等于", ">="));
                    itemList.Add(CreateItem("小于等于", "<="));
                    itemList.Add(CreateItem("介于", "beween"));
                    break;
            }
            return itemList;
        }
        /// <summary>
        /// 创建Item
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private Item CreateItem(string caption, string name)
        {
            Item item = new Item();
            item.ItemText = caption;
            item.Name = name;
            item.Item_Type = Item.ItemType.Text;
            return item;
        }
        /// <summary>
        /// For each visible editor, a forced close hides it without saving. Otherwise it commits
        /// when the given point is outside the editor, judged by the editor's own coordinates. The
        /// commit writes into the filter of the row at curRowIndex and then refills the table.
        /// </summary>
        public void CloseControl(Point location, bool isForceClose = false)
        {
            try
            {
                bool isClose = false;
                if (this.textBox != null && this.textBox.Visible)
                {
                    if (isForceClose)
                    {
                        this.textBox.Visible = false;
                        this.textBox.Enabled = false;
                        isClose = true;
                    }
                    else
                    {
                        if (!(location.X >= this.textBox.Left && location.X <= this.textBox.Right && location.Y >= this.textBox.Top) || location.Y > this.textBox.Bottom)
                        {
                            // curRowIndex is a visible-row index; the item is recovered from
                            // column 0's row number, and the dictionary entry must already exist
                            // because the indexer is used directly.
                            if (this.curRowIndex >= 0 && this.curRowIndex < rowList.Count)
                            {
                                GarmeRia row = this.rowList[this.curRowIndex];
                                int rowIndex = int.Parse(row.CellList[0].CellValue) - 1;
                                CalveTor.UI.Controls.BC.Item item = this.itemList[rowIndex];
                                // Plain text replaces OperationValue and clears any range bounds,
                                // so a value typed as text never leaves stale between values.
                                filterItemDict[item.Name].OperationValue = textBox.Text;
                                filterItemDict[item.Name].StartValue = "";
                                filterItemDict[item.Name].EndValue = "";
                            }
                            this.textBox.Visible = false;
                            this.textBox.Enabled = false;
                            isClose = true;
                            this.textBox.Text = "";
                            this.FillData();
                        }
                    }
                }
                if (this.emBeweenControl != null && this.emBeweenControl.Visible)
                {
                    if (isForceClose)
                    {
                        this.emBeweenControl.Visible = false;
                        this.emBeweenControl.Enabled = false;
                        isClose = true;
                    }
                    else
                    {
                        if (!(location.X >= this.emBeweenControl.Left && location.X <= this.emBeweenControl.Right && location.Y >= this.emBeweenControl.Top) || location.Y > this.emBeweenControl.Bottom)
                        {
                            if (this.emBeweenControl.Visible)
                                this.emBeweenControl.HideTextBox();
                            this.emBeweenControl.Visible = false;
                            this.emBeweenControl.Enabled = false;
                            isClose = true;
                            if (this.curRowIndex >= 0 && this.curRowIndex < rowList.Count)
                            {
                                GarmeRia row = this.rowList[this.curRowIndex];
                                int rowIndex = int.Parse(row.CellList[0].CellValue) - 1;
                                CalveTor.UI.Controls.BC.Item item = this.itemList[rowIndex];
                                // All three values are cleared first, so if the editor returns an
                                // unexpected number of results the filter ends up empty.
                                FilterItem filterItem = filterItemDict[item.Name];
                                filterItem.OperationValue = "";
                                filterItem.StartValue = "";
                                filterItem.EndValue = "";
                                List<object> tempList = this.emBeweenControl.Result;
                                if (item.DataType == DataType.Date)
                                {
                                    if (filterItem.IsBetween && tempList.Count == 2)
                                    {
                                        // Date results are stored as yyyy-MM-dd text; a between
                                        // filter needs exactly two results, and a single-value
                                        // filter needs exactly one.
                                        filterItem.StartValue = Convert.ToDateTime(tempList[0]).ToString("yyyy-MM-dd");
                                        filterItem.EndValue =Convert.ToDateTime(tempList[1]).ToString("yyyy-MM-dd");
                                    }
                                    else
                                    {
                                        if (tempList.Count == 1)
                                        {
                                            DateTime result = Convert.ToDateTime(tempList[0].ToString());
                                            filterItem.OperationValue = result.ToString("yyyy-MM-dd");
                                        }
                                    }
                                }
                                else
                                {
                                    if (filterItem.IsBetween && tempList.Count == 2)
                                    {
                                        // A range with both ends null is stored as empty bounds,
                                        // which FillData shows as just the separator.
                                        if (tempList[0] == null && tempList[1] == null)
                                        {
                                            filterItem.StartValue = "";
                                            filterItem.EndValue = "";
                                        }
                                        else
                                            {
                                            // Numbers are stored with the N4 format, which adds
                                            // group separators and four decimals, so 1234.5
                                            // becomes "1,234.5000" under a culture that groups
                                            // with commas.
                                            filterItem.StartValue =Convert.ToDouble( tempList[0]).ToString("N4");
                                            filterItem.EndValue =Convert.ToDouble( tempList[1]).ToString("N4");
                                        }
                                    }
                                    else
                                    {
                                        if (tempList.Count == 1)
                                        {
                                            filterItem.OperationValue =Convert.ToDouble(tempList[0]).ToString("N4");
                                        }
                                    }
                                }
                                this.FillData();
                            }
                        }
                    }
                }
                // Focus and repaint happen only when an editor was actually hidden.
                if (!isClose)
                    return;
                this.ParentControl.Focus();
                this.InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion


        #region 事件
        /// <summary>
        /// 操作菜单选择改变
        /// </summary>
        /// <param name="item"></param>
        private void OperateMenu_SelectedItemChanged(CalveTor.UI.Controls.BC.Item item)
        {
            try
            {
                // The row comes from the last table mouse-down; an index outside rowList throws
                // and is caught and logged below.
                GarmeRia row = this.rowList[this.curRowIndex];
                int rowIndex = int.Parse(row.CellList[0].CellValue) - 1;
                CalveTor.UI.Controls.BC.Item dic = this.itemList[rowIndex];
                if (item.Name == "null")
                {
                    if (this.filterItemDict.ContainsKey(dic.Name))
                        this.filterItemDict.Remove(dic.Name);
                }
                else
                {
                    bool isBetween = item.Name == "beween";
                    if (!this.filterItemDict.ContainsKey(dic.Name))
                    {
                        // A new entry gets only its Id, and changing the operation of an existing
                        // entry keeps its earlier values.
                        this.filterItemDict[dic.Name] = new FilterItem { Id = dic.Name };
                    }
                    this.filterItemDict[dic.Name].Operation = item.Name;
                    this.filterItemDict[dic.Name].OperationString = item.ItemText;
                    this.filterItemDict[dic.Name].IsBetween = isBetween;
                    // Choosing an operation from the column 3 menu opens the matching editor over
                    // column 4 of the same row at once.
                    if (this.curColumnIndex == 3)
                    {
                        if (this.filterItemDict.ContainsKey(dic.Name))
                            SetShowControl(dic.DataType, row.CellList[4].TextRect, filterItemDict[dic.Name]);
                    }
                }
                this.FillData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// 右侧滚动条尺寸改变
        /// </summary>
        /// <param name="width"></param>
        private void TableChart_VscrollBarSizeChanged(int width)
        {
            // Sums every column except the last, and the last column then gets whatever client
            // width is left.
            int tempWidth = 0;
            for (int i = 0; i < tableChart.ColumnList.Count - 1; i++)
            {
                CyviRa col = tableChart.ColumnList[i];
                tempWidth += col.Width;
            }
            this.SetTableColumnWidth(width, tableChart.ClientRectangle.Width - tempWidth);
        }
        /// <summary>
        /// 表格鼠标按下事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="code"></param>
        private void TableChart_TableMouseDown(MouseEventArgs e,int colIndex,int rowIndex,string code,bool isTriggerSequce)
        {
            // An editor left open in another cell is closed before curRowIndex changes, so its
            // value is committed to the row it was opened on.
            if (curColumnIndex != colIndex || curRowIndex != rowIndex)
            {
                if ((this.textBox != null && this.textBox.Visible) || (this.emBeweenControl != null && this.emBeweenControl.Visible))
                    CloseControl(e.Location, false);
            }
            curColumnIndex = colIndex;
            curRowIndex = rowIndex;
            // rowIndex is relative to the visible rows that rowList holds, not an index into
            // itemList.
            if (rowList == null || rowList.Count == 0) return;
            if (curRowIndex > rowList.Count - 1 || curRowIndex < 0)
                return;
            GarmeRia row = rowList[curRowIndex];
            CyviRa curCol = tableChart.ColumnList[curColumnIndex];
            Rectangle rect = row.CellList[curColumnIndex].TextRect;
            Rectangle rect2 = row.CellList[curColumnIndex].TextRect;
            // Only a press inside the cell's text area opens a menu or editor.
            if (!rect2.Contains(e.Location))
                return;
            // Column 0 holds the item number plus one, which maps the visible row back to
            // itemList.
            int rowIndex1 = int.Parse(row.CellList[0].CellValue) - 1;
            Item dic = itemList[rowIndex1];
            switch (colIndex)
            {
                case 3:
                    Rectangle comRect = rowList[curRowIndex].CellList[curColumnIndex].TextRect;
                    this.SetOperater(dic.DataType, new Point(comRect.Left, comRect.Bottom), curCol.Width);
                    break;
                case 4:
                    CalveTor.UI.Controls.BC.Item dic1 = itemList[rowIndex1];
                    Rectangle txtRect = rowList[curRowIndex].CellList[curColumnIndex].TextRect;
                    // The condition cell can be edited only after an operation has created a
                    // filter entry for the item.
                    if (filterItemDict.ContainsKey(dic1.Name))
                        this.SetShowControl(dic.DataType, txtRect, filterItemDict[dic1.Name]);
                    break;
            }
        }
        /// <summary>
        /// 表格鼠标滚动条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableChart_TableMouseWheel(object sender, EventArgs e)
        {
            // A wheel turn uses point (0,0), so an open editor commits and closes unless that
            // point lies inside it.
            this.CloseControl(new Point());
        }
        /// <summary>
        /// 填充数据改变
        /// </summary>
        /// <param name="rowList"></param>
        /// <param name="firstRowIndex"></param>
        /// <param name="lastRowIndex"></param>
        /// <param name="firstFrozenColumnIndex"></param>
        /// <param name="lastFrozenColumnIndex"></param>
        /// <param name="firstColumnIndex"></param>
        /// <param name="lastColumnIndex"></param>
        private void TableChart_FillDataChanged(List<CalveTor.UI.Module.Analysis.Table.GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex,uint chartId, bool isScrollBar)
        {
            // The table owns these row objects; storing the window here lets later edits call
            // FillData without waiting for the table.
            this.rowList = rowList;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
            FillData();
        }
        #endregion
        /// <summary>
        /// Paint
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // The gray fill is drawn over the whole client area after the base background.
            graphics.FillRectangle(BrushManager.Brush_235_235_235, this.ClientRectangle);
        }
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="id"></param>
        private void ButtonControlEx_ButtonClick(string id)
        {
            // Any pending editor value is committed first, so text still being typed is kept when
            // OK is pressed.
            this.CloseControl(new Point(0, 0), false);
            switch (id)
            {
                case "ok":
                    foreach (string item in filterItemDict.Keys)
                    {
                        // The display labels set by SetData are turned back into the "contain" and
                        // "notcontain" codes that callers expect.
                        if (this.filterItemDict[item].Operation == "包含")
                            this.filterItemDict[item].Operation = "CONTAIN".ToLower();
                        if (this.filterItemDict[item].Operation == "不包含")
                            this.filterItemDict[item].Operation = "NOTCONTAIN".ToLower();
                    }
                    break;
                default:
                    // Any id other than "ok" discards every edit by replacing the working
                    // dictionary with an empty one.
                    filterItemDict = new Dictionary<string, FilterItem>();
                    break;
            }
            if (this.ButtonClick != null)
                this.ButtonClick(id);
        }
        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            // A press on the chart outside an open editor commits and closes that editor.
            this.CloseControl(e.Location);

        }
        /// <summary>
        /// 尺寸改变事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            int offset= DPIHelper.Instance.GetDPIValue(10);
            int height = DPIHelper.Instance.GetDPIValue(34);
            // The table is inset by the scaled margin on every side and leaves the scaled height
            // of 34 at the bottom; for example, with margin 10 and a 500 by 400 chart it is (10,
            // 10, 480, 346).
            this.tableChart.ClientRectangle = new Rectangle(offset, offset, this.Width - offset * 2, this.Height - offset * 2 - height);
            // The button strip spans the chart width less a scaled 2 pixels and sits in the bottom
            // band that the table leaves free.
            this.buttonControlEx.ClientRectangle = new Rectangle(this.Left + 1, this.Bottom - height, this.Width - DPIHelper.Instance.GetDPIValue(2), height);
        }
        public override void Dispose()
        {
            try
            {
                // The event is cleared before base disposal; then the chart references are dropped
                // and the menu and the two editors from IniControl are disposed, and any exception
                // is swallowed.
                this.ButtonClick = null;
                base.Dispose();
                this.buttonControlEx = null;
                this.tableChart = null;
                if (operateMenu != null)
                {
                    operateMenu.Dispose();
                    operateMenu = null;
                }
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
            }
            catch 
            {
            }
        }
    }
    /// <summary>
    /// 筛选项
    /// </summary>
    public class FilterItem
    {
        /// <summary>
        /// 代码
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 筛选依据
        /// </summary>
        public string Operation { get; set; }
        /// <summary>
        /// 筛选依据名称
        /// </summary>
        public string OperationString { get; set; }
        /// <summary>
        /// 条件
        /// </summary>
        public string OperationValue { get; set; }
        /// <summary>
        /// 是否是between
        /// </summary>
        public bool IsBetween { get; set; }
        /// <summary>
        /// 起始
        /// </summary>
        public string StartValue;
        /// <summary>
        /// 终止
        /// </summary>
        public string EndValue { get; set; }
    }
}
