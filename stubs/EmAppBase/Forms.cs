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
        public event EventHandler PreGoBack;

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
            var handler = PreGoBack;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }

    public enum EMBaseFormStyle
    {
        Normal, NormalForm, Script, Win, Win7Dialog, FixSize, FIVEPX, Child, Chart, SimpleChart,
        BasicBlack, ButtomLines, NoTitle, NoChangeStyleAndBorder, BaseFormTitleStyle, FORM_STYLE_MESSAGE,
        Style_LowMinusMinMax, UC, UC1, 窗体2
    }

    /// <summary>The terminal's dialog. Style picks the border; Shell is the window that holds it.</summary>
    public class EMBaseForm : Form
    {
        private EMBaseFormStyle style = EMBaseFormStyle.Normal;

        public EMBaseForm()
        {
            StartPosition = FormStartPosition.CenterParent;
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
                        FormBorderStyle = FormBorderStyle.None;
                        break;
                    case EMBaseFormStyle.FixSize:
                    case EMBaseFormStyle.FIVEPX:
                    case EMBaseFormStyle.Win7Dialog:
                    case EMBaseFormStyle.FORM_STYLE_MESSAGE:
                    case EMBaseFormStyle.NoChangeStyleAndBorder:
                    case EMBaseFormStyle.ButtomLines:
                        FormBorderStyle = FormBorderStyle.FixedDialog;
                        MaximizeBox = false;
                        MinimizeBox = false;
                        break;
                    case EMBaseFormStyle.Style_LowMinusMinMax:
                        MaximizeBox = false;
                        MinimizeBox = false;
                        break;
                    default:
                        FormBorderStyle = FormBorderStyle.Sizable;
                        break;
                }
            }
        }

        /// <summary>The window that holds this dialog: the dialog itself here.</summary>
        public Form Shell { get { return this; } }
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
