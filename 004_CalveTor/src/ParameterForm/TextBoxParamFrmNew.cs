/*
 * A free-text parameter editor. InitializeData shows the parameter's description and default. From
 * then on, each edit of the box writes the text back into DataType.DefaultValue and raises the
 * base control's change event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.Data.Define.CustomIndicator.Entity;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// Free-text parameter: a titled group with one input box whose text is the parameter's
    /// value.
    /// </summary>
    public class TextBoxParamFrmNew : BaseUserControl
    {
        private GroupBox groupBox1;
        public UCTextBox cbList;

        public TextBoxParamFrmNew()
        {
            groupBox1 = new GroupBox();
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Paint += new PaintEventHandler(CommonControlFun.GroupBox_Paint);
            cbList = new UCTextBox();
            cbList.TextBox.CanAlphabet = true;
            cbList.BackColor = Color.White;
            cbList.Location = new Point(DPIHelper.Instance.GetDPIValue(46), DPIHelper.Instance.GetDPIValue(21));
            cbList.Size = new Size(DPIHelper.Instance.GetDPIValue(180), DPIHelper.Instance.GetDPIValue(22));
            cbList.TextBox.TextChanged += new EventHandler(TextBox_TextChanged);
            groupBox1.Controls.Add(cbList);
            Controls.Add(groupBox1);
            Size = new Size(280, 60);
        }

        /// <summary>
        /// A null parameter gets a fresh ParamterObject. Writing the default into the box fires
        /// TextBox_TextChanged when the text changes, so a default of 5 comes back as the string
        /// "5" and the change event is raised during initialisation.
        /// </summary>
        public override void InitializeData(ParamterObject _objParam)
        {
            DataType = _objParam ?? new ParamterObject();
            if (!string.IsNullOrEmpty(DataType.Description))
                groupBox1.Text = DataType.Description;
            if (DataType.DefaultValue != null)
                cbList.TextBox.Text = DataType.DefaultValue.ToString();
        }

        public void SetTitle(string text)
        {
            groupBox1.Text = text;
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // This covers text typed before InitializeData has set DataType.
            if (DataType == null)
                DataType = new ParamterObject();
            // The value is always stored as a string, whatever type the default had before.
            DataType.DefaultValue = cbList.TextBox.Text;
            if (_chengedEvent != null)
                _chengedEvent(sender, e);
        }
    }
}
