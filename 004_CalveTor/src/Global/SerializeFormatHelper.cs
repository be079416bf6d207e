/*
 * Saves and loads this module's user templates, indicator collections, stock-selection plans and
 * display preferences on local disk, using several formats. These are BinaryFormatter object
 * graphs (mostly Hashtables keyed by ModuleDataType values), a hand-written XML-like text with one
 * element per line that is parsed back line by line, JSON text from older files, and Windows INI
 * entries handled by the kernel32 private-profile functions. Each saver is paired with a reader by
 * file path and key, so a reader only understands what its matching saver wrote. WriteFile,
 * ReadFile, ReadFileToString, WriteStringToFile and SaveUserData share one static lock, while the
 * INI helpers, ToReadUserData, GetUserData and the plan reader and writer do not take it. Most
 * methods log exceptions and return an empty, default or null result instead of throwing, so
 * callers can only detect failure through those results.
 */
using EmCore;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.StockDevice.NewTemplate;
using QuateMex.Entity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;

namespace CalveTor.Global
{
    /// <summary>
    /// 序列化格式化帮助类
    /// </summary>
    public class SerializeFormatHelper
    {
        /// <summary>
        /// 向 INI 文件中写入
        /// </summary>
        /// <param name="lpAppName">段落名</param>
        /// <param name="lpKeyName">键名</param>
        /// <param name="lpString">要写的值</param>
        /// <param name="lpFileName">INI文件名</param>
        /// <returns></returns>
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        /// <summary>
        /// API函数：用于从INI文件中读取字符串
        /// </summary>
        /// <param name="lpAppName">区域名</param>
        /// <param name="lpKeyName">要读取的键值</param>
        /// <param name="lpDefault">缺省值（如果ini没有这个键）</param>
        /// <param name="lpReturnedString">读取到的字符串</param>
        /// <param name="nSize">要读取的字符串的长度</param>
        /// <param name="lpFileName">ini文件名</param>
        /// <returns>读到的字符串的长度</returns>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);


        /// <summary>
        /// The one lock object shared by the locked file helpers. Because a single object covers
        /// all paths, writing one file through these helpers blocks reading any other file through
        /// them. Monitor locks are re-entrant, so code that already holds the lock can still call
        /// ReadFile or WriteFile on the same thread.
        /// </summary>
        private static readonly object fileLock = new object();

