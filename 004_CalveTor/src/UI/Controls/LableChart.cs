/*
 * Draws a text label with a filled background, optional border lines and a hover tooltip inside
 * its ClientRectangle, and passes mouse presses on through its own MouseDown event. Setting Text
 * asks for a repaint at once, while the styling properties take effect on the next paint.
 * IsBoldFont rebuilds TextFont through FontHelper, so a font assigned directly to TextFont is
 * replaced if boldness changes afterwards. The tooltip is attached to ParentControl, the host
 * control; mouse moves switch it on and a leave switches it off.
 */
#region
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
#endregion

namespace CalveTor.UI.Controls
{
    public class LableChart : ChartBase
    {

        

        public LableChart(Control pControl)
        {
            toolTip = new ToolTip();
            // The tooltip appears after 50 ms, stays for 2 seconds, and shows again with no delay
            // when the pointer moves between tips.
            toolTip.AutoPopDelay = 2000;
            toolTip.InitialDelay = 50;
            toolTip.ReshowDelay = 0;
            ParentControl = pControl;
            Background = BrushManager.Brush_255_255_255;
            FontBrush = BrushManager.Brush_56_56_56;
            BorderPen = PenManager.Pen_235_235_235;
            BorderTopPen = PenManager.Pen_255_255_255;
            FontAnthor = StringFormatManager.StringFormat_VCenter_HLeft;
            // All four side flags start on, but no line is drawn until IsDrawBorder is set, and it
            // is false by default.
            IsDrawLeftLine = true;
            IsDrawBottomLine = true;
            IsDrawRightLine = true;
            IsDrawTopLine = true;
            IsDrawTop2 = false;
            FontPadding = 2;
            TextFont = FontHelper.GetCurrentFont(false, true, false);
        }

        private ToolTip toolTip;
        private string text;

        /// <summary>
        /// 获取或设置文本的内容.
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
                InvalidateRegion(this);
            }
        }

        /// <summary>
        /// 获取或设置是否画边框.
        /// </summary>
        public bool IsDrawBorder { get; set; }

        /// <summary>
        /// 获取或设置背景.
        /// </summary>
        public SolidBrush Background { get; set; }

        /// <summary>
        /// 获取或设置字体笔刷.
        /// </summary>
        public SolidBrush FontBrush { get; set; }

        /// <summary>
        /// 获取或设置边框笔刷.
        /// </summary>
        public Pen BorderPen { get; set; }

        /// <summary>
        /// 获取或设置边框笔刷.
        /// </summary>
        public Pen BorderTopPen { get; set; }

        /// <summary>
        /// 获取或设置字体Anthor.
        /// </summary>
        public StringFormat FontAnthor { get; set; }

        /// <summary>
        /// 获取或设置内边距.
        /// </summary>
        public int Padding { get; set; }

        /// <summary>
        /// 获取或设置悬停时文本信息.
        /// </summary>
        public string Info { get; set; }

        private bool isBlodFont;

        /// <summary>
        /// 获取或设置是否为粗体.
        /// </summary>
        public bool IsBoldFont
        {
            get
            {
                return isBlodFont;
            }
            set
            {
                isBlodFont = value;
                TextFont = FontHelper.GetCurrentFont(IsBoldFont, true, false);
            }

        }

        /// <summary>
        /// 设置或获取文本的字体.
        /// </summary>
        public Font TextFont { get; set; }

        /// <summary>
        /// 获取或设置是左边的线.
        /// </summary>
        public bool IsDrawLeftLine { get; set; }

        /// <summary>
        /// 获取或设置是否画右边的线.
        /// </summary>
        public bool IsDrawRightLine { get; set; }

        /// <summary>
        /// 获取或设置是否画上边的线.
        /// </summary>
        public bool IsDrawTopLine { get; set; }

        /// <summary>
        /// 获取或设置是否画下边的线.
        /// </summary>
        public bool IsDrawBottomLine { get; set; }

        /// <summary>
        /// 获取或设置是否具有两条顶线.
        /// </summary>
        public bool IsDrawTop2 { get; set; }

        /// <summary>
        /// 获取或设置字体的垂直偏移量
        /// </summary>
        public int FontPadding { get; set; }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            // Redraw background
            if (Background != null) graphics.FillRectangle(Background, ClientRectangle);
            // Borders need both IsDrawBorder and a non-null BorderPen. With IsDrawTop2, a second
            // line in BorderTopPen is drawn one pixel below the top, and the side lines then start
            // at Top + 1 so they do not cover it.
            if (IsDrawBorder && BorderPen != null)
            {
                //画线条
                if (IsDrawTopLine) graphics.DrawLine(BorderPen, Left, Top, Right, Top);
                if (IsDrawTop2) graphics.DrawLine(BorderTopPen, Left, Top + 1, Right, Top + 1);
                if (IsDrawRightLine) graphics.DrawLine(BorderPen, Right, IsDrawTop2 ? Top + 1 : Top, Right, Bottom);
                if (IsDrawLeftLine) graphics.DrawLine(BorderPen, Left, IsDrawTop2 ? Top + 1 : Top, Left, Bottom);
                if (IsDrawBottomLine) graphics.DrawLine(BorderPen, Left, Bottom, Right, Bottom);
            }
            // For null or empty text nothing more is drawn, but the background and borders are
            // already painted.
            if (string.IsNullOrEmpty(text)) return;
            // The text is moved right by Padding and down by FontPadding and narrowed by Padding,
            // while the height stays the same. Example: with Left 0, Top 0, Width 100, Height 20,
            // Padding 0 and the default FontPadding 2, the rectangle is (0, 2, 100, 20).
            Rectangle rect = new Rectangle(Left + Padding, Top + FontPadding, Width - Padding, Height);
            graphics.DrawString(text, TextFont, FontBrush, rect, FontAnthor);

        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);

            // With no Info the tooltip is left as it is; otherwise it is set again and switched on
            // at every move.
            if (string.IsNullOrEmpty(Info)) return;

            toolTip.SetToolTip(ParentControl, Info);
            toolTip.Active = true;
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (toolTip.Active) toolTip.Active = false;
        }

        public delegate void MouseDownHandler(object sender,MouseEventArgs e);

        /// <summary>
        /// Raised from OnMouseDown after the base handling, with the sender OnMouseDown received.
        /// </summary>
        public event MouseDownHandler MouseDown;

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            if (MouseDown != null)
                MouseDown(sender, e);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            InvalidateRegion(this);
        }

        public override void Dispose()
        {
            // Subscribers are dropped before base disposal, and the tooltip is disposed last.
            MouseDown = null;
            base.Dispose();
            Background = null;
            FontBrush = null;
            BorderPen = null;
            FontAnthor = null;
            ParentControl = null;
            if (toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
            }
        }


    }
}
