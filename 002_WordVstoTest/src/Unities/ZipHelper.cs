using System;
using System.IO;
using System.IO.Compression;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// 压缩文件夹; files that cannot be read (locked or protected) are left out and logged.
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// Zips every file under sourceDir into zipPath; with includeBaseDirectory the entries sit
        /// under the folder's own name.
        /// </summary>
        public void CreatZip(string sourceDir, string zipPath, CompressionLevel compressionLevel, bool includeBaseDirectory)
        {
            var root = new DirectoryInfo(sourceDir);
            string basePath = includeBaseDirectory ? root.Parent?.FullName ?? root.FullName : root.FullName;
            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var file in root.GetFiles("*", SearchOption.AllDirectories))
                {
                    string entryName = file.FullName.Substring(basePath.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Replace('\\', '/');
                    try
                    {
                        using (var input = file.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            var entry = zip.CreateEntry(entryName, compressionLevel);
                            entry.LastWriteTime = file.LastWriteTime;
                            using (var output = entry.Open())
                            {
                                input.CopyTo(output);
                            }
                        }
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        LogHelper.Error($"CreatZip skip {file.FullName}", ex);
                    }
                }
            }
        }
    }
}
