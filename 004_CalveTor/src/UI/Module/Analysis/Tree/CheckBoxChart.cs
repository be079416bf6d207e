/*
 * Paints a check-box row: a grey fill, a bottom border line, a checked or unchecked image and a
 * caption, and flips its checked state when the left button goes down inside a hit area.
 * ImageRect, ContentRectangle and ClickRect are stored relative to the control and shifted by the
 * ClientRectangle origin at each use. Font and SolidBrush need to be assigned before painting.
 * Format may stay null. Changing Checked or left-clicking requests a repaint through
 * InvalidateRegion.
 */
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Module.Analysis.Tree
{
    public class CheckBoxChart : ChartBase
    {
        /// <summary>
        /// Caption width in pixels, measured by FontHelper plus one. It is only recomputed for a
        /// non-empty Content, so it keeps its old value when Content is cleared.
        /// </summary>
        private int contextWidth = 0;//文本长度
        private string _content = string.Empty;
        private Brush _bgBrush = BrushManager.Brush_214_214_214;
        private Image _checkedImage;
        private Image _unCheckedImage;
        private Font _font;
        private SolidBrush _solidBrush;
        private StringFormat _format;
        private Rectangle _contentRect;
        private Rectangle _imageRect;
        private Rectangle _clickRect;
        private bool _hasChecked = false;

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            // The fill covers the whole client area. The border, image and caption are drawn over
            // it afterwards.
            graphics.FillRectangle(_bgBrush, this.ClientRectangle);
            
            //画底部线
            graphics.DrawLine(PenManager.Pen_153_153_153, this.Left, this.Bottom, this.Right, this.Bottom);

            // If the image for the current state was never assigned, the image is skipped and only
            // the caption is drawn.
            var image = _hasChecked ? _checkedImage : _unCheckedImage;
            if(image != null)
                graphics.DrawImage(image, new Rectangle(_imageRect.X + ClientRectangle.X, _imageRect.Y + ClientRectangle.Y, _imageRect.Width, _imageRect.Height));

            // The caption box is offset like the image box, so both stay in place when the control
            // moves.
            var rect = new Rectangle(_contentRect.X + ClientRectangle.X, _contentRect.Y + ClientRectangle.Y, _contentRect.Width, _contentRect.Height);
            graphics.DrawString(_content, _font, _solidBrush, rect, _format);
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDoubleClick(sender, e);
            if (e.Button == MouseButtons.Left)
            {
                // ClickRect is translated into the same coordinates as e.Location before the hit
                // test. For example, ClickRect (0,0,16,16) on a control at (100,40) accepts points
                // from (100,40) up to, but not including, (116,56).
                int x = _clickRect.X + ClientRectangle.X;
                int y = _clickRect.Y + ClientRectangle.Y;
                var rect = new Rectangle(x, y, _clickRect.Width, _clickRect.Height);
                if (rect.Contains(e.Location))
                {
                    _hasChecked = !_hasChecked;
                }
                // The repaint happens for every left click, including those outside the click area
                // where the state did not change.
                InvalidateRegion(this);
            }
        }


        #region 属性

        public Brush BgBrush
        {
            set { _bgBrush = value; }
        }

        public string Content
        {
            get { return _content; }
            set 
            { 
                _content = value;
                if(!string.IsNullOrEmpty(_content))
                    contextWidth = (int)FontHelper.GetMessString(false, Content).Width + 1;
            }
        }

        public Image CheckedImage
        {
            set { _checkedImage = value; }
        }

        public Image UnCheckedImage
        {
            set { _unCheckedImage = value; }
        }

        public Font Font
        {
            set { _font = value; }
        }

        public SolidBrush SolidBrush
        {
            set { _solidBrush = value; }
        }

        public StringFormat Format
        {
            set { _format = value; }
        }

        public Rectangle ContentRectangle
        {
            set { _contentRect = value; }
        }

        public Rectangle ImageRect
        {
            set { _imageRect = value; }
        }

        public Rectangle ClickRect
        {
            set { _clickRect = value; }
        }

        public bool Checked
        {
            get { return _hasChecked; }
            set 
            { 
                _hasChecked = value;
                // Setting the state from code repaints at once, just as a click does.
                InvalidateRegion(this);
            }
        }

        #endregion
    }
}
