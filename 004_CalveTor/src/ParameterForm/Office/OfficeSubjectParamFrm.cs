/*
 * Offers a drop-down of subject items for one parameter and stores the chosen item's number as the
 * parameter's default value. InitializeData builds the list through SetData, which reads the
 * indicator function mapping, keeps the entries whose ParameterName matches the parameter's Name
 * and sorts them numerically. It then preselects the entry equal to the current default.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.Entity;
using EmCore;
using EmAppBase;
using System.IO;
using System;
using CalveTor.Data.Define.CustomIndicator.Entity;

namespace CalveTor.ParameterForm.Office
{
    public partial class OfficeSubjectParamFrm : BaseUserControl
    {
        List<DropDownItem> _DropDownItemList;

        public OfficeSubjectParamFrm()
        {
            InitializeComponent();
        }

        public override void InitializeData(ParamterObject _objParam)
        {   
            if (DataType != null)
            {
                DataType = _objParam;
            }
            DropDownItemList = new List<DropDownItem>();
            this.lblText.Text = DataType.Description;
            // SetData must run after the list is created above, since it appends into
            // DropDownItemList.
            SetData();
            this.cbList.Items.AddRange(DropDownItemList.ToArray());
            DropDownItem selectedDefaultItem = null;
            for (int i = 0; i < DropDownItemList.Count; i++)
            {
                if (DropDownItemList[i].Value == _objParam.DefaultValue.ToString())
                {
                    selectedDefaultItem = DropDownItemList[i];
                    break;
                }
            }
            if (selectedDefaultItem != null)
                this.cbList.SelectedItem = selectedDefaultItem;
        }

        private void SetData()
        {
            var cache = new DictionaryCache();
            // The parsed mapping is shared through the cache under this key. On a miss, the XML
            // file under the application's config directory is loaded and cached with a
            // five-minute sliding expiration.
            IList<IndicatorFunctionMap> objList = cache.Get("IndicatorFunctionMapping") as List<IndicatorFunctionMap>;
            if (objList == null)
            {
                var app = ServiceHelper.GetService<IApp>();
                string fullFileName = System.IO.Path.Combine(app.ConfigDir, "Office\\Schema\\IndicatorFunctionMapping.xml");
                objList = XmlHelper<IndicatorFunctionMap>.XmlToEntityListByPath(fullFileName);
                cache.Set("IndicatorFunctionMapping", objList, CacheOptions.SlidingExpiration(new TimeSpan(0, 5, 0)));
            }
            foreach (var item in objList)
            {
                // The comparison ignores case.
                if (item.ParameterName.Equals(DataType.Name, StringComparison.OrdinalIgnoreCase))
                {
                    DropDownItem tempDropDownItem = new DropDownItem();
                    tempDropDownItem.Name = string.Format("{0}  {1}", item.WindNumber, item.ItemName); ;
                    tempDropDownItem.Value = item.WindNumber;
                    this.DropDownItemList.Add(tempDropDownItem);
                }
            }   
            //根据科目字段排序 
            this.DropDownItemList.Sort(delegate(DropDownItem item1, DropDownItem item2)
            {
                // Values are compared as integers, so "9" sorts before "10". Every matching
                // WindNumber must parse as an int or the sort fails.
                return int.Parse(item1.Value).CompareTo(int.Parse(item2.Value));
            });
        }

        public List<DropDownItem> DropDownItemList
        {
            get
            {
                return _DropDownItemList;
            }
            set
            {
                _DropDownItemList = value;
            }
        }

        private void cbList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cbList.SelectedItem != null)
            {
                string val = (this.cbList.SelectedItem as DropDownItem).Value;
                DataType.DefaultValue = val;
                DefaultValue.Value = val;
            }
            // The change event fires even when nothing is selected, though then no value is
            // written.
            if (_chengedEvent != null)
                this._chengedEvent(sender, e);
        }
    }
}
