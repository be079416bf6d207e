/*
 * Each step returns null when it fails: off Windows, when no EXCEL7 child exists, or when the
 * accessibility call fails or yields nothing. Otherwise Application is read late-bound from the
 * workbook window object.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// Reaches the Excel application behind an Excel main window (class XLMAIN) through the
    /// accessibility object of its workbook child window (class EXCEL7).
    /// </summary>
    public static class ExcelApplicationWindow
    {
        /// <summary>
        /// The object id that makes AccessibleObjectFromWindow return the window's native object
        /// model rather than an accessibility wrapper.
        /// </summary>
        private const uint OBJID_NATIVEOM = 0xFFFFFFF0;
        private static readonly Guid IID_IDispatch = new Guid("{00020400-0000-0000-C000-000000000046}");

        private delegate bool EnumChildProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr hWndParent, EnumChildProc lpEnumFunc, IntPtr lParam);

        [DllImport("oleacc.dll")]
        private static extern int AccessibleObjectFromWindow(IntPtr hwnd, uint dwObjectID, byte[] riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);

        /// <summary>
        /// 由Excel窗口句柄获取Application对象; null when the window holds no workbook window.
        /// </summary>
        public static object GetApplicationProxyFromHandle(IntPtr hWnd)
        {
            if (!WindowEnumerator.IsWindows)
            {
                return null;
            }
            IntPtr workbookWindow = IntPtr.Zero;
            // The callback returns false at the first EXCEL7 child, which stops the enumeration;
            // the captured local carries that handle out.
            EnumChildWindows(hWnd, (child, lParam) =>
            {
                var className = new StringBuilder(256);
                WindowEnumerator.GetClassName(child, className, className.Capacity);
                if (className.ToString() == "EXCEL7")
                {
                    workbookWindow = child;
                    return false;
                }
                return true;
            }, IntPtr.Zero);
            if (workbookWindow == IntPtr.Zero)
            {
                return null;
            }
            // A negative HRESULT means the call failed.
            if (AccessibleObjectFromWindow(workbookWindow, OBJID_NATIVEOM, IID_IDispatch.ToByteArray(), out object window) < 0 || window == null)
            {
                return null;
            }
            // dynamic resolves Application at run time through IDispatch, so no Excel interop
            // types are referenced.
            return ((dynamic)window).Application;
        }
    }
}
