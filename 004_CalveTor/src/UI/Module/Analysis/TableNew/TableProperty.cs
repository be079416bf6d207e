using System;
using System.Collections.Generic;
using System.Drawing;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Module.Analysis.TableNew
{
    /// <summary>
    /// Settings object for one grid. It keeps the single-selection fields in step with the
    /// multi-selection lists and builds those lists on first use. Dispose empties and drops the
    /// lists, so a later read of SelectedColumnList or SelectedColumnIndexList returns null until a
    /// setter runs again.
    /// </summary>
    public class TableProperty : IDisposable
    {
        /// <summary>
        /// DPI-scaled once, when the object is created. A later DPI change does not update this
        /// value, so a new instance is needed to pick it up.
        /// </summary>
        public int DropHeadMinHeight = UI.Base.DPIHelper.Instance.GetDPIValue(63);

        /// <summary>
        /// Set in the constructor from a DPI-scaled 26, so at 150% scaling this is about 39 pixels.
        /// </summary>
        public int HeadMinHeight;//列头单元格最小高

        /// <summary>
        /// 默认true
        /// </summary>
        public TableProperty()
        {
            // Every bool not set here starts as false. That leaves header resize, frozen-column
            // resize, header display, outer and cell borders and the empty-value default on, and
            // all multi-select, drag and menu options off.
            IsAllowEditColumnHeight = true;
            IsAllowEditFrozenColumnWidth = true;

            IsShowHeader = true;

            IsDrawBoder = true;

            IsDrawCellBorder = true;

            IsHasNullDefaultValue = true;

            // Heights go through DPIHelper so they follow display scaling. At 100% the header
            // minimum is 26 and the row height is 20.
            HeadMinHeight = UI.Base.DPIHelper.Instance.GetDPIValue(26);

            // Read from the colour theme active at construction. Switching theme later leaves this
            // colour unchanged on existing instances.
            SelectedBorderColor = UI.Base.ColorThemeManager.CurrentColorTheme.Color_84_30_1;

            RowHeight = UI.Base.DPIHelper.Instance.GetDPIValue(20);
        }
        public int RowHeight { get; set; }
        /// <summary>
        /// 是否多选行
        /// </summary>
        public bool IsMultiSelectRows { get; set; }
        /// <summary>
        /// 是否允许选择行
        /// </summary>
        public bool IsAllowSelectedRow { get; set; }
        /// <summary>
        /// 是否多选列
        /// </summary>
        public bool IsMultiSelectColumn { get; set; }
        /// <summary>
        /// 是否隐藏参数行
        /// </summary>
        public bool IsHideParamter { get; set; }
        /// <summary>
        /// 禁止横向拖拽
        /// </summary>
        public bool IsForbiddenHScrollBar { get; set; }
        /// <summary>
        /// 禁止纵向拖拽
        /// </summary>
        public bool IsForbiddenVScrollBar { get; set; }
        /// <summary>
        /// 是否显示菜单
        /// </summary>
        public bool IsShowColumnMenu { get; set; }

        /// <summary>
        /// 下拉列头最大高度
        /// </summary>
        public int DropHeadMaxHeight { get; set; }

        /// <summary>
        /// 列头高度
        /// </summary>
        public int HeadHeight { get; set; }

        /// <summary>
        /// 合并单元格的高度
        /// </summary>
        public int MergeColumnHeight { get; set; }

        /// <summary>
        /// 是否显示列头
        /// </summary>
        public bool IsShowHeader { get; set; }

        /// <summary>
        /// 是否多列头
        /// </summary>
        public bool IsMutiHead { get; set; }

        /// <summary>
        /// 是否允许合并列头
        /// </summary>
        public bool IsDoubleMergeColumn { get; set; }

        /// <summary>
        /// 是否显示外框
        /// </summary>
        public bool IsDrawBoder { get; set; }


        /// <summary>
        /// 是否显示参数名称
        /// </summary>
        public bool IsShowParamterName { get; set; }

        /// <summary>
        /// 是否显示冻结线
        /// </summary>
        public bool IsHasFrozenLine { get; set; }

        /// <summary>
        /// 允许拖拽列
        /// </summary>
        public bool IsAllowDropColumn { get; set; }

        /// <summary>
        /// 允许调整列宽
        /// </summary>
        public bool IsAllowEditColumnWidth { get; set; }

        /// <summary>
        /// 允许调整冻结列宽
        /// </summary>
        public bool IsAllowEditFrozenColumnWidth { get; set; }

        /// <summary>
        /// 允许点击表头菜单
        /// </summary>
        public bool IsAllowSelectedColumn { get; set; }

        /// <summary>
        /// 是否区分奇偶行 背景色
        /// </summary>
        public bool IsDistinguishOddRow { get; set; }

        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsExpand { get; set; }

        /// <summary>
        /// 是否显示边框线
        /// </summary>
        public bool IsDrawCellBorder { get; set; }

        /// <summary>
        /// 是否有缺省值（新增行）
        /// </summary>
        public bool IsHasNullDefaultValue { get; set; }


        /// <summary>
        /// 新增行（+号）是否固定在最后一列
        /// </summary>
        public bool IsFixLastColumnForAdd { get; set; }

        /// <summary>
        /// 允许拖拽行
        /// </summary>
        public bool IsAllowDropRow { get; set; }


        /// <summary>
        /// 是否自定义checkBox绘制
        /// </summary>
        public bool IsCustomerShowCheckedBox { get; set; }

        /// <summary>
        /// 选择框背景色
        /// </summary>
        public Color SelectedBorderColor { get; set; }


        /// <summary>
        /// 单选列号
        /// </summary>
        public CyviRa SelectedColumn
        {
            // A null result means no single column is selected. After the setter has run once,
            // SelectedColumnList is no longer null, even when the value given was null.
            get { return selectedColumn; }
            set
            {
                // The previous column is cleared before the new one is stored, so at most one
                // column reached through this property carries Selected = true.
                if (selectedColumn != null)
                {
                    selectedColumn.Selected = false;
                    if (selctedColumnList != null)
                        selctedColumnList.Remove(selectedColumn);

                }
                // Assigning the same column again clears its flag and then sets it again. The
                // column is removed from the list and added back, so it appears in
                // SelectedColumnList once.
                selectedColumn = value;
                if (selectedColumn != null)
                    selectedColumn.Selected = true;

                // The list is created lazily here rather than in the constructor.
                // SelectedColumnList stays null until this setter or nothing else has run.
                if (selctedColumnList == null)
                    selctedColumnList = new List<CyviRa>();

                // Null is never added to the list, so clearing the selection leaves the list
                // empty.
                if (value != null)
                    selctedColumnList.Add(value);
                
            }
        }

        private CyviRa selectedColumn;

        /// <summary>
        /// Starts at 0, not -1. The first set of SelctedColumnIndex therefore tries to remove 0
        /// from a list that may not exist yet, and the null check below makes that a no-op.
        /// </summary>
        private int selectedColumnIndex;

        /// <summary>
        /// 单选列号
        /// </summary>
        public int SelctedColumnIndex
        {
            // Returns 0 on a new instance, so "nothing selected" only reads as -1 after -1 has
            // been assigned.
            get
            {
                return selectedColumnIndex;
            }
            set
            {
                // Any negative value means no selection. Only indices of 0 or more are ever put
                // into or taken out of the index list.
                if (selectedColumnIndex > -1)
                {
                    if (selectedColumnIndexList != null)
                        selectedColumnIndexList.Remove(selectedColumnIndex);
                }
                // The old index is removed before the new one is stored. If several list entries
                // hold the same number, List.Remove drops only the first.
                selectedColumnIndex = value;
                if (selectedColumnIndexList == null)
                {
                    selectedColumnIndexList = new List<int>();
                }

                // Setting -1 clears the single index and leaves SelectedColumnIndexList empty but
                // not null.
                if (value > -1)
                    selectedColumnIndexList.Add(selectedColumnIndex);
            }
        }

        private List<CyviRa> selctedColumnList;

        private List<int> selectedColumnIndexList;

        /// <summary>
        /// 多选列号
        /// </summary>
        public List<CyviRa> SelectedColumnList
        {
            // Read-only so callers cannot replace the list, but they can still add to it or remove
            // from it. Such changes are not reflected in SelectedColumn or Selected flags.
            get
            {
                return selctedColumnList;
            }
        }

        /// <summary>
        /// 多选列号
        /// </summary>
        public List<int> SelectedColumnIndexList
        {
            // Same rule as SelectedColumnList: the list is null until SelctedColumnIndex has been
            // set once, and null again after Dispose.
            get
            {
                return selectedColumnIndexList;
            }
        }

        /// <summary>
        ///合并单元格列 第一层
        /// </summary>
        public List<MergeColumn> MergeColumnList { get; set; }

        /// <summary>
        ///合并单元格列 第二次的
        /// </summary>
        public List<MergeColumn> MergeMergeColumnList { get; set; }

        /// <summary>
        /// 是否允许单个设置单元格背景色
        /// </summary>
        public bool IsAllowSetCellBackBrush { get; set; }


        /// <summary>
        /// 是否允许 调整列头高度
        /// </summary>
        public bool IsAllowEditColumnHeight { get; set; }

        /// <summary>
        /// 是否允许鼠标滑过显示背景色
        /// </summary>
        public bool IsMouseHoverRowBackground { get; set; }

        /// <summary>
        /// 选中时禁用行
        /// </summary>
        public List<string> ForbitSelectedRowId { get; set; }
        /// <summary>
        /// Only clears and drops references. Selected flags already set on CyviRa objects are
        /// left as they are, and ForbitSelectedRowId is kept.
        /// </summary>
        public void Dispose()
        {          
            selectedColumn = null;

            // TrimExcess after Clear releases the backing array even if another holder still
            // refers to the same list object.
            if (selctedColumnList != null)
            {
                selctedColumnList.Clear();
                selctedColumnList.TrimExcess();
                selctedColumnList = null;
            }

            if (selectedColumnIndexList != null)
            {
                selectedColumnIndexList.Clear();
                selectedColumnIndexList.TrimExcess();
                selectedColumnIndexList = null;
            }

            // The merge lists come from outside through public setters, so clearing them here also
            // empties them for any other code holding the same list.
            if (MergeColumnList != null)
            {
                MergeColumnList.Clear();
                MergeColumnList.TrimExcess();
                MergeColumnList = null;
            }

            if (MergeMergeColumnList != null)
            {
                MergeMergeColumnList.Clear();
                MergeMergeColumnList.TrimExcess();
                MergeMergeColumnList = null;
            }
        }
    }
}
