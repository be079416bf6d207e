using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

namespace CalveTor.UI.Base
{
    /// <summary>
    /// Windowless drawn area hosted by a control (usually a CtrlCommon). Its rectangle is in the
    /// host's client coordinates, and so are those of its child charts, which it draws, clips to
    /// itself, hit-tests and disposes. Repaints go through the host's paint queue.
    /// </summary>
    public class ChartBase
    {
        private static int _lastChartId;

        private Rectangle _clientRectangle;
        private bool _visible = true;
        private bool _enable = true;

        /// <summary>
        /// Background as last drawn, kept while IsSaveImg is set.
        /// </summary>
        private Bitmap _bkImage;

        /// <summary>
        /// Child the mouse is over, child that took the last mouse down.
        /// </summary>
        private ChartBase _mouseChart;
        private ChartBase _mouseDownChart;

        /// <summary>
        /// True while the mouse is inside this chart; cleared when it leaves.
        /// </summary>
        public bool mouseInFlag;

        public ChartBase()
        {
            ChartID = (uint)Interlocked.Increment(ref _lastChartId);
            Charts = new ChartList<ChartBase>(0) { Owner = this };
        }

        #region 属性

        /// <summary>
        /// Unique per chart; the paint queue and the data requests tell charts apart by it.
        /// </summary>
        public uint ChartID { get; private set; }

        private Control _parentControl;

        /// <summary>
        /// Host control; a chart given none draws, repaints and opens its menus on the host of
        /// the chart whose Charts it was added to.
        /// </summary>
        public Control ParentControl
        {
            get { return _parentControl ?? (ParentChartBase != null ? ParentChartBase.ParentControl : null); }
            set { _parentControl = value; }
        }

        public ChartBase ParentChartBase { get; set; }

        public ChartList<ChartBase> Charts { get; private set; }

        /// <summary>
        /// Visible area of the scrolling parent; drawing is clipped to it when it is set.
        /// </summary>
        public Rectangle ParentScrollRect { get; set; }

        public Rectangle ClientRectangle
        {
            get { return _clientRectangle; }
            set
            {
                if (_clientRectangle == value)
                    return;
                _clientRectangle = value;
                OnSizeChanged(EventArgs.Empty);
            }
        }

        public int Left
        {
            get { return _clientRectangle.Left; }
        }

        public int Top
        {
            get { return _clientRectangle.Top; }
        }

        public int Right
        {
            get { return _clientRectangle.Right; }
        }

        public int Bottom
        {
            get { return _clientRectangle.Bottom; }
        }

        public int Width
        {
            get { return _clientRectangle.Width; }
            set { ClientRectangle = new Rectangle(_clientRectangle.Left, _clientRectangle.Top, value, _clientRectangle.Height); }
        }

        public int Height
        {
            get { return _clientRectangle.Height; }
            set { ClientRectangle = new Rectangle(_clientRectangle.Left, _clientRectangle.Top, _clientRectangle.Width, value); }
        }

        public Point Location
        {
            get { return _clientRectangle.Location; }
            set { ClientRectangle = new Rectangle(value, _clientRectangle.Size); }
        }

