/*
 * Modal dialog that asks for a catalog name and shows a caller-supplied title, starting text and
 * hint line. Clicking OK or pressing Enter runs the same validation. Only a name that passes it is
 * stored in CatalogName and closes the dialog with an OK result.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.UI.Module.Parameter;
using CalveTor.Global;
using CalveTor.UI.Base;

namespace CalveTor.UI.Module.IndexMgr.form
{
    /// <summary>
    /// 添加收藏目录
    /// </summary>
    public class AddForm : EMBaseForm
    {
        /// <summary>
        /// Set only on successful confirmation, after filtering, and null otherwise, so read it
        /// only when the dialog returned OK.
        /// </summary>
        public string CatalogName;

        private System.Windows.Forms.TextBox txtCatalogName;

        private System.Windows.Forms.Button btnOK;

        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.Label lblRepeat;
        private System.ComponentModel.IContainer components = null;

        public AddForm(string title, string catalogName, string repeatText)
        {
            this.InitializeComponent();
            Style = EMBaseFormStyle.Win7Dialog;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            Text = title;
            MaximizeBox = false;
            MinimizeBox = false;
            lblRepeat.Text = repeatText;
            txtCatalogName.Text = catalogName;

            // Puts the caret after the preset text, so typing extends the name instead of starting
            // before it.
            txtCatalogName.SelectionStart = txtCatalogName.TextLength;
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            // Checks run in order on the trimmed text: empty, then the sensitive-word test, then
            // length. The first failure shows a message and leaves the dialog open.
            string name = txtCatalogName.Text.Trim();

            if (string.IsNullOrEmpty(name))
            {
                MessageHelper.MessageShow("提示", "名称不能为空,请输入！");
                txtCatalogName.Focus();
                txtCatalogName.SelectionStart = txtCatalogName.TextLength;
            }
            else if (Data.DataCore.DataCore.CreateInstance().IsCheckSensitiveStr(name))
            {
                MessageHelper.MessageShow("提示", "暂不支持使用该名称，请修改！", UI.Controls.ButtonControlExChart.ButtonType.OK);
            }
            else if (Encoding.Default.GetBytes(name).Length > 60)
            {
                // The limit counts bytes in the system default encoding, not characters. Under a
                // two-byte code page, 31 Chinese characters give 62 bytes and are rejected.
                MessageHelper.MessageShow("提示", "指标名称不能超过60个字符，请修改！", UI.Controls.ButtonControlExChart.ButtonType.OK);
                txtCatalogName.Focus();
            }
          
            else
            {
                CatalogName = Global.SerializeFormatHelper.FilterESC(name);
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void TxtCatalogNameKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                // Enter goes through the same validation as the OK button.
                BtnOkClick(null, null);
            }
        }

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

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCatalogName = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lblRepeat = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtCatalogName
            // 
            this.txtCatalogName.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(65), DPIHelper.Instance.GetDPIValue(40));
            this.txtCatalogName.Name = "txtCatalogName";
            this.txtCatalogName.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(243), DPIHelper.Instance.GetDPIValue(21));
            this.txtCatalogName.TabIndex = 0;
            this.txtCatalogName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtCatalogNameKeyDown);
            this.txtCatalogName.Font = new System.Drawing.Font("微软雅黑", 9.57f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(130), DPIHelper.Instance.GetDPIValue(77));
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(75), DPIHelper.Instance.GetDPIValue(26));
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Font = new System.Drawing.Font("微软雅黑", 9.57f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOK.Click += new System.EventHandler(this.BtnOkClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(26), DPIHelper.Instance.GetDPIValue(44));
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(29), DPIHelper.Instance.GetDPIValue(12));
            this.label1.TabIndex = 2;
            this.label1.Text = "名称";
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9.57f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // lblRepeat
            // 
            this.lblRepeat.AutoSize = true;
            this.lblRepeat.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(65), DPIHelper.Instance.GetDPIValue(18));
            this.lblRepeat.Name = "lblRepeat";
            this.lblRepeat.Size = new System.Drawing.Size(0, DPIHelper.Instance.GetDPIValue(12));
            this.lblRepeat.TabIndex = 3;
            this.lblRepeat.Font = new System.Drawing.Font("微软雅黑", 9.57f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // AddForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(337), DPIHelper.Instance.GetDPIValue(117));
            this.Controls.Add(this.lblRepeat);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtCatalogName);
            this.Name = "AddForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "添加收藏目录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
