/*
 * Restyles only the focused user-drawn objects on the chart panes, changing their dash pattern,
 * their line or border width, or their line, border, fill or text color. SetCustomerChartLineWidth
 * and SetCustomerChartColor choose the panes from macroDefalutData.DoubleChartType: one, two or
 * four. Each calls a per-pane helper for every chosen pane and then calls chartManger.Refresh
 * once. Each helper walks GraphObjList, skips objects that are not focused, and branches on the
 * object's concrete type. UpdateCustomerLineStyle takes a single pane from its caller and does not
 * refresh. The last two handlers pass a double-click and a chart-button click on to the layout
 * logic.
 */
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using EmChart;
using EmChart.ChartControl;
using EmChart.Graph;

namespace CalveTor.UI.ChartModel
{
    public partial class MacroChartContainter : ChartBase
    {
        #region 自定义画图线方法
        /// <summary>
        /// 更新自定义线样式
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="lineType"></param>
        private void UpdateCustomerLineStyle(GraphPane gp, int lineType)
        {
            // gp must be non-null because it is dereferenced at once; an empty list returns early,
            // and the loop below would change nothing in that case either.
            if (gp.GraphObjList.Count == 0) return;
            foreach (GraphObj obj in gp.GraphObjList)
            {
                // Only objects whose Focused flag is set are changed, so several focused objects
                // all get the same style, and with none focused the call has no effect.
                if (!obj.Focused)
                    continue;
                // Eight codes are handled, 0 to 7; any other value matches no case and leaves the
                // object as it was. Codes 4 and 6 both set DashDot and so draw the same. This
                // method does not call Refresh, so the change becomes visible on the pane's next
                // redraw.
                switch (lineType)
                {
                        //实线
                    case 0:
                        // Arrows and lines keep their stroke in Line, while boxes and rounded
                        // rectangles keep it in Border. The first type test that matches wins, so
                        // an object that would pass two tests gets only the first branch's change.
                        // Objects of any other type, labels included, are left alone.
                        if (obj is ArrowObj)
                        {
                            ArrowObj objArrowObj = obj as ArrowObj;
                            // Solid ignores the dash lengths; DashOn and DashOff are not reset
                            // here, so they keep whatever values an earlier Custom style set.
                            objArrowObj.Line.Style = System.Drawing.Drawing2D.DashStyle.Solid;

                        }
                        else if (obj is LineObj)
                        {
                            LineObj objLineObj = obj as LineObj;
                            objLineObj.Line.Style = System.Drawing.Drawing2D.DashStyle.Solid;

                        }
                        else if (obj is BoxObj)
                        {
                            BoxObj objBoxObj = obj as BoxObj;
                            objBoxObj.Border.Style = System.Drawing.Drawing2D.DashStyle.Solid;

                        }
                        else if (obj is RoundedRectangleObj)
                        {
                            RoundedRectangleObj objRoundedRectangleObj = obj as RoundedRectangleObj;
                            objRoundedRectangleObj.Border.Style = System.Drawing.Drawing2D.DashStyle.Solid;

                        }
                        break;
                        //虚线
                    case 1:
                        if (obj is ArrowObj)
                        {
                            ArrowObj objArrowObj = obj as ArrowObj;
                            // Custom style draws the DashOn and DashOff lengths: 12 on and 2 off
                            // gives long dashes with short gaps, a 6:1 ratio.
                            objArrowObj.Line.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            objArrowObj.Line.DashOn = 12;
                            objArrowObj.Line.DashOff = 2;
                        }
                        else if (obj is LineObj)
                        {
                            LineObj objLineObj = obj as LineObj;
                            objLineObj.Line.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            objLineObj.Line.DashOn = 12;
                            objLineObj.Line.DashOff = 2;
                        }
                        else if (obj is BoxObj)
                        {
                            BoxObj objBoxObj = obj as BoxObj;
                            objBoxObj.Border.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            objBoxObj.Border.DashOn = 12;
                            objBoxObj.Border.DashOff = 2;
                        }
                        else if (obj is RoundedRectangleObj)
                        {
                            RoundedRectangleObj objRoundedRectangleObj = obj as RoundedRectangleObj;
                            objRoundedRectangleObj.Border.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            objRoundedRectangleObj.Border.DashOn = 12;
                            objRoundedRectangleObj.Border.DashOff = 2;
                        }

                        break;
                        //虚线2
                    case 2:
                        if (obj is ArrowObj)
                        {
                            ArrowObj objArrowObj = obj as ArrowObj;
                            objArrowObj.Line.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            // 6 on and 2 off gives dashes half as long as code 1's with the same
                            // gap, a 3:1 ratio.
                            objArrowObj.Line.DashOn = 6;
                            objArrowObj.Line.DashOff = 2;
                        }
                        else if (obj is LineObj)
                        {
                            LineObj objLineObj = obj as LineObj;
                            objLineObj.Line.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            objLineObj.Line.DashOn = 6;
                            objLineObj.Line.DashOff = 2;
                        }
                        else if (obj is BoxObj)
                        {
                            BoxObj objBoxObj = obj as BoxObj;
                            objBoxObj.Border.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            objBoxObj.Border.DashOn = 6;
                            objBoxObj.Border.DashOff = 2;
                        }
                        else if (obj is RoundedRectangleObj)
                        {
                            RoundedRectangleObj objRoundedRectangleObj = obj as RoundedRectangleObj;
                            objRoundedRectangleObj.Border.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            objRoundedRectangleObj.Border.DashOn = 6;
                            objRoundedRectangleObj.Border.DashOff = 2;
                        }

                        break;
                        //虚线1
                    case 3:
                        if (obj is ArrowObj)
                        {
                            ArrowObj objArrowObj = obj as ArrowObj;
                            objArrowObj.Line.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            // 3 on and 1 off keeps code 2's 3:1 ratio at half the scale, so dashes
                            // and gaps are both finer.
                            objArrowObj.Line.DashOn = 3;
                            objArrowObj.Line.DashOff = 1;

                        }
                        else if (obj is LineObj)
                        {
                            LineObj objLineObj = obj as LineObj;
                            objLineObj.Line.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            objLineObj.Line.DashOn = 3;
                            objLineObj.Line.DashOff = 1;

                        }
                        else if (obj is BoxObj)
                        {
                            BoxObj objBoxObj = obj as BoxObj;
                            objBoxObj.Border.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            objBoxObj.Border.DashOn = 3;
                            objBoxObj.Border.DashOff = 1;
                        }
                        else if (obj is RoundedRectangleObj)
                        {
                            RoundedRectangleObj objRoundedRectangleObj = obj as RoundedRectangleObj;
                            objRoundedRectangleObj.Border.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                            objRoundedRectangleObj.Border.DashOn = 3;
                            objRoundedRectangleObj.Border.DashOff = 1;
                        }

                        break;
                        //虚线4
                    case 4:
                        if (obj is ArrowObj)
                        {
                            ArrowObj objArrowObj = obj as ArrowObj;
                            // DashDot is a built-in pattern, so DashOn and DashOff are not touched
                            // and keep any earlier values.
                            objArrowObj.Line.Style = System.Drawing.Drawing2D.DashStyle.DashDot;
                        }
                        else if (obj is LineObj)
                        {
                            LineObj objLineObj = obj as LineObj;
                            objLineObj.Line.Style = System.Drawing.Drawing2D.DashStyle.DashDot;
                        }
                        else if (obj is BoxObj)
                        {
                            BoxObj objBoxObj = obj as BoxObj;
                            objBoxObj.Border.Style = System.Drawing.Drawing2D.DashStyle.DashDot;
                        }
                        else if (obj is RoundedRectangleObj)
                        {
                            RoundedRectangleObj objRoundedRectangleObj = obj as RoundedRectangleObj;
                            objRoundedRectangleObj.Border.Style = System.Drawing.Drawing2D.DashStyle.DashDot;
                        }
                        break;
                        //虚线3
                    case 5:
                        if (obj is ArrowObj)
                        {
                            ArrowObj objArrowObj = obj as ArrowObj;
                            // DashDotDot is built in like DashDot: a dash followed by two dots,
                            // with no custom lengths set.
                            objArrowObj.Line.Style = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                        }
                        else if (obj is LineObj)
                        {
                            LineObj objLineObj = obj as LineObj;
                            objLineObj.Line.Style = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                        }
                        else if (obj is BoxObj)
                        {
                            BoxObj objBoxObj = obj as BoxObj;
                            objBoxObj.Border.Style = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                        }
                        else if (obj is RoundedRectangleObj)
                        {
                            RoundedRectangleObj objRoundedRectangleObj = obj as RoundedRectangleObj;
                            objRoundedRectangleObj.Border.Style = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                        }
                        break;
                        //虚线5
                    case 6:
                        if (obj is ArrowObj)
                        {
                            ArrowObj objArrowObj = obj as ArrowObj;
                            // Same style as code 4, so an object set with code 6 cannot be told
                            // apart from one set with code 4.
                            objArrowObj.Line.Style = System.Drawing.Drawing2D.DashStyle.DashDot;
                        }
                        else if (obj is LineObj)
                        {
                            LineObj objLineObj = obj as LineObj;
                            objLineObj.Line.Style = System.Drawing.Drawing2D.DashStyle.DashDot;

                        }
                        else if (obj is BoxObj)
                        {
                            BoxObj objBoxObj = obj as BoxObj;
                            objBoxObj.Border.Style = System.Drawing.Drawing2D.DashStyle.DashDot;

                        }
                        else if (obj is RoundedRectangleObj)
                        {
                            RoundedRectangleObj objRoundedRectangleObj = obj as RoundedRectangleObj;
                            objRoundedRectangleObj.Border.Style = System.Drawing.Drawing2D.DashStyle.DashDot;

                        }
                        break;
                        //虚线6
                    case 7:
                        if (obj is ArrowObj)
                        {
                            ArrowObj objArrowObj = obj as ArrowObj;
                            // Dot is a built-in pattern of dots only; as with the other built-in
                            // styles, the stored dash lengths are left unchanged.
                            objArrowObj.Line.Style = System.Drawing.Drawing2D.DashStyle.Dot;
                        }
                        else if (obj is LineObj)
                        {
                            LineObj objLineObj = obj as LineObj;
                            objLineObj.Line.Style = System.Drawing.Drawing2D.DashStyle.Dot;
                        }
                        else if (obj is BoxObj)
                        {
                            BoxObj objBoxObj = obj as BoxObj;
                            objBoxObj.Border.Style = System.Drawing.Drawing2D.DashStyle.Dot;
                        }
                        else if (obj is RoundedRectangleObj)
                        {
                            RoundedRectangleObj objRoundedRectangleObj = obj as RoundedRectangleObj;
                            objRoundedRectangleObj.Border.Style = System.Drawing.Drawing2D.DashStyle.Dot;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// 设置画线宽度
        /// </summary>
        /// <param name="lineWidth"></param>
        private void SetCustomerChartLineWidth(float lineWidth)
        {
            // The layout mode decides which panes take the width: None and any unlisted value use
            // only MainPane, LeftRight and UpDown use their two panes, and Four uses all four
            // quadrant panes.
            switch (macroDefalutData.DoubleChartType)
            {
                case DoubleChartType.None:
                // default shares the None branch, so an unknown layout value still updates
                // MainPane instead of updating nothing.
                default:
                    UpdateCustomerLineWidth(chartManger.MainPane, lineWidth);
                    break;
                case DoubleChartType.LeftRight:
                    // In a split layout MainPane is not passed, so focused objects there are not
                    // changed while the split is active.
                    UpdateCustomerLineWidth(chartManger.LeftGraphPane, lineWidth);
                    UpdateCustomerLineWidth(chartManger.RightGraphPane, lineWidth);
                    break;
                case DoubleChartType.UpDown:
                    UpdateCustomerLineWidth(chartManger.UpGraphPane, lineWidth);
                    UpdateCustomerLineWidth(chartManger.DownGraphPane, lineWidth);
                    break;
                case DoubleChartType.Four:
                    // In Four mode every quadrant gets the same width; each pane changes only its
                    // own focused objects.
                    UpdateCustomerLineWidth(chartManger.UpLeftGraphPane, lineWidth);
                    UpdateCustomerLineWidth(chartManger.UpRightGraphPane, lineWidth);
                    UpdateCustomerLineWidth(chartManger.DownLeftGraphPane, lineWidth);
                    UpdateCustomerLineWidth(chartManger.DownRightGraphPane, lineWidth);
                    break;
            }
            // The redraw runs once, after all chosen panes are updated, so the new width shows on
            // every pane together.
            chartManger.Refresh();
        }
        /// <summary>
        /// 更新画线线度
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="lineWidth"></param>
        private void UpdateCustomerLineWidth(GraphPane gp, float lineWidth)
        {
            // gp must be non-null; an empty list returns without changing anything.
            if (gp.GraphObjList.Count == 0) return;
            foreach (GraphObj obj in gp.GraphObjList)
            {
                // Unfocused objects keep their width; only the ones marked focused are changed.
                if (!obj.Focused)
                    continue;
                // Arrows and lines take the width on Line, and boxes and rounded rectangles on
                // Border. Labels and other types are skipped, and the first matching type test
                // wins.
                if (obj is ArrowObj)
                {
                    ArrowObj objArrowObj = obj as ArrowObj;
                    // The value is stored as given with no range check; for example, 2.5f sets a
                    // width of 2.5, and zero or negative values pass through unchanged.
                    objArrowObj.Line.Width = lineWidth;

                }
                else if (obj is LineObj)
                {
                    LineObj objLineObj = obj as LineObj;
                    objLineObj.Line.Width = lineWidth;

                }
                else if (obj is BoxObj)
                {
                    BoxObj objBoxObj = obj as BoxObj;
                    objBoxObj.Border.Width = lineWidth;

                }
                else if (obj is RoundedRectangleObj)
                {
                    RoundedRectangleObj objRoundedRectangleObj = obj as RoundedRectangleObj;
                    objRoundedRectangleObj.Border.Width = lineWidth;

                }
            }
        }
        /// <summary>
        /// 设置颜色
        /// </summary>
        /// <param name="color"></param>
        /// <param name="isFill"></param>
        private void SetCustomerChartColor(Color color, bool isFill)
        {
            // Picks panes the same way as SetCustomerChartLineWidth: None and unlisted values use
            // MainPane, LeftRight and UpDown use two panes, and Four uses four. isFill is passed
            // unchanged to every pane.
            switch (macroDefalutData.DoubleChartType)
            {
                case DoubleChartType.None:
                // Like the width setter, an unknown layout value falls back to updating MainPane.
                default:
                    UpdateCustomerColor(chartManger.MainPane, color, isFill);
                    break;
                case DoubleChartType.LeftRight:
                    UpdateCustomerColor(chartManger.LeftGraphPane, color, isFill);
                    UpdateCustomerColor(chartManger.RightGraphPane, color, isFill);
                    break;
                case DoubleChartType.UpDown:
                    UpdateCustomerColor(chartManger.UpGraphPane, color, isFill);
                    UpdateCustomerColor(chartManger.DownGraphPane, color, isFill);
                    break;
                case DoubleChartType.Four:
                    UpdateCustomerColor(chartManger.UpLeftGraphPane, color, isFill);
                    UpdateCustomerColor(chartManger.UpRightGraphPane, color, isFill);
                    UpdateCustomerColor(chartManger.DownLeftGraphPane, color, isFill);
                    UpdateCustomerColor(chartManger.DownRightGraphPane, color, isFill);
                    break;
            }
            // One redraw after every chosen pane is updated, so the color change appears on all of
            // them at once.
            chartManger.Refresh();
        }
        /// <summary>
        /// 更新颜色
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="color"></param>
        /// <param name="isFill"></param>
        private void UpdateCustomerColor(GraphPane gp, Color color, bool isFill)
        {
            // gp must be non-null; with no objects the method returns and nothing is recolored.
            if (gp.GraphObjList.Count == 0) return;
            foreach (GraphObj obj in gp.GraphObjList)
            {
                // Only focused objects are recolored, so the user's current selection decides
                // which shapes change.
                if (!obj.Focused)
                    continue;
                // For arrows and lines isFill is ignored and the color always goes to the stroke,
                // since these branches touch only Line.
                if (obj is ArrowObj)
                {
                    ArrowObj objArrowObj = obj as ArrowObj;
                    objArrowObj.Line.Color = color;

                }
                else if (obj is LineObj)
                {
                    LineObj objLineObj = obj as LineObj;
                    objLineObj.Line.Color = color;

                }
                else if (obj is BoxObj)
                {
                    BoxObj objBoxObj = obj as BoxObj;
                    // isFill chooses between the box's inside fill and its outline, so one call
                    // changes only one of the two. For example, isFill true leaves the border
                    // color as it was.
                    if (isFill)
                    {
                        objBoxObj.Fill.Color = color;
                    }
                    else
                    {
                        objBoxObj.Border.Color = color;
                    }
                }
                else if (obj is RoundedRectangleObj)
                {
                    RoundedRectangleObj objRoundedRectangleObj = obj as RoundedRectangleObj;
                    // Rounded rectangles follow the same rule as boxes: isFill true recolors the
                    // fill and false recolors the border.
                    if (isFill)
                    {
                        objRoundedRectangleObj.Fill.Color = color;
                    }
                    else
                    {
                        objRoundedRectangleObj.Border.Color = color;
                    }

                }
                else if (obj is LableObj)
                {
                    LableObj objLableObj = obj as LableObj;
                    if (isFill)
                    {
                        // The label's fill is reached through fontSpec, so the fill drawn behind
                        // the text changes and the text color stays as it was.
                        objLableObj.fontSpec.Fill.Color = color;
                    }
                    else
                    {
                        // With isFill false the label's text itself is recolored through
                        // fontSpec.FontColor.
                        objLableObj.fontSpec.FontColor = color;
                    }
                }
            }
        }
      
        /// <summary>
        /// 双击屏幕
        /// </summary>
        private void _vSplit_DoubleClick()
        {
            // Each double-click flips isDouble, so two double-clicks bring back the previous
            // value. SetClient runs after the flip, so it reads the new value.
            isDouble = !isDouble;
            SetClient();
        }

        /// <summary>
        /// 单击图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ButtonClick(object sender, MouseEventArgs e)
        {
            // The as cast yields null when the sender is not a ButtonExChart, and then reading
            // btn.ID throws. The handler therefore has to be attached only to those buttons.
            Controls.ButtonExChart btn = sender as Controls.ButtonExChart;
            // Passes the button's ID with the click position from the mouse event, a point
            // relative to the clicked button. DoubleChartChanged then acts on both.
            DoubleChartChanged(btn.ID, e.Location);
        }
        #endregion

    }
}
