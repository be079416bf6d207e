using System;
using System.Diagnostics;
using System.IO;

namespace CalveTor.Global
{
    /// <summary>
    ///   用于记录软件异常状态
    /// </summary>
    public class LogUtility
    {
        private static readonly string FileName;
        private static TextWriter _tw;
        private static readonly string FileNameTable;
        private static TextWriter _twTable;
        static LogUtility()
        {
            FileName = PathUtility.LogPath + "\\DataCenter_Tree_" + DateTime.Now.ToString("yyyyMMdd") + "_Log.txt";
            FileNameTable = PathUtility.LogPath + "\\DataCenter_Table_" + DateTime.Now.ToString("yyyyMMdd") + "_Log.txt";
            try
            {
                _tw = new StreamWriter(FileName, true, System.Text.Encoding.Default);
                _twTable = new StreamWriter(FileNameTable, true, System.Text.Encoding.Default);
            }
            catch
            {
                _tw = null;
                _twTable = null;
            }
        }

        /// <summary>
        /// 输出日志信息
        /// </summary>
        /// <param name="message">日志信息</param>
        public static void LogMessage(string message)
        {
#if DEBUG
            Debug.Print(message);
#endif
            EmAppBase.TalteFen.Write("数据中心：", message, EmAppBase.TalteFenType.File);
        }

        /// <summary>
        /// 数据树表的日志信息
        /// </summary>
        /// <param name="message"></param>
        public static void LogTreeMessage(string message)
        {
            Log(message, _tw);
        }

        /// <summary>
        /// 数据表格日志信息
        /// </summary>
        /// <param name="message"></param>
        public static void LogTableMessage(string message)
        {
            Log(message, _twTable);
        }

        /// <summary>
        /// 写入日志信息
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="tx"></param>
        private static void Log(string msg, TextWriter tx)
        {
#if DEBUG
            Debug.Print(msg);
#endif
            if (tx == null)
                return;
            try
            {
                var dt = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "]";
                tx.WriteLine(dt + "   " + msg);
                tx.Flush();
            }
            catch { }
        }

        /// <summary>
        /// 进行日志的资源清除
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_tw != null)
                {
                    _tw.Close();
                    _tw.Dispose();
                }
                if (_twTable != null)
                {
                    _twTable.Close();
                    _twTable.Dispose();
                }
            }
            catch { }
        }
    }
}
