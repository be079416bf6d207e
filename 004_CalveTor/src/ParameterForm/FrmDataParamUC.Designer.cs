namespace CalveTor.ParameterForm
{
    public partial class FrmDataParamUC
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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.tlpCtls = new System.Windows.Forms.TableLayoutPanel();
            this.emPanelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // emPanelControl1
            // 
            this.emPanelControl1.Controls.Add(this.tlpCtls);
            this.emPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(450, 168);
            this.emPanelControl1.TabIndex = 0;
            // 
            // tlpCtls
            // 
            this.tlpCtls.ColumnCount = 1;
            this.tlpCtls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpCtls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpCtls.Location = new System.Drawing.Point(0, 0);
            this.tlpCtls.Name = "tlpCtls";
            this.tlpCtls.RowCount = 1;
            this.tlpCtls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpCtls.Size = new System.Drawing.Size(450, 168);
            this.tlpCtls.TabIndex = 0;
            // 
            // FrmDataParamUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.Name = "FrmDataParamUC";
            this.Size = new System.Drawing.Size(450, 168);
            this.emPanelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.TableLayoutPanel tlpCtls;
    }
}
