/*
 * Lists top-level windows through the user32 EnumWindows call, reading each window's class name
 * and title into a WindowInfo and keeping those the caller's predicate accepts. FindAll drives the
 * enumeration and collects results in a list the callback closes over, while GetInfo does the
 * reads for one window. On a platform other than Win32NT the native calls are skipped and an empty
 * list comes back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// 顶层窗口信息
    /// </summary>
    public class WindowInfo
    {
        public IntPtr Hwnd { get; set; }
        public string ClassName { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Lists the top-level windows of the desktop; where there is no Windows desktop the list is
    /// empty.
    /// </summary>
    public static class WindowEnumerator
    {
        internal delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        internal static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// 查找符合条件的所有顶层窗口
        /// </summary>
        public static List<WindowInfo> FindAll(Predicate<WindowInfo> match)
        {
            var list = new List<WindowInfo>();
            if (!IsWindows)
            {
                return list;
            }
            // The callback returns true for every window, so enumeration never stops early, and
            // the list is complete once EnumWindows returns.
            EnumWindows((hWnd, lParam) =>
            {
                var info = GetInfo(hWnd);
                // A null match accepts every window.
                if (match == null || match(info))
                {
                    list.Add(info);
                }
                return true;
            }, IntPtr.Zero);
            return list;
        }

        internal static WindowInfo GetInfo(IntPtr hWnd)
        {
            // Class names are read into 256 characters and titles into 512, and longer text is cut
            // to fit the buffer with room for its terminating null.
            var className = new StringBuilder(256);
            GetClassName(hWnd, className, className.Capacity);
            var title = new StringBuilder(512);
            GetWindowText(hWnd, title, title.Capacity);
            return new WindowInfo { Hwnd = hWnd, ClassName = className.ToString(), Title = title.ToString() };
        }
    }
}
