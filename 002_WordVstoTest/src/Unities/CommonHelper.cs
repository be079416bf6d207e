/*
 * Gathers static helpers for a Word add-in. They turn WinRT async operations and the add-in's
 * synchronization-context scheduler into blocking calls, shrink and serialize WPF bitmaps, and
 * copy association entities. They also resolve and create temp folders, copy and delete temp
 * files, convert workbooks through Excel automation, and read and write report-editor settings in
 * the profile file at ImageHelper.ConfigPath. The path properties chain lazily: CopyFilePath and
 * the per-document paths build on RootPath, which builds on DirPath, and the cached ones keep
 * their value in static fields. The per-document paths also rewrite TempFilePath on the add-in's
 * shared ConfigInfo. SaveDetailSetInfo and GetDetailSetInfo pair the individual setting accessors
 * into one round trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Windows.Foundation;
using WordVstoTest.Entity;
using WordVstoTest.ViewModels;

namespace WordVstoTest.Unities
{
    public static class CommonHelper
    {
        /// <summary>
        /// Caches the clipboard temp folder once CopyFilePath has built it; while it is null or
        /// empty, the getter rebuilds it.
        /// </summary>
        private static string _copyFilePath;
        /// <summary>
        /// Public, so outside code can preset or reset the root; RootPath only recomputes it when
        /// it is null or empty.
        /// </summary>
        public static string _rootPath;
        /// <summary>
        /// Caches the parent of the folder that holds the executing assembly, computed once by
        /// DirPath.
        /// </summary>
        private static string _dirPath;

        /// <summary>
        /// 异步执行代码块，在异步完成后运行
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="opeartion">操作对象</param>
        /// <param name="action">异步完成后的代码块</param>
        public static void RunAwait<T>(this IAsyncOperation<T> aysncOpeartion, Action<T> action)
        {
            // The Task from the other overload is dropped here; callers that want to inspect it,
            // including any exception it captured, use the out overload.
            Task syncTask;
            RunAwait(aysncOpeartion, action, out syncTask);
        }

        /// <summary>
        /// Blocks the calling thread until the WinRT operation completes, then runs action with its
        /// result on the same thread. A null operation does nothing, leaves syncTask null and never
        /// calls action.
        /// </summary>
        public static void RunAwait<T>(this IAsyncOperation<T> aysncOpeartion, Action<T> action, out Task syncTask)
        {
            syncTask = null;
            if (aysncOpeartion != null)
            {
                // The thread id is logged before and after, and both lines come from the same
                // thread because the whole wait happens inline.
                LogHelper.Info(string.Format("{0} : RunAwait", System.Threading.Thread.CurrentThread.ManagedThreadId));
                // AsTask lets completion be awaited with ordinary Task methods instead of the
                // WinRT Completed callback.
                var operationTask = aysncOpeartion.AsTask();
                // The work is wrapped in a Task so that it can be started with RunSynchronously
                // and handed out through syncTask.
                syncTask = new Task(() =>
                {
                    // If the operation faults or is cancelled, WaitAll throws inside this task and
                    // action is not called; RunSynchronously stores that exception in syncTask
                    // rather than rethrowing it to the caller.
                    Task.WaitAll(operationTask);
                    // GetResults is read from the WinRT operation itself and is only valid after
                    // completion, which the wait above guarantees.
                    T result = aysncOpeartion.GetResults();
                    action.Invoke(result);
                });

                // RunSynchronously returns only after the body has finished, normally running it
                // inline on the calling thread, so RunAwait returns after action has run.
                syncTask.RunSynchronously();
                LogHelper.Info(string.Format("{0} : RunAwait End!", System.Threading.Thread.CurrentThread.ManagedThreadId));
            }
        }

        /// <summary>
        /// Queues action onto the add-in's SyncContextTaskScheduler and blocks the caller until it
        /// has finished, so a background thread can run work on the context that scheduler targets.
        /// </summary>
        public static void RunSyncTaskToDispatcher(Action action)
        {
            // The token comes from a fresh source that nothing cancels, so the task always runs
            // once scheduled.
            Task _t = Task.Factory.StartNew(() =>
            {
                action();
            }, new System.Threading.CancellationTokenSource().Token, TaskCreationOptions.None, Globals.ThisAddIn.SyncContextTaskScheduler);
            // WaitAll rethrows any exception from action wrapped in an AggregateException.
            Task.WaitAll(_t);
        }

        /// <summary>
        /// Scales img through a TransformedBitmap and copies the result into a new WriteableBitmap.
        /// With factors 0.5 and 0.5, a 480x160 bitmap becomes 240x80.
        /// </summary>
        private static WriteableBitmap resize_image(WriteableBitmap img, double scaleX, double scaleY)
        {
            var ts = new System.Windows.Media.ScaleTransform(scaleX, scaleY);
            var resizedBm = new TransformedBitmap(img, ts);
            return convert_BitmapSource_to_WriteableBitmap(resizedBm);
        }

        /// <summary>
        /// Copies every pixel of source into a new WriteableBitmap of the same size, DPI and pixel
        /// format, with no palette. Stride is bytes per row: a 240-pixel-wide 32-bit image gives
        /// 240 * (32 / 8) = 960, and the buffer holds 960 times the pixel height bytes.
        /// </summary>
        private static WriteableBitmap convert_BitmapSource_to_WriteableBitmap(BitmapSource source)
        {
            //Calculate stride of source
            int stride = source.PixelWidth * (source.Format.BitsPerPixel / 8);

            //Create data array to hold source pixel data
            byte[] data = new byte[stride * source.PixelHeight];

            //Copy source image pixels to the data array
            source.CopyPixels(data, stride, 0);

            //Create WriteableBitmap to copy the pixel data to.      
            WriteableBitmap target = new WriteableBitmap(
                source.PixelWidth,
                source.PixelHeight,
                source.DpiX, source.DpiY,
                source.Format, null);

            //Write the pixel data to the WriteableBitmap.
            target.WritePixels(
                new System.Windows.Int32Rect(0, 0, source.PixelWidth, source.PixelHeight),
                data, stride, 0);

            return target;
        }

        /// <summary>
        /// Loads an image fully into memory, then shrinks it when it is larger than maxWidth by
        /// maxHeight. For example, 480x160 against 240x160 gives factors 0.5 and 1.0, and the
        /// smaller one, 0.5, is applied to both sides. baseSource
        /// always receives the full-size bitmap.
        /// </summary>
        public static BitmapSource ConvertStreamToBitmapSource(Stream stream, out BitmapSource baseSource, int maxWidth = 240, int maxHeight = 160)
        {
            // BitmapCacheOption.OnLoad decodes the whole image now, so the caller can close the
            // stream once this method returns.
            var bitmapSourceDpi = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

            // The two ratios start at 1.0, and scale stays 1.0 unless the image exceeds a limit.
            double originWith = 1.0;
            double originHeight = 1.0;
            double scale = 1.0;
            bool needResizeFlag = false;

            // Either side over its limit triggers shrinking. An image exactly maxWidth by
            // maxHeight, or smaller, keeps its size, and no image is ever enlarged.
            if (bitmapSourceDpi.PixelWidth > maxWidth || bitmapSourceDpi.PixelHeight > maxHeight)
            {
                //需要重置size
                originWith = maxWidth * 1.0 / bitmapSourceDpi.PixelWidth;
                originHeight = maxHeight * 1.0 / bitmapSourceDpi.PixelHeight;
                needResizeFlag = true;

                // Taking the smaller ratio keeps the aspect ratio and fits both limits. A 300x400
                // image against 240x160 gives ratios 0.8 and 0.4, so scale 0.4 yields 120x160.
                scale = Math.Min(originWith, originHeight);
            }

            // A WriteableBitmap copy of the decoded frame serves both as the full-size baseSource
            // and as the input to resizing.
            WriteableBitmap bms = new WriteableBitmap(bitmapSourceDpi);

            BitmapSource bitmap = bms;
            baseSource = bms;
            if (needResizeFlag)
            {
                bitmap = resize_image(bms, scale, scale);
            }
            // Round-trips the chosen bitmap through BMP encoding in memory and decodes it back
            // with OnLoad. The returned frame then holds its own decoded pixels, independent of
            // the WriteableBitmap and TransformedBitmap, and stays valid after the memory stream
            // is disposed.
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmap));
                enc.Save(outStream);
                // Rewinds so the decoder reads the bytes that were just written.
                outStream.Position = 0;
                bitmap = BitmapFrame.Create(outStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
            return bitmap;
        }

        /// <summary>
        /// Encodes the bitmap as PNG through ImageSourceToByteArray and returns Base64 text. A null
        /// bitmap yields null bytes, which Convert.ToBase64String rejects with
        /// ArgumentNullException.
        /// </summary>
        public static string ImageSourceToBase64Str(this BitmapSource imageSrc)
        {
            var temp = imageSrc.ImageSourceToByteArray();
            return Convert.ToBase64String(temp);
        }

        /// <summary>
        /// Inverse of ImageSourceToBase64Str. Text that is not valid Base64 throws FormatException
        /// before any image decoding starts.
        /// </summary>
        public static BitmapSource Base64StrToImageSource(this string base64str)
        {
            byte[] bytes = Convert.FromBase64String(base64str);
            return bytes.ByteArrayToImageSource();
        }

        /// <summary>
        /// Encodes the bitmap as a single-frame PNG and returns the encoded bytes; null input
        /// returns null.
        /// </summary>
        public static byte[] ImageSourceToByteArray(this BitmapSource imageSrc)
        {
            byte[] data;
            if (imageSrc != null)
            {
                BitmapSource temp = imageSrc;
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(temp));
                using (MemoryStream ms = new MemoryStream())
                {
                    encoder.Save(ms);
                    // ToArray copies the written bytes, so the array stays valid after the stream
                    // is disposed.
                    data = ms.ToArray();
                }
            }
            else
            {
                return null;
            }
            return data;
        }

        /// <summary>
        /// Decodes the bytes with OnLoad so the frame is fully read before the using block disposes
        /// the stream. Null bytes make the MemoryStream constructor throw.
        /// </summary>
        public static BitmapSource ByteArrayToImageSource(this byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>
        /// Copies an association entity and clones each source entry through the SourceInfoEntity
        /// overload. Null input returns null.
        /// </summary>
        public static ChoiceAssociationInfoEntity Clone(this ChoiceAssociationInfoEntity entity)
        {
            ChoiceAssociationInfoEntity clone = new ChoiceAssociationInfoEntity();
            if (entity == null)
            {
                clone = null;
            }
            else
            {
                // Clearing BMark and BKRange leaves the copy unattached to any bookmark or range.
                clone.BMark = null;
                clone.BKRange = null;
                clone.PageNo = entity.PageNo;
                clone.ID = entity.ID;
                clone.Associate = entity.Associate;
                clone.Name = entity.Name;
                clone.SourceRemark = entity.SourceRemark;
                clone.Auditing = entity.Auditing;
                clone.AuditingDesc = entity.AuditingDesc;
                clone.IsFromAuditing = entity.IsFromAuditing;
                clone.IsThreeTableType = entity.IsThreeTableType;
                // A new list is built even when the original has none, so the copy's
                // AssociateFiles is never null.
                List<SourceInfoEntity> entities = new List<SourceInfoEntity>();
                if (entity.AssociateFiles != null)
                {
                    foreach (var child in entity.AssociateFiles)
                    {
                        entities.Add(child.Clone());
                    }
                }
                clone.AssociateFiles = entities;
            }
            return clone;
        }

        /// <summary>
        /// Copies a source entry. Values are assigned directly, so any reference-typed one among
        /// them, such as Data if it is one, is shared with the original rather than duplicated. A
        /// null input returns null.
        /// </summary>
        public static SourceInfoEntity Clone(this SourceInfoEntity entity)
        {
            SourceInfoEntity clone = new SourceInfoEntity();
            if (entity == null)
            {
                clone = null;
            }
            else
            {
                clone.FileCopyPath = entity.FileCopyPath;
                clone.Path = entity.Path;
                clone.SheetName = entity.SheetName;
                clone.Area = entity.Area;
                clone.SourceType = entity.SourceType;
                clone.ClipBoardData = null; //剪贴板数据不需要复制
                clone.CustomData = null;//自定义数据
                clone.Data = entity.Data;
                clone.ID = entity.ID;
                clone.SourceMark = entity.SourceMark;
                clone.AssociateType = entity.AssociateType;
                clone.IsChartData = entity.IsChartData;
                // MarkInfo entries are rebuilt rather than shared, so edits to the copy's marks do
                // not reach the original. Only DescStr, DownLoadPath and IsWebUrl are carried, and
                // a null list becomes empty.
                clone.MarkInfoList = new List<MarkInfo>();
                if (entity.MarkInfoList != null)
                {
                    foreach (var info in entity.MarkInfoList)
                    {
                        clone.MarkInfoList.Add(new MarkInfo()
                        {
                            DescStr = info.DescStr,
                            DownLoadPath = info.DownLoadPath,
                            IsWebUrl = info.IsWebUrl
                        });
                    }
                }
            }
            return clone;
        }

        /// <summary>
        /// Differs from Clone in two ways. Auditing and IsThreeTableType are not copied and keep
        /// whatever a new ChoiceAssociationInfoEntity starts with, and each source entry goes
        /// through CloneByPaste, which keeps CustomData.
        /// </summary>
        public static ChoiceAssociationInfoEntity CloneByPaste(this ChoiceAssociationInfoEntity entity)
        {
            ChoiceAssociationInfoEntity clone = new ChoiceAssociationInfoEntity();
            if (entity == null)
            {
                clone = null;
            }
            else
            {
                clone.BMark = null;
                clone.BKRange = null;
                clone.PageNo = entity.PageNo;
                clone.ID = entity.ID;
                clone.Associate = entity.Associate;
                clone.Name = entity.Name;
                clone.SourceRemark = entity.SourceRemark;
                clone.AuditingDesc = entity.AuditingDesc;
                clone.IsFromAuditing = entity.IsFromAuditing;

                List<SourceInfoEntity> entities = new List<SourceInfoEntity>();
                if (entity.AssociateFiles != null)
                {
                    foreach (var child in entity.AssociateFiles)
                    {
                        entities.Add(child.CloneByPaste());
                    }
                }
                clone.AssociateFiles = entities;
            }
            return clone;
        }

        /// <summary>
        /// Same as the SourceInfoEntity Clone, except that CustomData is carried over from the
        /// original; ClipBoardData is still left null.
        /// </summary>
        public static SourceInfoEntity CloneByPaste(this SourceInfoEntity entity)
        {
            SourceInfoEntity clone = new SourceInfoEntity();
            if (entity == null)
            {
                clone = null;
            }
            else
            {
                clone.FileCopyPath = entity.FileCopyPath;
                clone.Path = entity.Path;
                clone.SheetName = entity.SheetName;
                clone.Area = entity.Area;
                clone.SourceType = entity.SourceType;
                clone.ClipBoardData = null; //剪贴板数据置空
                clone.CustomData = entity.CustomData;//自定义数据
                clone.Data = entity.Data;
                clone.ID = entity.ID;
                clone.SourceMark = entity.SourceMark;
                clone.AssociateType = entity.AssociateType;
                clone.IsChartData = entity.IsChartData;
                clone.MarkInfoList = new List<MarkInfo>();
                if (entity.MarkInfoList != null)
                {
                    foreach (var info in entity.MarkInfoList)
                    {
                        clone.MarkInfoList.Add(new MarkInfo
                        {
                            DescStr = info.DescStr,
                            DownLoadPath = info.DownLoadPath,
                            IsWebUrl = info.IsWebUrl
                        });
                    }
                }
            }
            return clone;
        }

        /// <summary>
        /// The clipboard temp folder is RootPath\temp\wordvsto\clipBorad. It is built and cached on
        /// first access. Creation failures are only logged, so the returned path may not exist, and
        /// because the directory is checked only when the cache is built, a folder deleted later is
        /// not recreated.
        /// </summary>
        public static string CopyFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_copyFilePath))
                {
                    _copyFilePath = Path.Combine(RootPath, "temp", "wordvsto", "clipBorad");
                    if (!Directory.Exists(_copyFilePath))
                    {
                        try
                        {
                            Directory.CreateDirectory(_copyFilePath);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info(string.Format("CopyFilePath Exception：{0}", ex));
                        }
                    }
                }
                return _copyFilePath;
            }
        }

        /// <summary>
        /// The root is DirPath with ChoiceWordVsto\WordVsto appended. Path.Combine keeps the
        /// embedded backslash, giving DirPath\ChoiceWordVsto\WordVsto.
        /// </summary>
        public static string RootPath
        {
            get
            {
                if (string.IsNullOrEmpty(_rootPath))
                {
                    _rootPath = Path.Combine(DirPath, "ChoiceWordVsto\\WordVsto");
                }
                return _rootPath;
            }
        }

        public static string DirPath
        {
            get
            {
                if (string.IsNullOrEmpty(_dirPath))
                {
                    // CodeBase is a file URI of the assembly's location, and Uri.LocalPath turns
                    // it into a file system path. The folder above the assembly's folder becomes
                    // the base, so an assembly in ...\App\bin gives ...\App. If the assembly sits
                    // directly in a drive root, Parent is null and this line throws.
                    var dirInfo = new DirectoryInfo(Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath));
                    _dirPath = dirInfo.Parent.FullName;
                }
                return _dirPath;
            }
        }

        /// <summary>
        /// 当前文档关联的临时文件路径
        /// </summary>
        public static string CopyFileCurDocument
        {
            // The per-document temp folder is RootPath\temp\wordvsto\<TempFilePath>. It is not
            // cached: each read recomputes it and may rewrite the add-in's
            // ConfigInfo.TempFilePath. An empty value is given a new GUID, so the first read fixes
            // the folder name for that config.
            get
            {
                string tempPath = string.Empty;
                if (string.IsNullOrEmpty(Globals.ThisAddIn.ConfigInfo.TempFilePath))
                {
                    Globals.ThisAddIn.ConfigInfo.TempFilePath = Guid.NewGuid().ToString();
                }
                else if (Globals.ThisAddIn.ConfigInfo.TempFilePath.Contains("\\") || Globals.ThisAddIn.ConfigInfo.TempFilePath.Contains("/"))
                {
                    // Keeps only the last segment after any slash or backslash, so a stored
                    // a\b\name or a/b/name becomes name. A value ending in a separator becomes
                    // empty, and the combined path is then the wordvsto folder itself.
                    Globals.ThisAddIn.ConfigInfo.TempFilePath = Globals.ThisAddIn.ConfigInfo.TempFilePath.Split('/', '\\')[Globals.ThisAddIn.ConfigInfo.TempFilePath.Split('/', '\\').Length - 1];
                }
                tempPath = Path.Combine(RootPath, "temp", "wordvsto", Globals.ThisAddIn.ConfigInfo.TempFilePath);
                // Creation failures are logged and the path is still returned, so callers cannot
                // assume the folder exists.
                if (!Directory.Exists(tempPath))
                {
                    try
                    {
                        Directory.CreateDirectory(tempPath);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info(string.Format("CopyFileCurDocument Exception：{0}", ex));
                    }
                }
                return tempPath;
            }
        }

        /// <summary>
        /// 当前文档关联的临时文件路径
        /// </summary>
        public static string DraftAssociateFileCurDocument
        {
            // Same TempFilePath handling as CopyFileCurDocument, but the folder sits one level
            // deeper, at RootPath\temp\wordvsto\draftexcel\<TempFilePath>. For one config, both
            // folders end in the same segment.
            get
            {
                string tempPath = string.Empty;
                if (string.IsNullOrEmpty(Globals.ThisAddIn.ConfigInfo.TempFilePath))
                {
                    Globals.ThisAddIn.ConfigInfo.TempFilePath = Guid.NewGuid().ToString();
                }
                else if (Globals.ThisAddIn.ConfigInfo.TempFilePath.Contains("\\") || Globals.ThisAddIn.ConfigInfo.TempFilePath.Contains("/"))
                {
                    Globals.ThisAddIn.ConfigInfo.TempFilePath = Globals.ThisAddIn.ConfigInfo.TempFilePath.Split('/', '\\')[Globals.ThisAddIn.ConfigInfo.TempFilePath.Split('/', '\\').Length - 1];
                }
                tempPath = Path.Combine(new string[] { RootPath, "temp", "wordvsto", "draftexcel", Globals.ThisAddIn.ConfigInfo.TempFilePath });
                if (!Directory.Exists(tempPath))
                {
                    try
                    {
                        Directory.CreateDirectory(tempPath);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info(string.Format("CopyFileCurDocument Exception：{0}", ex));
                    }
                }
                return tempPath;
            }
        }

        /// <summary>
        /// 左边目录树新建和右键复制文件的临时路径的总文件夹
        /// </summary>
        /// <param name="configInfoEntity"></param>
        /// <returns></returns>
        public static string DocCopyFilePath(ConfigInfoEntity configInfoEntity, bool isCreate = true)
        {
            // Builds the same folder as CopyFileCurDocument, but from a config passed by the
            // caller instead of the add-in's own. A null config returns an empty string. With
            // isCreate false, the directory is neither checked nor created; with true, creation
            // errors propagate instead of being logged.
            if (configInfoEntity != null)
            {
                string tempPath = string.Empty;
                // An empty TempFilePath on the passed entity gets a new GUID. The path is built
                // from the entity's value, and the separator trimming below works on that same
                // value.
                if (string.IsNullOrEmpty(configInfoEntity.TempFilePath))
                {
                    configInfoEntity.TempFilePath = Guid.NewGuid().ToString();
                }
                else if (configInfoEntity.TempFilePath.Contains("\\") || configInfoEntity.TempFilePath.Contains("/"))
                {
                    configInfoEntity.TempFilePath = configInfoEntity.TempFilePath.Split('/', '\\')[configInfoEntity.TempFilePath.Split('/', '\\').Length - 1];
                }
                tempPath = Path.Combine(RootPath, "temp", "wordvsto", configInfoEntity.TempFilePath);
                if (isCreate && !Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }
                return tempPath;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 将关联图表临时数据复制至当前文档临时路径
        /// </summary>
        /// <param name="items"></param>
        public static bool CopyAllTempFiles(System.Collections.ObjectModel.ObservableCollection<AssociateEntityItem> items, string curDocTempPath)
        {
            // Copies each referenced temp file into curDocTempPath under its own file name and
            // repoints FileCopyPath to the copy. Returns false for an empty target folder, or when
            // any copy fails or throws. Failures do not stop the loop, so later entries are still
            // processed. Null or empty items return true.
            bool result = false;
            if (string.IsNullOrEmpty(curDocTempPath))
            {
                return result;
            }

            result = true;
            string goalPath = string.Empty;
            if (items != null && items.Count > 0)
            {
                foreach (AssociateEntityItem associateEntity in items)
                {
                    if (associateEntity.AssociateFiles != null && associateEntity.AssociateFiles.Count > 0)
                    {
                        foreach (SourceInfoEntity sourceInfo in associateEntity.AssociateFiles)
                        {
                            if (!string.IsNullOrEmpty(sourceInfo.FileCopyPath))
                            {
                                try
                                {
                                    goalPath = Path.Combine(curDocTempPath, Path.GetFileName(sourceInfo.FileCopyPath));
                                    // Entries already in the target folder are skipped, judged by
                                    // an exact string match on the directory part. For example,
                                    // with curDocTempPath T, a FileCopyPath of T\x.xlsx is left
                                    // alone, while D\x.xlsx is copied to T\x.xlsx.
                                    if (Path.GetDirectoryName(sourceInfo.FileCopyPath) != curDocTempPath)
                                    {
                                        if (CopyFile(sourceInfo.FileCopyPath, goalPath))
                                        {
                                            // FileCopyPath is repointed only after a successful
                                            // copy, so an entry whose copy failed keeps its old
                                            // path.
                                            sourceInfo.FileCopyPath = goalPath;
                                        }
                                        else
                                        {
                                            result = false;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.Info(string.Format("CopyAllTempFiles source：{0}, goal：{1} Exception：{2}", sourceInfo.FileCopyPath, goalPath, ex));
                                    result = false;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Copies through WordHelper.TryAction and reports success whenever the source exists,
        /// including when goalPath already existed and was left untouched; an existing target is
        /// never overwritten. A missing source is logged and gives false, and any exception that
        /// reaches this method is logged and also gives false.
        /// </summary>
        public static bool CopyFile(string sourcePath, string goalPath)
        {
            bool isSuccess = false;
            try
            {
                WordHelper.TryAction(() => {
                    if (File.Exists(sourcePath))
                    {
                        if (!File.Exists(goalPath))
                        {
                            File.Copy(sourcePath, goalPath);
                        }
                        isSuccess = true;
                    }
                    else
                    {
                        LogHelper.Info("源文件不存在：" + sourcePath + ", \r\n目标路径：" + goalPath);
                    }
                });
            }
            catch (Exception ex)
            {
                isSuccess = false;
                LogHelper.Info(string.Format("文件复制异常：{0}", ex));
            }
            return isSuccess;
        }

        /// <summary>
        /// Deletes only the files directly inside dir and leaves subfolders and their contents.
        /// Each failed delete makes the result false, but the remaining files are still tried. A
        /// missing dir counts as success.
        /// </summary>
        public static bool ClearFiles(string dir)
        {
            bool isSuccess = true;
            if (Directory.Exists(dir))
            {
                foreach (string filePath in Directory.GetFiles(dir))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception)
                    {
                        isSuccess = false;
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Removes dir and everything under it. A missing dir returns true, and any exception, such
        /// as one raised for a file in use, returns false.
        /// </summary>
        public static bool DelDir(string dir)
        {
            bool isSuccess = true;
            try
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            catch (Exception)
            {
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Writes bitmapSource as PNG to fileName, creating the file or truncating an existing one.
        /// Exceptions are logged and reported as false.
        /// </summary>
        public static bool SaveBitmapSource(BitmapSource bitmapSource, string fileName)
        {
            bool isSuccess = true;
            try
            {
                PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();

                //应用BitmapEncoder类，将BitmapSource对象，保存为图片到磁盘上   
                pngBitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
                {
                    pngBitmapEncoder.Save(fileStream);
                }
            }
            catch (Exception ex)
            {
                LogHelper.InfoDebug(string.Format("SaveBitmapSource exception {0}", ex));
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// 相同key的元素，只取到第一个
        /// </summary>
        /// <typeparam name="TElement"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="source"></param>
        /// <param name="keyGetter"></param>
        /// <param name="valueGetter"></param>
        /// <returns></returns>
        public static IDictionary<TKey, TValue> ToDictionaryEx<TElement, TKey, TValue>(
            this IEnumerable<TElement> source,
            Func<TElement, TKey> keyGetter,
            Func<TElement, TValue> valueGetter)
        {
            // Unlike Enumerable.ToDictionary, a repeated key does not throw, and valueGetter runs
            // only for the first element with each key. For keys a, b, a with values 1, 2, 3, the
            // result is {a:1, b:2}. A null key still throws from ContainsKey.
            IDictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
            foreach (var item in source)
            {
                var key = keyGetter(item);
                if (!dictionary.ContainsKey(key))
                    dictionary.Add(key, valueGetter(item));
            }
            return dictionary;
        }

        /// <summary>
        /// 判断文件大小是否达到50MB,length为字节大小  
        /// </summary>
        /// <param name="length">初始文件大小</param>
        /// <returns></returns>
        private static bool CalcFileSize(long length)
        {
            // Integer division by 1048576 (1024 * 1024) gives whole mebibytes and drops the
            // remainder. 52428800 bytes gives 50 and returns true, while 52428799 gives 49 and
            // returns false.
            bool tempFlag = (length / 1048576L) >= 50;
            return tempFlag;
        }

        /// <summary>
        /// Opens the workbook in a hidden Excel instance created through COM and saves a copy to
        /// the user's temp folder under the same base name. Returns the new path, or an empty
        /// string when opening, saving or shutting Excel down fails.
        /// </summary>
        public static string ConvertToExcelXlsx(string xlsFile)
        {
            string outFile = string.Empty;
            Microsoft.Office.Interop.Excel.Application excelApp = null;
            Microsoft.Office.Interop.Excel.Workbook excelWorkbook = null;
            try
            {
                string xlsPath = Path.GetTempPath();
                // Output always goes to Path.GetTempPath, not beside the source, so Book1.xls
                // becomes <temp>\Book1.xlsx or <temp>\Book1.xlsm. Path.ChangeExtension later
                // replaces whatever follows the last dot of this name, so a.b.xls becomes a.b here
                // and then a.xlsx.
                string excelName = Path.GetFileNameWithoutExtension(xlsFile);
                excelName = Path.Combine(xlsPath, excelName);
                // Creates the COM class for this CLSID and casts the result to the Excel
                // Application interface.
                excelApp = (Microsoft.Office.Interop.Excel.Application)System.Activator.CreateInstance(System.Type.GetTypeFromCLSID
                    (new Guid("00024500-0000-0000-C000-000000000046")));
                // The instance is kept hidden, with alerts and link-update prompts switched off,
                // so Open and SaveAs do not stop on dialogs.
                excelApp.Visible = false;
                excelApp.DisplayAlerts = false;
                excelApp.AskToUpdateLinks = false;
                excelWorkbook = excelApp.Workbooks.Open(xlsFile);
                // A workbook with a VBA project is saved in the macro-enabled Open XML format,
                // which can hold the project; all other workbooks are saved as plain .xlsx.
                if (excelWorkbook.HasVBProject)
                {
                    //xlsFile包含 .xlsm
                    outFile = Path.ChangeExtension(excelName, "xlsm");
                    // Deleting the old file first means an earlier conversion of a file with the
                    // same name is replaced.
                    if (File.Exists(outFile))
                    {
                        File.Delete(outFile);
                    }
                    excelWorkbook.SaveAs(outFile, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbookMacroEnabled,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
                else
                {
                    //xlsFile包含 .xlsx
                    outFile = Path.ChangeExtension(excelName, "xlsx");
                    if (File.Exists(outFile))
                    {
                        File.Delete(outFile);
                    }
                    excelWorkbook.SaveAs(outFile, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
            }
            catch (Exception e)
            {
                outFile = string.Empty;
                LogHelper.Error("ConvertToExcelXlsx失败", e);
            }
            finally
            {
                if (excelWorkbook != null)
                {
                    // Close(true) asks Excel to save changes. After SaveAs, the workbook refers to
                    // outFile. ReleaseComObject then drops the runtime wrapper's reference.
                    excelWorkbook.Close(true);
                    Marshal.ReleaseComObject(excelWorkbook);
                }
                if (excelApp != null)
                {
                    try
                    {
                        // The window handle is read before Quit, while the COM object still
                        // answers. It leads to the owning process id, and that process is then
                        // killed so that no Excel process is left running. A failure here also
                        // clears outFile, so the method can return empty even though the converted
                        // file was written.
                        IntPtr t = new IntPtr(excelApp.Hwnd);
                        excelApp.Quit();
                        uint lpdwProcessId;
                        WindowsAPI.GetWindowThreadProcessId(t, out lpdwProcessId);
                        System.Diagnostics.Process excelProcess = System.Diagnostics.Process.GetProcessById((int)lpdwProcessId);
                        excelProcess.Kill();
                    }
                    catch(Exception ex)
                    {
                        outFile = string.Empty;
                        LogHelper.Error("ConvertToExcelXlsx Kill失败", ex);
                    }
                }
            }
            return outFile;
        }

        /// <summary>
        /// Logs the file name, method name and line number of every frame on the current call
        /// stack, starting with StackInfo itself. File and line come from debug symbols; without
        /// them the file name logs as empty and the line as 0.
        /// </summary>
        public static void StackInfo()
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
            for (int i = 0; i < st.FrameCount; i++)
            {
                System.Diagnostics.StackFrame sf = st.GetFrame(i);
                LogHelper.Info("文件名：" + sf.GetFileName());
                LogHelper.Info("方法名：" + sf.GetMethod().Name);
                LogHelper.Info("行号：" + sf.GetFileLineNumber().ToString());
            }
        }

        /// <summary>
        /// Adds the range addressed by cellstr to dataRange: a null dataRange becomes that range,
        /// and otherwise dataRange is replaced by the union of both. Calls with A1 and then B2
        /// leave a range covering A1 and B2. An empty cellstr leaves dataRange unchanged, and
        /// errors are logged without rethrowing, so dataRange keeps its last value.
        /// </summary>
        public static void UnionDataRange(Microsoft.Office.Interop.Excel.Application application, ref Microsoft.Office.Interop.Excel.Range dataRange, string cellstr)
        {
            Microsoft.Office.Interop.Excel.Range cellRange = null;
            try
            {
                if (!string.IsNullOrEmpty(cellstr))
                {
                    Microsoft.Office.Interop.Excel.Range range = WordHelper.RetryFunc(() => application.Range[cellstr]);
                    if (range != null)
                    {
                        if (dataRange != null)
                        {
                            //组合行
                            Microsoft.Office.Interop.Excel.Range tmpRange = dataRange;
                            // Application.Union takes two required ranges and 28 optional ones,
                            // and Type.Missing fills each unused slot.
                            dataRange = WordHelper.RetryFunc(() => application.Union(tmpRange, range,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing));
                        }
                        else
                        {
                            dataRange = range;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("UnionDataRange exception：{0}", ex));
            }
        }

        /// <summary>
        /// Works like the three-argument overload, but also adds the same range to cellRange. After
        /// a series of calls, both hold every cellstr added, and they differ only in what each held
        /// at the start.
        /// </summary>
        public static void UnionDataRange(Microsoft.Office.Interop.Excel.Application application, ref Microsoft.Office.Interop.Excel.Range dataRange, string cellstr, ref Microsoft.Office.Interop.Excel.Range cellRange)
        {
            Microsoft.Office.Interop.Excel.Range rangeTemp = null;
            try
            {
                if (!string.IsNullOrEmpty(cellstr))
                {
                    Microsoft.Office.Interop.Excel.Range range = WordHelper.RetryFunc(() => application.Range[cellstr]);
                    if (range != null)
                    {
                        if (dataRange != null)
                        {
                            //组合行
                            Microsoft.Office.Interop.Excel.Range tmpRange = dataRange;
                            dataRange = WordHelper.RetryFunc(() => application.Union(tmpRange, range,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing));
                        }
                        else
                        {
                            dataRange = range;
                        }
                        rangeTemp = range;
                        if (cellRange != null)
                        {
                            //组合行
                            Microsoft.Office.Interop.Excel.Range tmpRange = cellRange;
                            cellRange = WordHelper.RetryFunc(() => application.Union(tmpRange, rangeTemp,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing));
                        }
                        else
                        {
                            cellRange = rangeTemp;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("UnionDataRange exception：{0}", ex));
            }
        }

        /// <summary>
        /// Reads key Role from section ReportEditor of the profile at ImageHelper.ConfigPath into a
        /// 255-character buffer. An empty value keeps Analysis. Enum.TryParse is case-sensitive and
        /// also accepts numbers, so 2 gives Layout. On failure it sets default(Role), which is
        /// Analysis, so unparsable text also yields Analysis.
        /// </summary>
        public static Role GetRole()
        {
            Role roleType = Role.Analysis;
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                WindowsAPI.GetPrivateProfileString("ReportEditor", "Role", "", sb, 255, ImageHelper.ConfigPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    Enum.TryParse<Role>(sb.ToString(), out roleType);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info("登录角色信息读取异常：" + ex.Message + ex.StackTrace);
            }
            return roleType;
        }

        /// <summary>
        /// Stores the enum name, such as Audit, which GetRole parses back.
        /// </summary>
        public static void SetRole(Role role)
        {
            try
            {
                WindowsAPI.WritePrivateProfileString("ReportEditor", "Role", role.ToString(), ImageHelper.ConfigPath);
            }
            catch (Exception ex)
            {
                LogHelper.Info("登录角色信息保存异常：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// An empty key keeps Dynamic. Text that fails to parse instead leaves
        /// default(InsertChartType), the zero-valued member, which is not necessarily Dynamic.
        /// </summary>
        public static InsertChartType GetInsertChartType()
        {
            InsertChartType insertChartType = InsertChartType.Dynamic;
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                WindowsAPI.GetPrivateProfileString("ReportEditor", "InsertChartType", "", sb, 255, ImageHelper.ConfigPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    Enum.TryParse<InsertChartType>(sb.ToString(), out insertChartType);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info("保存插图类型异常：" + ex.Message + ex.StackTrace);
            }
            return insertChartType;
        }

        public static void SetInsertChartType(InsertChartType insertChartType)
        {
            try
            {
                WindowsAPI.WritePrivateProfileString("ReportEditor", "InsertChartType", insertChartType.ToString(), ImageHelper.ConfigPath);
            }
            catch (Exception ex)
            {
                LogHelper.Info("读取插图类型异常：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// An empty key returns 12. Text that is not a number makes double.TryParse set 0, so 0 is
        /// returned rather than 12, and SaveDetailSetInfo treats 0 as unset. Reading and writing
        /// both use the current culture, so a value such as 12.5 round-trips only while that
        /// culture stays the same.
        /// </summary>
        public static double GetAlignTxtDis()
        {
            double alignTxtDis = 12;
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                WindowsAPI.GetPrivateProfileString("ReportEditor", "AlignTxtDis", "", sb, 255, ImageHelper.ConfigPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    double.TryParse(sb.ToString(), out alignTxtDis);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info("对齐文本边距信息读取异常：" + ex.Message + ex.StackTrace);
            }
            return alignTxtDis;
        }

        public static void SetAlignTxtDis(double alignTxtDis)
        {
            try
            {
                WindowsAPI.WritePrivateProfileString("ReportEditor", "AlignTxtDis", alignTxtDis.ToString(), ImageHelper.ConfigPath);
            }
            catch (Exception ex)
            {
                LogHelper.Info("对齐文本边距信息保存异常：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same pattern as GetAlignTxtDis with a default of 18; unparsable text gives 0.
        /// </summary>
        public static double GetAlignPageDis()
        {
            double alignPageDis = 18;
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                WindowsAPI.GetPrivateProfileString("ReportEditor", "AlignPageDis", "", sb, 255, ImageHelper.ConfigPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    double.TryParse(sb.ToString(), out alignPageDis);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info("登录角色信息读取异常：" + ex.Message + ex.StackTrace);
            }
            return alignPageDis;
        }

        public static void SetAlignPageDis(double alignPageDis)
        {
            try
            {
                WindowsAPI.WritePrivateProfileString("ReportEditor", "AlignPageDis", alignPageDis.ToString(), ImageHelper.ConfigPath);
            }
            catch (Exception ex)
            {
                LogHelper.Info("登录角色信息保存异常：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// An empty key keeps Divide. Unparsable text gives the zero-valued member instead.
        /// </summary>
        public static ChartTableSortType GetChartTableSortType()
        {
            ChartTableSortType chartTableSortType = ChartTableSortType.Divide;
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                WindowsAPI.GetPrivateProfileString("ReportEditor", "ChartTableSortType", "", sb, 255, ImageHelper.ConfigPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    Enum.TryParse<ChartTableSortType>(sb.ToString(), out chartTableSortType);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info("图表排序类型读取异常：" + ex.Message + ex.StackTrace);
            }
            return chartTableSortType;
        }

        public static void SetChartTableSortType(ChartTableSortType chartTableSortType)
        {
            try
            {
                WindowsAPI.WritePrivateProfileString("ReportEditor", "ChartTableSortType", chartTableSortType.ToString(), ImageHelper.ConfigPath);
            }
            catch (Exception ex)
            {
                LogHelper.Info("图表排序类型保存异常：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes four settings from the entity to the profile. Zero alignment distances are first
        /// replaced with the defaults 18 and 12, and those defaults are also written back into the
        /// entity itself. Role and TempFilePath are not written here, and a null entity writes
        /// nothing.
        /// </summary>
        public static void SaveDetailSetInfo(ConfigInfoEntity configInfoEntity)
        {
            if (configInfoEntity == null)
            {
                return;
            }
            if (configInfoEntity.AlignPageDis == 0)
            {
                configInfoEntity.AlignPageDis = 18;
            }
            if (configInfoEntity.AlignTxtDis == 0)
            {
                configInfoEntity.AlignTxtDis = 12;
            }
            SetInsertChartType(configInfoEntity.InsertChartType);
            SetAlignTxtDis(configInfoEntity.AlignTxtDis);
            SetAlignPageDis(configInfoEntity.AlignPageDis);
            SetChartTableSortType(configInfoEntity.ChartTableSortType);
        }

        /// <summary>
        /// Builds a fresh ConfigInfoEntity from the four stored settings, each falling back to its
        /// getter's default; other properties keep their constructor values.
        /// </summary>
        public static ConfigInfoEntity GetDetailSetInfo()
        {
            ConfigInfoEntity configInfoEntity = new ConfigInfoEntity();
            configInfoEntity.InsertChartType = GetInsertChartType();
            configInfoEntity.AlignTxtDis = GetAlignTxtDis();
            configInfoEntity.AlignPageDis = GetAlignPageDis();
            configInfoEntity.ChartTableSortType = GetChartTableSortType();
            return configInfoEntity;
        }

        /// <summary>
        /// 压缩字节数组
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GZipCompress(byte[] data)
        {
            // Null passes through unchanged. The GZipStream is opened with leaveOpen true and
            // closed before ToArray, because closing writes the final compressed block and the
            // gzip footer into ms; reading ms earlier would give truncated data.
            if (data != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true);
                    zip.Write(data, 0, data.Length);
                    zip.Close();
                    return ms.ToArray();
                }
            }
            else
            {
                return data;
            }
        }

        /// <summary>
        /// 解压字节数组
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GZipDecompress(byte[] data)
        {
            // Null passes through unchanged. The whole gzip stream is decompressed into memory,
            // and input that is not gzip makes GZipStream throw InvalidDataException to the
            // caller. GZipDecompress(GZipCompress(x)) returns bytes equal to x.
            if (data != null)
            {
                byte[] decompressArray = null;
                using (MemoryStream ms = new MemoryStream(data))
                {
                    using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress, true))
                    {
                        using (MemoryStream msreader = new MemoryStream())
                        {
                            zip.CopyTo(msreader);
                            decompressArray = msreader.ToArray();
                            msreader.Flush();
                            msreader.Close();
                        }
                        zip.Flush();
                        zip.Close();
                    }
                    ms.Flush();
                    ms.Close();
                }
                return decompressArray;
            }
            else
            {
                return data;
            }
        }

    }

    /// <summary>
    /// Roles stored by SetRole and read by GetRole. Analysis is the zero value, which GetRole also
    /// returns for empty or unparsable text.
    /// </summary>
    public enum Role
    {
        [TypeDescription("分析岗")]
        Analysis,
        [TypeDescription("审核岗")]
        Audit,
        [TypeDescription("排版岗")]
        Layout
    }
}
