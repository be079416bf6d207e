using System;
using System.Collections.Generic;
using System.Threading;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// Collects the handles of the top-level windows of one window class, on a worker thread that
    /// is given at most the stated time.
    /// </summary>
    public class FindWindowEnumerator
    {
        private readonly string _className;

        public FindWindowEnumerator(string className)
        {
            _className = className;
        }

        /// <summary>
        /// 枚举窗口句柄; returns what was found within timeout milliseconds.
        /// </summary>
        public IntPtr[] EnumerateWindows(int timeout)
        {
            var found = new List<IntPtr>();
            var thread = new Thread(() =>
            {
                var list = WindowEnumerator.FindAll(info => string.Equals(info.ClassName, _className, StringComparison.OrdinalIgnoreCase));
                lock (found)
                {
                    list.ForEach(x => found.Add(x.Hwnd));
                }
            });
            thread.IsBackground = true;
            thread.Start();
            thread.Join(timeout);
            lock (found)
            {
                return found.ToArray();
            }
        }
    }
}
