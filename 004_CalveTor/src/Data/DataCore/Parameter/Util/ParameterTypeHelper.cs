/*
 * Caches and stores parameter (security type) data under the app's data directory. Unit details
 * come from the MOD_UNIT table through DataQuery. SaveUnitDetails writes them as an XML schema
 * plus XML data, and GetUnitDetails reads them back, so a save must run before a read can return
 * rows. Parameter types are deserialized from ParameterType.xml into a static list that all
 * instances share and that later calls reuse. A separate static dictionary maps a type name to its
 * security type codes and is parsed once from a text file whose encoding depends on the global
 * service setting.
 */
using EmCore;
using CalveTor.Entity2;
using DorsaTec;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace CalveTor.Data.DataCore.Parameter.Util
{
    /// <summary>
    /// 证券类型工具
    /// </summary>
    public class ParameterTypeHelper
    {
        #region 字段
        /// <summary>
        /// Each of these file names resolves inside the ParameterType folder under App.MdataDir.
        /// </summary>
        private const string xmlname = "ParameterType.xml";
        private const string unitDetails = "UnitDetails.xml";
        private const string unitDetailsSchema = "UnitDetails.xsd";

        /// <summary>
        /// Shared by all instances; when it is null or empty, GetParameterTypeXml reloads it from
        /// disk.
        /// </summary>
        static List<ParameterType> paramTypeList;//参数类型列表
        #endregion
        #region  语句间缓存
        /// <summary>
        /// 当前对象
        /// </summary>
        public EmAppBase.IApp App
        {
            get
            {
                // Resolved through the service locator on every access rather than stored.
                return EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>();
            }
        }
        #endregion

        /// <summary>
        /// 参数列表  证券类型  ---作为应用数据缓存
        /// </summary>
        public static List<ParameterType> ParamTypeList
        {
            get
            {
                return paramTypeList;
            }
            set
            {
                paramTypeList = value;
            }
        }

        /// <summary>
        /// 保存证券品种信息（在全局数据中心）
        /// </summary>
        public void SaveUnitDetails()
        {
            string mdatadir = App.MdataDir;
            string filePath = Path.Combine(mdatadir, "ParameterType");
            // The folder is created first so the later WriteXmlSchema and WriteXml calls can
            // create their files in it.
            if (!Directory.Exists(filePath)) Directory.CreateDirectory(filePath);
            string unitDetailsPath = Path.Combine(filePath, unitDetails);
            string unitSchemaPath = Path.Combine(filePath, unitDetailsSchema);
            DataSet dsDetail = new DataSet();
            string tableName = "MOD_UNIT";
            try
            {
                List<DataTransmission> trans = new List<DataTransmission>();
                DataTransmission transCode = new DataTransmission();
                transCode.DataSource = tableName;
                transCode.DataTableName = tableName;
                trans.Add(transCode);
                DataQuery dataQuery = new DataQuery();
                // The table is requested as MOD_UNIT so it can be looked up by that name in the
                // returned DataSet.
                dsDetail = dataQuery.Query(trans);
            }
            catch (Exception)
            {
                // A failed query returns without writing, so files already on disk stay as they
                // were.
                return;
            }
            if (dsDetail != null)
            {
                DataTable dtDetailTemp = dsDetail.Tables[tableName];
                // The schema is written next to the data so GetUnitDetails can restore the column
                // types instead of reading every column as text.
                dtDetailTemp.WriteXmlSchema(unitSchemaPath);
                dtDetailTemp.WriteXml(unitDetailsPath);
            }
        }
        /// <summary>
        /// 返回证券品种表（表定义变了之前就不能用，需要重新走方法SaveUnitDetails()保存后再读取）
        /// </summary>
        /// <returns></returns>
        public DataTable GetUnitDetails()
        {
            string unitDetailsPath = "";
            string schemaPath = "";
            DataTable tab = new DataTable();

            string mdatadir = App.MdataDir;
            string filePath = Path.Combine(mdatadir, "ParameterType");
            if (!Directory.Exists(filePath)) Directory.CreateDirectory(filePath);
            unitDetailsPath = Path.Combine(filePath, unitDetails);
            schemaPath = Path.Combine(filePath, unitDetailsSchema);
            // With no saved data file, the caller gets an empty table with no columns.
            if (File.Exists(unitDetailsPath))
            {
                // The schema is loaded before the data so the columns take their saved types.
                tab.ReadXmlSchema(schemaPath);
                tab.ReadXml(unitDetailsPath);
            }
            return tab;
        }

        /// <summary>
        /// 获取证券类型
        /// </summary>
        /// <returns></returns>
        public List<ParameterType> GetParameterTypeXml()
        {
            // The cached list is returned while it has at least one entry, so an empty result from
            // a failed read makes the next call try the file again.
            if (paramTypeList != null && paramTypeList.Count > 0) return paramTypeList;
            else
            {
                paramTypeList = new List<ParameterType>();

                string datadir = System.IO.Path.Combine(App.MdataDir, "ParameterType");
                string xmlpath = System.IO.Path.Combine(datadir, xmlname);
                paramTypeList = XmlDeser(xmlpath);
                return paramTypeList;
            }
        }

        /// <summary>
        /// 反序列化Xml文件，返回品种类型
        /// </summary>
        /// <param name="xmlPath">XML路径</param>
        /// <returns></returns>
        private List<ParameterType> XmlDeser(string xmlPath)
        {
            // Resetting to an empty list means a failure to open or deserialize yields an empty
            // list instead of an exception.
            paramTypeList = new List<ParameterType>(0);
            FileStream fs = null;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<ParameterType>));
                fs = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                paramTypeList = (List<ParameterType>)xmlSerializer.Deserialize(fs);
                fs.Dispose();
                fs.Close();
            }
            catch
            {
                // The stream is closed on failure so the file is not left open.
                if (fs != null) fs.Close(); //关闭文件流
            }
            return paramTypeList;
        }
        /// <summary>
        /// 获取证券品种类型（下拉栏）
        /// </summary>
        /// <returns></returns>
        public ParameterType GetParameterTypeXmlByTpye(string Ptype)
        {
            // When no type code matches, the caller gets a new default ParameterType rather than
            // null.
            ParameterType pt = new ParameterType();
            List<CalveTor.Entity2.ParameterType> list = GetParameterTypeXml();
            foreach (CalveTor.Entity2.ParameterType param in list)
            {
                // The comparison uses the code's string form, and the loop does not stop early, so
                // with duplicate codes the last match wins.
                if (param.TYPECODE.ToString() == Ptype)
                {
                    pt = param;
                }
            }
            return pt;
        }

        private static string _globalDataVer;
        /// <summary>
        /// 是否开启了全局服务
        /// </summary>
        /// <returns></returns>
        public static bool IsNewGlobalData()
        {
            bool isNewGlobalData = false;
            try
            {
                // Only a non-empty setting is cached; an empty value is read again on the next
                // call.
                if (string.IsNullOrEmpty(_globalDataVer))
                {
                    _globalDataVer = EmHost.PublicInterfaceForModel.GetAppSettingValue("StartGlobalService");
                }
                // Only the exact value "1" turns the flag on; a null setting throws here, and the
                // catch leaves the result false.
                isNewGlobalData = _globalDataVer.Equals("1");
            }
            catch (Exception) { }
            return isNewGlobalData;
        }

        /// <summary>
        /// Built at most once; it stays null if the file is missing or reading fails before the
        /// dictionary is created, so later calls try again.
        /// </summary>
        private static Dictionary<string, List<string>> allTypesAll = null;
        /// <summary>
        /// 根据证券类型名称(列名)获取证券类型集合
        /// </summary>
        /// <param name="typeStr"></param>
        /// <returns></returns>
        public static List<string> GetSecuTypesByTypeName(string typeStr)
        {
            if (allTypesAll == null) //第一次进来查字典
            {
                string typePath = Path.Combine(EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>().SdataDir, @"NecessaryData\type");
                try
                {
                    if (File.Exists(typePath))
                    {
                        allTypesAll = new Dictionary<string, List<string>>(10);
                        // Records are separated by '}'; when the global service flag is on, the
                        // system default encoding is used, otherwise UTF-8.
                        string[] allTypesTemp = File.ReadAllText(typePath, IsNewGlobalData()?Encoding.Default:Encoding.UTF8).Split("}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        foreach (string strTemp in allTypesTemp)
                        {
                            // A malformed record is skipped and parsing continues with the next
                            // one.
                            try
                            {
                                if (strTemp.IndexOf('$') > -1)
                                {
                                    // The key is the text before the first '$' and the value is
                                    // the rest; for example, "Stock$A|x,B|y" gives the key "Stock"
                                    // and the value "A|x,B|y".
                                    string keyTemp = strTemp.Substring(0, strTemp.IndexOf('$'));
                                    string valueTemp = strTemp.Substring(strTemp.IndexOf('$') + 1);
                                    List<string> secuTypesTemp = null;
                                    // A repeated key adds to its existing list instead of
                                    // replacing it.
                                    if (!allTypesAll.TryGetValue(keyTemp, out secuTypesTemp)) secuTypesTemp = new List<string>();
                                    if (valueTemp.IndexOf(',') > -1)
                                    {
                                        foreach (string strSecuTypeTemp in valueTemp.Split(new char[]{','}))
                                        {
                                            // Each comma-separated item adds the text before its
                                            // first '|', so the example yields A and B; an item
                                            // with no '|', or one that starts with '|', adds
                                            // nothing.
                                            if (strSecuTypeTemp.IndexOf('|') > 0) secuTypesTemp.Add(strSecuTypeTemp.Substring(0, strSecuTypeTemp.IndexOf('|')));
                                        }
                                    }
                                    else
                                    {
                                        // A value with no comma is kept whenever it contains '|',
                                        // even at position zero, which gives an empty code.
                                        if (valueTemp.IndexOf('|') > -1)
                                        {
                                            secuTypesTemp.Add(valueTemp.Substring(0, valueTemp.IndexOf('|')));
                                        }
                                    }
                                    allTypesAll[keyTemp] = secuTypesTemp;
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }
                catch (Exception) { }
            }
            // An unknown name, or a dictionary that was never built, returns null rather than an
            // empty list.
            if (allTypesAll != null && allTypesAll.ContainsKey(typeStr)) return allTypesAll[typeStr];
            return null;
        }
    }
}
