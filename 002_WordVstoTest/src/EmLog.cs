/*
 * Configures log4net from an XML file and writes log messages through one named logger. It first
 * patches the file and date-pattern settings of the appender that the first logger references,
 * then loads log4net from a temporary copy of that patched XML. RootPath and IsExcel are read
 * during patching, so both must be set before Configure. Write depends on the logger that
 * Configure assigns.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using System;
using System.IO;
using System.Xml;
using ReportEditorInstaller;
namespace WordVstoTest
{
    internal class EmLog
    {
        /// <summary>
        /// Created eagerly and shared through Instance; LogHelper uses only this instance.
        /// </summary>
        private static EmLog _instance = new EmLog();
        public static EmLog Instance
        {
            get
            {
                return _instance;
            }
        }

        private int level;
        private ILog log;
        private string strLogName = "";
        /// <summary>
        /// Chooses which replacement text GetAppenderInfo writes into the date pattern; defaults to
        /// true.
        /// </summary>
        public bool IsExcel = true;
        public string RootPath = string.Empty;
        /// <summary>
        /// Holds the parsed configuration between LoadXml and the save of the patched copy.
        /// </summary>
        private XmlDataDocument xmlDoc;

        public void Configure(string xmlPath, string _rootPath)
        {
            RootPath = _rootPath;
            FileInfo file = new FileInfo(xmlPath);
            if (file == null)
            {
                return;
            }
            // The logger name is the file name without ".xml", so "log4start.xml" gives the logger
            // "log4start".
            strLogName = file.Name.Replace(".xml", "");
            if (LoadXml(xmlPath))
            {
                try
                {
                    string appenderName = GetRootAppender();
                    if (GetAppenderInfo(appenderName))
                    {
                        // The patched XML is saved to a.tmp in the application base directory.
                        // log4net reads it from there, and the file is then deleted.
                        string strPath = AppDomain.CurrentDomain.BaseDirectory + "a.tmp";
                        xmlDoc.Save(strPath);
                        file = new FileInfo(strPath);
                        XmlConfigurator.Configure(file);
                        File.Delete(strPath);
                    }
                }
                catch
                {
                    // Any failure while patching, saving or configuring falls back to the
                    // unmodified file. One such failure is a log4net child node that has no name
                    // attribute.
                    file = new FileInfo(xmlPath);
                    XmlConfigurator.Configure(file);
                }
            }
            else
            {
                // If the XML cannot be parsed, the path is still handed to log4net as is.
                XmlConfigurator.Configure(file);
            }

            log = LogManager.GetLogger(strLogName);
            string content = File.ReadAllText(xmlPath);
        }

        /// <summary>
        /// Every message is written at Debug level as "[title]content". Configure must run first,
        /// because log is only assigned there.
        /// </summary>
        public void Write(string title, string content, LogScope scope)
        {
            string info = string.Format("[{0}]{1}", title, content);
            log.Debug(info);

        }

        private bool LoadXml(string strPath)
        {
            try
            {
                xmlDoc = new XmlDataDocument();
                // Clearing the resolver stops the loader from fetching external resources
                // referenced by the XML.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strPath);
            }
            catch
            {
                return false;
            }
            return true;
        }

        private string GetRootAppender()
        {
            string strName = "";
            if (xmlDoc != null)
            {
                // Reads only the first appender-ref under the first logger element of the log4net
                // root. It returns an empty name when none exists, and GetAppenderInfo then
                // returns false.
                XmlNode xn = xmlDoc.SelectSingleNode("/log4net/logger/appender-ref");
                if (xn != null)
                {
                    strName = xn.Attributes["ref"].Value;
                }
            }
            return strName;
        }

        private bool GetAppenderInfo(string strName)
        {
            if (!string.IsNullOrEmpty(strName))
            {
                XmlNode xn = xmlDoc.SelectSingleNode("/log4net");
                if (xn != null && xn.HasChildNodes)
                {
                    for (int i = 0; i < xn.ChildNodes.Count; i++)
                    {
                        // Looks for the log4net child whose name attribute equals the referenced
                        // appender name.
                        if (xn.ChildNodes[i].Attributes["name"].Value == strName)
                        {
                            XmlNode xnFile = xn.ChildNodes[i].SelectSingleNode("file");
                            if (xnFile != null)
                            {
                                // Replaces the configured log path with RootPath followed by
                                // \log\.
                                xnFile.Attributes["value"].Value = RootPath + @"\log\";
                            }

                            XmlNode xnDatePattern = xn.ChildNodes[i].SelectSingleNode("datePattern");
                            if (xnDatePattern != null)
                            {
                                // Swaps one escaped literal token in the date pattern for another,
                                // chosen by IsExcel.
                                string strDate = xnDatePattern.Attributes["value"].Value;
                                if (IsExcel)
                                { //Excel版
                                    strDate = strDate.Replace("\\S\\t\\a\\r\\t", "\\W\\o\\r\\d\\A\\d\\d\\I\\n");
                                }
                                else
                                { //PPS版
                                    strDate = strDate.Replace("\\S\\t\\a\\r\\t", "\\W\\p\\s");
                                }
                                xnDatePattern.Attributes["value"].Value = strDate;
                                // Returns true only when the matched appender has a datePattern
                                // node. Without one, the scan moves on to the remaining children.
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
