/*
 * Lets the user pick a value from two linked dropdowns. InitializeData fills comboBoxFirst with
 * the keys of a dictionary and keeps any preset value; on Load, InitializeAllData selects the key
 * and entry whose Value equals that preset. Changing the first selection refills comboBoxSecond
 * from that key's list, and each second-level selection writes its Value into
 * DataType.DefaultValue. InitializeData is expected to run before Load, since InitializeAllData
 * reads DataType and dict.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// 行业标准参数设置界面
    /// </summary>
    public partial class CascadeParamFrm : BaseUserControl
    {
        /// <summary>
        /// Keys are the items shown in comboBoxFirst; each list holds the entries offered in
        /// comboBoxSecond once that key is selected.
        /// </summary>
        private Dictionary<DropDownItem, List<DropDownItem>> dict;

        public CascadeParamFrm()
        {
            InitializeComponent();
            comboBoxFirst.MouseUp += new MouseEventHandler(comboBoxFirst_MouseUp);
            comboBoxFirst.KeyDown += new KeyEventHandler(comboBoxFirst_KeyDown);
            comboBoxSecond.MouseUp += new MouseEventHandler(comboBoxFirst_MouseUp);
        }

        private void comboBoxFirst_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) {
                this.SetOkButtonFocus();
            }
        }

        void comboBoxFirst_MouseUp(object sender, MouseEventArgs e)
        {
            this.SetOkButtonFocus();
        }

        private void CascadeParamFrm_Load(object sender, EventArgs e)
        {
            this.InitializeAllData();
        }

        public void InitializeAllData()
        {
            // Every list is searched for an entry whose Value equals the preset. The owning key is
            // selected first so that comboBoxFirst_SelectedIndexChanged refills comboBoxSecond
            // from that list, which is why index i then points at the matching entry. The break
            // leaves only the inner loop, so a match in a later key's list overrides an earlier
            // one.
            if (this.DataType.DefaultValue != null && this.DataType.DefaultValue.ToString().Length > 0) {
                foreach (DropDownItem item in comboBoxFirst.Items) {
                    if (dict.ContainsKey(item)) {
                        List<DropDownItem> li = dict[item];
                        for (int i = 0; i < li.Count; i++) {
                            if (li[i].Value == this.DataType.DefaultValue.ToString()) {
                                comboBoxFirst.SelectedItem = item;
                                comboBoxSecond.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
            } else if (comboBoxFirst.Items.Count > 0) {
                // Only selects when comboBoxFirst has items.
                comboBoxFirst.SelectedIndex = 0; //下拉菜单选中第一个选项
            }
        }

        private void comboBoxFirst_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing first keeps entries of the previous key out of the list; a key with a null
            // or empty list leaves comboBoxSecond empty.
            comboBoxSecond.Items.Clear();
            comboBoxSecond.Text = "";
            DropDownItem key = comboBoxFirst.SelectedItem as DropDownItem;
            if (key != null) {
                if (dict.ContainsKey(key)) {
                    List<DropDownItem> li = dict[key];
                    if (li != null && li.Count > 0) {
                        for (int i = 0; i < li.Count; i++) {
                            comboBoxSecond.Items.Add(li[i]);
                        }
                        // This raises comboBoxSecond_SelectedIndexChanged, which overwrites
                        // DataType.DefaultValue with the first entry's Value.
                        comboBoxSecond.SelectedIndex = 0;//下拉菜单选中第一个选项
                    }
                }
            }
        }

        private void comboBoxSecond_SelectedIndexChanged(object sender, EventArgs e)
        {
           if (DataType != null) {
               DataType.DefaultValue = (comboBoxSecond.SelectedItem as DropDownItem).Value;
           }
            this.SetOkButtonFocus();
        }

        public override void InitializeData(ParamterObject _objParam, Dictionary<DropDownItem, List<DropDownItem>> dict, string[] captions)
        {
            this.DataType = _objParam;
            if (this.DataType == null) {
                this.DataType = new ParamterObject();
            }
            this.dict = dict;
            if (dict != null && dict.Count > 0) {
                foreach (DropDownItem key in dict.Keys) {
                    comboBoxFirst.Items.Add(key);
                }
                // The preset is saved because SelectedIndex = 0 cascades through both handlers and
                // replaces DefaultValue with the first entry's Value; restoring it lets
                // InitializeAllData find the preset on Load.
                var presetValue = this.DataType.DefaultValue;
                comboBoxFirst.SelectedIndex = 0;//下拉菜单选中第一个选项  
                if (presetValue != null && presetValue.ToString().Length > 0) {
                    this.DataType.DefaultValue = presetValue;
                }
            }

            // The designer's label texts are replaced only when at least two captions are given;
            // extra entries are ignored.
            if (captions != null && captions.Length >= 2) {
                lblFirst.Text = captions[0];
                lblSecond.Text = captions[1];
            }
        }
    }
}
