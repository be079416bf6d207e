/*
 * Builds drop-down item lists and code lookups for institutions and industry categories.
 * Institution data comes from a JSON-serialized DataSet file, SPE_RESA, in the NecessaryData
 * folder under the app's SdataDir. QueryMechanisms turns that file into a code-to-name dictionary,
 * and GetIndBrokerComs, GetMechanisms and GetCompanyNameByCode are built on it; the file is read
 * again on every call. GetSPE_RESA reads the same file itself and uses the institution name as
 * both text and value. Industry categories come from the host's CommonDataService through
 * GetFundIndustryCategory, which passes its isNew flag through to the service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CalveTor.Entity;
using EmCore;
using System.IO;

namespace CalveTor.CommData
{
    /// <summary>
    /// 常用参数方法类
    /// </summary>
    public class ParameterMethod
    {
        #region 获取投研资讯机构代码

        /// <summary>
        /// 获取投研资讯机构列表
        /// </summary>
        /// <returns></returns>
        public static List<DropDownItem> GetIndBrokerComs()
        {
            // QueryMechanisms returns an empty dictionary when the file is missing or cannot be
            // parsed, so this method then returns an empty list.
            var dic = QueryMechanisms();
            List<DropDownItem> brokerComs = new List<DropDownItem>();
            DropDownItem item;
            foreach (var kvp in dic)
            {
                item = new DropDownItem();
                item.Name = kvp.Value;
                item.Value = kvp.Key;
                brokerComs.Add(item);
            }
            // The dictionary is a fresh instance on each call, so clearing it here affects no
            // other caller.
            dic.Clear();
            // Items are ordered by display name using string.CompareTo, which compares by the
            // current culture.
            brokerComs.Sort(delegate(DropDownItem x1, DropDownItem x2)
            { return x1.Name.CompareTo(x2.Name); });
            return brokerComs;
        }
        /// <summary>
        /// Returns one item per row of the file's first table, with no removal of duplicates. A
        /// missing file gives an empty list. Parse errors are not caught here, so they reach the
        /// caller.
        /// </summary>
        public static List<DropDownItem> GetSPE_RESA()
        {
            var result = new List<DropDownItem>();

            EmAppBase.IApp App = EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>();
            var SPE_RESA_file = App.SdataDir + @"NecessaryData\SPE_RESA";

            if (System.IO.File.Exists(SPE_RESA_file))
            {
                var jsonstr = System.IO.File.ReadAllText(SPE_RESA_file);
                var defineds = JSONHelper.DeserializeObject<System.Data.DataSet>(jsonstr);
                if (defineds.Tables.Count > 0)
                {
                    foreach (System.Data.DataRow item in defineds.Tables[0].Rows)
                    {
                        DropDownItem indBroker = new DropDownItem();
                        // Name and Value both take PUBLISHINST; the PUBLISHINSTCODE column is not
                        // used by this method.
                        indBroker.Name = item["PUBLISHINST"].ToString();
                        indBroker.Value = item["PUBLISHINST"].ToString();
                        result.Add(indBroker);
                    }
                }
                // Dispose is reached only when deserialization succeeded and Tables could be read.
                defineds.Dispose();

            }
            return result;
        }
        #endregion



        #region 获取管理人（交易券商）

        /// <summary>
        /// 获取管理人（交易券商）
        /// </summary>
        /// <returns></returns>
        public static List<DropDownItem> GetMechanisms()
        {
            // Follows the same steps as GetIndBrokerComs and returns an equal list.
            var dic = QueryMechanisms();
            List<DropDownItem> mechanisms = new List<DropDownItem>();
            DropDownItem item;
            foreach (var kvp in dic)
            {
                item = new DropDownItem();
                item.Name = kvp.Value;
                item.Value = kvp.Key;
                mechanisms.Add(item);
            }
            dic.Clear();
            mechanisms.Sort(delegate(DropDownItem x1, DropDownItem x2)
            { return x1.Name.CompareTo(x2.Name); });
            return mechanisms;
        }
        /// <summary>
        /// 通过机构代码获取机构名称
        /// </summary>
        /// <param name="compCode">机构代码</param>
        /// <returns></returns>
        public static string GetCompanyNameByCode(string compCode)
        {
            // Every lookup reads and parses the whole file again through QueryMechanisms.
            System.Collections.Generic.Dictionary<string, string> dic = QueryMechanisms();
            string value = string.Empty;
            // When the code is absent, TryGetValue sets value to null, so callers get null rather
            // than an empty string. A null compCode makes TryGetValue throw ArgumentNullException.
            dic.TryGetValue(compCode, out value);
            return value;
        }

        /// <summary>
        /// 查询管理人（交易券商）列表
        /// </summary>
        /// <returns></returns>
        public static System.Collections.Generic.Dictionary<string, string> QueryMechanisms()
        {
            // Keys are PUBLISHINSTCODE values and values are PUBLISHINST names.
            System.Collections.Generic.Dictionary<string, string> list = new System.Collections.Generic.Dictionary<string, string>();
            try
            {

                EmAppBase.IApp App = EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>();
                var SPE_RESA_file = App.SdataDir + @"NecessaryData\SPE_RESA";

                if (System.IO.File.Exists(SPE_RESA_file))
                {
                    // The content is read only through the inner reader opened by path; this outer
                    // stream and sr only hold the file open for reading meanwhile.
                    using (System.IO.FileStream stream = new System.IO.FileStream(SPE_RESA_file, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                        {
                            #region 使用SPE_RESA获取券商和信用机构信息
                            DataTable listTable = new DataTable();
                            StreamReader reader = null;
                            try
                            {
                                if (System.IO.File.Exists(SPE_RESA_file))
                                {
                                    using (reader = new StreamReader(SPE_RESA_file))
                                    {
                                        string jsonstr = reader.ReadToEnd();

                                        var dataSet = JSONHelper.DeserializeObject<System.Data.DataSet>(jsonstr);
                                        // Tables[0] throws when the DataSet has no tables. The
                                        // inner empty catch absorbs that and any parse error, and
                                        // the method returns whatever was added before the
                                        // failure.
                                        listTable = dataSet.Tables[0];

                                        if (listTable.Rows.Count > 0)
                                        {
                                            for (int i = 0; i < listTable.Rows.Count; i++)
                                            {
                                                string companyName = listTable.Rows[i]["PUBLISHINST"].ToString();
                                                string companyCode = listTable.Rows[i]["PUBLISHINSTCODE"].ToString();
                                                // The first row for a code wins. For example, rows
                                                // (A1, "X") and then (A1, "Y") leave A1 mapped to
                                                // "X".
                                                if (!list.ContainsKey(companyCode))
                                                {
                                                    list.Add(companyCode, companyName);

                                                }
                                            }
                                        }
                                        jsonstr = null;

                                    }
                                }
                            }
                            catch { }
                            finally
                            {
                                if (reader != null)
                                {
                                    reader.Close();
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Failures outside the inner try, such as resolving IApp or opening the stream,
                // are logged. The method still returns the list, which may be partly filled.
                EmAppBase.AppBaseLog.WriteAppBaseLog("查询机构列表发生错误r\n" + ex.Message + "\r\n" + ex.StackTrace);
            }

            return list;
        }

        #endregion


        #region 获取行业分类
        /// <summary>
        /// 获取行业分类
        /// </summary>
        /// <returns></returns>
        public static List<DropDownItem> GetIndustryCategory()
        {
            // Equivalent to GetFundIndustryCategory(false).
            return GetFundIndustryCategory(false);
        }
        /// <summary>
        /// 获取行业分类（新）
        /// </summary>
        /// <returns></returns>
        public static List<DropDownItem> GetIndustryCategoryNew()
        {
            // Equivalent to GetFundIndustryCategory(true).
            return GetFundIndustryCategory(true);
        }
        /// <summary>
        /// 获取行业名称
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="categoryCode"></param>
        /// <returns></returns>
        public static string GetIndustryCategoryNameFromCode(bool isNew, string categoryCode)
        {
            string result = string.Empty;
            List<DropDownItem> list = GetFundIndustryCategory(isNew);
            // Matching uses string.Equals, so it is exact and case-sensitive. When nothing
            // matches, the method returns string.Empty. A null Value on any item would throw here.
            DropDownItem item = list.Find(delegate(DropDownItem x) { return x.Value.Equals(categoryCode); });
            if(item!=null)
                result = item.Name;
            return result;
        }
        private static List<DropDownItem> GetFundIndustryCategory(bool isNew)
        {
            List<DropDownItem> collection = new List<DropDownItem>();
            // The service's keys become the display names and its values become the codes.
            Dictionary<string, string> dict = EmHost.ClientCallBack.GetInstance().CommonDataService.QueryIndustryCategory(isNew);

            Dictionary<string, string> dictTemp = dict;
            List<string> listCode = new List<string>();

            string code;
            DropDownItem item;
            foreach (string key in dictTemp.Keys)
            {
                code = dictTemp[key];

                // Only the first key seen for a given code is kept. Dictionary enumeration order
                // decides which name that is.
                if (!listCode.Contains(code))
                {
                    listCode.Add(code);
                    item = new DropDownItem();
                    // For example, key "Banks" with code "B01" gives the Name "Banks(B01)".
                    item.Name = key + "(" + dictTemp[key] + ")";
                    item.Value = code;
                    collection.Add(item);
                }
            }
            // dictTemp and dict are the same instance, so the clear happens only after enumeration
            // has finished.
            dict.Clear();
            // The list is sorted by code string, not by name, so "B10" sorts before "B2".
            collection.Sort(delegate(DropDownItem x1, DropDownItem x2)
            { return x1.Value.CompareTo(x2.Value); });
            return collection;
        }

        #endregion

    }
}
