using CalveTor.UI.Base;
using CalveTor.Global;
using System.Windows.Forms;
namespace CalveTor.UI.Module.FilterManager.FilterForm
{
    partial class SaveModelForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private CalveTor.UI.Controls.TextBoxControl textBoxControlName;
        private CalveTor.UI.Controls.TextBoxControl textBoxControlDes;


        private string modelName;
        private string modelDes;

        private System.ComponentModel.IContainer components = null;

        public SaveModelForm()
        {
            InitializeComponent();

            this.Style = EmAppBase.EMBaseFormStyle.NoChangeStyleAndBorder;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;

            //
            // label1
            //
            CalveTor.UI.Controls.LableControl label1 = new CalveTor.UI.Controls.LableControl();
            label1.LableText = "模板名称：";
            label1.TextFont = FontManager.CurrentFont.FontMicFont9;
            label1.Background = BrushManager.Brush_235_235_235;
            label1.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(19), DPIHelper.Instance.GetDPIValue(11));
            label1.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(80), DPIHelper.Instance.GetDPIValue(20));

            this.Controls.Add(label1);

            CalveTor.UI.Controls.LableControl label2 = new CalveTor.UI.Controls.LableControl();
            label2.LableText = "模板说明：";
            label2.TextFont = FontManager.CurrentFont.FontMicFont9;
            label2.Background = BrushManager.Brush_235_235_235;
            label2.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(19), DPIHelper.Instance.GetDPIValue(66));
            label2.Size = label1.Size;

            this.Controls.Add(label2);

            this.textBoxControlName = new CalveTor.UI.Controls.TextBoxControl();
            this.textBoxControlName.TextFont = FontManager.CurrentFont.FontMicFont9;
            this.textBoxControlName.MutiLine = false;
            this.textBoxControlName.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(19), DPIHelper.Instance.GetDPIValue(35));
            this.textBoxControlName.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(432), DPIHelper.Instance.GetDPIValue(22));

            this.Controls.Add(this.textBoxControlName);



            this.textBoxControlDes = new CalveTor.UI.Controls.TextBoxControl();
            this.textBoxControlDes.TextFont = FontManager.CurrentFont.FontMicFont9;
            this.textBoxControlDes.MutiLine = true;
            this.textBoxControlDes.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(19), DPIHelper.Instance.GetDPIValue(92));
            this.textBoxControlDes.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(432), DPIHelper.Instance.GetDPIValue(118));

            this.Controls.Add(this.textBoxControlDes);


            CalveTor.UI.Controls.ButtonControlEx buttonControlEx = new CalveTor.UI.Controls.ButtonControlEx(CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OKANDCANCEL);
            buttonControlEx.Location = new System.Drawing.Point(DPIHelper.Instance.GetDPIValue(1), DPIHelper.Instance.GetDPIValue(224));
            buttonControlEx.Size = new System.Drawing.Size(this.Width - DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(34));
            buttonControlEx.ButtonClick += new CalveTor.UI.Controls.ButtonControlEx.ButtonCLickHandler(buttonControlEx_ButtonClick);
            this.Controls.Add(buttonControlEx);

            this.Disposed += new System.EventHandler(this.SaveModelForm_Disposed);

        }

        private void SaveModelForm_Disposed(object sender, System.EventArgs e)
        {
            if (this.textBoxControlName != null)
            {
                this.textBoxControlName.Dispose();
                this.textBoxControlName = null;
            }
            if (this.textBoxControlDes != null)
            {
                this.textBoxControlDes.Dispose();
                this.textBoxControlDes = null;
            }
        }

        private void buttonControlEx_ButtonClick(string id)
        {

            switch (id)
            {
                case "ok":

                    string modelName = textBoxControlName.TextBoxText.Trim();

                    if (string.IsNullOrEmpty(modelName))
                    {
                        MessageHelper.MessageShow("提示", "名称不能为空,请输入！");
                        textBoxControlName.TextContorlFocus();
                        return;
                    }

                    if (CalveTor.Data.DataCore.DataCore.CreateInstance().IsCheckSensitiveStr(modelName))
                    {
                        MessageHelper.MessageShow("提示", "暂不支持使用该名称，请修改！", CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);
                        return;
                    }

                    if (PathUtility.IsContainsSpecChar(modelName))
                    {
                        MessageHelper.MessageShow("提示", "模板名称包含非法字符，请修改！", CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);
                        textBoxControlName.TextContorlFocus();
                        return;
                    }

                    if (System.Text.Encoding.Default.GetBytes(modelName).Length > 60)
                    {
                        MessageHelper.MessageShow("提示", "模板名称不能超过60个字符，请修改！", CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);
                        textBoxControlName.TextContorlFocus();
                        return;
                    }

                    this.modelName = textBoxControlName.TextBoxText.Trim();
                    this.modelDes = textBoxControlDes.TextBoxText.Trim();

                    this.DialogResult = DialogResult.OK;

                    break;

                default:
                    this.DialogResult = DialogResult.Cancel;
                    break;
            }
        }


        public string ModelName
        {
            get { return modelName; }
            set
            {
                modelName = value;
                textBoxControlName.TextBoxText = modelName;
            }
        }

        public string ModelDes
        {
            get
            {
                return SerializeFormatHelper.StringToEsc(modelDes);
            }
            set
            {
                modelDes = value;
                textBoxControlDes.TextBoxText = SerializeFormatHelper.ESCToString(modelDes);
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SaveModelForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(471), DPIHelper.Instance.GetDPIValue(255));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveModelForm";
            this.Text = "保存模板 ";

            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
