using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.FilterManager.FilterForm
{
    /// <summary>
    /// Help window of the ranking expression.
    /// </summary>
    public class FormConditionDes : EMBaseForm
    {
        private const string Description =
            "排名表达式由一个或多个部分组成，部分之间用半角逗号“,”分隔：\r\n\r\n" +
            "#n      第n行条件的指标，例如 #1\r\n" +
            "RA(…)   按括号内的值升序排名，例如 RA(#1)\r\n" +
            "RD(…)   按括号内的值降序排名，例如 RD(#2)\r\n" +
            "\r\n" +
            "表达式中不能含有 >、<、=、<> 符号，也不能使用全角逗号。";

        public FormConditionDes()
        {
            this.Style = EMBaseFormStyle.NoChangeStyleAndBorder;
            this.Text = "排名表达式说明";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            this.ClientSize = new Size(DPIHelper.Instance.GetDPIValue(420), DPIHelper.Instance.GetDPIValue(220));

            TextBox text = new TextBox();
            text.Multiline = true;
            text.ReadOnly = true;
            text.BorderStyle = BorderStyle.None;
            text.BackColor = Color.White;
            text.Font = FontManager.CurrentFont.FontMicFont9;
            text.Text = Description;
            text.Bounds = new Rectangle(DPIHelper.Instance.GetDPIValue(10), DPIHelper.Instance.GetDPIValue(10),
                ClientSize.Width - DPIHelper.Instance.GetDPIValue(20), ClientSize.Height - DPIHelper.Instance.GetDPIValue(56));
            this.Controls.Add(text);

            ButtonControlEx buttons = new ButtonControlEx(ButtonControlExChart.ButtonType.OK);
            buttons.Location = new Point(DPIHelper.Instance.GetDPIValue(1), ClientSize.Height - DPIHelper.Instance.GetDPIValue(36));
            buttons.Size = new Size(ClientSize.Width - DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(34));
            buttons.ButtonClick += id => DialogResult = DialogResult.OK;
            this.Controls.Add(buttons);
        }
    }
}
