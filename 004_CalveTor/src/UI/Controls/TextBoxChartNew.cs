/*
 * Draws one text value on the parent's surface and swaps in a borderless WinForms TextBox for
 * editing when clicked, unless IsReadOnly is set. The painted string lives in the text field.
 * TextBox_TextChanged copies the editor into that field on every change and raises
 * TextBoxTextChanged. A mouse-down reported through OuterMouseDown outside the control calls
 * TextBoxHide, which hides and disables the editor and commits its content. Resizing lays the
 * editor out inside the painted box through SetTextProperty, and Dispose detaches every handler
 * before disposing the editor.
 */
using CalveTor.Global;
using CalveTor.UI.Base;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class TextBoxChartNew : ChartBase
    {
        /// <summary>
        /// The editor starts hidden and disabled, so it takes no input until OnMouseDown. It is
        /// attached to the parent only when one is given.
        /// </summary>
        public TextBoxChartNew(Control pControl)
        {
            ParentControl = pControl;
            textBox = new TextBox();
            textBox.BorderStyle = BorderStyle.None;
            textBox.Font = FontManager.CurrentFont.FontMicFont9;
            textBox.Visible = false;
            textBox.Enabled = false;
            this.Background = BrushManager.Brush_255_255_255;
            this.BorderPen = PenManager.Pen_153_153_153;
            this.FontBrush = BrushManager.Brush_73_73_73;

            textBox.TextChanged += new EventHandler(TextBox_TextChanged);
            textBox.VisibleChanged += new EventHandler(TextBox_VisibleChanged);
            CtrlCommon.OuterMouseDown += new CtrlCommon.OuterMouseDownHandler(CtrlCommon_OuterMouseDown);

            IsDrawBorder = true;
            if (ParentControl != null)
            {
                CalveTor.UI.Module.Analysis.TableNew.FunctionHelper.AddControl(ParentControl, textBox);
            }
        }

        public SolidBrush Background { get; set; }

        public System.Drawing.Pen BorderPen { get; set; }

        private SolidBrush fontBrush;
        public SolidBrush FontBrush
        {
            get { return fontBrush; }
            set
            {
                // Copies the brush colour into the editor's ForeColor so typed and painted text
                // match. The null checks let Dispose clear the brush after the editor is gone.
                fontBrush = value;
                if (fontBrush == null || textBox == null) return;
                textBox.ForeColor = fontBrush.Color;
            }
        }

        private string text;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                // When the value differs, setting textBox.Text fires TextBox_TextChanged, so a
                // programmatic set also raises TextBoxTextChanged.
                textBox.Text = value;
                this.InvalidateRegion(this);
            }
        }

        public bool MutiLine
        {
            get { return textBox.Multiline; }
            set
            {
                textBox.Multiline = value;
            }
        }

        public bool IsReadOnly { get; set; }

        public bool IsDrawBorder { get; set; }

        public bool IsToUpper { get; set; }

        public void TextBoxHide(Point location)
        {
            // Returns while the editor is hidden or when the press lands inside this control's
            // rectangle.
            if (!textBox.Visible || ClientRectangle.Contains(location)) return;
            this.textBox.Visible = false;
            this.textBox.Enabled = false;
            // Uppercasing touches only the field. With IsToUpper, typed "ab" paints as "AB" while
            // the editor still holds "ab", until the next OnMouseDown copies "AB" back into it.
            text = IsToUpper ? textBox.Text.ToUpper() : textBox.Text;
            // Focus returns to the parent so the hidden editor no longer receives keys.
            this.ParentControl.Focus();
            this.InvalidateRegion(this);
        }

        private void TextBox_VisibleChanged(object sender, EventArgs e)
        {
            if (TextBoxVisibleChanged != null)
                TextBoxVisibleChanged(sender, e);
        }

        public bool TextBoxEditVisible
        {
            get { return textBox.Visible; }
        }

        public event EventHandler TextBoxVisibleChanged;

        private void CtrlCommon_OuterMouseDown(MouseEventArgs e)
        {
            TextBoxHide(e.Location);
        }

        public event EventHandler TextBoxTextChanged;

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            this.text = this.textBox.Text;
            this.InvalidateRegion(this);
            if (TextBoxTextChanged != null)
                TextBoxTextChanged(sender, e);
        }

        public Font TextBoxFont
        {
            set { textBox.Font = value; }
        }

        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(this.Background, this.ClientRectangle);
            if (IsDrawBorder)
                graphics.DrawRectangle(this.BorderPen, this.ClientRectangle);

            // The text is drawn after the fill and border so it sits on top. Above a DPI-scaled 22
            // pixels it is top-aligned, otherwise vertically centred.
            Rectangle rect = new Rectangle(Left, Top, Width, Height);
            bool IsContainsCharacters = CalveTor.UI.Module.Analysis.Table.FontHelper.IsContainsCharacters(text);
            graphics.DrawString(this.text, CalveTor.UI.Module.Analysis.Table.FontHelper.GetCurrentFont(false, true, false), this.FontBrush,
                rect, Height > CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(22) ? StringFormatManager.StringFormat_VTop_HLeft : StringFormatManager.StringFormat_VCenter_HLeft);
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            if (IsReadOnly) return;
            this.textBox.Visible = true;
            this.textBox.Enabled = true;
            // The editor is reloaded from Text on each opening and the caret moves to the end, so
            // "abc" gives SelectionStart 3.
            this.textBox.Text = this.Text;
            this.textBox.Focus();
            this.textBox.SelectionStart = textBox.TextLength;
        }

        private delegate void SetTextPropertyHandler();
        SetTextPropertyHandler setTextPropertyHandler = null;
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            try
            {
                setTextPropertyHandler = new SetTextPropertyHandler(SetTextProperty);
                // Invoke marshals to the thread that owns the TextBox; when no marshalling is
                // needed, or its handle has not been created yet, the layout is applied directly.
                if (textBox.InvokeRequired)
                    textBox.Invoke(setTextPropertyHandler);
                else
                    SetTextProperty();
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("TextBoxChart:OnSizeChanged--" + ex.Message + ex.StackTrace);
            }
            this.InvalidateRegion(this);
        }

        private void SetTextProperty()
        {
            // A single-line editor sits 1 pixel below Top with a fixed height of 20, while a
            // multiline one starts at Top and takes the full Height. E.g. single-line with Left
            // 10, Top 5 and Width 100 gives location (12, 6) and width 96.
            int height = Top + 1;
            if(textBox.Multiline)
                height= Top;
            this.textBox.Location = new Point(Left + 2, height);
            this.textBox.Width = Width - 4;
            this.textBox.Height = textBox.Multiline ? Height : 20;
            // A zero or negative Height collapses the editor to zero height.
            if (Height <= 0) this.textBox.Height = 0;
            setTextPropertyHandler = null;
        }

        private TextBox textBox;

        public override void Dispose()
        {
            try
            {
                // Handlers and events are cleared before the editor is disposed. Any exception
                // during teardown is logged with its stack trace rather than rethrown.
                CtrlCommon.OuterMouseDown -= new CalveTor.UI.Base.CtrlCommon.OuterMouseDownHandler(CtrlCommon_OuterMouseDown);
                TextBoxVisibleChanged = null;
                setTextPropertyHandler = null;
                TextBoxTextChanged = null;
                base.Dispose();
                if (textBox != null)
                {
                    textBox.VisibleChanged -= new EventHandler(TextBox_VisibleChanged);
                    textBox.TextChanged -= new EventHandler(TextBox_TextChanged);
                    textBox.Dispose();
                    textBox = null;
                }
                this.Background = null;
                BorderPen = null;
                FontBrush = null;
                ParentControl = null;
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }
    }
}
