/*
 * Syncs one saved template list for the option calculator with user-data storage, through the
 * operations of UserDataManagerAbstractClass, and reports the outcome through three events.
 * Construction asks the base class for template list info. The list-info override stamps each
 * returned list with the local version that the GetLocalVersion handler supplies, then starts a
 * download. The download and upload overrides reduce the returned lists to a single server version
 * and raise DownLoadComplate or UpLoadComplate. Upload, SaveFile and GetFile all build their
 * request from GetTemplateList, so they always address the same fixed list. Contents travel as a
 * Hashtable serialized to bytes by SerializeFormatHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EmAppBase;

namespace CalveTor.Global
{
    public class UserDataManager : UserDataManagerAbstractClass
    {
        #region 日志委托、回调函数

        /// <summary>
        /// 下载完成、下载失败，回调函数
        /// </summary>
        public event DownLoadComplateHandler DownLoadComplate;

        /// <summary>
        /// 上传完成、失败的回调函数
        /// </summary>
        public event UpLoadComplateHandler UpLoadComplate;

        /// <summary>
        /// 要求获取本地版本的委托回调 
        /// </summary>
        public event GetLocalVersionHandler GetLocalVersion;

        #endregion

        #region 构造函数

        /// <summary>
        /// The request is sent inside the constructor, so handlers attached afterwards only see
        /// results that arrive after they are attached.
        /// </summary>
        public UserDataManager() : base()
        {
            base.GetTemplateListInfo(ModuleType.OptionCalculate);
        }

        #endregion

        #region 委托

        /// <summary>
        /// Receives the server version taken from the last returned list (0 when there were none)
        /// and the load status passed through from the base class.
        /// </summary>
        public delegate void DownLoadComplateHandler(int serverVersion, int loadStatus);

        public delegate void UpLoadComplateHandler(int serverVersion);

        /// <summary>
        /// Supplies the version held locally; when no handler is attached, the local version is
        /// taken as 0.
        /// </summary>
        public delegate int GetLocalVersionHandler();

        #endregion

        #region 实现回调函数

        //实现父类方法
        public override void UserDataCm_DataDownLoadCompletedEvent(List<TemplateList> lists, int loadStatus)
        {
            // Each pass overwrites serverVersion, so the last list's NewVersion wins. With a
            // single list that is its version; a null or empty list leaves 0.
            int serverVersion = 0;
            if (lists != null)
            {
                for (int i = 0; i < lists.Count; i++)
                {
                    serverVersion = lists[i].NewVersion;
                }
            }
            if (DownLoadComplate != null)
                DownLoadComplate(serverVersion, loadStatus);
        }

        //实现父类方法
        public override void UserDataCm_DataUpLoadHandlerEvent(List<TemplateList> lists, int status)
        {
            // An empty or null result returns early and UpLoadComplate is not raised, so listeners
            // get no signal in that case.
            if (lists == null || lists.Count == 0)
                return;
            int serverVersion = 0;
            for (int i = 0; i < lists.Count; i++)
            {
                serverVersion = lists[i].NewVersion;
            }
            if (UpLoadComplate != null)
                UpLoadComplate(serverVersion);
        }

        //实现父类方法
        public override void UserDataCm_TemplateListInfoCallBackEvent(List<TemplateList> lists)
        {
            // When there is nothing to download, DownLoadComplate is raised with version 0 and
            // status 0, so listeners are still told the sync step has finished.
            if (lists == null || lists.Count == 0)
            {
                LogUtility.LogTableMessage("期权计算器：没必要下载 正常");
                if (DownLoadComplate != null)
                    DownLoadComplate(0, 0);
                return;
            }
            int version = 0;
            if (GetLocalVersion != null)
                version = GetLocalVersion();
            for (int i = 0; i < lists.Count; i++)
            {
                // Every list gets the same local version before UserDataDownLoad runs.
                lists[i].LocalVersion = version;
            }
            UserDataDownLoad(lists);
        }

        #endregion

        #region 升级

        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="version"></param>
        public void Upload(int version)
        {
            // Sends a list with the given version and no Contents, because the Hashtable argument
            // is null.
            base.UserDataUpLoad(GetTemplateList(null, version));
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public bool SaveFile(Hashtable ht)
        {
            // GetTemplateList serializes ht into Contents before the save.
            List<TemplateList> list = GetTemplateList(ht);
            Dictionary<string, bool> retDict = base.SaveFileContent(list);
            bool bRet = false;
            // The result is the value of the last key enumerated, and false when the dictionary is
            // empty.
            foreach (string keyStr in retDict.Keys)
            {
                bRet = retDict[keyStr];
            }
            return bRet;
        }

        /// <summary>
        /// 获取文件
        /// </summary>
        /// <returns></returns>
        public Hashtable GetFile()
        {
            // The request list carries version 0 and no contents; only its fixed ID and name
            // identify what to fetch.
            Dictionary<string, object> retDict = base.GetFileContents(GetTemplateList());
            Hashtable hash = new Hashtable();
            try
            {
                if (retDict == null)
                {
                    LogUtility.LogTableMessage("期权计算器：获取策略模板 dict=null");
                    return hash;
                }

                foreach (string key in retDict.Keys)
                {
                    if (retDict[key] == null)
                        continue;
                    // The last entry that deserializes to a non-null object becomes the result. If
                    // an entry is not a byte array, reading content.Length throws; the catch logs
                    // the error and returns whatever hash held at that point.
                    byte[] content = retDict[key] as byte[];
                    object obj = SerializeFormatHelper.GetObject(content);
                    if(obj==null)
                        LogUtility.LogTableMessage("期权计算器：obj=" + obj);
                    if (content.Length == 0 || obj == null)
                        continue;
                    hash = obj as Hashtable;
                }
            }
            catch (Exception exp)
            {
                LogUtility.LogTableMessage("期权计算器：" + exp.Message + exp.StackTrace);
            }
            return hash;
        }

        /// <summary>
        /// Always returns a one-element list. Its fixed ListID and ListName must stay the same for
        /// Upload, SaveFile and GetFile to address the same stored list.
        /// </summary>
        private List<TemplateList> GetTemplateList(Hashtable ht = null, int version = 0)
        {
            List<TemplateList> list = new List<TemplateList>();
            TemplateList templateList = new TemplateList();
            templateList.ListID = "c4fc8f5e-6ebc-46f3-848b-03600c3e41e1";
            templateList.ListName = "期权计算器";
            templateList.NewVersion = version;
            templateList.FileType = FileType.Json;
            // Contents are set only when a Hashtable is given, so upload and get requests carry
            // none.
            if (ht != null)
                templateList.Contents = SerializeFormatHelper.GetBuffer(ht);
            list.Add(templateList);
            return list;
        }
        #endregion
    }
}
