/*
 * Provides the bottom bar of a parameter dialog: a save-as-default check box that starts checked,
 * plus confirm and cancel buttons. The buttons do no work themselves; they only raise
 * OnSaveParameter and OnCloseParameter for the hosting form to handle. A grey line is painted
 * along the top edge, and disposal clears both events so their subscribers are released.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;

namespace CalveTor.ParameterForm
{
    public class ConfirmFrmNew : BaseUserControl
    {
        private UCButton btnClose;
        private UCButton btnConfirm;
        /// <summary>
        /// Public so that a host can read Checked or subscribe to CheckedChanged.
        /// </summary>
        public CheckBox chkSave;
        private System.ComponentModel.IContainer components = null;
        public ConfirmFrmNew()
        {
            InitializeComponent();
            this.Paint += new PaintEventHandler(ConfirmFrmNew_Paint);
            this.chkSave.ForeColor = ColorThemeManager.CurrentColorTheme.Color_249_108_37;
            this.btnConfirm.Text = "确定";
            this.btnClose.Text = "取消";
            this.Disposed += ConfirmFrmNew_Disposed;
        }

        private void ConfirmFrmNew_Disposed(object sender, EventArgs e)
        {
            this.OnCloseParameter = null;
            this.OnSaveParameter = null;
        }

        void ConfirmFrmNew_Paint(object sender, PaintEventArgs e)
        {
            // The one-pixel pen is created on each paint and disposed right after it draws the
            // line across the current full width.
            Pen pen = new Pen(Color.FromArgb(169, 169, 169), 1);
            e.Graphics.DrawLine(pen, new Point(0, 0), new Point(this.Width, 0));
            pen.Dispose();
        }
        /// <summary>
        /// Save Button Event
        /// </summary>
        public event EventHandler OnSaveParameter;

        public event EventHandler OnCloseParameter;

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            if (OnSaveParameter != null)
                OnSaveParameter(sender, e);
        }

        public void SetOkButtonFocus()
        {
            this.btnConfirm.Focus();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (OnCloseParameter != null)
                OnCloseParameter(sender, e);
        }

        public override void InitEvents()
        {
            base.InitEvents(); 
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both buttons are anchored to the top-right, so they keep their distance from the right
        /// edge when the bar is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnClose = new UCButton();
            this.btnConfirm = new UCButton();
            this.chkSave = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((AnchorStyles)((AnchorStyles.Top
                        | AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(499, 8);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(60, 24);
            this.btnClose.Font = new System.Drawing.Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "取消";
            this.btnClose.TextAlign = ContentAlignment.MiddleCenter;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.Anchor = ((AnchorStyles)((AnchorStyles.Top
                        | AnchorStyles.Right)));
            this.btnConfirm.Location = new System.Drawing.Point(427, 8);
            this.btnConfirm.Font = new System.Drawing.Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(60, 24);
            this.btnConfirm.TabIndex = 2;
            this.btnConfirm.Text = "确定";
            this.btnConfirm.TextAlign = ContentAlignment.MiddleCenter;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // chkSave
            // 
            this.chkSave.AutoSize = true;
            this.chkSave.Checked = true;
            this.chkSave.CheckState = CheckState.Checked;
            this.chkSave.Location = new System.Drawing.Point(12, 10);
            this.chkSave.Name = "chkSave";
            this.chkSave.Size = new System.Drawing.Size(108, 16);
            this.chkSave.Font = new System.Drawing.Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.chkSave.TabIndex = 21;
            this.chkSave.Text = "保存为默认参数";
            this.chkSave.UseVisualStyleBackColor = true;
            // 
            // ConfirmFrmNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Controls.Add(this.chkSave);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnConfirm);
            this.DoubleBuffered = true;
            this.Name = "ConfirmFrmNew";
            this.Size = new System.Drawing.Size(570, 36);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
