/*
 * Draws and edits a date as three clickable segments (year, month and day), each held in a nested
 * LocationInfo that measures and paints its text and separator. A segment counts as active only
 * while its highlight Brush is non-null. Keyboard, Tab and mouse handlers move that marker, and
 * arrow keys or the spin arrows change Value through it. Typed digits collect in the yyyy, mm and
 * dd buffers, are painted in place of Value, and are written into Value when a buffer fills or
 * clearKeys runs. With month and day both shown, an icon opens a UCMonthCalendar popup; otherwise
 * up and down arrows are drawn. OnSizeChanged must run with a positive size before painting or
 * focus handling, because it creates the segments.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CalveTor.ParameterForm
{
    public class UCDate : UserControl,FocusState
    {

        #region
        /// <summary>
        /// Where the calendar icon is drawn and hit-tested; OnSizeChanged places it 5 pixels in
        /// from the right edge and centres it vertically.
        /// </summary>
        Rectangle imgRec;
        /// <summary>
        /// Area handed to the year segment; month and day then take what is left of it, in turn.
        /// </summary>
        Rectangle txtRec;

        /// <summary>
        /// OnSizeChanged recreates these segment objects on every size change, so any highlight
        /// Brush they carried is lost then.
        /// </summary>
        LocationInfo yearRec;
        LocationInfo monthRec;
        LocationInfo DayRec;
        StringFormat _StringFormat_VCenter_HLeft;

        /// <summary>
        /// Created in Load; it is only opened when both month and day are shown.
        /// </summary>
        UCMonthCalendar _MonthCalendar;
        /// <summary>
        /// Text of the last calendar pick in yyyy-MM-dd form. Only the constructor and the popup
        /// set it, so keyboard and spin edits leave it unchanged.
        /// </summary>
        public string DateSelected;
        /// <summary>
        /// Boxes for the spin arrows, used when month or day is hidden.
        /// </summary>
        Rectangle upRect;
        Rectangle downRect;
        /// <summary>
        /// Pressed (Action) and hover flags for the spin arrows. The mouse handlers set them, and
        /// DrawUp and DrawDown read them to choose the fill.
        /// </summary>
        bool isUpAction = false;
        bool isUpHover = false;
        bool isDownHover = false;
        bool isDownAction = false;

        /// <summary>
        /// The minimum is held here until the popup exists. Load forwards it, and the digit path
        /// uses only its year to raise a typed year.
        /// </summary>
        bool isSetMinDate = false;
        DateTime minDateTime;
        public bool FocusState
        {
            // Reports true unconditionally.
            get { return true; }
        }
        #endregion
        #region
        /// <summary>
        /// Starts with today in DateSelected and, through the field initializer, in Value, with all
        /// three segments shown.
        /// </summary>
        public UCDate()
        {
            DateSelected = DateTime.Now.ToString("yyyy-MM-dd");
            InitializeComponent();

            this.IsShowDay = true;
            this.IsShowMonth = true;
            // Load builds the string format and the popup; it must run before the popup can be
            // opened or receive the minimum date.
            this.Load += UCDate_Load;
            this.Disposed += UCDate_Disposed;
        }

        private void UCDate_Disposed(object sender, EventArgs e)
        {
            // Clears subscribers so no handler runs after disposal, then disposes the popup and
            // drops the segments; any exception during cleanup is swallowed.
            try
            {
                this.DateTimeChanged = null;
                if (_MonthCalendar != null)
                {
                    _MonthCalendar.Dispose();
                    _MonthCalendar = null;
                }
                if (yearRec != null)
                {
                    yearRec.Dispose();
                    yearRec = null;
                }
                if (monthRec != null)
                {
                    monthRec.Dispose();
                    monthRec = null;
                }
                if (DayRec != null)
                {
                    DayRec.Dispose();
                    DayRec = null;
                }
            }
            catch
            {

            }
        }


        void UCDate_Load(object sender, EventArgs e)
        {
            // Near alignment with centred line alignment and no wrapping keeps each segment's text
            // on one line, at the left of its rectangle and vertically centred.
            _StringFormat_VCenter_HLeft = new StringFormat();
            _StringFormat_VCenter_HLeft.Alignment = StringAlignment.Near;
            _StringFormat_VCenter_HLeft.LineAlignment = StringAlignment.Center;
            _StringFormat_VCenter_HLeft.FormatFlags = StringFormatFlags.NoWrap;
            _StringFormat_VCenter_HLeft.Trimming = StringTrimming.None;

            _MonthCalendar = new UCMonthCalendar();
            // Applies a minimum that was set by SetMinDate before Load ran; SetMinDate handles the
            // opposite order.
            if(isSetMinDate)
                _MonthCalendar.SetMinDateTime(minDateTime);
            _MonthCalendar.DateSelected += _MonthCalendar_DateSelected;
            _MonthCalendar.PopupClosed += _UCDropDowm_PopupClosed;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Entering the control highlights month when SetDefaultSelected(2) was called, and
            // year otherwise. The other segments keep whatever Brush they had.
            if (this.defaultType == 2)
                monthRec.Brush = BrushManager.Brush_51_153_255;
            else
                yearRec.Brush = BrushManager.Brush_51_153_255;
            this.Invalidate();
        }

        protected override bool ProcessTabKey(bool forward)
        {
            // Tab first steps the highlight from year to month to day. Once ChangeFocus returns
            // false, the form moves focus on to the next control.
            return ChangeFocus();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Commits any pending typed digits. clearKeys already raises DateTimeChanged once per
            // committed part, so this call raises it once more.
            if (clearKeys())
            {
                UpdateDateTime();
            }
            yearRec.Brush = null;
            monthRec.Brush = null;
            DayRec.Brush = null;
            this.Invalidate();
        }

        /// <summary>
        /// Moves the highlight one segment to the right by handing over the brush, and returns
        /// true. With day or nothing highlighted it returns false. It does not check IsShowMonth or
        /// IsShowDay.
        /// </summary>
        bool ChangeFocus()
        {
            if (yearRec.Brush != null)
            {
                monthRec.Brush = yearRec.Brush;
                yearRec.Brush = null;
                this.Invalidate();
                return true;
            }
            else if (monthRec.Brush != null)
            {
                DayRec.Brush = monthRec.Brush;
                monthRec.Brush = null;
                this.Invalidate();
                return true;
            }
            return false;
        }


        void _UCDropDowm_PopupClosed(object sender, EventArgs e)
        {
            // Re-enables the control that was disabled when the popup opened, and takes focus back
            // so keyboard editing works again.
            this.Enabled = true;
            this.Focus();
            this.Invalidate();
        }



        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A non-empty buffer shows the digits being typed instead of Value. The Data setter
            // pads month and day, so a pending month of 1 paints as 01.
            yearRec.Data = string.IsNullOrEmpty( yyyy)? this.Value.Year.ToString():yyyy;
            monthRec.Data = string.IsNullOrEmpty( this.mm) ? this.Value.Month.ToString() : mm;
            DayRec.Data = string.IsNullOrEmpty( this.dd) ? this.Value.Day.ToString() : dd;

            e.Graphics.FillRectangle(Brushes.White, this.ClientRectangle);
            // A focused control gets the highlight-coloured border, and an unfocused one a grey
            // border.
            Pen _BorderPen = (this.Focused) ? PenManager.Pen_51_153_255 : PenManager.Pen_166_166_166;
            e.Graphics.DrawRectangle(_BorderPen, new Rectangle(this.ClientRectangle.Left, this.ClientRectangle.Top, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1));
            // A full date gets the calendar icon. A year-only or year-month layout gets spin
            // arrows instead, with a vertical line at the arrows' left edge.
            if (IsShowDay && IsShowMonth)
                e.Graphics.DrawImage(ImageIconManager.Calendar_Image, imgRec);
            else
            {
                DrawUp(e.Graphics);
                DrawDown(e.Graphics);
                e.Graphics.DrawLine(_BorderPen, upRect.Left, this.ClientRectangle.Top, upRect.Left, this.ClientRectangle.Bottom);
            }

            // Segments are laid out left to right: year gets txtRec, and each later segment gets
            // the previous one's Rect3, the space after its text and separator. A separator is
            // drawn only when the next segment is shown, and painting stops at the first hidden
            // segment.
            yearRec.All = txtRec;
            yearRec.BuildData(e.Graphics);
            yearRec.Draw(e.Graphics, IsShowMonth);

            if (!IsShowMonth)
                return;

            monthRec.All = yearRec.Rect3;
            monthRec.BuildData(e.Graphics);
            monthRec.Draw(e.Graphics, IsShowDay);

            if (!IsShowDay)
                return;
            DayRec.All = monthRec.Rect3;
            DayRec.BuildData(e.Graphics);
            DayRec.Draw(e.Graphics, false);
        }
        public void SetMinDate(DateTime minDate)
        {
            // Remembers the minimum so Load can pass it to a popup created later, and passes it at
            // once if the popup already exists.
            isSetMinDate = true;
            this.minDateTime = minDate;
            if(_MonthCalendar != null)
            {
                _MonthCalendar.SetMinDateTime(minDate);
            }
        }

        /// <summary>
        /// Segment highlighted on focus: 2 selects month, and any other value selects year.
        /// </summary>
        int defaultType = 1;
        public void SetDefaultSelected(int type)
        {
            defaultType = type;
        }
        void DrawUp(Graphics g)
        {
            // Zero size means OnSizeChanged has not laid out the arrows yet. With the 18-pixel
            // box, half the width is 9, giving an upward triangle 10 wide and 6 tall. For a client
            // 100 wide, upRect is (80,-2,18,18) and the points are (84,9), (94,9) and (89,3).
            if (upRect.Width == 0 || upRect.Height == 0)
                return;
            var upPoint = new PointF[3];
            upPoint[0].X = upRect.Left + upRect.Width / 2f - 5;
            upPoint[0].Y = upRect.Bottom - (upRect.Width / 2f) + 2;
            upPoint[1].X = upRect.Right - upRect.Width / 2f + 5;
            upPoint[1].Y = upRect.Bottom - (upRect.Width / 2f) + 2;
            upPoint[2].X = upRect.Left + upRect.Width / 2f;
            upPoint[2].Y = upRect.Top + (upRect.Width / 2f) - 4;

            // The pressed and plain states share the dark fill; only hover without a press uses
            // the lighter one.
            if (isUpAction)
            {
                g.FillPolygon(CalveTor.UI.Base.BrushManager.Brush_101_101_101, upPoint);
            }
            else
            {
                if (isUpHover)
                {
                    g.FillPolygon(CalveTor.UI.Base.BrushManager.Brush_138_138_138, upPoint);
                }
                else
                {
                    g.FillPolygon(CalveTor.UI.Base.BrushManager.Brush_101_101_101, upPoint);
                }
            }
        }
        public enum DateParamType { Year, Month, Day };
        void DrawDown(Graphics g)
        {
            // Same scheme for the lower box, drawing a downward triangle 9 wide and 5 tall. For a
            // client 100 wide and 24 high, downRect.Top is 24-18+3=9 and the points are (85,16),
            // (94,16) and (89,21).
            if (downRect.Width == 0 || downRect.Height == 0)
                return;
            var downPoint = new PointF[3];
            downPoint[0].X = downRect.Left + (downRect.Width / 2f) - 4;
            downPoint[0].Y = downRect.Top + (downRect.Width / 2f) - 2;
            downPoint[1].X = downRect.Right - (downRect.Width / 2f) + 5;
            downPoint[1].Y = downRect.Top + (downRect.Width / 2f) - 2;
            downPoint[2].X = downRect.Right - (downRect.Width / 2f);
            downPoint[2].Y = downRect.Bottom - (downRect.Width / 2f) + 3;
            if (isDownAction)
            {
                g.FillPolygon(BrushManager.Brush_101_101_101, downPoint);
            }
            else
            {
                if (this.isDownHover)
                {
                    g.FillPolygon(BrushManager.Brush_138_138_138, downPoint);
                }
                else
                {
                    g.FillPolygon(BrushManager.Brush_101_101_101, downPoint);
                }
            }
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // A zero or negative size skips layout and keeps the previous rectangles and segments.
            if (this.Width <= 0 || this.Height <= 0) return;
            // The icon rectangle takes the image's own size, right-aligned and vertically centred.
            imgRec = new Rectangle(this.ClientRectangle.Right - ImageIconManager.Calendar_Image.Width - 5, this.ClientRectangle.Top + (this.ClientRectangle.Height / 2) - (ImageIconManager.Calendar_Image.Height / 2), ImageIconManager.Calendar_Image.Width, ImageIconManager.Calendar_Image.Height);
            // Both spin boxes are fixed at 18 by 18, 20 pixels in from the right. The up box
            // starts 2 above the client top, and the down box ends 3 below the client bottom.
            this.upRect = new Rectangle(this.ClientRectangle.Right - 20, this.ClientRectangle.Top - 2, 18, 18);
            this.downRect = new Rectangle(upRect.Left, this.ClientRectangle.Bottom - upRect.Height + 3, upRect.Width, upRect.Height);
            // Text area starts 5 pixels in, is inset 2 pixels at top and bottom, and its width is
            // reduced by the icon width.
            this.txtRec = new Rectangle(this.ClientRectangle.Left + 5, this.ClientRectangle.Top + 2, this.ClientRectangle.Width - imgRec.Width - 5, this.ClientRectangle.Height - 4);
            //构建三个矩形
            yearRec = new LocationInfo(DateParamType.Year);
            // The year's text brush and font are shared by month and day. Year and month get a
            // dash separator, while day keeps the empty default.
            yearRec._Brush = BrushManager.Brush_0_0_0;
            yearRec._StringFormat_VCenter_HLeft = _StringFormat_VCenter_HLeft;
            yearRec.Data = Value.Year.ToString();
            yearRec.SplitChar = "-";
            yearRec.font = FontHelper.GetCurrentFont(false,true,false);


            monthRec = new LocationInfo(DateParamType.Month);
            monthRec._Brush = yearRec._Brush;
            monthRec._StringFormat_VCenter_HLeft = _StringFormat_VCenter_HLeft;
            monthRec.Data = Value.Month.ToString();
            monthRec.SplitChar = "-";
            monthRec.font = yearRec.font;

            DayRec = new LocationInfo(DateParamType.Day);
            DayRec._Brush = yearRec._Brush;
            DayRec._StringFormat_VCenter_HLeft = _StringFormat_VCenter_HLeft;
            DayRec.Data = Value.Day.ToString();
            DayRec.font = yearRec.font;
        }
        #endregion
        #region
        /// <summary>
        /// Raised through UpdateDateTime with a null sender and null arguments, so handlers must
        /// read Value from the control itself.
        /// </summary>
        public event EventHandler DateTimeChanged;
        /// <summary>
        /// Hiding month gives year-only editing with spin arrows; hiding only day gives year-month
        /// editing. The constructor sets both to true.
        /// </summary>
        public bool IsShowMonth { get; set; }
        public bool IsShowDay { get; set; }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // In the full layout only the icon shows a hand cursor; in the spin layouts the arrow
            // halves do.
            if (IsShowDay && IsShowMonth)
            {
                if (imgRec.Contains(e.Location))
                {
                    this.Cursor = Cursors.Hand;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
            }
            else
            {
                // Arrow hit areas run from the arrows' left edge to the client's right and split
                // the client height into halves. With a height of 24, the up half covers y 0 to 11
                // and the down half y 12 to 23.
                var upRec = new Rectangle(this.upRect.Left, this.ClientRectangle.Top, this.ClientRectangle.Right - this.upRect.Left, this.ClientRectangle.Height / 2);
                var downRec = new Rectangle(upRec.Left, upRec.Bottom, upRec.Width, upRec.Height);
                // Hover flags are read by DrawUp and DrawDown on the next paint.
                this.isUpHover = upRec.Contains(e.Location);
                isDownHover = downRec.Contains(e.Location);
                if (upRec.Contains(e.Location) || downRec.Contains(e.Location))
                {
                    this.Cursor = Cursors.Hand;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
            }
            base.OnMouseMove(e);
            this.Validate();
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            isUpHover = false;
            this.isUpAction = false;
            this.Validate();
        }
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return base.ProcessDialogKey(keyData);
        }
        public override bool PreProcessMessage(ref Message msg)
        {
            return base.PreProcessMessage(ref msg);
        }
        protected override bool ProcessKeyMessage(ref Message m)
        {
            return base.ProcessKeyMessage(ref m);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Up and Down first commit pending digits, then step the highlighted segment by one.
            // DateTime.AddMonths clamps the day, so January 31 plus one month gives the last day
            // of February. With nothing highlighted Value is unchanged, but the event still fires.
            if (keyData == Keys.Up)
            {
                clearKeys();
                if (yearRec.Brush != null)
                    Value = Value.AddYears(1);
                else if (monthRec.Brush != null)
                    Value = Value.AddMonths(1);
                else if (DayRec.Brush != null)
                    Value = Value.AddDays(1);
                UpdateDateTime();
                this.Invalidate();
                return true;
            }
            else if (keyData == Keys.Down)
            {
                clearKeys();
                if (yearRec.Brush != null)
                    Value = Value.AddYears(-1);
                else if (monthRec.Brush != null)
                    Value = Value.AddMonths(-1);
                else if (DayRec.Brush != null)
                    Value = Value.AddDays(-1);
                UpdateDateTime();
                this.Invalidate();
                return true;
            }
            else if (keyData == Keys.Right || keyData == Keys.Return)
            {
                clearKeys();
                if (yearRec.Brush != null)
                {
                    if (!IsShowMonth)
                        return true;
                    yearRec.Brush = null;
                    monthRec.Brush = BrushManager.Brush_51_153_255;
                    this.Invalidate();
                }
                else if (monthRec.Brush != null)
                {
                    if (!IsShowDay)
                        return true;
                    DayRec.Brush = BrushManager.Brush_51_153_255;
                    monthRec.Brush = null;
                    this.Invalidate();
                }
                else if (DayRec.Brush != null)
                {
                    DayRec.Brush = null;
                    yearRec.Brush = BrushManager.Brush_51_153_255;
                    this.Invalidate();
                }
                UpdateDateTime();
                return true;
            }
            else if (keyData == Keys.Back)
            {
                // Backspace trims the highlighted buffer; an empty buffer is first filled from
                // Value, so for year 2024 it becomes 202. This branch does not return, so the
                // digit switch below leaves index at -1 and the key also goes to
                // base.ProcessCmdKey.
                if (yearRec.Brush != null)
                {
                    if (yyyy.Length == 0)
                        this.yyyy = Value.Year.ToString();
                    this.yyyy = this.yyyy.Remove(this.yyyy.Length - 1);
                    this.Invalidate();
                }
                else if (monthRec.Brush != null)
                {
                    if (this.mm.Length == 0)
                        this.mm = Value.Month.ToString();
                    this.mm = this.mm.Remove(this.mm.Length - 1);
                    this.Invalidate();
                }
                else if (this.DayRec.Brush != null)
                {
                    if (this.dd.Length == 0)
                        this.dd = Value.Day.ToString();
                    this.dd = this.dd.Remove(this.dd.Length - 1);
                    this.Invalidate();
                }
            }
            else if (keyData == Keys.Left)
            {
                // Left moves the highlight backwards, wrapping from year to day.
                clearKeys();
                if (yearRec.Brush != null)
                {
                    yearRec.Brush = null;
                    DayRec.Brush = BrushManager.Brush_51_153_255;
                    this.Invalidate();
                }
                else if (monthRec.Brush != null)
                {
                    yearRec.Brush = BrushManager.Brush_51_153_255;
                    monthRec.Brush = null;
                    this.Invalidate();
                }
                else if (DayRec.Brush != null)
                {
                    DayRec.Brush = null;
                    monthRec.Brush = BrushManager.Brush_51_153_255;
                    this.Invalidate();
                }
                return true;
            }
            // Maps top-row and keypad digits to 0 to 9; any other key leaves -1.
            int index = -1;
            switch (keyData)
            {
                case Keys.D0:
                case Keys.NumPad0:
                    index = 0; break;
                case Keys.D1:
                case Keys.NumPad1:
                    index = 1; break;
                case Keys.D2:
                case Keys.NumPad2:
                    index = 2; break;
                case Keys.D3:
                case Keys.NumPad3:
                    index = 3; break;
                case Keys.D4:
                case Keys.NumPad4:
                    index = 4; break;
                case Keys.D5:
                case Keys.NumPad5:
                    index = 5; break;
                case Keys.D6:
                case Keys.NumPad6:
                    index = 6; break;
                case Keys.D7:
                case Keys.NumPad7:
                    index = 7; break;
                case Keys.D8:
                case Keys.NumPad8:
                    index = 8; break;
                case Keys.D9:
                case Keys.NumPad9:
                    index = 9; break;
            }
            if (index > -1)
            {
                // A full four-digit year buffer starts over, so typing 2, 0, 2, 5, 1 leaves 1.
                if (yearRec.Brush != null)
                {
                    if (yyyy.Length == 4)
                    {
                        yyyy = string.Empty;
                    }
                    yyyy += index;
                }
                else if (monthRec.Brush != null)
                {
                    // The month buffer restarts when it is full or holds a lone 0. A digit that
                    // would push it past 12 starts a new buffer on its own: 1 then 5 gives 5,
                    // while 1 then 2 gives 12. Only 10 to 12 reach two digits and commit here;
                    // other months wait for clearKeys.
                    if (mm.Length == 2)
                    {
                        mm = string.Empty;
                    }
                    else if (mm == "0")
                    {
                        mm = string.Empty;
                    }

                    var mmNew = mm + index;
                    if (int.Parse(mmNew) > 12)
                    {
                        mm = index.ToString();
                    }
                    else
                        mm += index;
                }
                else
                {
                    // Same rules, checked against the day count of Value's current month. In
                    // February 2023 (28 days), a pending 3 followed by 1 gives 1, not 31.
                    var currentDayMaxCount = DateTime.DaysInMonth(this.Value.Year, this.Value.Month);
                    if (dd.Length == 2)
                    {
                        dd = string.Empty;
                    }
                    else if (dd == "0")
                    {
                        dd = string.Empty;
                    }
                    var ddNew = dd + index;

                    if (int.Parse(ddNew) > currentDayMaxCount)
                    {
                        dd = index.ToString();
                    }
                    else
                        dd += index;
                }
                // A full buffer is written into Value at once. All three buffers are checked, not
                // just the highlighted one, and they keep their contents after the write.
                if (yyyy.Length == 4 || mm.Length == 2 || dd.Length == 2)
                {
                    // TryParse sets year to 0 on failure; the length and year > 0 checks below
                    // keep that from reaching the DateTime constructor.
                    var year = DateTime.Now.Year;
                    int.TryParse(yyyy, out year);
                    // A typed year below the minimum's year is raised to it and the buffer
                    // rewritten, so the painted text matches.
                    if (isSetMinDate && yyyy.Length == 4)
                    {
                        if (year < minDateTime.Year)
                        {
                            year = minDateTime.Year;
                            yyyy = year.ToString();
                        }
                    }
                    // The day is clamped to the new month's length: 2024-02-29 with year 2023
                    // typed becomes 2023-02-28, and typing month 11 on the 31st gives the 30th.
                    if (yyyy.Length == 4 && year > 0)
                        Value = new DateTime(year, this.Value.Month, Math.Min(this.Value.Day, DateTime.DaysInMonth(year, this.Value.Month)));

                    if (mm.Length == 2)
                        Value = new DateTime(this.Value.Year, int.Parse(mm), Math.Min(this.Value.Day, DateTime.DaysInMonth(this.Value.Year, int.Parse(mm))));

                    if (dd.Length == 2)
                        Value = new DateTime(this.Value.Year, this.Value.Month, int.Parse(dd));
                    UpdateDateTime();
                }
                this.Invalidate();
                return true;
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Taking focus here runs OnGotFocus, whose default highlight the click below then
        /// replaces. Only single left clicks act.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if(!this.Focused)
                this.Focus();
            if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                if (IsShowMonth && IsShowDay)
                {
                    // Opening the popup clears all highlights, seeds it with Value, matches its
                    // width and shows it 2 pixels below the control. The control stays disabled
                    // until PopupClosed re-enables it.
                    if (imgRec.Contains(e.Location))
                    {
                        yearRec.Brush = null;
                        monthRec.Brush = null;
                        DayRec.Brush = null;
                        this.Invalidate();
                        _MonthCalendar.SetDefaultDateTime(Value);
                        _MonthCalendar.Width = this.Width;
                        _MonthCalendar.Show(this, this.ClientRectangle.Left, this.ClientRectangle.Bottom + 2);
                        this.Enabled = false;
                        _MonthCalendar.MonthCalendarControl.Focus();
                        return;
                    }
                }
                else
                {
                    // In spin mode a press only records which arrow is down and repaints it
                    // pressed; OnMouseUp changes the value.
                    var upRec = new Rectangle(this.upRect.Left, this.ClientRectangle.Top, this.ClientRectangle.Right - this.upRect.Left, this.ClientRectangle.Height / 2);
                    var downRec = new Rectangle(upRec.Left, upRec.Bottom, upRec.Width, upRec.Height);
                    this.isUpAction = upRec.Contains(e.Location);
                    this.isDownAction = downRec.Contains(e.Location);
                    if (isUpAction || isDownAction)
                    {
                        this.Invalidate();
                        return;
                    }
                }
                // Clicking the text or separator of year or month highlights that segment. Any
                // other point, including blank space after the text, highlights day.
                if (yearRec.Rect2.Contains(e.Location) || yearRec.Rect1.Contains(e.Location))
                {
                    yearRec.Brush = BrushManager.Brush_51_153_255;
                    monthRec.Brush = null;
                    DayRec.Brush = null;
                    this.Invalidate();
                }
                else if (monthRec.Rect2.Contains(e.Location) || monthRec.Rect1.Contains(e.Location))
                {
                    yearRec.Brush = null;
                    monthRec.Brush = BrushManager.Brush_51_153_255;
                    DayRec.Brush = null;
                    this.Invalidate();
                }
                else
                {
                    yearRec.Brush = null;
                    monthRec.Brush = null;
                    DayRec.Brush = BrushManager.Brush_51_153_255;
                    this.Invalidate();
                }
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Year-only layout steps the year whatever is highlighted. Year-month layout steps the
            // highlighted year or month and does nothing when day or nothing is highlighted. In
            // the full layout the Action flags are never set, so only the reset below runs.
            if (!this.IsShowMonth)
            {
                if (isUpAction)
                {
                    Value = Value.AddYears(1);
                    // Buffers are refilled from the new Value so the painted text follows it. A
                    // later clearKeys writes the same date back and raises the event.
                    this.yyyy = Value.Year.ToString();
                    this.mm = Value.Month.ToString();
                    this.dd = Value.Day.ToString();
                    UpdateDateTime();
                }
                if (isDownAction)
                {
                    Value = Value.AddYears(-1);
                    this.yyyy = Value.Year.ToString();
                    this.mm = Value.Month.ToString();
                    this.dd = Value.Day.ToString();
                    UpdateDateTime();
                }
            }
            else if (!this.IsShowDay)
            {
                if (isUpAction)
                {
                    if (yearRec.Brush != null)
                        Value = Value.AddYears(1);
                    else if (monthRec.Brush != null)
                        Value = Value.AddMonths(1);
                    this.yyyy = Value.Year.ToString();
                    this.mm = Value.Month.ToString();
                    this.dd = Value.Day.ToString();
                    UpdateDateTime();
                }
                if (isDownAction)
                {
                    if (yearRec.Brush != null)
                        Value = Value.AddYears(-1);
                    else if (monthRec.Brush != null)
                        Value = Value.AddMonths(-1);
                    this.yyyy = Value.Year.ToString();
                    this.mm = Value.Month.ToString();
                    this.dd = Value.Day.ToString();
                    UpdateDateTime();
                }
            }
            // Resets the arrow state after every release so the next paint shows both arrows
            // unpressed.
            this.isDownHover = false;
            this.isUpHover = false;
            this.isUpAction = false;
            this.isDownAction = false;
            this.Invalidate();
        }
        #endregion
        void _MonthCalendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            // A calendar pick replaces Value directly and closes the popup, which raises
            // PopupClosed and hands focus back.
            DateSelected = e.Start.ToString("yyyy-MM-dd");
            Value = e.Start;
            _MonthCalendar.Close();
            UpdateDateTime();
            this.Invalidate();
        }

        private void UpdateDateTime()
        {
            // Sender and arguments are passed as null; listeners only learn that the date changed.
            if (this.DateTimeChanged != null)
                this.DateTimeChanged(null, null);
        }

        /// <summary>
        /// The current date. Setting this field directly neither raises DateTimeChanged nor
        /// repaints; the handlers here pair their sets with UpdateDateTime and Invalidate.
        /// </summary>
        public DateTime Value = DateTime.Now;

        /// <summary>
        /// One date segment: its text, font and brushes, plus three rectangles that BuildData
        /// derives from the area All. Brush is the highlight fill and marks the segment as selected
        /// while it is non-null; _Brush colours the text.
        /// </summary>
        public class LocationInfo
        {
            public DateParamType DateParamType;
            public Font font;
            public string _data;
            public string Data
            {
                get
                {
                    return _data;
                }
                set
                {
                    // Month and day values of one character get a leading zero, so 3 is stored as
                    // 03, while years are kept as given. The setter reads value.Length, so it
                    // needs a non-null string.
                    if (value.Length == 1 && this.DateParamType != DateParamType.Year)
                    {
                        _data = "0" + value;
                    }
                    else
                        _data = value;

                }
            }
            /// <summary>
            /// Area given to this segment; its leftover after text and separator becomes Rect3.
            /// </summary>
            public RectangleF All;
            public RectangleF Rect1;//year  month day 
            public RectangleF Rect2;//--     //:
            public RectangleF Rect3;
            public Brush Brush;
            public Brush _Brush;
            public StringFormat _StringFormat_VCenter_HLeft;
            public string SplitChar = "";
            public LocationInfo(DateParamType dateParamType)
            {
                this.DateParamType = dateParamType;
            }
            /// <summary>
            /// With All at x 5 and width 80, text measuring 30 and a dash measuring 6: Rect1 spans
            /// x 5 to 35, Rect2 spans 35 to 41 (raised 2 pixels), and Rect3 starts at 41 with width
            /// 44. Null Data leaves the previous rectangles in place.
            /// </summary>
            public void BuildData(Graphics g)
            {
                if (this.Data == null)
                    return;
                SizeF yearTxtSize = g.MeasureString(this.Data, font);
                var st1 = new PointF(this.All.X, this.All.Y);
                Rect1 = new RectangleF(st1, new SizeF(yearTxtSize.Width, this.All.Height));

                SizeF splitSize = g.MeasureString(this.SplitChar, font);

                Rect2 = new RectangleF(new PointF(this.All.X + yearTxtSize.Width, this.All.Y - 2), new SizeF(splitSize.Width, this.All.Height));
                var st3 = new PointF(this.All.X + yearTxtSize.Width + splitSize.Width, this.All.Y);
                var size3 = new SizeF(this.All.Width - yearTxtSize.Width - splitSize.Width, this.All.Height);
                Rect3 = new RectangleF(st3, size3);
            }
            public void Draw(Graphics g, bool isDrawSplitChar)
            {
                // The highlight fills only the text rectangle, not the separator.
                if (this.Brush != null)
                    g.FillRectangle(this.Brush, this.Rect1);
                g.DrawString(this.Data, font, _Brush, Rect1, _StringFormat_VCenter_HLeft);
                if (this.SplitChar != null && isDrawSplitChar)
                    g.DrawString(this.SplitChar, font, _Brush, Rect2, _StringFormat_VCenter_HLeft);
            }
            /// <summary>
            /// Only drops the references; the brush and font are not disposed here.
            /// </summary>
            public void Dispose()
            {
                this.Brush = null;
                this._Brush = null;
                this.font = null;
            }
        }
        #region
        /// <summary>
        /// Digits typed for each segment but not yet written to Value. While a buffer is empty,
        /// nothing is pending and OnPaint shows Value.
        /// </summary>
        string yyyy = string.Empty;
        string mm = string.Empty;
        string dd = string.Empty;

        /// <summary>
        /// Writes pending buffers into Value in the order year, month, day, so day clamping sees
        /// the new year and month: Value 2024-01-31 with a pending month of 2 becomes 2024-02-29. A
        /// year commits only at four digits, month and day at any length, and zero is skipped. Each
        /// committed part raises DateTimeChanged, every buffer ends empty, and the result tells
        /// whether anything was written.
        /// </summary>
        bool clearKeys()
        {
            var isChanged = false;
            if (this.yyyy.Length == 4 && int.Parse(this.yyyy) != 0)
            {
                var ny = int.Parse(this.yyyy);
                var maxDayCount = DateTime.DaysInMonth(ny, this.Value.Month);
                if (maxDayCount < this.Value.Day)
                {
                    this.Value = new DateTime(int.Parse(this.yyyy), this.Value.Month, maxDayCount);
                }
                else
                {
                    this.Value = new DateTime(int.Parse(this.yyyy), this.Value.Month, this.Value.Day);
                }
                UpdateDateTime();
                isChanged = true;
            }
            this.yyyy = string.Empty;
            if (this.mm.Length > 0 && int.Parse(this.mm) != 0)
            {
                var nm = int.Parse(this.mm);
                var maxDayCount2 = DateTime.DaysInMonth(this.Value.Year, nm);
                if (maxDayCount2 < this.Value.Day)
                {
                    this.Value = new DateTime(this.Value.Year, int.Parse(this.mm), maxDayCount2);
                }
                else
                {
                    this.Value = new DateTime(this.Value.Year, int.Parse(this.mm), this.Value.Day);
                }
                UpdateDateTime();
                isChanged = true;
            }
            this.mm = string.Empty;
            if (this.dd.Length > 0 && int.Parse(this.dd) != 0)
            {
                var nd = int.Parse(this.dd);
                var maxDayCount3 = DateTime.DaysInMonth(this.Value.Year, this.Value.Month);
                bool isChangedValue = false;
                // A day beyond the month is lowered to its last day; only this case repaints from
                // here.
                if (nd > maxDayCount3)
                {
                    nd = maxDayCount3;
                    this.dd = nd.ToString();
                    isChangedValue = true;
                }

                this.Value = new DateTime(this.Value.Year, this.Value.Month, nd);
                isChanged = true;
                UpdateDateTime();
                if (isChangedValue)
                {
                    this.Invalidate();
                }
            }
            this.dd = string.Empty;
            return isChanged;
        }
        #endregion

        /// <summary>
        /// Designer container, created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the component container and sets font-based autoscaling; the constructor calls
        /// it before setting the segment flags.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
