/*
 * Wraps one control in a borderless ToolStripDropDown so it can be shown as a popup at the
 * control's own size. The constructor zeroes padding and margins, hosts the control through a
 * ToolStripControlHost and sizes the popup from the control. OnSizeChanged then keeps the host
 * matched to the popup. Closing resets IsShowing, clears the drop-down's keyboard-active state and
 * raises PopupClosed, and disposal drops both events and disposes the host. While IsOperateUpDown
 * is set, Up and Down key messages go to OnKeyDownEvent instead of the drop-down's own key
 * handling.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Reflection;
using CalveTor.UI.Base;

namespace CalveTor.ParameterForm
{
    public class PopupControlHostNew : ToolStripDropDown
    {
        /// <summary>
        /// This is the drop-down's single item. It is created in the constructor and nulled on
        /// disposal, so OnSizeChanged checks it before use.
        /// </summary>
        ToolStripControlHost _controlHost;
        public delegate void OnKeyDownHanlder(KeyEventArgs e);
        public event EventHandler PopupClosed;
        public event OnKeyDownHanlder OnKeyDownEvent;
        public bool IsShowing=false;   //标记是否正在显示
        public bool IsOperateUpDown = false; //标记当前操作是否是按上下按键，避免操作上下的时候把父类的明细下拉窗口也关闭了。

        public PopupControlHostNew(Control control)
            : base()
        {
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
            this.AutoSize = false;
            this.Padding= new Padding(0, 0, 0, 0);
            this.Margin= new Padding(0, 0, 0, 0);
            DropShadowEnabled = false;
            _controlHost = new ToolStripControlHost(control, "popupControlHost");
            _controlHost.AutoSize = false;
            _controlHost.Padding = new Padding(0, 0, 0, 0);
            _controlHost.Margin = new Padding(0, 0, 0, 0);
            // The control fills the popup from its top left corner. Centred (the default), Mono
            // places it by its size before the popup resizes it, so its top rows are cut off.
            _controlHost.ControlAlign = ContentAlignment.TopLeft;
            // With both paddings zero this is the control's own size: a 200x150 control gives a
            // 200x150 popup, and OnSizeChanged then makes the host 201x150. The paddings must be
            // zeroed before this line for that to hold.
            this.Size=new Size(control.Size.Width-this.Padding.Horizontal,control.Size.Height+this.Padding.Vertical);

            this.Items.Add(_controlHost);

            Closed += new ToolStripDropDownClosedEventHandler(PopupControlHostNew_Closed);
            Disposed+=new EventHandler(PopupControlHostNew_Disposed);
        }

        /// <summary>
        /// Both events are cleared so no handler is called or referenced after disposal, and then
        /// the host is disposed. The inner catch lets Items still be cleared if the host's disposal
        /// throws; any other exception is logged rather than rethrown.
        /// </summary>
        void PopupControlHostNew_Disposed(object sender, EventArgs e)
        {
            try
            {
                PopupClosed = null;
                OnKeyDownEvent = null;
                if (_controlHost != null)
                {
                    try
                    {
                        _controlHost.Dispose();
                    }
                    catch
                    {

                    }
                    _controlHost = null;
                }
                
                if (this.Items != null)
                    this.Items.Clear();
            }catch(Exception exp)
            {
                Global.LogUtility.LogTableMessage("数据中心：PopupControlHostNew "+exp.Message+exp.StackTrace);
            }
            
        }

        void PopupControlHostNew_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            IsShowing = false;
            // Mono leaves a drop-down closed by Close() keyboard-active: it kept the keys typed next
            // (as into the box that 重命名 opens), and its next Show took no keyboard, so Escape and an
            // outside click no longer closed it. Closing clears that state, which frees the keyboard.
            PropertyInfo active = typeof(ToolStrip).GetProperty("KeyboardActive", BindingFlags.NonPublic | BindingFlags.Instance);
            if (active != null) active.SetValue(this, false, null);
            // PopupClosed is raised with a null sender and null arguments, so handlers must not
            // read either.
            if (PopupClosed != null)
                PopupClosed(null,null);
        }
       protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // The host is null before the constructor creates it and after disposal nulls it.
      if (_controlHost != null)
      {
          // The host is one pixel wider than the popup and as tall as the popup less its vertical
          // padding, which is zero here.
          _controlHost.Size = new Size(this.Width+1, this.Height - this.Padding.Vertical);
      }
    }

       #region 强制重绘功能
       [DllImport("user32.dll", EntryPoint = "BeginDeferWindowPos", CharSet = CharSet.Auto)]
       public static extern IntPtr BeginDeferWindowPos(int nNumWindows);

       [DllImport("user32.dll", EntryPoint = "DeferWindowPos", CharSet = CharSet.Auto)]
       public static extern IntPtr DeferWindowPos(IntPtr hWinPosInfo, IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int Width, int Height, SetWindowPosFlags flags);

       [DllImport("user32.dll", EntryPoint = "EndDeferWindowPos", CharSet = CharSet.Auto)]
       public static extern bool EndDeferWindowPos(IntPtr hWinPosInfo);


       /// <summary>
       /// These are flag values for DeferWindowPos, matching the Win32 SWP_ flags. SWP_DRAWFRAME
       /// and SWP_NOREPOSITION are aliases for the same bits as SWP_FRAMECHANGED and
       /// SWP_NOOWNERZORDER.
       /// </summary>
       public enum SetWindowPosFlags : uint
       {
           SWP_NOSIZE = 0x0001,
           SWP_NOMOVE = 0x0002,
           SWP_NOZORDER = 0x0004,
           SWP_NOREDRAW = 0x0008,
           SWP_NOACTIVATE = 0x0010,
           SWP_FRAMECHANGED = 0x0020,
           SWP_SHOWWINDOW = 0x0040,
           SWP_HIDEWINDOW = 0x0080,
           SWP_NOCOPYBITS = 0x0100,
           SWP_NOOWNERZORDER = 0x0200,
           SWP_NOSENDCHANGING = 0x0400,
           SWP_DRAWFRAME = SWP_FRAMECHANGED,
           SWP_NOREPOSITION = SWP_NOOWNERZORDER,
           SWP_DEFERERASE = 0x2000,
           SWP_ASYNCWINDOWPOS = 0x4000
       }

       /// <summary>
       /// Window handles with a special meaning as the insert-after window of DeferWindowPos.
       /// </summary>
       public enum SpecialWindowHandles
       {
           HWND_TOPMOST = -1
       }


       #endregion

        /// <summary>
        /// Alt with any key that does not carry the F4 bits returns false before base handling.
        /// Alt+F4 closes the popup and then still goes through base handling, whose result is
        /// returned.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData & Keys.Alt) == Keys.Alt)
            {
                if ((keyData & Keys.F4) == Keys.F4)
                {
                    this.Close();
                }
                else
                {
                    return false;
                }
            }
            //这里是用来重绘明细下拉列表的，所以不管是什么键，都需要进行重绘。
            bool i = base.ProcessDialogKey(keyData);

            if (keyData == Keys.Down || keyData == Keys.Up)
                return i;
            else
            return i;
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            if(IsOperateUpDown)
           switch (m.Msg)
            {
                case 256:  //加第一次键盘按下的判断
                case 257:  //加按键弹出的判断
                    // WParam holds the virtual-key code without modifier bits, so Shift+Up also
                    // matches Keys.Up. Both key-down and key-up messages reach here, so
                    // OnKeyDownEvent fires twice per press.
                    int keyInt = m.WParam.ToInt32();
                    Keys key = (Keys)keyInt;
                    switch (key)
                    {
                        case Keys.Up:
                        case Keys.Down:
                            if (OnKeyDownEvent != null)
                                OnKeyDownEvent(new KeyEventArgs(key));
                            // Returning true marks the message as handled, so the drop-down's own
                            // arrow-key handling never sees it, even when no handler is attached.
                            return true;
                    }
                    break;
            }
            return base.ProcessKeyPreview(ref m);
        }
    }
}
