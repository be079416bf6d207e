/*
 * Keeps a user's data files in step between the local user folder and a server through
 * PublicInterfaceForModel.UserFileUpLoad and UserFileDownLoad. The files covered are collected
 * indicators, custom indicators, analysis templates with their data files, the filter (New Third
 * Board) template and the sync settings. Uploads read a local file, Base64-encode it and send it
 * with a fixed file id, an operation code and a file type code. Downloads return DataTable rows:
 * GetResultState maps each row's ResultState, and the FileContent is Base64-decoded, deserialized
 * by SerializeFormatHelper, then handed to CollectIndicator or written to disk. Public entry
 * points mostly queue the private work on the thread pool, and every worker records outcomes in
 * the shared DownErrorDict and UpLoadErrorDict. A separate group merges a child account's
 * collected indicators and templates into a main account's server copies.
 */
using CalveTor.Global;
using CalveTor.UI.Module;
using CalveTor.UI.Module.Analysis.CenterControl;
using EmHost;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using StockEntity = CalveTor.Data.Define.StockEntity;
using EmSerDataService;

namespace CalveTor.DataInterface
{
    /// <summary>
    /// Singleton reached through Intance, since the constructor is private. Dispose clears the
    /// stored instance, so the next Intance access builds a new object with fresh, empty error
    /// dictionaries.
    /// </summary>
    public class UpDownFile
    {

        /// <summary>
        /// Lock object used only for the double-checked creation of the singleton in Intance.
        /// </summary>
        private static readonly object objIni = new object();

        /// <summary>
        /// Kinds of user file whose last outcome is tracked. The values serve only as keys of
        /// DownErrorDict and UpLoadErrorDict; requests to the server carry the integer constants
        /// declared below instead.
        /// </summary>
        public enum DownFileType
        {
            /// <summary>
            /// 下载自定义指标文件
            /// </summary>
            CustomerInd = 0,
            /// <summary>
            /// 下载收藏夹文件
            /// </summary>
            CollectInd = 1,
            /// <summary>
            /// 模板文件
            /// </summary>
            Template = 2,
            /// <summary>
            /// 新三板模板
            /// </summary>
            New3BroadTemplate = 3,
        }
        /// <summary>
        /// Outcome of one result row. It is produced only by GetResultState from the server's
        /// ResultState code.
        /// </summary>
        private enum ResultType
        {
            Succ = 0,
            /// <summary>
            /// Server code 3. Loops stop on it just as on Fail, but the error dictionaries record
            /// it as "not failed" (true), because they compare against Fail only.
            /// </summary>
            NoData = 1,
            Fail = 2
        }

        /// <summary>
        /// File type codes sent to the server. collect (4) is used for both the collected-indicator
        /// file and the sync settings file. template (2) covers the template list, each template
        /// data file and the filter template.
        /// </summary>
        private const int collect = 4;
        private const int customer = 3;
        private const int template = 2;
        /// <summary>
        /// Operation codes for UserFileUpLoad: upLoad stores a file and delete removes one. delete
        /// has the same value as customer, but the two go into different argument positions, so
        /// they do not clash.
        /// </summary>
        private const int upLoad = 1;
        private const int delete = 3;

        /// <summary>
        /// Fixed server file ids for the single-instance files. Template data files are stored
        /// under ids taken from their own data file names, not under these constants.
        /// </summary>
        private const string collectId = "2bade795-2bb3-43f4-ba98-ce7d359290c3";
        private const string customerId = "f7ee4e2c-194b-43fa-bb3e-5651af98ac45";
        private const string templateId = "a88922a3-742d-42c9-bc0a-21caf166d9dc";
        private const string filterTemplateId = "5d65dddf-07f1-4071-81c4-3a445aa00682";
        private const string usyncId = "feec236e-947f-4f22-b20a-72b170ec4444";

        /// <summary>
        /// 单例
        /// </summary>
        private static UpDownFile intance = null;

        /// <summary>
        /// Per-file-type flags where true means the last examined row was not Fail. Each field is
        /// created on first access through its property, replaced by DownUserData and set to null
        /// by Dispose.
        /// </summary>
        private Dictionary<DownFileType, bool> downErrorDict = null;
        private Dictionary<DownFileType, bool> upLoadErrorDict = null;

        private UpDownFile()
        {
        }
        public static UpDownFile Intance
        {
            get
            {
                // The first null check skips the lock once the instance exists. The second check,
                // made inside the lock, stops two threads that both saw null from each creating an
                // instance.
                if (intance == null)
                {
                    lock (objIni)
                    {
                        if (intance == null)
                            intance = new UpDownFile();
                    }
                }
                return intance;
            }
        }

        ~UpDownFile()
        {

        }

        public bool IsNewUser
        {
            get 
            {
                // Read on every access from the authentication service; nothing is cached here.
                return EmAppBase.Authentication.IsNewUserForDataSynchro;
            }
        }

        public bool IsAutoSync
        {
            get 
            {
                // New users count as auto-sync without any settings lookup. Otherwise the locally
                // saved sync settings must exist and have IsAutoSync set; missing settings mean
                // false. The settings are fetched again on each access, so a value saved by
                // DownLoadUsync takes effect on the next read.
                if (IsNewUser) return true;
                UserSyncOperatorInfo syncInfo = UserDataSynchronous.Instance.GetUserSyncSetInfo();
                if (syncInfo != null && syncInfo.IsAutoSync) return true;
                return false;
            }
        }

        /// <summary>
        /// 是否显示同步提示，老用户切换用户时
        /// </summary>
        public bool IsShowSyncUI
        {
            get 
            {
                if (IsNewUser) return false;//新用户不同步，默认使用引依据的默认设置
                UserSyncOperatorInfo syncInfo = UserDataSynchronous.Instance.GetUserSyncSetInfo();//获取配置信息
                // && binds tighter than ||, so this reads "no settings, or (not auto-sync and not
                // remind)". Example: IsAutoSync=false with IsRemind=true gives false, and
                // IsAutoSync=false with IsRemind=false gives true.
                if (syncInfo == null || syncInfo.IsAutoSync == false && syncInfo.IsRemind == false)//没有配置，或不是自动同步又无提醒
                    return true;
                else
                    return false;

            }
        }
        public BrowserType BrowserType { get; set; }


        /// <summary>
        /// 下载错误的Dict
        /// </summary>
        public Dictionary<DownFileType, bool> DownErrorDict
        {
            get
            {
                // Lazily recreated, so callers never see null even after Dispose or after an
                // external set to null has cleared the field.
                if (downErrorDict == null)
                    downErrorDict = new Dictionary<DownFileType, bool>();
                return downErrorDict;
            }
            set { downErrorDict = value; }
        }

        /// <summary>
        /// 上传出错的Dict
        /// </summary>
        public Dictionary<DownFileType, bool> UpLoadErrorDict
        {
            get
            {
                // Same lazy creation as DownErrorDict. Only the template-list paths and
                // UpLoadCollectInfo write to this dictionary.
                if (upLoadErrorDict == null)
                    upLoadErrorDict = new Dictionary<DownFileType, bool>();
                return upLoadErrorDict;
            }
            set { upLoadErrorDict = value; }
        }

        #region 总的下载

