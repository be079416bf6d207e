/*
 * Builds a strip of image-backed buttons, with an optional checkbox, and re-raises every button
 * click as one string-ID event. The constructor picks which buttons exist from ButtonType and adds
 * them and the checkbox to Charts. OnSizeChanged lays them out: buttons are right-aligned from
 * right to left, and the checkbox is placed at the left edge. Buttons that the chosen type does
 * not create stay null, so the members that touch them only work for types that create them.
 * Dispose clears the events and disposes each child that exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Controls
{
    public class ButtonControlExChart : ChartBase
    {
        /// <summary>
        /// Receives the ID of the clicked button: "apply", "ok" or "exit".
        /// </summary>
        public delegate void ButtonCLickHandler(string id);
        public enum ButtonType
        {
            APPLYOKCANCEL,
            OKANDCANCEL,
            OK,
            CANCEL,
            SaveBlock
        }
        /// <summary>
        /// Chosen once in the constructor and read again by OnSizeChanged, so creation and layout
        /// always handle the same set of buttons.
        /// </summary>
        private ButtonType buttonType = ButtonType.OKANDCANCEL;
        public ButtonControlExChart(Control pControl, ButtonType buttonType)
        {
            this.ParentControl = pControl;
            this.buttonType = buttonType;
            this.IsDrawTopLine = true;

            Background = BrushManager.Brush_223_223_223;
            BorderPen = PenManager.Pen_153_153_153;
            Padding = 20;

            // Both images are 62×22 regions of the same file. The region starting at x=62 is used
            // for hover and click, and the region at x=0 is the normal background.
            Image downImage
                = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", DPIHelper.Instance.GetDPIValue(80),
                    new Point(62, 0), 62, 22);

            Image backImage
                = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", DPIHelper.Instance.GetDPIValue(80),
                    new Point(0, 0), 62, 22);

            // Each case creates only its own buttons and leaves the others null. SaveBlock reuses
            // the "ok" and "exit" IDs with different captions, so click handlers cannot tell it
            // apart from OKANDCANCEL by ID.
            switch (buttonType)
            {
                case ButtonType.APPLYOKCANCEL:
                    btnApply = CreateButton("apply", "应用", backImage, downImage);
                    btnOk = CreateButton("ok", "确定", backImage, downImage);
                    btnCancel = CreateButton("exit", "取消", backImage, downImage);
                    break;
                case ButtonType.OKANDCANCEL:
                    btnOk = CreateButton("ok", "确定", backImage, downImage);
                    btnCancel = CreateButton("exit", "取消", backImage, downImage);
                    break;
                case ButtonType.OK:
                    btnOk = CreateButton("ok", "确定", backImage, downImage);
                    break;
                case ButtonType.CANCEL:
                    btnCancel = CreateButton("exit", "取消", backImage, downImage);
                    break;
                case ButtonType.SaveBlock:
                    btnOk = CreateButton("ok", "存为板块", backImage, downImage);
                    btnCancel = CreateButton("exit", "关闭", backImage, downImage);
                    break;
            }

            // The checkbox is created for every button type and shares the same brush object as
            // the strip background. It stays zero-height unless IsShowCheckbox is true when layout
            // runs.
            checkBoxExChart = new CheckBoxExChart(this.ParentControl);
            checkBoxExChart.BackColorBrush = Background;
            Charts.Add(checkBoxExChart);
        }

        //根据按钮类型创建按钮
        private ButtonExChart CreateButton(string id, string caption, Image backImage, Image downImage)
        {
            ButtonExChart button
                = new ButtonExChart(this.ParentControl)
                {
                    ID = id,
                    Caption = caption,
                    BackImage = backImage,
                    MouseClickImage = downImage,
                    MouseHoverImage = downImage,
                    FontSolidBrush = BrushManager.Brush_255_255_255
                };

            // Every button is wired to this one handler, not only OK; the forwarded ID is what
            // tells the buttons apart.
            button.ButtonClick += btnOk_ButtonClick;
            Charts.Add(button);
            return button;
        }

        /// <summary>
        /// Forwards the sender's ID to ButtonClick subscribers; with no subscribers the click is
        /// ignored.
        /// </summary>
        private void btnOk_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart button = sender as ButtonExChart;
            if (ButtonClick != null)
                ButtonClick(button.ID);
        }
        public event ButtonCLickHandler ButtonClick;
        /// <summary>
        /// Set to true by the constructor, so the top border line is drawn unless a caller turns it
        /// off.
        /// </summary>
        public bool IsDrawTopLine { get; set; }
        public SolidBrush Background { get; set; }
        public Pen BorderPen { get; set; }
        /// <summary>
        /// Horizontal gap in pixels between buttons and between the last button and the right edge.
        /// It is not DPI-scaled, unlike the local padding used in OnSizeChanged.
        /// </summary>
        public int Padding { get; set; }
        /// <summary>
        /// Only created for APPLYOKCANCEL.
        /// </summary>
        private ButtonExChart btnApply;
        private ButtonExChart btnOk;
        private ButtonExChart btnCancel;

        private CheckBoxExChart checkBoxExChart;
        /// <summary>
        /// The checkbox width is measured from this caption only during OnSizeChanged, so changing
        /// it afterwards does not resize the checkbox until the next size change.
        /// </summary>
        public string CheckBoxCaption
        {
            set
            {
                this.checkBoxExChart.Caption = value;
            }
        }
        /// <summary>
        /// Read only in OnSizeChanged, so a change takes effect at the next resize.
        /// </summary>
        public bool IsShowCheckbox { get; set; }
        public bool IsChecked
        {
            get
            {
                return this.checkBoxExChart.IsChecked;
            }
            set
            {
                this.checkBoxExChart.IsChecked = value;
            }
        }
        /// <summary>
        /// Write-only pass-through; it needs btnOk to exist, which is true for every type except
        /// CANCEL.
        /// </summary>
        public string BtnOkText
        {
            set
            {
                this.btnOk.Caption = value;
            }
        }
        /// <summary>
        /// Needs btnCancel, which exists for every type except OK.
        /// </summary>
        public string BtnCancelText
        {
            set
            {
                this.btnCancel.Caption = value;
            }
        }
        /// <summary>
        /// Needs btnApply, which only APPLYOKCANCEL creates.
        /// </summary>
        public string BtnAppleText
        {
            set
            {
                this.btnApply.Caption = value;
            }
        }

        /// <summary>
        /// The background fill is painted over whatever the base drew. The top line spans the full
        /// width at Top.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(Background, ClientRectangle);
            if (IsDrawTopLine)
                graphics.DrawLine(BorderPen, Left, Top, Right, Top);
        }
        /// <summary>
        /// Re-raises the base mouse-down with the original sender to MouseDownEvent subscribers.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            if (MouseDownEvent != null)
                MouseDownEvent(sender, e);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Buttons are 22 DPI-scaled pixels tall and centred vertically, plus one pixel. For
            // example, with Height 40 at 100% scaling, top = Top + (40 − 22) / 2 + 1 = Top + 10. A
            // zero height collapses the buttons to zero height.
            int btnHeight = (Height > 0) ? DPIHelper.Instance.GetDPIValue(22) : 0;
            int top = Top + (Height - btnHeight) / 2 + 1;
            int padding = DPIHelper.Instance.GetDPIValue(16);
            int btnWidth = DPIHelper.Instance.GetDPIValue(80);
            // Buttons are placed from the right edge leftwards, each one btnWidth + Padding left
            // of the previous. For example, with Right 500, btnWidth 80 and Padding 20: Cancel
            // starts at 400, OK at 300 and Apply at 200.
            switch (this.buttonType)
            {
                case ButtonType.APPLYOKCANCEL:
                    btnCancel.ClientRectangle = new Rectangle(Right - btnWidth - Padding, top, btnWidth, btnHeight);
                    btnOk.ClientRectangle
                        = new Rectangle(btnCancel.Left - btnWidth - Padding, btnCancel.Top, btnWidth, btnCancel.Height);
                    btnApply.ClientRectangle
                        = new Rectangle(btnOk.Left - btnWidth - Padding, btnCancel.Top, btnWidth, btnCancel.Height);
                    break;
                case ButtonType.OKANDCANCEL:
                    btnCancel.ClientRectangle = new Rectangle(Right - btnWidth - Padding, top, btnWidth, btnHeight);
                    btnOk.ClientRectangle
                        = new Rectangle(btnCancel.Left - btnWidth - Padding, btnCancel.Top, btnWidth, btnCancel.Height);
                    break;
                case ButtonType.OK:
                    btnOk.ClientRectangle = new Rectangle(Right - btnWidth - Padding, top, btnWidth, btnHeight);
                    break;
                case ButtonType.CANCEL:
                    btnCancel.ClientRectangle = new Rectangle(Right - btnWidth - Padding, top, btnWidth, btnHeight);
                    break;
                case ButtonType.SaveBlock:
                    btnCancel.ClientRectangle = new Rectangle(Right - btnWidth - Padding, top, btnWidth, btnHeight);
                    btnOk.ClientRectangle
                        = new Rectangle(btnCancel.Left - btnWidth - Padding, btnCancel.Top, btnWidth, btnCancel.Height);
                    break;
            }

            // The width is 20 for the box alone, plus the measured caption width plus 1 when a
            // caption is set, and the total is then DPI-scaled.
            int renderWidth = 20;
            if (!string.IsNullOrEmpty(this.checkBoxExChart.Caption))
                renderWidth += (int)FontHelper.GetMessString(false,
                    checkBoxExChart.Caption).Width + 1;

            // The checkbox sits DPI(5) from the left edge. It is vertically centred on a DPI(16)
            // box and nudged down by DPI(2). Its height is 0 when hidden or when the strip has no
            // height.
            checkBoxExChart.ClientRectangle
                = new Rectangle(Left + DPIHelper.Instance.GetDPIValue(5), Top + (Height - padding) / 2 +
                                                                          DPIHelper.Instance.GetDPIValue(2),
                    DPIHelper.Instance.GetDPIValue(renderWidth), (IsShowCheckbox && Height > 0) ? padding : 0);
            InvalidateRegion(this);
        }
        
        public event EventHandler MouseDownEvent;
        /// <summary>
        /// Events and the parent are dropped first, then each child that was created is disposed
        /// and cleared. Any exception ends the remaining cleanup without surfacing.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                Background = null;
                BorderPen = null;
                ButtonClick = null;
                MouseDownEvent = null;
                ParentControl = null;
                if (btnApply != null)
                {
                    btnApply.Dispose();
                    btnApply = null;
                }
                if (btnOk != null)
                {
                    btnOk.Dispose();
                    btnOk = null;
                }
                if (btnCancel != null)
                {
                    btnCancel.Dispose();
                    btnCancel = null;
                }
                if (checkBoxExChart != null)
                {
                    checkBoxExChart.Dispose();
                    checkBoxExChart = null;
                }
            }
            catch
            {
            }
        }
    }
}
