/*
 * Draws a vertical scroll bar on its owner's surface and maps a data position from 0 up to total
 * minus page size onto a thumb. The thumb sits in the track between two optional arrow buttons.
 * SetScrollData and SetPostion supply the data, and SetThumbRect turns it into the thumb's length
 * and y coordinate. OnSizeChanged lays out the arrows, then the track, then the thumb, because
 * each step uses the one before. Presses on the arrows or the track go through the Position
 * setter, which clamps the value, moves the thumb and raises PositionChanged. Thumb drags and held
 * arrows both run on a 15 ms Windows Forms timer, and OnMouseUp or Cancel stops it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.Global;

namespace CalveTor.UI.CommonChart
{
    /// <summary>
    /// 纵向滚动条
    /// </summary>
    public class VScrollBar : ChartBase
    {
        /// <summary>
        /// Signature used to pass MouseMoveMaker to Control.Invoke. The first argument is a target
        /// thumb y; the second says whether it is added to the current y (true) or replaces it
        /// (false).
        /// </summary>
        public delegate void SafeMouseMoveMaker(int distance, bool plus);
        //构造函数
        public VScrollBar()
        {
            // The thumb is 10 pixels narrower than the bar and centred in it. Dragging past either
            // end scrolls 20 positions per timer tick.
            ThumbSub = 10;
            MovingOffeset = 20;
         
            Eabled = true;
            rcUpArrow = new Rectangle();
            rcDownArrow = new Rectangle();
            rcTrack = new Rectangle();
            rcThumb = new Rectangle();
            // The wheel moves 3 positions per notch; arrows and their auto-repeat move 1 per step.
            WheelStep = 3;
            Step = 1;
            IsShowArrow = true;

            // System.Windows.Forms.Timer raises Tick on the UI thread. At 15 ms per tick, arrow
            // auto-repeat begins after 10 ticks, roughly 150 ms of holding.
            _mouseMoveTimer.Interval = 15;
            _mouseMoveTimer.Tick += new EventHandler(_mouseMoveTimer_Tick);
        }
        public delegate void PositionChangedHandle(int pos);
        /// <summary>
        /// Raised with the new position by the Position setter and by MouseMoveMaker during drags.
        /// SetPostion does not raise it.
        /// </summary>
        public event PositionChangedHandle PositionChanged;

        public delegate void VscrollBarMouseDownHandler();
        /// <summary>
        /// Raised after every press that OnMouseDown handles while the bar is enabled, whether or
        /// not the press hit a part of the bar.
        /// </summary>
        public event VscrollBarMouseDownHandler VscrollBarMouseDown;

        /// <summary>
        /// 数据总数
        /// </summary>
        private int _total;
        /// <summary>
        /// 每页数据数
        /// </summary>
        private int _pageSize;
        /// <summary>
        /// 上箭头区域
        /// </summary>
        private Rectangle rcUpArrow;
        /// <summary>
        /// 下箭头区域
        /// </summary>
        private Rectangle rcDownArrow;
        /// <summary>
        /// 滑道区域
        /// </summary>
        private Rectangle rcTrack;
        /// <summary>
        /// Thumb区域
        /// </summary>
        private Rectangle rcThumb;
        /// <summary>
        /// Thumb长度
        /// </summary>
        private int lenThumb;
        /// <summary>
        /// Thumb纵坐标
        /// </summary>
        private int yThumb;
        /// <summary>
        /// 上下箭头按下状态
        /// </summary>
        private bool isUpActive;
        private bool isDownActive;
        /// <summary>
        /// Thumb热点及按下状态
        /// </summary>
        private bool _isThumbMouseOn;
        /// <summary>
        /// True from a press on the thumb until Cancel runs. It selects the pressed-thumb colours.
        /// </summary>
        private bool _isThumbMouseClick;
        private int _position;
        private int _step;
        private int _wheelStep;
        private ScrollBarStyle scrollBarStyle;
        /// <summary>
        /// Upper bound of Position, recomputed by SetThumbRect as total minus page size. While it
        /// is 0, the Position setter clamps every value to 0.
        /// </summary>
        private int maxPos = 0;
        /// <summary>
        /// Minimum thumb length in pixels. SetThumbRect adds it to the proportional length and
        /// removes it from the usable track length, so a thumb on a long enough track is never
        /// shorter than this.
        /// </summary>
        private int leastLength = 40;

        /// <summary>
        /// Lower bound of Position. It is 0, and nothing in this class assigns it.
        /// </summary>
        int minPos = 0;

        /// <summary>
        /// True while a thumb drag is active. It switches the timer tick from arrow repeat to
        /// cursor tracking and suppresses arrow hover.
        /// </summary>
        private bool isMoveThumb = false;

        /// <summary>
        /// 获取或设置数据当前位置
        /// </summary>
        public int Position
        {
            get { return _position; }
            set
            {
                // The value is clamped first, so the range check below always holds. Only an
                // actual change moves the thumb and raises PositionChanged. Example: with maxPos
                // 80, setting 120 stores 80, and setting 80 again does nothing.
                if (value > maxPos) value = maxPos;
                else if (value < minPos) value = minPos;

                if (_position != value && (value <= maxPos && value >= minPos))
                {
                    _position = value;
                    SetThumbRect();
                    if (PositionChanged != null)
                        PositionChanged(_position);
                }
            }
        }
        /// <summary>
        /// 获取或设置点击箭头或Thumb两侧触发的移动数
        /// </summary>
        public int Step
        {
            get { return _step; }
            set { _step = value; }
        }
        /// <summary>
        /// 获取或设置滚轮的步径
        /// </summary>
        public int WheelStep
        {
            get { return _wheelStep; }
            set { _wheelStep = value; }
        }
        /// <summary>
        /// 滚动条最大值
        /// </summary>
        public int MaxPos { get { return maxPos; } }
        /// <summary>
        /// Thumb最小尺寸
        /// </summary>
        public int LeastLength { get { return leastLength; } set { leastLength = value; } }
        /// <summary>
        /// 界面样式
        /// </summary>
        public ScrollBarStyle ScrollBarStyle
        {
            // The style is created on first read, so this property never returns null.
            get { return scrollBarStyle ?? (scrollBarStyle = new ScrollBarStyle()); }
            set { scrollBarStyle = value; }
        }

        public string TagTest { set; get; }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool Eabled { get; set; }
        /// <summary>
        /// 拖动到边界时每次移动的数目
        /// </summary>
        public int MovingOffeset { get; set; }
        /// <summary>
        /// 是否显示上下箭头
        /// </summary>
        public bool IsShowArrow { get; set; }
        /// <summary>
        /// Thumb宽度与滚动条宽度的差值
        /// </summary>
        public int ThumbSub { get; set; }

        /// <summary>
        /// 上下箭头热点状态
        /// </summary>
        private bool _isUpMouseHover = false;
        private bool _isDownMouseHover = false;
        /// <summary>
        /// Drives both drag tracking and arrow auto-repeat. OnMouseDown starts it; Cancel and
        /// Dispose stop it.
        /// </summary>
        System.Windows.Forms.Timer _mouseMoveTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Both hold screen y coordinates from Control.MousePosition. A value of 0 in
        /// _yChangedBefore means no baseline, and the tick then takes the current cursor y as the
        /// baseline.
        /// </summary>
        int _yChangedBefore = 0;
        int _yChangedNow = 0;

        public bool IsThumbMoving { get { return isMoveThumb; } }

        public bool IsThumbMouseClick { get { return _isThumbMouseClick; } }

     
        /// <summary>
        /// Pixel offset from the thumb's top to the point where it was grabbed. Drags subtract it
        /// so the thumb keeps that offset under the cursor.
        /// </summary>
        int downdistance = 0;
        /// <summary>
        /// 把鼠标拖动操作包装为线程安全函数
        /// </summary>
        /// <remarks>该函数与主线程GUI线程执行绘制操作类似</remarks>
        /// <param name="distance"></param>
        /// <param name="plus"></param>
        private void MouseMoveMaker(int distance, bool plus)
        {
            // With plus false the argument is an absolute y, so a target of exactly 0 is also
            // ignored.
            if (distance == 0) return;
            //记录当前变动状态之前的位置
            yThumb = plus ? yThumb + distance : distance;
            // Above the track, the position pins to its minimum and the thumb to the top arrow's
            // bottom edge. Below, the thumb is held so that its bottom stays inside the track and
            // the position pins to its maximum.
            if (yThumb < rcTrack.Top)
            {
                Position = minPos;
                if (rcThumb.Y != rcUpArrow.Bottom)
                    rcThumb.Y = rcUpArrow.Bottom;

            }
            else if (yThumb > rcTrack.Bottom - rcThumb.Height)
            {
                Position = maxPos;
                if (rcThumb.Y != rcDownArrow.Top - lenThumb)
                    rcThumb.Y = rcDownArrow.Top - lenThumb;
            }
            else
            {
                SetThrumbClientRect();
                // Inverse of the SetThumbRect formula: the pixel offset into the track times
                // total, divided by the usable length. Example: a 340-pixel track with leastLength
                // 40 leaves 300 usable pixels; with total 100, a thumb 120 pixels into the track
                // gives 120 * 100 / 300 = 40.
                int pos = Convert.ToInt32((yThumb - (Top + rcUpArrow.Height)) * _total / (rcTrack.Height - leastLength));

                if (pos >= maxPos)
                {
                    pos = maxPos;
                    rcThumb.Y = rcDownArrow.Top - lenThumb;
                }
                if (pos < minPos)
                {
                    pos = minPos;
                    rcThumb.Y = rcUpArrow.Bottom;
                }

                // PositionChanged is raised with the new value before _position is written, so a
                // handler that reads Position still sees the old value. _position is then set
                // directly, bypassing the setter, so the thumb stays at the cursor's pixel instead
                // of snapping to the position grid.
                if (pos != _position && PositionChanged != null)
                    PositionChanged(pos);
                _position = pos;
            }




            // The repaint goes through the owning CtrlCommon's InvalidateRegion, and only once its
            // handle exists. Other owners get no repaint here.
            if (ParentControl is CtrlCommon && ParentControl.IsHandleCreated)
            {
                CtrlCommon.SafeDrawChart safe = ((CtrlCommon)ParentControl).InvalidateRegion;
                ParentControl.Invoke(safe, this);
            }
        }

        /// <summary>
        /// 鼠标拖动线程
        /// <remarks>1.如果是UserControl那么Paint是响应后台线程的，因此不需要Invoke，如果是CtrlCommon那么必须要invoke方法
        /// 2.鼠标拖动只考虑垂直方向，那么从起点到异界过程中y的方向是会发生变化（向上或者向下不变化），因此获取前一个y坐标信息来确定
        /// 发生了几个像素的变动，同时由于异界的保护优先级高于thumb移动，因此需要在边界进行判断
        /// </remarks>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _mouseMoveTimer_Tick(object sender, EventArgs e)
        {
            if (isMoveThumb)
            {
                // Sets a baseline if none was recorded. A tick where the cursor's screen y has not
                // changed returns at once, so a still mouse does no work.
                if (_yChangedBefore == 0) _yChangedBefore = Control.MousePosition.Y;
                _yChangedNow = Control.MousePosition.Y;
                if (_yChangedNow == _yChangedBefore) return;
                //鼠标转换为相对于parentCOntrol的y坐标
                int topY = ParentControl.PointToScreen(new Point(0, this.ClientRectangle.Top)).Y;
                // Cursor above the top arrow band: while the thumb is still below that arrow, each
                // tick scrolls up by MovingOffeset. Once the minimum is reached, the thumb is
                // pinned at the top.
                if (_yChangedNow < topY + rcUpArrow.Height)//鼠标到达上边界
                {
                    if (rcThumb.Y > rcUpArrow.Bottom)//未超过箭头
                    {
                        int pos = Position - this.MovingOffeset;
                        if (pos < minPos) pos = minPos;
                        Position = pos;
                        if (Position == minPos)
                            if (rcThumb.Y != rcUpArrow.Bottom)
                                rcThumb.Y = rcUpArrow.Bottom;
                    }
                    // CtrlCommon owners repaint through InvalidateRegion; UserControl owners
                    // repaint the whole control.
                    if (ParentControl is CtrlCommon)
                    {
                        CtrlCommon.SafeDrawChart safe = ((CtrlCommon)ParentControl).InvalidateRegion;
                        ParentControl.Invoke(safe, this);
                    }
                    else if (ParentControl is UserControl)
                    {
                        ParentControl.Invalidate();
                    }


                }
                else
                {
                    //异界下界
                    int bottomY = ParentControl.PointToScreen(new Point(0, this.ClientRectangle.Bottom)).Y;
                    // Cursor below the bottom arrow band: the mirror of the upper case. While the
                    // thumb's bottom has not passed the bottom arrow, each tick scrolls down by
                    // MovingOffeset, and at the maximum the thumb is pinned just above the arrow.
                    if (_yChangedNow > bottomY - rcDownArrow.Height)
                    {
                        if (rcThumb.Y + rcThumb.Height <= rcDownArrow.Y)
                        {
                            int pos = Position + this.MovingOffeset;
                            if (pos > maxPos) pos = maxPos;
                            Position = pos;
                            if (Position == maxPos)
                                if (rcThumb.Y != rcDownArrow.Top - lenThumb)
                                    rcThumb.Y = rcDownArrow.Top - lenThumb;
                        }
                        if (ParentControl is CtrlCommon)
                        {
                            CtrlCommon.SafeDrawChart safe = ((CtrlCommon)ParentControl).InvalidateRegion;
                            ParentControl.Invoke(safe, this);
                        }
                        else if (ParentControl is UserControl)
                        {
                            ParentControl.Invalidate();
                        }


                    }
                    else
                    {
                        //线程安全方式绘制
                        SafeMouseMoveMaker safemoveMaker = MouseMoveMaker;
                        //本次移动距离值
                        ParentControl.Invoke(safemoveMaker, this.ClientRectangle.Y + _yChangedNow - ParentControl.PointToScreen(new Point(0, this.ClientRectangle.Top)).Y - downdistance, false);
                        // The target y passed above is built in four steps: take the cursor's
                        // distance below the bar's screen top, shift it into parent coordinates by
                        // ClientRectangle.Y, then subtract downdistance. Example: the bar's Top is
                        // 50, its screen top 350, the cursor is at screen 420 and was grabbed 10
                        // pixels down, so 50 + 420 - 350 - 10 = 110. The baseline then moves to
                        // the current y.
                        _yChangedBefore = _yChangedNow;//重置累计值

                    }
                }
            }
            else
            {
                // Counts ticks while an arrow is held. Stepping starts on the tenth tick and then
                // happens on every tick.
                mouseInArrowTime++;
                if (mouseInArrowTime >= 10)
                {
                    if (isUpActive)
                    {
                        // At either end of the range the tick returns without stepping, and the
                        // counter keeps its value.
                        if (Position == minPos) return;
                        int npos = Position - Step;
                        if (npos < minPos) npos = minPos;
                        Position = npos;
                        InvalidateRegion(this);
                    }
                    else if (isDownActive)
                    {
                        if (Position == maxPos) return;
                        int npos = Position + Step;
                        if (npos > maxPos) npos = maxPos;
                        Position = npos;
                        InvalidateRegion(this);
                    }
                    // Past 100 the counter is wound back to 10, so it stays in the repeating range
                    // and stops growing.
                    if (mouseInArrowTime > 100)
                        mouseInArrowTime = 10;
                }
            }
        }
    

        /// <summary>
        /// Cancel resets this to 0, so each new press waits the full delay again.
        /// </summary>
        int mouseInArrowTime = 0;
        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            if (this.ScrollBarStyle == null) return;
            // Draw order is background, left border, arrows, then thumb, so the thumb sits over
            // the track.
            graphics.FillRectangle(ScrollBarStyle.BackgroundBrush, ClientRectangle);
            graphics.DrawLine(ScrollBarStyle.BorderPen, Left, Top + 1, Left, Top + Height - 1);
            DrawTriangle(graphics);
            DrawThumb(graphics);
        }

        /// <summary>
        /// 设置Thumb的客户区
        /// </summary>
        private void SetThrumbClientRect()
        {
            // The thumb is centred across the bar. Example: with Width 16 and ThumbSub 10 it is 6
            // pixels wide and starts at Left + 5.
            rcThumb.Width = Width - ThumbSub;
            rcThumb.Height = lenThumb;
            rcThumb.X = Left + (Width - rcThumb.Width) / 2;
            rcThumb.Y = yThumb;
        }

        /// <summary>
        /// 设置滑道区域
        /// </summary>
        private void SetBackgrondRect()
        {
            rcTrack.X = Left;
            rcTrack.Y = Top + rcUpArrow.Height;
            rcTrack.Width = Width;
            // The track is the height left between the arrows. With arrows hidden both arrow
            // heights are 0, and the track spans the whole bar.
            rcTrack.Height = Height - rcUpArrow.Height - rcDownArrow.Height;
        }

        /// <summary>
        /// 设置上下箭头区域
        /// </summary>
        private void SetArrowTriangle()
        {
            rcUpArrow.X = Left;
            rcUpArrow.Y = Top;
            // Shown arrows are squares as wide as the bar. Hidden ones collapse to zero size,
            // which DrawTriangle treats as nothing to draw.
            rcUpArrow.Width = IsShowArrow ? Width : 0;
            rcUpArrow.Height = IsShowArrow ? rcUpArrow.Width : 0;
            rcDownArrow.X = Left;
            rcDownArrow.Width = IsShowArrow ? Width : 0;
            rcDownArrow.Height = IsShowArrow ? rcDownArrow.Width : 0;
            rcDownArrow.Y = Bottom - rcDownArrow.Height;
        }

        /// <summary>
        /// 根据数据计算Thumb的位置和长度
        /// </summary>
        private void SetThumbRect()
        {
            // With no data the thumb fills the whole track, and maxPos keeps its previous value.
            if (_total == 0)
            {
                yThumb = Top + rcUpArrow.Height;
                lenThumb = rcTrack.Height;
            }
            else if (_pageSize != 0 && _total != 0)
            {
                // The page size is capped at the total so the thumb never grows longer than the
                // track. Example: a 340-pixel track with leastLength 40 leaves 300 usable pixels.
                // With total 100 and page 20, the thumb is 300 * 20 / 100 + 40 = 100 pixels long.
                // Position 40 puts it 120 pixels into the track, and maxPos becomes 80, where the
                // thumb's bottom meets the track's bottom.
                if (_pageSize > _total) _pageSize = _total;
                int trackLength = rcTrack.Height - leastLength;
                // If the track is no longer than leastLength, the thumb length becomes 0, which
                // DrawThumb skips, and yThumb keeps its old value.
                lenThumb = trackLength > 0 ? trackLength * _pageSize / _total + leastLength : 0;
                yThumb = trackLength > 0 ? Top + rcUpArrow.Height + Position * trackLength / _total : yThumb;
                if (yThumb < rcTrack.Top) yThumb = rcTrack.Top;
                // The thumb is pinned to the bottom when it would overrun the bottom arrow, or
                // when Position is at a nonzero maximum. maxPos is updated only after this test,
                // so the test uses the value from the previous call.
                if (yThumb > ClientRectangle.Bottom - rcDownArrow.Height - lenThumb || (Position == maxPos && maxPos != 0))
                {
                    yThumb = ClientRectangle.Bottom - rcDownArrow.Height - lenThumb;
                }
                maxPos = _total - _pageSize;
            }
            // The thumb rectangle is rebuilt on every path, including a page size of 0, where
            // length and y keep their old values.
            SetThrumbClientRect();
        }

        /// <summary>
        /// 绘制上下箭头
        /// </summary>
        /// <param name="graphics"></param>
        private void DrawTriangle(Graphics graphics)
        {
            // Hidden arrows have zero size, so nothing is drawn.
            if (rcUpArrow.Width == 0 || rcDownArrow.Height == 0) return;
            PointF[] downPoints = new PointF[3];
            PointF[] upPoints = new PointF[3];
            upPoints[0].X = rcUpArrow.Left + rcUpArrow.Width / 2f - 5f;
            upPoints[0].Y = rcUpArrow.Bottom - rcUpArrow.Width / 2f + 2f;
            upPoints[1].X = rcUpArrow.Right - rcUpArrow.Width / 2f + 5f;
            upPoints[1].Y = rcUpArrow.Bottom - rcUpArrow.Width / 2f + 2f;
            upPoints[2].X = rcUpArrow.Left + rcUpArrow.Width / 2f;
            upPoints[2].Y = rcUpArrow.Top + rcUpArrow.Width / 2f - 4f;
            downPoints[0].X = rcDownArrow.Left + rcDownArrow.Width / 2f - 4f;
            downPoints[0].Y = rcDownArrow.Top + rcDownArrow.Width / 2f - 2f;
            downPoints[1].X = rcDownArrow.Right - rcDownArrow.Width / 2f + 5f;
            downPoints[1].Y = rcDownArrow.Top + rcDownArrow.Width / 2f - 2f;
            downPoints[2].X = rcDownArrow.Right - rcDownArrow.Width / 2f;
            downPoints[2].Y = rcDownArrow.Bottom - rcDownArrow.Width / 2f + 3f;
            Rectangle upRect = new Rectangle((int)upPoints[0].X - 1, (int)upPoints[2].Y - 2, 12, 10);
            Rectangle downRect = new Rectangle((int)downPoints[0].X - 2, (int)downPoints[0].Y - 3, 12, 10);

            //上箭头
            if (isUpActive)
            {
                // The pressed state wins over hover, and both add a frame around the triangle. The
                // plain state fills only the triangle.
                graphics.DrawRectangle(ScrollBarStyle.TriangleMouseDownPen, upRect);
                graphics.FillPolygon(ScrollBarStyle.TriangleMouseDownBackgroundBrush, upPoints);
            }
            else if (_isUpMouseHover)
            {
                graphics.DrawRectangle(ScrollBarStyle.TriangleMouseHoverPen, upRect);
                graphics.FillPolygon(ScrollBarStyle.TriangleMouseHoverBackgroundBrush, upPoints);
            }
            else
            {
                graphics.FillPolygon(ScrollBarStyle.TriangleBackgroundBrush, upPoints);
            }

            //下箭头
            if (isDownActive)
            {
                graphics.DrawRectangle(ScrollBarStyle.TriangleMouseDownPen, downRect);
                graphics.FillPolygon(ScrollBarStyle.TriangleMouseDownBackgroundBrush, downPoints);
            }
            else if (_isDownMouseHover)
            {
                graphics.DrawRectangle(ScrollBarStyle.TriangleMouseHoverPen, downRect);
                graphics.FillPolygon(ScrollBarStyle.TriangleMouseHoverBackgroundBrush, downPoints);
            }
            else
            {
                graphics.FillPolygon(ScrollBarStyle.TriangleBackgroundBrush, downPoints);
            }
        }

        /// <summary>
        /// 绘制Thumb
        /// </summary>
        /// <param name="graphics"></param>
        private void DrawThumb(Graphics graphics)
        {
            // A thumb with zero width, or shorter than 3 pixels, is not drawn.
            if (rcThumb.Width == 0 || rcThumb.Height < 3) return;
            int offset = 0;
            // With arrows hidden and the position at a nonzero maximum, the whole shape is drawn
            // one pixel higher.
            if (!IsShowArrow && _position == maxPos && maxPos > 0)
            {
                offset = 1;
            }
            // The thumb is a capsule: a circle as wide as the thumb at each end, plus a rectangle
            // from the centre of the top circle to the centre of the bottom one. The Winding fill
            // rule fills the overlapping parts as one shape.
            Rectangle topRect = new Rectangle(rcThumb.Left, rcThumb.Top - offset, rcThumb.Width, rcThumb.Width);
            Rectangle bottomRect = new Rectangle(rcThumb.Left, rcThumb.Bottom - rcThumb.Width - offset, rcThumb.Width, rcThumb.Width);
            Rectangle middleRect = new Rectangle(rcThumb.Left, rcThumb.Top + rcThumb.Width / 2 - offset, rcThumb.Width, rcThumb.Height - rcThumb.Width);

            // Click colours override hover colours, which override the normal ones. Each replaced
            // brush is disposed before the next is created.
            LinearGradientBrush brush = new LinearGradientBrush(rcThumb, ScrollBarStyle.ThumbLinerColor1, ScrollBarStyle.ThumbLinerColor2, LinearGradientMode.Horizontal);
            if (_isThumbMouseOn)
            {
                brush.Dispose();
                brush = new LinearGradientBrush(rcThumb, ScrollBarStyle.ThumLinerHoverColor1, ScrollBarStyle.ThumLinerHoverColor2, LinearGradientMode.Horizontal);
            }
            if (_isThumbMouseClick)
            {
                brush.Dispose();
                brush = new LinearGradientBrush(rcThumb, ScrollBarStyle.ThumLinerClickColor1, ScrollBarStyle.ThumLinerClickColor2, LinearGradientMode.Horizontal);
            }

            GraphicsPath path = new GraphicsPath(FillMode.Winding);
            path.AddEllipse(topRect);
            path.AddEllipse(bottomRect);
            path.AddRectangle(middleRect);

            // Smoothing is switched on only for this path and restored afterwards, so later
            // drawing on the same Graphics is unaffected.
            GraphicsState state = graphics.Save();
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.DrawPath(ScrollBarStyle.ThumbBorderPen, path);
            graphics.FillPath(brush, path);
            graphics.Restore(state);
            path.Dispose();
            brush.Dispose();
        }

        /// <summary>
        /// 鼠标移出事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            // A disabled bar keeps its hover flags when the pointer leaves.
            if (!Eabled) return;
            //拖动状态不应该改变该值，可能会导致高亮效果显示不正确
            _isUpMouseHover = false;
            _isDownMouseHover = false;
            _isThumbMouseOn = false;
            base.OnMouseLeave(e);
            InvalidateRegion(this);
        }
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (!Eabled) return;
                // Arrow hover is cleared on every move and set again only while the pointer is
                // over an arrow.
                _isUpMouseHover = false;
                _isDownMouseHover = false;
                // Thumb hover is tested against a band as wide as the whole bar, not just the
                // narrower drawn thumb. _isThumbMouseOn is set here, and only OnMouseLeave and
                // Cancel clear it.
                Rectangle thumbM = new Rectangle(Left, rcThumb.Top, Width, rcThumb.Height);
                if (thumbM.Contains(e.Location))
                {
                    _isThumbMouseOn = true;
                }
                else if (rcUpArrow.Contains(e.Location))
                {   //仅在不移动滚动条的时候才可以设置高亮状态
                    if (!isMoveThumb)
                        _isUpMouseHover = true;
                }
                else if (rcDownArrow.Contains(e.Location))
                {   //仅在不移动滚动条的时候才可以设置高亮状态
                    if (!isMoveThumb)
                        _isDownMouseHover = true;
                }
                // Repaints on each move. Any exception is logged rather than thrown.
                base.OnMouseMove(sender, e);
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("VScrollBar-OnMouseMove " + ex.Message + ex.StackTrace);
            }
        }
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!Eabled) return;
            isUpActive = false;
            isDownActive = false;

            bool isNior = false;
            Rectangle thumbM = new Rectangle(Left, rcThumb.Top, Width, rcThumb.Height);
            //鼠标在Thumb区域
            if (thumbM.Contains(e.X, e.Y))
            {
                // e.Y and the thumb rectangle use the same coordinates, so this is how far down
                // the thumb it was grabbed. The screen-y baseline lets the first tick detect
                // movement.
                downdistance = e.Y - rcThumb.Top;

                //线程拖动开始
                _yChangedBefore = Control.MousePosition.Y;
                isMoveThumb = true;
                //正常状态
                _isThumbMouseClick = true;
                isNior = true;
                _mouseMoveTimer.Start();

            }
            else if (rcUpArrow.Contains(e.X, e.Y))
            {//上箭头
                isMoveThumb = false;
                // An arrow press steps once at once and then starts the timer for auto-repeat. At
                // the end of the range nothing is marked active and the timer stays off.
                if (Position > minPos)
                {
                    int nPos = Position - Step;
                    if (nPos < minPos)
                        nPos = minPos;
                    Position = nPos;
                    isUpActive = true;
                    isNior = true;
                    _mouseMoveTimer.Start();
                }
            }
            else if (rcDownArrow.Contains(e.X, e.Y))
            {//下箭头
                isMoveThumb = false;
                if (Position < maxPos)
                {
                    int nPos = Position + Step;
                    if (nPos > maxPos)
                        nPos = maxPos;
                    Position = nPos;
                    isDownActive = true;
                    isNior = true;
                    _mouseMoveTimer.Start();
                }
            }
            else
            {
                // These are the track areas above and below the thumb. A press in either jumps by
                // one page size, clamped to the range, and does not repeat.
                Rectangle preTrack = new Rectangle(rcTrack.Left, rcTrack.Top, rcTrack.Width, rcThumb.Top - rcTrack.Top);
                Rectangle nextTrack = new Rectangle(rcTrack.Left, rcThumb.Bottom, rcTrack.Width, rcTrack.Bottom - rcThumb.Bottom);
                if (preTrack.Contains(e.X, e.Y)) //上部分滚动区域
                {
                    int nPos = Position - _pageSize;
                    if (nPos > maxPos) nPos = maxPos;
                    if (nPos < minPos) nPos = minPos;
                    Position = nPos;
                    isNior = true;
                }
                else if (nextTrack.Contains(e.X, e.Y)) //下部分滚动区域
                {
                    int nPos = Position + _pageSize;
                    if (nPos > maxPos) nPos = maxPos;
                    if (nPos < minPos) nPos = minPos;
                    Position = nPos;
                    isNior = true;
                }
            }

            // Repaints only when some part was hit, but the event fires for every press.
            if (isNior) InvalidateRegion(this);
            if (VscrollBarMouseDown != null) VscrollBarMouseDown();
        }
        /// <summary>
        /// 鼠标滚轮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            // Returns true on every path, including when disabled. A delta above 0 scrolls up by
            // WheelStep; any other delta scrolls down.
            if (!Eabled) return true;
            isUpActive = false;
            isDownActive = false;
            if (e.Delta > 0)
            {
                if (Position > minPos)
                {
                    int nPos = Position - WheelStep;
                    if (nPos < minPos)
                        nPos = minPos;
                    Position = nPos;
                    InvalidateRegion(this);
                }
            }
            else
            {
                if (Position < maxPos)
                {
                    int nPos = Position + WheelStep;
                    if (nPos > maxPos)
                    {
                        nPos = maxPos;
                    }
                    Position = nPos;
                    InvalidateRegion(this);
                }
            }
            return true;
        }

        

        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (!Eabled) return;
            // Every release ends any drag or arrow repeat.
            Cancel();
        }

        /// <summary>
        /// Public, so an owner can end a drag or arrow repeat without a mouse-up. It clears every
        /// hover, press and drag flag, resets the repeat counter and stops the timer.
        /// </summary>
        public void Cancel()
        {
            _isDownMouseHover = false;
            _isUpMouseHover = false;
            isUpActive = false;
            isDownActive = false;
            _isThumbMouseClick = false;
            _isThumbMouseOn = false;
            mouseInArrowTime = 0;
            isMoveThumb = false;

            

            _mouseMoveTimer.Stop();


            InvalidateRegion(this);
        }

       
        /// <summary>
        /// 当区域大小发生变化时调用的相应函数
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Order matters: the track uses the arrow heights, and the thumb uses the track.
            SetArrowTriangle();
            SetBackgrondRect();
            SetThumbRect();
        }
        /// <summary>
        /// 设置滚动条参数
        /// </summary>
        /// <param name="pageSiza"></param>
        /// <param name="total"></param>
        public void SetScrollData(int pageSiza, int total)
        {
            _pageSize = pageSiza;
            // The total is raised to at least the page size, so total minus page size, and
            // therefore maxPos, is never negative. Example: page 20 with total 5 stores a total of
            // 20 and gives maxPos 0.
            _total = pageSiza > total ? pageSiza : total;
            SetThumbRect();
        }

        /// <summary>
        /// 设置数据当前位置
        /// </summary>
        /// <param name="position"></param>
        public void SetPostion(int position)
        {
            // Stored without clamping and without raising PositionChanged; only the thumb is
            // recomputed from it.
            _position = position;
            SetThumbRect();
        }

        public override void Dispose()
        {
            // The timer is stopped and its Tick handler removed before it is disposed, and the
            // style is disposed if it was ever created. Clearing both events detaches every
            // subscriber.
            base.Dispose();
            if (_mouseMoveTimer != null)
            {
                _mouseMoveTimer.Stop();
                _mouseMoveTimer.Tick -= _mouseMoveTimer_Tick;
                _mouseMoveTimer.Dispose();
                _mouseMoveTimer = null;
            }
            if (scrollBarStyle != null)
            {
                scrollBarStyle.Dispose();
                scrollBarStyle = null;
            }
            PositionChanged = null;
            VscrollBarMouseDown = null;
            this.ParentControl = null;
        }
    }
}
