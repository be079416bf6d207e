/*
 * Builds a chart toolbar strip that draws a filled, bordered background. It lays out four
 * chart-mode buttons on its left and optional maximize and close buttons on its right. The
 * constructor creates all six buttons into Charts and sets border and fill defaults. It then wires
 * images and click handlers through IniImage, marshalled onto the parent's UI thread once its
 * handle exists. OnSizeChanged recomputes every button rectangle from the strip's bounds and the
 * DPI-scaled restore image size. Every click goes to one handler that clears the other mode
 * buttons' selection, toggles IsMax for max, and re-raises the button's ID through ButtonClick.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.Global;

namespace CalveTor.UI.Module.Analysis.TimeData
{
    public class ChartBarManage : ChartBase
    {
        public delegate void ButtonClickHnader(string id);
        /// <summary>
        /// Raised after the internal selection update, with the clicked button's ID: restore, line,
        /// bar, xy, max or close.
        /// </summary>
        public event ButtonClickHnader ButtonClick;
        /// <summary>
        /// The four mode buttons; whenever one of them is clicked, the click handler clears
        /// Selected on the other three.
        /// </summary>
        private ButtonExChart restoreChart;
        private ButtonExChart lintChart;
        private ButtonExChart barChart;
        private ButtonExChart yChart;

        public ChartBarManage(Control pControl)
        {
            // ShowCloseButton starts false, so OnSizeChanged lays out only the mode buttons until
            // a caller sets it to true.
            ShowCloseButton = false;
            ParentControl = pControl;

            restoreChart = new ButtonExChart(ParentControl);
            restoreChart.ID = "restore";
            restoreChart.IsShowSelectedImage = true;
            // Restore is the initial mode; line, bar and xy start unselected.
            restoreChart.Selected = true;
            this.Charts.Add(restoreChart);
            

            lintChart = new ButtonExChart(ParentControl);
            lintChart.ID = "line";
            lintChart.IsShowSelectedImage = true;
            this.Charts.Add(lintChart);

            barChart = new ButtonExChart(ParentControl);
            barChart.ID = "bar";
            barChart.IsShowSelectedImage = true;
            this.Charts.Add(barChart);


            yChart = new ButtonExChart(ParentControl);
            yChart.ID = "xy";
            yChart.IsShowSelectedImage = true;
            this.Charts.Add(yChart);

            // Max and close are created and added even while ShowCloseButton is false; only their
            // layout in OnSizeChanged depends on that flag.
            btnMax = new ButtonExChart(ParentControl);
            btnMax.ID = "max";
            Charts.Add(btnMax);

            btnClose = new ButtonExChart(ParentControl);
            btnClose.ID = "close";
            Charts.Add(btnClose);


            this.IsDrawLeftLine = true;
            this.IsDrawBottomLine = true;
            this.IsDrawRightLine = true;
            this.IsDrawTopLine = true;
            this.BackgroundBrush = BrushManager.Brush_235_235_235;
            this.BorderPen = PenManager.Pen_153_153_153;   
            // Before the parent has a handle, Invoke cannot be used, so IniImage runs on the
            // calling thread. Once the handle exists, Invoke runs it synchronously on the thread
            // that owns the parent.
            if (!ParentControl.IsHandleCreated)
	        {
                IniImage();
	        }
            else
            {
                ParentControl.Invoke(new IniDelegate(IniImage));
            }
            
        }

        private delegate void IniDelegate();
        /// <summary>
        /// Attaches the one shared click handler to all six buttons, which it tells apart by ID.
        /// Each mode button's selected image reuses its click image, and max and close reuse their
        /// click image for hover.
        /// </summary>
        private void IniImage()
        {
            restoreChart.ButtonClick += new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);
            lintChart.ButtonClick+= new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);
            barChart.ButtonClick += new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);
            yChart.ButtonClick += new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);
            btnMax.ButtonClick += new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);
            btnClose.ButtonClick += new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);

            restoreChart.BackImage = ImageIconManager.Chart_restore_Image;
            restoreChart.MouseHoverImage = ImageIconManager.Chart_restore_hover_image;
            restoreChart.MouseClickImage = ImageIconManager.Chart_restore_click_image;
            restoreChart.SelectedImage = ImageIconManager.Chart_restore_click_image;

            lintChart.BackImage = ImageIconManager.Chart_line_image;
            lintChart.MouseHoverImage = ImageIconManager.Chart_line_hover_image;
            lintChart.MouseClickImage = ImageIconManager.Chart_line_click_image;
            lintChart.SelectedImage = ImageIconManager.Chart_line_click_image;

            barChart.BackImage = ImageIconManager.Chart_bar_image;
            barChart.MouseHoverImage = ImageIconManager.Chart_bar_hover_image;
            barChart.MouseClickImage = ImageIconManager.Chart_bar_click_image;
            barChart.SelectedImage = ImageIconManager.Chart_bar_click_image;

            yChart.BackImage = ImageIconManager.Chart_y_image;
            yChart.MouseHoverImage = ImageIconManager.Chart_y_hover_image;
            yChart.MouseClickImage = ImageIconManager.Chart_y_click_image;
            yChart.SelectedImage = ImageIconManager.Chart_y_click_image;

            // These are the non-maximized icons; the IsMax setter swaps them later.
            btnMax.BackImage = ImageIconManager.Max_Image;
            btnMax.MouseHoverImage = ImageIconManager.Max_Click_Image;
            btnMax.MouseClickImage = ImageIconManager.Max_Click_Image;

            btnClose.BackImage = ImageIconManager.Close_Image;
            btnClose.MouseClickImage = ImageIconManager.Close_Click_Image;
            btnClose.MouseHoverImage = ImageIconManager.Close_Click_Image;
            
        }

        /// <summary>
        /// 是否绘制左边线
        /// </summary>
        public bool IsDrawLeftLine 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// 是否绘制右边线
        /// </summary>
        public bool IsDrawRightLine 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// 是否绘制上边线
        /// </summary>
        public bool IsDrawTopLine 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// 是否绘制底边线
        /// </summary>
        public bool IsDrawBottomLine 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// 画刷的背景色
        /// </summary>
        public SolidBrush BackgroundBrush 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// 边框的笔用来画线条
        /// </summary>
        public Pen BorderPen 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// 是否显示关闭按钮
        /// </summary>
        public bool ShowCloseButton 
        { 
            get; 
            set; 
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The sizes stay zero when restore has no image, which collapses all four mode buttons
            // to zero width.
            int backWidth=0, backheight=0;
            if (restoreChart.BackImage != null)
            {
                backWidth = DPIHelper.Instance.GetDPIValue(restoreChart.BackImage.Width);
                backheight = DPIHelper.Instance.GetDPIValue(restoreChart.BackImage.Height);
            }
            
            // Centers the mode buttons vertically: for Height 30 and a scaled image height of 20,
            // the top is Top + 5.
            var restoreChartReactangleY = this.Top + (this.Height - backheight) / 2;
            // Restore starts 5 scaled pixels in from the strip's left edge, and its height is
            // forced to zero when the strip has no height.
            restoreChart.ClientRectangle = new Rectangle(this.Left + DPIHelper.Instance.GetDPIValue(5), restoreChartReactangleY,
                backWidth, Height > 0 ? backheight : 0);

            // Each following mode button starts at the previous one's Right and copies restore's
            // size. This fixes the left-to-right order as restore, line, bar, xy.
            lintChart.ClientRectangle = new Rectangle(restoreChart.Right, restoreChart.Top, restoreChart.Width, restoreChart.Height);
            barChart.ClientRectangle = new Rectangle(lintChart.Right, restoreChart.Top, restoreChart.Width, restoreChart.Height);
            yChart.ClientRectangle = new Rectangle(barChart.Right, restoreChart.Top, restoreChart.Width, restoreChart.Height);
            //max close

            if (!ShowCloseButton)
                return;

            // Reached only when ShowCloseButton is true; otherwise max and close keep whatever
            // rectangles they had before.
            var rectWidthAndHeight = Height > 0 ? DPIHelper.Instance.GetDPIValue(15) : 0;
            // Max is a scaled 15-pixel square, vertically centered, whose left edge sits 46 scaled
            // pixels in from the strip's right edge. With Left 0, Width 200 and scale 1, it starts
            // at X 154.
            var rectPoint = new Point(Left + Width - DPIHelper.Instance.GetDPIValue(46), Top + (Height - rectWidthAndHeight) / 2);
       
            btnMax.ClientRectangle = new Rectangle(rectPoint.X, rectPoint.Y, rectWidthAndHeight, rectWidthAndHeight);

            // Close sits 8 scaled pixels right of max and copies its size and top.
            btnClose.ClientRectangle = new Rectangle(btnMax.Right + DPIHelper.Instance.GetDPIValue(8),
                btnMax.Top, btnMax.Width, btnMax.Height);

        }

        /// <summary>
        /// 最大化窗口
        /// </summary>
        private bool isMax = false;
        /// <summary>
        /// Setting IsMax only swaps the max button's icons between maximize and restore images; it
        /// does not resize anything itself.
        /// </summary>
        public bool IsMax 
        {
            get { return isMax; }
            set 
            {
                isMax = value;
                btnMax.BackImage = isMax ? ImageIconManager.Restore_Image : ImageIconManager.Max_Image;
                btnMax.MouseHoverImage = isMax ? ImageIconManager.Restore_Click_Image : ImageIconManager.Max_Click_Image;
                btnMax.MouseClickImage = isMax ? ImageIconManager.Restore_Click_Image : ImageIconManager.Max_Click_Image;
            }
        }

        /// <summary>
        /// These are declared below the constructor that uses them, but field initializers run
        /// before the constructor body. So these nulls never overwrite the buttons created there.
        /// </summary>
        private ButtonExChart btnMax = null;
        private ButtonExChart btnClose = null;

        /// <summary>
        /// Fills ClientRectangle with BackgroundBrush unless it is null. It then strokes each
        /// enabled edge with BorderPen along the strip's Left, Top, Right and Bottom coordinates.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            if (BackgroundBrush != null)
                graphics.FillRectangle(BackgroundBrush, this.ClientRectangle);

            if (IsDrawTopLine)
                graphics.DrawLine(BorderPen, Left, Top, Right, Top);
            if (IsDrawLeftLine)
                graphics.DrawLine(BorderPen, this.Left, this.Top, this.Left, Bottom);
            if (IsDrawRightLine)
                graphics.DrawLine(BorderPen, this.Right, this.Top, this.Right, Bottom);
            if (IsDrawBottomLine)
                graphics.DrawLine(BorderPen, this.Left, this.Bottom, this.Right, this.Bottom);
        }

        /// <summary>
        /// Shared handler for all six buttons. It only clears the other mode buttons and never sets
        /// Selected on the clicked one. Restore has no case of its own and falls to default, which
        /// clears line, bar and xy. Max and close leave the selection untouched.
        /// </summary>
        void restoreButtonExChart_ButtonClick(object sender, MouseEventArgs e)
        {
            var button = sender as ButtonExChart;
            switch (button.ID)
            {
                case "line":
                    barChart.Selected = false;
                    restoreChart.Selected = false;
                    yChart.Selected = false;
                    break;
                case "bar":
                    lintChart.Selected = false;
                    restoreChart.Selected = false;
                    yChart.Selected = false;
                    break;
                // Like the line and bar cases, this case clears the xy button's peers in full.
                case "xy":
                    lintChart.Selected = false;
                    barChart.Selected = false;
                    restoreChart.Selected = false;
                    break;
                case "max":
                    // Toggles through the property rather than the field, so the icons change
                    // along with the flag.
                    IsMax = !isMax;
                    break;
                case "close":
                    break;
                default:
                    lintChart.Selected = false;
                    barChart.Selected = false;
                    yChart.Selected = false;
                    break;
            }

            // Subscribers are notified after the selection change, for every button including max
            // and close.
            if (ButtonClick != null)
                ButtonClick(button.ID);
        }
        /// <summary>
        /// Calls the base Dispose first, then detaches the shared handler from each button and
        /// drops the references. Removing a freshly created delegate works because delegates with
        /// the same target and method compare equal. Exceptions from these steps are logged rather
        /// than rethrown.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                if (restoreChart != null)
                {
                    restoreChart.ButtonClick -= new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);
                    restoreChart = null;
                }
                if (lintChart != null)
                {
                    lintChart.ButtonClick -= new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);
                    lintChart = null;
                }
                if (barChart != null)
                {
                    barChart.ButtonClick -= new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);
                    barChart = null;
                }
                if (yChart != null)
                {
                    yChart.ButtonClick -= new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);
                    yChart = null;
                }
                if (btnClose != null)
                {
                    btnClose.ButtonClick -= new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);
                    btnClose = null;
                }
                if (btnMax != null)
                {
                    btnMax.ButtonClick -= new ButtonExChart.ButtonClickHandler(restoreButtonExChart_ButtonClick);
                    btnMax = null;
                }
                // Clearing the event drops every outside subscriber, so this strip no longer holds
                // references to them.
                ButtonClick = null;

            }
            catch(Exception ex)
            {
                LogUtility.LogTableMessage("TimeDataChart-Dispose:" + ex.Message + ex.StackTrace);
            }
        }
    }
}
