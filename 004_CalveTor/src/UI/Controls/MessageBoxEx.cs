/*
 * Message dialog built on EMBaseForm that shows an icon, the message text in a panel, and a
 * ButtonControlEx bar. The id of the clicked button becomes the form's DialogResult. Every
 * position and size passes through GetDpiValue, so the layout scales with the screen DPI.
 */
using EmAppBase;
using CalveTor.UI.Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class MessageBoxEx : EMBaseForm
    {
        private PictureBox pictureBox1;
        private Panel panel1;
        /// <summary>  
        /// Required designer variable.  
        /// </summary>  
        private System.ComponentModel.IContainer components = null;

        public MessageBoxEx(string msg, ButtonControlExChart.ButtonType buttonType)
        {
            InitializeComponent();

            this.Style = EMBaseFormStyle.ButtomLines;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            // Messages containing 成功 get the success icon; any other message, including null, gets
            // the general message icon.
            pictureBox1.Image = msg != null && msg.Contains("成功") ? ImageIconManager.SuccessImage : ImageIconManager.MsgImage;
            this.Text = "提示";
            InfoTextControl textControl = new InfoTextControl();
            textControl.Location = new Point(0, 0);
            panel1.Controls.Add(textControl);
            // The text control is sized to the panel after being added, so it fills the 224×130
            // (DPI-scaled) area to the right of the icon.
            textControl.Size = panel1.Size;
            textControl.Info = msg;

            ButtonControlEx ctrl = new ButtonControlEx(buttonType);
            // The button bar sits at y 131, just under the 130-high panel, and spans the form
            // width less two pixels, both DPI-scaled.
            ctrl.Location = new Point(GetDpiValue(1), GetDpiValue(131));
            ctrl.Size = new Size(this.Width - GetDpiValue(2), GetDpiValue(34));
            ctrl.ButtonClick += buttonControlEx_ButtonClick;
            this.Controls.Add(ctrl);
        }

        public int GetDpiValue(int value)
        {
            return DPIHelper.Instance.GetDPIValue(value);
        }

        private void buttonControlEx_ButtonClick(string id)
        {
            switch (id)
            {
                // Only the id ok yields OK; every other id, whatever the button type, yields
                // Cancel. Setting DialogResult is what closes the form when it was shown with
                // ShowDialog.
                case "ok":
                    this.DialogResult = DialogResult.OK;
                    break;
                default:
                    this.DialogResult = DialogResult.Cancel;
                    break;
            }
        }

        /// <summary>  
        /// Clean up any resources being used.  
        /// </summary>  
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>  
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>  
        /// Required method for Designer support - do not modify  
        /// the contents of this method with the code editor.  
        /// </summary>  
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(GetDpiValue(54), GetDpiValue(34));
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(GetDpiValue(68), GetDpiValue(68));
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(GetDpiValue(128), 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(GetDpiValue(224), GetDpiValue(130));
            this.panel1.TabIndex = 2;
            // 
            // MessageBoxEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(GetDpiValue(364), GetDpiValue(162));
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageBoxEx";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }
}
