/*
 * Shows a two-level cascading choice: the first combo box lists the keys of a dictionary, and the
 * second lists the items mapped to the selected key. InitializeData must run first to fill the
 * first box and store the dictionary. The Load handler then calls InitializeAllData to restore a
 * saved choice. Picking a first-level item refills the second box and selects its first entry.
 * Each second-level selection writes that item's Value into DataType.DefaultValue and raises
 * _chengedEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalveTor.ParameterForm.Office
{
    public partial class OfficeCascadeParaFrm : BaseUserControl
    {
        public OfficeCascadeParaFrm()
        {
            InitializeComponent();
        }

        private void OfficeCascadeParaFrm_Load(object sender, EventArgs e)
        {
            InitializeAllData();
        }
        /// <summary>
        /// Maps each first-level item to its second-level items; set by InitializeData and read by
        /// both selection handlers.
        /// </summary>
        Dictionary<Entity.DropDownItem, List<Entity.DropDownItem>> dict;
        /// <summary>
        /// Selects the key whose list holds an item with Value equal to the saved default. Setting
        /// the key refills the second box and writes its first entry into the default, and
        /// SelectedIndex = i then writes the match back. For example, a default at index 1 under
        /// key B ends with B and that item selected. Only the inner loop breaks, so a later key
        /// holding the same value wins.
        /// </summary>
        public void InitializeAllData()
        {
            if (DataType.DefaultValue != null && DataType.DefaultValue.ToString().Length > 0)
            {
                foreach (Entity.DropDownItem key in comboBoxFirst.Items)
                {
                    if (dict.ContainsKey(key))
                    {
                        List<Entity.DropDownItem> value = dict[key];
                        for (int i = 0; i < value.Count; i++)
                        {
                            if (value[i].Value == DataType.DefaultValue.ToString())
                            {
                                comboBoxFirst.SelectedItem = key;
                                comboBoxSecond.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
            }
            else if (comboBoxFirst.Items.Count > 0)
            {
                comboBoxFirst.SelectedIndex = 0;
            }
        }

        private void comboBoxFirst_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBoxSecond.Items.Clear();
            comboBoxSecond.Text = "";
            Entity.DropDownItem item = comboBoxFirst.SelectedItem as Entity.DropDownItem;
            if (item != null)
            {
                if (dict.ContainsKey(item))
                {
                    if (dict[item] != null && dict[item].Count > 0)
                    {
                        for (int i = 0; i < dict[item].Count; i++)
                        {
                            comboBoxSecond.Items.Add(dict[item][i]);
                        }
                        comboBoxSecond.SelectedIndex = 0;
                    }
                }
            }
        }

        private void comboBoxSecond_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (DataType != null)
            {
                DataType.DefaultValue = (comboBoxSecond.SelectedItem as Entity.DropDownItem).Value;
            }
            if (_chengedEvent != null)
            {
                _chengedEvent(sender, e);
            }
        }

        public override void InitializeData(Data.Define.CustomIndicator.Entity.ParamterObject _objParam, Dictionary<Entity.DropDownItem, List<Entity.DropDownItem>> dict, string[] captions)
        {
            DataType = _objParam;
            if (DataType == null)
            {
                DataType = new Data.Define.CustomIndicator.Entity.ParamterObject();
            }
            this.dict = dict;
            if (dict != null && dict.Count > 0)
            {
                foreach (Entity.DropDownItem item in dict.Keys)
                {
                    comboBoxFirst.Items.Add(item);
                }
                // Selecting index 0 cascades into comboBoxSecond_SelectedIndexChanged, which
                // overwrites DefaultValue with the first second-level value; restoring it lets
                // InitializeAllData still find the stored choice on Load.
                var savedDefault = DataType.DefaultValue;
                comboBoxFirst.SelectedIndex = 0;
                DataType.DefaultValue = savedDefault;
            }
            // Captions replace the label texts only when at least two are given; otherwise the
            // designer texts stay.
            if (captions != null && captions.Length >= 2)
            {
                lblFirst.Text = captions[0];
                lblSecond.Text = captions[1];
            }
        }


    }
}
