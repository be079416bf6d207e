namespace CalveTor.ParameterForm
{
    partial class EndDateParaFrm
    {
        private System.Windows.Forms.Label emLabelControl1;
        private System.Windows.Forms.Panel emPanelControl1;
        protected System.Windows.Forms.DateTimePicker datePickerBox;
        private System.Windows.Forms.RadioButton radioButton9;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.ComponentModel.IContainer components = null;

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
            this.emLabelControl1 = new System.Windows.Forms.Label();
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.datePickerBox = new System.Windows.Forms.DateTimePicker();
            this.radioButton9 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.emPanelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // emLabelControl1
            // 
            this.emLabelControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.emLabelControl1.AutoSize = true;
            this.emLabelControl1.Location = new System.Drawing.Point(48, 50);
            this.emLabelControl1.Name = "emLabelControl1";
            this.emLabelControl1.TabIndex = 0;
            this.emLabelControl1.Text = "截止日期";
            // 
            // emPanelControl1
            // 
            this.emPanelControl1.Controls.Add(this.datePickerBox);
            this.emPanelControl1.Controls.Add(this.radioButton9);
            this.emPanelControl1.Controls.Add(this.emLabelControl1);
            this.emPanelControl1.Controls.Add(this.radioButton1);
            this.emPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(450, 82);
            this.emPanelControl1.TabIndex = 4;
            // 
            // datePickerBox
            // 
            this.datePickerBox.Location = new System.Drawing.Point(210, 50);
            this.datePickerBox.Name = "datePickerBox";
            this.datePickerBox.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.datePickerBox.CustomFormat = "yyyy-MM-dd";
            this.datePickerBox.Size = new System.Drawing.Size(164, 21);
            this.datePickerBox.TabIndex = 25;
            this.datePickerBox.ValueChanged += new System.EventHandler(this.datePickerBox_EditValueChanged);
            // 
            // radioButton9
            // 
            this.radioButton9.AutoSize = true;
            this.radioButton9.Location = new System.Drawing.Point(189, 53);
            this.radioButton9.Name = "radioButton9";
            this.radioButton9.Size = new System.Drawing.Size(14, 13);
            this.radioButton9.TabIndex = 9;
            this.radioButton9.TabStop = true;
            this.radioButton9.UseVisualStyleBackColor = true;
            this.radioButton9.CheckedChanged += new System.EventHandler(this.radioButton9_CheckedChanged);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(189, 16);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(47, 16);
            this.radioButton1.TabIndex = 1;
            this.radioButton1.TabStop = true;
            this.radioButton1.Tag = "GetLastestClosingDate";
            this.radioButton1.Text = "最新";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // EndDateParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.Name = "EndDateParaFrm";
            this.Size = new System.Drawing.Size(450, 82);
            this.Load += new System.EventHandler(this.EndDateParaFrm_Load);
            this.emPanelControl1.ResumeLayout(false);
            this.emPanelControl1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
