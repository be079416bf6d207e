/*
 * Draws a date or time field inside a parent control and lets the user edit it one segment at a
 * time. The three integers year, month and day hold either a calendar date or, in the two time
 * modes, hour, minute and second, and Value turns them into a DateTime. A click (OnMouseDown) or a
 * Tab or arrow key moves one shared borderless TextBox over a segment. Every handler finds the
 * open segment again from the rectangle that contains the box's Location, so the rectangles built
 * in OnSizeChanged and the positions set by the Show methods must agree. Typed text is filtered in
 * txtBox_KeyDown and txtBox_TextChanged and written back to the fields by ModifyValue.
 * ValueChanged is raised when navigation keys, the calendar dropdown or HideTextBox change the
 * value.
 */
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// Paints itself through DrawBackground and takes mouse input through OnMouseDown. Its Left,
    /// Top, Right and Bottom are used as coordinates in ParentControl, the same space as the
    /// Location of the child TextBox.
    /// </summary>
    public class DateTimeChart : ChartBase
    {
        /// <summary>
        /// Fills a 256-byte array with the state of every virtual key; txtBox_KeyDown passes that
        /// array to ToAscii so Shift and Caps Lock affect the translated character.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetKeyboardState(byte[] keystate);
        /// <summary>
        /// Translates a virtual-key code into up to two characters written to lpChar;
        /// txtBox_KeyDown calls it with scan code 0 and flags 0 and keeps only the first character.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int ToAscii(uint uVirtKey, uint uScanCode, byte[] lpKeyState, StringBuilder lpChar, uint uFlags);
        /// <summary>
        /// In date mode the getter first calls MonthDays, which can lower the day field itself, so
        /// reading Value changes state. For example, year 2023, month 2, day 30 is stored back as
        /// day 28 and returned as 2023-02-28. In the time modes the date part is today's date and
        /// the fields supply the hour, the minute and, in TimeMinSecond only, the second. Any field
        /// outside its DateTime range makes the DateTime constructor throw.
        /// </summary>
        public DateTime Value
        {
            get
            {
                if (dateTimeType != DateTimeType.TimeMinSecond && dateTimeType != DateTimeType.TimeMin) MonthDays();
                switch (dateTimeType)
                {
                    case DateTimeType.DateTime:
                        return new DateTime(year, month, day);
                    case DateTimeType.TimeMinSecond:
                        return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, year, month, day);
                    case DateTimeType.TimeMin:
                        return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, year, month, 0);
                    default:
                        return new DateTime(year, month, day);
                }
            }
            // Copies only the parts the current mode shows, so TimeType must be set before Value.
            // In TimeMin the seconds are dropped and day keeps its previous content. No clamping
            // happens here, and ValueChanged is not raised.
            set
            {
                switch (dateTimeType)
                {
                    case DateTimeType.TimeMinSecond:
                        year = value.Hour;
                        month = value.Minute;
                        day = value.Second;
                        break;
                    case DateTimeType.TimeMin:
                        year = value.Hour;
                        month = value.Minute;
                        break;
                    default:
                        year = value.Year;
                        month = value.Month;
                        day = value.Day;
                        break;
                }
                InvalidateRegion(this);
            }
        }
        /// <summary>
        /// Set to true just before the calendar dropdown opens; cleared when the dropdown closes or
        /// when a date is picked.
        /// </summary>
        public bool IsCalendarShowing { get; set; }

        /// <summary>
        /// True while a segment is open for editing, because only the Show methods make the box
        /// visible.
        /// </summary>
        public bool EditTextBoxVisible
        {
            get { return txtBox.Visible; }
        }
        /// <summary>
        /// When false, OnMouseDown returns at once, so no segment can be opened. If a box is
        /// already open, it is closed through HideTextBox, which commits its text and can raise
        /// ValueChanged.
        /// </summary>
        public  bool Eabled
        {
            get { return eabled; }
            set 
            { 
                eabled = value;
                if(txtBox.Visible&&!eabled)
                {
                    HideTextBox();
                }          
            }
        }
      
        /// <summary>
        /// Also chooses the separator drawn between segments: '-' for dates and ':' for both time
        /// modes. The segment widths depend on the type too, but they are rebuilt only in
        /// OnSizeChanged, so new widths take effect on the next size change.
        /// </summary>
        public DateTimeType TimeType
        {
            get { return dateTimeType; }
            set
            {
                dateTimeType = value;
                switch (value)
                {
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

        public Boolean IsDrawBorder { get; set; }

        public Pen BorderPen { get; set; }

        /// <summary>
        /// Chooses the path built by DrawRoundRect over a plain rectangle when the border is drawn.
        /// </summary>
        public Boolean IsRadiusRect { get; set; }

        /// <summary>
        /// Width and height of each corner arc's bounding square, in pixels; 0 makes DrawRoundRect
        /// add nothing to the path.
        /// </summary>
        public Int32 Radius { get; set; }

        /// <summary>
        /// When false, every Show method returns before showing the box, so clicks and arrow keys
        /// leave no segment open.
        /// </summary>
        public Boolean IsAllEdit { get; set; }

        /// <summary>
        /// Segment rectangles in ParentControl coordinates, rebuilt by OnSizeChanged. Every handler
        /// tests them with Contains(txtBox.Location) to learn which segment is being edited.
        /// </summary>
        private Rectangle yearRect = new Rectangle();
        private Rectangle monthRect = new Rectangle();
        private Rectangle dayRect = new Rectangle();
        /// <summary>
        /// Calendar icon area, assigned only while drawing in date mode. Until the first paint it
        /// is an empty rectangle, and a click there cannot open the dropdown.
        /// </summary>
        private Rectangle imageRect = new Rectangle();
        /// <summary>
        /// Areas where the two separators are drawn; they are not used for hit testing.
        /// </summary>
        private Rectangle lineRect = new Rectangle();
        private Rectangle lineRect1 = new Rectangle();
        /// <summary>
        /// Last non-digit character captured by KeyDown. TextChanged strips it from the text and
        /// then resets it to empty.
        /// </summary>
        private string strTxtKeyDown = "";
        /// <summary>
        /// Last digit character captured by KeyDown. While it is non-empty and no non-digit is
        /// pending, TextChanged applies the length and range rules.
        /// </summary>
        private string keyValue = "";
        /// <summary>
        /// Separator drawn in lineRect and lineRect1; TimeType keeps it in step with the mode.
        /// </summary>
        private string strSplit = "-";
        /// <summary>
        /// Starts in date mode with today's date. Ini must run before Eabled is assigned, because
        /// the Eabled setter reads txtBox.Visible. Subscribes to the shared
        /// CtrlCommon.OuterMouseDown event, which Dispose removes again.
        /// </summary>
        public DateTimeChart(Control pControl)
        {
            ParentControl = pControl;
            dateTimeType = DateTimeType.DateTime;
            DateTime dateTime = DateTime.Now;
            year = dateTime.Year;
            month = dateTime.Month;
            day = dateTime.Day;
            IsDrawBorder = true;
            BorderPen = PenManager.Pen_171_171_171;
            Radius = 5;
            IsAllEdit = true;
            Ini();
            Eabled = true;
            CtrlCommon.OuterMouseDown += CtrlCommon_OuterMouseDown;

        }

        /// <summary>
        /// Creates the single edit TextBox, hidden and borderless, hooks its events, and creates
        /// the calendar dropdown. Any exception is logged and swallowed, which can leave txtBox or
        /// monthCalendarDrop unset.
        /// </summary>
        private void Ini()
        {
            try
            {
                txtBox = new TextBox();
                txtBox.CreateControl();
                txtBox.Visible = false;
                txtBox.BorderStyle = BorderStyle.None;
                txtBox.Height = 15;
                txtBox.Font = new System.Drawing.Font("微软雅黑", 9.4F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                txtBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                txtBox.TextChanged += new System.EventHandler(txtBox_TextChanged);
                txtBox.KeyDown += new KeyEventHandler(txtBox_KeyDown);
                txtBox.VisibleChanged += TxtBox_VisibleChanged;
                monthCalendarDrop = new CalendarDrop();
                monthCalendarDrop.MonthCalendarSelected += new CalendarDrop.MonthCalendarSelectedHandler(monthCalendarDrop_MonthCalendarSelected);
                monthCalendarDrop.CalendarDropClosing += new ToolStripDropDownClosingEventHandler(monthCalendarDrop_CalendarDropClosing);
                // Adding the box to the parent puts its Location in the same coordinates as the
                // segment rectangles.
                ParentControl.Controls.Add(txtBox);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }

        private delegate void AddControlDelegate();
        private void AddControl()
        {
            ParentControl.Controls.Add(txtBox);
        }
        /// <summary>
        /// 修正日期是否爆表
        /// </summary>
        private void MonthDays()
        {
            // Lowers day to the last day of the month when it is too large; for example,
            // 2024-04-31 becomes 2024-04-30. A smaller day is left alone. DaysInMonth throws when
            // month is outside 1–12 or year outside 1–9999, so the fields must already hold date
            // parts.
            int intDays = DateTime.DaysInMonth(year, month);
            if (day > intDays)
                day = intDays;
        }

        private void TxtBox_VisibleChanged(object sender, EventArgs e)
        {
            // Keeps the box disabled whenever it is hidden, so a hidden box takes no keyboard
            // input.
            txtBox.Enabled = txtBox.Visible;
        }

        private void CtrlCommon_OuterMouseDown(MouseEventArgs e)
        {
            // Handles mouse-downs reported by CtrlCommon. A press outside this element's
            // ClientRectangle while a segment is open commits and closes it through HideTextBox.
            if (!(txtBox.Visible && !ClientRectangle.Contains(e.Location))) return;
            HideTextBox();
        }

        void monthCalendarDrop_CalendarDropClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Only clears the flag; closing the dropdown alone does not change the value.
            if (IsCalendarShowing)
                IsCalendarShowing = false;
        }

        void monthCalendarDrop_MonthCalendarSelected(DateTime selectedDateTime)
        {
            // Takes all three parts of the picked date. If the box sits on a segment, its text is
            // rewritten so that a later ModifyValue does not restore the old number.
            year = selectedDateTime.Year;
            month = selectedDateTime.Month;
            day = selectedDateTime.Day;
            if (yearRect.Contains(txtBox.Location))
            {
                txtBox.Text = year.ToString();
            }
            else if (monthRect.Contains(txtBox.Location))
            {
                // Two-digit form matching ShowMonth; for example, 7 becomes "07".
                txtBox.Text = month <= 9 ? "0" + month.ToString() : month.ToString();
            }
            else if (dayRect.Contains(txtBox.Location))
            {
                txtBox.Text = day <= 9 ? "0" + day.ToString() : day.ToString();
            }
            // ValueChanged is raised on every pick, even when the same date is chosen again,
            // because no old value is compared here.
            IsCalendarShowing = false;
            InvalidateRegion(this);
            if (ValueChanged != null)
                ValueChanged(Value);
        }
        /// <summary>
        /// 记录键盘事件
        /// </summary>
        /// <param name="e"></param>
        void txtBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Navigation keys act only while the box is shown. oldValue is read first, and reading
            // it already clamps the day, so the later comparison sees only the change made by the
            // key.
            if (txtBox.Visible)
            {
                DateTime oldValue = Value;
                switch (e.KeyCode)
                {
                    // Tab and Right commit the open segment, then open the next one with
                    // wrap-around: year, month, day in date and TimeMinSecond modes, and hour,
                    // minute in TimeMin. ModifyValue hides the box but leaves its Location in
                    // place, which the following Contains tests rely on.
                    case Keys.Tab:
                    case Keys.Right:
                        ModifyValue();
                        switch (dateTimeType)
                        {
                            case DateTimeType.DateTime:
                                if (yearRect.Contains(txtBox.Location))
                                {
                                    ShowMonth();
                                }
                                else if (monthRect.Contains(txtBox.Location))
                                {
                                    ShowDay();
                                }
                                else if (dayRect.Contains(txtBox.Location))
                                {
                                    ShowYear();
                                }
                                break;
                            case DateTimeType.TimeMinSecond:
                                if (yearRect.Contains(txtBox.Location))
                                {
                                    ShowTimeTextBox(month.ToString(), monthRect);
                                }
                                else if (monthRect.Contains(txtBox.Location))
                                {
                                    ShowTimeTextBox(day.ToString(), dayRect);
                                }
                                else if (dayRect.Contains(txtBox.Location))
                                {
                                    ShowTimeTextBox(year.ToString(), yearRect);
                                }
                                break;
                            case DateTimeType.TimeMin:
                                if (yearRect.Contains(txtBox.Location))
                                {
                                    ShowTimeTextBox(month.ToString(), monthRect);
                                }
                                else if (monthRect.Contains(txtBox.Location))
                                {
                                    ShowTimeTextBox(year.ToString(), yearRect);
                                }
                                break;
                        }
                        InvalidateRegion(this);
                        if (ValueChanged != null && oldValue != Value) ValueChanged(Value);
                        // Returning here skips the character capture at the end of the method, so
                        // Tab and Right never reach strTxtKeyDown or keyValue.
                        return;
                    // Left walks the segments in reverse order. In TimeMin there are only two
                    // segments, so both directions toggle between hour and minute.
                    case Keys.Left:
                        ModifyValue();
                        switch (dateTimeType)
                        {
                            case DateTimeType.DateTime:
                                if (yearRect.Contains(txtBox.Location))
                                {
                                    ShowDay();
                                }
                                else if (monthRect.Contains(txtBox.Location))
                                {
                                    ShowYear();
                                }
                                else if (dayRect.Contains(txtBox.Location))
                                {
                                    ShowMonth();
                                }
                                break;
                            case DateTimeType.TimeMinSecond:
                                if (yearRect.Contains(txtBox.Location))
                                {
                                    ShowTimeTextBox(day.ToString(), dayRect);
                                }
                                else if (monthRect.Contains(txtBox.Location))
                                {
                                    ShowTimeTextBox(year.ToString(), yearRect);
                                }
                                else if (dayRect.Contains(txtBox.Location))
                                {
                                    ShowTimeTextBox(month.ToString(), monthRect);
                                }
                                break;
                            case DateTimeType.TimeMin:
                                if (yearRect.Contains(txtBox.Location))
                                {
                                    ShowTimeTextBox(month.ToString(), monthRect);
                                }
                                else if (monthRect.Contains(txtBox.Location))
                                {
                                    ShowTimeTextBox(year.ToString(), yearRect);
                                }
                                break;
                        }
                        InvalidateRegion(this);
                        if (ValueChanged != null && oldValue != Value) ValueChanged(Value);
                        return;
                    // Up commits the typed text, then adds one to the segment up to a limit: 23
                    // for hours, 12 for months, 59 for minutes and seconds, and the month's length
                    // for days. The date year has no limit. Example: with the month of 2024-01-31
                    // open, Up gives month 2, and the Value read below clamps the day to 29, so
                    // ValueChanged receives 2024-02-29.
                    case Keys.Up:
                        ModifyValue();
                        if (yearRect.Contains(txtBox.Location))
                        {
                            if (dateTimeType == DateTimeType.DateTime)
                            {
                                year = year + 1;
                                ShowYear();
                            }
                            else
                            {
                                if (year < 23) year = year + 1;
                                ShowTimeTextBox(year.ToString(), yearRect);
                            }
                        }
                        else if (monthRect.Contains(txtBox.Location))
                        {
                            if (dateTimeType == DateTimeType.DateTime)
                            {
                                if (month < 12) month = month + 1;
                                ShowMonth();
                            }
                            else
                            {
                                if (month < 59) month = month + 1;
                                ShowTimeTextBox(month.ToString(), monthRect);
                            }
                        }
                        else if (dayRect.Contains(txtBox.Location))
                        {
                            // TimeMin has no case here because it shows no seconds segment.
                            switch (dateTimeType)
                            {
                                case DateTimeType.DateTime:
                                    int intDays = DateTime.DaysInMonth(year, month);
                                    if (day < intDays) day = day + 1;
                                    ShowDay();
                                    break;
                                case DateTimeType.TimeMinSecond:
                                    if (day < 59) day = day + 1;
                                    ShowTimeTextBox(day.ToString(), dayRect);
                                    break;
                            }
                        }
                        InvalidateRegion(this);
                        if (ValueChanged != null && oldValue != Value) ValueChanged(Value);
                        return;
                    // Down mirrors Up, with lower limits of 1 for date months and days and 0 for
                    // hours, minutes and seconds; the date year is not limited. Unlike the other
                    // navigation keys, this case ends with break, so the key also passes through
                    // the character capture below.
                    case Keys.Down:
                        ModifyValue();
                        if (yearRect.Contains(txtBox.Location))
                        {
                            if (dateTimeType == DateTimeType.DateTime)
                            {
                                year = year - 1;
                                ShowYear();
                            }
                            else
                            {
                                if (year > 0) year = year - 1;
                                ShowTimeTextBox(year.ToString(), yearRect);
                            }
                        }
                        else if (monthRect.Contains(txtBox.Location))
                        {
                            if (dateTimeType == DateTimeType.DateTime)
                            {
                                if (month > 1) month = month - 1;
                                ShowMonth();
                            }
                            else
                            {
                                if (month > 0) month = month - 1;
                                ShowTimeTextBox(month.ToString(), monthRect);
                            }
                        }
                        else if (dayRect.Contains(txtBox.Location))
                        {
                            switch (dateTimeType)
                            {
                                case DateTimeType.DateTime:
                                    if (day > 1) day = day - 1;
                                    ShowDay();
                                    break;
                                case DateTimeType.TimeMinSecond:
                                    if (day > 0) day = day - 1;
                                    ShowTimeTextBox(day.ToString(), dayRect);
                                    break;
                            }
                        }
                        InvalidateRegion(this);
                        if (ValueChanged != null && oldValue != Value) ValueChanged(Value);
                        break;
                }
            }

            // Turns the virtual key into the character it would type under the current Shift and
            // Caps Lock state. A key that types nothing gives an empty string, and only the first
            // of up to two characters is kept.
            byte[] keyState = new byte[256];
            GetKeyboardState(keyState);
            StringBuilder stringBuilder = new StringBuilder(2);
            ToAscii((uint)e.KeyCode, 0, keyState, stringBuilder, 0);
            string strKeyValue = stringBuilder.ToString();
            if (!string.IsNullOrEmpty(strKeyValue) && strKeyValue.Length > 1)
                strKeyValue = strKeyValue.Substring(0, 1);
            // A digit is stored in keyValue for the range rules in TextChanged. Any other result,
            // including the empty string, goes to strTxtKeyDown; a non-empty value there makes
            // TextChanged strip that character.
            switch (strKeyValue)
            {
                case "0":
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                    keyValue = strKeyValue;
                    break;
                default:
                    strTxtKeyDown = strKeyValue;
                    break;
            }
        }

        void txtBox_TextChanged(object sender, EventArgs e)
        {
            // KeyDown runs before the typed character reaches the text, so this handler judges the
            // change using the key captured just before. A pending non-digit is removed from the
            // whole text, compared in lower case, which also lowercases the text. Otherwise, after
            // a digit, the text is trimmed and range-checked for the segment the box is on.
            int position = txtBox.SelectionStart;
            if (!string.IsNullOrEmpty(strTxtKeyDown))
            {
                txtBox.Text = txtBox.Text.ToLower().Replace(strTxtKeyDown.ToLower(), "");
            }
            else
            {
                if (!string.IsNullOrEmpty(keyValue))
                {
                    if (yearRect.Contains(txtBox.Location))
                    {
                        if (!string.IsNullOrEmpty(txtBox.Text))
                        {
                            if (dateTimeType == DateTimeType.DateTime)
                            {
                                // A caret past the fourth character means a fifth digit was typed,
                                // and the character just before the new digit is dropped. Example:
                                // "20245" with the caret at 5 loses index 3 and becomes "2025".
                                if (position > 4)
                                    txtBox.Text = txtBox.Text.Remove((position - 2), 1);
                            }
                            else
                            {
                                // The hour segment keeps two digits, and an hour above 23 resets
                                // to "0". Example: "157" with the caret at 3 loses index 1 and
                                // becomes "17".
                                if (position > 2)
                                    txtBox.Text = txtBox.Text.Remove((position - 2), 1);
                                int intYear = int.Parse(txtBox.Text);
                                if (intYear > 23)
                                    txtBox.Text = "0";
                            }
                        }
                    }
                    else if (monthRect.Contains(txtBox.Location))
                    {
                        if (!string.IsNullOrEmpty(txtBox.Text))
                        {
                            // Same two-digit trimming; a month above 12 resets to "01" and a
                            // minute above 59 resets to "0". Example: "129" with the caret at 3
                            // becomes "19", which is over 12 and so becomes "01".
                            if (position > 2)
                                txtBox.Text = txtBox.Text.Remove((position - 2), 1);
                            int intMonth = int.Parse(txtBox.Text);
                            if (dateTimeType == DateTimeType.DateTime)
                            {
                                if (intMonth > 12)
                                    txtBox.Text = "01";
                            }
                            else
                            {
                                if (intMonth > 59)
                                    txtBox.Text = "0";
                            }
                        }
                    }
                    else if (dayRect.Contains(txtBox.Location) && dateTimeType != DateTimeType.TimeMin)
                    {
                        // Day or second. The day limit comes from the current year and month
                        // fields; for example, 30 in February 2023 resets to "01".
                        if (!string.IsNullOrEmpty(txtBox.Text))
                        {
                            if (position > 2)
                                txtBox.Text = txtBox.Text.Remove((position - 2), 1);
                            int intDay = int.Parse(txtBox.Text);
                            if (dateTimeType == DateTimeType.DateTime)
                            {
                                if (intDay > DateTime.DaysInMonth(year, month))
                                    txtBox.Text = "01";
                            }
                            else
                            {
                                if (intDay > 59)
                                    txtBox.Text = "0";
                            }

                        }
                    }
                }
            }
            // Reset after every change, so a stale non-digit does not block the digit rules on
            // later edits.
            strTxtKeyDown = "";
            txtBox.SelectionLength = txtBox.TextLength;
        }

        /// <summary>
        /// Pads the year to four digits; for example, 987 gives "0987". A string longer than four
        /// characters matches no case and yields the empty string.
        /// </summary>
        private string YearToString()
        {
            string strYear = "";
            switch (year.ToString().Length)
            {
                case 0:
                    strYear = "0000";
                    break;
                case 1:
                    strYear = "000" + year.ToString();
                    break;
                case 2:
                    strYear = "00" + year.ToString();
                    break;
                case 3:
                    strYear = "0" + year.ToString();
                    break;
                case 4:
                    strYear = year.ToString();
                    break;
            }
            return strYear;
        }

        /// <summary>
        /// Writes the open segment's text back to its field and hides the box. Empty text keeps the
        /// old value, and text that is not an integer makes Convert.ToInt32 throw. The segment is
        /// found from the box Location, so this must run before a Show method moves the box. Zero
        /// is raised to 1 for the year, and for months and days in date mode. In date mode the day
        /// is then clamped to the month.
        /// </summary>
        private void ModifyValue()
        {
            if (yearRect.Contains(txtBox.Location))
            {
                if (!string.IsNullOrEmpty(txtBox.Text)) year = Convert.ToInt32(txtBox.Text);
                if (year == 0)
                {
                    txtBox.Text = "1";
                    year = 1;
                }
                txtBox.Visible = false;
            }
            else if (monthRect.Contains(txtBox.Location))
            {
                if (!string.IsNullOrEmpty(txtBox.Text)) month = Convert.ToInt32(txtBox.Text);
                if (month == 0 && dateTimeType == DateTimeType.DateTime) month = 1;
                txtBox.Visible = false;
            }
            else if (dayRect.Contains(txtBox.Location))
            {
                if (!string.IsNullOrEmpty(txtBox.Text)) day = Convert.ToInt32(txtBox.Text);
                if (day == 0 && dateTimeType == DateTimeType.DateTime) day = 1;
                txtBox.Visible = false;
            }
            else
            {
                txtBox.Visible = false;
            }
            if (dateTimeType != DateTimeType.TimeMinSecond && dateTimeType != DateTimeType.TimeMin) MonthDays();
        }

        /// <summary>
        /// Places the box inside yearRect, centred vertically, then shows, focuses and fills it.
        /// The text is set last because assigning it raises TextChanged, whose rules read the box
        /// Location set just above.
        /// </summary>
        private void ShowYear()
        {
            if (!IsAllEdit) return;
            txtBox.Width = yearRect.Width;
            txtBox.Location = new Point(yearRect.Left + DPIHelper.Instance.GetDPIValue(0), yearRect.Y + (yearRect.Height - txtBox.Height) / 2 - 1);
            txtBox.Visible = true;
            txtBox.Focus();
            txtBox.Text = YearToString();
        }
        private void ShowMonth()
        {
            if (!IsAllEdit) return;
            txtBox.Width = monthRect.Width;
            // Centring uses yearRect.Height, which equals monthRect.Height because OnSizeChanged
            // gives every segment the same height.
            txtBox.Location = new Point(monthRect.Left + DPIHelper.Instance.GetDPIValue(2), monthRect.Y + (yearRect.Height - txtBox.Height) / 2 - 1);
            txtBox.Visible = true;
            txtBox.Focus();
            txtBox.Text = month < 10 ? "0" + month.ToString() : month.ToString();
        }
        private void ShowDay()
        {
            if (!IsAllEdit) return;
            txtBox.Width = dayRect.Width;
            txtBox.Location = new Point(dayRect.Left + DPIHelper.Instance.GetDPIValue(2), dayRect.Y + (yearRect.Height - txtBox.Height) / 2 - 1);
            txtBox.Visible = true;
            txtBox.Focus();
            // Zero-padded to two digits; for example, day 5 shows "05".
            txtBox.Text = day < 10 ? "0" + day.ToString() : day.ToString();
        }

        /// <summary>
        /// Time segments use a fixed scaled width of 17 and a 3-pixel top offset instead of the
        /// segment width and centring. The caller supplies the text, which is not zero-padded.
        /// </summary>
        private void ShowTimeTextBox(string text, Rectangle rect)
        {
            if (!IsAllEdit) return;
            txtBox.Width = DPIHelper.Instance.GetDPIValue(17);
            txtBox.Location = new Point(rect.Left + DPIHelper.Instance.GetDPIValue(4), rect.Y + 3);
            txtBox.Visible = true;
            txtBox.Focus();
            txtBox.Text = text;
        }
        /// <summary>
        /// Fills the area white, draws the border, then draws the segments. The year is padded to
        /// four digits and the month to two only in date mode; the day is always two-digit and is
        /// omitted in TimeMin. Only date mode draws the calendar icon, and that is where imageRect,
        /// which OnMouseDown tests, gets its value.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.FillRectangle(BrushManager.Brush_255_255_255, ClientRectangle);
            if (IsDrawBorder)
            {
                GraphicsPath graphicsPath = new GraphicsPath();
                DrawRoundRect(graphicsPath);
                if (IsRadiusRect && graphicsPath != null)
                {
                    graphics.DrawPath(BorderPen, graphicsPath);
                }
                else
                {
                    graphics.DrawRectangle(BorderPen, ClientRectangle);
                }
            }
            string year2 = dateTimeType == DateTimeType.DateTime ? YearToString() : year.ToString();
            graphics.DrawString(year2, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_56_56_56, yearRect, StringFormatManager.StringFormat_VCenter_HLeft);
            graphics.DrawString(strSplit, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_56_56_56, lineRect, StringFormatManager.StringFormat_VCenter_HCenter);
            var month2 = dateTimeType != DateTimeType.DateTime ? month.ToString() : (month >= 10 ? month.ToString() : ("0" + month.ToString()));
            graphics.DrawString(month2, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_56_56_56, monthRect, StringFormatManager.StringFormat_VCenter_HCenter);
            graphics.DrawString(strSplit, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_56_56_56, lineRect1, StringFormatManager.StringFormat_VCenter_HCenter);
            if (dateTimeType != DateTimeType.TimeMin)
            {
                graphics.DrawString(day >= 10 ? day.ToString() : ("0" + day.ToString()), FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_56_56_56, dayRect, StringFormatManager.StringFormat_VCenter_HCenter);
            }
            if (dateTimeType != DateTimeType.DateTime) return;
            var wImg = DPIHelper.Instance.GetDPIValue(ImageIconManager.Calendar_Image.Width);
            var hImg = DPIHelper.Instance.GetDPIValue(ImageIconManager.Calendar_Image.Height);
            // The icon is drawn at its DPI-scaled size, right-aligned 3 scaled pixels from the
            // right edge and centred vertically.
            imageRect = new Rectangle(Right - DPIHelper.Instance.GetDPIValue(3) - wImg, Top + Height / 2 - hImg / 2, wImg, hImg);
            graphics.DrawImage(ImageIconManager.Calendar_Image, imageRect);
        }

        /// <summary>
        /// Builds a closed outline clockwise from the top-left corner: four 90-degree arcs with a
        /// Radius-sized bounding square, joined by straight edges. The bottom edge and lower arcs
        /// use Bottom - 1.
        /// </summary>
        private void DrawRoundRect(GraphicsPath graphicsPath)
        {
            if (Radius == 0) return;
            graphicsPath.AddArc(Left, Top, Radius, Radius, 180, 90);
            graphicsPath.AddLine(Left + Radius, Top, Right - Radius, Top);
            graphicsPath.AddArc(Right - Radius, Top, Radius, Radius, 270, 90);
            graphicsPath.AddLine(Right, Top + Radius, Right, Bottom - Radius - 1);
            graphicsPath.AddArc(Right - Radius, Bottom - Radius - 1, Radius, Radius, 0, 90);
            graphicsPath.AddLine(Right - Radius, Bottom - 1, Left + Radius, Bottom - 1);
            graphicsPath.AddArc(Left, Bottom - Radius - 1, Radius, Radius, 90, 90);
            graphicsPath.AddLine(Left, Bottom - Radius - 1, Left, Top + Radius);
            graphicsPath.CloseAllFigures();
        }

        public enum EditTextLocation
        {
            None,
            Year,
            Month,
            Day,
            Hour,
            Minute,
            Second
        };

        /// <summary>
        /// Receives the new Value after a navigation key, a calendar pick or HideTextBox changes
        /// it.
        /// </summary>
        public delegate void ValueChangedHander(DateTime dateTime);
        public event ValueChangedHander ValueChanged;


        private delegate void IniDelegate();
        #region 控件变量定义
        /// <summary>
        /// 月历
        /// </summary>
        private CalendarDrop monthCalendarDrop;
        #endregion

        /// <summary>
        /// Opens the year segment for editing; with IsAllEdit false it does nothing.
        /// </summary>
        public void Focus()
        {
            ShowYear();
        }

        /// <summary>
        /// Same result as EditTextBoxVisible.
        /// </summary>
        public bool NumericVisible
        {
            get
            {
                return txtBox.Visible;
            }
        }

        /// <summary>
        /// Target of the Invoke in OnSizeChanged.
        /// </summary>
        private void SetTextBoxVisible()
        {
            txtBox.Visible = false;
        }
        /// <summary>
        /// Commits and closes the open segment. newValue holds the value read before the commit, so
        /// the final comparison raises ValueChanged only on a real change. Hiding comes before
        /// ModifyValue, which still finds the segment because hiding does not move the box. Focus
        /// then moves to ParentControl.
        /// </summary>
        public void HideTextBox()
        {
            if (!txtBox.Visible) return;
            DateTime newValue = Value;
            txtBox.Visible = false;
            ModifyValue();
            InvalidateRegion(this);
            if (ParentControl != null)
                ParentControl.Focus();

            if (ValueChanged != null && newValue != Value)
                ValueChanged(Value);
        }

        /// <summary>
        /// Ignored while disabled. An open segment is committed first, then the clicked segment is
        /// opened. In date mode, a click on the icon opens the dropdown instead, just below this
        /// element at (Left, Bottom + 1), with the current Value. A click on no segment leaves the
        /// box hidden, because ModifyValue has already hidden it.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!Eabled) return;
            base.OnMouseDown(sender, e);
            if (txtBox.Visible) ModifyValue();
            switch (dateTimeType)
            {
                case DateTimeType.DateTime:
                    if (yearRect.Contains(e.Location))
                    {
                        ShowYear();
                    }
                    else if (monthRect.Contains(e.Location))
                    {
                        ShowMonth();
                    }
                    else if (dayRect.Contains(e.Location))
                    {
                        ShowDay();
                    }
                    else if (imageRect.Contains(e.Location))//时间日历
                    {
                        if (ParentControl != null)
                        {
                            IsCalendarShowing = true;
                            monthCalendarDrop.Show(ParentControl, new Point(Left, Bottom + 1), Value);
                        }
                    }
                    break;
                case DateTimeType.TimeMinSecond:
                    if (yearRect.Contains(e.Location))
                    {
                        ShowTimeTextBox(year.ToString(), yearRect);
                    }
                    else if (monthRect.Contains(e.Location))
                    {
                        ShowTimeTextBox(month.ToString(), monthRect);
                    }
                    else if (dayRect.Contains(e.Location))
                    {
                        ShowTimeTextBox(day.ToString(), dayRect);
                    }
                    break;
                case DateTimeType.TimeMin:
                    if (yearRect.Contains(e.Location))
                    {
                        ShowTimeTextBox(year.ToString(), yearRect);
                    }
                    else if (monthRect.Contains(e.Location))
                    {
                        ShowTimeTextBox(month.ToString(), monthRect);
                    }
                    break;
            }
            InvalidateRegion(this);
        }

        /// <summary>
        /// Lays out the segments left to right in scaled pixels, each as tall as the element: year
        /// (37 wide for dates, 22 for times), a 4-wide separator, month (22), a second separator,
        /// then day (22, not rebuilt in TimeMin). Before scaling, with Left at 0 in date mode, this
        /// gives year 2–39, separator 39–43, month 44–66, separator 68–72 and day 73–95.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            int iwidth = DPIHelper.Instance.GetDPIValue(1);
            int widthLine = DPIHelper.Instance.GetDPIValue(22);
            var yearWidth = dateTimeType == DateTimeType.DateTime ? DPIHelper.Instance.GetDPIValue(37) : widthLine;
            yearRect = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(2), Top + iwidth, yearWidth, Height);
            lineRect = new Rectangle(yearRect.Right, yearRect.Top + iwidth, DPIHelper.Instance.GetDPIValue(4), yearRect.Height);

            monthRect = new Rectangle(lineRect.Right + iwidth, yearRect.Top, widthLine, yearRect.Height);
            lineRect1 = new Rectangle(monthRect.Right + DPIHelper.Instance.GetDPIValue(2), lineRect.Top, lineRect.Width, yearRect.Height);
            if (dateTimeType != DateTimeType.TimeMin)
                dayRect = new Rectangle(lineRect1.Right + iwidth, yearRect.Top, monthRect.Width, yearRect.Height);
            try
            {
                // A collapsed element hides the open box through Invoke on the box; any failure is
                // logged rather than thrown.
                if (Height <= 0 && txtBox.Visible)
                {
                    SetTextBoxVisibleHandler setTextBoxVisibleHandler = new SetTextBoxVisibleHandler(SetTextBoxVisible);
                    txtBox.Invoke(setTextBoxVisibleHandler);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("选股器-OnSizeChanged：" + ex.Message + ex.StackTrace);
            }
            InvalidateRegion(this);
        }

        /// <summary>
        /// Unhooks the shared CtrlCommon event first so it no longer calls into this element, then
        /// detaches and disposes the box and the dropdown and drops ValueChanged and the parent.
        /// Removing handlers through new delegate instances works because delegates compare equal
        /// by target and method. Exceptions are logged and swallowed.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                CtrlCommon.OuterMouseDown -= CtrlCommon_OuterMouseDown;
                base.Dispose();
                BorderPen = null;
                if (txtBox != null)
                {
                    txtBox.TextChanged -= new System.EventHandler(txtBox_TextChanged);
                    txtBox.KeyDown -= new KeyEventHandler(txtBox_KeyDown);
                    txtBox.VisibleChanged -= TxtBox_VisibleChanged;
                    txtBox.Dispose();
                    txtBox = null;
                }
                if (monthCalendarDrop != null)
                {
                    monthCalendarDrop.MonthCalendarSelected -= new CalendarDrop.MonthCalendarSelectedHandler(monthCalendarDrop_MonthCalendarSelected);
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
        #region 字段定义
        /// <summary>
        /// In the time modes these hold hour, minute and second; Value maps them back to a
        /// DateTime.
        /// </summary>
        private int year;
        private int month;
        private int day;
        /// <summary>
        /// The one edit box shared by all segments; its Location records which segment is open.
        /// </summary>
        private TextBox txtBox;
        private Boolean eabled;
        /// <summary>
        /// 时间类型
        /// </summary>
        private DateTimeType dateTimeType;
        #endregion

        private delegate void SetTextBoxVisibleHandler();
    }
}
