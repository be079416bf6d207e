// Stand-in for the terminal's EmHost library: what the host offers a page module. Settings and
// server addresses come from settings of this machine; the user's files, portfolios and
// condition-stock blocks are kept in the user's folder; the usage log is a file there.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using EmAppBase;
using EmBlockMag.Comm;
using Newtonsoft.Json;

namespace EmHost
{
    public enum PortfolioNodeType { Default, Portfolios, Account }

    /// <summary>One node of the user's portfolio tree.</summary>
    public class PortfolioEntry
    {
        public int id { get; set; }
        public string name { get; set; }
        /// <summary>0 for a top-level node.</summary>
        public int parentId { get; set; }
        public PortfolioNodeType nodeType { get; set; }
    }

    public static class PublicInterfaceForModel
    {
        /// <summary>Ids of the three top groups of the portfolio tree.</summary>
        public const int MyManageGroupId = 1;
        public const int MyFollowGroupId = 2;
        public const int AllShareGroupId = 3;

        private static readonly object sync = new object();

        private static string UserFile(string name)
        {
            return Path.Combine(Authentication.UserInfoDir, name);
        }

        /// <summary>A setting of the host by name; empty when it is not set.</summary>
        public static string GetAppSettingValue(string name)
        {
            return AppSettings.Setting(name, string.Empty);
        }

        /// <summary>
        /// The address of a named server: the setting "EmUrl_" + name, else the setting
        /// EmUrlServer (this machine by default) followed by the name.
        /// </summary>
        public static string GetUrlFromUrlServerList(string name)
        {
            string url = AppSettings.Setting("EmUrl_" + name, null);
            if (!string.IsNullOrEmpty(url)) return url;
            return AppSettings.Setting("EmUrlServer", "http://localhost").TrimEnd('/') + "/" + name.ToLowerInvariant();
        }

        /// <summary>Notes a visit to a page of the module in the usage log.</summary>
        public static void UrlUpLoad(string pageName, string userId)
        {
            AppendLog("page\t" + userId + "\t" + pageName);
        }

        public static void RecordBuriedPointLog(BuriedPointEntity entity)
        {
            AppendLog("event\t" + JsonConvert.SerializeObject(entity));
        }

        private static void AppendLog(string line)
        {
            lock (sync) File.AppendAllText(UserFile("usage.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + line + Environment.NewLine);
        }

        /// <summary>The user's portfolio tree, from portfolios.json in the user's folder.</summary>
        public static List<PortfolioEntry> GetProtfolioList()
        {
            string file = UserFile("portfolios.json");
            if (!File.Exists(file)) return new List<PortfolioEntry>();
            return JsonConvert.DeserializeObject<List<PortfolioEntry>>(File.ReadAllText(file)) ?? new List<PortfolioEntry>();
        }

        private static string ConditionStockFile { get { return UserFile("conditionstocks.json"); } }

        internal static List<DataBrowserTempletDataClass> ReadConditionStocks()
        {
            if (!File.Exists(ConditionStockFile)) return new List<DataBrowserTempletDataClass>();
            return JsonConvert.DeserializeObject<List<DataBrowserTempletDataClass>>(File.ReadAllText(ConditionStockFile)) ?? new List<DataBrowserTempletDataClass>();
        }

        /// <summary>Saves the condition-stock block of a template, replacing the one kept for it.</summary>
        public static void UpdateConditionStock(DataBrowserTempletDataClass block)
        {
            lock (sync)
            {
                var list = ReadConditionStocks();
                list.RemoveAll(b => b.templetId == block.templetId);
                list.Add(block);
                File.WriteAllText(ConditionStockFile, JsonConvert.SerializeObject(list));
            }
        }

        public static void DeleteConditionStock(DataBrowserTempletDataClass block)
        {
            lock (sync)
            {
                var list = ReadConditionStocks();
                list.RemoveAll(b => b.templetId == block.templetId);
                File.WriteAllText(ConditionStockFile, JsonConvert.SerializeObject(list));
            }
        }

        /// <summary>The user's file of a type (2 template, 3 custom indicator, 4 favourites), or all of the type.</summary>
        public static DataTable UserFileDownLoad(string fileId, int fileType)
        {
            return DorsaTec.UserFileStore.DownLoad(Authentication.UserID, fileId, fileType);
        }

        /// <summary>Another account's file, as when accounts are merged.</summary>
        public static DataTable UserFileDownLoad(string userId, string fileId, int fileType)
        {
            return DorsaTec.UserFileStore.DownLoad(userId ?? Authentication.UserID, fileId, fileType);
        }

        /// <summary>Operation 1 stores the file's base64 content, 3 deletes it.</summary>
        public static DataTable UserFileUpLoad(string fileId, int operation, int fileType, string content, string fileName)
        {
            return DorsaTec.UserFileStore.UpLoad(Authentication.UserID, fileId, operation, fileType, content, fileName);
        }

        public static DataTable UserFileUpLoad(string userId, string fileId, int operation, int fileType, string content, string fileName)
        {
            return DorsaTec.UserFileStore.UpLoad(userId ?? Authentication.UserID, fileId, operation, fileType, content, fileName);
        }
    }
}
