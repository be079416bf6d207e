/*
 * Modal dialog hosting a UserSelected option list that fills its client area. It closes with OK
 * when the list's button reports the id "ok", and callers read the choice through SelectedOption.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CalveTor.UI.Base;

namespace CalveTor.UI.Module.Analysis.OptionCalc
{
    public class SelectOptionForm : EmAppBase.EMBaseForm
    {
        UserSelected userControl;

        public UserSelected SelectedOption
        {
            get { return userControl; }
        }

        private IContainer components = null;

        public SelectOptionForm()
        {
            InitializeComponent();
            this.Style = EmAppBase.EMBaseFormStyle.FIVEPX;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            userControl = new CalveTor.UI.Module.Analysis.OptionCalc.UserSelected();//期权数据列表
            // Sized from the ClientSize set in InitializeComponent, so this must follow that call.
            userControl.Size = this.ClientSize;
            userControl.Location = new Point(0, 0);
            this.Controls.Add(userControl);
            userControl.SelectedChart.ButtonClick += SelectedChart_ButtonClick;
            Disposed += SelectOptionForm_Disposed;
        }

        /// <summary>
        /// Disposes the hosted control once; the null check keeps a second call from disposing it
        /// again.
        /// </summary>
        void SelectOptionForm_Disposed(object sender, EventArgs e)
        {
            if (userControl != null)
            {
                userControl.Dispose();
                userControl = null;
            }
        }

        void SelectedChart_ButtonClick(string id)
        {
            // Other button ids leave DialogResult unset, so only "ok" closes the form from here.
            if (id == "ok")
                this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            userControl = null;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SelectOptionForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(DPIHelper.Instance.GetDPIValueFix(1140), DPIHelper.Instance.GetDPIValueFix(600));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectOptionForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "期权列表";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
