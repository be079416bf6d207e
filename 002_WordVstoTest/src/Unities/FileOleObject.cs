/*
 * Represents a linked file as a single hyperlink row in an output worksheet. Init or Generate
 * first puts the file in the current temp directory, and TempFileFullPath records where it went.
 * Without embedded data the file is copied from FilePath; when OleObject exists, its bytes are
 * written out instead. Generate writes the file name into column C of beginRow, links that cell to
 * the temp path and consumes exactly one row. CreateOleObj reads the whole file at FilePath into a
 * new OleObj so the bytes can travel with the object.
 */
using Spire.Xls;
using System;
using System.IO;

namespace WordVstoTest.Unities
{
    public class FileOleObject: OleObjectBase
    {
        /// <summary>
        /// Set only by CopyFile; it stays unchanged when the source file or the embedded data is
        /// missing, so the hyperlink then uses whatever value it already held.
        /// </summary>
        public string TempFileFullPath;

        public override string WOleObjectType => "Book";

        protected override void Generate(GenerateLinkSheeetHelper generateLinkSheeetHelper, Worksheet worksheet, int beginRow, out int savedRow)
        {
            // Without embedded bytes the temp copy comes from an earlier Init; with them, the
            // bytes are written out again here before linking.
            if (this.OleObject == null)
            {
                if (!string.IsNullOrEmpty(Path.GetFileName(this.TempFileFullPath)) )
                {
                    worksheet.Range[beginRow, 3].Text = Path.GetFileName(this.TempFileFullPath);
                }
                // The hyperlink is added even when the file name is empty, in which case the cell
                // text is left as it was.
                SpireGenerateHelper.SetMsExcelHyperlink(worksheet, worksheet.Range[beginRow, 3], this.TempFileFullPath, Path.GetFileName(this.TempFileFullPath), this.Id);
            }
            else
            {
                this.CopyFile();
                if(!string.IsNullOrEmpty(Path.GetFileName(this.TempFileFullPath)) )
                {
                    worksheet.Range[beginRow, 3].Text = Path.GetFileName(this.TempFileFullPath);
                }
                
                SpireGenerateHelper.SetMsExcelHyperlink(worksheet, worksheet.Range[beginRow, 3], this.TempFileFullPath, Path.GetFileName(this.TempFileFullPath), this.Id);
            }
            // The file takes only row beginRow, so the next object starts one row lower.
            savedRow = beginRow + 1;

        }

        public override void Init()
        {
            
            this.CopyFile();
        }
        public void CopyFile()
        {
            
            if (this.OleObject == null)
            {
                string tempFileDir = SpireGenerateHelper.CurTempFileDir;
                string fileName = Path.GetFileName(this.FilePath);
                if (!string.IsNullOrEmpty(this.FilePath) &&File.Exists(this.FilePath) )
                {
                    string tempFilePath = Path.Combine(tempFileDir, fileName);
                    // On a name clash the copy falls back to Id plus the original extension; if
                    // that name is taken too, the existing file is reused without copying.
                    if (File.Exists(tempFilePath))
                    {
                        tempFilePath = Path.Combine(tempFileDir, this.Id + Path.GetExtension(this.FilePath));
                    }
                    if (!File.Exists(tempFilePath))
                    {
                        try
                        {
                            File.Copy(this.FilePath, tempFilePath);
                        }
                        catch (Exception ex)
                        {
                            // A failed copy is only logged, and the target path is still recorded.
                            LogHelper.Info(string.Format("文件{0}拷贝异常：{1}", this.FilePath, ex));
                        }
                    }
                    this.TempFileFullPath = tempFilePath;
                    return;
                }
                LogHelper.Error("关联文件 " + this.FilePath + " 本地文件已经不存在。。。");
                return;
            }
            else
            {
                string tempFileDir = SpireGenerateHelper.CurTempFileDir;
                string fileName = Path.GetFileName(this.OleObject.FilePath);
                if (this.OleObject.OleData != null && this.OleObject.OleData.Length > 0)
                {
                    string tempFilePath = Path.Combine(tempFileDir, fileName);
                    if (File.Exists(tempFilePath))
                    {
                        // The fallback name takes its extension from this.FilePath, not from the
                        // embedded object's path.
                        tempFilePath = Path.Combine(tempFileDir, this.Id + Path.GetExtension(this.FilePath));
                    }
                    if (!File.Exists(tempFilePath))
                    {
                        try
                        {
                            using (FileStream fileStream = new FileStream(tempFilePath, FileMode.Create))
                            {
                                fileStream.Write(this.OleObject.OleData, 0, this.OleObject.OleData.Length);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(string.Format("关联文件{0}生成异常：{1}", this.FilePath, ex));
                        }
                    }
                    this.TempFileFullPath = tempFilePath;
                    return;
                }
                // Empty or missing embedded data leaves TempFileFullPath unchanged.
                LogHelper.Error("关联文件 " + this.FilePath + " OleObject数据为空");
            }
        }
        public override void CreateOleObj()
        {
            try
            {
                // OleObject is assigned before the file is opened, so when opening fails it
                // remains set but OleData is never assigned.
                this.OleObject = new OleObj();
                this.OleObject.FilePath = this.FilePath;
                this.OleObject.AlternativeText = this.WOleObjectType;
                this.OleObject.Name = this.Id;
                using (FileStream fileStream = new FileStream(this.FilePath, FileMode.Open, FileAccess.Read))
                {
                    // The whole file is read into one buffer sized from the stream length.
                    int fileSize = (int)fileStream.Length;
                    byte[] fileBytes = new byte[fileSize];
                    fileStream.Read(fileBytes, 0, fileSize);
                    this.OleObject.OleData = fileBytes;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(string.Format("FileOleObject {0} Exception：{1}", this.FilePath, ex));
            }
        }
    }
}
