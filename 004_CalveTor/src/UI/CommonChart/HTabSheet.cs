/*
 * Draws and runs a horizontal strip of sheet tabs: left and right scroll arrows, the sheet tabs,
 * an add button and a right-aligned caption showing record counts. Everything lives in one list
 * with a fixed layout: index 0 is the left arrow, 1 is the right arrow, 2 through Count-3 are
 * sheets, Count-2 is the add button and Count-1 is the caption. Only the sheets from _firtstIndex
 * to _lastIndex are visible. Mouse handlers, the context menu and the add routines change the list
 * and these indices. After each change, SetVisibleIndex or AddAfterSetVisibleIndex recomputes the
 * visible range, then LayOut assigns rectangles and InvalidateRegion repaints. Hosts follow
 * changes through the SelectChanged and DeleteChanged events, and a shared outer mouse-down hook
 * commits inline renames.
 */
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.CommonChart
{
    /// <summary>
    /// A tab bar built on HTab. In Common style each sheet can be renamed, closed and added. In
    /// Macro style there are two fixed sheets, the arrows have zero width and there is no add
    /// button or close icon.
    /// </summary>
    internal class HTabSheet : HTab
    {
        /// <summary>
        /// Raised with the new current sheet id whenever the selection moves by click, arrow
        /// scroll, add or close.
        /// </summary>
        public event SelectChangedHandle SelectChanged;
        public delegate void DeleItems(List<string> list);
        /// <summary>
        /// Receives the ids of the sheets being closed. For a single close it fires before the item
        /// leaves the list; for close-others and close-all it fires after they are removed.
        /// </summary>
        public event DeleItems DeleteChanged;
        public delegate void AddSheetUpdateHScrollBarHandler();
        public event AddSheetUpdateHScrollBarHandler AddSheetUpdateHScrollBar;
        public delegate void SheetMouseUpHandler(Point location);
        public event SheetMouseUpHandler SheetMouseUp;
        public delegate void GuideMouseDownHandler(Point location);
        public event GuideMouseDownHandler GuideMouseDown;
        public delegate bool BeforeSlelectedChangedHandler();
        /// <summary>
        /// Asked before a click on another sheet changes the selection; returning false cancels
        /// that click. Arrow scrolling and menu actions do not consult it.
        /// </summary>
        public event BeforeSlelectedChangedHandler BeforeSlelectedChanged;

        public enum SheetStyleType
        {
            Common, Macro
        }
        /// <summary>
        /// Set when the mouse goes down on the rightmost 20 px of the hovered sheet, where the
        /// close icon is drawn. OnMouseUp consumes it by running the close-current-sheet menu
        /// action.
        /// </summary>
        private bool _isDeleteCurrentSheet = false;
        #region 私有字段
        private int _indexNo;          //Sheet索引从1开始
        private bool _isLeftArrowMouseDown;//左箭头是否按下
        private bool _isRightArrowMouseDown;//右箭头是否按下
        private bool _isAddMouseDown;   //添加按钮是否按下
        /// <summary>
        /// Sheets start after the two arrow items, so every sheet loop begins here.
        /// </summary>
        private const int FirstSheetIndex = 2;   //第一个Sheet的索引
        private int _sumNo;                 //总的记录数
        private int _checkedNo;             //选中的记录数
        private int _delNo;                 //剔除的记录数
        private const string _sheetName = "Sheet1";
        /// <summary>
        /// Replaced in the constructor by the measured width of a sample count string, so the
        /// caption slot fits counts up to four digits.
        /// </summary>
        private int _captionWidth = 200;
        private DropContextMenu _rightMenu;//右键菜单
        private TextBox _txtBox;//TextBox控件
        private HtabItem _lefttabItem;
        private HtabItem _righttabItem;
        private HtabItem _addtabItem;
        private BrowserType _browserType;
        private readonly string _strInfo = "共计{0}条，筛选{1}条，剔除{2}条";
        private int _arrowWidth;//箭头Item宽
        private int _addWidth;//添加图片Item宽
        /// <summary>
        /// _firtstIndex and _lastIndex form an inclusive range of visible sheet indices. Drawing,
        /// layout and hit tests iterate only this range.
        /// </summary>
        private int _firtstIndex;//第一个可见的索引
        private int _lastIndex;//最后一个可见的索引
        /// <summary>
        /// Set by OnSizeChanged so the next UpdateSetVisibleIndex call skips one Refresh, since the
        /// resize already recomputed visibility.
        /// </summary>
        private bool _isOnsize;//是否调整Item长度
        private MessageBoxEx _msgBox = null;
        private SheetStyleType _sheetStyle;
        #endregion
        /// <summary>
        /// Builds the initial list in its fixed order: arrows, then one sheet ("1"/Sheet1, or data
        /// plus macroshape in Macro style), then add, then caption. Only after that does it select
        /// index 2 and make it the sole visible sheet. The rename TextBox is added to pControl, so
        /// pControl must be non-null.
        /// </summary>
        public HTabSheet(List<HtabItem> itemList, Control pControl, BrowserType bType=BrowserType.STOCK,SheetStyleType styleType=SheetStyleType.Common)
            : base(itemList)
        {
            _browserType = bType;
            ParentControl = pControl;
            _sheetStyle = styleType;
            // The financial-compare browser types use a two-placeholder format string; every other
            // type uses three. DrawCaption chooses its Format arguments by the same test.
            if (_browserType == BrowserType.FinancialCompare || _browserType==BrowserType.BrokerFinancialCompare)
                _strInfo = "共添加{0}个指标，{1}个股票";
            var strInfo = _browserType == BrowserType.FinancialCompare || _browserType == BrowserType.BrokerFinancialCompare
                ? string.Format(_strInfo, 1230, 1230)
                : string.Format(_strInfo, 1230, 1230, 1230);
            // Measures the sample string with 1230 in each slot and adds 8 px of padding. That
            // width sets the fixed caption slot used by LayOut and GetLeftWidth.
            _captionWidth = (int)FontManager.CurrentFont.MeasureString(strInfo, FontHelper.GetCurrentFont(false, true, false)).Width + 8;
            _indexNo = 1;
            IsShowCount = true;
            _txtBox = new TextBox();
            _txtBox.BorderStyle = BorderStyle.None;
            _txtBox.Visible = false;
            _txtBox.Height = 15;
            _txtBox.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            _txtBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ParentControl.Controls.Add(_txtBox);
            _rightMenu = new DropContextMenu();
            if (_itemList == null) _itemList = new List<HtabItem>();
            _itemWidth = 80;
            _arrowWidth = 20;
            _addWidth = 30;
            //左可视按钮
            _lefttabItem = new HtabItem { Id = "left", ClientWidth = _arrowWidth };
            _itemList.Add(_lefttabItem);
            //右可视按钮
            _righttabItem = new HtabItem { Id = "right", ClientWidth = _arrowWidth };
            _itemList.Add(_righttabItem);
            var currentItem = new HtabItem { Id = "1", Caption = _sheetName };//默认加一新Sheet
            _itemList.Add(currentItem);
            if (_sheetStyle == SheetStyleType.Macro)
            {
                currentItem.Id = "data";
                currentItem.Caption = "数据";
                HtabItem item = new HtabItem { Id = "macroshape", Caption = "图形" };
                _itemList.Add(item);
            }
            _currentId = currentItem.Id; //先选中第一个Sheet
            _currentIndex = FirstSheetIndex;
            //添加按钮
            _addtabItem = new HtabItem { Id = "add", ClientWidth = _addWidth };
            _itemList.Add(_addtabItem);
            //总合理
            var captionItem = new HtabItem {Id = "caption", ClientWidth = _captionWidth};
            _itemList.Add(captionItem);
            //设置图片
            _lefttabItem.Icon = ImageIconManager.Tab_Left_Image;
            _righttabItem.Icon = ImageIconManager.Tab_Right_Image;
            _addtabItem.Icon = ImageIconManager.Tab_Add_Image;
            _firtstIndex = FirstSheetIndex;
            _lastIndex = FirstSheetIndex; //初始化为第一个Sheet可显示
            IniAll();
            // Hooks the shared outer mouse-down so a click outside the rename box commits or
            // cancels the edit. Dispose removes this hook again.
            CtrlCommon.OuterMouseDown += CtrlCommon_OuterMouseDown;
        }
        //Sheet重命名触发
        private void CtrlCommon_OuterMouseDown(MouseEventArgs e)
        {
            if (!_txtBox.Visible) return;
            if (_msgBox != null && _msgBox.ClientRectangle.Contains(e.Location)) return;
            if (!_txtBox.ClientRectangle.Contains(e.Location)) //闪烁
            {
                var caption = _txtBox.Text.Trim();
                if (!string.IsNullOrEmpty(caption))
                {
                    if (CalveTor.Data.DataCore.DataCore.CreateInstance().IsCheckSensitiveStr(caption))
                    {
                        _msgBox = new MessageBoxEx("暂不支持使用该名称，请修改！", ButtonControlExChart.ButtonType.OK);
                        _msgBox.ShowDialog();
                        // The warning box is cleared after its modal dialog returns, so the check
                        // on the line above only guards clicks made while it is open.
                        _msgBox = null;
                        _txtBox.Text = _itemList[_currentIndex].Caption;
                        _txtBox.Focus();
                        _txtBox.SelectionStart = _txtBox.Text.Length;
                        return;
                    }
                    if (Global.PathUtility.IsContainsSpecChar(caption))
                    {
                        // Strips the characters rejected by PathUtility and returns without hiding
                        // the box, so the user sees the cleaned text and can confirm with another
                        // outside click.
                        _txtBox.Text = caption.Replace(">", "").Replace(">=", "").Replace("<", "").Replace("<=", "").Replace(@"\", "").Replace("*", "")
                            .Replace("?", "").Replace("|", "").Replace("/", "").Replace(":", "");
                        _txtBox.Focus();
                        return;
                    }
                    _itemList[_currentIndex].Caption = caption; 
                    LayOut();
                    InvalidateRegion(this);
                }
            }
            _txtBox.Visible = false;
        }

        #region 初始化
        //初始化全部
        private void IniAll()
        {
            IniRightMenu();
            _lefttabItem.DisabledImage = ImageIconManager.Tab_Left_Grey_Image;
            _lefttabItem.Back_Moving_Image = ImageIconManager.Tab_Left_Moving_Image;
            _lefttabItem.Back_Down_Image = ImageIconManager.Tab_Left_Click_Image;
            _righttabItem.DisabledImage = ImageIconManager.Tab_Right_Grey_Image;
            _righttabItem.Back_Moving_Image = ImageIconManager.Tab_Right_Moving_Image;
            _righttabItem.Back_Down_Image = ImageIconManager.Tab_Right_Click_Image;
            _addtabItem.Back_Moving_Image = ImageIconManager.Tab_Add_Moving_Image;
            _addtabItem.Back_Down_Image = ImageIconManager.Tab_Add_Click_Image;
        }
        //初始化右键菜单
        private void IniRightMenu()
        {
            var itemlist = new List<Item>();
            var item = new Item {ItemText = "重命名", Name = "rename", Item_Type = Item.ItemType.Text};
            itemlist.Add(item);
            item = new Item {ItemText = "关闭标签页", Name = "closethis", Item_Type = Item.ItemType.Text};
            itemlist.Add(item);
            item = new Item {ItemText = "关闭其他标签", Name = "closeothers", Item_Type = Item.ItemType.Text};
            itemlist.Add(item);
            item = new Item {ItemText = "关闭全部标签", Name = "closeall", Item_Type = Item.ItemType.Text};
            itemlist.Add(item);
            _rightMenu.IsDrawTopLine = true;
            _rightMenu.IconBackground = BrushManager.Brush_222_222_222;
            _rightMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            // Menu height is item count times the first item's height plus 3 px, so all four
            // entries fit. The item order matters: OnMouseUp uses ItemList[1] as the
            // close-this-sheet action.
            var height = itemlist.Count*itemlist[0].ItemHeight + 3;
            var width= DPIHelper.Instance.GetDPIValue(110);
            _rightMenu.Size = new Size(width, height);
            _rightMenu.ItemList = itemlist;
            _rightMenu.SelectedItemChanged += rightMenu_SelectedItemChanged;
        }

        /// <summary>
        /// Runs a context menu action on the current sheet, then raises SelectChanged if the
        /// current id differs from before and relays out. oldId is read only when _currentIndex is
        /// inside the list, so a stale index cannot throw.
        /// </summary>
        private void rightMenu_SelectedItemChanged(Item item)
        {
            var oldIndex = _currentIndex;
            var oldId = "";
            if(_currentIndex <= _itemList.Count-2 && _itemList.Count>=4) oldId = _itemList[_currentIndex].Id;
            switch (item.Name)
            {
                case "rename": //重命名
                    ReName();
                    break;
                case "closethis":
                    // Closes only a real sheet: the index must be at least 2 and at most Count-2,
                    // with at least four items in the list.
                    if (_currentIndex >= 2 && _currentIndex<= _itemList.Count-2 && _itemList.Count>=4) //删除当前sheet
                    {
                        var currentItem= _itemList[_currentIndex];
                        var list = new List<string> { currentItem.Id };
                        if (DeleteChanged != null) DeleteChanged(list);
                        _itemList.Remove(currentItem);
                        // More than four items left means at least one sheet remains. Then the
                        // selection moves one step left, unless it is already the first sheet, and
                        // the visible range is refilled. Otherwise the empty bar gets a fresh
                        // Sheet1.
                        if (_itemList.Count > 4)
                        {
                            if (_currentIndex > FirstSheetIndex) _currentIndex--;
                            int leftWidth = GetLeftWidth();
                            int startWidth = 0;
                            // Extends _lastIndex rightwards from the first visible sheet while the
                            // running width fits leftWidth. If space is left over, the next loop
                            // pulls earlier sheets back into view.
                            for (var i = _firtstIndex; i < _itemList.Count - 2; i++)
                            {
                                var tmpItem = _itemList[i];
                                startWidth += tmpItem.ClientRectangle.Width;
                                if (startWidth > leftWidth) //无法将当前的Item 显示出来
                                {
                                    break;
                                }
                                _lastIndex = i;
                            }
                            if (startWidth < leftWidth)
                            {
                                for (var i = _firtstIndex - 1; i >= FirstSheetIndex; i--)
                                {
                                    var tmpItem = _itemList[i];
                                    startWidth += tmpItem.ClientRectangle.Width;
                                    if (startWidth > leftWidth) //无法将当前的Item 显示出来
                                    {
                                        break;
                                    }
                                    _firtstIndex = i;
                                }
                            }
                        }
                        else //至少显示一个
                        {
                            AddSheet(_sheetName);
                            _currentIndex = FirstSheetIndex;
                            _firtstIndex = FirstSheetIndex;
                            _lastIndex = FirstSheetIndex;
                        }
                    }
                    else return;

                    break;
                case "closeothers": //关闭其他
                    var tmplist = new List<string>();
                    // Removes every sheet except the one whose id matches _currentId. The i--
                    // after RemoveAt keeps the loop on the item that shifted into slot i.
                    // Afterwards the kept sheet is the only sheet, at index 2.
                    for (var i = FirstSheetIndex; i < _itemList.Count - 2; i++)
                    {
                        if (_itemList[i].Id == _currentId) continue;
                        tmplist.Add(_itemList[i].Id);
                        _itemList.RemoveAt(i);
                        i--;
                    }
                    if (DeleteChanged != null && tmplist.Count > 0) DeleteChanged(tmplist);
                    _currentIndex = FirstSheetIndex;
                    _firtstIndex = FirstSheetIndex;
                    _lastIndex = FirstSheetIndex;
                    break;
                case "closeall": //关闭全部
                    var tmplist1 = new List<string>();//所有Item
                    // Empties every sheet slot. Then it adds a new Sheet1, so the bar never stays
                    // without a sheet.
                    for (var i = FirstSheetIndex; i < _itemList.Count - 2; i++)
                    {
                        tmplist1.Add(_itemList[i].Id);
                        _itemList.RemoveAt(i);
                        i--;
                    }
                    if (DeleteChanged != null && tmplist1.Count > 0) DeleteChanged(tmplist1);
                    AddSheet(_sheetName);
                    _currentIndex = FirstSheetIndex;
                    _firtstIndex = FirstSheetIndex;
                    _lastIndex = FirstSheetIndex;
                    break;
            }
            var currentId = "";
            if (_currentIndex <= _itemList.Count - 2 && _itemList.Count >= 4) currentId = _itemList[_currentIndex].Id;
            // Uses the same index guard as oldId. A rename leaves the id unchanged and raises no
            // event.
            if (currentId != oldId) //触发Sheet切换
            {
                _currentId = _itemList[_currentIndex].Id;
                if (SelectChanged != null) SelectChanged(_currentId);
            }
            LayOut();
            InvalidateRegion(this);
        }
        #endregion

        #region  公有属性
        public bool isMoving { get; set; }
        //是否显示统计数据
        public bool IsShowCount { get; set; }

        /// <summary>
        /// Changing the style only repaints. Arrow widths and sheet rectangles keep their old
        /// values until the next LayOut.
        /// </summary>
        public SheetStyleType SheetStyle
        {
            get { return _sheetStyle; }
            set
            {
                _sheetStyle = value;
                InvalidateRegion(this); //刷新
            }
        }

        //当前ID
        public string SheetCurrentId
        {
            get
            {
                return _currentId;
            }
            set
            {
                if (_currentId == value) return;
                var itemCount = _itemList.Count;
                // The value "add" selects the last sheet, which sits just before the add button:
                // _currentIndex and the id both come from Count-3.
                if (value == "add")
                {
                    _currentIndex = itemCount - 3;
                    _currentId = _itemList[itemCount - 3].Id;
                    if (SelectChanged != null) SelectChanged(_currentId);
                    return;
                }
                // Only sheets in the visible range are searched. An id that exists but is scrolled
                // out of view, or does not exist, leaves the selection unchanged and raises
                // nothing.
                for (var i = _firtstIndex; i <= _lastIndex; i++)
                {
                    if (_itemList[i].Id != value) continue;
                    _currentIndex = i;
                    _currentId = value;
                    if (SelectChanged != null) SelectChanged(_currentId);
                    break;
                }
            }
        }
        #endregion

        #region 公开函数
        //更新筛选后的记录数
        public void CheckedState(int sumCount, int filterCount, int unCheckedCount)
        {
            // Repaints only when at least one of the three counts has changed.
            var isModify = (_sumNo != sumCount || _checkedNo != filterCount) || (_delNo != unCheckedCount);
            if (!isModify) return;
            _sumNo = sumCount;
            _checkedNo = filterCount;
            _delNo = unCheckedCount;
            InvalidateRegion(this);
        }

        //重新计算Item的可见性索引值
        public void Refresh()
        {
            SetVisibleIndex();
            LayOut();
            InvalidateRegion(this);
        }

        //ReSize后更新Item可见性索引值
        public void UpdateSetVisibleIndex()
        {
            if (_isOnsize)
            {
                _isOnsize = false;
            }
            else
                Refresh();
        }

        public void SetCaption(int index, string caption)
        {
            try
            {
                // Accepts any list index, including arrow, add and caption items. Out-of-range
                // indices are ignored, and exceptions are swallowed.
                if (_itemList == null || _itemList.Count == 0 || index > _itemList.Count - 1 || index < 0) return;
                _itemList[index].Caption = caption;
                InvalidateRegion(this);
            }
            catch { /*ignored*/ }
        }
        #endregion

        #region 绘图函数
        //绘制All背景
        public override void DrawBackground(Graphics graphics)
        {
            // The grey background is filled before the null check, so an empty control still
            // paints. Errors while drawing the tabs are logged, not thrown, so one bad frame does
            // not break the host's paint.
            graphics.FillRectangle(BrushManager.Brush_194_194_194, ClientRectangle);
            if (_itemList == null) return;
            try
            {
                Draw(graphics);
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("绘制sheet:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        //绘制只有Sheet部份的底图
        private void Draw(Graphics graphics)
        {
            //左右上边线
            graphics.DrawLine(PenManager.Pen_153_153_153, Left, Top, Right, Top);
            graphics.DrawLine(PenManager.Pen_153_153_153, Right, Top, Right, Top + Height-1);
            //上阴影线
            graphics.DrawLine(PenManager.Pen_221_221_221, Left, Top + 1, Right, Top + 1);
            // In Macro style the left border is left out.
            if(_sheetStyle != SheetStyleType.Macro) graphics.DrawLine(PenManager.Pen_153_153_153, Left, Top, Left, Top + Height);
            //下边线
            graphics.DrawLine(PenManager.Pen_103_103_103, Left, Top + Height, Right, Top + Height);
            // 绘制左右箭头
            var width = DrawArrow(graphics, 0);
            width = DrawArrow(graphics, 1);
            var count = _itemList.Count;
            //左开始绘制Sheet
            for (var i = _firtstIndex; i <= _lastIndex; i++)
            {
                DrawSheet(graphics, i);
            }
            //绘制添加按钮
            if(_sheetStyle != SheetStyleType.Macro) DrawAddItem(graphics);
            //绘制统计数据
            DrawCaption(graphics);
        }

        //绘制Sheet Item
        private void DrawSheet(Graphics graphics, int index)
        {
            var item = _itemList[index];
            var rect = item.ClientRectangle;
            // In Common style the text area is 20 px narrower than the tab, leaving room for the
            // close icon drawn at its right end.
            var rectText = new Rectangle(rect.Left,
                ( item.ClientRectangle.Top + 2),
                _sheetStyle == SheetStyleType.Macro ? item.ClientRectangle.Width : item.ClientRectangle.Width - 20,
                item.ClientRectangle.Height);
            var isCurrent = false;
            if (_currentIndex == index) //当前SheetItem
            {
                isCurrent = true;
                graphics.FillRectangle(BrushManager.Brush_245_245_245, rect);
                //对mouseMove进行重新赋值，不及时刷新，在移动鼠标时会存留，不消失                
                if (_mouseMoveIndex == index && _sheetStyle != SheetStyleType.Macro)
                {
                    var img = ImageIconManager.Tab_Close_Image;
                    var imgRect = new Rectangle(rectText.Right, rect.Top + (rect.Height - img.Height) / 2 + 1, img.Width, img.Height);
                    graphics.DrawImage(_isDeleteCurrentSheet ? ImageIconManager.Tab_Close_Click_Image : img, imgRect);
                }
                // In Macro style the first sheet, index 2, draws no separator lines.
                if (_sheetStyle == SheetStyleType.Macro && index == 2)
                {
                    
                }
                else
                {
                    //绘制左右边线
                    graphics.DrawLine(PenManager.Pen_153_153_153, rect.Left, Top, rect.Left, Top + Height);//_itemList左分割线                  
                    graphics.DrawLine(PenManager.Pen_153_153_153, rect.Right, Top, rect.Right, Top + Height);
                }
            }
            else //非当前Sheet
            {
                // The sheet just right of the current one skips its left separator, because the
                // current sheet's right border already covers that edge.
                if (index != _currentIndex + 1)
                {
                    if (_sheetStyle == SheetStyleType.Macro && index == 2)
                    {
                        
                    }
                    else
                    {
                        graphics.DrawLine(PenManager.Pen_153_153_153, rect.Left, Top + 4, rect.Left, Top + 20);//_itemList左分割线                  
                        graphics.DrawLine(PenManager.Pen_221_221_221, rect.Left + 1, Top + 4, rect.Left + 1, Top + 20);
                    }
                }
            }
            //绘制Sheet文字
            graphics.DrawString(item.Caption, FontHelper.GetCurrentFont(isCurrent, true, false)
                , isCurrent ? BrushManager.Brush_56_56_56 : BrushManager.Brush_72_72_72, rectText,
            StringFormatManager.StringFormat_VCenter_HCenter);
        }

        //绘制添加按钮
        private void DrawAddItem(Graphics graphics)
        {
            var index = _itemList.Count - 2;
            var item = _itemList[index];
            var rect = item.ClientRectangle;
            // The separator before the add button is left out when the last sheet is current,
            // because that sheet draws its own right border there.
            if (_currentIndex != _itemList.Count - 3)
            {
                graphics.DrawLine(PenManager.Pen_153_153_153, rect.Left + 1, Top + 4, rect.Left + 1, Top + 20);
                graphics.DrawLine(PenManager.Pen_221_221_221, rect.Left + 2, Top + 4, rect.Left + 2, Top + 20);
            }
            var image = _mouseMoveIndex == index ? item.Back_Moving_Image : item.Icon;
            // The pressed image takes priority over the hover image.
            if (_isAddMouseDown) image = item.Back_Down_Image;
            if (image == null) return;
            var imgRect = new Rectangle(rect.Left + 2 + (rect.Width - 2 - image.Width) / 2, rect.Top + (rect.Height - image.Height) / 2, image.Width, image.Height);
            graphics.DrawImage(image, imgRect);
        }

        //绘制统计数据
        private void DrawCaption(Graphics graphics)
        {
            if (!IsShowCount) return;
            // Text is right-aligned in the caption item's rectangle, and its argument count
            // matches the format string chosen in the constructor.
            var rect=_itemList[_itemList.Count -1].ClientRectangle;
            var strCaption = _browserType == BrowserType.FinancialCompare || _browserType == BrowserType.BrokerFinancialCompare
                ? string.Format(_strInfo, _sumNo, _checkedNo)
                : string.Format(_strInfo, _sumNo, _checkedNo, _delNo);
            graphics.DrawString(strCaption, FontHelper.GetCurrentFont(false, true, false),
                BrushManager.Brush_56_56_56, rect, StringFormatManager.StringFormat_VCenter_HRight);
        }

        //绘制箭头
        private int DrawArrow(Graphics graphics, int index)
        {
            var item = _itemList[index];
            var rect = item.ClientRectangle;
            if (_sheetStyle == SheetStyleType.Macro) return rect.Right;
            var imgRect = new Rectangle(rect.Left, rect.Top + (rect.Height - item.Icon.Height) / 2, item.Icon.Width, item.Icon.Height);
            var image = _mouseMoveIndex == index ? item.Back_Moving_Image : item.Icon;
            if (index == 0)
            {
                // The left arrow is enabled only when sheets are hidden to the left, that is, when
                // the first visible index is past 2.
                if (_firtstIndex > FirstSheetIndex)
                {
                    if (_isLeftArrowMouseDown) image = item.Back_Down_Image;
                }
                else
                {
                    image = item.DisabledImage;
                }
            }
            else
            {
                // The right arrow is enabled only when the last visible sheet is before Count-3,
                // the last sheet.
                if (_lastIndex < _itemList.Count - 3)
                {
                    if (_isRightArrowMouseDown) image = item.Back_Down_Image;
                }
                else
                {
                    image = item.DisabledImage;
                }
            }
            if (image != null) graphics.DrawImage(image, imgRect);
            return rect.Right;
        }
        #endregion

        #region 触发函数
        /// <summary>
        /// 双击sheet 重命名
        /// </summary>
        public override void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // When IsHasMengCeng is true, the double click is ignored.
            if (IsHasMengCeng)
                return;
            base.OnMouseDoubleClick(sender, e);
            // Only a double click inside the current sheet's rectangle starts a rename, and never
            // in Macro style.
            if (_currentIndex < 0 || _sheetStyle == SheetStyleType.Macro) return;
            var rect = _itemList[_currentIndex].ClientRectangle;
            if (!rect.Contains(e.Location)) return;
            ReName();
        }

        //重命名操作
        private void ReName()
        {
            if (_currentIndex < 0) return;
            var rect = _itemList[_currentIndex].ClientRectangle;
            _txtBox.Width = rect.Width - 20;
            _txtBox.Visible = true;
            _txtBox.Location = new Point(rect.Left + 3, rect.Top + 2);
            _txtBox.Text = _itemList[_currentIndex].Caption;
            _txtBox.Focus();
            _txtBox.SelectionLength = _txtBox.TextLength;
        }
        /// <summary>
        /// 鼠标按下
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // When IsHasMengCeng is true, the location is forwarded to GuideMouseDown and normal
            // handling is skipped.
            if (IsHasMengCeng)
            {
                if (GuideMouseDown != null)
                    GuideMouseDown(e.Location);
                return;
            }
            if (_txtBox.Visible) _txtBox.Visible = false;
            _isLeftArrowMouseDown = false;
            _isRightArrowMouseDown = false;
            if (e.Button == MouseButtons.Left)
            {
                var itemAdd = _itemList[_itemList.Count - 2];
                // Add button: AddSheet() inserts the sheet and makes it the last visible one.
                // Assigning the returned id to SheetCurrentId then selects it and raises
                // SelectChanged.
                if (itemAdd.ClientRectangle.Contains(e.X, e.Y)&&_sheetStyle != SheetStyleType.Macro)
                {
                    _isAddMouseDown = true;
                    SheetCurrentId = AddSheet();
                    if (AddSheetUpdateHScrollBar != null) AddSheetUpdateHScrollBar();
                    return;
                }
                // Arrow presses only set a flag and repaint the pressed image. The scroll itself
                // happens in OnMouseUp.
                if (_itemList[0].ClientRectangle.Contains(e.Location))
                {
                    _isLeftArrowMouseDown = true;
                    InvalidateRegion(this);
                    return;
                }
                if (_itemList[1].ClientRectangle.Contains(e.Location))
                {
                    _isRightArrowMouseDown = true;
                    InvalidateRegion(this);
                    return;
                }
                for (var i = _firtstIndex; i <= _lastIndex; i++)
                {
                    var item = _itemList[i];
                    if (!item.ClientRectangle.Contains(e.Location))
                        continue;
                    // Clicking a sheet other than the current one first asks
                    // BeforeSlelectedChanged, which may cancel the click. Then it selects through
                    // SheetCurrentId.
                    if (_currentIndex != i)
                    {
                        if (BeforeSlelectedChanged != null)
                        {
                            if (!BeforeSlelectedChanged())
                                return;
                        }
                        SheetCurrentId = item.Id;
                    }
                    if (_mouseMoveIndex == i && _sheetStyle != SheetStyleType.Macro)
                    {
                        // A press in the rightmost 20 px of the hovered sheet arms the close
                        // action that OnMouseUp performs.
                        if (e.X >= item.ClientRectangle.Right - 20)
                        {
                            _isDeleteCurrentSheet = true;
                        }
                    }
                    InvalidateRegion(this);
                    break;
                }
            }
            else
            {
                if (_sheetStyle == SheetStyleType.Macro) return;
                // Any non-left button opens the context menu at the cursor, except in Macro style.
                _rightMenu.Show(ParentControl, e.Location,"");
            }
        }

        /// <summary>
        /// 鼠标SheetItem区域移动
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
                return;
            base.OnMouseMove(sender, e);
            _mouseMoveIndex = -1;
            if (_itemList == null) return;
            for (var i = 0; i < 2; i++)
            {
                if (!_itemList[i].ClientRectangle.Contains(e.Location)) continue;
                _mouseMoveIndex = i;
                if (ParentControl != null) ParentControl.Cursor = Cursors.Hand;
                InvalidateRegion(this);
                return;
            }
            for (var i = _firtstIndex; i <= _lastIndex; i++)
            {
                var rect = _itemList[i].ClientRectangle;
                if (!rect.Contains(e.Location)) continue;
                _mouseMoveIndex = i;
                if (ParentControl != null) ParentControl.Cursor = Cursors.Hand;
                break;
            }
            if (_mouseMoveIndex < 0)
            {
                var item = _itemList[_itemList.Count - 2];
                if (item.ClientRectangle.Contains(e.Location)) _mouseMoveIndex = _itemList.Count - 2;
                if (ParentControl != null) ParentControl.Cursor = Cursors.Hand;
            }
            //显示全文
            if (_mouseMoveIndex > -1)
            {
                if (_itemList[_mouseMoveIndex].ShowTip)
                {
                    toopTip.SetToolTip(ParentControl, _itemList[_mouseMoveIndex].Caption);
                    toopTip.Active = true;
                }
                else
                {
                    toopTip.Active = false;
                }
            }
            InvalidateRegion(this);
        }

        /// <summary>
        /// 左右移动Sheet
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng)
                return;
            base.OnMouseUp(sender, e);
            if (SheetMouseUp != null) SheetMouseUp(e.Location);
            _isAddMouseDown = false;
            var leftWidth = GetLeftWidth();
            var isRefresh = false;
            if (_isLeftArrowMouseDown)//左移动
            {
                _isLeftArrowMouseDown = false;
                if (_firtstIndex <= FirstSheetIndex) return;
                isRefresh = true;
                _firtstIndex--;
                _currentIndex = _firtstIndex;
                //重新调整第一个索引值
                var startWidth = 0;
                // Starting from the new first sheet, adds widths and extends _lastIndex while the
                // sum stays within leftWidth.
                for (var i = _firtstIndex; i < _itemList.Count - 3; i++)
                {
                    var tmpItem = _itemList[i];
                    startWidth += tmpItem.ClientRectangle.Width;
                    if (startWidth > leftWidth) //无法将当前的Item 显示出来
                    {
                        break;
                    }
                    _lastIndex = i;
                }
            }
            if (_isRightArrowMouseDown)//右移动
            {
                _isRightArrowMouseDown = false;
                if (_lastIndex < _itemList.Count - 3)
                {
                    isRefresh = true;
                    _lastIndex++;
                    _currentIndex = _lastIndex;
                    //重新调整第一个索引值
                    var startWidth = 0;
                    // Example: leftWidth 300, five 100 px sheets at indices 2..6, visible range
                    // 2..4. After a right click, _lastIndex becomes 5. Sums of 100, 200 and 300
                    // set the first index to 5, 4 and then 3, and the loop ends before index 2,
                    // giving visible range 3..5.
                    for (var i = _lastIndex; i > FirstSheetIndex; i--)
                    {
                        var tmpItem = _itemList[i];
                        startWidth += tmpItem.ClientRectangle.Width;
                        if (startWidth > leftWidth) //无法将当前的Item 显示出来
                        {
                            break;
                        }
                        _firtstIndex = i;
                    }
                }
            }
            if (isRefresh)
            {
                _currentId = _itemList[_currentIndex].Id;
                LayOut();
                if (SelectChanged != null) SelectChanged(_currentId);
                InvalidateRegion(this);
            }
            else
            {
                // Only when no scroll happened does a press armed on the close icon close the
                // current sheet, by reusing the closethis menu entry (ItemList[1]).
                if(_isDeleteCurrentSheet)
                {
                    _isDeleteCurrentSheet = false;
                    rightMenu_SelectedItemChanged(_rightMenu.ItemList[1]);
                }
            }
        }
        #endregion
        #region 布局/大小改变
        /// <summary>
        /// Recomputes the visible range before the base handler runs and lays out afterwards. It
        /// also marks _isOnsize so the next UpdateSetVisibleIndex call skips a redundant refresh.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            _isOnsize = true;
            SetVisibleIndex();
            base.OnSizeChanged(e);
            LayOut();
            InvalidateRegion(this);
        }

        //布局
        protected void LayOut()
        {
            if (_itemList == null) return;
            var currentLeft = Left;
            //左右箭头
            for (int i = 0; i < FirstSheetIndex; i++)
            {
                var item = _itemList[i];
                item.ClientRectangle = new Rectangle(currentLeft, Top, _sheetStyle == SheetStyleType.Macro ? 0 : _arrowWidth, Height);
                currentLeft += item.ClientRectangle.Width;
            }
            //Sheet
            for (var i = _firtstIndex; i <= _lastIndex; i++)
            {
                var item = _itemList[i];
                var w = GetItemWidth(item);
                item.ClientRectangle = new Rectangle(currentLeft, Top, w, Height);
                currentLeft += item.ClientRectangle.Width; //计算下一个Left值
                var sizef = FontManager.CurrentFont.MeasureString(_itemList[i].Caption, FontHelper.GetCurrentFont(false, true, false));
                // A tab is marked for a tooltip when its caption, measured in the regular font, is
                // wider than the tab minus 21 px.
                item.ShowTip =sizef.Width > item.ClientRectangle.Width - 21;
            }
            //添加按钮
            var itemAdd = _itemList[_itemList.Count - 2];
            itemAdd.ClientRectangle = new Rectangle(currentLeft, Top, _addWidth, Height);
            //统计数据
            var itemCaption = _itemList[_itemList.Count - 1];
            itemCaption.ClientRectangle = new Rectangle(Right - _captionWidth-6, Top, _captionWidth, Height);
        }

        /// <summary>
        /// 得到内容值
        /// </summary>
        private int SetClientWidth(string strContent)
        {
            var strTemp = strContent.Length > 10 ? strContent.Substring(0, 10) : strContent;
            //取得绘制文字的长度 
            var stringWidth = (int)FontHelper.GetChineseMessString(strTemp).Width;
            //两个像素是左右边线的问题
            var w = stringWidth + 28;
            return w < 60 ? 60 : w;
        }

        /// <summary>
        /// 动态获取ClientWidth
        /// </summary>
        private int GetItemWidth(HtabItem item)
        {
            // A positive fixed ClientWidth wins, as for the arrows, add button and caption.
            // Otherwise the width comes from the caption.
            return item.ClientWidth <= 0 ? SetClientWidth(item.Caption) : item.ClientWidth;
        }
        #endregion
        #region 普遍运用函数
        ///得到可显示sheet可用宽度
        private int GetLeftWidth()
        {
            if (Width < 0) return 0;
            return Width - _arrowWidth * 2 - _captionWidth - _addWidth;
        }

        //增加Sheet后，重新设置显示
        private void AddAfterSetVisibleIndex()
        {
            _lastIndex = _itemList.Count - 3;//最后一个为添加按钮
            var leftWidth = GetLeftWidth();
            var startWidth = 0;
            for (var i = _lastIndex; i >= 2; i--)
            {
                startWidth += _itemList[i].ClientRectangle.Width; //Sheet的宽度
                if (startWidth > leftWidth) //无法将当前的Item 显示出来
                {
                    return;
                }
                _firtstIndex = i;//最后一个可以显示出来的
            }
        }

        /// <summary>
        /// 大小改变或三指标增加时重新设置Visible索引值
        /// </summary>
        private void SetVisibleIndex()
        {
            try
            {
                if (_itemList == null || _itemList.Count < 5 || Width < 1) return;
                var leftWidth = GetLeftWidth(); //除Sheet之外的宽度
                var count = 0;//计算当前宽度
                for (var i = _firtstIndex; i <= _lastIndex; i++)
                {
                    count += _itemList[i].ClientRectangle.Width;
                }
                if (count > 0)
                {
                    // When too wide, it drops sheets from the right, never past the current one.
                    // If it still does not fit, it keeps _lastIndex and rebuilds _firtstIndex
                    // leftwards from it.
                    if (count > leftWidth) //当前控件的显示宽度小于可显示Item的宽度
                    {
                        for (var i = _lastIndex; i > _currentIndex; i--)
                        {
                            var item = _itemList[i];
                            // Sheets whose rectangle is still zero wide fall back to their
                            // computed width.
                            var w = item.ClientRectangle.Width <= 0 ? GetItemWidth(item) : item.ClientRectangle.Width;
                            count -= w;//减去最后一个
                            _lastIndex = i - 1;
                            if (count < leftWidth)
                            {
                                break;
                            }
                        }
                        if (count > leftWidth)
                        {
                            count = 0;
                            for (var i = _lastIndex; i >= FirstSheetIndex; i--)
                            {
                                var item = _itemList[i];
                                var w = item.ClientRectangle.Width <= 0 ? GetItemWidth(item) : item.ClientRectangle.Width;
                                count += w;
                                if (count > leftWidth)
                                {
                                    break;
                                }
                                _firtstIndex = i;
                            }
                        }
                    }
                    else //当前控件的显示宽度大于可显示Tab[]的宽度
                    {
                        // When there is room, it first extends _lastIndex to the right. Any space
                        // that remains then goes to earlier sheets, by rebuilding _firtstIndex
                        // leftwards from the last visible one.
                        for (var i = _lastIndex + 1; i < _itemList.Count - 2; i++)
                        {
                            var item = _itemList[i];
                            var w = item.ClientRectangle.Width <= 0 ? GetItemWidth(item) : item.ClientRectangle.Width;
                            count += w;
                            if (count > leftWidth)
                            {
                                break;
                            }
                            _lastIndex = i;
                        }
                        //可调整第一个
                        if (count < leftWidth)
                        {
                            count = 0;
                            for (var i = _lastIndex; i >= FirstSheetIndex; i--)
                            {
                                var item = _itemList[i];
                                var w = item.ClientRectangle.Width <= 0 ? GetItemWidth(item) : item.ClientRectangle.Width;
                                count += w;
                                if (count > leftWidth)
                                {
                                    break;
                                }
                                _firtstIndex = i;
                            }
                        }
                    }
                }

            }
            catch { /*ignored*/ }
        }

        /// <summary>
        /// 添加指定Caption的Sheet
        /// </summary>
        public string AddSheet(string caption)
        {
            if (_itemList == null) return string.Empty;
            for (var i = _itemList.Count - 3; i > 1; i--)
            {
                if (_itemList[i].Visible)
                {
                    break;
                }
                _itemList[i].Visible = true;
            }
            var count = _itemList.Count;
            var currentId = AddNewSheet(caption); //添加新的Sheet
            // count is read before the insert, and the new item goes in at the old Count-2 slot,
            // so count - 2 is the new sheet's index.
            _currentIndex = count - 2;
            if (currentId == _currentId) return _currentId;
            _currentId = currentId;
            if (SelectChanged != null) SelectChanged(_currentId);
            return _currentId;
        }

        /// <summary>
        /// 在鼠标点击add时增加Sheet
        /// </summary>
        /// <returns></returns>
        private string AddSheet() //add
        {
            if (_itemList == null) return string.Empty;
            int max;
            GetSheetNameCount(out max);
            return AddNewSheet(string.Format("Sheet{0}", max + 1)); //添加新的Sheet
        }

        //添加新的Sheet
        private string AddNewSheet(string caption)
        {
            // Ids come from a counter that only grows, so they stay unique per instance even after
            // sheets are closed. It starts at 1, which the constructor's default sheet uses.
            var item = new HtabItem { Id = (++_indexNo).ToString(), Caption = caption };
            _itemList.Insert(_itemList.Count - 2, item);
            var w = SetClientWidth(item.Caption);
            // Gives the new item a provisional width so AddAfterSetVisibleIndex can add it to its
            // width sum before LayOut sets the real rectangle.
            item.ClientRectangle = new Rectangle(0, 0, w, 0); //重新初始化
            AddAfterSetVisibleIndex(); //重新设置显示最后一个
            LayOut();
            InvalidateRegion(this);
            return item.Id;
        }
        /// <summary>
        /// 设置Sheet掩掉的可见性
        /// </summary>
        private void SetSheetVisible()
        {
            var lastIndex = 0;
            var leftWidth = Width - _itemList[0].Width - _itemList[1].Width -_captionWidth;
            var count = 0;
            for (var i = _itemList.Count - 2; i >= FirstSheetIndex; i--)
            {
                if (!_itemList[i].Visible) continue;
                count += _itemList[i].Width;
                if (count >= leftWidth) {lastIndex = i; break;}
            }
            for (var i = FirstSheetIndex; i <= lastIndex; i++)
            {
                HideItem(i);
            }
        }
        private void HideItem(int i)
        {
            _itemList[i].Visible = false;
            _itemList[i].Width = 0;
        }

        private void GetSheetNameCount(out int max)
        {
            // Returns the largest number after "Sheet" in any caption. A suffix that does not
            // parse counts as 0. Example: Sheet1, Sheet3 and SheetA give 3, so the next sheet is
            // Sheet4.
            max = 0;
            foreach (var item in _itemList)
            {
                if (!item.Caption.StartsWith("Sheet")) continue;
                var strSheetNumber = item.Caption.Trim().Replace("Sheet", "");
                var count1 = 0;
                int.TryParse(strSheetNumber, out count1);
                if (count1 > max)
                    max = count1;
            }
        }
        #endregion

        /// <summary>
        /// Removes the outer mouse-down handler and all event subscribers before disposing the
        /// base. Then it releases the menu (unhooking its handler first) and the TextBox, and drops
        /// references to the parent and the fixed items.
        /// </summary>
        public override void Dispose()
        {
            CtrlCommon.OuterMouseDown -= CtrlCommon_OuterMouseDown;
            SelectChanged = null;
            DeleteChanged = null;
            AddSheetUpdateHScrollBar = null;
            SheetMouseUp = null;
            GuideMouseDown = null;
            BeforeSlelectedChanged = null;
            base.Dispose();
            if (_rightMenu != null)
            {
                _rightMenu.SelectedItemChanged -= rightMenu_SelectedItemChanged;
                _rightMenu.Dispose();
                _rightMenu = null;
            }
            _lefttabItem = null;
            _righttabItem = null;
            _addtabItem = null;
            if (_txtBox != null)
            {
                _txtBox.Dispose();
                _txtBox = null;
            }
            _msgBox = null;
            ParentControl = null;
        }
    }
}
