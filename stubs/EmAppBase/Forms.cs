// Stand-in for the terminal's EmAppBase window and control classes: the page base the terminal
// loads (ControlBase), its skinned dialogs (EMBaseForm, RalbeMex) and small controls. They are
// plain WinForms classes; the style values pick a border and title as the terminal's skin does.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace EmAppBase
{
    /// <summary>
    /// A page the terminal shows. The host fills Parameters from the page address and raises
    /// LoadIn when it shows the page and LoadOut when it hides it.
    /// </summary>
    public class ControlBase : UserControl
    {
        public event EventHandler LoadIn;
        public event EventHandler LoadOut;

        public Hashtable Parameters { get; set; }

        public ControlBase()
        {
            Parameters = new Hashtable();
        }

        public void RaiseLoadIn()
        {
            var handler = LoadIn;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public void RaiseLoadOut()
        {
            var handler = LoadOut;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>A key the host passes to the page before its own shortcuts; true when taken.</summary>
        public virtual bool ProcessGlobeCmdKey(Keys key)
        {
            return false;
        }

        /// <summary>Called by the host before it goes back from this page.</summary>
        public virtual void CallPreGoBack()
        {
        }
    }

    public enum EMBaseFormStyle
    {
        Normal, NormalForm, Script, Win, Win7Dialog, FixSize, FIVEPX, Child, Chart, SimpleChart,
        BasicBlack, ButtomLines, NoTitle, NoChangeStyleAndBorder, BaseFormTitleStyle, FORM_STYLE_MESSAGE,
        Style_LowMinusMinMax, UC, UC1, 窗体2
    }

    /// <summary>
    /// The terminal's dialog: a borderless form set in a frame window, Shell, that carries the
    /// border and title Style picks (so a control's form sits two parents below the frame).
    /// Showing, moving, sizing and closing the dialog act on the frame; a DialogResult set while
    /// it is shown modally, or closing either of the two, ends it.
    /// </summary>
    public class EMBaseForm : Form
    {
        private readonly Form shell = new Form();
        private EMBaseFormStyle style = EMBaseFormStyle.Normal;
        private bool closing, closedItself;

        public EMBaseForm()
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
            Panel frame = new Panel { Dock = DockStyle.Fill };
            frame.Controls.Add(this);
            shell.Controls.Add(frame);
            shell.FormClosing += delegate (object sender, FormClosingEventArgs e)
            {
                if (closing) return;
                closing = true;
                OnFormClosing(e);
                closing = !e.Cancel;
            };
            shell.FormClosed += delegate (object sender, FormClosedEventArgs e)
            {
                if (DialogResult == DialogResult.None) DialogResult = DialogResult.Cancel;
                if (!closedItself) OnFormClosed(e);
            };
            FormClosed += delegate
            {
                if (closing) return;
                closing = closedItself = true;
                shell.DialogResult = DialogResult;
                shell.Close();
            };
        }

        public EMBaseFormStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                switch (value)
                {
                    case EMBaseFormStyle.NoTitle:
                    case EMBaseFormStyle.UC:
                    case EMBaseFormStyle.UC1:
                        shell.FormBorderStyle = FormBorderStyle.None;
                        break;
                    case EMBaseFormStyle.FixSize:
                    case EMBaseFormStyle.FIVEPX:
                    case EMBaseFormStyle.Win7Dialog:
                    case EMBaseFormStyle.FORM_STYLE_MESSAGE:
                    case EMBaseFormStyle.NoChangeStyleAndBorder:
                    case EMBaseFormStyle.ButtomLines:
                        shell.FormBorderStyle = FormBorderStyle.FixedDialog;
                        shell.MaximizeBox = false;
                        shell.MinimizeBox = false;
                        break;
                    case EMBaseFormStyle.Style_LowMinusMinMax:
                        shell.MaximizeBox = false;
                        shell.MinimizeBox = false;
                        break;
                    default:
                        shell.FormBorderStyle = FormBorderStyle.Sizable;
                        break;
                }
            }
        }

        /// <summary>The frame window that holds this dialog.</summary>
        public Form Shell { get { return shell; } }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; shell.Text = value; }
        }

        /// <summary>The frame is as large as the dialog and goes where the dialog is placed.</summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            shell.ClientSize = Size;
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (Location == Point.Empty) return;
            shell.StartPosition = FormStartPosition.Manual;
            shell.Location = Location;
            Location = Point.Empty;
        }

        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(value);
            if (!value) shell.Hide();
            else if (!shell.Visible && !closing) shell.Show();
        }

        public new DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public new DialogResult ShowDialog(IWin32Window owner)
        {
            Prepare(owner);
            // A modal frame disables every other open form, this one among them: it is enabled
            // again while its frame is.
            Timer watch = new Timer { Interval = 50 };
            watch.Tick += delegate
            {
                if (shell.Enabled && !Enabled) Enabled = true;
                if (DialogResult != DialogResult.None && shell.Visible) shell.DialogResult = DialogResult;
            };
            watch.Start();
            try { shell.ShowDialog(owner); }
            finally { watch.Dispose(); }
            return DialogResult;
        }

        private void Prepare(IWin32Window owner)
        {
            closing = closedItself = false;
            DialogResult = DialogResult.None;
            if (shell.StartPosition != FormStartPosition.Manual)
                shell.StartPosition = StartPosition == FormStartPosition.CenterParent && owner == null ? FormStartPosition.CenterScreen : StartPosition;
            shell.ShowInTaskbar = ShowInTaskbar;
            shell.TopMost = TopMost;
            base.SetVisibleCore(true);
        }

        /// <summary>
        /// Laid out at the designer's size, as the terminal's dialogs are with their font: Mono's
        /// font would scale the designer's controls but not those the dialog places in code.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) { }
        protected override bool ScaleChildren { get { return false; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !shell.IsDisposed && !shell.Disposing) shell.Dispose();
            base.Dispose(disposing);
        }
    }

    public enum RalbeMexStyle { Classic, Blue, MiddleSystemForm }

    /// <summary>The terminal's lighter dialog.</summary>
    public class RalbeMex : Form
    {
        private RalbeMexStyle style = RalbeMexStyle.Classic;

        public RalbeMex()
        {
            StartPosition = FormStartPosition.CenterParent;
        }

        public RalbeMexStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                if (value == RalbeMexStyle.MiddleSystemForm)
                {
                    FormBorderStyle = FormBorderStyle.FixedDialog;
                    MaximizeBox = false;
                    MinimizeBox = false;
                }
            }
        }
    }

    /// <summary>
    /// The terminal's web view. No browser engine is here: the control shows the address it was
    /// given, so a page that embeds one still lays out.
    /// </summary>
    public class EmWBBrowser : Control
    {
        private string url;

        public void CreateWebView()
        {
        }

        public void RefreshWebView(string address)
        {
            url = address;
            Invalidate();
        }

        public void SetRec(int width, int height)
        {
            Size = new Size(width, height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!string.IsNullOrEmpty(url))
                TextRenderer.DrawText(e.Graphics, url, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }
}
