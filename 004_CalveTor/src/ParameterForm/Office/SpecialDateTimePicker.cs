/*
 * A date field built from a text box and a drop-down button, in which the text is free and need
 * not be a date. The button opens one reused CalendarDrop under the control, and a picked day is
 * written back into the text box. Every path that changes the text ends in the text box's
 * TextChanged handler, which is the only place ValueChanged is raised.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Controls;

namespace CalveTor.ParameterForm.Office
{
    /// <summary>
    /// Date field whose text may also hold something other than a date (such as a picked cell
    /// address). The button opens a calendar that writes the picked day as yyyy/MM/dd; every
    /// change of the text raises ValueChanged with the new text.
    /// </summary>
    public class SpecialDateTimePicker : UserControl
    {
        private TextBox textBox;
        private Button dropButton;
        private CalendarDrop calendarDrop;

        public event EventHandler<TextChangeEventArgs> ValueChanged;

        public SpecialDateTimePicker()
        {
            BackColor = Color.White;
            textBox = new TextBox();
            textBox.BorderStyle = BorderStyle.FixedSingle;
            textBox.Dock = DockStyle.Fill;
            textBox.TextChanged += new EventHandler(textBox_TextChanged);
            dropButton = new Button();
            dropButton.Dock = DockStyle.Right;
            dropButton.Width = 20;
            dropButton.Text = "▼";
            dropButton.FlatStyle = FlatStyle.Flat;
            dropButton.Click += new EventHandler(dropButton_Click);
            // Docking is laid out from the last-added control backwards, so the button, added
            // after the fill box, takes the right 20 pixels first and the box fills the rest.
            Controls.Add(textBox);
            Controls.Add(dropButton);
            // This one calendar serves every click and is released in Dispose.
            calendarDrop = new CalendarDrop();
            calendarDrop.MonthCalendarSelected += new CalendarDrop.MonthCalendarSelectedHandler(calendarDrop_MonthCalendarSelected);
        }

        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        private void dropButton_Click(object sender, EventArgs e)
        {
            DateTime dateTime;
            // Text that does not parse, such as a cell address, opens the calendar on today.
            if (!DateTime.TryParse(textBox.Text, out dateTime))
                dateTime = DateTime.Today;
            // The point is relative to this control, so the calendar opens just under its
            // bottom-left corner.
            calendarDrop.Show(this, new Point(0, Height), dateTime);
        }

        private void calendarDrop_MonthCalendarSelected(DateTime selectedDateTime)
        {
            // Setting the text runs textBox_TextChanged, so a pick reaches ValueChanged
            // subscribers like typing does.
            textBox.Text = selectedDateTime.ToString("yyyy/MM/dd");
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, new TextChangeEventArgs(textBox.Text));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dropping the subscribers releases the references the event holds to them.
                ValueChanged = null;
                if (calendarDrop != null)
                {
                    calendarDrop.Dispose();
                    calendarDrop = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
