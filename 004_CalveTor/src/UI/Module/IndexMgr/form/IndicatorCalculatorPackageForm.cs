/*
 * Provides a grid where each source indicator parameter is set to become a new parameter, merge
 * into another new parameter, or take a constant, plus a tree picker built both as a control and
 * as a dialog. TableControlEXP builds one row per shown BindParamter in IniTable and keeps MapBp
 * (parameter to row) and MapRows (shown row index to parameter). Its event handlers write each
 * cell edit back onto the parameter. curIndex is shared state between the combo-box handlers and
 * tells combox_SelectedItemChanged which column opened the list. ParamterList must be assigned
 * before IniTable, RefreshTableUi only updates rows IniTable created, and UpdateParams pushes the
 * choices into the parameter objects and reports whether every merge target resolved.
 * TreeNodeSelectControl and TreeNodeSelectForm each place a TreeControl under a title with
 * OK/Cancel buttons and hand back the selected node.
 */
using EmAppBase;
using EmCore.Utils;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.Entity2;
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.Parameter;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System;
using ParameterType = CalveTor.Entity2.ParameterType;

namespace CalveTor.UI.Module.IndexMgr.form
{
    /// <summary>
    /// Grid with fixed column positions: 0 row number, 1 original parameter, 2 action, 3 new name,
    /// 4 merge target, 5 constant value; every handler below indexes cells by these positions.
    /// </summary>
    internal class TableControlEXP : TableControl
    {
        /// <summary>
        /// Holds all source parameters, hidden ones included; must be set before IniTable, and
        /// UpdateParams and AutoMergeParamters walk the whole list rather than only shown rows.
        /// </summary>
        public List<BindParamter> ParamterList;
        /// <summary>
        /// Filled by IniTable for shown parameters only; UpdateTableData uses it to find a
        /// parameter's row and skips parameters that have none.
        /// </summary>
        public Dictionary<BindParamter, GarmeRia> MapBp = new Dictionary<BindParamter, GarmeRia>();
        /// <summary>
        /// Keyed by the compact position of shown rows (0, 1, 2… with hidden parameters skipped),
        /// not by the number text in column 0; handlers look rows up through
        /// DataSource.GetRowIndex.
        /// </summary>
        public Dictionary<int, BindParamter> MapRows = new Dictionary<int, BindParamter>();

        //设置列宽
        private readonly int[] _widthArray1 = { 50, 180, 150, 100, 140, 121 };
        /// <summary>
        /// Alternate width set used when the constructor gets widthType 2; any other value keeps
        /// _widthArray1. Both are scaled by DPIHelper in IniTable.
        /// </summary>
        private readonly int[] _widthArray2 = { 44, 230, 180, 140, 130, 127 };
        private int _widthType = 0;
        public TableControlEXP(int widthType = 1)
        {
            _widthType = widthType;
            // DataSource may not exist yet here, so the hide settings are applied only when the
            // base constructor already created it.
            if (this.DataSource != null)
            {
                this.DataSource.IsHideParamter = true;
                this.DataSource.HideParamterColHeight = DPIHelper.Instance.GetDPIValue(21);
            }
            this.ComboxItemsInitialize += TableControlEXP_ComboxItemsInitialize;
            this.CellValueChangeHandler += TableControlEXP_CellValueChangeHandler;
            this.SelectedRowChanged += TableControlEXP_SelectedRowChanged;
            CellComboxItemsInitializeHandler += TableControlEXP_CellComboxItemsInitializeHandler;
            // -1 matches no column, so combox_SelectedItemChanged does nothing until a combo list
            // has been opened.
            curIndex = -1;
        }

