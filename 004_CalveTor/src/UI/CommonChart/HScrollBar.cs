/*
 * Implements a custom-drawn horizontal scroll bar that maps a pixel track onto a range of item
 * positions from 0 to total minus page size. SetScrollData and OnSizeChanged recompute the arrow,
 * track and thumb rectangles, and the Position setter clamps the value, moves the thumb and raises
 * PositionChanged. Mouse presses on the thumb or an arrow start a 15 ms timer. On each tick the
 * timer either follows the dragged thumb or, after a short delay, repeats the arrow step until
 * OnMouseUp calls Cancel. Track clicks page by the page size, and the wheel steps by Step.
 * Repaints go through InvalidateRegion, or through ParentControl.Invoke when the timer drives
 * them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;

namespace CalveTor.UI.CommonChart
{
    /// <summary>
    /// Geometry fields are in the same coordinate space as Left, Top and ClientRectangle, and mouse
    /// event locations are compared against them directly.
    /// </summary>
    public class HScrollBar : ChartBase
    {
        #region attribute
        /// <summary>
        /// isArrowAction is true when the change happens while an arrow is active, which covers
        /// arrow clicks, the held-arrow repeat and wheel scrolling.
        /// </summary>
        public delegate void PositionChangedHandle(int pos, bool isArrowAction);

        public delegate void HscrollBarMouseDownHandler();

        /// <summary>
        /// Lets the timer tick run MouseMoveMaker through ParentControl.Invoke. When plus is true,
        /// distance is added to the current thumb X; when it is false, distance is the new absolute
        /// thumb X.
        /// </summary>
        public delegate void SafeMouseMoveMaker(int distance, bool plus);

        public event PositionChangedHandle PositionChanged;

        public event HscrollBarMouseDownHandler HscrollBarMouseDown;

        /// <summary>
        /// Drives both thumb dragging and arrow auto-repeat. OnMouseDown starts it, and only Cancel
        /// (or Dispose) stops it.
        /// </summary>
        private Timer _mouseMoveTimer = new Timer();

        /// <summary>
        /// SetScrollData raises this to at least the page size, so total minus page size is never
        /// negative.
        /// </summary>
        private int _total;

        private int _pageSize;

        private Rectangle rcLeftArrow;
        private Rectangle rcRightArrow;
        private Rectangle rcTrack;
        private Rectangle rcThumb;

        /// <summary>
        /// Kept between calls because MouseMoveMaker can add a relative distance to xThumb, and
        /// SetThumbRect keeps the previous xThumb when the track is narrower than leastLength.
        /// </summary>
        private int widthThumb;
        private int xThumb;

        /// <summary>
        /// Set when an arrow press or the wheel actually moves the position. They select the repeat
        /// direction in the tick, draw the arrow as pressed, and fill PositionChanged's
        /// isArrowAction, and they stay set until OnMouseDown or Cancel clears them.
        /// </summary>
        private bool isLeftActive;
        private bool isRightActive;
        private bool _isThumbMouseOn;
        private bool _isThumbMouseClick; 

        /// <summary>
        /// Number of positions moved on each timer tick while a dragged thumb is held past either
        /// end of the bar.
        /// </summary>
        public int MovingOffeset { get; set; }

        // 距离滚动条高度
        private int thumbHeight = 8;

        /// <summary>
        /// Counts ticks while an arrow is held. Ticks 1 to 9 do nothing, so repeat starts on tick
        /// 10. Above 100 the count falls back to 10, which keeps it bounded without restarting the
        /// delay.
        /// </summary>
        private int mouseInArrowTime = 0;

        /// <summary>
        /// Horizontal distance from the thumb's left edge to the point where it was grabbed.
        /// Subtracting it during a drag keeps the same spot of the thumb under the cursor.
        /// </summary>
        private int downdistance = 0;

        /// <summary>
        /// Minimum thumb width in pixels. The same amount is taken off the track width before
        /// positions are mapped to pixels.
        /// </summary>
        private int leastLength = 40;

        private bool isMoveThumb = false;

        private int _position;

        private int _step;

        /// <summary>
        /// Screen X of the previous drag sample; 0 means not sampled yet, and the first tick fills
        /// it in.
        /// </summary>
        private int _xChangedBefore = 0;
        private int _xChangedNow = 0;

        private bool _isLeftMouseHover = false;
        private bool _isRightMouseHover = false;

        /// <summary>
        /// Nothing in this class assigns it, so the lower bound stays 0.
        /// </summary>
        private int minPos = 0;
        /// <summary>
        /// Press timestamps used to ignore a second press on the same area within 150 ms; MinValue
        /// means no press yet.
        /// </summary>
        private DateTime leftClickDateTime = DateTime.MinValue;//工具栏水平滚动条箭头按钮连续点击
        private DateTime rightClickDateTime = DateTime.MinValue;
        private DateTime nullSpaceClickTime = DateTime.MinValue;//点击空白区（非滚动块）
        // 水平滚动条的内部样式
        private ScrollBarStyle scrollBarStyle;

        #endregion

        #region proctype

        /// <summary>
        /// The setter clamps into [minPos, maxPos]. For example, with maxPos 900, setting 950
        /// stores 900. The thumb is redrawn and PositionChanged raised only when the stored value
        /// actually changes.
        /// </summary>
        public int Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (value > maxPos) value = maxPos;
                else if (value < minPos) value = minPos;
                if (_position != value && value <= maxPos && value >= minPos)
                {
                    _position = value;
                    SetThumbRect();

                    if (PositionChanged != null)
                        PositionChanged(_position, isLeftActive || isRightActive);
                }
            }
        }

        /// <summary>
        /// Positions moved per arrow click, held-arrow repeat tick and wheel notch.
        /// </summary>
        public int Step
        {
            get
            {
                return _step;
            }
            set
            {
                _step = value;
            }
        }

        /// <summary>
        /// Set to total minus page size, and only inside SetThumbRect when both are non-zero, so it
        /// lags until the thumb geometry is next recomputed.
        /// </summary>
        private int maxPos = 0;//最大位置，最后一个可见区域的起点下标
        public int MaxPos
        {
            get
            {
                return maxPos;
            }
        }

        /// <summary>
        /// Created on first read, so callers never get null unless Dispose has run.
        /// </summary>
        public ScrollBarStyle ScrollBarStyle
        {
            get
            {
                return scrollBarStyle ?? (scrollBarStyle = new ScrollBarStyle());
            }
            set
            {
                scrollBarStyle = value;
            }
        }

        /// <summary>
        /// 是否正在滚动块的拖动状态
        /// </summary>
        public bool IsThumbMoving
        {
            get
            {
                return isMoveThumb;
            }
            set
            {
                isMoveThumb = value;
            }
        }

        public int PageSize
        {
            get
            {
                return _pageSize;
            }
        }

        public int Total
        {
            get
            {
                return _total;
            }
        }

        /// <summary>
        /// 是否禁止鼠标滚动
        /// </summary>
        public bool IsProhibitWheel
        {
            get; set;
        }



        #endregion

        /// <summary>
        /// Defaults are a step of 20 positions, a 35-position edge-drag offset, and a 15 ms timer
        /// interval.
        /// </summary>
        public HScrollBar()
        {
            MovingOffeset = 35;
            rcLeftArrow = new Rectangle();
            rcRightArrow = new Rectangle();
            rcTrack = new Rectangle();
            rcThumb = new Rectangle();
            Step = 20;
            _mouseMoveTimer.Interval = 15;
            _mouseMoveTimer.Tick += _mouseMoveTimer_Tick;
        }

        #region method
        /// <summary>
        /// 设置滚动条显示大小
        /// </summary>
        /// <param name="pageSiza">当页展示数据个数</param>
        /// <param name="total">数据总数</param>
        public void SetScrollData(int pageSiza, int total)
        {
            _pageSize = pageSiza;
            // For example, a page size of 100 with a total of 50 stores 100, which makes maxPos 0
            // and gives a full-width thumb.
            _total = pageSiza > total ? pageSiza : total;
            SetThumbRect();
            InvalidateRegion(this);
        }

        /// <summary>
        /// 设置当前滚动条的位置
        /// </summary>
        /// <param name="position"></param>
        public void SetPostion(int position)
        {
            // Writes the field directly: unlike the Position setter, it does not clamp and raises
            // no PositionChanged.
            _position = position;
            SetThumbRect();
            InvalidateRegion(this);
        }

        /// <summary>
        /// Paints the grey face and bevel lines first, then the arrow triangles, and the thumb last
        /// so it sits on top.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            graphics.FillRectangle(BrushManager.Brush_194_194_194, ClientRectangle);
            graphics.DrawLine(PenManager.Pen_153_153_153, Left, Top, Right, Top);
            graphics.DrawLine(PenManager.Pen_221_221_221, Left, Top + 1, Right, Top + 1);
            graphics.DrawLine(PenManager.Pen_221_221_221, Left, Top + 1, Left, Top + Height - 1);
            graphics.DrawLine(PenManager.Pen_103_103_103, Left, Top + Height, Right, Top + Height);

            DrawTriangle(graphics);
            DrawThumb(graphics);
        }
        #endregion
        #region MouseDrap InnerMethod

        void _mouseMoveTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Drag branch: follows the cursor in screen coordinates, because the timer has no
                // mouse event to supply a location.
                if (isMoveThumb)
                {
                    if (_xChangedBefore == 0)
                        _xChangedBefore = Control.MousePosition.X;
                    _xChangedNow = Control.MousePosition.X;
                    //鼠标移动未发生
                    if (_xChangedNow == _xChangedBefore)
                        return;

                    // dt is the screen X of the bar's left edge. A cursor within the left arrow's
                    // height of that edge counts as dragging past the left end.
                    int dt = ParentControl.PointToScreen(new Point(ClientRectangle.Left, 0)).X;
                    if (_xChangedNow < dt + rcLeftArrow.Height)
                    {
                        if (rcThumb.X > rcLeftArrow.Right)
                        {
                            // While the cursor stays past the end, each tick scrolls by
                            // MovingOffeset, so the content keeps moving without further mouse
                            // movement.
                            int value = Position - MovingOffeset;
                            if (value < minPos) value = minPos;
                            Position = value;

                            // Pins the thumb flush against the left arrow once the minimum is
                            // reached.
                            if (Position == minPos && rcThumb.Y != rcLeftArrow.Right)
                                rcThumb.X = rcLeftArrow.Right;
                        }
                        // The tick can arrive outside a paint cycle, so the repaint is marshalled
                        // through the parent control.
                        if (ParentControl is CtrlCommon)
                        {
                            var drawchart = new CtrlCommon.SafeDrawChart((ParentControl as CtrlCommon).InvalidateRegion);
                            ParentControl.Invoke(drawchart, new object[] { this });
                        }
                        else if (ParentControl is UserControl)
                        {
                            ParentControl.Invalidate();
                        }
                        return;
                    }

                    int dr = ParentControl.PointToScreen(new Point(ClientRectangle.Right, 0)).X;
                    // Mirror of the left case: the cursor is within one arrow width of the bar's
                    // right screen edge.
                    if (_xChangedNow > dr - rcRightArrow.Width)
                    {
                        if (rcThumb.X + rcThumb.Width <= rcRightArrow.X)
                        {
                            int value = Position + MovingOffeset;
                            if (value > maxPos) value = maxPos;
                            Position = value;

                            if (Position == maxPos && rcThumb.X != rcRightArrow.Left - widthThumb)
                                rcThumb.X = rcRightArrow.Left - widthThumb;
                        }

                        if (ParentControl is CtrlCommon)
                        {
                            var drawchart = new CtrlCommon.SafeDrawChart((ParentControl as CtrlCommon).InvalidateRegion);
                            ParentControl.Invoke(drawchart, new object[] { this });
                        }
                        else if (ParentControl is UserControl)
                        {
                            ParentControl.Invalidate();
                        }
                        return;
                    }

                    SafeMouseMoveMaker safeMouseMoveMaker = MouseMoveMaker;

                    // Converts the cursor's screen X into the bar's own coordinates and subtracts
                    // the grab offset. For example, with a left edge at screen 500,
                    // ClientRectangle.X 20, the cursor at 620 and downdistance 10, dx is 130.
                    int dx = ClientRectangle.X + _xChangedNow - ParentControl.PointToScreen(new Point(ClientRectangle.Left, 0)).X - downdistance;
                    // Passes plus as false, so dx is an absolute thumb X and not a delta.
                    ParentControl.Invoke(safeMouseMoveMaker, new object[] { dx, false });

                    _xChangedBefore = _xChangedNow;
                }
                else
                {
                    // Arrow-hold branch: only advances once the initial delay of nine ticks has
                    // passed.
                    mouseInArrowTime++;
                    if (mouseInArrowTime < 10)
                        return;

                    if (isLeftActive)
                    {
                        // Stops at the end without repainting.
                        if (Position == minPos) return;

                        int value = Position - Step;
                        if (value < minPos)
                            value = minPos;

                        Position = value;

                        InvalidateRegion(this);
                    }
                    else if (isRightActive)
                    {
                        if (Position == maxPos) return;
                        int value = Position + Step;

                        if (value > maxPos)
                            value = maxPos;

                        Position = value;

                        InvalidateRegion(this);
                    }
                    if (mouseInArrowTime > 100)
                        mouseInArrowTime = 10;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("水平滚动条：" + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// Moves the thumb to a pixel X and derives the position from it. Inside the track, the
        /// thumb follows the pixel exactly and is not re-snapped to the position.
        /// </summary>
        private void MouseMoveMaker(int distance, bool plus)
        {
            // A zero distance is ignored, so an absolute X of 0 also leaves the thumb unchanged.
            if (distance == 0)
                return;

            xThumb = plus ? xThumb + distance : distance;

            // Past either end, the position goes to the limit and the thumb is pinned flush
            // against that arrow.
            if (xThumb < rcTrack.Left)
            {
                Position = minPos;

                if (rcThumb.X != rcLeftArrow.Right)
                    rcThumb.X = rcLeftArrow.Right;
            }
            else if (xThumb > rcTrack.Right - rcThumb.Width)
            {
                Position = maxPos;

                if (rcThumb.X != rcRightArrow.Left - widthThumb)
                    rcThumb.X = rcRightArrow.Left - widthThumb;
            }
            else
            {
                rcThumb.Y = Top + (Height - thumbHeight) / 2;
                rcThumb.X = xThumb;
                rcThumb.Width = widthThumb;
                rcThumb.Height = thumbHeight;
                // Maps the pixel offset back to a position. For example, with a track width of 440
                // (400 usable after leastLength), a total of 1000 and a thumb 100 px into the
                // track, pos is 100 * 1000 / 400 = 250.
                int pos = Convert.ToInt32((xThumb - (Left + rcLeftArrow.Width)) * _total / (rcTrack.Width - leastLength));

                if (pos >= maxPos)
                {
                    pos = maxPos;
                    rcThumb.X = rcRightArrow.Left - widthThumb;
                }

                if (pos < minPos)
                {
                    pos = minPos;
                    rcThumb.X = rcLeftArrow.Right;
                }

                // The event fires before _position is updated, so a handler that reads Position
                // still sees the old value. The setter is bypassed here so the thumb rectangle is
                // not recomputed.
                if (pos != _position && PositionChanged != null)
                    PositionChanged(pos, isLeftActive || isRightActive);

                _position = pos;

            }

            // Only repaints when the parent is a CtrlCommon whose window handle exists, because
            // Invoke needs a handle.
            if (ParentControl is CtrlCommon && ParentControl.IsHandleCreated)
            {
                var drawchart = new CtrlCommon.SafeDrawChart((ParentControl as CtrlCommon).InvalidateRegion);
                ParentControl.Invoke(drawchart, new object[] { this });
            }

        }

        /// <summary>
        /// The track is the span between the two arrows, so the arrow rectangles must be computed
        /// first.
        /// </summary>
        private void SetBackgrondRect()
        {
            rcTrack.X = Left + rcLeftArrow.Width;
            rcTrack.Y = Top;
            rcTrack.Width = Width - rcLeftArrow.Width - rcRightArrow.Width;
            rcTrack.Height = Height;
        }

        private void SetArrowTriangle()
        {
            rcLeftArrow.X = Left;
            rcLeftArrow.Y = Top;
            rcLeftArrow.Height = Height;
            // Arrow width is the bar height minus 6, so a 20 px bar gets 14 px arrows.
            rcLeftArrow.Width = rcLeftArrow.Height - 6;

            rcRightArrow.Y = Top;
            rcRightArrow.Height = Height;
            rcRightArrow.Width = rcRightArrow.Height - 6;
            rcRightArrow.X = Right - rcRightArrow.Width;
        }

        /// <summary>
        /// Derives the thumb width and X from position, page size and total. In exact arithmetic,
        /// the thumb's offset at maxPos plus its width equals the track width, and the pin below
        /// absorbs integer rounding.
        /// </summary>
        private void SetThumbRect()
        {
            // With no data, the thumb fills the whole track. With a zero page size and a non-zero
            // total, neither branch runs and the previous X and width are kept.
            if (_total == 0)
            {
                xThumb = Left + rcLeftArrow.Width;
                widthThumb = rcTrack.Width;
            }
            else if (_pageSize != 0 && _total != 0)
            {
                if (_pageSize > _total)
                    _pageSize = _total;

                // Thumb width is the usable track scaled by page/total, plus leastLength. For
                // example, with 400 usable pixels, a page of 100 and a total of 1000, the width is
                // 40 + 40 = 80.
                widthThumb = (rcTrack.Width - leastLength) > 0 ? (rcTrack.Width - leastLength) * _pageSize / _total + leastLength : 0;
                // For example, position 250 in that setup puts the thumb 250 * 400 / 1000 = 100 px
                // into the track.
                xThumb = (rcTrack.Width - leastLength) > 0 ? Left + rcLeftArrow.Width + Position * (rcTrack.Width - leastLength) / _total : xThumb;

                if (xThumb < rcTrack.Left)
                    xThumb = rcTrack.Left;

                // This check compares against the maxPos from the previous call, because maxPos is
                // only updated afterwards.
                if (xThumb > ClientRectangle.Right - rcRightArrow.Width - widthThumb ||
                    (Position == maxPos && maxPos != 0))
                {
                    xThumb = ClientRectangle.Right - rcRightArrow.Width - widthThumb;
                }

                maxPos = _total - _pageSize;

            }
            rcThumb.X = xThumb;
            rcThumb.Y = Top + (Height - thumbHeight) / 2;
            rcThumb.Width = widthThumb;
            rcThumb.Height = thumbHeight;
        }

        private void DrawTriangle(Graphics graphics)
        {
            // Arrows have zero size until the first OnSizeChanged, so nothing is drawn before
            // then.
            if (rcLeftArrow.Width == 0 || rcRightArrow.Height == 0) return;
            //  Triangle
            Point[] pa = new Point[3];
            Point[] pb = new Point[3];
            // Left triangle: a vertical base 2 px right of the arrow centre and 10 px tall, with
            // the apex 3 px left of centre, so it points left. The right triangle mirrors it.
            pb[0].X = rcLeftArrow.Left + rcLeftArrow.Width / 2 + 2;
            pb[0].Y = rcLeftArrow.Top + rcLeftArrow.Height / 2 - 5;
            pb[1].X = rcLeftArrow.Left + rcLeftArrow.Width / 2 + 2;
            pb[1].Y = rcLeftArrow.Bottom - rcLeftArrow.Height / 2 + 5;
            pb[2].X = rcLeftArrow.Left + rcLeftArrow.Width / 2 - 3;
            pb[2].Y = rcLeftArrow.Top + rcLeftArrow.Height / 2;

            pa[0].X = rcRightArrow.Right - rcRightArrow.Width / 2 - 2;
            pa[0].Y = rcRightArrow.Top + rcRightArrow.Height / 2 - 5;
            pa[1].X = rcRightArrow.Right - rcRightArrow.Width / 2 - 2;
            pa[1].Y = rcRightArrow.Bottom - rcRightArrow.Height / 2 + 5;
            pa[2].X = rcRightArrow.Right - rcRightArrow.Width / 2 + 3;
            pa[2].Y = rcRightArrow.Top + rcRightArrow.Height / 2;
            // 10 by 12 outline boxes drawn around the triangles for the pressed and hover states.
            Rectangle leftHoverRecl = new Rectangle(pb[2].X - 3, pb[0].Y - 1, 10, 12);
            Rectangle rightHoverRecl = new Rectangle(pa[0].X - 4, pb[0].Y - 1, 10, 12);
            // Pressed takes priority over hover, and the plain state fills the triangle without an
            // outline.
            if (isLeftActive)//左侧按钮被点击后的显示
            {

                graphics.DrawRectangle(PenManager.Pen_101_101_101, leftHoverRecl);
                graphics.FillPolygon(BrushManager.Brush_101_101_101, pb);
            }
            else
            {
                if (_isLeftMouseHover)//鼠标经过时的样子
                {
                    graphics.DrawRectangle(PenManager.Pen_138_138_138, leftHoverRecl);
                    graphics.FillPolygon(BrushManager.Brush_138_138_138, pb);
                }
                else//鼠标没经过的样子
                {
                    graphics.FillPolygon(BrushManager.Brush_101_101_101, pb);
                }
            }

            if (isRightActive)//右侧按钮被点击后的显示
            {
                graphics.DrawRectangle(PenManager.Pen_101_101_101, rightHoverRecl);
                graphics.FillPolygon(BrushManager.Brush_101_101_101, pa);
            }
            else
            {
                if (_isRightMouseHover)//鼠标经过时的样子
                {
                    graphics.DrawRectangle(PenManager.Pen_101_101_101, rightHoverRecl);
                    graphics.FillPolygon(BrushManager.Brush_138_138_138, pa);
                }
                else
                {
                    graphics.FillPolygon(BrushManager.Brush_101_101_101, pa);
                }
            }

        }

        private void DrawThumb(Graphics graphics)
        {
            // Skips drawing while the thumb is unsized or too narrow to form the rounded shape.
            if (rcThumb.Height == 0 || rcThumb.Width < 3) return;
            // The Left half circle
            Rectangle rcLeftHalfCircle = new Rectangle(rcThumb.Left, rcThumb.Top, rcThumb.Height, rcThumb.Height);

            // The right half circle
            Rectangle rcRightHalfCircle = new Rectangle(rcThumb.Right - rcThumb.Height, rcThumb.Top, rcThumb.Height, rcThumb.Height);

            // Rounded ends come from two circles of the thumb's height at each end; this middle
            // rectangle joins their centres.
            Rectangle rcMidRect = new Rectangle(rcThumb.Left + (rcThumb.Height / 2), rcThumb.Top, rcThumb.Width - rcThumb.Height, rcThumb.Height);

            // The Linear Brush
            LinearGradientBrush backBrush = new LinearGradientBrush(rcThumb, ScrollBarStyle.ThumbLinerColor1, ScrollBarStyle.ThumbLinerColor2, LinearGradientMode.Vertical);

            // Brush priority is pressed, then hover, then normal, each a vertical gradient from
            // ScrollBarStyle.
            if (_isThumbMouseOn)
            {
                backBrush = new LinearGradientBrush(rcThumb, ScrollBarStyle.ThumLinerHoverColor1, ScrollBarStyle.ThumLinerHoverColor2, LinearGradientMode.Vertical);
            }

            if (_isThumbMouseClick)
            {
                backBrush = new LinearGradientBrush(rcThumb, ScrollBarStyle.ThumLinerClickColor1, ScrollBarStyle.ThumLinerClickColor2, LinearGradientMode.Vertical);
            }

            // Winding fill mode makes the overlapping circles and rectangle fill as one solid
            // shape instead of cancelling out.
            GraphicsPath graphicsPath = new GraphicsPath(FillMode.Winding);
            graphicsPath.AddEllipse(rcLeftHalfCircle);
            graphicsPath.AddEllipse(rcRightHalfCircle);
            graphicsPath.AddRectangle(rcMidRect);

            // Saving and restoring the graphics state keeps the high-quality smoothing from
            // affecting later drawing on the shared Graphics.
            GraphicsState gs = graphics.Save();
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.DrawPath(PenManager.Pen_156_156_156, graphicsPath);
            graphics.FillPath(backBrush, graphicsPath);
            graphics.Restore(gs);

            graphicsPath.Dispose();
            backBrush.Dispose();
        }
        #endregion
        #region inherit method
        public override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                _isLeftMouseHover = false;
                _isRightMouseHover = false;
                _isThumbMouseOn = false;
                base.OnMouseLeave(e);
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("HScrollBar-OnMouseLeave" + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// Recomputes hover flags on every move. _isThumbMouseOn is set here but cleared only by
        /// OnMouseLeave and Cancel.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            _isLeftMouseHover = false;
            _isRightMouseHover = false;
            // The hover area covers the whole track band between the arrows, not just the thumb.
            Rectangle rcOn = new Rectangle(rcLeftArrow.Right, rcThumb.Top, Width - rcLeftArrow.Width - rcRightArrow.Width, Height);//滚动区域
            Rectangle leftArrowRect = new Rectangle(Left, Top, rcLeftArrow.Width, Height);//左箭头
            Rectangle rightArrowRect = new Rectangle(Right - rcRightArrow.Width, Top, rcRightArrow.Width, Height);//右箭头

            if (rcOn.Contains(e.Location))//鼠标停靠到滚动区域上
            {
                _isThumbMouseOn = true;
            }
            else if (leftArrowRect.Contains(e.Location))//鼠标停靠到左箭头区域上
            {
                _isLeftMouseHover = true;
            }
            else if (rightArrowRect.Contains(e.Location))//鼠标停靠到右箭头区域上
            {
                _isRightMouseHover = true;
            }
            base.OnMouseMove(sender, e);
            InvalidateRegion(this);

        }


        /// <summary>
        /// Dispatches a press to the thumb, an arrow, or the empty track on either side of the
        /// thumb, in that order.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            isLeftActive = false;
            isRightActive = false;
            bool needInvalidate = false;
            // The thumb hit area spans the bar's full height, not just the thinner thumb.
            Rectangle rcOn = new Rectangle(rcThumb.Left, Top, rcThumb.Width, Height);
            if (rcOn.Contains(e.X, e.Y))
            {
                //移动滚动块
                downdistance = e.X - rcThumb.Left;
                // Records the starting cursor X so the first tick sees no movement until the mouse
                // actually moves.
                _xChangedBefore = Control.MousePosition.X;
                isMoveThumb = true;
                _isThumbMouseClick = true;
                needInvalidate = true;
                _mouseMoveTimer.Start();
            }
            else if (rcLeftArrow.Contains(e.X, e.Y))
            {
                //左箭头
                if (leftClickDateTime != DateTime.MinValue && DateTime.Now.Subtract(leftClickDateTime).TotalMilliseconds < 150)
                    return;
                // A second press within 150 ms returns early, which also skips
                // HscrollBarMouseDown.
                leftClickDateTime = DateTime.Now;
                isMoveThumb = false;
                if (Position > minPos)
                {
                    int value = Position - Step;
                    if (value < minPos) value = minPos;
                    // Set before Position changes so PositionChanged reports an arrow action; the
                    // timer then repeats the step while the button stays down.
                    isLeftActive = true;
                    Position = value;
                    needInvalidate = true;
                    _mouseMoveTimer.Start();
                }
            }
            else if (rcRightArrow.Contains(e.X, e.Y))
            {
                //右箭头
                if (rightClickDateTime != DateTime.MinValue && DateTime.Now.Subtract(rightClickDateTime).TotalMilliseconds < 150)
                    return;
                rightClickDateTime = DateTime.Now;
                isMoveThumb = false;
                if (Position < maxPos)
                {
                    int value = Position + Step;
                    if (value > maxPos) value = maxPos;
                    isRightActive = true;
                    Position = value;
                    needInvalidate = true;
                    _mouseMoveTimer.Start();
                }
            }
            else
            {
                if (nullSpaceClickTime != DateTime.MinValue && DateTime.Now.Subtract(nullSpaceClickTime).TotalMilliseconds < 150)
                    return;
                //点击部分为空时
                nullSpaceClickTime = DateTime.Now;
                // Areas of the track to the left and right of the thumb; a click there pages by a
                // whole page.
                Rectangle leftArea = new Rectangle(rcTrack.Left, rcTrack.Top, rcThumb.Left - rcTrack.Left, rcTrack.Height);
                Rectangle rightArea = new Rectangle(rcThumb.Right, rcTrack.Top, rcTrack.Right - rcThumb.Right, rcTrack.Height);

                if (leftArea.Contains(e.X, e.Y))
                {
                    //左边区域
                    int value = Position - _pageSize;
                    // For example, with a position of 30, a page of 100 and maxPos 900, this gives
                    // -70, which is clamped to 0.
                    if (value > maxPos) value = maxPos;
                    if (value < minPos) value = minPos;

                    Position = value;
                    needInvalidate = true;
                }
                else if (rightArea.Contains(e.X, e.Y))
                {
                    //右边区域
                    int value = Position + _pageSize;
                    if (value > maxPos) value = maxPos;
                    if (value < minPos) value = minPos;

                    Position = value;
                    needInvalidate = true;
                }
            }

            if (needInvalidate)
                InvalidateRegion(this);
            // Raised for every press not cut off by a debounce return, whether or not the position
            // changed.
            if (HscrollBarMouseDown != null)
                HscrollBarMouseDown();
        }

        /// <summary>
        /// Returns false when wheel scrolling is disabled, and true otherwise, even when already at
        /// the limit.
        /// </summary>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
           if (IsProhibitWheel)
                return false;
            
                isLeftActive = false;
                isRightActive = false;
                // A positive Delta (wheel away from the user) scrolls left, and any other value
                // scrolls right, by one Step.
                if (e.Delta > 0)
                {
                    //左
                    if (Position > minPos)
                    {
                        int value = Position - Step;
                        if (value < minPos) value = minPos;
                        isLeftActive = true;
                        Position = value;

                        InvalidateRegion(this);
                    }
                }
                else
                {
                    //右
                    if (Position < maxPos)
                    {
                        int value = Position + Step;
                        if (value > maxPos)
                            value = maxPos;
                        isRightActive = true;
                        Position = value;
                        InvalidateRegion(this);
                    }
                }
                return true;
        }

        /// <summary>
        /// Any button release ends dragging and arrow repeat.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Resets all press and hover state and the repeat counter, so the next arrow press waits
        /// the full delay again.
        /// </summary>
        public void Cancel()
        {
            isMoveThumb = false;
            mouseInArrowTime = 0;
            _isRightMouseHover = false;
            _isLeftMouseHover = false;
            isRightActive = false;
            isLeftActive = false;
            _isThumbMouseOn = false;
            _isThumbMouseClick = false;
            _mouseMoveTimer.Stop();
            InvalidateRegion(this);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Order matters: the track uses the arrow widths, and the thumb uses the track width.
            SetArrowTriangle();
            SetBackgrondRect();
            SetThumbRect();
            InvalidateRegion(this);
        }
        #endregion

        /// <summary>
        /// Stops the timer before disposing it so no further tick runs. The events and parent
        /// reference are cleared as well.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (_mouseMoveTimer != null)
            {
                _mouseMoveTimer.Stop();
                _mouseMoveTimer.Dispose();
                _mouseMoveTimer = null;
            }

            if (scrollBarStyle != null)
            {
                scrollBarStyle.Dispose();
                scrollBarStyle = null;
            }

            PositionChanged = null;
            HscrollBarMouseDown = null;
            ParentControl = null;
        }
    }
}
