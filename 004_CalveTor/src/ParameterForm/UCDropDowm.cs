/*
 * Shows a ListBox as a popup list through PopupControlHostNew, with mouse and keyboard selection
 * and a tooltip for entries too wide to fit. Unless a file named "default" exists under
 * PathUtility.CfgPath, rows are owner-drawn. In that case DrawItem paints the highlighted row,
 * sizes the list to its item count and records the font that ShowTip needs to measure text. Mouse
 * movement and the Up and Down keys both move the shared _MouseIndex, and Return or a click closes
 * the popup. Closing the host raises PopupClosed, and Dispose drops subscribers before releasing
 * the list, tooltip and host.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.Global;

namespace CalveTor.ParameterForm
{
    public class UCDropDowm : IDisposable
    {
        private PopupControlHostNew _PopupInfoTipHost;
        public ListBox ListBox;
        public event EventHandler PopupClosed;
        public int Width
        {
            get { return _PopupInfoTipHost.Width; }
            // Setting Width resizes the list as well as the host, so the list fills the popup;
            // ShowTip compares text widths against the list's width.
            set { ListBox.Width = value; _PopupInfoTipHost.Width = value; }
        }

        public int Height
        {
            get { return _PopupInfoTipHost.Height; }
            set { _PopupInfoTipHost.Height = value; }
        }

        ToolTip toolTip;

        Font font = null;
        bool isFirst = true;

        public UCDropDowm()
        {
            toolTip = new ToolTip();
            // The tip appears 100 ms after the pointer rests on the list and hides again after 5
            // seconds.
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 100; ;
            toolTip.ReshowDelay = 0;
            ListBox = new ListBox();
            ListBox.RightToLeft = RightToLeft.Yes;
            _PopupInfoTipHost = new PopupControlHostNew(ListBox);
            _PopupInfoTipHost.AutoSize = true;
            _PopupInfoTipHost.Width = ListBox.Width;
            // Row height is 20 pixels scaled by DPIHelper; DrawItem sizes the list with the same
            // scaled value, so the two must change together.
            ListBox.ItemHeight = DPIHelper.Instance.GetDPIValue(20);

            if (!File.Exists(PathUtility.CfgPath + "default"))//默认值不需要描述
            {
                // When the file is present the list keeps standard drawing and DrawItem is never
                // hooked, so font stays null and ShowTip never shows a tip.
                ListBox.DrawMode = DrawMode.OwnerDrawVariable;
                ListBox.DrawItem += new DrawItemEventHandler(ListBox_DrawItem);
            }
            ListBox.MouseMove += new MouseEventHandler(ListBox_MouseMove);
            ListBox.MouseLeave += new EventHandler(ListBox_MouseLeave);
            // Hovering gives the list focus, so its KeyDown handler receives Up, Down and Return
            // without a click.
            ListBox.MouseEnter += new EventHandler(ListBox_MouseEnter);
            ListBox.Click += new EventHandler(ListBox_Click);

            ListBox.KeyDown += new KeyEventHandler(ListBox_KeyDown);



            _PopupInfoTipHost.AutoClose = true;
            _PopupInfoTipHost.PopupClosed += new EventHandler(_PopupInfoTipHost_PopupClosed);
        }

        /// <summary>
        /// Index of the hovered or keyboard-highlighted row, -1 for none; DrawItem paints this row
        /// highlighted and ShowTip reads it.
        /// </summary>
        Int32 _MouseIndex = -1;
        private void ListBox_MouseLeave(object sender, EventArgs e)
        {
            // The list repaints only when a row was highlighted, so leaving a list with no
            // highlight causes no redraw.
            if (_MouseIndex > -1)
            {
                _MouseIndex = -1;
                this.ListBox.Invalidate();
            }
        }

        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // IndexFromPoint gives -1 over empty space below the last row, which clears the
            // highlight just as leaving the list does.
            Int32 tempIndex = this.ListBox.IndexFromPoint(e.Location);
            if (tempIndex != this._MouseIndex)
            {
                this._MouseIndex = tempIndex;

                this.ListBox.Invalidate();

                ShowTip();

            }
            else
            {
                // isFirst is never set back, so this branch runs once per instance: the first move
                // that stays on the same row still gets a tip, e.g. when the pointer lands on row
                // 2 after the keyboard already highlighted row 2.
                if (isFirst)
                {
                    isFirst = false;
                    if (_MouseIndex < 0) return;
                    ShowTip();
                }
            }
        }

        void ShowTip()
        {

            if (font != null)
            {
                if (_MouseIndex < 0 || _MouseIndex >= ListBox.Items.Count) return;
                string text = ListBox.Items[_MouseIndex].ToString();
                // A tip is shown only when the measured text is wider than the list; e.g. text
                // measuring 180 px in a 150 px list gets a tip, while text of 120 px turns the
                // tooltip off.
                bool blnShowTip = FontManager.CurrentFont.MeasureString(text, font).Width > ListBox.Width;
                if (blnShowTip)
                {
                    this.toolTip.SetToolTip(this.ListBox, text);
                    this.toolTip.Active = true;
                }
                else
                {
                    this.toolTip.Active = false;
                }
            }


        }

        void _PopupInfoTipHost_PopupClosed(object sender, EventArgs e)
        {
            // Subscribers receive null for both sender and arguments.
            if (PopupClosed != null) PopupClosed(null, null);

        }

        void ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Return:
                    Close();
                    break;
                case Keys.Up:
                    // The highlight index is moved here (from the selected row when none is
                    // highlighted), kept within the items, and the selection follows it so the
                    // highlighted row is the selected one.
                    _MouseIndex = Math.Min(Math.Max((_MouseIndex < 0 ? ListBox.SelectedIndex : _MouseIndex) - 1, 0), ListBox.Items.Count - 1);
                    ListBox.SelectedIndex = _MouseIndex;
                    // Marking the key handled keeps the list from applying its own arrow movement
                    // on top of this one.
                    e.Handled = true;
                    ListBox.Invalidate();
                    break;
                case Keys.Down:
                    // Down needs no lower bound: from -1 with nothing selected the result is 0, at
                    // the last row of 5 items it stays 4, and an empty list gives -1.
                    _MouseIndex = Math.Min((_MouseIndex < 0 ? ListBox.SelectedIndex : _MouseIndex) + 1, ListBox.Items.Count - 1);
                    ListBox.SelectedIndex = _MouseIndex;
                    e.Handled = true;
                    ListBox.Invalidate();
                    break;
            }


        }

        void ListBox_Click(object sender, EventArgs e)
        {

            Close();
        }

        void ListBox_MouseEnter(object sender, EventArgs e)
        {
            if (ListBox.Focused == false) ListBox.Focus();
        }



        void ListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The font is captured on every draw so ShowTip measures with the font the rows are
            // painted in; until the first row is drawn, no tip can show.
            this.font = e.Font;
            if (e.Index < 0) return;
            // Below eight items the height follows the count, e.g. 5 items at scale 1 give 5 * 20
            // + 8 = 108 px; from eight items on it is fixed at ten rows, 200 px at scale 1.
            if (ListBox.Items.Count < 8)
            {
                ListBox.Height = ListBox.Items.Count * DPIHelper.Instance.GetDPIValue(20) + 8;
            }
            else
            {
                ListBox.Height = 10 * DPIHelper.Instance.GetDPIValue(20);
            }

            Graphics g = e.Graphics;
            // The leading space keeps the text off the left edge of the row.
            string text = " " + ListBox.Items[e.Index].ToString();
            if (e.Index == _MouseIndex)
            {
                g.FillRectangle(BrushManager.Brush_249_108_37, e.Bounds);
                g.DrawString(text, e.Font, Brushes.White, e.Bounds, StringFormatManager.StringFormat_VCenter_HLeft);
            }
            else
            {
                g.FillRectangle(Brushes.White, e.Bounds);
                g.DrawString(text, e.Font, Brushes.Black, e.Bounds, StringFormatManager.StringFormat_VCenter_HLeft);
            }



        }


        public DateRangeEventHandler DateSelected;

        public bool IsShowIng
        {
            get { return _PopupInfoTipHost.IsShowing; }
        }

        public void Show(Control control, int x, int y)
        {
            // The right-to-left layout set in the constructor is switched off each time before the
            // popup opens.
            ListBox.RightToLeft = RightToLeft.No;
            _PopupInfoTipHost.Show(control, x, y);
            // Focus moves to the list so keys reach ListBox_KeyDown as soon as the popup is open.
            ListBox.Focus();




        }


        public void Close()
        {
            // Closing a host that is already disposed is skipped.
            if (!_PopupInfoTipHost.IsDisposed) _PopupInfoTipHost.Close();
        }


        public void Dispose()
        {
            try
            {
                // Subscribers are cleared first, so nothing outside is called back while the
                // controls below are disposed; any exception during teardown is swallowed.
                DateSelected = null;
                PopupClosed = null;

                font = null;
                if (ListBox != null)
                {
                    ListBox.Dispose(); ListBox = null;
                }
                if (toolTip != null)
                {
                    toolTip.Dispose();
                    toolTip = null;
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
