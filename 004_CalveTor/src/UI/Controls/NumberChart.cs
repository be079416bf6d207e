/*
 * Chart element that draws a number as plain text and, on a mouse press, overlays a borderless
 * NumericUpDown so the user can edit it in place. The NumericUpDown is added to the control passed
 * in and kept hidden and disabled until OnMouseDown shows it. The shared CtrlCommon.OuterMouseDown
 * event hides it again when the user clicks outside this chart, and its value is then copied back
 * into the displayed text. Every change to the NumericUpDown's value is reported through
 * ValueChanged together with ID. The box is repositioned over the chart on every resize.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class NumberChart : ChartBase
    {
        NumericUpDown num;
        string text;

        public NumberChart(Control con)
        {
            IsDrawBorder = true;
            Background = BrushManager.Brush_255_255_255;
            BorderPen = PenManager.Pen_153_153_153;
            FontBrush = BrushManager.Brush_73_73_73;
            TextPadding = DPIHelper.Instance.GetDPIValue(2);
            TextFont = FontHelper.GetCurrentFont(false, true, false);
            num = new NumericUpDown();
            num.BorderStyle = BorderStyle.FixedSingle;
            // Widening Minimum and Maximum to the full decimal range means any value the Text
            // setter parses can be assigned without going out of range.
            num.Maximum = decimal.MaxValue;
            num.Minimum = decimal.MinValue;
            num.BorderStyle = BorderStyle.None;
            // Hides the first child control of the NumericUpDown, which in WinForms is the
            // spin-button part, so only the edit area shows.
            num.Controls[0].Visible = false;
            num.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            num.ValueChanged += Num_ValueChanged;
            con.Controls.Add(num);
            num.Visible = false;
            num.Enabled = false;
            IsRadiusRect = false;
            Radius = 5;
            // Subscribed through the type name, hence the removal in Dispose so a disposed chart
            // no longer reacts.
            CtrlCommon.OuterMouseDown += CtrlCommon_OuterMouseDown;
        }

        public Font TextFont
        {
            get;
            set;
        }

        /// <summary>
        /// 是否圆角
        /// </summary>
        public bool IsRadiusRect
        {
            get;
            set;
        }

        /// <summary>
        /// 圆角幅度
        /// </summary>
        public int Radius
        {
            get;
            set;
        }

        /// <summary>
        /// Reads and writes the edit box directly; unlike Text, setting this does not update the
        /// drawn text or repaint.
        /// </summary>
        public Decimal NumValue
        {
            get
            {
                return num.Value;
            }
            set
            {
                num.Value = value;
            }
        }

        /// <summary>
        /// 文本是否为空
        /// </summary>
        public bool IsEmtity
        {
            get;
            set;
        }

        public SolidBrush FontBrush
        {
            get;
            set;
        }

        public Pen BorderPen
        {
            get;
            set;
        }

        public SolidBrush Background
        {
            get;
            set;
        }

        /// <summary>
        /// 是否画边框
        /// </summary>
        public bool IsDrawBorder
        {
            get;
            set;
        }

        public NumericUpDown Numeric
        {
            get
            {
                return num;
            }
        }

        public int TextPadding
        {
            get;
            set;
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                // Empty or null text resets the box to zero. Text that fails Decimal.TryParse is
                // still stored and drawn but leaves the box's value unchanged, so "abc" keeps the
                // previous number. Assigning a different value to the box raises ValueChanged.
                if (string.IsNullOrEmpty(text))
                    num.Value = Decimal.Zero;
                else
                {
                    decimal parsed;
                    if (Decimal.TryParse(text, out parsed))
                    {
                        num.Value = parsed;
                    }
                }
                InvalidateRegion(this);
            }
        }

        public string ID
        {
            get;
            set;
        }

        public void SetNumberBox(int height, int padding)
        {
            num.Height = height - 2;
            // Left and Top place the box in the coordinates of the control it was added to. For
            // Height 30, a box height of 26 and padding 4, the box is 24 high at x Left+4 and y
            // Top+(30-26)/2+4 = Top+6, and Width+10 wide.
            num.Location = new Point(Left + padding, Top + (Height - height) / 2 + 4);
            num.Width = Width + 10;
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.FillRectangle(Background, ClientRectangle);

            if (IsDrawBorder)
            {
                GraphicsPath graphicsPath = new GraphicsPath();
                // The path is built whenever a border is drawn but is only used when IsRadiusRect
                // is set; otherwise a square border around ClientRectangle is drawn.
                DrawRoundRect(graphicsPath);
                if (IsRadiusRect && graphicsPath != null)
                {
                    graphics.DrawPath(BorderPen, graphicsPath);
                }
                else
                {
                    graphics.DrawRectangle(BorderPen, ClientRectangle);
                }
            }
            // Text is inset by TextPadding on both sides and shifted down one DPI-scaled pixel.
            Rectangle textRect = new Rectangle(Left + TextPadding, Top + DPIHelper.Instance.GetDPIValue(1), Width - TextPadding * 2, Height);
            graphics.DrawString(text, TextFont, FontBrush, textRect, StringFormatManager.StringFormat_VCenter_HLeft);
        }

        /// <summary>
        /// 画周角
        /// </summary>
        /// <param name="graphicsPath"></param>
        void DrawRoundRect(GraphicsPath graphicsPath)
        {
            // With Radius 0 the path stays empty.
            if (Radius == 0)
                return;
            // AddArc takes Radius as the bounding box size, so each corner's curve radius is
            // Radius/2; the default 5 gives corners of about 2.5 pixels. The bottom edge is drawn
            // at Bottom-1.
            graphicsPath.AddArc(Left, Top, Radius, Radius, 180, 90);
            graphicsPath.AddLine(Left + Radius, Top, Right - Radius, Top);
            graphicsPath.AddArc(Right - Radius, Top, Radius, Radius, 270, 90);
            graphicsPath.AddLine(Right, Top + Radius, Right, Bottom - Radius - 1);
            graphicsPath.AddArc(Right - Radius, Bottom - Radius - 1, Radius, Radius, 0, 90);
            graphicsPath.AddLine(Right - Radius, Bottom - 1, Left + Radius, Bottom - 1);
            graphicsPath.AddArc(Left, Bottom - Radius - 1, Radius, Radius, 90, 90);
            graphicsPath.AddLine(Left, Bottom - Radius - 1, Left, Top + Radius);
            graphicsPath.CloseAllFigures();
        }

        private void CtrlCommon_OuterMouseDown(MouseEventArgs e)
        {
            // Ignores outer clicks when the editor is already hidden, and clicks inside the
            // chart's own rectangle, which OnMouseDown handles.
            if (!num.Visible || ClientRectangle.Contains(e.Location))
                return;
            num.Visible = false;
            num.Enabled = false;
            // The drawn text becomes the box's value formatted with ToString, so input such as 007
            // is shown as 7.
            text = num.Value.ToString();
            InvalidateRegion(this);
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            num.Visible = true;
            num.Enabled = true;
            num.Focus();
            // Selects the current text's length so typing replaces it; with no text one character
            // is selected.
            num.Select(0, string.IsNullOrEmpty(text) ? 1 : text.Length);
        }

        private void Num_ValueChanged(object sender, EventArgs e)
        {

            if (ValueChanged != null)
                ValueChanged(ID, num.Value);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The box is 4 DPI-scaled pixels shorter than the chart and inset 4 from its left
            // edge.
            SetNumberBox(Height - DPIHelper.Instance.GetDPIValue(4), DPIHelper.Instance.GetDPIValue(4));
        }

        public event ValueChangedHander ValueChanged;
        public delegate void ValueChangedHander(string id, decimal value);

        public override void Dispose()
        {
            // Unsubscribed before anything else so the shared event holds no reference to this
            // chart.
            CtrlCommon.OuterMouseDown -= CtrlCommon_OuterMouseDown;
            base.Dispose();
            Background = null;
            BorderPen = null;
            FontBrush = null;
            if (num != null)
            {
                num.Dispose();
                num = null;
            }
            ValueChanged = null;
            ParentControl = null;
        }
    }
}
