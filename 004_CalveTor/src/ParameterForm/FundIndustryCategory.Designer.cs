namespace CalveTor.ParameterForm
{
    public partial class FundIndustryCategory
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /** 
         * 设计器支持所需的方法 - 不要
         * 使用代码编辑器修改此方法的内容。
         */
        private void InitializeComponent()
        {
            this.rdbIndustryCategory2012 = new System.Windows.Forms.RadioButton();
            this.rdbIndustryCategory2001 = new System.Windows.Forms.RadioButton();
            this.emLabelControl1 = new System.Windows.Forms.Label();
            this.cbIndustryCategory2012 = new System.Windows.Forms.ComboBox();
            this.cbIndustryCategory2001 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // emLabelControl1
            // 
            this.emLabelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emLabelControl1.AutoSize = true;
            this.emLabelControl1.Location = new System.Drawing.Point(15, 22);
            this.emLabelControl1.Name = "emLabelControl1";
            this.emLabelControl1.Size = new System.Drawing.Size(48, 14);
            this.emLabelControl1.TabIndex = 3;
            this.emLabelControl1.Text = "行业类别";
            // 
            // rdbIndustryCategory2012
            // 
            this.rdbIndustryCategory2012.AutoSize = true;
            this.rdbIndustryCategory2012.Checked = true;
            this.rdbIndustryCategory2012.Location = new System.Drawing.Point(83, 22);
            this.rdbIndustryCategory2012.Name = "rdbIndustryCategory2012";
            this.rdbIndustryCategory2012.Size = new System.Drawing.Size(83, 16);
            this.rdbIndustryCategory2012.TabIndex = 4;
            this.rdbIndustryCategory2012.TabStop = true;
            this.rdbIndustryCategory2012.Tag = "";
            this.rdbIndustryCategory2012.Text = "证监会2012";
            this.rdbIndustryCategory2012.CheckedChanged += new System.EventHandler(this.rdbIndustryCategory_CheckedChanged);
            this.rdbIndustryCategory2012.UseVisualStyleBackColor = true;
            // 
            // rdbIndustryCategory2001
            // 
            this.rdbIndustryCategory2001.AutoSize = true;
            this.rdbIndustryCategory2001.Location = new System.Drawing.Point(83, 56);
            this.rdbIndustryCategory2001.Name = "rdbIndustryCategory2001";
            this.rdbIndustryCategory2001.Size = new System.Drawing.Size(83, 16);
            this.rdbIndustryCategory2001.TabIndex = 5;
            this.rdbIndustryCategory2001.Tag = "";
            this.rdbIndustryCategory2001.Text = "证监会2001";
            this.rdbIndustryCategory2001.CheckedChanged += new System.EventHandler(this.rdbIndustryCategory_CheckedChanged);
            this.rdbIndustryCategory2001.UseVisualStyleBackColor = true;
            // 
            // cbIndustryCategory2012
            // 
            this.cbIndustryCategory2012.Location = new System.Drawing.Point(172, 19);
            this.cbIndustryCategory2012.Name = "cbIndustryCategory2012";
            this.cbIndustryCategory2012.Size = new System.Drawing.Size(222, 21);
            this.cbIndustryCategory2012.TabIndex = 6;
            this.cbIndustryCategory2012.SelectedIndexChanged += new System.EventHandler(this.cbIndustryCategory_SelectedIndexChanged);
            // 
            // cbIndustryCategory2001
            // 
            this.cbIndustryCategory2001.Enabled = false;
            this.cbIndustryCategory2001.Location = new System.Drawing.Point(172, 53);
            this.cbIndustryCategory2001.Name = "cbIndustryCategory2001";
            this.cbIndustryCategory2001.Size = new System.Drawing.Size(222, 21);
            this.cbIndustryCategory2001.TabIndex = 6;
            this.cbIndustryCategory2001.SelectedIndexChanged += new System.EventHandler(this.cbIndustryCategory_SelectedIndexChanged);
            // 
            // FundIndustryCategory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbIndustryCategory2001);
            this.Controls.Add(this.cbIndustryCategory2012);
            this.Controls.Add(this.emLabelControl1);
            this.Controls.Add(this.rdbIndustryCategory2012);
            this.Controls.Add(this.rdbIndustryCategory2001);
            this.Name = "FundIndustryCategory";
            this.Size = new System.Drawing.Size(411, 97);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

 
        #endregion

        private System.Windows.Forms.RadioButton rdbIndustryCategory2012;
        private System.Windows.Forms.RadioButton rdbIndustryCategory2001;
        private System.Windows.Forms.Label emLabelControl1;
        private System.Windows.Forms.ComboBox cbIndustryCategory2012;
        private System.Windows.Forms.ComboBox cbIndustryCategory2001;
    }
}
