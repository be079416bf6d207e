/*
 * Draws a text field as a chart element on a parent control and edits it through a MyTextBox that
 * stays hidden until the field is clicked. While the editor is hidden, the field paints its own
 * background, border, optional image button, optional up/down arrows and text. A press on the
 * field shows and enables the editor. A press outside it, reported through the static
 * CtrlCommon.OuterMouseDown event, hides the editor and copies its Context back into the painted
 * text. Editor value and key events are re-raised with the chart's Id, and the arrow hit areas
 * depend on rectangles computed during painting.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.SearchControl;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.Global;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace CalveTor.UI.Controls
{
    public class TextBoxChart : ChartBase
    {
        private MyTextBox textBox;
        private ToolTip toolTip;
        /// <summary>
        /// Set on each paint when the measured text is wider than the space left for it.
        /// OnMouseHover reads it to decide whether to show the full text as a tooltip.
        /// </summary>
        private bool isShowEllipsis;

        private Pen borderPen;

        public string Id { get; set; }

        public MyTextBox TextBox { get { return textBox; } }

        public SolidBrush Background { get; set; }

        public Pen BorderPen
        {
            get { return borderPen; }
            set
            {
                borderPen = value;
                InvalidateRegion(this);
            }
        }

        public SolidBrush FontBrush { get; set; }

        private string text;
        /// <summary>
        /// Setting Text updates both the painted value and the editor's Context and then repaints.
        /// The editor's own change handlers write only the field, so an edit does not echo back
        /// into the editor.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                textBox.Context = value;
                InvalidateRegion(this);

            }
        }
        public bool MutiLine {
            get { return textBox.MutiLine; }
            set { textBox.MutiLine = value; }
        }

        public bool TextBoxFocused {
            get { return textBox.Focused; }
        }

        public bool IsReadOnly { get; set; }

        public bool IsNumber {
            get { return textBox.IsNumberControl; }
            set { textBox.IsNumberControl = value; }
        }

        public bool IsForBitZero
        {
            get { return textBox.IsForBitZero; }
            set { textBox.IsForBitZero = value; }
        }

        public int DecimalPlaces {
            get { return textBox.DecimalPlaces; }
            set { textBox.DecimalPlaces = value; }
        }

        public bool IsContainNegative {
            get { return textBox.IsContainNegative; }
            set { textBox.IsContainNegative = value; }
        }

        public bool IsContainPoint {
            get { return textBox.IsContainPoint; }
            set { textBox.IsContainPoint = value; }
        }

        public bool IsDrawBorder { get; set; }

        public double MaxValue {
            get { return textBox.MaxValue; }
            set { textBox.MaxValue = value; }
        }

        public double MinValue {
            get { return textBox.MinValue; }
            set { textBox.MinValue = value; }
        }

        private bool isShowButton;

        public bool IsShowButton {
            get { return isShowButton; }
            set {
                isShowButton = value;
                InvalidateRegion(this);
            }
        }

        public Image Button_Image { get; set; }

        public bool IsShowTip { get; set; }

        public string TipInfo { get; set; }

        private Font textFont;
        public Font TextFont
        {
            get
            {
                return textFont;
            }
            set { textFont = value; }
        }


        public bool IsRadiusRect {
            get;
            set;
        }
        public int Radius {
            get;
            set;
        }

        public StringFormat FontFormatManager
        {
            get;
            set;
        }

        public bool IsShowUpDownButton
        {
            get;
            set;
        }

        /// <summary>
        /// Width reserved at the right edge for the up/down arrows, scaled for DPI once per
        /// instance.
        /// </summary>
        private int updownWidth = DPIHelper.Instance.GetDPIValue(20);
        /// <summary>
        /// These rectangles are recomputed on every paint, and the down rectangle's left edge and
        /// width define both arrow hit areas in the mouse handlers. Before the first paint they are
        /// empty, so no arrow press is detected.
        /// </summary>
        private Rectangle upRect = new Rectangle();
        private Rectangle downRect = new Rectangle();

        public void Focus()
        {
            textBox.TextBoxFocus();
        }

        /// <summary>
        /// Shows and enables the editor, focuses its inner text box and selects all its text so
        /// that typing replaces it.
        /// </summary>
        public void SetTextBoxVisileAndSelectedText()
        {
            textBox.Visible = true;
            textBox.Enabled = true;
            textBox.TextBox.Focus();
            textBox.TextBox.SelectAll();
        }

        /// <summary>
        /// Places the editor at the field's top-left corner with no padding.
        /// </summary>
        public void SetTextBoxHeight(int height)
        {
            textBox.Height = height;
            textBox.Location = new Point(Left, Top);
        }

        /// <summary>
        /// Centres the editor vertically and insets it by padding on both sides. For Height 30,
        /// height 20 and padding 4, the editor is 18 high at Top + 5, or Top + 6 for number fields
        /// with topPadding 1. It is Width − 8 wide, or Width − 8 − updownWidth when the arrows are
        /// shown.
        /// </summary>
        public void SetTextBox(int height,int padding, int topPadding = 1)
        {
            textBox.Height = height - 2;

            int top = Top + (Height - height) / 2;
            textBox.Location=new Point(Left + padding, IsNumber ? top + topPadding : top);
            textBox.Width = IsShowUpDownButton ?Width- padding * 2- updownWidth :  Width - padding * 2;
        }
        /// <summary>
        /// The editor starts hidden and disabled and is added to the parent's controls so it can
        /// later be shown over the painted field. Subscribing to the static OuterMouseDown event
        /// keeps this instance referenced until Dispose removes the handler.
        /// </summary>
        public TextBoxChart(Control pControl)
        {
            ParentControl = pControl;
            IsDrawBorder = true;

            textBox = new MyTextBox();
            textBox.Visible = false;
            textBox.Enabled = false;

            Background = BrushManager.Brush_255_255_255;
            BorderPen = PenManager.Pen_153_153_153;
            FontBrush = BrushManager.Brush_73_73_73;
            Button_Image = ImageIconManager.Refresh_Image;

            //  add events
            textBox.TextBoxKeyDown += new MyTextBox.TextBoxKeyDownHandler(textBox_TextBoxKeyDown);
            textBox.NumberValueChanged += new MyTextBox.NumberValueChangedHandler(textBox_NumberValueChanged);
            textBox.TextBoxValueChanged += new MyTextBox.TextBoxValueChangedHandler(textBox_TextBoxValueChanged);


            TextFont = FontHelper.GetCurrentFont(false, true, false);

            IsRadiusRect = false;
            Radius = 5;

            CtrlCommon.OuterMouseDown += new CtrlCommon.OuterMouseDownHandler(CtrlCommon_OuterMouseDown);

            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 2000;
            toolTip.InitialDelay = 10;
            toolTip.ReshowDelay = 0;

            ParentControl.Controls.Add(textBox);
        }


        private void AddText() {
            ParentControl.Controls.Add(textBox);
        }

        /// <summary>
        /// Paints in layers: background, border, image button at the right edge, arrows to the left
        /// of the button, then text in the remaining width. The text rectangle loses the button's
        /// width plus 4 when the button is drawn, and updownWidth when the arrows are drawn.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            //背景,边框
            graphics.FillRectangle(Background, ClientRectangle);
            if (IsDrawBorder) {
                GraphicsPath path = new GraphicsPath();
                // The path is filled in only when Radius is not 0. It replaces the plain rectangle
                // only when IsRadiusRect is set.
                DrawRoundRect(path);
                if (IsRadiusRect && path != null) {
                    graphics.DrawPath(BorderPen, path);
                } else {
                    graphics.DrawRectangle(BorderPen, ClientRectangle);
                }
               
            }

            int width = 0;
            int rightWidth = Right;
            if (IsShowButton)
            {
                if (Button_Image != null)
                {
                    // The image is drawn at its natural size, 2 pixels inside the right edge and
                    // centred vertically. Its left edge becomes the right limit for the arrows.
                    Rectangle buttonRect = new Rectangle(Right - Button_Image.Width - 2, Top + (Height - Button_Image.Height) / 2, Button_Image.Width, Button_Image.Height);
                    graphics.DrawImage(Button_Image, buttonRect);

                    width = buttonRect.Width+ 4;
                    rightWidth = buttonRect.Left;
                }
            }

            if (IsShowUpDownButton)
            {
                var upImage = ImageIconManager.Up_arrow;
                // The up arrow is centred in the top half of the updownWidth strip that ends at
                // rightWidth, nudged 2 pixels down, and the down arrow sits in the bottom half,
                // nudged 2 pixels up. With rightWidth 200, updownWidth 20, a scaled 8×4 image and
                // Height 24, upRect starts at x 186, y Top + 6, and downRect at y Top + 14.
                upRect = new Rectangle(rightWidth - updownWidth + (updownWidth - DPIHelper.Instance.GetDPIValue(upImage.Width)) / 2, Top + (Height / 2 - DPIHelper.Instance.GetDPIValue(upImage.Height)) / 2 +2, DPIHelper.Instance.GetDPIValue(upImage.Width), DPIHelper.Instance.GetDPIValue(upImage.Height));
                graphics.DrawImage(upImage, upRect);

                var downImage = ImageIconManager.Down_arrow;
                downRect = new Rectangle(upRect.Left, Top + Height / 2 + (Height / 2 - DPIHelper.Instance.GetDPIValue(downImage.Height)) / 2 -2, DPIHelper.Instance.GetDPIValue(downImage.Width), DPIHelper.Instance.GetDPIValue(downImage.Height));
                graphics.DrawImage(downImage, downRect);
                width += updownWidth;
            }

            Rectangle rect = new Rectangle(Left+1, Top+DPIHelper.Instance.GetDPIValue(1), Width - width, Height);
            // The measured text is compared with the text rectangle, which has already been
            // narrowed by the button and the arrows.
            isShowEllipsis = FontManager.CurrentFont.MeasureString(text, TextFont).Width > rect.Width;

            if (FontFormatManager == null) {
                // Without a custom format, fields taller than the DPI-scaled 22 pixels align text
                // to the top, and shorter ones centre it vertically.
                graphics.DrawString(text, TextFont, FontBrush, rect, Height > DPIHelper.Instance.GetDPIValue(22) ? StringFormatManager.StringFormat_VTop_HLeft : StringFormatManager.StringFormat_VCenter_HLeft);
            } else {
                graphics.DrawString(text, TextFont, FontBrush, rect, FontFormatManager);
            }

          
        }

        /// <summary>
        /// Builds a rounded outline inside the field's bounds. Each corner arc uses Radius as the
        /// side of its bounding square, so the curve's radius is half of Radius. The bottom edge
        /// runs one pixel up so it stays inside the field, and Radius 0 leaves the path empty.
        /// </summary>
        private void DrawRoundRect(GraphicsPath graphicsPath) {
            if (Radius == 0)
                return;
            graphicsPath.AddArc(Left, Top, Radius, Radius, 180, 90);
            graphicsPath.AddLine(Left + Radius, Top, Right - Radius, Top);
            graphicsPath.AddArc(Right - Radius, Top, Radius, Radius, 270, 90);
            graphicsPath.AddLine(Right, Top + Radius, Right, Bottom - Radius -1);
            graphicsPath.AddArc(Right - Radius, Bottom - Radius - 1, Radius, Radius, 0, 90);
            graphicsPath.AddLine(Right - Radius, Bottom - 1, Left + Radius, Bottom - 1);
            graphicsPath.AddArc(Left, Bottom - Radius-1, Radius, Radius, 90, 90);
            graphicsPath.AddLine(Left, Bottom - Radius-1, Left, Top + Radius);
            graphicsPath.CloseAllFigures();
        }

        /// <summary>
        /// Ignores presses while the editor is hidden or when they land inside the field. Otherwise
        /// it hides and disables the editor, copies its Context into the painted text without
        /// writing back to the editor, and repaints.
        /// </summary>
        private void CtrlCommon_OuterMouseDown(MouseEventArgs e)
        {
            if (!textBox.Visible)
                return;
            if (ClientRectangle.Contains(e.Location))
                return;

            textBox.Visible = false;
            textBox.Enabled = false;
            text = textBox.Context;
            InvalidateRegion(this);
        }

        public event TextBoxKeyDownHandler TextBoxKeyDown;
        public event NumberValueChangedHandler NumberValueChanged;
        public event TextBoxValueChangedHandler TextBoxValueChanged;

        public event TextBoxVisibledHandler TextBoxVisibled;

        public event EventHandler ButtonClick;

        public delegate void TextBoxKeyDownHandler(object sender, KeyEventArgs e);
        public delegate void NumberValueChangedHandler(string id, double value);
        public delegate void TextBoxValueChangedHandler(string id, string value);
        public delegate void TextBoxVisibledHandler(bool isVisible);

        private void textBox_TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (TextBoxKeyDown != null)
                TextBoxKeyDown(sender, e);
        }

        /// <summary>
        /// Updates the painted text and re-raises the change with this chart's Id, so a host with
        /// several fields can tell them apart.
        /// </summary>
        private void textBox_TextBoxValueChanged(string value)
        {
            text = value;
            InvalidateRegion(this);
            if (TextBoxValueChanged != null)
                TextBoxValueChanged(Id, value);
        }

        /// <summary>
        /// When the editor's raw text is empty, the painted text becomes empty instead of the
        /// formatted value, but the event still carries value.
        /// </summary>
        private void textBox_NumberValueChanged(double value)
        {
            text = string.IsNullOrEmpty(textBox.TextBox.Text) ? "" : value.ToString();
            InvalidateRegion(this);
            if (NumberValueChanged != null)
                NumberValueChanged(Id, value);
        }

        /// <summary>
        /// TipInfo takes priority when tips are enabled. Otherwise the full text is shown only when
        /// the last paint found it too wide, and the tooltip is attached to the whole parent
        /// control.
        /// </summary>
        public override void OnMouseHover(object sender, MouseEventArgs e)
        {
            base.OnMouseHover(sender, e);

            if(IsShowTip&&!string.IsNullOrEmpty(TipInfo))
            {
                toolTip.SetToolTip(ParentControl, TipInfo);
                toolTip.Active = true;
            }
            else
            {
                if (isShowEllipsis)
                {
                    toolTip.SetToolTip(ParentControl, text);
                    toolTip.Active = true;
                }
            }
        }

        /// <summary>
        /// The arrow hit areas are the top and bottom halves of the field across the arrows' x
        /// range. The hand cursor set here is reset only in OnMouseLeave.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);

            if (IsShowUpDownButton)
            {
                {
                    Rectangle upCri = new Rectangle(downRect.Left, Top, downRect.Width, Height / 2);
                    Rectangle downCri = new Rectangle(downRect.Left, upCri.Bottom, upCri.Width, upCri.Height);
                    if (upCri.Contains(e.Location)||downCri.Contains(e.Location))
                        ParentControl.Cursor = Cursors.Hand;
                }
            }
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (toolTip.Active)
                toolTip.Active = false;
            ParentControl.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Checks run in order: read-only fields ignore presses, the image button raises
        /// ButtonClick, arrow presses step a numeric value, and any other press opens the editor.
        /// The button's hit area starts 6 pixels further left than the drawn image.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            if (IsReadOnly) return;
            if (IsShowButton)
            {
                if (Button_Image != null)
                {
                    Rectangle buttonRect = new Rectangle(Right - Button_Image.Width - 6, Top + 2, Button_Image.Width + 6, Height);
                    if (buttonRect.Contains(e.Location))
                    {
                        if (ButtonClick != null)
                            ButtonClick(sender, e);
                        return;
                    }
                }
            }

            if (IsShowUpDownButton)
            {
                {
                    Rectangle upCri = new Rectangle(downRect.Left, Top, downRect.Width, Height / 2);
                    Rectangle downCri = new Rectangle(downRect.Left, upCri.Bottom, upCri.Width, upCri.Height);
                    // An arrow press steps the value by 1 only if the result stays within MaxValue
                    // or MinValue; for example, text "5" with MaxValue 5 stays "5". The editor
                    // text is set from Text either way. If the text does not parse as a number,
                    // the press falls through and opens the editor.
                    if (upCri.Contains(e.Location))
                    {
                        double value = 0;
                        if (double.TryParse(text, out value))
                        {
                            value +=1;
                            if (value <= this.MaxValue)
                                text = value.ToString();
                            textBox.TextBox.Text = Text;
                            return;
                        }
                    }
                    else if (downCri.Contains(e.Location)){
                        double value = 0;
                        if (double.TryParse(text, out value))
                        {
                            value -=1;
                            if (value >= this.MinValue)
                                text = value.ToString();
                            textBox.TextBox.Text = Text;
                            return;
                        }
                    }
                }
            }

            // Listeners are told before the editor is shown, and the editor then receives the
            // current text.
            if (TextBoxVisibled != null)
                TextBoxVisibled(true);
            textBox.Visible = true;
            textBox.Enabled = true;
            textBox.Context = Text;           
        }

        /// <summary>
        /// Editor layout runs through Invoke on the editor's thread. Invoke throws when the editor
        /// has no window handle yet, so failures are logged and the repaint still happens.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            try
            {
                SetTextPropertyHandler method = new SetTextPropertyHandler(SetTextProperty);
                textBox.Invoke(method);
            }
            catch (Exception ex) {
                LogUtility.LogTableMessage("TextBoxChart:OnSizeChanged--" + ex.Message + ex.StackTrace);
            }
            InvalidateRegion(this);
        }

        delegate void SetTextPropertyHandler();

        /// <summary>
        /// The local Height hides the property and holds the editor height: 2 less than the field,
        /// 4 less for multi-line, or 0 when the field's height is 0 or less. A 24-high field gives
        /// a 22-high editor at Top + 1. Width is Width − 2, or Width − 6 minus the image width with
        /// the button; for example, Width 100 and a 16-wide image give 78, or 58 after 20 pixels of
        /// arrows.
        /// </summary>
        private void SetTextProperty()
        {
            int Height = 0;
            if (this.Height > 0)
                Height = textBox.MutiLine ? this.Height - 4 : this.Height - 2;
            textBox.Location = new Point(Left + 2, Top + (this.Height - Height) / 2);
            int width =isShowButton ? Width - 6 - Button_Image.Width : Width - 2;
            if (IsShowUpDownButton) width = width - updownWidth;

            textBox.Size = new Size(width, Height);

        }

        /// <summary>
        /// The static event handler is removed first so the shared event stops reaching this
        /// instance. Editor handlers are detached before the editor is disposed, and all outward
        /// events are cleared.
        /// </summary>
        public override void Dispose()
        {
            CtrlCommon.OuterMouseDown -= new CtrlCommon.OuterMouseDownHandler(CtrlCommon_OuterMouseDown);
            base.Dispose();
            Background = null;
            borderPen = null;
            FontBrush = null;
            Button_Image = null;

            if (textBox != null)
            {
                textBox.TextBoxKeyDown -= new MyTextBox.TextBoxKeyDownHandler(textBox_TextBoxKeyDown);
                textBox.NumberValueChanged -= new MyTextBox.NumberValueChangedHandler(textBox_NumberValueChanged);
                textBox.TextBoxValueChanged -= new MyTextBox.TextBoxValueChangedHandler(textBox_TextBoxValueChanged);
                textBox.Dispose();
                textBox = null;
            }

            if (toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
            }
            TextBoxKeyDown = null;
            NumberValueChanged = null;
            TextBoxValueChanged = null;
            TextBoxVisibled = null;
            ButtonClick = null;

            ParentControl = null;
        }
    }
}
