/*
 * Static facade over EmLog with a fixed title. The static constructor configures EmLog from
 * config\Log\log4start.xml under CommonHelper.RootPath before the first logging call. Each method
 * then formats a message and hands it to EmLog.Write with a Publish or Debug scope.
 */
using System;
using System.Data;
using ReportEditorInstaller;
using WordVstoTest.Unities;

namespace WordVstoTest
{
    public class LogHelper
    {
        private static EmLog EmLog { get { return EmLog.Instance; } }
        public static bool IsShowDetailed = false;

        private static bool isExcel = true;
        private static string logTitle = "WordVsto AddIn";

        /// <summary>
        /// Runs once, before any member of LogHelper is first used. IsExcel is set before Configure
        /// because the appender patching reads it.
        /// </summary>
        static LogHelper()
        {
            EmLog.IsExcel = isExcel;
            string strPath = System.IO.Path.Combine(CommonHelper.RootPath,"config\\Log\\log4start.xml");
            EmLog.Configure(strPath, CommonHelper.RootPath);
        }

        /// <summary>
        /// Writes only while IsShowDetailed is true; otherwise the message is dropped.
        /// </summary>
        public static void ShowDetaileInfo(string info)
        {
            if (IsShowDetailed)
            { EmLog.Write(logTitle, info, LogScope.Publish); }
        }
        public static void Info(string info)
        {
            EmLog.Write(logTitle, info, LogScope.Publish);
        }
        public static void InfoDebug(string info)
        {
            EmLog.Write(logTitle, info, LogScope.Debug);
        }

        public static void Error(string message, Exception ex)
        {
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
            // The time uses the hh format, a 12-hour clock without AM/PM, so 14:05:00 appears as
            // 02:05:00.
            EmLog.Write(logTitle, string.Format("请求命令:{0},时间:{1}", cmd, DateTime.Now.ToString("hh:mm:ss")), LogScope.Debug);
        }

        public static void ReceivedIndDebug(string cmd, DataSet ds)
        {
            int iRows = GetDataSetRows(ds);
            EmLog.Write(logTitle, string.Format("请求命令:{0}，数据行数:{1} ", cmd, iRows), LogScope.Debug);
        }

        public static void ReceivedIndDebug(string cmd, DataSet ds, int intCnt)
        {
            int iRows = GetDataSetRows(ds);
            EmLog.Write(logTitle, string.Format("请求命令:{0}，数据行数:{1}，请求数量:{2}", cmd, iRows, intCnt), LogScope.Debug);
        }

        /// <summary>
        /// Sums rows across every table. Tables of 3 and 5 rows give 8, and a null DataSet or one
        /// with no tables gives 0.
        /// </summary>
        private static int GetDataSetRows(DataSet ds)
        {
            int iRows = 0;
            if (ds != null && ds.Tables.Count > 0)
                for (int i = 0; i < ds.Tables.Count; i++)
                { iRows += ds.Tables[i].Rows.Count; }

            return iRows;
        }
    }
}
