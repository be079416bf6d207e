/*
 * Lays out and paints wrapping rows of clickable text labels from ContextList after an optional
 * header, with hover and selection styling, a vertical scroll bar once the rows exceed 350 pixels,
 * and a SectionTextChart range input at the right end. Setting ContextList scans for items flagged
 * IsInput, resets the scroll offset and calls LayOut, which assigns each label's ClientRect and
 * sizes the scroll bar and the range input; painting and hit-testing both read those rectangles.
 * Scroll bar moves and wheel turns set curMovingHeight in whole rows and re-run LayOut. A
 * mouse-down clears the range input, hit-tests a label and raises SelectedItemChanged and
 * MouseDownClick, and confirming the range input raises MouseDownClick with a selection built from
 * the typed values.
 */
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VScrollBar = CalveTor.UI.CommonChart.VScrollBar;

namespace CalveTor.UI.Controls.BC
{
    public class TabTextControlChart : ChartBase
    {
        /// <summary>
        /// Gap after the header column, and padding added to each measured label width.
        /// </summary>
        const int tabTextFirstLeftPading = 10;

        TabText mouseOnTabText;
        SectionTextChart sectionTextChart;

        /// <summary>
        /// Caps TabHeight and is the height past which the scroll bar is shown.
        /// </summary>
        const int maxHeight = 350;

        VScrollBar vScrollBar;

        #region propery

        List<TabText> contextList;
        public List<TabText> ContextList
        {
            get
            {
                return contextList;
            }
            set
            {
                contextList = value;
                // Recomputed from scratch, so a new list without any IsInput item collapses the
                // range input to zero width in LayOut.
                IsHasInput = false;
                if (value != null)
                {
                    foreach (TabText tabText in value)
                    {
                        if (tabText.IsInput)
                        {
                            IsHasInput = true;
                            break;
                        }
                    }
                }
                // The offset is reset before LayOut, so a list set while scrolled is laid out from
                // the top.
                curMovingHeight = 0;
                LayOut();
                if (vScrollBar.Visible)
                {
                    // Scroll data is counted in rows: with ContextHeight 30, no arrow and
                    // realSumHeight 420, count = 350/30 = 11 visible and all = 420/30 = 14.
                    int offsetHeight = IsHasArrow ? (ContextHeight + ArrowHeight) : ContextHeight;
                    int count = maxHeight / offsetHeight;
                    int all = realSumHeight / offsetHeight;
                    vScrollBar.SetScrollData(count, all);
                    vScrollBar.SetPostion(0);
                }
                InvalidateRegion(this);
            }
        }

        /// <summary>
        /// Height of one label row; the row step adds ArrowHeight when IsHasArrow is set.
        /// </summary>
        public int ContextHeight { get; set; }

        public bool IsFixWidth
        {
            get;
            set;
        }

        public int FixWidth { get; set; }

        public string Header { get; set; }
        public int HeaderWidth { get; set; }
        Rectangle headRect = new Rectangle();

        /// <summary>
        /// Set by LayOut to at least one row step, forced to one row when Height &lt;= 0 and
        /// clamped to maxHeight.
        /// </summary>
        int tabItemsSumHeight;

        /// <summary>
        /// 容器高度
        /// </summary>
        public int TabHeight { get { return tabItemsSumHeight; } }

        /// <summary>
        /// Span left open in the top lines: DrawLine draws them from Left to BreachRect.Left and
        /// from BreachRect.Right to Right.
        /// </summary>
        public Rectangle BreachRect { get; set; }

        public Brush FontTitleBrush { get; set; }
        public Pen BorderLeftLinePen { get; set; }
        public Pen BorderRightLinePen { get; set; }
        public Pen BorderTopLinePen { get; set; }
        public Pen BorderTopDashPen { get; set; }
        public Pen BorderBottomLinePen { get; set; }

        /// <summary>
        /// 顶部虚线
        /// </summary>
        public bool IsDrawTopDashLine { set; get; }

        /// <summary>
        /// 顶部实线
        /// </summary>
        public bool IsDrawTopLine { set; get; }

        /// <summary>
        /// 右边框线
        /// </summary>
        public bool IsDrawRightLine { set; get; }

        /// <summary>
        /// 左边框线
        /// </summary>
        public bool IsDrawLeftLine { get; set; }

        /// <summary>
        /// 底部框线
        /// </summary>
        public bool IsDrawBottomLine { set; get; }

