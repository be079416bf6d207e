/*
 * Dialog shell that hosts one parameter-editing user control above OK and Cancel buttons.
 * LoadParamUC adds the control and sizes the form around it; SetDataSource passes a DataSet on
 * when that control is a DropDownSetParaFrm and repeats the sizing. On OK the form copies the
 * control's value into DefaultValue, raises ParameterCompletedEventHandler with it, and closes;
 * Cancel only closes. LoadParamUC has to come first, because without a hosted control OK only
 * closes and SetDataSource does nothing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Entity;
using CalveTor.Entity.EventArgs;

namespace CalveTor.ParameterForm
{
    public class CommonForm : Form
    {
        public event EventHandler ParameterCompletedEventHandler;

        /// <summary>
        /// The form itself is passed as sender; when no handler is attached nothing happens.
        /// </summary>
        public virtual void OnParameterCompletedEventHandler(ParameterCompletedEventArgs e)
        {
            if (ParameterCompletedEventHandler != null)
                ParameterCompletedEventHandler(this, e);
        }
        #region 属性
        private string _DescriptionName;

        public string DescriptionName
        {
            get { return _DescriptionName; }
            set { _DescriptionName = value; }
        }

        private ParameterDataType _DataType;

        public ParameterDataType DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }

        /// <summary>
        /// Created on the first OK click if still null and reused after that; each OK click clears
        /// its MethodName and, where a value is found, replaces its Value.
        /// </summary>
        StrReturnItem _DefaultValue;

        public StrReturnItem DefaultValue
        {
            get { return _DefaultValue; }
            set { _DefaultValue = value; }
        }


        #endregion

        private BaseUserControl paramUC = null;

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 初始化 <see cref="CommonForm"/> 类的新实例。
        /// </summary>
        public CommonForm()
        {
            InitializeComponent();
            FormBorderStyle = FormBorderStyle.FixedSingle;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A DropDownSetParaFrm supplies its value through GetDefaultValue; any other control
            // supplies DataType.DefaultValue as a string, and when that is null the earlier Value
            // is kept.
            if (paramUC != null) {
                if (this.DefaultValue == null) {
                    this.DefaultValue = new StrReturnItem();
                }
                this.DefaultValue.MethodName = string.Empty;

                if (paramUC is DropDownSetParaFrm) {
                    this.DefaultValue.Value = (paramUC as DropDownSetParaFrm).GetDefaultValue();
                } else {
                    if (paramUC.DataType != null && paramUC.DataType.DefaultValue != null) {
                        this.DefaultValue.Value =paramUC.DataType.DefaultValue.ToString();
                    }
                }
                ParameterCompletedEventArgs e1=new ParameterCompletedEventArgs();
                e1.DefaultValue = this.DefaultValue;
                OnParameterCompletedEventHandler(e1);
            }
            
            // Close runs after the event, so handlers get the value while the form is still open.
            Close();
        }
        
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel raises no event, so subscribers receive no value.
            Close();
        }

        public void LoadParamUC(BaseUserControl paramUC) {
            if (paramUC != null) {
                this.paramUC = paramUC;
                this.Controls.Add(paramUC);
                paramUC.BringToFront();
                // The form takes the control's width and places the buttons 5 pixels below it, 200
                // and 100 pixels from the right, then sets the client height 5 pixels below them;
                // a 407x75 control gives OK at (207, 80), Cancel at (307, 80) and, with 23-pixel
                // buttons, a client height of 108.
                this.Width = paramUC.Width;
                btnOK.Location = new Point(this.Width - 200, paramUC.Height + 5);
                btnCancel.Location = new Point(this.Width - 100, paramUC.Height + 5);
                this.ClientSize = new Size(this.Width, btnOK.Bottom + 5);
            }
        }

        public void SetDataSource(DataSet data) {
            if (paramUC != null) {
                if (paramUC is DropDownSetParaFrm) {
                    (paramUC as DropDownSetParaFrm).InsertData(data);
                    // The layout from LoadParamUC is repeated so the buttons and height follow the
                    // control's size after InsertData.
                    this.Width = paramUC.Width;
                    btnOK.Location = new Point(this.Width - 200, paramUC.Height + 5);
                    btnCancel.Location = new Point(this.Width - 100, paramUC.Height + 5);
                    this.ClientSize = new Size(this.Width, btnOK.Bottom + 5);
                }
            }
        }

        public void SetDataSource(DataSet data,string defaultValue)
        {
            if (paramUC != null) {
                if (paramUC is DropDownSetParaFrm) {
                    (paramUC as DropDownSetParaFrm).InsertData(data, defaultValue);
                    this.Width = paramUC.Width;
                    btnOK.Location = new Point(this.Width - 200, paramUC.Height + 5);
                    btnCancel.Location = new Point(this.Width - 100, paramUC.Height + 5);
                    this.ClientSize = new Size(this.Width, btnOK.Bottom + 5);
                }
            }
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(158, 124);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(72, 124);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // CommonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(305, 270);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommonForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CommonForm";
            this.ResumeLayout(false);

        }
    }
}
