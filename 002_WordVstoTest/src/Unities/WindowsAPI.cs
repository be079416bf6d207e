using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// Windows calls used by the add-in: window placement and focus through user32, and the
    /// profile (.ini) settings file, which is read and written here in managed code with the same
    /// rules as the kernel32 calls of the same names.
    /// </summary>
    public static class WindowsAPI
    {
        private const uint GA_ROOT = 2;

        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hWnd, uint gaFlags);

        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, int minimumWorkingSetSize, int maximumWorkingSetSize);

        /// <summary>
        /// 获取顶层窗口
        /// </summary>
        public static IntPtr GetLevelTopWindow(IntPtr hWnd)
        {
            return GetAncestor(hWnd, GA_ROOT);
        }

        /// <summary>
        /// 释放内存
        /// </summary>
        public static void ClearMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (IsWindows)
            {
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
        }

        /// <summary>
        /// Copies the value of key in section into retVal (at most size - 1 characters), or def
        /// when the file, section or key is missing; returns the number of characters copied.
        /// </summary>
        public static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            string value = def ?? string.Empty;
            var lines = ReadLines(filePath);
            int keyLine = FindKey(lines, section, key, out _);
            if (keyLine >= 0)
            {
                string line = lines[keyLine];
                value = line.Substring(line.IndexOf('=') + 1).Trim();
                if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                {
                    value = value.Substring(1, value.Length - 2);
                }
            }
            if (value.Length > size - 1)
            {
                value = value.Substring(0, Math.Max(0, size - 1));
            }
            retVal.Clear();
            retVal.Append(value);
            return value.Length;
        }

        /// <summary>
        /// Sets key in section to val, adding the section and key when missing; a null val removes
        /// the key. Returns false when the file cannot be written.
        /// </summary>
        public static bool WritePrivateProfileString(string section, string key, string val, string filePath)
        {
            try
            {
                var lines = ReadLines(filePath);
                int keyLine = FindKey(lines, section, key, out int sectionEnd);
                if (keyLine >= 0)
                {
                    if (val == null)
                    {
                        lines.RemoveAt(keyLine);
                    }
                    else
                    {
                        lines[keyLine] = key + "=" + val;
                    }
                }
                else if (val != null)
                {
                    if (sectionEnd < 0)
                    {
                        lines.Add("[" + section + "]");
                        sectionEnd = lines.Count;
                    }
                    lines.Insert(sectionEnd, key + "=" + val);
                }
                string dir = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.WriteAllLines(filePath, lines, Encoding.UTF8);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static List<string> ReadLines(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(filePath, Encoding.UTF8));
        }

        /// <summary>
        /// Returns the line of key inside section, or -1; sectionEnd is the line after the
        /// section's last entry, or -1 when the section is missing.
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                    {
                        sectionEnd = i + 1;
                    }
                    continue;
                }
                if (!inSection)
                {
                    continue;
                }
                if (line.Length > 0 && line[0] != ';')
                {
                    sectionEnd = i + 1;
                }
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
