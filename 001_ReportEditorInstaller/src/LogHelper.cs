/*
 * Static front end that configures the shared EmLog once and forwards messages under a fixed
 * title. The static constructor passes the folder of the executing assembly as the root path, so
 * the config is read from WordVsto\config\Log\log4start.xml under that folder and logs are written
 * beneath it. Every public method builds one string and hands it to Write, differing only in the
 * text and the scope passed along.
 */
using System;
using System.IO;
using System.Data;
using System.Reflection;

namespace ReportEditorInstaller
{
    public class LogHelper
    {
        /// <summary>
        /// While false, ShowDetaileInfo drops its messages and the other methods are unaffected.
        /// </summary>
        public static bool IsShowDetailed = false;//不展示详细的过程信息
        static string logTitle = "WordVsto Installer";
        private static string _binPath;
        public static string BinPath
        {
            get
            {
                if (string.IsNullOrEmpty(_binPath))
                {
                    // CodeBase is a file URI, and LocalPath turns it into a local path. The result
                    // is cached after the first read.
                    var thisDLLDir = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
                    thisDLLDir = Path.GetDirectoryName(thisDLLDir);
                    _binPath = new DirectoryInfo(thisDLLDir).FullName; ;
                }
                return _binPath;
            }
        }
        /// <summary>
        /// Shortcut to the singleton that every method here writes through.
        /// </summary>
        private static EmLog EmLog
        {
            get
            {
                return EmLog.Instance;
            }
        }

        /// <summary>
        /// Runs before the first use of any member, so logging is configured before any message is
        /// written.
        /// </summary>
        static LogHelper()
        {
            string rootPath = BinPath;
            string filePath = Path.Combine(rootPath,@"WordVsto\config\Log\log4start.xml");
            EmLog.Configure(filePath,rootPath);
        }
        public static void ShowDetaileInfo(string info)
        {
            if (IsShowDetailed)
            {
                EmLog.Write(logTitle, info, LogScope.Publish);
            }
        }
        public static void Info(string info)
        {
            EmLog.Write(logTitle, info, LogScope.Publish);
        }
        public static void InfoDebug(string info)
        {
            EmLog.Write(logTitle, info, LogScope.Debug);
        }
        /// <summary>
        /// 这个接口可以用，记录错误
        /// </summary>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        public static void Error(string message, Exception ex)
        {
            // The message and the exception text are joined by a newline.
            EmLog.Write(logTitle, message + "\n" + ex.ToString(), LogScope.Publish);
        }
        public static void Error(Exception ex)
        {
            EmLog.Write(logTitle, ex.ToString(), LogScope.Publish);
        }
        public static void Error(string msg)
        {
            EmLog.Write(logTitle, msg, LogScope.Publish);
        }
        public static void ErrorDebug(string message, Exception ex)
        {
            EmLog.Write(logTitle, message + "\n" + ex.ToString(), LogScope.Debug);
        }
        public static void SendIndRequestDebug(string cmd)
        {
            // "hh" is a 12-hour clock without AM/PM, so 15:04:05 is shown as 03:04:05.
            EmLog.Write(logTitle, string.Format("请求命令:{0},时间:{1}", cmd, System.DateTime.Now.ToString("hh:mm:ss")), LogScope.Debug);
        }
        public static void ReceivedIndDebug(string cmd, DataSet ds)
        {
            int intCount = GetDataSetRows(ds);
            EmLog.Write(logTitle, string.Format("请求命令:{0}，数据行数:{1} ", cmd, intCount), LogScope.Debug);
        }

        public static void ReceivedIndDebug(string cmd, DataSet ds, int intCnt)
        {
            int intCount = GetDataSetRows(ds);
            EmLog.Write(logTitle, string.Format("请求命令:{0}，数据行数:{1}，请求数量:{2}", cmd, intCount, intCnt), LogScope.Debug);
        }

        /// <summary>
        /// Adds up the rows of all tables; for tables with 3 and 5 rows the result is 8. A null
        /// DataSet or one with no tables gives 0.
        /// </summary>
        private static int GetDataSetRows(DataSet ds)
        {
            int intCount = 0;
            if (null != ds && ds.Tables.Count > 0)
            {
                for (int i = 0; i < ds.Tables.Count; i++)
                {
                    intCount += ds.Tables[i].Rows.Count;
                }
            }
            return intCount;
        }
    }
}
