/*
 * Edits an end-date parameter through a date picker. InitializeData resolves computed defaults for
 * type codes "121" and "119" and sets the label. The Load handler converts the stored value to
 * picker text, and picker changes write back to DefaultValue.Value and DataType.DefaultValue
 * before raising _chengedEvent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalveTor.ParameterForm.Office
{
    public partial class OfficeEndDateParaFrm : BaseUserControl
    {
        public OfficeEndDateParaFrm()
        {
            InitializeComponent();
        }
        public override void InitializeData(Data.Define.CustomIndicator.Entity.ParamterObject _objParam)
        {
            if (_objParam.Type.Equals("121"))
                _objParam.DefaultValue = TimeParameter.GetLastTradingDate();
            else if (_objParam.Type.Equals("119"))
                _objParam.DefaultValue = TimeParameter.GetLastestClosingDate();

            // The parameter replaces DataType only when one is already set; the label and
            // DefaultValue.Value below use _objParam directly.
            if (DataType != null)
            {
                this.DataType = _objParam;
            }
            // The label keeps the text before the first "(", e.g. "End(report)" shows "End"; a
            // description without "(" is shown whole.
            emLabelControl1.Text = _objParam.Description.Contains("(") ? _objParam.Description.Substring(0,_objParam.Description.IndexOf("(")) : _objParam.Description;
            DefaultValue.Value = _objParam.DefaultValue;
        }

        public override void SetRangeSelectVisible(bool flag)
        {
            btnSelect.Visible = flag;
        }
        private void OfficeEndDateParaFrm_Load(object sender, EventArgs e)
        {
            if (DefaultValue.Value == null || DefaultValue.Value.ToString() == "")
            {
                dtEndDate.Text = DateTime.Now.ToString("yyyy/MM/dd");
                DefaultValue.Value = dtEndDate.Text;
            }
            else
            {
                DateTime dt;
                if (DateTime.TryParse(DefaultValue.Value.ToString(), out dt))
                {
                    dtEndDate.Text = dt.ToString("yyyy/MM/dd");
                }
                else
                {
                    // A non-date value is read as the name after its last dot and invoked on
                    // TimeParameter through GetMethodInfo.GetToolsMethodValue; the picker shows
                    // the result only if it parses as a date.
                    string text = DefaultValue.Value.ToString();
                    DefaultValue.Value = text.Substring(text.LastIndexOf(".") + 1);
                    string command = string.Format("{0}.{1}", typeof(TimeParameter).FullName, DefaultValue.Value);
                    DefaultValue.Value = GetMethodInfo.GetToolsMethodValue(command);
                    if (DateTime.TryParse(DefaultValue.Value.ToString(), out dt))
                    {
                        dtEndDate.Text = dt.ToString("yyyy/MM/dd");
                    }
                }
            }
            DefaultValue.MethodName = "custom";
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            GetRangeSelect(dtEndDate, e, false);
        }


        /// <summary>
        /// Both the control's DefaultValue and the parameter's DataType receive the same picker
        /// text on each change.
        /// </summary>
        private void dtEndDate_ValueChanged(object sender, TextChangeEventArgs e)
        {
            DefaultValue.Value = dtEndDate.Text;
            DataType.DefaultValue = dtEndDate.Text;
            DefaultValue.MethodName = "custom";

            if (_chengedEvent != null)
            {
                _chengedEvent(sender, e);
            }
        }

  

    }
}
