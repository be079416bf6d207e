/*
 * Draws one check box image with an optional caption inside a region of a host control and toggles
 * it on click. There are three states (unchecked, checked, half-checked), each with a normal and a
 * hover image. DrawBackground picks the image from IsChecked, isHalfChecked and the isHover flag
 * that the mouse handlers set and clear. A click flips IsChecked, clears the half state and raises
 * CheckBoxCheckedChanged with ID. While IsHasMengCeng is true, the click, move, leave and up
 * handlers return at once, and a press raises GuideMouseDown instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Controls
{
    public class CheckBoxExChart : ChartBase
    {
        #region Private Fields       


        private string caption;

        private bool isChecked;
        /// <summary>
        /// Half-checked state; in drawing it overrides IsChecked, and any click clears it.
        /// </summary>
        private bool isHalfChecked;

        private Image default_image;
        private Image checked_image;
        private Image half_checked_image;

        private Image default_image_hover;
        private Image checked_image_hover;
        private Image half_checked_image_hover;
        #endregion

        #region Properties
        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;

                InvalidateRegion(this);
            }
        }

        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public int Margon
        {
            get;
            set;
        }

        /// <summary>
        /// Gap in pixels between the image and the caption, and also subtracted from the caption
        /// width; the constructor sets it to 2.
        /// </summary>
        public int Padding
        {
            get;
            set;
        }

        public string ID
        {
            get;
            set;
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set {
                isChecked = value;

                InvalidateRegion(this);
            }
        }

        public bool IsHalfChecked
        {
            get { return isHalfChecked; }
            set
            {
                isHalfChecked = value;

                InvalidateRegion(this);
            }
        }

        public SolidBrush BackColorBrush
        {
            get;
            set;
        }

        /// <summary>
        /// When true, mouse input is ignored here and a press is reported only through
        /// GuideMouseDown.
        /// </summary>
        public bool IsHasMengCeng
        {
            get;
            set;
        }

        /// <summary>
        /// None of the image setters repaints; a new image shows on the next repaint.
        /// </summary>
        public Image Check_Image
        {
            get { return default_image; }
            set
            {
                default_image = value;
            }
        }
        public Image Checked_Image
        {
            get { return checked_image; }
            set
            {
                checked_image = value;
            }
        }
        public Image Half_Checked_Image
        {
            get { return half_checked_image; }
            set
            {
                half_checked_image = value;
            }
        }
        public Image Check_Image_Hover
        {
            get { return default_image_hover; }
            set
            {
                default_image_hover = value;
            }
        }
        public Image Checked_Image_Hover
        {
            get { return checked_image_hover; }
            set
            {
                checked_image_hover = value;
            }
        }
        public Image Half_Checked_Image_Hover
        {
            get { return half_checked_image_hover; }
            set
            {
                half_checked_image_hover = value;
            }
        } 
        #endregion

        #region 事件
        public delegate void CheckBoxCheckedChangedHandler(string id, bool isChecked);

        public event CheckBoxCheckedChangedHandler CheckBoxCheckedChanged;

        public event EventHandler MouseUp;

        /// <summary>
        /// Set on hover and cleared by click, mouse up and leave; it selects the hover variant of
        /// whichever image the state calls for.
        /// </summary>
        private bool isHover = false;
        #endregion
        public delegate void GuideMouseDownHandler(Point location);
        public event GuideMouseDownHandler GuideMouseDown;
        public CheckBoxExChart(Control pControl)

        {
            this.ParentControl = pControl;

            default_image = ImageIconManager.CheckBox_Image;
            default_image_hover = ImageIconManager.CheckBox_Image_Hover;

            checked_image = ImageIconManager.CheckBox_Checked_Image;
            checked_image_hover = ImageIconManager.CheckBox_Checked_Image_Hover;

            half_checked_image = ImageIconManager.CheckBox_Half_Image;
            half_checked_image_hover = ImageIconManager.CheckBox_Half_Image_Hover;

            Padding = 2;
        }

        #region Public Functions
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            // An empty region gets only the base background.
            if (Height == 0) return;

            if (BackColorBrush != null) graphics.FillRectangle(BackColorBrush, ClientRectangle);

            // The unchecked image's size, scaled for DPI, sets the rectangle that every state's
            // image is drawn into.
            int imageHeight = DPIHelper.Instance.GetDPIValue(default_image.Height);

            int top = Top;
            // Centres the image vertically: Height 24 and a scaled image height of 16 give top =
            // Top + 4; a region no taller than the image starts at Top.
            if (Height > imageHeight) top = Top + (Height - imageHeight) / 2;

            Image image = null;
            if (IsChecked) image = isHover ? checked_image_hover : checked_image;
            else image = isHover ? default_image_hover : default_image;

            // Half-checked is tested last, so it wins over both the checked and unchecked images.
            if (isHalfChecked) image = isHover ? half_checked_image_hover : half_checked_image;

            Rectangle imageRect = new Rectangle(Left, top, DPIHelper.Instance.GetDPIValue(default_image.Width), imageHeight);
            if(image!=null) graphics.DrawImage(image, imageRect);

            if (String.IsNullOrEmpty(Caption)) return;
            int widthHeight =  DPIHelper.Instance.GetDPIValue(16);
            // The caption box starts Padding to the right of the image and is a fixed 16 scaled
            // units tall, centred and raised by one scaled unit; with Top 0, Height 24 and scaled
            // values 16 and 1, y = 0 + 4 - 1 = 3.
            Rectangle captionRect = new Rectangle(imageRect.Right + Padding, Top + (Height - widthHeight) / 2 - DPIHelper.Instance.GetDPIValue(1), Width-imageRect.Width-Padding, widthHeight);
            graphics.DrawString(Caption, FontHelper.GetCurrentFont(false, true), BrushManager.Brush_57_57_57, captionRect);
        }

        public override void OnMouseHover(object sender, MouseEventArgs e)
        {
            base.OnMouseHover(sender, e);

            isHover = true;

            InvalidateRegion(this);
        }

        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng) return;

            base.OnMouseClick(sender, e);

            isHover = false;

            // The property setter repaints as well, and the event below fires after the change, so
            // handlers read the new value.
            IsChecked = !IsChecked;

            // The field is written directly, so clearing the half state adds no repaint beyond the
            // one at the end.
            isHalfChecked = false;

            if (CheckBoxCheckedChanged != null) CheckBoxCheckedChanged(ID, IsChecked);

            InvalidateRegion(this);
        }
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            base.OnMouseMove(sender, e);

            // The hand cursor is set on the whole host control; OnMouseLeave puts back the
            // default.
            if (ParentControl != null) ParentControl.Cursor = Cursors.Hand;
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            base.OnMouseLeave(e);

            if (ParentControl != null)
                ParentControl.Cursor = Cursors.Default;

            isHover = false;

            InvalidateRegion(this);
        }

        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            base.OnMouseUp(sender, e);



            isHover = false;
            InvalidateRegion(this);
            // Raised after the hover state is cleared, passing on the host's sender and mouse
            // args.
            if (MouseUp != null) MouseUp(sender, e);

        }
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // While IsHasMengCeng is on, a press goes to GuideMouseDown with its location, and
            // base press handling is skipped.
            if (IsHasMengCeng)
            {
                if (GuideMouseDown != null)
                    GuideMouseDown(e.Location);
            }
            else
                base.OnMouseDown(sender, e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            InvalidateRegion(this);
        }
        #endregion

        #region 资源释放
        public override void Dispose()
        {
            CheckBoxCheckedChanged = null;
            MouseUp = null;
            GuideMouseDown = null;
            BackColorBrush = null;
            default_image = null;
            checked_image = null;
            half_checked_image = null;
            default_image_hover = null;
            checked_image_hover = null;
            half_checked_image_hover = null;

            // base.Dispose runs before ParentControl is cleared, so base cleanup still has the
            // host.
            base.Dispose();
            ParentControl = null;
        } 
        #endregion
    }
}