        #region 指标浏览器模板
        /// <summary>
        /// 保存指标浏览器模板数据
        /// </summary>
        /// <param name="indicatorList">动态指标对象集合</param>
        /// <param name="dataFileName">数据文件名</param>
        public static void SaveUserModuleData(List<IndicatorEntity> indicatorList, string dataFileName, List<string> pCategoryCodeList, List<string> deleteStockList, Dictionary<string, StockEntity> dicAddStock, StockFilterHelper stockFilterHelper, TemplateSortInfo templateSortInfo, BrowserType browserType, Dictionary<string, string> combinaAndTypeDict, Dictionary<int, int> colWidthDict, RankFilter rankFilter, GroupStatisEntity groupStatisEntity, Dictionary<string, List<IndicatorEntity>> idIndList, Dictionary<string, List<StockEntity>> historyDict, List<string> checkedCodeList, List<string> checkedBondCodeList, string curTabPageId, bool isIntersection, List<string> blockNameList, int templateType = 0, string paramString="")
        {
            try
            {
                // Collects all browser template state in one Hashtable keyed mainly by
                // ModuleDataType values. ReadUserModuleData hands this same table back, so every
                // key added here must be read back under the identical key. Hashtable.Add throws
                // on a duplicate key; that exception lands in the catch below, and then nothing is
                // written for this template.
                Hashtable hashUserModuleData = new Hashtable();
                hashUserModuleData.Add(ModuleDataType.IndicatorEntity, indicatorList);
                hashUserModuleData.Add(ModuleDataType.StockCategoryCode, pCategoryCodeList);
                hashUserModuleData.Add(ModuleDataType.DeleteStockEntity, deleteStockList);
                hashUserModuleData.Add(ModuleDataType.AddStockEntity, dicAddStock);
                hashUserModuleData.Add(ModuleDataType.Filter, stockFilterHelper);
                hashUserModuleData.Add(ModuleDataType.TemplateSortInfo, templateSortInfo);
                hashUserModuleData.Add(ModuleDataType.BrowserMode, browserType);
                // This is a plain string key rather than a ModuleDataType, and it is always stored
                // as "true" here. ReadOldUserModule adds the same key only when it collected at
                // least one block code, so readers can test for the key's presence as a marker.
                hashUserModuleData.Add("ishasinnercode","true");
                hashUserModuleData.Add(ModuleDataType.CombinaInfo, combinaAndTypeDict);
                hashUserModuleData.Add(ModuleDataType.ColWidthInfo, colWidthDict);
                hashUserModuleData.Add(ModuleDataType.RankingCondition, rankFilter);
                hashUserModuleData.Add(ModuleDataType.GroupInfo, groupStatisEntity);
                // The bool and int values are boxed into the table. A reader must unbox them to
                // exactly bool and int, or the cast fails.
                hashUserModuleData.Add(ModuleDataType.Intersection, isIntersection);
                hashUserModuleData.Add(ModuleDataType.TemplateType, templateType);
                // paramString defaults to "", so the Tag key is always present even when the
                // caller passes nothing for it.
                hashUserModuleData.Add(ModuleDataType.Tag, paramString);
                hashUserModuleData.Add(ModuleDataType.CheckedCodeList, checkedCodeList);
                hashUserModuleData.Add(ModuleDataType.CheckedBondCodeList, checkedBondCodeList);
                hashUserModuleData.Add(ModuleDataType.BlockName, blockNameList);
                // The two history collections and the current tab id are stored only for the Block
                // browser type. For any other type these three keys are absent, and Hashtable's
                // indexer returns null for them, so readers must handle null.
                if (browserType == BrowserType.Block)
                {
                    hashUserModuleData.Add(ModuleDataType.History, idIndList);
                    hashUserModuleData.Add(ModuleDataType.HistoryStockInfo, historyDict);
                    hashUserModuleData.Add("historyid", curTabPageId);
                }
                // ReadUserModuleData, ReadMacroShapeData and ReadTemplateForBlock use the same
                // path mapping. A template saved here under dataFileName is therefore found by
                // those readers under the same name.
                var filePath = PathUtility.UserModulesDataPath(dataFileName);
                // WriteFile returns without writing when the data is null, and it logs and
                // swallows its own I/O and serialization errors. This outer catch therefore only
                // sees failures from building the table or resolving the path.
                WriteFile(filePath, hashUserModuleData);
            }
            catch (Exception err)
            {
                // The error is logged with its message and stack trace and then swallowed. The
                // caller gets no signal that the template was not stored.
                LogUtility.LogTableMessage("保存模板：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// Saves drawing data as JSON text under the ModuleDataType.Marco key; a null obj stores an
        /// empty string. The serialized table holds only this one key, and ReadMacroShapeData reads
        /// it back from the same dataFileName.
        /// </summary>
        public static void SaveUseModuleMacroData(string dataFileName,object obj)
        {
            try
            {
                // Storing JSON text means the binary payload is a plain string. ReadMacroShapeData
                // can then return it with ToString without knowing the original object type.
                Hashtable hashUserModuleData = new Hashtable
                {
                    { ModuleDataType.Marco,obj==null?"":JSONHelper.SerializeObject(obj) }
                };
                var filePath = PathUtility.UserModulesDataPath(dataFileName);  

                    WriteFile(filePath, hashUserModuleData);
                

            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("保存模板-绘图信息：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// Writes a Hashtable built by the caller, unchanged, to the user modules path. The caller
        /// decides which keys it contains, and ReadUserModuleData can return it later as-is.
        /// </summary>
        public static void SaveFinancialTeamplate(string dataFileName,Hashtable ht)
        {
            try
            {
                var filePath = PathUtility.UserModulesDataPath(dataFileName);
                WriteFile(filePath, ht);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("保存模板：" + err.Message + Environment.NewLine + err.StackTrace);
            }
        }

        public static void SaveBlockTemplate(BlockTemplateInfo blockTemplateInfo, string dataFileName)
        {
            try
            {
                // Wraps the block template in a table with a single entry under
                // ModuleDataType.BlockTemplate. ReadTemplateForBlock looks up that key and
                // supplies a new BlockTemplateInfo under it when the file is missing.
                Hashtable hashUserModuleData = new Hashtable
                {
                    { ModuleDataType.BlockTemplate, blockTemplateInfo } 
                };
                var filePath = PathUtility.UserModulesDataPath(dataFileName);
                WriteFile(filePath, hashUserModuleData);

            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("保存模板：" + err.Message + Environment.NewLine + err.StackTrace);
            }
        }

        /// <summary>
        /// 读取用户模板数据
        /// </summary>
        /// <param name="dataFileName">数据文件名</param>
        /// <returns>动态指标数据结构</returns>
        public static Hashtable ReadUserModuleData(string dataFileName)
        {
            // Starting from an empty table means a failure before the read completes returns an
            // empty table, not null.
            Hashtable hs = new Hashtable();
            try
            {
                var filePath = PathUtility.UserModulesDataPath(dataFileName);
                // When no file exists, a default with five keys is returned: an empty indicator
                // list, empty category-code and deleted-stock lists, an empty added-stock
                // dictionary, and a bare object as Filter. Callers can index these five keys
                // safely from null, but the Filter value is not a StockFilterHelper and must be
                // type-checked.
                if (!File.Exists(filePath))
                {
                    hs.Add(ModuleDataType.IndicatorEntity, new List<IndicatorEntity>());
                    hs.Add(ModuleDataType.StockCategoryCode, new List<string>());
                    hs.Add(ModuleDataType.DeleteStockEntity, new List<string>());
                    hs.Add(ModuleDataType.AddStockEntity, new Dictionary<string, StockEntity>());
                    hs.Add(ModuleDataType.Filter, new object());
                    return hs;
                }
                // ReadFile returns null after any read or deserialization failure, and the as-cast
                // gives null when the stored object is not a Hashtable. An existing but unreadable
                // file therefore yields null, while a missing file yields the default table.
                hs = ReadFile(filePath) as Hashtable;
            }
            catch
            {
                // Any exception here comes from path resolution or the existence check, before a
                // read happened. The table returned is the empty one created at the start.
                return hs;
            }

            return hs;
        }

        /// <summary>
        /// 读取自定义绘图语句
        /// </summary>
        /// <param name="dataFileName"></param>
        /// <returns></returns>
        public static string ReadMacroShapeData(string dataFileName)
        {
            //获取文件
            var filePath = PathUtility.UserModulesDataPath(dataFileName);
            // Each early exit returns "", whether the path is empty, the file is missing or
            // unreadable, the Marco key is absent, or its value is null. Callers cannot tell "no
            // file" apart from "nothing saved".
            if (string.IsNullOrEmpty(filePath))
                return "";
            // ReadFile already returns null for a missing file and takes the shared lock itself,
            // so no existence check or lock is needed here.
            var hs = ReadFile(filePath) as Hashtable;
            if (hs==null)
                return "";
            //获取数据
            if (!hs.ContainsKey(ModuleDataType.Marco))
                return "";
            if (hs[ModuleDataType.Marco]==null)
                return "";
            // SaveUseModuleMacroData stores either JSON text or "", so ToString returns that
            // stored string unchanged.
            return hs[ModuleDataType.Marco].ToString();
        }

        /// <summary>
        /// 读取兼容旧版本数据
        /// </summary>
        /// <param name="dataFileName">数据文件名</param>
        /// <returns>动态指标数据结构</returns>
        public static Hashtable ReadOldUserModule(string dataFileName, string blockCodeFile)
        {
            // Declared outside the try so that the catch block can still return the indicators
            // converted before a failure, together with fresh empty collections.
            List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
            Hashtable hs = new Hashtable();
            string filePath;
            List<string> pCategoryCodeList;
            try
            {
                // Two kinds of source are handled. Without blockCodeFile, the file comes from the
                // user modules path and is treated as indicator-extension data. With
                // blockCodeFile, both files come from the old block template directory, and the
                // block codes are read from the second file.
                if (string.IsNullOrEmpty(blockCodeFile))
                {
                    filePath = PathUtility.UserModulesDataPath(dataFileName);
                }
                else
                { filePath = Path.Combine(PathUtility.OldBlockTemplateDirectory, dataFileName); }

                pCategoryCodeList = new List<string>();

                // A missing file yields the same five-key default as ReadUserModuleData, with a
                // bare object as the Filter value.
                if (!File.Exists(filePath))
                {
                    hs.Add(ModuleDataType.IndicatorEntity, indicatorList);
                    hs.Add(ModuleDataType.StockCategoryCode, pCategoryCodeList);
                    hs.Add(ModuleDataType.DeleteStockEntity, new List<string>());
                    hs.Add(ModuleDataType.AddStockEntity, new Dictionary<string, StockEntity>());
                    hs.Add(ModuleDataType.Filter, new object());
                    return hs;
                }
                // Only an AnalysisModuleUserInfo payload is converted. For any other object, or a
                // null from ReadFile, the block is skipped and the method returns a table with
                // none of the five standard keys.
                if (ReadFile(filePath) is AnalysisModuleUserInfo result)
                {

                    if(!string.IsNullOrEmpty(blockCodeFile))
                    {
                        // In the block branch, ColumnInfo is JSON for a list of indicators. Each
                        // one gets CategoryName copied from IndicatorName and PCategoryCode copied
                        // from CategoryCode before it is added.
                        if (result.ColumnInfo != null && result.ColumnInfo.Length > 0)
                        {
                            var lstInd = JSONHelper.DeserializeObject<List<IndicatorEntity>>(result.ColumnInfo);
                            if(lstInd!=null && lstInd.Count>0)
                            {
                                lstInd.ForEach(t => 
                                {
                                    t.CategoryName = t.IndicatorName;
                                    t.PCategoryCode = t.CategoryCode;
                                    indicatorList.Add(t);
                                });
                            }
                            
                        }


                        // The companion file is a BinaryFormatter DataTable read through
                        // ToReadUserData. That method returns an empty table on exceptions and
                        // null for a payload that is not a DataTable, so both cases are filtered
                        // here.
                        var blockCodeFilePath = Path.Combine(PathUtility.OldBlockTemplateDirectory, blockCodeFile);
                        var dt = ToReadUserData(blockCodeFilePath);
                        if (dt != null && dt.Columns.Count > 0)
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                // Only rows with an empty KPID contribute their ID as a category
                                // code; rows with a KPID value are skipped. An empty cell holds
                                // DBNull, whose ToString is "", so it counts as empty. If the
                                // table has no KPID column, the indexer throws and the catch
                                // fallback is returned.
                                if(row["KPID"]==null || string.IsNullOrEmpty(row["KPID"].ToString()))//普通板块
                                {
                                    // A DataRow indexer returns DBNull.Value rather than null for
                                    // an empty cell. An empty ID cell therefore adds an empty
                                    // string to the code list.
                                    if (row["ID"] != null)
                                    {
                                        var id = row["ID"].ToString();
                                        pCategoryCodeList.Add(id);
                                    }
                                }
                            }
                        }
                        // The marker key is added only when at least one plain block code was
                        // collected. Example: three rows, two of them with a KPID value, add one
                        // code plus the marker.
                        if(pCategoryCodeList.Count>0)
                            hs.Add("ishasinnercode", "true");
                    }
                    else
                    {
                        // In the non-block branch, IndicatorEx is JSON holding a list of
                        // Hashtables. In each Hashtable, the "IndicatorObj" entry is itself JSON
                        // for one IndicatorEntity. If the outer JSON gives null, reading HashTable
                        // throws and the catch fallback is used.
                        OldIndicatorEx oldIndicatorEx = JSONHelper.DeserializeObject<OldIndicatorEx>(result.IndicatorEx);
                        if (oldIndicatorEx.HashTable != null && oldIndicatorEx.HashTable.Count > 0)
                        {
                                for (int i = 0; i < oldIndicatorEx.HashTable.Count; i++)
                                {
                                    Hashtable item = oldIndicatorEx.HashTable[i];
                                    // A missing "IndicatorObj" entry makes the indexer return
                                    // null, and ToString then throws. That sends the whole load to
                                    // the catch block, which keeps the indicators converted before
                                    // the failing entry.
                                    IndicatorEntity lstNewIndicator = JSONHelper.DeserializeObject<IndicatorEntity>(item["IndicatorObj"].ToString());
                                    lstNewIndicator.CategoryName = lstNewIndicator.IndicatorName;
                                    indicatorList.Add(lstNewIndicator);
                                }
                        }
                        
                    }
                    // After either branch the five standard keys are added. Unlike the
                    // missing-file case, Filter here is a new, empty StockFilterHelper.
                    hs.Add(ModuleDataType.IndicatorEntity, indicatorList);
                    hs.Add(ModuleDataType.StockCategoryCode, pCategoryCodeList);
                    hs.Add(ModuleDataType.DeleteStockEntity, new List<string>());
                    hs.Add(ModuleDataType.AddStockEntity, new Dictionary<string, StockEntity>());
                    hs.Add(ModuleDataType.Filter, new StockFilterHelper());
                }
            }
            catch (Exception ex1)
            {
                LogUtility.LogTableMessage("加载兼容模板：" + ex1.Message + Environment.NewLine + ex1.StackTrace);

                // The partial table is cleared first, because the marker key may already be in it
                // and Add would throw on the duplicate keys re-added below.
                if (hs.Count > 0)
                    hs.Clear();
                hs.Add(ModuleDataType.IndicatorEntity, indicatorList);
                hs.Add(ModuleDataType.StockCategoryCode, new List<string>());
                hs.Add(ModuleDataType.DeleteStockEntity, new List<string>());
                hs.Add(ModuleDataType.AddStockEntity, new Dictionary<string, StockEntity>());
                // In this fallback, Filter is an empty Dictionary<int, FilterEntity>. Readers of
                // this key may therefore receive a bare object, a StockFilterHelper or this
                // dictionary.
                hs.Add(ModuleDataType.Filter, new Dictionary<int, CalveTor.Data.DataCore.FilterManager.Entity.FilterEntity>());
                return hs;
            }
            return hs;
        }

        /// <summary>
        /// Converts an older stock-filter template, stored as JSON text, into the Hashtable shape
        /// the template readers return. Along the way it upper-cases the expression, detects
        /// operators, numbers the indicators, and rebuilds the filter conditions and the column
        /// mappings in a new StockFilterHelper. It reads the file directly, not through ReadFile,
        /// so it does not take the shared lock.
        /// </summary>
        public static Hashtable ReadOldStockFilterTemplate(string dataFileName)
        {
            Hashtable hs = new Hashtable();
            List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
            try
            {


                var filePath = PathUtility.UserStockFilterTemplatePath(dataFileName);
                // A missing file yields the standard five-key default, with a bare object as
                // Filter.
                if (!File.Exists(filePath))
                {
                    hs.Add(ModuleDataType.IndicatorEntity, indicatorList);
                    hs.Add(ModuleDataType.StockCategoryCode, new List<string>());
                    hs.Add(ModuleDataType.DeleteStockEntity, new List<string>());
                    hs.Add(ModuleDataType.AddStockEntity, new Dictionary<string, StockEntity>());
                    hs.Add(ModuleDataType.Filter, new object());
                    return hs;
                }
                // This file is plain JSON text, unlike the binary templates, so it is read with
                // File.ReadAllText and parsed with JSONHelper.
                var json = File.ReadAllText(filePath);
                var stockFilterHelper = new StockFilterHelper();

                StockFilterTemplate stockFilterTemplate = JSONHelper.DeserializeObject<StockFilterTemplate>(json);
                // The expression is upper-cased before the emptiness check. A null Express makes
                // ToUpper throw, which sends the load to the catch fallback.
                string express = stockFilterTemplate.Express.ToUpper();
                if(!string.IsNullOrEmpty(express))
                {
                    // The check is a substring match on the upper-cased text. Example: "A AND B"
                    // matches none of the listed tokens and sets false, while "A OR B" or "A-B"
                    // sets true. An empty expression leaves IsHasOperator at the value a new
                    // StockFilterHelper starts with.
                    if (express.Contains("+") || express.Contains("-") || express.Contains("*") || express.Contains("/") || express.Contains("<")
                        || express.Contains("<=") || express.Contains(">") || express.Contains(">=") || express.Contains("OR") || express.Contains("=")
                        || express.Contains("CONTAIN")|| express.Contains("NOTCONTAIN"))
                    {
                        stockFilterHelper.IsHasOperator = true;
                    }
                    else
                    {
                        stockFilterHelper.IsHasOperator = false;
                    }
                }
                // Express and ValidExpress both receive the same upper-cased text.
                stockFilterHelper.Express = express;
                stockFilterHelper.ValidExpress = express;
                // indNO counts only records with an indicator, starting at 1. Example: records [X,
                // null, Y] give X the key 1 and Y the key 2. Each record's own No is kept
                // separately and mapped to these keys below.
                var indNO = 0;
               
                foreach (var indItem in stockFilterTemplate.LstRecords)
                {
                    if (indItem.Indicator==null)
                    {
                        continue;
                    }
                    indNO += 1;
                    // FilterKey on the indicator is the dense number just assigned. The filter
                    // condition and the column maps below use the same number.
                    indItem.Indicator.FilterKey = indNO;
                    // When an indicator has no CategoryName, its IndicatorName is used as the
                    // category name, if it has one.
                    if (string.IsNullOrEmpty(indItem.Indicator.CategoryName))
                    {
                        if (!string.IsNullOrEmpty(indItem.Indicator.IndicatorName))
                            indItem.Indicator.CategoryName = indItem.Indicator.IndicatorName;

                    }
                    // CustomerId is computed by the shared DataCore instance for this indicator
                    // and becomes the id the filter condition below refers to.
                    indItem.Indicator.CustomerId = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(indItem.Indicator);
                    indicatorList.Add(indItem.Indicator);
                    // Only records that have both an operator sign and an operand become filter
                    // conditions. The sign text is converted with StringToMenuItemMode, and the
                    // remaining arguments are passed as fixed literals.
                    if (!string.IsNullOrEmpty(indItem.Opsign) && !string.IsNullOrEmpty(indItem.OperationValue))
                    {
                        stockFilterHelper.Fileter(indNO, indItem.Indicator.CustomerId, stockFilterHelper.StringToMenuItemMode(indItem.Opsign), indItem.OperationValue, 0, 0, 0, true, "");
                    }
                    // The two dictionaries map between the dense filter key and the record's
                    // stored No, one in each direction. They are set with the indexer, so a
                    // duplicate No overwrites the earlier mapping; for example, two records with
                    // No 5 leave DictNoColNo[5] pointing at the later key.
                    stockFilterHelper.DictColNoNo[indNO] = indItem.No;
                    stockFilterHelper.DictNoColNo[indItem.No] = indNO;

                }

                // Besides the five standard keys, this reader also adds a default
                // TemplateSortInfo.
                hs.Add(ModuleDataType.IndicatorEntity, indicatorList);
                hs.Add(ModuleDataType.StockCategoryCode, new List<string>());
                hs.Add(ModuleDataType.DeleteStockEntity, new List<string>());
                hs.Add(ModuleDataType.AddStockEntity, new Dictionary<string, StockEntity>());
                hs.Add(ModuleDataType.Filter, stockFilterHelper);
                TemplateSortInfo templateSortInfo = new TemplateSortInfo();
                hs.Add(ModuleDataType.TemplateSortInfo,templateSortInfo);
            }
            catch (Exception ex1)
            {
                // Failures are logged, and a fallback table is returned with the indicators
                // converted so far and an empty FilterEntity dictionary as Filter.
                LogUtility.LogTableMessage("加载兼容模板(条件选股)：" + ex1.Message + Environment.NewLine + ex1.StackTrace);

                if (hs.Count > 0)
                    hs.Clear();
                hs.Add(ModuleDataType.IndicatorEntity, indicatorList);
                hs.Add(ModuleDataType.StockCategoryCode, new List<string>());
                hs.Add(ModuleDataType.DeleteStockEntity, new List<string>());
                hs.Add(ModuleDataType.AddStockEntity, new Dictionary<string, StockEntity>());
                hs.Add(ModuleDataType.Filter, new Dictionary<int, CalveTor.Data.DataCore.FilterManager.Entity.FilterEntity>());
                return hs;
            }
            return hs;
        }


        /// <summary>
        /// 读取用户模板数据
        /// </summary>
        /// <param name="dataFileName">数据文件名</param>
        /// <returns>动态指标数据结构</returns>
        public static Hashtable ReadSystemtemplate(string dataFileName)
        {
            // Same contract as ReadUserModuleData, but the file comes from the system template
            // directory.
            Hashtable hs = new Hashtable();
            try
            {
                var filePath = PathUtility.SystemTemlateDataPath(dataFileName);
                // A missing system template yields the standard five-key default, with a bare
                // object as Filter.
                if (!File.Exists(filePath))
                {
                    hs.Add(ModuleDataType.IndicatorEntity, new List<IndicatorEntity>());
                    hs.Add(ModuleDataType.StockCategoryCode, new List<string>());
                    hs.Add(ModuleDataType.DeleteStockEntity, new List<string>());
                    hs.Add(ModuleDataType.AddStockEntity, new Dictionary<string, StockEntity>());
                    hs.Add(ModuleDataType.Filter, new object());
                    return hs;
                }
                // The result is null when the file cannot be deserialized or does not hold a
                // Hashtable.
                hs = ReadFile(filePath) as Hashtable;
            }
            catch
            {
                return hs;
            }

            return hs;
        }

        /// <summary>
        /// 读取板块模板信息
        /// </summary>
        /// <param name="dateFileName"></param>
        /// <returns></returns>
        public static Hashtable ReadTemplateForBlock(string dateFileName)
        {
            // Reads a table written by SaveBlockTemplate. When the file is missing, the default
            // holds a new BlockTemplateInfo under ModuleDataType.BlockTemplate, so callers can
            // read that key without a null check.
            Hashtable ht = new Hashtable();
            try
            {
                var filePath = PathUtility.UserModulesDataPath(dateFileName);
                if (!File.Exists(filePath))
                {
                    ht.Add(ModuleDataType.BlockTemplate, new BlockTemplateInfo());
                  

                    return ht;
                }
                // As with the other binary readers, an unreadable file or a payload that is not a
                // Hashtable yields null rather than the default table.
                ht = ReadFile(filePath) as Hashtable;
                
            }
            catch
            {
                return ht;
            }

            return ht;
        }

        /// <summary>
        /// Deserializes a DataTable from a binary file without taking the shared lock. Any
        /// exception, including a missing file under FileMode.Open, returns a new empty table. A
        /// payload that deserializes to another type passes the as-cast as null, and null is what
        /// gets returned.
        /// </summary>
        public static DataTable ToReadUserData(string filePath)
        {
            DataTable table = new DataTable();
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    table = bf.Deserialize(fs) as DataTable;

                    fs.Close();
                }
            }
            catch
            {
                return new DataTable();
            }
            return table;
        }
        #endregion


        #region 刷新收藏指标模块

        /// <summary>
        /// 保存自选指标
        /// </summary>
        /// <param name="dic">类型[指标]</param>
        public static void CollectionIndicator(Dictionary<BrowserType, List<CollectIndicatorItem>> dic)
        {
            // Binary-serializes the whole dictionary to the collected-indicator path. A null
            // dictionary writes nothing because WriteFile returns early. Write errors are logged
            // inside WriteFile and not reported here.
            WriteFile(PathUtility.UserCollectIndicatorPath, dic);
        }

        /// <summary>
        /// Returns null when the file is missing, when ReadFile fails, or when the payload is not
        /// this dictionary type. Null therefore means "no usable data".
        /// </summary>
        public static Dictionary<BrowserType, List<CollectIndicatorItem>> GetCollectedIndicator()
        {
            if (!File.Exists(PathUtility.UserCollectIndicatorPath))
                return null;
            return ReadFile(PathUtility.UserCollectIndicatorPath) as Dictionary<BrowserType, List<CollectIndicatorItem>>;
        }
        
        /// <summary>
        /// 保存自定义指标
        /// </summary>
        /// <param name="dic">类型[指标]</param>
        public static void SaveCustomerIndicator(Dictionary<BrowserType, List<CollectIndicatorItem>> dic)
        {
            // Stores the custom-indicator dictionary in binary form at its own path. It has the
            // same null and error behaviour as CollectionIndicator.
            WriteFile(PathUtility.UserCustomerIndicatorPath, dic);
        }
        /// <summary>
        /// 获取自定义指标
        /// </summary>
        /// <returns></returns>
        public static Dictionary<BrowserType, List<CollectIndicatorItem>> GetCustomerIndicator()
        {
            // A missing file and an unreadable file both give null, so callers must handle null
            // before iterating.
            if (!File.Exists(PathUtility.UserCustomerIndicatorPath))
                return null;
            return ReadFile(PathUtility.UserCustomerIndicatorPath) as Dictionary<BrowserType, List<CollectIndicatorItem>>;
        }

        /// <summary>
        /// 获取老版本的自定义指标的数据
        /// </summary>
        /// <returns></returns>
        public static Dictionary<BrowserType, List<IndicatorEntity>> GetOldCustomerIndicator()
        {
            // Reads the legacy custom-indicator file, which is JSON, and converts each non-empty
            // section into a list of IndicatorEntity keyed by browser type. A missing file gives
            // an empty dictionary. On an exception, the sections converted before the failure stay
            // in the returned dictionary.
            Dictionary<BrowserType, List<IndicatorEntity>> dic = new Dictionary<BrowserType, List<IndicatorEntity>>();
            try
            {
                EmCore.CustomIndexUserInfo customerIndicator=null;
                
                if (!File.Exists(PathUtility.UserOldCustomerIndicatorPath))
                {
                    return dic;
                }
                // This file is read as plain text with a StreamReader and does not take the shared
                // lock.
                using (StreamReader sr = new StreamReader(PathUtility.UserOldCustomerIndicatorPath))
                {
                    string strData = sr.ReadToEnd();
                    customerIndicator = JSONHelper.DeserializeObject<EmCore.CustomIndexUserInfo>(strData);
                }
                if(customerIndicator!=null)
                {
                    if (!string.IsNullOrEmpty(customerIndicator.StockIndexData))
                    {
                        // Only four sections are mapped: stock, bond, fund and future. A section
                        // with empty text is left out, so callers must check ContainsKey before
                        // indexing by browser type.
                        dic[BrowserType.STOCK] = GetCustomerEntityList(customerIndicator.StockIndexData);
                    }
                    if (!string.IsNullOrEmpty(customerIndicator.BondIndexData))
                    {
                        dic[BrowserType.BOND] = GetCustomerEntityList(customerIndicator.BondIndexData);
                    }
                    if (!string.IsNullOrEmpty(customerIndicator.FundIndexData))
                    {
                        dic[BrowserType.FUND] = GetCustomerEntityList(customerIndicator.FundIndexData);
                    }
                    if (!string.IsNullOrEmpty(customerIndicator.FutureIndexData))
                    {
                        dic[BrowserType.FUTURE] = GetCustomerEntityList(customerIndicator.FutureIndexData);
                    }
                }
                

            }
            catch(Exception ex)
            {
                LogUtility.LogTableMessage("获取旧版指标数据：" + ex.Message + Environment.NewLine + ex.StackTrace);
                return dic;
            }
            return dic;
        }

        /// <summary>
        /// Converts a JSON list of BindingType entries into custom IndicatorEntity objects. Each
        /// entry's Entity is JSON for a DefineIndicator. Its sub-indicators are rebuilt, each gets
        /// a fresh GUID token that replaces its name in the formula, and its grid parameters are
        /// regrouped by CombineTheParameter. Exceptions here propagate to GetOldCustomerIndicator's
        /// catch.
        /// </summary>
        private static List<IndicatorEntity> GetCustomerEntityList(string jsonString)
        {
            List<IndicatorEntity> lstResult = new List<IndicatorEntity>();
            List<BindingType> lsBindingTypes = JSONHelper.DeserializeObject<List<BindingType>>(jsonString);
            foreach (var item in lsBindingTypes)
            {
                DefineIndicator obj = JSONHelper.DeserializeObject<DefineIndicator>(item.Entity.ToString());
                IndicatorEntity indicatorEntity = new IndicatorEntity();
                indicatorEntity.CategoryName = item.Name;
                // The entry ID is wrapped in braces, so an ID of 12 becomes "{12}". The same text
                // is used for CategoryCode, IndicatorCode and, further down, the custom
                // indicator's IndicatorCode.
                indicatorEntity.CategoryCode = "{"+item.ID+"}";
                indicatorEntity.IndicatorCode = "{" + item.ID + "}";
                // DataType values 0 to 4 map to decimal, string, datetime, int64 and bool. Any
                // other value leaves IndDataType at IndicatorEntity's default.
                switch(obj.DataType)
                {
                    case 0:indicatorEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_DECIMAL;break;
                    case 1: indicatorEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_STRING; break;
                    case 2: indicatorEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_DATETIME; break;
                    case 3: indicatorEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_INT64; break;
                    case 4: indicatorEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_BOOL; break;
                        
                }

                // Maps each sub-indicator's IndicatorNo to the GUID token assigned to it below.
                // CombineTheParameter looks up parameter IndicatorCode values in this map, so
                // those codes must equal the IndicatorNo values, or the lookup throws
                // KeyNotFoundException.
                Dictionary<string, string> dictExpressName = new Dictionary<string, string>();

                // The formula starts as the stored DefaultValue and has each sub-indicator's
                // expression name replaced by its token. Example: "X1/X2" with names X1 and X2
                // becomes "{g1}/{g2}". When IdList is non-empty, DefaultValue must not be null,
                // because Replace is called on it.
                string newDefaultValue = obj.DefaultValue;
                List<IndicatorEntity> lstIndicatorEntity = new List<IndicatorEntity>();
                foreach (var idItem in obj.IdList)
                {
                    IndicatorEntity idItemEntity = new IndicatorEntity();
                    idItemEntity.CategoryCode = idItem.CategoryCode;
                    idItemEntity.CategoryName = idItem.IndicatorName;
                    idItemEntity.EMFunction = idItem.EMFunction;
                    idItemEntity.IndicatorDesc = idItem.IndexDescription;
                    idItemEntity.IndicatorType = idItem.IndicatorType;
                    idItemEntity.IndicatorCode = idItem.IndicatorCode;
                    idItemEntity.Parameters = idItem.ParaMeters;
                    idItemEntity.ShowFormat = idItem.ShowFormat;
                    idItemEntity.FieldName = idItem.FieldName;
                    // The unit and type fields are copied through their string forms.
                    idItemEntity.UnitCOEfficient = idItem.UnitCoefficient.ToString()??"";
                    idItemEntity.UnitName = idItem.UnitName;
                    idItemEntity.ShowUnitCode = idItem.ShowUnitCode.ToString() ?? "" ;
                    idItemEntity.OriginalUnitCode = idItem.OriginalUnitCode.ToString()??"";
                    idItemEntity.UnitRelationDesc = idItem.UnitRelationDesc;
                    idItemEntity.UnitRelationName = idItem.UnitRelationName;
                    idItemEntity.UnitType = idItem.UintType.ToString() ?? "";
                    // The ID is parsed from its string form. Text that is not numeric leaves ID at
                    // its default.
                    long lid = 0;
                    if (long.TryParse(idItem.ID.ToString(),out lid))
                    {
                        idItemEntity.ID = lid;
                    }
                    // The data type name is compared in lower case. A name that is not listed
                    // leaves IndDataType at its default.
                    switch(idItem.IndDataType.ToLower())
                    {
                        case "bool":idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_BOOL;break;
                        case "ushortdate": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_USHORTDATE; break;
                        case "datetime": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_DATETIME; break;
                        case "decimal": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_DECIMAL; break;
                        case "float": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_FLOAT; break;
                        case "double": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_DOUBLE; break;
                        case "short": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_INT16; break;
                        case "ushort": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_UINT16; break;
                        case "int": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_INT32; break;
                        case "uint": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_UINT32; break;
                        case "long": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_INT64; break;
                        case "ulong": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_UINT64; break;
                        case "char": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_INT8; break;
                        case "string": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_INT8; break;
                        case "byte": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_BYTE; break;
                        case "bytearray": idItemEntity.IndDataType = EmCore.Utils.DataType.DATATYPE_BINARY; break;

                    }
                    // The original NO moves to ExpressName, and NO becomes a new braced GUID. The
                    // tokens therefore differ on every load, and only the substituted formula and
                    // the parameter map built in this pass refer to them.
                    idItemEntity.ExpressName = idItem.NO;
                    idItemEntity.NO= "{" + Guid.NewGuid().ToString() + "}";
                    newDefaultValue =newDefaultValue.Replace(idItemEntity.ExpressName,idItemEntity.NO);
                    dictExpressName[idItem.IndicatorNo] = idItemEntity.NO;
                    lstIndicatorEntity.Add(idItemEntity);
                }

                // The custom indicator keeps both the original formula, as SimpleExp, and the
                // token-substituted formula, as DefaultValue. Its DataType follows the outer
                // entity's mapped IndDataType.
                CustomIndicatorEntity customIndicatorEntity = new CustomIndicatorEntity();
                indicatorEntity.CustomIndicator = customIndicatorEntity;
                customIndicatorEntity.SimpleExp = obj.DefaultValue;
                customIndicatorEntity.IndicatorCode = indicatorEntity.IndicatorCode;
                customIndicatorEntity.IndicatorName = item.Name;
                customIndicatorEntity.IndicatorList = lstIndicatorEntity;
                customIndicatorEntity.SimpleExp = obj.DefaultValue;
                customIndicatorEntity.DefaultValue = newDefaultValue;
                customIndicatorEntity.DataType = indicatorEntity.IndDataType;
                // The regrouped parameters are also serialized to JSON into the outer entity's
                // Parameters, so the entity carries the same parameter list in text form.
                List<ParamterObject> newParamterObject = CombineTheParameter(obj.GridParameterList, dictExpressName);
                customIndicatorEntity.IndicatorPara = newParamterObject;
                indicatorEntity.Parameters = JSONHelper.SerializeObject(customIndicatorEntity.IndicatorPara);
                // FieldName gets a fresh braced GUID on every conversion.
                indicatorEntity.FieldName = "{" + Guid.NewGuid().ToString() + "}";
                lstResult.Add(indicatorEntity);
            }
            return lstResult;
        }

        /// <summary>
        /// 拼接指标参数
        /// </summary>
        /// <param name="gridParameterObjs"></param>
        /// <returns></returns>
        private static List<ParamterObject> CombineTheParameter(GridParameterObjs gridParameterObjs, Dictionary<string,string>dictIndicatorNo)
        {
            List<ParamterObject> paraList = new List<ParamterObject>();
            // Groups grid parameters by the CategoryAndIndName they belong to. Each group becomes
            // one ParamterObject, in the order the groups were created.
            Dictionary<string, List<GridParameterObj>> dictGridParameObjs = new Dictionary<string, List<GridParameterObj>>();

            foreach (var item in gridParameterObjs)
            {
                // Items may already be GridParameterObj instances or may only be JSON-like
                // objects. The latter are re-parsed from their ToString text, and items that still
                // fail to convert are skipped.
                var gridParameterObj = item as GridParameterObj;
                if(gridParameterObj == null)
                {
                    gridParameterObj = JSONHelper.DeserializeObject<GridParameterObj>(item.ToString());
                }
                if (gridParameterObj == null)
                    continue;
                // A group is created for every item except those in merge mode ("合并至新指标参数"). Merge
                // items join the group named by their MergedRefParam, and are dropped when that
                // group does not exist yet. Order therefore matters: a merge item listed before
                // its target is lost.
                if (!dictGridParameObjs.ContainsKey(gridParameterObj.CategoryAndIndName) && !gridParameterObj.ShowParameterSet.Equals("合并至新指标参数"))
                {
                	dictGridParameObjs.Add(gridParameterObj.CategoryAndIndName, new List<GridParameterObj>());
                }
                // Items marked as a new parameter or as a constant join their own group. An item
                // with any other ShowParameterSet value creates an empty group, which still
                // produces a ParamterObject with default fields below.
                if (gridParameterObj.ShowParameterSet.Equals("设置为新指标参数"))
                {
                    dictGridParameObjs[gridParameterObj.CategoryAndIndName].Add(gridParameterObj);
                }
                else if (gridParameterObj.ShowParameterSet.Equals("合并至新指标参数"))
                {
                    if (dictGridParameObjs.ContainsKey(gridParameterObj.MergedRefParam))
                        dictGridParameObjs[gridParameterObj.MergedRefParam].Add(gridParameterObj);
                }
                else if (gridParameterObj.ShowParameterSet.Equals("设置为常量"))
                {
                    dictGridParameObjs[gridParameterObj.CategoryAndIndName].Add(gridParameterObj);
                }
            }

            // For each group, the descriptive fields are copied from the first member only. IsHide
            // is true when that first member is in constant mode ("设置为常量").
            foreach (var item in dictGridParameObjs)
            {
                bool key = false;
                var gridParameterObjList = item.Value;
                ParamterObject paramter = new ParamterObject();
                
                foreach (var gridParameterObj in gridParameterObjList)
                {
                    if (!key)
                    {
                        paramter.Description = gridParameterObj.ShowNewParameterName;
                        paramter.DefaultValue = gridParameterObj.SqlParameter.DefaultValue;
                        paramter.Name = gridParameterObj.SqlParameter.Name;
                        paramter.Sign = gridParameterObj.SqlParameter.Sign;
                        paramter.Type = gridParameterObj.SqlParameter.Type;
                        paramter.ParaType = gridParameterObj.SqlParameter.ParaType;
                        paramter.IsHide = gridParameterObj.ShowParameterSet.Equals("设置为常量");
                        key = true;
                    }

                    // IndicatorNo concatenates the tokens of all members. Example: two members
                    // referencing indicators mapped to "{g1}" and "{g2}" give "{g1}{g2}". A code
                    // missing from the map throws KeyNotFoundException.
                    paramter.IndicatorNo += dictIndicatorNo[gridParameterObj.IndicatorCode];

                }
                paraList.Add(paramter);
            }
            return paraList;
        }

        /// <summary>
        /// 获取模板
        /// </summary>
        /// <returns></returns>
        public static Dictionary<BrowserType, List<CollectIndicatorItem>> GetTemplate()
        {
            // Returns null when the user template file is missing, unreadable, or not this
            // dictionary type.
            if (!File.Exists(PathUtility.UserTemplatePath))
                return null;
            return ReadFile(PathUtility.UserTemplatePath) as Dictionary<BrowserType, List<CollectIndicatorItem>>;
        }

        /// <summary>
        /// 获取系统模板
        /// </summary>
        /// <returns></returns>
        public static Dictionary<BrowserType, List<CollectIndicatorItem>> GetSystemTemplate()
        {
            try
            {
                if (!File.Exists(PathUtility.SystemTemplatePath))
                    return new Dictionary<BrowserType, List<CollectIndicatorItem>>();
               
                // Formatting the enum with "D" gives its numeric value as text. That text is the
                // Pid and Mark assigned to system-template items below.
                var tmepTypeString = ((CollectIndicator.IndicatorType.SystemTemplate)).ToString("D");
                // Unlike GetTemplate, the system template is read from the line-based XML-like
                // text through GetUserData, which returns an empty dictionary for a missing or
                // unparsable file.
                var dicTemp = GetUserData(PathUtility.SystemTemplatePath);

                foreach (BrowserType key in dicTemp.Keys)
                {
                    foreach (var item in dicTemp[key])
                    {
                        // Items with Pid "4" are re-parented under the system-template number.
                        // Then every item whose Pid is not "0", including the re-parented ones,
                        // gets that number as its Mark. Example: Pid "4" ends with Pid and Mark
                        // both set to the number; Pid "0" is unchanged; Pid "7" gets only its Mark
                        // changed.
                        if (item.Pid == "4")
                            item.Pid = tmepTypeString;
                        if (item.Pid != "0")
                            item.Mark = tmepTypeString;

                    }
                }
                return dicTemp;

            }
            catch (Exception ex)
            {
                // Any failure is logged and gives an empty dictionary, so callers never receive
                // null from this method.
                LogUtility.LogTableMessage("读取系统模板数据：" + ex.Message + Environment.NewLine + ex.StackTrace);
                return new Dictionary<BrowserType, List<CollectIndicatorItem>>();

            }


        }

        public static void SaveTemplate(Dictionary<BrowserType, List<CollectIndicatorItem>> dic)
        {
            // Saves the user templates in binary form to the path GetTemplate reads.
            WriteFile(PathUtility.UserTemplatePath, dic);
        }

        public static void SaveOptionTemplate(string filePath, Hashtable dict)
        {
            // Writes the caller's Hashtable in binary form to the exact path given. No directory
            // mapping is applied.
            WriteFile(filePath, dict);
        }

        /// <summary>
        /// A missing file gives an empty table. An unreadable file, or one that does not hold a
        /// Hashtable, gives null.
        /// </summary>
        public static Hashtable GetOptionTemplate(string filePath)
        {
            if (!File.Exists(filePath))
                return new Hashtable();
            return ReadFile(filePath) as Hashtable;
        }

        /// <summary>
        /// 获取parameindex信息
        /// </summary>
        /// <param name="objParaList"></param>
        /// <returns></returns>
        public static string GetReportType(List<ParamterObject> objParaList)
        {
            // Returns the DefaultValue text of the first parameter whose Type is "115". The result
            // is "" when the list is null or empty, when no parameter matches, or when that
            // parameter's DefaultValue is null. Later matches are ignored.
            if (objParaList == null||objParaList.Count==0)
                return "";
            foreach (ParamterObject item in objParaList)
            {
                if (item.Type != "115")
                    continue;
                return item.DefaultValue == null ? "" : item.DefaultValue.ToString();

            }
            return "";
        }
        #endregion

        /// <summary>
        /// 存储用户弹框数据
        /// </summary>
        /// <param name="isShow">弹框</param>
        public static void SaveSequceMsg(bool isShow)
        {
            try
            {
                // bool.ToString writes "True" or "False". The readers below accept these
                // case-insensitively.
                WritePrivateProfileString("sequceMsg", "show", isShow.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("用户是否弹窗：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 获取用户弹框信息
        /// </summary>
        /// <returns></returns>
        public static bool GetSequceMsg()
        {
            bool isShow = false;
            try
            {
                // A 255-character buffer holds at most 254 characters of the value plus the
                // terminator; longer values come back truncated. The default "" makes a missing
                // key read as empty.
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("sequceMsg", "show", "", sb, 255, PathUtility.UserShowInfoPath);
                // Convert.ToBoolean throws on text other than true or false. The catch then leaves
                // the result at false, the same as a missing key.
                if (!String.IsNullOrEmpty(sb.ToString()))
                    isShow = Convert.ToBoolean(sb.ToString());
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("用户是否弹窗：" + err.Message + err.StackTrace);
            }
            return isShow;
        }



        /// <summary>
        /// 数据浏览器导航首页
        /// </summary>
        /// <param name="isShow">弹框</param>
        public static void SaveShowGuide(bool isShow)
        {
            try
            {
                // Stored in the same INI file as the other preferences, under its own section and
                // key.
                WritePrivateProfileString("guide_home_page", "guide_home", isShow.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据浏览器导航首页：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 获取数据浏览器导航首页
        /// </summary>
        /// <returns></returns>
        public static bool GetShowGuide()
        {
            bool isShow = false;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("guide_home_page", "guide_home", "", sb, 255, PathUtility.UserShowInfoPath);
                // A missing key returns true, so the guide shows until a value is saved.
                // Unparsable text makes Convert.ToBoolean throw before the assignment, so isShow
                // stays false.
                if (String.IsNullOrEmpty(sb.ToString()))
                    isShow = true;
                else
                    isShow = Convert.ToBoolean(sb.ToString());
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据浏览器导航首页：" + err.Message + err.StackTrace);
            }
            return isShow;
        }

        /// <summary>
        /// 保存用户精度
        /// </summary>
        /// <param name="deplace">精度</param>
        public static void SaveDecimalDeplace(int deplace)
        {
            try
            {
                // Stored as decimal text under section "deplace", key "no". That key name also
                // appears in section "cy", but the sections are separate, so the two values do not
                // overlap.
                WritePrivateProfileString("deplace", "no", deplace.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 获取用户精度
        /// </summary>
        /// <returns></returns>
        public static int GetDecimalDeplace()
        {
            // -1 means no precision is saved. Example: a missing key or the text "abc" both return
            // -1.
            int deplace = -1;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("deplace", "no", "", sb, 255, PathUtility.UserShowInfoPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    // int.TryParse sets the out value to 0 on failure, so -1 is restored
                    // explicitly. Otherwise bad text would read as precision 0.
                    if (!int.TryParse(sb.ToString(), out deplace))
                        deplace = -1;
                }
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
            return deplace;
        }


        /// <summary>
        /// 设置实时行情的刷新类型
        /// </summary>
        public static void SetQuoteFefreshType(int type)
        {
            try
            {
                // The refresh type is stored as its integer text.
                WritePrivateProfileString("quoteType", "quotetype", type.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("实时行情刷新类型：" + err.Message + err.StackTrace);
            }
        }


        /// <summary>
        /// 获取实时行情的刷新类型
        /// </summary>
        /// <returns></returns>
        public static int GetQuoteFefreshType()
        {
            // A missing key or unparsable text returns 0, because TryParse writes 0 on failure.
            int fpre = 0;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("quoteType", "quotetype", "", sb, 255, PathUtility.UserShowInfoPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                    int.TryParse(sb.ToString(), out fpre);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("实时行情刷新类型：" + err.Message + err.StackTrace);
            }
            return fpre;
        }


        /// <summary>
        /// 保存是否显示参数
        /// </summary>
        public static void SaveHideParamProperty(bool isHideParam)
        {
            try
            {
                // Stored as "True" or "False" under its own section. GetHideParamProperty reads it
                // with TryParse.
                WritePrivateProfileString("hideparam", "hide", isHideParam.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否隐藏参数：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 保存是否收缩列宽
        /// </summary>
        public static void SaveSallowColWidth(bool isSallow)
        {
            try
            {
                // The column-width flag is stored under its own section. GetSallowColWidth reads
                // it with TryParse.
                WritePrivateProfileString("isSallowparam", "isSallow", isSallow.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否收缩列宽：" + err.Message + err.StackTrace);
            }
        }


        /// <summary>
        /// 剪切板复制的次数
        /// </summary>
        public static void SaveCopyNumber(int no)
        {
            try
            {
                // The count is stored as integer text under section "cy", key "no". GetCopyNumber
                // reads the same pair.
                WritePrivateProfileString("cy", "no", no.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否隐藏参数：" + err.Message + err.StackTrace);
            }


        }

        /// <summary>
        /// 板块剔除跨市场标记
        /// </summary>
        public static void SaveBlockCrossMarked(bool isShow)
        {
            try
            {
                // The cross-market flag is stored as "True" or "False". GetBlockCrossMarked reads
                // it with TryParse.
                WritePrivateProfileString("blockcrossmarked", "crossmarked", isShow.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否剔除跨市场可转债：" + err.Message + err.StackTrace);
            }


        }

        /// <summary>
        /// 获取设置的板块跨市场可转债剔除标记
        /// </summary>
        public static bool GetBlockCrossMarked()
        {
            // A missing key or unparsable text gives false.
            var bl = false;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("blockcrossmarked", "crossmarked", "", sb, 255, PathUtility.UserShowInfoPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                    bool.TryParse(sb.ToString(),out bl);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否剔除跨市场可转债：" + err.Message + err.StackTrace);
            }
			return bl;
        }

        /// <summary>
        /// 获取剪切板的复制次数
        /// </summary>
        /// <returns></returns>
        public static int GetCopyNumber()
        {
            // A missing key or unparsable text gives 0.
            int no = 0;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("cy", "no", "", sb, 255, PathUtility.UserShowInfoPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                    int.TryParse(sb.ToString(), out no);

            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否隐藏参数：" + err.Message + err.StackTrace);
            }
            return no;
        }

        /// <summary>
        /// 获取是否显示参数
        /// </summary>
        /// <returns></returns>
        public static bool GetHideParamProperty()
        {
            // A missing key or unparsable text gives false, because bool.TryParse writes false on
            // failure.
            bool isHideParam = false;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("hideparam", "hide", "", sb, 255, PathUtility.UserShowInfoPath);
                if (!String.IsNullOrEmpty(sb.ToString()))
                    bool.TryParse(sb.ToString(), out isHideParam);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否隐藏参数：" + err.Message + err.StackTrace);
            }
            return isHideParam;
        }

        /// <summary>
        /// 获取地方债务绘图窗口状态
        /// </summary>
        /// <returns></returns>
        public static bool GetLocalDebetDrawState()
        {
            // The drawing-window state defaults to false when absent or unparsable.
            bool isShow = false;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("LocalDebetDrawState", "isFill", "", sb, 255, PathUtility.UserShowInfoPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                    bool.TryParse(sb.ToString(), out isShow);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("地方债务绘图窗口状态：" + err.Message + err.StackTrace);
            }
            return isShow;

        }

        /// <summary>
        /// 保存地方债务绘图窗口状态
        /// </summary>

        public static void SaveLoacalDebetDrawState(bool isFill)
        {
            try
            {
                // Written to the same section and key that GetLocalDebetDrawState reads.
                WritePrivateProfileString("LocalDebetDrawState", "isFill", isFill.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("地方债务绘图窗口状态：" + err.Message + err.StackTrace);
            }

        }

        /// <summary>
        /// 获取地方债务绘图-》保存图片尺寸
        /// </summary>
        /// <returns></returns>
        public static int GetChartImageWidth()
        {
            // 0 means no width is saved. Callers must treat 0 as "no saved width".
            int width = 0;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("LocalDebetSaveImageSize", "localDebetImageWidth", "", sb, 255, PathUtility.UserShowInfoPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                    int.TryParse(sb.ToString(), out width);

            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("地方债务绘图保存图片尺寸：" + err.Message + err.StackTrace);
            }
            return width;
        }

        /// <summary>
        /// 地方债务绘图-》保存图片尺寸-》宽度
        /// </summary>

        public static void SetChartImageWidth(int width)
        {
            try
            {
                // Width and height share the section "LocalDebetSaveImageSize" and differ only by
                // key.
                WritePrivateProfileString("LocalDebetSaveImageSize", "localDebetImageWidth", width.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("地方债务绘图保存图片尺寸：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 获取地方债务绘图-》保存图片尺寸
        /// </summary>
        /// <returns></returns>
        public static int GetChartImageHeight()
        {
            // 0 means no height is saved, as for the width.
            int height = 0;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("LocalDebetSaveImageSize", "localDebetImageHeight", "", sb, 255, PathUtility.UserShowInfoPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                    int.TryParse(sb.ToString(), out height);

            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("地方债务绘图保存图片尺寸：" + err.Message + err.StackTrace);
            }
            return height;
        }

        /// <summary>
        /// 地方债务绘图-》保存图片尺寸-》高度
        /// </summary>

        public static void SetChartImageHeight(int height)
        {
            try
            {
                // Written under the same section as the width, with its own key.
                WritePrivateProfileString("LocalDebetSaveImageSize", "localDebetImageHeight", height.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("地方债务绘图保存图片尺寸：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 获取是否收缩列宽
        /// </summary>
        /// <returns></returns>
        public static bool GetSallowColWidth()
        {
            // A missing key or unparsable text gives false.
            bool isSallow = false;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("isSallowparam", "isSallow", "", sb, 255, PathUtility.UserShowInfoPath);
                if (!String.IsNullOrEmpty(sb.ToString()))
                    bool.TryParse(sb.ToString(), out isSallow);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否收缩列宽：" + err.Message + err.StackTrace);
            }
			return isSallow;
        }


        /// <summary>
        /// 保存是否显示默认参数
        /// </summary>
        public static void SaveDefualtParamProperty(bool isDefualtParam)
        {
            try
            {
                // Stored as "True" or "False". The reader uses Convert.ToBoolean, which throws on
                // other text.
                WritePrivateProfileString("defualtparam", "defualt", isDefualtParam.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否使用默认参数：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 获取是否显示默认参数
        /// </summary>
        /// <returns></returns>
        public static bool GetDefualtParamProperty()
        {
            // The default is false. Unparsable text throws inside the try and leaves false.
            bool isDefualtParam = false;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("defualtparam", "defualt", "", sb, 255, PathUtility.UserShowInfoPath);
                if (!String.IsNullOrEmpty(sb.ToString()))
                    isDefualtParam = Convert.ToBoolean(sb.ToString());
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否使用默认参数：" + err.Message + err.StackTrace);
            }
            return isDefualtParam;
        }


        /// <summary>
        /// 保存是否显示参数名称
        /// </summary>
        public static void SaveShowParmNameProperty(bool isShowParamName)
        {
            try
            {
                // Stored under section "showparamname", key "showname". SaveInfo and GetInfo use
                // the same section.
                WritePrivateProfileString("showparamname", "showname", isShowParamName.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否显示参数名称：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 获取是否显示参数名称
        /// </summary>
        /// <returns></returns>
        public static bool GetShowParmNameProperty()
        {
            // The default is true, so parameter names show when nothing is saved. Unparsable text
            // throws before the assignment, so the result stays true.
            bool isShowParamName = true;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("showparamname", "showname", "", sb, 255, PathUtility.UserShowInfoPath);
                if (!String.IsNullOrEmpty(sb.ToString()))
                    isShowParamName = Convert.ToBoolean(sb.ToString());
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否显示参数名称：" + err.Message + err.StackTrace);
            }
            return isShowParamName;
        }

        /// <summary>
        /// Writes an arbitrary key into the "showparamname" section. Passing "showname" as the key
        /// overwrites the setting that SaveShowParmNameProperty manages.
        /// </summary>
        public static void SaveInfo(string key, string value)
        {
            try
            {
                WritePrivateProfileString("showparamname", key, value, PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("SaveInfo：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// Returns the raw text for a key in the "showparamname" section, or "" when it is missing.
        /// The value is truncated to 254 characters by the buffer size.
        /// </summary>
        public static string GetInfo(string key)
        {
            string value = "";
            try
            {
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString("showparamname", key, "", sb, 255, PathUtility.UserShowInfoPath);
                value = sb.ToString();
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("是否显示参数名称：" + err.Message + err.StackTrace);
            }
            return value;
        }

        /// <summary>
        /// 过滤特殊字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string FilterESC(string str)
        {
            // Replaces the five XML special characters with entity text that has no trailing
            // semicolon; for example "a<b" becomes "a&ltb". "&" is replaced first so the
            // ampersands introduced by later replacements are not escaped again. Null or empty
            // input is returned unchanged.
            string result = str;
            if (string.IsNullOrEmpty(result))
                return result;

            if (result.Contains("&"))
                result = result.Replace("&", "&amp");
            if (result.Contains("<"))
                result = result.Replace("<", "&lt");
            if (result.Contains(">"))
                result = result.Replace(">", "&gt");
            if (result.Contains("\""))
                result = result.Replace("\"", "&quot");
            if (result.Contains("'"))
                result = result.Replace("'", "&apos");
            return result;

        }

        /// <summary>
        /// 写文本
        /// </summary>
        public static void WriteFile(string filePath, object data)
        {
            // Serializes every write through the shared lock, so a concurrent ReadFile on the same
            // path never sees a half-written file from this helper.
            lock (fileLock)
            {
                try
                {
                    // Null data returns without touching the file. An existing file then keeps its
                    // previous contents.
                    if (data == null)
                    {
                        return;
                    }
                    string folder = Path.GetDirectoryName(filePath);
                    // A bare file name has no directory part, so GetDirectoryName gives an empty
                    // string and no directory is created. The file is then opened relative to the
                    // current directory.
                    if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                        Directory.CreateDirectory(folder);
                    using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        // BinaryFormatter needs every object in the graph to be serializable. A
                        // failure is caught below and only logged.
                        bf.Serialize(fs, data);
                        bf = null;
                        fs.Close();
                        fs.Dispose();

                    }

                }
                catch (Exception err)
                {
                    // Errors are logged and swallowed, so none of the callers that save through
                    // this helper can detect a failed write.
                    LogUtility.LogTableMessage("数据中心：保存数据文件：" + err.Message + err.StackTrace);
                }
            }
        }

        /// <summary>
        /// 读文本
        /// </summary>
        public static object ReadFile(string filePath)
        {
            // Reads under the same lock as WriteFile. The result is null for a missing file or for
            // any read or deserialization failure, so callers must null-check before casting.
            lock (fileLock)
            {
                Object obj = null;
                try
                {
                    if (!File.Exists(filePath))
                        return null;
                    // The existence check above and this open are separate steps. A file removed
                    // in between makes the open throw, which the catch turns into a null result.
                    using (FileStream fs = new FileStream(filePath, FileMode.Open))
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        obj = bf.Deserialize(fs);
                        bf = null;
                        fs.Close();
                        fs.Dispose();
                    }
                }
                catch (Exception err)
                {
                    // Exceptions whose message contains either of two Chinese phrases ("object
                    // must implement IConvertible" and "end of stream encountered before parsing
                    // completed") are swallowed without logging. All others are logged. The match
                    // is on message text, so it depends on the runtime's display language.
                    if ((err.Message.Contains("对象必须实现 IConvertible") || err.Message.Contains("在分析完成之前就遇到流结尾")))
                    {

                    }
                    else
                        LogUtility.LogTableMessage("数据中心：读取数据文件：" + err.Message + err.StackTrace);
                }
                return obj;
            }
        }

        /// <summary>
        /// Serializes an object to a byte array in memory. No file is involved, so the lock is not
        /// taken. Null input, or a serialization failure (which is logged together with the
        /// object's ToString), returns null.
        /// </summary>
        public static byte[] GetBuffer(object obj)
        {
            byte[] bytes = null;
            try
            {
                if (obj == null)
                    return bytes;
                BinaryFormatter ad = new BinaryFormatter();

                MemoryStream memStream = new MemoryStream();
                ad.Serialize(memStream, obj);
                // ToArray copies only the bytes actually written, not the stream's whole internal
                // buffer.
                bytes = memStream.ToArray();

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：GetBuffer " + ex.Message + ex.StackTrace + "  ---- " + (obj == null ? null : obj.ToString()));
            }
            return bytes;
        }

        /// <summary>
        /// The in-memory inverse of GetBuffer. Null input or any deserialization failure returns
        /// null. Failures whose message contains the listed invalid-format or end-of-stream phrases
        /// are not logged.
        /// </summary>
        public static object GetObject(byte[] data)
        {

            object obj = null;
            try
            {
                if (data == null)
                    return obj;
                MemoryStream memStream = new MemoryStream(data);
                BinaryFormatter ad = new BinaryFormatter();
                obj = ad.Deserialize(memStream);
            }
            catch (Exception ex)
            {
                if ((ex.Message.Contains("无效的二进制格式") || ex.Message.Contains("在分析完成之前就遇到流结尾")))
                {

                }
                else
                    LogUtility.LogTableMessage("数据中心：GetObject " + ex.Message + ex.StackTrace + " --- " + (data == null ? null : data.ToString()) + " Length=" + data.Length);
            }
            return obj;
        }


        /// <summary>
        /// Decodes bytes as UTF-8 text, with null mapped to "".
        /// </summary>
        public static string ByteToString(byte[] data)
        {
            if (data == null)
                return "";
            return Encoding.UTF8.GetString(data);
        }


        /// <summary>
        /// Reads a whole text file under the shared lock. The result is null on failure, for
        /// example a missing file, which is logged unless the message contains one of the two
        /// listed phrases.
        /// </summary>
        public static string ReadFileToString(string path)
        {
            string str = null;
            lock (fileLock)
            {
                try
                {

                    using (StreamReader sr = new StreamReader(path))
                    {
                        str = sr.ReadToEnd();
                        sr.Close();
                        sr.Dispose();
                    }

                }
                catch (Exception err)
                {
                    if ((err.Message.Contains("对象必须实现 IConvertible") || err.Message.Contains("在分析完成之前就遇到流结尾")))
                    {

                    }
                    else
                        LogUtility.LogTableMessage("数据中心：读取文件：" + err.Message + err.StackTrace);
                }
            }
            return str;
        }

        /// <summary>
        /// Overwrites the file with the text, using StreamWriter's default UTF-8 encoding, under
        /// the shared lock. Null or empty text returns early and leaves any existing file as it
        /// was. The directory must already exist.
        /// </summary>
        public static void WriteStringToFile(string path, string context)
        {
            lock (fileLock)
            {
                try
                {
                    if (string.IsNullOrEmpty(context))
                        return;
                    using (StreamWriter sw = new StreamWriter(path))
                    {
                        sw.Write(context);
                        sw.Close();
                        sw.Dispose();
                    }

                }
                catch (Exception err)
                {
                    if ((err.Message.Contains("对象必须实现 IConvertible") || err.Message.Contains("在分析完成之前就遇到流结尾")))
                    {

                    }
                    else
                        LogUtility.LogTableMessage("数据中心：写入文件：" + err.Message + err.StackTrace);
                }
            }
        }


        /// <summary>
        /// 备份自选指标数据
        /// </summary>
        public static void CollectIndicatorCopy()
        {
            try
            {
                string sourceFilePath = PathUtility.UserCollectIndicatorBackPath;
                // Backups go into a "BackColInd" subfolder, which is created on demand.
                string copyFilePath = Path.Combine(PathUtility.UserTemplateBackCopyPath, "BackColInd");
                if (!Directory.Exists(copyFilePath))
                    Directory.CreateDirectory(copyFilePath);

                // The timestamp has minute resolution, so two backups taken in the same minute get
                // the same name, and the second copy overwrites the first.
                string fileName = "BackColIndicator" + DateTime.Now.ToString("yyyyMMddHHmm") + ".inds";
                string newFilePath = Path.Combine(copyFilePath, fileName);
                // FileCopy does nothing when the source file is missing, so there is no backup and
                // no error in that case.
                FileCopy(sourceFilePath, newFilePath);
                return;

            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 备份自定义指标数据
        /// </summary>
        public static void CustomerIndicatorCopy()
        {
            try
            {
                string sourceFilePath = PathUtility.UserCustomerIndicatorBackPath;
                // Custom-indicator backups go into their own "BackCusInd" subfolder, with the
                // extension ".ciors".
                string copyFilePath = Path.Combine(PathUtility.UserTemplateBackCopyPath, "BackCusInd");
                if (!Directory.Exists(copyFilePath))
                    Directory.CreateDirectory(copyFilePath);

                string fileName = "BackCusIndicator" + DateTime.Now.ToString("yyyyMMddHHmm") + ".ciors";
                string newFilePath = Path.Combine(copyFilePath, fileName);
                FileCopy(sourceFilePath, newFilePath);
                return;

            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("数据中心：" + err.Message + err.StackTrace);
            }

        }

        /// <summary>
        /// 文件拷贝
        /// </summary>
        /// <param name="sourceFilePath">源文件路径</param>
        /// <param name="newFilePath">新文件路径</param>
        public static void FileCopy(string sourceFilePath, string newFilePath)
        {
            // Copies only when the source exists, overwriting an existing destination. The
            // destination directory must already exist, or File.Copy throws to the caller.
            if (File.Exists(sourceFilePath))
                File.Copy(sourceFilePath, newFilePath, true);
        }


        /// <summary>
        /// 获取用户的证券数据
        /// </summary>
        /// <returns></returns>
        public static UserSyncOperatorInfo GetUserSyncSetInfo()
        {
            // ReadFile returns null for a missing or unreadable file, and the as-cast returns null
            // for another payload type. No separate existence check is needed.
            return ReadFile(PathUtility.UserSyncDateInfoPath) as UserSyncOperatorInfo;
        }

        /// <summary>
        /// 保存用户证券数据
        /// </summary>
        public static void SaveUserSyncSetInfo(UserSyncOperatorInfo info)
        {
            // Stores the sync info in binary form at the path GetUserSyncSetInfo reads.
            WriteFile(PathUtility.UserSyncDateInfoPath, info);
        }




        /// <summary>
        /// 保存用户数据文件
        /// </summary>
        /// <param name="dic">数据字段</param>
        /// <param name="path">文件路径</param>
        public static void SaveUserData(Dictionary<BrowserType, List<CollectIndicatorItem>> dic, string path)
        {
            // lockTaken records whether Monitor.Enter actually acquired the lock, so the finally
            // block releases it only in that case.
            bool lockTaken = false;
            try
            {
                string folder = Path.GetDirectoryName(path);
                // A path without a directory part returns before the lock is taken, and nothing is
                // written.
                if (string.IsNullOrEmpty(folder))
                    return;
                Monitor.Enter(fileLock, ref lockTaken);
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                // The entries are copied into a new dictionary before writing. A null dic throws
                // here and is logged by the outer catch.
                Dictionary<BrowserType, List<CollectIndicatorItem>> pageItemDataList = new Dictionary<BrowserType, List<CollectIndicatorItem>>();

                foreach (BrowserType type in dic.Keys)
                {
                    pageItemDataList[type] = dic[type];
                }

                // The file is overwritten with UTF-8 text, one element per line. GetUserData
                // parses it line by line by tag prefix, so every element must stay on its own line
                // in this exact order.
                using (StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8))
                {
                    sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                    sw.WriteLine("<root>");
                    if (pageItemDataList != null && pageItemDataList.Count > 0)
                    {
                        foreach (BrowserType type in pageItemDataList.Keys)
                        {
                            // The browser type is written as its enum name. StringToBrowserType
                            // maps it back case-insensitively, and names it does not list come
                            // back as STOCK.
                            sw.WriteLine("<browser type=\"" + type.ToString() + "\">");
                            List<CollectIndicatorItem> items = pageItemDataList[type];
                            foreach (var item in items)
                            {
                                sw.WriteLine("<item>");
                                // Id, Pid, Name and Mark are written without escaping. The reader
                                // strips tags with Replace, so each value must fit on one line and
                                // must not contain its own tag text.
                                sw.WriteLine("<id>" + item.Id + "</id>");
                                sw.WriteLine("<pid>" + item.Pid + "</pid>");
                                sw.WriteLine("<name>" + item.Name + "</name>");
                                sw.WriteLine("<mark>" + item.Mark + "</mark>");
                                sw.WriteLine("<dictlist>");
                                // Each Dict value is serialized to JSON, with "<" and ">" replaced
                                // by "&lt" and "&gt" (no semicolon). For example {"E":"a<b"} is
                                // written as {"E":"a&ltb"}, and GetUserData reverses the
                                // substitution.
                                foreach (string key in item.Dict.Keys)
                                {
                                    // A failure on one entry is swallowed so the remaining entries
                                    // are still written.
                                    try
                                    {
                                        sw.WriteLine("<dict>");
                                        sw.WriteLine("<key>" + key + "</key>");
                                        // A null value produces an empty value element.
                                        string jsonString = item.Dict[key] == null ? string.Empty : JSONHelper.SerializeObject(item.Dict[key]);
                                        if (!string.IsNullOrEmpty(jsonString))
                                        {
                                            if (jsonString.Contains("<"))
                                            {
                                                jsonString = jsonString.Replace("<", "&lt");
                                            }
                                            if (jsonString.Contains(">"))
                                            {
                                                jsonString = jsonString.Replace(">", "&gt");
                                            }
                                        }

                                        sw.WriteLine("<value>" + jsonString + "</value>");
                                        sw.WriteLine("</dict>");
                                    }
                                    catch (Exception ex1)
                                    {
                                        string msg = ex1.Message + ex1.StackTrace;
                                    }
                                }
                                sw.WriteLine("</dictlist>");
                                sw.WriteLine("<dictkeylist>");
                                // DictKeyList is written as its own list of keys, in list order,
                                // separate from the Dict entries.
                                foreach (string key in item.DictKeyList)
                                {
                                    sw.WriteLine("<key>" + key + "</key>");
                                }
                                sw.WriteLine("</dictkeylist>");
                                sw.WriteLine("</item>");
                            }
                            sw.WriteLine("</browser>");
                        }
                    }
                    sw.WriteLine("</root>");
                    sw.Close();
                    sw.Dispose();
                }
                return;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心-保存用户数据xml：" + ex.Message + ex.StackTrace);
            }
            finally
            {
                // Releasing only a lock that was taken avoids a SynchronizationLockException when
                // Monitor.Enter itself failed.
                if (lockTaken)
                    Monitor.Exit(fileLock);
            }
        }

        /// <summary>
        /// Turns the null returned at end of stream into "". Callers can then call StartsWith and
        /// Length without null checks, although an empty line and end of file look the same.
        /// </summary>
        private static string ReadLine(StreamReader reader)
        {
            string result = reader.ReadLine();
            if (string.IsNullOrEmpty(result))
                return "";
            return result;
        }

        /// <summary>
        /// 获取用户数据
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Dictionary<BrowserType, List<CollectIndicatorItem>> GetUserData(string path)
        {

            // Parses the line-based XML-like text written by SaveUserData, relying on line order
            // and tag prefixes rather than an XML parser. A missing file gives an empty
            // dictionary. On an exception, the sections parsed so far are returned after logging.
            Dictionary<BrowserType, List<CollectIndicatorItem>> pageItemDataList
                = new Dictionary<BrowserType, List<CollectIndicatorItem>>();
            try
            {
                if (!File.Exists(path))
                    return pageItemDataList;
                using (StreamReader reader = new StreamReader(path))
                {
                    // The first two lines are the XML declaration and "<root>", and both are
                    // skipped.
                    string str = ReadLine(reader);

                    str = ReadLine(reader);
                    // The loop runs while the last line read is non-empty. Because ReadLine turns
                    // end of file into "", a blank line between sections also ends parsing.
                    while (str.Length > 0)
                    {
                        str = ReadLine(reader);
                        if (string.IsNullOrEmpty(str))
                            str = "";
                        if (str == "</root>")//文档结束
                        {
                            break;
                        }
                        // Accepts the attribute with or without quotes. Example: <browser
                        // type="FUND"> loses its prefix to give FUND">, then the last character to
                        // give FUND", then the quote to give FUND. The unquoted form <browser
                        // type=FUND> ends up as FUND as well.
                        while (str.StartsWith("<browser type=\"") || str.StartsWith("<browser type="))
                        {
                            List<CollectIndicatorItem> items = new List<CollectIndicatorItem>();

                            string type = "";
                            if (str.StartsWith("<browser type=\""))
                                type = str.Remove(0, "<browser type=\"".Length);
                            else
                                type = str.Remove(0, "<browser type=".Length);

                            type = type.Remove(type.Length - 1).Replace("\"", "");
                            BrowserType browserType = StringToBrowserType(type);

                            // The list is stored before it is filled. A later section with the
                            // same type replaces the earlier one.
                            pageItemDataList[browserType] = items;

                            str = ReadLine(reader);
                            // An empty browser section exits the item loop at once, and the outer
                            // loop moves on.
                            if (str.StartsWith("</browser>"))
                            {
                                break;
                            }

                            // Item fields are expected in the order id, pid, name, mark. Each one
                            // is consumed only when its tag starts the current line.
                            while (str.StartsWith("<item>"))
                            {
                                CollectIndicatorItem item = new CollectIndicatorItem();
                                items.Add(item);

                                str = ReadLine(reader);
                                if (str.StartsWith("<id>"))
                                {
                                    item.Id = str.Replace("<id>", "").Replace("</id>", "");
                                    str = ReadLine(reader);
                                }

                                if (str.StartsWith("<pid>"))
                                {
                                    item.Pid = str.Replace("<pid>", "").Replace("</pid>", "");
                                    str = ReadLine(reader);
                                }
                                if (str.StartsWith("<name>"))
                                {
                                    item.Name = str.Replace("<name>", "").Replace("</name>", "");
                                    str = ReadLine(reader);
                                }
                                if (str.StartsWith("<mark>"))
                                {
                                    item.Mark = str.Replace("<mark>", "").Replace("</mark>", "");
                                    str = ReadLine(reader);
                                }

                                // Items whose Mark is "4" have their dict values deserialized as
                                // Template objects rather than indicator entities.
                                bool isTemplateBlock = item.Mark == "4";//20230302 自定义板块

                                Dictionary<string, object> dict = new Dictionary<string, object>();
                                if (str.StartsWith("<dictlist>"))
                                {
                                    str = ReadLine(reader);
                                    // The loop runs until "</dictlist>". Inside it, each "<dict>"
                                    // block is expected as a key line, a value line and a closing
                                    // "</dict>" line.
                                    while (!str.StartsWith("</dictlist>"))
                                    {
                                        while (str.StartsWith("<dict>"))
                                        {
                                            str = ReadLine(reader);

                                            string keyStr = "";
                                            object valueObj = null;
                                            if (str.StartsWith("<key>"))
                                            {
                                                keyStr = str.Replace("<key>", "").Replace("</key>", "");
                                                str = ReadLine(reader);

                                            }
                                            if (str.StartsWith("<value>"))
                                            {
                                                // Undoes the "&lt" and "&gt" substitution that
                                                // SaveUserData applies to the JSON text.
                                                string valueStr = str.Replace("<value>", "").Replace("</value>", "").ToString();
                                                if (valueStr.Contains("&lt"))
                                                {
                                                    valueStr = valueStr.Replace("&lt", "<");
                                                }
                                                if (valueStr.Contains("&gt"))
                                                {
                                                    valueStr = valueStr.Replace("&gt", ">");
                                                }
                                                // The value type is chosen in three ways. Template
                                                // items deserialize as Template. Values containing
                                                // CollectIndicator.collectSplit are kept as raw
                                                // strings with their JSON double quotes stripped.
                                                // Everything else deserializes as an
                                                // IndicatorEntity.
                                                if (isTemplateBlock)
                                                {
                                                    valueObj= JSONHelper.DeserializeObject<Template>(valueStr);
                                                }
                                                else if (valueStr.Contains(CollectIndicator.collectSplit))
                                                {
                                                    valueStr = valueStr.Replace("\"", "");
                                                    valueObj = valueStr;
                                                }
                                                else
                                                {
                                                  valueObj= JSONHelper.DeserializeObject<IndicatorEntity>(valueStr);
                                                }

                                            }

                                            // Entries with an empty key or a null value are
                                            // dropped. A value that fails to deserialize to an
                                            // object is therefore lost silently.
                                            if (!string.IsNullOrEmpty(keyStr) && valueObj != null)
                                            {
                                                dict[keyStr] = valueObj;
                                            }
                                            // The line after a value is normally "</dict>". The
                                            // check for "</dictlist>" handles files where the
                                            // closing dict line is missing.
                                            str = ReadLine(reader);
                                            if (str.StartsWith("</dictlist>"))
                                            {
                                                break;
                                            }
                                        }
                                        // Skips the "</dict>" line so the next pass sees either
                                        // "<dict>" or "</dictlist>".
                                        str = ReadLine(reader);

                                    }
                                }
                                // Dict is always assigned; an item without a dictlist gets an
                                // empty dictionary.
                                item.Dict = dict;

                                // Moves from "</dictlist>" to the expected "<dictkeylist>" line.
                                str = ReadLine(reader);
                                if (str.StartsWith("<dictkeylist>"))
                                {
                                    List<string> dictlist = new List<string>();
                                    str = ReadLine(reader);
                                    while (str.StartsWith("<key>"))
                                    {
                                        string keyStr = str.Replace("<key>", "").Replace("</key>", "");
                                        dictlist.Add(keyStr);
                                        str = ReadLine(reader);
                                        if (str.StartsWith("</dictkeylist>"))
                                        {
                                            break;
                                        }
                                    }
                                    // DictKeyList is assigned only when a dictkeylist element is
                                    // present. Otherwise the item keeps its default list.
                                    item.DictKeyList = dictlist;

                                }
                                // After the key list, the parser expects "</item>" and then either
                                // "<item>" or "</browser>". A "</browser>" line ends this type's
                                // items.
                                str = ReadLine(reader);
                                if (str.StartsWith("</item>"))
                                    str = ReadLine(reader);
                                if (str.StartsWith("</browser>"))
                                {
                                    break;
                                }
                            }
                            // Reads the line after "</browser>", which is either the next browser
                            // section or "</root>".
                            str = ReadLine(reader);
                        }
                    }
                    reader.Close();
                    reader.Dispose();

                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and sections and items parsed before it are still
                // returned.
                LogUtility.LogTableMessage("数据中心-获取用户数据xml：" + ex.Message + ex.StackTrace);
            }
            return pageItemDataList;
        }

        /// <summary>
        /// Maps an upper-cased browser type name back to BrowserType. Empty text, "STOCK" and any
        /// unlisted name all give STOCK, so a new BrowserType needs a case here to survive a save
        /// and read through SaveUserData and GetUserData.
        /// </summary>
        private static BrowserType StringToBrowserType(string strType)
        {
            BrowserType type = BrowserType.STOCK;
            switch (strType.ToUpper())
            {
                case "FUND":
                    type = BrowserType.FUND;
                    break;
                case "REITS":
                    type = BrowserType.REITS;
                    break;
                case "BOND":
                    type = BrowserType.BOND;
                    break;
                case "FUTURE":
                    type = BrowserType.FUTURE;
                    break;
                case "BLOCKSEQUENCE":
                    type = BrowserType.BLOCKSEQUENCE;
                    break;
                case "INDEX":
                    type = BrowserType.INDEX;
                    break;
                case "OPTION":
                    type = BrowserType.Option;
                    break;
                case "NEW3BOARD":
                    type = BrowserType.New3Board;
                    break;
                case "BANKFINANCIAL":
                    type = BrowserType.BankFinancial;
                    break;
                case "BROKERAGEFINANCIAL":
                    type = BrowserType.BrokerageFinancial;
                    break;
                case "INSURANCEFINANCIAL":
                    type = BrowserType.InsuranceFinancial;
                    break;
                case "SUNSHINEPRIVATE":
                    type = BrowserType.SunshinePrivate;
                    break;
                case "TRUSTFINANCIAL":
                    type = BrowserType.TrustFinancial;
                    break;
                case "BLOCK":
                    type = BrowserType.Block;
                    break;
                case "COMBINATION":
                    type = BrowserType.Combination;
                    break;
                case "FINANCIALCOMPARE":
                    type = BrowserType.FinancialCompare;
                    break;
                case "BROKERFINANCIALCOMPARE":
                    type = BrowserType.BrokerFinancialCompare;
                    break;
                case "ISSUER":
                    type = BrowserType.Issuer;
                    break;
                case "FUNDMANAGER":
                    type = BrowserType.FundManager;
                    break;
                case "BROKER":
                    type = BrowserType.Broker;
                    break;
                case "LOCALDEBT":
                    type = BrowserType.LocalDebt;
                    break;
                case "PENSIONS":
                    type = BrowserType.Pensions;
                    break;

            }
            return type;
        }


        #region 新版选股方案
        public static void SaveNew3BroadTemplate(BroadTemplate broadTemplate)
        {
            // The directory is prepared outside the try block, so errors from GetDirectoryName or
            // CreateDirectory propagate to the caller instead of being logged.
            string folder = Path.GetDirectoryName(PathUtility.BroadTemplatePath);
            if (string.IsNullOrEmpty(folder))
                return;
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            try
            {
                // The file is overwritten with UTF-8 text. ReadNew3BroadTemplate reads it by line
                // position, so lines must keep this exact order and count.
                using (StreamWriter sw = new StreamWriter(PathUtility.BroadTemplatePath, false, Encoding.UTF8))
                {
                    sw.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
                    sw.WriteLine(@"<FilerPlan>");
                    // A null category list throws here after the header lines are written. The
                    // exception is logged by the catch below.
                    foreach (var category in broadTemplate.BroadTemplateCategoryList)
                    {

                        sw.WriteLine("<category>");
                        sw.WriteLine("<categoryid>" + category.CategoryID + "</categoryid>");
                        // Category names, plan names, local picture paths, descriptions and
                        // ShowValue pass through StringToEsc. All other values are written raw.
                        string tmepString =category.CategoryName;
                        if (!string.IsNullOrEmpty(tmepString))
                            tmepString = StringToEsc(tmepString);
                        sw.WriteLine("<categoryname>" + tmepString + "</categoryname>");
                        sw.WriteLine("<userid>" + category.UserID + "</userid>");
                        sw.WriteLine("<ismyattention>" + category.IsMyAttention.ToString() + "</ismyattention>");
                        // When a category has no plan list, the planList element is left out.
                        if (category.BroadTemplatePlanList != null)
                        {
                            sw.WriteLine("<planList>");
                            foreach (var plan in category.BroadTemplatePlanList)
                            {
                                sw.WriteLine("<plan>");
                                sw.WriteLine("<guidid>" + plan.TemplateID + "</guidid>");
                                sw.WriteLine("<userid>" + plan.UserID + "</userid>");
                                string tieleString = plan.TemplateName;
                                if (!string.IsNullOrEmpty(tieleString))
                                    tieleString = StringToEsc(tieleString);
                                sw.WriteLine("<name>" + tieleString + "</name>");
                                sw.WriteLine("<picture>" + plan.PicUrl + "</picture>");
                                string tempPicUrl = plan.LocalPicPath;//本地图片地址
                                if (!string.IsNullOrEmpty(tempPicUrl))
                                    tempPicUrl = StringToEsc(tempPicUrl);
                                sw.WriteLine("<localpicture>" + tempPicUrl + "</localpicture>");
                                sw.WriteLine("<keyword>" + plan.Keyword + "</keyword>");
                                string tempDes = plan.Description;
                                if (!string.IsNullOrEmpty(tempDes))
                                    tempDes = StringToEsc(tempDes);
                                sw.WriteLine("<description>" + tempDes + "</description>");
                                sw.WriteLine("<attention>" + plan.Attention + "</attention>");
                                sw.WriteLine("<socialurl>" + plan.Socialurl + "</socialurl>");
                                // Dates are written as yyyy-MM-dd, so the time of day is dropped:
                                // a plan created in the afternoon reads back as midnight of the
                                // same day. A null date is written as empty text.
                                string timeString = plan.CreateDateTime.HasValue?plan.CreateDateTime.Value.ToString("yyyy-MM-dd"):"";
                                sw.WriteLine("<createdatetime>" + timeString + "</createdatetime>");
                                string updatetimeString = plan.UpdateDateTime.HasValue ? plan.UpdateDateTime.Value.ToString("yyyy-MM-dd") : "";

                                sw.WriteLine("<updatedatetime>" + updatetimeString + "</updatedatetime>");
                                sw.WriteLine("<isimportant>" + plan.IsImportant.ToString() + "</isimportant>");
                                // When a plan has no filter list, the filter element is left out.
                                if (plan.NewBroadFilterElementList != null)
                                {
                                    sw.WriteLine("<filter>");
                                    foreach (var filterElement in plan.NewBroadFilterElementList)
                                    {
                                        sw.WriteLine("<block>");
                                        sw.WriteLine("<parentcode>" + filterElement.ParentCode + "</parentcode>");
                                        sw.WriteLine("<code>" + filterElement.Code + "</code>");
                                        sw.WriteLine("<blockname>" + filterElement.BlockName + "</blockname>");
                                        sw.WriteLine("<type>" + filterElement.Type + "</type>");
                                        sw.WriteLine("<startreportdate>" + filterElement.StartReportDate + "</startreportdate>");
                                        sw.WriteLine("<endreportdate>" + filterElement.EndReportDate + "</endreportdate>");
                                        sw.WriteLine("<startvalue>" + filterElement.StartValue + "</startvalue>");
                                        sw.WriteLine("<endvalue>" + filterElement.EndValue + "</endvalue>");
                                        sw.WriteLine("<showparamter>" + filterElement.ShowParamter + "</showparamter>");
                                        // ShowValue is always passed to StringToEsc, which turns
                                        // null into "", so the element is never written with null
                                        // text.
                                        sw.WriteLine("<showvalue>" + StringToEsc(filterElement.ShowValue) + "</showvalue>");
                                        sw.WriteLine("<outid>" + filterElement.OutId + "</outid>");
                                        sw.WriteLine("<seniorkey>" + filterElement.SeniorKey.ToString() + "</seniorkey>");
                                        // Both indicators are written as single-line JSON. The
                                        // reader deserializes each from exactly one line.
                                        sw.WriteLine("<indicator>" + JSONHelper.SerializeObject(filterElement.Indicator) + "</indicator>");
                                        sw.WriteLine("<compareindicator>" + JSONHelper.SerializeObject(filterElement.CompareIndicator) + "</compareindicator>");

                                        sw.WriteLine("</block>");
                                    }
                                    sw.WriteLine("</filter>");
                                }
                                sw.WriteLine("</plan>");
                            }
                            sw.WriteLine("</planList>");
                        }
                        sw.WriteLine("</category>");
                    }
                    sw.WriteLine("</FilerPlan>");
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage(err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 读取选股方案
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static BroadTemplate ReadNew3BroadTemplate(string path)
        {
            // Reads the plan file line by line and binds values purely by position, with no XML
            // parser. Each Replace call strips whatever tag is expected, without checking that the
            // line really holds that tag. A missing file returns an empty BroadTemplate. Any
            // exception is logged and returns the categories parsed so far.
            BroadTemplate broadTemplate = new BroadTemplate();
            try
            {
                if (!File.Exists(path))
                    return broadTemplate;
                using (StreamReader reader = new StreamReader(path))
                {
                    // The XML declaration and "<FilerPlan>" are skipped. A file shorter than two
                    // lines makes the Length check throw, and the catch returns an empty category
                    // list.
                    string str = reader.ReadLine();
                    str = reader.ReadLine();
                   
                    broadTemplate.BroadTemplateCategoryList = new List<BroadTemplateCategory>();
                    while (str.Length > 0)
                    {
                        str = reader.ReadLine();
                        if (string.IsNullOrEmpty(str))
                            str = "";
                        if (str == "</FilerPlan>")//文档结束
                        {
                            break;
                        }

                        // Each category is read as five lines in fixed order: id, name, user id,
                        // attention flag, then "<planList>".
                        while (str.StartsWith("<category>"))
                        {

                            str = reader.ReadLine();
                            if (str == "</category>")
                            {
                                break;
                            }
                            BroadTemplateCategory broadTemplateCategory = new BroadTemplateCategory();
                            broadTemplate.BroadTemplateCategoryList.Add(broadTemplateCategory);
                            broadTemplateCategory.CategoryID = str.Replace("<categoryid>", "").Replace("</categoryid>", "");
                            str = reader.ReadLine();
                            string tempString = str.Replace("<categoryname>", "").Replace("</categoryname>", "");
                            if (!string.IsNullOrEmpty(tempString))
                                tempString = ESCToString(tempString);
                            broadTemplateCategory.CategoryName = tempString;
                            str = reader.ReadLine();
                            broadTemplateCategory.UserID = str.Replace("<userid>", "").Replace("</userid>", "");
                            str = reader.ReadLine();
                            bool bl = false;
                            // Attention text that does not parse becomes false.
                            bool.TryParse(str.Replace("<ismyattention>", "").Replace("</ismyattention>", ""), out bl);
                            broadTemplateCategory.IsMyAttention = bl;
                            //<planList>
                            str = reader.ReadLine();
                            broadTemplateCategory.BroadTemplatePlanList = new List<BroadTemplatePlan>();
                            while (str == "<planList>")
                            {

                                str = reader.ReadLine();
                                if (str == "</planList>")
                                {
                                    break;
                                }
                                // Each plan's fields follow the order SaveNew3BroadTemplate writes
                                // them. A missing or extra line shifts every later value into the
                                // wrong field.
                                while (str == "<plan>")
                                {
                                    str = reader.ReadLine();
                                    if (str == "</plan>")
                                    {
                                        break;
                                    }
                                    BroadTemplatePlan broadTemplatePlan = new BroadTemplatePlan();
                                    broadTemplateCategory.BroadTemplatePlanList.Add(broadTemplatePlan);
                                    //plan模板id
                                    broadTemplatePlan.TemplateID = str.Replace("<guidid>", "").Replace("</guidid>", "");
                                    str = reader.ReadLine();
                                    //userid
                                    broadTemplatePlan.UserID = str.Replace("<userid>", "").Replace("</userid>", "");
                                    str = reader.ReadLine();
                                    //名称
                                    string tieleString = str.Replace("<name>", "").Replace("</name>", "");
                                    if (!string.IsNullOrEmpty(tieleString))
                                        tieleString = ESCToString(tieleString);
                                    broadTemplatePlan.TemplateName = tieleString;
                                    str = reader.ReadLine();
                                    broadTemplatePlan.PicUrl = str.Replace("<picture>", "").Replace("</picture>", "");
                                    str = reader.ReadLine();
                                    string tempPicUrl = str.Replace("<localpicture>", "").Replace("</localpicture>", "");
                                    if (!string.IsNullOrEmpty(tempPicUrl))
                                        tempPicUrl = ESCToString(tempPicUrl);

                                    broadTemplatePlan.LocalPicPath = tempPicUrl;

                                    str = reader.ReadLine();

                                    broadTemplatePlan.Keyword = str.Replace("<keyword>", "").Replace("</keyword>", "");
                                    str = reader.ReadLine();
                                    string tempDes = str;
                                    // A description that contains line breaks spans several lines,
                                    // so lines are appended until one ends with "</description>".
                                    // The breaks themselves are lost: "line1" and "line2" come
                                    // back as "line1line2".
                                    while (!tempDes.EndsWith("</description>"))//方案描述有换行符的情况
                                    {
                                        str = reader.ReadLine();
                                        tempDes += str;
                                    }

                                    tempDes = tempDes.Replace("<description>", "").Replace("</description>", "");
                                    if (!string.IsNullOrEmpty(tempDes))
                                        tempDes = ESCToString(tempDes);
                                    broadTemplatePlan.Description = tempDes;
                                    str = reader.ReadLine();
                                    broadTemplatePlan.Attention = str.Replace("<attention>", "").Replace("</attention>", "");
                                    str = reader.ReadLine();
                                    broadTemplatePlan.Socialurl = str.Replace("<socialurl>", "").Replace("</socialurl>", "");
                                    str = reader.ReadLine();
                                    // An empty date leaves the property unset. Text that does not
                                    // parse stores DateTime.MinValue, because TryParse sets the
                                    // out value to its default on failure.
                                    string timeString = str.Replace("<createdatetime>", "").Replace("</createdatetime>", "");
                                    if (!string.IsNullOrEmpty(timeString))
                                    {
                                        DateTime t;
                                        DateTime.TryParse(timeString, out t);
                                        broadTemplatePlan.CreateDateTime = t;
                                    }

                                    str = reader.ReadLine();
                                    string updatetimeString = str.Replace("<updatedatetime>", "").Replace("</updatedatetime>", "");
                                    if (!string.IsNullOrEmpty(updatetimeString))
                                    {
                                        DateTime t;
                                        DateTime.TryParse(updatetimeString, out t);
                                        broadTemplatePlan.UpdateDateTime = t;
                                    }
                                   
                                    str = reader.ReadLine();
                                    tempString = str.Replace("<isimportant>", "").Replace("</isimportant>", "");
                                    bool bimportant;
                                    bool.TryParse(tempString, out bimportant);
                                    broadTemplatePlan.IsImportant = bimportant;

                                    str = reader.ReadLine();
                                    while (str == "<filter>")
                                    {
                                        str = reader.ReadLine();
                                        if (str == "</filter>")
                                        {
                                            break;
                                        }
                                        // The filter list is created only when the filter holds at
                                        // least one block. Plans without blocks keep their default
                                        // list.
                                        broadTemplatePlan.NewBroadFilterElementList = new List<NewBroadFilterElement>();
                                        while (str == "<block>")
                                        {
                                            str = reader.ReadLine();
                                            // A stray "</block>" line is consumed here. When the
                                            // next line is "<block>", the loop restarts.
                                            if (str == "</block>")
                                            {
                                                str = reader.ReadLine();
                                                if (str == "<block>")
                                                {
                                                    continue;
                                                }
                                                else if (str == "</filter>")
                                                {
                                                    break;
                                                }
                                            }
                                            // Each block is read as exactly fourteen consecutive
                                            // lines, in the order SaveNew3BroadTemplate writes
                                            // them.
                                            NewBroadFilterElement newBroadFilterElement = new NewBroadFilterElement();
                                            broadTemplatePlan.NewBroadFilterElementList.Add(newBroadFilterElement);
                                            newBroadFilterElement.ParentCode = str.Replace("<parentcode>", "").Replace("</parentcode>", "");
                                            str = reader.ReadLine();

                                            newBroadFilterElement.Code = str.Replace("<code>", "").Replace("</code>", "");
                                            str = reader.ReadLine();

                                            //板块名称
                                            newBroadFilterElement.BlockName = str.Replace("<blockname>", "").Replace("</blockname>", "");
                                            str = reader.ReadLine();
                                            //类型
                                            newBroadFilterElement.Type = str.Replace("<type>", "").Replace("</type>", "");
                                            str = reader.ReadLine();
                                            newBroadFilterElement.StartReportDate = str.Replace("<startreportdate>", "").Replace("</startreportdate>", "");
                                            str = reader.ReadLine();
                                            newBroadFilterElement.EndReportDate = str.Replace("<endreportdate>", "").Replace("</endreportdate>", "");
                                            str = reader.ReadLine();
                                            newBroadFilterElement.StartValue = str.Replace("<startvalue>", "").Replace("</startvalue>", "");
                                            str = reader.ReadLine();
                                            newBroadFilterElement.EndValue = str.Replace("<endvalue>", "").Replace("</endvalue>", "");
                                            str = reader.ReadLine();
                                            newBroadFilterElement.ShowParamter = str.Replace("<showparamter>", "").Replace("</showparamter>", "");
                                            str = reader.ReadLine();
                                            // ShowValue is the only block field that the writer
                                            // escaped, so it is the only one unescaped here.
                                            newBroadFilterElement.ShowValue = ESCToString(str.Replace("<showvalue>", "").Replace("</showvalue>", ""));
                                            str = reader.ReadLine();
                                            newBroadFilterElement.OutId = str.Replace("<outid>", "").Replace("</outid>", "");
                                            str = reader.ReadLine();
                                            int tempKey = 0;
                                            // SeniorKey text that does not parse becomes 0.
                                            int.TryParse(str.Replace("<seniorkey>", "").Replace("</seniorkey>", ""), out tempKey);
                                            newBroadFilterElement.SeniorKey = tempKey;

                                            str = reader.ReadLine();
                                            newBroadFilterElement.Indicator = JSONHelper.DeserializeObject<IndicatorEntity>(str.Replace("<indicator>", "").Replace("</indicator>", ""));

                                            str = reader.ReadLine();
                                            newBroadFilterElement.CompareIndicator = JSONHelper.DeserializeObject<IndicatorEntity>(str.Replace("<compareindicator>", "").Replace("</compareindicator>", ""));

                                            str = reader.ReadLine();
                                            // After the two indicator lines, a "</block>" is
                                            // expected, followed by either another "<block>" or
                                            // "</filter>".
                                            if (str != "</block>")
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                str = reader.ReadLine();
                                                if (str == "<block>")
                                                {
                                                    continue;
                                                }
                                                else if (str == "</filter>")
                                                {
                                                    break;
                                                }
                                            }

                                        }
                                        if (str == "</filter>")
                                        {
                                            break;
                                        }
                                    }

                                    // After the filter, the line should be "</plan>", followed by
                                    // either the next "<plan>" or "</planList>".
                                    str = reader.ReadLine();
                                    if (str == "</plan>")
                                    {
                                        str = reader.ReadLine();
                                        if (str == "<plan>")
                                        {
                                            continue;
                                        }
                                        else if (str == "</planList>")
                                        {
                                            break;
                                        }
                                    }

                                }
                                if (str == "</planList>")
                                {
                                    break;
                                }
                            }
                            // After the plan list, the parser expects "</category>" and then
                            // either the next "<category>" or "</FilerPlan>".
                            str = reader.ReadLine();
                            if (str == "</category>")
                            {
                                str = reader.ReadLine();
                                if (str == "<category>")
                                {
                                    continue;
                                }
                                else if (str == "</FilerPlan>")
                                {
                                    break;
                                }
                            }

                        }
                        if (str == "</FilerPlan>")
                        {
                            break;
                        }
                    }
                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage(err.Message + err.StackTrace);
            }
            return broadTemplate;
        }

        /// <summary>
        /// Reverses StringToEsc for the five semicolon-terminated entities. It also turns "!=" into
        /// "&lt;&gt;" and a full-width comma into ",". Text that originally contained "!=" or a
        /// full-width comma therefore reads back as "&lt;&gt;" or ",". Null becomes "".
        /// </summary>
        public static string ESCToString(string context)
        {
            if (string.IsNullOrEmpty(context))
                context = "";
            string result = context;
            if (result.Contains("&amp;"))
                result = result.Replace("&amp;", "&");
            if (result.Contains("&lt;"))
                result = result.Replace("&lt;", "<");
            if (result.Contains("&gt;"))
                result = result.Replace("&gt;", ">");
            if (result.Contains("&quot;"))
                result = result.Replace("&quot;", "\"");
            if (result.Contains("&apos;"))
                result = result.Replace("&apos;", "'");
            if (result.Contains("!="))
                result = result.Replace("!=", "<>");
            if (result.Contains("，"))
                result = result.Replace("，", ",");
            return result;
        }

        /// <summary>
        /// Escapes the five XML characters with semicolon-terminated entities, replacing "&amp;"
        /// first, and turns "," into a full-width comma. Example: "a&lt;b, c" becomes "a&amp;lt;b，
        /// c", which ESCToString turns back into "a&lt;b, c". Text that already contains any of the
        /// five entities is returned untouched.
        /// </summary>
        public static string StringToEsc(string context)
        {
            if (string.IsNullOrEmpty(context))
                context = "";
            string result = context;
            if (context.Contains("&amp;") || context.Contains("&lt;") || context.Contains("&gt;")
               || context.Contains("&quot;") || context.Contains("&apos;"))
                return result;
            if (result.Contains("&"))
                result = result.Replace("&", "&amp;");
            if (result.Contains("<"))
                result = result.Replace("<", "&lt;");
            if (result.Contains(">"))
                result = result.Replace(">", "&gt;");
            if (result.Contains("\""))
                result = result.Replace("\"", "&quot;");
            if (result.Contains("'"))
                result = result.Replace("'", "&apos;");
            if (result.Contains("<>"))
                result = result.Replace("<>", "!=");
            if (result.Contains(","))
                result = result.Replace(",", "，");
            return result;
        }
        #endregion


        /// <summary>
        /// 保存样式
        /// </summary>
        /// <param name="style"></param>
        public static void SaveStyle(string style)
        {
            try
            {
                // A null style makes ToString throw before the INI call. The exception is logged
                // and nothing is written.
                WritePrivateProfileString("style", "style", style.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("样式：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 获取样式
        /// </summary>
        /// <returns></returns>
        public static string GetStyle()
        {
            string result = "";
            try
            {
                // The 100-character buffer limits the returned style to 99 characters. A missing
                // key returns "".
                StringBuilder sb = new StringBuilder(100);
                GetPrivateProfileString("style", "style", "", sb, 100, PathUtility.UserShowInfoPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                    result = sb.ToString();
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("样式：" + err.Message + err.StackTrace);
            }
            return result;
        }


        /// <summary>
        /// 保存用户币种类型
        /// </summary>
        /// <param name="money"></param>
        public static void SaveMoney(string money)
        {
            try
            {
                // The currency is stored under section "monty", key "monty". A null value throws
                // at ToString and is only logged.
                WritePrivateProfileString("monty", "monty", money.ToString(), PathUtility.UserShowInfoPath);
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("货币类型：" + err.Message + err.StackTrace);
            }
        }

        /// <summary>
        /// 获取用户币种类型
        /// </summary>
        /// <returns></returns>
        public static string GetMoney()
        {
            string result = "";
            try
            {
                // The currency text is limited to 99 characters by the buffer size. A missing key
                // returns "".
                StringBuilder sb = new StringBuilder(100);
                GetPrivateProfileString("monty", "monty", "", sb, 100, PathUtility.UserShowInfoPath);
                if (!string.IsNullOrEmpty(sb.ToString()))
                    result = sb.ToString();
            }
            catch (Exception err)
            {
                LogUtility.LogTableMessage("货币类型：" + err.Message + err.StackTrace);
            }
            return result;
        }
    }
}