        /// <summary>
        /// 同步下载用户数据
        /// </summary>
        public void DownUserData()
        {
            try
            {
                // The dictionaries are replaced on the calling thread before queueing, so the
                // worker starts with empty results. This try only sees failures raised up to the
                // queueing call; each step run inside the work item has its own handler.
                LogUtility.LogTableMessage("数据中心关键点|指标树目录：DownUserData Request IsRequest=" + ExternalInterface.IsRequest + " HasBrowser=" + CtrlStockDataCenter.HasBrowser);

                //生成下载错误的字典
                DownErrorDict = new Dictionary<DownFileType, bool>();
                //生成上传错误的字典
                UpLoadErrorDict = new Dictionary<DownFileType, bool>();

                ThreadPool.QueueUserWorkItem((context) => 
                {
                    //下载同步设置数据
                    DownLoadUsync();

                    // Sync settings are fetched first because IsAutoSync reads the settings that
                    // DownLoadUsync has just saved. The three downloads then run one after another
                    // on the same worker thread, in the order collect, custom, templates.
                    if (IsAutoSync)
                    {
                        DownLoadCollectInfo();
                        DownLoadCustomerInfo();
                        BatchDownLoadTemplate(true);
                    }  
                });
            }
            catch (Exception ex) 
            {
                LogUtility.LogTableMessage("数据中心：下载用户数据：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 同步上传全部用户数据
        /// </summary>
        public void UpLoadUserData()
        {
            try
            {
                // Only the auto-sync check runs on the caller's thread. Each of the five calls
                // below queues its own work item, so the uploads can run concurrently in any
                // order, all writing to the shared error dictionaries.
                if (!IsAutoSync) return;
                UpLoadUsyncSync();
                UpLoadCustomerInfoSync();
                UpLoadCollectInfoSync();
                UpLoadTemplateSync();
                UpLoadNew3BroadSync();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：上传用户数据：" + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region 收藏指标及参数
        /// <summary>
        /// 上传用户收藏 例外参数值到服务端
        /// </summary>
        private void UpLoadCollectInfo()
        {
            try
            {
                // No local file means nothing is sent and UpLoadErrorDict is left as it was. The
                // file's raw bytes go up as Base64 under collectId, with an empty file name.
                if (!File.Exists(PathUtility.UserCollectIndicatorPath)) return;
                Byte[] bytes = File.ReadAllBytes(PathUtility.UserCollectIndicatorPath);//读取文件到字节数组 
                string fileBuffer = Convert.ToBase64String(bytes);//将字节数组基64加密

                DataTable dt = PublicInterfaceForModel.UserFileUpLoad(collectId, upLoad, collect, fileBuffer, "");
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】上传用户收藏指标数据：null"); return; }
                // Each row overwrites the CollectInd entry, and the loop stops at the first
                // non-success row. The entry therefore reflects that row: Fail gives false and
                // NoData gives true. An empty table leaves the entry untouched.
                foreach (DataRow dr in dt.Rows)
                {
                    ResultType result = GetResultState(dr["ResultState"], true);
                    UpLoadErrorDict[DownFileType.CollectInd] = result != ResultType.Fail;
                    if (result != ResultType.Succ)
                        break;
                }
            }
            catch (Exception ex) { LogUtility.LogTableMessage("【数据中心】上传用户收藏指标数据：" + ex.Message + ex.StackTrace); }
        }

        /// <summary>
        /// 从服务端下载
        /// </summary>
        private void DownLoadCollectInfo()
        {
            try
            {
                // The two-argument download asks for the current user's file by id and type. A
                // null table is logged and nothing else changes, not even the CollectIndicatorCopy
                // call below.
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(collectId, collect);
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载用户收藏指标数据： null"); return; }

                #region 代码拷贝
                // CollectIndicatorCopy is called once a table has arrived and before any row is
                // applied; the catch below calls it again when processing fails.
                SerializeFormatHelper.CollectIndicatorCopy();
                #endregion

                // Rows are processed in order, and the first non-success row ends the loop. Rows
                // with empty content, or whose payload deserializes to null, are skipped. Usable
                // rows are dispatched by FileID, and any id other than the two cases is ignored.
                foreach (DataRow ro in dt.Rows)
                {
                    ResultType result = GetResultState(ro["ResultState"], false);
                    DownErrorDict[DownFileType.CollectInd] = result != ResultType.Fail; if (result != ResultType.Succ) break;
                    string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();
                    
                    object context = null;
                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString())) continue;
                    Byte[] bytes = null;
                    // Invalid Base64 throws a FormatException, which lands in the outer catch and
                    // ends processing of every remaining row.
                    bytes = Convert.FromBase64String(ro["FileContent"].ToString());//转换文件内容
                    if (bytes != null)
                        context = SerializeFormatHelper.GetObject(bytes);
                    else continue;

                    if (context == null) continue;

                    switch (fileId)
                    {
                        case UpDownFile.collectId:
                            Dictionary<BrowserType, List<CollectIndicatorItem>> dict = context as Dictionary<BrowserType, List<CollectIndicatorItem>>;

                            CollectIndicator.Intance.ReLoadCollect(dict);
                            break;
                        // A sync-settings row arriving in this table is saved locally, just as
                        // DownLoadUsync would save it.
                        case usyncId:
                            UserSyncOperatorInfo info = context as UserSyncOperatorInfo;
                            UserDataSynchronous.Instance.SaveUserSyncSetInfo(info);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                SerializeFormatHelper.CollectIndicatorCopy();
                LogUtility.LogTableMessage("【数据中心】下载用户收藏指标数据：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 收藏指标数据转换
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        private bool CollectConvert(Dictionary<BrowserType, List<CollectIndicatorItem>> dict)
        {
            try
            {
                // Returns false for a null or empty dictionary. Otherwise it builds a parallel
                // dictionary with one new item per original item, keeping Id, Mark, Name, Pid and
                // DictKeyList.
                if (dict == null || dict.Count == 0) return false;
                Dictionary<BrowserType, List<CollectIndicatorItem>> nDict = new Dictionary<BrowserType, List<CollectIndicatorItem>>();
                bool isUserDefinedIndicator = false;
                foreach (BrowserType item in dict.Keys)
                {
                    List<CollectIndicatorItem> newCollectList = new List<CollectIndicatorItem>();
                    List<CollectIndicatorItem> cilList = dict[item];
                    for (int i = 0; i < cilList.Count; i++)
                    {
                        CollectIndicatorItem cil = cilList[i];
                        Dictionary<string, Object> newContext = new Dictionary<string, object>();
                        // Only values that are IndicatorEntity survive, each turned into
                        // "IndicatorCode,PCategoryCode"; every other value is dropped from the new
                        // Dict. Example: Dict {a: IndicatorEntity(code X1, category P), b: other}
                        // becomes {a: "X1,P"}, while DictKeyList still lists a and b.
                        foreach (string str in cil.Dict.Keys)
                        {
                            if (cil.Dict[str] is Data.Define.IndicatorEntity)
                            {
                                isUserDefinedIndicator = true;
                                Data.Define.IndicatorEntity ie = cil.Dict[str] as Data.Define.IndicatorEntity;
                                newContext[str] = ie.IndicatorCode + "," + ie.PCategoryCode;
                            }
                        }
                        CollectIndicatorItem newCil = new CollectIndicatorItem();
                        newCil.Id = cil.Id;
                        newCil.Mark = cil.Mark;
                        newCil.Name = cil.Name;
                        newCil.Pid = cil.Pid;
                        newCil.DictKeyList = cil.DictKeyList;
                        newCil.Dict = newContext;
                        newCollectList.Add(newCil);
                    }
                    nDict[item] = newCollectList;
                }

                // Only when at least one entity was converted is the local collect file deleted
                // and the converted dictionary loaded. The return value says whether that
                // happened; any exception yields false with no logging.
                if (isUserDefinedIndicator)
                {
                    if (File.Exists(PathUtility.UserCollectIndicatorPath))
                        File.Delete(PathUtility.UserCollectIndicatorPath);
                    CollectIndicator.Intance.ReLoadCollect(nDict);
                }

                return isUserDefinedIndicator;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 异步上传用户收藏指标设置
        /// </summary>
        public void UpLoadCollectInfoSync()
        {
            // Runs UpLoadCollectInfo on a thread-pool thread. The caller gets no result; the
            // outcome appears only in UpLoadErrorDict and the log.
            ThreadPool.QueueUserWorkItem((context) => 
            {
                UpLoadCollectInfo();
            });
        }

        /// <summary>
        /// 异步从服务端下载收藏指标设置
        /// </summary>
        public void DownLoadCollectInfoSync()
        {
            // Runs DownLoadCollectInfo on a thread-pool thread; the caller is not told when it
            // finishes.
            ThreadPool.QueueUserWorkItem((context) => 
            {
                DownLoadCollectInfo();
            });
        }

        public void DownMyIndicator()
        {
            // Downloads collected and then custom indicators one after another on a single worker
            // thread, so the custom download starts only after the collect download has finished.
            ThreadPool.QueueUserWorkItem((context) => 
            {
                DownLoadCollectInfo();
                DownLoadCustomerInfo();
            });
        }

        public void UpLoadMyIndicator()
        {
            // Uploads collected and then custom indicators in sequence on one worker thread. A
            // failure in the first is caught inside it, so the second still runs.
            ThreadPool.QueueUserWorkItem((context) => 
            {
                UpLoadCollectInfo();
                UpLoadCustomerInfo();
            });
        }

        #endregion

        #region 自定义指标

        /// <summary>
        /// 上传用户自定义指标到服务端
        /// </summary>
        private void UpLoadCustomerInfo()
        {
            try
            {
                // Same flow as UpLoadCollectInfo, using the custom-indicator file, customerId and
                // file type customer. The row outcome is written to DownErrorDict under
                // CustomerInd.
                if (!File.Exists(PathUtility.UserCustomerIndicatorPath)) return;
                Byte[] bytes = File.ReadAllBytes(PathUtility.UserCustomerIndicatorPath);//读取文件到字节数组 
                string fileBuffer = Convert.ToBase64String(bytes);//将字节数组基64加密

                DataTable dt = PublicInterfaceForModel.UserFileUpLoad(customerId, upLoad, customer, fileBuffer, "");
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】上传用户自定义指标数据： null"); return; }
                foreach (DataRow dr in dt.Rows)
                {
                    ResultType result = GetResultState(dr["ResultState"], true);
                    DownErrorDict[DownFileType.CustomerInd] = result != ResultType.Fail; if (result != ResultType.Succ) break;
                }
            }
            catch (Exception ex) { LogUtility.LogTableMessage("【数据中心】上传用户自定义指标数据：" + ex.Message + ex.StackTrace); }
        }

        /// <summary>
        /// 从服务端下载自定义指标
        /// </summary>
        private void DownLoadCustomerInfo()
        {
            try
            {
                // Unlike the collect download there is no FileID dispatch. Every successful row
                // with usable content is cast to the indicator dictionary and passed to
                // ReLoadCustomer, once per row.
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(customerId, customer);
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载用户自定义指标数据： null"); return; }
                #region 代码拷贝
                // CustomerIndicatorCopy runs once the table has arrived and before any row is
                // applied; the catch below calls it again.
                SerializeFormatHelper.CustomerIndicatorCopy();
                #endregion
                foreach (DataRow ro in dt.Rows)
                {
                    ResultType result = GetResultState(ro["ResultState"], false);
                    DownErrorDict[DownFileType.CustomerInd] = result != ResultType.Fail; if (result != ResultType.Succ) break;
                    Byte[] bytes = null;

                    object context = null;
                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString())) continue;
                    bytes = Convert.FromBase64String(ro["FileContent"].ToString());//转换文件内容
                    if (bytes != null)
                        context = SerializeFormatHelper.GetObject(bytes);
                    else continue;
                    if (context == null) continue;
                    Dictionary<BrowserType, List<CollectIndicatorItem>> dict = context as Dictionary<BrowserType, List<CollectIndicatorItem>>;
                    CollectIndicator.Intance.ReLoadCustomer(dict);
                }
            }
            catch (Exception ex)
            {
                SerializeFormatHelper.CustomerIndicatorCopy();
                LogUtility.LogTableMessage("【数据中心】下载用户自定义指标数据：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 异步下载自定义指标
        /// </summary>
        public void DownLoadCustomerInfoSync()
        {
            ThreadPool.QueueUserWorkItem((context) => 
            {
                DownLoadCustomerInfo();
            });
        }

        /// <summary>
        ///异步上传自定义指标 
        /// </summary>
        public void UpLoadCustomerInfoSync()
        {
            ThreadPool.QueueUserWorkItem((context) => UpLoadCustomerInfo());
        }

        /// <summary>
        /// 下载其他人的自定义个指标
        /// </summary>
        /// <param name="useId"></param>
        public void DownCustomerIndicator(string useId)
        {
            try
            {
                // The three-argument overload fetches the custom-indicator file of the given user
                // id rather than the current user. Its content is loaded into the current
                // CollectIndicator through ReLoadCustomer.
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(useId, customerId, customer);
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载用户自定义指标数据： null"); return; }
                foreach (DataRow ro in dt.Rows)
                {
                    ResultType result = GetResultState(ro["ResultState"], false);
                    DownErrorDict[DownFileType.CustomerInd] = result != ResultType.Fail; if (result != ResultType.Succ) break;
                    object context = null;

                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString())) continue;
                    Byte[] bytes = Convert.FromBase64String(ro["FileContent"].ToString());//转换文件内容
                    if (bytes != null)
                        context = SerializeFormatHelper.GetObject(bytes);
                    else continue;
                    if (context == null) continue;
                    Dictionary<BrowserType, List<CollectIndicatorItem>> dict = context as Dictionary<BrowserType, List<CollectIndicatorItem>>;
                    CollectIndicator.Intance.ReLoadCustomer(dict);
                }
            }
            catch (Exception ex)
            {
                // The catch calls CustomerIndicatorCopy, although, unlike DownLoadCustomerInfo,
                // this method does not call it before the loop.
                SerializeFormatHelper.CustomerIndicatorCopy();
                LogUtility.LogTableMessage("【数据中心】下载用户自定义指标数据：" + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region 模板文件
        /// <summary>
        /// 模板上传到数据到服务端，及更新文件清单
        /// </summary>
        private void UpLoadTemplate()
        {
            try//更新服务端文件清单
            {
                // The template list is uploaded first and its success is recorded under Template.
                // Data files are sent only when the list upload did not fail.
                bool isOk = false;
                object fileBuffer = UpLoadTemplateList(out isOk);//上传模板清单
                UpLoadErrorDict[DownFileType.Template] = isOk;
                if (!isOk) return;
                // UpLoadTemplateList returns null when there is no local list file and an empty
                // string when the server returned no table; either case ends here.
                if (fileBuffer == null || string.IsNullOrEmpty(fileBuffer.ToString())) return;


                //遍历上传每个模板文件
                Stopwatch sw = Stopwatch.StartNew();
                // The list just sent is decoded back from the returned Base64 buffer rather than
                // read from disk again. The data files uploaded therefore match exactly the list
                // the server now holds.
                Byte[] bytes = Convert.FromBase64String(fileBuffer.ToString());

                if (bytes == null) return;
                object context = SerializeFormatHelper.GetObject(bytes);
                if (context == null) return;
                Dictionary<BrowserType, List<CollectIndicatorItem>> dict =
                    context as Dictionary<BrowserType, List<CollectIndicatorItem>>;
                if (dict == null) return;
                // Walks every browser type, every item and every Dict value. For each Template
                // found, the data file and then the macro data file are uploaded; empty names are
                // skipped inside UploadTemplateDataFile.
                foreach (List<CollectIndicatorItem> items in dict.Values)
                {
                    foreach (CollectIndicatorItem item in items)
                    {
                        foreach (object obj in item.Dict.Values)
                        {
                            if (obj is Template)
                            {
                                Template temp = obj as Template;
                                UploadTemplateDataFile(temp.Name, temp.DataFile);
                                UploadTemplateDataFile(temp.Name, temp.MacroDataFile);
                            }
                        }
                    }
                }
                sw.Stop();
                LogUtility.LogTableMessage("【数据中心】上传模板数据文件： " + sw.ElapsedMilliseconds + "毫秒");
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("【数据中心】上传用户模板数据：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 上传单个模板
        /// </summary>
        /// <param name="temp"></param>
        public void UpLoadTemplateSingle(Template temp)
        {
                ThreadPool.QueueUserWorkItem((context) => 
                {
                    try
                    {
                        // Does nothing unless auto-sync is on. The list is uploaded again before
                        // the data files, so the server's list includes this template before its
                        // files arrive. A failed list upload stops both data-file uploads.
                        if (!IsAutoSync) return;
                        //先更新服务端文件清单
                        bool isOk = false;
                        UpLoadTemplateList(out isOk);
                        UpLoadErrorDict[DownFileType.Template] = isOk;
                        if (!isOk) return;
                        //服务端文件清单更新成功，上传模板文件
                        UploadTemplateDataFile(temp.Name, temp.DataFile);
                        UploadTemplateDataFile(temp.Name, temp.MacroDataFile);
                    }
                    catch (Exception ex)
                    {
                        LogUtility.LogTableMessage("【数据中心】上传单个模板异常：" + ex.Message + ex.StackTrace);
                    }
                });
        }

        /// <summary>
        /// 上传模板数据文件
        /// </summary>
        /// <param name="templateName"></param>
        /// <param name="dataFile"></param>
        public void UploadTemplateDataFile(string templateName, string dataFile)
        {
            try
            {
                // Empty file names and files missing from the module data folder return silently.
                // The suffix check further down only runs for files that exist.
                if (string.IsNullOrEmpty(dataFile)) return;

                Stopwatch sw = Stopwatch.StartNew();
                string path = PathUtility.UserModulesDataPath(dataFile);
                if (!File.Exists(path)) return;
                //文件内容转换
                string fileId = "";
                string fileName = templateName;
                // The server file id is the data file name with its suffix removed. Example: "t1"
                // + TemplateSuffix_MAC gives id "t1" and name templateName + TemplateNameSuffix;
                // "t1" + TemplateSuffix_IM gives id "t1" with the name unchanged. Replace removes
                // every occurrence of the suffix, not just the ending.
                if (dataFile.EndsWith(PathUtility.TemplateSuffix_MAC))
                {
                    fileId = dataFile.Replace(PathUtility.TemplateSuffix_MAC, "");
                    fileName += PathUtility.TemplateNameSuffix;
                }
                else
                {
                    if (dataFile.EndsWith(PathUtility.TemplateSuffix_IM))
                        fileId = dataFile.Replace(PathUtility.TemplateSuffix_IM, "");
                }
                // A name with neither suffix leaves the id empty, so nothing is sent and the case
                // is logged.
                if (string.IsNullOrEmpty(fileId))
                {
                    LogUtility.LogTableMessage("【数据中心】缺少模板数据文件： fail 名称：" + fileName + " dataFile=" + dataFile);
                    return;
                }
                byte[] bytes = File.ReadAllBytes(path);
                string fileBuffer = Convert.ToBase64String(bytes);

                DataTable dt = PublicInterfaceForModel.UserFileUpLoad(fileId, upLoad, template, fileBuffer, fileName);
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】上传模板数据文件： fail 名称：" + fileName); return; }
                // The outcome goes to DownErrorDict under Template. A Fail is logged with the
                // template name and file id, and the first non-success row ends the loop.
                foreach (DataRow dr in dt.Rows)
                {
                    ResultType result = GetResultState(dr["ResultState"], true);
                    DownErrorDict[DownFileType.Template] = result != ResultType.Fail;
                    if (result == ResultType.Fail) LogUtility.LogTableMessage("【数据中心】上传单个模板失败： 模板【" + fileName + "】数据文件 " + fileId);
                    if (result != ResultType.Succ)
                        break;
                }

                sw.Stop();
                LogUtility.LogTableMessage("【数据中心】上传单个模板： " + sw.ElapsedMilliseconds + "毫秒");
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：保存模板数据文件 " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 上传模板数据文件
        /// </summary>
        /// <param name="tempList"></param>
        public void BaatchUpLoadTemplateSingle(List<Template> tempList)
        {
                    ThreadPool.QueueUserWorkItem((context) => 
                    {
                        try
                        {
                            // One list upload covers the whole batch. Then each template's data
                            // and macro files go up one after another on this worker thread.
                            // UploadTemplateDataFile catches its own errors, so a failing template
                            // does not stop the rest.
                            if (!IsAutoSync) return;
                            bool isOk = false;
                            UpLoadTemplateList(out isOk);
                            UpLoadErrorDict[DownFileType.Template] = isOk;
                            if (!isOk) return;

                            Stopwatch sw = Stopwatch.StartNew();
                            foreach (Template temp in tempList)
                            {
                                UploadTemplateDataFile(temp.Name, temp.DataFile);

                                UploadTemplateDataFile(temp.Name + PathUtility.TemplateNameSuffix, temp.MacroDataFile);

                            }
                            sw.Stop();
                            LogUtility.LogTableMessage("【数据中心】上传模板数据： " + tempList.Count + "个，需要" + sw.ElapsedMilliseconds + "毫秒");
                        }
                        catch (Exception ex)
                        {
                            LogUtility.LogTableMessage("【数据中心】上传单个模板异常：" + ex.Message + ex.StackTrace);
                        }
                    });
        }

        /// <summary>
        /// 用户模板清单上传
        /// </summary>
        private object UpLoadTemplateList(out bool isOk)
        {
            // Returns null when no list file exists, an empty string when the server returned no
            // table, and otherwise the Base64 text that was sent. isOk is true only when the last
            // examined row was not Fail; an empty table or any exception leaves it false.
            isOk = false;
            string fileBuffer = "";
            try
            {
                if (!File.Exists(PathUtility.UserTemplatePath)) return null;
                Stopwatch sw = Stopwatch.StartNew();
                byte[] bytes = null;
                // A failed read is retried once after a one-second pause. If the retry also fails,
                // the exception goes to the outer catch with fileBuffer still empty.
                try
                {
                    bytes = File.ReadAllBytes(PathUtility.UserTemplatePath);//读取文件到字节数组
                }
                catch 
                {
                    Thread.Sleep(1000);
                    bytes = File.ReadAllBytes(PathUtility.UserTemplatePath);//读取文件到字节数组
                }
                fileBuffer = Convert.ToBase64String(bytes);//将字节数组基64加密

                //上传服务端
                DataTable dt = PublicInterfaceForModel.UserFileUpLoad(templateId, upLoad, template, fileBuffer, "模板清单");
                sw.Stop();
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】上传模板清单：null fail "); return ""; }
                LogUtility.LogTableMessage("【数据中心】上传模板清单： " + sw.ElapsedMilliseconds + "毫秒");
                // Example: rows [Succ, NoData] set isOk true, then true again before stopping at
                // NoData. A single Fail row gives false. The same outcome is also written to
                // DownErrorDict under Template.
                foreach (DataRow dr in dt.Rows)
                {
                    ResultType result = GetResultState(dr["ResultState"], true);
                    DownErrorDict[DownFileType.Template] = result != ResultType.Fail;
                    isOk = (result != ResultType.Fail);
                    if (result != ResultType.Succ)
                        break;
                }
            }
            catch (Exception ex) 
            {
                // A failure whose message contains the localized "used by another process" text
                // returns quietly without logging. Any other failure is logged, and the buffer,
                // possibly empty, is still returned.
                if(ex.Message.Contains("另一进程使用"))
                    return fileBuffer;
                LogUtility.LogTableMessage("【数据中心】上传模板清单：" + ex.Message + ex.StackTrace);
            }
            return fileBuffer;
        }

        /// <summary>
        /// 下载数据文件
        /// </summary>
        /// <param name="id"></param>
        private void DownTemplateDataFile(string id)
        {
            try
            {
                // Fetches one template data file by its id. Nothing is recorded in the error
                // dictionaries here; the first non-success row ends the loop.
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(id, template);
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载 fileId：" + id + " null"); return; }
                foreach (DataRow ro in dt.Rows)
                {
                    string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();
                    string fileName = ro["FileName"] == null ? "" : ro["FileName"].ToString();
                    ResultType result = GetResultState(ro["ResultState"], false);
                    if (result != ResultType.Succ) break;
                    if (string.IsNullOrEmpty(fileId)) continue;
                    object context = null;
                    Byte[] bytes = null;
                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString())) continue;
                    // Decoding and deserializing are wrapped per row, so a bad payload only skips
                    // that row. Usable payloads are written through WriteTemplateDataFile, which
                    // picks the macro or normal path from the row's FileName.
                    try
                    {
                        bytes = Convert.FromBase64String(ro["FileContent"].ToString());
                        if (bytes != null)
                        {
                            context = SerializeFormatHelper.GetObject(bytes);
                        }
                        // ro[3] is the fourth column taken by position, logged only to help
                        // identify the failing row.
                        if (context == null) { LogUtility.LogTableMessage("【数据中心】下载模板数据文件： " + fileId + "  ：" + ro[3] + ""); continue; }
                        else
                        { WriteTemplateDataFile(fileName, fileId, context); }
                    }
                    catch (Exception ex)
                    {
                        string ss = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("【数据中心】下载用户模板数据：" + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// 下载模板清单
        /// </summary>
        /// <returns></returns>
        private void BatchDownLoadTemplateNew(bool isFirst)
        {
            try
            {
                // Fallback path entered from BatchDownLoadTemplate when a single-row answer
                // reported Fail. The list and each data file are fetched by separate requests.
                LogUtility.LogTableMessage("【数据中心】下载模板清单");
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(templateId, template);//下载模板清单
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载模板清单： null fail"); return; }
                Dictionary<BrowserType, List<CollectIndicatorItem>> templateListDict = null;
                bool isOk = false;
                foreach (DataRow ro in dt.Rows)
                {
                    string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();
                    string fileName = ro["FileName"] == null ? "" : ro["FileName"].ToString();
                    ResultType result = GetResultState(ro["ResultState"], false);
                    DownErrorDict[DownFileType.Template] = result != ResultType.Fail;
                    // isOk follows the last examined row, and any non-success row stops the loop.
                    // The list is therefore reloaded only if every examined row succeeded.
                    isOk = (result == ResultType.Succ);
                    if (result != ResultType.Succ) break;
                    if (string.IsNullOrEmpty(fileId)) continue;
                    object context = null;
                    Byte[] bytes = null;

                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString()))
                        continue;
                    try
                    {
                        bytes = Convert.FromBase64String(ro["FileContent"].ToString());
                        if (bytes != null)
                        {
                            // Rows whose FileName ends in TemplateNameSuffix are decoded as UTF-8
                            // text; all others are deserialized as objects.
                            if (fileName.EndsWith(PathUtility.TemplateNameSuffix))
                            {
                                context = System.Text.Encoding.UTF8.GetString(bytes);
                            }
                            else
                            {
                                context = SerializeFormatHelper.GetObject(bytes);
                            }

                            if (context == null)
                            {
                                LogUtility.LogTableMessage("【数据中心】下载模板数据文件： " + fileId + "  ：" + ro[3] + "");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string ss = ex.Message;
                    }
                    // Each later row with a payload replaces templateListDict with its cast. The
                    // last row with content therefore decides the list, and a text payload casts
                    // to null.
                    if (context != null)//如果服务端的文件也为空，则表明之前保存有问题
                    {
                        templateListDict = context as Dictionary<BrowserType, List<CollectIndicatorItem>>;
                    }
                }
                if (templateListDict != null)
                {
                    LogUtility.LogTableMessage("【数据中心】下载模板清单完毕 开始下载数据文件");
                    foreach (BrowserType type in templateListDict.Keys)
                    {
                        List<CollectIndicatorItem> items = templateListDict[type];
                        if (items == null)
                        {
                            continue;
                        }
                        else
                        {
                            // Downloads, for every Template in every item, the normal data file
                            // and, when present, the macro data file. Each id is formed by
                            // removing the matching suffix, and each file is fetched with its own
                            // request before the list is reloaded.
                            for (int j = 0; j < items.Count; j++)
                            {
                                if (j > items.Count - 1)
                                {
                                    break;
                                }
                                CollectIndicatorItem item = items[j];
                                foreach (string key in item.Dict.Keys)
                                {
                                    if (item.Dict[key] is Template)
                                    {
                                        Template temp = item.Dict[key] as Template;
                                        string datafile = temp.DataFile.Replace(PathUtility.TemplateSuffix_IM, "");

                                        DownTemplateDataFile(datafile);

                                        if (!string.IsNullOrEmpty(temp.MacroDataFile))
                                        {
                                            datafile = temp.MacroDataFile.Replace(PathUtility.TemplateSuffix_MAC, "");

                                            DownTemplateDataFile(datafile);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    LogUtility.LogTableMessage("【数据中心】下载数据文件完毕");
                }
                // The list is reloaded only after all data files have been requested, so the files
                // it refers to are already written to disk.
                if (isOk && templateListDict != null)
                    CollectIndicator.Intance.ReLoadTemplate(templateListDict, isFirst);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("【数据中心】下载用户模板数据：" + ex.Message + ex.StackTrace);
            }
        }

        private void BatchDownLoadTemplate(bool isFirst)
        {
            try
            {
                try
                {
                    // For these two fixed user ids the per-file path below is used instead of the
                    // single combined request.
                    if (EmAppBase.Authentication.UserID == "1000000000000001" || EmAppBase.Authentication.UserID == "1000000000000002")
                    {
                        BatchDownTemplate(isFirst);
                        return;
                    }
                    //下载模板信息
                    Stopwatch sw = Stopwatch.StartNew();
                    string userId = null;
                    // One request with a null first argument. The rows returned are dispatched by
                    // FileID into the template list, the filter template and individual data
                    // files.
                    DataTable dt = PublicInterfaceForModel.UserFileDownLoad(userId, template);//下载模板清单
                    sw.Stop();
                    if (dt == null)
                    {
                        LogUtility.LogTableMessage("【数据中心】下载模板清单： null fail");
                        return;
                    }
                    // A table holding a single Fail row makes the method fall back to
                    // BatchDownLoadTemplateNew, which fetches the list and each data file
                    // separately.
                    if (dt.Rows.Count == 1)
                    {
                        ResultType result = GetResultState(dt.Rows[0]["ResultState"], false);
                        if (result == ResultType.Fail)
                        {
                            //下载某个模板出错才进入此方法
                            BatchDownLoadTemplateNew(isFirst);
                            return;
                        }
                    }
                    LogUtility.LogTableMessage("【数据中心】下载模板清单： " + sw.ElapsedMilliseconds + "毫秒");
                    bool isOk = false;//指标是否下载成功
                    LogUtility.LogTableMessage("【数据中心】下载模板 保存。。。。。 ");
                    Dictionary<BrowserType, List<CollectIndicatorItem>> templateListDict = null;


                    foreach (DataRow ro in dt.Rows)
                    {
                        string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();
                        string fileName = ro["FileName"] == null ? "" : ro["FileName"].ToString();
                        ResultType result = GetResultState(ro["ResultState"], false);
                        DownErrorDict[DownFileType.Template] = result != ResultType.Fail;
                        // Only the row carrying the template list decides whether the list may be
                        // reloaded. The error dictionary still records every row's outcome.
                        if (fileId == templateId)//模板清单要
                        {

                            isOk = (result == ResultType.Succ);
                        }
                        // The first non-success row stops processing, so any data files after it
                        // are neither decoded nor written.
                        if (result != ResultType.Succ) break;

                        if (string.IsNullOrEmpty(fileId)) continue;

                        object context = null;
                        Byte[] bytes = null;

                        if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString()))
                            continue;
                        // Deserialization failures are swallowed per row, leaving context null.
                        // The switch below still runs for that row.
                        try
                        {
                            bytes = Convert.FromBase64String(ro["FileContent"].ToString());
                            if (bytes != null)
                            {
                                context = SerializeFormatHelper.GetObject(bytes);
                            }
                            if (context == null)
                            {
                                LogUtility.LogTableMessage("【数据中心】下载模板数据文件：fail...... " + fileId + " " + ro["FileName"]);
                            }
                        }
                        catch (Exception ex)
                        {
                            string ss = ex.Message;
                        }
                        switch (fileId)
                        {
                            case UpDownFile.templateId://模板清单
                                if (context != null)
                                    templateListDict = context as Dictionary<BrowserType, List<CollectIndicatorItem>>;

                                break;

                            // The filter template is stored as text converted from the raw bytes.
                            // It is written whenever the Base64 decoded, even if deserializing the
                            // object failed.
                            case UpDownFile.filterTemplateId://过滤条件模板
                                if (bytes != null)
                                {
                                    string json = SerializeFormatHelper.ByteToString(bytes);
                                    File.WriteAllText(PathUtility.BroadTemplatePath, json);
                                }
                                break;
                            default:
                                // Any other id is a template data file, written to the normal or
                                // macro path according to FileName.
                                if (context != null)//如果服务端的文件也为空，则表明之前保存有问题
                                {
                                    WriteTemplateDataFile(fileName, fileId, context);
                                }
                                break;
                        }
                    }
                    // The reload comes after the loop, so all data files from this table have
                    // already been written by then.
                    if (isOk && templateListDict != null)
                        CollectIndicator.Intance.ReLoadTemplate(templateListDict, isFirst);
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("【数据中心】下载用户模板数据：" + ex.Message + ex.StackTrace);
                }
            }
            finally
            {
                // Runs on every exit, including the early return for the two fixed ids, a null
                // table and the fallback path, so RequestData is always triggered after a template
                // download attempt.
                new UI.Module.BackAnalysis.CommonAnalysis().RequestData();
            }
        }

        private void BatchDownTemplate(bool isFirst)
        {
            try
            {
                // DownTemplateList also reloads the templates in CollectIndicator when the list
                // row succeeded. Here the reload happens before the data files are fetched, unlike
                // in BatchDownLoadTemplate.
                Dictionary<BrowserType, List<CollectIndicatorItem>> templateListDict = DownTemplateList(isFirst);//下载模板清单
                if (templateListDict == null) return;
                foreach (BrowserType type in templateListDict.Keys)
                {
                    List<CollectIndicatorItem> items = templateListDict[type];
                    // Each Template's data file and then its macro data file are fetched by id
                    // through DownDataFile, one request per file.
                    for (int j = 0; j < items.Count; j++)
                    {
                        CollectIndicatorItem item = items[j];
                        foreach (string key in item.Dict.Keys)
                        {
                            object obj = item.Dict[key];
                            if (obj is Template)
                            {
                                Template temp = obj as Template;
                                //先下载模板
                                string datafile = temp.DataFile.Replace(PathUtility.TemplateSuffix_IM, "");
                                DownDataFile(datafile);
                                //再下载宏模板
                                if (!string.IsNullOrEmpty(temp.MacroDataFile))
                                {
                                    datafile = temp.MacroDataFile.Replace(PathUtility.TemplateSuffix_MAC, "");                                    

                                    DownDataFile(datafile);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("【数据中心】下载模板清单：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 下载模板清单
        /// </summary>
        /// <returns></returns>
        private Dictionary<BrowserType, List<CollectIndicatorItem>> DownTemplateList(bool isFirst)
        {
            try
            {
                //下载模板信息
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(templateId, template);//下载模板清单
                // Same row handling as BatchDownLoadTemplate, but the request asks for the list by
                // templateId. The list is reloaded only when its own row succeeded.
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载模板清单： null fail"); return null; }
                bool isOk = false;
                Dictionary<BrowserType, List<CollectIndicatorItem>> templateListDict = null;
                foreach (DataRow ro in dt.Rows)
                {
                    string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();
                    string fileName = ro["FileName"] == null ? "" : ro["FileName"].ToString();
                    ResultType result = GetResultState(ro["ResultState"], false);
                    DownErrorDict[DownFileType.Template] = result != ResultType.Fail;
                    // A NoData or Fail list row sets isOk false and ends the loop, so null is
                    // returned and nothing is reloaded.
                    if (fileId == templateId)//模板清单要
                    {
                        isOk = (result == ResultType.Succ);
                    }
                    if (result != ResultType.Succ) break;

                    if (string.IsNullOrEmpty(fileId)) continue;

                    object context = null;
                    Byte[] bytes = null;

                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString()))
                        continue;
                    try
                    {
                        bytes = Convert.FromBase64String(ro["FileContent"].ToString());
                        if (bytes != null)
                        {
                            context = SerializeFormatHelper.GetObject(bytes);
                        }
                        if (context == null)
                        {
                            LogUtility.LogTableMessage("【数据中心】下载模板数据文件： " + fileId + "   ：" + ro[3] + "");
                        }
                    }
                    catch (Exception ex)
                    {
                        string ss = ex.Message;
                    }
                    switch (fileId)
                    {
                        case UpDownFile.templateId://模板清单
                            if (context != null)
                                templateListDict = context as Dictionary<BrowserType, List<CollectIndicatorItem>>;

                            break;

                        case UpDownFile.filterTemplateId://过滤条件模板
                            if (bytes != null)
                            {
                                string json = SerializeFormatHelper.ByteToString(bytes);
                                File.WriteAllText(PathUtility.BroadTemplatePath, json);
                            }
                            break;
                        default:
                            if (context != null)//如果服务端的文件也为空，则表明之前保存有问题
                            {
                                Hashtable ht = context as Hashtable;
                                WriteTemplateDataFile(fileName, fileId, context);
                            }
                            break;
                    }
                }
                if (isOk && templateListDict != null)
                    CollectIndicator.Intance.ReLoadTemplate(templateListDict, isFirst);
                // The list is returned even when isOk is false, as long as a usable list row was
                // found. BatchDownTemplate then still fetches its data files.
                return templateListDict;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("【数据中心】下载模板清单：" + ex.Message + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 下载模板文件
        /// </summary>
        /// <param name="id"></param>
        private void DownDataFile(string id)
        {
            try
            {
                // Fetches one data file by id and records each row's outcome under Template. List
                // and filter-template rows are recognised but not applied.
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(id, template);
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载模板数据文件： null fail " + id); return; }
                bool isOk = false;
                foreach (DataRow ro in dt.Rows)
                {
                    string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();
                    string fileName = ro["FileName"] == null ? "" : ro["FileName"].ToString();
                    ResultType result = GetResultState(ro["ResultState"], false);
                    DownErrorDict[DownFileType.Template] = result != ResultType.Fail;
                    if (fileId == templateId)//模板清单要
                    {

                        isOk = (result == ResultType.Succ);
                    }
                    if (result != ResultType.Succ) break;
                    if (string.IsNullOrEmpty(fileId)) continue;
                    object context = null;
                    Byte[] bytes = null;

                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString()))
                        continue;
                    try
                    {
                        bytes = Convert.FromBase64String(ro["FileContent"].ToString());
                        if (bytes != null)
                        {
                            context = SerializeFormatHelper.GetObject(bytes);
                        }
                        if (context == null)
                        {
                            LogUtility.LogTableMessage("【数据中心】下载模板数据文件： " + fileId + "  ：" + ro[3] + "");
                        }
                    }
                    catch (Exception ex)
                    {
                        string ss = ex.Message;
                    }
                    switch (fileId)
                    {
                        case UpDownFile.templateId://模板清单

                            break;
                        case UpDownFile.filterTemplateId:

                            break;
                        default:
                            // Only rows with a deserialized payload are written; a row with empty
                            // or undecodable content leaves any existing local file as it is.
                            if (context != null)//如果服务端的文件也为空，则表明之前保存有问题
                            {
                                Hashtable ht = context as Hashtable;
                                WriteTemplateDataFile(fileName, fileId, context);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("【数据中心】下载模板文件：" + id + "----" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 删除模板文件
        /// </summary>
        /// <param name="temp"></param>
        /// <param name="isBatchDel"></param>
        private void DeleteTemplateDataFile(Template temp, bool isBatchDel)
        {
            // Removes both stored files of a template on the server; an empty MacroDataFile is
            // skipped inside DeleteTemplateFile.
            DeleteTemplateFile(temp.Name, temp.DataFile, isBatchDel);
            DeleteTemplateFile(temp.Name, temp.MacroDataFile, isBatchDel);
        }

        /// <summary>
        /// 删除模板文件
        /// </summary>
        /// <param name="templateName"></param>
        /// <param name="dataFile"></param>
        private void DeleteTemplateFile(string templateName, string dataFile, bool isBatchDel)
        {
            try
            {
                // Deletion is skipped for empty names and whenever auto-sync is off, so server
                // copies then stay in place.
                if (string.IsNullOrEmpty(dataFile) || !IsAutoSync) return;
                Stopwatch sw = Stopwatch.StartNew();
                string fileId = "";
                string fileName = templateName;//宏模板加相应的宏模板后缀
                // Unlike the upload path, this uses Contains and checks the IM suffix first. The
                // name gets TemplateNameSuffix only for macro files, matching how
                // UploadTemplateDataFile named them.
                if (dataFile.Contains(PathUtility.TemplateSuffix_IM))
                    fileId = dataFile.Replace(PathUtility.TemplateSuffix_IM, "");
                else if (dataFile.Contains(PathUtility.TemplateSuffix_MAC))
                {
                    fileId = dataFile.Replace(PathUtility.TemplateSuffix_MAC, "");
                    fileName += PathUtility.TemplateNameSuffix;
                }
                // The delete operation code is sent with an empty buffer and the derived id and
                // name.
                DataTable dt = PublicInterfaceForModel.UserFileUpLoad(fileId, delete, template, "", fileName);
                sw.Stop();
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】删除模板数据文件：null fail 模板数据文件名称：" + fileName); return; }
                foreach (DataRow dr in dt.Rows)
                {
                    ResultType result = GetResultState(dr["ResultState"], true);
                    DownErrorDict[DownFileType.Template] = result != ResultType.Fail;
                    if (result != ResultType.Succ)
                        break;
                }
                // isBatchDel only suppresses the timing log, so a batch does not write one timing
                // line per file.
                if (!isBatchDel) LogUtility.LogTableMessage("【数据中心】删除模板数据文件： " + sw.ElapsedMilliseconds + "毫秒");
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：删除模板数据文件:" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 异步删除模板文件
        /// </summary>
        /// <param name="temp"></param>
        public void DeleteTemplateDataFileSync(Template temp)
        {
            ThreadPool.QueueUserWorkItem((context) => 
            {
                // Runs the deletion on a thread-pool thread; the caller gets no result.
                DeleteTemplateDataFile(temp, false);
            });
        }

        /// <summary>
        /// 异步批量删除模板文件
        /// </summary>
        /// <param name="tempList"></param>
        public void BatchDeleteTemplateDataFileSync(List<Template> tempList)
        {
                ThreadPool.QueueUserWorkItem((context) => 
                {
                    // Deletes the templates one after another on a single worker thread; errors
                    // are caught per file inside DeleteTemplateFile.
                    foreach (Template temp in tempList)
                    {
                        DeleteTemplateDataFile(temp, true);
                    }
                });
        }

        /// <summary>
        /// 异步上传模板
        /// </summary>
        public void UpLoadTemplateSync()
        {
                // Queues the full list-plus-data-files upload of UpLoadTemplate.
                ThreadPool.QueueUserWorkItem((context) => 
                {
                    UpLoadTemplate();
                });
        }

        public void UpLoadTemplateListSync(bool isOk)
        {
                ThreadPool.QueueUserWorkItem((context) => 
                {
                    // The parameter is passed by value, so the out result written by the worker is
                    // not visible to the caller. The outcome is kept only in UpLoadErrorDict and
                    // DownErrorDict.
                    UpLoadTemplateList(out isOk);
                });
        }

        /// <summary>
        /// 异步下载模板
        /// </summary>
        public void DownLoadTemplateSync(bool isFirst = false)
        {
            ThreadPool.QueueUserWorkItem((context) => 
            {
                // isFirst is passed through to ReLoadTemplate; the default is false.
                BatchDownLoadTemplate(isFirst);
            });
        }

        #region 下载用户模板
        /// <summary>
        /// 登录时下载用户模板
        /// </summary>
        /// <param name="userId"></param>
        private DataTable DownTemplate(string userId)
        {
            DataTable dt = new DataTable();
            try
            {//下载模板信息
                // Builds the request as a string dictionary, serializes it with BinaryFormatter
                // and sends it through the application's QueryUserDataNew. FileType "2" matches
                // the template constant.
                int optType = 4;
                Dictionary<string, string> dictCondition = new Dictionary<string, string>();
                dictCondition["UserID"] = userId;
                dictCondition["FileID"] = null;
                dictCondition["OperationType"] = optType.ToString();
                dictCondition["FileType"] = "2";
                dictCondition["FileContent"] = string.Empty;
                dictCondition["Name"] = "UserData";
                dictCondition["FileName"] = string.Empty;
                byte[] dataStr = ToByteSerialize(dictCondition);

                EmAppBase.IApp app = EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>();
                DataSet result = app.DataQuery.QueryUserDataNew(dataStr) as DataSet;
                // The first returned table is used; a null result or a result with no tables
                // leaves the empty table created above.
                dt = (result != null && result.Tables != null && result.Tables.Count>0) ? result.Tables[0] : dt;

                Dictionary<BrowserType, List<CollectIndicatorItem>> dictItems = new Dictionary<BrowserType, List<CollectIndicatorItem>>();
                bool isOk = false;
                foreach (DataRow ro in dt.Rows)
                {
                    string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();
                    string fileName = ro["FileName"] == null ? "" : ro["FileName"].ToString();
                    ResultType result2 = GetResultState(ro["ResultState"], false);
                    DownErrorDict[DownFileType.Template] = result2 != ResultType.Fail;
                    if (fileId == templateId)//模板清单要
                    {

                        isOk = (result2 == ResultType.Succ);
                    }
                    if (result2 != ResultType.Succ) break;

                    if (string.IsNullOrEmpty(fileId)) continue;

                    object context = null;
                    Byte[] bytes = null;

                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString()))
                        continue;
                    // This decode is not wrapped per row, so invalid Base64 reaches the outer
                    // empty catch, ends the loop and returns the table as it stands.
                    bytes = Convert.FromBase64String(ro["FileContent"].ToString());
                    if (bytes != null)
                    {
                        if (fileName.EndsWith(PathUtility.TemplateNameSuffix))
                        {
                            context = System.Text.Encoding.UTF8.GetString(bytes);
                        }
                        else
                        {
                            context = SerializeFormatHelper.GetObject(bytes);
                        }
                    }
                    switch (fileId)
                    {
                        case templateId:
                            if (context != null)
                                dictItems = context as Dictionary<BrowserType, List<CollectIndicatorItem>>;
                            break;
                    }
                }
            }
            catch { }
            // The raw table is returned whatever happened above; the parsed values do not leave
            // this method.
            return dt;
        }

        private byte[] ToByteSerialize(object obj)
        {
            try
            {
                // Serializes the object into a memory stream with BinaryFormatter and returns the
                // bytes. Any failure returns null rather than throwing.
                MemoryStream stream = new MemoryStream();
                stream.Seek(0, SeekOrigin.Begin);
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, obj);//序列化
                byte[] bytes = stream.ToArray();
                stream.Close();
                return bytes;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 写模板数据文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileId"></param>
        /// <param name="context"></param>
        private void WriteTemplateDataFile(string fileName, string fileId, object context)
        {
            // Chooses the local path from the file name. Example: id "t1" with a name ending in
            // TemplateNameSuffix is written to UserModulesDataPath("t1" + TemplateSuffix_MAC);
            // otherwise it goes to "t1" + TemplateSuffix_IM. This mirrors the naming used on
            // upload.
            string path = PathUtility.UserModulesDataPath(fileId + PathUtility.TemplateSuffix_IM);
            if (fileName.EndsWith(PathUtility.TemplateNameSuffix))
            {
                path = PathUtility.UserModulesDataPath(fileId + PathUtility.TemplateSuffix_MAC);
            }
            SerializeFormatHelper.WriteFile(path, context);
        }

        #endregion
        #endregion
        #region 用户数据同步
        /// <summary>
        /// 上传同步设置
        /// </summary>
        private void UpLoadUsync()
        {
            try
            {
                // Sync settings are stored under usyncId with file type collect. The result rows
                // pass through GetResultState only so that a Fail is logged; no error dictionary
                // is updated.
                if (!File.Exists(PathUtility.UserSyncDateInfoPath)) return;
                Byte[] bytes = File.ReadAllBytes(PathUtility.UserSyncDateInfoPath);//读取文件到字节数组 
                string fileBuffer = Convert.ToBase64String(bytes);//将字节数组基64加密
                DataTable dt = PublicInterfaceForModel.UserFileUpLoad(usyncId, upLoad, collect, fileBuffer, "");
                if (dt == null) return;
                foreach (DataRow dr in dt.Rows)
                {
                    GetResultState(dr["ResultState"], true);
                }
            }
            catch (Exception ex) { LogUtility.LogTableMessage("【数据中心】上传用户同步设置数据：" + ex.Message + ex.StackTrace); }
        }

        /// <summary>
        /// 从服务端下载同步设置
        /// </summary>
        private void DownLoadUsync()
        {
            try
            {
                // A null table is treated as "no settings". Default settings with auto-sync on are
                // saved locally and then uploaded on another worker thread.
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(usyncId, collect);
                if (dt == null)
                {
                    //如果没有配置，默认开启同步设置
                    UserSyncOperatorInfo info = new UserSyncOperatorInfo() { IsAutoSync = true };
                    UserDataSynchronous.Instance.SaveUserSyncSetInfo(info);
                    //并开启本地设置
                    UpLoadUsyncSync();

                    return;
                }

                foreach (DataRow ro in dt.Rows)
                {
                    // Unlike the other downloads, a non-success row is skipped rather than ending
                    // the loop.
                    ResultType result = GetResultState(ro["ResultState"], false);
                    if (result != ResultType.Succ) continue;
                    object context = null;

                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString())) continue;
                    Byte[] bytes = Convert.FromBase64String(ro["FileContent"].ToString());//转换文件内容
                    if (bytes != null)
                        context = SerializeFormatHelper.GetObject(bytes); 

                    if (context == null) continue;
                    UserSyncOperatorInfo info = context as UserSyncOperatorInfo;

                    // Downloaded settings with auto-sync off are switched on, saved and uploaded
                    // again. Whenever a row is applied, the saved settings therefore end with
                    // IsAutoSync true, which is what DownUserData checks next.
                    if (info.IsAutoSync)//开启同步
                        UserDataSynchronous.Instance.SaveUserSyncSetInfo(info);
                    else //没有开启同步
                    {
                        //开启同步
                        info.IsAutoSync = true;
                        UserDataSynchronous.Instance.SaveUserSyncSetInfo(info);
                        //上传同步
                        UpLoadUsyncSync();
                    }
                }
            }
            catch (Exception ex)
            {

                LogUtility.LogTableMessage("【数据中心】下载用户同步设置数据：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 下载同步设置异步
        /// </summary>
        public void DownLoadUsyncSync()
        {
            // Queues DownLoadUsync on the thread pool.
            ThreadPool.QueueUserWorkItem((context) => DownLoadUsync());
        }

        /// <summary>
        /// 上传同步设置异步
        /// </summary>
        public void UpLoadUsyncSync()
        {
            // Queues UpLoadUsync. DownLoadUsync calls this from inside its own worker, so the
            // upload runs separately from the download that triggered it.
            ThreadPool.QueueUserWorkItem((context) => UpLoadUsync());
        }
        #endregion

        #region 新三板模板

        /// <summary>
        /// 上传新三板模板
        /// </summary>
        private void UpLoadNew3Broad()
        {
            try
            {
                // Uploads the local filter-template file under filterTemplateId with file type
                // template. This is the same file the template download writes from the filter
                // row. The outcome goes to DownErrorDict under New3BroadTemplate.
                if (!File.Exists(PathUtility.BroadTemplatePath)) return;
                Byte[] bytes = File.ReadAllBytes(PathUtility.BroadTemplatePath);//读取文件到字节数组 
                string fileBuffer = Convert.ToBase64String(bytes);//将字节数组基64加密
                Stopwatch sw = Stopwatch.StartNew();
                DataTable dt = PublicInterfaceForModel.UserFileUpLoad(filterTemplateId, upLoad, template, fileBuffer, "");
                sw.Stop();
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】上传新三板数据：null"); return; }
                LogUtility.LogTableMessage("【数据中心】上传新三板数据： " + sw.ElapsedMilliseconds + "毫秒");
                foreach (DataRow dr in dt.Rows)
                {
                    ResultType result = GetResultState(dr["ResultState"], true);
                    DownErrorDict[DownFileType.New3BroadTemplate] = result != ResultType.Fail; if (result != ResultType.Succ) break;
                }
            }
            catch (Exception ex) { LogUtility.LogTableMessage("数据中心：上传新三板数据：" + ex.Message + ex.StackTrace); }
        }

        /// <summary>
        /// 异步上传新三板模板
        /// </summary>
        public void UpLoadNew3BroadSync()
        {
            // Queues the filter-template upload on the thread pool.
            ThreadPool.QueueUserWorkItem((context) => 
            {
                UpLoadNew3Broad();
            });
        }
        #endregion 

        #region 公共方法

        /// <summary>
        /// 获取结果状态
        /// </summary>
        /// <param name="resultState"></param>
        /// <param name="isUpdate">是否是更新（true上传到服务端，false从服务端下载到客户端）</param>
        /// <returns></returns>
        private ResultType GetResultState(object resultState, bool isUpdate)
        {
            // Null input counts as success. Unparsable text leaves state 0, which matches no case,
            // so it is also success: DBNull gives "" and then 0, giving Succ. Code 3 gives NoData,
            // and code 2 gives Fail with a log line prefixed for upload or download according to
            // isUpdate.
            ResultType ret = ResultType.Succ;
            if (resultState == null) { return ret; }
            int state;
            int.TryParse(resultState.ToString(), out state);
            switch (state)
            {
                case 1://成功一定要放第一位，因为在降服务端异常的处理中，请求失败后不再做后续请求，但页面没送到的数据文件要保存到本地
                    ret = ResultType.Succ;
                    break;
                case 3:
                    ret = ResultType.NoData;
                    break;
                case 2:
                    ret = ResultType.Fail;
                    string errType = isUpdate ? "【数据中心】上传用户数据：" : "【数据中心】下载用户数据：";
                    LogUtility.LogTableMessage(errType + " 服务端出现异常 " + state);
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 根据发布代码获取浏览器主键代码
        /// </summary>
        /// <param name="pubishCode"></param>
        /// <returns></returns>
        public string GetInnercodeByPublishCode(string pubishCode)
        {
            // Returns the bkinnercode field of the block that CppDllimport.GetBlock finds for the
            // given code.
            return CppDllimport.GetBlock(pubishCode).bkinnercode;
        }

        #region 弹出用户数据设置窗体

        /// <summary>
        /// 显示 用户数据窗体
        /// </summary>
        public void ShowUserDataTipForm()
        {
            // The dialog appears only when auto-sync is off and IsShowSyncUI allows it. New users
            // pass IsAutoSync and never see it. ShowDialog blocks the calling thread until the
            // form closes.
            if (IsAutoSync)
                return;

            if (!IsShowSyncUI)
                return;
            UserDataTipForm userDataTipForm = new UserDataTipForm();
            userDataTipForm.ShowDialog();
        }
        #endregion
        #endregion

        #region 合并账户

        /// <summary>
        /// 合并账户
        /// </summary>
        /// <param name="mainAccountId">主账户</param>
        /// <param name="childAccountId">子账户</param>
        /// <returns></returns>
        public bool MergeAccount(string mainAccountId, string childAccountId)
        {
            LogUtility.LogTableMessage("数据中心：合并账户- 主账户=" + mainAccountId + " 子账户=" + childAccountId);
            // The collected-indicator result is only logged. The return value comes solely from
            // the template merge; for example, a failed collect merge followed by a successful
            // template merge returns true.
            bool rst = MergeCollectIndiator(mainAccountId, childAccountId);
            if (rst)
                LogUtility.LogTableMessage("数据中心：合并账户- 收藏指标合并成功 ");
            else
                LogUtility.LogTableMessage("数据中心：合并账户- 收藏指标合并失败 ");


            rst = MergeTempalte(mainAccountId, childAccountId);
            if (!rst)
            {
                LogUtility.LogTableMessage("数据中心：合并账户- 模板合并失败 ");
                return false;
            }
            else
            {
                LogUtility.LogTableMessage("数据中心：合并账户- 模板合并成功 ");
                return true;
            }
        }

        /// <summary>
        /// 合并收藏指标
        /// </summary>
        /// <param name="mAccountId"></param>
        /// <param name="childAccountId"></param>
        /// <returns></returns>
        private bool MergeCollectIndiator(string mAccountId, string childAccountId)
        {
            try
            {
                // An empty or missing child collection needs no merge and returns true without any
                // upload. A missing main collection starts from an empty dictionary.
                Dictionary<BrowserType, List<CollectIndicatorItem>> childCollectDict = DownCollectIndicatorByUseId(childAccountId);
                if (childCollectDict == null || childCollectDict.Count == 0) return true;
                Dictionary<BrowserType, List<CollectIndicatorItem>> mCollectDict = DownCollectIndicatorByUseId(mAccountId);
                if (mCollectDict == null)
                    mCollectDict = new Dictionary<BrowserType, List<CollectIndicatorItem>>();
                foreach (BrowserType browserType in childCollectDict.Keys)
                {
                    // Only the EmBrowser entries of the child are merged; all other browser types
                    // are ignored.
                    if (browserType != BrowserType.EmBrowser) continue;
                    List<CollectIndicatorItem> cList = childCollectDict[browserType];
                    if (mCollectDict.ContainsKey(browserType))
                    {
                        // The set of keys already held by main-account items is grouped by Mark. A
                        // child key counts as a duplicate when any main item with the same Mark
                        // has that key.
                        Dictionary<string, Dictionary<string, int>> mNameDict = GetCollectedIndicaotrNameDict(mCollectDict[browserType]);
                        for (int i = 0; i < cList.Count; i++)
                        {
                            try
                            {
                                CollectIndicatorItem item = cList[i];
                                CollectIndicatorItem mItem = null;
                                // The main-account item is matched by Name alone, and the first
                                // match wins.
                                foreach (CollectIndicatorItem colItem in mCollectDict[browserType])
                                {
                                    if (item.Name != colItem.Name)
                                        continue;
                                    mItem = colItem;
                                    break;
                                }
                                string markStr = item.Mark.ToString();
                                Dictionary<string, int> mDict = mNameDict.ContainsKey(markStr) ? mNameDict[markStr] : new Dictionary<string, int>();
                                // Example: main item Mark 1 has keys {a,b}. A new child item with
                                // Mark 1 and keys {a,d} is added with only {d}. A child item
                                // sharing a main name with keys {b,c} adds c to that main item.
                                if (mItem == null)//主账户中不存在
                                {
                                    List<string> nkList = new List<string>();
                                    Dictionary<string, object> nDict = new Dictionary<string, object>();
                                    for (int j = 0; j < item.DictKeyList.Count; j++)
                                    {
                                        string str = item.DictKeyList[j];
                                        if (mDict.ContainsKey(str))
                                            continue;
                                        nkList.Add(str);
                                        // A key listed in DictKeyList but absent from Dict is
                                        // still kept in the key list, with no value stored.
                                        if (item.Dict.ContainsKey(str))
                                            nDict[str] = item.Dict[str];
                                    }
                                    item.DictKeyList = nkList;
                                    item.Dict = nDict;
                                    mCollectDict[browserType].Add(item);
                                }
                                else//主账户中存在
                                {
                                    foreach (string str in item.Dict.Keys)
                                    {
                                        if (mDict.ContainsKey(str) || mItem.DictKeyList.Contains(str))
                                            continue;
                                        mItem.Dict[str] = item.Dict[str];
                                        mItem.DictKeyList.Add(str);
                                    }
                                }
                            }
                            catch(Exception ex)
                            {
                                LogUtility.LogTableMessage("【数据中心】 合并收藏指标 "+ex.Message+ex.StackTrace);
                            }
                        }
                    }
                    else//现在这种情况不存在
                    {
                        mCollectDict[browserType] = cList;
                    }
                }

                //上传合并后的指标
                string path = Path.Combine(PathUtility.UserTemplateBackCopyPath, "childCollect.cc");
                SerializeFormatHelper.WriteFile(path, mCollectDict);
                Byte[] bytes = File.ReadAllBytes(path);//读取文件到字节数组 
                string fileBuffer = Convert.ToBase64String(bytes);//将字节数组基64加密
                DataTable dt = PublicInterfaceForModel.UserFileUpLoad(mAccountId, collectId, upLoad, collect, fileBuffer, "");
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】 合并收藏指标 上传用户收藏指标数据：null"); }
                File.Delete(path);
                return true;
            }
            catch (Exception ex) { LogUtility.LogTableMessage("【数据中心】 合并收藏指标 " + ex.Message + ex.StackTrace); return false; }
        }

        /// <summary>
        /// 获取主账户收藏指标的key
        /// </summary>
        /// <param name="itemList"></param>
        /// <returns></returns>
        private Dictionary<string, Dictionary<string, int>> GetCollectedIndicaotrNameDict(List<CollectIndicatorItem> itemList)
        {
            Dictionary<string, Dictionary<string, int>> nDict = new Dictionary<string, Dictionary<string, int>>();
            // Builds, per Mark string, a set of every key found in that Mark's DictKeyLists; the
            // int value 1 only marks membership. Example: (1,[a,b]), (1,[b,c]), (2,[a]) gives
            // {"1":{a,b,c}, "2":{a}}. A null or empty list gives an empty dictionary.
            if (itemList == null || itemList.Count == 0) return nDict;
            foreach (CollectIndicatorItem item in itemList)
            {
                string markStr = item.Mark.ToString();
                if (nDict.ContainsKey(markStr))
                {
                    Dictionary<string, int> nextDict = nDict[markStr];
                    for (int j = 0; j < item.DictKeyList.Count; j++)
                    {
                        string key = item.DictKeyList[j];
                        if (nextDict.ContainsKey(key))
                        {
                            continue;
                        }
                        nextDict[key] = 1;
                    }
                }
                else
                {
                    Dictionary<string, int> dict = new Dictionary<string, int>();
                    foreach (string key in item.DictKeyList)
                    {
                        dict[key] = 1;
                    }
                    nDict[markStr] = dict;
                }
            }
            return nDict;
        }

        /// <summary>
        /// 合并模板
        /// </summary>
        /// <param name="mAccountId">主账户</param>
        /// <param name="childAccountId">子账户</param>
        /// <returns></returns>
        private bool MergeTempalte(string mAccountId, string childAccountId)
        {
            try
            {
                // As with the collected indicators, an empty child list returns true at once. A
                // missing main list starts empty.
                Dictionary<BrowserType, List<CollectIndicatorItem>> childCollectDict = DownTemplateListByUserId(childAccountId);
                if (childCollectDict == null || childCollectDict.Count == 0) return true;
                Dictionary<BrowserType, List<CollectIndicatorItem>> mCollectDict = DownTemplateListByUserId(mAccountId);
                if (mCollectDict == null)
                    mCollectDict = new Dictionary<BrowserType, List<CollectIndicatorItem>>();
                // Child data files are read from that account's local module folder, built from
                // RootPath as user\login\<child id>\AnalysisModule.
                string rootPath = Path.Combine(PathUtility.RootPath, "user\\login");
                string childPath = Path.Combine(rootPath, childAccountId);
                string childDataPath = Path.Combine(childPath, "AnalysisModule");

                foreach (BrowserType browserType in childCollectDict.Keys)
                {
                    if (browserType != BrowserType.EmBrowser) continue;//只合并浏览器上的模板
                    List<CollectIndicatorItem> cList = childCollectDict[browserType];
                    if (mCollectDict.ContainsKey(browserType))
                    {
                        for (int i = 0; i < cList.Count; i++)
                        {
                            CollectIndicatorItem item = cList[i];
                            CollectIndicatorItem mItem = null;
                            foreach (CollectIndicatorItem colItem in mCollectDict[browserType])
                            {
                                if (item.Name != colItem.Name)
                                    continue;
                                mItem = colItem;
                                break;
                            }
                            if (mItem == null)//主账户中不存在,将模板数据拷贝到主账户中，并上传模板
                            {
                                // A child item with no same-named main item is recreated with its
                                // Id, Mark, Name and Pid. Only its Template entries are copied
                                // across, and each is stored under the name that GetRepeatName
                                // returns for the main list.
                                mItem = new CollectIndicatorItem() { Id = item.Id, Mark = item.Mark, Name = item.Name, Pid = item.Pid };
                                foreach (string key in item.DictKeyList)//在主账户上创建一个文件夹和文件名
                                {
                                    if (item.Dict[key] is Template)
                                    {
                                        Template temp = item.Dict[key] as Template;
                                        int repeatCount = 0;
                                        string repeatName = CollectIndicator.Intance.GetRepeatName(mCollectDict[browserType], temp.Name, out repeatCount);
                                        temp.Name = repeatName;
                                        if (!mItem.DictKeyList.Contains(repeatName))
                                            mItem.DictKeyList.Add(repeatName);
                                        mItem.Dict[repeatName] = temp;
                                        //子账户数据所在文件
                                        string dataFile = Path.Combine(childDataPath, temp.DataFile);

                                        // This overload takes the full path and an explicit id and
                                        // does not add any suffix itself. The macro name gets
                                        // TemplateNameSuffix at the call site instead.
                                        UploadTemplateDataFile(temp.Name, dataFile, temp.DataFile.Replace(PathUtility.TemplateSuffix_IM, ""), mAccountId);

                                        //macroDataFile
                                        if (string.IsNullOrEmpty(temp.MacroDataFile))
                                            continue;
                                        string macroDataFile = Path.Combine(childDataPath, temp.MacroDataFile);

                                        UploadTemplateDataFile(temp.Name + PathUtility.TemplateNameSuffix, macroDataFile, temp.MacroDataFile.Replace(PathUtility.TemplateSuffix_MAC, ""), mAccountId);

                                    }
                                }

                                mCollectDict[browserType].Add(mItem);
                            }
                            else//主账户中存在,只上传模板数据文件,不修改模板清单
                            {
                                // For a matching main item, each child Template is renamed through
                                // GetRepeatName, added to that item and its files uploaded. Other
                                // main items are left untouched.
                                foreach (string key in item.Dict.Keys)
                                {
                                    if (item.Dict[key] is Template)
                                    {
                                        Template temp = item.Dict[key] as Template;
                                        int repeatCount = 0;
                                        string repeatName = CollectIndicator.Intance.GetRepeatName(mCollectDict[browserType], temp.Name, out repeatCount);
                                        temp.Name = repeatName;
                                        mItem.Dict[repeatName] = temp;
                                        if (!mItem.DictKeyList.Contains(repeatName)) mItem.DictKeyList.Add(repeatName);
                                        //子账户数据所在文件
                                        string dataFile = Path.Combine(childDataPath, temp.DataFile);

                                        UploadTemplateDataFile(temp.Name, dataFile, temp.DataFile.Replace(PathUtility.TemplateSuffix_IM, ""), mAccountId);

                                        //macroDataFile
                                        if (string.IsNullOrEmpty(temp.MacroDataFile))
                                            continue;
                                        string macroDataFile = Path.Combine(childDataPath, temp.MacroDataFile);

                                        UploadTemplateDataFile(temp.Name + PathUtility.TemplateNameSuffix, macroDataFile, temp.MacroDataFile.Replace(PathUtility.TemplateSuffix_MAC, ""), mAccountId);
                                    }
                                }
                            }
                        }
                    }
                    else//现在这种情况不存在，即在子账户中不存在整个浏览器无指标的情况，则直接将此模板存入主账户
                    {
                        mCollectDict[browserType] = cList;
                    }
                }
                //上传合并后的指标
                string path = Path.Combine(PathUtility.UserTemplateBackCopyPath, "childTempalte.cc");
                SerializeFormatHelper.WriteFile(path, mCollectDict);
                Byte[] bytes = File.ReadAllBytes(path);//读取文件到字节数组 
                string fileBuffer = Convert.ToBase64String(bytes);//将字节数组基64加密
                DataTable dt = PublicInterfaceForModel.UserFileUpLoad(mAccountId, templateId, upLoad, template, fileBuffer, "模板清单");
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】 合并模板：null"); }
                File.Delete(path);

                return true;
            }
            catch (Exception ex) { LogUtility.LogTableMessage("【数据中心】 合并模板 " + ex.Message + ex.StackTrace); return false; }
        }

        /// <summary>
        /// 根据userId下载收藏指标
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private Dictionary<BrowserType, List<CollectIndicatorItem>> DownCollectIndicatorByUseId(string userId)
        {
            try
            {
                // Returns the collect dictionary from the first usable row whose FileID is
                // collectId. A non-success row ends the search with null, and a Fail is also
                // logged as a merge server error.
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(userId, collectId, collect);
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载用户收藏指标数据： null"); return null; }

                foreach (DataRow ro in dt.Rows)
                {
                    ResultType result = GetResultState(ro["ResultState"], false);
                    if (result == ResultType.Fail)
                    {
                        LogUtility.LogTableMessage("数据中心：账户合并：服务端出现异常 ");
                    }
                    if (result != ResultType.Succ) break;
                    string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();

                    object context = null;
                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString())) continue;
                    Byte[] bytes = Convert.FromBase64String(ro["FileContent"].ToString());//转换文件内容
                    if (bytes != null)
                        context = SerializeFormatHelper.GetObject(bytes);
                    else continue;

                    if (context == null) continue;

                    switch (fileId)
                    {
                        case UpDownFile.collectId:
                            return context as Dictionary<BrowserType, List<CollectIndicatorItem>>;
                    }
                }
                return null;
            }
            catch (Exception ex) { LogUtility.LogTableMessage("【数据中心】下载用户收藏指标数据：" + ex.Message + ex.StackTrace); return null; }
        }

        /// <summary>
        /// 根据用户ID下载模板信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private Dictionary<BrowserType, List<CollectIndicatorItem>> DownTemplateListByUserId(string userId)
        {
            try
            {
                //下载模板信息
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(userId, templateId, template);//下载模板清单
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载模板清单： null fail"); return null; }

                Dictionary<BrowserType, List<CollectIndicatorItem>> templateListDict = null;
                // FileID is only required to be non-empty. The last row whose content deserializes
                // supplies the list through a cast.
                foreach (DataRow ro in dt.Rows)
                {
                    string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();
                    ResultType result = GetResultState(ro["ResultState"], false);
                    if (result == ResultType.Fail)
                    {
                        LogUtility.LogTableMessage("数据中心：账户合并：服务端出现异常 ");
                    }
                    if (result != ResultType.Succ) break;

                    if (string.IsNullOrEmpty(fileId)) continue;

                    object context = null;
                    Byte[] bytes = null;

                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString()))
                        continue;
                    try
                    {
                        bytes = Convert.FromBase64String(ro["FileContent"].ToString());
                        if (bytes != null)
                        {
                            context = SerializeFormatHelper.GetObject(bytes);
                        }
                        if (context == null)
                        {
                            LogUtility.LogTableMessage("【数据中心】下载模板数据文件：fail " + fileId + "  ：" + ro[3] + "");
                        }
                    }
                    catch (Exception ex)
                    {
                        string ss = ex.Message;

                    }
                    if (context != null)
                        templateListDict = context as Dictionary<BrowserType, List<CollectIndicatorItem>>;
                }
                return templateListDict;
            }
            catch (Exception ex) { LogUtility.LogTableMessage("【数据中心】下载模板：" + ex.Message + ex.StackTrace); return null; }
        }

        /// <summary>
        /// 上传模板数据文件
        /// </summary>
        /// <param name="templateName"></param>
        /// <param name="dataFilePath"></param>
        private void UploadTemplateDataFile(string templateName, string dataFilePath, string fileld, string userId)
        {

            // The existence check runs before the try, so a missing file returns without logging.
            // The upload goes to the given user id, and the outcome is written under Template.
            if (!File.Exists(dataFilePath)) return;
            try
            {
                byte[] bytes = File.ReadAllBytes(dataFilePath);
                string fileBuffer = Convert.ToBase64String(bytes);
                DataTable dt = PublicInterfaceForModel.UserFileUpLoad(userId, fileld, upLoad, template, fileBuffer, templateName);
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】上传模板数据文件： fail 名称：" + templateName); return; }
                foreach (DataRow dr in dt.Rows)
                {
                    ResultType result = GetResultState(dr["ResultState"], true);
                    DownErrorDict[DownFileType.Template] = result != ResultType.Fail;
                    if (result == ResultType.Fail) LogUtility.LogTableMessage("【数据中心】上传单个模板失败： 模板【" + templateName + "】数据文件 " + fileld);
                    if (result != ResultType.Succ)
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("【数据中心】 合并： " + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// 测试用：测试用户是否设置为自动同步
        /// </summary>
        /// <param name="uid"></param>
        private void TestUserIsAutoSync(string uid)
        {
            // Runs the same settings handling as DownLoadUsync for the given user id: settings
            // found with auto-sync off are switched on, saved locally and re-uploaded.
            DataTable dt = PublicInterfaceForModel.UserFileDownLoad(uid, usyncId, collect);
            foreach (DataRow ro in dt.Rows)
            {
                ResultType result = GetResultState(ro["ResultState"], false);
                if (result != ResultType.Succ) continue;
                object context = null;

                if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString())) continue;
                Byte[] bytes = Convert.FromBase64String(ro["FileContent"].ToString());//转换文件内容
                if (bytes != null)
                    context = SerializeFormatHelper.GetObject(bytes);

                if (context == null) continue;
                UserSyncOperatorInfo info = context as UserSyncOperatorInfo;

                if (info.IsAutoSync)//开启同步
                    UserDataSynchronous.Instance.SaveUserSyncSetInfo(info);
                else //没有开启同步
                {
                    //开启同步
                    info.IsAutoSync = true;
                    UserDataSynchronous.Instance.SaveUserSyncSetInfo(info);
                    //上传同步
                    UpLoadUsyncSync();
                }
            }
        }

        /// <summary>
        /// 测试用：将本地模板信息和模板文件上传到服务端
        /// </summary>
        /// <param name="uid"></param>
        private void TestUpdaetDataFile(string uid)
        {
            string text = @"D:\Program Files (x86)\UserDataTool\template\CusTemplate.tl";
            string templatePath = @"D:\Program Files (x86)\UserDataTool\template";

            #region 上传模板测试代码
            // Reads a template list from a fixed local file and uploads each template's normal
            // data file for the given user. Macro data files are not sent.
            Dictionary<BrowserType, List<CollectIndicatorItem>> dict = SerializeFormatHelper.ReadFile(text) as Dictionary<BrowserType, List<CollectIndicatorItem>>;

            foreach (BrowserType type in dict.Keys)
            {
                List<CollectIndicatorItem> items = dict[type];

                foreach (CollectIndicatorItem item in items)
                {
                    foreach (string key in item.DictKeyList)
                    {
                        if (item.Dict[key] is Template)
                        {
                            Template temp = item.Dict[key] as Template;
                            string dataFilePath = Path.Combine(templatePath, temp.DataFile);
                            try
                            {
                                if (File.Exists(dataFilePath))
                                    UploadTemplateDataFile(temp.Name, dataFilePath, temp.DataFile.Replace(PathUtility.TemplateSuffix_IM, ""), uid);
                            }
                            catch (Exception) { }
                        }
                    }

                }
            }
            #endregion
        }

        /// <summary>
        /// 测试用：下载模板数据文件
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="id"></param>
        private void DownTemplateDataFile(string uid,string id)
        {
            try
            {
                // Fetches one data file for the given user and decodes it. Nothing is written or
                // loaded; only decoding failures are logged.
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(uid, id, template);
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载 fileId：" + id + " null"); return; }
                foreach (DataRow ro in dt.Rows)
                {
                    string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();
                    string fileName = ro["FileName"] == null ? "" : ro["FileName"].ToString();
                    ResultType result = GetResultState(ro["ResultState"], false);
                    if (result != ResultType.Succ) break;
                    if (string.IsNullOrEmpty(fileId)) continue;
                    object context = null;
                    Byte[] bytes = null;
                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString())) continue;
                    try
                    {
                        bytes = Convert.FromBase64String(ro["FileContent"].ToString());
                        if (bytes != null)
                        {
                            if (fileName.EndsWith(PathUtility.TemplateNameSuffix))
                            {
                                context = System.Text.Encoding.UTF8.GetString(bytes);
                            }
                            else
                            {
                                context = SerializeFormatHelper.GetObject(bytes);
                            }
                        }
                        if (context == null)
                        {
                            LogUtility.LogTableMessage("【数据中心】下载模板数据文件：fail... " + fileId + " ：" + ro[3] + "");
                        }
                    }
                    catch (Exception ex)
                    {
                        string ss = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("【数据中心】下载用户模板数据：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 测试用：测试默认模板
        /// </summary>
        /// <param name="userId"></param>
        private void TestTemplate(string userId)
        {
            try
            {
            }
            catch { }
        }

        /// <summary>
        /// 测试用：读取服务器的地址列表
        /// </summary>
        private void ReadServerList()
        {
            try
            {
                List<TcpServerEntity> list = EmSerDataService.ServiceAddressManager.ServerList;
            }
            catch { }
        }

        /// <summary>
        /// 测试：更新模板清单
        /// </summary>
        /// <param name="usrId"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public DataTable UpdateTemplateListTest(string usrId, string path)
        {
            ReadServerList();
            byte[] bytes = null;
            try
            {
                // Uploads any file as the given user's template list, retrying the read once after
                // a second. The raw reply table is returned to the caller.
                bytes = File.ReadAllBytes(path);//读取文件到字节数组
            }
            catch
            {
                Thread.Sleep(1000);
                bytes = File.ReadAllBytes(path);//读取文件到字节数组
            }
            if (bytes == null) return null;
            string fileBuffer = Convert.ToBase64String(bytes);//将字节数组基64加密

            //上传服务端
            DataTable dt = PublicInterfaceForModel.UserFileUpLoad(usrId, templateId, upLoad, template, fileBuffer, "模板清单");
            if (dt == null) { }
            return dt;
        }

        /// <summary>
        /// 测试：下载模板
        /// </summary>
        /// <param name="usrId"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        public string DownFileNew(string usrId, out StringBuilder sb)
        {
            ReadServerList();
            sb = new StringBuilder();
            LogUtility.LogTableMessage("【数据中心】模板为null " + usrId);
            // Fetches every template row for the user with a null file id. Only the list row is
            // decoded; errors go into sb. A null table returns the user id, and any other outcome
            // returns an empty string.
            DataTable dt = PublicInterfaceForModel.UserFileDownLoad(usrId, null, template);
            if (dt == null)
            {
                sb.Append("【数据中心】模板为null " + usrId);
                return usrId;
            }
            foreach (DataRow ro in dt.Rows)
            {
                string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();
                string fileName = ro["FileName"] == null ? "" : ro["FileName"].ToString();
                // Here the empty-FileID check comes before the result check, so rows without an id
                // are skipped even when their state is not success.
                if (string.IsNullOrEmpty(fileId)) continue;
                ResultType result = GetResultState(ro["ResultState"], false);
                if (result != ResultType.Succ) break;
                object obj = ro["FileContent"];
                if (obj == null || string.IsNullOrEmpty(obj.ToString())) continue;
                try
                {
                    if (templateId==fileId)////模板清单
                    {
                        object context = null;
                        Byte[] bytes = Convert.FromBase64String(obj.ToString());//转换文件内容
                        if (bytes != null)
                        {
                            if (fileName.EndsWith(PathUtility.TemplateNameSuffix))
                            {
                                context = System.Text.Encoding.UTF8.GetString(bytes);
                            }
                            else
                            {
                                context = SerializeFormatHelper.GetObject(bytes);
                            }
                        }
                        if (context != null)
                        {
                            Dictionary<BrowserType, List<CollectIndicatorItem>> templateListDict2 = context as Dictionary<BrowserType, List<CollectIndicatorItem>>;
                            int cc = templateListDict2.Count;
                        }
                    }                    
                }
                catch (Exception ex) { sb.Append("【数据中心】更新数据文件： null " + fileId + ex.Message + ex.StackTrace); }
            }
            return "";
        }

        /// <summary>
        /// 测试：下载我的指标
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        public string DownCustomerIndicatorTest(string userId, out StringBuilder sb)
        {
            ReadServerList();
            sb = new StringBuilder();
            // Decodes the user's custom-indicator file without loading it. Failures go into sb,
            // and the row outcome is recorded under CustomerInd.
            DataTable dt = PublicInterfaceForModel.UserFileDownLoad(userId, customerId, customer);
            if (dt == null) { sb.Append("【数据中心】我的指标为null " + userId); return userId; }
            foreach (DataRow ro in dt.Rows)
            {
                ResultType result = GetResultState(ro["ResultState"], false);
                DownErrorDict[DownFileType.CustomerInd] = result != ResultType.Fail; if (result != ResultType.Succ) break;
                try
                {
                    object context = null;
                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString())) continue;
                    Byte[] bytes = Convert.FromBase64String(ro["FileContent"].ToString());//转换文件内容
                    if (bytes != null)
                        context = SerializeFormatHelper.GetObject(bytes);
                }
                catch (Exception ex) { sb.Append("【数据中心】更新数据文件： null " + ex.Message + ex.StackTrace); }
            }
            return "";
        }

        /// <summary>
        /// 测试：我的指标的上传
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="sb"></param>
        /// <param name="path">上传的文件路径</param>
        public void UpLoadCustomerIndicatorTest(string userId, out StringBuilder sb, string path)
        {
            ReadServerList();
            sb = new StringBuilder();
            // There is no try here, so a read or encoding failure propagates to the caller. sb is
            // only created, and the outcome is recorded under CustomerInd.
            Byte[] bytes = File.ReadAllBytes(path);//读取文件到字节数组 
            string fileBuffer = Convert.ToBase64String(bytes);//将字节数组基64加密

            DataTable dt = PublicInterfaceForModel.UserFileUpLoad(userId, customerId, upLoad, customer, fileBuffer, "");
            if (dt == null) { LogUtility.LogTableMessage("【数据中心】上传用户自定义指标数据： null"); return; }
            foreach (DataRow dr in dt.Rows)
            {
                ResultType result = GetResultState(dr["ResultState"], true);
                DownErrorDict[DownFileType.CustomerInd] = result != ResultType.Fail; if (result != ResultType.Succ) break;
            }
        }

        /// <summary>
        /// 测试：下载模板
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable DownTemplateTest(string userId)
        {
            ReadServerList();
            // Returns the user's raw template table from a request made with a null file id.
            return PublicInterfaceForModel.UserFileDownLoad(userId, null, template);//下载模板清单
        }

        /// <summary>
        /// 测试：下载客户的自定义指标
        /// </summary>
        /// <param name="userId"></param>
        public void TestCustomerIndicator(string userId)
        {
            try
            {
                // Loads the given user's custom indicators into the current CollectIndicator, as
                // DownCustomerIndicator does but without CustomerIndicatorCopy in its catch.
                ReadServerList();
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(userId, customerId, customer);
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载用户自定义指标数据： null"); return; }
                foreach (DataRow ro in dt.Rows)
                {
                    ResultType result = GetResultState(ro["ResultState"], false);
                    DownErrorDict[DownFileType.CustomerInd] = result != ResultType.Fail; if (result != ResultType.Succ) break;
                    object context = null;

                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString())) continue;
                    Byte[] bytes = Convert.FromBase64String(ro["FileContent"].ToString());//转换文件内容
                    if (bytes != null)
                        context = SerializeFormatHelper.GetObject(bytes);
                    else continue;
                    if (context == null) continue;
                    Dictionary<BrowserType, List<CollectIndicatorItem>> dict = context as Dictionary<BrowserType, List<CollectIndicatorItem>>;
                    CollectIndicator.Intance.ReLoadCustomer(dict);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("【数据中心】下载用户自定义指标数据：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 测试：下载客户的收藏指标
        /// </summary>
        /// <param name="userId"></param>
        public void TestCollectIndicator(string userId)
        {
            try
            {
                // Loads the given user's collected indicators into the current CollectIndicator
                // through ReLoadCollect, only for rows whose FileID is collectId.
                ReadServerList();
                DataTable dt = PublicInterfaceForModel.UserFileDownLoad(userId, collectId, collect);
                if (dt == null) { LogUtility.LogTableMessage("【数据中心】下载用户收藏指标数据： null"); return; }
                foreach (DataRow ro in dt.Rows)
                {
                    ResultType result = GetResultState(ro["ResultState"], false);
                    DownErrorDict[DownFileType.CollectInd] = result != ResultType.Fail; if (result != ResultType.Succ) break;
                    string fileId = ro["FileID"] == null ? "" : ro["FileID"].ToString();

                    object context = null;
                    if (ro["FileContent"] == null || string.IsNullOrEmpty(ro["FileContent"].ToString())) continue;
                    Byte[] bytes = Convert.FromBase64String(ro["FileContent"].ToString());//转换文件内容
                    if (bytes != null)
                        context = SerializeFormatHelper.GetObject(bytes);
                    else continue;

                    if (context == null) continue;

                    switch (fileId)
                    {
                        case UpDownFile.collectId:
                            CollectIndicator.Intance.ReLoadCollect(context as Dictionary<BrowserType, List<CollectIndicatorItem>>);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("【数据中心】下载用户自定义指标数据：" + ex.Message + ex.StackTrace);
            }
        }

        public string UpdateDataFile(string fileId, string context, ref StringBuilder sb)
        {
            // Results: null on an exception; an empty string when nothing decoded or no stock
            // table was found; the input unchanged for list and filter files or an empty stock
            // dictionary; otherwise re-encoded content. sb is replaced with a new builder in every
            // case.
            string rv = string.Empty;

            sb = new StringBuilder();
            try
            {
                object obj = null;
                byte[] bytes = Convert.FromBase64String(context);//转换文件内容
                if (bytes != null)
                    obj = SerializeFormatHelper.GetObject(bytes);
                if (obj == null) { sb.Append("【数据中心】下载模板数据文件： null " + fileId); return rv; }
                switch (fileId)
                {
                    case UpDownFile.templateId:
                    case UpDownFile.filterTemplateId:
                        return context;
                }

                if (context != null)//如果服务端的文件也为空，则表明之前保存有问题
                {
                    Hashtable ht = obj as Hashtable;
                    // The payload is treated as a Hashtable. Only one containing the
                    // AddStockEntity key is rewritten; any other payload returns the empty string.
                    if (ht.ContainsKey(ModuleDataType.AddStockEntity))
                    {
                        #region 修改机构总部复权数据文件


                        Dictionary<string, StockEntity> dict = ht[ModuleDataType.AddStockEntity] as Dictionary<string, StockEntity>;
                        if (dict == null || dict.Count == 0) return context;
                        // Each call renames one stock entry from the old code to the new code,
                        // name and inner code. The whole table is then serialized again and
                        // returned as Base64.
                        UpdateStockCodeAndInnerCode(dict, "000022.SZ", "001872.SZ", "招商港口", 1001711097);
                        UpdateStockCodeAndInnerCode(dict, "200022.SZ", "201872.SZ", "招港B", 1001711099);
                        UpdateStockCodeAndInnerCode(dict, "000043.SZ", "001914.SZ", "招商积余", 1002079228);
                        #endregion
                        return Convert.ToBase64String(SerializeFormatHelper.GetBuffer(ht));
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("数据中心：更新数据文件 " + ex.Message + ex.StackTrace);
                return null;
            }
            return rv;
        }

        public void UpdateStockCodeAndInnerCode(Dictionary<string, StockEntity> dicStock, string oldStockCode, string newStockCode, string newStockName, int newInnerCode)
        {
            // A missing old code leaves the dictionary as it is.
            StockEntity stockCata = dicStock.ContainsKey(oldStockCode)
                           ? dicStock[oldStockCode]
                           : null;
            if (stockCata == null)
                return;

            // The entry is first stored under its new code and only then removed from the old one.
            // The old and new codes must differ, or the remove would delete the entry just stored.
            // Example: {A: e} with old A and new B becomes {B: e}. An existing entry under the new
            // code is overwritten.
            stockCata.StockCode = newStockCode;
            stockCata.StockName = newStockName;
            stockCata.PublishCode = newInnerCode;
            dicStock[stockCata.StockCode] = stockCata;
            dicStock.Remove(oldStockCode);
        }

        #region 释放

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // The dictionaries are set to null, but the getters recreate them on demand. Clearing
            // the singleton makes the next Intance build a new object, while queued workers
            // already holding this instance keep using it. The CollectIndicator singleton is
            // disposed as well.
            DownErrorDict = null;
            UpLoadErrorDict = null;
            intance = null;
            CollectIndicator.Intance.Dispose();
        }
        #endregion

    }
}
