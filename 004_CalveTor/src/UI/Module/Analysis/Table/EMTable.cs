/*
 * Keeps the model behind a grid: an ordered list of columns, a list of rows whose cell lists line
 * up with the columns, and the selection state for rows, columns and one cell. The add, insert and
 * delete column methods change Columns and every row's CellList together, so cell i of a row
 * belongs to Columns[i]; SwapColumn reorders Columns alone. Column sizing runs from SetColumn
 * through SetColumnWidth, which measures the header and parameter text, to SetColumnHeaderHeight,
 * which raises MovingColumnMaxHeight. Row selection is shared with GarmeRia, whose Selected setter
 * maintains RowCollection. Column selection follows the Ctrl and Shift keys, and right clicks on a
 * column menu are passed on through MouseButtonRightEvent.
 */
namespace CalveTor.UI.Module.Analysis.Table
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using EmCore.Utils;
    using CalveTor.Data.Define;
    using CalveTor.Global;
    using CalveTor.UI.Base;

    /// <summary>
    ///     定义表格数据对象
    /// </summary>
    public class EMTable : IDisposable
    {
        /// <summary>
        /// Carries the click location and column index from a column menu's right-click event,
        /// which ColMenu_MouseButtonRightEvent relays to this table's subscribers.
        /// </summary>
        public delegate void MouseButtonRightHandler(Point location, int colIndex);

        //鼠标右击事件
        public event MouseButtonRightHandler MouseButtonRightEvent;

        /// <summary>
        /// Set by the constructor to the DPI-scaled value of 20.
        /// </summary>
        public int RowHeight;
        public List<int> SelectLevelList = new List<int>();

        /// <summary>
        ///     滚动条选中的行数
        /// </summary>
        public int SelectRowNumber { get; set; }

        /// <summary>
        ///     选中的行
        /// </summary>
        private GarmeRia selectedRow;
        public GarmeRia SelectedRow
        {
            get { return selectedRow; }
            set
            {
                // Assigning the current row again only sets its flag back to selected, which
                // through GarmeRia.Selected also puts it back into RowCollection if something had
                // cleared it.
                if (selectedRow == value)
                {
                    if (selectedRow != null)
                        if (selectedRow.Selected == false)
                            selectedRow.Selected = true;
                }
                else
                {
                    // Clearing the old row's Selected flag also removes it from RowCollection,
                    // through the GarmeRia.Selected setter.
                    if (selectedRow != null) selectedRow.Selected = false;
                    // A null value clears the selection but leaves SelectRowNumber at the number
                    // of the last selected row.
                    if (value != null)
                    {
                        value.Selected = true;
                        SelectRowNumber = value.RowNumber;
                    }
                    selectedRow = value;
                }
            }
        }

        /// <summary>
        ///    选中的列
        /// </summary>
        private CyviRa selectedColumn;
        /// <summary>
        /// The setter reads Control.ModifierKeys at the moment of assignment, so the result depends
        /// on which keys are held while the caller assigns.
        /// </summary>
        public CyviRa SelectedColumn
        {
            get { return selectedColumn; }
            set
            {
                // Assigning the current column again ignores the modifier keys. It only selects
                // the column again and puts it back into the selected-column list if it had
                // dropped out.
                if (selectedColumn == value) //ctrl多选
                {
                    if (value != null && false == selectedColumn.Selected)
                    {
                        selectedColumn.Selected = true;
                        if (false == columnCollection.Contains(selectedColumn))
                            columnCollection.Add(selectedColumn);  //保存选择列进列置顶行不支列没选中的问题
                    }
                }
                else
                {
                    // The switch compares the exact modifier value, so Ctrl+Shift together matches
                    // neither case and falls to the default branch, which clears the existing
                    // selection.
                    switch (Control.ModifierKeys)
                    {
                        // Ctrl adds the column to the selection and leaves every column already
                        // selected as it is.
                        case Keys.Control:
                            if (value != null)
                            {
                                value.Selected = true;
                                if (false == columnCollection.Contains(value))
                                    columnCollection.Add(value);

                                if (value.ColMenu != null)
                                    value.ColMenu.IsColumnSelected = true;
                            }
                            break;
                        // Shift selects every column between the previously selected column and
                        // the new one, both ends included, without clearing earlier selections.
                        // For example, a previous column at index 2 and a new one at 5 select 2
                        // through 5. Reversing the clicks swaps the bounds and gives the same
                        // range. With no previous column, or one that is no longer found (-1),
                        // only the new column is selected.
                        case Keys.Shift:
                            //连续选择列
                            if (value != null)
                            {
                                var index = selectedColumn != null ? GetColumnIndex(selectedColumn.ColumnNumber) : -1;
                                var currentIndex = GetColumnIndex(value.ColumnNumber);
                                if (index < 0) index = currentIndex;
                                var belowIndex = index;
                                var upIndex = currentIndex;

                                if (index > currentIndex)
                                {
                                    belowIndex = currentIndex;
                                    upIndex = index;
                                }
                                for (var i = belowIndex; i <= upIndex; i++)
                                {
                                    var col = columns[i];
                                    col.Selected = true;
                                    if (false == columnCollection.Contains(col))
                                        columnCollection.Add(col);

                                    if (col.ColMenu != null)
                                        col.ColMenu.IsColumnSelected = true;
                                }
                            }
                            break;
                        // Without modifiers, every selected column is deselected and its menu flag
                        // cleared, and then the new column becomes the only selection.
                        default:
                            //清空选中列列表(自定义集合)
                            for (var i = 0; i < columnCollection.Count; i++)
                            {
                                columnCollection[i].Selected = false;
                                if (columnCollection[i].ColMenu != null)
                                    columnCollection[i].ColMenu.IsColumnSelected = false;
                                // Removing at i and then stepping i back keeps the loop at index 0
                                // until the list is empty. Each entry is deselected before it is
                                // removed.
                                columnCollection.RemoveAt(i);
                                i--;
                            }

                            if (value != null)
                            {
                                value.Selected = true;
                                if (false == columnCollection.Contains(value))
                                    columnCollection.Add(value);

                                if (value.ColMenu != null)
                                    value.ColMenu.IsColumnSelected = true;
                            }
                            break;
                    }

                    // Header brushes are recomputed only after the Selected flags above have
                    // changed, so GetColBackSolidBrush sees the new state of both the old column
                    // and the new one.
                    if (selectedColumn != null)
                        selectedColumn.ColMenu.BackSolidBrush = GetColBackSolidBrush(selectedColumn);

                    // The last assigned column becomes the anchor that the next Shift selection
                    // measures its range from.
                    selectedColumn = value;

                    if (selectedColumn != null)
                        selectedColumn.ColMenu.BackSolidBrush = GetColBackSolidBrush(selectedColumn);
                }
            }
        }

        /// <summary>
        ///     表名
        /// </summary>
        private string tableName;
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        ///     列集合
        /// </summary>
        private List<CyviRa> columns;
        /// <summary>
        /// The getter creates an empty list on first read, so it never returns null. Assigning null
        /// resets it to that lazy state.
        /// </summary>
        public List<CyviRa> Columns
        {
            get { return columns ?? (columns = new List<CyviRa>()); }
            set { columns = value; }
        }

        /// <summary>
        ///     选中的单元格
        /// </summary>
        private EllaDex selectedCell;
        public EllaDex SelectedCell
        {
            get { return selectedCell; }
            set
            {
                // Assigning the same cell again clears its flag and then sets it again, so it ends
                // up selected.
                if (selectedCell != null) selectedCell.IsSelected = false;
                if (value != null)
                {
                    value.IsSelected = true;
                }
                selectedCell = value;
            }
        }

        /// <summary>
        ///     最后选中的单元格
        /// </summary>
        private EllaDex lastSelectedCell;
        public EllaDex LastSelectedCell
        {
            get { return lastSelectedCell; }
            set { lastSelectedCell = value; }
        }

        /// <summary>
        ///     行集合
        /// </summary>
        private List<GarmeRia> rows;
        public List<GarmeRia> Rows
        {
            get { return rows ?? (rows = new List<GarmeRia>()); }
            set { rows = value; }
        }

        /// <summary>
        ///     是否多选
        /// </summary>
        private bool multiSelect;
        public bool MultiSelect
        {
            get { return multiSelect; }
            set { multiSelect = value; }
        }

        /// <summary>
        ///     选中行集合
        /// </summary>
        private List<GarmeRia> rowCollection;
        /// <summary>
        /// Filled and emptied by the GarmeRia.Selected setter. Assigning null stores an empty list,
        /// so the getter never returns null.
        /// </summary>
        public List<GarmeRia> RowCollection
        {
            get { return rowCollection ?? (rowCollection = new List<GarmeRia>()); }
            set { rowCollection = value ?? new List<GarmeRia>(); }
        }

        /// <summary>
        ///  选中列集合
        /// </summary>
        private List<CyviRa> columnCollection;

        /// <summary>
        ///     选中列
        /// </summary>
        public List<CyviRa> ColumnCollection
        {
            // Filled by the SelectedColumn setter. Assigning null stores an empty list.
            get { return columnCollection ?? (columnCollection = new List<CyviRa>()); }
            set { columnCollection = value ?? new List<CyviRa>(); }
        }

        /// <summary>
        ///   是否数据源
        /// </summary>
        private bool isDataFilter;
        public bool IsDataFilter
        {
            get { return isDataFilter; }
            set { isDataFilter = value; }
        }
        /// <summary>
        /// Header height for a column without parameters, and the initial MergeColumnHeight.
        /// </summary>
        public const int MovingColumnMinHeight = 63; //两列参数表格的高度

        //最大参数表格的高度
        public int MovingColumnMaxHeight { get; set; }

        //首次打开数据表格的拖动高度
        private int tempColumnHeight;

        /// <summary>
        ///     首次打开数据表格的拖动高度
        /// </summary>
        public int TempColumnHeight
        {
            get { return tempColumnHeight; }
            set { tempColumnHeight = value; }
        }

        /// <summary>
        /// Starts at ColumnRowMinHeight (21). SetColumn uses it as the height of one parameter row
        /// when capping TempColumnHeight, and SetColumnWidth adds it to the width of a column that
        /// has no parameters.
        /// </summary>
        private int hideParamterColHeight; // 参数的最小列高度

        /// <summary>
        ///  参数的最小列高度
        /// </summary>
        public int HideParamterColHeight
        {
            get { return hideParamterColHeight; }
            set { hideParamterColHeight = value; }
        }
        public const int ColumnRowMinHeight = 21; // 列最小高度

        //是否隐藏表格参数
        public bool IsHideParamter { get; set; }

        //是否用户拖动列头部高度
        public bool IsUserMovedColumnHeight { get; set; }

        //设置是否所有行都被选中
        public bool IsSelectedAll
        {
            get
            {
                // Compares counts only. That works because GarmeRia.Selected never adds the same
                // row twice. With no rows the result is false.
                return rowCollection != null && rows != null && rows.Count > 0 && rowCollection.Count == rows.Count;
            }
        }

        //是否允许用户移动列（预留字段）
        private bool allowUserMovingColumn =true;
        public bool AllowUserMovingColumn
        {
            get { return allowUserMovingColumn; }
            set { allowUserMovingColumn = value; }
        }

        //是否存在无数据填充值
        private bool isHasNullDefaultValue =true;
        public bool IsHasNullDefaultValue
        {
            get { return isHasNullDefaultValue; }
            set { isHasNullDefaultValue = value; }
        }

        //是否显示表格列展开（预留字段）
        private bool allowShowExpandMenu= true;
        public bool AllowShowExpandMenu
        {
            get { return allowShowExpandMenu; }
            set { allowShowExpandMenu = value; }
        }

        /// <summary>
        ///     是否禁用滚动条
        /// </summary>
        public bool IsForbiddenHScrollBar { get; set; }

        /// <summary>
        ///     禁用垂直滚动条
        /// </summary>
        public bool IsForbiddenVScrollBar { get; set; }

        /// <summary>
        ///    表格样式
        /// </summary>
        private TableStyle emTableStyle;
        public TableStyle EmTableStyle
        {
            // Created on first read when none has been assigned.
            get { return emTableStyle ?? (emTableStyle = new TableStyle()); }
            set { emTableStyle = value; }
        }

        /// <summary>
        ///   是否显示表格列操作菜单
        /// </summary>
        private bool allowShowColMenu= true;
        public bool AllowShowColMenu
        {
            get { return allowShowExpandMenu; }
            set { allowShowExpandMenu = value; }
        }

        //是否显示表格选中列（预留字段）
        private bool allowSelectedColumn;
        public bool AllowSelectedColumn
        {
            get { return allowSelectedColumn; }
            set { allowSelectedColumn = value; }
        }

        //是否绘制边框（预留字段）
        public bool IsDrawBoder { get; set; }

        //是否禁止显示列操作菜单
        public bool IsForbiddenColMenu { get; set; }

        //是否支持部分列设置托展
        public bool IsExpand { get; set; }

        //是否显示checkbox
        public bool ShowCheckbox { get; set; }

        private string filterExpress;
        public string FilterExparess
        {
            // A null value is stored as an empty string, so the property never returns null.
            get { return filterExpress ?? (filterExpress = ""); }
            set
            {
                if (value == null)
                    value = "";
                filterExpress = value;
            }
        }

        //是否有冻结列
        public bool IsHasFrozenLine { get; set; }

        //表格绘制方式（是否绘制参数名称）
        public bool IsShowParamName { get; set; }

        //标签属性（用于区分普通数据表格和地域筛选表格）
        public object Tag { get; set; }

        //是否绘制边框
        public bool IsDrawCellBorder { get; set; }

        //是否区分奇数行数据（地域筛选表格数据行样式）
        public bool IsDistinguishOddRow { get; set; }

        public int MergeColumnHeight
        {
            get { return mergeColumnHeight; }
            set
            {
                // Setting the same height again returns early. Otherwise every merge column keeps
                // its position and width and takes the new height.
                if (mergeColumnHeight == value)
                    return;
                mergeColumnHeight = value;
                // The constructor sets this height before MergeColumnList exists, so this null
                // check lets that first assignment only store the value.
                if (MergeColumnList != null)
                {
                    foreach (var item in MergeColumnList)
                    {
                        item.Rect = new Rectangle(item.Rect.Left, item.Rect.Top, item.Rect.Width, mergeColumnHeight);
                    }
                }
            }
        }

        /// <summary>
        ///  股票价格、日期列字体是否加粗
        /// </summary>
        public bool IsBlockTreeColumnBold { get; set; }

        public FontHelper.Anthor BlockTreeColumnFontAnthor { get; set; }

        #region 栏目组

        public bool ColumnHeaderVisible { get; set; }
        public bool IsMultiHeader { get; set; }

        public List<MergeColumn> MergeColumnList { get; set; }
        private int mergeColumnHeight;


        #endregion
        #region 构造和销毁

        public EMTable()
        {
            // DPI-scaled so that rows keep their proportions on high-DPI displays.
            RowHeight = DPIHelper.Instance.GetDPIValue(20);
            IsMultiHeader = false;
            hideParamterColHeight = ColumnRowMinHeight;
            allowSelectedColumn = true;
            IsDrawCellBorder = true;
            IsDistinguishOddRow = true;

            ColumnHeaderVisible = true;
            // MergeColumnList is still null at this point, so the setter stores 63 without
            // touching any merge column.
            MergeColumnHeight = MovingColumnMinHeight;
            if (MergeColumnList == null)
                MergeColumnList = new List<MergeColumn>();
            if (columnCollection == null)
                columnCollection = new List<CyviRa>();
        }
        #endregion

        #region 公用函数
        /// <summary>
        /// 设置列的宽度、高度
        /// </summary>
        /// <param name="column"></param>
        private void SetColumn(CyviRa column, bool IsCalculateIndicator)
        {
            // Fixed widths are used for number (40), button and checkbox columns, the last two
            // being their icon width plus 20, and for block tree columns (200). Combobox columns
            // keep their current width. Text and tree columns are measured through the public
            // overload, with isSelected set to false.
            switch (column.ColumnType)
            {
                //序号列
                case ColumnMode.NumberColumn:
                    column.Width = 40;
                    break;
                //按钮列
                case ColumnMode.ButtonColumn:
                    column.Width = ImageIconManager.Details_Normal_Image.Width + 20;
                    break;
                //复选列
                case ColumnMode.CheckBoxColumn:
                    column.Width = ImageIconManager.Check_Click_Image.Width + 20;
                    break;
                case ColumnMode.ComboxColumn:
                    break;
                //文本列
                case ColumnMode.TextColumn:
                //树型列
                case ColumnMode.TreeColumn:
                    SetColumn(column, false, IsCalculateIndicator);
                    break;
                //股票组合指数表列数据
                case ColumnMode.BlockTreeColumn:
                    column.Width = 200;
                    break;
            }
        }

        /// <summary>
        /// 创建新行
        /// </summary>
        /// <returns></returns>
        public GarmeRia NewRow()
        {
            // The new row is built but not added to Rows; the caller must add it.
            if (rows == null)
                rows = new List<GarmeRia>();

            var row = new GarmeRia { Table = this };
            for (var i = 0; i < columns.Count; i++)
            {
                // RowNumber was already assigned by the GarmeRia constructor, so each cell can copy
                // it here. Cells are created in column order, so cell index i matches Columns[i].
                var cell = new EllaDex
                {
                    ColumnNumber = columns[i].ColumnNumber,
                    RowNumber = row.RowNumber
                };
                // The serial number assumes the row will be appended after the existing rows. With
                // three rows already present, this cell reads "4".
                if (columns[i].ColumnType == ColumnMode.NumberColumn)
                    cell.CellValue = (rows.Count + 1).ToString();
                row.CellList.Add(cell);
            }
            return row;
        }

        /// <summary>
        /// 增加列
        /// </summary>
        /// <param name="indicatorId">指标ID</param>
        /// <param name="indicatorName">指标名(列名)</param>
        /// <param name="paramContext">指标参数集合</param>
        /// <param name="isFrozen">是否冻结</param>
        /// <param name="cMode"></param>
        /// <returns></returns>
        public CyviRa AddColumn(int indicatorId, string indicatorName, List<string> paramContext = null, bool isFrozen = false,ColumnMode cMode=ColumnMode.TextColumn,bool IsCalculateIndicator=false)
        {
            if (columns == null) columns = new List<CyviRa>();

            var col = new CyviRa
            {
                Visible = true,
                Frozen = isFrozen,
                ShowParam = true,
                ColumnType = cMode,
                IndicatorId = indicatorId,
                Header = indicatorName,
                ParamContext = paramContext,
            };
            // Subscribing here lets a right click on this column's menu reach
            // MouseButtonRightEvent.
            col.ColMenu.MouseButtonRightEvent += ColMenu_MouseButtonRightEvent;
            SetColumn(col, IsCalculateIndicator);

            columns.Add(col);
            if (rows == null) rows = new List<GarmeRia>();
            // Every existing row gets an empty cell at the end, which keeps cell positions matched
            // to the new column's position.
            for (var i = 0; i < rows.Count; i++)
            {
                var cell = new EllaDex
                {
                    ColumnNumber = col.ColumnNumber,
                    RowNumber = rows[i].RowNumber
                };
                rows[i].CellList.Add(cell);
            }
            return col;
        }

        /// <summary>
        /// 插入列
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="isShowParam"></param>
        /// <returns></returns>
        public CyviRa AddColumn(IndicatorEntity indicator, bool isShowParam = true)
        {
            // Passes 0 as the anchor column. The column is placed by position only when
            // indicator.IsInsertIndicator is set; otherwise it is appended.
            return InsertColumn(indicator, 0, isShowParam);
        }

        /// <summary>
        /// 插入列
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        public CyviRa AddColumn(string header)
        {
            if (columns == null) columns = new List<CyviRa>();

            var col = new CyviRa
            {
                Visible = true,
                Frozen = false,
                ShowParam = true,
                ColumnType = ColumnMode.TextColumn,
                IndicatorId = 0,
                Header = header,
            };
            // This overload does not subscribe to the column menu's right-click event, so these
            // columns never raise MouseButtonRightEvent.
            SetColumn(col, false);

            columns.Add(col);
            if (rows == null) rows = new List<GarmeRia>();
            for (var i = 0; i < rows.Count; i++)
            {
                var cell = new EllaDex
                {
                    ColumnNumber = col.ColumnNumber,
                    RowNumber = rows[i].RowNumber
                };
                rows[i].CellList.Add(cell);
            }
            return col;
        }

        /// <summary>
        /// 增加列
        /// </summary>
        /// <param name="indicator">数据指标实体</param>
        /// <param name="selectedColNum">选中展示列ColumnNumber</param>
        /// <param name="isShowParam">是否展示参数</param>
        /// <returns></returns>
        public CyviRa InsertColumn(IndicatorEntity indicator, int selectedColNum, bool isShowParam = true)
        {
            if (columns == null) columns = new List<CyviRa>();

            var col = new CyviRa
            {
                Visible = true,
                Frozen = false,
                ShowParam = true,
                ColumnType = ColumnMode.TextColumn,
                IndicatorId = indicator.CustomerId,
                Header = indicator.CategoryName,
            };
            if (isShowParam)
                col.ParamContext = GetParamList(indicator);
            col.ColMenu.MouseButtonRightEvent += ColMenu_MouseButtonRightEvent;
            // Calculated indicators get their width only; SetColumn returns before it sets header
            // height or TempColumnHeight.
            SetColumn(col, (indicator.CustomIndicator != null && indicator.CustomIndicator.IsCalculateIndicator));

            var insertIndex = 0;
            var isInSertLast = false;

            // With IsInsertIndicator set, the new column goes right after the column whose
            // ColumnNumber is selectedColNum, but only when that column's index is strictly
            // between 0 and Count-1. For example, with 5 columns and the anchor at index 2, the
            // new column lands at index 3. Any other index, including -1 for a missing anchor,
            // appends it.
            if (indicator.IsInsertIndicator)
            {
                insertIndex = GetColumnIndex(selectedColNum);
                if (insertIndex < (columns.Count - 1) && insertIndex > 0)
                    columns.Insert(insertIndex + 1, col);
                else
                {
                    isInSertLast = true;
                    columns.Add(col);
                }
            }
            else
                columns.Add(col);

            if (rows == null) rows = new List<GarmeRia>();
            for (var i = 0; i < rows.Count; i++)
            {
                var cell = new EllaDex
                {
                    ColumnNumber = col.ColumnNumber,
                    RowNumber = rows[i].RowNumber
                };
                // Each row's new cell takes the same position as the column, at insertIndex + 1 or
                // at the end, so the cell lists stay aligned.
                if (indicator.IsInsertIndicator)
                {
                    if (isInSertLast)
                        rows[i].CellList.Add(cell);
                    else
                        rows[i].CellList.Insert(insertIndex + 1, cell);
                }
                else
                {
                    rows[i].CellList.Add(cell);
                }
            }
            return col;
        }

        /// <summary>
        /// 插入列
        /// </summary>
        /// <param name="header"></param>
        /// <param name="insertIndex">插入位置</param>
        /// <returns></returns>
        public CyviRa InsertColumn(string header, int insertIndex,int indicatorId=0)
        {
            if (columns == null) columns = new List<CyviRa>();

            var col = new CyviRa
            {
                Visible = true,
                Frozen = false,
                ShowParam = true,
                ColumnType = ColumnMode.TextColumn,
                IndicatorId = indicatorId,
                Header = header,
            };
            SetColumn(col, false);

            // insertIndex must lie between 0 and Columns.Count. The same index is used for every
            // row's cell below.
            columns.Insert(insertIndex, col);
            if (rows == null) rows = new List<GarmeRia>();
            for (var i = 0; i < rows.Count; i++)
            {
                var cell = new EllaDex
                {
                    ColumnNumber = col.ColumnNumber,
                    RowNumber = rows[i].RowNumber
                };
                rows[i].CellList.Insert(insertIndex, cell);
            }
            return col;
        }

        /// <summary>
        /// Relays the right click from a column menu to this table's subscribers, if there are any.
        /// </summary>
        private void ColMenu_MouseButtonRightEvent(Point location, int colIndex)
        {
            if (MouseButtonRightEvent != null)
                MouseButtonRightEvent(location, colIndex);
        }

        /// <summary>
        /// 获取指标参数短语列表
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public List<string> GetParamList(IndicatorEntity indicator)
        {
            // Delegates to the indicator itself; the result becomes a column's ParamContext in
            // InsertColumn.
            return indicator.GetParamList();
        }

        /// <summary>
        /// 设置表格列宽，列头高度
        /// </summary>
        /// <param name="column"></param>
        /// <param name="isSelected"></param>
        /// <param name="IsCalculateIndicator"></param>
        public void SetColumn(CyviRa column, bool isSelected, bool IsCalculateIndicator)
        {
            // Width is measured first, and the same pass returns the count of parameter rows used
            // for the header height.
            var paramCount = SetColumnWidth(column, IsHideParamter);
            if (IsCalculateIndicator) //计算指标不设置列高度
            {
                return;
            }
            // Number columns are forced back to 40 after measurement.
            if (column.ColumnType == ColumnMode.NumberColumn) //排行序号列
                column.Width = 40;
            // Data-filter tables keep only the width and skip header height and TempColumnHeight.
            if (isDataFilter) //数据源表格
            {
                return;
            }
            //为列设置表头的高度
            SetColumnHeaderHeight(column, paramCount);
            // With more than 7 parameters, the drag height is capped at 7 parameter rows plus 10,
            // which is 21*7+10 = 157 by default; otherwise it is the tallest header so far. Every
            // call overwrites it, so it reflects the last column processed.
            TempColumnHeight = (column.ParamContext != null && column.ParamContext.Count > 7)
                ? HideParamterColHeight*7 + 10 //最大行数，多余参数隐藏，悬浮显示
                : MovingColumnMaxHeight;
        }

        /// <summary>
        /// 为列设置表头高度
        /// </summary>
        /// <param name="col"></param>
        /// <param name="paramCount"></param>
        public void SetColumnHeaderHeight(CyviRa col, int paramCount)
        {
            // A column without parameters gets 63. Otherwise the height is 21 per parameter plus
            // 10, with 10 extra when there are exactly 3: 2 parameters give 52 and 3 give 83.
            if (col.ParamContext == null || col.ParamContext.Count == 0)
                col.ColumnHeight = MovingColumnMinHeight;
            else
            {
                col.ColumnHeight = paramCount*ColumnRowMinHeight + 10;
                if (paramCount == 3)
                    col.ColumnHeight += 10;
            }
            // MovingColumnMaxHeight only ever grows here, so it tracks the tallest header of all
            // columns sized so far.
            if (MovingColumnMaxHeight < col.ColumnHeight)
            {
                MovingColumnMaxHeight = col.ColumnHeight;
            }
        }

        /// <summary>
        /// 设置表格列宽
        /// </summary>
        /// <param name="col"></param>
        /// <param name="isHideParamter"></param>
        /// <returns></returns>
        public int SetColumnWidth(CyviRa col, bool isHideParamter)
        {
            // The starting width is the width of the header text; parameter strings can only widen
            // it.
            var colBorder = FontHelper.GetMessString(false, col.Header);
            var width = colBorder.Width;
            var paramCount = 0;
            // With parameters hidden, the header width is capped at GetTenWidth, raised to at
            // least 120 and DPI-scaled, and no parameter rows are counted.
            if (isHideParamter)
            {
                var tempWidth = width > FontHelper.GetTenWidth() ? FontHelper.GetTenWidth() : (int)width;
                if (tempWidth < 120) tempWidth = 120;
                col.Width = DPIHelper.Instance.GetDPIValue(tempWidth);
                return paramCount;
            }
            // A column that does not show parameters keeps its current width and counts no
            // parameter rows.
            if (!col.ShowParam) return paramCount;

            if (col.ParamContext != null && col.ParamContext.Count > 0)
            {
                // The unit text is taken from the last parameter that contains the unit marker: it
                // is the segment after its first ']', so "[a]b" gives "b".
                var unitStr = "";
                for (var i = col.ParamContext.Count - 1; i >= 0; i--)
                {
                    if (!col.ParamContext[i].Contains("单位")) continue;
                    var paramSplit = col.ParamContext[i].Split(']');
                    if (paramSplit.Length > 1)
                        unitStr = paramSplit[1];
                    break;
                }
                // When parameter names are shown, the count is fixed at Count-1 and never
                // incremented below. Otherwise it starts at 0 and counts each displayed parameter.
                paramCount = IsShowParamName ? col.ParamContext.Count - 1 : 0;// 计算参数个数
                foreach (var param in col.ParamContext)
                {
                    var tempParam = param;

                    // Without parameter names, the entry equal to the header is shown with the
                    // unit in parentheses and not counted. Unit entries are skipped entirely, and
                    // any other entry without both parentheses is cut to its text after the first
                    // ']'. For example, header "H", unit "m" and params "H" and "[p]x" give "H(m)"
                    // and "x", so the count is 1.
                    if (!IsShowParamName)
                    {
                        var isFirstHandle = false;  //首次处理标志
                        if (col.Header == tempParam)
                        {
                            isFirstHandle = true;
                            tempParam = tempParam + "(" + unitStr + ")";
                        }
                        if (tempParam.Contains("单位"))
                        {
                            continue;
                        }
                        if (tempParam.Contains("(") && tempParam.Contains(")"))
                        { }
                        else
                        {
                            var paramSplit = tempParam.Split(']');
                            if (paramSplit.Length > 1)
                                tempParam = paramSplit[1];
                        }
                        if (!isFirstHandle)
                            paramCount += 1; // 统计参数个数
                    }
                    // Entries that start with the header are measured with the first flag set. The
                    // column takes the width of the widest string.
                    var messString = FontHelper.GetMessString(tempParam.StartsWith(col.Header), tempParam);
                    if (width < messString.Width)
                        width = messString.Width;
                }
                // The same clamp as the hidden-parameter case: capped at GetTenWidth, at least
                // 120, then DPI-scaled.
                var tempWidth = width > FontHelper.GetTenWidth() ? FontHelper.GetTenWidth() : (int)width;
                if (tempWidth < 120) tempWidth = 120;
                col.Width = DPIHelper.Instance.GetDPIValue(tempWidth);
            }
            else
            {
                // A column without parameters gets its header width plus HideParamterColHeight
                // plus 18, unscaled: a 50-pixel header gives 50+21+18 = 89.
                col.Width = (int)width + HideParamterColHeight + 18;
            }
            return paramCount;
        }

        /// <summary>
        /// 获取股票组合指数表列合并的高度
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        public int GetMergeColumnHeightForBlock(List<string> paramList, string header)
        {
            // Counts parameter rows with the same rules as SetColumnWidth but measures nothing,
            // and pads with 20 instead of 10. Two rows give 2*21+20 = 62, and three give 63+20+20
            // = 103.
            var unitStr = "";
            for (var i = paramList.Count - 1; i >= 0; i--)
            {
                if (!paramList[i].Contains("单位")) continue;
                var paramSplit = paramList[i].Split(']');
                if (paramSplit.Length > 1)
                    unitStr = paramSplit[1];
                break;
            }
            var paramCount = IsShowParamName ? paramList.Count - 1 : 0;
            foreach (var param in paramList)
            {
                var tempParam = param;

                if (!IsShowParamName)
                {
                    var isFirstHandle = false;  //首次处理标志
                    if (header == tempParam)
                    {
                        isFirstHandle = true;
                        tempParam = tempParam + "(" + unitStr + ")";
                    }
                    if (tempParam.Contains("单位"))
                    {
                        continue;
                    }
                    if (!isFirstHandle)
                        paramCount += 1;
                }
            }
            var tempHeight = paramCount * ColumnRowMinHeight + 20;
            if (paramCount == 3)
                tempHeight += 20;
            return tempHeight;
        }

        /// <summary>
        /// 获取参数对应的菜单类型
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public MenuMode GetMenuMode(DataType dataType)
        {
            // Text-like types map to String, and DateTime maps to DateTime. Numeric types, and
            // also Bool, Unknown and Object, map to Numerical, and any other value gives None.
            switch (dataType)
            {
                case DataType.BigText:
                case DataType.Symbol:
                    return MenuMode.String;
                case DataType.Int:
                case DataType.Long:
                case DataType.Float:
                case DataType.Double:
                case DataType.Bool:
                case DataType.MillSecond:
                case DataType.Unknown:
                case DataType.Object:
                case DataType.Decimal:
                case DataType.Short:
                    return MenuMode.Numerical;
                case DataType.DateTime:
                    return MenuMode.DateTime;
                default:
                    return MenuMode.None;
            }
        }

        #region 列操作

        /// <summary>
        /// 根据列ID获取列的位置
        /// </summary>
        /// <param name="colNumber"></param>
        /// <returns></returns>
        public int GetColumnIndex(int colNumber)
        {
            // Returns -1 when no column has that number. Going through Columns means a null list
            // is created rather than dereferenced.
            return Columns.FindIndex(t => t.ColumnNumber == colNumber);
        }

        /// <summary>
        /// 根据行ID获取行的位置
        /// </summary>
        /// <param name="rowNumber"></param>
        /// <returns></returns>
        public int GetRowIndex(int rowNumber)
        {
            return Rows.FindIndex(t => t.RowNumber == rowNumber);
        }

        public void DeleteColumn(int colIndex)
        {
            // A negative index such as GetColumnIndex's -1 is ignored. A cell is removed only from
            // rows whose CellList is long enough to hold that index.
            if (colIndex < 0)
                return;
            columns.RemoveAt(colIndex);
            foreach (var row in rows)
            {
                if (row.CellList.Count > colIndex)
                    row.CellList.RemoveAt(colIndex);
            }
        }

        /// <summary>
        /// Returns the removed index, or -1 when the column is not found or the removal throws; the
        /// exception is logged.
        /// </summary>
        public int DeleteColumn(CyviRa col)
        {
            try
            {
                var index = GetColumnIndex(col.ColumnNumber);
                DeleteColumn(index);

                return index;
            }
            catch (Exception exp)
            {
                LogUtility.LogTableMessage("删除指标：" + exp.ToString());
            }

            return -1;
        }

        /// <summary>
        /// Moves the column at insertColIndex to just before or after positioinColIndex. It inserts
        /// the same column and cell references at the target first, then deletes the originals.
        /// </summary>
        public void InsertColumn(int insertColIndex, int positioinColIndex, bool isInsertAfter)
        {
            try
            {
                if (insertColIndex < 0 || positioinColIndex < 0)
                    return;

                // No-op cases: moving a column onto itself, or to the slot right next to it on the
                // requested side, would leave the order unchanged.
                if (insertColIndex == positioinColIndex)//选中列与目标列位置重合不操作
                    return;

                var temp_Col_Index = positioinColIndex;
                if (isInsertAfter)
                {
                    temp_Col_Index = positioinColIndex + 1;

                    if (insertColIndex == temp_Col_Index)//选中列与目标后一列位置一致不操作
                        return;
                }
                else
                {
                    if (insertColIndex == positioinColIndex - 1)//选中列与目标前一列位置一致不操作
                        return;
                }
                var col = Columns[insertColIndex];
                Columns.Insert(temp_Col_Index, col);
                for (var i = 0; i < Rows.Count; i++)
                {
                    var cellCol = Rows[i].CellList[insertColIndex];
                    Rows[i].CellList.Insert(temp_Col_Index, cellCol);
                }
                // If the original sat after the target, the insertion shifted it one place right.
                // Moving 4 before 1 inserts at 1 and deletes 5. Moving 1 after 4 inserts at 5 and
                // deletes 1, so the column ends at index 4.
                var delIndex = (insertColIndex) > positioinColIndex ? insertColIndex + 1 : insertColIndex;
                DeleteColumn(delIndex);
            }
            catch (Exception exp)
            {
                // Exceptions, such as a row with fewer cells than insertColIndex, are logged and
                // the move is abandoned partway.
                LogUtility.LogTableMessage("插入删除列：" + exp.Message);
            }
        }

        /// <summary>
        /// Uses the same index arithmetic as the moving InsertColumn overload, but only on Columns;
        /// every row's CellList order is left as it was.
        /// </summary>
        public void SwapColumn(int insertColIndex, int positioinColIndex, bool isInsertAfter)
        {
            if (insertColIndex < 0 || positioinColIndex < 0)
                return;

            if (insertColIndex == positioinColIndex)//选中列与目标列位置重合不操作
                return;

            var temp_Col_Index = positioinColIndex;
            if (isInsertAfter)
            {
                temp_Col_Index = positioinColIndex + 1;

                if (insertColIndex == temp_Col_Index)//选中列与目标后一列位置一致不操作
                    return;
            }
            else
            {
                if (insertColIndex == positioinColIndex - 1)//选中列与目标前一列位置一致不操作
                    return;
            }
            var col = Columns[insertColIndex];
            Columns.Insert(temp_Col_Index, col);
            var delIndex = insertColIndex > positioinColIndex ? insertColIndex + 1 : insertColIndex;

            if (delIndex < 0) return;
            columns.RemoveAt(delIndex);
        }

        #endregion

        /// <summary>
        /// 添加相关属性
        /// </summary>
        /// <param name="emTable"></param>
        public void Copy(EMTable emTable)
        {
            // Copies display and behaviour settings only; columns, rows and the selections other
            // than LastSelectedCell are not copied. EmTableStyle is assigned by reference, so both
            // tables hold the same style object.
            IsDataFilter = emTable.IsDataFilter;
            allowUserMovingColumn = emTable.allowUserMovingColumn;
            IsHasNullDefaultValue = emTable.IsHasNullDefaultValue;
            allowShowExpandMenu = emTable.allowShowExpandMenu;
            MovingColumnMaxHeight = emTable.MovingColumnMaxHeight;
            TempColumnHeight = emTable.TempColumnHeight;
            IsUserMovedColumnHeight = emTable.IsUserMovedColumnHeight;
            IsForbiddenHScrollBar = emTable.IsForbiddenHScrollBar;
            EmTableStyle = emTable.EmTableStyle;
            allowShowColMenu = emTable.allowShowColMenu;
            allowSelectedColumn = emTable.allowSelectedColumn;
            IsDrawBoder = emTable.IsDrawBoder;
            IsForbiddenColMenu = emTable.IsForbiddenColMenu;
            IsExpand = emTable.IsExpand;
            multiSelect = emTable.MultiSelect;
            IsHideParamter = emTable.IsHideParamter;
            ShowCheckbox = emTable.ShowCheckbox;
            filterExpress = emTable.FilterExparess;
            lastSelectedCell = emTable.LastSelectedCell;
            IsShowParamName = emTable.IsShowParamName;
            IsForbiddenVScrollBar = emTable.IsForbiddenVScrollBar;
        }

        /// <summary>
        /// 获取列头背景颜色
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        public SolidBrush GetColBackSolidBrush(CyviRa col)
        {
            // Frozen columns, and all columns when column selection is disabled, always use the
            // plain header background. Otherwise a pressed column uses the selected background,
            // which takes precedence over hover. A selected column under the mouse gets the
            // hover-selected brush.
            var brush = EmTableStyle.ColumnHeaderBackground;
            if (col.Frozen||!allowSelectedColumn)
                return brush;
            if (col.Selected)
            {
                brush = EmTableStyle.ColumnHeaderSelectedBackground;
                if (col.IsMouseHover)
                    brush = EmTableStyle.ColumnHeaderMouseHoverSelectedBrush;
                if (col.IsMouseDown)
                    brush = EmTableStyle.ColumnHeaderSelectedBackground;
            }
            else
            {
                if (col.IsMouseHover)
                    brush = EmTableStyle.ColumnHeaderMouseHoverBrush;
                if (col.IsMouseDown)
                    brush = EmTableStyle.ColumnHeaderSelectedBackground;
            }
            return brush;
        }

        public void Dispose()
        {
            try
            {
                // Subscribers are dropped first so that no right click is relayed while the table
                // is torn down.
                MouseButtonRightEvent = null;

                if (columns != null)
                {
                    foreach (var column in columns)
                    {
                        column.Dispose();
                    }
                    columns.Clear();
                    columns.TrimExcess();
                    columns = null;
                }

                if (rows != null)
                {
                    foreach (var row in rows)
                    {
                        row.Dispose();
                    }
                    rows.Clear();
                    rows.TrimExcess();
                    rows = null;
                }

                // The selection lists are only emptied; their items are not disposed here.
                if (columnCollection != null)
                {
                    columnCollection.Clear();
                    columnCollection.TrimExcess();
                    columnCollection = null;
                }

                if (rowCollection != null)
                {
                    rowCollection.Clear();
                    rowCollection.TrimExcess();
                    rowCollection = null;
                }

                if(emTableStyle!=null)
                {
                    emTableStyle.Dispose();
                    emTableStyle = null;
                }

                if(MergeColumnList!=null)
                {
                    MergeColumnList.Clear();
                    MergeColumnList.TrimExcess();
                    MergeColumnList = null;
                }

                lastSelectedCell = null;
                selectedCell = null;
                selectedColumn = null;
                selectedRow = null;
            }
            catch (Exception exp)
            {
                // Any exception is logged with its stack trace, and the remaining teardown steps
                // are skipped.
                LogUtility.LogTableMessage("Table-Dispose:" + exp.Message + exp.StackTrace);
            }
        }
        #endregion
    }
}