        /// <summary>
        /// 是否包含自定义输入
        /// </summary>
        bool IsHasInput
        {
            get;
            set;
        }

        #endregion



        #region common

        /// <summary>
        /// 是否有箭头存在
        /// </summary>
        public bool IsHasArrow
        {
            get;
            set;
        }

        /// <summary>
        /// Arrow size used by DrawSeletedTabText; ArrowHeight also lengthens the row step when
        /// IsHasArrow is set.
        /// </summary>
        public int ArrowHeight { get; set; }

        public int ArrowWidth { get; set; }

        /// <summary>
        /// 标签容器两边直线绘制
        /// </summary>
        public bool IsDrawFShape { get; set; }
        /// <summary>
        /// 是否填充文本矩形
        /// </summary>
        public bool IsFillTextRect
        {
            get;
            set;
        }

        /// <summary>
        /// 使用填充刷子
        /// </summary>
        public SolidBrush FillSolidBrush
        {

            get;
            set;
        }

        /// <summary>
        /// 当前其他控件正在显示
        /// </summary>
        bool otherControlShowing = false;

        /// <summary>
        /// 当前其他控件正在显示
        /// </summary>
        public bool OtherControlShowing
        {
            set
            {
                // Repaints at once, so the outline that DrawSeletedTabText draws around the
                // selected label appears or disappears.
                otherControlShowing = value;
                InvalidateRegion(this);
            }
            get
            {
                return otherControlShowing;
            }
        }

        /// <summary>
        /// 是否允许多项选择
        /// </summary>
        public bool IsAllowMutiSelected { get; set; }

        #endregion

        TabText selctedTabText = null;
        public TabText SelectedTabText
        {
            get { return selctedTabText; }
            // Setting the selection here only repaints; it raises neither MouseDownClick nor
            // SelectedItemChanged.
            set { selctedTabText = value; InvalidateRegion(this); }
        }

        public string ID { set; get; }

        public string Type { set; get; }

        #region sectionTextChart

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            // Forwarded to the embedded range input, so setting Unit also re-lays out that input,
            // and the value getters return trimmed text.
            get { return sectionTextChart.Unit; }
            set { sectionTextChart.Unit = value; }
        }

        public string InputStartValue
        {
            get { return sectionTextChart.StartValue; }
            set { sectionTextChart.StartValue = value; }
        }

        public string InputEndValue
        {
            get { return sectionTextChart.EndValue; }
            set { sectionTextChart.EndValue = value; }
        }

        #endregion


        FontHelper.Anthor fontAnthor = FontHelper.Anthor.Center;

        public FontHelper.Anthor FontAnthor
        {
            get { return fontAnthor; }
            set { fontAnthor = value; }
        }

        /// <summary>
        /// Sets the defaults: a 76-pixel header column, left and right borders on, and an 8 by 14
        /// arrow.
        /// </summary>
        public TabTextControlChart(Control pControl)
        {
            ParentControl = pControl;
            HeaderWidth = 76;
            IsDrawLeftLine = true;
            IsDrawRightLine = true;
            FillSolidBrush = BrushManager.Brush_249_107_39;
            BorderTopLinePen = PenManager.Pen_223_223_223;
            BorderLeftLinePen = PenManager.Pen_223_223_223;
            BorderRightLinePen = PenManager.Pen_223_223_223;
            BorderBottomLinePen = PenManager.Pen_223_223_223;
            BorderTopDashPen = PenManager.Pen_135_135_135;
            float[] pattern = new float[] { 1f, 0.5f };
            BorderTopDashPen.DashPattern = pattern;
            FontTitleBrush = BrushManager.Brush_80_80_80;
            ArrowHeight = 8;
            ArrowWidth = 14;

            //间隔区域
            sectionTextChart = new SectionTextChart(ParentControl);
            sectionTextChart.ButtonClick += sectionTextChart_ButtonClick;
            sectionTextChart.MouseWheel += sectionTextChart_MouseWheel;
            Charts.Add(sectionTextChart);

            vScrollBar = new VScrollBar { ParentControl = ParentControl };
            vScrollBar.PositionChanged += vScrollBar_PositionChanged;
            Charts.Add(vScrollBar);

            // Hidden until LayOut finds rows taller than maxHeight.
            vScrollBar.Visible = false;
        }

        /// <summary>
        /// 当前向下偏移高度
        /// </summary>
        int curMovingHeight = 0;
        /// <summary>
        /// Unclamped row total from the last LayOut; it decides scroll bar visibility and its total
        /// item count.
        /// </summary>
        int realSumHeight = 0;

