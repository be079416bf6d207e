/*
 * A parameter editor control that sets its DataType's DefaultValue in one of two ways. It stores
 * either the Value of one item chosen in a combo box or, when the range check box is ticked, a
 * "start-end" pair of years from two year-only pickers. On Load it fills the combo box from
 * DropDownItemList and restores the earlier choice from DefaultValue, treating any value
 * containing "-" as a range. Combo, picker and check box changes invoke the base _chengedEvent
 * delegate. The constructor hooks ChengedEvent to DropDownParamFrm_ChengedEvent, which validates
 * the input and writes the value back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.Global;
using CalveTor.UI.Base;
using static CalveTor.UI.Controls.ButtonControlExChart;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// 下拉框类型的自定义参数框
    /// </summary>
    public partial class RangeDateFrm : BaseUserControl
    {


        /// <summary>
        /// Items offered in cbList; read only when the control loads.
        /// </summary>
        private List<DropDownItem> _DropDownItemList;

        public RangeDateFrm()
        {
            InitializeComponent();
            this.ChengedEvent += new EventHandler(DropDownParamFrm_ChengedEvent);
            // Releasing the mouse or pressing Enter in the combo box moves focus to the OK button
            // through the base class.
            cbList.MouseUp += new MouseEventHandler(cbList_MouseUp);
            cbList.KeyDown += new KeyEventHandler(cbList_KeyDown);

        }

        void cbList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                SetOkButtonFocus();
            }
        }

        void cbList_MouseUp(object sender, MouseEventArgs e)
        {
            SetOkButtonFocus();
        }

        /// <summary>
        /// In range mode, a year after the current one or a start after the end only shows a prompt
        /// and leaves DefaultValue unchanged. Otherwise the picker texts, formatted "yyyy" by the
        /// designer, are joined with "-" into the form InitializeData parses back. In single mode
        /// the selected item's Value is stored, and a selection that is not a DropDownItem changes
        /// nothing.
        /// </summary>
        private void DropDownParamFrm_ChengedEvent(object sender, EventArgs e)
        {
            if (chMulti.Checked)
            {
                if (dateTimeEnd.Value.Year > DateTime.Now.Year || dateTimeStart.Value.Year > DateTime.Now.Year)
                {
                    MessageHelper.MessageShow("提示", "时间不能大于今年！", ButtonType.OK);
                }
                else if(dateTimeStart.Value.Year>dateTimeEnd.Value.Year)
                {
                    MessageHelper.MessageShow("提示", "开始时间不能大于结束时间！", ButtonType.OK);
                }
                else {
                    string text = DataType.Type;
                    DataType.DefaultValue = dateTimeStart.Text.ToString() + "-" + dateTimeEnd.Text.ToString();
                }
            }
            else
            {
                if (cbList.SelectedItem != null)
                {
                    if (cbList.SelectedItem is DropDownItem)
                    {
                        string value = (cbList.SelectedItem as DropDownItem).Value;
                        string text = DataType.Type;
                        DataType.DefaultValue = value;
                    }
                }
            }
        }
        /// <summary>
        /// 参数上支持绑定dropitem的list,用于多列相同的参数即可用此方法
        /// </summary>
        public List<DropDownItem> DropDownItemList
        {
            get { return _DropDownItemList; }
            set { _DropDownItemList = value; }
        }

        /// <summary>
        /// 界面初始化数据
        /// </summary>
        /// <param name="_objParam"></param>
        /// <param name="list"></param>
        public override void InitializeData(ParamterObject _objParam, List<DropDownItem> list)
        {
            // DataType is replaced only when it is already non-null, so a control without a
            // DataType keeps none after this call. The list is stored regardless.
            if (DataType != null && _objParam != null)
            {
                DataType = _objParam;
            }
            DropDownItemList = list;
        }

        private void DropDownParamFrm_Load(object sender, EventArgs e)
        {
            // Without an item list the combo box stays empty and no previous value is restored.
            if (DropDownItemList != null)
            {
                InitializeData();
            }
            
        }

        /// <summary>
        /// Range mode and single mode exclude each other: the pickers' panel and the combo box are
        /// never enabled together.
        /// </summary>
        private void chMulti_CheckedChanged(object sender, EventArgs e)
        {
            emPanelControl2.Enabled = chMulti.Checked;
            cbList.Enabled = !chMulti.Checked;
            if (_chengedEvent != null) _chengedEvent(sender, e);
        }

        private void InitializeData()
        {
            try
            {
                cbList.Items.AddRange(DropDownItemList.ToArray());
                string text = DataType.Type;
                if (DataType.DefaultValue != null)
                {

                    string value = DataType.DefaultValue.ToString();
                    // A "-" marks a saved range. Setting chMulti.Checked here also fires
                    // CheckedChanged, which toggles the panels and raises the change delegate, and
                    // each picker assignment raises it again.
                    if (value.IndexOf("-") != -1)
                    {
                        // Because of RemoveEmptyEntries, a value with only one non-empty part
                        // throws on values[1]. The catch below logs it and the remaining restore
                        // steps are skipped.
                        string[] values = value.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                        chMulti.Checked = true;
                        DateTime start = ParseRangeText(values[0]);
                        DateTime end = ParseRangeText(values[1]);
                        dateTimeStart.Value = start;
                        dateTimeEnd.Value = end;
                    }
                    else
                    {
                        // The first item whose Value equals or begins with the saved value wins,
                        // so item order decides between prefix matches. For example, a saved "1"
                        // picks whichever of "1" or "10" comes first.
                        foreach (DropDownItem item in cbList.Items)
                        {
                            if (item.Value == value || item.Value.StartsWith(value))
                            {
                                cbList.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With no saved value the first item is selected; with an empty list this
                    // throws and is logged.
                    cbList.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Accepts a full date text first, then a bare year from 1 to 9999 mapped to January 1 of
        /// that year. Anything else yields the current date and time.
        /// </summary>
        private static DateTime ParseRangeText(string text)
        {
            DateTime result;
            if (DateTime.TryParse(text, out result)) return result;
            int year;
            if (int.TryParse(text.Trim(), out year) && year >= 1 && year <= 9999) return new DateTime(year, 1, 1);
            return DateTime.Now;
        }

        /// <summary>
        /// 更新Combobox选择项
        /// </summary>
        /// <param name="obj"></param>
        public void UpdateComboxSelectedItem(ParamterObject obj)
        {
            
            // Returns early when given the control's own DataType object or when there is no saved
            // value. The match below uses DataType's value with the same first-prefix-match rule
            // as InitializeData.
            if (obj == DataType || DataType.DefaultValue == null) return;
                string value = DataType.DefaultValue.ToString();
                foreach (DropDownItem item in cbList.Items)
                {
                    if (item.Value == value || item.Value.StartsWith(value))
                    {
                        cbList.SelectedItem = item;
                        break;
                    }
                }
        }

        public void SetDropDownTitle(string text)
        {
            lblText.Text = text;
        }
        public void SetEmptyDataType()
        {
            if (DataType == null)
            {
                DataType = new ParamterObject();
            }
            // DefaultValue becomes a single space, not null, so a later InitializeData takes the
            // combo-match branch instead of selecting the first item.
            DataType.DefaultValue = " ";
           
        }

        /// <summary>
        /// Combo and picker changes all forward to the base delegate with the original sender and
        /// arguments.
        /// </summary>
        private void cbList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
            {
                _chengedEvent(sender,e);
            }
        }

        private void dateTimeStart_ValueChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
            {
                _chengedEvent(sender, e);
            }
        }

        private void dateTimeEnd_ValueChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
            {
                _chengedEvent(sender, e);
            }
        }
       
    }
}
