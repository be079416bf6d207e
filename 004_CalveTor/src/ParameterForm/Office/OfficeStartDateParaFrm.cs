/*
 * Edits a single start date through a date picker, keeping the shared DefaultValue and the
 * parameter's DefaultValue in step with the picker text in yyyy/MM/dd form. Load resolves the
 * initial value as today, a parsed date, or the result of a named TimeParameter method. Every
 * later picker change is written back and announced through _chengedEvent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Data.Define.CustomIndicator;
namespace CalveTor.ParameterForm.Office
{
    public partial class OfficeStartDateParaFrm : BaseUserControl
    {
        public OfficeStartDateParaFrm()
        {
            InitializeComponent();
        }

        public override void InitializeData(ParamterObject _objParam)
        {
            if (DataType != null)
            {
                DataType = _objParam;
            }
            emLabelControl1.Text = _objParam.Description;
            DefaultValue.Value = _objParam.DefaultValue;
        }
        public override void SetRangeSelectVisible(bool flag) { btnSelect.Visible = flag; }

        //弹出区间选择对话框
        private void btnSelect_Click(object sender, EventArgs e)
        {
            GetRangeSelect(this.dtBeginDate, e, false);
        }

        private void OfficeStartDateParaFrm_Load(object sender, EventArgs e)
        {
            // An empty value falls back to today's date, and that text is stored back as the
            // value.
            if (DefaultValue.Value == null || DefaultValue.Value.ToString() == "")
            {
                this.dtBeginDate.Text = DateTime.Now.ToString("yyyy/MM/dd");
                DefaultValue.Value = dtBeginDate.Text;
            }
            else
            {
                DateTime tmpDate;
                if (DateTime.TryParse(DefaultValue.Value.ToString(), out tmpDate))
                {
                    this.dtBeginDate.Text = tmpDate.ToString("yyyy/MM/dd");
                }
                else
                {
                    string tmp = DefaultValue.Value.ToString();
                    // A value that is not a date is treated as a method reference: only the part
                    // after the last dot is kept, e.g. "A.B" gives "B". A text without a dot is
                    // kept whole, because LastIndexOf returns -1 and adding 1 gives index 0.
                    DefaultValue.Value = tmp.Substring(tmp.LastIndexOf(".") + 1);
                    string methodFormula = string.Format("{0}.{1}", typeof(TimeParameter).FullName, DefaultValue.Value);
                    DefaultValue.Value = GetMethodInfo.GetToolsMethodValue(methodFormula);
                    // If the method's result does not parse as a date, the picker keeps its own
                    // text, while DefaultValue still holds the method's result.
                    if (DateTime.TryParse(DefaultValue.Value.ToString(), out tmpDate))
                    {
                        this.dtBeginDate.Text = tmpDate.ToString("yyyy/MM/dd");
                    }
                }
            }
            DefaultValue.MethodName = "custom";
        }

        private void dtBeginDate_ValueChanged(object sender, TextChangeEventArgs e)
        {
            DefaultValue.Value = this.dtBeginDate.Text;
            DataType.DefaultValue = this.DefaultValue.Value;
            DefaultValue.MethodName = "custom";
            if (_chengedEvent != null)
            {
                this._chengedEvent(sender, e);
            }
        }
    }
}
