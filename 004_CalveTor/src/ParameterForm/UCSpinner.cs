/*
 * A year picker: a UserControl that paints a white box with the current year and up and down arrow
 * images into a double buffer. Arrow clicks, the Up and Down keys and four typed digits each
 * propose a new date through ChangeDateEvent, and a proposal is applied only when a
 * ValueChanggingEventHandler subscriber returns true. Focus, or a click on the text, turns on the
 * highlight while digits are collected in yyyy, and losing focus applies or discards them. Load
 * creates the images and font, OnSizeChanged allocates the buffer and lays out the rectangles, and
 * OnPaint draws with both.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.Global;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// 年份选择
    /// </summary>
    public class UCSpinner : UserControl
    {
        private Image _ImgUp;
        private Image _ImgDwon;
        /// <summary>
        /// Layout rectangles set in OnSizeChanged: imgRecUp and imgRecDown also serve as the mouse
        /// hit areas, txtRec holds the year text and txtShowRec the highlight behind it.
        /// </summary>
        private Rectangle imgRecUp;
        private Rectangle txtRec;
        private RectangleF txtShowRec;
        private Rectangle imgRecDown;
        private StringFormat _StringFormat_VCenter_HLeft;
        private Font _Font9;

        public event ValueChanggingHandler ValueChanggingEventHandler;
        public object SelectObj;
        /// <summary>
        /// 设置显示日期的格式串
        /// </summary>
        public string CustomFormat;
        /// <summary>
        /// When true the year is highlighted and digit keys are collected; focus, and a click on
        /// the text, set it.
        /// </summary>
        public Boolean BlnShowTextBack = false;
        /// <summary>
        /// Digits typed so far; while non-empty they are painted in place of the year.
        /// </summary>
        private string yyyy = string.Empty;
        /// <summary>
        /// 显示的值
        /// </summary>
        public DateTime Value
        {
            get { return _value; }
            set
            {
                // The setter does not repaint; the control's own paths call Invalidate afterwards,
                // so an outside assignment shows on the next repaint.
                _value = value;
            }
        }
        public DateTime _value = DateTime.Now;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UCSpinner()
        {
            InitializeComponent();

            Load += new EventHandler(UCComboBox_Load);
            // The Disposed handler releases the graphics objects that OnSizeChanged created.
            Disposed += new EventHandler(UCSpinner_Disposed);
        }

        void UCSpinner_Disposed(object sender, EventArgs e)
        {
            _ImgUp = null;
            _ImgDwon = null;
            _Font9 = null;
            ValueChanggingEventHandler = null;

            if (_graphics != null)
            {
                _graphics.Dispose();
                _graphics = null;
            }
            if (_targetGraphics != null)
            {
                _targetGraphics.Dispose();
                _targetGraphics = null;
            }
        }

        /// <summary>
        /// The images and the font are first created here, at Load. OnSizeChanged skips the layout
        /// until then, so Load runs it once they exist.
        /// </summary>
        void UCComboBox_Load(object sender, EventArgs e)
        {
            string fullpath = CommonControlFun.GetAllPath("spiner.png");

            // Both arrows are cut from the one image as 11 by 8 pixel slices, the up arrow from
            // the top and the down arrow from 8 pixels below it.
            _ImgUp = ImageIconManager.GetImageIcon(fullpath, new Point(0, 0), new Size(11, 8));
            _ImgDwon = ImageIconManager.GetImageIcon(fullpath, new Point(0, 8), new Size(11, 8));

            /*文本显示格式*/
            _StringFormat_VCenter_HLeft = new StringFormat();
            _StringFormat_VCenter_HLeft.Alignment = StringAlignment.Near;
            _StringFormat_VCenter_HLeft.LineAlignment = StringAlignment.Center;
            _StringFormat_VCenter_HLeft.FormatFlags = StringFormatFlags.NoWrap;
            _StringFormat_VCenter_HLeft.Trimming = StringTrimming.None;

            _Font9 = new Font("微软雅黑", 9.57f, FontStyle.Regular);

            OnSizeChanged(EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The buffer is cleared and bordered on every paint, blue when focused and grey
            // otherwise; width and height minus 1 keep the right and bottom edges inside the
            // client area.
            _graphics.FillRectangle(System.Drawing.Brushes.White, this.ClientRectangle);
            Pen penLine = this.Focused ? PenManager.Pen_51_153_255 : PenManager.Pen_166_166_166;
            _graphics.DrawRectangle(penLine, new Rectangle(this.ClientRectangle.Left, this.ClientRectangle.Top, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1));

            if (!this.Enabled)
            {
                // A disabled control is greyed inside a 3 px margin; e.g. a 100 by 24 clip gives
                // the rectangle (3, 3, 94, 18).
                Rectangle rec = new Rectangle(3, 3, e.ClipRectangle.Width - 6, e.ClipRectangle.Height - 6);
                _graphics.FillRectangle(BrushManager.Brush_236_236_236, rec);
            }
            _graphics.DrawImage(_ImgUp, imgRecUp);
            _graphics.DrawImage(_ImgDwon, imgRecDown);

            if (BlnShowTextBack) _graphics.FillRectangle(BrushManager.Brush_51_153_255, txtShowRec);

            // Pending digits replace the year, so after typing 2 and 0 the box shows 20 rather
            // than the current year.
            string text = string.IsNullOrEmpty(yyyy) ? Value.Year.ToString() : yyyy;
            _graphics.DrawString(text, _Font9, BrushManager.Brush_0_0_0, txtRec, _StringFormat_VCenter_HLeft);

            // Render copies the finished buffer onto the control's graphics in one step.
            _bufferedGraphics.Render();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Losing focus commits pending digits: four are applied as the year, fewer are
            // dropped.
            if (BlnShowTextBack)
            {
                BlnShowTextBack = false;
                ClearCacheKey();
                UpdateDateTime();
            }
            this.Invalidate();
        }
        protected override void OnGotFocus(EventArgs e)
        {
            BlnShowTextBack = true;
            this.Invalidate();
        }

        /// <summary>
        /// 更新日期
        /// </summary>
        private void UpdateDateTime()
        {
            this.Invalidate();
        }

        private void ClearCacheKey()
        {
            // Four typed digits are applied as a year, keeping the month and clamping the day. For
            // example, Feb 29 with 2023 typed becomes Feb 28, 2023. Fewer digits, or 0000, are discarded.
            if (yyyy != null && yyyy.Length == 4)
            {
                // yyyy holds only digits added by ProcessCmdKey, so Parse cannot fail here.
                Int32 year = int.Parse(yyyy);
                yyyy = string.Empty;
                // Year 0 has to stop here because DateTime.DaysInMonth and the DateTime
                // constructor reject years below 1.
                if (year < 1)
                {
                    this.Invalidate();
                    return;
                }
                Int32 usedays = DateTime.DaysInMonth(year, Value.Month);

                if (usedays < Value.Day)
                {
                    ChangeDateEvent(new DateTime(year, Value.Month, usedays));
                }
                else
                {
                    DateTime valueDT = new DateTime(year, Value.Month, Value.Day);
                    ChangeDateEvent(valueDT);
                }
            }
            else
            {
                yyyy = string.Empty;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 快捷键盘值改变
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            #region 用上下键修改

            if (keyData == Keys.Up)
            {
                // AddYears keeps the month and day where it can; Feb 29, 2024 plus one year gives
                // Feb 28, 2025. Returning true consumes the key.
                DateTime dt = Value.AddYears(1);
                ChangeDateEvent(dt);
                return true;
            }
            else if (keyData == Keys.Down)
            {
                DateTime dt = Value.AddYears(-1);
                ChangeDateEvent(dt);
                return true;
            }
            #endregion
            Int32 sendValue = -1;
            #region 快捷键将值输入到输入框中


            // Only bare digit keys match; a digit pressed with a modifier such as Shift carries
            // extra flag bits in keyData and falls through to the base class.
            switch (keyData)
            {
                case Keys.D0: case Keys.NumPad0: sendValue = 0; break;
                case Keys.D1: case Keys.NumPad1: sendValue = 1; break;
                case Keys.D2: case Keys.NumPad2: sendValue = 2; break;
                case Keys.D3: case Keys.NumPad3: sendValue = 3; break;
                case Keys.D4: case Keys.NumPad4: sendValue = 4; break;
                case Keys.D5: case Keys.NumPad5: sendValue = 5; break;
                case Keys.D6: case Keys.NumPad6: sendValue = 6; break;
                case Keys.D7: case Keys.NumPad7: sendValue = 7; break;
                case Keys.D8: case Keys.NumPad8: sendValue = 8; break;
                case Keys.D9: case Keys.NumPad9: sendValue = 9; break;
            }

            if (sendValue > -1)
            {
                // Digit keys are consumed even when the text is not highlighted, but they are
                // collected only when it is.
                if (BlnShowTextBack)
                {
                    //输入满4位后，从头重新输入
                    if (yyyy.Length == 4)
                    {
                        yyyy = string.Empty;
                    }
                    yyyy += sendValue.ToString();
                    // The fourth digit is applied at once; typing 2, 0, 2, 5 proposes the year
                    // 2025 and empties yyyy.
                    if (yyyy.Length == 4)
                    {
                        ClearCacheKey();
                    }
                }

                this.Invalidate();
                return true;
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            #endregion


        }

        private System.Drawing.BufferedGraphicsContext _contextGraphics;
        private System.Drawing.BufferedGraphics _bufferedGraphics;
        private Graphics _graphics;
        private Graphics _targetGraphics;
        /// <summary>
        /// 控件大小发生变化
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // A control with zero width or height gets no buffer.
            if (this.Width <= 0 || !(this.Height > 0)) return;

            // A non-null _graphics marks that a buffer exists; the old buffer and its target
            // graphics are released before new ones replace them.
            if (_graphics != null)
            {
                _graphics.Dispose();
                _bufferedGraphics.Dispose();
                _targetGraphics.Dispose();
                _graphics = null;
            }

            _contextGraphics = BufferedGraphicsManager.Current;
            // The buffer is allocated for the current client rectangle, which is why it is rebuilt
            // on every size change.
            _targetGraphics = this.CreateGraphics();
            _bufferedGraphics = _contextGraphics.Allocate(_targetGraphics,
                this.ClientRectangle);
            _graphics = _bufferedGraphics.Graphics;

            _graphics.SetClip(new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height));
            _graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

            // Before Load only the buffer is made; the layout waits for the images and font, and
            // Load calls this method again once they exist.
            if (_ImgUp == null || _ImgDwon == null || _Font9 == null) return;

            // Each arrow sits 5 px from the right edge and takes half the height; e.g. an 80 by 24
            // client with 11 px arrows gives up (64, 1, 11, 12), down (64, 13, 11, 12) and text
            // (5, 2, 64, 20).
            imgRecUp = new Rectangle(this.ClientRectangle.Right - _ImgUp.Width - 5, this.ClientRectangle.Top + 1, _ImgUp.Width, this.ClientRectangle.Height / 2);
            imgRecDown = new Rectangle(this.ClientRectangle.Right - _ImgDwon.Width - 5, this.ClientRectangle.Top + this.ClientRectangle.Height / 2 + 1, _ImgDwon.Width, this.ClientRectangle.Height / 2);
            txtRec = new Rectangle(this.ClientRectangle.Left + 5, this.ClientRectangle.Top + 2, this.ClientRectangle.Width - imgRecUp.Width - 5, this.ClientRectangle.Height - 4);

            // The highlight is as wide as the current year measured in the font, and it is
            // measured only here, at Load or a size change.
            SizeF sf = _graphics.MeasureString(Value.Year.ToString(), _Font9);
            txtShowRec = new RectangleF(txtRec.Location, new SizeF(sf.Width, txtRec.Height));
        }

        void ChangeDateEvent(DateTime dt)
        {
            if (ValueChanggingEventHandler != null)
            {
                // With several subscribers the delegate returns the last one's result; with none,
                // the date is never applied. The control repaints either way.
                if (ValueChanggingEventHandler(this, dt))
                {
                    Value = dt;
                }
            }
            this.Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

        }

        /// <summary>
        /// 检测鼠标按下事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Only a single left click acts; the second click of a double click arrives with
            // Clicks 2 and is ignored.
            if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                Boolean blnUpdate = false;
                if (imgRecDown.Contains(e.Location))
                {
                    // An arrow click turns the highlight off, so typed digits are ignored until
                    // the text is clicked or focus returns.
                    BlnShowTextBack = false;
                    blnUpdate = true;
                    DateTime dt = Value.AddYears(-1);
                    ChangeDateEvent(dt);
                }
                else if (imgRecUp.Contains(e.Location))
                {
                    BlnShowTextBack = false;
                    DateTime dt = Value.AddYears(1);
                    ChangeDateEvent(dt);
                    blnUpdate = true;
                }
                else if (txtRec.Contains(e.Location))
                {
                    // A click on the text turns the highlight on so that digits can be typed.
                    BlnShowTextBack = true;
                    blnUpdate = true;
                }

                if (blnUpdate) UpdateDateTime();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent and released here along with the
            // control.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
