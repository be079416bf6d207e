// Stand-in for the terminal's EmAppBase user data sync (UserDataManagerAbstractClass and its
// TemplateList), the shell's template list (ClientMyTemplateService) and its usage log entry
// (BuriedPointEntity). The user's cloud store is a folder of this machine: uploads copy the local
// file there with its version, downloads copy it back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EmAppBase
{
    public enum ModuleType { OptionCalculate }

    public enum FileType { Json }

    public class TemplateList
    {
        public string ListID { get; set; }
        public string ListName { get; set; }
        public int NewVersion { get; set; }
        public int LocalVersion { get; set; }
        public FileType FileType { get; set; }
        public byte[] Contents { get; set; }
    }

    public abstract class UserDataManagerAbstractClass
    {
        private ModuleType moduleType;

        /// <summary>Lists on the cloud store are answered here, after GetTemplateListInfo.</summary>
        public abstract void UserDataCm_TemplateListInfoCallBackEvent(List<TemplateList> lists);

        /// <summary>Download done: the lists fetched, status 0 when all came, 1 otherwise.</summary>
        public abstract void UserDataCm_DataDownLoadCompletedEvent(List<TemplateList> lists, int loadStatus);

        /// <summary>Upload done: the lists sent with their new versions, status 0 when all went.</summary>
        public abstract void UserDataCm_DataUpLoadHandlerEvent(List<TemplateList> lists, int status);

        private string CloudDir
        {
            get { return AppSettings.Folder(Path.Combine("userdata-store", Authentication.UserID, moduleType.ToString())); }
        }

        private string LocalDir
        {
            get
            {
                string dir = Path.Combine(Authentication.UserInfoDir, "UserData", moduleType.ToString());
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        private static int ReadVersion(string file)
        {
            int version;
            return File.Exists(file) && int.TryParse(File.ReadAllText(file).Trim(), out version) ? version : 0;
        }

        /// <summary>Asks the cloud store which lists it holds for the module.</summary>
        public void GetTemplateListInfo(ModuleType type)
        {
            moduleType = type;
            var lists = new List<TemplateList>();
            foreach (string file in Directory.GetFiles(CloudDir, "*.dat"))
            {
                string id = Path.GetFileNameWithoutExtension(file);
                lists.Add(new TemplateList { ListID = id, ListName = id, NewVersion = ReadVersion(Path.ChangeExtension(file, ".ver")) });
            }
            // The terminal answers later, through the asking window's message loop.
            var context = System.Threading.SynchronizationContext.Current;
            if (context != null) context.Post(state => UserDataCm_TemplateListInfoCallBackEvent(lists), null);
            else UserDataCm_TemplateListInfoCallBackEvent(lists);
        }

        /// <summary>Copies each list from the cloud store to the local folder.</summary>
        public void UserDataDownLoad(List<TemplateList> lists)
        {
            int status = 0;
            var done = new List<TemplateList>();
            foreach (var list in lists)
            {
                string src = Path.Combine(CloudDir, list.ListID + ".dat");
                if (!File.Exists(src)) { status = 1; continue; }
                File.Copy(src, Path.Combine(LocalDir, list.ListID + ".dat"), true);
                list.NewVersion = ReadVersion(Path.Combine(CloudDir, list.ListID + ".ver"));
                done.Add(list);
            }
            UserDataCm_DataDownLoadCompletedEvent(done, status);
        }

        /// <summary>Sends each list to the cloud store under the version it names.</summary>
        public void UserDataUpLoad(List<TemplateList> lists)
        {
            int status = 0;
            foreach (var list in lists)
            {
                byte[] content = list.Contents;
                string local = Path.Combine(LocalDir, list.ListID + ".dat");
                if (content == null && File.Exists(local)) content = File.ReadAllBytes(local);
                if (content == null) { status = 1; continue; }
                File.WriteAllBytes(Path.Combine(CloudDir, list.ListID + ".dat"), content);
                File.WriteAllText(Path.Combine(CloudDir, list.ListID + ".ver"), list.NewVersion.ToString());
            }
            UserDataCm_DataUpLoadHandlerEvent(lists, status);
        }

        /// <summary>Writes each list's contents to the local folder.</summary>
        public Dictionary<string, bool> SaveFileContent(List<TemplateList> lists)
        {
            var result = new Dictionary<string, bool>();
            foreach (var list in lists)
            {
                try
                {
                    File.WriteAllBytes(Path.Combine(LocalDir, list.ListID + ".dat"), list.Contents ?? new byte[0]);
                    result[list.ListID] = true;
                }
                catch (IOException)
                {
                    result[list.ListID] = false;
                }
            }
            return result;
        }

        /// <summary>Reads each list's local contents, null where there is none.</summary>
        public Dictionary<string, object> GetFileContents(List<TemplateList> lists)
        {
            var result = new Dictionary<string, object>();
            foreach (var list in lists)
            {
                string file = Path.Combine(LocalDir, list.ListID + ".dat");
                result[list.ListID] = File.Exists(file) ? File.ReadAllBytes(file) : null;
            }
            return result;
        }
    }

    /// <summary>The shell's "my templates" list, kept in the user's folder.</summary>
    public static class ClientMyTemplateService
    {
        public struct stTemplatesInfo
        {
            public string ID;
            public string name;
            public int nType;
            public string URL;
        }

        /// <summary>The page says its templates changed; the shell here has no list of them to refresh.</summary>
        public static void TemplatesUpdate()
        {
        }

        /// <summary>Counts one use of the template, in the user's folder.</summary>
        public static void AddTemplatesFrequency(string templateId, int type)
        {
            string file = Path.Combine(Authentication.UserInfoDir, "TemplatesFrequency.txt");
            File.AppendAllText(file, type + "\t" + templateId + "\t" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine, Encoding.UTF8);
        }
    }

    /// <summary>One entry of the usage log.</summary>
    public class BuriedPointEntity
    {
        public string UserID { get; set; }
        public string EventName { get; set; }
        public string EventTime { get; set; }
        public string ModuleSource { get; set; }
        public string ModuleType { get; set; }
        public string ModuleName { get; set; }
        public string ModuleId { get; set; }
        public string ColumnId { get; set; }
        public string ObjectId { get; set; }
    }
}
