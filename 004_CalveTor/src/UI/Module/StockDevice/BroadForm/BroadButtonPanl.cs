/*
 * Shows a strip of removable filter buttons under a fixed label, with a clear button at the right
 * and a vertical scroll bar once the buttons wrap past three rows. Each button is either an
 * indicator column or a block filter, and all of them are kept in one list in display order.
 * Adding or removing buttons reruns the layout, which wraps buttons into 34-pixel rows and caps
 * the reported panel height at three rows. It also shifts everything up by the scroll offset.
 * Removals made by the user raise delete events so the owner can drop the matching indicators or
 * blocks, while the public RemoveButton overloads stay silent.
 */
using EmCore;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VScrollBar = CalveTor.UI.CommonChart.VScrollBar;

namespace CalveTor.UI.Module.StockDevice.BroadForm
{

  

    public class BroadButtonPanl : ChartBase
    {


        /// <summary>
        /// Right-aligned clear button; it scrolls along with the rows because its top also
        /// subtracts currentMovingHeight.
        /// </summary>
        ButtonExChart btnClear;

        /// <summary>
        /// Height of one button row in pixels, which is also the scroll step; three rows make
        /// maxHeight, so the panel never reports more than 102 pixels.
        /// </summary>
        private const int minHeight = 34;
        private const int maxHeight = 34 * 3;

        private VScrollBar vScrollBar;

        public delegate void DeleteIndicatorHandler(List<int> colNumberList);
        /// <summary>
        /// Raised with the column numbers of removed indicator buttons, parsed from their IDs.
        /// </summary>
        public event DeleteIndicatorHandler DeleteIndicatorEvent;

        public delegate void DeleteBlockHandler(Dictionary<string, List<string>> dictBlockIdAndCode, List<string> blockPcodeList, bool isClear = false);
        /// <summary>
        /// Raised with removed block codes grouped by OutId, the parent codes to drop, and isClear
        /// true only when it comes from the clear button.
        /// </summary>
        public event DeleteBlockHandler DeleteBlockClick;

        public delegate void MouseDownClickHandler();
        public event MouseDownClickHandler MouseDownClick;

        public delegate void PanelHeightChangedHandler();
        /// <summary>
        /// Raised by the PanlHeight setter only when the height actually changes.
        /// </summary>
        public event PanelHeightChangedHandler PanelHeightChanged;

        /// <summary>
        /// Area of the "selected" label at the panel's left edge; GetButtonRowCount rebuilds it on
        /// each layout, and the first button column starts 5 pixels right of it.
        /// </summary>
        private Rectangle strRect = new Rectangle();

        /// <summary>
        /// Holds indicator and block buttons together in display order; each one is also in Charts,
        /// so adds and removes touch both.
        /// </summary>
        List<ButtonExMutiContextChart> buttonExMutiList = new List<ButtonExMutiContextChart>();

        int panlHeight;

