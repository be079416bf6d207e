/*
 * Lets the user pick an industry category from one of two classification lists, each shown as a
 * radio button paired with a combo box. The chosen item is stored in DataType.DefaultValue as "1:"
 * plus its Value for the list under rdbIndustryCategory2012, or as "2:" plus its Value for the
 * list under rdbIndustryCategory2001. InitializeData parses that prefix back to pick the radio
 * button and the combo item, and later radio and combo changes rewrite the string. The Return key
 * or a mouse release in either combo calls SetOkButtonFocus.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.CommData;
using CalveTor.Entity;

namespace CalveTor.ParameterForm
{
    public partial class FundIndustryCategory : BaseUserControl
    {
        /// <summary>
        /// The items are loaded before the extra handlers are attached. SelectedIndexChanged is
        /// already wired in InitializeComponent, so setting the index during loading runs
        /// cbIndustryCategory_SelectedIndexChanged.
        /// </summary>
        public FundIndustryCategory()
        {
            this.InitializeComponent();

            this.InitializeIndustryCategory(); 

            this.cbIndustryCategory2001.MouseUp += new MouseEventHandler(cbIndustryCategory2001_MouseUp);
            this.cbIndustryCategory2001.KeyDown += new KeyEventHandler(cbIndustryCategory2001_KeyDown);
            this.cbIndustryCategory2012.MouseUp += new MouseEventHandler(cbIndustryCategory2012_MouseUp);
            this.cbIndustryCategory2012.KeyDown += new KeyEventHandler(cbIndustryCategory2012_KeyDown);
        }

        private void cbIndustryCategory2012_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SetOkButtonFocus();
            }
        }

        private void cbIndustryCategory2012_MouseUp(object sender, MouseEventArgs e)
        {
            SetOkButtonFocus();
        }

        private void cbIndustryCategory2001_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SetOkButtonFocus();
            }
        }

        private void cbIndustryCategory2001_MouseUp(object sender, MouseEventArgs e)
        {
            SetOkButtonFocus();
        }

        #region 行业分类
        /// <summary>
        /// 初始化行业分类数据
        /// </summary>
        private void InitializeIndustryCategory()
        {
            // Both item lists must be non-empty, because setting SelectedIndex to 0 on an empty
            // ComboBox throws.
            List<DropDownItem> li = ParameterMethod.GetIndustryCategory();
            this.cbIndustryCategory2001.Items.AddRange(li.ToArray());
            this.cbIndustryCategory2001.SelectedIndex = 0;

            li = ParameterMethod.GetIndustryCategoryNew();
            this.cbIndustryCategory2012.Items.AddRange(li.ToArray());
            this.cbIndustryCategory2012.SelectedIndex = 0;
        }

        /// <summary>
        /// 行业类别选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdbIndustryCategory_CheckedChanged(object sender, EventArgs e)
        {
            // Enables only the combo that belongs to the sender and stores that combo's current
            // item with its prefix. The handler runs for the button being cleared as well as for
            // the one being checked, since it does not test Checked.
            RadioButton rdbControl = sender as RadioButton;
            if (rdbControl != null)
            {
                if (rdbControl == this.rdbIndustryCategory2001)
                {
                    this.cbIndustryCategory2001.Enabled = true;
                    this.cbIndustryCategory2012.Enabled = false;
                    DropDownItem selectItem = this.cbIndustryCategory2001.SelectedItem as DropDownItem;
                    if (selectItem != null)
                        this.DataType.DefaultValue = "2:" + selectItem.Value;
                }
                else if (rdbControl == this.rdbIndustryCategory2012)
                {
                    this.cbIndustryCategory2001.Enabled = false;
                    this.cbIndustryCategory2012.Enabled = true;
                    DropDownItem selectItem = this.cbIndustryCategory2012.SelectedItem as DropDownItem;
                    if (selectItem != null)
                        this.DataType.DefaultValue = "1:" + selectItem.Value;
                }
            }
        }

        public override void InitializeData(ParamterObject _objParam)
        {
            this.DataType = _objParam;
            // A value of false selects the 2001 list. It stays false for a blank value, a first
            // part other than "1", or text with more than one colon.
            bool thisTimeRdbEnable = false;
            if (_objParam.DefaultValue != null && !string.IsNullOrEmpty(_objParam.DefaultValue.ToString().Trim()))
            {
                // For example, "1:X" splits into "1" and "X", checks the 2012 list and looks for X
                // there, while "2" alone selects the 2001 list with an empty code.
                string[] deFalutValue = _objParam.DefaultValue.ToString().Split(':');
                string defalutvaulestr = string.Empty;
                // Split never returns null, so this branch runs for every non-blank value.
                if (deFalutValue != null)
                {
                    if (deFalutValue.Length == 2)
                    {
                        thisTimeRdbEnable = deFalutValue[0].Equals("1") ? true : false; ;
                        defalutvaulestr = deFalutValue[1];
                    }
                    else if (deFalutValue.Length == 1)
                    {
                        thisTimeRdbEnable = deFalutValue[0].Equals("1") ? true : false;
                    }
                    // The code is already held in a local, which matters here: changing Checked
                    // can run the radio handler and overwrite DefaultValue with the combo's
                    // current item before IniticalizeUnitCbListItemSelect looks for the stored
                    // code.
                    this.cbIndustryCategory2012.Enabled = thisTimeRdbEnable;
                    this.cbIndustryCategory2001.Enabled = !thisTimeRdbEnable;
                    this.rdbIndustryCategory2012.Checked = thisTimeRdbEnable;
                    this.rdbIndustryCategory2001.Checked = !thisTimeRdbEnable;
                    //initalize combox
                    this.IniticalizeUnitCbListItemSelect(thisTimeRdbEnable, defalutvaulestr); 
                }
            }
            else
            {
                // A null or blank value selects the 2001 list; DefaultValue is written only if
                // changing Checked runs the radio handler.
                this.cbIndustryCategory2012.Enabled = thisTimeRdbEnable;
                this.cbIndustryCategory2001.Enabled = !thisTimeRdbEnable;
                this.rdbIndustryCategory2012.Checked = thisTimeRdbEnable;
                this.rdbIndustryCategory2001.Checked = !thisTimeRdbEnable;
            }
        }

        /// <summary>
        /// initalize
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="code"></param>
        private void IniticalizeUnitCbListItemSelect(bool isNew, string code)
        {
            // The loop has no break, so when several items share the code the last one is
            // selected, and when none matches the current selection stays. Either way DefaultValue
            // is rewritten from the selected item, so an unknown code is replaced by that item's
            // Value.
            if (isNew)
            {
                for (int i = 0; i < this.cbIndustryCategory2012.Items.Count; i++)
                {
                    // Each item is cast to DropDownItem, which holds because both lists are filled
                    // from DropDownItem lists in InitializeIndustryCategory.
                    if (((Entity.DropDownItem)this.cbIndustryCategory2012.Items[i]).Value.Equals(code))
                    {
                        this.cbIndustryCategory2012.SelectedIndex = i;
                    }
                }
                DropDownItem selectItem = this.cbIndustryCategory2012.SelectedItem as DropDownItem;
                if (selectItem != null)
                    this.DataType.DefaultValue = "1:" + selectItem.Value;
            }
            else
            {
                for (int i = 0; i < this.cbIndustryCategory2001.Items.Count; i++)
                {
                    if (((Entity.DropDownItem)this.cbIndustryCategory2001.Items[i]).Value.Equals(code))
                    {
                        this.cbIndustryCategory2001.SelectedIndex = i;
                    }
                }
                DropDownItem selectItem = this.cbIndustryCategory2001.SelectedItem as DropDownItem;
                if (selectItem != null)
                    this.DataType.DefaultValue = "2:" + selectItem.Value;
            }
        }

        /// <summary>
        /// Writes the item of whichever combo raised the event, with that combo's own prefix,
        /// whether or not the combo is enabled.
        /// </summary>
        private void cbIndustryCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox thiscombox = sender as ComboBox;
            if (thiscombox != null)
            {
                if (thiscombox == this.cbIndustryCategory2001)
                {
                    DropDownItem selectItem = this.cbIndustryCategory2001.SelectedItem as DropDownItem;
                    if (selectItem != null)
                        this.DataType.DefaultValue = "2:" + selectItem.Value;
                }
                else if (thiscombox == this.cbIndustryCategory2012)
                {
                    DropDownItem selectItem = this.cbIndustryCategory2012.SelectedItem as DropDownItem;
                    if (selectItem != null)
                        this.DataType.DefaultValue = "1:" + selectItem.Value;
                }
            }
        }

        #endregion 行业分类
   
    }
}
