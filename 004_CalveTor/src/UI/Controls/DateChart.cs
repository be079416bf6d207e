/*
 * Draws an editable date or time field onto a host control, split into up to three segments: year,
 * month and day, or hour, minute and second in the time modes. The user selects a segment with the
 * mouse or arrow keys and changes it with Up/Down, the arrow buttons, typed digits or a calendar
 * popup. Committed text lives in the year, month and day strings, and typed digits collect in the
 * yyyy, mm and dd buffers until ClearKeys folds them into Value. Segment rectangles come from
 * OnSizeChanged, but the arrow and calendar rectangles are only set while painting. UpdateDateTime
 * reports changes through ValueChanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// Selection is held in isYearDown, isMonthDown and isDayDown. Drawing highlights every flag
    /// that is set. Typing and stepping act on the first set flag, checked in year, month, day
    /// order.
    /// </summary>
    public class DateChart : ChartBase
    {
        #region [====变量定义====]
        private delegate void IniDelegate(); //初始化
        /// <summary>
        /// Raised by UpdateDateTime with the Value parsed at that moment.
        /// </summary>
        public delegate void ValueChangedHander(DateTime dateTime);//value改变事件
        /// <summary>
        /// value改变事件
        /// </summary>
        public event ValueChangedHander ValueChanged;

        /// <summary>
        /// Committed segment text, which the Value getter parses back with int.Parse. In TimeMin
        /// and TimeMinSecond these three fields hold hour, minute and second. The Value setter pads
        /// month and day to two digits, but year is left unpadded in time modes, so 9 o'clock is
        /// stored as "9".
        /// </summary>
        private string year = "";
        private string month = "";
        private string day = "";
        /// <summary>
        /// Created in Ini and shown by OnMouseDown when the calendar image is clicked in DateTime
        /// mode.
        /// </summary>
        private CalendarDrop monthCalendarDrop;

        /// <summary>
        /// OnSizeChanged lays out yearRect, monthRect, dayRect, lineRect and lineRect1.
        /// DrawBackground recomputes imageRect, upRect and downRect on every paint, so hit tests
        /// against those three stay empty until the first paint.
        /// </summary>
        private Rectangle yearRect = new Rectangle();
        private Rectangle monthRect = new Rectangle();
        private Rectangle dayRect = new Rectangle();
        private Rectangle imageRect = new Rectangle();
        private Rectangle upRect;
        private Rectangle downRect;
        private Rectangle lineRect = new Rectangle();
        private Rectangle lineRect1 = new Rectangle();
        /// <summary>
        /// Separator drawn between segments. The TimeType setter sets it to "-" for date modes and
        /// ":" otherwise. The constructor assigns dateTimeType directly, which leaves it at "-".
        /// </summary>
        private string strSplit = "-";

        /// <summary>
        /// The Action flags record which arrow half was pressed; OnMouseUp consumes them to step
        /// the value. The Hover flags only change the arrow's shade.
        /// </summary>
        private bool isUpAction = false;
        private bool isUpHover = false;
        private bool isDownAction = false;
        private bool isDownHover = false;

        /// <summary>
        /// Pending typed digits per segment. While a buffer is non-empty it is drawn in place of
        /// the committed text. ClearKeys commits the buffers and always empties them.
        /// </summary>
        private string yyyy = "";
        private string mm = "";
        private string dd = "";

        private bool isYearDown = false;
        private bool isMonthDown = false;
        private bool isDayDown = false;

        private DateTimeType dateTimeType = DateTimeType.DateTime;
        #endregion
        #region [=====属性=====]
        /// <summary>
        /// 时间值
        /// </summary>
        public DateTime Value
        {
            // In DateTime mode, year "2024", month "02" and day "29" give 29 Feb 2024. The time
            // modes combine today's date with the stored hour, minute and second, and TimeMin
            // forces seconds to 0. Year mode uses 1 January and YearMonth uses day 1. int.Parse
            // throws if a needed string is empty or not numeric.
            get
            {
                switch (dateTimeType)
                {
                    case DateTimeType.DateTime:
                        return new DateTime(int.Parse(year), int.Parse(month), int.Parse(day));
                    case DateTimeType.TimeMinSecond:
                        return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(year), int.Parse(month), int.Parse(day));
                    case DateTimeType.TimeMin:
                        return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(year), int.Parse(month), 0);
                    case DateTimeType.Year:
                        return new DateTime(int.Parse(year), 1, 1);
                    case DateTimeType.YearMonth:
                        return new DateTime(int.Parse(year), int.Parse(month), 1);
                    default:
                        return new DateTime(int.Parse(year), int.Parse(month), int.Parse(day));
                }
            }
            // Only formats the parts into strings and does not raise ValueChanged; callers follow
            // it with UpdateDateTime. For example, 09:05:07 in TimeMinSecond gives year "9", month
            // "05" and day "07". TimeMin leaves day untouched. The default branch covers DateTime,
            // Year and YearMonth and stores all three date parts.
            set
            {
                switch (dateTimeType)
                {
                    case DateTimeType.TimeMinSecond:
                        year = value.Hour.ToString();
                        month = value.Minute < 10 ? "0" + value.Minute.ToString() : value.Minute.ToString();
                        day = value.Second < 10 ? "0" + value.Second.ToString() : value.Second.ToString();
                        break;
                    case DateTimeType.TimeMin:
                        year = value.Hour.ToString();
                        month = value.Minute < 10 ? "0" + value.Minute.ToString() : value.Minute.ToString();
                        break;
                    default:
                        year = value.Year.ToString();
                        month = value.Month < 10 ? "0" + value.Month.ToString() : value.Month.ToString();
                        day = value.Day < 10 ? "0" + value.Day.ToString() : value.Day.ToString();
                        break;
                }
                InvalidateRegion(this);

            }
        }
        /// <summary>
        /// Set to true when the popup opens and cleared by both popup handlers.
        /// </summary>
        public bool IsCalendarShowing { get; set; }
        /// <summary>
        /// 时间类型
        /// </summary>
        public DateTimeType TimeType
        {
            get
            {
                return dateTimeType;
            }
            // Changes how the three strings are read and which separator is drawn, but leaves the
            // stored strings as they are. The segment rectangles depend on the mode and are
            // recomputed only in OnSizeChanged, so the layout follows a new mode after the next
            // size change.
            set
            {
                dateTimeType = value;
                switch (value)
                {
                    case DateTimeType.Year:
                    case DateTimeType.YearMonth:
                    case DateTimeType.DateTime:
                        strSplit = "-";
                        break;
                    default:
                        strSplit = ":";
                        break;
                }
                InvalidateRegion(this);
            }
        }
        /// <summary>
        /// 是否绘制边框
        /// </summary>
        public bool IsDrawBorder { get; set; }
        /// <summary>
        /// 边框颜色
        /// </summary>
        public Pen BorderPen { get; set; }
        /// <summary>
        /// 是否圆角矩形
        /// </summary>
        public bool IsRadiusRect { get; set; }
        /// <summary>
        /// Used as the width and height of each corner arc's bounding box in DrawRoundRect.
        /// </summary>
        int _radius;
        /// <summary>
        /// 圆角大小
        /// </summary>
        public int Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                _radius = value;
            }
        }
        #endregion
        #region [=====方法=====]
        /// <summary>
        /// 1.构造
        /// </summary>
        /// <param name="pControl">父控件，为了弹出日历</param>
        public DateChart(Control pControl)
            : base()
        {
            // ParentControl hosts the calendar popup and receives the cursor changes made in
            // OnMouseMove.
            ParentControl = pControl;
            this.dateTimeType = DateTimeType.DateTime;
            DateTime d = DateTime.Now;
            // Starts at today's date. The format strings give the same zero-padded form that the
            // Value setter produces.
            year = d.ToString("yyyy");
            month = d.ToString("MM");
            day = d.ToString("dd");
            this.IsDrawBorder = true;
            // IsRadiusRect keeps its default of false, so the border is square unless a caller
            // enables it.
            this.BorderPen = PenManager.Pen_171_171_171;
            this.Radius = 5;
            upRect = new Rectangle();
            downRect = new Rectangle();
            Ini();
        }
        #region [--Init--]
        /// <summary>
        /// Wires the popup's selection and closing events and the shared outer mouse-down event,
        /// which Dispose unhooks in the same order. Exceptions are logged instead of thrown, so
        /// construction still finishes.
        /// </summary>
        private void Ini()
        {
            try
            {
                monthCalendarDrop = new CalendarDrop();
                monthCalendarDrop.MonthCalendarSelected += monthCalendarDrop_MonthCalendarSelected;
                monthCalendarDrop.CalendarDropClosing += new ToolStripDropDownClosingEventHandler(monthCalendarDrop_CalendarDropClosing);
                CtrlCommon.OuterMouseDown += new CtrlCommon.OuterMouseDownHandler(CtrlCommon_OuterMouseDown);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region [--DataEvent--]
        /// <summary>
        /// 外部鼠标事件-清除状态
        /// </summary>
        /// <param name="e"></param>
        void CtrlCommon_OuterMouseDown(MouseEventArgs e)
        {
            // A press elsewhere while a segment is selected drops the selection and commits
            // pending digits. ValueChanged is raised only when ClearKeys actually committed
            // something; the control is repainted either way.
            if (!ClientRectangle.Contains(e.Location))
            {
                if (isMonthDown || isYearDown || isDayDown)
                {
                    ResetMouseDownStatus();
                    if (ClearKeys())
                    {
                        UpdateDateTime();
                    }
                    InvalidateRegion(this);
                }
            }
        }
        /// <summary>
        /// 清除状态
        /// </summary>
        private void ResetMouseDownStatus()
        {
            isYearDown = false;
            isMonthDown = false;
            isDayDown = false;
        }
        /// <summary>
        /// Value发生改变
        /// </summary>
        private void UpdateDateTime()
        {
            // Reads Value here, so the stored strings are parsed at the moment listeners are
            // notified.
            if (ValueChanged != null)
                ValueChanged(this.Value);
        }
        #endregion
        #region [--Draw--]
        /// <summary>
        /// Gives white text on the blue fill that marks a selected segment, and dark text
        /// otherwise.
        /// </summary>
        private SolidBrush GetFontBrush(bool isWrite)
        {
            if (isWrite)
            {
                return BrushManager.Brush_255_255_255;
            }
            else
                return BrushManager.Brush_56_56_56;
        }
        /// <summary>
        /// Fills the control white, draws the optional border, then draws the segments, separators
        /// and extras for the current mode.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            graphics.SmoothingMode = SmoothingMode.HighQuality;

            graphics.FillRectangle(BrushManager.Brush_255_255_255, ClientRectangle);
            if (this.IsDrawBorder)
            {
                // When Radius is 0, DrawRoundRect leaves the path empty. When IsRadiusRect is
                // false the path is built but the plain rectangle is drawn instead.
                GraphicsPath graphicsPath = new GraphicsPath();
                DrawRoundRect(graphicsPath);
                if (this.IsRadiusRect && graphicsPath != null)
                {
                    graphics.DrawPath(this.BorderPen, graphicsPath);
                }
                else
                {
                    graphics.DrawRectangle(this.BorderPen, ClientRectangle);
                }
            }
            // Pending digits replace the committed text while typing. For example, typing "20"
            // into the year shows "20" until the buffer is committed or discarded.
            string year = string.IsNullOrEmpty(yyyy) ? this.year : yyyy;
            string month = string.IsNullOrEmpty(mm) ? this.month : mm;
            string day = string.IsNullOrEmpty(dd) ? this.day : dd;
            switch (dateTimeType)
            {
                case DateTimeType.DateTime:
                    //年月日
                    if (isYearDown)
                        graphics.FillRectangle(BrushManager.Brush_0_120_215, this.yearRect);
                    if (isMonthDown)
                        graphics.FillRectangle(BrushManager.Brush_0_120_215, this.monthRect);
                    if (isDayDown)
                        graphics.FillRectangle(BrushManager.Brush_0_120_215, this.dayRect);
                    graphics.DrawString(year, FontHelper.GetCurrentFont(), GetFontBrush(isYearDown), this.yearRect, StringFormatManager.StringFormat_VCenter_HLeft);
                    graphics.DrawString(strSplit, FontHelper.GetCurrentFont(), BrushManager.Brush_56_56_56, lineRect, StringFormatManager.StringFormat_VCenter_HCenter);
                    graphics.DrawString(month, FontHelper.GetCurrentFont(), GetFontBrush(isMonthDown), this.monthRect, StringFormatManager.StringFormat_VCenter_HCenter);
                    graphics.DrawString(strSplit, FontHelper.GetCurrentFont(), BrushManager.Brush_56_56_56, lineRect1, StringFormatManager.StringFormat_VCenter_HCenter);
                    graphics.DrawString(day, FontHelper.GetCurrentFont(), GetFontBrush(isDayDown), this.dayRect, StringFormatManager.StringFormat_VCenter_HCenter);
                    //日历
                    int t1 = DPIHelper.Instance.GetDPIValue( ImageIconManager.Calendar_Image.Width);
                    int t2 = DPIHelper.Instance.GetDPIValue(ImageIconManager.Calendar_Image.Height);
                    this.imageRect = new Rectangle(Right - DPIHelper.Instance.GetDPIValue(3) - t1, Top + Height / 2 - t2 / 2, t1, t2);
                    graphics.DrawImage(ImageIconManager.Calendar_Image, imageRect);
                    break;
                case DateTimeType.Year:
                    //年
                    if (isYearDown)
                        graphics.FillRectangle(BrushManager.Brush_0_120_215, this.yearRect);
                    graphics.DrawString(year, FontHelper.GetCurrentFont(), GetFontBrush(isYearDown), this.yearRect, StringFormatManager.StringFormat_VCenter_HLeft);
                    //升降框
                    int t4 = DPIHelper.Instance.GetDPIValue(18);
                    upRect = new Rectangle(Right - DPIHelper.Instance.GetDPIValue(20), Top-2, t4, t4);
                    downRect = new Rectangle(upRect.Left, Bottom - upRect.Height + 3, upRect.Width, upRect.Height);
                    DrawUp(graphics);
                    DrawDown(graphics);
                    break;
                case DateTimeType.YearMonth:
                    //年月
                    if (isYearDown)
                        graphics.FillRectangle(BrushManager.Brush_0_120_215, this.yearRect);
                    if (isMonthDown)
                        graphics.FillRectangle(BrushManager.Brush_0_120_215, this.monthRect);
                    graphics.DrawString(year, FontHelper.GetCurrentFont(), GetFontBrush(isYearDown), this.yearRect, StringFormatManager.StringFormat_VCenter_HLeft);
                    graphics.DrawString(strSplit, FontHelper.GetCurrentFont(), BrushManager.Brush_56_56_56, lineRect, StringFormatManager.StringFormat_VCenter_HCenter);
                    graphics.DrawString(month, FontHelper.GetCurrentFont(), GetFontBrush(isMonthDown), this.monthRect, StringFormatManager.StringFormat_VCenter_HCenter);
                    //升降框
                    int t7 = DPIHelper.Instance.GetDPIValue(18);
                    upRect = new Rectangle(Right - DPIHelper.Instance.GetDPIValue(20), Top - 2, t7, t7);
                    downRect = new Rectangle(upRect.Left, Bottom - upRect.Height + 3, upRect.Width, upRect.Height);
                    DrawUp(graphics);
                    DrawDown(graphics);
                    break;
                // Neither time mode draws arrows or a calendar icon, so only keys and typing
                // change their value.
                case DateTimeType.TimeMin:
                    //小时分钟
                    if (isYearDown)
                        graphics.FillRectangle(BrushManager.Brush_0_120_215, this.yearRect);
                    if (isMonthDown)
                        graphics.FillRectangle(BrushManager.Brush_0_120_215, this.monthRect);
                    graphics.DrawString(year, FontHelper.GetCurrentFont(), GetFontBrush(isYearDown), this.yearRect, StringFormatManager.StringFormat_VCenter_HLeft);
                    graphics.DrawString(strSplit, FontHelper.GetCurrentFont(), BrushManager.Brush_56_56_56, lineRect, StringFormatManager.StringFormat_VCenter_HCenter);
                    graphics.DrawString(month, FontHelper.GetCurrentFont(), GetFontBrush(isMonthDown), this.monthRect, StringFormatManager.StringFormat_VCenter_HCenter);
                    break;
                case DateTimeType.TimeMinSecond:
                    //小时分钟
                    if (isYearDown)
                        graphics.FillRectangle(BrushManager.Brush_0_120_215, this.yearRect);
                    if (isMonthDown)
                        graphics.FillRectangle(BrushManager.Brush_0_120_215, this.monthRect);
                    if (isDayDown)
                        graphics.FillRectangle(BrushManager.Brush_0_120_215, this.dayRect);
                    graphics.DrawString(year, FontHelper.GetCurrentFont(), GetFontBrush(isYearDown), this.yearRect, StringFormatManager.StringFormat_VCenter_HLeft);
                    graphics.DrawString(strSplit, FontHelper.GetCurrentFont(), BrushManager.Brush_56_56_56, lineRect, StringFormatManager.StringFormat_VCenter_HCenter);
                    graphics.DrawString(month, FontHelper.GetCurrentFont(), GetFontBrush(isMonthDown), this.monthRect, StringFormatManager.StringFormat_VCenter_HCenter);
                    graphics.DrawString(strSplit, FontHelper.GetCurrentFont(), BrushManager.Brush_56_56_56, lineRect1, StringFormatManager.StringFormat_VCenter_HCenter);
                    graphics.DrawString(day, FontHelper.GetCurrentFont(), GetFontBrush(isDayDown), this.dayRect, StringFormatManager.StringFormat_VCenter_HCenter);
                    break;

            }

        }

        /// <summary>
        /// Traces the border from the top-left corner: top edge, right edge, bottom edge, left
        /// edge, with an arc at each corner. The bottom uses Bottom - 1 to keep the lower edge
        /// inside the bounds.
        /// </summary>
        void DrawRoundRect(GraphicsPath graphicsPath)
        {
            if (this.Radius == 0)
                return;
            graphicsPath.AddArc(Left, Top, this.Radius, this.Radius, 180, 90);
            graphicsPath.AddLine(this.Left + this.Radius, Top, this.Right - this.Radius, Top);
            graphicsPath.AddArc(Right - this.Radius, Top, this.Radius, this.Radius, 270, 90);
            graphicsPath.AddLine(Right, Top + this.Radius, Right, Bottom - this.Radius - 1);
            graphicsPath.AddArc(Right - this.Radius, Bottom - this.Radius - 1, this.Radius, this.Radius, 0, 90);
            graphicsPath.AddLine(Right - this.Radius, Bottom - 1, this.Left + this.Radius, Bottom - 1);
            graphicsPath.AddArc(this.Left, Bottom - this.Radius - 1, this.Radius, this.Radius, 90, 90);
            graphicsPath.AddLine(Left, Bottom - this.Radius - 1, Left, Top + this.Radius);
            graphicsPath.CloseAllFigures();
        }
        /// <summary>
        /// 升箭头
        /// </summary>
        /// <param name="g"></param>
        void DrawUp(Graphics g)
        {
            // With an 18x18 upRect at (180, -2), the centre x is 189. The 10-unit base sits at y 9
            // and the apex at y 3, giving (184,9), (194,9) and (189,3). The hover shade is
            // lighter; the pressed and idle shades are the same.
            if (upRect.Width == 0 || upRect.Height == 0) return;
            PointF[] p = new PointF[3];
            p[0].X = upRect.Left + upRect.Width / 2f - 5f;
            p[0].Y = upRect.Bottom - upRect.Width / 2f + 2f;
            p[1].X = upRect.Right - upRect.Width / 2f + 5f;
            p[1].Y = upRect.Bottom - upRect.Width / 2f + 2f;
            p[2].X = upRect.Left + upRect.Width / 2f;
            p[2].Y = upRect.Top + upRect.Width / 2f - 4f;
            if (isUpAction)
            {
                g.FillPolygon(BrushManager.Brush_101_101_101, p);
            }
            else
            {
                if (isUpHover)
                {
                    g.FillPolygon(BrushManager.Brush_138_138_138, p);
                }
                else
                {
                    g.FillPolygon(BrushManager.Brush_101_101_101, p);
                }
            }
        }
        /// <summary>
        /// 降箭头
        /// </summary>
        /// <param name="g"></param>
        void DrawDown(Graphics g)
        {
            // With downRect at (180, 9, 18, 18), the base runs from x 185 to 194 at y 16 and the
            // point is at (189, 21).
            if (downRect.Width == 0 || downRect.Height == 0) return;
            PointF[] p = new PointF[3];
            p[0].X = downRect.Left + downRect.Width / 2f - 4f;
            p[0].Y = downRect.Top + downRect.Width / 2f - 2f;
            p[1].X = downRect.Right - downRect.Width / 2f + 5f;
            p[1].Y = downRect.Top + downRect.Width / 2f - 2f;
            p[2].X = downRect.Right - downRect.Width / 2f;
            p[2].Y = downRect.Bottom - downRect.Width / 2f + 3f;
            if (isDownAction)
            {
                g.FillPolygon(BrushManager.Brush_101_101_101, p);
            }
            else
            {
                if (isDownHover)
                {
                    g.FillPolygon(BrushManager.Brush_138_138_138, p);
                }
                else
                {
                    g.FillPolygon(BrushManager.Brush_101_101_101, p);
                }
            }
        }
        #endregion
        #region [--Event--]
        /// <summary>
        /// 获得焦点
        /// </summary>
        public override void OnFocused()
        {
            // Selects the year when nothing is selected, so that keys typed right after focusing
            // have a target segment.
            base.OnFocused();
            if (!isYearDown && !isMonthDown && !isDayDown)
                isYearDown = true;
            InvalidateRegion(this);
        }
        /// <summary>
        /// 点击方向键
        /// </summary>
        /// <param name="right"></param>
        void KeyDownSwitch(bool right)
        {
            ClearKeys();
            if (right)
            {
                switch (dateTimeType)
                {
                    case DateTimeType.DateTime:
                        if (isYearDown)
                        {
                            isMonthDown = true;
                            isYearDown = false;
                        }
                        else if (isMonthDown)
                        {
                            isMonthDown = false;
                            isDayDown = true;
                        }
                        else
                        {
                            isDayDown = false;
                            isYearDown = true;
                        }
                        break;
                    case DateTimeType.Year:
                        isYearDown = true;
                        break;
                    case DateTimeType.TimeMin:
                    case DateTimeType.YearMonth:
                        if (isYearDown)
                        {
                            isMonthDown = true;
                            isYearDown = false;
                        }
                        else
                        {
                            isMonthDown = false;
                            isYearDown = true;
                        }
                        break;
                }
            }
            else
            {
                switch (dateTimeType)
                {
                    case DateTimeType.DateTime:
                        if (isYearDown)
                        {
                            isDayDown = true;
                            isYearDown = false;
                        }
                        else if (isDayDown)
                        {
                            isDayDown = false;
                            isMonthDown = true;
                        }
                        else
                        {
                            isMonthDown = false;
                            isYearDown = true;
                        }
                        break;
                    case DateTimeType.Year:
                        break;
                    case DateTimeType.TimeMin:
                    case DateTimeType.YearMonth:
                        if (isYearDown)
                        {
                            isMonthDown = true;
                            isYearDown = false;
                        }
                        else
                        {
                            isMonthDown = false;
                            isYearDown = true;
                        }
                        break;
                }
            }
            InvalidateRegion(this);
        }
        /// <summary>
        /// 点击上下方向键
        /// </summary>
        /// <param name="isUp"></param>
        void UpDownSwitch(bool isUp)
        {
            ClearKeys();
            int i = isUp ? 1 : -1;
            if (isYearDown)
            {
                if (dateTimeType == DateTimeType.TimeMin || dateTimeType == DateTimeType.TimeMinSecond)
                {
                    Value = Value.AddHours(i);
                }
                else
                {
                    Value = Value.AddYears(i);
                }
            }
            else if (isMonthDown)
            {
                if (dateTimeType == DateTimeType.TimeMin || dateTimeType == DateTimeType.TimeMinSecond)
                {
                    Value = Value.AddMinutes(i);
                }
                else
                {
                    Value = Value.AddMonths(i);
                }
            }
            else if (isDayDown)
            {
                if (dateTimeType == DateTimeType.TimeMinSecond)
                {
                    Value = Value.AddSeconds(i);
                }
                else
                {
                    Value = Value.AddDays(i);
                }
            }
            UpdateDateTime();
        }
        /// <summary>
        /// 清除输入框内数据
        /// </summary>
        bool ClearKeys()
        {
            bool isValueChanged = false;
            bool isTime = dateTimeType == DateTimeType.TimeMin || dateTimeType == DateTimeType.TimeMinSecond;
            if (isTime && yyyy.Length > 0)
            {
                // Time modes accept any non-empty hour text, including "0", by adding the
                // difference. With 14:30 and yyyy "9", AddHours(-5) gives 9:30.
                Value = Value.AddHours(int.Parse(yyyy) - Value.Hour);
                isValueChanged = true;
            }
            // In date modes, typed year text is committed only once it has four digits and is not
            // zero. Shorter or zero input is discarded by the reset below.
            else if (yyyy.Length == 4 && int.Parse(yyyy) != 0)
            {
                // The day is clamped to the new year's month length. Moving 29 Feb 2024 to yyyy
                // "2023" yields 28 Feb 2023, because DaysInMonth(2023, 2) is 28.
                int t = int.Parse(yyyy);
                int td = DateTime.DaysInMonth(t, Value.Month);
                if (td < Value.Day)
                {
                    Value = new DateTime(int.Parse(yyyy), Value.Month, td);
                }
                else
                {
                    Value = new DateTime(int.Parse(yyyy), Value.Month, Value.Day);
                }
                isValueChanged = true;
            }
            yyyy = "";
            if (isTime && mm.Length > 0)
            {
                Value = Value.AddMinutes(int.Parse(mm) - Value.Minute);
                isValueChanged = true;
            }
            // In date modes, typed month text is committed when it is non-empty and not zero. A
            // value that DaysInMonth or DateTime rejects (above 12) throws here.
            else if (mm.Length > 0 && int.Parse(mm) != 0)
            {
                // The local named year holds the typed month number. With 31 Jan 2024 and mm "2",
                // DaysInMonth returns 29, so the result is 29 Feb 2024.
                int year = int.Parse(mm);
                int td = DateTime.DaysInMonth(Value.Year, year);
                if (td < Value.Day)
                {
                    Value = new DateTime(Value.Year, int.Parse(mm), td);
                }
                else
                {
                    Value = new DateTime(Value.Year, int.Parse(mm), Value.Day);
                }
                isValueChanged = true;
            }
            mm = "";
            if (isTime && dd.Length > 0)
            {
                Value = Value.AddSeconds(int.Parse(dd) - Value.Second);
                isValueChanged = true;
            }
            else if (dd.Length > 0 && int.Parse(dd) != 0)
            {
                // A typed day past the end of the month is clamped. For example, "31" in April
                // becomes 30.
                int td = int.Parse(dd);
                int daysM = DateTime.DaysInMonth(Value.Year, Value.Month);
                if (td > daysM)
                {
                    td = daysM;
                    dd = td.ToString();
                }
                Value = new DateTime(Value.Year, Value.Month, td);
                isValueChanged = true;
            }
            dd = "";
            return isValueChanged;
        }
        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            switch (dateTimeType)
            {
                case DateTimeType.DateTime:
                    if (yearRect.Contains(e.Location))
                    {
                        ResetMouseDownStatus();
                        isYearDown = true;
                    }
                    else if (monthRect.Contains(e.Location))
                    {
                        ResetMouseDownStatus();
                        isMonthDown = true;
                    }
                    else if (dayRect.Contains(e.Location))
                    {
                        ResetMouseDownStatus();
                        isDayDown = true;
                    }
                    else if (imageRect.Contains(e.Location))
                    {
                        // Opens the popup just below the control, seeded with the current Value.
                        // Nothing happens when no parent control was given.
                        if (ParentControl != null)
                        {
                            IsCalendarShowing = true;
                            monthCalendarDrop.Show(ParentControl, new Point(Left, Bottom + 1), this.Value);
                        }
                    }
                    break;
                case DateTimeType.TimeMinSecond:
                    if (yearRect.Contains(e.Location))
                    {
                        ResetMouseDownStatus();
                        isYearDown = true;
                    }
                    else if (monthRect.Contains(e.Location))
                    {
                        ResetMouseDownStatus();
                        isMonthDown = true;
                    }
                    else if (dayRect.Contains(e.Location))
                    {
                        ResetMouseDownStatus();
                        isDayDown = true;
                    }
                    break;
                case DateTimeType.TimeMin:
                    if (yearRect.Contains(e.Location))
                    {
                        ResetMouseDownStatus();
                        isYearDown = true;
                    }
                    else if (monthRect.Contains(e.Location))
                    {
                        ResetMouseDownStatus();
                        isMonthDown = true;
                    }
                    break;
                case DateTimeType.Year:
                    if (yearRect.Contains(e.Location))
                    {
                        ResetMouseDownStatus();
                        isYearDown = true;
                    }
                    else
                    {
                        // The arrow area runs from upRect.Left to the right edge and is split at
                        // Height / 2. With Top 0 and Height 24, rows 0–11 step up and rows 12–23
                        // step down. The step itself happens on mouse up.
                        Rectangle t1 = new Rectangle(upRect.Left, Top, Right - upRect.Left, Height / 2 );
                        Rectangle t2 = new Rectangle(t1.Left, t1.Bottom, t1.Width, t1.Height);
                        isUpAction = t1.Contains(e.Location);
                        isDownAction = t2.Contains(e.Location);
                        if (isDownAction || isUpAction)
                            isYearDown = true;
                    }
                    break;
                case DateTimeType.YearMonth:
                    if (yearRect.Contains(e.Location))
                    {
                        ResetMouseDownStatus();
                        isYearDown = true;
                    }
                    else if (monthRect.Contains(e.Location))
                    {
                        ResetMouseDownStatus();
                        isMonthDown = true;
                    }
                    else
                    {
                        Rectangle t1 = new Rectangle(upRect.Left, Top, Right - upRect.Left, Height / 2);
                        Rectangle t2 = new Rectangle(t1.Left, t1.Bottom, t1.Width, t1.Height);
                        isUpAction = t1.Contains(e.Location);
                        isDownAction = t2.Contains(e.Location);
                        if (isDownAction || isUpAction)
                        {
                            // Keeps an existing year or month selection, so the arrows step
                            // whichever segment is selected. The year is chosen only when neither
                            // is.
                            if (!isYearDown && !isMonthDown)
                            {
                                ResetMouseDownStatus();
                                isYearDown = true;
                            }
                        }
                    }
                    break;
            }
            InvalidateRegion(this);
        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // The hover zones use the same halves as OnMouseDown, so the shading and hand cursor
            // match the clickable areas. The other modes only react to the calendar icon's
            // rectangle.
            if (dateTimeType == DateTimeType.YearMonth || dateTimeType == DateTimeType.Year)
            {
                Rectangle t1 = new Rectangle(upRect.Left, Top, Right - upRect.Left, Height / 2);
                Rectangle t2 = new Rectangle(t1.Left, t1.Bottom, t1.Width, t1.Height);
                this.isUpHover = t1.Contains(e.Location);
                this.isDownHover = t2.Contains(e.Location);
                if (t1.Contains(e.Location) || t2.Contains(e.Location))
                {
                    ParentControl.Cursor = Cursors.Hand;
                }
                else
                {
                    ParentControl.Cursor = Cursors.Default;
                }
            }
            else
            {
                if (imageRect.Contains(e.Location))
                {
                    ParentControl.Cursor = Cursors.Hand;
                }
                else
                {
                    ParentControl.Cursor = Cursors.Default;
                }
            }
            InvalidateRegion(this);
        }
        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            // Clears the hover shading so the arrows return to their idle shade once the pointer
            // is gone.
            base.OnMouseLeave(e);
            isDownHover = false;
            isUpHover = false;
            InvalidateRegion(this);
        }
        /// <summary>
        /// 鼠标松开
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Each press gives exactly one step on release, wherever the pointer is when the
            // button goes up. The action flag is cleared before stepping so the next release does
            // not repeat it.
            base.OnMouseUp(sender, e);
            isDownHover = false;
            isUpHover = false;
            if (isUpAction)
            {
                isUpAction = false;
                UpDownSwitch(true);
            }
            if (isDownAction)
            {
                isDownAction = false;
                UpDownSwitch(false);
            }
            InvalidateRegion(this);
        }
        /// <summary>
        /// 大小改变
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Lays out the segments left to right in scaled units: a 37-wide year for date modes
            // or 22 for the hour, a 4-wide separator, a 22-wide month, a 2-unit gap, a second
            // separator and a day as wide as the month. With Left 0 and no scaling: year 2–39,
            // separator 39–43, month 44–66, separator 68–72, day 73–95.
            base.OnSizeChanged(e);
            int t1 = DPIHelper.Instance.GetDPIValue(1);
            int t2 = DPIHelper.Instance.GetDPIValue(22);
            int t3 = (dateTimeType == DateTimeType.DateTime
                || dateTimeType == DateTimeType.Year
                || dateTimeType == DateTimeType.YearMonth
                ) ? DPIHelper.Instance.GetDPIValue(37) : t2;
            this.yearRect = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(2), Top, t3, Height);
            // Year mode skips the month and day rectangles, and they keep whatever earlier sizes
            // left in them. The Year branch of drawing never reads them.
            if (dateTimeType != DateTimeType.Year)
            {
                this.lineRect = new Rectangle(yearRect.Right, yearRect.Top + t1, DPIHelper.Instance.GetDPIValue(4), yearRect.Height);
                this.monthRect = new Rectangle(lineRect.Right + t1, yearRect.Top, t2, yearRect.Height);
            }
            if (dateTimeType != DateTimeType.TimeMin
                && dateTimeType != DateTimeType.YearMonth)
            {
                this.lineRect1 = new Rectangle(monthRect.Right + DPIHelper.Instance.GetDPIValue(2), lineRect.Top, lineRect.Width, yearRect.Height);
                this.dayRect = new Rectangle(lineRect1.Right + t1, yearRect.Top, monthRect.Width, yearRect.Height);
            }
            InvalidateRegion(this);
        }
        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // The shared event is unhooked first, so a disposed control stops reacting to
                // outside clicks. Popup handlers are removed before the popup is disposed.
                // Clearing ValueChanged and ParentControl drops the references they hold.
                // Exceptions are logged, not thrown.
                CtrlCommon.OuterMouseDown -= new CtrlCommon.OuterMouseDownHandler(CtrlCommon_OuterMouseDown);
                base.Dispose();
                BorderPen = null;
                if (monthCalendarDrop != null)
                {
                    monthCalendarDrop.MonthCalendarSelected -= monthCalendarDrop_MonthCalendarSelected;
                    monthCalendarDrop.CalendarDropClosing -= new ToolStripDropDownClosingEventHandler(monthCalendarDrop_CalendarDropClosing);
                    monthCalendarDrop.Dispose();
                    monthCalendarDrop = null;
                }
                ValueChanged = null;
                ParentControl = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region [--CalendarDrop--]
        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void monthCalendarDrop_CalendarDropClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Only resets the showing flag; the value is left as it was.
            if (IsCalendarShowing)
                IsCalendarShowing = false;
        }
        /// <summary>
        /// 选择完毕事件
        /// </summary>
        /// <param name="selectedDateTime"></param>
        void monthCalendarDrop_MonthCalendarSelected(DateTime selectedDateTime)
        {
            // Writes the three strings directly with zero-padded formats instead of going through
            // the Value setter, then repaints and notifies listeners.
            year = selectedDateTime.ToString("yyyy");
            month = selectedDateTime.ToString("MM");
            day = selectedDateTime.ToString("dd");
            IsCalendarShowing = false;
            InvalidateRegion(this);
            UpdateDateTime();

        }
        #endregion
        public override bool OnKeyDown(object sender, KeyEventArgs e)
        {
            // The base result is not used. Every key returns true, including keys this method does
            // not handle.
            bool t = base.OnKeyDown(sender, e);
            if (e.KeyCode == Keys.Up)
            {
                UpDownSwitch(true);
                return true;
            }
            else if (e.KeyCode == Keys.Down)
            {
                UpDownSwitch(false);
                return true;
            }
            else if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Return)
            {
                KeyDownSwitch(true);
                return true;
            }
            else if (e.KeyCode == Keys.Left)
            {
                KeyDownSwitch(false);
                return true;
            }
            else if (e.KeyCode == Keys.Back)
            {
                // Backspace removes the last digit, seeding an empty buffer from the current
                // value. Year 2024 becomes "202", which is shown but later discarded unless four
                // digits are restored. In time modes a single-digit hour such as "9" becomes
                // empty, so the committed hour shows again.
                if (isYearDown)
                {
                    if (yyyy.Length == 0) yyyy = (dateTimeType == DateTimeType.TimeMin || dateTimeType == DateTimeType.TimeMinSecond) ? Value.Hour.ToString() : Value.Year.ToString();
                    yyyy = yyyy.Remove(yyyy.Length - 1);
                }
                else if (isMonthDown)
                {
                    if (mm.Length == 0) mm = (dateTimeType == DateTimeType.TimeMin || dateTimeType == DateTimeType.TimeMinSecond) ? Value.Minute.ToString() : Value.Month.ToString();
                    mm = mm.Remove(mm.Length - 1);
                }
                else if (isDayDown)
                {
                    if (dd.Length == 0) dd = (dateTimeType == DateTimeType.TimeMin || dateTimeType == DateTimeType.TimeMinSecond) ? Value.Second.ToString() : Value.Day.ToString();
                    dd = dd.Remove(dd.Length - 1);
                }
                InvalidateRegion(this);
                return true;
            }
            else
            {
                // Top-row and keypad digits map to 0–9. Any other key leaves -1 and adds nothing,
                // but still reaches the full-buffer check below.
                int iNum = -1;
                switch (e.KeyCode)
                {
                    case Keys.D0:
                    case Keys.NumPad0:
                        iNum = 0;
                        break;
                    case Keys.D1:
                    case Keys.NumPad1:
                        iNum = 1;
                        break;
                    case Keys.D2:
                    case Keys.NumPad2:
                        iNum = 2;
                        break;
                    case Keys.D3:
                    case Keys.NumPad3:
                        iNum = 3;
                        break;
                    case Keys.D4:
                    case Keys.NumPad4:
                        iNum = 4;
                        break;
                    case Keys.D5:
                    case Keys.NumPad5:
                        iNum = 5;
                        break;
                    case Keys.D6:
                    case Keys.NumPad6:
                        iNum = 6;
                        break;
                    case Keys.D7:
                    case Keys.NumPad7:
                        iNum = 7;
                        break;
                    case Keys.D8:
                    case Keys.NumPad8:
                        iNum = 8;
                        break;
                    case Keys.D9:
                    case Keys.NumPad9:
                        iNum = 9;
                        break;
                }
                if (iNum > -1)
                {
                    if (isYearDown)
                    {
                        if (dateTimeType == DateTimeType.TimeMin || dateTimeType == DateTimeType.TimeMinSecond)
                        {
                            // The year buffer starts over when full: two digits in time modes,
                            // four in date modes. Typing 2, 0, 2, 5 yields "2025", which the check
                            // below commits. A two-digit hour is not committed here; it waits for
                            // navigation, a step or an outer click.
                            if (yyyy.Length == 2) yyyy = "";
                        }
                        else
                        {
                            if (yyyy.Length == 4) yyyy = "";
                        }
                        yyyy += iNum.ToString();
                    }
                    else if (isMonthDown)
                    {
                        // A lone "0" is dropped before the next digit. So 0 then 5 gives "5",
                        // which is too short to commit on its own. A digit that would push past 12
                        // months (or 60 in time modes) restarts the buffer: 1 then 3 gives "3",
                        // while 1 then 2 gives "12" and commits.
                        if (mm.Length == 2 || mm == "0") mm = "";
                        string s = mm + iNum.ToString();
                        if (dateTimeType == DateTimeType.TimeMin || dateTimeType == DateTimeType.TimeMinSecond)
                        {
                            if (int.Parse(s) > 60)
                                mm = iNum.ToString();
                            else
                                mm += iNum.ToString();
                        }
                        else
                        {
                            if (int.Parse(s) > 12)
                                mm = iNum.ToString();
                            else
                                mm += iNum.ToString();
                        }

                    }
                    else if (isDayDown)
                    {
                        // The day limit is the current month's length. In Feb 2023, 3 then 1 gives
                        // "1", because 31 exceeds 28. TimeMinSecond caps seconds at 60 instead.
                        if (dd.Length == 0 || dd == "0") dd = "";
                        string s = dd + iNum.ToString();
                        if (dateTimeType == DateTimeType.TimeMinSecond)
                        {
                            if (int.Parse(s) > 60)
                                dd = iNum.ToString();
                            else
                                dd += iNum.ToString();
                        }
                        else
                        {
                            int td = DateTime.DaysInMonth(Value.Year, Value.Month);
                            if (int.Parse(s) > td)
                                dd = iNum.ToString();
                            else
                                dd += iNum.ToString();
                        }
                    }
                }
                // Commits as soon as any buffer is full. Listeners hear about it only when
                // ClearKeys applied a value, so "0000" as a year is cleared without an event.
                if (yyyy.Length == 4 || mm.Length == 2 || dd.Length == 2)
                {
                    if (ClearKeys())
                        UpdateDateTime();
                }

                InvalidateRegion(this);
                return true;
            }
        }
        #endregion
    }

}
