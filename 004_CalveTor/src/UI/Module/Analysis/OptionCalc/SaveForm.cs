/*
 * Modal dialog that asks for a strategy name and closes with OK only once the name passes
 * validation. The ok button runs its checks in order: empty, sensitive word via DataCore, illegal
 * characters via PathUtility, byte length, then the IsRepeatName handler. The first failure writes
 * a message into lblInfo and leaves the dialog open. Callers read ModelName after OK and use
 * IsCancel to tell the cancel button from other closes. IsShowTip switches between a one-label and
 * a two-label layout and moves the input below them.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using EmAppBase;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.Analysis.OptionCalc
{
    /// <summary>
    /// 期权模板保存窗口
    /// </summary>
    public class SaveForm : EMBaseForm
    {
        /// <summary>
        /// Returns true when name is already taken; isSaveAs receives the form's IsSaveAs.
        /// </summary>
        public delegate bool IsRepeatNameHandler(string name, bool isSaveAs);

        /// <summary>
        /// Only consulted when a handler is attached; with none, duplicate names are not checked.
        /// </summary>
        public event IsRepeatNameHandler IsRepeatName;

        TextBoxControl textBox;
        Label lblInfo;
        ButtonControlEx buttonControlEx;
        /// <summary>
        /// Holds the trimmed name once every check has passed, or whatever ModelName was last set
        /// to.
        /// </summary>
        string modelName;
        bool isShowTip;
        Label label1;
        Label label2;

        private System.ComponentModel.IContainer components = null;

        public SaveForm()
        {
            // Runs first because textBox and lblInfo are positioned from label1, which it creates.
            InitializeComponent();

            this.Style = EMBaseFormStyle.FIVEPX;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;

            textBox = new TextBoxControl();
            textBox.MutiLine = false;
            textBox.Location = new Point(label1.Left, label1.Bottom + 16);
            textBox.Size = new Size(this.Width - 40, DPIHelper.Instance.GetDPIValue(22));
            this.Controls.Add(textBox);

            lblInfo = new Label();
            lblInfo.Text = "";
            lblInfo.ForeColor = Color.Red;
            lblInfo.Location = new Point(label1.Left, textBox.Bottom + 6);
            lblInfo.Size = new Size(this.Width - 40, 12);
            this.Controls.Add(lblInfo);

            buttonControlEx = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);//确定取消按钮
            int buttonHeight = DPIHelper.Instance.GetDPIValue(34);
            buttonControlEx.Location = new Point(DPIHelper.Instance.GetDPIValue(1), this.Height - buttonHeight - DPIHelper.Instance.GetDPIValue(30));
            buttonControlEx.Size = new Size(this.Width - DPIHelper.Instance.GetDPIValue(2), buttonHeight);
            buttonControlEx.ButtonClick += new ButtonControlEx.ButtonCLickHandler(buttonControlEx_ButtonClick);
            this.Controls.Add(buttonControlEx);

            // Set only after textBox and lblInfo exist, since the setter moves them; false hides
            // label2 by default.
            IsShowTip = false;

            Load += SaveForm_Load;
        }

        void SaveForm_Load(object sender, EventArgs e)
        {
            // Shows the text box with its text selected on load, so a prefilled name can be typed
            // over.
            textBox.SetTextBoxVisileAndSelectedText();
        }

        void buttonControlEx_ButtonClick(string id)
        {
            // Reset on every click; only the exit button sets it true.
            IsCancel = false;
            switch (id)
            {
                case "ok":
                    string text = textBox.TextBoxText.Trim();
                    if (string.IsNullOrEmpty(text))
                    {
                        lblInfo.Text = "名称不能为空,请输入！";
                        textBox.TextContorlFocus();
                        // Each failed check breaks without setting DialogResult, so the dialog
                        // stays open with the message shown.
                        break;
                    }

                    if (CalveTor.Data.DataCore.DataCore.CreateInstance().IsCheckSensitiveStr(text))
                    {
                        lblInfo.Text = "暂不支持使用该名称，请修改！";
                        break;
                    }
                    if (CalveTor.Global.PathUtility.IsContainsSpecChar(text))
                    {
                        lblInfo.Text = "模板名称包含非法字符，请修改！";
                        textBox.TextContorlFocus();
                        break;
                    }
                    // Counts bytes in the system default code page, not characters. Where a
                    // character takes two bytes, 30 such characters (60 bytes) pass and 31 fail.
                    if (Encoding.Default.GetBytes(text).Length > 60)
                    {
                        lblInfo.Text = "名称不能超过60个字符，请修改！";
                        textBox.TextContorlFocus();
                        break;
                    }
                    modelName = textBox.TextBoxText.Trim();
                    //判定名称是否重复;
                    if (IsRepeatName != null)
                    {
                        if (IsRepeatName(modelName, IsSaveAs))
                        {
                            lblInfo.Text = "已存在相同的策略名称，请修改！";
                            textBox.TextContorlFocus();
                            break;
                        }
                    }
                    // Setting DialogResult closes a modal dialog; this is the only path to OK.
                    this.DialogResult = DialogResult.OK;
                    break;
                case "exit":
                    IsCancel = true;
                    this.DialogResult = DialogResult.Cancel;
                    break;
                // Other ids close with Cancel but leave IsCancel false.
                default:
                    this.DialogResult = DialogResult.Cancel;
                    break;
            }
        }
        /// <summary>
        /// 策略名称
        /// </summary>
        public string ModelName
        {
            get { return modelName; }
            set
            {
                // Also fills the text box, so the dialog opens prefilled.
                modelName = value;
                textBox.TextBoxText = modelName;
            }
        }
        /// <summary>
        /// 说明
        /// </summary>
        public string LabelText
        {
            // Replaces label2's default prompt; it shows only when IsShowTip is true.
            set { label2.Text = value; }
        }
        /// <summary>
        /// 是否显示第一个标签
        /// </summary>
        public bool IsShowTip
        {
            get { return isShowTip; }
            set
            {
                // True shows label2 at (20, 32) with label1 24 pixels below it; false hides label2
                // and puts label1 at (20, 50). The text box then sits 16 pixels under label1, and
                // the message 6 pixels under the text box.
                isShowTip = value;
                if (isShowTip)
                {
                    label2.Location = new Point(20, 32);
                    label1.Location = new Point(20, label2.Bottom + 24);
                    label2.Visible = true;
                }
                else
                {
                    label2.Visible = false;
                    label1.Location = new Point(20, 50);
                }
                textBox.Location = new Point(label1.Left, label1.Bottom + 16);
                lblInfo.Location = new Point(label1.Left, textBox.Bottom + 6);
            }
        }
        /// <summary>
        /// ok按钮名称
        /// </summary>
        public string BtnOkText
        {
            set { buttonControlEx.BtnOkText = value; }
        }
        /// <summary>
        /// cancel按钮名称
        /// </summary>
        public string BtnCancelText
        {
            set { buttonControlEx.BtnCancelText = value; }
        }
        /// <summary>
        /// 是否另存为
        /// </summary>
        public bool IsSaveAs { set; get; }
        /// <summary>
        /// 是否点击取消按钮
        /// </summary>
        public bool IsCancel { set; get; }

        /// <summary>
        /// Drops the handler and control references so the form keeps no subscriber after disposal.
        /// </summary>
        private void DisposeAll()
        {
            IsRepeatName = null;
            textBox = null;
            lblInfo = null;
            buttonControlEx = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            DisposeAll();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 50);
            this.label1.Name = "label1";
            this.label1.Size = new Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "策略名称";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 32);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "策略已修改，尚未保存，是否保存到我的策略中？";
            // 
            // SaveForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(DPIHelper.Instance.GetDPIValue(364), DPIHelper.Instance.GetDPIValue(184));
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveForm";
            this.Text = "保存策略";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
