using CalveTor.ParameterForm;
using CalveTor.UI.Base;

namespace CalveTor.ParameterFormNew
{
    partial class ParamsSettingFrmNew
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing"></param>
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
            this.pramPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkSave = new System.Windows.Forms.CheckBox();
            this.btnConfirm = new CalveTor.ParameterForm.UCButton();
            this.btnClose = new CalveTor.ParameterForm.UCButton();
            this.btnApply = new CalveTor.ParameterForm.UCButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rdMultiModify = new System.Windows.Forms.RadioButton();
            this.rdSingleModify = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblCount = new System.Windows.Forms.Label();
            this.paramList = new System.Windows.Forms.ListBox();
            this.pramPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pramPanel
            // 
            this.pramPanel.Location = new System.Drawing.Point(0, 368);
            this.pramPanel.Name = "pramPanel";
            this.pramPanel.Size = new System.Drawing.Size(572, 35);
            this.pramPanel.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkSave);
            this.panel1.Controls.Add(this.btnConfirm);
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Controls.Add(this.btnApply);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 368);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(572, 35);
            this.panel1.TabIndex = 0;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // chkSave
            // 
            this.chkSave.AutoSize = true;
            this.chkSave.Checked = true;
            this.chkSave.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSave.Location = new System.Drawing.Point(9, 11);
            this.chkSave.Name = "chkSave";
            this.chkSave.Size = new System.Drawing.Size(108, 16);
            this.chkSave.TabIndex = 20;
            this.chkSave.Text = "保存为默认参数";
            this.chkSave.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkSave.UseVisualStyleBackColor = true;
            // 
            // btnConfirm
            // 
            this.btnConfirm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConfirm.Location = new System.Drawing.Point(428, 6);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(60, 24);
            this.btnConfirm.TabIndex = 17;
            this.btnConfirm.Text = "确定";
            this.btnConfirm.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnConfirm.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(500, 6);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(60, 24);
            this.btnClose.TabIndex = 18;
            this.btnClose.Text = "取消";
            this.btnClose.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(356, 6);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(60, 24);
            this.btnApply.TabIndex = 19;
            this.btnApply.Text = "应用";
            this.btnApply.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnApply.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rdMultiModify);
            this.groupBox2.Controls.Add(this.rdSingleModify);
            this.groupBox2.Location = new System.Drawing.Point(278, 11);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(282, 50);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "指标参数修改方式";
            // 
            // rdMultiModify
            // 
            this.rdMultiModify.AutoSize = true;
            this.rdMultiModify.Location = new System.Drawing.Point(160, 20);
            this.rdMultiModify.Name = "rdMultiModify";
            this.rdMultiModify.Size = new System.Drawing.Size(71, 16);
            this.rdMultiModify.TabIndex = 4;
            this.rdMultiModify.TabStop = true;
            this.rdMultiModify.Text = "批量修改";
            this.rdMultiModify.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rdMultiModify.UseVisualStyleBackColor = true;
            // 
            // rdSingleModify
            // 
            this.rdSingleModify.AutoSize = true;
            this.rdSingleModify.Checked = true;
            this.rdSingleModify.Location = new System.Drawing.Point(26, 20);
            this.rdSingleModify.Name = "rdSingleModify";
            this.rdSingleModify.Size = new System.Drawing.Size(71, 16);
            this.rdSingleModify.TabIndex = 3;
            this.rdSingleModify.TabStop = true;
            this.rdSingleModify.Text = "单个修改";
            this.rdSingleModify.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rdSingleModify.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.Controls.Add(this.lblCount);
            this.groupBox1.Controls.Add(this.paramList);
            this.groupBox1.Location = new System.Drawing.Point(12, 11);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(256, 340);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.Text = "指标信息";
            // 
            // lblCount
            // 
            this.lblCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCount.Location = new System.Drawing.Point(122, 12);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(117, 15);
            this.lblCount.TabIndex = 4;
            this.lblCount.Text = "[共计 3 个指标]";
            this.lblCount.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // paramList
            // 
            this.paramList.ItemHeight = 12;
            this.paramList.Name = "paramList";
            this.paramList.Size = new System.Drawing.Size(210, 280);
            this.paramList.TabIndex = 1;
            // 
            // ParamsSettingFrmNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(214)))), ((int)(((byte)(214)))));
            this.ClientSize = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(580), DPIHelper.Instance.GetDPIValue(440));
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pramPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ParamsSettingFrmNew";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "参数编辑";
            this.pramPanel.ResumeLayout(false);
            this.pramPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pramPanel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chkSave;
        private CalveTor.ParameterForm.UCButton btnConfirm;
        private CalveTor.ParameterForm.UCButton btnClose;
        private CalveTor.ParameterForm.UCButton btnApply;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rdMultiModify;
        private System.Windows.Forms.RadioButton rdSingleModify;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblCount;
        public System.Windows.Forms.ListBox paramList;
    }
}
