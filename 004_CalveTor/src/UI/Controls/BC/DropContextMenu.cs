/*
 * Wraps a self-drawn menu control in a popup host to make a drop-down menu that is shown at a
 * point over a given control. The constructor builds both objects. It wires the menu control's
 * selection, image, delete and pre-delete events to private relays, and it forwards key presses
 * from the host to the menu control. The selection and image relays close the popup and then
 * re-raise the event to outside subscribers, while most properties read or write straight through
 * to the menu control or the host. A private isShow flag, cleared by the host's Closed event, lets
 * Show act as a toggle when double-show is not forbidden. Dispose detaches handlers, disposes both
 * objects and sets their fields to null.
 */
using CalveTor.UI.CommonChart;
using CalveTor.Global;
using CalveTor.ParameterForm;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls.BC
{
    /// <summary>
    /// 下拉弹出菜单类
    /// </summary>

    public class DropContextMenu:IDisposable
    {

        /// <summary>
        /// Popup window that hosts the menu control; it is created once in Ini and reused for every
        /// Show.
        /// </summary>
        PopupControlHostNew opupInfoTipHost;
        // 自绘的菜单控件
        MenuControl dropDownItemControl;
        /// <summary>
        /// Whether this wrapper believes the popup is open; Show sets it, the host's Closed event
        /// clears it, and Show only reads it when IsForbbitDouble is false.
        /// </summary>
        bool isShow = false;
        /// <summary>
        /// 委托_选中项目值发生变化
        /// </summary>
        /// <param name="item"></param>
        public delegate void SelectedItemChangedHandler(Item item);
        /// <summary>
        /// 选中项目值发生变化
        /// </summary>
        public event SelectedItemChangedHandler SelectedItemChanged;
        /// <summary>
        /// 委托_关闭 
        /// </summary>
        public delegate void CloseHanlder();
        /// <summary>
        /// 关闭事件
        /// </summary>
        public event CloseHanlder Closed;

        public DropContextMenu()
        {
            Ini();
        }

        //宿主对象为Control；
        private void Ini()
        {
            // The menu control is created before the host, because the host is constructed around
            // it.
            dropDownItemControl = new MenuControl();
            // Each menu event goes to a private relay, so the popup can be closed where needed and
            // the public event re-raised from this object.
            dropDownItemControl.SelectedItemChanged += this.dropDownItemControl_SelectedItemChanged;
            dropDownItemControl.DeleteItem += DropDownItemControl_DeleteItem;
            dropDownItemControl.DeleteItemBefore += DropDownItemControl_DeleteItemBefore;
            dropDownItemControl.SelectedImageChanged += DropDownItemControl_SelectedImageChanged;
            opupInfoTipHost = new PopupControlHostNew(dropDownItemControl);
            opupInfoTipHost.IsOperateUpDown = true;
            // Key presses caught by the popup host are passed on to the menu control's
            // MenuKeyDown.
            opupInfoTipHost.OnKeyDownEvent += _PopupInfoTipHost_OnKeyDownEvent;
            // Resets isShow and raises Closed whichever way the popup closes, not only when it
            // closes through Show.
            opupInfoTipHost.Closed += new ToolStripDropDownClosedEventHandler(_PopupInfoTipHost_Closed);
            // Double-show is forbidden by default, so Show keeps reopening the popup instead of
            // toggling it closed.
            IsForbbitDouble = true;
        }

        //选中图标变换
        private void DropDownItemControl_SelectedImageChanged(Image image, int index)
        {
            // Picking an icon closes the popup before subscribers are told, and the image and its
            // index are passed through unchanged.
            opupInfoTipHost.Close();
            if (SelectedImageChanged != null)
                SelectedImageChanged(image, index);
        }

        /// <summary>
        /// Asks outside subscribers whether an item may be deleted and returns true when nobody
        /// subscribes; with several subscribers only the last one's return value is used, as with
        /// any multicast delegate that returns a value.
        /// </summary>
        private bool DropDownItemControl_DeleteItemBefore(Item item)
        {
            if (DeleteItemBefore != null)
                return DeleteItemBefore(item);
            return true;
        }

        /// <summary>
        /// Passes the menu control's delete notification on; nothing happens when nobody
        /// subscribes.
        /// </summary>
        private void DropDownItemControl_DeleteItem(Item item)
        {
            if (DeleteItem != null)
                DeleteItem(item);
        }

        /// <summary>
        /// Clearing isShow here keeps the flag in step when the popup closes by any route, so the
        /// next Show opens it instead of closing it.
        /// </summary>
        private void _PopupInfoTipHost_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            isShow = false;
            if (Closed != null)
                Closed();
        }

        private void _PopupInfoTipHost_OnKeyDownEvent(KeyEventArgs e)
        {

            dropDownItemControl.MenuKeyDown(e);

        }

        /// <summary>
        /// Closes the popup first, then re-raises the chosen item to outside subscribers.
        /// </summary>
        void dropDownItemControl_SelectedItemChanged(Item item)
        {
            opupInfoTipHost.Close();
            if (SelectedItemChanged != null)
                SelectedItemChanged(item);
        }
        /// <summary>
        /// 显示下拉框
        /// </summary>
        /// <param name="control">资源根控件</param>
        /// <param name="location">显示下拉列表位置坐标</param>

        public void Show(Control control, Point location, string selectedItemText="")
        {
            // A second call closes the popup only when toggling is allowed and the popup is
            // believed open. For example, with IsForbbitDouble false, two calls in a row open and
            // then close the popup; with the default true, every call hands selectedItemText to
            // the menu control and shows the popup again.
            if (isShow && !IsForbbitDouble)
            {
                isShow = false;
                opupInfoTipHost.Close();
            }
            else
            {
                //设置选中的数据显示
                dropDownItemControl.SetShowSelectedIndex(selectedItemText);
                // isShow is set only on this branch, after the selected text has been handed to
                // the menu control and before the host is shown.
                isShow = true;
                opupInfoTipHost.Show(control, location);
            }
        }
        /// <summary>
        /// 显示下拉框的左上角坐标
        /// </summary>
        public Point LocationPoint
        {
            get
            {
                // Reads the popup host's own Location instead of keeping the point that was passed
                // to Show.
                return opupInfoTipHost.Location;
            }
        }
        /// <summary>
        /// 自绘的菜单控件, 如果为True ，那么显示为： 1：110 这种格式的数据形式
        /// </summary>
        public bool IsShowNo
        {
            get
            {
                return dropDownItemControl.IsShowNo;
            }
            set
            {
                dropDownItemControl.IsShowNo = value;
            }
        }
       
        /// <summary>
        /// 设置下拉菜单的宽度和高度
        /// </summary>
        public Size Size
        {
            get
            {
                // Reading returns the menu control's size, while writing goes to the popup host,
                // so the two values can differ.
                return dropDownItemControl.Size;
            }
            set
            {
                // Any exception from resizing the host is caught and discarded, so the caller
                // never sees a failed resize.
                try
                {
                    SetHostSize(value);
                }
                catch (Exception ex)
                {
                    string strEx = ex.ToString();
                }
            }
        }
        /// <summary>
        /// 菜单控件的文本色
        /// </summary>
        public System.Drawing.SolidBrush FontBrush
        {
            get
            {
                return dropDownItemControl.FontBrush;
            }
            set
            {
                dropDownItemControl.FontBrush = value;
            }
        }
        /// <summary>
        /// 被选中项目的文本色
        /// </summary>
        public System.Drawing.SolidBrush SelectedFontBrush
        {
            // Both accessors of this property go through the menu control's SelectedFontBrush.
            get
            {
                return dropDownItemControl.SelectedFontBrush;
            }
            set
            {
                dropDownItemControl.SelectedFontBrush = value;
            }
        }
        /// <summary>
        /// 被选中项目的背景色
        /// </summary>
        public System.Drawing.SolidBrush SelectedBackground
        {
            get
            {
                return dropDownItemControl.SelectedBackground;
            }
            set
            {
                dropDownItemControl.SelectedBackground = value;
            }
        }

        //设置菜单的大小；
        delegate void SetHostSizeDelegate(Size size);
        private void SetHostSize(Size size)
        {
            // A requested size reaches the host only while its AutoSize is off; with AutoSize on,
            // the call does nothing.
            if (!opupInfoTipHost.AutoSize)
                opupInfoTipHost.Size = size;
        }
       
        /// <summary>
        /// 菜单高度发生变化的自动改变宿主界面大小
        /// </summary>
        public bool AutoSize
        {
            get
            {
                return opupInfoTipHost.AutoSize;
            }
            set
            {
                // This also decides whether writes to Size have any effect; see SetHostSize.
                opupInfoTipHost.AutoSize = value;
            }
        }
        /// <summary>
        ///  菜单的项目的高度
        /// </summary>
        public int MenuItemHeight
        {
            get
            {
                return dropDownItemControl.MenuItemHeight;
            }
            set
            {
                dropDownItemControl.MenuItemHeight = value;
            }
        }

        /// <summary>
        /// 菜单列表的高度
        /// </summary>
        public int Height
        {
            get
            {
                // Read-only here; SetDataSource sets it from the item count.
                return dropDownItemControl.Height;
            }
        }
        /// <summary>
        /// 是否菜单的内容是否显示图标
        /// </summary>
        public bool IsShowIcon
        {
            get
            {
                return dropDownItemControl.IsShowIcon;
            }
            set
            {
                dropDownItemControl.IsShowIcon = value;
            }
        }
        /// <summary>
        /// 图标的背景色
        /// </summary>
        public SolidBrush IconBackground
        {
            get
            {
                return dropDownItemControl.IconBackground;
            }
            set
            {
                dropDownItemControl.IconBackground = value;
            }
        }
        /// <summary>
        /// 总是显示
        /// </summary>
        public bool IsAlwaysShow
        {
            get
            {
                return dropDownItemControl.IsAlwaysShow;
            }
            set
            {
                dropDownItemControl.IsAlwaysShow = value;
            }
        }
        /// <summary>
        /// 被选中的图标的背景色
        /// </summary>
        public SolidBrush IconSelectedBackground
        {
            get
            {
                return dropDownItemControl.IconSelectedBackground;
            }
            set
            {
                dropDownItemControl.IconSelectedBackground = value;
            }
        }
        /// <summary>
        /// 菜单项目的列表
        /// </summary>
        public List<Item> ItemList
        {
            get
            {
                // Assigning here skips the height calculation that SetDataSource does.
                return dropDownItemControl.ItemList;
            }
            set
            {
                dropDownItemControl.ItemList = value;
            }
        }
       
        /// <summary>
        /// 删除项目后是否自动设置被选中的项目: 作用在资料调阅界面有删除excel项目的操作： 其他界面：如通讯录、分析参数设置界面等只要是用到下拉删除项目的功能界面后，删除某一项后
        /// 显示列表跳到第一条
        /// </summary>
        public bool IsAutoSetSelectedItemAfterDeleteItem
        {
            get
            {
                return dropDownItemControl.IsAutoSetSelectedItemAfterDeleteItem;
            }
            set
            {
                dropDownItemControl.IsAutoSetSelectedItemAfterDeleteItem = value;
            }
        }
        /// <summary>
        /// 当前被选中的项目
        /// </summary>
        public Item SelectedItem
        {
            get
            {
                return dropDownItemControl.SelectedItem;
            }
            set
            {
                dropDownItemControl.SelectedItem = value;
            }
        }
      
        /// <summary>
        /// 是否显示菜单项目的顶部线条
        /// </summary>
        public bool IsDrawTopLine
        {
            get
            {
                return dropDownItemControl.IsDrawTopLine;
            }
            set
            {
                dropDownItemControl.IsDrawTopLine = value;
            }
        }
        /// <summary>
        /// 是否显示菜单项目的底部线条
        /// </summary>
        public bool IsDrawBottomLine
        {
            get
            {
                return dropDownItemControl.IsDrawBottomLine;
            }
            set
            {
                dropDownItemControl.IsDrawBottomLine = value;
            }
        }
        /// <summary>
        /// 菜单项目的背景色
        /// </summary>
        public SolidBrush BackgroundBrush
        {
            get
            {
                return dropDownItemControl.BackgroundBrush;
            }
            set
            {
                dropDownItemControl.BackgroundBrush = value;
            }
        }
        /// <summary>
        /// 菜单项目可用时的文本色
        /// </summary>
        public SolidBrush EnabledFontBrush
        {
            get
            {
                return dropDownItemControl.EnabledFontBrush;
            }
            set
            {
                dropDownItemControl.EnabledFontBrush = value;
            }
        }
       
        /// <summary>
        /// 菜单项目的文本字体
        /// </summary>
        public Font TextFont
        {
            get
            {
                return dropDownItemControl.TextFont;
            }
            set
            {
                dropDownItemControl.TextFont = value;
            }
        }
        /// <summary>
        /// 设置下拉列表资源
        /// </summary>
        /// <param name="itemlist"></param>
        public void SetDataSource(List<Item> itemlist)
        {
            // The list is handed to the menu control first; a null or empty list leaves the height
            // as it was.
            dropDownItemControl.ItemList = itemlist;
            // Every row is sized by the first item's ItemHeight plus 2 pixels per row: 5 items of
            // height 24 give 5*24 + 5*2 = 130.
            if (itemlist != null && itemlist.Count > 0)
                dropDownItemControl.Height = itemlist.Count * itemlist[0].ItemHeight + itemlist.Count * 2;
        }
        /// <summary>
        /// 添加项目
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(Item item)
        {
            // Adding does not recalculate the height the way SetDataSource does; it only queues a
            // repaint.
            dropDownItemControl.AddItem(item);
            ItemControlUpdate();
        }
        //菜单添加后刷新
        delegate void ControlUpdateHnader();
        private void ItemControlUpdate()
        {
            // BeginInvoke queues Update on the thread that owns the menu control, so the repaint
            // runs later instead of inside this call.
            ControlUpdateHnader controlUpdateHnader = new ControlUpdateHnader(dropDownItemControl.Update);
            dropDownItemControl.BeginInvoke(controlUpdateHnader);
        }
        /// <summary>
        /// 移除菜单项目
        /// </summary>
        /// <param name="item"></param>
        public void Remove(Item item)
        {
            // Removing also only queues a repaint and leaves the height unchanged.
            dropDownItemControl.Remove(item);
            ItemControlUpdate();
        }
        public void FixItem(int index)
        {
            // Passes the index straight to the menu control.
            dropDownItemControl.FixItem(index);
        }
        /// <summary>
        /// 设置纵向滚动条的样式
        /// </summary>
        public ScrollBarStyle VscrollBarStyle
        {
            get
            {
                return dropDownItemControl.VscrollBarStyle;
            }
            set
            {
                dropDownItemControl.VscrollBarStyle = value;
            }
        }
        /// <summary>
        /// 纵向滚动条的最小长度
        /// </summary>
        public int VscrollBarMinHeight
        {
            get
            {
                return dropDownItemControl.VscrollBarMinHeight;
            }
            set
            {
                dropDownItemControl.VscrollBarMinHeight = value;
            }
        }
        /// <summary>
        /// 是否在显示中
        /// </summary>
        public bool IsShowing
        {
            // Comes from the host itself, so it can differ from the private isShow flag that Show
            // consults.
            get { return opupInfoTipHost.IsShowing; }
        }

        /// <summary>
        /// 禁止双击弹窗关闭
        /// </summary>
        public bool IsForbbitDouble { get; set; }

        /// <summary>
        /// Stored here only; nothing in this class reads it.
        /// </summary>
        public string Id { get; set; }
        public bool IsShowEllipsis
        {
            get
            {
                return dropDownItemControl.IsShowEllipsis;
            }
            set
            {
                dropDownItemControl.IsShowEllipsis = value;
            }
        }
        /// <summary>
        /// 是否显示删除
        /// </summary>
        public bool IsShowDeleteButton
        {
            get
            {
                return dropDownItemControl.IsShowDeleteButton;
            }
            set
            {
                dropDownItemControl.IsShowDeleteButton = value;
            }
        }
        /// <summary>
        /// 图标的宽度
        /// </summary>
        public int IconWidth
        {
            // Write-only: the value goes to the menu control and cannot be read back through this
            // wrapper.
            set
            {
                dropDownItemControl.IconWidth = value;
            }
        }
      
        /// <summary>
        /// 删除图标
        /// </summary>
        public Image Delete_Image
        {
            get
            {
                return dropDownItemControl.Delete_Image;
            }
            set
            {
                dropDownItemControl.Delete_Image = value;
            }
        }
        /// <summary>
        /// 被选中时删除图标
        /// </summary>
        public Image Delete_Hover_Image
        {
            get
            {
                return dropDownItemControl.Delete_Hover_Image;
            }
            set
            {
                dropDownItemControl.Delete_Hover_Image = value;
            }
        }
        /// <summary>
        /// 点击时删除图标
        /// </summary>
        public Image Delete_Click_Image
        {
            get
            {
                return dropDownItemControl.Delete_Click_Image;
            }
            set
            {
                dropDownItemControl.Delete_Click_Image = value;
            }
        }

        /// <summary>
        /// 委托_删除项目
        /// </summary>
        /// <param name="item"></param>
        public delegate void DeleteItemHandler(Item item);
        /// <summary>
        /// 删除项目
        /// </summary>
        public event DeleteItemHandler DeleteItem;
     
        /// <summary>
        /// 委托_删除项目前
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public delegate bool DeleteItemBeforeHandler(Item item);
        /// <summary>
        /// 删除项目前
        /// </summary>
        public event DeleteItemBeforeHandler DeleteItemBefore;

        /// <summary>
        /// 菜单的图标列表
        /// </summary>
        public List<Image> ItemImageList
        {
            get
            {
                return dropDownItemControl.ItemImageList;
            }
            set
            {
                dropDownItemControl.ItemImageList = value;
            }
        }
        /// <summary>
        /// 菜单的被选中的图标列表
        /// </summary>
        public List<Image> ItemImageSelectedList
        {
            get
            {
                return dropDownItemControl.ItemImageSelectedList;
            }
            set
            {
                dropDownItemControl.ItemImageSelectedList = value;
            }
        }
        /// <summary>
        /// 为真时菜单的项目的图标
        /// </summary>
        public bool IsItemImage
        {
            get
            {
                return dropDownItemControl.IsItemImage;
            }
            set
            {
                dropDownItemControl.IsItemImage = value;
            }
        }
        /// <summary>
        /// 菜单的被选中的第一个项目的图标索引为0的，是否用默认图标
        /// </summary>
        public bool IsZeroToDefaultImage
        {
            get
            {
                return dropDownItemControl.IsZeroToDefaultImage;
            }
            set
            {
                dropDownItemControl.IsZeroToDefaultImage = value;
            }
        }
        /// <summary>
        /// 菜单的默认图标
        /// </summary>
        public Image DefaultImage
        {
            get
            {
                return dropDownItemControl.DefaultImage;
            }
            set
            {
                dropDownItemControl.DefaultImage = value;
            }
        }
        /// <summary>
        /// 获取和设置被选中的图标
        /// </summary>
        public Image SelectedImage
        {
            get
            {
                return dropDownItemControl.SelectedImage;
            }
            set
            {
                dropDownItemControl.SelectedImage = value;
            }
        }
        /// <summary>
        /// 菜单被选中的图标发生变化事件
        /// </summary>
        public event SelectedImageChangedHandler SelectedImageChanged;
        /// <summary>
        /// 选中的图标索引
        /// </summary>
        public int MovingSelctedItemIndex
        {
            // Write-only, like IconWidth; the index is passed to the menu control unchanged.
            set
            {
                dropDownItemControl.MovingSelctedItemIndex = value;
            }
        }
        /// <summary>
        /// 委托_被选中的图标发生变化
        /// </summary>
        /// <param name="image"></param>
        /// <param name="index"></param>
        public delegate void SelectedImageChangedHandler(Image image, int index);

        public void Dispose()
        {
            try
            {
                // Public events are cleared first, so subscribers get no further calls and are no
                // longer referenced through this object.
                Closed = null;
                SelectedItemChanged = null;
                SelectedImageChanged = null;
                DeleteItem = null;
                DeleteItemBefore = null;
                if (dropDownItemControl != null)
                {
                    // Handlers are removed before the menu control is disposed, and then the field
                    // is nulled, so any later member call on this object fails with a null
                    // reference.
                    dropDownItemControl.SelectedItemChanged -= this.dropDownItemControl_SelectedItemChanged;
                    dropDownItemControl.DeleteItem -= DropDownItemControl_DeleteItem;
                    dropDownItemControl.DeleteItemBefore -= DropDownItemControl_DeleteItemBefore;
                    dropDownItemControl.Dispose();
                    dropDownItemControl = null;
                }
                if (opupInfoTipHost != null)
                {
                    // A new delegate with the same target and method matches the one added in Ini,
                    // so this removal takes effect.
                    opupInfoTipHost.OnKeyDownEvent -= _PopupInfoTipHost_OnKeyDownEvent;
                    opupInfoTipHost.Closed -= new ToolStripDropDownClosedEventHandler(_PopupInfoTipHost_Closed);

                    // Errors from disposing the host are swallowed here, so the field is still set
                    // to null afterwards.
                    try
                    {
                        opupInfoTipHost.Dispose();
                    }
                    catch
                    {
                    }
                    opupInfoTipHost = null;
                }
            }
            catch (Exception ex)
            {
                // Any other failure during disposal is written to the log instead of being thrown.
                LogUtility.LogTableMessage("数据中心：DropContextMenu-Dispose " + ex.Message + ex.StackTrace);
            }
        }
    }
}
