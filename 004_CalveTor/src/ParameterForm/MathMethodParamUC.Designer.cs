using CalveTor.Global;
using CalveTor.Entity;

namespace CalveTor.ParameterForm
{
    public partial class MathMethodParamUC
    {

        #region 组件设计器生成的代码

        /** 
         * 设计器支持所需的方法 - 不要
         * 使用代码编辑器修改此方法的内容。
         */
        private void InitializeComponent()
        {
            this.lblFirst = new System.Windows.Forms.Label();
            this.cbMethod = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cbMethod
            // 
            this.cbMethod.Location = new System.Drawing.Point(189, 9);
            this.cbMethod.Name = "cbMethod";
            this.cbMethod.Size = new System.Drawing.Size(205, 21);
            this.cbMethod.TabIndex = 4;
            // 
            // lblFirst
            // 
            this.lblFirst.Location = new System.Drawing.Point(48, 11);
            this.lblFirst.Name = "lblFirst";
            this.lblFirst.Size = new System.Drawing.Size(84, 14);
            this.lblFirst.TabIndex = 3;
            this.lblFirst.Text = "收益率计算方法";
            // 
            // MathMethodParamUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbMethod);
            this.Controls.Add(this.lblFirst);
            this.Name = "MathMethodParamUC";
            this.Size = new System.Drawing.Size(407, 37);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ComboBox cbMethod;
        private System.Windows.Forms.Label lblFirst;
    }
}
