/*
 * Hosts a set of lightweight ChartBase regions inside one UserControl. It draws them all through a
 * single off-screen buffer and routes mouse, wheel and key input to whichever region holds the
 * pointer or focus. The Invalidate methods queue PaintObject requests in a PaintManager and call
 * Invalidate; OnPaint then drains the queue and runs DrawAll, DrawChart or DrawForeground, and
 * each of these renders the buffer to the screen. A 15 ms move timer polls the cursor rather than
 * relying on MouseMove events, and a hover timer counts ticks without movement before raising
 * OnMouseHover. Nothing is drawn until OnSizeChanged has built the buffer at a positive size and
 * IsInstanceCreated is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalveTor.Global;

namespace CalveTor.UI.Base
{
    public class CtrlCommon : UserControl
    {
        /// <summary>
        /// Milliseconds of accumulated stillness, counted by _timerMouseHover_Tick, that must pass
        /// before a hover is raised; subclasses may change it.
        /// </summary>
        protected int ShowHoverTime = 1000;

        /// <summary>
        /// Child regions hit-tested in list order: the first region whose ClientRectangle contains
        /// the point wins, so earlier entries take precedence where rectangles overlap.
        /// </summary>
        protected ChartList<ChartBase> ControlBases;


        /// <summary>
        /// Polls the cursor every 15 ms while the pointer is over the control; it starts on enter
        /// and on move, and stops on leave or on any exception in its tick.
        /// </summary>
        private Timer _timerMouseMove;
        /// <summary>
        /// Its tick stops it and restarts it only until the hover threshold is reached, so a hover
        /// fires once per period of stillness.
        /// </summary>
        private Timer _timerMouseHover;
        
        private BufferedGraphicsContext _contextGraphics;
        /// <summary>
        /// Off-screen buffer recreated on every resize; _graphics is its drawing surface, and every
        /// draw path renders it onto the control.
        /// </summary>
        private BufferedGraphics _bufferedGraphics;
        private Graphics _graphics;

        /// <summary>
        /// Amount added to _totalTimeMouseHover on each hover tick; with ShowHoverTime at 1000, a
        /// hover fires on the tenth tick without cursor movement.
        /// </summary>
        private int _timerMouseHoverInterval = 100;

        /// <summary>
        /// Queue of pending paint requests shared between the Invalidate methods and OnPaint; its
        /// own lock lets requests be added from any thread.
        /// </summary>
        private PaintManager _paintMgr;

        public bool NeedDelayLoad = false;
        /// <summary>
        /// Must be set true by the owner before anything is drawn; all three draw methods return
        /// early while it is false.
        /// </summary>
        public bool IsInstanceCreated = false;
        /// <summary>
        /// Serializes OnPaint so two drains of the paint queue never overlap.
        /// </summary>
        private Object _lockPaint = new object();

        /// <summary>
        /// Creates the region list, the paint queue, the theme background and both timers; the
        /// hover timer starts at once, the move timer only when the pointer enters or moves.
        /// </summary>
        protected CtrlCommon()
        {
            InitializeComponent();
            MouseMoveToFocusFlag = true;
            ControlBases = new ChartList<ChartBase>( 0);
            _paintMgr = new PaintManager();
            // The background comes from the theme that is current at construction time.
            this.BackColor = ColorThemeManager.CurrentColorTheme.ColorBackground;

            _timerMouseMove = new Timer();
            _timerMouseMove.Interval = 15;

            _timerMouseMove.Tick += new EventHandler(_timerMouseMove_Tick);
            _timerMouseHover = new Timer();

            _timerMouseHover.Interval = 15;

            
            _timerMouseHover.Tick += new EventHandler(_timerMouseHover_Tick);

            _timerMouseHover.Start();
        }

        /// <summary>
        /// Removes every subscriber of the static OuterMouseDown event, which all instances share.
        /// </summary>
        public static void ResetOuterMouseDown()
        {
            OuterMouseDown = null;
        }

        #region Dispose

        /// <summary>
        /// Tears down everything the control owns and nulls the references; an exception is logged
        /// and skips the remainder of the teardown.
        /// </summary>
        protected virtual void DoDispose()
        {
            try
            {

                if (this.Controls != null)
                {
                    foreach (Control c in this.Controls)
                    {
                        c.Dispose();
                    }
                }

                if (ControlBases != null)
                {
                    for (int i = 0; i < ControlBases.Count; i++)
                    {
                        if (ControlBases[i] != null)
                            ControlBases[i].Dispose();
                        ControlBases[i] = null;
                    }
                    ControlBases.Clear();
                    ControlBases.TrimExcess();
                    ControlBases = null;
                }
                if (_timerMouseMove != null)
                {
                    _timerMouseMove.Stop();
                    // Unsubscribing with a new delegate instance works because delegate equality
                    // compares target and method.
                    _timerMouseMove.Tick -= new EventHandler(_timerMouseMove_Tick);
                    _timerMouseMove.Dispose();
                    _timerMouseMove = null;
                }
                if (_timerMouseHover != null)
                {
                    _timerMouseHover.Stop();
                    _timerMouseHover.Tick -= new EventHandler(_timerMouseHover_Tick);
                    _timerMouseHover.Dispose();
                    _timerMouseHover = null;
                }
                if (Parameters != null)
                {
                    Parameters.Clear();
                    Parameters = null;
                }
                // MouseMoveFlagChanged is static, so clearing it here removes handlers registered
                // through any instance.
                MouseMoveFlagChanged = null;

                _subMouseInQuoteControlBase = null;
                _currentMouseControlBase = null;
                _contextGraphics = null;
                MouseDownControlBase = null;
                _currentKeyDownControlBase = null;
                _defaultKeyDownControlBase = null;
                _lockContainer = null;

                if (_paintMgr != null)
                {
                    _paintMgr.Dispose();
                    _paintMgr = null;
                }
                if (_graphics != null)
                {
                    _graphics.Dispose();
                    _graphics = null;
                }
                if (_bufferedGraphics != null)
                {
                    _bufferedGraphics.Dispose();
                    _bufferedGraphics = null;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：dispose " + ex.Message + ex.StackTrace);
            }
        }


        #endregion Dispose



        #region draw

        /// <summary>
        /// Recreates the off-screen buffer at the new client size; a zero or negative size leaves
        /// the old buffer in place.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            try
            {
                if (this.Width <= 0 || this.Height <= 0)
                    return;
                // The old Graphics and its buffer are released before a new pair is allocated.
                if (_graphics != null)
                {
                    _graphics.Dispose();
                    _bufferedGraphics.Dispose();
                    _graphics = null;
                }
                // When the host is exiting, _graphics stays null, which makes every draw method
                // return without drawing.
                if (EmAppBase.AppHost.IsExit)
                    return;
                // Uses the application-wide shared buffer context, so only the allocated buffer is
                // owned and disposed by this control.
                _contextGraphics = BufferedGraphicsManager.Current;
                _bufferedGraphics = _contextGraphics.Allocate(this.CreateGraphics(),
                    this.ClientRectangle);
                _graphics = _bufferedGraphics.Graphics;
                // The clip covers the whole client area so that a full redraw can reach every
                // region.
                _graphics.SetClip(new Rectangle(this.ClientRectangle.X,
                    this.ClientRectangle.Y, this.ClientRectangle.Width,
                    this.ClientRectangle.Height));
                _graphics.SmoothingMode = SmoothingMode.Default;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Empty hook for subclasses to override.
        /// </summary>
        public virtual void DelayLoad()
        {
        }

        /// <summary>
        /// 背景自绘
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Drains the paint queue and carries out each request in order. When the queue is empty,
        /// as with repaints that Windows asks for itself, it performs a full DrawAll instead. Every
        /// path goes through Invoke when called off the UI thread. e.Graphics is not used because
        /// all drawing goes to the shared buffer.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            lock (_lockPaint)
            {
                try
                {
                    // GetAllPaintObject returns null rather than an empty list when nothing is
                    // queued, and that null selects the full redraw below.
                    List<PaintObject> ls = _paintMgr.GetAllPaintObject();
                    if (ls == null)
                    {

                        if (this.InvokeRequired)
                        {
                            SafeDrawAll draw = new SafeDrawAll(DrawAll);
                            this.Invoke(draw);

                        }
                        else
                            DrawAll();
                    }
                    else
                    {
                        foreach (var paintObject in ls)
                        {
                            switch (paintObject.ChartPaintType)
                            {
                                case PaintType.All:
                                    if (this.InvokeRequired)
                                    {
                                        SafeDrawAll draw = new SafeDrawAll(DrawAll);
                                        this.Invoke(draw);

                                    }
                                    else
                                        DrawAll();
                                    break;
                                case PaintType.SingleChart:
                                    if (this.InvokeRequired)
                                    {
                                        SafeDrawChart draw = new SafeDrawChart(DrawChart);
                                        this.Invoke(draw, paintObject.Chart);

                                    }
                                    else
                                        DrawChart(paintObject.Chart);
                                    break;
                                case PaintType.SingleChartForeground:
                                    if (this.InvokeRequired)
                                    {
                                        SafeDrawChart draw = new SafeDrawChart(DrawForeground);
                                        this.Invoke(draw, paintObject.Chart);

                                    }
                                    else
                                        DrawForeground(paintObject.Chart);
                                    break;
                            }
                            // Pauses one millisecond between queued requests while still holding
                            // _lockPaint.
                            System.Threading.Thread.Sleep(1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtility.LogMessage("数据中心：" + ex.Message + ex.StackTrace);
                }
            }

        }

        /// <summary>
        /// Queues a full redraw, which replaces every pending request, then asks Windows to paint;
        /// without a window handle the request is dropped rather than queued.
        /// </summary>
        public void InvalidateAll()
        {
            if (this.IsHandleCreated)
            {
                PaintObject paintObject = new PaintObject();
                paintObject.ChartPaintType = PaintType.All;
                _paintMgr.AddPaintObject(paintObject);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Queues a redraw of one region's background image and foreground only; the request is
        /// ignored while a full redraw is pending.
        /// </summary>
        public void InvalidateForeground(ChartBase controlBase)
        {
            if (this.IsHandleCreated)
            {
                PaintObject paintObject = new PaintObject();
                paintObject.ChartPaintType = PaintType.SingleChartForeground;
                paintObject.Chart = controlBase;
                _paintMgr.AddPaintObject(paintObject);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Queues a full redraw of one region. It is dropped if a full redraw or the same chart's
        /// redraw is already queued, and it replaces a queued foreground redraw of that chart.
        /// </summary>
        public void InvalidateRegion(ChartBase chart)
        {
            if (this.IsHandleCreated)
            {
                PaintObject paintObject = new PaintObject();
                paintObject.ChartPaintType = PaintType.SingleChart;
                paintObject.Chart = chart;
                _paintMgr.AddPaintObject(paintObject);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Signature used to marshal DrawAll through Control.Invoke.
        /// </summary>
        public delegate void SafeDrawAll();

        /// <summary>
        /// Draws every active region with a positive size into the buffer, background first and
        /// then foreground, and renders the result. An exception in one region is logged and the
        /// remaining regions still draw. Afterwards each child control is invalidated.
        /// </summary>
        private void DrawAll()
        {

                if (!IsInstanceCreated || !this.IsHandleCreated || !this.Visible ||
                    this.Width <= 0 || this.Height <= 0 || _graphics == null)
                    return;
                // Saves the Graphics state so that the Restore in finally undoes the SetClip
                // below.
                GraphicsState gst = _graphics.Save();
                try
                {
                    _graphics.SetClip(new Rectangle(this.ClientRectangle.X,
                        this.ClientRectangle.Y, this.ClientRectangle.Width,
                        this.Height));

                    foreach (var chartBase in ControlBases)
                    {
                        if (chartBase.Active && chartBase.Width > 0 &&
                            chartBase.Height > 0)
                        {
                            try
                            {
                                chartBase.ChartDrawBk(_graphics);
                                chartBase.DrawForeground(_graphics);

                            }
                            catch (Exception ex)
                            {
                                LogUtility.LogMessage("数据中心：" + ex.Message + ex.StackTrace);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtility.LogMessage("数据中心：DrawAll：" + ex.Message + ex.StackTrace);
                }
                finally
                {
                    // Render runs even after an exception, so whatever was drawn still reaches the
                    // screen.
                    _bufferedGraphics.Render();
                    _graphics.Restore(gst);
                }

                foreach (Control ctrl in this.Controls)
                    ctrl.Invalidate();
        }

        /// <summary>
        /// Redraws one region's background image and foreground without setting a clip of its own,
        /// then renders the whole buffer. It returns early for an inactive or empty region or a
        /// missing buffer.
        /// </summary>
        private void DrawForeground(ChartBase controlBase)
        {
            if (!IsInstanceCreated || !this.IsHandleCreated || !this.Visible ||
                this.Width <= 0 ||
                this.Height <= 0 || _graphics == null ||
                !controlBase.Active || controlBase.ClientRectangle.Width <= 0 ||
                controlBase.ClientRectangle.Height <= 0)
                return;

                try
                {
                    controlBase.DrawBKImage(_graphics);
                    controlBase.DrawForeground(_graphics);

                }
                catch (Exception ex)
                {
                    LogUtility.LogMessage("数据中心：" + ex.Message + ex.StackTrace);
                }
                _bufferedGraphics.Render();
        }

        /// <summary>
        /// Signature shared by DrawChart and DrawForeground for marshalling through Invoke with the
        /// target chart.
        /// </summary>
        public delegate void SafeDrawChart(ChartBase chart);

        /// <summary>
        /// Fully redraws one region, clipped to its ClientRectangle so its drawing cannot spill
        /// into neighbouring regions; the saved state is restored afterwards.
        /// </summary>
        private void DrawChart(ChartBase chart)
        {
            if (!IsInstanceCreated || !this.IsHandleCreated || !this.Visible ||
                this.Width <= 0 ||
                this.Height <= 0 || _graphics == null || !chart.Active ||
                chart.ClientRectangle.Width <= 0 ||
                chart.ClientRectangle.Height <= 0) return;
            GraphicsState gst = _graphics.Save();

            _graphics.SetClip(new Rectangle(chart.ClientRectangle.X,
            chart.ClientRectangle.Y, chart.ClientRectangle.Width,
            chart.ClientRectangle.Height));
            try
            {

                chart.ChartDrawBk(_graphics);
                chart.DrawForeground(_graphics);
            }
            catch (Exception ex)
            {
                LogUtility.LogMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            finally
            {
                _bufferedGraphics.Render();
                _graphics.Restore(gst);
            }

        }
        #endregion



        #region 激活
        private bool _active = false;

        /// <summary>
        /// Only a change of value calls OnActive or OnDeactive; assigning the current value again
        /// does nothing.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                if (value != _active)
                {
                    _active = value;
                    if (_active)
                        OnActive();
                    else
                        OnDeactive();
                }
            }
        }

        /// <summary>
        /// Activation makes every region visible.
        /// </summary>
        protected virtual void OnActive()
        {
            if (ControlBases != null)
            {
                foreach (var chartBase in ControlBases)
                {
                    chartBase.Visible = true;
                }
            }
        }

        /// <summary>
        /// Deactivation hides every region without removing it.
        /// </summary>
        protected virtual void OnDeactive()
        {
            if (ControlBases != null)
            {
                foreach (var chartBase in ControlBases)
                {
                    chartBase.Visible = false;
                }
            }

        }
        #endregion

        #region 容器鼠标键盘事件
        /// <summary>
        /// Region that receives clicks, double clicks, wheel events and the first hover check. It
        /// is updated by mouse-down, by cursor polling, by SetMouseChart and by a non-null
        /// LockContainer.
        /// </summary>
        private ChartBase _currentMouseControlBase;

        public ChartBase CurrentMouseControlBase
        {
            get { return _currentMouseControlBase; }
            set
            {
                _currentMouseControlBase = value;

            }
        }

        private ChartBase _currentKeyDownControlBase;

        /// <summary>
        /// The setter calls OnLostFocused on the old region before calling OnFocused on the new
        /// one; assigning the same region calls both on it.
        /// </summary>
        public ChartBase CurrentKeyDownControlBase
        {
            get { return _currentKeyDownControlBase; }
            set
            {
                if (_currentKeyDownControlBase != null)
                    _currentKeyDownControlBase.OnLostFocused();
                _currentKeyDownControlBase = value;
                if (_currentKeyDownControlBase != null)
                    _currentKeyDownControlBase.OnFocused();
            }
        }

        private ChartBase _defaultKeyDownControlBase;

        /// <summary>
        /// Set only through SetDefaultContainer.
        /// </summary>
        public ChartBase DefaultKeyDownControlBase
        {
            get { return _defaultKeyDownControlBase; }
        }
        private ChartBase _lockContainer;
        /// <summary>
        /// While set, mouse moves and mouse-up go to this region alone, wherever the pointer is,
        /// and it also becomes the current mouse region. Setting null releases the lock without
        /// changing CurrentMouseControlBase.
        /// </summary>
        public ChartBase LockContainer
        {
            get { return _lockContainer; }
            set
            {
                if (value != null)
                    _currentMouseControlBase = value;
                _lockContainer = value;
            }
        }

        /// <summary>
        /// Returns the region that currently holds keyboard focus.
        /// </summary>
        public ChartBase GetForceContainer()
        {
            return CurrentKeyDownControlBase;
        }




        /// <summary>
        /// Makes the region current for mouse input and for leave tracking, so the next poll
        /// outside it raises OnMouseLeave.
        /// </summary>
        public void SetMouseChart(ChartBase chart)
        {
            CurrentMouseControlBase = chart;
            _subMouseInQuoteControlBase = chart;
        }

        public void SetDefaultContainer(ChartBase chart)
        {
            _defaultKeyDownControlBase = chart;
        }
        #endregion



        #region mouseevent
        /// <summary>
        /// Takes keyboard focus, notifies the static OuterMouseDown subscribers, then gives the
        /// press to the first region containing the point. That region becomes the key, mouse and
        /// mouse-down target; a press outside every region changes none of them.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!this.Focused) this.Focus();
            base.OnMouseDown(e);
            if (OuterMouseDown != null) OuterMouseDown(e);
            foreach (ChartBase chartBase in ControlBases)
            {
                if (chartBase.ClientRectangle.Contains(e.X, e.Y))
                {
                    CurrentKeyDownControlBase = chartBase;
                    _currentMouseControlBase = chartBase;
                    MouseDownControlBase = chartBase;
                    chartBase.ChartMouseDown(this, e);
                    break;
                }
            }
        }

        /// <summary>
        /// Mouse-up goes to LockContainer if one is set, otherwise to the region that received the
        /// last press, even when the pointer has since left it.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (LockContainer != null)
            {
                LockContainer.OnMouseUp(this, e);
            }
            else
            {
                if (MouseDownControlBase != null)
                    MouseDownControlBase.OnMouseUp(this, e);
            }
        }

        /// <summary>
        /// Clicks go to the current mouse region, not to a fresh hit test.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (CurrentMouseControlBase != null)
                CurrentMouseControlBase.ChartMouseClick(this, e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (CurrentMouseControlBase != null)
                CurrentMouseControlBase.ChartMouseDoubleClick(this, e);
        }

        /// <summary>
        /// Real move events only start the polling timer; dispatch to regions happens in
        /// _timerMouseMove_Tick.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_timerMouseMove.Enabled)
                _timerMouseMove.Start();
        }

        /// <summary>
        /// Resets the cursor, tells the tracked region that the pointer left at the last polled
        /// position, and stops polling; any exception is logged.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Default;
                if (_subMouseInQuoteControlBase != null)
                {
                    MouseEventArgs e2 = new MouseEventArgs(MouseButtons.Left, 0, pointBefore.X, pointBefore.Y,
                        0);
                    _subMouseInQuoteControlBase.OnMouseLeave(e2);
                }
                if (_timerMouseMove.Enabled)
                    _timerMouseMove.Stop();
                base.OnMouseLeave(e);
            }
            catch (Exception e1)
            {
                LogUtility.LogTableMessage("CtrlCommon-OnMouseLeave:" + e1.Message+e1.StackTrace);
            }
        }

        /// <summary>
        /// Clears the leave-tracking region so that the first poll does not send OnMouseLeave to a
        /// stale region.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _subMouseInQuoteControlBase = null;
            if (!_timerMouseMove.Enabled)
                _timerMouseMove.Start();
        }



        #region 鼠标未应用于此容器的处理

        /// <summary>
        /// A static event shared across instances; DoDispose clears every handler.
        /// </summary>
        public static event MouseMoveFlagHandle MouseMoveFlagChanged;

        #region 鼠标悬停事件处理

        /// <summary>
        /// Stops itself, adds _timerMouseHoverInterval to the stillness counter, and restarts until
        /// the counter reaches ShowHoverTime. It then raises OnMouseHover once, on the current
        /// mouse region if the cursor is inside it, otherwise on the first region that contains the
        /// cursor. The timer stays stopped until the move poll sees the cursor move.
        /// </summary>
        private void _timerMouseHover_Tick(object sender, EventArgs e)
        {
            this._timerMouseHover.Stop();
            
            // A tick can arrive after disposal; returning here also leaves the timer stopped.
            if (this.IsDisposed) return;
            _totalTimeMouseHover += _timerMouseHoverInterval;

            if (_totalTimeMouseHover >= ShowHoverTime)
            {
                // Converts the screen cursor position to client coordinates by subtracting the
                // control's screen origin; for example, cursor (500, 300) with origin (400, 250)
                // gives (100, 50).
                Point mousePoint = new Point(Control.MousePosition.X - this.PointToScreen(new Point(0,0)).X, Control.MousePosition.Y - this.PointToScreen(new Point(0,0)).Y);
                if (CurrentMouseControlBase != null && CurrentMouseControlBase.ClientRectangle.Contains(mousePoint))
                {
                    CurrentMouseControlBase.OnMouseHover(this, new MouseEventArgs(MouseButtons.None, 0, mousePoint.X, mousePoint.Y, 0));
                }
                else
                {
                    foreach (var chartBase in ControlBases)
                    {
                        if (chartBase.ClientRectangle.Contains(mousePoint.X, mousePoint.Y))
                        {
                            chartBase.OnMouseHover(this, new MouseEventArgs(MouseButtons.None, 0, mousePoint.X, mousePoint.Y, 0));
                            return;
                        }
                    }
                }
                return;
            }
            _timerMouseHover.Start();
        }

        #endregion
        #region 鼠标游移生命周期相关监控

        /// <summary>
        /// Last polled client position; it starts at (-1, 0), so the first poll counts as movement
        /// unless the cursor sits exactly there.
        /// </summary>
        Point pointBefore = new Point(-1, 0);

        /// <summary>
        /// Polls the cursor, and if it moved, resets the hover counter and restarts hover timing.
        /// With LockContainer set, the move goes to that region alone. Otherwise the previous
        /// region gets OnMouseLeave once the cursor is outside it, and the move goes to the first
        /// region now under the cursor. Any exception stops polling until the next enter or move
        /// event.
        /// </summary>
        private void _timerMouseMove_Tick(object sender, EventArgs e)
        {
            try
            {
                Point pointCurr = new Point(Control.MousePosition.X - this.PointToScreen(new Point(0, 0)).X, Control.MousePosition.Y - this.PointToScreen(new Point(0, 0)).Y);

                if (pointBefore == pointCurr)
                    return;
                _totalTimeMouseHover = 0;
                if (!_timerMouseHover.Enabled)
                    _timerMouseHover.Start();
               
                MouseEventArgs e2 = new MouseEventArgs(MouseButtons.Left, 0, pointCurr.X, pointCurr.Y,
                    0);
                if (LockContainer != null)
                {
                    LockContainer.OnMouseMove(this, e2);
                    // While the lock is set, pointBefore is not updated, so after a move every
                    // later tick again counts as movement and resends OnMouseMove to the locked
                    // region.
                    return;
                }
                
                if (_subMouseInQuoteControlBase != null &&
                    !_subMouseInQuoteControlBase.ClientRectangle.Contains(e2.X,
                        e2.Y))
                {
                    _subMouseInQuoteControlBase.OnMouseLeave(e2);

                    // mouseInFlag is cleared together with the tracking reference.
                    _subMouseInQuoteControlBase.mouseInFlag = false;
                    _subMouseInQuoteControlBase = null;
                }

                // If no region contains the point, CurrentMouseControlBase keeps its previous
                // value.
                foreach (var chartBase in ControlBases)
                {
                    if (chartBase.ClientRectangle.Contains(pointCurr.X, pointCurr.Y))
                    {
                        CurrentMouseControlBase = chartBase;
                        _subMouseInQuoteControlBase = chartBase;
                        chartBase.OnMouseMove(this, e2);
                        break;
                    }
                }
                
                pointBefore = pointCurr;
            }
            catch
            {
                _timerMouseMove.Stop();
            }

           
        }
        #endregion


        /// <summary>
        /// Region the pointer was last inside; it is used to raise OnMouseLeave once when the
        /// pointer leaves that region.
        /// </summary>
        ChartBase _subMouseInQuoteControlBase;

        /// <summary>
        /// Milliseconds of stillness, counted in hover-tick steps and reset to zero by every
        /// detected move.
        /// </summary>
        int _totalTimeMouseHover = 0;



        /// <summary>
        /// Hover timing runs only while the control has focus; regaining focus restarts the timer
        /// without resetting the counter.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {

            base.OnGotFocus(e);
            if (!_timerMouseHover.Enabled)
                _timerMouseHover.Start();
        }

        /// <summary>
        /// Losing focus stops hover timing, so no hover is raised while unfocused.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (_timerMouseHover.Enabled)
                _timerMouseHover.Stop();
        }

        public delegate void OuterMouseDownHandler(MouseEventArgs e);
        public delegate void MouseMoveFlagHandle(bool flag);
        /// <summary>
        /// Static event raised on every mouse-down in any instance, before the press reaches a
        /// region.
        /// </summary>
        public static event OuterMouseDownHandler OuterMouseDown;
        bool _mouseMoveToFocusFlag;

        public bool MouseMoveToFocusFlag
        {
            get { return _mouseMoveToFocusFlag; }
            set { _mouseMoveToFocusFlag = value; }
        }


        /// <summary>
        /// Key-up routing goes through CtrlCommon_OnKeyUp; key-down has no override here and
        /// reaches regions through GlobeKeyDown when that is called.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            CtrlCommon_OnKeyUp(e);
        }

        /// <summary>
        /// Intercepts WM_MOUSEWHEEL and handles it without calling base.WndProc, so the standard
        /// MouseWheel event is not raised for it. Every other message goes to the base handler, and
        /// exceptions are logged.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            try
            {
                switch (message.Msg)
                {
                    case MessageHelper.WM_MOUSEWHEEL: // 鼠标滚轮
                        int param = (int) message.LParam;
                        // x is the low 16 bits of LParam and y is the high bits, as Win32 packs
                        // screen coordinates; for example, LParam 0x012C01F4 gives x 500 and y
                        // 300.
                        int x = param & 0xFFFF;
                        int y = param >> 16;
                        int param2 = (int) message.WParam.ToInt64();
                        // The wheel delta is the signed high word of WParam: 0x00780000 gives 120,
                        // and 0xFF880000 gives -120 because the arithmetic shift keeps the sign.
                        int wheelDelta = param2 >> 16;
                        MouseEventArgs e =
                            new MouseEventArgs(MouseButtons.Middle, 0, x, y,
                                wheelDelta);
                        CtrlCommon_OnMouseWheel(e);
                        break;
                    default:
                        base.WndProc(ref message);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogMessage("数据中心：" + ex.Message + ex.StackTrace);

            }
        }

        /// <summary>
        /// Offers the wheel to the current mouse region first. If that region declines or none is
        /// set, the message is repacked in the same layout and sent synchronously to the parent,
        /// and false is returned.
        /// </summary>
        public virtual bool CtrlCommon_OnMouseWheel(MouseEventArgs e)
        {

            if (CurrentMouseControlBase != null)
            {
                if (CurrentMouseControlBase.OnMouseWheel(this, e))
                    return true;
                
            }
            #region 往上级（formBase）转
            {

                // For example, delta 120 at (500, 300) sends wParam 0x00780000 and lParam
                // 0x012C01F4.
                if (this.Parent != null)
                    MessageHelper.SendMessage(this.Parent.Handle,
                        MessageHelper.WM_MOUSEWHEEL, (e.Delta)<<16,
                        ((e.Y << 16)+ e.X));
                return false;
            }

            #endregion
        }


        /// <summary>
        /// Hook for subclasses, called when no region consumed the key-down; returning true marks
        /// the key as handled.
        /// </summary>
        public virtual bool DoCtrlCommonOnKeyDown(KeyEventArgs e)
        {
            return false;
        }
        /// <summary>
        /// Hook for subclasses, called when no focused region consumed the key-up.
        /// </summary>
        public virtual bool DoCtrlCommonOnKeyUp(KeyEventArgs e)
        {
            return false;
        }
        /// <summary>
        /// Key-down goes to the focused region only if it is active; when that region returns
        /// false, the subclass hook decides.
        /// </summary>
        public virtual bool GlobeKeyDown(KeyEventArgs e)
        {
            if (CurrentKeyDownControlBase != null && CurrentKeyDownControlBase.Active)
            {

                if (CurrentKeyDownControlBase.OnKeyDown(this, e))
                {
                    return true;
                }
            }

            return DoCtrlCommonOnKeyDown(e);
        }
        /// <summary>
        /// Unlike key-down, key-up reaches the focused region even when it is inactive.
        /// </summary>
        public virtual bool CtrlCommon_OnKeyUp(KeyEventArgs e)
        {
            if (CurrentKeyDownControlBase != null)
            {
                if (CurrentKeyDownControlBase.OnKeyUp(this,e))
                    return true;
                else
                    return DoCtrlCommonOnKeyUp(e);
            }
            else
                return DoCtrlCommonOnKeyUp(e);
        }


        #endregion
        #endregion
        /// <summary>
        /// Disposes the designer components, then the base control, then runs DoDispose for this
        /// class's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
                if (disposing && (_components != null))
                {
                    _components.Dispose();
                }
                base.Dispose(disposing);
                DoDispose();
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private IContainer _components = null;

        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        public void InitializeComponent()
        {
            _components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
        /// <summary>
        /// Free-form key/value store for callers; it is cleared and dropped on disposal.
        /// </summary>
        public Hashtable Parameters;
        /// <summary>
        /// Region that received the last mouse-down; OnMouseUp targets it when no LockContainer is
        /// set.
        /// </summary>
        public ChartBase MouseDownControlBase;

    }

    /// <summary>
    /// Win32 message and virtual-key constants, plus static helpers for SendMessage and modal
    /// dialogs.
    /// </summary>
    public class MessageHelper
    {
        public const int WM_KEYDOWN = 0x100;
        public const int WM_KEYUP = 0x101;
        public const int WM_SYSTEMKEYDOWN = 0x104;
        public const int VK_LEFT = 37;
        public const int VK_UP = 38;
        public const int VK_RIGHT = 39;
        public const int VK_DOWN = 40;
        public const int VK_TAB = 9;
        public const int WM_MOUSEWHEEL = 0x020a;
        public const int WM_MOUSEMOVE = 0x0200;
        public const int VK_PRIOR = 33;
        public const int VK_NEXT = 34;
        public const int WM_LBUTTONDOWN = 0x0201;



        /// <summary>
        /// P/Invoke to user32 SendMessage, which blocks until the target window procedure returns.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage", SetLastError = true)]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);


        /// <summary>
        /// Shows a modal message box with an OK button and returns its result.
        /// </summary>
        public static DialogResult MessageShow(String cation, String message)
        {
            CalveTor.UI.Controls.MessageBoxEx Tb = new CalveTor.UI.Controls.MessageBoxEx(
                message, CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);
           
            return Tb.ShowDialog();
        }

        /// <summary>
        /// Same as above, with the dialog owned by the given control.
        /// </summary>
        public static DialogResult MessageShow(String cation, String message, Control control)
        {
            CalveTor.UI.Controls.MessageBoxEx Tb = new CalveTor.UI.Controls.MessageBoxEx(
                message, CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);
            return Tb.ShowDialog(control);
        }

        /// <summary>
        /// OK and SaveBlock get their own button sets; any other ButtonType falls through to OK and
        /// Cancel.
        /// </summary>
        public static DialogResult MessageShow(String caption, String Message,
            CalveTor.UI.Controls.ButtonControlExChart.ButtonType button)
        {
            switch (button)
            {
                case CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK:
                    CalveTor.UI.Controls.MessageBoxEx Tb = new CalveTor.UI.Controls.MessageBoxEx(
                        Message, CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OK);

                    return Tb.ShowDialog();

                case CalveTor.UI.Controls.ButtonControlExChart.ButtonType.SaveBlock:
                    CalveTor.UI.Controls.MessageBoxEx Tb2 = new CalveTor.UI.Controls.MessageBoxEx(
                        Message, CalveTor.UI.Controls.ButtonControlExChart.ButtonType.SaveBlock);
                    return Tb2.ShowDialog();
            }
            CalveTor.UI.Controls.MessageBoxEx Tb3 = new CalveTor.UI.Controls.MessageBoxEx(
                Message, CalveTor.UI.Controls.ButtonControlExChart.ButtonType.OKANDCANCEL);
            return Tb3.ShowDialog();
        }
        /// <summary>
        /// Shows the indicator description dialog modally on the calling thread.
        /// </summary>
        static void ShowDes(string categoryName,string indicatorDesc)
        {
            CalveTor.UI.Module.Analysis.CenterControl.IndicatorDescHelper IndicDesHelp = new CalveTor.UI.Module.Analysis.CenterControl.IndicatorDescHelper();
            IndicDesHelp.SetText(categoryName, indicatorDesc);
            IndicDesHelp.ShowDialog();
 


        }
        /// <summary>
        /// Runs the description dialog on the control's UI thread and waits for it to close; a null
        /// control shows nothing.
        /// </summary>
        public static void ShowDes(string categoryName, string indicatorDesc, Control control)
        {
            
            if(control!=null)control.Invoke(new ShowDesHandler(ShowDes), categoryName, indicatorDesc);
            
        }
        delegate void ShowDesHandler(string categoryName, string indicatorDesc);

    }
}
