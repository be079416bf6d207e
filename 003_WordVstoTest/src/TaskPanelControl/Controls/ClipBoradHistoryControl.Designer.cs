namespace WordVstoTest.TaskPanelControl.Controls
{
    partial class ClipBoradHistoryControl
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.wpfLiveEleHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // wpfLiveEleHost
            // 
            this.wpfLiveEleHost.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.wpfLiveEleHost.BackColor = System.Drawing.Color.Transparent;
            this.wpfLiveEleHost.BackColorTransparent = true;
            this.wpfLiveEleHost.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.wpfLiveEleHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpfLiveEleHost.Location = new System.Drawing.Point(0, 0);
            this.wpfLiveEleHost.Name = "wpfLiveEleHost";
            this.wpfLiveEleHost.Size = new System.Drawing.Size(1447, 577);
            this.wpfLiveEleHost.TabIndex = 0;
            this.wpfLiveEleHost.Child = null;
            // 
            // ClipBoradHistoryControl
            // 
            this.Controls.Add(this.wpfLiveEleHost);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Integration.ElementHost wpfLiveEleHost;
    }
}
