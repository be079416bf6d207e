/*
 * Shows a parameter's description as a label and its default value in a text box. Each edit copies
 * the text into DefaultValue and the bound DataType, sets the method name to "custom", then raises
 * _chengedEvent. btnSelect runs GetRangeSelect on the text box, and SetRangeSelectVisible shows or
 * hides that button.
 */
using System;
using System.Windows.Forms;
using CalveTor.Data.Define.CustomIndicator.Entity;

namespace CalveTor.ParameterForm.Office
{
    public partial class OfficeTextBoxParaFrm : BaseUserControl
    {
        public OfficeTextBoxParaFrm()
        {
            InitializeComponent();
            DefaultValue.Value = "";
            DefaultValue.MethodName = "custom";
        }

        public override void InitializeData(ParamterObject _objParam)
        {
            if (this.DataType != null)
            {
                this.DataType = _objParam;
            }
            this.emLabelControl1.Text = _objParam.Description;
            this.DefaultValue.Value = _objParam.DefaultValue;
            // Setting Text can raise TextChanged, which writes the same value back through the
            // change handler.
            this.txtStockCode.Text = _objParam.DefaultValue.ToString();
        }

        public override void SetRangeSelectVisible(bool flag)
        {
            this.btnSelect.Visible = flag;
        }

        public void SetTitle(string text)
        {
            this.txtStockCode.Text = text;
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            GetRangeSelect(txtStockCode, e, false);
            // Reads the box after GetRangeSelect, so DefaultValue keeps whatever text the
            // selection left there.
            this.DefaultValue.Value = txtStockCode.Text;
            this.DefaultValue.MethodName = "custom";
        }

        private void txtStockCode_TextChanged(object sender, EventArgs e)
        {
            this.DefaultValue.Value = txtStockCode.Text;
            this.DataType.DefaultValue = DefaultValue.Value;
            this.DefaultValue.MethodName = "custom";
            // Subscribers are notified only after DefaultValue and DataType hold the new text.
            if (this._chengedEvent != null) this._chengedEvent(sender, e);
        }
    }

    /// <summary>
    /// Event data carrying one read-only string fixed at construction.
    /// </summary>
    public class TextChangeEventArgs : EventArgs
    {
        private string text;
        public TextChangeEventArgs(string message)
        {
            this.text = message;
        }

        public string Text
        {
            get
            {
                return this.text;
            }
        }
    }
}
