/*
 * Shows a dialog whose whole client area is an indicator-manager user control, built from the
 * browser type, indicator list and tree node passed in. The form closes itself when the control
 * raises its close event, and it disposes itself when the application shell's window closes. Once
 * the form has loaded, its window handle is handed to the control for the search box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;

namespace CalveTor.UI.Module.IndexMgr.form
{
    /// <summary>
    /// 市场指标管理窗口
    /// </summary>
    public class IndManageForm : BaseForm
    {
        private IndicatorManagerUserControlNew userControl;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 浏览器类型
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="indicatorLists"></param>
        /// <param name="treeNode"></param>
        public IndManageForm(BrowserType browserType, List<string> indicatorLists,
            Module.Analysis.Tree.TreeNode treeNode)
        {

            // Must run before the control is created, because the control takes its size from the
            // ClientSize set there (900 by 600 before DPI scaling).
            InitializeComponent();
            base.Style = EmAppBase.EMBaseFormStyle.Script;
            //添加对 Shell 的 FormClose 事件的处理程序
            Shell.FormClosed += new FormClosedEventHandler(Shell_FormClosed);
            this.ShowInTaskbar = false;

            userControl = new IndicatorManagerUserControlNew(browserType, indicatorLists, treeNode);
            userControl.Location = new System.Drawing.Point(0, 0);
            userControl.Size = this.ClientSize;
            userControl.CloseEvent += userControl_CloseEvent;
            base.Controls.Add(userControl);

            //不显示放大缩小按钮
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            this.Load += new EventHandler(IndManageForm_Load);
        }

        private void IndManageForm_Load(object sender, EventArgs e)
        {
            // Runs on Load, after the control has been added, so the control receives this form's
            // window handle.
            userControl.SetSearchBoxParentPtr(this.Handle);
        }

        void Shell_FormClosed(object sender, FormClosedEventArgs e)
        {
            base.Dispose();
        }

        void userControl_CloseEvent()
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(900), DPIHelper.Instance.GetDPIValueFix(600));
            this.Name = "IndManageForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "指标管理";
            this.ResumeLayout(false);
        }
    }
}