        /// <summary>
        /// 参数单元格松开鼠标时触发，对combox的数据进行加载
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colInder"></param>
        /// <param name="combox"></param>
        /// <param name="selectedText"></param>
        void TableControlEXP_CellComboxItemsInitializeHandler(int rowIndex, int colInder, ComboxControlEx combox, string selectedText)
        {
            // Marks the open list as the constant-value dropdown so combox_SelectedItemChanged
            // writes the picked item's Name into ConstValue.
            curIndex = 5;
            BindParamter bindP = this.MapRows[rowIndex];
            // Items depend on the parameter's Type; when none come back the combo box keeps
            // whatever items it had.
            List<DropDownItem> list = ParameterManagerNew.Intance.GetParamterDataTypeItems(bindP.Paramter_object.Type);
            if (list != null && list.Count > 0)
            {
                combox.ItemList.Clear();
                int sIndex = 0;
                int vIndex = 0;
                // Each item gets Name = value, ItemText = display name and Id = its position;
                // sIndex remembers the position whose display name equals selectedText and stays 0
                // otherwise. Example: selectedText equal to the third item's name selects
                // ItemList[2].
                foreach (DropDownItem dswb in list)
                {
                    Item item = new Item();
                    if (selectedText == dswb.Name)
                        sIndex = vIndex;
                    item.Name = dswb.Value;
                    item.ItemText = dswb.Name;
                    item.Id = vIndex++;
                    combox.AddItem(item);
                }
                combox.SelectedItem = combox.ItemList[sIndex];
            }
        }

        /// <summary>
        /// 单行参数处理方法改变时触发
        /// </summary>
        /// <param name="row"></param>
        void TableControlEXP_SelectedRowChanged(GarmeRia row)
        {
            // Column 2 holds the action text; the column belonging to that action is unfrozen and
            // the other two are frozen. Any other text leaves the frozen flags as they were.
            switch (DataSource.SelectedRow.CellList[2].CellValue)
            {
                case "设置为新指标参数":
                    DataSource.Columns[3].Frozen = false;
                    DataSource.Columns[5].Frozen = true;
                    DataSource.Columns[4].Frozen = true;
                    break;
                case "合并至新指标参数":
                    DataSource.Columns[3].Frozen = true;
                    DataSource.Columns[5].Frozen = true;
                    DataSource.Columns[4].Frozen = false;
                    break;
                case "设置为常量":
                    DataSource.Columns[3].Frozen = true;
                    DataSource.Columns[5].Frozen = false;
                    DataSource.Columns[4].Frozen = true;
                    // Only the constant action prepares the editor for date or dropdown entry,
                    // because column 5 is the cell edited for it.
                    int rowIndex = DataSource.GetRowIndex(DataSource.SelectedRow.RowNumber);
                    BindParamter bindP = MapRows[rowIndex];
                    SetBPType(bindP, DataSource.SelectedRow);
                    break;
            }
        }


