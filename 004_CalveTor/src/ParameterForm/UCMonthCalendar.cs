/*
 * Shows a MonthCalendar, limited to a single date, in a PopupControlHostNew popup sized to the
 * calendar. Picking a date forwards the calendar's DateSelected to the public DateSelected
 * delegate, and closing the host raises PopupClosed. SetDefaultDateTime and SetMinDateTime adjust
 * the calendar directly. Dispose clears both callbacks and releases the calendar and host.
 */
using System;
using System.Windows.Forms;
using CalveTor.UI.Base;

namespace CalveTor.ParameterForm
{
    public class UCMonthCalendar:IDisposable
    {
        private PopupControlHostNew _PopupInfoTipHost;
        private MonthCalendar _MonthCalendar;

        /// <summary>
        /// This is the same instance as _MonthCalendar, assigned at the end of the constructor, so
        /// callers configure the shown calendar directly.
        /// </summary>
        public MonthCalendar MonthCalendarControl;

        public int Width
        {
            get { return _PopupInfoTipHost.Width; }
            set { _PopupInfoTipHost.Width = value; }
        }

        public int Height
        {
            get { return _PopupInfoTipHost.Height; }
            set { _PopupInfoTipHost.Height = value; }
        }

        /// <summary>
        /// A public delegate field rather than an event, so a caller can assign it outright,
        /// replacing any earlier handler.
        /// </summary>
        public  DateRangeEventHandler DateSelected;
        public event EventHandler PopupClosed;

        public UCMonthCalendar()
        {
            _MonthCalendar = new MonthCalendar();
            _MonthCalendar.DateSelected += new DateRangeEventHandler(_MonthCalendar_DateSelected);
            _MonthCalendar.Enabled = true;
            // With at most one day selectable, the forwarded range has equal start and end.
            _MonthCalendar.MaxSelectionCount = 1;
            _PopupInfoTipHost = new PopupControlHostNew(_MonthCalendar);
            _PopupInfoTipHost.AutoSize=true;
            _PopupInfoTipHost.Width = _MonthCalendar.Width;
            _PopupInfoTipHost.Height = _MonthCalendar.Height;
            _PopupInfoTipHost.PopupClosed+=new EventHandler(_PopupInfoTipHost_PopupClosed);

            MonthCalendarControl = _MonthCalendar;
        
        }

        void _PopupInfoTipHost_PopupClosed(object sender,EventArgs e)
        {
            // Subscribers receive null for both sender and arguments.
            if (PopupClosed != null) PopupClosed(null, null);
        }
      
        public void SetDefaultDateTime(DateTime dt)
        {
            // SetDate throws ArgumentOutOfRangeException for a date outside MinDate..MaxDate, so
            // after SetMinDateTime the default must not be earlier than the minimum.
            _MonthCalendar.SetDate(dt);
        }
        public void SetMinDateTime(DateTime minDate)
        {
            _MonthCalendar.MinDate = minDate;
        }

        private void _MonthCalendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            if (DateSelected != null)
            {
                DateSelected(sender, e);

            }
        }

        public bool IsShowIng
        {
            get { return _PopupInfoTipHost.IsShowing; }
        }

        Control control;
        public void Show(Control control, int x, int y)
        {

            // The caller's anchor control is kept only as a reference; the caller owns it, so
            // Dispose lets go of it without disposing it.
            this.control = control;

            _PopupInfoTipHost.Show(control, x, y);
        }

        
        public void Close()
        {
            _PopupInfoTipHost.Close();
        }


        public void Dispose()
        {
            try
            {
                DateSelected = null;
                PopupClosed = null;
                if (_MonthCalendar != null)
                {
                    _MonthCalendar.Dispose();
                    _MonthCalendar = null;
                }
                if (control != null)
                {
                    control = null;
                }
                if (MonthCalendarControl != null)
                {
                    // This is the calendar disposed just above, so the call lands on an already
                    // disposed control.
                    MonthCalendarControl.Dispose();
                    MonthCalendarControl = null;
                }

                if (_PopupInfoTipHost != null)
                {
                    try { _PopupInfoTipHost.Dispose(); }
                    catch { }
                    _PopupInfoTipHost = null;
                }
            }
            catch
            { }
        }
    }
}
