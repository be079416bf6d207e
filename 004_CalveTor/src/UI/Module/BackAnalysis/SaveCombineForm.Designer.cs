namespace CalveTor.UI.Module.BackAnalysis
{
    partial class SaveCombineForm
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "保存为组合";
            this.ClientSize = new System.Drawing.Size(530, 420);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
        }
    }
}
