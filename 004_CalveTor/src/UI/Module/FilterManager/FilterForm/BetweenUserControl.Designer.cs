namespace CalveTor.UI.Module.FilterManager.FilterForm {
    partial class BetweenUserControl {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
            try {
                if (startTimeControl != null)
                    startTimeControl.Dispose();
                if (endTimeControl != null)
                    endTimeControl.Dispose();
            }
            catch {
            }
            TabKeyChanged = null;
            this.VisibleChanged -= new System.EventHandler(BetweenUserControl_VisibleChanged);
            startTimeControl = null;
            endTimeControl = null;
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.startNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.endNumericUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.startNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.endNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // startNumericUpDown
            // 
            this.startNumericUpDown.DecimalPlaces = 4;
            this.startNumericUpDown.Location = new System.Drawing.Point(0, 0);
            this.startNumericUpDown.Margin = new System.Windows.Forms.Padding(0);
            this.startNumericUpDown.Name = "startNumericUpDown";
            this.startNumericUpDown.Size = new System.Drawing.Size(148, 21);
            this.startNumericUpDown.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.startNumericUpDown.TabIndex = 2;
            this.startNumericUpDown.KeyDown += new System.Windows.Forms.KeyEventHandler(startNumericUpDown_KeyDown);
            // 
            // endNumericUpDown
            // 
            this.endNumericUpDown.DecimalPlaces = 4;
            this.endNumericUpDown.Location = new System.Drawing.Point(148, 0);
            this.endNumericUpDown.Margin = new System.Windows.Forms.Padding(0);
            this.endNumericUpDown.Name = "endNumericUpDown";
            this.endNumericUpDown.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.endNumericUpDown.Size = new System.Drawing.Size(148, 21);
            this.endNumericUpDown.TabIndex = 3;
            // 
            // BetweenUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.endNumericUpDown);
            this.Controls.Add(this.startNumericUpDown);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "BetweenUserControl";
            this.Size = new System.Drawing.Size(295, 21);
            ((System.ComponentModel.ISupportInitialize)(this.startNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.endNumericUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.NumericUpDown startNumericUpDown;
        private System.Windows.Forms.NumericUpDown endNumericUpDown;

    }
}