        void vScrollBar_PositionChanged(int pos)
        {
            int offsetHeight = IsHasArrow ? (ContextHeight + ArrowHeight) : ContextHeight;
            // pos is a row index: pos 3 with ContextHeight 30, IsHasArrow and ArrowHeight 8 gives
            // 3 * 38 = 114, which LayOut subtracts from every label's top.
            curMovingHeight = pos * offsetHeight;
            LayOut();
            InvalidateRegion(this);
        }

        void sectionTextChart_MouseWheel(object sender, EventArgs e)
        {
            if (MouseWheel != null) MouseWheel(sender, e);
        }

        void sectionTextChart_ButtonClick()
        {
            // With no MouseDownClick subscriber nothing happens and checked marks are kept;
            // otherwise every item is unchecked first.
            if (MouseDownClick == null)
                return;
            foreach (TabText tabText in contextList)
            {
                if (tabText.IsChecked)
                    tabText.IsChecked = false;
            }
            // With both boxes empty, the current selection is passed on unchanged. Otherwise the
            // selection becomes a new TabText flagged IsInput that carries the trimmed start and
            // end values. It is not in contextList, so DrawContext highlights no label.
            if (string.IsNullOrEmpty(sectionTextChart.StartValue) && string.IsNullOrEmpty(sectionTextChart.EndValue))
                MouseDownClick(this, new Point(), selctedTabText);
            else
            {
                selctedTabText = null;
                InvalidateRegion(this);
                if (selctedTabText == null)
                    selctedTabText = new TabText() { IsInput = true, InputStartValue = sectionTextChart.StartValue, InputEndValue = sectionTextChart.EndValue };
                MouseDownClick(this, new Point(), selctedTabText);
            }
        }

        public void Refresh()
        {
            InvalidateRegion(this);
        }

        public delegate void TabHeightChangedHandler(int tabHeight);
        /// <summary>
        /// 标签容器高度改变事件
        /// </summary>
        public event TabHeightChangedHandler TabHeightChanged;



        public override void DrawBackground(Graphics graphics)
        {
            // Borders and header are drawn before the labels, so selection fills and arrows paint
            // over them.
            base.DrawBackground(graphics);
            DrawLine(graphics);
            DrawContext(graphics);
        }

