/*
 * Draws a horizontal tab strip with a shaded background, white captions for unselected tabs, a
 * highlighted selected tab and optional per-tab error icons, and tracks which error icon the mouse
 * is over. Painting and mouse handling share state: drawing stores each icon's ErrorRect, and
 * OnMouseMove hit-tests those rectangles to set movingID, which the next paint uses to pick the
 * hover image. When IsHasMengCeng is set, mouse down is sent to GuideMouseDown instead of the base
 * handling, and hover tracking stops.
 */
namespace CalveTor.UI.CommonChart
{
    using CalveTor.UI.Base;
    using CalveTor.UI.Module.Analysis.Table;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    internal class HtabInx : HTab
    {
        /// <summary>
        /// Index of the tab whose error icon is under the mouse, or -1 for none; the painters
        /// compare against it to choose Icon_Hover over Icon.
        /// </summary>
        private int movingID;

        public event GuideMouseDownHandler GuideMouseDown;

        public event HTab.ShowErrorInfoHandler ShowErrorInfo;

        public HtabInx(List<HtabItem> itemList) : base(itemList)
        {
            this.movingID = -1;
        }

        /// <summary>
        /// Repaints the whole control so changed error flags or icons show up.
        /// </summary>
        public void RefreshError()
        {
            this.InvalidateRegion(this);
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(BrushManager.Brush_112_112_112, base.ClientRectangle);
            graphics.DrawLine(PenManager.Pen_66_66_66, base.Left, base.Top, base.Right, base.Top);
            graphics.DrawLine(PenManager.Pen_66_66_66, base.Left, base.Top, base.Left, base.Height);
            graphics.DrawLine(PenManager.Pen_66_66_66, base.Left, base.Bottom, base.Right, base.Bottom);
            graphics.DrawLine(PenManager.Pen_112_112_112, base.Right, base.Top, base.Right, base.Height);
            graphics.DrawLine(PenManager.Pen_134_134_134, base.Left, base.Top + 1, base.Right, base.Top + 1);
            // DrawSelectced runs after DrawBkc so the selected tab's light fill covers the white
            // caption DrawBkc already drew at that index, then redraws it in dark text.
            if (this._itemList != null)
            {
                this.DrawBkc(graphics);
                this.DrawSelectced(graphics);
            }
        }

        /// <summary>
        /// Layout rectangles are shifted 2 pixels down from each item's client rectangle, below the
        /// two border lines drawn at the top.
        /// </summary>
        private void DrawBkc(Graphics graphics)
        {
            for (int i = 0; i < this._itemList.Count; i++)
            {
                HtabItem item = this._itemList[i];
                Rectangle layout = new Rectangle(item.ClientRectangle.Left, item.ClientRectangle.Top + 2, item.ClientRectangle.Width, item.ClientRectangle.Height);
                // Tabs starting at or past the control's right edge are skipped, so their
                // ErrorRect keeps whatever value it last had.
                if (layout.Left < base.Right)
                {
                    if (item.IsDrawCaption)
                    {
                        graphics.DrawString(item.Caption, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_255_255_255, layout, StringFormatManager.StringFormat_VCenter_HCenter);
                    }
                    // The selected tab's icon is left to DrawSelectced, because its fill would
                    // cover one drawn here.
                    if ((item.IsShowErrorIcon && (i != this._currentIndex)) && ((item.Icon != null) && (item.Icon_Hover != null)))
                    {
                        // ErrorRect is recomputed on every paint, so mouse hit-testing only
                        // matches where icons were last drawn: right-aligned with a 2 pixel
                        // margin, e.g. Right 140 and a 16 pixel icon give X 122.
                        item.ErrorRect = new Rectangle((item.ClientRectangle.Right - item.Icon.Width) - 2, layout.Top + 2, item.Icon.Width, item.Icon.Height);
                        graphics.DrawImage((this.movingID != i) ? item.Icon : item.Icon_Hover, item.ErrorRect);
                    }
                }
            }
        }

        protected void DrawSelectced(Graphics graphics)
        {
            // Guards against an empty list or a -1 current index, in which case nothing is
            // highlighted.
            if ((this._itemList.Count > this._currentIndex) && (this._currentIndex >= 0))
            {
                HtabItem item = this._itemList[this._currentIndex];
                Rectangle rect = new Rectangle(item.ClientRectangle.Left, item.ClientRectangle.Top + 2, item.ClientRectangle.Width, item.ClientRectangle.Height);
                graphics.DrawRectangle(PenManager.Pen_66_66_66, rect);
                if (item.IsDrawCaption)
                {
                    // Except for the first tab, the fill starts 1 pixel right and is 1 pixel
                    // narrower, keeping the left border line visible: Left 80, Width 60 fills from
                    // 81 with width 59.
                    graphics.FillRectangle(BrushManager.Brush_235_235_235, new Rectangle((this._currentIndex == 0) ? rect.Left : (rect.Left + 1), item.ClientRectangle.Top + 1, (this._currentIndex == 0) ? rect.Width : (rect.Width - 1), rect.Height));
                }
                if (rect.Left < base.Right)
                {
                    if (item.IsDrawCaption)
                    {
                        graphics.DrawString(item.Caption, FontHelper.GetCurrentFont(true, false, false), BrushManager.Brush_42_42_42, rect, StringFormatManager.StringFormat_VCenter_HCenter);
                    }
                    if (item.IsShowErrorIcon && ((item.Icon != null) && (item.Icon_Hover != null)))
                    {
                        item.ErrorRect = new Rectangle((item.ClientRectangle.Right - item.Icon.Width) - 2, rect.Top + 2, item.Icon.Width, item.Icon.Height);
                        graphics.DrawImage((this.movingID != this._currentIndex) ? item.Icon : item.Icon_Hover, item.ErrorRect);
                    }
                }
            }
        }

        public override void Dispose()
        {
            // Handlers are dropped before base disposal so subscribers are no longer referenced by
            // this control.
            this.ShowErrorInfo = null;
            this.GuideMouseDown = null;
            base.Dispose();
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // While IsHasMengCeng is set, the click is only reported through GuideMouseDown with
            // its location, and tab selection in the base class does not run.
            if (this.IsHasMengCeng)
            {
                if (this.GuideMouseDown != null)
                {
                    this.GuideMouseDown(e.Location);
                }
            }
            else
            {
                base.OnMouseDown(sender, e);
            }
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            if (!this.IsHasMengCeng)
            {
                base.OnMouseLeave(e);
                // Clearing movingID and repainting returns any hovered icon to its normal image.
                this.movingID = -1;
                this.InvalidateRegion(this);
            }
        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (!this.IsHasMengCeng)
                {
                    base.OnMouseMove(sender, e);
                    this.InvalidateRegion(this);
                    // Reset before the search so moving off every icon clears the hover state.
                    this.movingID = -1;
                    for (int i = 0; i < this._itemList.Count; i++)
                    {
                        HtabItem item = this._itemList[i];
                        // The first tab whose error icon contains the point wins.
                        if (item.IsShowErrorIcon && item.ErrorRect.Contains(e.Location))
                        {
                            this.movingID = i;
                            break;
                        }
                    }
                    // This check reads movingID as set by the loop above, so ShowErrorInfo is raised
                    // on every move while the mouse is over an error icon.
                    if (this.movingID >= 0)
                    {
                        this.InvalidateRegion(this);
                        if (this.ShowErrorInfo != null)
                        {
                            this.ShowErrorInfo(this._itemList[this.movingID].Id);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Signature for GuideMouseDown, which receives only the click location.
        /// </summary>
        public delegate void GuideMouseDownHandler(Point location);
    }
}
