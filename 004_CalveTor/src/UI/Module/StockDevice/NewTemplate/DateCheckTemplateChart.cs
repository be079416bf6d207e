/*
 * Draws a date-range and yes/no filter panel. The first row holds two captions, each followed by a
 * date picker; the second row holds the Context label and two check boxes; a confirm button sits
 * at the right. LayOut places every piece from the current bounds and the caption widths, and runs
 * again when the size, a caption or Context changes. Pressing the button with a box checked raises
 * FilterValueEvent with both dates as yyyy-MM-dd and whether the yes box is checked. Checking one
 * box unchecks the other, but unchecking a box leaves the other alone, so both can be clear.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class DateCheckTemplateChart : ChartBase
    {
        public delegate void FitlerValueHandler(string startReportDate, string endReportDate,bool isAchice);
        public event FitlerValueHandler FilterValueEvent;

        #region 绘制部分
        private DateTimeChart startDateTimeChart;
        private DateTimeChart endDateTimeChart;
        private CheckBoxExChart checkBoxYes;
        private CheckBoxExChart checkBoxNo;
        private ButtonExChart btnOk;

        /// <summary>
        /// Areas where the start and end captions are drawn, right-aligned; LayOut computes them.
        /// </summary>
        private Rectangle startDate = new Rectangle();
        private Rectangle endDate = new Rectangle();

        /// <summary>
        /// Caption widths from the text measurement plus 8. They stay 0 until StartDateString or
        /// EndDateString is assigned, and until then the caption areas are zero wide.
        /// </summary>
        private int startStringLength = 0;
        private int endStringLength = 0;

        /// <summary>
        /// Area where Context is drawn, at the left of the second row.
        /// </summary>
        private Rectangle strRect = new Rectangle();

        private string startDateString = "开始日期";
        public string StartDateString
        {
            get { return startDateString; }
            set {
                startDateString = value;
                // The measured width is truncated before the 8 px pad is added: a text measuring
                // 48.6 gives 48 + 8 = 56.
                startStringLength = (int)FontHelper.GetChineseMessString(startDateString).Width + 8;
                LayOut();
            }
        }

        private string endDateString="截止日期";
        public string EndDateString
        {
            get { return endDateString; }
            set { 
                endDateString = value;
                endStringLength = (int) FontHelper.GetChineseMessString(endDateString).Width + 8;
                LayOut();
            }
        }

        /// <summary>
        /// All five child charts share the parent control. Both check boxes use one handler and are
        /// told apart by their IDs "yes" and "no".
        /// </summary>
        public DateCheckTemplateChart(Control pControl)
        {
            ParentControl = pControl;
            startDateTimeChart = new DateTimeChart(ParentControl);
            Charts.Add(startDateTimeChart);

            endDateTimeChart = new DateTimeChart(ParentControl);
            Charts.Add(endDateTimeChart);

            checkBoxYes = new CheckBoxExChart(ParentControl);
            checkBoxYes.ID = "yes";
            checkBoxYes.Caption = "是";
            checkBoxYes.CheckBoxCheckedChanged += new CheckBoxExChart.CheckBoxCheckedChangedHandler(checkBoxYes_CheckBoxCheckedChanged);
            Charts.Add(checkBoxYes);


            checkBoxNo = new CheckBoxExChart(ParentControl); 
            checkBoxNo.ID = "no";
            checkBoxNo.Caption = "否";   
            checkBoxNo.CheckBoxCheckedChanged +=new CheckBoxExChart.CheckBoxCheckedChangedHandler(checkBoxYes_CheckBoxCheckedChanged);
            Charts.Add(checkBoxNo);


            btnOk = new ButtonExChart(ParentControl);
            btnOk.ID = "ok";
            btnOk.Caption = "确定";
            btnOk.BackImage = ImageIconManager.Statcal_Btn_Image;
            btnOk.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            btnOk.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            btnOk.ButtonClick += new ButtonExChart.ButtonClickHandler(btnOk_ButtonClick);
            Charts.Add(btnOk);
        }

        /// <summary>
        /// Only a change to checked clears the other box. If clearing it raises this handler again,
        /// that call arrives with isChecked false and does nothing.
        /// </summary>
        void checkBoxYes_CheckBoxCheckedChanged(string id, bool isChecked)
        {
            switch(id){
                case "yes":
                    if(isChecked){
                        if(checkBoxNo.IsChecked)
                            checkBoxNo.IsChecked =false;
                    }
                    break;
                case "no":
                    if(isChecked){
                        if(checkBoxYes.IsChecked)
                            checkBoxYes.IsChecked =false;
                    }
                    break;
            }
        }

        void btnOk_ButtonClick(object sender, MouseEventArgs e)
        {
            // With neither box checked the button does nothing, so no event is raised.
            if (!checkBoxNo.IsChecked && !checkBoxYes.IsChecked)
                return;
            // Since checking one box clears the other, true here means yes and false means no.
            bool isAchice = checkBoxYes.IsChecked;

            if (FilterValueEvent != null) FilterValueEvent(startDateTimeChart.Value.ToString("yyyy-MM-dd"), endDateTimeChart.Value.ToString("yyyy-MM-dd"), isAchice);
        }


        /// <summary>
        /// Same role as in the company chart: DrawBackground leaves this span of the top edge
        /// without a line.
        /// </summary>
        private Rectangle breadRect;
        public Rectangle BreadRect
        {
            get { return breadRect; }
            set
            {
                breadRect = value;
                InvalidateRegion(this);
            }
        }

        private string context;
        public string Context
        {
            get { return context; }
            set
            {
                // Context also decides the label width in LayOut, so the layout is rerun.
                context = value;
                LayOut();
            }
        }

        /// <summary>
        /// Write-only. A value equal to the current one, or any value in year 1 such as
        /// default(DateTime), is ignored, so an unset date leaves the picker's value in place.
        /// </summary>
        public DateTime StartDateTime
        {
            set
            {
                if (startDateTimeChart.Value == value || value.Year==1) return;
                startDateTimeChart.Value = value;
            }
        }

        public DateTime EndDateTime
        {
            set
            {
                if (endDateTimeChart.Value == value || value.Year == 1) return;
                endDateTimeChart.Value = value;
            }
        }

        public string CheckState
        {
                // Reports the yes box only: "是" when it is checked and "否" otherwise, including
                // when both boxes are clear.
                get { return checkBoxYes.IsChecked ? "是" : "否"; }
                set
                {
                    // Null or empty counts as yes, and any string other than "是" counts as no;
                    // each branch sets both boxes so exactly one ends up checked.
                    if (string.IsNullOrEmpty(value))
                    {
                        checkBoxYes.IsChecked =true;
                        checkBoxNo.IsChecked =false;
                    }
                    else
                    {
                        if (value == "是")
                        {
                            checkBoxYes.IsChecked =true;
                            checkBoxNo.IsChecked =false;
                        }
                        else
                        {
                            checkBoxYes.IsChecked =false;
                            checkBoxNo.IsChecked =true;
                        }
                    }
                }
        }

        public bool IsStartCalendarShowing
        {
            get { return startDateTimeChart.IsCalendarShowing;}
        }

        public bool IsEndCalendarShowing
        {
            get { return endDateTimeChart.IsCalendarShowing; }
        }

        #endregion 绘制部分

        #region 绘制内容
        /// <summary>
        /// Draws the same gapped grey frame as the company chart, then the two captions and Context
        /// in grey, right-aligned, each 2 px below its layout rectangle.
        /// </summary>
        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            graphics.DrawLine(PenManager.Pen_210_210_210, Left, Top, breadRect.Left, Top);
            graphics.DrawLine(PenManager.Pen_210_210_210, breadRect.Right, Top, Right, Top);
            graphics.DrawLine(PenManager.Pen_210_210_210, Left, Top, Left, Bottom);
            graphics.DrawLine(PenManager.Pen_210_210_210, Right - 1, Top, Right - 1, Bottom);
            graphics.DrawLine(PenManager.Pen_210_210_210, Left, Bottom - 1, Right, Bottom - 1);
            Rectangle startRect = new Rectangle(startDate.Left, startDate.Top + 2, startDate.Width, startDate.Height);
            graphics.DrawString(startDateString, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_117_117_117, startRect, FontHelper.GetStringFormat(FontHelper.Anthor.Right));
            Rectangle endRect = new Rectangle(endDate.Left, endDate.Top + 2, endDate.Width, endDate.Height);
            graphics.DrawString(endDateString, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_117_117_117, endRect, FontHelper.GetStringFormat(FontHelper.Anthor.Right));
            Rectangle strDraw = new Rectangle(strRect.Left, strRect.Top + 2, strRect.Width, strRect.Height);
            graphics.DrawString(Context, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_117_117_117, strDraw, FontHelper.GetStringFormat(FontHelper.Anthor.Right)); 
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayOut();
        }

        /// <summary>
        /// Traced with Left 0, Top 0, start caption width 56 and GetDPIValue returning its
        /// argument: the caption area is (0,10,56,20), the start picker starts at x 61 and is 116
        /// wide, and the end caption starts where the start picker ends (x 177). The second row
        /// starts at 30 + 8 = 38. Its label is 70 wide when Context is "是否增发" and 90 otherwise; the
        /// boxes sit 5 px to the right of it and 3 px lower, each 40 wide.
        /// </summary>
        private void LayOut()
        {
            // While Height is 0 or less, the caption, check box and button heights are 0, so
            // nothing lays out visibly.
            startDate = new Rectangle(Left, Top + 10, startStringLength, Height <= 0 ? 0 : DPIHelper.Instance.GetDPIValue(20));
            startDateTimeChart.ClientRectangle = new Rectangle(startDate.Right + 5, startDate.Top, DPIHelper.Instance.GetDPIValue(116), startDate.Height);

            endDate = new Rectangle(startDateTimeChart.Right, startDate.Top, endStringLength, startDate.Height);
            endDateTimeChart.ClientRectangle = new Rectangle(endDate.Right+5, endDate.Top, startDateTimeChart.Width, startDate.Height);

            strRect = new Rectangle(Left, endDateTimeChart.Bottom + 8, Context=="是否增发"? DPIHelper.Instance.GetDPIValue(70) : DPIHelper.Instance.GetDPIValue(90), startDate.Height);
            checkBoxYes.ClientRectangle = new Rectangle(strRect.Right+5, strRect.Top + 3, DPIHelper.Instance.GetDPIValue(40), Height <= 0 ? 0 : DPIHelper.Instance.GetDPIValue(16));
            checkBoxNo.ClientRectangle = new Rectangle(checkBoxYes.Right + 5, checkBoxYes.Top, checkBoxYes.Width, checkBoxYes.Height);

            // The button's left edge is Right minus an unscaled 70, and its top is 3 px above the
            // boxes.
            btnOk.ClientRectangle = new Rectangle(Right - 70, checkBoxNo.Top-3, DPIHelper.Instance.GetDPIValue(60), Height <= 0 ? 0 : DPIHelper.Instance.GetDPIValue(24));
            InvalidateRegion(this);
        }
        #endregion 绘制内容

        /// <summary>
        /// Removes all three handlers before base disposal.
        /// </summary>
        public override void Dispose()
        {
            checkBoxYes.CheckBoxCheckedChanged -= checkBoxYes_CheckBoxCheckedChanged;
            checkBoxNo.CheckBoxCheckedChanged -= checkBoxYes_CheckBoxCheckedChanged;
            btnOk.ButtonClick -= btnOk_ButtonClick;
            base.Dispose();
        }
    }
}