        private void DrawLine(Graphics graphics)
        {

            int top = Top;

            #region 线条
            // Solid and dashed top lines each skip the BreachRect span, and both are drawn if both
            // flags are set.
            if (IsDrawTopLine && BorderTopLinePen != null)
            {
                graphics.DrawLine(BorderTopLinePen, Left, top, BreachRect.Left, top);
                graphics.DrawLine(BorderTopLinePen, BreachRect.Right, top, Right, top);
            }
            if (IsDrawTopDashLine && BorderTopDashPen != null)
            {
                graphics.DrawLine(BorderTopDashPen, Left, top, BreachRect.Left, top);
                graphics.DrawLine(BorderTopDashPen, BreachRect.Right, top, Right, top);
            }
            if (IsDrawLeftLine && BorderLeftLinePen != null)
                graphics.DrawLine(BorderLeftLinePen, Left, top, Left, Bottom);
            if (IsDrawRightLine && BorderRightLinePen != null)
                graphics.DrawLine(BorderRightLinePen, Right, top, Right, Bottom);
            if (IsDrawBottomLine && BorderBottomLinePen != null)
                graphics.DrawLine(BorderBottomLinePen, Left, Bottom, Right, Bottom);
            #endregion

            #region 标签标题

            if (!string.IsNullOrEmpty(Header))
            {
                // The header is as tall as tabItemsSumHeight, so its text is centred over all
                // visible rows.
                headRect = new Rectangle(Left, top + 2, HeaderWidth, tabItemsSumHeight);
                graphics.DrawString(Header, FontHelper.GetCurrentFont(true, true, false), FontTitleBrush, headRect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
            }
            #endregion
        }

        private void DrawContext(Graphics graphics)
        {
            if (contextList == null)
                return;
            // IsInput items are drawn too, but LayOut never places them, so they use whatever
            // ClientRect they already hold; the TabText constructor sets it empty.
            for (int i = 0; i < contextList.Count; ++i)
            {
                TabText tabText = contextList[i];
                SolidBrush drawBrush = tabText.FontBrush;

                if (tabText == selctedTabText)
                {
                    drawBrush = DrawSeletedTabText(graphics, tabText);
                }

                if (IsAllowMutiSelected)
                {
                    // In multi-select mode, a checked item uses its selected colour, replacing any
                    // brush that DrawSeletedTabText returned.
                    if (tabText.IsChecked)
                        drawBrush = tabText.SelectedFontBrush;


                }

                // The third GetCurrentFont argument is true only for the hovered label, so that
                // label gets a different font.
                graphics.DrawString(tabText.Text, FontHelper.GetCurrentFont(false, true, mouseOnTabText == tabText), drawBrush, tabText.ClientRect, FontHelper.GetStringFormat(fontAnthor));



            }
        }
        /// <summary>
        ///  绘制选中的标签文本
        /// </summary>
        /// <param name="graphics">标签绘图句柄</param>
        /// <param name="tabText">标签数据</param>
        private SolidBrush DrawSeletedTabText(Graphics graphics, TabText tabText)
        {
            // Returns the text brush: SelectedFontBrush by default, and white when the rectangle
            // is filled or an arrow block is drawn, since both put colour behind the text.
            SolidBrush drawBrush = tabText.SelectedFontBrush;

            if (IsFillTextRect)
            {
                drawBrush = BrushManager.Brush_255_255_255;
                if (FillSolidBrush != null)
                    graphics.FillRectangle(FillSolidBrush, tabText.ClientRect);
            }
            else
            {
                // Outlines are drawn only for items without children.
                if (tabText.ChildTabTextList == null)
                {
                    //强制下当前选中控件 为左上右框线

                    Pen Lpen = IsDrawFShape ? PenManager.Pen_249_107_39 : PenManager.Pen_210_210_210;

                    //当前其他控件正在显示 则需要框出当前选中的标签
                    if (otherControlShowing && tabText.Text != "全部")
                    {
                        // Left, top and right sides only, leaving the bottom of the selected label
                        // open.
                        graphics.DrawLine(Lpen, tabText.ClientRect.Left, tabText.ClientRect.Top, tabText.ClientRect.Left, tabText.ClientRect.Bottom);
                        graphics.DrawLine(Lpen, tabText.ClientRect.Left, tabText.ClientRect.Top, tabText.ClientRect.Right, tabText.ClientRect.Top);
                        graphics.DrawLine(Lpen, tabText.ClientRect.Right, tabText.ClientRect.Top, tabText.ClientRect.Right, tabText.ClientRect.Bottom);
                    }

                    //提供框线绘制
                    if (IsDrawFShape)
                    {
                        // The control's bottom border is redrawn open under the selected label. A
                        // light line first covers the whole bottom. Lpen then draws the label's
                        // three sides, plus bottom segments from the first label's left edge to
                        // the selected label and from its right edge to the control's Right.
                        graphics.DrawLine(PenManager.Pen_250_250_250, Left, Bottom, Right, Bottom);
                        graphics.DrawLine(Lpen, tabText.ClientRect.Left, tabText.ClientRect.Top, tabText.ClientRect.Left, tabText.ClientRect.Bottom);
                        graphics.DrawLine(Lpen, tabText.ClientRect.Left, tabText.ClientRect.Top, tabText.ClientRect.Right, tabText.ClientRect.Top);
                        graphics.DrawLine(Lpen, tabText.ClientRect.Right, tabText.ClientRect.Top, tabText.ClientRect.Right, tabText.ClientRect.Bottom);
                        graphics.DrawLine(Lpen, tabText.ClientRect.Right, Bottom, Right, Bottom);
                        graphics.DrawLine(Lpen, contextList[0].ClientRect.Left, Bottom, tabText.ClientRect.Left, Bottom);
                    }

                }
            }
            if (IsHasArrow)
            {
                //口字型三角下绘制
                drawBrush = BrushManager.Brush_255_255_255;

                // The whole label rectangle is filled, then a downward triangle is centred under
                // it. Example with width 60, ArrowWidth 14, ArrowHeight 8 and Bottom 100: the base
                // runs from ClientRect.Left+23 to +37 at y 95 + 7 - 2 = 100, and the tip is at the
                // centre, y 95 + 8 + 1 = 104.
                graphics.FillRectangle(tabText.SelectedFontBrush, tabText.ClientRect);
                PointF[] pfss = new PointF[3];
                int left = tabText.ClientRect.Left + (tabText.ClientRect.Width - ArrowWidth) / 2;
                int right = left + ArrowWidth;
                int top = tabText.ClientRect.Bottom - 5;
                int bottom = top + ArrowHeight;
                pfss[0].X = left;
                pfss[0].Y = top + ArrowWidth / 2f - 2f;
                pfss[1].X = right;
                pfss[1].Y = top + ArrowWidth / 2f - 2f;
                pfss[2].X = right - ArrowWidth / 2f;
                pfss[2].Y = bottom + 1;
                graphics.DrawPolygon(PenManager.Pen_249_107_39, pfss);
                graphics.FillPolygon(tabText.SelectedFontBrush, pfss);
            }
            return drawBrush;
        }

        /// <summary>
        /// 根据指定的坐标获取标签文本
        /// </summary>
        /// <param name="location">坐标</param>
        /// <returns>标签文本</returns>
        private TabText GetTabTextByPoint(Point location)
        {
            // The first rectangle that contains the point wins, and the result is null for gaps or
            // the header area. contextList is expected to be set.
            foreach (TabText tabText in contextList)
            {
                if (tabText.ClientRect.Contains(location))
                    return tabText;
            }

            return null;
        }

        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            // MouseWheel is always raised first. When the scroll bar is shown, each notch moves
            // one row up or down, clamped to 0..MaxPos, and curMovingHeight, the bar position and
            // the layout follow.
            if (MouseWheel != null) MouseWheel(sender, e);
            if (!vScrollBar.Visible)
                return base.OnMouseWheel(sender, e);

            int offset = e.Delta > 0 ? vScrollBar.Position - 1 : vScrollBar.Position + 1;
            if (offset < 0) offset = 0;
            if (offset >= vScrollBar.MaxPos) offset = vScrollBar.MaxPos;
            int offsetHeight = IsHasArrow ? (ContextHeight + ArrowHeight) : ContextHeight;
            curMovingHeight = offset * offsetHeight;

            vScrollBar.SetPostion(offset);
            LayOut();
            InvalidateRegion(this);
            return base.OnMouseWheel(sender, e);
        }

