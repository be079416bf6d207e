namespace CalveTor.UI.Controls
{
    partial class InfoTextControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            infoTextChart = null;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "InfoTextControl";
            this.Size = new System.Drawing.Size(151, 103);
            this.ResumeLayout(false);
        }
    }
}
