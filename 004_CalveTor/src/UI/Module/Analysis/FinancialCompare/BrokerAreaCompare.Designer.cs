using CalveTor.UI.Base;

namespace CalveTor.UI.Module.Analysis.FinancialCompare
{
    partial class BrokerAreaCompare
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(514), DPIHelper.Instance.GetDPIValue(408));
            this.Name = "BrokerAreaCompare";
            this.Text = "辖区对比";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
