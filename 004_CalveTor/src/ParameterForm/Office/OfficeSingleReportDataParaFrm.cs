/*
 * Lets the user pick a report year and a quarter end, and stores the pair in the parameter's
 * DefaultValue as one string, such as "2020" plus "-6-30" giving "2020-6-30". InitializeData must
 * run before Load, because it stores the parameter and fills the item lists that Load searches to
 * restore the saved choice. Load subscribes the selection handlers only after that restore. From
 * then on, each change in either box writes the combined value back and raises _chengedEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Entity;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Data.Define.CustomIndicator;
using CalveTor.Data.Define;

namespace CalveTor.ParameterForm.Office
{
    public partial class OfficeSingleReportDataParaFrm : BaseUserControl
    {
        List<DropDownItem> reportQuartor;
        List<DropDownItem> reportYear;

        /// <summary>
        /// 初始化
        /// </summary>
        public OfficeSingleReportDataParaFrm()
        {
            InitializeComponent();
            // Both boxes share these mouse and key handlers, so releasing the mouse or pressing
            // Enter in either one moves focus to the OK button.
            Load += new EventHandler(SingleReportDataParaFrm_Load);
            this.cobox_year.MouseUp += new MouseEventHandler(cobox_year_MouseUp);
            this.cobox_year.KeyDown += new KeyEventHandler(cobox_year_KeyDown);
            this.cobox_quarterly.MouseUp += new MouseEventHandler(cobox_year_MouseUp);
            this.cobox_quarterly.KeyDown += new KeyEventHandler(cobox_year_KeyDown);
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

        private void cobox_quarterly_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownItem y = cobox_year.SelectedItem as DropDownItem;
            DropDownItem q = cobox_quarterly.SelectedItem as DropDownItem;
            // Nothing is written until both a year and a quarter are selected, so a half-made
            // choice never replaces the stored value.
            if (y == null || q == null)
                return;
            string year = y.Value;
            string quartor = q.Value;
            DataType.DefaultValue = year + quartor;
            if (_chengedEvent != null)
                this._chengedEvent(sender, e);
        }

        private void cobox_year_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownItem y = cobox_year.SelectedItem as DropDownItem;
            DropDownItem q = cobox_quarterly.SelectedItem as DropDownItem;
            if (y == null || q == null)
                return;
            string year = y.Value;
            string quartor = q.Value;
            DataType.DefaultValue = year + quartor;
            if (_chengedEvent != null)
                this._chengedEvent(sender, e);
        }

        private void SingleReportDataParaFrm_Load(object sender, EventArgs e)
        {
            string parameterValue = DataType.DefaultValue.ToString();
            DateTime dt;
            string tmpYear = string.Empty;
            string tmpQuartor = string.Empty;
            // A value that parses as a date gives its year and an unpadded "-M-D" suffix, e.g.
            // "2020-06-30" gives "2020" and "-6-30". A date that is not a quarter end, such as
            // "2020-5-15", matches no quarter item and leaves that box unselected.
            if (DateTime.TryParse(parameterValue, out dt))
            {
                tmpYear = dt.Year.ToString();
                tmpQuartor = string.Format("-{0}-{1}", dt.Month, dt.Day);                
            }
            else
            {
                // Otherwise, a nine-character text is read as four year characters, one separator
                // at index 4, then a four-character quarter name. Any unknown name falls back to
                // the fourth quarter.
                if (parameterValue != null && parameterValue.Length == 9)
                {
                    tmpYear = parameterValue.Substring(0, 4);
                    switch (parameterValue.Substring(5, 4))
                    {
                        case "第一季度":
                            tmpQuartor = "-3-31";break;
                        case "第二季度":
                            tmpQuartor = "-6-30"; break;
                        case "第三季度":
                            tmpQuartor = "-9-30"; break;
                        case "第四季度":
                            tmpQuartor = "-12-31"; break;
                        default:
                            tmpQuartor = "-12-31"; break;
                    }                    
                }
            }

            if (tmpYear != string.Empty && tmpQuartor != string.Empty)
            {
                foreach (var item in reportYear)
                {
                    if (item.Value == tmpYear)
                    {
                        this.cobox_year.SelectedItem = item;
                        break;
                    }
                }

                foreach (var item in reportQuartor)
                {
                    if (item.Value == tmpQuartor)
                    {
                        this.cobox_quarterly.SelectedItem = item;
                        break;
                    }
                }
            }
            
            // Subscribing here, after the selections above, keeps the restore from rewriting
            // DataType.DefaultValue or firing the change event.
            this.cobox_year.SelectedIndexChanged += new EventHandler(this.cobox_year_SelectedIndexChanged);
            this.cobox_quarterly.SelectedIndexChanged += new EventHandler(this.cobox_quarterly_SelectedIndexChanged);
        }

        public override void InitializeData(ParamterObject _objParam)
        {
            this.DataType = _objParam;

            // Years run from the current year down to 1990, newest first, giving the current year
            // minus 1989 items. Name carries the 年 suffix for display, while Value holds the bare
            // digits used in the combined value.
            this.reportYear = new List<DropDownItem>();
            int sYear = 1990;
            int eYear = DateTime.Now.Year;
            for (int y = eYear; y >= sYear; y--)
            {
                DropDownItem item = new DropDownItem();
                item.Name = y.ToString() + "年";
                item.Value = y.ToString();
                this.reportYear.Add(item);
            }
            this.cobox_year.Items.AddRange(this.reportYear.ToArray());

            // Values are the quarter-end month-day suffixes that Load compares against and that
            // the selection handlers append to the year.
            this.reportQuartor = new List<DropDownItem>();
            DropDownItem q1 = new DropDownItem();
            q1.Name = "第一季度";
            q1.Value = "-3-31";
            this.reportQuartor.Add(q1);
            DropDownItem q2 = new DropDownItem();
            q2.Name = "第二季度";
            q2.Value = "-6-30";
            this.reportQuartor.Add(q2);
            DropDownItem q3 = new DropDownItem();
            q3.Name = "第三季度";
            q3.Value = "-9-30";
            this.reportQuartor.Add(q3);
            DropDownItem q4 = new DropDownItem();
            q4.Name = "第四季度";
            q4.Value = "-12-31";
            this.reportQuartor.Add(q4);
            this.cobox_quarterly.Items.AddRange(this.reportQuartor.ToArray());
        }

        /// <summary>
        /// Replaces only the year label; the quarter label keeps its text.
        /// </summary>
        public void SetTitle(string text)
        {
            this.lb_year.Text = text;
        }
    }
}
