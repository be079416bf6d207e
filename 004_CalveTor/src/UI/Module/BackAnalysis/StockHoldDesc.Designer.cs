namespace CalveTor.UI.Module.BackAnalysis {
  partial class StockHoldDesc {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Text = "持股数量";
      this.ClientSize = new System.Drawing.Size(480, 170);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
    }
  }
}
