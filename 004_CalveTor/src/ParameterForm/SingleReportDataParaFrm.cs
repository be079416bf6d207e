/*
 * Lets the user pick a report period as a year and a quarter, and stores the pair in
 * DataType.DefaultValue as one string such as "2020-6-30". InitializeData must run before Load: it
 * stores the parameter object and fills both combo boxes, and the Load handler reads those lists
 * to preselect the items that match the incoming DefaultValue. The SelectedIndexChanged handlers
 * are attached only after preselection. From then on, each change to either box rebuilds
 * DefaultValue from the year value plus the quarter's month-day suffix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Entity;

namespace CalveTor.ParameterForm
{
    public partial class SingleReportDataParaFrm : BaseUserControl
    {
        /// <summary>
        /// Quarter items; each Value is the quarter-end month and day with a leading dash, which is
        /// appended to a year value.
        /// </summary>
        private List<DropDownItem> reportQuartor;
        private List<DropDownItem> reportYear;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SingleReportDataParaFrm()
        {
            InitializeComponent();
            this.Load += new EventHandler(SingleReportDataParaFrm_Load);
            // Both combo boxes share these handlers: releasing the mouse or pressing Return in
            // either one calls SetOkButtonFocus.
            cobox_year.MouseUp += cobox_year_MouseUp;
            cobox_year.KeyDown += cobox_year_KeyDown;
            cobox_quarterly.MouseUp += cobox_year_MouseUp;
            cobox_quarterly.KeyDown += cobox_year_KeyDown;
        }

        void cobox_year_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.SetOkButtonFocus();
            }
        }
        void cobox_year_MouseUp(object sender, MouseEventArgs e)
        {            
            this.SetOkButtonFocus();
        }

        void cobox_quarterly_SelectedIndexChanged(object sender, EventArgs e)
        {
            var yearItem = cobox_year.SelectedItem as DropDownItem;
            var quarterItem = cobox_quarterly.SelectedItem as DropDownItem;
            // Nothing is written until both boxes have a selection, so picking only a year leaves
            // DefaultValue unchanged.
            if (yearItem == null || quarterItem == null)
                return;
            // For year "2020" and quarter "-6-30" this stores "2020-6-30".
            this.DataType.DefaultValue = yearItem.Value + quarterItem.Value;
        }

        void cobox_year_SelectedIndexChanged(object sender, EventArgs e)
        {
            var yearItem = cobox_year.SelectedItem as DropDownItem;
            var quarterItem = cobox_quarterly.SelectedItem as DropDownItem;
            if (yearItem == null || quarterItem == null)
                return;
            this.DataType.DefaultValue = yearItem.Value + quarterItem.Value;
        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SingleReportDataParaFrm_Load(object sender, EventArgs e)
        {
            //初始化年份和季度数据
            string sTemp = DataType.DefaultValue.ToString();
            DateTime putDate;
            string year = string.Empty, quarter = string.Empty;
            //判断是否以日期类型传过来的数据。。
            if (DateTime.TryParse(sTemp, out putDate))
            {
                // A parseable date is split into its year and a "-month-day" suffix with no zero
                // padding, e.g. 2020-03-31 gives "2020" and "-3-31", matching the quarter item
                // values.
                year = putDate.Year.ToString();
                quarter = string.Format("-{0}-{1}", putDate.Month, putDate.Day);
            }
            else
            {
                switch (sTemp.Length)
                {
                    // A 9-character value is read as a 4-digit year and the year character,
                    // followed by a 4-character quarter name; any other length leaves both parts
                    // empty and nothing is preselected.
                    case 9:
                        year = sTemp.Substring(0, 4);
                        // For "2020年第二季度" this yields year "2020" and quarter name "第二季度", which
                        // maps to "-6-30".
                        quarter = sTemp.Substring(5, 4);
                        switch (quarter)
                        {
                            case "第一季度": quarter = "-3-31"; break;
                            case "第二季度": quarter = "-6-30"; break;
                            case "第三季度": quarter = "-9-30"; break;
                            case "第四季度":
                            // Any name other than the first three falls through to the
                            // fourth-quarter suffix.
                            default: quarter = "-12-31"; break;
                        }
                        break;
                }
            }
            //给dropdownlist赋值
            if (year != string.Empty && quarter != string.Empty)
            {
                // Matching is by Value; a year outside the list, or a date that is not a quarter
                // end such as "-4-15", leaves that box unselected.
                foreach (var t in reportYear)
                    if (t.Value == year)
                    { cobox_year.SelectedItem = t; break; }
                foreach (var t in reportQuartor)
                    if (t.Value == quarter)
                    { cobox_quarterly.SelectedItem = t; break; }
            }
            // Attached only after preselection so that setting SelectedItem above does not write
            // DefaultValue back.
            cobox_year.SelectedIndexChanged += cobox_year_SelectedIndexChanged;
            cobox_quarterly.SelectedIndexChanged += cobox_quarterly_SelectedIndexChanged;
        }
            
        /// <summary>
        /// 初始化基础数据
        /// </summary>
        /// <param name="_objParam"></param>
        public override void InitializeData(CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject _objParam)
        {
            this.DataType = _objParam;

            //初始化年份数据
            reportYear = new List<DropDownItem>();
            // Years run from the current year down to 1990 inclusive, newest first, each shown as
            // the number followed by 年 with the bare number as Value.
            int yearMix = 1990;
            int yearMax = DateTime.Now.Year;
            for (int i = yearMax; i >= yearMix; i--)
                reportYear.Add(new DropDownItem { Name = i + "年", Value = i.ToString() });
            cobox_year.Items.AddRange(reportYear.ToArray());
            //初始化季度数据
            reportQuartor = new List<DropDownItem>();
            reportQuartor.Add(new DropDownItem { Name = "第一季度", Value = "-3-31" });
            reportQuartor.Add(new DropDownItem { Name = "第二季度", Value = "-6-30" });
            reportQuartor.Add(new DropDownItem { Name = "第三季度", Value = "-9-30" });
            reportQuartor.Add(new DropDownItem { Name = "第四季度", Value = "-12-31" });
            cobox_quarterly.Items.AddRange(reportQuartor.ToArray());
        }

        /// <summary>
        /// 为Title重新赋值
        /// </summary>
        /// <param name="text"></param>
        public void SetTitle(string text)
        {
            // Replaces the text of the year label.
            this.lb_year.Text = text;
        }

    }
}
