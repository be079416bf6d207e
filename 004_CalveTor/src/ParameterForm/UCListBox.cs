/*
 * A ListBox whose OnPaint, after the default painting, draws grey lines along the edges of the
 * area being repainted.
 */
using System.Windows.Forms;
using System.Drawing;
using CalveTor.UI.Base;

namespace CalveTor.ParameterForm
{
    class UCListBox : ListBox
    {
       

        public UCListBox()
        {
        }


        protected override  void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;

            // The lines are placed from e.ClipRectangle, so on a partial repaint they outline only
            // the invalidated region, not the whole control.
            g.DrawLine(PenManager.Pen_169_169_169, e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width, e.ClipRectangle.Y);
            g.DrawLine(PenManager.Pen_169_169_169, e.ClipRectangle.X, e.ClipRectangle.Y+e.ClipRectangle.Height, e.ClipRectangle.X+e.ClipRectangle.Width, e.ClipRectangle.Y + e.ClipRectangle.Height);
            g.DrawLine(PenManager.Pen_169_169_169, e.ClipRectangle.X, e.ClipRectangle.Y , e.ClipRectangle.X, e.ClipRectangle.Y + e.ClipRectangle.Height);
            g.DrawLine(PenManager.Pen_169_169_169, e.ClipRectangle.X + e.ClipRectangle.Width, e.ClipRectangle.Y + e.ClipRectangle.Height, e.ClipRectangle.X + e.ClipRectangle.Width, e.ClipRectangle.Y + e.ClipRectangle.Height);
        }


    }
}
