/*
 * A list drawn inside a host WinForms control. It stacks items as fixed-height rows and paints
 * each row with an optional check or radio icon, a selection highlight and per-row delete, up and
 * top-most buttons. Mouse, wheel and arrow-key input become selection, checking, reordering and
 * scrolling. Layout sets every item's TextRect and button rectangles from Top minus movingHeight,
 * the pixel scroll offset that the scroll bar, wheel and keys keep at position times the first
 * item's height. OnMouseMove records the row under the pointer in movingItemIndex, and OnMouseDown
 * acts on that row. The host can watch changes or veto them through the Before* events.
 */
using System;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using CalveTor.Global;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using VScrollBar = CalveTor.UI.CommonChart.VScrollBar;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// Holds its scroll bar and inline text box as child charts in Charts. It has no window of its
    /// own: cursor, tooltip and the text box all use ParentControl.
    /// </summary>
    public class ListControlChart : ChartBase
    {
        public delegate void SelectedItemChangedHandler(Item item);
        public event SelectedItemChangedHandler SelectedItemChanged;
        public delegate void CheckedChangedHandler(Item item);
        public event CheckedChangedHandler CheckedChanged;
        public delegate void DeleteItemHandler(List<Item> items);
        /// <summary>
        /// Raised after the delete button has removed items from ItemList, with the list of removed
        /// items.
        /// </summary>
        public event DeleteItemHandler DeleteItem;
        public delegate void SortHandler();
        /// <summary>
        /// Raised after the up or top-most button, or a drag and drop, has changed the order of
        /// ItemList.
        /// </summary>
        public event SortHandler SortEnevt;
        public event EventHandler DoubleClick;
        /// <summary>
        /// Raised after a Ctrl or Shift click has added items to SelectedItemList or removed them,
        /// with only the items that changed.
        /// </summary>
        public delegate void AddOrRemoveItemHandler(List<Item> itemList, OperateType operateType);
        public event AddOrRemoveItemHandler AddOrRemoveItem;
        /// <summary>
        /// Raised at the end of a normal press, and also for a press on empty space. It is not
        /// raised when a row button handled the press or a check change was vetoed.
        /// </summary>
        public event EventHandler MouseDown;


        private VScrollBar vScrollBar;
        /// <summary>
        /// Scroll offset in pixels, always computed as scroll position × the first item's
        /// ItemHeight, so rows are assumed to share one height. Example: position 3 with 24-pixel
        /// rows gives 72, and Layout places the first row at Top − 72.
        /// </summary>
        private int movingHeight = 0;
        /// <summary>
        /// Inline editor. EditText shows it by giving it an item's text rectangle and hides it with
        /// an empty rectangle, so a nonzero width means an edit is open.
        /// </summary>
        private TextBoxChart textBoxChart;
        /// <summary>
        /// Last pointer position during a drag; DrawForeground draws DropImage there.
        /// </summary>
        private Point movingPoint;
        /// <summary>
        /// Index of the row under the pointer, or −1. OnMouseMove resets it on every move and
        /// OnMouseLeave clears it, so clicks and hover drawing always refer to the last hit-tested
        /// row.
        /// </summary>
        private int movingItemIndex = -1;
        private bool isHover = false;
        /// <summary>
        /// Set only for the left button in OnMouseDown and cleared on mouse up or leave. isMoving
        /// becomes true only while such a press drags with IsAllowDrop on.
        /// </summary>
        private bool isMouseDown = false;
        private bool isMoving = false;
        /// <summary>
        /// When true and an item is already selected, assigning a non-empty ItemList moves the
        /// selection to its first item through the SelectedItem setter, so that setter's veto and
        /// events apply.
        /// </summary>
        public bool IsSouceSetSelectedItem { get; set; }
        public Pen BorderPen { get; set; }
        public SolidBrush BackgroundBrush { get; set; }
        public Pen BackgroundPen { get; set; }
        public SolidBrush FontBrush { get; set; }
        public SolidBrush SelectedFontBrush { get; set; }
        public SolidBrush SelectedBackgroundBrush { get; set; }
        private ToolTip toolTip;
        private List<Item> itemList;
        /// <summary>
        /// Replacing the list recomputes the scroll bar, which also scrolls back to the top, before
        /// Layout places the rows. SelectedItemList is not cleared here, so it may still hold items
        /// from the old list.
        /// </summary>
        public List<Item> ItemList
        {
            get { return itemList; }
            set
            {
                itemList = value;
                if (value != null && value.Count > 0)
                {
                    if (selectedItem != null && IsSouceSetSelectedItem)
                        SelectedItem = itemList[0];
                }
                SetVscrollBar();
                Layout();
                InvalidateRegion(this);
            }
        }

        /// <summary>
        /// Backing field for SelectedItem. SetSelectedItem and Update write it directly, skipping
        /// the veto and the SelectedItemChanged event.
        /// </summary>
        private Item selectedItem;
        /// <summary>
        /// 选中项目事件
        /// </summary>
        public delegate bool SelectedItemBeforeChangedHandler(Item item);
        /// <summary>
        /// Asked first with the proposed item; returning false leaves the selection unchanged.
        /// </summary>
        public event SelectedItemBeforeChangedHandler SelectedItemBeforeChanged;
        /// <summary>
        /// Steps run in order: the veto, then the checked-only rule, then the selection list is
        /// replaced by this one item and SelectedItemChanged is raised. A plain selection therefore
        /// drops any multi-selection, and the event fires even when the same item is assigned
        /// again.
        /// </summary>
        public Item SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (this.SelectedItemBeforeChanged != null)
                {
                    bool isSuccess = SelectedItemBeforeChanged(value);
                    if (!isSuccess)
                    {
                        return;
                    }
                }
                // With IsCheckedAllowSelected in a check or radio list, an unchecked item cannot
                // become selected and the old selection stays.
                if (this.IsCheckedAllowSelected && (this.listBoxType == ListBoxType.CheckBox || this.listBoxType == ListBoxType.RadioButton))
                {
                    if (!value.Checked) return;
                }
                selectedItem = value;
                InvalidateRegion(this);
                selectdItemList.Clear();
                if (selectedItem != null)
                    selectdItemList.Add(selectedItem);
                if (this.SelectedItemChanged != null)
                    this.SelectedItemChanged(selectedItem);
            }
        }

        public bool IsDrawTopBorder { get; set; }
        public bool IsDrawLeftBorder { get; set; }
        public bool IsDrawRightBorder { get; set; }
        public bool IsDrawBottomBorder { get; set; }

        private bool enabled;
        /// <summary>
        /// Copied to the scroll bar. While false, OnMouseDown, OnKeyDown and OnMouseWheel ignore
        /// input, but hover tracking in OnMouseMove still runs.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                vScrollBar.Eabled = enabled;
            }
        }

        /// <summary>
        /// Allows Ctrl and Shift clicks to extend the selection and highlights every item in
        /// SelectedItemList. Both take effect only when ListBoxsType is None.
        /// </summary>
        public bool IsMultiSelectd { get; set; }
        private List<Item> selectdItemList;
        public List<Item> SelectedItemList
        {
            get { return selectdItemList; }
            set { selectdItemList = value; }
        }

        /// <summary>
        /// Drawn in place of the check icon for items whose IsForbit is set; in split mode such
        /// items also ignore clicks on the icon.
        /// </summary>
        public Image Forbit_Image { get; set; }

        private ListBoxType listBoxType = ListBoxType.None;
        public Image Icon_Image { get; set; }
        public Image Icon_Hover_Image { get; set; }
        public Image Icon_Hover_Down_Image { get; set; }
        public Image Icon_Checked_Image { get; set; }
        public Image Icon_Checked_Hover_Image { get; set; }
        public Image Icon_Checked_Hover_Down_Image { get; set; }
        public Image Icon_Half_Image { get; set; }
        public Image Icon_Half_Hover_Image { get; set; }
        /// <summary>
        /// Loads the icon set for the chosen type. None assigns nothing, so earlier icons stay.
        /// CheckBox leaves the two hover-down icons unchanged and RadioButton leaves the
        /// half-checked icons unchanged. The kSeason and kDay aliases equal RadioButton and
        /// CheckBox, so they take the same branches.
        /// </summary>
        public ListBoxType ListBoxsType
        {
            get { return listBoxType; }
            set
            {
                listBoxType = value;
                switch (listBoxType)
                {
                    case ListBoxType.CheckBox:
                        Icon_Image = ImageIconManager.CheckBox_Image;
                        Icon_Hover_Image = ImageIconManager.CheckBox_Image_Hover;
                        Icon_Checked_Image = ImageIconManager.CheckBox_Checked_Image;
                        Icon_Checked_Hover_Image = ImageIconManager.CheckBox_Checked_Image_Hover;
                        Icon_Half_Image = ImageIconManager.CheckBox_Half_Image;
                        Icon_Half_Hover_Image = ImageIconManager.CheckBox_Half_Image_Hover;
                        break;
                    case ListBoxType.RadioButton:
                        {
                            Icon_Image = ImageIconManager.Radio_Image;
                            Icon_Hover_Image = ImageIconManager.Radio_Hover_Image;
                            Icon_Hover_Down_Image = ImageIconManager.Radio_Click_Image;
                            Icon_Checked_Image = ImageIconManager.Radio_Checked_Image;
                            Icon_Checked_Hover_Image = ImageIconManager.Radio_Checked_Hover_Image;
                            Icon_Checked_Hover_Down_Image = ImageIconManager.Radio__Checked_Click_Image;
                        }
                        break;
                }
                InvalidateRegion(this);
            }
        }

        /// <summary>
        /// In radio mode, the one item currently checked. The click and SetChecked paths uncheck it
        /// before another item is checked.
        /// </summary>
        private Item radioItem = null;

        /// <summary>
        /// Moves the check from the previous radio item to the new one and repaints. No veto is
        /// asked and CheckedChanged is not raised.
        /// </summary>
        public Item RadioItem
        {
            get { return radioItem; }
            set
            {
                if (radioItem != null)
                    radioItem.Checked = false;
                radioItem = value;
                if (radioItem != null)
                    radioItem.Checked = true;
                InvalidateRegion(this);
            }
        }

        /// <summary>
        /// Master switch for the per-row buttons. Without it Layout assigns no button rectangles,
        /// OnMouseMove and OnMouseDown skip button hit tests, and no buttons are drawn.
        /// </summary>
        public bool IsHasMoreButton { get; set; }
        public bool IsAllowDrop { get; set; }
        public Image DropImage { get; set; }
        public bool IsShowDeleteButton { get; set; }
        public bool IsShowToUpButton { get; set; }
        public bool IsShowTopMostButton { get; set; }
        /// <summary>
        /// Enables the hover tooltip showing the full text of rows that DrawBackground found too
        /// wide for their text area.
        /// </summary>
        public bool IsShowEllipsis { get; set; }
        public Image Delete_Image { get; set; }
        public Image Delete_Hover_Image { get; set; }
        public Image Delete_Click_Image { get; set; }
        public Image Up_Image { get; set; }
        public Image Up_Hover_Image { get; set; }
        public Image Up_Click_Image { get; set; }
        public Image Top_Image { get; set; }
        public Image Top_Hover_Image { get; set; }
        public Image Top_Click_Image { get; set; }
        /// <summary>
        /// Hover and press flags for the row buttons, set by OnMouseMove and OnMouseDown. OnMouseUp
        /// clears the press flags and OnMouseLeave clears them all. The Down pair refers to the
        /// top-most button.
        /// </summary>
        private bool isDelHover = false;
        private bool isDelClick = false;
        private bool isUpHover = false;
        private bool isUpClick = false;
        private bool isDownHover = false;
        private bool isDownClick = false;
        /// <summary>
        /// Draws the row buttons on every row instead of only the hovered one, and narrows each
        /// row's text area by the delete button's width plus 4 pixels.
        /// </summary>
        public bool IsAlwaysShow { get; set; }
        /// <summary>
        /// When true, a click toggles the check only if it lands left of the icon's right edge;
        /// anywhere else on the row it only affects selection.
        /// </summary>
        public bool IsSplitCheckedSelected { get; set; }
        /// <summary>
        /// 是否强制让图标和文字选中
        /// </summary>
        public bool IsSelectedContainIcon { get; set; }

        /// <summary>
        /// 只有勾选的项目才允许选中
        /// </summary>
        public bool IsCheckedAllowSelected { get; set; }

        /// <summary>
        /// 如果被选中时，行被选中，而不是文字选中
        /// </summary>
        public bool IsCheckedRowSelectedStatus { get; set; }

        /// <summary>
        /// 左边填充大小
        /// </summary>
        public int LeftPadding { get; set; }

        /// <summary>
        /// Ties radio checking to selection: SetSelectedItem also checks the item. In radio mode a
        /// click on the currently selected item is ignored, and the old selection is unchecked when
        /// another item is clicked.
        /// </summary>
        public bool IsRadioSelectCheck { get; set; }

        /// <summary>
        /// 没有数据的时候显示文字
        /// </summary>
        public bool IsShowNoData { get; set; }

        /// <summary>
        /// Drawn centred over the whole control whenever IsShowNoData is set and this text is not
        /// empty. The item count is not checked, so the host decides when to turn it on.
        /// </summary>
        public string NoDataText { get; set; }

        /// <summary>
        /// The order matters: itemList and the scroll bar must exist before Enabled is set, because
        /// the Enabled setter writes to the scroll bar. Both child charts join Charts so the base
        /// class can drive them.
        /// </summary>
        public ListControlChart(Control pControl)
        {
            this.selectdItemList = new List<Item>();
            this.IsDrawTopBorder = true;
            this.IsDrawLeftBorder = true;
            this.IsDrawRightBorder = true;
            this.IsDrawBottomBorder = true;
            this.IsSplitCheckedSelected = false;
            this.ParentControl = pControl;
            this.BorderPen = PenManager.Pen_153_153_153;
            this.BackgroundBrush = BrushManager.Brush_247_247_247;
            this.BackgroundPen = PenManager.Pen_247_247_247;
            this.SelectedBackgroundBrush = BrushManager.Brush_249_107_39;
            this.SelectedFontBrush = BrushManager.Brush_255_255_255;
            this.FontBrush = BrushManager.Brush_73_73_73;

            this.Delete_Image = ImageIconManager.Tree_Delete_Nomal_Image;
            this.Delete_Hover_Image = ImageIconManager.Tree_Delete_Focus_Image;
            this.Delete_Click_Image = ImageIconManager.Tree_Delete_Clicked_Image;

            this.Up_Image = ImageIconManager.Above_Image;
            this.Up_Hover_Image = ImageIconManager.Above_Image_hover;
            this.Up_Click_Image = ImageIconManager.Above_Image_click;

            this.Top_Image = ImageIconManager.TopMost_Image;
            this.Top_Hover_Image = ImageIconManager.TopMost_Image_hover;
            this.Top_Click_Image = ImageIconManager.TopMost_Image_click;
            this.IsAlwaysShow = false;

            this.itemList = new List<Item>();
            IniVscrollBar();
            this.Enabled = true;
            textBoxChart = new TextBoxChart(this.ParentControl);
            this.Charts.Add(textBoxChart);
            this.IsSouceSetSelectedItem = false;

            toolTip = new ToolTip();
            // The tooltip stays for 5000 ms and appears 100 ms after hovering, with no delay when
            // moving between rows.
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 100;
            toolTip.ReshowDelay = 0;

            this.IsRadioSelectCheck = false;
        }

        /// <summary>
        /// The bar starts hidden. SetVscrollBar shows it only once the rows are taller than the
        /// control.
        /// </summary>
        private void IniVscrollBar()
        {
            vScrollBar = new VScrollBar();
            vScrollBar.ParentControl = ParentControl;
            vScrollBar.PositionChanged += new VScrollBar.PositionChangedHandle(vScrollBar_PositionChanged);
            this.Charts.Add(vScrollBar);
            vScrollBar.Visible = false;
        }

        /// <summary>
        /// 选中滚动条
        /// </summary>
        /// <param name="pos"></param>
        private void vScrollBar_PositionChanged(int pos)
        {
            // Converts the bar's row position to a pixel offset. Example: position 5 with 20-pixel
            // rows scrolls by 100 pixels.
            if (itemList == null || itemList.Count == 0)
                return;
            movingHeight = pos * itemList[0].ItemHeight;
            Layout();
            InvalidateRegion(this);
        }

        /// <summary>
        /// 设置滚动条数据
        /// </summary>
        private void SetVscrollBar()
        {
            // Nothing is computed before the control has a height; OnSizeChanged calls this again
            // once it is sized.
            if (this.Height <= 0)
                return;
            if (itemList == null || itemList.Count == 0)
            {
                if (vScrollBar.Visible) vScrollBar.Visible = false;
                movingHeight = 0;
            }
            else
            {
                // Example: 30 items of 24 pixels give 720 pixels. In a 400-pixel control the bar
                // shows, and 400 / 24 = 16 whole rows form a page, so SetScrollData(16, 30). The
                // position then resets to 0, so every list assignment or resize scrolls back to
                // the top.
                int totalHieght = itemList.Count * itemList[0].ItemHeight;
                vScrollBar.Visible = totalHieght > Height ? true : false;
                int count = this.Height / itemList[0].ItemHeight;
                vScrollBar.SetScrollData(count, itemList.Count);
                vScrollBar.SetPostion(0);
                movingHeight = 0;
                this.SetVscrollBarClent();
            }
        }

        private void SetVscrollBarClent()
        {
            // Places the bar against the right edge, 1 pixel inside the border and 2 pixels
            // shorter than the control. A hidden bar gets width 0.
            this.vScrollBar.ClientRectangle = new Rectangle(
                   this.Right - DPIHelper.Instance.ScrollBarSize - 1,
                    this.Top + 1,
                    vScrollBar.Visible ? DPIHelper.Instance.ScrollBarSize : 0,
                    this.Height <= 0 ? 0 : this.Height - 2);
        }

        #region 按键 垂直滚动条 回调
        /// <summary>
        /// 向上移动
        /// </summary>
        private void ScrollToUp()
        {
            // Moves the selection one row up for the Up key. Errors are logged rather than thrown
            // so a key press cannot break the host.
            try
            {
                if (itemList.Count == 0 || selectedItem == null)
                    return;

                int selectedItemIndex = GetSelelctedItemIndex();
                if (selectedItemIndex < 0)
                    return;
                int iMoveY = vScrollBar.Position;
                bool isDrwaAll = false;
                if (selectedItemIndex > 0)
                {
                    // When the previous row's bottom is at or above the control's top, that row is
                    // scrolled out of view, so the view scrolls one row up, never below position
                    // 0.
                    if ((itemList[selectedItemIndex - 1].TextRect.Bottom <= this.Top))
                    {
                        isDrwaAll = true;
                        iMoveY--;
                        if (iMoveY < 0)
                            iMoveY = 0;
                        movingHeight = iMoveY * itemList[0].ItemHeight;
                    }
                    this.SelectedItem = itemList[selectedItemIndex - 1];
                }
                else
                {
                    // From the first row the view jumps to the top, and a full layout happens only
                    // if it was scrolled.
                    isDrwaAll = iMoveY != 0;
                    iMoveY = 0;
                    movingHeight = 0;
                    this.SelectedItem = itemList[0];

                }
                vScrollBar.SetPostion(iMoveY);
                if (isDrwaAll) this.Layout();
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("垂直滚动条移动|向上移动：" + ex);
            }
        }


        /// <summary>
        /// 向下移动
        /// </summary>
        private void ScrollToDown()
        {
            try
            {
                if (itemList.Count == 0 || selectedItem == null)
                    return;
                // Moves the selection one row down for the Down key; a selection not found in the
                // list does nothing.
                int selectedItemIndex = GetSelelctedItemIndex();
                if (selectedItemIndex < 0)
                    return;
                int iMoveY = vScrollBar.Position;
                bool isDrwaAll = false;
                if (selectedItemIndex < itemList.Count - 1)
                {
                    if ((itemList[selectedItemIndex + 1].TextRect.Top >= this.Bottom - movingHeight))
                    {
                        isDrwaAll = true;
                        iMoveY++;
                        if (iMoveY > vScrollBar.MaxPos)
                            iMoveY = vScrollBar.MaxPos;
                    }
                    this.SelectedItem = itemList[selectedItemIndex + 1];
                    movingHeight = iMoveY * itemList[selectedItemIndex + 1].ItemHeight;

                }
                else
                {
                    // From the last row the view jumps to the bottom position, and a full layout
                    // happens only if it was not already there.
                    isDrwaAll = iMoveY != vScrollBar.MaxPos;
                    iMoveY = vScrollBar.MaxPos;
                    movingHeight = itemList[0].ItemHeight * iMoveY;
                    this.SelectedItem = itemList[itemList.Count - 1];
                }
                vScrollBar.SetPostion(iMoveY);
                if (isDrwaAll) this.Layout();
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("垂直滚动条移动|向下移动：" + ex);
            }
        }

        private int GetSelelctedItemIndex()
        {
            // Finds the item by reference and returns −1 when it is not in the list.
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i] == this.selectedItem)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion

        private Image GetDeleteImage(bool isSelected)
        {
            // Picks the base image from selection, then lets the pressed image and finally the
            // hover image override it. With both flags set, the hover image wins.
            Image img = isSelected ? Delete_Image : Delete_Hover_Image;
            if (isDelClick)
                img = Delete_Click_Image;
            if (isDelHover)
                img = Delete_Hover_Image;
            return img;
        }

        private Image GetUpImage(bool isSelected)
        {
            // Same precedence as the delete image: base by selection, then pressed, then hover.
            Image img = isSelected ? Up_Image : Up_Hover_Image;
            if (isUpClick)
                img = Up_Click_Image;
            if (isUpHover)
                img = Up_Hover_Image;
            return img;
        }

        private Image GetTopMostImage(bool isSelected)
        {
            Image img = isSelected ? Top_Image : Top_Hover_Image;
            if (isUpClick)
                img = Top_Click_Image;
            if (isUpHover)
                img = Top_Hover_Image;
            return img;
        }

        /// <summary>
        /// 获取项目位置
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private int GetItemIndex(Item item)
        {
            // Finds the item by reference; −1 when absent. The search is linear, and OnMouseUp and
            // SetSelectedItemList call it per click.
            int index = -1;
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i] == item)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        private void SetSelectedItemList()
        {
            // Handles a click on a plain list row, using the row hit-tested in OnMouseMove.
            // ModifierKeys must equal exactly Control or Shift, so Ctrl+Shift falls to the default
            // branch and selects the one item. Without IsMultiSelectd, a Ctrl or Shift click does
            // nothing.
            Item item = itemList[movingItemIndex];
            switch (Control.ModifierKeys)
            {
                case Keys.Control:
                    {
                        if (IsMultiSelectd)
                        {
                            OperateType operateType = OperateType.None;
                            List<Item> addOrRemoveItemList = new List<Item>();
                            // With more than one selected item, Ctrl toggles the clicked item.
                            // With zero or one it can only add, so the last remaining selected
                            // item cannot be removed this way. SelectedItem itself is not changed.
                            if (selectdItemList.Count > 1)
                            {
                                if (selectdItemList.Contains(item))
                                {
                                    selectdItemList.Remove(item);
                                    operateType = OperateType.Remove;
                                    addOrRemoveItemList.Add(item);
                                }
                                else
                                {
                                    selectdItemList.Add(item);
                                    operateType = OperateType.Add;
                                    addOrRemoveItemList.Add(item);
                                }
                            }
                            else
                            {
                                if (!selectdItemList.Contains(item))
                                {
                                    selectdItemList.Add(item);
                                    operateType = OperateType.Add;
                                    addOrRemoveItemList.Add(item);
                                }
                            }
                            if (addOrRemoveItemList.Count > 0 && this.AddOrRemoveItem != null)
                                AddOrRemoveItem(addOrRemoveItemList, operateType);
                        }
                        break;
                    }
                case Keys.Shift:
                    {
                        if (IsMultiSelectd)
                        {
                            OperateType operateType = OperateType.None;
                            List<Item> addOrRemoveItemList = new List<Item>();
                            // Shift adds the range between the first selected item and the clicked
                            // one, in either direction, and never removes. Example: selection
                            // holds item 5, Shift-click item 2, the bounds swap to 2..5, and items
                            // 2, 3 and 4 are added and reported.
                            int start = selectdItemList.Count > 0 ? GetItemIndex(selectdItemList[0]) : GetItemIndex(item);
                            int end = GetItemIndex(item);
                            if (start > end)
                            {
                                int temp = start;
                                start = end;
                                end = temp;
                            }

                            for (int j = start; j <= end; j++)
                            {
                                if (!selectdItemList.Contains(itemList[j]))
                                {
                                    selectdItemList.Add(itemList[j]);
                                    operateType = OperateType.Add;
                                    addOrRemoveItemList.Add(itemList[j]);
                                }
                            }
                            if (addOrRemoveItemList.Count > 0 && this.AddOrRemoveItem != null)
                                AddOrRemoveItem(addOrRemoveItemList, operateType);
                        }
                        break;
                    }
                default:
                    this.SelectedItem = item;
                    break;
            }
        }

        /// <summary>
        /// 对item进行操作
        /// </summary>
        /// <param name="item"></param>
        private bool OperatorItem(Item item)
        {
            // Runs the row button flagged as pressed and returns true if one acted. OnMouseDown
            // then stops, so a button press neither selects nor checks the row. At most one branch
            // runs, in the order delete, up, top-most.
            bool isPerformClick = false;
            bool isShouldInvoke = false;

            if (isDelClick)
            {
                isPerformClick = true;
                List<Item> removeItemList = new List<Item>();
                int itemIndex = -1;
                // With a multi-selection the whole SelectedItemList is deleted and the selection
                // moves to the old SelectedItem's index; otherwise only the clicked item is
                // deleted.
                if (selectedItem != null && selectdItemList.Count != 0 && selectdItemList.Count != 1)
                {
                    itemIndex = GetItemIndex(selectedItem);
                    removeItemList.AddRange(selectdItemList);
                }
                else
                {
                    itemIndex = GetItemIndex(item);
                    removeItemList.Add(item);
                }

                removeItemList.ForEach(t => itemList.Remove(t));
                if (itemIndex > -1)
                {
                    // The new selection keeps the deleted index, clamped to the new end. Example:
                    // deleting index 4 of 5 leaves 4 items, so index 3 is selected. It is skipped
                    // when the list is empty.
                    if (itemIndex > itemList.Count - 1) itemIndex = itemList.Count - 1;
                    if (itemList.Count > 0) this.SelectedItem = itemList[itemIndex];
                }
                Layout();
                this.SetVscrollBarClent();
                if (this.DeleteItem != null)
                    DeleteItem(removeItemList);
            }
            else if (isUpClick)
            {
                // Swaps the row with the one above. On the first row nothing happens and the press
                // goes on to normal selection.
                if (movingItemIndex > 0)
                {
                    isPerformClick = true;
                    isShouldInvoke = true;
                    movingItemIndex--;
                    itemList.Remove(item);
                    itemList.Insert(movingItemIndex, item);
                    Layout();
                }
            }
            else if (isDownClick)
            {
                // Moves the row to the front. On the first row nothing happens. With a
                // multi-selection all selected items move to the front in their list order.
                // Example: A B C D with B and D selected gives B D A C.
                if (movingItemIndex < itemList.Count && movingItemIndex > 0)
                {
                    isPerformClick = true;
                    isShouldInvoke = true;
                    movingItemIndex = 0;
                    if (selectdItemList.Count > 1)
                    {
                        List<Item> selectedDonwList = new List<Item>();
                        foreach (var item1 in itemList)
                        {
                            if (selectdItemList.Contains(item1))
                                selectedDonwList.Add(item1);
                        }
                        selectdItemList.ForEach(t => itemList.Remove(t));
                        List<Item> itemList1 = new List<Item>();
                        itemList1.AddRange(itemList);
                        itemList.Clear();
                        itemList.AddRange(selectedDonwList);
                        itemList.AddRange(itemList1);
                    }
                    else
                    {
                        itemList.Remove(item);
                        itemList.Insert(movingItemIndex, item);
                    }
                    Layout();

                }
            }
            // Reorders report through SortEnevt, but deletions report only through DeleteItem.
            if (isShouldInvoke && this.SortEnevt != null)
                SortEnevt();
            return isPerformClick;
        }

        /// <summary>
        /// 编辑状态
        /// </summary>
        public enum EditMode
        {
            Add,
            Edit,
            None
        }
        /// <summary>
        /// 文本编辑
        /// </summary>
        public void EditText(EditMode editMode)
        {
            // Add and Edit place the editor over the selected item's text area, inset 1 pixel on
            // each side; Edit also preloads the item's text. Any other mode commits an open edit.
            switch (editMode)
            {
                case EditMode.Add:
                    if (selectedItem != null)
                        textBoxChart.ClientRectangle = new Rectangle(selectedItem.TextRect.Left + 1, selectedItem.TextRect.Top, selectedItem.TextRect.Width - 2, selectedItem.TextRect.Height);
                    textBoxChart.Focus();
                    break;
                case EditMode.Edit:
                    if (selectedItem != null)
                        textBoxChart.ClientRectangle = new Rectangle(selectedItem.TextRect.Left + 1, selectedItem.TextRect.Top, selectedItem.TextRect.Width - 2, selectedItem.TextRect.Height);
                    textBoxChart.Text = selectedItem.ItemText;
                    textBoxChart.Focus();
                    InvalidateRegion(this);
                    break;
                default:
                    // A width above zero means an edit is open; otherwise committing does nothing.
                    if (textBoxChart.Width > 0)
                    {
                        //判断模板是否重名
                        if (selectedItem.Tag is CalveTor.UI.Module.StockDevice.NewTemplate.BroadTemplateCategory)
                        {
                            CalveTor.UI.Module.StockDevice.NewTemplate.BroadTemplateCategory category = selectedItem.Tag as CalveTor.UI.Module.StockDevice.NewTemplate.BroadTemplateCategory;
                            foreach (CalveTor.UI.Module.StockDevice.NewTemplate.BroadTemplateCategory templateCategory in CalveTor.UI.Module.StockDevice.NewTemplate.BroadDataHelper.Intance.GetBroadTemplate().BroadTemplateCategoryList)
                            {
                                // A template category may not take a name used by any other
                                // category; its own entry is skipped by CategoryID. On a clash a
                                // message is shown and the editor stays open.
                                if (templateCategory.CategoryID == category.CategoryID)
                                    continue;
                                if (templateCategory.CategoryName == textBoxChart.Text)
                                {
                                    CalveTor.UI.Base.MessageHelper.MessageShow("提示", "模板名称重复，请修改！");
                                    return;
                                }
                            }
                            // The category takes the edited text, the same text that is copied
                            // to the item below.
                            category.CategoryName = textBoxChart.Text;
                        }

                        // Hides the editor, copies its text to the item and clears it for the next
                        // edit.
                        textBoxChart.ClientRectangle = new Rectangle(0, 0, 0, 0);
                        selectedItem.ItemText = textBoxChart.Text;
                        textBoxChart.Text = "";
                        InvalidateRegion(this);
                    }
                    break;
            }

        }
        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            // Scrolls to the last page and selects the last item directly, without veto or events.
            // An empty list leaves no selection.
            this.SetVscrollBar();
            if (vScrollBar.Visible)
            {
                vScrollBar.SetPostion(vScrollBar.MaxPos);
                movingHeight = vScrollBar.Position * itemList[0].ItemHeight;
            }
            selectedItem = itemList.Count > 0 ? itemList[itemList.Count - 1] : null;
            Layout();
            InvalidateRegion(this);
        }
        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            InvalidateRegion(this);
        }
        /// <summary>
        /// 设置选中
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isChecked"></param>
        public void SetChecked(Item item, bool isChecked)
        {
            // In radio mode the item becomes the radio item and the previous one is unchecked even
            // if the item's state does not change. The veto is not asked, and CheckedChanged is
            // raised only when the state actually changes.
            if (listBoxType == ListBoxType.RadioButton)
            {
                if (radioItem != null)
                    radioItem.Checked = false;
                radioItem = item;
            }

            if (item.Checked == isChecked) return;
            item.Checked = isChecked;
            InvalidateRegion(this);
            if (this.CheckedChanged != null)
                this.CheckedChanged(item);
        }

        /// <summary>
        /// 深度设置选中项目
        /// </summary>
        /// <param name="item"></param>
        public void SetSelectedItem(Item item)
        {
            // Sets the selection without the veto, the checked-only rule or SelectedItemChanged.
            // With IsRadioSelectCheck it also checks the item, again without events.
            selectedItem = item;
            selectdItemList.Clear();
            if (selectedItem != null)
            {
                //绑定选中
                if (this.IsRadioSelectCheck)
                {
                    selectedItem.Checked = true;
                }
                selectdItemList.Add(selectedItem);
            }
            InvalidateRegion(this);
        }

        /// <summary>
        /// 深度设置滚动条位置
        /// </summary>
        public void SetVscrollPostion(int selectedIndex)
        {
            if (vScrollBar == null || !vScrollBar.Visible || vScrollBar.MaxPos <= 0 || itemList == null || itemList.Count == 0)
                return;
            // Indices on the first page do not scroll. Beyond it the index becomes the scroll
            // position, putting that item at the top. Example: a 400-pixel control with 24-pixel
            // rows holds 16 rows, so index 10 stays and index 20 scrolls to 20, clamped to MaxPos.
            int controlHeight = Height / itemList[0].ItemHeight;
            if (selectedIndex < controlHeight)
                return;
            int position = selectedIndex;
            if (position < 0) position = 0;
            if (position > vScrollBar.MaxPos) position = vScrollBar.MaxPos;
            if (position == vScrollBar.Position) return;
            vScrollBar.SetPostion(position);
            // The handler is called directly so movingHeight and Layout follow the new position.
            vScrollBar_PositionChanged(position);
        }
        /// <summary>
        /// 绘制前景色
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawForeground(Graphics graphics)
        {
            base.DrawForeground(graphics);

            // During a drag of the selected item, DropImage follows the pointer, shifted 4 pixels
            // left.
            if (isMoving && isMouseDown && IsAllowDrop)
            {
                if (DropImage != null)
                    graphics.DrawImage(DropImage, new Rectangle(movingPoint.X - 4, movingPoint.Y, DropImage.Width, DropImage.Height));
            }
        }
        /// <summary>
        /// 绘制背景色
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            // Painting order: background, clip to the control plus one pixel so the right and
            // bottom borders survive, rows (highlight, text, icon, buttons), borders, then the
            // no-data text. Rows scrolled outside the control are laid out but clipped away.
            base.DrawBackground(graphics);
            #region 绘制背景色
            if (BackgroundBrush != null)
                graphics.FillRectangle(BackgroundBrush, ClientRectangle);
            #endregion
            graphics.SetClip(new Rectangle(Left, Top, Width + 1, Height + 1));
            // Set when a highlighted row reaches the bottom edge. Without a bottom border, a line
            // in BackgroundPen is then drawn along that edge.
            bool isFillEndRec = false;
            for (int j = 0; j < ItemList.Count; j++)
            {
                Item item = ItemList[j];
                Rectangle rect = item.TextRect;

                // True for the hovered row; hover icons and row buttons use this, not the
                // selection.
                bool isSelect = movingItemIndex == j;
                Image image = null;
                Rectangle iRectangle = new Rectangle();
                //绘制图标
                if (listBoxType != ListBoxType.None)
                {
                    // Icon choice: half-checked first, otherwise checked or unchecked, with hover
                    // variants on the hovered row and pressed variants only in radio mode.
                    // IsForbit overrides all of them.
                    if (item.IsHalfChecked)
                    {
                        image = Icon_Half_Image;
                        if (isSelect && isHover)
                        {
                            image = Icon_Half_Hover_Image;
                        }
                    }
                    else
                    {
                        if (item.Checked)
                        {
                            image = Icon_Checked_Image;
                            if (isSelect)
                            {
                                if (isHover)
                                    image = Icon_Checked_Hover_Image;
                                if (isMouseDown && (listBoxType == ListBoxType.RadioButton))
                                    image = Icon_Checked_Hover_Down_Image;
                            }
                        }
                        else
                        {
                            image = Icon_Image;
                            if (isSelect)
                            {
                                if (isHover)
                                    image = Icon_Hover_Image;
                                if (isMouseDown && listBoxType == ListBoxType.RadioButton)
                                    image = Icon_Hover_Down_Image;
                            }
                        }
                    }

                    if (item.IsForbit)
                    {
                        image = Forbit_Image;
                    }

                    if (image != null)
                    {
                        // The icon is scaled for DPI, centred in the row plus 1 pixel, and stored
                        // as CheckedRect for the split-mode hit test. Example: a 24-pixel row and
                        // a 16-pixel icon give a top offset of 4 + 1. The text then starts 2
                        // pixels right of it.
                        int imageHeight = DPIHelper.Instance.GetDPIValue(image.Height);
                        iRectangle = new Rectangle(rect.Left + 2 + LeftPadding, item.TextRect.Top + (item.ItemHeight - imageHeight) / 2 + 1, DPIHelper.Instance.GetDPIValue(image.Width), imageHeight);
                        item.CheckedRect = iRectangle;
                        rect = new Rectangle(iRectangle.Right + 2, rect.Top, rect.Right - iRectangle.Right, rect.Height);
                    }
                }

                // Text containing non-Chinese characters gets a different font and is moved down 2
                // pixels below.
                bool containsChracter = FontHelper.IsContainsCharacters(item.ItemText); //是否包含字符（排除汉字）
                Font font = FontHelper.GetCurrentFont(false, containsChracter, false);

                // Room is reserved for the buttons only when they are always shown; on hover they
                // are drawn over the text.
                int moreButtonWidth = IsAlwaysShow && IsHasMoreButton ? item.DeleteButtonRect.Width + 4 : 0;
                StringFormat strFormat = FontHelper.GetStringFormat(FontHelper.Anthor.Left);
                //多选
                if (IsMultiSelectd && listBoxType == ListBoxType.None)
                {
                    Rectangle currentRect = new Rectangle(rect.Left + LeftPadding, containsChracter ? rect.Top + 2 : rect.Top, rect.Width - moreButtonWidth, rect.Height);
                    //isShowEllipsis
                    item.IsShowEllipsis = FontManager.CurrentFont.MeasureString(item.ItemText, font).Width > currentRect.Width;
                    bool isDraw = false;
                    foreach (Item item1 in this.selectdItemList)
                    {
                        if (item1 == item)
                        {
                            isDraw = true;
                            isFillEndRec = rect.Bottom >= Bottom;
                            graphics.FillRectangle(SelectedBackgroundBrush, rect);
                            graphics.DrawString(item.ItemText, font, SelectedFontBrush, currentRect, strFormat);
                            break;
                        }
                    }
                    if (!isDraw)
                        graphics.DrawString(item.ItemText, font, FontBrush, currentRect, strFormat);
                }
                else//单选
                {
                    Rectangle rect1 = image != null ? new Rectangle(iRectangle.Right + 2, containsChracter ? rect.Top + 2 : rect.Top, rect.Width - moreButtonWidth, rect.Height) : new Rectangle(rect.Left + LeftPadding, containsChracter ? rect.Top + 2 : rect.Top, rect.Width - moreButtonWidth, rect.Height);
                    //isShowEllipsis
                    item.IsShowEllipsis = FontManager.CurrentFont.MeasureString(item.ItemText, font).Width > rect1.Width;

                    // With this flag in a check or radio list, the selected item is highlighted
                    // only while it is checked.
                    if (this.IsCheckedRowSelectedStatus)
                    {
                        if (this.listBoxType != ListBoxType.None)
                        {
                            if (item.Checked && this.selectedItem == item)
                            {
                                // IsSelectedContainIcon widens the highlight to the whole row
                                // including the icon; otherwise only the area right of the icon is
                                // filled.
                                graphics.FillRectangle(SelectedBackgroundBrush, this.IsSelectedContainIcon ? item.TextRect : rect);
                                graphics.DrawString(item.ItemText, font, SelectedFontBrush, rect1, strFormat);
                            }
                            else
                            {
                                graphics.DrawString(item.ItemText, font, FontBrush, rect1, strFormat);
                            }
                        }
                        else
                        {
                            if (this.selectedItem == item)
                            {
                                graphics.FillRectangle(SelectedBackgroundBrush, this.IsSelectedContainIcon ? item.TextRect : rect);
                                graphics.DrawString(item.ItemText, font, SelectedFontBrush, rect1, strFormat);
                            }
                            else
                            {
                                graphics.DrawString(item.ItemText, font, FontBrush, rect1, strFormat);
                            }
                        }
                    }
                    else
                    {
                        if (this.selectedItem == item)
                        {
                            isFillEndRec = rect.Bottom >= Bottom;
                            graphics.FillRectangle(SelectedBackgroundBrush, this.IsSelectedContainIcon ? item.TextRect : rect);
                            graphics.DrawString(item.ItemText, font, SelectedFontBrush, rect1, strFormat);
                        }
                        else
                        {
                            item.IsShowEllipsis = FontManager.CurrentFont.MeasureString(item.ItemText, font).Width > rect1.Width;
                            graphics.DrawString(item.ItemText, font, FontBrush, rect1, strFormat);
                        }
                    }
                }
                if (image != null)
                    graphics.DrawImage(image, iRectangle);

                // Any selected item, single or multi, uses the normal base button images; other
                // rows use the hover images as their base.
                bool isSelected = selectdItemList.Contains(item) || selectedItem == item;
                // Buttons appear on the hovered row while no button is pressed, or on every row
                // with IsAlwaysShow.
                if (IsHasMoreButton && ((isSelect && !isMouseDown) || IsAlwaysShow))
                {
                    Image img1 = GetDeleteImage(isSelected);
                    graphics.DrawImage(img1, item.DeleteButtonRect);
                    Image img2 = GetUpImage(isSelected);
                    graphics.DrawImage(img2, item.UpButtonRect);
                    Image img3 = GetTopMostImage(isSelected);
                    graphics.DrawImage(img3, item.TopMostButtonRect);
                }
            }
            #region 绘制边框
            // Each side is drawn only if enabled. Without a border pen no border is drawn and the
            // bottom-edge fill line is skipped too.
            if (BorderPen != null)
            {
                if (this.IsDrawTopBorder)
                    graphics.DrawLine(BorderPen, Left, Top, Right, Top);

                if (this.IsDrawLeftBorder)
                    graphics.DrawLine(BorderPen, Left, Top, Left, Bottom);

                if (this.IsDrawRightBorder)
                    graphics.DrawLine(BorderPen, Right, Top, Right, Bottom);

                if (this.IsDrawBottomBorder)
                    graphics.DrawLine(BorderPen, Left, Bottom, Right, Bottom);
                else
                {
                    if (isFillEndRec && BackgroundPen != null)
                    {
                        graphics.DrawLine(BackgroundPen, Left, Bottom, Right, Bottom);
                    }
                }
            }
            #endregion
            #region 绘制没有数据的显示时候的处理
            if (this.IsShowNoData && !string.IsNullOrEmpty(this.NoDataText))
            {
                graphics.DrawString(this.NoDataText, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_56_56_56, this.ClientRectangle, StringFormatManager.StringFormat_VCenter_HCenter);
            }
            #endregion
        }

        /// <summary>
        /// 双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Forwards the double click unchanged to the host's DoubleClick handlers after the
            // base handling.
            base.OnMouseDoubleClick(sender, e);
            if (this.DoubleClick != null)
                DoubleClick(sender, e);
        }

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            // While a left press drags with IsAllowDrop and a selection, only the drag point is
            // updated and hit testing is skipped. movingItemIndex therefore stays −1 until the
            // drag ends.
            base.OnMouseMove(sender, e);
            movingItemIndex = -1;
            isHover = true;
            if (isMouseDown)
            {
                if (IsAllowDrop)
                {
                    if (selectedItem == null)
                        return;
                    isMoving = true;
                    movingPoint = e.Location;
                    InvalidateRegion(this);
                    return;
                }
            }

            // The first row whose rectangle holds the pointer wins; rows scrolled out of view are
            // also tested.
            for (int j = 0; j < itemList.Count; j++)
            {
                if (itemList[j].TextRect.Contains(e.Location))
                {
                    movingItemIndex = j;
                    break;
                }
            }

            // Over any button the host cursor becomes a hand. The hover flags are refreshed only
            // while a row is hit and buttons are enabled.
            if (movingItemIndex > -1 && IsHasMoreButton)
            {
                Item item = itemList[movingItemIndex];
                if (item.DeleteButtonRect.Contains(e.Location) || item.UpButtonRect.Contains(e.Location) || item.TopMostButtonRect.Contains(e.Location))
                {
                    ParentControl.Cursor = Cursors.Hand;
                }
                else
                {
                    ParentControl.Cursor = Cursors.Default;
                }

                isUpHover = item.UpButtonRect.Contains(e.Location);
                isDownHover = item.TopMostButtonRect.Contains(e.Location);
                isDelHover = item.DeleteButtonRect.Contains(e.Location);
            }
            InvalidateRegion(this);
        }

        public override void OnMouseHover(object sender, MouseEventArgs e)
        {
            try
            {
                base.OnMouseHover(sender, e);
                // Shows the full text as a tooltip on the host control only for rows marked
                // truncated whose Item_Type is 0; otherwise an active tooltip is turned off.
                if (IsShowEllipsis && itemList != null && movingItemIndex >= 0 && movingItemIndex <= itemList.Count)
                {
                    Item item = itemList[movingItemIndex];
                    if (item.IsShowEllipsis && item.Item_Type == 0)
                    {
                        toolTip.SetToolTip(this.ParentControl, item.ItemText);
                        toolTip.Active = true;
                    }
                    else
                    {
                        if (toolTip.Active)
                            toolTip.Active = false;
                    }
                }
                else
                {
                    if (toolTip.Active)
                        toolTip.Active = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Steps run in order: commit any open edit when the press is outside the editor, stop
            // at empty space, record a left press, try the row buttons, then select or check.
            if (!Enabled)
                return;
            base.OnMouseDown(sender, e);
            isMoving = false;
            if (!textBoxChart.ClientRectangle.Contains(e.Location))
                EditText(EditMode.None);
            if (movingItemIndex < 0)
            {
                if (this.MouseDown != null)
                    MouseDown(sender, e);
                return;
            }
            if (e.Button == MouseButtons.Left)
                isMouseDown = true;
            Item item = itemList[movingItemIndex];
            // The row was hit-tested on the last move; a press that has since left it does
            // nothing.
            if (!item.TextRect.Contains(e.Location))
                return;
            // The press flags stay set until mouse up so the pressed images show. A handled button
            // press returns before MouseDown is raised.
            if (IsHasMoreButton)
            {
                isUpClick = item.UpButtonRect.Contains(e.Location);
                isDelClick = item.DeleteButtonRect.Contains(e.Location);
                isDownClick = item.TopMostButtonRect.Contains(e.Location);
                bool isPerformClick = OperatorItem(item);
                if (isPerformClick) return;
            }
            // Plain lists only select; checking applies to check and radio lists.
            if (this.listBoxType == ListBoxType.None)
            {
                SetSelectedItemList();
            }
            else
            {
                bool isCheckedChanged = false;
                // Snapshots the selection, radio item and check state so a vetoed radio change can
                // be restored.
                Item noRadioSelectedItem = this.selectedItem;
                Item oldRadioItem = radioItem;
                bool isOldSelectedChecked = noRadioSelectedItem != null && noRadioSelectedItem.Checked;
                if (listBoxType == ListBoxType.RadioButton)
                {
                    if (radioItem != null)
                    {
                        // Without IsRadioSelectCheck, clicking the checked radio item does
                        // nothing. With it, clicking the selected item does nothing, and the old
                        // selection is unchecked before the new item is checked.
                        if (radioItem == item && !IsRadioSelectCheck) return;
                        if (noRadioSelectedItem != null && noRadioSelectedItem == item && this.IsRadioSelectCheck) return;
                        if (this.IsRadioSelectCheck && noRadioSelectedItem != null)
                        {
                            noRadioSelectedItem.Checked = false;
                        }
                        radioItem.Checked = false;
                        isCheckedChanged = true;
                    }
                    else
                    {
                        // With no radio item recorded, all other items are unchecked so only one
                        // check remains.
                        foreach (Item itemType in itemList)
                        {
                            if (itemType != item)
                            {
                                if (itemType.Checked)
                                    itemType.Checked = false;
                            }
                        }
                    }
                    // The radio item is recorded before the veto. A rejected change restores the
                    // previous radio item and its check.
                    radioItem = item;
 
                    // The veto is asked with the new item and true. On refusal the earlier
                    // selection's check and the earlier radio item are put back and the control
                    // repaints.
                    if (BeforeCheckedChanged != null)
                    { 
                        //图标呢过边框，需要手动重绘
                        bool ret = BeforeCheckedChanged(item, true);
                        if (!ret)
                        {
                            if (noRadioSelectedItem != null)
                                noRadioSelectedItem.Checked = isOldSelectedChecked;
                            radioItem = oldRadioItem;
                            if (oldRadioItem != null)
                                oldRadioItem.Checked = true;
                            InvalidateRegion(this);
                            return;
                        }
                    }
                    item.Checked = true;
                    isCheckedChanged = true;
                }
                else
                {
                    if (this.IsSplitCheckedSelected)
                    {

                        // Only clicks on or left of the icon toggle. Forbidden items ignore them,
                        // and the veto is asked for both checking and unchecking.
                        if (e.Location.X < item.CheckedRect.Right)
                        {
                            if (item.IsForbit)
                                return;
                            bool isItemChecked = !item.Checked;
                            if (this.BeforeCheckedChanged != null)
                            {
                                //图标呢过边框，需要手动重绘
                                bool ret = BeforeCheckedChanged(item, isItemChecked);
                                if (!ret)
                                {
                                    InvalidateRegion(this);
                                    return;
                                }
                            }
                            item.Checked = !item.Checked;
                            isCheckedChanged = true;
                        }
                    }
                    else
                    {
                        // Without split mode, the veto is asked only when checking; unchecking
                        // always goes through and IsForbit is not consulted.
                        bool isItemChecked = !item.Checked;
                        if (isItemChecked)
                        {
                            if (this.BeforeCheckedChanged != null)
                            {
                                //图标呢过边框，需要手动重绘
                                bool ret = BeforeCheckedChanged(item, true);
                                if (!ret)
                                    return;
                            }
                        }
                        item.Checked = !item.Checked;
                        isCheckedChanged = true;
                    }
                }
                // In split mode a checked row becomes selected. Unchecking the selected row moves
                // the selection to the first checked item, or keeps it when none is checked.
                // Otherwise the clicked row is always selected, subject to the SelectedItem rules.
                if (IsSplitCheckedSelected)
                {
                    if (itemList[movingItemIndex].Checked)
                        this.SelectedItem = itemList[movingItemIndex];
                    else
                    {
                        if (this.selectedItem == itemList[movingItemIndex])
                        {
                            foreach (Item item1 in itemList)
                            {
                                if (!item1.Checked) continue;
                                this.SelectedItem = item1;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    this.SelectedItem = itemList[movingItemIndex];
                }

                InvalidateRegion(this);
                if (this.CheckedChanged != null && isCheckedChanged)
                {
                    if (this.IsRadioSelectCheck && movingItemIndex == -1)
                    {
                        item.Checked = false;
                        if (noRadioSelectedItem != null)
                            noRadioSelectedItem.Checked = true;
                        isCheckedChanged = false;
                    }
                    if (this.movingItemIndex != -1)
                    {
                        // Reports the clicked row after selection and repaint, so handlers see the
                        // new selection.
                        CheckedChanged(itemList[movingItemIndex]);
                    }
                }
            }
            if (this.MouseDown != null)
                MouseDown(sender, e);
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            // The pointer left, so all hover and press state is dropped, the cursor is reset and
            // the tooltip is turned off.
            base.OnMouseLeave(e);
            movingItemIndex = -1;
            isHover = false;
            isMouseDown = false;
            isDelClick = false;
            isDelHover = false;
            isUpHover = false;
            isUpClick = false;
            isDownHover = false;
            isDownClick = false;
            InvalidateRegion(this);
            this.ParentControl.Cursor = Cursors.Default;
            if (IsShowEllipsis) toolTip.Active = false;
        }
        /// <summary>
        /// 鼠标弹起
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            bool isShouldInvoke = false;
            // A drag dropped on another row moves the selected item to that row's index. Example:
            // in A B C D, dropping A on D gives B C D A, and dropping D on A gives D A B C. A drop
            // on empty space or on its own row changes nothing.
            if (isMouseDown && isMoving)
            {
                if (IsAllowDrop)
                {
                    int selectedIndex = GetItemIndex(selectedItem);
                    int targetIndex = -1;
                    for (int j = 0; j < itemList.Count; j++)
                    {
                        if (itemList[j].TextRect.Contains(e.Location))
                        {
                            targetIndex = j;
                            break;
                        }
                    }
                    if (targetIndex > -1 && targetIndex != selectedIndex)
                    {
                        itemList.Remove(selectedItem);
                        isShouldInvoke = true;
                        itemList.Insert(targetIndex, selectedItem);

                        if (isShouldInvoke)
                            Layout();

                    }
                }
            }
            // The press flags are cleared, but hover flags stay until the next move. SortEnevt is
            // raised last, after the control's state is consistent.
            isMoving = false;
            isMouseDown = false;
            isDelClick = false;
            isUpClick = false;
            isDownClick = false;
            isHover = false;
            InvalidateRegion(this);
            if (isShouldInvoke && this.SortEnevt != null)
                SortEnevt();
        }
        /// <summary>
        /// 键盘按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override bool OnKeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down move the selection one row, scrolling to keep it visible, and request a
            // redraw. Other keys keep the base result.
            bool lastIsRedraw = base.OnKeyDown(sender, e);
            if (!Enabled)
                return lastIsRedraw;
            switch (e.KeyCode)
            {
                #region 向下移动
                case Keys.Down:
                    //向下移动
                    ScrollToDown();
                    lastIsRedraw = true;
                    break;
                #endregion
                #region 向上移动
                case Keys.Up:
                    //向上移动
                    this.ScrollToUp();
                    lastIsRedraw = true;
                    break;
                    #endregion
            }
            return lastIsRedraw;
        }

        /// <summary>
        /// 鼠标滚轮事件
        /// </summary>
        /// <param name="e"></param>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            bool lastIsRedraw = base.OnMouseWheel(sender, e);
            if (this.itemList.Count == 0 || !Enabled)
                return lastIsRedraw;
            // Each wheel event scrolls exactly one row whatever the delta size, clamped to
            // 0..MaxPos. Example: at position 0 an upward turn gives −1, clamped to 0.
            int position = e.Delta > 0 ? vScrollBar.Position - 1 : vScrollBar.Position + 1;
            if (position < 0)
                position = 0;
            if (position >= vScrollBar.MaxPos)
                position = vScrollBar.MaxPos;

            movingHeight = position * itemList[0].ItemHeight;
            vScrollBar.SetPostion(position);
            Layout();
            InvalidateRegion(this);
            return lastIsRedraw;
        }
        /// <summary>
        /// 改变大小
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // A new size changes how many rows fit, so the scroll data is rebuilt, which also
            // resets the view to the top.
            base.OnSizeChanged(e);
            SetVscrollBar();
            Layout();
            InvalidateRegion(this);
        }

        /// <summary>
        /// 布局
        /// </summary>
        private void Layout()
        {
            if (itemList == null)
                return;
            // Rows are stacked from Top minus the scroll offset, all at full width less 2 pixels
            // and less the scroll bar when it shows.
            int currentTop = Top - movingHeight;

            for (int i = 0; i < ItemList.Count; i++)
            {
                Item item = ItemList[i];
                item.TextRect = new Rectangle(Left, currentTop, vScrollBar.Visible ? Width - vScrollBar.Width - 2 : Width - 2, item.ItemHeight);
                currentTop += item.ItemHeight;
                if (!IsHasMoreButton)
                    continue;
                // Buttons are placed right to left: top-most, then up, then delete, each 4 pixels
                // left of the previous and centred vertically. Example: a row ending at 300 with
                // 16-pixel images gives 280, 260 and 240 as left edges. Only rectangles of buttons
                // that are shown are assigned.
                int right = 4;
                if (IsShowTopMostButton)
                {
                    int imgH = GetImageHeight(Top_Image);
                    int imgW = GetImageWidth(Top_Image);
                    Rectangle recTop = new Rectangle(item.TextRect.Right - imgW - right, GetImageTop(item.TextRect, imgH), imgW, imgH);
                    item.TopMostButtonRect = recTop;

                    if (IsShowToUpButton)
                    {
                        int imgUpH = GetImageHeight(Up_Image);
                        int imgUpW = GetImageWidth(Up_Image);
                        Rectangle recUp = new Rectangle(recTop.Left - imgUpW - right, GetImageTop(item.TextRect, imgUpH), imgUpW, imgUpH);
                        item.UpButtonRect = recUp;

                        if (IsShowDeleteButton)
                        {
                            int imgDelH = GetImageHeight(Delete_Image);
                            int imgDelW = GetImageWidth(Delete_Image);
                            item.DeleteButtonRect = new Rectangle(recUp.Left - imgDelW - right, GetImageTop(item.TextRect, imgDelH), imgDelW, imgDelH);
                        }
                    }
                    else
                    {
                        if (IsShowDeleteButton)
                        {
                            int imgDelH = GetImageHeight(Delete_Image);
                            int imgDelW = GetImageWidth(Delete_Image);
                            item.DeleteButtonRect = new Rectangle(recTop.Left - imgDelW - right, GetImageTop(item.TextRect, imgDelH), imgDelW, imgDelH);
                        }
                    }
                }
                else if (IsShowToUpButton)
                {
                    int imgUpH = GetImageHeight(Up_Image);
                    int imgUpW = GetImageWidth(Up_Image);
                    Rectangle recUp = new Rectangle(item.TextRect.Right - imgUpW - right, GetImageTop(item.TextRect, imgUpH), imgUpW, imgUpH);
                    item.UpButtonRect = recUp;

                    if (IsShowDeleteButton)
                    {
                        int imgDelH = GetImageHeight(Delete_Image);
                        int imgDelW = GetImageWidth(Delete_Image);
                        item.DeleteButtonRect = new Rectangle(recUp.Left - imgDelW - right, GetImageTop(item.TextRect, imgDelH), imgDelW, imgDelH);
                    }
                }
                else
                {
                    if (IsShowDeleteButton)
                    {
                        int imgDelH = GetImageHeight(Delete_Image);
                        int imgDelW = GetImageWidth(Delete_Image);
                        item.DeleteButtonRect = new Rectangle(item.TextRect.Right - imgDelW - right, GetImageTop(item.TextRect, imgDelH), imgDelW, imgDelH);
                    }
                }
            }
        }

        private int GetImageTop(Rectangle rect, int imageHeight)
        {
            // Centres an image vertically. Example: a row at 48 with height 24 and a 16-pixel
            // image gives 52.
            return rect.Top + (rect.Height - imageHeight) / 2;
        }

        private int GetImageHeight(Image image)
        {
            // Returns 0 while the control has no height, so buttons laid out before sizing
            // collapse to zero height.
            return image == null || Height <= 0 ? 0 : image.Height;
        }
        private int GetImageWidth(Image image)
        {
            return image == null ? 0 : image.Width;
        }
        public override void Dispose()
        {
            // Calls the base first, then drops every event handler and image, pen and brush
            // reference and empties both lists. Only the tooltip is disposed here. Any exception
            // is logged instead of thrown.
            try
            {
                base.Dispose();
                SelectedItemChanged = null;
                CheckedChanged = null;
                BorderPen = null;
                BackgroundBrush = null;
                FontBrush = null;
                SelectedFontBrush = null;
                SelectedBackgroundBrush = null;
                DeleteItem = null;
                SortEnevt = null;
                DoubleClick = null;
                AddOrRemoveItem = null;
                MouseDown = null;
                BackgroundPen = null;

                Delete_Image = null;
                Delete_Hover_Image = null;
                Delete_Click_Image = null;
                Up_Image = null;
                Up_Hover_Image = null;
                Up_Click_Image = null;
                Top_Image = null;
                Top_Hover_Image = null;
                Top_Click_Image = null;
                selectedItem = null;
                radioItem = null;

                Icon_Image = null;
                Icon_Hover_Image = null;
                Icon_Hover_Down_Image = null;
                Icon_Checked_Image = null;
                Icon_Checked_Hover_Image = null;
                Icon_Checked_Hover_Down_Image = null;
                Icon_Half_Image = null;
                Icon_Half_Hover_Image = null;
                DropImage = null;
                if (toolTip != null)
                {
                    toolTip.Dispose();
                    toolTip = null;
                }
                if (itemList != null)
                {
                    itemList.Clear();
                    itemList.TrimExcess();
                    itemList = null;
                }
                if (selectdItemList != null)
                {
                    selectdItemList.Clear();
                    selectdItemList.TrimExcess();
                    selectdItemList = null;
                }

                vScrollBar = null;
                textBoxChart = null;
                ParentControl = null;
                SelectedItemBeforeChanged = null;
                BeforeCheckedChanged = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Asked with the item and its proposed checked state before a click changes it; returning
        /// false cancels the change.
        /// </summary>
        public delegate bool BeforeCheckedChangedHandler(Item item, bool isChecked);
        public event BeforeCheckedChangedHandler BeforeCheckedChanged;
        /// <summary>
        /// The aliases share values with RadioButton and CheckBox, so every comparison treats them
        /// as those types.
        /// </summary>
        public enum ListBoxType
        {
            None,
            CheckBox,
            RadioButton,
            // 季节性图一次只选一个指标（单选），其他图可多选
            kSeason = RadioButton,
            kDay = CheckBox
        }

        /// <summary>
        /// Passed with AddOrRemoveItem. Ctrl clicks report Add or Remove, Shift clicks only Add.
        /// </summary>
        public enum OperateType
        {
            Add,
            Remove,
            None
        }
    }
}
