/*
 * Draws a bordered panel inside a parent control. A label and a number-only text box sit in one
 * row, and a strip of tab texts sits below them. The layout is recomputed on every resize. A
 * mouse-down on a tab that carries a TabText raises CustoemrSelectedFilter with it. The top border
 * is left open across the span of BreadRect, while the left, right and bottom edges are drawn in
 * full.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using System.Drawing;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class TextEditTemplateChart : ChartBase
    {
        public delegate void CustoemrSelectedFilterHandler(TabText selectedTabText);

        private TabTextControlChart tabTextControlChart;
        private LableChart lableChart;
        private TextBoxChart textBoxChart;

        /// <summary>
        /// Only its Left and Right are read, as the ends of the gap in the top border. Its default
        /// is all zeros.
        /// </summary>
        private Rectangle breadRect;

        public event CustoemrSelectedFilterHandler CustoemrSelectedFilter;

        /// <summary>
        /// The three child charts are added to Charts in this order: tab strip, label, text box.
        /// All of them draw into the same parent control.
        /// </summary>
        public TextEditTemplateChart(Control pControl)
        {
            this.ParentControl = pControl;

            this.tabTextControlChart = new TabTextControlChart(this.ParentControl);
            this.tabTextControlChart.MouseDownClick += new TabTextControlChart.MouseDownClickHandler(tabTextControlChart_MouseDownClick);
            // The content height of 25 matches the unscaled height that LayOut gives the strip.
            this.tabTextControlChart.ContextHeight = 25;
            this.tabTextControlChart.HeaderWidth = 0;
            this.Charts.Add(this.tabTextControlChart);


            this.lableChart = new LableChart(pControl);
            this.Charts.Add(this.lableChart);

            this.textBoxChart = new TextBoxChart(pControl);
            // Flagged IsNumber before it is added; TextEditText reads and writes this box's Text.
            this.textBoxChart.IsNumber = true;
            this.Charts.Add(this.textBoxChart);

        }

        /// <summary>
        /// A mouse-down that yields no TabText raises nothing.
        /// </summary>
        private void tabTextControlChart_MouseDownClick(TabTextControlChart textControlChart, Point location, TabText selectedTabText)
        {
            if (selectedTabText == null)
                return;
            if (this.CustoemrSelectedFilter != null)
                this.CustoemrSelectedFilter(selectedTabText);
        }

        public List<TabText> ValueTabTextList
        {
            get
            {
                return this.tabTextControlChart.ContextList;
            }
            set
            {
                this.tabTextControlChart.ContextList = value;
            }
        }

        /// <summary>
        /// Setting this property repaints the chart so the gap in the top border follows the new
        /// rectangle.
        /// </summary>
        public Rectangle BreadRect
        {
            set
            {
                this.breadRect = value;
                if(this.breadRect != null)
                    this.InvalidateRegion(this);
            }

            get { return this.breadRect; }
        }

        public string Unit
        {
            set
            {
                this.tabTextControlChart.Unit = value;
            }

            get
            {
                return this.tabTextControlChart.Unit;
            }
        }

        public TabText SelectedTabText
        {
            set
            {
                this.tabTextControlChart.SelectedTabText = value;
            }
            get { return this.tabTextControlChart.SelectedTabText; }
        }

        public string InputStartValue
        {
            set
            {
                this.tabTextControlChart.InputStartValue = value;
            }

            get { return this.tabTextControlChart.InputStartValue; }
        }

        public string InputEndValue
        {
            set
            {
                this.tabTextControlChart.InputEndValue = value;
            }

            get { return this.tabTextControlChart.InputEndValue; }
        }

        public string LableText
        {
            set
            {
                this.lableChart.Text = value;
            }
            get
            {
                return this.lableChart.Text;
            }
        }

        public string TextEditText
        {
            set
            {
                this.textBoxChart.Text = value;
            }
            get
            {
                return this.textBoxChart.Text;
            }
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            // The top edge is drawn in two pieces. For example, with Left 0, Right 802 and
            // BreadRect spanning 100 to 200, the pieces run 0–100 and 200–802, leaving 100–200
            // open. With the default empty BreadRect, the pieces join into one full line.
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Top, this.breadRect.Left, this.Top);
            graphics.DrawLine(PenManager.Pen_210_210_210, this.breadRect.Right, this.Top, this.Right, this.Top);
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Top, this.Left, this.Bottom);
            // The right and bottom lines sit one pixel inside Right and Bottom, so they fall
            // within the chart's area.
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Right - 1, this.Top, this.Right-1, this.Bottom);
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Bottom - 1, this.Right, this.Bottom - 1);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.LayOut();
        }

        /// <summary>
        /// As a worked case, take a chart at 0,0 sized 802x64 and a DPI helper that returns its
        /// input unchanged. The label is placed at 20,5 sized 80x24. The text box starts at its
        /// right edge, 100,5, sized 150x22, so its bottom is 27. The strip then sits at 0,32 sized
        /// 801x25, ending at 57, inside 64.
        /// </summary>
        private void LayOut()
        {
            // A height of zero or less collapses all three children to zero height.
            int lableChartHeight = (this.Height <= 0) ? 0 : DPIHelper.Instance.GetDPIValue(24);
            this.lableChart.ClientRectangle = new Rectangle(this.Left + 20, this.Top + 5, DPIHelper.Instance.GetDPIValue(80), lableChartHeight);
            this.textBoxChart.ClientRectangle = new Rectangle(this.lableChart.Right, this.lableChart.Top, DPIHelper.Instance.GetDPIValue(150), (this.Height > 0) ? DPIHelper.Instance.GetDPIValue(22) : 0);

            this.tabTextControlChart.ClientRectangle = new Rectangle(this.Left, this.textBoxChart.Bottom + 5, this.Width - 1, (this.Height <= 0) ? 0 : DPIHelper.Instance.GetDPIValue(25));
            this.InvalidateRegion(this);
        }

        /// <summary>
        /// The handler is removed before the base disposal runs. The removal works with a new
        /// delegate instance because delegates compare equal when their target and method match.
        /// </summary>
        public override void Dispose()
        {
            this.tabTextControlChart.MouseDownClick -= new TabTextControlChart.MouseDownClickHandler(tabTextControlChart_MouseDownClick);
            base.Dispose();
            this.CustoemrSelectedFilter = null;
        }
    }
}
