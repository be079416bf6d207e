/*
 * Owner-drawn radio button element that paints one of six icon images, chosen by checked, hover
 * and pressed state, followed by its text. Mouse moves, presses, releases and leaves update the
 * hover and pressed flags and repaint. A press on an enabled, unchecked button checks it and
 * raises CheckedChanged with its ID. The icon's rectangle is computed in OnSizeChanged, so the
 * chart must be sized before the icon draws in place. Nothing in this class clears another
 * button's check; only the Checked setter can uncheck it.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class RadioButtonChart : ChartBase
    {
        /// <summary>
        /// 选择值变化事件
        /// </summary>
        public event CheckedChangedHandler CheckedChanged;

        /// <summary>
        /// 委托：菜单选择鼠标抬起
        /// </summary>
        public event EventHandler MouseUp;

        /// <summary>
        /// 委托，表示执行菜单选择变化时执行。
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isChecked"></param>
        public delegate void CheckedChangedHandler(string id, bool isChecked);

        public RadioButtonChart(Control pControl)
        {
            Enable = true;
            ParentControl = pControl;
            BackgroundBrush = BrushManager.Brush_235_235_235;
            // Default images for the unchecked normal, hover and pressed states and their three
            // checked counterparts.
            IconImage = ImageIconManager.Radio_Image;
            HoverIconImage = ImageIconManager.Radio_Hover_Image;
            ClickIconImage = ImageIconManager.Radio_Click_Image;
            Checked_IconImage = ImageIconManager.Radio_Checked_Image;
            Checked_HoverIconImage = ImageIconManager.Radio_Checked_Hover_Image;
            Checked_ClickIconImage = ImageIconManager.Radio__Checked_Click_Image;
            FontSolidBrush = BrushManager.Brush_56_56_56;
            TextFont = FontHelper.GetCurrentFont(false, true, false);
        }

        #region 属性
        public string ID
        {
            get;
            set;
        }

        string text;
        /// <summary>
        /// 文本显示属性 
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                // Repaints on each assignment, even when the text is unchanged.
                InvalidateRegion(this);
            }
        }

        bool isChecked = false;
        public bool Checked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                // The setter raises no CheckedChanged; only a mouse press does.
                InvalidateRegion(this);
            }
        }

        public bool Enable
        {
            get;
            set;
        }

        public Image IconImage
        {
            get;
            set;
        }

        public Image HoverIconImage
        {
            get;
            set;
        }

        public Image ClickIconImage
        {
            get;
            set;
        }

        public Image Checked_IconImage
        {
            get;
            set;
        }

        public Image Checked_HoverIconImage
        {
            get;
            set;
        }

        public Image Checked_ClickIconImage
        {
            get;
            set;
        }      

        public SolidBrush BackgroundBrush
        {
            get;
            set;
        }

        public SolidBrush FontSolidBrush
        {
            get;
            set;
        }

        /// <summary>
        /// Icon bounds, set in OnSizeChanged and empty until then; the text starts at its right
        /// edge.
        /// </summary>
        Rectangle image_rect = new Rectangle();
        Boolean isHover = false;
        Boolean isMouseDown = false;


        public Font TextFont
        {
            get;
            set;
        }
        #endregion

        #region 事件函数
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            Image image = null;
            // Within each set, pressed overrides hover, which overrides the normal image; checked,
            // hovered and pressed together give Checked_ClickIconImage.
            if (isChecked)
            {
                image = Checked_IconImage;
                if (isHover)
                    image = Checked_HoverIconImage;
                if (isMouseDown)
                    image = Checked_ClickIconImage;
            }
            else
            {
                image = IconImage;
                if (isHover)
                    image = HoverIconImage;
                if (isMouseDown)
                    image = ClickIconImage;
            }

            graphics.FillRectangle(BackgroundBrush, ClientRectangle);//背景色矩形区域           

            if (image != null)
                graphics.DrawImage(image, image_rect);
            // Text fills from the icon's right edge to the chart's right edge, clamped to zero
            // width; Left 10, Right 110 and a 16-pixel icon give an 84-pixel text area.
            var w = this.Right - this.image_rect.Right;
            if (w < 0)
                w = 0;
            var rect = new Rectangle(image_rect.Right, this.Top + 1, w, this.Height);
            graphics.DrawString(text, TextFont, FontSolidBrush, rect, StringFormatManager.StringFormat_VCenter_HLeft);

        }

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Disabled buttons neither show hover nor pass the move to the base.
            if (!Enable)
                return;
            base.OnMouseMove(sender, e);
            isHover = true;
            InvalidateRegion(this);
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // A press on an already checked button does nothing, so clicking can only check, never
            // uncheck, and CheckedChanged is only ever raised with true.
            if (!Enable || isChecked)
                return;
            base.OnMouseDown(sender,e);
            isMouseDown = true;
            if(!isChecked)
            isChecked = true;            
            InvalidateRegion(this);
            if(isChecked && CheckedChanged!=null)
                CheckedChanged(ID,isChecked);
        }

        /// <summary>
        /// 鼠标弹起事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            // isMouseDown is only cleared here on enabled buttons; OnMouseLeave clears it
            // regardless.
            if (!Enable)
                return;
            base.OnMouseUp(sender, e);
            isMouseDown = false;
            InvalidateRegion(this);
            // Re-raised with the original sender and arguments.
            if(MouseUp!=null)
                MouseUp(sender, e);
        }

        /// <summary>
        /// 鼠标离开事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            // Runs even when disabled so no hover or pressed look is left behind.
            base.OnMouseLeave(e);
            isMouseDown = false;
            isHover = false;
            InvalidateRegion(this);
        }
        #endregion

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The icon is DPI-scaled and centred vertically; Height 24 with a scaled icon height
            // of 16 puts it at Top+4. A zero or negative height gives a zero-height rectangle.
            // With no IconImage the previous rectangle is kept.
            if (IconImage != null)
                image_rect = new Rectangle(
                    this.Left,
                    this.Top + (Height - DPIHelper.Instance.GetDPIValue(IconImage.Height)) / 2,
                    DPIHelper.Instance.GetDPIValue(IconImage.Width),
                    this.Height <= 0 ? 0 : DPIHelper.Instance.GetDPIValue(IconImage.Height));
            InvalidateRegion(this);

        }

        public override void Dispose()
        {
            // Base disposal runs first; the events and images are dropped afterwards so nothing is
            // raised or drawn from them.
            base.Dispose();
            CheckedChanged = null;
            MouseUp = null;
            BackgroundBrush = null;
            IconImage = null;
            HoverIconImage = null;
            ClickIconImage = null;
            Checked_IconImage = null;
            Checked_HoverIconImage = null;
            Checked_ClickIconImage = null;
            FontSolidBrush = null;
            ParentControl = null;
        }
    }
}
