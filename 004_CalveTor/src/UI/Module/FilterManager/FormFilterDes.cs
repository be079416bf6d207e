using System;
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

        protected readonly TextBox descTextBox;

        public FormFilterDes() : this("条件表达式说明", Description)
        {
        }

        /// <summary>
        /// A help window: the description over an OK button.
        /// </summary>
        protected FormFilterDes(string title, string description, int height = 220)
        {
            Frame(this, title, 420, height, ButtonControlExChart.ButtonType.OK);
            descTextBox = new TextBox();
            descTextBox.Multiline = true;
            descTextBox.ReadOnly = true;
            descTextBox.BorderStyle = BorderStyle.None;
            descTextBox.BackColor = Color.White;
            descTextBox.Font = FontManager.CurrentFont.FontMicFont9;
            descTextBox.Text = description;
            descTextBox.Bounds = new Rectangle(DPIHelper.Instance.GetDPIValue(10), DPIHelper.Instance.GetDPIValue(10),
                ClientSize.Width - DPIHelper.Instance.GetDPIValue(20), ClientSize.Height - DPIHelper.Instance.GetDPIValue(56));
            this.Controls.Add(descTextBox);
        }

        /// <summary>
        /// Dresses a small fixed dialog of the page: its title, its client size (before DPI scaling),
        /// the theme's colour, and the row of buttons at its foot ("ok" closes it with OK unless accept
        /// refuses, any other with Cancel).
        /// </summary>
        internal static void Frame(EMBaseForm form, string title, int width, int height, ButtonControlExChart.ButtonType buttonType, Func<bool> accept = null)
        {
            form.Style = EMBaseFormStyle.NoChangeStyleAndBorder;
            form.Text = title;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            form.ClientSize = new Size(DPIHelper.Instance.GetDPIValue(width), DPIHelper.Instance.GetDPIValue(height));
            ButtonControlEx buttons = new ButtonControlEx(buttonType);
            buttons.Location = new Point(DPIHelper.Instance.GetDPIValue(1), form.ClientSize.Height - DPIHelper.Instance.GetDPIValue(36));
            buttons.Size = new Size(form.ClientSize.Width - DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(34));
            buttons.ButtonClick += id =>
            {
                if (id != "ok")
                    form.DialogResult = DialogResult.Cancel;
                else if (accept == null || accept())
                    form.DialogResult = DialogResult.OK;
            };
            form.Controls.Add(buttons);
        }
    }
}
