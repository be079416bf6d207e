namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    partial class SectionTemplate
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SectionTemlate";
            this.Size = new System.Drawing.Size(422, 84);
            this.ResumeLayout(false);
        }
    }
}
