namespace CalveTor.ParameterForm
{
    partial class SingleReportDataParaFrm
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
            this.lb_year = new System.Windows.Forms.Label();
            this.lb_quarter = new System.Windows.Forms.Label();
            this.cobox_year = new System.Windows.Forms.ComboBox();
            this.cobox_quarterly = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lb_Title
            // 
            this.lb_year.AutoSize = true;
            this.lb_year.Location = new System.Drawing.Point(48, 13);
            this.lb_year.Name = "lb_Title";
            this.lb_year.Size = new System.Drawing.Size(41, 12);
            this.lb_year.TabIndex = 0;
            this.lb_year.Text = "年度";
            // 
            // cobox_year
            // 
            this.cobox_year.Location = new System.Drawing.Point(189, 9);
            this.cobox_year.Name = "cobox_year";
            this.cobox_year.Size = new System.Drawing.Size(199, 21);
            this.cobox_year.TabIndex = 1;
            // 
            // lb_quarter
            // 
            this.lb_quarter.AutoSize = true;
            this.lb_quarter.Location = new System.Drawing.Point(48, 54);
            this.lb_quarter.Name = "lb_quarter";
            this.lb_quarter.Size = new System.Drawing.Size(41, 12);
            this.lb_quarter.TabIndex = 2;
            this.lb_quarter.Text = "季度";
            // 
            // cobox_quarterly
            // 
            this.cobox_quarterly.Location = new System.Drawing.Point(189, 49);
            this.cobox_quarterly.Name = "cobox_quarterly";
            this.cobox_quarterly.Size = new System.Drawing.Size(199, 21);
            this.cobox_quarterly.TabIndex = 3;

            // 
            // SingleReportDataParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cobox_quarterly);
            this.Controls.Add(this.cobox_year);
            this.Controls.Add(this.lb_year);
            this.Controls.Add(this.lb_quarter);
            this.Name = "SingleReportDataParaFrm";
            this.Size = new System.Drawing.Size(450, 80);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lb_year;
        private System.Windows.Forms.Label lb_quarter;
        private System.Windows.Forms.ComboBox cobox_year;
        private System.Windows.Forms.ComboBox cobox_quarterly;
    }
}
