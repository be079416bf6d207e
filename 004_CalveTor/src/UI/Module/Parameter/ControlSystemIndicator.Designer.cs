using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Parameter;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Parameter
{
    partial class ControlSystemIndicator
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pButton = new System.Windows.Forms.Panel();
            this.btnCancel = new CalveTor.ParameterForm.UCButton();
            this.btnOk = new CalveTor.ParameterForm.UCButton();
            this.pParam = new System.Windows.Forms.Panel();
            this.ctrlIndicatorPos1 = new CalveTor.UI.Module.Parameter.ctrlIndicatorPos();
            this.pButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // pButton
            // 
            this.pButton.Controls.Add(this.btnCancel);
            this.pButton.Controls.Add(this.btnOk);
            this.pButton.Location = new System.Drawing.Point(0, 352);
            this.pButton.Name = "pButton";
            this.pButton.Size = new System.Drawing.Size(563, 108);
            this.pButton.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(472, 74);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(386, 74);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确定";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pParam
            // 
            this.pParam.Location = new System.Drawing.Point(0, 28);
            this.pParam.Name = "pParam";
            this.pParam.Size = new System.Drawing.Size(332, 318);
            this.pParam.TabIndex = 1;
            this.pParam.AutoScroll = true;
            // 
            // ctrlIndicatorPos1
            // 
            this.ctrlIndicatorPos1.Dock = System.Windows.Forms.DockStyle.None;
            this.ctrlIndicatorPos1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ctrlIndicatorPos1.Location = new System.Drawing.Point(0, 10);
            this.ctrlIndicatorPos1.Name = "ctrlIndicatorPos1";
            this.ctrlIndicatorPos1.Size = new System.Drawing.Size(563, 53);
            this.ctrlIndicatorPos1.TabIndex = 0;
            // 
            // ControlSystemIndicator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pParam);
            this.Controls.Add(this.pButton);
            this.Controls.Add(this.ctrlIndicatorPos1);
            this.Name = "ControlSystemIndicator";
            this.Size = new System.Drawing.Size(563, 450);
            this.pButton.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pButton;
        private CalveTor.ParameterForm.UCButton btnCancel;
        private CalveTor.ParameterForm.UCButton btnOk;
        private ctrlIndicatorPos ctrlIndicatorPos1;
        private System.Windows.Forms.Panel pParam;
    }
}
