/*
 * Highlights the data-tag toolbar button that matches the stored tag settings of the currently
 * selected indicator, and records the chosen button's ID per indicator in dataTagDict. Pie charts,
 * cross-display indicators and regular indicators each read their settings from a different place.
 * Every path that lights a button calls ResetButtonStatus first, so at most one button ends up
 * highlighted. The file also sets default tag positions for an indicator, converts tree nodes into
 * list items, builds the cross tree's list of rows that cannot be selected, and paints a white
 * background and re-runs LayOut on resize.
 */
using EmChart;
using ChartControl = EmChart.ChartControl;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using EmGraph;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.ChartModel
{
    public partial class MacroIndicatorSet : ChartBase
    {
        /// <summary>
        /// 设置数据标记选中状态
        /// </summary>
        public void SetDataTagSelectedStatus()
        {
            // With no SetInfo the method returns before ResetButtonStatus, so the buttons keep
            // whatever state they had.
            if (SetInfo == null) return;
            // The id from GetId is the key into both settings dictionaries and into dataTagDict.
            String id = GetId();
            // The pie case is tested before ShowDataType, so a pie chart never reaches the cross
            // or regular branches, and dataTagDict is not written for pies.
            if (SetInfo.IsPie(SetInfo.ChartType))
            {
                ResetButtonStatus();
                // For a pie, the only tag state shown is on or off: any PieDataPostion other than
                // Off lights left_btn.
                if (SetInfo.PieDataPostion != PieDataPostion.Off) SetButtonStatus(left_btn, true);
            }
            else if (ShowDataType == ChartControl.ShowDataType.Cross)
            {
                // An unknown id returns before the reset, leaving the previous highlight in place.
                if (!SetInfo.CrossIndiatorSetInfoDict.ContainsKey(id)) return;
                MacroIndicatorDataSet mset = SetInfo.CrossIndiatorSetInfoDict[id];
                // The chart type picks which enum is read: BarDataTagPosition for bars,
                // LineDataTagType for lines.
                bool isBar = SetInfo.IsBar(mset.ChartType);
                ResetButtonStatus();
                if (isBar)
                {
                    // Max/min mode wins over IsShowDataTag. In this bar branch only the button is
                    // set, so dataTagDict keeps any earlier entry for id.
                    if (mset.IsOnlyMaxMin)
                    {
                        SetButtonStatus(maxmin_btn, true);
                    }
                    else
                    {
                        // When tags are hidden, every button stays reset and dataTagDict is not
                        // touched.
                        if (mset.IsShowDataTag)
                        {
                            // Each bar position maps to one button: Center to center_btn, Down to
                            // down_btn, OutRight to right_btn, Up to up_btn. Any other value
                            // leaves all buttons unlit.
                            switch (mset.BarDataTagPosition)
                            {
                                case BarDataTagPostion.Center:
                                    SetButtonStatus(center_btn, true);
                                    dataTagDict[id] = center_btn.ID;
                                    break;
                                case BarDataTagPostion.Down:
                                    SetButtonStatus(down_btn, true);
                                    dataTagDict[id] = down_btn.ID;
                                    break;
                                case BarDataTagPostion.OutRight:
                                    SetButtonStatus(right_btn, true);
                                    dataTagDict[id] = right_btn.ID;
                                    break;
                                case BarDataTagPostion.Up:
                                    SetButtonStatus(up_btn, true);
                                    dataTagDict[id] = up_btn.ID;
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // In the line branch, max/min mode also stores maxmin_btn.ID in dataTagDict.
                    if (mset.IsOnlyMaxMin)
                    {
                        SetButtonStatus(maxmin_btn, true);
                        dataTagDict[id] = maxmin_btn.ID;
                    }
                    else
                    {
                        if (mset.IsShowDataTag)
                        {
                            // Line tags have a fifth position, Left, mapped to left_btn.
                            // CenterDown shares down_btn with the bar Down position.
                            switch (mset.LineDataTagType)
                            {
                                case LineDataTagPosition.Center:
                                    SetButtonStatus(center_btn, true);
                                    dataTagDict[id] = center_btn.ID;
                                    break;
                                case LineDataTagPosition.CenterDown:
                                    SetButtonStatus(down_btn, true);
                                    dataTagDict[id] = down_btn.ID;
                                    break;
                                case LineDataTagPosition.OutRight:
                                    SetButtonStatus(right_btn, true);
                                    dataTagDict[id] = right_btn.ID;
                                    break;
                                case LineDataTagPosition.Up:
                                    SetButtonStatus(up_btn, true);
                                    dataTagDict[id] = up_btn.ID;
                                    break;
                                case LineDataTagPosition.Left:
                                    SetButtonStatus(left_btn, true);
                                    dataTagDict[id] = left_btn.ID;
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Non-cross display uses IndiatorSetInfoDict and otherwise applies the same
                // mapping as the cross branch above.
                if (!SetInfo.IndiatorSetInfoDict.ContainsKey(id)) return;
                MacroIndicatorDataSet mset = SetInfo.IndiatorSetInfoDict[id];
                bool isBar = SetInfo.IsBar(mset.ChartType);
                ResetButtonStatus();
                if (isBar)
                {
                    if (mset.IsOnlyMaxMin)
                    {
                        SetButtonStatus(maxmin_btn, true);
                    }
                    else
                    {
                        if (mset.IsShowDataTag)
                        {
                            switch (mset.BarDataTagPosition)
                            {
                                case BarDataTagPostion.Center:
                                    SetButtonStatus(center_btn, true);
                                    dataTagDict[id] = center_btn.ID;
                                    break;
                                case BarDataTagPostion.Down:
                                    SetButtonStatus(down_btn, true);
                                    dataTagDict[id] = down_btn.ID;
                                    break;
                                case BarDataTagPostion.OutRight:
                                    SetButtonStatus(right_btn, true);
                                    dataTagDict[id] = right_btn.ID;
                                    break;
                                case BarDataTagPostion.Up:
                                    SetButtonStatus(up_btn, true);
                                    dataTagDict[id] = up_btn.ID;
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    if (mset.IsOnlyMaxMin)
                    {
                        SetButtonStatus(maxmin_btn, true);
                        dataTagDict[id] = maxmin_btn.ID;
                    }
                    else
                    {
                        if (mset.IsShowDataTag)
                        {
                            switch (mset.LineDataTagType)
                            {
                                case LineDataTagPosition.Center:
                                    SetButtonStatus(center_btn, true);
                                    dataTagDict[id] = center_btn.ID;
                                    break;
                                case LineDataTagPosition.CenterDown:
                                    SetButtonStatus(down_btn, true);
                                    dataTagDict[id] = down_btn.ID;
                                    break;
                                case LineDataTagPosition.OutRight:
                                    SetButtonStatus(right_btn, true);
                                    dataTagDict[id] = right_btn.ID;
                                    break;
                                case LineDataTagPosition.Up:
                                    SetButtonStatus(up_btn, true);
                                    dataTagDict[id] = up_btn.ID;
                                    break;
                                case LineDataTagPosition.Left:
                                    SetButtonStatus(left_btn, true);
                                    dataTagDict[id] = left_btn.ID;
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exposes the private ListChart_SelectedItemChanged handler so callers can push a
        /// selection change from outside.
        /// </summary>
        public void SetSelectItemChange(Item item)
        {
            ListChart_SelectedItemChanged(item);
        }

        /// <summary>
        /// 指标类型改变前数据标记状态
        /// </summary>
        /// <param name="id"></param>
        private void ChartTypeChangedBeforeTagStatus(String id)
        {
            // SetInfo is not null-checked here, so callers must ensure it is set. An id missing
            // from IndiatorSetInfoDict exits before the buttons are reset.
            if (!SetInfo.IndiatorSetInfoDict.ContainsKey(id)) return;
            MacroIndicatorDataSet mset = SetInfo.IndiatorSetInfoDict[id];
            ResetButtonStatus();
            // The max/min mode branch is empty: its settings are left as they are.
            if (mset.IsOnlyMaxMin)
            {
            }
            else
            {
                // Only visible tags get a default position. The chart type that mset holds at call
                // time decides which position is written; for example, a bar gets Down, and the
                // line position is left unchanged.
                if (mset.IsShowDataTag)
                {
                    if (setInfo.IsBar(mset.ChartType))
                    {
                        // A bar indicator's tag position defaults to Down.
                        mset.BarDataTagPosition = BarDataTagPostion.Down; 
                    }
                    else
                    {
                        // A line indicator's tag position defaults to Up.
                        mset.LineDataTagType = LineDataTagPosition.Up;
                    }
                }
            }
        }

        /// <summary>
        /// 跨界图表类型改变前数据标记状态
        /// </summary>
        /// <param name="id"></param>
        private void CrossChartTypeChangedBeforeTagStatus(String id)
        {
            // Cross-display counterpart of ChartTypeChangedBeforeTagStatus, reading
            // CrossIndiatorSetInfoDict with the same defaults of Down for bars and Up for lines.
            if (!SetInfo.CrossIndiatorSetInfoDict.ContainsKey(id)) return;
            MacroIndicatorDataSet mset = SetInfo.CrossIndiatorSetInfoDict[id];
            ResetButtonStatus(); 
            if (mset.IsOnlyMaxMin)
            {
            }
            else
            {
                if (mset.IsShowDataTag)
                {
                    if (setInfo.IsBar(mset.ChartType))
                    {
                        mset.BarDataTagPosition = BarDataTagPostion.Down;
                    }
                    else
                    {
                        mset.LineDataTagType = LineDataTagPosition.Up;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a list Item from a tree Node: Id becomes Name and Text becomes ItemText, while
        /// Tag and OtherId carry over. Checked and OutId come from the arguments.
        /// </summary>
        private Item switchNodeToItem(Node node, bool isCheck = false,int outId=5)
        {
            Item indicatorItem = new Item();
            indicatorItem.Name = node.Id;
            indicatorItem.ItemText = node.Text;
            indicatorItem.Checked = isCheck;
            indicatorItem.Tag = node.Tag;
            indicatorItem.OutId = outId;
            indicatorItem.OtherId = node.OtherId;
            return indicatorItem;
        }

        /// <summary>
        /// Rebuilds crossTreeChart's forbidden-selection list so that only ids in crossCheckIndList
        /// stay selectable.
        /// </summary>
        private void setNoSelectItem()
        {
            // Creates the list on first use so the Clear and Add calls below have a target.
            if (crossTreeChart.Table.Property.ForbitSelectedRowId == null)
                crossTreeChart.Table.Property.ForbitSelectedRowId = new List<string>();
            // Clearing first stops ids from earlier calls from piling up. When crossCheckIndList
            // is null or empty, the list stays empty and no row is forbidden.
            crossTreeChart.Table.Property.ForbitSelectedRowId.Clear();
            if (crossCheckIndList != null && crossCheckIndList.Count > 0)
            {
                // Any node whose Id is not in crossCheckIndList is added. For example, with nodes
                // A, B and C and a check list of [B], A and C become unselectable.
                foreach (Node node in crossTreeChart.NodeDict.Values)
                {
                    if (!crossCheckIndList.Contains(node.Id))
                        crossTreeChart.Table.Property.ForbitSelectedRowId.Add(node.Id);
                }
            }
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // Filling ClientRectangle after the base call paints white over anything the base drew
            // inside the client area.
            graphics.FillRectangle(BrushManager.Brush_255_255_255, ClientRectangle);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // LayOut runs after base.OnSizeChanged so it works with the new size.
            LayOut();
        }
    }
}
