using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.FilterManager
{
    /// <summary>
    /// Help window of the filter's condition expression.
    /// </summary>
    public class FormFilterDes : EMBaseForm
    {
        private const string Description =
            "条件表达式用条件的序号组合各行筛选条件：\r\n\r\n" +
            "AND  两边的条件同时满足，例如 1 AND 2\r\n" +
            "OR   两边的条件满足其一，例如 1 OR 2\r\n" +
            "( )  括号内的部分先计算，例如 (1 OR 2) AND 3\r\n\r\n" +
            "删除被表达式引用的条件时，需要同时修改表达式。";

        public FormFilterDes()
        {
            this.Style = EMBaseFormStyle.NoChangeStyleAndBorder;
            this.Text = "条件表达式说明";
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
