namespace CalveTor.ParameterForm
{
    partial class DropDownSetParaFrm
    {
        private System.Windows.Forms.CheckBox cbSelect;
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
            this.cbSelect = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cbSelect
            // 
            this.cbSelect.AutoSize = true;
            this.cbSelect.Checked = true;
            this.cbSelect.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSelect.Location = new System.Drawing.Point(281, 3);
            this.cbSelect.Name = "cbSelect";
            this.cbSelect.Size = new System.Drawing.Size(60, 16);
            this.cbSelect.TabIndex = 0;
            this.cbSelect.Text = "yes/no";
            this.cbSelect.UseVisualStyleBackColor = true;
            // 
            // DropDownSetParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbSelect);
            this.Name = "DropDownSetParaFrm";
            this.Size = new System.Drawing.Size(344, 317);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
