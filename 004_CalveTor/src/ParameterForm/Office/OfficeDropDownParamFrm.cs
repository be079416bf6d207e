/*
 * Edits one parameter through a single combo box filled from a list of DropDownItem entries.
 * InitializeData sets the label and initial text from the parameter, loads the items, and selects
 * the one whose Value matches the default. Each selection change copies the item's Value into
 * DataType.DefaultValue and DefaultValue.Value and raises _chengedEvent.
 */
using CalveTor.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalveTor.ParameterForm.Office
{
    public partial class OfficeDropDownParamFrm : BaseUserControl
    {
        private List<DropDownItem> _DropDownItemList;
        public List<DropDownItem> DropDownItemList
        {
            get { return _DropDownItemList; }
            set { _DropDownItemList = value; }
        }

        public OfficeDropDownParamFrm()
        {
            InitializeComponent();
        }
        public override void InitializeData(Data.Define.CustomIndicator.Entity.ParamterObject _objParam, List<DropDownItem> list)
        {

            // DataType takes _objParam only when a DataType is already set; the lines below read
            // DataType, while the item lookup compares against _objParam.
            if (DataType != null)
            {
                this.DataType = _objParam;
            }
            this.DropDownItemList = new List<DropDownItem>();
            // The property ends up referring to the caller's list itself, so later changes to that
            // list are seen here.
            this.DropDownItemList = list;
            this.lblText.Text = this.DataType.Description;
            // A default containing "{" or ":" shows the first item's name. Otherwise the codes "1"
            // to "4" and their short names map to full report names, e.g. "2" shows "母公司报表", and
            // any other value is shown as is.
            if (this.DataType.DefaultValue.ToString().Contains("{") || this.DataType.DefaultValue.ToString().Contains(":"))
            {
                this.cbList.Text = list[0].Name;
            }
            else
            {
                string strText = this.DataType.DefaultValue.ToString();
                switch (strText)
                {
                    case "合并":
                    case "1":
                        strText = "合并报表";
                        break;
                    case "母公司":
                    case "2":
                        strText = "母公司报表";
                        break;
                    case "合并调整":
                    case "3":
                        strText = "合并报表（调整）";
                        break;
                    case "母公司调整":
                    case "4":
                        strText = "母公司报表（调整）";
                        break;
                    default:
                        break;
                }
                this.cbList.Text = strText;
            }
            this.cbList.Items.AddRange(this.DropDownItemList.ToArray());
            // The first item whose Value equals the default is selected, which runs
            // cbList_SelectedIndexChanged; with no match the text set above stays, since the box
            // is editable.
            DropDownItem lookupDropDownItem = null;
            if (this.DataType != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Value == _objParam.DefaultValue.ToString())
                    {
                        lookupDropDownItem = list[i];
                        break;
                    }
                }
                if (lookupDropDownItem != null)
                    this.cbList.SelectedItem = lookupDropDownItem;
            }
            else
            {
                this.cbList.SelectedIndex = 0;
            }
        }
      

        private void DropDownParamFrm_Load(object sender, EventArgs e)
        {
        }

        private void InitializeData()
        {

        }

        /// <summary>
        /// Overrides the label text; InitializeData also sets it, so whichever runs last wins.
        /// </summary>
        public void SetDropDownTitle(string text)
        {
            lblText.Text = text;
        }

        /// <summary>
        /// The event is raised even when no item is selected, in which case nothing is written.
        /// </summary>
        private void cbList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbList.SelectedItem != null)
            {
                this.DataType.DefaultValue = (this.cbList.SelectedItem as DropDownItem).Value;
                this.DefaultValue.Value = (this.cbList.SelectedItem as DropDownItem).Value;
            }
            if (_chengedEvent != null) _chengedEvent(sender, e);
        }

  

    }
}
