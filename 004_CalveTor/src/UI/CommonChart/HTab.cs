/*
 * Base for a horizontal tab strip that keeps its own copy of the item list and lays the items out
 * left to right. LayOut runs on every size change and gives each item a rectangle, clipping items
 * at the strip's right edge. Mouse moves record which non-selected tab is under the cursor. A
 * press selects the tab under it: CurrentId (which raises SelectChanged when it changes) and the
 * current index are updated, and then BtnClick is raised. All of this is skipped while
 * IsHasMengCeng is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;

namespace CalveTor.UI.CommonChart
{
    //横式标签
    internal abstract class HTab:ChartBase
    {
        /// <summary>
        /// 标签列表
        /// </summary>
        internal List<HtabItem> _itemList;
        /// <summary>
        /// Index of the selected tab. Only MouseDown and SetCurrentIndex change it.
        /// </summary>
        protected int _currentIndex;
        protected string _currentId;
        /// <summary>
        /// Index of the hovered tab, or -1 when the pointer is over nothing or over the selected
        /// tab.
        /// </summary>
        protected int _mouseMoveIndex;
        /// <summary>
        /// Fallback width for items whose ClientWidth is 0.
        /// </summary>
        protected int _itemWidth;

        public delegate void SelectChangedHandle(string currentId);
        public event SelectChangedHandle SelectChanged;
        public event SelectChangedHandle BtnClick;
        public delegate void ShowErrorInfoHandler(string id);
        public event ShowErrorInfoHandler ShowErrorInfo;
        protected ToolTip toopTip;

        public bool IsHasMengCeng
        {
            get;
            set;
        }


        public string CurrentId
        {
            get { return _currentId; }
            set
            {
                // The event fires only on an actual change, so clicking the already selected tab
                // raises BtnClick but not SelectChanged.
                if (_currentId != value)
                {
                    _currentId = value;
                    if (SelectChanged != null)
                        SelectChanged(_currentId);
                }
            }
        }

        public int CurrentIndex
        {
            get { return _currentIndex; }
        }


        /// <summary>
        /// While false, OnMouseLeave keeps the hover index so the hovered tab stays highlighted.
        /// </summary>
        protected bool dropMenuClosed = true;


        protected HTab(List<HtabItem> itemList)
        {
            _itemList = new List<HtabItem>();
            // Copies the given items into a new list, so later adds or removes on the caller's
            // list do not affect the strip.
            _itemList.AddRange(itemList);

            _currentIndex = 0;
            _mouseMoveIndex = -1;
            _currentId = string.Empty;

            toopTip = new ToolTip();
            toopTip.AutoPopDelay = 5000;
            toopTip.InitialDelay = 100;
            toopTip.ReshowDelay = 0;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayOut();
        }

        //确定显示的项的宽度
        protected void LayOut()
        {
            if (_itemList == null) return;
            int sumWidth = 0;//计算已经排列的项的累计宽度
            for (int i = 0; i < _itemList.Count; i++)
            {
                HtabItem item = _itemList[i];
                // For example, with ClientWidth 0 and _itemWidth 80, the item gets 80 px.
                int itemWidth = item.ClientWidth == 0 ? _itemWidth : item.ClientWidth;
                int itemStartPosLeft = ClientRectangle.Left + sumWidth;

                // The clip tests read the item's rectangle from the previous layout, not its new
                // start position. For example, with Right at 300, an item previously at 250 with a
                // width of 80 is cut to 50.
                if (item.ClientRectangle.Left > Right)//当项的起始位置超出显示范围时，要使项的宽度为0
                    itemWidth = 0;
                else if (item.ClientRectangle.Left + itemWidth > Right) //项的终止位置超出显示范围时，要使项的宽度等于显示范围到起始位置的距离
                {
                    itemWidth = Right - item.ClientRectangle.Left;
                }
                sumWidth += itemWidth;
                // Items sit side by side from the strip's left edge, each starting where the
                // previous clipped width ended.
                item.ClientRectangle = new Rectangle(itemStartPosLeft, Top, itemWidth, Height);
            }
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
            {//处理引导层上的操作

            }
            else
            {
                base.OnMouseDown(sender, e);
                MouseDown(e.Location);
            }
        }

        //标签滚动触发事件
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            base.OnMouseMove(sender, e);

            // Reset first, so moving onto empty space or onto the selected tab clears the hover
            // highlight.
            _mouseMoveIndex = -1;
            if (_itemList == null) return;

            for (int i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].ClientRectangle.Contains(e.Location))
                {
                    if (i != _currentIndex)
                        _mouseMoveIndex = i;
                    break;
                }
            }
            InvalidateRegion(this);
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                if (IsHasMengCeng) return;
                base.OnMouseLeave(e);
                // Deactivates the tooltip when the pointer leaves the strip.
                toopTip.Active = false;
                if (dropMenuClosed)//关闭风格菜单+popuplistbox出现动态效果时，关闭菜单，此时对其进行判断，不恢复标题背景
                    _mouseMoveIndex = -1;

                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("HTab-OnMouseLeave " + ex.Message + ex.StackTrace);
            }
        }

        public void MouseDown(Point point)
        {
            if (_itemList == null) return;
            // The first tab whose rectangle contains the point wins. A point outside every tab
            // changes nothing and raises no event.
            for (byte i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].ClientRectangle.Contains(point))
                {
                    // CurrentId is assigned before _currentIndex, so SelectChanged handlers still
                    // see the previous CurrentIndex.
                    CurrentId = _itemList[i].Id;
                    _currentIndex = i;
                    if (BtnClick != null)
                        BtnClick(_itemList[i].Id);
                    InvalidateRegion(this);
                    return;
                }
            }
        }

        /// <summary>
        /// Changes only the highlighted index: it does not touch CurrentId and raises no events.
        /// </summary>
        public void SetCurrentIndex(int index)
        {
            _currentIndex = index;
            InvalidateRegion(this);
        }

        public override void Dispose()
        {
            // Event handlers are detached before the base and the list are torn down.
            SelectChanged = null;
            BtnClick = null;
            ShowErrorInfo = null;
            base.Dispose();
            if (_itemList != null)
            {
                _itemList.Clear();
                _itemList.TrimExcess();
                _itemList = null;
            }
            if (toopTip != null)
            {
                toopTip.Dispose();
                toopTip = null;
            }
        }
    }
}
