/*
 * Draws a horizontal percentage bar whose filled part, 4-pixel drag handle and optional numeric
 * box with up/down arrows all show one value kept between 0 and 100. The value changes in four
 * ways: the Percentage setter, clicks on the arrow images, dragging the handle, and numbers typed
 * into the child TextBoxChart. Each way clamps the value, rebuilds the filled and handle
 * rectangles from the track width, and invalidates the control. The isTrriger flag keeps the bar's
 * own writes to the text box from coming back through the box's change handler. OnSizeChanged must
 * lay out the track before widths mean anything, and TestClass hosts a bar inside a fixed frame.
 */
using System;
using System.Linq;
using CalveTor.UI.Base;
using System.Drawing;
using CalveTor.UI.Controls;
using CalveTor.Global;

namespace CalveTor.UI.CommonChart
{
    /// <summary>
    /// linkbar
    /// </summary>
    public class LinkBar : ChartBase
    {
        #region Fields

        /// <summary>
        /// Current value in percent. Every path except dragging stores it here; during a drag only
        /// posRect and the text box move, and this field is set from the box text on mouse up.
        /// </summary>
        private double position;
        /// <summary>
        /// Track outline. Its width is the 100% scale used by GetWidth and by the drag conversion.
        /// </summary>
        private Rectangle rect;
        /// <summary>
        /// Handle, 4 pixels wide, always placed at posRect.Right.
        /// </summary>
        private Rectangle sliderRect;
        /// <summary>
        /// Filled part of the track, with width GetWidth(position).
        /// </summary>
        private Rectangle posRect;

        /// <summary>
        /// Area to the right of the track, holding the percentage label and the numeric box frame.
        /// </summary>
        private Rectangle numRect;
        /// <summary>
        /// Arrow hit areas are set only while drawing. Before the first paint they are empty, so
        /// arrow clicks do nothing.
        /// </summary>
        private Rectangle imageUpRect;
        private Rectangle imageDownRect;
        private bool isMouseDown;
        /// <summary>
        /// X of the previous mouse event, so each move adds only the delta since the last one.
        /// </summary>
        private int mouseDownX;
        private TextBoxChart textBoxChart;

        /// <summary>
        /// While true, NumberValueChanged from the text box is ignored. The bar sets it whenever it
        /// writes the box text itself, and only a change in the box's visibility clears it.
        /// </summary>
        private bool isTrriger = false;//是否为按键触发
        #endregion

        #region ctor


        public LinkBar(System.Windows.Forms.Control pControl)
        {
            ParentControl = pControl;

            posRect = new Rectangle();
            rect = new Rectangle();
            sliderRect = new Rectangle();

            Background = BrushManager.Brush_255_255_255;
            BorderPen = PenManager.Pen_153_153_153;
            Foreground = BrushManager.Brush_249_107_39;
            SliderBackground = BrushManager.Brush_179_179_179;

            SliderBarHeight = 16;
            BarHeight = 8;
            Padding = 6;
            // Child numeric box with two decimals and no border of its own; DrawBackground draws
            // the frame around it.
            textBoxChart = new TextBoxChart(pControl);
            textBoxChart.IsNumber = true;
            textBoxChart.DecimalPlaces = 2;
            textBoxChart.IsDrawBorder = false;

            // Both handlers form the link from typed input back to the bar.
            textBoxChart.TextBoxVisibled += new TextBoxChart.TextBoxVisibledHandler(TextBoxChart_TextBoxVisibled);
            textBoxChart.NumberValueChanged += new TextBoxChart.NumberValueChangedHandler(TextBoxChart_NumberValueChanged);
            Charts.Add(textBoxChart);
        }

        /// <summary>
        /// textbox 隐藏时
        /// </summary>
        /// <param name="isVisible"></param>
        private void TextBoxChart_TextBoxVisibled(bool isVisible)
        {
            // Re-enables typed input once the box is shown or hidden, after a drag or arrow click
            // has set the flag.
            isTrriger = false;
        }