        public BroadButtonPanl(Control pControl)
            : base()
        {
            this.ParentControl = pControl;

            panlHeight = minHeight;

            // The three states come from one sprite, each 80x24, cut at x offsets 0, 80 and 160
            // for normal, hover and pressed.
            var img1 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 74, new Point(0, 0), 80, 24);
            var img2 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 74, new Point(80, 0), 80, 24);
            var img3 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 74, new Point(160, 0), 80, 24);
         
            btnClear = new Controls.ButtonExChart(ParentControl) { ID = "clear", Caption = "清空", BackImage = img1, MouseHoverImage = img2, MouseClickImage = img3 };
            btnClear.ButtonClick += new ButtonExChart.ButtonClickHandler(btnClear_ButtonClick);

            Charts.Add(btnClear);

            this.InitVscrollBar();
        }

        private void InitVscrollBar()
        {
            this.vScrollBar = new VScrollBar { ParentControl = this.ParentControl };
            this.vScrollBar.LeastLength = 30;
            this.vScrollBar.PositionChanged += this.vScrollBar_PositionChanged;
            this.Charts.Add(this.vScrollBar);
            this.vScrollBar.Visible = true;

        }

        /// <summary>
        /// Shows the scroll bar only above three rows and gives it three visible rows out of the
        /// total. When it hides, the position and pixel offset are reset so the rows are not left
        /// shifted. The bar is as tall as three rows, or zero when hidden or the panel has no
        /// height.
        /// </summary>
        private void SetVscrollBar()
        {
            this.vScrollBar.Visible = this.rows > 3;
            if (this.vScrollBar.Visible)
            {
                this.vScrollBar.SetScrollData(3, this.rows);
            }
            else
            {
                this.vScrollBar.SetPostion(0);
                this.currentMovingHeight = 0;
            }
            this.vScrollBar.ClientRectangle = new Rectangle(this.Right - DPIHelper.Instance.ScrollBarSize-1, this.Top, DPIHelper.Instance.ScrollBarSize, this.Height > 0 && this.vScrollBar.Visible ? maxHeight : 0);
        }

        /// <summary>
        /// Pixel offset of the scrolled content, always a scroll position times MinHeight; for
        /// example position 2 lifts every row by 68 pixels.
        /// </summary>
        private int currentMovingHeight = 0;
        private void vScrollBar_PositionChanged(int pos)
        {
            if (this.buttonExMutiList.Count == 0) return;

            this.currentMovingHeight=pos*MinHeight;
            this.LayOut();
        }

        /// <summary>
        /// Before the list is cleared, this gathers indicator column numbers, block IDs grouped and
        /// deduplicated per OutId, and parent codes whose child block buttons were all removed.
        /// Both events fire even when their lists are empty. Example: blocks "a" and "b" under
        /// parent "P" give the map {P:[a,b]}; removing "a" leaves [b], and removing "b" empties it,
        /// so "P" is reported.
        /// </summary>
        private void btnClear_ButtonClick(object sender, MouseEventArgs e)
        {
            var delData = new List<int>();
            Dictionary<string, List<string>> dictBlockProp = new Dictionary<string, List<string>>();
            List<string> blockParentCodeList = new List<string>();
            // Built before the loop so that IDs can be struck off per parent; buttons with an
            // empty ParentCode never enter it.
            Dictionary<string, List<string>> blockNodeList = this.GetBlockNodeList();
            foreach (var btn in buttonExMutiList)
            {
                if (btn.IsBlock)
                {
                    string outId = btn.OutId;
                    if (blockNodeList.ContainsKey(btn.ParentCode))
                    {
                        var blockList = blockNodeList[btn.ParentCode];
                        blockList.Remove(btn.ID);
                        if (blockList.Count == 0) blockParentCodeList.Add(btn.ParentCode);
                    }
                    if (dictBlockProp.ContainsKey(outId))
                    {
                        if (!dictBlockProp[outId].Contains(btn.ID))
                            dictBlockProp[outId].Add(btn.ID);
                    }
                    else
                        dictBlockProp[outId] = new List<string> { btn.ID };

                }
                else
                {
                    delData.Add(int.Parse(btn.ID));
                }

                // Only the filter buttons leave Charts; the clear button and the scroll bar stay.
                Charts.Remove(btn);
            }
            this.buttonExMutiList.Clear();
            this.LayOut();
            if (DeleteIndicatorEvent != null)
                DeleteIndicatorEvent(delData);

            if (DeleteBlockClick != null)
                DeleteBlockClick(dictBlockProp, blockParentCodeList, true);
        }

        #region 高度
        public int PanlHeight
        {
            get
            {
                // A zero or negative stored height reads as one row.
                return (panlHeight <= 0) ? minHeight : panlHeight;
            }
            set
            {
                if (value == panlHeight) return;
                panlHeight = value;
                if (PanelHeightChanged != null)
                    PanelHeightChanged();
            }
        }

        public int MinHeight { get { return minHeight; } }
        #endregion

        #region 基本操作
        /// <summary>
        /// Returns the live list itself, so changes made by callers bypass layout and Charts.
        /// </summary>
        public List<ButtonExMutiContextChart> ButtonExMutiList => buttonExMutiList;

        /// <summary>
        /// 增加按钮
        /// </summary>
        /// <param name="colList"></param>
        /// <param name="reportList"></param>
        /// <param name="filterTextList"></param>
        /// <param name="paramterList"></param>
        public void BatchAddButton(List<CyviRa> colList, List<string> reportList, List<string> filterTextList, List<string> paramterList)
        {
            try
            {
                for (int i = 0; i < colList.Count; i++)
                {
                    CyviRa model = colList[i];
                    string paramter = paramterList[i];
                    string filterText = filterTextList[i];
                    string report = reportList[i];

                    var paramterModel = string.IsNullOrEmpty(paramter) ? new List<ParamterObject>() : EmCore.JSONHelper.DeserializeObject<List<ParamterObject>>(paramter);

                    bool isContains = false;
                    // An existing indicator button with the same ColumnNumber is updated instead
                    // of duplicated. If it has no Paramter, only its filter text changes;
                    // otherwise its report text changes as well.
                    foreach (var exBtn in this.buttonExMutiList)
                    {
                        if (exBtn.IsBlock)
                            continue;

                        if (exBtn.Tag is CyviRa)
                        {
                            CyviRa oldModel = exBtn.Tag as CyviRa;

                            if (oldModel.ColumnNumber == model.ColumnNumber)
                            {
                                isContains = true;
                            }
                            else
                            {
                                continue;
                            }

                            if (string.IsNullOrEmpty(exBtn.Paramter))
                            {
                                exBtn.FilterContext = filterText; ;
                                isContains = true;
                                break;
                            }
                            exBtn.Report = report;
                            exBtn.FilterContext = filterText;
                            break;
                        }
                    }

                    if (isContains) continue;

                    string header = model.Header;
                    //如果是股本类型特殊处理
                    if (model.ParamContext != null)
                    {
                        if (model.ParamContext.Contains("[股本类型]总股本")) header = "户均总股本";
                        if (model.ParamContext.Contains("[股本类型]流通股本")) header = "户均流通股本";
                    }


                    var btn = new ButtonExMutiContextChart(ParentControl)
                    {
                        ID = model.ColumnNumber + "",
                        Text = header,
                        Icon = ImageIconManager.Delete_Image,
                        Report = report,
                        FilterContext = filterText,
                        Paramter = paramter,
                        IsBlock = false,
                        Tag = model,

                    };
                    btn.IconClick += new ButtonExMutiContextChart.IconClickHandler(btn_IconClick);
                    Charts.Add(btn);
                    buttonExMutiList.Add(btn);
                }

                // Visibility is set before LayOut because the wrap width in GetButtonRowCount
                // depends on whether the scroll bar takes room.
                this.vScrollBar.Visible = this.GetButtonRows() > 3;
                LayOut();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("选股器-添加指标按钮：" + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// 增加板块过滤按钮
        /// </summary>
        /// <param name="blockId"></param>
        /// <param name="text"></param>
        /// <param name="parentCode"></param>
        /// <param name="blockCode"></param>
        public void AddButton(string blockId, string text, string parentCode, string blockCode)
        {
            try
            {
                bool isContains = false;
                foreach (var exBtn in this.buttonExMutiList)
                {
                    if (!exBtn.IsBlock)
                        continue;

                    if (exBtn.ParentCode != parentCode || exBtn.ID != blockCode)
                        continue;

                    if (exBtn.OutId != blockId)
                        continue;

                    isContains = true;
                    break;
                }

                if (!isContains)
                {
                    var btn = new ButtonExMutiContextChart(ParentControl)
                    {
                        ID = blockCode,
                        Text = text,
                        IsBlock = true,
                        OutId = blockId,
                        ParentCode=parentCode,
                        Icon = ImageIconManager.Delete_Image
                    };
                    btn.IconClick += new ButtonExMutiContextChart.IconClickHandler(btn_IconClick);
                    Charts.Add(btn);
                    buttonExMutiList.Add(btn);
                }

                this.vScrollBar.Visible = this.GetButtonRows() > 3;
                LayOut();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("选股器-添加板块按钮：" + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// The block map is built before the clicked button is removed, so it still contains that
        /// button. Unlike the clear path, the parent code is reported whenever the button had a
        /// non-empty ParentCode, even if sibling blocks remain. Row count, scroll bar and layout
        /// are refreshed before the event is raised.
        /// </summary>
        private void btn_IconClick(object sender, MouseEventArgs e)
        {
            Dictionary<string, List<string>> blockNodeList = this.GetBlockNodeList();

            ButtonExMutiContextChart btn = sender as ButtonExMutiContextChart;
            this.buttonExMutiList.Remove(btn);
            Charts.Remove(btn);

            this.GetButtonRows();
            this.SetVscrollBar();
            LayOut();
            if (btn.IsBlock)
            {
                List<string> blockParentCodeList = new List<string>();
                if (blockNodeList.ContainsKey(btn.ParentCode))
                {
                    var blockList = blockNodeList[btn.ParentCode];
                    blockList.Remove(btn.ID);
                    if (!string.IsNullOrEmpty(btn.ParentCode)) blockParentCodeList.Add(btn.ParentCode);
                }
                var dictBlockIdAndCode = new Dictionary<string, List<string>>();
                dictBlockIdAndCode[btn.OutId] = new List<string> { btn.ID };

                if (DeleteBlockClick != null)
                    DeleteBlockClick(dictBlockIdAndCode, blockParentCodeList, false);
            }
            else
            {
                if (DeleteIndicatorEvent != null)
                    DeleteIndicatorEvent(new List<int> { int.Parse(btn.ID) });
            }
        }

        /// <summary>
        /// Shared row count, written by GetButtonRows and GetButtonRowCount and read by
        /// SetVscrollBar.
        /// </summary>
        int rows = 1;
        /// <summary>
        /// Counts rows using the same wrap test as GetButtonRowCount but without moving any button,
        /// and relies on strRect from the last layout. Its right margin without a scroll bar is 77
        /// pixels, whereas the layout uses 84.
        /// </summary>
        private int GetButtonRows()
        {
            rows = 1;
            int x = strRect.Right + 5;
            int defaultX = strRect.Right + 5;
            int maxWidth = this.vScrollBar.Visible ? this.Right - DPIHelper.Instance.ScrollBarSize - 77 : this.Right - 77;
            for (int i = 0; i < buttonExMutiList.Count; i++)
            {
                ButtonExMutiContextChart btn = buttonExMutiList[i];
                int availeTextWidth = btn.ReportWidth + btn.ContextWidth;

                // A button showing only its text is the text width plus 14; with report or filter
                // text it is the text plus both widths plus 5.
                int buttonWith = availeTextWidth == 0 ? btn.TextWidth + 14 : btn.TextWidth + availeTextWidth + 5;
                if (x + buttonWith > maxWidth)
                {
                    x = defaultX;

                    rows++;
                }

                x += btn.Width + 5;
            }
            return rows;
        }


        private Dictionary<string, List<string>> GetBlockNodeList()
        {
            Dictionary<string, List<string>> blockNodeList = new Dictionary<string, List<string>>();
            foreach (var btn in buttonExMutiList)
            {
                if (!btn.IsBlock) continue;

                if (string.IsNullOrEmpty(btn.ParentCode)) continue;

                if (blockNodeList.ContainsKey(btn.ParentCode))
                {
                    if (!blockNodeList[btn.ParentCode].Contains(btn.ID))
                        blockNodeList[btn.ParentCode].Add(btn.ID);
                }

                else
                    blockNodeList[btn.ParentCode] = new List<string> { btn.ID };
            }
            return blockNodeList;
        }
        #endregion

        #region 外部调用
        /// <summary>
        /// Silent removal for outside callers: no delete event is raised. Matching is on the ID
        /// text, and i is stepped back after RemoveAt so the next button is not skipped.
        /// </summary>
        public void RemoveButton(List<int> colNumberList)
        {
            foreach (var colNumber in colNumberList)
            {
                for (int i = 0; i < this.buttonExMutiList.Count; i++)
                {
                    ButtonExMutiContextChart btn = buttonExMutiList[i];

                    if (btn.IsBlock)
                        continue;

                    if (btn.ID == colNumber + "")
                    {
                        this.Charts.Remove(btn);
                        this.buttonExMutiList.RemoveAt(i);
                        i--;
                    }
                }
            }

            this.vScrollBar.Visible = this.GetButtonRows() > 3;
            LayOut();
        }

        /// <summary>
        /// Removes every block button whose code is listed, whatever its OutId or ParentCode, again
        /// without raising events.
        /// </summary>
        public void RemoveButton(List<string> blockCodeList)
        {
            for (int i = 0; i < this.buttonExMutiList.Count; i++)
            {
                ButtonExMutiContextChart btn = buttonExMutiList[i];

                if (!btn.IsBlock || !blockCodeList.Contains(btn.ID))
                    continue;

                this.Charts.Remove(btn);
                this.buttonExMutiList.RemoveAt(i);
                i--;
            }

            this.vScrollBar.Visible = this.GetButtonRows() > 3;
            LayOut();
        }
        #endregion

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, ClientRectangle);
            graphics.DrawRectangle(PenManager.Pen_223_223_223, ClientRectangle);
            // strRect moves with the scroll offset, so the label scrolls with the first row.
            graphics.DrawString("您已选择:", FontHelper.GetCurrentFont(true, true, false), BrushManager.Brush_244_109_19, strRect, FontHelper.GetStringFormat(FontHelper.Anthor.Right));
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Checked because the scroll bar is created last in the constructor.
            if (this.vScrollBar != null)
            {
                this.vScrollBar.Visible = this.GetButtonRowCount() > 3;
            }
            this.LayOut();
        }
        /// <summary>
        /// Counts rows first so that SetVscrollBar can decide visibility. If the bar ends up
        /// hidden, the wrap width grows, so the rows are laid out again with it. Exceptions are
        /// swallowed, and the region is repainted either way.
        /// </summary>
        private void LayOut()
        {
            try
            {
                this.rows = this.GetButtonRowCount();
                this.SetVscrollBar();
                if (!this.vScrollBar.Visible) this.rows = this.GetButtonRowCount();
                if (btnClear != null)
                {
                    int left = this.vScrollBar.Visible ? this.Right - DPIHelper.Instance.ScrollBarSize - 77 : this.Right - 84;
                    btnClear.ClientRectangle = new Rectangle(left, this.Top - this.currentMovingHeight + 5, 74, Height < 0 ? 0 : 24);

                }
            }
            catch (Exception ex)
            {
                string aaaaaa = ex.Message;
            }
            InvalidateRegion(this);
        }

        /// <summary>
        /// Places each button and returns the row count; if Right is not positive it returns 1
        /// without moving anything. Example: Left 0, Right 500, no scroll bar gives a wrap limit of
        /// 416, and the first x is 81. With 150-pixel buttons, x goes 81, then 236, and the third
        /// starts at 391, where 391+150 exceeds 416. It then wraps to a second row at y+34, and the
        /// height becomes 68.
        /// </summary>
        private int GetButtonRowCount()
        {
            if (this.Right <= 0) return 1;
            rows = 1;
            int baseTop = this.Top - this.currentMovingHeight;

            strRect = new Rectangle(Left, baseTop + 3, 76, Height);

            int x = strRect.Right + 5;
            int defaultX = strRect.Right + 5;

            int y = baseTop;
            int defaultY = baseTop;

            // Running panel height, starting at one row and capped at maxHeight, while rows keeps
            // counting past three.
            int maxWith = minHeight;

            int maxWidth = this.vScrollBar.Visible ? this.Right - DPIHelper.Instance.ScrollBarSize - 77 : this.Right - 84;
            for (int i = 0; i < buttonExMutiList.Count; i++)
            {
                ButtonExMutiContextChart btn = buttonExMutiList[i];
                int availeTextWidth = btn.ReportWidth + btn.ContextWidth;

                int buttonWith = availeTextWidth == 0 ? btn.TextWidth + 14 : btn.TextWidth + availeTextWidth + 5;
                if (x + buttonWith > maxWidth)
                {
                    y += minHeight;
                    x = defaultX;

                    maxWith += minHeight;
                    rows++;
                    if (maxWith > maxHeight) maxWith = maxHeight;
                }
                btn.ClientRectangle = new Rectangle(x, y + 5, buttonWith, Height <= 0 ? 0 : 24);
                x += btn.Width + 5;
            }
            // Assigning it fires PanelHeightChanged when the row count changes the height.
            PanlHeight = maxWith;
            return rows;
        }

        /// <summary>
        /// Unhooks every handler this panel attached and drops outside subscribers before base
        /// disposal.
        /// </summary>
        public override void Dispose()
        {
            foreach (var btn in buttonExMutiList)
            {
                btn.IconClick -= new ButtonExMutiContextChart.IconClickHandler(btn_IconClick);
            }
            this.vScrollBar.PositionChanged -= this.vScrollBar_PositionChanged;
            DeleteIndicatorEvent = null;
            DeleteBlockClick = null;
            MouseDownClick = null;
            PanelHeightChanged = null;
            base.Dispose();
        }
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            if (MouseDownClick != null)
                MouseDownClick();
        }

        /// <summary>
        /// Works only while the scroll bar shows. A positive delta moves up one row, and the
        /// position is clamped to 0 through MaxPos. The offset, bar position and layout are then
        /// updated together so they stay in step.
        /// </summary>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            bool result = base.OnMouseWheel(sender, e);
            if (!this.vScrollBar.Visible) return result;

            int pos = e.Delta > 0 ? this.vScrollBar.Position - 1 : this.vScrollBar.Position + 1;

            if (pos < 0) pos = 0;
            if (pos >= this.vScrollBar.MaxPos) pos = this.vScrollBar.MaxPos;

            this.currentMovingHeight = pos * this.MinHeight;
            this.vScrollBar.SetPostion(pos);

            this.LayOut();
            this.InvalidateAll();

            return result;
        }
    }
}
