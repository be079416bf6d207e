
namespace CalveTor.ParameterForm.Office
{
    partial class OfficeEndDateParaFrm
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

        private void InitializeComponent()
        {
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.dtEndDate = new SpecialDateTimePicker();
            this.emPanelControl2 = new System.Windows.Forms.Panel();
            this.btnSelect = new System.Windows.Forms.Button();
            this.emLabelControl1 = new System.Windows.Forms.Label();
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
            this.emPanelControl1.Size = new System.Drawing.Size(270, 50);
            this.emPanelControl1.TabIndex = 3;
            // 
            // pnlRight
            // 
            this.pnlRight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRight.Controls.Add(this.dtEndDate);
            this.pnlRight.Controls.Add(this.btnSelect);
            this.pnlRight.Location = new System.Drawing.Point(81, 3);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Padding = new System.Windows.Forms.Padding(6);
            this.pnlRight.Size = new System.Drawing.Size(184, 44);
            this.pnlRight.TabIndex = 1;
            // 
            // dtEndDate
            // 
            this.dtEndDate.Location = new System.Drawing.Point(9, 5);
            this.dtEndDate.Name = "dtEndDate";
            this.dtEndDate.Size = new System.Drawing.Size(121, 21);
            this.dtEndDate.TabIndex = 14;
            this.dtEndDate.ValueChanged += new System.EventHandler<TextChangeEventArgs>(this.dtEndDate_ValueChanged);
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(135, 8);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(21, 16);
            this.btnSelect.TabIndex = 12;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // emPanelControl2
            // 
            this.emPanelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emPanelControl2.Controls.Add(this.emLabelControl1);
            this.emPanelControl2.Location = new System.Drawing.Point(5, 3);
            this.emPanelControl2.Name = "emPanelControl2";
            this.emPanelControl2.Size = new System.Drawing.Size(70, 44);
            this.emPanelControl2.TabIndex = 0;
            // 
            // emLabelControl1
            // 
            this.emLabelControl1.AutoSize = true;
            this.emLabelControl1.Location = new System.Drawing.Point(6, 5);
            this.emLabelControl1.Name = "emLabelControl1";
            this.emLabelControl1.Size = new System.Drawing.Size(60, 14);
            this.emLabelControl1.TabIndex = 0;
            this.emLabelControl1.Text = "截止日期";
            // 
            // OfficeEndDateParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.Name = "OfficeEndDateParaFrm";
            this.Size = new System.Drawing.Size(270, 50);
            this.Load += new System.EventHandler(this.OfficeEndDateParaFrm_Load);
            this.emPanelControl1.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.emPanelControl2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Label emLabelControl1;
        private System.Windows.Forms.Panel emPanelControl2;
        private SpecialDateTimePicker dtEndDate;
    }
}
