namespace CalveTor.ParameterForm
{
    partial class RangeDateFrm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.cbList = new System.Windows.Forms.ComboBox();
            this.lblText = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.chMulti = new System.Windows.Forms.CheckBox();
            this.emPanelControl2 = new System.Windows.Forms.Panel();
            this.dateTimeEnd = new System.Windows.Forms.DateTimePicker();
            this.dateTimeStart = new System.Windows.Forms.DateTimePicker();
            this.emPanelControl1.SuspendLayout();
            this.emPanelControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // emPanelControl1
            // 
            this.emPanelControl1.Controls.Add(this.cbList);
            this.emPanelControl1.Controls.Add(this.lblText);
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(450, 40);
            this.emPanelControl1.TabIndex = 18;
            // 
            // cbList
            // 
            this.cbList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbList.Location = new System.Drawing.Point(189, 9);
            this.cbList.Name = "cbList";
            this.cbList.Size = new System.Drawing.Size(199, 20);
            this.cbList.TabIndex = 0;
            this.cbList.SelectedIndexChanged += new System.EventHandler(this.cbList_SelectedIndexChanged);
            // 
            // lblText
            // 
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(48, 12);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(29, 12);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "单位";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "时间范围";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(140, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "年到";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(235, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "年";
            // 
            // chMulti
            // 
            this.chMulti.AutoSize = true;
            this.chMulti.Location = new System.Drawing.Point(48, 48);
            this.chMulti.Name = "chMulti";
            this.chMulti.Size = new System.Drawing.Size(96, 16);
            this.chMulti.TabIndex = 17;
            this.chMulti.Text = "选择时间范围";
            this.chMulti.UseVisualStyleBackColor = true;
            this.chMulti.CheckedChanged += new System.EventHandler(this.chMulti_CheckedChanged);
            // 
            // emPanelControl2
            // 
            this.emPanelControl2.Controls.Add(this.dateTimeEnd);
            this.emPanelControl2.Controls.Add(this.dateTimeStart);
            this.emPanelControl2.Controls.Add(this.label1);
            this.emPanelControl2.Controls.Add(this.label2);
            this.emPanelControl2.Controls.Add(this.label3);
            this.emPanelControl2.Enabled = false;
            this.emPanelControl2.Location = new System.Drawing.Point(140, 41);
            this.emPanelControl2.Name = "emPanelControl2";
            this.emPanelControl2.Size = new System.Drawing.Size(300, 40);
            this.emPanelControl2.TabIndex = 19;
            // 
            // dateTimeEnd
            // 
            this.dateTimeEnd.CustomFormat = "yyyy";
            this.dateTimeEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimeEnd.Location = new System.Drawing.Point(170, 4);
            this.dateTimeEnd.Name = "dateTimeEnd";
            this.dateTimeEnd.ShowUpDown = true;
            this.dateTimeEnd.Size = new System.Drawing.Size(60, 21);
            this.dateTimeEnd.TabIndex = 4;
            this.dateTimeEnd.ValueChanged += new System.EventHandler(this.dateTimeEnd_ValueChanged);
            // 
            // dateTimeStart
            // 
            this.dateTimeStart.CustomFormat = "yyyy";
            this.dateTimeStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimeStart.Location = new System.Drawing.Point(75, 4);
            this.dateTimeStart.Name = "dateTimeStart";
            this.dateTimeStart.ShowUpDown = true;
            this.dateTimeStart.Size = new System.Drawing.Size(60, 21);
            this.dateTimeStart.TabIndex = 3;
            this.dateTimeStart.ValueChanged += new System.EventHandler(this.dateTimeStart_ValueChanged);
            // 
            // RangeDateFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chMulti);
            this.Controls.Add(this.emPanelControl1);
            this.Controls.Add(this.emPanelControl2);
            this.DoubleBuffered = true;
            this.Name = "RangeDateFrm";
            this.Size = new System.Drawing.Size(450, 80);
            this.Load += new System.EventHandler(this.DropDownParamFrm_Load);
            this.emPanelControl1.ResumeLayout(false);
            this.emPanelControl1.PerformLayout();
            this.emPanelControl2.ResumeLayout(false);
            this.emPanelControl2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.ComboBox cbList;
        private System.Windows.Forms.Panel emPanelControl2;
        private System.Windows.Forms.CheckBox chMulti;
        private System.Windows.Forms.DateTimePicker dateTimeStart;
        private System.Windows.Forms.DateTimePicker dateTimeEnd;
    }
}
