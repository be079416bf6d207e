/*
 * Edits an end-date parameter, offering either a fixed "latest" rule (radioButton1) or a custom
 * date taken from the picker (radioButton9). On Load, InitializeAllData reads the stored
 * DefaultValue to choose which option starts checked. From then on, every radio or picker change
 * goes through customizeDateTime, which writes the result into base.DefaultValue and
 * base.DataType.DefaultValue.
 */
using EmCore;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Global;
using System;
using System.Windows.Forms;

namespace CalveTor.ParameterForm
{
    public partial class EndDateParaFrm : BaseUserControl
    {
        private DateTime reportTime;
        public EndDateParaFrm()
        {
            InitializeComponent();
            this.datePickerBox.Value = DateTime.Now;
        }

        /// <summary>
        /// 初始化截止日期信息
        /// </summary>
        /// <param name="_objParam"></param>
        public override void InitializeData(ParamterObject _objParam)
        {
            // _objParam replaces the current parameter only if one already exists, which can set
            // it to null. A DataType that is null afterwards is replaced with an empty
            // ParamterObject.
            if (base.DataType != null)
            {
                base.DataType = _objParam;
            }
            if (base.DataType == null)
            {
                base.DataType = new CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject();
            }
        }

        /// <summary>
        /// 初始化所有数据
        /// </summary>
        public void InitializeAllData()
        {
            try
            {
                //加载选中状态
                string time = base.DataType.DefaultValue.ToString();

                // The stored value is read before the picker is reset, because setting the
                // picker's Value can raise ValueChanged. That handler checks the custom option and
                // overwrites DataType.DefaultValue with the picker date.
                this.reportTime = DateTime.Now;
                this.datePickerBox.Value = this.reportTime;

                // A stored value opens as a custom date only if it parses and is at least 10
                // characters long, the length of a "yyyy-MM-dd" string. Anything else opens as
                // "latest".
                if (DateTime.TryParse(time, out reportTime) && time.Length >= 10)
                {
                    this.datePickerBox.Value = this.reportTime;
                    this.radioButton9.Checked = true;
                }
                else
                {
                    // Checking this unchecks radioButton9. The CheckedChanged events then store
                    // the "latest" method name.
                    radioButton1.Checked = true;
                }

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
      
        private void EndDateParaFrm_Load(object sender, EventArgs e)
        {
            this.InitializeAllData();
        }
        /// <summary>
        /// 自定义日期
        /// </summary>
        private void radioButton9_CheckedChanged(object sender, EventArgs e)
        {
            this.customizeDateTime();
        }
        /// <summary>
        /// 最新日期
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton sen = (RadioButton)sender;
            this.customizeDateTime();
        }
       
        /// <summary>
        /// Editing the date switches to the custom option before storing it, so a picked date is
        /// never ignored while "latest" is checked.
        /// </summary>
        private void datePickerBox_EditValueChanged(object sender, EventArgs e)
        {
            ////处理选项选中
            if (!radioButton9.Checked)
                radioButton9.Checked = true;
            ////处理选项选中
            this.customizeDateTime();

            this.datePickerBox.Focus();
        }
        private void customizeDateTime()
        {
            // CheckedChanged fires both when a radio is cleared and when one is checked. This
            // method reads the current radio state, so either event gives the same result.
            if (radioButton9.Checked)
            {
                base.DefaultValue.Value = this.datePickerBox.Value.ToString("yyyy-MM-dd");
                base.DefaultValue.MethodName = "custom";
                // A custom choice stores the date string itself in DataType.DefaultValue.
                base.DataType.DefaultValue = base.DefaultValue.Value;
            }
            else if (radioButton1.Checked)
            {
                string strValueHash = radioButton1.Tag.ToString();
                // The full method name is the TimeParameter type name plus "." plus radioButton1's
                // Tag. Its current value comes from GetMethodInfo.GetToolsMethodValue. DataType
                // stores the method name, not a date, so on reload it fails the date parse and
                // "latest" is checked again.
                string methodFull = typeof(TimeParameter).FullName + "." + strValueHash;
                base.DefaultValue.Value = GetMethodInfo.GetToolsMethodValue(methodFull);
                base.DefaultValue.MethodName = methodFull;
                //更新参数
                base.DataType.DefaultValue = base.DefaultValue.MethodName;
            }
        }

        public override void SetLableText(string name)
        {
            // A null or empty name keeps the current label text.
            if (name != null && name.Length > 0)
            {
                this.emLabelControl1.Text = name;
            }
        }
    }
}
