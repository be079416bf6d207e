/*
 * Shows one parameter row with a label and a yyyy-MM-dd date picker. InitializeData attaches the
 * ParamterObject and sets the label. The Load event copies the parameter's DefaultValue into the
 * picker when it parses as a date. Each change in the picker writes the chosen day back to
 * DefaultValue as a DateTime at midnight.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System;

using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.CommData;

namespace CalveTor.ParameterForm
{
    public class DatePickerParaFrm : BaseUserControl
    {
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.DateTimePicker datePickerBox;
        private System.ComponentModel.IContainer components = null;
        public DatePickerParaFrm()
        {
            this.InitializeComponent();
            this.datePickerBox.Value = DateTime.Now;
        }

        #region 初始化
        /// <summary>
        /// A null parameter is replaced by an empty one. The label shows Description only when Name
        /// is non-empty; otherwise it keeps its current text.
        /// </summary>
        public override void InitializeData(ParamterObject _objParam)
        {
            this.DataType = _objParam;
            if (this.DataType == null)
            {
                this.DataType = new ParamterObject();
            }
            if (this.DataType.Name != null && this.DataType.Name.Length > 0)
            {
                this.lblText.Text = _objParam.Description;
            }
        }
        #endregion

        #region  选中该行数据，显示该数据所需参数
        public void InitializeAllData()
        {
            try
            {
                // If DefaultValue is null, ToString throws and the catch logs it. Text that does
                // not parse as a date leaves the picker unchanged. When the parsed date differs
                // from the picker's value, setting it raises ValueChanged, which writes the date
                // back to DefaultValue at midnight.
                string dateStr = DataType.DefaultValue.ToString();
                DateTime date = DateTime.Now;
                bool canValid = DateTime.TryParse(dateStr, out date);
                if (canValid)
                {
                    this.datePickerBox.Value = date;
                }
                
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }
        #endregion

        #region  修改标题
        /// <summary>
        /// 修改标题
        /// </summary>
        /// <param name="text"></param>
        public void SetTitle(string text)
        {
            this.lblText.Text = text;
        }
        #endregion

        #region 参数变动后，修改参数内的特别顺序参数
        private void datePickerBox_EditValueChanged(object sender, EventArgs e)
        {
            // The time of day is dropped: a value picked at 14:30 is stored as that day at
            // 00:00:00, and it is stored as a DateTime rather than as text.
            DateTime time = datePickerBox.Value;
           
            if (this.DataType == null)
            {
                this.DataType = new ParamterObject();
            }

            this.DataType.DefaultValue = this.DataType.DefaultValue = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0);
            datePickerBox.Focus();

        }

        #endregion

        private void DatePickerParaFrm_Load(object sender, EventArgs e)
        {
            this.InitializeAllData();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblText = new System.Windows.Forms.Label();
            this.datePickerBox = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(48, 13);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(48, 14);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "变动日期";
            //
            //datePickerBox
            //
            this.datePickerBox.Location = new System.Drawing.Point(189, 10);
            this.datePickerBox.Name = "datePickerBox";
            this.datePickerBox.Format = DateTimePickerFormat.Custom;
            this.datePickerBox.CustomFormat = "yyyy-MM-dd";
            this.datePickerBox.Size = new System.Drawing.Size(205, 21);
            this.datePickerBox.TabIndex = 0;
            this.datePickerBox.ValueChanged += new EventHandler(this.datePickerBox_EditValueChanged);
            // 
            // DatePickerParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.datePickerBox);
            this.Name = "DatePickerParaFrm";
            this.Size = new System.Drawing.Size(450, 40);
            this.Load += new EventHandler(this.DatePickerParaFrm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
