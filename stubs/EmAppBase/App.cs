// Stand-in for the terminal's EmAppBase library: the host services a page asks for
// (ServiceHelper, IApp, AppHost, AppRender, logging). The terminal itself is not here; the
// page's host registers its IApp, else a plain one keeps the folders under one directory of
// this machine, named by the setting EmTerminalHome (app setting or environment variable).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Windows.Forms;

namespace EmAppBase
{
    public enum MessageBoxButtonType { OK, Ok = OK }

    public enum MessageBoxFormType { MessageBox, Alert, InformationInfo, SingleInformation, WarningOk }

    public interface IApp
    {
        Form MainForm { get; }
        string BinDir { get; }
        string DataDir { get; }
        string MdataDir { get; }
        string SdataDir { get; }
        string ConfigDir { get; }
        DorsaTec.DataQuery DataQuery { get; }
        void OpenPage(string title, string url, bool newWindow, IntPtr parent = default(IntPtr));
        DialogResult ShowMessageBox(string title, string text, MessageBoxButtonType buttons = MessageBoxButtonType.OK, MessageBoxFormType formType = MessageBoxFormType.MessageBox);
    }

    /// <summary>The services the host offers, by interface.</summary>
    public static class ServiceHelper
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static void Register<T>(T service) where T : class
        {
            lock (services) services[typeof(T)] = service;
        }

        public static T GetService<T>() where T : class
        {
            lock (services)
            {
                object service;
                if (!services.TryGetValue(typeof(T), out service))
                {
                    if (typeof(T) == typeof(IApp)) service = new LocalApp();
                    else if (typeof(T) == typeof(IPortfoliosService)) service = new LocalPortfoliosService();
                    else if (typeof(T) == typeof(EmBlockService.IBlockService)) service = new EmBlockService.LocalBlockService();
                    if (service != null) services[typeof(T)] = service;
                }
                return service as T;
            }
        }
    }

    /// <summary>The folders of this machine that stand for the terminal's.</summary>
    public static class AppSettings
    {
        public static string Setting(string name, string fallback)
        {
            string value = null;
            try { value = ConfigurationManager.AppSettings[name]; } catch (ConfigurationErrorsException) { }
            if (string.IsNullOrEmpty(value)) value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static string Home
        {
            get { return Setting("EmTerminalHome", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "terminal")); }
        }

        public static string Folder(string name)
        {
            string dir = Path.Combine(Home, name);
            Directory.CreateDirectory(dir);
            return dir + Path.DirectorySeparatorChar;
        }
    }

    /// <summary>A plain host: no main window of its own, pages opened are logged.</summary>
    public class LocalApp : IApp
    {
        private DorsaTec.DataQuery dataQuery;

        public Form MainForm { get { return Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null; } }
        public string BinDir { get { return AppSettings.Folder("bin"); } }
        public string DataDir { get { return AppSettings.Folder("data"); } }
        public string MdataDir { get { return AppSettings.Folder(Path.Combine("data", "mdata")); } }
        public string SdataDir { get { return AppSettings.Folder(Path.Combine("data", "sdata")); } }
        public string ConfigDir { get { return AppSettings.Folder("config"); } }
        public DorsaTec.DataQuery DataQuery
        {
            get { return dataQuery ?? (dataQuery = new DorsaTec.DataQuery()); }
        }

        public void OpenPage(string title, string url, bool newWindow, IntPtr parent = default(IntPtr))
        {
            AppBaseLog.WriteAppBaseLog("OpenPage " + title + " " + url);
        }

        public DialogResult ShowMessageBox(string title, string text, MessageBoxButtonType buttons = MessageBoxButtonType.OK, MessageBoxFormType formType = MessageBoxFormType.MessageBox)
        {
            MessageBoxIcon icon = formType == MessageBoxFormType.Alert || formType == MessageBoxFormType.WarningOk
                ? MessageBoxIcon.Warning : MessageBoxIcon.Information;
            return MessageBox.Show(text, title, MessageBoxButtons.OK, icon);
        }
    }

    /// <summary>The host's state.</summary>
    public static class AppHost
    {
        /// <summary>Set by the host while it closes.</summary>
        public static bool IsExit { get; set; }
    }

    /// <summary>
    /// The host's skin: forms added here take the host's colours. The stand-in host has no skin
    /// of its own, so forms keep the colours they set.
    /// </summary>
    public static class AppRender
    {
        public static void AddToRender(Control control, bool withChildren)
        {
        }
    }

    public static class AppBaseLog
    {
        public static void WriteAppBaseLog(string message)
        {
            TalteFen.Write("AppBase：", message, TalteFenType.File);
        }
    }

    public enum TalteFenType { File }

    /// <summary>The host's log: lines go to a file in the log folder of this machine.</summary>
    public static class TalteFen
    {
        private static readonly object sync = new object();

        public static void Write(string title, string message, TalteFenType type)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + title + message;
            lock (sync)
            {
                try { File.AppendAllText(Path.Combine(AppSettings.Folder("log"), DateTime.Now.ToString("yyyyMMdd") + ".log"), line + Environment.NewLine); }
                catch (IOException) { }
            }
        }
    }
}
