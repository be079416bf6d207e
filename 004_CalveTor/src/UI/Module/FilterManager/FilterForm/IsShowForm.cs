/*
 * Shows a notice that the stock filter or data statistics feature cannot be open together with the
 * time-series data view. The constructor picks which feature the two labels name. The Load handler
 * then adds an OK button and a checkbox. Clicking OK saves the inverted checkbox state through
 * SerializeFormatHelper.SaveSequceMsg and closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Controls;
using EmAppBase;
using CalveTor.UI.Base;
using CalveTor.Global;

namespace CalveTor.UI.Module.FilterManager.FilterForm
{
    public partial class IsShowForm : EMBaseForm
    {
        private CalveTor.UI.Controls.ButtonControl btnOk;
        private CheckBoxControl checkBoxControl;

        /// <summary>
        /// When isFilter is true the labels name the stock filter, repeating the designer defaults;
        /// when false they name data statistics.
        /// </summary>
        public IsShowForm(bool isFilter)
        {
            InitializeComponent();

            this.Style = EMBaseFormStyle.NoChangeStyleAndBorder;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;

            if (isFilter)
            {
                label1.Text = "条件选股与时序数据查看功能不能同时打开,";
                label2.Text = "打开条件选股会关闭时序数据查看功能。";
            }
            else
            {
                label1.Text = "数据统计与时序数据查看功能不能同时打开,";
                label2.Text = "打开数据统计会关闭时序数据查看功能。";
            }
        }

    

        /// <summary>
        /// The button and checkbox are created here rather than in the constructor, so
        /// checkBoxControl stays null until the form has loaded.
        /// </summary>
        private void IsShowForm_Load(object sender, EventArgs e)
        {
            btnOk = new CalveTor.UI.Controls.ButtonControl();
            btnOk.Caption = "确定";
            btnOk.BackImage = ImageIconManager.Statcal_Btn_Image;
            btnOk.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            btnOk.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            btnOk.Size = new Size(75, 23);
            btnOk.Location = new Point(197, 89);

            btnOk.ButtonClick += new CalveTor.UI.Controls.ButtonControl.ButtonClickHandler(btnOk_ButtonClick);
        
            this.Controls.Add(btnOk);

            checkBoxControl = new CheckBoxControl();
            checkBoxControl.Caption = "不在提示";
            checkBoxControl.ID = "1";
            checkBoxControl.Size = new Size(80, 16);
            checkBoxControl.Location = new Point(20, 92);
            checkBoxControl.BackColorBrush = BrushManager.Brush_235_235_235;

            this.Controls.Add(checkBoxControl);
        }

        private void btnOk_ButtonClick(object sender, MouseEventArgs e)
        {
            // The inverse of the checkbox is stored, so ticking it saves false. Only the OK path
            // saves; closing the form any other way stores nothing.
            SerializeFormatHelper.SaveSequceMsg(!checkBoxControl.IsChecked);
            this.Close();
        }
    }
}
