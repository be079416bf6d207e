/*
 * Defines the data shapes for collected items and catalogue entries, plus a static bridge that
 * reports templates to the shell service. TemplateInface reads the shared template dictionary held
 * by CollectIndicator.Intance. When that dictionary is null or empty it first loads it through
 * GetItemDict, then flattens each Template value into a shell record, with GetType supplying the
 * shell's numeric page type. The notify and query methods catch every exception and log it with
 * its stack trace. They then do nothing, return an empty list or return zero, so callers never see
 * a failure from the shell service or the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;

using EmAppBase;

using CalveTor.UI.Base;
using CalveTor.Global;
using System.Windows.Forms;

namespace CalveTor.Global
{
    #region 收藏条目
    /// <summary>
    /// 要收藏的条目
    /// </summary>
    [Serializable]
    public class CollectIndicatorItem
    {
        /// <summary>
        /// Starts both collections empty so a new item can be filled and read without null checks;
        /// the public setters can still replace them, including with null.
        /// </summary>
        public CollectIndicatorItem()
        {
            Dict = new Dictionary<string, object>();
            DictKeyList = new List<string>();
        }

        public string Id { get; set; }
        public string Pid { get; set; }
        public string Name { get; set; }
        public string Mark { get; set; }

        /// <summary>
        /// Values are looked up by the keys in DictKeyList; GetTemplateList turns only values that
        /// are Template objects into shell records, while GetTemplateSize counts every entry here
        /// whatever its type.
        /// </summary>
        public Dictionary<string, object> Dict { get; set; }
        /// <summary>
        /// Gives the order in which Dict entries are listed; a key here that is missing from Dict
        /// is skipped rather than causing a failure.
        /// </summary>
        public List<string> DictKeyList { get; set; }
    }
    #endregion

    #region 收藏部分借口类定义
    /// <summary>
    /// Plain property bag for a catalogue node; nothing here checks that mark holds one of the
    /// listed codes or that nameList matches the keys of indicatorHash.
    /// </summary>
    public class Catalogues
    {
        /// <summary>
        /// 类型：指标目录、指标、指标模板目录、指标模板
        /// </summary>
        public CataloguesType cataType { get; set; }

        /// <summary>
        /// 收藏本地内存模型ID值
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 父收藏本地内存模型ID值
        /// </summary>
        public string pid { get; set; }

        /// <summary>
        /// 收藏目录的名称
        /// </summary>
        public string text { get; set; }

        /// <summary>
        /// 标识：0-分割线，1-收藏目录，2-指标目录，3-指标，4-模板目录，5-模板，6-非用户自定义收藏条目
        /// </summary>
        public int mark { get; set; }

        /// <summary>
        /// key:公式ID,value：本地存储值
        /// </summary>
        public Dictionary<string, object> indicatorHash { get; set; }

        /// <summary>
        /// hash中公式的名称集合
        /// </summary>
        public List<string> nameList { get; set; }
    }
    #endregion

    // 模板接口
    public class TemplateInface
    {
        /// <summary>
        /// 通知外壳模板发生改变（存储成功后）
        /// </summary>
        public static void NotifyTempalateUpdate()
        {
            try
            {
                ClientMyTemplateService.TemplatesUpdate();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：通知外壳模板更新接口：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 通知外壳使用模板一次
        /// </summary>
        /// <param name="templateId">模板ID</param>
        /// <param name="browserType">页面类型</param>
        public static void NotifyTemplateFrequency(string templateId, BrowserType browserType)
        {
            try
            {
                // The BrowserType is first converted to the shell's numeric page type, for example
                // FUND becomes 1002; any failure is logged and swallowed.
                ClientMyTemplateService.AddTemplatesFrequency(templateId, GetType(browserType));
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：通知外壳模板更新使用频率接口：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获取外壳所有模板 
        /// </summary>
        public static List<ClientMyTemplateService.stTemplatesInfo> GetTemplateList()
        {
            List<ClientMyTemplateService.stTemplatesInfo> list = new List<ClientMyTemplateService.stTemplatesInfo>();
            try
            {
                // Loads the shared template dictionary on first use, or when it is empty, using
                // the STOCK browser type; if it is still null afterwards, the loop below throws
                // and the catch returns an empty list.
                if (CollectIndicator.Intance.TemplateDict == null || CollectIndicator.Intance.TemplateDict.Count == 0)
                    CollectIndicator.Intance.GetItemDict(BrowserType.STOCK, CollectIndicator.IndicatorType.Template);
                // Keys are BrowserType values; each key supplies both the page type and the first
                // URL argument, so all templates under one key share the same nType.
                foreach (var item in CollectIndicator.Intance.TemplateDict.Keys)
                {
                    int type = GetType(item);
                    if (!CollectIndicator.Intance.TemplateDict.ContainsKey(item)) continue;
                    List<CollectIndicatorItem> collectIndicatorItem = CollectIndicator.Intance.TemplateDict[item];
                    foreach (var collect in collectIndicatorItem)
                    {
                        // Walks DictKeyList rather than Dict so the output keeps that list's
                        // order; the key also becomes the record's display name.
                        for (int i = 0; i < collect.DictKeyList.Count; i++)
                        {
                            string key = collect.DictKeyList[i];
                            if (!collect.Dict.ContainsKey(key)) continue;
                            if (collect.Dict[key] is Template)
                            {
                                Template template = collect.Dict[key] as Template;
                                ClientMyTemplateService.stTemplatesInfo stTemplates = new ClientMyTemplateService.stTemplatesInfo();
                                stTemplates.ID = template.Id;
                                stTemplates.name = key;
                                stTemplates.nType = type;
                                // templateUrl is a format string filled with the key, which
                                // string.Format writes as its enum name, and with the template Id.
                                stTemplates.URL = string.Format(CollectIndicator.templateUrl, item, template.Id);
                                list.Add(stTemplates);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception discards the records already built, so callers get either the
                // complete list or an empty one.
                list.Clear();
                list.TrimExcess();
                LogUtility.LogTableMessage("数据中心：获取模板接口：" + ex.Message + ex.StackTrace);
            }
            return list;
        }
        /// <summary>
        /// 获取模板的个数,失败返回0
        /// </summary>
        public static int GetTemplateSize()
        {
            try
            {
                int size = 0;
                if (CollectIndicator.Intance.TemplateDict == null || CollectIndicator.Intance.TemplateDict.Count == 0)
                    CollectIndicator.Intance.GetItemDict(BrowserType.STOCK, CollectIndicator.IndicatorType.Template);
                if (CollectIndicator.Intance.TemplateDict != null)
                {
                    // Counts every Dict entry under every key, not only Template values and not
                    // filtered by DictKeyList, so the result can differ from
                    // GetTemplateList().Count.
                    foreach (List<CollectIndicatorItem> list in CollectIndicator.Intance.TemplateDict.Values)
                    {
                        foreach (CollectIndicatorItem item in list)
                        {
                            size += item.Dict.Count;
                        }
                    }
                }
                return size;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：获取模板个数接口：" + ex.Message + ex.StackTrace);
                // Zero is also the result for an empty dictionary, so it does not by itself signal
                // a failure.
                return 0;
            }
        }
        /// <summary>
        /// 根据数据中心资源分类的枚举值（BrowserType）获取外壳的页面类型（nType）
        /// </summary>
        /// <param name="browserType"></param>
        /// <returns></returns>
        public static int GetType(BrowserType browserType)
        {
            // Starts at 1000, the STOCK code, so any BrowserType without a case, including None,
            // is reported as a stock page.
            int nType = 1000;
            switch (browserType)
            {
                case BrowserType.STOCK:
                    nType = 1000;
                    break;
                case BrowserType.New3Board:
                    nType = 1001;
                    break;
                // FUND and REITS share 1002, and GetBrowserType maps 1002 back to FUND only, so
                // REITS does not survive a round trip: GetType(REITS) is 1002 and
                // GetBrowserType(1002) is FUND.
                case BrowserType.FUND:
                case BrowserType.REITS:
                    nType = 1002;
                    break;
                case BrowserType.BOND:
                    nType = 1003;
                    break;
                case BrowserType.INDEX:
                    nType = 1004;
                    break;
                case BrowserType.FUTURE:
                    nType = 1005;
                    break;
                case BrowserType.BLOCKSEQUENCE:
                    nType = 1006;
                    break;
                case BrowserType.Option:
                    nType = 1007;
                    break;
                case BrowserType.BankFinancial:
                    nType = 1008;
                    break;
                case BrowserType.BrokerageFinancial:
                    nType = 1009;
                    break;
                case BrowserType.InsuranceFinancial:
                    nType = 1010;
                    break;
                case BrowserType.SunshinePrivate:
                    nType = 1011;
                    break;
                case BrowserType.TrustFinancial:
                    nType = 1012;
                    break;
                case BrowserType.Combination:
                    nType = 1013;
                    break;
                case BrowserType.Block:
                    nType = 1014;
                    break;
                default:
                    break;
            }
            return nType;
        }
        /// <summary>
        /// 根据外壳的页面类型（nType）转换成数据中心资源分类的枚举值（BrowserType）
        /// </summary>
        /// <param name="nType"></param>
        /// <returns></returns>
        public static BrowserType GetBrowserType(int nType)
        {
            // Any code outside 1000 to 1014 leaves the result as None, which callers can test to
            // spot an unknown page type.
            BrowserType browserType = BrowserType.None;
            switch (nType)
            {
                case 1000:
                    browserType = BrowserType.STOCK;
                    break;
                case 1001:
                    browserType = BrowserType.New3Board;
                    break;
                case 1002:
                    browserType = BrowserType.FUND;
                    break;
                case 1003:
                    browserType = BrowserType.BOND;
                    break;
                case 1004:
                    browserType = BrowserType.INDEX;
                    break;
                case 1005:
                    browserType = BrowserType.FUTURE;
                    break;
                case 1006:
                    browserType = BrowserType.BLOCKSEQUENCE;
                    break;
                case 1007:
                    browserType = BrowserType.Option;
                    break;
                case 1008:
                    browserType = BrowserType.BankFinancial;
                    break;
                case 1009:
                    browserType = BrowserType.BrokerageFinancial;
                    break;
                case 1010:
                    browserType = BrowserType.InsuranceFinancial;
                    break;
                case 1011:
                    browserType = BrowserType.SunshinePrivate;
                    break;
                case 1012:
                    browserType = BrowserType.TrustFinancial;
                    break;
                case 1013:
                    browserType = BrowserType.Combination;
                    break;
                case 1014:
                    browserType = BrowserType.Block;
                    break;
                default:
                    break;
            }
            return browserType;
        }
    }
}
