/*
 * Static path and URL helpers. The root, data and config paths come from the IApp service when one
 * is found, and otherwise from values set through the setters. Most user paths are built under
 * Authentication.UserInfoDir. Most members only join a base folder with a fixed relative path and
 * don't touch the disk. UserPath creates its folder, GetUrlFormConfig and ImageUpdateUrl read text
 * files, and DownLoadPicture fetches an image over HTTP and saves it. _app and _rootPath are
 * static field initializers, so they are read once, when the class is first used.
 */
using System;
using System.Windows.Forms;
using EmAppBase;
using System.IO;
using EmHost;
using EmSerDataService;
using System.Net;
using System.Web;
using System.Drawing;

namespace CalveTor.Global
{
    public class PathUtility
    {
        /// <summary>
        /// Looked up once, when the type initializes. If it is null at that point, every property
        /// that checks it falls back to the static fields.
        /// </summary>
        private static EmAppBase.IApp _app = ServiceHelper.GetService<IApp>();
        /// <summary>
        /// 根路径
        /// </summary>
        private static string _rootPath = _app != null ? _app.BinDir.Substring(0, ServiceHelper.GetService<IApp>().BinDir.Length - 5) : null;

        /// <summary>
        /// 数据路径
        /// </summary>
        private static string _dataPath;

        /// <summary>
        /// 程序配置路径
        /// </summary>
        private static string _cfgPath;

        /// <summary>
        /// 用户数据路径
        /// </summary>
        private static string _userPath;

        /// <summary>
        /// 广进项模板格式
        /// </summary>
        public static string TemplateSuffix_IM = ".im";

        public static string TemplateSuffix_MAC = ".mac";

        //广进向服务器端上传模板，处理模板名称
        public static string TemplateNameSuffix = "_macroshape";

        /// <summary>
        /// 根路径
        /// </summary>
        public static string RootPath
        {
            get { return _rootPath; }
            set { _rootPath = value; }
        }

        /// <summary>
        /// 数据路径
        /// </summary>
        public static string DataPath
        {
            set { _dataPath = value; }
            // When the app service exists the getter ignores _dataPath, so the setter only matters
            // without one.
            get
            {
                if (_app != null)
                    return _app.DataDir;
                else
                    return _dataPath;
            }
        }

        public static string SDataPath
        {
            get
            {
                // Without the app service, SDataPath and MDataPath have no value of their own and
                // return the same _dataPath as DataPath.
                if (_app != null)
                    return _app.SdataDir;
                else
                {
                    return _dataPath;
                }
            }
        }
        public static string MDataPath
        {
            get
            {
                if (_app != null)
                    return _app.MdataDir;
                else
                {
                    return _dataPath;
                }
            }
        }

        /// <summary>
        /// 配置路径
        /// </summary>
        public static string CfgPath
        {
            set { _cfgPath = value; }
            get
            {
                // With no config path set, this returns a Config\QuoteTest folder under RootPath.
                // Once a path is set, it returns a Quote folder under that path. If RootPath is
                // also null, Path.Combine throws ArgumentNullException.
                if (string.IsNullOrEmpty(_cfgPath))
                    return Path.Combine(RootPath, "Config\\QuoteTest\\");
                else
                    return Path.Combine(_cfgPath, "Quote\\");
            }
        }

