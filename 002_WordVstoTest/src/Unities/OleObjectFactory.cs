/*
 * Creates OleObjectBase subclasses from two inputs: an existing OLE object, chosen by its
 * AlternativeText key, or a source-info record, chosen by which paths it carries. The static
 * constructor prepares a shared icon image once, before the class is first used. Returned objects
 * are not initialised here, and Init and CreateOleObj are left to the caller.
 */
using System.Collections.Generic;
using WordVstoTest.Entity;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// 实例化Ole对象工厂类
    /// </summary>
    public class OleObjectFactory
    {
        /// <summary>
        /// 工作簿对应OLE对象的键
        /// </summary>
        public const string WorkBookOleObjectKey = "NormalBook";
        /// <summary>
        /// 图表数据对象对应OLE对象的键
        /// </summary>
        public const string ChartWorkBookOleObjectKey = "ChartBook";
        /// <summary>
        /// 文件对应OLE对象的键
        /// </summary>
        public const string FileOleObjectKey = "Book";
        /// <summary>
        /// 从文件生成图标对象
        /// </summary>
        public static System.Drawing.Image IncoImage;

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static OleObjectFactory()
        {
            // If the image file cannot be read, the constructor throws and every later use of the
            // class fails with TypeInitializationException.
            using (var image = System.Drawing.Image.FromFile(ImageHelper.ObjImgDic["other"]))
            {
                // The file-backed image is disposed when this block ends, so the file is not held
                // open; IncoImage is built from the PNG bytes instead.
                // The stream stays open for the lifetime of IncoImage, which reads from it.
                var ms = ToStream(image, System.Drawing.Imaging.ImageFormat.Png);
                IncoImage= System.Drawing.Image.FromStream(ms);
            }
        }

        /// <summary>
        /// Image转化为 stream
        /// </summary>
        /// <param name="image"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static System.IO.Stream ToStream(System.Drawing.Image image, System.Drawing.Imaging.ImageFormat format)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            image.Save(stream, format);
            // Rewinds after Save so a reader starts at the first byte; the caller owns the
            // returned stream.
            stream.Position = 0;
            return stream;
        }
        /// <summary>
        /// 根据OLE对象生成OleObject对象
        /// </summary>
        /// <param name="oleObject"></param>
        /// <returns></returns>
        public static OleObjectBase LoadFromOleObject(OleObj oleObject)
        {
            OleObjectBase result = null;
            // Any other AlternativeText, including null, matches no case, and the method returns
            // null.
            switch (oleObject.AlternativeText)
            {
                case WorkBookOleObjectKey:
                    // Id and FilePath are copied from the OLE object, and the workbook is loaded
                    // from it at once, so loading errors surface from this call.
                    var workBookOleObject = new WorkBookOleObject() { OleObject = oleObject, Id = oleObject.Name, FilePath = oleObject.FilePath };
                    workBookOleObject.WorkBookLoadFromOleObject();
                    result = workBookOleObject;
                    break;
                case ChartWorkBookOleObjectKey:
                    var chartWorkBookOleObject = new ChartWorkBookOleObject() { OleObject = oleObject, Id=oleObject.Name, FilePath= oleObject.FilePath };
                    chartWorkBookOleObject.WorkBookLoadFromOleObject();
                    result = chartWorkBookOleObject;
                    break;
                case FileOleObjectKey:
                    // File objects are created without loading anything.
                    result = new FileOleObject() { OleObject = oleObject, Id = oleObject.Name, FilePath = oleObject.FilePath };
                    break;
            }
            return result;
        }
        /// <summary>
        /// 根据底稿资料对象实例化OleObject对象
        /// </summary>
        /// <param name="info">底稿资料对象</param>
        /// <returns></returns>
        public static List<OleObjectBase> GetOleObjectFromSourceInfoEntity(SourceInfoEntity info)
        {
            List<OleObjectBase> result = new List<OleObjectBase>();
            if (info == null)//如果为空返回空集合
            {
                return result;
            }
            #region 如果SourceInfo副本路径不为空则添加到返回集合
            // A copy path takes precedence over the original path, so at most one main object is
            // added; IsChartData only chooses between the two workbook types.
            if (!string.IsNullOrEmpty(info.FileCopyPath))
            {
                if (info.IsChartData)
                    result.Add(new ChartWorkBookOleObject() { FilePath = info.FileCopyPath, Id = info.ID });
                else
                    result.Add(new WorkBookOleObject() { FilePath = info.FileCopyPath, Id = info.ID });
            }
            else if (!string.IsNullOrEmpty(info.Path))
            {
                result.Add(new FileOleObject() { Id = info.ID, FilePath = info.Path });
            }
            #endregion
            #region 批注生成
            // Each mark with a download path adds a file object flagged as a web URL, and marks
            // without one are skipped. For example, a copy path with IsChartData false and two
            // marks, one with an empty path, gives a WorkBookOleObject and then one FileOleObject.
            if (info.MarkInfoList != null && info.MarkInfoList.Count > 0)
            {
                foreach (MarkInfo markInfo in info.MarkInfoList)
                {
                    if (!string.IsNullOrEmpty(markInfo.DownLoadPath))
                    {
                        result.Add(new FileOleObject() { Id = markInfo.ID, FilePath = markInfo.DownLoadPath,IsWebUrl=true });
                    }
                }
            }
            #endregion
            return result;
        }
    }
}