        /// <summary>
        /// 将改变过的数据改变到MapRows中
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="Value"></param>
        void TableControlEXP_CellValueChangeHandler(int rowIndex, int colIndex, object Value)
        {
            // Combo columns pass an Item and text boxes pass a plain value; either way the text
            // ends up in gparam, and for merge choices the Item's Tag carries the target
            // parameter.
            Item item = Value as Item;
            BindParamter bp = null;
            string gparam = null;
            if (item != null)
            {
                //合并至新指标参数
                bp = item.Tag as BindParamter;
                gparam = item.ItemText;
            }
            else
            {
                //InputBox处理
                //将改变的数据传给 MapRows
                gparam = Value.ToString();
            }
            // Grid row index and MapRows key use the same compact numbering, so the edited row
            // maps straight to its parameter.
            BindParamter bindP = MapRows[rowIndex];
            // The column index chooses which BindParamter field receives the text; edits reported
            // for columns 0 and 1 are ignored.
            switch (colIndex)
            {
                case 2:
                    bindP.ConstParmValue = gparam;
                    break;
                case 3:
                    bindP.ShowNewParamterName = gparam;
                    break;
                case 4:
                    bindP.ShowMergedParam = gparam;
                    // The merge target is replaced only when the pick carried a BindParamter tag,
                    // and it is set to null when the row's action is not the merge action.
                    if (bp != null)
                        bindP.MergeBindParamter = bindP.ConstParmValue == CalculateIndicatorInfo.ParamActionType2
                            ? bp
                            : null;
                    break;
                case 5:
                    bindP.ConstValue = gparam;
                    break;
            }
        }
        /// <summary>
        /// 列值改变时触发
        /// </summary>
        /// <param name="combox"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        private List<Item> TableControlEXP_ComboxItemsInitialize(ComboxControlEx combox, int colIndex)
        {
            List<Item> list = new List<Item>();
            // Remembered for combox_SelectedItemChanged, which fires later and needs to know which
            // column opened the list.
            curIndex = colIndex;
            // Detaching before attaching keeps a single subscription even though this runs every
            // time the list opens.
            combox.SelectedItemChanged -= combox_SelectedItemChanged;
            combox.SelectedItemChanged += combox_SelectedItemChanged;
            // Ids 0, 1 and 2 follow the three action texts in order; combox_SelectedItemChanged
            // switches on these Ids.
            if (colIndex == 2)
            {
                //参数处理方法
                Item item = new Item
                {
                    Id = 0,
                    Item_Type = Item.ItemType.Text,
                    ItemText = CalculateIndicatorInfo.ParamActionType1
                };
                list.Add(item);
                item = new Item
                {
                    Id = 1,
                    Item_Type = Item.ItemType.Text,
                    ItemText = CalculateIndicatorInfo.ParamActionType2
                };
                list.Add(item);
                item = new Item
                {
                    Id = 2,
                    Item_Type = Item.ItemType.Text,
                    ItemText = CalculateIndicatorInfo.ParamActionType3
                };
                list.Add(item);
            }
            else
            {
                //合并至新指标参数combox，用于数据的显示和改变
                int rowIndex = int.Parse(DataSource.SelectedRow.CellList[0].CellValue) - 1;
                if (rowIndex < 0) return null;
                // The parameter is found through GetRowIndex, not the number in column 0, because
                // the two differ once hidden parameters are skipped.
                BindParamter curWebPrm = MapRows[DataSource.GetRowIndex(DataSource.SelectedRow.RowNumber)];
                for (int i = 0; i < ParamterList.Count; i++)
                {
                    BindParamter webPrm = ParamterList[i];
                    // Offers as merge targets only other parameters of the same Type whose action
                    // is the new-parameter action; a current row with DataType "261" gets an empty
                    // list.
                    if (curWebPrm != webPrm && webPrm.Paramter_object.Type == curWebPrm.Paramter_object.Type
                        && webPrm.ConstParmValue == CalculateIndicatorInfo.ParamActionType1
                        && curWebPrm.DataType != "261")
                    {
                        Item item = new Item { ItemText = webPrm.ShowNewParamterName, Name = webPrm.Paramter_object.Name, Tag = webPrm };
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Shared by the combo handlers: 2 means the action list, 5 the constant dropdown, -1
        /// nothing opened yet; any other value, such as 4 for the merge list, makes selection
        /// changes do nothing below.
        /// </summary>
        private int curIndex;
        void combox_SelectedItemChanged(Item item)
        {
            if (curIndex == 2) //参数处理方法改变时将改变的数据传给配置参数显示区
            {
                switch (item.Id)
                {
                    case 0:
                        // Switching to new-parameter seeds the name from the parameter's
                        // Description when none was typed, then blanks the merge and constant
                        // cells.
                        BindParamter bindP = MapRows[DataSource.GetRowIndex(DataSource.SelectedRow.RowNumber)];
                        bindP.ShowNewParamterName = string.IsNullOrEmpty(bindP.ShowNewParamterName) ? bindP.Paramter_object.Description : bindP.ShowNewParamterName;
                        DataSource.SelectedRow.CellList[3].CellValue = bindP.ShowNewParamterName;
                        DataSource.SelectedRow.CellList[4].CellValue = string.Empty;
                        DataSource.SelectedRow.CellList[5].CellValue = string.Empty;
                        break;
                    case 1:
                        // Merge and constant choices restore the value already stored on the
                        // parameter into their own cell and blank the other two.
                        DataSource.SelectedRow.CellList[4].CellValue = MapRows[DataSource.GetRowIndex(DataSource.SelectedRow.RowNumber)].ShowMergedParam;
                        DataSource.SelectedRow.CellList[3].CellValue = string.Empty;
                        DataSource.SelectedRow.CellList[5].CellValue = string.Empty;
                        break;
                    case 2:
                        DataSource.SelectedRow.CellList[3].CellValue = string.Empty;
                        DataSource.SelectedRow.CellList[4].CellValue = string.Empty;
                        DataSource.SelectedRow.CellList[5].CellValue = MapRows[DataSource.GetRowIndex(DataSource.SelectedRow.RowNumber)].ConstValue;
                        break;
                }
                //触发SelectedRowChanged事件
                if (DataSource.SelectedRow != null) TableControlEXP_SelectedRowChanged(DataSource.SelectedRow);
            }
            else if (curIndex == 5)
            {
                // Stores the item's Name, which holds the underlying value, rather than its
                // display text.
                int rowIndex = DataSource.GetRowIndex(DataSource.SelectedRow.RowNumber);
                BindParamter bindP = MapRows[rowIndex];
                bindP.ConstValue = item.Name;
            }
        }


        /// <summary>
        /// 设置列，并按参数类型的显示类型对表格进行设置
        /// </summary>
        public void IniTable()
        {
            //获取设置的列宽
            int[] widthArray = _widthArray1;
            // Only widthType 2 picks the second width set.
            if(_widthType == 2)
            {
                widthArray = _widthArray2;
            }

            //列宽显示在设置列宽的基础上进行放大
            CyviRa column = AddColumn(-1, "序号", null, true, ColumnMode.NumberColumn);
            column.DataType = DataType.TP_INT64;
            column.Width = DPIHelper.Instance.GetDPIValue(widthArray[0]);

            column = AddColumn(-2, "原指标参数", null, true, ColumnMode.TextColumn);
            column.Width = DPIHelper.Instance.GetDPIValue(widthArray[1]);
            column.DataType = DataType.TP_INT64;

            column = AddColumn(-3, "参数处理方法", null, false, ColumnMode.ComboxColumn);
            column.Width = DPIHelper.Instance.GetDPIValue(widthArray[2]);
            column.DataType = DataType.TP_INT64;

            column = AddColumn(-4, "新参数名称", null, false, ColumnMode.TextBoxColumn);
            column.Width = DPIHelper.Instance.GetDPIValue(widthArray[3]);
            column.DataType = DataType.TP_INT64;

            column = AddColumn(-5, "合并至新指标参数", null, false, ColumnMode.ComboxColumn);
            column.Frozen = true;
            column.Width = DPIHelper.Instance.GetDPIValue(widthArray[4]);
            column.DataType = DataType.TP_INT64;

            column = AddColumn(-6, "设置常量值", null, false, ColumnMode.TextBoxColumn);
            column.Width = DPIHelper.Instance.GetDPIValue(widthArray[5]);
            column.Frozen = true;
            column.DataType = DataType.TP_INT64;

            // index counts shown rows only, keeping MapRows aligned with DataSource rows, while
            // rowNO keeps the position in ParamterList. Example: three parameters with the second
            // hidden show rows "1" and "3", stored as MapRows[0] and MapRows[1].
            int index = 0;
            for (int i = 0; i < ParamterList.Count; i++)
            {
                BindParamter bp = ParamterList[i];
                // An empty action defaults to the new-parameter action, even for parameters
                // skipped just below.
                if (string.IsNullOrEmpty(bp.ConstParmValue))
                    bp.ConstParmValue = CalculateIndicatorInfo.ParamActionType1;
                if (bp.DataType == "261" || bp.Paramter_object.IsHide)
                    continue;
                string rowNO = (i + 1).ToString();
                GarmeRia row = this.NewRow();
                row.CellList[0].CellValue = rowNO;
                row.CellList[1].CellValue = bp.IndicatorName;
                row.CellList[2].CellValue = bp.ConstParmValue;
                MapBp[bp] = row;
                MapRows[index++] = bp;
                // Each action blanks the fields of the other two actions on the parameter itself,
                // then copies them into cells 3 to 5, so model and grid agree from the start.
                // Column 3 is filled from Description rather than ShowNewParamterName.
                switch (bp.ConstParmValue)
                {
                    case "设置为新指标参数":
                        bp.ShowMergedParam = "";
                        bp.ConstValue = "";
                        row.CellList[3].CellValue = bp.Description;
                        row.CellList[4].CellValue = bp.ShowMergedParam;
                        row.CellList[5].CellValue = bp.ConstValue;
                        break;
                    case "设置为常量":
                        bp.ShowMergedParam = "";
                        bp.Description = "";
                        row.CellList[3].CellValue = bp.Description;
                        row.CellList[4].CellValue = bp.ShowMergedParam;
                        row.CellList[5].CellValue = bp.ConstValue;
                        break;
                    case "合并至新指标参数":
                        bp.Description = "";
                        bp.ConstValue = "";
                        row.CellList[3].CellValue = bp.Description;
                        row.CellList[4].CellValue = bp.ShowMergedParam;
                        row.CellList[5].CellValue = bp.ConstValue;
                        break;
                }
                this.DataSource.Rows.Add(row);
            }
            //确保默认值可以保存
            this.DataSource.IsHasNullDefaultValue = false;
            this.UpdateTable();
        }

        /// <summary>
        /// 设置参数类型为日期或者下拉时的显示方式
        /// </summary>
        /// <param name="bp"></param>
        /// <param name="row"></param>
        private void SetBPType(BindParamter bp, GarmeRia row)
        {
            // Writes CustomFormat and DateTimeValue on the table control itself, while IsDateTime
            // and IsCombox are set on the given row.
            var typeS = bp.Paramter_object.Type;
            var value = bp.ConstValue;//添加对常量赋初值
            // The first group of Type codes gets a full-date editor and the second a year-only
            // one; any other Type looks up its form type, and only DROPDOWN turns the row into a
            // combo box.
            switch (typeS)
            {
                case "100":
                case "285":
                case "451":
                case "118":
                case "101":
                case "283":
                case "102":
                case "119":
                case "267":
                case "272":
                case "273":
                case "310":
                case "121":
                case "260":
                case "284":
                case "606":
                    CustomFormat = "yyyy-MM-dd";
                    // An empty constant leaves DateTimeValue unchanged.
                    if (!string.IsNullOrEmpty(value))
                    {
                        DateTime dtv = DateTime.Now;
                        DateTime.TryParse(value, out dtv);
                        DateTimeValue = dtv;
                    }
                    row.IsDateTime = true;
                    break;
                case "103":
                case "116":
                case "117":
                case "312":
                    CustomFormat = "yyyy";
                    if (!string.IsNullOrEmpty(value))
                    {
                        DateTime dtv = DateTime.Now;
                        DateTime.TryParse(value, out dtv);
                        DateTimeValue = dtv;
                    }
                    row.IsDateTime = true;
                    break;
                default:
                    ParameterType tr = ParameterManagerNew.Intance.GetParamterDataType(typeS);
                    switch (tr.FORMTYPE)
                    {
                        case "CHECK":
                            break;
                        case "DROPDOWN":
                            row.IsCombox = true;
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// 将table中参数的更新传递给out指标参数
        /// </summary>
        /// <param name="IsSuccessed"></param>
        public void UpdateParams(out bool IsSuccessed)
        {
            // Starts true and is set false by any merge row whose target cannot be resolved.
            IsSuccessed = true;
            // Keys join Type and new name, so a merge row can only resolve to a new parameter of
            // its own Type with the same shown name. Example: Type "T1" with name "Start" gives
            // key "T1Start"; if two new parameters share a key, the later one in the list wins.
            Dictionary<string, BindParamter> shiftedWbpm = new Dictionary<string, BindParamter>();
            foreach (BindParamter bp in ParamterList)
            {
                // Reset for every parameter so only those currently on the constant action end up
                // flagged.
                bp.Paramter_object.IsSetConst = false;
                switch (bp.ConstParmValue)
                {
                    case "设置为新指标参数":
                        shiftedWbpm[bp.Paramter_object.Type + bp.ShowNewParamterName] = bp;
                        bp.Paramter_object.ShowNewDescription = bp.ShowNewParamterName;
                        // An empty new name keeps the existing description; otherwise the new name
                        // becomes the description on both the parameter object and the
                        // BindParamter.
                        bp.Paramter_object.Description = string.IsNullOrEmpty(bp.Paramter_object.ShowNewDescription)
                            ? bp.Paramter_object.Description
                            : bp.Paramter_object.ShowNewDescription;
                        bp.Description = bp.Paramter_object.Description;
                        break;
                    case "设置为常量":
                        // The constant becomes the parameter object's DefaultValue and is marked
                        // with IsSetConst.
                        bp.Paramter_object.DefaultValue = bp.ConstValue;
                        bp.Paramter_object.IsSetConst = true;
                        break;
                }
            }
            // Runs after every new-parameter key is registered, so a merge target may sit anywhere
            // in the list.
            foreach (BindParamter bp in ParamterList)
            {
                if (bp.ConstParmValue == CalculateIndicatorInfo.ParamActionType2)
                {
                    // A merge row fails if it never had a target or if its shown merge name
                    // matches no key; finding the key replaces the target but does not clear a
                    // failure from a missing earlier target.
                    if (bp.MergeBindParamter == null) IsSuccessed = false;
                    if (shiftedWbpm.ContainsKey(bp.Paramter_object.Type + bp.ShowMergedParam))
                    {
                        bp.MergeBindParamter = shiftedWbpm[bp.Paramter_object.Type + bp.ShowMergedParam];
                    }
                    else IsSuccessed = false;
                }
            }
        }

        /// <summary>
        /// 自动参数合并策略
        /// </summary>
        /// <param name="type"></param>
        public void AutoMergeParamters(MergeType type)
        {
            // NoMerge leaves every parameter untouched; any other MergeType applies the same
            // grouping by Type.
            if (type == MergeType.NoMerge) return;
            Dictionary<string, BindParamter> dictParameter = new Dictionary<string, BindParamter>();
            // First pass: the first parameter of each Type becomes a new parameter named after its
            // Description and loses any merge or constant value.
            foreach (BindParamter bindP in this.ParamterList)
            {
                if (!dictParameter.ContainsKey(bindP.Paramter_object.Type))
                {
                    bindP.ConstParmValue = CalculateIndicatorInfo.ParamActionType1;
                    bindP.ConstValue = "";
                    bindP.ShowMergedParam = "";
                    bindP.ShowNewParamterName = bindP.Description;
                    dictParameter[bindP.Paramter_object.Type] = bindP;
                }
            }
            // Second pass: every later parameter of the same Type merges into that first one and
            // copies its DefaultValue. Example: A and B of Type T and C of Type U leave A and C as
            // new parameters and B merged into A, with ShowMergedParam equal to A's name.
            foreach (BindParamter bindP in this.ParamterList)
            {
                if (dictParameter.ContainsKey(bindP.Paramter_object.Type))
                {
                    // The object casts force a reference comparison, so only the group's own first
                    // parameter is skipped.
                    if ((object)bindP != (object)dictParameter[bindP.Paramter_object.Type])
                    {
                        bindP.ConstParmValue = CalculateIndicatorInfo.ParamActionType2;
                        bindP.ShowNewParamterName = "";
                        bindP.ShowMergedParam = dictParameter[bindP.Paramter_object.Type].ShowNewParamterName;
                        bindP.MergeBindParamter = dictParameter[bindP.Paramter_object.Type];
                        bindP.DefaultValue = bindP.MergeBindParamter.DefaultValue;
                        bindP.ConstValue = "";
                    }
                }
            }
        }


        /// <summary>
        /// 当options发生改变时，刷新界面
        /// </summary>
        public void RefreshTableUi()
        {
            // Pushes the current parameter fields into their rows, for example after
            // AutoMergeParamters; parameters without a row are skipped.
            foreach (var bp in ParamterList)
            {
                this.UpdateTableData(bp);
            }
            this.Refresh();
        }

        /// <summary>
        /// 更新单行数据
        /// </summary>
        /// <param name="bp"></param>
        void UpdateTableData(BindParamter bp)
        {
            // Hidden parameters received no row in IniTable, so they are ignored here.
            if (!MapBp.ContainsKey(bp)) return;
            var row = MapBp[bp];
            row.CellList[2].CellValue = bp.ConstParmValue;
            row.CellList[3].CellValue = bp.ShowNewParamterName;
            row.CellList[4].CellValue = bp.ShowMergedParam;
            row.CellList[5].CellValue = bp.ConstValue;
        }
    }

    /// <summary>
    /// 数据中心右侧指标-TreeNode选择控件。
    /// </summary>
	public class TreeNodeSelectControl : System.Windows.Forms.UserControl
	{
        #region 自定义变量
        /// <summary>
        /// 数据中心通用TreeControl
        /// </summary>
        private TreeControl _treeControl;
        /// <summary>
        /// 根节点ID
        /// </summary>
        private int _rootId;
        /// <summary>
        /// 类型。
        /// </summary>
        private BrowserType _browserType;
        /// <summary>
        /// 是否移动到
        /// </summary>
        private bool isMoveTo;
        /// <summary>
        /// 选择指标TreeNode
        /// </summary>
        public Module.Analysis.Tree.TreeNode SelectedNode;
        #endregion

        #region 组件
        /// <summary>
        /// 标题
        /// </summary>
		private System.Windows.Forms.Label lblText;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
		private System.ComponentModel.Container components = null;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
		public TreeNodeSelectControl(int rootId, BrowserType browserType, bool isMovingTo)
		{
            //设置是否移动到
            isMoveTo = isMovingTo;
            //设置数据中心根节点
            _rootId = rootId;
            //设置类型。
            _browserType = browserType;
            //组件初始化逻辑
            InitializeComponent();
            //初始化大小。
            this.Size = new Size(DPIHelper.Instance.GetDPIValue(310), DPIHelper.Instance.GetDPIValue(424));
            //构建树
            InitTree();
		}
        #endregion

        #region 构建树结构
        /// <summary>
        /// 构建树结构
        /// </summary>
        private void InitTree()
        {
            //创建树
            _treeControl = new TreeControl(_rootId, _browserType, isMoveTo);
            //设置树TreeControl位置
            _treeControl.Location = new Point(DPIHelper.Instance.GetDPIValue(10), lblText.Bottom + DPIHelper.Instance.GetDPIValue(10));
            //设置树大小
            _treeControl.Size = new Size(DPIHelper.Instance.GetDPIValue(290), DPIHelper.Instance.GetDPIValue(310));
            //添加树到控件
            this.Controls.Add(_treeControl);

            // Tree placement uses lblText.Bottom and button width uses this.Width, so
            // InitializeComponent and the size assignment must run before InitTree. Buttons sit 16
            // scaled pixels under the tree and span the width less 2 scaled pixels.
            ButtonControlEx btnCtrlEx = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            btnCtrlEx.Location = new Point(DPIHelper.Instance.GetDPIValue(1), _treeControl.Bottom + DPIHelper.Instance.GetDPIValue(16));
            btnCtrlEx.Size = new Size(this.Width - DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(34));
            btnCtrlEx.ButtonClick += new ButtonControlEx.ButtonCLickHandler(buttonControlEx_ButtonClick);
            this.Controls.Add(btnCtrlEx);
        }
        #endregion

        #region 事件
        /// <summary>
        /// 初始化委托
        /// </summary>
        /// <param name="btnType"></param>
        public delegate void DbtnClick(IndicatorCalculatorUserControl.BtnType btnType);
        /// <summary>
        /// 初始化按钮事件
        /// </summary>
        public event IndicatorCalculatorUserControl.DbtnClick OnBtnClick;
        /// <summary>
        /// 处理按钮确定、取消事件
        /// </summary>
        /// <param name="id"></param>
        private void buttonControlEx_ButtonClick(String id)
        {
            // Only the id "ok" counts as confirmation; any other id is reported as Cancel.
            switch (id)
            {
                case "ok":
                    // The selection is copied before OnBtnClick is raised so handlers can read
                    // SelectedNode; with no subscribers nothing else happens.
                    this.SelectedNode = _treeControl.SelectedNode;
                    if (this.OnBtnClick != null)
                    {
                        this.OnBtnClick(IndicatorCalculatorUserControl.BtnType.OK);
                    }
                    break;
                default:
                    if (this.OnBtnClick != null)
                    {
                        this.OnBtnClick(IndicatorCalculatorUserControl.BtnType.Cancel);
                    }
                    break;
            }
        }
        #endregion

        #region 清理资源
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only components is disposed here; child controls such as the tree and buttons are
			// released by base.Dispose.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion

        #region 组件初始化
        /// <summary>
        /// 组件初始化逻辑
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //标题
            lblText = new System.Windows.Forms.Label();
            lblText.AutoSize = true;
            lblText.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            lblText.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(10), DPIHelper.Instance.GetDPIValue(10));
            lblText.Name = "lblText";
            lblText.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(83), DPIHelper.Instance.GetDPIValue(12));
            lblText.TabIndex = 0;
            lblText.Text = "移动到";
            this.Controls.Add(lblText);
            
            //MoveToForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TreeNodeSelectForm";
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_237_237_237;
            this.ResumeLayout(false);

        }
        #endregion
	}
    /// <summary>
    /// 数据中心右侧指标-TreeNode选择窗体
    /// </summary>
	public class TreeNodeSelectForm : BaseForm
    {
        #region 自定义变量
        /// <summary>
        /// 数据中心通用TreeControl
        /// </summary>
        private TreeControl _treeControl;
        /// <summary>
        /// 选择指标TreeNode
        /// </summary>
        private Module.Analysis.Tree.TreeNode _treeNode;
        #endregion

        #region 组件
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
		public TreeNodeSelectForm(int rootId, BrowserType browserType, bool isMoveTo)
		{
            //组件初始化逻辑
			InitializeComponent();
            //初始化大小。
            base.Size = new Size(DPIHelper.Instance.GetDPIValue(310), DPIHelper.Instance.GetDPIValue(424));
            //设置窗体不可调大小
            base.Style = EMBaseFormStyle.FORM_STYLE_MESSAGE;
            // Fixed-size message-style dialog with no maximize, minimize or taskbar entry.
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.ShowInTaskbar = false;

            //标题
            Label lblText = new Label();
            lblText.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            lblText.Location = new Point(DPIHelper.Instance.GetDPIValue(10), DPIHelper.Instance.GetDPIValue(10));
            lblText.Size = new Size(DPIHelper.Instance.GetDPIValue(83), DPIHelper.Instance.GetDPIValue(16));
            lblText.Text = "移动到";
            base.Controls.Add(lblText);

            //创建树
            _treeControl = new TreeControl(rootId, browserType, isMoveTo); //树
            //设置树TreeControl位置
            _treeControl.Location = new Point(DPIHelper.Instance.GetDPIValue(10), lblText.Bottom + DPIHelper.Instance.GetDPIValue(10));
            //设置树大小
            _treeControl.Size = new Size(DPIHelper.Instance.GetDPIValue(290), DPIHelper.Instance.GetDPIValue(318));
            //添加树到控件
            base.Controls.Add(_treeControl);
            //创建确定取消按钮
            ButtonControlEx btnCtrlEx = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            // Placed 6 scaled pixels under the tree, which is 318 tall here against 310 in
            // TreeNodeSelectControl.
            btnCtrlEx.Location = new Point(DPIHelper.Instance.GetDPIValue(1), _treeControl.Bottom + DPIHelper.Instance.GetDPIValue(6));
            btnCtrlEx.Size = new Size(base.Width - DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(34));
            btnCtrlEx.ButtonClick += new ButtonControlEx.ButtonCLickHandler(buttonControlEx_ButtonClick);
            base.Controls.Add(btnCtrlEx);
		}
        #endregion

        #region 事件
        /// <summary>
        /// 处理确定、取消按钮事件
        /// </summary>
        /// <param name="id"></param>
        private void buttonControlEx_ButtonClick(String id)
        {
            // The result comes back through DialogResult and SelectedTreeNode rather than through
            // an event.
            switch (id)
            {
                case "ok":
                    // Kept for SelectedTreeNode, read by the caller after an OK result.
                    _treeNode = this._treeControl.SelectedNode;
                    //设置返回结果OK。
                    base.DialogResult = DialogResult.OK;
                    break;
                default:
                    // Cancel clears any earlier pick so SelectedTreeNode returns null.
                    _treeNode = null;
                    //设置返回结果Cancel。
                    base.DialogResult = DialogResult.Cancel;
                    break;
            }
        }
        #endregion 
        
        #region 属性
        /// <summary>
        /// 选择的TreeNode
        /// </summary>
        public Module.Analysis.Tree.TreeNode SelectedTreeNode
        {
            // Null before any button press and after Cancel.
            get { return this._treeNode;}
        }
        #endregion

        #region 清理资源
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion

        #region 组件初始化
        /// <summary>
        /// 组件初始化逻辑
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "移动目录";
        }
        #endregion
	}
}
