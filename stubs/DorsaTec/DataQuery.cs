// Stand-in for the terminal's DorsaTec library: DataQuery, the page's way to the terminal's data
// server. The server is not here: each query is handed to the IDataServer set in
// DataQuery.Server, else to the data service stand-in (DataService.DataServer.Default). Users' own
// files, which the server keeps per user, are kept by UserFileStore in a folder of this machine.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DorsaTec
{
    /// <summary>One table asked of the server by name.</summary>
    public class DataTransmission
    {
        public string DataSource { get; set; }
        public string DataTableName { get; set; }
    }

    /// <summary>What answers the page's queries.</summary>
    public interface IDataServer
    {
        /// <summary>A request text answered in bytes (indicator JSON, binary value tables).</summary>
        byte[] QueryBytes(string request);
        /// <summary>A request text answered in tables (reports).</summary>
        DataSet QueryDataSet(string request);
        /// <summary>Whole tables, by name.</summary>
        DataSet Query(List<DataTransmission> tables);
        /// <summary>An HTTP report address, answered in bytes.</summary>
        byte[] QueryHttp(string url);
    }

    public class DataQuery
    {
        /// <summary>The server this machine's queries go to; set by the data service stand-in.</summary>
        public static IDataServer Server { get; set; }

        public byte[] QueryBytes(string request)
        {
            var server = Server ?? DataService.DataServer.Default;
            return server.QueryBytes(request);
        }

        public DataSet QueryDataSet(string request)
        {
            var server = Server ?? DataService.DataServer.Default;
            return server.QueryDataSet(request);
        }

        public DataSet Query(List<DataTransmission> tables)
        {
            var server = Server ?? DataService.DataServer.Default;
            return server.Query(tables);
        }

        public byte[] QueryHttp(string url, int timeoutMilliseconds)
        {
            var server = Server ?? DataService.DataServer.Default;
            return server.QueryHttp(url);
        }

        /// <summary>
        /// The user-file operation named by a serialized Dictionary of string to string (UserID,
        /// FileID, OperationType 1 upload / 3 delete / 4 download, FileType, FileContent, FileName);
        /// answered with a DataSet holding the result table.
        /// </summary>
        public object QueryUserDataNew(byte[] condition)
        {
            Dictionary<string, string> dict;
            using (var stream = new MemoryStream(condition))
                dict = (Dictionary<string, string>)new BinaryFormatter().Deserialize(stream);
            string value;
            string userId = dict.TryGetValue("UserID", out value) ? value : null;
            string fileId = dict.TryGetValue("FileID", out value) ? value : null;
            int operation = dict.TryGetValue("OperationType", out value) ? int.Parse(value) : 4;
            int fileType = dict.TryGetValue("FileType", out value) ? int.Parse(value) : 0;
            string content = dict.TryGetValue("FileContent", out value) ? value : null;
            string fileName = dict.TryGetValue("FileName", out value) ? value : null;
            DataTable table = operation == 4
                ? UserFileStore.DownLoad(userId, fileId, fileType)
                : UserFileStore.UpLoad(userId, fileId, operation, fileType, content, fileName);
            var set = new DataSet();
            set.Tables.Add(table);
            return set;
        }
    }

    /// <summary>
    /// Users' files as the server keeps them: one folder per user and file type, a file's content
    /// (base64 text) under its id, its name beside it. The root is the setting EmUserFileStore,
    /// else "userfiles" in the terminal folder (EmTerminalHome, else "terminal" beside the program).
    /// </summary>
    public static class UserFileStore
    {
        public const int Succeeded = 1;
        public const int Failed = 2;
        public const int NoData = 3;

        private static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("EmUserFileStore");
                if (!string.IsNullOrEmpty(root)) return root;
                return Path.Combine(TerminalHome, "userfiles");
            }
        }

        /// <summary>The terminal folder: the setting EmTerminalHome, else "terminal" beside the program.</summary>
        internal static string TerminalHome
        {
            get
            {
                string home = Environment.GetEnvironmentVariable("EmTerminalHome");
                return string.IsNullOrEmpty(home) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "terminal") : home;
            }
        }

        private static string Folder(string userId, int fileType)
        {
            string dir = Path.Combine(Root, string.IsNullOrEmpty(userId) ? "_" : userId, fileType.ToString());
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static DataTable NewTable()
        {
            var table = new DataTable("UserFile");
            table.Columns.Add("FileID", typeof(string));
            table.Columns.Add("FileName", typeof(string));
            table.Columns.Add("FileContent", typeof(string));
            table.Columns.Add("ResultState", typeof(int));
            return table;
        }

        /// <summary>Operation 1 writes the file (a new id when none is given), 3 deletes it.</summary>
        public static DataTable UpLoad(string userId, string fileId, int operation, int fileType, string content, string fileName)
        {
            DataTable table = NewTable();
            if (string.IsNullOrEmpty(fileId)) fileId = Guid.NewGuid().ToString();
            string dir = Folder(userId, fileType);
            string file = Path.Combine(dir, fileId + ".dat");
            try
            {
                if (operation == 3)
                {
                    File.Delete(file);
                    File.Delete(Path.ChangeExtension(file, ".name"));
                }
                else
                {
                    File.WriteAllText(file, content ?? string.Empty);
                    File.WriteAllText(Path.ChangeExtension(file, ".name"), fileName ?? string.Empty);
                }
                table.Rows.Add(fileId, fileName, null, Succeeded);
            }
            catch (IOException)
            {
                table.Rows.Add(fileId, fileName, null, Failed);
            }
            return table;
        }

        /// <summary>The file asked for, or every file of the type when no id is given.</summary>
        public static DataTable DownLoad(string userId, string fileId, int fileType)
        {
            DataTable table = NewTable();
            string dir = Folder(userId, fileType);
            IEnumerable<string> files = string.IsNullOrEmpty(fileId)
                ? Directory.GetFiles(dir, "*.dat")
                : new[] { Path.Combine(dir, fileId + ".dat") };
            foreach (string file in files)
            {
                string id = Path.GetFileNameWithoutExtension(file);
                if (!File.Exists(file))
                {
                    table.Rows.Add(id, null, null, NoData);
                    continue;
                }
                string nameFile = Path.ChangeExtension(file, ".name");
                table.Rows.Add(id, File.Exists(nameFile) ? File.ReadAllText(nameFile) : string.Empty, File.ReadAllText(file), Succeeded);
            }
            return table;
        }
    }
}
