namespace CalveTor.ParameterForm.Office
{
    partial class OfficeDropDownParamFrm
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
            this.pnlRight = new System.Windows.Forms.Panel();
            this.emPanelControl2 = new System.Windows.Forms.Panel();
            this.cbList = new System.Windows.Forms.ComboBox();
            this.lblText = new System.Windows.Forms.Label();
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.pnlRight.SuspendLayout();
            this.emPanelControl2.SuspendLayout();
            this.emPanelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlRight
            // 
            this.pnlRight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRight.Controls.Add(this.cbList);
            this.pnlRight.Location = new System.Drawing.Point(81, 3);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Padding = new System.Windows.Forms.Padding(6);
            this.pnlRight.Size = new System.Drawing.Size(184, 39);
            this.pnlRight.TabIndex = 1;
            // 
            // cbList
            // 
            this.cbList.Location = new System.Drawing.Point(10, 1);
            this.cbList.Name = "cbList";
            this.cbList.Size = new System.Drawing.Size(119, 21);
            this.cbList.TabIndex = 13;
            this.cbList.SelectedIndexChanged += new System.EventHandler(this.cbList_SelectedIndexChanged);
            // 
            // emPanelControl2
            // 
            this.emPanelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emPanelControl2.Controls.Add(this.lblText);
            this.emPanelControl2.Location = new System.Drawing.Point(5, 3);
            this.emPanelControl2.Name = "emPanelControl2";
            this.emPanelControl2.Size = new System.Drawing.Size(70, 39);
            this.emPanelControl2.TabIndex = 0;
            // 
            // lblText
            // 
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(6, 3);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(60, 14);
            this.lblText.TabIndex = 1;
            this.lblText.Text = "单位";
            // 
            // emPanelControl1
            // 
            this.emPanelControl1.Controls.Add(this.pnlRight);
            this.emPanelControl1.Controls.Add(this.emPanelControl2);
            this.emPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(270, 45);
            this.emPanelControl1.TabIndex = 3;
            // 
            // OfficeDropDownParamFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.Name = "OfficeDropDownParamFrm";
            this.Size = new System.Drawing.Size(270, 45);
            this.pnlRight.ResumeLayout(false);
            this.emPanelControl2.ResumeLayout(false);
            this.emPanelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.Panel emPanelControl2;
        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.ComboBox cbList;
        private System.Windows.Forms.Label lblText;
    }
}