        /// <summary>
        /// textbox数值改变时
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        private void TextBoxChart_NumberValueChanged(string id, double value)
        {
            if (isTrriger) return;
            // 鼠标输入数值
            double temp = value;
            // Stops an echo of the current value, such as the text written by the Percentage
            // setter, from redrawing and raising the event again.
            if (position == temp) return;
            position = value;
            // Clamping happens after assignment, so typing 150 stores 100 and fills the whole
            // track.
            if (position < 0)
                position = 0;
            if (position > 100)
                position = 100;
            // Only the width changes; left and top stay as OnSizeChanged placed them.
            posRect = new Rectangle(posRect.Left, posRect.Top, (int)GetWidth(position), posRect.Height);
            sliderRect = new Rectangle(posRect.Right, sliderRect.Top, sliderRect.Width, sliderRect.Height);
            InvalidateRegion(this);//invalidate client area
            if (PercentValueChanged != null)
                PercentValueChanged(Percentage);
        }

        #endregion

        #region event

        /// <summary>
        /// 设置拖动条起始位置
        /// </summary>
        /// <param name="percent"></param>
        public delegate void PercentValueChangedHandler(double percent);
        /// <summary>
        /// 滑动条值改变时
        /// </summary>
        public event PercentValueChangedHandler PercentValueChanged;
        #endregion

        #region properties

        /// <summary>
        /// padding
        /// </summary>
        public int Padding { get; set; }

        /// <summary>
        /// 滑块本生的高度
        /// </summary>
        public int SliderBarHeight { get; set; }

        /// <summary>
        /// 控件本身的高度
        /// </summary>
        public int BarHeight { get; set; }

        /// <summary>
        /// 控件背景色
        /// </summary>
        public SolidBrush Background { get; set; }

        /// <summary>
        /// 控件的边色
        /// </summary>
        public Pen BorderPen { get; set; }

        /// <summary>
        /// 前景色
        /// </summary>
        public SolidBrush Foreground { get; set; }

        /// <summary>
        /// 滑块背景色
        /// </summary>
        public SolidBrush SliderBackground { get; set; }

        /// <summary>
        /// 是否绘制滑块
        /// </summary>
        public bool IsShowSlider { get; set; }

        /// <summary>
        /// 数值百分比
        /// </summary>
        public double Percentage
        {
            set
            {
                // Assigning before layout is fine: while rect is empty the width is 0, and
                // OnSizeChanged later rebuilds posRect from position.
                position = value;
                if (position < 0)
                    position = 0;
                if (position > 100)
                    position = 100;
                // The bar, handle and text are all updated here. If the text box echoes this
                // value, the equality check in its handler stops it.
                posRect = new Rectangle(posRect.Left, posRect.Top, (int)GetWidth(position), posRect.Height);
                sliderRect = new Rectangle(posRect.Right, sliderRect.Top, sliderRect.Width, sliderRect.Height);
                InvalidateRegion(this);//invalidate client area
                // isTrriger is not set here, so the box handler runs and relies on its equality
                // check.
                textBoxChart.Text = position.ToString();
            }
            get
            {
                return position;
            }
        }

        /// <summary>
        /// 是否绘制输入框
        /// </summary>
        public bool IsShowNumConrol { get; set; }

        /// <summary>
        /// 是否绘制百分比
        /// </summary>
        public bool IsShowPerentage { get; set; }


        #endregion

        #region	override methods


        /// <summary>
        /// 绘制背景
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            // Track, fill and handle are painted in that order, so the handle sits on top of the
            // fill.
            base.DrawBackground(graphics);
            graphics.FillRectangle(Background, rect);
            graphics.DrawRectangle(BorderPen, rect);

            graphics.FillRectangle(Foreground, posRect);
            if (IsShowSlider)
            {
                graphics.FillRectangle(SliderBackground, sliderRect);
            }

            if (IsShowPerentage)
            {//绘制百分比
                // Uses the default double formatting, so 49.55 shows as "49.55%".
                graphics.DrawString(Percentage + "%", FontManager.CurrentFont.ArialFont10, BrushManager.Brush_73_73_73, numRect, StringFormatManager.StringFormat_VCenter_HLeft);
            }
            if (!IsShowNumConrol)
                return;
            // 绘制输入框
            graphics.DrawRectangle(BorderPen, numRect);

            // Covers the 48-pixel input field. The arrows are placed 4 pixels left of its right
            // edge.
            Rectangle temp = new Rectangle(numRect.Left, numRect.Top + 1, 48, numRect.Height);
            imageUpRect = new Rectangle(temp.Right - 4, temp.Top, ImageIconManager.Up_Arrow_Image.Width,
                ImageIconManager.Up_Arrow_Image.Height);
            graphics.DrawImage(ImageIconManager.Up_Arrow_Image, imageUpRect);

