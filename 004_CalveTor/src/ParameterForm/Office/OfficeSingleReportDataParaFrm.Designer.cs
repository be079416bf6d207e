namespace CalveTor.ParameterForm.Office
{
    public partial class OfficeSingleReportDataParaFrm
    {
        private System.Windows.Forms.ComboBox cobox_quarterly;
        private System.Windows.Forms.ComboBox cobox_year;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lb_year = new System.Windows.Forms.Label();
            this.lb_quarter = new System.Windows.Forms.Label();
            this.emPanelControl2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cobox_quarterly = new System.Windows.Forms.ComboBox();
            this.cobox_year = new System.Windows.Forms.ComboBox();
            this.emPanelControl2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lb_year
            // 
            this.lb_year.AutoSize = true;
            this.lb_year.Location = new System.Drawing.Point(21, 5);
            this.lb_year.Name = "lb_year";
            this.lb_year.Size = new System.Drawing.Size(29, 12);
            this.lb_year.TabIndex = 0;
            this.lb_year.Text = "年度";
            // 
            // lb_quarter
            // 
            this.lb_quarter.AutoSize = true;
            this.lb_quarter.Location = new System.Drawing.Point(21, 40);
            this.lb_quarter.Name = "lb_quarter";
            this.lb_quarter.Size = new System.Drawing.Size(29, 12);
            this.lb_quarter.TabIndex = 2;
            this.lb_quarter.Text = "季度";
            // 
            // emPanelControl2
            // 
            this.emPanelControl2.Controls.Add(this.lb_year);
            this.emPanelControl2.Controls.Add(this.lb_quarter);
            this.emPanelControl2.Location = new System.Drawing.Point(3, 3);
            this.emPanelControl2.Name = "emPanelControl2";
            this.emPanelControl2.Size = new System.Drawing.Size(70, 67);
            this.emPanelControl2.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(269, 75);
            this.panel1.TabIndex = 5;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cobox_quarterly);
            this.panel2.Controls.Add(this.cobox_year);
            this.panel2.Location = new System.Drawing.Point(81, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(184, 67);
            this.panel2.TabIndex = 0;
            // 
            // cobox_quarterly
            // 
            this.cobox_quarterly.Location = new System.Drawing.Point(10, 36);
            this.cobox_quarterly.Name = "cobox_quarterly";
            this.cobox_quarterly.Size = new System.Drawing.Size(119, 21);
            this.cobox_quarterly.TabIndex = 12;
            // 
            // cobox_year
            // 
            this.cobox_year.Location = new System.Drawing.Point(10, 1);
            this.cobox_year.Name = "cobox_year";
            this.cobox_year.Size = new System.Drawing.Size(119, 21);
            this.cobox_year.TabIndex = 12;
            // 
            // OfficeSingleReportDataParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl2);
            this.Controls.Add(this.panel1);
            this.Name = "OfficeSingleReportDataParaFrm";
            this.Size = new System.Drawing.Size(269, 75);
            this.emPanelControl2.ResumeLayout(false);
            this.emPanelControl2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lb_year;
        private System.Windows.Forms.Label lb_quarter;
        private System.Windows.Forms.Panel emPanelControl2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
    }
}
