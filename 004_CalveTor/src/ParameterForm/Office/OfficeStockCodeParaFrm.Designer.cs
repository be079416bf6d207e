using System;
using System.Windows.Forms;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Data.Define.CustomIndicator;

namespace CalveTor.ParameterForm.Office
{
    public partial class OfficeStockCodeParaFrm : BaseUserControl, EmSecuAsst.ISecurityCallBack
    {
        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.TextBox txtStockCode;
        private System.Windows.Forms.Panel emPanelControl2;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Label emLabelControl1;
        private System.Windows.Forms.CheckBox ck_Security;
        bool isUsingKeySpirt = true;        

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 初始化
        /// </summary>
        public OfficeStockCodeParaFrm()
        {
            InitializeComponent();
            DefaultValue.Value = "";
            DefaultValue.MethodName = "custom";
        }

        public override void InitializeData(ParamterObject _objParam)
        {
            isUsingKeySpirt = false;
            if (DataType != null)
            {
                DataType = _objParam;
            }
            emLabelControl1.Text = _objParam.Description;
            DefaultValue.Value = _objParam.DefaultValue;
            txtStockCode.Text = _objParam.DefaultValue.ToString();

            isUsingKeySpirt = true;
        }

        public override void SetRangeSelectVisible(bool flag) { btnSelect.Visible = flag; }

        /// <summary>
        /// 设置证券精灵是否可见
        /// </summary>
        /// <param name="isShow"></param>
        public override void ShowSecurityCheckBox(bool isShow)
        {
            ck_Security.Visible = isShow;
        }

        //弹出区间选择对话框
        private void btnSelect_Click(object sender, EventArgs e)
        {
            isUsingKeySpirt = false;
            GetRangeSelect(this.txtStockCode, e, false);
            DefaultValue.Value = txtStockCode.Text;
            DefaultValue.MethodName = "custom";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region  Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.ck_Security = new System.Windows.Forms.CheckBox();
            this.btnSelect = new System.Windows.Forms.Button();
            this.emLabelControl1 = new System.Windows.Forms.Label();
            this.txtStockCode = new System.Windows.Forms.TextBox();
            this.emPanelControl2 = new System.Windows.Forms.Panel();
            this.emPanelControl1.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.emPanelControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // emPanelControl1
            // 
            this.emPanelControl1.Controls.Add(this.pnlRight);
            this.emPanelControl1.Controls.Add(this.emPanelControl2);
            this.emPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(430, 40);
            this.emPanelControl1.TabIndex = 1;
            // 
            // pnlRight
            // 
            this.pnlRight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRight.Controls.Add(this.ck_Security);
            this.pnlRight.Controls.Add(this.btnSelect);
            this.pnlRight.Controls.Add(this.txtStockCode);
            this.pnlRight.Location = new System.Drawing.Point(81, 3);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Padding = new System.Windows.Forms.Padding(6, 7, 6, 7);
            this.pnlRight.Size = new System.Drawing.Size(344, 34);
            this.pnlRight.TabIndex = 1;
            // 
            // ck_Security
            // 
            this.ck_Security.AutoSize = true;
            this.ck_Security.Checked = true;
            this.ck_Security.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ck_Security.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ck_Security.Location = new System.Drawing.Point(170, 8);
            this.ck_Security.Name = "ck_Security";
            this.ck_Security.Size = new System.Drawing.Size(96, 16);
            this.ck_Security.TabIndex = 26;
            this.ck_Security.Text = "启用键盘精灵";
            this.ck_Security.UseVisualStyleBackColor = true;
            this.ck_Security.CheckedChanged += new System.EventHandler(this.ck_Security_CheckedChanged);
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(135, 8);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(21, 16);
            this.btnSelect.TabIndex = 25;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // emLabelControl1
            // 
            this.emLabelControl1.AutoSize = true;
            this.emLabelControl1.Location = new System.Drawing.Point(4, 9);
            this.emLabelControl1.Name = "emLabelControl1";
            this.emLabelControl1.Size = new System.Drawing.Size(48, 14);
            this.emLabelControl1.TabIndex = 0;
            this.emLabelControl1.Text = "股票代码";
            // 
            // txtStockCode
            // 
            this.txtStockCode.Location = new System.Drawing.Point(9, 5);
            this.txtStockCode.Name = "txtStockCode";
            this.txtStockCode.Size = new System.Drawing.Size(120, 21);
            this.txtStockCode.TabIndex = 24;
            this.txtStockCode.TextChanged += new System.EventHandler(this.txtStockCode_TextChanged);
            this.txtStockCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtStockCode_KeyDown);
            // 
            // emPanelControl2
            // 
            this.emPanelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.emPanelControl2.Controls.Add(this.emLabelControl1);
            this.emPanelControl2.Location = new System.Drawing.Point(5, 3);
            this.emPanelControl2.Name = "emPanelControl2";
            this.emPanelControl2.Size = new System.Drawing.Size(70, 34);
            this.emPanelControl2.TabIndex = 0;
            // 
            // OfficeStockCodeParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.Name = "OfficeStockCodeParaFrm";
            this.Size = new System.Drawing.Size(430, 40);
            this.emPanelControl1.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.pnlRight.PerformLayout();
            this.emPanelControl2.ResumeLayout(false);
            this.emPanelControl2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// 代码编辑器输入代码
        /// </summary>
        private void txtStockCode_TextChanged(object sender, EventArgs e)
        {
            if (isUsingKeySpirt) EmSecuAsst.SecuAsstAPI.Show(this.txtStockCode, this, this, EmSecuAsst.Data.SecuAsstBlockType.SignalPackage);//设置精灵引用
            DefaultValue.Value = txtStockCode.Text;
            DataType.DefaultValue = this.DefaultValue.Value; 
            DefaultValue.MethodName = "custom";
            if (_chengedEvent != null)
            {
                this._chengedEvent(sender, (EventArgs)e);
            }
        }

        private void txtStockCode_KeyDown(object sender, KeyEventArgs e)
        {
            EmSecuAsst.SecuAsstAPI.KeyDownEvent(this.txtStockCode, e);//精灵开关
        }

        //接收证券精灵信息数据
        public void SecurityCallBack(EmCore.Security security)
        {
            if (security.EmCode != null) txtStockCode.Text = security.EmCode;
        }

        private void ck_Security_CheckedChanged(object sender, EventArgs e)
        {
            this.isUsingKeySpirt = this.ck_Security.Checked;
        }
    }
}
