/*
 * Gives static access to the add-in's Word Application and looks up top-level window handles by
 * class name through the Win32 FindWindow call.
 */
using System.Runtime.InteropServices;

namespace WordVstoTest
{
    public static class ClsOfficeObject
    {
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Word.Application对象
        /// </summary>
        public static Microsoft.Office.Interop.Word.Application Application
        {
            get
            {
                return Globals.ThisAddIn.Application;
            }
        }

        /// <summary>
        /// FindWindow returns 0 when no window of the class exists. With several Word windows open,
        /// it returns only one of them.
        /// </summary>
        public static int Hwnd
        {
            get
            {
                //用API函数获取窗体句柄，Word窗体类名:OpusApp 非托管类型
                return FindWindow("OpusApp", null);
            }
        }

        /// <summary>
        /// Same lookup for the "OOCWindow" class, returning 0 when none is found.
        /// </summary>
        public static int OOCWindowHwnd
        {
            get
            {
                return FindWindow("OOCWindow", null);
            }
        }
    }
}
