/*
 * Places a file in the output as a hyperlink to a copy in the temporary directory. CreateOleObj
 * reads the whole file at FilePath into OleObject.OleData. CopyFile writes a copy to
 * SpireGenerateHelper.CurTempFileDir and records its path in TempFileFullPath: it copies the
 * original file from disk when there is no OleObject, and otherwise writes the stored bytes.
 * Generate then puts the file name and a hyperlink to that copy in column 3 of beginRow.
 */
using System;
using System.IO;
using System.Web;
using Spire.Xls;
using Worksheet = Spire.Xls.Worksheet;

namespace WordVstoTest.Unities
{
    public class FileOleObject : OleObjectBase
    {
        public override string WOleObjectType => "Book";
        /// <summary>
        /// Set only by CopyFile. It stays null when the source file is missing or the stored bytes
        /// are empty, and then Generate writes no file name text.
        /// </summary>
        public string TempFileFullPath;

        /// <summary>
        /// Without an OleObject, this relies on TempFileFullPath having been set by an earlier
        /// CopyFile, for example through Init.
        /// </summary>
        protected override void Generate(GenerateLinkSheeetHelper generateLinkSheeetHelper, Worksheet worksheet, int beginRow, out int savedRow)
        {
            if (OleObject == null)
            {
                if (!string.IsNullOrEmpty(Path.GetFileName(TempFileFullPath)))
                {
                    worksheet.Range[beginRow, 3].Text = Path.GetFileName(TempFileFullPath);
                }
                SpireGenerateHelper.SetMsExcelHyperlink(worksheet, worksheet.Range[beginRow, 3], TempFileFullPath, Path.GetFileName(TempFileFullPath), Id);

            }
            else
            {
                // Writes the stored bytes to disk so that TempFileFullPath names an actual file
                // before the link is set.
                CopyFile();
                if (!string.IsNullOrEmpty(Path.GetFileName(TempFileFullPath)))
                {
                    worksheet.Range[beginRow, 3].Text = Path.GetFileName(TempFileFullPath);
                }
                SpireGenerateHelper.SetMsExcelHyperlink(worksheet, worksheet.Range[beginRow, 3], TempFileFullPath, Path.GetFileName(TempFileFullPath), Id);
            }
            // Both branches use exactly one row.
            savedRow = beginRow + 1;
        }

        public override void Init()
        {
            CopyFile();
        }
        public void CopyFile()
        {
            // The source is chosen by whether OleObject exists: the file on disk at FilePath, or
            // the bytes held in OleObject.OleData.
            if (OleObject == null)
            {
                var curDir = SpireGenerateHelper.CurTempFileDir;
                var filename = Path.GetFileName(FilePath);
                if (!string.IsNullOrEmpty(FilePath) && File.Exists(FilePath))
                {
                    var savedPath = Path.Combine(curDir, filename);
                    // On a name clash, it falls back to Id plus FilePath's extension. For example,
                    // if "report.xlsx" is already taken and Id is "abc", the copy becomes
                    // "abc.xlsx". If that name exists too, nothing is copied and the existing file
                    // is reused.
                    if (File.Exists(savedPath))
                    {
                        savedPath = Path.Combine(curDir, this.Id + Path.GetExtension(this.FilePath));
                    }
                    if (!File.Exists(savedPath))
                    {
                        try
                        {
                            File.Copy(FilePath, savedPath);
                        }
                        catch (Exception ex)
                        {
                            // A failed copy is only logged. TempFileFullPath is still set to the
                            // intended target path.
                            LogHelper.Info(String.Format("文件{0}拷贝异常：{1}", FilePath, ex));
                        }

                    }
                    TempFileFullPath = savedPath;
                }
                else
                {
                    LogHelper.Error("关联文件 " + FilePath + " 本地文件已经不存在。。。");
                }

            }
            else
            {
                var curDir = SpireGenerateHelper.CurTempFileDir;
                var filename = Path.GetFileName(OleObject.FilePath);
                if (OleObject.OleData != null && OleObject.OleData.Length > 0)
                {
                    // The first name comes from OleObject.FilePath, while the fallback name takes
                    // its extension from this.FilePath.
                    var savedPath = Path.Combine(curDir, filename);
                    if (File.Exists(savedPath))
                    {
                        savedPath = Path.Combine(curDir, this.Id + Path.GetExtension(this.FilePath));
                    }
                    if (!File.Exists(savedPath))
                    {
                        try
                        {
                            using (var saveStream = new FileStream(savedPath, FileMode.Create))
                            {
                                saveStream.Write(OleObject.OleData, 0, OleObject.OleData.Length);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(String.Format("关联文件{0}生成异常：{1}", FilePath, ex));
                        }

                    }
                    TempFileFullPath = savedPath;
                }
                else
                {
                    LogHelper.Error("关联文件 " + FilePath + " OleObject数据为空");
                }
            }
        }

        /// <summary>
        /// OleObject is assigned before the file is read. If reading throws, OleObject exists with
        /// no data, and CopyFile later logs that the data is empty. The file size is cast to int,
        /// and the bytes are read with a single Read call.
        /// </summary>
        public override void CreateOleObj()
        {
            try
            {
                OleObject = new OleObj();
                OleObject.FilePath = FilePath;
                OleObject.AlternativeText = WOleObjectType;
                OleObject.Name = Id;

                using (FileStream fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                {
                    int fileSize = (int)fileStream.Length;
                    byte[] bookBytes = new byte[fileSize];
                    fileStream.Read(bookBytes, 0, fileSize);
                    OleObject.OleData = bookBytes;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(string.Format("FileOleObject {0} Exception：{1}", FilePath, ex));
            }
        }



    }
}