        public Size Size
        {
            get { return _clientRectangle.Size; }
            set { ClientRectangle = new Rectangle(_clientRectangle.Location, value); }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                    return;
                _visible = value;
                if (VisibleChanged != null)
                    VisibleChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Whether the host draws the chart: a hidden chart is not drawn.
        /// </summary>
        public bool Active
        {
            get { return _visible; }
        }

        /// <summary>
        /// A disabled child gets no mouse input from its parent.
        /// </summary>
        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        /// <summary>
        /// While set, the background is drawn once into an image and foreground-only repaints
        /// (a drag, a moving marker) draw that image instead of drawing the background again.
        /// </summary>
        public bool IsSaveImg { get; set; }

        /// <summary>
        /// Fill under a chart that stands on its host, and of the saved background image, before
        /// the background is drawn on it; the host's back colour when not set.
        /// </summary>
        public Brush BaseChartBackgroundBrush { get; set; }

        protected static Keys ModifierKeys
        {
            get { return Control.ModifierKeys; }
        }

        public event EventHandler VisibleChanged;

        /// <summary>
        /// Raised for each key the focused chart receives.
        /// </summary>
        public event KeyEventHandler KeyDown;

        #endregion 属性

        #region 绘制

        /// <summary>
        /// Draws the background of this chart, then each visible child (background and
        /// foreground) clipped to this chart. With IsSaveImg set this goes through the saved
        /// background image.
        /// </summary>
        public void ChartDrawBk(Graphics graphics)
        {
            if (IsSaveImg && Width > 0 && Height > 0)
            {
                SaveBackgroundImage();
                graphics.DrawImage(_bkImage, Left, Top);
                return;
            }
            ReleaseBackgroundImage();
            DrawBackgroundAndCharts(graphics);
        }

        /// <summary>
        /// Draws the saved background image under a foreground-only repaint, or the background
        /// itself when none is saved.
        /// </summary>
        public void DrawBKImage(Graphics graphics)
        {
            if (IsSaveImg && _bkImage != null && _bkImage.Width == Width && _bkImage.Height == Height)
                graphics.DrawImage(_bkImage, Left, Top);
            else
                ChartDrawBk(graphics);
        }

        private void SaveBackgroundImage()
        {
            ReleaseBackgroundImage();
            _bkImage = new Bitmap(Width, Height);
            using (Graphics g = Graphics.FromImage(_bkImage))
            {
                if (BaseChartBackgroundBrush != null)
                    g.FillRectangle(BaseChartBackgroundBrush, 0, 0, Width, Height);
                else
                    g.Clear(ParentControl != null ? ParentControl.BackColor : Color.White);
                g.TranslateTransform(-Left, -Top);
                g.SetClip(ClientRectangle);
                DrawBackgroundAndCharts(g);
            }
        }

        private void ReleaseBackgroundImage()
        {
            if (_bkImage != null)
            {
                _bkImage.Dispose();
                _bkImage = null;
            }
        }

        private void DrawBackgroundAndCharts(Graphics graphics)
        {
            GraphicsState state = graphics.Save();
            try
            {
                if (ParentScrollRect.Width > 0 && ParentScrollRect.Height > 0)
                    graphics.IntersectClip(ParentScrollRect);
                DrawBackground(graphics);
            }
            finally
            {
                graphics.Restore(state);
            }
            for (int i = 0; i < Charts.Count; i++)
            {
                ChartBase chart = Charts[i];
                if (chart == null || !chart.Active || chart.Width <= 0 || chart.Height <= 0)
                    continue;
                GraphicsState childState = graphics.Save();
                try
                {
                    // One pixel more than the rectangle, for borders drawn on Right and Bottom.
                    graphics.IntersectClip(new Rectangle(Left, Top, Width + 1, Height + 1));
                    chart.ChartDrawBk(graphics);
                    chart.DrawForeground(graphics);
                }
                finally
                {
                    graphics.Restore(childState);
                }
            }
        }

        /// <summary>
        /// A chart that stands on its host, not on another chart, first fills its rectangle with
        /// BaseChartBackgroundBrush, or the host's back colour when none is set, as a control paints
        /// its background; the host's buffer is not cleared between paints.
        /// </summary>
        public virtual void DrawBackground(Graphics graphics)
        {
            if (ParentChartBase != null || ParentControl == null)
                return;
            if (BaseChartBackgroundBrush != null)
                graphics.FillRectangle(BaseChartBackgroundBrush, ClientRectangle);
            else
                using (Brush brush = new SolidBrush(ParentControl.BackColor))
                    graphics.FillRectangle(brush, ClientRectangle);
        }

        public virtual void DrawForeground(Graphics graphics)
        {
        }

        /// <summary>
        /// Queues a repaint of the chart through the host; a host that is not a CtrlCommon
        /// repaints the chart's rectangle.
        /// </summary>
        public void InvalidateRegion(ChartBase chart)
        {
            if (chart == null)
                return;
            CtrlCommon host = ParentControl as CtrlCommon;
            if (host != null)
                host.InvalidateRegion(chart);
            else if (ParentControl != null && !ParentControl.IsDisposed)
                ParentControl.Invalidate(chart.ClientRectangle);
        }

        public void InvalidateAll()
        {
            CtrlCommon host = ParentControl as CtrlCommon;
            if (host != null)
                host.InvalidateAll();
            else if (ParentControl != null && !ParentControl.IsDisposed)
                ParentControl.Invalidate();
        }

        public void InvalidateForeground(ChartBase chart)
        {
            CtrlCommon host = ParentControl as CtrlCommon;
            if (host != null && chart != null)
                host.InvalidateForeground(chart);
            else
                InvalidateRegion(chart);
        }

        protected virtual void OnSizeChanged(EventArgs e)
        {
        }

        #endregion 绘制

        #region 焦点与键盘

        /// <summary>
        /// Makes the chart the one that receives the host's key input.
        /// </summary>
        public void SetFocuse(ChartBase chart)
        {
            CtrlCommon host = ParentControl as CtrlCommon;
            if (host != null && host.CurrentKeyDownControlBase != chart)
                host.CurrentKeyDownControlBase = chart;
        }

        public virtual void OnFocused()
        {
        }

        public virtual void OnLostFocused()
        {
        }

        /// <summary>
        /// Returns true when the key was handled.
        /// </summary>
        public virtual bool OnKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyDown != null)
                KeyDown(this, e);
            return e.Handled;
        }

