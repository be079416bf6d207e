/*
 * Draws a vertical list of fixed-height caption rows, marks the selected one and reports selection
 * changes by Id. SetCaption replaces or extends the item list, and LayoutItems gives each row a
 * rectangle stacked down from the control's Top. DrawBackground paints from those rectangles and
 * OnMouseDown hit-tests against them. The selection is kept as both an index and an Id: CurrentId
 * updates both and raises SelectChanged, while the two SetIndexOnly overloads update them without
 * raising it. Painting compares Ids, not indexes, to decide which row is highlighted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.Global;

namespace CalveTor.UI.CommonChart
{
    /// <summary>
    /// 导航栏
    /// </summary>
    public class VBtnNavigation : ChartBase
    {
        /// <summary>
        /// 每一行的高度
        /// </summary>
        private int _heightItem;
        /// <summary>
        /// 选择Item位置事件
        /// </summary>
        /// <param name="currentId"></param>
        public delegate void SelectChangedHanle(string currentId);
        /// <summary>
        /// 选择位置变化事件
        /// </summary>
        public event SelectChangedHanle SelectChanged;
        /// <summary>
        /// 标题集合
        /// </summary>
        private List<NavigationItem> _itemList;
        /// <summary>
        /// 当前索引
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// 当前ID
        /// </summary>
        private string _currentId;

        /// <summary>
        /// 鼠标经过当前Item索引，该索引与_currentIndex不会相同
        /// </summary>
        private int _mouseMoveIndex;

        /// <summary>
        /// 构造函数
        /// </summary>
        public VBtnNavigation()
        {
            // Starts empty, so layout, painting and hit tests loop zero times until SetCaption
            // supplies rows.
            _itemList = new List<NavigationItem>(0);
            _currentId = string.Empty;
            // Every row is 50 pixels tall. LayoutItems multiplies this by the row index, so it
            // must be set before any layout runs.
            _heightItem = 50;
            _currentIndex = 0;
            // -1 means no row is under the pointer. OnMouseMove and OnMouseLeave reset it to this
            // value.
            _mouseMoveIndex = -1;
            // The brushes and pens come from the shared BrushManager and PenManager. Dispose only
            // drops these references.
            BackSolidBrush = BrushManager.Brush_80_80_80;
            SelectedSolidBrush = BrushManager.Brush_233_71_9;
            BorderPen = PenManager.Pen_51_51_51;
            BorderPen1 = PenManager.Pen_110_110_110;
        }


        /// <summary>
        /// 设置标题
        /// </summary>
        /// <param name="item">标题集合</param>
        /// <param name="isRest">是否重新设置，如果是，将清空数据，功能相当于sql中的replace，反之为fill</param>
        public void SetCaption(List<NavigationItem> item, bool isRest)
        {
            // With isRest the caller's list object becomes the control's own list and stays shared
            // with the caller. Passing null leaves the list null, which LayoutItems and
            // DrawBackground check for.
            if (isRest)
            {
                // Clear runs on the old list before it is swapped out, unless it is the same list,
                // so any other holder of that old list also sees it emptied.
                if (!ReferenceEquals(_itemList, item))
                    _itemList.Clear();
                _itemList = item;
            }
            else
            {
                // Row rectangles are laid out below and again on every resize.
                _itemList.AddRange(item);
            }
            LayoutItems();
        }
        /// <summary>
        /// 背景Brush
        /// </summary>
        public SolidBrush BackSolidBrush { get; set; }
        /// <summary>
        /// 边线
        /// </summary>
        public Pen BorderPen { get; set; }

        /// <summary>
        /// 边线1
        /// </summary>
        public Pen BorderPen1 { get; set; }
        /// <summary>
        /// 选择菜单的背景色
        /// </summary>
        public SolidBrush SelectedSolidBrush { get; set; }
        /// <summary>
        /// 窗体大小变化时触发
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Width feeds every row rectangle, so the rows are laid out again after each resize.
            LayoutItems();
        }

        /// <summary>
        /// 计算每一行的区域
        /// </summary>
        private void LayoutItems()
        {
            if (_itemList != null)
            {
                // NavigationItem is a class and ClientRectangle is a public field, so indexing
                // yields the item reference and the Rectangle struct is changed in place. Example:
                // with Top 100, row 2 gets Y = 100 + 2 * 50 = 200, Height 50 and the control's
                // Width.
                for (byte i = 0; i < _itemList.Count; i++)
                {
                    _itemList[i].ClientRectangle.X = Left;
                    _itemList[i].ClientRectangle.Y = Top + i * _heightItem;
                    _itemList[i].ClientRectangle.Width = Width;
                    _itemList[i].ClientRectangle.Height = _heightItem;
                }
            }
        }
        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // The whole control is filled first, so any space below the last row shows the
            // background colour.
            graphics.FillRectangle(BackSolidBrush, ClientRectangle);
            if (_itemList == null) return;
            for (int i = 0; i < _itemList.Count; i++)
            {
                Rectangle r = _itemList[i].ClientRectangle;
                //画选中色块
                if (_currentId == _itemList[i].Id)
                {
                    // The selection marker is a 6-pixel bar at the left edge. It starts 2 pixels
                    // below the row top, clear of the separator drawn at Top + 1. The test
                    // compares Ids, so every row sharing the selected Id is marked. Items keep
                    // their default empty Id until set, and such rows match the initial empty
                    // _currentId.
                    Rectangle rect = new Rectangle(Left, r.Top + 2, 6, r.Height - 2);
                    graphics.FillRectangle(SelectedSolidBrush, rect);
                }


                // The first row gets no top separator. Every other row gets a light line one pixel
                // below its top, directly under the dark line of the row above.
                if (i > 0)
                    graphics.DrawLine(BorderPen1, r.Left, r.Top + 1, r.Right - 1, r.Top + 1);
                //绘制显示文字
                graphics.DrawString(_itemList[i].Caption, _currentId == _itemList[i].Id ? FontManager.CurrentFont.FontMicFont10B : FontManager.CurrentFont.FontMicFont10, BrushManager.Brush_255_255_255, _itemList[i].ClientRectangle, StringFormatManager.StringFormat_VCenter_HCenter);
                graphics.DrawLine(BorderPen, r.Left, r.Bottom, r.Right - 1, r.Bottom);
                // Only the last row gets an extra light line under its dark bottom border, which
                // closes the list.
                if (i == _itemList.Count - 1)
                {
                    graphics.DrawLine(BorderPen1, r.Left, r.Bottom + 1, r.Right - 1, r.Bottom + 1);
                }
            }
        }
        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Rows are tested in list order and the loop stops at the first hit. A press outside
            // every row changes nothing. Clicking the already selected row leaves CurrentId
            // unchanged, so SelectChanged is not raised, but the control is still repainted.
            base.OnMouseDown(sender, e);
            if (_itemList != null)
            {
                for (byte i = 0; i < _itemList.Count; i++)
                {
                    if (_itemList[i].ClientRectangle.Contains(e.Location))
                    {
                        CurrentId = _itemList[i].Id;
                        InvalidateRegion(this);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // The hover index is rebuilt from scratch on every move. The row at _currentIndex is
            // never recorded as hovered.
            _mouseMoveIndex = -1;
            if (_itemList != null)
            {
                for (int i = 0; i < _itemList.Count; i++)
                {
                    if (_itemList[i].ClientRectangle.Contains(e.Location))
                    {
                        if (i != _currentIndex)
                            _mouseMoveIndex = i;
                        break;
                    }
                }
                // Repaints on each mouse move while the list exists, even when the hover index did
                // not change.
                InvalidateRegion(this);
            }
        }
        /// <summary>
        /// 鼠标离开事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            // Exceptions here are written to the log rather than thrown out of the leave handler.
            try
            {
                base.OnMouseLeave(e);
                _mouseMoveIndex = -1;
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("VBtnNavigation-OnMouseLeave " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 释放空间
        /// </summary>
        public override void Dispose()
        {
            // Only references are dropped; the shared brushes and pens are not disposed. Clearing
            // SelectChanged detaches every subscriber.
            base.Dispose();
            _itemList = null;
            BackSolidBrush = null;
            SelectedSolidBrush = null;
            BorderPen = null;
            BorderPen1 = null;
            SelectChanged = null;
            this.ParentControl = null;
        }

        /// <summary>
        /// 获取或设置当前选中的标题信息
        /// </summary>
        public string CurrentId
        {
            get { return _currentId; }
            set
            {
                // Assigning the current Id, or an Id that no row has, is ignored: no field changes
                // and no event is raised. Both fields are updated before SelectChanged fires, so
                // handlers read the new selection.
                if (_currentId != value)
                {
                    for (int i = 0; i < _itemList.Count; i++)
                    {
                        if (_itemList[i].Id == value)
                        {
                            _currentIndex = i;
                            _currentId = value;
                            if (SelectChanged != null)
                                SelectChanged(_currentId);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置IDIndex，不触发事件
        /// </summary>
        /// <param name="index"></param>
        public void SetIndexOnly(int index)
        {
            // Negative indexes are ignored. An index past the end still sets _currentIndex but
            // keeps the old _currentId, so the highlight, which is drawn by Id, stays where it
            // was.
            if (index < 0) return;
            _currentIndex = index;
            if (_itemList != null && index < _itemList.Count)
            {
                _currentId = _itemList[index].Id;
            }
        }

        /// <summary>
        /// 设置IDIndex，不触发事件
        /// </summary>
        /// <param name="id"></param>
        public void SetIndexOnly(string id)
        {
            // The first row with a matching Id wins. An unknown Id leaves both fields unchanged,
            // and no event is raised in either case.
            for (int i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].Id == id)
                {
                    _currentIndex = i;
                    _currentId = id;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 导航条Item
    /// </summary>
    public class NavigationItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public NavigationItem()
        {
            // Empty defaults let Id comparisons and DrawString work on a freshly built item. Its
            // rectangle stays empty until LayoutItems runs.
            Id = string.Empty;
            Caption = string.Empty;
            ClientRectangle = new Rectangle(0, 0, 0, 0);
        }
        /// <summary>
        /// 唯一标识
        /// </summary>
        public string Id;
        /// <summary>
        /// 标题
        /// </summary>
        public string Caption;
        /// <summary>
        /// 客户区信息
        /// </summary>
        public Rectangle ClientRectangle;
    }
}
