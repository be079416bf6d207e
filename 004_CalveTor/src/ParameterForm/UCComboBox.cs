/*
 * A hand-drawn combo box whose list lives in a UCDropDowm popup. A single left click or Return
 * shows the popup two pixels below the control. The click also sizes the popup to the control's
 * width, focuses its list and disables this control until PopupClosed re-enables and refocuses it.
 * Each selection change copies the selected item and its text into SelectObj and ShowValue and
 * repaints. OnSizeChanged lays out the text and arrow rectangles that OnPaint uses, and disposal
 * unhooks the list and popup and disposes both.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using System.Drawing;
using EmAppBase;
using CalveTor.Global;
using CalveTor.Data.Define;

namespace CalveTor.ParameterForm
{
    public partial class UCComboBox : UserControl, FocusState
    {
        /// <summary>
        /// Both rectangles stay empty until the first size change with a positive width and height.
        /// </summary>
        private Rectangle imgRec; Rectangle txtRec;
        StringFormat _StringFormat_VCenter_HLeft;
        /// <summary>
        /// This is created in the constructor and nulled on disposal, and the ListBox property
        /// reads through it.
        /// </summary>
        public UCDropDowm _UCDropDowm;
        public bool FocusState
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// ShowValue is null until the first selection change and becomes an empty string when the
        /// selection is cleared.
        /// </summary>
        public string ShowValue;
        public object SelectObj; //选中的对象
        public ListBox ListBox
        {
            get
            {
                return _UCDropDowm.ListBox;
            }
        }
        public UCComboBox()
        {
            InitializeComponent();
            _StringFormat_VCenter_HLeft = new StringFormat();
            _StringFormat_VCenter_HLeft.Alignment = StringAlignment.Near;
            _StringFormat_VCenter_HLeft.LineAlignment = StringAlignment.Center;
            _StringFormat_VCenter_HLeft.FormatFlags = StringFormatFlags.NoWrap;
            _StringFormat_VCenter_HLeft.Trimming = StringTrimming.None;
            _UCDropDowm = new UCDropDowm();
            _UCDropDowm.ListBox.SelectedIndexChanged += new EventHandler(ListBox_SelectedIndexChanged);
            _UCDropDowm.PopupClosed+=new EventHandler(_UCDropDowm_PopupClosed);
            this.Load+=new EventHandler(UCComboBox_Load);
            this.Disposed += new EventHandler(UCComboBox_Disposed);
        } //构造函数

        /// <summary>
        /// The handlers are removed before disposing, so the list and popup no longer call back
        /// into this control.
        /// </summary>
        void UCComboBox_Disposed(object sender, EventArgs e)
        {
            if (_UCDropDowm != null)
            {
                _UCDropDowm.ListBox.SelectedIndexChanged -= ListBox_SelectedIndexChanged;
                _UCDropDowm.PopupClosed -= _UCDropDowm_PopupClosed;
                _UCDropDowm.ListBox.Dispose();
                _UCDropDowm.Dispose();
                _UCDropDowm = null;
            }
            
        } //UCComboBox_Disposed

        void UCComboBox_Load(object sender, EventArgs e)
        {
            
        } //UCComboBox_Load

        void _UCDropDowm_PopupClosed(object sender, EventArgs e)
        {
            // This undoes the Enabled = false set when the mouse opened the popup, and returns
            // focus to this control.
            this.Enabled = true;
            this.Focus();
            this.Invalidate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyData)
            {
                case Keys.Return:
                    // Unlike the mouse path, Return neither resizes the popup nor disables this
                    // control.
                    _UCDropDowm.Show(this, this.ClientRectangle.Left, this.ClientRectangle.Bottom + 2);
                    break;
            }
        }

        void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection clears both values, so the control paints no text.
            if (_UCDropDowm.ListBox.SelectedItem == null)
            {
                ShowValue = "";
                SelectObj = null;
            }
            else
            {
                ShowValue = _UCDropDowm.ListBox.SelectedItem.ToString();
                SelectObj = _UCDropDowm.ListBox.SelectedItem;
            }
            this.Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            try
            {
                if (this.Width <= 0 || !(this.Height > 0))
                    return;
                // OnPaint fills the whole client area itself, which is why OnPaintBackground does
                // nothing.
                e.Graphics.FillRectangle(Brushes.White, this.ClientRectangle);
                e.Graphics.DrawRectangle(PenManager.Pen_166_166_166, new Rectangle(this.ClientRectangle.Left, this.ClientRectangle.Top, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1));
                //在不可用的时候使用灰色显示
                if (!this.Enabled && !this._UCDropDowm.IsShowIng)
                {
                    // The grey fill is inset 3 pixels on each side of the area being repainted. It
                    // is skipped while _UCDropDowm.IsShowIng is true, so opening the popup does
                    // not grey the box.
                    Rectangle rect = new Rectangle(3, 3, e.ClipRectangle.Width - 6, e.ClipRectangle.Height - 6);
                    e.Graphics.FillRectangle(BrushManager.Brush_236_236_236, rect);
                }

                if (this.Focused)
                    CommonControlFun.DrawFocusDottedLine(e.Graphics, e.ClipRectangle);
                e.Graphics.DrawString(ShowValue, CalveTor.UI.Module.Analysis.Table.FontHelper.GetCurrentFont(false,true, false), BrushManager.Brush_0_0_0, txtRec, _StringFormat_VCenter_HLeft);
                e.Graphics.DrawImage(ImageIconManager.Combox_Normal_Image, imgRec);
            }
            catch (Exception exp)
            {
                // A painting error is logged, and the rest of that paint is skipped.
                Global.LogUtility.LogMessage("数据中心：" + exp.Message + exp.StackTrace);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.Width <= 0 || !(this.Height > 0))
                return;
            // The arrow sits 5 pixels in from the right edge and is centred vertically. The text
            // starts 5 pixels in and is narrowed by the arrow's width plus 5. For example, a
            // 120x24 control with a 10x6 arrow gives imgRec at (105, 9) and a txtRec 105 wide
            // starting at x 5.
            imgRec = new Rectangle(
                        this.ClientRectangle.Right - ImageIconManager.Combox_Normal_Image.Width - 5,
                        this.ClientRectangle.Top + this.ClientRectangle.Height / 2 - ImageIconManager.Combox_Normal_Image.Height / 2,
                        ImageIconManager.Combox_Normal_Image.Width,
                        ImageIconManager.Combox_Normal_Image.Height);

            txtRec = new Rectangle(this.ClientRectangle.Left + 5, this.ClientRectangle.Top, this.ClientRectangle.Width - imgRec.Width - 5, this.ClientRectangle.Height);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this.ClientRectangle.Contains(e.Location))
            {
                this.Cursor = Cursors.Hand;
            }
            else
            {
                this.Cursor = Cursors.Default;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only a single left click opens the list; double clicks and other buttons just reach
            // the base handler.
            if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                if (this.ClientRectangle.Contains(e.Location))
                {
                    // The popup and its list take the control's current width each time the mouse
                    // opens them.
                    _UCDropDowm.Width = this.Width;
                    _UCDropDowm.ListBox.Width = this.Width;
                    _UCDropDowm.Show(this, this.ClientRectangle.Left, this.ClientRectangle.Bottom + 2);
                    _UCDropDowm.ListBox.Focus();
                    this.Enabled = false;
                    base.OnMouseDown(e);
                    return;
                }
            }
            else
            {
                
            }
            base.OnMouseDown(e);
        }

                
    } //UCComboBox
}
