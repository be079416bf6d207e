/*
 * Provides a range input drawn inside a parent control: two text boxes flagged IsNumber and
 * IsContainNegative, an optional unit string after each, a dash between them and a confirm button.
 * The child charts go into Charts, and DrawBackground paints only the unit and dash strings
 * itself, into rectangles computed by LayOut. LayOut runs whenever the size or Unit changes, so
 * the strings follow the boxes. Clicking the button sets IsInput and raises ButtonClick.
 * ClearCustomerValue resets both the flag and the text.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Windows.Forms;

namespace CalveTor.UI.Controls.BC
{
    public class SectionTextChart : ChartBase
    {
        TextBoxChart startTextBoxChart;
        TextBoxChart endTextBoxChart;
        ButtonExChart btnOkChart;        

        public SectionTextChart(Control pControl)
        {
            ParentControl = pControl;
            startTextBoxChart = new TextBoxChart(ParentControl);
            startTextBoxChart.IsNumber = true;
            startTextBoxChart.IsContainNegative = true;
            Charts.Add(startTextBoxChart);
            endTextBoxChart = new TextBoxChart(ParentControl);
            endTextBoxChart.IsNumber = true;
            endTextBoxChart.IsContainNegative = true;
            Charts.Add(endTextBoxChart);

            btnOkChart = new ButtonExChart(ParentControl) { ID = "ok", Caption = "确定", BackImage = ImageIconManager.Statcal_Btn_Image, MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image, MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image };
            btnOkChart.ButtonClick += btnOkChart_ButtonClick;
            Charts.Add(btnOkChart);
        }

        /// <summary>
        /// IsInput is set before ButtonClick is raised, so handlers that read it see true. It stays
        /// set until ClearCustomerValue runs.
        /// </summary>
        void btnOkChart_ButtonClick(object sender, MouseEventArgs e)
        {
            IsInput = true;
            if (ButtonClick != null) ButtonClick();
        }

        public string StartValue
        {
            // The getter trims, so a box holding only spaces reads as empty, while the setter
            // stores the value as given.
            get { return startTextBoxChart.Text.Trim(); }
            set { startTextBoxChart.Text = value; }
        }

        public string EndValue
        {
            get { return endTextBoxChart.Text.Trim(); }
            set { endTextBoxChart.Text = value; }
        }

        string unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return unit; }
            // Re-layout is needed because the unit rectangles get zero width when unit is null or
            // empty, which moves the end box and the button left.
            set { unit = value; LayOut(); }
        }


        /// <summary>
        /// 标识是否是输入
        /// </summary>
        public bool IsInput
        {
            get;
            set;
        }

        /// <summary>
        /// TabTextControlChart calls this on every mouse-down outside this input's rectangle.
        /// </summary>
        public void ClearCustomerValue()
        {
            IsInput = false;
            startTextBoxChart.Text = "";
            endTextBoxChart.Text = "";
            InvalidateRegion(this);
        }

        /// <summary>
        /// These stay default rectangles until LayOut first runs.
        /// </summary>
        System.Drawing.Rectangle unitLeftRect;
        System.Drawing.Rectangle unitRightRect;
        System.Drawing.Rectangle splitRect;
        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            base.DrawBackground(graphics);

            // The same Unit text is drawn after each box; with an empty unit its rectangle has
            // zero width.
            graphics.DrawString(this.Unit, FontHelper.GetCurrentFont(true, true, false), BrushManager.Brush_117_117_117, unitLeftRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            graphics.DrawString("-", FontHelper.GetCurrentFont(true, true, false), BrushManager.Brush_117_117_117, splitRect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
            graphics.DrawString(this.Unit, FontHelper.GetCurrentFont(true, true, false), BrushManager.Brush_117_117_117, unitRightRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
        }

        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            // Raised before base handling, so TabTextControlChart, which forwards it, can scroll
            // while the wheel turns over this input.
            if (MouseWheel != null) MouseWheel(sender, e);
            return base.OnMouseWheel(sender, e);
        }

        public event ButtonClickHandler ButtonClick;

        public delegate void ButtonClickHandler();

        public event EventHandler MouseWheel;

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayOut();
        }

        private void LayOut()
        {
            // Example with Height 30: the boxes sit at Top+(30-22)/2 = Top+4, 22 high, and the
            // button at Top+3, 24 high. From left to right come the start box (93 DPI-scaled), the
            // unit (15 scaled or 0), the dash (10 scaled), a 5 px gap only when there is a unit,
            // the end box matching the start box, the unit again, a 10 px gap and the button (60
            // scaled). Height <= 0 gives the boxes and button zero height.
            startTextBoxChart.ClientRectangle = new System.Drawing.Rectangle(Left, Top + (Height - 22) / 2, DPIHelper.Instance.GetDPIValue(93), Height <= 0 ? 0 : 22);
        
            unitLeftRect = new System.Drawing.Rectangle(startTextBoxChart.Right, Top+2, string.IsNullOrEmpty(unit) ? 0 : DPIHelper.Instance.GetDPIValue(15), string.IsNullOrEmpty(unit) ? 0 : Height);
            splitRect = new System.Drawing.Rectangle(unitLeftRect.Right, unitLeftRect.Top, DPIHelper.Instance.GetDPIValue(10), Height);
            endTextBoxChart.ClientRectangle = new System.Drawing.Rectangle(string.IsNullOrEmpty(unit)?splitRect.Right:splitRect.Right+5, startTextBoxChart.Top, startTextBoxChart.Width, startTextBoxChart.Height);
            unitRightRect = new System.Drawing.Rectangle(endTextBoxChart.Right, unitLeftRect.Top, unitLeftRect.Width, Height);
            btnOkChart.ClientRectangle = new System.Drawing.Rectangle(unitRightRect.Right + 10, Top + (Height - 24) / 2, DPIHelper.Instance.GetDPIValue(60), Height <= 0 ? 0 : 24);
            InvalidateRegion(this);
        }

        public override void Dispose()
        {
            // Subscribers of both events are dropped before base disposal.
            ButtonClick = null;
            MouseWheel = null;
            base.Dispose();
        }
    }
}