        public override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // Focus is taken only while the scroll bar is shown.
            if (vScrollBar.Visible)
                SetFocuse(this);
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            try
            {
                // Any click but one on the range input itself (its boxes and 确定) clears the range
                // input first, so choosing a label discards typed values.
                if (!sectionTextChart.ClientRectangle.Contains(e.Location))
                    sectionTextChart.ClearCustomerValue();
                // With at least two items and a visible range input, clicks between the right edge
                // of the second-to-last item and the range input's left edge are ignored: no
                // selection change and no events, though the input was already cleared above.
                if (contextList != null && contextList.Count > 1 && sectionTextChart.ClientRectangle.Height > 0)
                {
                    TabText item = contextList[contextList.Count - 2];
                    if (e.X > item.ClientRect.Right && e.X < sectionTextChart.Left) 
                        return;

                    selctedTabText = GetTabTextByPoint(e.Location);
                }
                else
                    selctedTabText = GetTabTextByPoint(e.Location);
                // SelectedItemChanged is static, so its handlers receive clicks from every
                // instance, and it fires with null when no label was hit.
                if (SelectedItemChanged != null) SelectedItemChanged(selctedTabText);
                if (selctedTabText == null)
                {
                    return;
                }
                // The reported location is the label's left edge at the control's bottom, just
                // below the clicked label.
                Point loc = new Point(selctedTabText.ClientRect.Left, Bottom);     
                if (MouseDownClick != null) MouseDownClick(this, loc, selctedTabText);
                InvalidateRegion(this);
            }
            catch (Exception ex) 
            {
                // Exceptions from hit-testing or handlers are logged and not rethrown.
                LogUtility.LogTableMessage(ex.Message+ex.StackTrace);
            }
        }

        public delegate void MouseDownClickHandler(TabTextControlChart tabTextControlChart, Point location, TabText selectedTabText);
        /// <summary>
        /// 标签项单击事件
        /// </summary>
        public event MouseDownClickHandler MouseDownClick;

        /// <summary>
        /// 标签项改变事件
        /// </summary>
        public static event SelectedItemChangedHandler SelectedItemChanged;
        /// <summary>
        /// 鼠标滚动事件
        /// </summary>
        public event EventHandler MouseWheel;
        public delegate void SelectedItemChangedHandler(TabText tabText);


        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(sender, e);
                // Hover is recomputed and the control is repainted on every move.
                mouseOnTabText = GetTabTextByPoint(e.Location);
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("TabTextControlChart-OnMouseMove " + ex.Message + ex.StackTrace);
            }
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            // Clears hover so no label keeps the hover font after the pointer leaves.
            mouseOnTabText = null;
            InvalidateRegion(this);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayOut();
            InvalidateRegion(this);
        }


        /// <summary>
        /// 设置控制器布局
        /// </summary>
        private void LayOut()
        {
            // Without a list, the scroll bar and range input keep their previous layout.
            if (contextList == null)
                return;

            // Rows start 3 pixels below Top, shifted up by the scroll offset, and labels start
            // after the header column plus padding.
            int top = Top + 3 - curMovingHeight;
            int left = Left + HeaderWidth + tabTextFirstLeftPading;

            int offsetHeight = IsHasArrow ? (ContextHeight + ArrowHeight) : ContextHeight;
            tabItemsSumHeight = offsetHeight;
            for (int i = 0; i < contextList.Count; ++i)
            {
                TabText tabText = contextList[i];
                // IsInput items take no space; they only enable the range input.
                if (tabText.IsInput) continue;
                int width;

                if (IsFixWidth)
                {
                    width = FixWidth;
                }
                else
                {
                    // Free width is the measured text width plus 10 pixels of padding.
                    width = (int)(FontManager.CurrentFont.MeasureString(tabText.Text, FontManager.CurrentFont.Font10).Width) + tabTextFirstLeftPading;
                }

                // Wraps when the label would pass Right: with Left 0, Right 300 and widths 80,
                // labels land at 86, 166 and 246, then 246 + 80 = 326 > 300 sends the fourth label
                // to 86 on the next row. No wrapping happens while Right <= 0.
                if (left + width > Right && Right > 0)
                {
                    left = Left + HeaderWidth + tabTextFirstLeftPading;
                    top += offsetHeight;
                    tabItemsSumHeight += offsetHeight;
                }
                // Height <= 0 gives zero-height rectangles, so nothing is hit before the control
                // is sized.
                tabText.ClientRect = new Rectangle(left, top, width, Height <= 0 ? 0 : ContextHeight);
                left = left + width;
            }
            // Keeps the unclamped total, counted in rows and unaffected by the scroll offset.
            realSumHeight = tabItemsSumHeight;
            if (Height <= 0)
                tabItemsSumHeight = offsetHeight;
            if (tabItemsSumHeight > maxHeight) tabItemsSumHeight = maxHeight;
            vScrollBar.Visible = realSumHeight > maxHeight;
            // The scroll bar hugs the right edge at full control height and is zero-sized when
            // hidden.
            vScrollBar.ClientRectangle = new Rectangle(Right - DPIHelper.Instance.ScrollBarSize, Top, vScrollBar.Visible ? DPIHelper.Instance.ScrollBarSize : 0, vScrollBar.Visible && Height > 0 ? Height : 0);

            // Right-aligned and 24 high, centred vertically: 307 scaled pixels wide with a unit
            // and 268 without, collapsed to zero when there is no IsInput item or no height.
            int inputWidth = DPIHelper.Instance.GetDPIValue(string.IsNullOrEmpty(this.Unit) ? 268 : 307);
            sectionTextChart.ClientRectangle = new Rectangle(Right - inputWidth, Top + (Height - 24) / 2, IsHasInput ? inputWidth : 0, Height <= 0 || !IsHasInput ? 0 : 24);
        }

        public override void Dispose()
        {
            // Disposes the selection, every item and the hovered item, then clears the list object
            // the caller assigned to ContextList. After that it drops pens, brushes and instance
            // event subscribers.
            if (selctedTabText != null)
            {
                selctedTabText.Dispose();
                selctedTabText = null;
            }
            if (contextList != null)
            {
                foreach (TabText tabText in contextList)
                {
                    tabText.Dispose();
                }
                contextList.Clear();
            }
            if (mouseOnTabText != null)
            {
                mouseOnTabText.Dispose();
                mouseOnTabText = null;
            }
            FontTitleBrush = null;
            BorderLeftLinePen = null;
            BorderRightLinePen = null;
            BorderTopLinePen = null;
            BorderTopDashPen = null;
            BorderBottomLinePen = null;
            FillSolidBrush = null;
            TabHeightChanged = null;
            MouseDownClick = null;
            MouseWheel = null;
            base.Dispose();
        }
    }
}
