/*
 * Stacks a button panel above a selected-stock view and relays each change on one side to the
 * other. Adding or deleting blocks or indicators in either child calls the matching method on the
 * other, often after hiding the two pickers. LayOut then recomputes both rectangles from
 * broadHeight, which follows the panel's reported height. The view's return-to-template click is
 * re-raised as this class's own ReturnTemlateClick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.StockDevice.BroadForm;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice.BroadBC
{
    public class StockVeviceContainer : ChartBase
    {
        public delegate void ReturnTemlateClickHandler();
        public event ReturnTemlateClickHandler ReturnTemlateClick;

        BroadButtonPanl broadButtonPanl;
        NewBroadSelectedStock newBroadSelectedStock;
        private const int padding = 10;
        /// <summary>
        /// Last known panel height, replaced by PanlHeight whenever the panel reports a height
        /// change; it is 34 until then.
        /// </summary>
        private int broadHeight = 34;
        public StockVeviceContainer(Control pControl, string categoryId, string templateId, bool isSystemplate)
        {
            this.ParentControl = pControl;
            broadButtonPanl = new BroadButtonPanl(this.ParentControl);
            broadButtonPanl.DeleteIndicatorEvent += new BroadButtonPanl.DeleteIndicatorHandler(broadButtonPanl_DeleteIndicatorEvent);
            broadButtonPanl.DeleteBlockClick += new BroadButtonPanl.DeleteBlockHandler(broadButtonPanl_DeleteBlockClick);
            broadButtonPanl.MouseDownClick += new BroadButtonPanl.MouseDownClickHandler(broadButtonPanl_MouseDownClick);
            broadButtonPanl.PanelHeightChanged += new BroadButtonPanl.PanelHeightChangedHandler(broadButtonPanl_PanelHeightChanged);
            Charts.Add(broadButtonPanl);
            
            newBroadSelectedStock = new NewBroadSelectedStock(this.ParentControl, categoryId, templateId, isSystemplate);
            newBroadSelectedStock.ReturnTemlateClick += new NewBroadSelectedStock.ReturnTemlateClickHandler(newBroadSelectedStock_ReturnTemlateClick);
            newBroadSelectedStock.AddIndicatorClick += new NewBroadSelectedStock.AddIndicatorClickHandler(newBroadSelectedStock_AddIndicatorClick);
            newBroadSelectedStock.RemoveButtonEvent += new NewBroadSelectedStock.RemoveButtonHandler(newBroadSelectedStock_RemoveButtonEvent);
            newBroadSelectedStock.AddBlockClick += new NewBroadSelectedStock.AddBlockClickHandler(newBroadSelectedStock_AddBlockClick);
            newBroadSelectedStock.DeleteBlockClick += new NewBroadSelectedStock.DeleteBlockHandler(newBroadSelectedStock_DeleteBlockClick);
            Charts.Add(newBroadSelectedStock);
            // Called only once both children are wired and added, so any event raised during it
            // already reaches the handlers above.
            newBroadSelectedStock.DelayLoad();
            VisibleChanged += new EventHandler(StockVeviceContainer_VisibleChanged);
        }

        void broadButtonPanl_PanelHeightChanged()
        {
            UpdateButtonPanl();
        }

        void StockVeviceContainer_VisibleChanged(object sender, EventArgs e)
        {
            // Only hiding matters here; the point handed on is (-100, -100), outside the visible
            // area.
            if (this.Visible) return;
            CloseControl(new Point(-100, -100));
        }

        void broadButtonPanl_MouseDownClick()
        {
            newBroadSelectedStock.HideSectionTemplate();
            newBroadSelectedStock.HideDateCheckTemplate();
        }

        void newBroadSelectedStock_AddBlockClick(string blockId, string text, string parentCode, string blockCode)
        {
            // The layout is redone because LayOut sizes the panel by whether it holds any buttons.
            broadButtonPanl.AddButton(blockId, text, parentCode, blockCode);
            LayOut();
        }
        /// <summary>
        /// A block removed on the panel is removed from the view too, with isClear passed on
        /// unchanged.
        /// </summary>
        void broadButtonPanl_DeleteBlockClick(Dictionary<string, List<string>> dictBlockIdAndCode, List<string> blockPcodeList, bool isClear)
        {
            newBroadSelectedStock.HideSectionTemplate();
            newBroadSelectedStock.HideDateCheckTemplate();

            newBroadSelectedStock.DeleteBlockCode(dictBlockIdAndCode, blockPcodeList, isClear); 
            LayOut();
        }

        void newBroadSelectedStock_DeleteBlockClick(List<string> blockCodeList)
        {
            broadButtonPanl.RemoveButton(blockCodeList);  
            LayOut(); 
        }

        /// <summary>
        /// RemoveButton has one form taking block codes and one taking column numbers; this relay
        /// uses the column-number form.
        /// </summary>
        void newBroadSelectedStock_RemoveButtonEvent(List<int> colNumList)
        {
            broadButtonPanl.RemoveButton(colNumList);  
            LayOut(); 
        }

        void newBroadSelectedStock_ReturnTemlateClick()
        {
            // Re-raised without arguments; nothing happens when no one outside has subscribed.
            if (this.ReturnTemlateClick != null)
                ReturnTemlateClick();
        }

        void broadButtonPanl_DeleteIndicatorEvent(List<int> colNumberList)
        {
            newBroadSelectedStock.HideSectionTemplate();
            newBroadSelectedStock.HideDateCheckTemplate();
            newBroadSelectedStock.BatchDelete(colNumberList);
            LayOut();
        }

        void newBroadSelectedStock_AddIndicatorClick(List<CyviRa> colList, List<string> reportList, List<string> filterShowTextList, List<string> paramterList)
        {
            broadButtonPanl.BatchAddButton(colList, reportList, filterShowTextList, paramterList);
            LayOut();
        }

        private void UpdateButtonPanl()
        {
            this.broadHeight = broadButtonPanl.PanlHeight;
            LayOut();
        }

        public void CloseControl(Point location)
        {
            newBroadSelectedStock.CloseControl(location);
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // The pickers close before the click reaches the page, which may open one.
            newBroadSelectedStock.HideSectionTemplate();
            newBroadSelectedStock.HideDateCheckTemplate();
            base.OnMouseDown(sender, e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayOut();
        }

        private void LayOut()
        {
            // Tells the view how far the panel has grown past its minimum height.
            newBroadSelectedStock.ButtonPanlHeight = this.broadHeight - this.broadButtonPanl.MinHeight;

            int buttonHeight = 0;
            if (this.Height > 0)
            {
                // The panel takes broadHeight only while it holds at least one button and this
                // container has height; otherwise it collapses to zero.
                buttonHeight = this.broadButtonPanl.ButtonExMutiList.Count > 0 ? this.broadHeight : 0;
            }
            broadButtonPanl.ClientRectangle = new Rectangle(this.Left, this.Top, this.Width, buttonHeight);
            // The view starts 10 pixels below the panel and takes what is left. With Height 500
            // and a 34-pixel panel, it starts at Top + 44 and is 456 high; with no buttons it
            // starts at Top + 10 and is 490 high. It reads the panel's Bottom and Height, so the
            // panel must be placed first.
            newBroadSelectedStock.ClientRectangle = new Rectangle(this.Left, this.broadButtonPanl.Bottom + padding, this.Width, this.Height <= 0 ? 0 : this.Height - padding - broadButtonPanl.Height);
            InvalidateAll();
        }

        public override void Dispose()
        {
            // Detaches the handlers from both children, then drops outside subscribers to
            // ReturnTemlateClick before base.Dispose.
            broadButtonPanl.MouseDownClick -= new BroadButtonPanl.MouseDownClickHandler(broadButtonPanl_MouseDownClick);
            broadButtonPanl.DeleteBlockClick -= new BroadButtonPanl.DeleteBlockHandler(broadButtonPanl_DeleteBlockClick);
            broadButtonPanl.PanelHeightChanged -= new BroadButtonPanl.PanelHeightChangedHandler(broadButtonPanl_PanelHeightChanged);

            newBroadSelectedStock.AddBlockClick -= new NewBroadSelectedStock.AddBlockClickHandler(newBroadSelectedStock_AddBlockClick);
            newBroadSelectedStock.RemoveButtonEvent -= new NewBroadSelectedStock.RemoveButtonHandler(newBroadSelectedStock_RemoveButtonEvent);
            newBroadSelectedStock.ReturnTemlateClick -= new NewBroadSelectedStock.ReturnTemlateClickHandler(newBroadSelectedStock_ReturnTemlateClick);

            newBroadSelectedStock.ReturnTemlateClick -= new NewBroadSelectedStock.ReturnTemlateClickHandler(newBroadSelectedStock_ReturnTemlateClick);
            newBroadSelectedStock.AddIndicatorClick -= new NewBroadSelectedStock.AddIndicatorClickHandler(newBroadSelectedStock_AddIndicatorClick);
            ReturnTemlateClick = null;
            base.Dispose();
        }
    }
}