        public virtual bool OnKeyUp(object sender, KeyEventArgs e)
        {
            return false;
        }

        #endregion 焦点与键盘

        #region 鼠标

        /// <summary>
        /// Topmost visible child under the point: the one drawn last.
        /// </summary>
        private ChartBase GetChartAt(Point point)
        {
            for (int i = Charts.Count - 1; i >= 0; i--)
            {
                ChartBase chart = Charts[i];
                if (chart != null && chart.Visible && chart.Enable && chart.ClientRectangle.Contains(point))
                    return chart;
            }
            return null;
        }

        /// <summary>
        /// The host's entry for a press: the chart takes the key focus, then handles the press.
        /// </summary>
        public void ChartMouseDown(object sender, MouseEventArgs e)
        {
            SetFocuse(this);
            OnMouseDown(sender, e);
        }

        public void ChartMouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(sender, e);
        }

        public void ChartMouseDoubleClick(object sender, MouseEventArgs e)
        {
            OnMouseDoubleClick(sender, e);
        }

        public virtual void OnMouseDown(object sender, MouseEventArgs e)
        {
            _mouseDownChart = GetChartAt(e.Location);
            if (_mouseDownChart != null)
                _mouseDownChart.ChartMouseDown(sender, e);
        }

        /// <summary>
        /// The release goes to the child that took the press, wherever the mouse is now.
        /// </summary>
        public virtual void OnMouseUp(object sender, MouseEventArgs e)
        {
            ChartBase chart = _mouseDownChart;
            _mouseDownChart = null;
            if (chart != null)
                chart.OnMouseUp(sender, e);
        }

        public virtual void OnMouseClick(object sender, MouseEventArgs e)
        {
            ChartBase chart = GetChartAt(e.Location);
            if (chart != null)
                chart.ChartMouseClick(sender, e);
        }

        public virtual void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            ChartBase chart = GetChartAt(e.Location);
            if (chart != null)
                chart.ChartMouseDoubleClick(sender, e);
        }

        /// <summary>
        /// The first move inside the chart raises OnMouseEnter; moving from one child to another
        /// gives the old one OnMouseLeave before the new one gets the move.
        /// </summary>
        public virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!mouseInFlag)
            {
                mouseInFlag = true;
                OnMouseEnter(e);
            }
            ChartBase chart = GetChartAt(e.Location);
            if (_mouseChart != null && _mouseChart != chart)
            {
                ChartBase old = _mouseChart;
                _mouseChart = null;
                old.OnMouseLeave(e);
                old.mouseInFlag = false;
            }
            if (chart != null)
            {
                _mouseChart = chart;
                chart.OnMouseMove(sender, e);
            }
        }

        public virtual void OnMouseEnter(MouseEventArgs e)
        {
        }

        public virtual void OnMouseLeave(MouseEventArgs e)
        {
            if (_mouseChart != null)
            {
                ChartBase old = _mouseChart;
                _mouseChart = null;
                old.OnMouseLeave(e);
                old.mouseInFlag = false;
            }
            mouseInFlag = false;
        }

        public virtual void OnMouseHover(object sender, MouseEventArgs e)
        {
            ChartBase chart = GetChartAt(e.Location);
            if (chart != null)
                chart.OnMouseHover(sender, e);
        }

        /// <summary>
        /// The wheel goes to the child the mouse is over; returns true when it was handled.
        /// </summary>
        public virtual bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (_mouseChart != null && _mouseChart.Visible)
                return _mouseChart.OnMouseWheel(sender, e);
            return false;
        }

        #endregion 鼠标

        /// <summary>
        /// Disposes the child charts and drops the event handlers.
        /// </summary>
        public virtual void Dispose()
        {
            if (Charts != null)
            {
                for (int i = 0; i < Charts.Count; i++)
                {
                    if (Charts[i] != null)
                        Charts[i].Dispose();
                }
                Charts.Clear();
            }
            ReleaseBackgroundImage();
            _mouseChart = null;
            _mouseDownChart = null;
            VisibleChanged = null;
            KeyDown = null;
        }
    }
}