        /// <summary>
        /// 用户资料路径
        /// </summary>
        public static string UserPath
        {
            set { _userPath = value; }
            get
            {
                // The two strings are joined with no separator, so UserInfoDir has to end in a
                // backslash for Quote to become a subfolder.
                string path = Authentication.UserInfoDir + "Quote\\";
                // Creates the folder on any read where it is missing, so reading this property can
                // write to disk.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// 用户资料指标模块temp文件路径
        /// </summary>
        public static string UserModuleDirectory
        {
            get
            {
                return Path.Combine(Authentication.UserInfoDir, "AnalysisModule");
            }
        }

        /// <summary>
        /// 用户资料自选指标文件路径
        /// </summary>
        public static string UserCollectIndicatorPath
        {
            get
            {
                // Path.Combine adds the backslash-separated relative part as it stands, so the
                // file lands in the AnalysisModule subfolder of UserInfoDir.
                return Path.Combine(Authentication.UserInfoDir, "AnalysisModule\\ColIndicator.ind");
            }
        }

        /// <summary>
        /// 得到上次同步的日期
        /// </summary>
        public static string UserSyncDateInfoPath
        {
            get { return Path.Combine(Authentication.UserInfoDir, "AnalysisModule\\usync.p"); }
        }

        /// <summary>
        /// 用户资料自选指标备份文件路径
        /// </summary>
        public static string UserCollectIndicatorBackPath
        {
            get
            {
                return Path.Combine(Authentication.UserInfoDir,
                                    "AnalysisModule\\back\\BackColIndicator.inds");
            }
        }

        /// <summary>
        /// 系统内置模板路径
        /// </summary>
        public static string SystemTemplatePath
        {
            get
            {
                // Built on SDataPath, so without the app service it resolves under the same
                // _dataPath as the other data paths.
                return Path.Combine(SDataPath,
                                      @"NecessaryDataSystemFile\BackTemplate.tls");
            }
        }

        /// <summary>
        /// 新的系统内置模板路径
        /// </summary>
        public static string NewBroadSystemTemplatePath
        {
            get
            {
                return Path.Combine(SDataPath,
                                     @"NecessaryDataSystemFile\FilterTemplate.xml");
            }
        }

        /// <summary>
        /// 自定义指标的路径
        /// </summary>
        public static string UserCustomerIndicatorPath
        {
            get
            {
                return Path.Combine(Authentication.UserInfoDir,
                                    @"AnalysisModule\CusIndicator.cior");
            }
        }

        /// <summary>
        /// 自定义指标的备份路径
        /// </summary>
        public static string UserCustomerIndicatorBackPath
        {
            get
            {

                return Path.Combine(Authentication.UserInfoDir,
                                    @"AnalysisModule\back\BackCusIndicator.ciors");
            }
        }

        /// <summary>
        /// 自定义的模板路径
        /// </summary>
        public static string UserTemplatePath
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir,
                    @"AnalysisModule\CusTemplate.tl");
            }
        }
        /// <summary>
        /// 自定义模板备份路径
        /// </summary>
        public static string UserTemplateBackPath
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir,
                    @"AnalysisModule\back\BackTemplate.tls");
            }
        }

        /// <summary>
        /// Ends in a separator, so a file name can be added by plain string concatenation.
        /// </summary>
        public static string UserTemplateBackCopyPath
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir,
                    @"AnalysisModule\back\");
            }
        }
        /// <summary>
        /// Same rule as the back-copy path: the trailing backslash lets callers append a file name
        /// directly.
        /// </summary>
        public static string UserTemplateCopyPath
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir,
                    @"AnalysisModule\");
            }
        }

        /// <summary>
        /// 用户模板Xml文件地址
        /// </summary>
        public static string UserModulesPath
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir,
                    @"AnalysisModule\EMAnalysisModules.xml");
            }
        }

        /// <summary>
        /// 用户原始自定义指标的路径（EM5.0之前的版本）
        /// </summary>
        public static string UserOldCustomerIndicatorPath
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir,
                    @"CustomIndex\customindex.dat");
            }
        }

        /// <summary>
        /// 我的财务模板路径（EM5.0之前的版本）
        /// </summary>
        public static string FinancialOldTmeplatePath
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir,
                    @"FinancialCompare\");
            }
        }

        /// <summary>
        /// 我的板块分析模板文件夹路径（EM5.0之前的版本）
        /// </summary>
        public static string OldBlockTemplateDirectory
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir,
                    @"BlockAnalysis");
            }
        }

        /// <summary>
        /// 旧板块分析模板保存路径 
        /// </summary>
        public static string OldBlockTemplatePath
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir,
                    @"BlockAnalysis\EMAnalysisModules.xml");
            }
        }

        /// <summary>
        /// 记录是从什么地方切转过来的ini文件 
        /// </summary>
        public static string UserShowInfoPath
        {
            get
            {
                return Path.Combine(Authentication.UserInfoDir, @"AnalysisModule\dateInfo.ini");
            }
        }

        /// <summary>
        /// 广进xml文件的路径
        /// </summary>
        public static string BroadDataPath
        {
            get
            {
                // Built on MDataPath, unlike the template paths, which are built on UserInfoDir.
                return Path.Combine(MDataPath, @"AnalysisModule\broaddata.xml");
            }
        }

        /// <summary>
        /// fileidPath文件的路径
        /// </summary>
        public static string FileIDPath
        {
            get
            {
                return Path.Combine(MDataPath, @"AnalysisModule\centerinfo.io");
            }
        }

        /// <summary>
        /// 广进向模板保存路径
        /// </summary>
        public static string BroadTemplatePath
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir,
                    @"AnalysisModule\FilterTemplate.xml");
            }
        }

        /// <summary>
        /// 广进向图片的保持路径
        /// </summary>
        public static string BroadPicturePath
        {
            get
            {
                // Path.Combine returns its second argument when that argument is rooted. If
                // DataPath, and so ImagePath, is absolute, the result is ImagePath + "picture\"
                // and UserInfoDir plays no part.
                return Path.Combine(EmAppBase.Authentication.UserInfoDir, ImagePath + @"picture\");
            }
        }

        /// <summary>
        /// For example, "a.xml" gives SDataPath\NecessaryDataSystemFile\a.xml. The name is
        /// concatenated as given, so any subfolders in it are kept.
        /// </summary>
        public static string SystemTemlateDataPath(string dataFile)
        {
            return Path.Combine(SDataPath, @"NecessaryDataSystemFile\" + dataFile);
        }

        public static string UserModulesDataPath(string fileName)
        {
            return Path.Combine(EmAppBase.Authentication.UserInfoDir, @"AnalysisModule\" + fileName);
        }

        /// <summary>
        /// 历史选股器路径
        /// </summary>
        public static string UserStockFilterDirectory
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir, @"EmIndicatorFilter");
            }
        }

        /// <summary>
        /// 历史选股器模板名称保存路径
        /// </summary>
        public static string UserStockFilterPath
        {
            get
            {
                return Path.Combine(EmAppBase.Authentication.UserInfoDir,
                    @"EmIndicatorFilter\TemplateNames.xml");
            }
        }

        public static string UserStockFilterTemplatePath(string fileName)
        {
            return Path.Combine(EmAppBase.Authentication.UserInfoDir, @"EmIndicatorFilter\" + fileName);
        }



        /// <summary>
        /// 日志路径
        /// </summary>
        public static string LogPath
        {
            // Built on RootPath, so it has no value when neither the app service nor the setter
            // has supplied a root.
            get { return Path.Combine(RootPath, @"Log"); }
        }

        /// <summary>
        /// 板块分析模块板块基础数据路径
        /// </summary>
        public static string BlockTreePath
        {
            get { return Path.Combine(DataPath, @"NecessaryData\BLK_BLOCKTREE"); }
        }

        /// <summary>
        /// 数据中心模块 用到的图片存放路径
        /// </summary>
        public static string ImagePath
        {
            // Hangs below DataPath, so it follows the same app-service or setter rule as DataPath.
            get { return Path.Combine(PathUtility.DataPath, @"mdata\Plugin\Images\DataCenter\"); }
        }

        public static string BroadUrlDomain
        {
            get
            {
                //获取config文件下的websettings.xml文件中的内容（如果有这个域名，使用这里的域名，如果没有使用服务器地址列表中的域名）
                string url = GetUrlFormConfig();
                // TrimEnd removes every trailing slash, so "host//" becomes "host". A value that
                // ends in a newline after the slash is left as it is.
                if (url.EndsWith("/")) url = url.TrimEnd('/');

                // A missing or empty websettings file leaves url empty, which picks the
                // server-list entry under the key APPJG.
                return string.IsNullOrEmpty(url) ? PublicInterfaceForModel.GetUrlFromUrlServerList("APPJG") : url;
            }
        }

        /// <summary>
        /// Returns the whole text of websettings.xml without parsing it as XML, or "" when the file
        /// doesn't exist.
        /// </summary>
        private static string GetUrlFormConfig()
        {
            string result = "";
            string path = _rootPath + @"\config\websettings.xml";
            if (!File.Exists(path)) return result;

            StreamReader reader = new StreamReader(path);
            result = reader.ReadToEnd();
            reader.Close();

            return result;
        }

        /// <summary>
        /// Cache for ImageUpdateUrl, filled on the first read that finds a non-empty file.
        /// </summary>
        private static string imageUpdateUrl;
        /// <summary>
        /// 图片的更新路径
        /// </summary>
        public static string ImageUpdateUrl
        {
            get
            {
                // Once cached, the file is not read again. A missing or empty file leaves the
                // cache null or empty, so each later read checks the disk again.
                if (!string.IsNullOrEmpty((imageUpdateUrl))) return imageUpdateUrl;
                string path = MDataPath + @"\AnalysisModule\imageupdaateurl.xml";

                // Returns the cached value, null or empty, when the file doesn't exist.
                if (!File.Exists(path)) return imageUpdateUrl;

                StreamReader reader = new StreamReader(path);
                imageUpdateUrl = reader.ReadToEnd();
                reader.Close();

                return imageUpdateUrl;
            }
        }

        /// <summary>
        /// Returns false for an empty URL and for any failure, which it logs instead of throwing.
        /// It returns true at once when a file already exists at path, so an existing file is never
        /// downloaded again or replaced.
        /// </summary>
        public static bool DownLoadPicture(string url, string path)
        {
            Bitmap imgHead = null;
            HttpWebRequest request;
            HttpWebResponse response = null;
            bool flg = false;
            try
            {
                if (string.IsNullOrEmpty(url)) return false;
                if (File.Exists(path)) return true;
                Uri uri = new Uri(url);

                request = (HttpWebRequest)WebRequest.Create(uri);

                // 3 * 60 * 1000 = 180000 ms, which is three minutes.
                request.Timeout = 3 * 60 * 1000;
                request.Method = "GET";
                response = (HttpWebResponse)request.GetResponse();
                // The response stream is decoded as an image. A body that isn't an image throws
                // here and ends in the catch block with false.
                imgHead = new Bitmap(response.GetResponseStream());
                imgHead.Save(path);
                flg = true;

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("选股器-下载图片：" + ex.Message + ex.StackTrace);
            }
            finally
            {
                // Closes the response whenever one was obtained, whether or not decoding and
                // saving worked.
                if (response != null)
                {
                    response.Close();
                }
            }
            return flg;
        }

        /// <summary>
        /// 文件名是否包含特殊字符
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsContainsSpecChar(string fileName)
        {
            // Returns false for null or empty names.
            if (string.IsNullOrEmpty(fileName)) return false;
            // The check depends on single characters: > < | ? * \ / and :. For example, "a:b"
            // gives true and "a.b" gives false.
            if ((fileName.Contains(">") || fileName.Contains(">=") || fileName.Contains("<") || fileName.Contains("<=") ||
                fileName.Contains("|") || fileName.Contains("?") || fileName.Contains("*") || fileName.Contains("\\") ||
                fileName.Contains("/")) || fileName.Contains(":")) return true;

            return false;
        }
    }
}
