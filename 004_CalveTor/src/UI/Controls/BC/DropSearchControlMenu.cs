/*
 * Hosts a search control in a popup to make a drop-down that is shown at a point. It closes itself
 * when the search control reports a selection and remembers that item. Show toggles the popup on
 * each call, using a private isShow flag that the host's Closed event clears. On close, the
 * remembered item is passed to Closed subscribers and the search text is emptied; Dispose drops
 * the events and disposes both inner objects.
 */
using CalveTor.Global;
using CalveTor.ParameterForm;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls.BC
{
    public class DropSearchControlMenu : IDisposable
    {

        PopupControlHostNew opupInfoTipHost;
        // 自绘的菜单控件
        SearchControl searchControl;
        /// <summary>
        /// 委托_选中项目值发生变化
        /// </summary>
        /// <param name="item"></param>
        public delegate void SelectedChangedHandler(Item item);
        /// <summary>
        /// 选中项目值发生变化
        /// </summary>
        public event SelectedChangedHandler SelectedItemChanged;
        /// <summary>
        /// 委托_关闭 
        /// </summary>
        public delegate void CloseHanlder(Item item);
        /// <summary>
        /// 关闭事件
        /// </summary>
        public event CloseHanlder Closed;

        /// <summary>
        /// The last item chosen or assigned; Closed reports it even when the popup closes without a
        /// new pick.
        /// </summary>
        Item selectedItem=null;
        bool isShow = false;

        public DropSearchControlMenu()
        {
            selectedItem = null;
            searchControl = new SearchControl();
            searchControl.SelectedItemChanged += SearchControl_SelectedItemChanged;
            opupInfoTipHost = new PopupControlHostNew(searchControl);
            opupInfoTipHost.Closed += new ToolStripDropDownClosedEventHandler(OpupInfoTipHost_Closed);  
        }

        public List<Item> ItemList
        {
            get
            {
                return searchControl.ItemList;
            }
            set
            {
                searchControl.ItemList = value;
            }
        }
      
        /// <summary>
        /// 被选中的项目
        /// </summary>
        public Item SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                // The setter keeps the cache and the search control in step, while the getter
                // reads only the cache.
                searchControl.SelectedItem = value;
            }
        }
       
        /// <summary>
        /// 弹出窗体的文本框的字体
        /// </summary>
        public Font TextBoxFont
        {
            set
            {
                searchControl.TextBoxFont = value;
            }
        }
      
        /// <summary>
        /// 设置下拉菜单的宽度和高度
        /// </summary>
        public Size Size
        {
            get
            {
                return searchControl.Size;
            }
            set
            {
                // Exceptions from resizing are discarded, and while the host auto-sizes the size
                // is not applied at all.
                try
                {
                    SetHostSize(value);
                }
                catch (Exception)
                {

                }
            }
        }
        //设置菜单的大小；
        delegate void SetHostSizeDelegate(Size size);
        private void SetHostSize(Size size)
        {
            if (!opupInfoTipHost.AutoSize)
                opupInfoTipHost.Size = size;
        }
        /// <summary>
        /// 显示下拉框
        /// </summary>
        /// <param name="control">资源根控件</param>
        /// <param name="location">显示下拉列表位置坐标</param>

        public void Show(Control control, Point location)
        {
            // There is no switch to turn toggling off here: a call made while the popup is open
            // closes it.
            if (isShow)
            {
                isShow = false;
                opupInfoTipHost.Close();
            }
            else
            {
                isShow = true;
                opupInfoTipHost.Show(control, location);
            }
        }
        /// <summary>
        /// 设置索引位置
        /// </summary>
        /// <param name="selectedIndex"></param>
        public void SetVscrollPostion(int selectedIndex)
        {
            searchControl.SetVscrollPostion(selectedIndex);
        }
        private void SearchControl_SelectedItemChanged(Item item)
        {
            // The cache is updated before the popup is closed, so a Closed event raised during the
            // close already reports the new item.
            selectedItem = item;
            opupInfoTipHost.Close();
            if (SelectedItemChanged != null)
                SelectedItemChanged(item);
        }
        private void OpupInfoTipHost_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            isShow = false;
            if (Closed != null)
                Closed(selectedItem);
            // The search text is cleared after Closed subscribers have run, so the next opening
            // starts with an empty box.
            if (searchControl != null)
                searchControl.TextBoxText = "";
        }
        public void Dispose()
        {
            try
            {
                SelectedItemChanged = null;
                Closed = null;
                if (searchControl != null)
                {
                    searchControl.Dispose();
                    searchControl = null;
                }
                if (opupInfoTipHost != null)
                {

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
                // Logs failures with the same message prefix that DropContextMenu's Dispose uses.
                LogUtility.LogTableMessage("数据中心：DropContextMenu-Dispose " + ex.Message + ex.StackTrace);
            }
        }
    }
}
