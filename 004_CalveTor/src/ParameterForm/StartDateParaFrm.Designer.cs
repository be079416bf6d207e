namespace CalveTor.ParameterForm
{
    partial class StartDateParaFrm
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

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.datePickerBox = new System.Windows.Forms.DateTimePicker();
            this.radioButton14 = new System.Windows.Forms.RadioButton();
            this.radioSixMonthDay = new System.Windows.Forms.RadioButton();
            this.radioWeekFirstDay = new System.Windows.Forms.RadioButton();
            this.radioThreeMonthDay = new System.Windows.Forms.RadioButton();
            this.radioButton9 = new System.Windows.Forms.RadioButton();
            this.radioMonthFirstDay = new System.Windows.Forms.RadioButton();
            this.radioLastMonthDay = new System.Windows.Forms.RadioButton();
            this.radioThisYearFirstDay = new System.Windows.Forms.RadioButton();
            this.radioLastWeekDay = new System.Windows.Forms.RadioButton();
            this.radioTwoYearDay = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioLastYearDay = new System.Windows.Forms.RadioButton();
            this.radioLatestDay = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtField2 = new System.Windows.Forms.TextBox();
            this.txtField1 = new System.Windows.Forms.TextBox();
            this.emLabelControl1 = new System.Windows.Forms.Label();
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.emPanelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // datePickerBox
            // 
            this.datePickerBox.Location = new System.Drawing.Point(209, 193);
            this.datePickerBox.Name = "datePickerBox";
            this.datePickerBox.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.datePickerBox.CustomFormat = "yyyy-MM-dd";
            this.datePickerBox.Size = new System.Drawing.Size(227, 21);
            this.datePickerBox.TabIndex = 25;
            this.datePickerBox.ValueChanged += new System.EventHandler(this.datePickerBox_EditValueChanged);
            // 
            // radioButton14
            // 
            this.radioButton14.AutoSize = true;
            this.radioButton14.Location = new System.Drawing.Point(341, 166);
            this.radioButton14.Name = "radioButton14";
            this.radioButton14.Size = new System.Drawing.Size(71, 16);
            this.radioButton14.TabIndex = 23;
            this.radioButton14.Tag = "GetListingFirstDate";
            this.radioButton14.Text = "上市首日";
            this.radioButton14.UseVisualStyleBackColor = true;
            this.radioButton14.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioSixMonthDay
            // 
            this.radioSixMonthDay.AutoSize = true;
            this.radioSixMonthDay.Location = new System.Drawing.Point(189, 166);
            this.radioSixMonthDay.Name = "radioSixMonthDay";
            this.radioSixMonthDay.Size = new System.Drawing.Size(53, 16);
            this.radioSixMonthDay.TabIndex = 22;
            this.radioSixMonthDay.Tag = "GetBeforeSixMonthDay";
            this.radioSixMonthDay.Text = "6月前";
            this.radioSixMonthDay.UseVisualStyleBackColor = true;
            this.radioSixMonthDay.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioWeekFirstDay
            // 
            this.radioWeekFirstDay.AutoSize = true;
            this.radioWeekFirstDay.Location = new System.Drawing.Point(341, 136);
            this.radioWeekFirstDay.Name = "radioWeekFirstDay";
            this.radioWeekFirstDay.Size = new System.Drawing.Size(59, 16);
            this.radioWeekFirstDay.TabIndex = 19;
            this.radioWeekFirstDay.Tag = "GetThisWeekMondayDate";
            this.radioWeekFirstDay.Text = "本周一";
            this.radioWeekFirstDay.UseVisualStyleBackColor = true;
            this.radioWeekFirstDay.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioThreeMonthDay
            // 
            this.radioThreeMonthDay.AutoSize = true;
            this.radioThreeMonthDay.Location = new System.Drawing.Point(189, 136);
            this.radioThreeMonthDay.Name = "radioThreeMonthDay";
            this.radioThreeMonthDay.Size = new System.Drawing.Size(53, 16);
            this.radioThreeMonthDay.TabIndex = 18;
            this.radioThreeMonthDay.Tag = "GetBeforeThreeMonthDay";
            this.radioThreeMonthDay.Text = "3月前";
            this.radioThreeMonthDay.UseVisualStyleBackColor = true;
            this.radioThreeMonthDay.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButton9
            // 
            this.radioButton9.AutoSize = true;
            this.radioButton9.Location = new System.Drawing.Point(189, 196);
            this.radioButton9.Name = "radioButton9";
            this.radioButton9.Size = new System.Drawing.Size(14, 13);
            this.radioButton9.TabIndex = 9;
            this.radioButton9.UseVisualStyleBackColor = true;
            this.radioButton9.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioMonthFirstDay
            // 
            this.radioMonthFirstDay.AutoSize = true;
            this.radioMonthFirstDay.Location = new System.Drawing.Point(341, 106);
            this.radioMonthFirstDay.Name = "radioMonthFirstDay";
            this.radioMonthFirstDay.Size = new System.Drawing.Size(59, 16);
            this.radioMonthFirstDay.TabIndex = 7;
            this.radioMonthFirstDay.Tag = "GetThisMonthFirstDay";
            this.radioMonthFirstDay.Text = "本月初";
            this.radioMonthFirstDay.UseVisualStyleBackColor = true;
            this.radioMonthFirstDay.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioLastMonthDay
            // 
            this.radioLastMonthDay.AutoSize = true;
            this.radioLastMonthDay.Location = new System.Drawing.Point(189, 106);
            this.radioLastMonthDay.Name = "radioLastMonthDay";
            this.radioLastMonthDay.Size = new System.Drawing.Size(53, 16);
            this.radioLastMonthDay.TabIndex = 6;
            this.radioLastMonthDay.Tag = "GetLastMonthDay";
            this.radioLastMonthDay.Text = "1月前";
            this.radioLastMonthDay.UseVisualStyleBackColor = true;
            this.radioLastMonthDay.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioThisYearFirstDay
            // 
            this.radioThisYearFirstDay.AutoSize = true;
            this.radioThisYearFirstDay.Location = new System.Drawing.Point(341, 76);
            this.radioThisYearFirstDay.Name = "radioThisYearFirstDay";
            this.radioThisYearFirstDay.Size = new System.Drawing.Size(59, 16);
            this.radioThisYearFirstDay.TabIndex = 5;
            this.radioThisYearFirstDay.Tag = "GetThisYearFirstDay";
            this.radioThisYearFirstDay.Text = "本年初";
            this.radioThisYearFirstDay.UseVisualStyleBackColor = true;
            this.radioThisYearFirstDay.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioLastWeekDay
            // 
            this.radioLastWeekDay.AutoSize = true;
            this.radioLastWeekDay.Location = new System.Drawing.Point(189, 76);
            this.radioLastWeekDay.Name = "radioLastWeekDay";
            this.radioLastWeekDay.Size = new System.Drawing.Size(53, 16);
            this.radioLastWeekDay.TabIndex = 4;
            this.radioLastWeekDay.Tag = "GetLastWeekDay";
            this.radioLastWeekDay.Text = "1周前";
            this.radioLastWeekDay.UseVisualStyleBackColor = true;
            this.radioLastWeekDay.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioTwoYearDay
            // 
            this.radioTwoYearDay.AutoSize = true;
            this.radioTwoYearDay.Location = new System.Drawing.Point(341, 46);
            this.radioTwoYearDay.Name = "radioTwoYearDay";
            this.radioTwoYearDay.Size = new System.Drawing.Size(53, 16);
            this.radioTwoYearDay.TabIndex = 3;
            this.radioTwoYearDay.Tag = "GetBeforeTwoYearDay";
            this.radioTwoYearDay.Text = "2年前";
            this.radioTwoYearDay.UseVisualStyleBackColor = true;
            this.radioTwoYearDay.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(189, 46);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(83, 16);
            this.radioButton3.TabIndex = 2;
            this.radioButton3.Tag = "GetLastTradingDate";
            this.radioButton3.Text = "前一交易日";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioLastYearDay
            // 
            this.radioLastYearDay.AutoSize = true;
            this.radioLastYearDay.Location = new System.Drawing.Point(341, 16);
            this.radioLastYearDay.Name = "radioLastYearDay";
            this.radioLastYearDay.Size = new System.Drawing.Size(53, 16);
            this.radioLastYearDay.TabIndex = 1;
            this.radioLastYearDay.Tag = "GetLastYearDay";
            this.radioLastYearDay.Text = "1年前";
            this.radioLastYearDay.UseVisualStyleBackColor = true;
            this.radioLastYearDay.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioLatestDay
            // 
            this.radioLatestDay.AutoSize = true;
            this.radioLatestDay.Location = new System.Drawing.Point(189, 16);
            this.radioLatestDay.Name = "radioLatestDay";
            this.radioLatestDay.Size = new System.Drawing.Size(47, 16);
            this.radioLatestDay.TabIndex = 1;
            this.radioLatestDay.Tag = "GetLatestDay";
            this.radioLatestDay.Text = "最新";
            this.radioLatestDay.UseVisualStyleBackColor = true;
            this.radioLatestDay.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtField2);
            this.groupBox1.Controls.Add(this.txtField1);
            this.groupBox1.Location = new System.Drawing.Point(21, 143);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(110, 71);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "双字段[专用]";
            this.groupBox1.Visible = false;
            // 
            // txtField2
            // 
            this.txtField2.Location = new System.Drawing.Point(7, 45);
            this.txtField2.Name = "txtField2";
            this.txtField2.Size = new System.Drawing.Size(96, 21);
            this.txtField2.TabIndex = 1;
            // 
            // txtField1
            // 
            this.txtField1.Location = new System.Drawing.Point(7, 20);
            this.txtField1.Name = "txtField1";
            this.txtField1.Size = new System.Drawing.Size(97, 21);
            this.txtField1.TabIndex = 0;
            // 
            // emLabelControl1
            // 
            this.emLabelControl1.AutoSize = true;
            this.emLabelControl1.Location = new System.Drawing.Point(48, 109);
            this.emLabelControl1.Name = "emLabelControl1";
            this.emLabelControl1.Size = new System.Drawing.Size(48, 14);
            this.emLabelControl1.TabIndex = 0;
            this.emLabelControl1.Text = "交易日期";
            // 
            // emPanelControl1
            // 
            this.emPanelControl1.Controls.Add(this.datePickerBox);
            this.emPanelControl1.Controls.Add(this.radioButton14);
            this.emPanelControl1.Controls.Add(this.groupBox1);
            this.emPanelControl1.Controls.Add(this.radioSixMonthDay);
            this.emPanelControl1.Controls.Add(this.emLabelControl1);
            this.emPanelControl1.Controls.Add(this.radioWeekFirstDay);
            this.emPanelControl1.Controls.Add(this.radioLatestDay);
            this.emPanelControl1.Controls.Add(this.radioThreeMonthDay);
            this.emPanelControl1.Controls.Add(this.radioLastYearDay);
            this.emPanelControl1.Controls.Add(this.radioButton9);
            this.emPanelControl1.Controls.Add(this.radioButton3);
            this.emPanelControl1.Controls.Add(this.radioMonthFirstDay);
            this.emPanelControl1.Controls.Add(this.radioTwoYearDay);
            this.emPanelControl1.Controls.Add(this.radioLastMonthDay);
            this.emPanelControl1.Controls.Add(this.radioLastWeekDay);
            this.emPanelControl1.Controls.Add(this.radioThisYearFirstDay);
            this.emPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(555, 233);
            this.emPanelControl1.TabIndex = 4;
            // 
            // StartDateParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.Name = "StartDateParaFrm";
            this.Size = new System.Drawing.Size(555, 233);
            this.Load += new System.EventHandler(this.StartDateParaFrm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.emPanelControl1.ResumeLayout(false);
            this.emPanelControl1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton radioButton9;
        private System.Windows.Forms.RadioButton radioMonthFirstDay;
        private System.Windows.Forms.RadioButton radioLastMonthDay;
        private System.Windows.Forms.RadioButton radioThisYearFirstDay;
        private System.Windows.Forms.RadioButton radioLastWeekDay;
        private System.Windows.Forms.RadioButton radioTwoYearDay;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioLastYearDay;
        private System.Windows.Forms.RadioButton radioLatestDay;
        private System.Windows.Forms.RadioButton radioButton14;
        private System.Windows.Forms.RadioButton radioSixMonthDay;
        private System.Windows.Forms.RadioButton radioWeekFirstDay;
        private System.Windows.Forms.RadioButton radioThreeMonthDay;
        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.DateTimePicker datePickerBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtField2;
        private System.Windows.Forms.TextBox txtField1;
        private System.Windows.Forms.Label emLabelControl1;
    }
}
