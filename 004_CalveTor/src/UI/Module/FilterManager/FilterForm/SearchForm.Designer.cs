using CalveTor.UI.Base;
using System.Windows.Forms;
namespace CalveTor.UI.Module.FilterManager.FilterForm
{
    partial class SearchForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private CalveTor.UI.Controls.ButtonControlEx buttonControlEx;
        private CalveTor.UI.Controls.TextBoxControl textBoxControlKeyword;
        private System.Windows.Forms.Label label1;

        private System.ComponentModel.IContainer components = null;

        public SearchForm()
        {
            InitializeComponent();

            this.Style = EmAppBase.EMBaseFormStyle.NoChangeStyleAndBorder;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;




            this.textBoxControlKeyword = new CalveTor.UI.Controls.TextBoxControl();
            this.textBoxControlKeyword.MutiLine = false;
            this.textBoxControlKeyword.Location = new System.Drawing.Point(19, 37);
            this.textBoxControlKeyword.Size = new System.Drawing.Size(344, 22);

            this.Controls.Add(this.textBoxControlKeyword);

            buttonControlEx = new CalveTor.UI.Controls.ButtonControlEx(CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OKANDCANCEL);
            buttonControlEx.Location = new System.Drawing.Point(1, 82);
            buttonControlEx.Size = new System.Drawing.Size(this.Width - 2, 34);
            buttonControlEx.ButtonClick += new CalveTor.UI.Controls.ButtonControlEx.ButtonCLickHandler(buttonControlEx_ButtonClick);
            this.Controls.Add(buttonControlEx);

            textBoxControlKeyword.TextContorlFocus();

        }


        private void buttonControlEx_ButtonClick(string id)
        {

            switch (id)
            {
                case "ok":

                    Keyword = textBoxControlKeyword.TextBoxText.Trim();

                    if (CalveTor.Data.DataCore.DataCore.CreateInstance().IsCheckSensitiveStr(Keyword))
                    {
                        MessageHelper.MessageShow("提示", "暂不支持使用该名称，请修改！", CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);
                        return;
                    }
                    this.DialogResult = DialogResult.OK;

                    break;

                default:
                    this.DialogResult = DialogResult.Cancel;
                    break;
            }
        }

        public string Keyword { get; set; }

        private void button1_Click(object sender, System.EventArgs e)
        {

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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "关键字：";
            // 
            // SearchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(383, 112);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SearchForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "关键字检索";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
