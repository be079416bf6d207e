/*
 * Wraps a ListControlEx list inside a PopupControlHostNew so the list can be shown as a drop-down
 * at a point given with another control. The constructor creates the list first and then hands it
 * to the host. ItemList and ListBoxsType pass straight through to the inner ListControl. The
 * list's CheckedChanged is re-raised as this class's own CheckedChanged. The host's AutoSize is
 * turned off at construction so that sizes set through ListBoxSize take effect.
 */
using CalveTor.ParameterForm;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class ListBoxDrop : IDisposable
    {
        /// <summary>  
        /// 自定义控件宿主  
        /// </summary>  
        PopupControlHostNew popupInfoTipHost = null;

        /// <summary>  
        /// 提示信息  
        /// </summary>  
        ListControlEx listControl = null;

        delegate void SetHostSizeDelegate(Size size);

        public ListBoxDrop()
        {
            listControl = new ListControlEx();
            // Subscribing here means callers only handle this class's CheckedChanged, never the
            // inner list's event.
            listControl.CheckedChanged += new ListControlEx.CheckedChangedHandler(listControl_CheckedChanged);
            popupInfoTipHost = new PopupControlHostNew(listControl);
            popupInfoTipHost.AutoSize = false;
        }

        /// <summary>
        /// 选择值变化
        /// </summary>
        /// <param name="item"></param>
        void listControl_CheckedChanged(BC.Item item)
        {
            // Forwards the item unchanged; with no subscriber the change is dropped.
            if (CheckedChanged != null)
                CheckedChanged(item);
        }

        public List<Item> ItemList
        {
            get
            {
                return listControl.ListControl.ItemList;
            }
            set
            {
                listControl.ListControl.ItemList = value;
            }
        }

        public ListControlChart.ListBoxType ListBoxsType
        {
            get
            {
                return listControl.ListControl.ListBoxsType;
            }
            set
            {
                listControl.ListControl.ListBoxsType = value;
            }
        }

        public Size ListBoxSize
        {
            set
            {
                SetHostSizeDelegate setHostSizeDelegate = new SetHostSizeDelegate(SetHostSize);
                // The size reaches SetHostSize through listControl.Invoke, as the single element
                // of the argument array, rather than by a direct call.
                listControl.Invoke(setHostSizeDelegate, new object[] { value });
            }
        }

        public void SetHostSize(Size size)
        {
            // Only applies the size while AutoSize is off, which the constructor sets; if AutoSize
            // were turned on, sizes from ListBoxSize would be ignored.
            if (!popupInfoTipHost.AutoSize)
                popupInfoTipHost.Size = size;
        }

        public void Show(Control control, Point location)
        {
            popupInfoTipHost.Show(control, location);
        }

        public void Refresh()
        {
            listControl.ListControlRefresh();
        }

        /// <summary>
        /// 事件处理程序，当菜单选择发生变化时执行。
        /// </summary>
        public event CheckedChangedHandler CheckedChanged;

        /// <summary>
        /// 委托，表示执行菜单选择变化时要调用的方法。
        /// </summary>
        /// <param name="item"></param>
        public delegate void CheckedChangedHandler(Item item);

        public void Dispose()
        {
            try
            {
                // Subscribers are dropped first so nothing is notified while the list and host are
                // torn down; each field is nulled after disposal so a second Dispose call skips
                // it.
                this.CheckedChanged = null;
                if (listControl != null)
                {
                    listControl.Dispose();
                    listControl = null;
                }
                if (popupInfoTipHost != null)
                {
                    try
                    {
                        // A failure here is swallowed so the field is still nulled below.
                        popupInfoTipHost.Dispose();
                    }
                    catch
                    {

                    }
                    popupInfoTipHost = null;
                }
            }
            catch
            {

            }
        }
    }
}
