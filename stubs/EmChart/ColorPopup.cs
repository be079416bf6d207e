// Stand-in for the terminal's EmChart chart library: its colour picker (ColorPopup), which the
// chart settings drop down.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EmChart.ChartControl
{
    /// <summary>The chart library's colour picker: a grid of colours and a button for more.</summary>
    public class ColorPopup : UserControl
    {
        public delegate void ColorChangedHandler(Color color);
        public delegate void ButtonClickHandler(object sender, EventArgs e);

        public event ColorChangedHandler ColorChanged;
        public event ButtonClickHandler ButtonClick;

        private static readonly Color[] colors =
        {
            Color.Black, Color.DimGray, Color.Gray, Color.Silver, Color.White, Color.DarkRed, Color.Red, Color.Orange,
            Color.Gold, Color.Yellow, Color.DarkGreen, Color.Green, Color.LimeGreen, Color.Teal, Color.Cyan,
            Color.Navy, Color.Blue, Color.RoyalBlue, Color.Purple, Color.Magenta
        };

        private const int Cell = 18;

        public Color SelectedColor { get; set; }

        public ColorPopup()
        {
            Size = new Size(5 * Cell + 2, 4 * Cell + 28);
            var more = new Button { Text = "其他颜色...", Dock = DockStyle.Bottom, Height = 24 };
            more.Click += More_Click;
            Controls.Add(more);
        }

        private void More_Click(object sender, EventArgs e)
        {
            using (var dialog = new ColorDialog { Color = SelectedColor })
                if (dialog.ShowDialog(this) == DialogResult.OK) Pick(dialog.Color);
            var handler = ButtonClick;
            if (handler != null) handler(this, e);
        }

        private void Pick(Color color)
        {
            SelectedColor = color;
            var handler = ColorChanged;
            if (handler != null) handler(color);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < colors.Length; i++)
            {
                var rect = new Rectangle(1 + (i % 5) * Cell, 1 + (i / 5) * Cell, Cell - 2, Cell - 2);
                using (var brush = new SolidBrush(colors[i])) e.Graphics.FillRectangle(brush, rect);
                e.Graphics.DrawRectangle(colors[i] == SelectedColor ? Pens.Black : Pens.LightGray, rect);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int column = (e.X - 1) / Cell, row = (e.Y - 1) / Cell, index = row * 5 + column;
            if (column < 5 && index >= 0 && index < colors.Length) Pick(colors[index]);
        }
    }
}
