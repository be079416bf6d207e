/*
 * Configures log4net from an XML file and writes formatted messages through one shared logger.
 * Configure loads the XML, finds the appender named by the first logger's appender-ref, points
 * that appender's file value at a log folder under the root path and edits its date pattern, then
 * hands the edited document to log4net through a temporary file. If the edit does not apply or
 * throws, the unedited file is used instead. The logger is named after the config file, and
 * Configure has to run before Write.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using log4net;
using log4net.Config;

namespace ReportEditorInstaller
{
    public enum LogScope
    {
        Debug,
        Release,
        Publish,
    }
    class EmLog
    {
        private string strLogName = "";
        private int level;
        public bool IsExcel = true;
        public string RootPath = string.Empty;
        private ILog log;
        private XmlDataDocument xmlDoc;
        /// <summary>
        /// Created eagerly, so every caller shares one logger and one configuration.
        /// </summary>
        private static EmLog _instance = new EmLog();
        public static EmLog Instance
        {
            get
            {
                return _instance;
            }
        }
        public void Configure(string xmlPath,string _rootPath)
        {
            RootPath = _rootPath;
            FileInfo fi = new FileInfo(xmlPath);
            if (null == fi)
            {
                return;
            }
            // Gives the logger its name; for example "log4start.xml" becomes "log4start".
            this.strLogName = fi.Name.Replace(".xml", "");
            if (this.LoadXml(xmlPath))
            {
                try
                {
                    string strAppenderName = this.GetRootAppender();
                    if (this.GetAppenderInfo(strAppenderName))
                    {
                        // The edited document is saved to a temporary file in the application base
                        // folder so XmlConfigurator can read it from a file, and the file is
                        // deleted straight after.
                        string strTempFile = AppDomain.CurrentDomain.BaseDirectory + "a.tmp";
                        this.xmlDoc.Save(strTempFile);
                        fi = new FileInfo(strTempFile);
                        XmlConfigurator.Configure(fi);
                        File.Delete(strTempFile);
                    }
                    else
                    {
                        XmlConfigurator.Configure(fi);
                    }
                }
                catch
                {
                    fi = new FileInfo(xmlPath);
                    XmlConfigurator.Configure(fi);
                }
            }
            else
            {
                XmlConfigurator.Configure(fi);
            }
            this.log = LogManager.GetLogger(this.strLogName);
            string _content = File.Exists(xmlPath) ? File.ReadAllText(xmlPath) : string.Empty;
        }

        /// <summary>
        /// 写日志信息
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="scope"></param>
        public void Write(string title, string content, LogScope scope)
        {
            // With title "A" and content "b" the text is "[A]b".
            string message = string.Format("[{0}]{1}", title, content);
            // Every message is written at Debug level, whatever scope is passed.
            log.Debug(message);
        }

        /// <summary>
        /// Returns false if the file cannot be read or parsed; Configure then uses the file as it
        /// is.
        /// </summary>
        private bool LoadXml(string strPath)
        {
            try
            {
                this.xmlDoc = new XmlDataDocument();
                this.xmlDoc.Load(strPath);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the first appender-ref under the first logger element is read, and an empty string
        /// comes back when there is none.
        /// </summary>
        private string GetRootAppender()
        {
            string strResult = "";
            if (null != this.xmlDoc)
            {
                XmlNode root = this.xmlDoc.SelectSingleNode("/log4net/logger/appender-ref");
                if (null != root)
                {
                    strResult = root.Attributes["ref"].Value;
                }
            }
            return strResult;
        }

        /// <summary>
        /// Scans the direct children of the log4net element for the named appender and edits it in
        /// place. It returns true only when that appender has a datePattern, so an appender with
        /// just a file element still leads Configure to use the unedited file.
        /// </summary>
        private bool GetAppenderInfo(string strName)
        {
            if (!string.IsNullOrEmpty(strName))
            {
                XmlNode root = this.xmlDoc.SelectSingleNode("/log4net");
                if (null != root && root.HasChildNodes)
                {
                    for (int i = 0; i < root.ChildNodes.Count; i++)
                    {
                        if (root.ChildNodes[i].Attributes["name"].Value == strName)
                        {
                            XmlNode xmlTemp = root.ChildNodes[i].SelectSingleNode("file");
                            if (null != xmlTemp)
                            {
                                // With RootPath "C:\app" the file value becomes "C:\app\log\".
                                xmlTemp.Attributes["value"].Value = RootPath + "\\log\\";
                            }
                            xmlTemp = root.ChildNodes[i].SelectSingleNode("datePattern");
                            if (null != xmlTemp)
                            {
                                string strValue = xmlTemp.Attributes["value"].Value;
                                // Swaps one fixed token for another. Every letter is
                                // backslash-escaped, so date formatting writes it as literal text.
                                strValue = strValue.Replace(@"\S\t\a\r\t", @"\W\o\r\d\A\d\d\i\n\I\n\s\t\a\l\l");
                                xmlTemp.Attributes["value"].Value = strValue;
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