            // The down arrow overlaps the bottom 6 pixels of the up arrow. A click there matches
            // both tests, so the steps cancel, but the redraw and event still run.
            imageDownRect = new Rectangle(imageUpRect.Left, imageUpRect.Bottom - 6, imageUpRect.Width, imageUpRect.Height);
            graphics.DrawImage(ImageIconManager.Down_Arrow_Image, imageDownRect);

            graphics.DrawString("%", FontManager.CurrentFont.ArialFont10, BrushManager.Brush_73_73_73, new Rectangle(numRect.Right, numRect.Top + 2, 14, numRect.Height), StringFormatManager.StringFormat_VCenter_HLeft);
        }

        /// <summary>
        /// 滑块拖动开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                base.OnMouseDown(sender, e);
                // A drag starts only when the press lands on the handle, not anywhere on the
                // track.
                isMouseDown = sliderRect.Contains(e.Location);
                mouseDownX = e.Location.X;

                if (!IsShowNumConrol)
                    return;

                // 输入框处理
                bool isTrigger = false;//是否触发重会

                if (imageUpRect.Contains(e.Location))
                {
                    isTrigger = true;
                    // Arrow clicks step by whole percents, starting from whatever fractional value
                    // is stored.
                    position += 1;
                }
                if (imageDownRect.Contains(e.Location))
                {
                    isTrigger = true;
                    position -= 1;
                }
                if (!isTrigger)
                    return;
                if (position < 0)
                    position = 0;
                if (position > 100)
                    position = 100;
                posRect = new Rectangle(posRect.Left, posRect.Top, (int)GetWidth(position), posRect.Height);
                sliderRect = new Rectangle(posRect.Right, sliderRect.Top, sliderRect.Width, sliderRect.Height);
                InvalidateRegion(this);//invalidate client area
                // Set before writing the text so the box handler ignores this write.
                isTrriger = true;
                textBoxChart.Text = Percentage.ToString();
                if (PercentValueChanged != null)
                    PercentValueChanged(Percentage);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            if (isMouseDown && IsShowSlider == true)
            {
                // Converts the move into a width change. With rect.Width 111 and a fill of 50,
                // moving 5 pixels right gives width 55.
                int tempOffsetX = e.Location.X - mouseDownX;
                mouseDownX = e.Location.X;
                double width = posRect.Width + tempOffsetX;
                if (width < 0)
                    width = 0;
                // Keeps the fill within the track, so dragging past either end pins the value at 0
                // or 100.
                if (width >= rect.Width)
                    width = rect.Width;
                posRect = new Rectangle(posRect.Left, posRect.Top, (int)width, posRect.Height);
                sliderRect = new Rectangle(posRect.Right, sliderRect.Top, sliderRect.Width, sliderRect.Height);
                InvalidateRegion(this);//invalidate client area
                isTrriger = true;
                // The percentage comes from pixels: 55 * 100 / 111 = 49.549..., rounded to 49.55.
                // position is not updated yet.
                textBoxChart.Text = Math.Round(width * 100 / rect.Width, 2).ToString();
            }
        }


        /// <summary>
        /// 滑块拖动结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                base.OnMouseUp(sender, e);
                if (isMouseDown && IsShowSlider == true)
                {
                    // Takes the dragged value back from the box text. If parsing fails, TryParse
                    // stores 0. The event fires on every release after a handle press, even
                    // without movement.
                    double.TryParse(textBoxChart.Text, out position);
                    isTrriger = true;
                    if (PercentValueChanged != null)
                        PercentValueChanged(position);
                }

                // Cleared on every release, whether or not a drag was active.
                isMouseDown = false;
                InvalidateRegion(this);//invalidate client area
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 控件发生改变事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Example: Width 199 and Padding 6 give 187; the numeric box takes 76 more, leaving a
            // 111-pixel track.
            int tempWidth = Width - Padding * 2;
            if (IsShowPerentage)
            {
                tempWidth -= 46;
            }
            if (IsShowNumConrol)
                tempWidth -= 70 + Padding;
            // Centres the track vertically: with Height 21 and BarHeight 8 it starts 6 pixels
            // below Top.
            rect = new Rectangle(Left + Padding, Top + (Height - BarHeight) / 2, tempWidth, Height >= 0 ? BarHeight : 0);
            // Inset by one pixel so the fill sits inside the outline drawn around rect.
            posRect = new Rectangle(rect.Left + 1, rect.Top + 1, (int)GetWidth(position), rect.Height - 1);
            // The handle is taller than the track (16 vs 8) and is centred on the same line.
            sliderRect = new Rectangle(posRect.Right, Top + (Height - SliderBarHeight) / 2, 4, Height >= 0 ?
                 SliderBarHeight : 0);

            // The label slot is 46 pixels, so the box starts 4 pixels past the track. Without the
            // label it starts Padding + 2 pixels past it.
            if (IsShowPerentage)
                numRect = new Rectangle(rect.Right + 4, Top + 2, 56, Height >= 0 ? Height - 4 : 0);
            else
                numRect = new Rectangle(rect.Right + Padding+2, Top + 2, 56, Height >= 0 ? Height - 4 : 0);

            if (IsShowNumConrol)
            {
                // The editable box fits inside the drawn frame, leaving room on the right for the
                // arrow images.
                textBoxChart.ClientRectangle = new Rectangle(numRect.Left + 1, numRect.Top + 1, 46, numRect.Height - 1);
                textBoxChart.SetTextBoxHeight(textBoxChart.Height - 2);
            }
          
            InvalidateRegion(this);//invalidate client area
        }

        #endregion

        /// <summary>
        /// 获取百分比的宽度
        /// </summary>
        /// <param name="per"></param>
        /// <returns></returns>
        private double GetWidth(double per)
        {
            // Maps a percent to pixels on the current track: 49.55 on a 111-pixel track gives
            // about 55.
            return per * rect.Width / 100.0;
        }
        public override void Dispose()
        {
            base.Dispose();
            // Drops subscribers and references so the bar no longer holds them after disposal.
            PercentValueChanged = null;
            Background = null;
            BorderPen = null;
            Foreground = null;
            SliderBackground = null;
            textBoxChart = null;
        }
    }

    /// <summary>
    /// test class
    /// </summary>
    public class TestClass : ChartBase
    {
        /// <summary>
        /// Host that places one LinkBar, with the numeric box and handle shown, inside a drawn
        /// frame, and draws a static box mock below it.
        /// </summary>
        private LinkBar linkBar;
        private Rectangle rect;
        private Rectangle rect1;

        public TestClass(System.Windows.Forms.Control pControl)
        {
            ParentControl = pControl;
            linkBar = new LinkBar(pControl);
            linkBar.IsShowNumConrol = true;
            linkBar.IsShowSlider = true;
            // Set before layout, so the fill is rebuilt at full width once the bar is sized.
            linkBar.Percentage = 100;
            Charts.Add(linkBar);
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(BrushManager.Brush_255_255_255, ClientRectangle);
            graphics.DrawRectangle(PenManager.Pen_235_235_235, rect);
            graphics.DrawRectangle(PenManager.Pen_235_235_235, rect1);

            Rectangle temp = new Rectangle(rect1.Left, rect1.Top, 48, rect1.Height);
            // Fixed text and arrows that copy the bar's numeric box layout; they are not linked to
            // the bar's value.
            graphics.DrawString("100.00", FontManager.CurrentFont.ArialFont10, BrushManager.Brush_73_73_73, temp,
                StringFormatManager.StringFormat_VCenter_HCenter);

            Rectangle upImageRect = new Rectangle(temp.Right - 4, temp.Top + 3, ImageIconManager.Up_Arrow_Image.Width, ImageIconManager.Up_Arrow_Image.Height);
            graphics.DrawImage(ImageIconManager.Up_Arrow_Image, upImageRect);

            Rectangle downImageRect = new Rectangle(upImageRect.Left, upImageRect.Bottom - 6, upImageRect.Width, upImageRect.Height);
            graphics.DrawImage(ImageIconManager.Down_Arrow_Image, downImageRect);

            graphics.DrawString("%", FontManager.CurrentFont.ArialFont10, BrushManager.Brush_73_73_73, new Rectangle(rect1.Right, temp.Top, 14, temp.Height), StringFormatManager.StringFormat_VCenter_HLeft);
        }


        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Frame 200 by 22 placed 100 pixels right of and below this host's own top-left
            // corner.
            rect = new Rectangle(Left + 100, Top + 100, 200, Height > 0 ? 22 : 0);
            // One pixel inside the frame on the left and top, so the bar gets 199 by 21.
            linkBar.ClientRectangle = new Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 1, rect.Height - 1);
            rect1 = new Rectangle(rect.Left, rect.Bottom + 100, 56, 22);
            InvalidateRegion(this);
        }

        public override void Dispose()
        {
            base.Dispose();
            linkBar = null;
        }
    }
}
