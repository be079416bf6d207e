/*
 * Wraps a one-date month calendar in a popup host. The constructor builds both and wires the
 * calendar's DateSelected and the host's Closing. Show sizes the host to the calendar and opens
 * it. A picked day first closes the popup and is then passed on through MonthCalendarSelected,
 * while every closing of the host is relayed unchanged through CalendarDropClosing. Dispose drops
 * subscribers and releases the calendar before the host.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.ParameterForm;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// Month calendar shown in a popup under a drawn date field; picking a day closes it and
    /// raises MonthCalendarSelected with that day.
    /// </summary>
    public class CalendarDrop : IDisposable
    {
        private PopupControlHostNew popupHost;
        private MonthCalendar monthCalendar;

        public delegate void MonthCalendarSelectedHandler(DateTime selectedDateTime);

        public event MonthCalendarSelectedHandler MonthCalendarSelected;

        public event ToolStripDropDownClosingEventHandler CalendarDropClosing;

        public CalendarDrop()
        {
            monthCalendar = new MonthCalendar();
            // Only one day can be selected, so e.Start in the DateSelected handler is the whole
            // selection.
            monthCalendar.MaxSelectionCount = 1;
            monthCalendar.DateSelected += new DateRangeEventHandler(monthCalendar_DateSelected);
            popupHost = new PopupControlHostNew(monthCalendar);
            popupHost.AutoSize = false;
            popupHost.Closing += new ToolStripDropDownClosingEventHandler(popupHost_Closing);
        }

        /// <summary>
        /// Opens the calendar at the location (in the control's coordinates) on the given day.
        /// </summary>
        public void Show(Control control, Point location, DateTime dateTime)
        {
            // A date outside MinDate..MaxDate is not assigned, because MonthCalendar throws on
            // such a value; the previous selection then stays.
            if (dateTime >= monthCalendar.MinDate && dateTime <= monthCalendar.MaxDate)
            {
                monthCalendar.SelectionStart = dateTime;
                monthCalendar.SelectionEnd = dateTime;
            }
            // AutoSize is off, so the host is given the calendar's size before each show.
            popupHost.Size = monthCalendar.Size;
            popupHost.Show(control, location);
            popupHost.IsShowing = true;
        }

        private void monthCalendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            // Closing first means the popup is already closing when subscribers receive the date.
            popupHost.Close();
            if (MonthCalendarSelected != null)
                MonthCalendarSelected(e.Start);
        }

        private void popupHost_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (CalendarDropClosing != null)
                CalendarDropClosing(sender, e);
        }

        public void Dispose()
        {
            try
            {
                // Subscriber lists are cleared so the disposed wrapper holds no references to its
                // listeners.
                MonthCalendarSelected = null;
                CalendarDropClosing = null;
                if (monthCalendar != null)
                {
                    monthCalendar.DateSelected -= new DateRangeEventHandler(monthCalendar_DateSelected);
                    monthCalendar.Dispose();
                    monthCalendar = null;
                }
                if (popupHost != null)
                {
                    popupHost.Dispose();
                    popupHost = null;
                }
            }
            catch (Exception ex)
            {
                // Any exception during teardown is logged and swallowed, so Dispose does not pass
                // it to the caller.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
