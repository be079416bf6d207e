namespace CalveTor.ParameterForm
{
    partial class DropDownParamFrm
    {
        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.ComboBox cbList;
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
            this.lblText = new System.Windows.Forms.Label();
            this.cbList = new System.Windows.Forms.ComboBox();
            this.emPanelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // emPanelControl1
            // 
            this.emPanelControl1.Controls.Add(this.cbList);
            this.emPanelControl1.Controls.Add(this.lblText);
            this.emPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(450, 40);
            this.emPanelControl1.TabIndex = 1;
            // 
            // lblText
            // 
            this.lblText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(48, 12);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(24, 14);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "单位";
            // 
            // cbList
            // 
            this.cbList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbList.Location = new System.Drawing.Point(189, 9);
            this.cbList.Name = "cbList";
            this.cbList.Size = new System.Drawing.Size(199, 21);
            this.cbList.TabIndex = 0;
            // 
            // DropDownParamFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.DoubleBuffered = true;
            this.Name = "DropDownParamFrm";
            this.Size = new System.Drawing.Size(450, 40);
            this.Load += new System.EventHandler(this.DropDownParamFrm_Load);
            this.emPanelControl1.ResumeLayout(false);
            this.emPanelControl1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
