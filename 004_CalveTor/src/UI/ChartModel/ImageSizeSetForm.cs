/*
 * A modal dialog that lets the user pick a chart export size: either the default size or a custom
 * height and width in centimetres. The constructor builds every control in code, with DPI-scaled
 * positions, and places each control relative to the one before it. Both radio buttons share one
 * handler, which keeps them exclusive and enables the two number boxes only for the custom choice.
 * A caller can preload values with SetImageWidthHeight and then show the dialog. After OK, the
 * caller reads Image_Width and Image_Height, where 0 for both means the default size.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.ChartModel
{
    public class ImageSizeSetForm : RalbeMex
    {
        private RaioButtonControl rb_small;
        private RaioButtonControl rb_cus;
        private TextBoxControl cus_width;
        private TextBoxControl cus_height;
        /// <summary>
        /// These are the results the caller reads after OK: both are 0 when the default option was
        /// chosen, otherwise they hold the numbers typed into the custom boxes.
        /// </summary>
        public int Image_Width;
        public int Image_Height;
        
        /// <summary>
        /// This is the designer container, created in InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public ImageSizeSetForm()
        {
            // This must run first because it sets ClientSize, and the width of the OK/Cancel bar
            // further down is computed from this.Width.
            InitializeComponent();
            this.Style = RalbeMexStyle.MiddleSystemForm;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            // The vertical gap between rows is scaled from 10 logical units, so the layout keeps
            // its proportions at higher DPI settings.
            int space = DPIHelper.Instance.GetDPIValue(10);
            LableControl imageSizeLable = new LableControl();
            imageSizeLable.LableText = "导出尺寸";
            imageSizeLable.Background = BrushManager.Brush_235_235_235;
            imageSizeLable.Location = new Point(DPIHelper.Instance.GetDPIValue(19), space);
            imageSizeLable.Size = new Size(DPIHelper.Instance.GetDPIValue(80), DPIHelper.Instance.GetDPIValue(20));
            this.Controls.Add(imageSizeLable);
            rb_small = new RaioButtonControl();
            rb_small.RadioChart.ID = "small";
            rb_small.RadioChart.Text = "默认尺寸";
            rb_small.RadioChart.Checked = true;
            rb_small.ForeColor = ColorThemeManager.CurrentColorTheme.Color_56_56_56;
            // Each control is positioned from its neighbour's Bottom or Right, so changing the
            // size of one control shifts every control placed after it.
            rb_small.Location = new Point(imageSizeLable.Left, imageSizeLable.Bottom + space);
            rb_small.Size = new Size(DPIHelper.Instance.GetDPIValue(222), imageSizeLable.Height);
            // Both radio buttons are wired to this handler, which switches on the ID string it
            // receives, so the IDs set on RadioChart must match its case labels.
            rb_small.CheckedChanged += Rb_small_CheckedChanged;
            this.Controls.Add(rb_small);
            rb_cus = new RaioButtonControl();
            rb_cus.RadioChart.ID = "cus";
            rb_cus.RadioChart.Text = "自定义：   高度";
            rb_cus.ForeColor = ColorThemeManager.CurrentColorTheme.Color_56_56_56;
            rb_cus.Location = new Point(imageSizeLable.Left, rb_small.Bottom + space);
            rb_cus.Size = new Size(DPIHelper.Instance.GetDPIValue(115), imageSizeLable.Height);
            rb_cus.CheckedChanged += Rb_small_CheckedChanged;
            this.Controls.Add(rb_cus);
            int text_space = DPIHelper.Instance.GetDPIValue(4);
            int text_space_y = DPIHelper.Instance.GetDPIValue(2);
            cus_height = new TextBoxControl();
            cus_height.MutiLine = false;
            cus_height.IsNumber = true;
            // The box is configured as number-only with bounds 1 and 99, which are the custom
            // sizes the dialog is set up to accept.
            cus_height.MinValue = 1;
            cus_height.MaxValue = 99;
            // The box starts at the right edge of the custom radio button, whose caption ends with
            // the height word. It is raised by text_space_y so that it lines up with the radio
            // text.
            cus_height.Location = new Point(rb_cus.Right, rb_cus.Top - text_space_y);
            cus_height.Size = new Size(DPIHelper.Instance.GetDPIValue(40), DPIHelper.Instance.GetDPIValue(23));
            cus_height.TextBox.SetTextBox(cus_height.Height - 3, 2, 1);
            this.Controls.Add(cus_height);
            LableControl lable = new LableControl();
            lable.LableText = " cm 宽度 ";
            lable.Background = BrushManager.Brush_235_235_235;
            lable.Location = new Point(cus_height.Right, cus_height.Top);
            lable.Size = new Size(DPIHelper.Instance.GetDPIValue(60), imageSizeLable.Height);
            this.Controls.Add(lable);
            cus_width = new TextBoxControl();
            cus_width.MutiLine = false;
            cus_width.IsNumber = true;
            cus_width.MinValue = 1;
            cus_width.MaxValue = 99;
            cus_width.Location = new Point(lable.Right, cus_height.Top);
            // The width box reuses the height box's size so the two inputs match.
            cus_width.Size = cus_height.Size;
            this.Controls.Add(cus_width);
            LableControl lable2 = new LableControl();
            lable2.LableText = "cm";
            lable2.Background = BrushManager.Brush_235_235_235;
            lable2.Location = new Point(cus_width.Right, lable.Top);
            lable2.Size = lable.Size;
            this.Controls.Add(lable2);
            ButtonControlEx imageSizeButton = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            imageSizeButton.Location = new Point(DPIHelper.Instance.GetDPIValue(1), cus_width.Bottom + DPIHelper.Instance.GetDPIValue(20));
            // The bar spans the form width minus one scaled unit on each side, and sits 20 scaled
            // units below the input row.
            imageSizeButton.Size = new Size(this.Width - DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(34));
            imageSizeButton.ButtonClick += ButtonControlEx_ButtonClick;
            this.Controls.Add(imageSizeButton);
            // This applies the starting state, with default checked, so both custom boxes start
            // disabled.
            Rb_small_CheckedChanged("small", true);
        }
        /// <summary>
        /// This preloads the dialog from a stored size. If either value is 0, the default option is
        /// selected and the boxes are disabled. Otherwise custom is selected and the numbers are
        /// shown; for example, (20, 12) puts 20 in the width box and 12 in the height box. The
        /// handler is then called directly so that the other option is cleared and the boxes'
        /// enabled state matches.
        /// </summary>
        public void SetImageWidthHeight(int imageWidth, int imageHeight)
        {
            if (imageHeight == 0 || imageWidth == 0)
            {
                this.rb_small.RadioChart.Checked = true;
                Rb_small_CheckedChanged("small", true);
            }
            else
            {
                this.rb_cus.RadioChart.Checked = true;
                this.cus_width.TextBox.Text = imageWidth.ToString();
                this.cus_height.TextBox.Text = imageHeight.ToString();
                Rb_small_CheckedChanged("cus", true);
            }
        }
        /// <summary>
        /// This keeps the options exclusive by clearing whichever other option is checked, and it
        /// turns the custom boxes on or off. Calls with isChecked false change nothing, so only the
        /// newly selected option drives the state. The big case clears both shown options and
        /// disables the boxes.
        /// </summary>
        private void Rb_small_CheckedChanged(string id, bool isChecked)
        {
            switch (id)
            {
                case "small":
                    if (isChecked)
                    {
                        if (this.rb_cus.RadioChart.Checked)
                            this.rb_cus.RadioChart.Checked = false;
                        cus_height.Enabled = false;
                        cus_width.Enabled = false;
                    }
                    break;
                case "big":
                    if (isChecked)
                    {
                        if (this.rb_small.RadioChart.Checked)
                            this.rb_small.RadioChart.Checked = false;
                        if (this.rb_cus.RadioChart.Checked)
                            this.rb_cus.RadioChart.Checked = false;
                        cus_height.Enabled = false;
                        cus_width.Enabled = false;
                    }
                    break;
                case "cus":
                    if (isChecked)
                    {
                        if (this.rb_small.RadioChart.Checked)
                            this.rb_small.RadioChart.Checked = false;
                        cus_height.Enabled = true;
                        cus_width.Enabled = true;
                    }
                    break;
            }
        }
        /// <summary>
        /// This handles the OK/Cancel bar, and any ID other than ok cancels. For ok with default
        /// checked, both results become 0. Otherwise both boxes must be non-empty; when one is
        /// empty, a prompt is shown and the method returns without setting DialogResult, so the
        /// dialog stays open.
        /// </summary>
        private void ButtonControlEx_ButtonClick(string id)
        {
            switch (id)
            {
                case "ok":
                    if (this.rb_small.RadioChart.Checked)
                    {
                        this.Image_Width = 0;
                        this.Image_Height = 0;
                    }
                    else
                    {
                        // Height is checked before width, so when both boxes are empty only the
                        // height prompt appears.
                        if (string.IsNullOrEmpty(this.cus_height.TextBox.Text))
                        {
                            MessageHelper.MessageShow("提示", "高度不能为空,请输入！");
                            return;
                        }
                        if (string.IsNullOrEmpty(this.cus_width.TextBox.Text))
                        {
                            MessageHelper.MessageShow("提示", "宽度不能为空,请输入！");
                            return;
                        }
                        this.Image_Height = int.Parse(this.cus_height.TextBox.Text);
                        this.Image_Width = int.Parse(this.cus_width.TextBox.Text);
                    }
                    this.DialogResult = DialogResult.OK;
                    break;
                default:
                    this.DialogResult = DialogResult.Cancel;
                    break;

            }

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This sets the base client size to 320 by 142 scaled units and hides the minimize and
        /// maximize buttons. The constructor's bar width depends on this size.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(320), DPIHelper.Instance.GetDPIValue(142));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "默认尺寸设置";
        }
    }
}
