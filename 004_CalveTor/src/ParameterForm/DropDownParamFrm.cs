/*
 * A label-plus-dropdown parameter editor that works in one of two modes: a plain list of
 * DropDownItem entries, or a list of unit choices (UnitDropDownItem). A caller hands over the
 * items and parameter through InitializeData or InitializeUnitData, and the Load handler then
 * fills cbList and picks the starting entry. When the selection changes,
 * cbList_SelectedIndexChanged forwards to base._chengedEvent, and the constructor attaches
 * DropDownParamFrm_ChengedEvent through base.ChengedEvent. That handler writes the choice back
 * into base.DataType.DefaultValue in plain mode, or into base.UnitCodeItemProperty in unit mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CalveTor.Entity;
using CalveTor.Data.Define.CustomIndicator.Entity;
using EmCore;
using CalveTor.Global;

namespace CalveTor.ParameterForm
{
    public partial class DropDownParamFrm : BaseUserControl
    {
        /// <summary>
        /// Both lists are only stored by the Initialize methods. They are bound to cbList later, in
        /// DropDownParamFrm_Load, so they must be set before the control loads.
        /// </summary>
        private List<DropDownItem> _DropDownItemList;
        private List<UnitDropDownItem> _UnitDropDownItemList;

        public DropDownParamFrm()
        {
            InitializeComponent();

            base.ChengedEvent += new EventHandler(DropDownParamFrm_ChengedEvent);
            this.cbList.SelectedIndexChanged += new EventHandler(cbList_SelectedIndexChanged);

            // Releasing the mouse on the list, or pressing Return in it, hands focus to the OK
            // button through SetOkButtonFocus.
            this.cbList.MouseUp += new MouseEventHandler(cbList_MouseUp);
            this.cbList.KeyDown += new KeyEventHandler(cbList_KeyDown);
        }

        /// <summary>
        /// Which branch runs depends on the runtime type of the selected item, not on which list
        /// was supplied. SetOkButtonFocus runs even when nothing is selected.
        /// </summary>
        void DropDownParamFrm_ChengedEvent(object sender, EventArgs e)
        {
            if (cbList.SelectedItem != null)
            {
                if (cbList.SelectedItem is DropDownItem)
                {
                    string strValue = (cbList.SelectedItem as DropDownItem).Value;

                    ////修改为直接修改参数值，取消原有选择值赋值给单位，进行参数赋值，拆分为下拉（单位型） 下拉（非单位型）
                    string typeStr = base.DataType.Type;
                    // For "set" parameter types, DefaultValue holds a JSON list of NameValue
                    // entries instead of a single value. The entry whose Name equals the chosen
                    // item's Name gets Selected = true and every other entry gets false. For
                    // example, entries A (selected) and B, with B picked, become A false and B
                    // true.
                    if (CreateParameter.IsDropDownSet(typeStr))
                    {
                        List<NameValue> set = JSONHelper.DeserializeObject<List<NameValue>>(base.DataType.DefaultValue.ToString());
                        if (set != null)
                        {
                            string data = (cbList.SelectedItem as DropDownItem).Name;
                            for (int i = 0; i < set.Count; i++)
                            {
                                set[i].Selected = (set[i].Name == data ? true : false);
                            }
                        }
                        // The whole list is serialized back, so entries other than the chosen one
                        // keep their names and values.
                        base.DataType.DefaultValue = JSONHelper.SerializeObject(set);
                    }
                    else
                    {
                        // Non-set types store the item's internal Value, not its display Name.
                        base.DataType.DefaultValue = strValue;
                    }
                }
                else
                {
                    if (cbList.SelectedItem != null)
                    {
                        try
                        {
                            // Each unit field is copied one by one into the existing
                            // base.UnitCodeItemProperty object rather than replacing it. The empty
                            // catch means a failed cast or a missing target leaves the properties
                            // unchanged without any error.
                            UnitCodeItem unitItem = (cbList.SelectedItem as UnitDropDownItem).UnitCodeItemProperty;

                            base.UnitCodeItemProperty.ShowUnitCode = unitItem.ShowUnitCode;
                            base.UnitCodeItemProperty.UnitCoefficient = unitItem.UnitCoefficient;
                            base.UnitCodeItemProperty.UnitName = unitItem.UnitName;
                            base.UnitCodeItemProperty.UnitRelationDesc = unitItem.UnitRelationDesc;
                            base.UnitCodeItemProperty.UnitRelationName = unitItem.UnitRelationName;
                            base.UnitCodeItemProperty.UnitType = unitItem.UnitType;
                        }
                        catch
                        { }
                    }
                }
            }
            SetOkButtonFocus();

        }
        /// <summary>
        /// 下拉项设置
        /// </summary>
        public List<DropDownItem> DropDownItemList
        {
            get { return _DropDownItemList; }
            set { _DropDownItemList = value; }
        }
        /// <summary>
        /// 单位下拉项设置
        /// </summary>
        public List<UnitDropDownItem> UnitDropDownItemList
        {
            get { return _UnitDropDownItemList;}
            set {
                _UnitDropDownItemList = value; }
        }
        /// <summary>
        /// 下拉列表绑定数据
        /// </summary>
        /// <param name="_objParam"></param>
        /// <param name="list"></param>

        public override void InitializeData(ParamterObject _objParam, List<DropDownItem> list)
        {
            // _objParam only replaces the current parameter when the base already has one and
            // _objParam is not null. Otherwise the existing DataType, or its absence, stays as it
            // is.
            if (base.DataType != null)
            {
                if (_objParam != null)
                {
                    base.DataType = _objParam;
                }
            }
            // The list reference is kept as given, and the freshly created list is dropped right
            // away. A null list makes the Load handler skip plain-mode binding.
            this.DropDownItemList = new List<DropDownItem>();
            this.DropDownItemList = list;
        }
        public override void InitializeUnitData(List<UnitDropDownItem> list, UnitCodeItem unitCodeItem)
        {
            // This overwrites fields on the existing base.DataType, so one must already be
            // assigned before this call.
            base.UnitCodeItemProperty = unitCodeItem;

            // These settings turn the parameter into an Int32 equality parameter named UnitType.
            // Its Description becomes the label text in InntializeUnitData.
            base.DataType.DefaultValue = "0"; ;
            base.DataType.Name = "UnitType";
            base.DataType.Sign = ParamterObject.SignType.EQ;
            base.DataType.ParaType = "Int32";
            base.DataType.Type = "";
            base.DataType.Description = "单位";
            ////绑定数据
            this.UnitDropDownItemList = new List<UnitDropDownItem>();
            this.UnitDropDownItemList = list;
        }

        private void DropDownParamFrm_Load(object sender, EventArgs e)//DropDownParamFrm组件
        {
            #region 初始化组件显示
            // Each mode is bound if its list was supplied. Both append to the same cbList, so
            // supplying both lists puts both sets of items in one dropdown.
            if (this.DropDownItemList != null)
            {
                this.InitializeData();
            }

            if (this.UnitDropDownItemList != null)
            {
                this.InntializeUnitData();
            }
            #endregion
        }
        private void InitializeData()
        {
            try
            {
                // Changing SelectedIndex anywhere in the loading path raises SelectedIndexChanged,
                // so the change path also runs while the control loads.
                this.cbList.Items.AddRange(this.DropDownItemList.ToArray());
                string typeStr = base.DataType.Type;
                if (CreateParameter.IsDropDownSet(typeStr))
                {
                    List<NameValue> set = JSONHelper.DeserializeObject<List<NameValue>>(base.DataType.DefaultValue.ToString());
                    if (set != null)
                    {
                        // Position i in the stored set is treated as combo item i. If several
                        // entries are flagged Selected, the last one wins.
                        for (int i = 0; i < set.Count; i++)
                        {
                            if (set[i].Selected)
                            {
                                this.cbList.SelectedIndex = i;
                            }
                        }
                    }
                }

                // This still runs after the set-based choice. A selection made above survives
                // unless a later Value match replaces it.
                this.InitializeCbListItemSelect();
            }
            catch (Exception ex)
            {
                // Any failure while binding is logged and swallowed, which leaves the dropdown
                // partly filled.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        public void SetDropDownTitle(string text)
        {
            this.lblText.Text = text;
        }
        public void SetEmptyDataType()
        {
            if (base.DataType == null)
            {
                base.DataType = new CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject();
            }
            // A single space is stored, not an empty string. After this call DataType is never
            // null.
            base.DataType.DefaultValue = " ";
        }
        /// <summary>
        /// 单位下拉列表绑定数据
        /// </summary>
        private void InntializeUnitData()
        {
            try
            {
                // The label shows the Description set in InitializeUnitData.
                this.lblText.Text = base.DataType.Description;
                this.cbList.Items.AddRange(this.UnitDropDownItemList.ToArray());
                this.IniticalizeUnitCbListItemSelect();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 选中项设置
        /// </summary>
        private void InitializeCbListItemSelect()
        {
            ////根据默认值先根据内部值选，再根据字符选
            for (int j = 0; j < this.DropDownItemList.Count; j++)
            {
                // The match is tried first on the internal Value and then, only if nothing
                // matched, on the display Name. Within each pass the last match in the list wins.
                if (base.DataType.DefaultValue.ToString() == this.DropDownItemList[j].Value)
                {
                    this.cbList.SelectedItem = this.DropDownItemList[j];
                }
            }
            if (this.cbList.SelectedItem == null)
            {
                for (int j = 0; j < this.DropDownItemList.Count; j++)
                {
                    if (base.DataType.DefaultValue.ToString() == this.DropDownItemList[j].Name)
                    {
                        this.cbList.SelectedItem = this.DropDownItemList[j];
                    }
                }
            }

            try
            {
                // If nothing matched, the first item is used. On an empty list, setting index 0
                // throws, and the empty catch swallows it, so no item is selected.
                if (cbList.SelectedIndex == -1)
                {
                    cbList.SelectedIndex = 0;
                }
            }
            catch { }
        }
        /// <summary>
        /// 单位下拉列表默认选中项
        /// </summary>
        private void IniticalizeUnitCbListItemSelect()
        {
            for (int j = 0; j < this.UnitDropDownItemList.Count; j++)
            {
                // Unit choices are matched only on ShowUnitCode. The last matching item wins.
                if (base.UnitCodeItemProperty.ShowUnitCode == this.UnitDropDownItemList[j].UnitCodeItemProperty.ShowUnitCode)
                {
                    this.cbList.SelectedItem = this.UnitDropDownItemList[j];
                }
            }

            // This falls back to the first unit when nothing matched. The Count check avoids the
            // exception an empty list would cause.
            if ((this.cbList.SelectedItem == null) && (this.UnitDropDownItemList.Count > 0))
            {
                this.cbList.SelectedIndex = 0;
            }
        }
        #region 事件
        /// <summary>
        /// This does not handle the change itself. It forwards to whatever is registered in
        /// base._chengedEvent, and does nothing if that is null.
        /// </summary>
        private void cbList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (base._chengedEvent != null)
            {
                this._chengedEvent(sender, e);
            }
        }
        private void cbList_MouseUp(object sender, MouseEventArgs e)
        {
            SetOkButtonFocus();
        }
        private void cbList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SetOkButtonFocus();
            }
        }
        #endregion
    }
}
