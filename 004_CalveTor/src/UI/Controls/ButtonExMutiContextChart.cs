/*
 * Draws a bordered region holding three strings side by side, a caption, a report label and a
 * filter label, plus an optional icon, and raises click events. Each string's setter measures it
 * with FontHelper.GetChineseMessString and stores a width. OnSizeChanged turns those widths and
 * the current bounds into the text rectangles and IconRect. DrawBackground only paints into those
 * stored rectangles, so strings and Icon must be set before a size change for the layout to
 * reflect them. Mouse handlers track icon hover and press to choose the icon image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Table;
using System.Linq;

namespace CalveTor.UI.Controls
{
    public class ButtonExMutiContextChart : ChartBase
    {

        #region－－－--字段—-
        public String ID { get; set; }
        private bool isIconMouseHover = false;
        private bool isIconMouseClick = false;

        private string text = "";
        private string context = "";
        private string report = "";
        /// <summary>
        /// 按钮的上的文字
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                // Adds an 8 px margin to the measured width. The value is only stored; the
                // rectangles change on the next OnSizeChanged.
                textWidth = (int)FontHelper.GetChineseMessString(text).Width + 8;
            }
        }

        /// <summary>
        /// 指标参数
        /// </summary>
        public string FilterContext
        {
            get { return context; }
            set
            {
                context = value;
                // The margin is 6 px, or 8 px when the value contains '%'. For example, a measured
                // 40.7 is truncated to 40 and gives 46, or 48 with '%'.
                int addWidth = 6;
                if (value != null && value.Contains("%"))
                    addWidth += 2;
                contextWidth = (int)FontHelper.GetChineseMessString(context).Width + addWidth;
            }
        }

        /// <summary>
        /// 周期
        /// </summary>
        public string Report
        {
            get { return report; }
            set
            {
                report = value;
                // Adds a 6 px margin; like the other widths, it is applied only when OnSizeChanged
                // runs.
                reportWidth = (int)FontHelper.GetChineseMessString(report).Width + 6;
            }
        }
        public Image Icon { get; set; }
        public Image HoverIcon { get; set; }
        public Image ClickIcon { get; set; }
        public Rectangle IconRect { get; set; }

        private int textWidth = 0;
        private int contextWidth = 0;
        private int reportWidth = 0;

        public Pen BoderPen { get; set; }

        /// <summary>
        /// Layout rectangles are computed only in OnSizeChanged and stay empty until the first
        /// resize.
        /// </summary>
        private Rectangle strRect = new Rectangle();
        private Rectangle reportRect = new Rectangle();
        private Rectangle contRect = new Rectangle();

        public int TextWidth
        {
            get { return textWidth; }
        }
        public int ReportWidth
        {
            get { return reportWidth; }
        }
        public int ContextWidth
        {
            get { return contextWidth; }
        }
        #endregion－－－--字段--

        #region ----构造函数----   
        public ButtonExMutiContextChart(Control pControl)
        {
            ParentControl = pControl;
            BoderPen = PenManager.Pen_194_194_194;
        }
        #endregion ----构造函数----

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            // The border is always drawn with BoderPen. The three strings use a freshly requested
            // font and fixed brushes instead of settable properties.
            graphics.DrawRectangle(BoderPen, this.ClientRectangle);

            if (Icon != null)
            {
                if (isIconMouseHover && HoverIcon != null)
                    graphics.DrawImage(HoverIcon, IconRect);
                else if (isIconMouseClick && ClickIcon != null)
                    graphics.DrawImage(ClickIcon, IconRect);
                else graphics.DrawImage(Icon, IconRect);
            }

            graphics.DrawString(this.Text,
           FontHelper.GetCurrentFont(false,true,false), BrushManager.Brush_56_56_56, strRect, StringFormatManager.StringFormat_VCenter_HCenter);

            graphics.DrawString(this.report, FontHelper.GetCurrentFont(false,true,false),
           BrushManager.Brush_249_107_39, reportRect, StringFormatManager.StringFormat_VCenter_HCenter);

            graphics.DrawString(this.FilterContext,
           FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_249_107_39, contRect, StringFormatManager.StringFormat_VCenter_HCenter);

        }
        #region----事件处理函数----
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // The icon hover flag is set here and cleared only by OnMouseLeave.
            if (IconRect.Contains(e.Location))
                isIconMouseHover = true;

            InvalidateRegion(this);
        }
        public override void OnMouseClick(object sender, MouseEventArgs e)
        {
            base.OnMouseClick(sender, e);
            // ButtonClick needs the point inside ClientRectangle, and IconClick is tested
            // separately. A click on the icon therefore raises both, ButtonClick first; unlike
            // ButtonExChart, both pass the sender and event args.
            if (ClientRectangle.Contains(e.Location) && (ButtonClick != null))
                ButtonClick(this, e);
            if (IconRect.Contains(e.Location) && (IconClick != null))
            {
                IconClick(this, e);
            }
        }
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);

            // The press flag stays set until OnMouseLeave, because this class has no mouse-up
            // handling.
            if (IconRect.Contains(e.Location))
                isIconMouseClick = true;

            InvalidateRegion(this);
        }
        public override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                // Clears both icon flags and resets the host's cursor. Any exception is logged
                // with its stack trace and swallowed.
                base.OnMouseLeave(e);

                isIconMouseClick = false;
                isIconMouseHover = false;

                ParentControl.Cursor = Cursors.Default;

                InvalidateRegion(this);
            }
            catch (Exception ex)
            {

                LogUtility.LogTableMessage("ButtonExMutiContextChart-OnMouseLeave " + ex.Message + ex.StackTrace);

            }

        }
        #endregion----事件处理函数----
        #region ----属性----
        public bool IsBlock { get; set; }

        public String ParentCode { get; set; }
        //标识按钮是由哪个模块添加的
        public string OutId { get; set; }
        #endregion ----属性----

        /// <summary>
        /// 重置大小之后调用
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {


            base.OnSizeChanged(e);
            if (Icon != null)
            {
                // Vertically centered and 5 px inside the right edge; without an Icon, the
                // previous IconRect is kept.
                IconRect = new Rectangle(Right - Icon.Width - 5, Top + (Height - Icon.Height) / 2, Icon.Width, Icon.Height);
            }
            // contextWidth stays 0 until FilterContext has been assigned, so only then is the
            // three-part layout used.
            if (contextWidth > 0)
            {
                strRect = new Rectangle(Left, Top + 2, textWidth, Height);
                // The report box overlaps the caption box by 5 px. With Left 0 and textWidth 50
                // the caption ends at 50, so the report starts at 45.
                reportRect = new Rectangle(strRect.Right - 5, Top + 1, reportWidth, Height);
                if (!String.IsNullOrEmpty(context))
                {
                    int top = FilterContext != null && FilterContext.Contains("%") ? Top + 1 : strRect.Top;
                    // The filter box starts halfway into the period box, and its width runs from
                    // the caption's end to the icon, or to the right edge if no icon was set.
                    contRect = new Rectangle(reportRect.Right - reportWidth / 2, top, (Icon == null ? Right : IconRect.Left) - strRect.Right, Height);
                }
            }
            else
            {
                // Without a filter, the caption spans up to the icon's left edge, or the full
                // width when there is no icon.
                strRect = new Rectangle(Left, Top + 2, Icon == null ? Width : IconRect.Left - Left, Height);

            }

            this.InvalidateRegion(this);
        }

        public object Tag { get; set; }

        public String Paramter { get; set; }

        public override void Dispose()
        {
            // Clears the images, pen and click subscribers before base.Dispose.
            Icon = null;
            HoverIcon = null;
            ClickIcon = null;

            BoderPen = null;

            ButtonClick = null;
            IconClick = null;
            base.Dispose();
        }
        #region 事件
        //按钮点击事件
        public delegate void ButtonClickHandler(object sender, MouseEventArgs e);
        public event ButtonClickHandler ButtonClick;

        public delegate void IconClickHandler(object sender, MouseEventArgs e);
        public event IconClickHandler IconClick;
        #endregion 事件
    }
}
