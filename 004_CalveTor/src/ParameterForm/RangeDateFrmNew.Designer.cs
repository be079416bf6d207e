namespace CalveTor.ParameterForm
{
    partial class RangeDateFrmNew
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

        private void InitializeComponent()
        {
            this.ctrlGroupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ctrlGroupBox2 = new System.Windows.Forms.GroupBox();
            this.emPanelControl2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.chMulti = new System.Windows.Forms.CheckBox();
            this.ctrlGroupBox2.SuspendLayout();
            this.emPanelControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctrlGroupBox1
            // 
            this.ctrlGroupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ctrlGroupBox1.Location = new System.Drawing.Point(0, 0);
            this.ctrlGroupBox1.Name = "ctrlGroupBox1";
            this.ctrlGroupBox1.Size = new System.Drawing.Size(280, 59);
            this.ctrlGroupBox1.TabIndex = 20;
            this.ctrlGroupBox1.TabStop = false;
            this.ctrlGroupBox1.Text = "单位";
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 59);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(280, 11);
            this.panel1.TabIndex = 22;
            // 
            // ctrlGroupBox2
            // 
            this.ctrlGroupBox2.Controls.Add(this.emPanelControl2);
            this.ctrlGroupBox2.Controls.Add(this.chMulti);
            this.ctrlGroupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlGroupBox2.Location = new System.Drawing.Point(0, 70);
            this.ctrlGroupBox2.Name = "ctrlGroupBox2";
            this.ctrlGroupBox2.Size = new System.Drawing.Size(280, 59);
            this.ctrlGroupBox2.TabIndex = 23;
            this.ctrlGroupBox2.TabStop = false;
            this.ctrlGroupBox2.Text = "选择时间范围";
            // 
            // emPanelControl2
            // 
            this.emPanelControl2.Controls.Add(this.label1);
            this.emPanelControl2.Controls.Add(this.label2);
            this.emPanelControl2.Controls.Add(this.label3);
            this.emPanelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.emPanelControl2.Enabled = false;
            this.emPanelControl2.Location = new System.Drawing.Point(3, 17);
            this.emPanelControl2.Name = "emPanelControl2";
            this.emPanelControl2.Size = new System.Drawing.Size(274, 39);
            this.emPanelControl2.TabIndex = 20;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "时间范围";
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(145, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "年到";
            this.label2.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(242, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "年";
            this.label3.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // chMulti
            // 
            this.chMulti.AutoSize = true;
            this.chMulti.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chMulti.Location = new System.Drawing.Point(20, 0);
            this.chMulti.Name = "chMulti";
            this.chMulti.Size = new System.Drawing.Size(102, 16);
            this.chMulti.TabIndex = 17;
            this.chMulti.Text = "选择时间范围";
            this.chMulti.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chMulti.UseVisualStyleBackColor = true;
            // 
            // RangeDateFrmNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ctrlGroupBox2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.ctrlGroupBox1);
            this.DoubleBuffered = true;
            this.Name = "RangeDateFrmNew";
            this.Size = new System.Drawing.Size(280, 129);
            this.ctrlGroupBox2.ResumeLayout(false);
            this.ctrlGroupBox2.PerformLayout();
            this.emPanelControl2.ResumeLayout(false);
            this.emPanelControl2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox ctrlGroupBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox ctrlGroupBox2;
        private System.Windows.Forms.Panel emPanelControl2;
        private UCSpinner dateTimeEnd;
        private UCSpinner dateTimeStart;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chMulti;
    }
}
