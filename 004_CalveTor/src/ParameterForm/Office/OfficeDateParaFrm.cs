/*
 * Edits one date parameter through a date picker. InitializeData may replace the default with a
 * computed trading or closing date. The Load handler turns the stored value into picker text. Each
 * later picker change is written back to both DefaultValue.Value and DataType.DefaultValue before
 * _chengedEvent is raised.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalveTor.ParameterForm.Office
{
    public partial class OfficeDateParaFrm : BaseUserControl
    {
        public OfficeDateParaFrm()
        {
            InitializeComponent();
        }

        public override void InitializeData(Data.Define.CustomIndicator.Entity.ParamterObject _objParam)
        {
            emLabelControl1.Text = _objParam.Description;
            // Type codes "121" and "119" replace any supplied default with the result of
            // TimeParameter.GetLastTradingDate or GetLastestClosingDate respectively; other types
            // keep it.
            if (_objParam.Type.Equals("121"))
                _objParam.DefaultValue = TimeParameter.GetLastTradingDate();
            else if (_objParam.Type.Equals("119"))
                _objParam.DefaultValue = TimeParameter.GetLastestClosingDate();
            DefaultValue.Value = _objParam.DefaultValue;
        }

        public override void SetRangeSelectVisible(bool flag)
        {
            btnSelect.Visible = flag;
        }

        private void OfficeDateParaFrm_Load(object sender, EventArgs e)
        {
            if (DefaultValue.Value == null || DefaultValue.Value.ToString() == "")
            {
                specialDateTimePicker1.Text = DateTime.Now.ToString("yyyy/MM/dd");
                DefaultValue.Value = specialDateTimePicker1.Text;
            }
            else
            {
                DateTime dt;
                if (DateTime.TryParse(DefaultValue.Value.ToString(), out dt))
                {
                    specialDateTimePicker1.Text = dt.ToString("yyyy/MM/dd");
                }
                else
                {
                    // A value that is not a date is treated as a method reference: the text after
                    // the last dot is the method name, or the whole text when there is no dot, and
                    // it is called on TimeParameter. For example, "X.GetLastTradingDate" becomes a
                    // call to TimeParameter.GetLastTradingDate. If the result still does not
                    // parse, the picker text is left unchanged.
                    string text = DefaultValue.Value.ToString();
                    DefaultValue.Value = text.Substring(text.LastIndexOf(".") + 1);
                    string command = string.Format("{0}.{1}", typeof(TimeParameter).FullName, DefaultValue.Value);
                    DefaultValue.Value = GetMethodInfo.GetToolsMethodValue(command);
                    if (DateTime.TryParse(DefaultValue.Value.ToString(), out dt))
                    {
                        specialDateTimePicker1.Text = dt.ToString("yyyy/MM/dd");
                    }
                }
            }
            // MethodName is "custom" on every path, including after a method reference was
            // resolved.
            DefaultValue.MethodName = "custom";
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            GetRangeSelect(specialDateTimePicker1, e, false);
        }

        private void specialDateTimePicker1_ValueChanged(object sender, TextChangeEventArgs e)
        {
            DefaultValue.Value = specialDateTimePicker1.Text;
            DataType.DefaultValue = specialDateTimePicker1.Text;
            DefaultValue.MethodName = "custom";
            if (_chengedEvent != null)
            {
                _chengedEvent(sender, e);
            }
        }



    }
}
