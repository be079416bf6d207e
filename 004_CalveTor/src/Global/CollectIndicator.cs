/*
 * Keeps four trees of catalog nodes for each BrowserType: collected indicators, customer
 * indicators, user templates and system templates. Each tree is loaded lazily through GetItemDict.
 * A tree is a List<CollectIndicatorItem> whose nodes link by Id and Pid, with Pid "0" marking
 * roots; each node's Dict maps display names to entries and DictKeyList holds their display order.
 * Most operations fetch a tree, find a node or its GetCatelog subtree, change it, then call Save,
 * which writes main and backup files, may upload and raises CollectIndicatorChanged. Import and
 * export methods move entries and whole folders through dialog-chosen files, giving imported items
 * fresh Guid ids and unique names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Threading;

using System.Windows.Forms;

using Newtonsoft.Json;

using EmAppBase;
using EmCore;

using CalveTor.Data;
using CalveTor.Data.Define;
using CalveTor.DataInterface;
using CalveTor.UI.Base;
using CalveTor.UI.Module;
using CalveTor.Unit;

namespace CalveTor.Global
{
    /// <summary>
    /// 收藏管理类
    /// </summary>
    public partial class CollectIndicator
    {
        /// <summary>
        /// The single shared instance. Dispose sets it back to null, so the next read of Intance
        /// builds a new, empty one whose trees load again from disk on first use.
        /// </summary>
        private static CollectIndicator intance = null;
        /// <summary>
        /// Private, so instances come only from Intance.
        /// </summary>
        private CollectIndicator() { }
        /// <summary>
        /// Lock object that guards creation of the instance in Intance.
        /// </summary>
        private static readonly object objIni = new object();
        /// <summary>
        /// Once the instance exists, reads skip the lock. Only a read that sees null takes the
        /// lock, and the second null check inside it stops a thread that waited on the lock from
        /// replacing the instance the first thread already created.
        /// </summary>
        public static CollectIndicator Intance
        {
            get
            {
                if (intance == null)
                {
                    lock (objIni)
                    {
                        if (intance == null)
                            intance = new CollectIndicator();
                    }
                }
                return intance;
            }
        }

        /// <summary>
        /// Root display names. CustomerIndicatorRootName labels the customer indicator root made in
        /// GetCustomerDict. TemplateName labels the user template root and PlanTemplateName the
        /// plan template root, both made in GetTemplateDict.
        /// </summary>
        public const string CustomerIndicatorRootName = "我的指标";
        public const string TemplateName = "我的模板";
        public const string SytemTemlateName = "系统模板";
        public const string PlanTemplateName = "策略模板";

        /// <summary>
        /// Collected indicators per browser type. GetCollectedIndicator loads it, ReLoadCollect
        /// replaces it and the default branch of Save writes it; the lists inside are the live
        /// trees that the public methods change in place.
        /// </summary>
        private Dictionary<BrowserType, List<CollectIndicatorItem>> collectIndicatorDict;
        /// <summary>
        /// Customer indicators per browser type. GetCustomerDict loads it, ReLoadCustomer replaces
        /// it and Save writes it for IndicatorType.CustomerIndicator.
        /// </summary>
        private Dictionary<BrowserType, List<CollectIndicatorItem>> customerIndicatorDict;
        /// <summary>
        /// User templates per browser type. GetTemplateDict loads it, ReLoadTemplate replaces it,
        /// TemplateDict exposes it and Save writes it for IndicatorType.Template.
        /// </summary>
        private Dictionary<BrowserType, List<CollectIndicatorItem>> templateDict;
        /// <summary>
        /// GetSystemTemplateDict checks this before reading system templates through
        /// SerializeFormatHelper; ClearDict empties it and Dispose sets it to null.
        /// </summary>
        private Dictionary<BrowserType, List<CollectIndicatorItem>> systemTemlateDict;

        /// <summary>
        /// Category code prefixes. GetNodeId and CollectSystemIndicator test an indicator's
        /// CategoryCode with StartsWith against these to pick its root node, so a code only has to
        /// begin with the prefix. The FUND roots built in GetCollectedIndicator get their ids from
        /// these same prefixes.
        /// </summary>
        public const string HScode = "101001";
        public const string GGMGcode = "101002";
        public const string QuoteCode = "106006";
        public const string LunGuCode = "101005";
        public const string HScode1 = "101004";
        public const string ZHAIQUANcode = "103001";
        public const string KEZHUANQUANcode = "103002";
        public const string JIJINcode = "102001";
        public const string QUANSHANGcode = "102002";
        public const string YANGGUANGcode = "102003";
        public const string BAOXIANcode = "102004";
        public const string BANKcode = "102005";
        public const string XINTUOcode = "102006";
        public const string PensionCode = "102012";
        public const string JiJin_XiangGangCode = "102008";
        public const string JiJin_REITCode = "102009";

        /// <summary>
        /// Format string for a template's Url. {0} receives the BrowserType, which string.Format
        /// writes as the enum member name, and {1} receives the template Id; AnalysisUrl reads the
        /// templateId parameter back out of such a string.
        /// </summary>
        public static string templateUrl = "EM://stockdatacenter?type=browser&modType={0}&templateId={1}";
        /// <summary>
        /// Variant with a single placeholder whose {0} takes only a template Id.
        /// </summary>
        public static string templateFinancalUrl = "EM://stockdatacenter?type=FinacialCompare&templateId={0}";
        public static string collectSplit = ":";

        /// <summary>
        /// Returns the live dictionary without loading it, so it is null until GetTemplateDict or
        /// ReLoadTemplate has assigned templateDict. Changes made through it are what Save later
        /// writes.
        /// </summary>
        public Dictionary<BrowserType, List<CollectIndicatorItem>> TemplateDict
        {
            get { return templateDict; }
        }

        /// <summary>
        /// 根据打开界面类型取得对应的分类过滤方式 扩展修改 数据浏览器必须保持一直
        /// </summary>
        /// <param name="browserType"></param>
        /// <returns></returns>
        public int GetNodeId(BrowserType browserType, string categoryCode)
        {
            // Stays -1 when nothing matches: either the browser type has no case here, or the
            // category code begins with none of the prefixes tested for its type.
            int id = -1;

            switch (browserType)
            {
                case BrowserType.STOCK:
                    // categoryCode is dereferenced for STOCK, BOND, FUND and FinancialCompare, so
                    // those types need a non-null code; the other types ignore it and callers pass
                    // "". Example: "101002004002" begins with GGMGcode, so the result is
                    // GuPiao_GangGuMeiGu_Id. A code with none of the four prefixes leaves -1.
                    if (categoryCode.StartsWith(HScode))
                        id = CollectIndicatorConst.GuPiao_HuShen_Id;
                    else if (categoryCode.StartsWith(GGMGcode))
                        id = CollectIndicatorConst.GuPiao_GangGuMeiGu_Id;
                    else if (categoryCode.StartsWith(QuoteCode))
                        id = CollectIndicatorConst.GuPiao_Quote_Id;
                    else if (categoryCode.StartsWith(LunGuCode))
                        id = CollectIndicatorConst.GuPiao_LunGu_Id;
                    break;
                case BrowserType.New3Board:
                    id = CollectIndicatorConst.XinSanBan_Id;
                    break;
                case BrowserType.FUTURE:
                    id = CollectIndicatorConst.QiHuo_Id;
                    break;
                case BrowserType.INDEX:
                    id = CollectIndicatorConst.ZhiShu_Id;
                    break;
                case BrowserType.Option:
                    id = CollectIndicatorConst.QiQuan_Id;
                    break;
                case BrowserType.BOND:
                    // Any code that does not start with ZHAIQUANcode, including "", yields
                    // ZhaiQuan_KeZhuanZhai_Id, so BOND never returns -1.
                    id = categoryCode.StartsWith(ZHAIQUANcode)
                        ? CollectIndicatorConst.ZhaiQuan_All_Id
                        : CollectIndicatorConst.ZhaiQuan_KeZhuanZhai_Id;
                    break;
                case BrowserType.REITS:
                    id = CollectIndicatorConst.Reits_Id;
                    break;
                case BrowserType.FUND:
                    // The FUND prefixes are distinct six-character codes, so at most one branch
                    // can match and the order of the tests does not change the result. A code
                    // matching none of them leaves -1.
                    if (categoryCode.StartsWith(JIJINcode))
                    {
                        id = CollectIndicatorConst.JiJin_Id;
                    }
                    else if (categoryCode.StartsWith(QUANSHANGcode))
                    {
                        id = CollectIndicatorConst.JiJin_QuanShang_Id;
                    }
                    else if (categoryCode.StartsWith(YANGGUANGcode))
                    {
                        id = CollectIndicatorConst.JiJin_YangGuang_Id;
                    }
                    else if (categoryCode.StartsWith(BAOXIANcode))
                    {
                        id = CollectIndicatorConst.JiJin_BaoXian_Id;
                    }
                    else if (categoryCode.StartsWith(BANKcode))
                    {
                        id = CollectIndicatorConst.JiJin_YinHang_Id;
                    }
                    else if (categoryCode.StartsWith(XINTUOcode))
                    {
                        id = CollectIndicatorConst.JiJin_XinTuo_Id;
                    }
                    else if (categoryCode.StartsWith(PensionCode))
                    {
                        id = CollectIndicatorConst.JiJin_Pensions_Id;
                    }
                    else if (categoryCode.StartsWith(JiJin_XiangGangCode))
                    {
                        id = CollectIndicatorConst.JiJin_XiangGang_Id;
                    }
                    else if (categoryCode.StartsWith(JiJin_REITCode))
                    {
                        id = CollectIndicatorConst.JiJin_REIT_Id;
                    }

                    break;
                case BrowserType.BrokerageFinancial:
                    id = CollectIndicatorConst.QuanShang_Id;
                    break;
                case BrowserType.SunshinePrivate:
                    id = CollectIndicatorConst.YangGuang_Id;
                    break;
                case BrowserType.InsuranceFinancial:
                    id = CollectIndicatorConst.BaoQian_Id;
                    break;
                case BrowserType.BankFinancial:
                    id = CollectIndicatorConst.YinHang_Id;
                    break;
                case BrowserType.TrustFinancial:
                    id = CollectIndicatorConst.XinTuo_Id;
                    break;
                case BrowserType.Combination:
                    id = CollectIndicatorConst.Combina_Id;
                    break;
                case BrowserType.Block:
                    id = CollectIndicatorConst.BlockBrowser_Id;
                    break;
                case BrowserType.Broker:
                    id = CollectIndicatorConst.Broker_Id;
                    break;
                case BrowserType.FinancialCompare:
                    // Uses the same two prefixes as the first two STOCK branches but maps them to
                    // the Financial ids; any other code leaves -1.
                    if (categoryCode.StartsWith(HScode))
                        id = CollectIndicatorConst.Financial_Id;
                    else if (categoryCode.StartsWith(GGMGcode))
                        id = CollectIndicatorConst.Financial_Id1;
                    break;
                case BrowserType.BrokerFinancialCompare:
                    id = CollectIndicatorConst.Broker_Financial_id;
                    break;
                case BrowserType.Issuer:
                    id = CollectIndicatorConst.Issuer_Id;
                    break;
                case BrowserType.FundManager:
                    id = CollectIndicatorConst.FundManager_Id;
                    break;
                case BrowserType.LocalDebt:
                    id = CollectIndicatorConst.LocalDebt_Id;
                    break;
                case BrowserType.Pensions:
                    id = CollectIndicatorConst.Pensions_Id;
                    break;
                default: break;
            }
            return id;
        }

        /// <summary>
        /// 获取收藏指标节点 KEY值
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="type">收藏类型  "沪深股票指标收藏"</param>
        /// <returns></returns>
        public string GetNodeName(BrowserType browserType, int type = 0)
        {
            // The result is a node display name and also the key that GetNodeIdByName maps back to
            // an id, so every string here must equal its counterpart there character for
            // character. Unlisted browser types and out-of-range type values return "".
            string name = "";

            switch (browserType)
            {
                case BrowserType.STOCK:
                    // type is a child-node index, 0 to 3 here. It matches the four
                    // CreateCollectIndicatorItem calls for STOCK in GetCollectedIndicator and
                    // OperatorCollect, so each index yields one of the four STOCK root names.
                    if (type == 0)
                        name = "沪深股票指标收藏";
                    else if (type == 1)
                        name = "港股美股指标收藏";
                    else if (type == 2)
                        name = "实时行情指标收藏";
                    else if (type == 3)
                        name = "伦股指标收藏";
                    break;
                case BrowserType.New3Board:
                    name = "三板股指标收藏";
                    break;
                case BrowserType.BOND:
                    // 0 selects the first bond node name; every other value, not only 1, selects
                    // the second.
                    name = type == 0 ? "债券指标收藏" : "可转债指标收藏";
                    break;
                case BrowserType.FUTURE:
                    name = "期货指标收藏";
                    break;
                case BrowserType.INDEX:
                    name = "指数指标收藏";
                    break;
                case BrowserType.Option:
                    name = "期权指标收藏";
                    break;
                case BrowserType.REITS:
                    name = "REITs指标收藏";
                    break;
                case BrowserType.FUND:
                    // Indexes 0 to 8 follow the same order as the FUND prefixes passed to
                    // CreateCollectIndicatorItem in GetCollectedIndicator, so an index and its
                    // prefix describe the same root.
                    if (type == 0)
                        name = "基金指标收藏";
                    else if (type == 1)
                        name = "券商集合理财指标收藏";
                    else if (type == 2)
                        name = "阳光私募指标收藏";
                    else if (type == 3)
                        name = "保险理财指标收藏";
                    else if (type == 4)
                        name = "银行理财指标收藏";
                    else if (type == 5)
                        name = "信托产品指标收藏";
                    else if (type == 6)
                        name = "年金养老金指标收藏";
                    else if (type == 7)
                        name = "香港基金指标收藏";
                    else if (type == 8)
                        name = "REITs指标收藏";
                    break;
                case BrowserType.BrokerageFinancial:
                    name = "券商集合理财指标收藏";
                    break;
                case BrowserType.SunshinePrivate:
                    name = "阳光私募指标收藏";
                    break;
                case BrowserType.InsuranceFinancial:
                    name = "保险理财指标收藏";
                    break;
                case BrowserType.BankFinancial:
                    name = "银行理财指标收藏";
                    break;
                case BrowserType.TrustFinancial:
                    name = "信托产品指标收藏";
                    break;
                case BrowserType.Combination:
                    name = "组合指标收藏";
                    break;
                case BrowserType.Block:
                    name = "板块指标收藏";
                    break;
                case BrowserType.Broker:
                // Both broker types share one node name; GetNodeIdByName still gives them
                // different ids because it switches on the browser type first.
                case BrowserType.BrokerFinancialCompare:
                    name = "券商指标收藏";
                    break;
                case BrowserType.Issuer:
                    name = "发行人指标收藏";
                    break;
                case BrowserType.FinancialCompare:
                    if (type == 0)
                        name = "沪深股票指标收藏";
                    else if (type == 1)
                        name = "港股美股指标收藏";
                    break;
                case BrowserType.FundManager:
                    name = "基金经理收藏指标";
                    break;
                case BrowserType.LocalDebt:
                    name = "地方债务指标收藏";
                    break;
                case BrowserType.Pensions:
                    name = "年金养老金指标收藏";
                    break;
            }
            return name;
        }

        /// <summary>
        /// 根据节点名称获取收藏指标节点 KEY值
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="type">收藏类型  "沪深股票指标收藏"</param>
        /// <returns></returns>
        public string GetNodeIdByName(BrowserType browserType, string name)
        {
            // Reverse of GetNodeName. The browser type picks the case and, for types with several
            // roots, the exact name picks the id. Example: STOCK with the second STOCK name from
            // GetNodeName returns GuPiao_GangGuMeiGu_Id as text; an unknown name returns "".
            int id = -1;

            switch (browserType)
            {
                case BrowserType.STOCK:
                    // Names not listed here leave id at -1, which becomes "" on return.
                    switch (name)
                    {
                        case "沪深股票指标收藏":
                            id = CollectIndicatorConst.GuPiao_HuShen_Id;
                            break;
                        case "港股美股指标收藏":
                            id = CollectIndicatorConst.GuPiao_GangGuMeiGu_Id;
                            break;
                        case "实时行情指标收藏":
                            id = CollectIndicatorConst.GuPiao_Quote_Id;
                            break;
                        case "伦股指标收藏":
                            id = CollectIndicatorConst.GuPiao_LunGu_Id;
                            break;
                    }
                    break;
                case BrowserType.New3Board:
                    id = CollectIndicatorConst.XinSanBan_Id;
                    break;
                case BrowserType.FUTURE:
                    id = CollectIndicatorConst.QiHuo_Id;
                    break;
                case BrowserType.INDEX:
                    id = CollectIndicatorConst.ZhiShu_Id;
                    break;
                case BrowserType.Option:
                    id = CollectIndicatorConst.QiQuan_Id;
                    break;
                case BrowserType.BOND:
                    // Only the exact first bond name maps to ZhaiQuan_All_Id; any other string, ""
                    // included, maps to the second bond id.
                    id = name == "债券指标收藏"
                        ? CollectIndicatorConst.ZhaiQuan_All_Id
                        : CollectIndicatorConst.ZhaiQuan_KeZhuanZhai_Id;
                    break;
                case BrowserType.REITS:
                    id = CollectIndicatorConst.Reits_Id;
                    break;
                case BrowserType.FUND:
                    // FUND names are compared by exact string equality. GetCollectedIndicator
                    // builds FUND ids through GetNodeId, so this chain is used when
                    // CreateCollectIndicatorItem gets an empty category code for FUND, as in
                    // OperatorCollect.
                    if (name == "基金指标收藏")
                    {
                        id = CollectIndicatorConst.JiJin_Id;
                    }
                    else if (name == "券商集合理财指标收藏")
                    {
                        id = CollectIndicatorConst.JiJin_QuanShang_Id;
                    }
                    else if (name == "阳光私募指标收藏")
                    {
                        id = CollectIndicatorConst.JiJin_YangGuang_Id;
                    }
                    else if (name == "保险理财指标收藏")
                    {
                        id = CollectIndicatorConst.JiJin_BaoXian_Id;
                    }
                    else if (name == "银行理财指标收藏")
                    {
                        id = CollectIndicatorConst.JiJin_YinHang_Id;
                    }
                    else if (name == "信托产品指标收藏")
                    {
                        id = CollectIndicatorConst.JiJin_XinTuo_Id;
                    }
                    else if (name == "年金养老金指标收藏")
                    {
                        id = CollectIndicatorConst.JiJin_Pensions_Id;
                    }
                    else if (name == "香港基金指标收藏")
                    {
                        id = CollectIndicatorConst.JiJin_XiangGang_Id;
                    }
                    else if (name == "REITs指标收藏")
                    {
                        id = CollectIndicatorConst.JiJin_REIT_Id;
                    }

                    break;
                case BrowserType.BrokerageFinancial:
                    id = CollectIndicatorConst.QuanShang_Id;
                    break;
                case BrowserType.SunshinePrivate:
                    id = CollectIndicatorConst.YangGuang_Id;
                    break;
                case BrowserType.InsuranceFinancial:
                    id = CollectIndicatorConst.BaoQian_Id;
                    break;
                case BrowserType.BankFinancial:
                    id = CollectIndicatorConst.YinHang_Id;
                    break;
                case BrowserType.TrustFinancial:
                    id = CollectIndicatorConst.XinTuo_Id;
                    break;
                case BrowserType.Combination:
                    id = CollectIndicatorConst.Combina_Id;
                    break;
                case BrowserType.Block:
                    id = CollectIndicatorConst.BlockBrowser_Id;
                    break;
                case BrowserType.Broker:
                    id = CollectIndicatorConst.Broker_Id;
                    break;
                case BrowserType.Pensions:
                    id = CollectIndicatorConst.Pensions_Id;
                    break;
                case BrowserType.FinancialCompare:
                    switch (name)
                    {
                        case "沪深股票指标收藏":
                            id = CollectIndicatorConst.Financial_Id;
                            break;
                        case "港股美股指标收藏":
                            id = CollectIndicatorConst.Financial_Id1;
                            break;
                    }
                    break;
                case BrowserType.BrokerFinancialCompare:
                    id = CollectIndicatorConst.Broker_Financial_id;
                    break;
                case BrowserType.Issuer:
                    id = CollectIndicatorConst.Issuer_Id;
                    break;
                case BrowserType.FundManager:
                    id = CollectIndicatorConst.FundManager_Id;
                    break;
                case BrowserType.LocalDebt:
                    id = CollectIndicatorConst.LocalDebt_Id;
                    break;
            }
            // -1 becomes "" so that a node built from an unknown name gets an empty Id instead of
            // "-1".
            return id == -1 ? "" : id.ToString();
        }

        /// <summary>
        /// 收藏指标标识List
        /// </summary>
        private List<string> _itemList = null;

        /// <summary>
        /// Built on first read and cached; rebuilt only when the cached list is null or empty.
        /// Callers receive the cached list itself, so adding to it or removing from it changes what
        /// later reads return.
        /// </summary>
        public List<string> ItemIdList
        {
            get
            {
                if (_itemList != null && _itemList.Count > 0)
                    return _itemList;
                _itemList = new List<string>();
                _itemList.Add(CollectIndicatorConst.CustomerIndicator_Id.ToString());
                _itemList.Add(CollectIndicatorConst.GuPiao_HuShen_Id.ToString());
                _itemList.Add(CollectIndicatorConst.GuPiao_GangGuMeiGu_Id.ToString());
                _itemList.Add(CollectIndicatorConst.GuPiao_Quote_Id.ToString());
                _itemList.Add(CollectIndicatorConst.GuPiao_LunGu_Id.ToString());
                _itemList.Add(CollectIndicatorConst.Template_Id.ToString());
                _itemList.Add(CollectIndicatorConst.XinSanBan_Id.ToString());
                _itemList.Add(CollectIndicatorConst.QiHuo_Id.ToString());
                _itemList.Add(CollectIndicatorConst.ZhiShu_Id.ToString());
                _itemList.Add(CollectIndicatorConst.QiQuan_Id.ToString());
                _itemList.Add(CollectIndicatorConst.ZhaiQuan_All_Id.ToString());
                _itemList.Add(CollectIndicatorConst.ZhaiQuan_KeZhuanZhai_Id.ToString());
                _itemList.Add(CollectIndicatorConst.JiJin_Id.ToString());
                _itemList.Add(CollectIndicatorConst.JiJin_QuanShang_Id.ToString());
                _itemList.Add(CollectIndicatorConst.JiJin_YangGuang_Id.ToString());
                _itemList.Add(CollectIndicatorConst.JiJin_BaoXian_Id.ToString());
                _itemList.Add(CollectIndicatorConst.JiJin_YinHang_Id.ToString());
                _itemList.Add(CollectIndicatorConst.JiJin_XinTuo_Id.ToString());
                _itemList.Add(CollectIndicatorConst.QuanShang_Id.ToString());
                _itemList.Add(CollectIndicatorConst.YangGuang_Id.ToString());
                _itemList.Add(CollectIndicatorConst.BaoQian_Id.ToString());
                _itemList.Add(CollectIndicatorConst.YinHang_Id.ToString());
                _itemList.Add(CollectIndicatorConst.XinTuo_Id.ToString());
                _itemList.Add(CollectIndicatorConst.Combina_Id.ToString());
                _itemList.Add(CollectIndicatorConst.BlockBrowser_Id.ToString());
                _itemList.Add(CollectIndicatorConst.Broker_Id.ToString());
                _itemList.Add(CollectIndicatorConst.Financial_Id.ToString());
                _itemList.Add(CollectIndicatorConst.Financial_Id1.ToString());
                _itemList.Add(CollectIndicatorConst.Issuer_Id.ToString());
                _itemList.Add(CollectIndicatorConst.LocalDebt_Id.ToString());
                _itemList.Add(CollectIndicatorConst.Reits_Id.ToString());
                _itemList.Add(CollectIndicatorConst.JiJin_XiangGang_Id.ToString());
                _itemList.Add(CollectIndicatorConst.JiJin_REIT_Id.ToString());
                _itemList.Add(CollectIndicatorConst.JiJin_Pensions_Id.ToString());
                return _itemList;
            }
        }

        /// <summary>
        /// 获取指标显示名称
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public string CollectIndicatorName(IndicatorEntity indicator)
        {
            // The suffix is chosen by the first 12 characters of CategoryCode. Example:
            // CategoryCode "101001011002..." gives tgCode "101001011002" and the result
            // CategoryName + "(商业银行)". BatchCollect uses this result as the entry key, so one
            // CategoryName under different listed codes gives different keys.
            string name = indicator.CategoryName;

            // Substring(0, 12) needs at least 12 characters, so shorter codes return CategoryName
            // unchanged here; CategoryCode itself must not be null. Codes of 12 or more characters
            // that are not listed below also get no suffix.
            if (indicator.CategoryCode.Length < 12)
                return name;

            string tgCode = indicator.CategoryCode.Substring(0, 12);

            //101001011001,101002004002,103001009001,101005007002
            //101001011002,101002004003,103001009002,101005007003   

            //101001011003,                  103001009003
            //101001011004,101002004004,103001009004,101005007004
            //101002004005
            //101005007005
            switch (tgCode)
            {
                case "101001011001":
                case "101002004002":
                case "103001009001":
                case "101005007002":
                    name += "(一般企业)";
                    break;
                case "101001011002":
                case "101002004003":
                case "103001009002":
                case "101005007003":
                    name += "(商业银行)";
                    break;
                case "101001011003":
                case "103001009003":
                    name += "(证券公司)";
                    break;
                case "101001011004":
                case "101002004004":
                case "103001009004":
                case "101005007004":
                    name += "(保险公司)";
                    break;
                case "101002004005":
                case "101005007005":
                    name += "(证券及其他金融公司)";
                    break;
                default: break;
            }
            return name;
        }

        /// <summary>
        /// 获取指标的标识list
        /// </summary>
        /// <param name="browserType"></param>
        /// <returns></returns>
        public List<string> GetCollectIndicatorCodeList(BrowserType browserType)
        {
            // Gathers one code per entry across every node of the browser type's collection tree,
            // in list order, keeping duplicates when the same code appears in several nodes.
            List<string> list = new List<string>();
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict = GetItemDict(browserType, CollectIndicator.IndicatorType.CollectIndicator);
            // GetItemDict returns an empty dictionary for types it does not handle, so this check
            // avoids a KeyNotFoundException and returns an empty list.
            if (!itemDict.ContainsKey(browserType))
                return list;
            foreach (var item in itemDict[browserType])
            {
                foreach (var dictObj in item.Dict.Values)
                {
                    // An entry is either an IndicatorEntity, whose IndicatorCode is taken when
                    // non-empty, or a string, whose code is the text before the first comma.
                    // Example: "CODE1,extra" gives "CODE1", and ",CODE1" also gives "CODE1"
                    // because RemoveEmptyEntries drops the leading empty piece. Values of other
                    // types are skipped.
                    if (dictObj is IndicatorEntity)
                    {
                        IndicatorEntity indEn = dictObj as IndicatorEntity;
                        if (!string.IsNullOrEmpty(indEn.IndicatorCode))
                            list.Add(indEn.IndicatorCode);
                    }
                    else
                    {
                        if (dictObj is string)
                        {
                            string str = dictObj as string;
                            string[] strArr = str.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                            if (strArr.Length > 0)
                                list.Add(strArr[0]);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 收藏系统指标
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="indicatorName"></param>
        /// <param name="indicator"></param>
        public void CollectSystemIndicator(BrowserType browserType, string indicatorName, IndicatorEntity indicator)
        {
            // itemDict[browserType] is indexed directly. After GetCollectedIndicator the key
            // exists for every type it handles; an unsupported type gets an empty dictionary, and
            // the lookup throws.
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                = GetItemDict(browserType, CollectIndicator.IndicatorType.CollectIndicator);
            foreach (var item in itemDict[browserType])
            {
                // STOCK, BOND and FUND have several roots. Each root accepts an indicator only
                // when the CategoryCode prefix matches that root's id, so visiting every root
                // files the indicator under the matching one. Example: a FUND code starting with
                // BANKcode is added only to the root whose Id is JiJin_YinHang_Id.
                if (browserType == BrowserType.STOCK || browserType == BrowserType.BOND ||
                    browserType == BrowserType.FUND)
                {
                    switch (browserType)
                    {
                        case BrowserType.STOCK:
                            if (indicator.CategoryCode.StartsWith(HScode) && item.Id == (CollectIndicatorConst.GuPiao_HuShen_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(GGMGcode) && item.Id == (CollectIndicatorConst.GuPiao_GangGuMeiGu_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(QuoteCode) && item.Id == (CollectIndicatorConst.GuPiao_Quote_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(LunGuCode) && item.Id == (CollectIndicatorConst.GuPiao_LunGu_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            break;
                        case BrowserType.BOND:
                            if (indicator.CategoryCode.StartsWith(ZHAIQUANcode) && item.Id == (CollectIndicatorConst.ZhaiQuan_All_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(KEZHUANQUANcode) && item.Id == (CollectIndicatorConst.ZhaiQuan_KeZhuanZhai_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            break;
                        case BrowserType.FUND:
                            if (indicator.CategoryCode.StartsWith(JIJINcode) && item.Id == (CollectIndicatorConst.JiJin_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(QUANSHANGcode) && item.Id == (CollectIndicatorConst.JiJin_QuanShang_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(YANGGUANGcode) && item.Id == (CollectIndicatorConst.JiJin_YangGuang_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(BAOXIANcode) && item.Id == (CollectIndicatorConst.JiJin_BaoXian_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(BANKcode) && item.Id == (CollectIndicatorConst.JiJin_YinHang_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(XINTUOcode) && item.Id == (CollectIndicatorConst.JiJin_XinTuo_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(PensionCode) && item.Id == (CollectIndicatorConst.JiJin_Pensions_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(JiJin_XiangGangCode) && item.Id == (CollectIndicatorConst.JiJin_XiangGang_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            if (indicator.CategoryCode.StartsWith(JiJin_REITCode) && item.Id == (CollectIndicatorConst.JiJin_REIT_Id.ToString() ?? ""))
                            {
                                AddItemToDict(item, indicatorName, indicator);
                            }
                            break;
                    }
                }
                else
                {
                    // For single-root types, the first node in the list receives the Mark and the
                    // entry, then the loop breaks; that node's Id is not compared.
                    item.Mark = GetNodeId(browserType, "").ToString() ?? "";
                    if (indicator != null)
                    {
                        // The entry goes into both Dict and DictKeyList, so it is stored and also
                        // appears in the shown order.
                        item.Dict.Add(indicatorName, indicator);
                        item.DictKeyList.Add(indicatorName);
                    }
                    break;
                }
            }
            // Saves even when no root matched, which still raises CollectIndicatorChanged and may
            // upload.
            Save(OperatorType.Collect, CollectIndicator.IndicatorType.CollectIndicator);
        }

        /// <summary>
        /// 收藏指标是否存在
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="rootId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsIndicatorExist(BrowserType browserType, int rootId, string name, out object obj)
        {
            // Searches the rootId node and all its descendants for a node whose Dict holds name,
            // and returns that entry through obj. obj stays null when nothing is found.
            obj = null;
            CollectIndicatorItem item = IsExist(browserType, CollectIndicator.IndicatorType.CollectIndicator, rootId.ToString(), name);
            if (item == null)
                return false;
            obj = item.Dict[name];
            return true;
        }
        public bool IsIndicatorExist(BrowserType browserType, int rootId, string name)
        {
            // Same search as the overload above, without returning the entry.
            return IsExist(browserType, CollectIndicator.IndicatorType.CollectIndicator, rootId.ToString(), name) != null;
        }

        #region 自定义指标

        /// <summary>
        /// 添加自定义指标
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="customerIndicatorName"></param>
        /// <param name="indicator"></param>
        public void AddCustomerIndicator(BrowserType browserType, string catalogId, string customerIndicatorName, IndicatorEntity indicator)
        {
            // Only the first node whose Id equals catalogId is changed. If no node matches,
            // nothing is added, but Save still runs and raises the change event.
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                = GetItemDict(browserType, CollectIndicator.IndicatorType.CustomerIndicator);
            foreach (var item in itemDict[browserType])
            {
                if (item.Id != catalogId)
                    continue;
                else
                {
                    // A matched root node (Pid "0") gets Id CustomerIndicator_Id, the id under
                    // which the default overload, IsCustomerIndicatorExist and the import methods
                    // search.
                    if (item.Pid == "0")
                        item.Id = CollectIndicatorConst.CustomerIndicator_Id.ToString() ?? "";
                    if (indicator != null)
                    {
                        // Adds through Dict.Add and appends to DictKeyList, so the new entry shows
                        // last in its folder; the import paths assign through the indexer instead.
                        item.Dict.Add(customerIndicatorName, indicator);
                        item.DictKeyList.Add(customerIndicatorName);
                    }
                    break;
                }
            }
            Save(OperatorType.Collect, CollectIndicator.IndicatorType.CustomerIndicator);
        }
        /// <summary>
        /// 向默认的节点添加自定义指标
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="customerIndicatorName"></param>
        /// <param name="indicator"></param>
        public void AddCustomerIndicator(BrowserType browserType, string customerIndicatorName, IndicatorEntity indicator)
        {
            // Targets the default customer root that GetCustomerDict creates for every browser
            // type.
            AddCustomerIndicator(browserType, CollectIndicatorConst.CustomerIndicator_Id.ToString(), customerIndicatorName, indicator);
        }
        /// <summary>
        /// 编辑自定义指标
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="catalogId"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <param name="indicator"></param>
        public void EditCustomerIndicator(BrowserType browserType, string catalogId,
            string oldName, string newName, IndicatorEntity indicatorEntity)
        {
            // Changes only the first node whose Id is catalogId and whose Dict holds oldName;
            // later nodes are not examined.
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                = GetItemDict(browserType, CollectIndicator.IndicatorType.CustomerIndicator);
            foreach (var item in itemDict[browserType])
            {
                if (item.Id != catalogId || !item.Dict.ContainsKey(oldName))
                    continue;
                else
                {
                    // The passed entity, not the one previously stored, gets the new CategoryName
                    // and becomes the stored value.
                    indicatorEntity.CategoryName = newName;

                    // The old key is removed first, and the name in DictKeyList is replaced at the
                    // same index, so the entry keeps its position in the shown order.
                    item.Dict.Remove(oldName);

                    if (item.DictKeyList != null && item.DictKeyList.Count > 0)
                    {
                        for (int i = 0; i < item.DictKeyList.Count; i++)
                        {
                            if (item.DictKeyList[i] != oldName)
                                continue;
                            item.DictKeyList[i] = newName;
                            break;
                        }
                    }

                    // If newName was already a key, its entry is overwritten by the edited entity.
                    if (item.Dict.ContainsKey(newName))
                        item.Dict[newName] = indicatorEntity;
                    else
                        item.Dict.Add(newName, indicatorEntity);

                    break;
                }
            }
            // These steps run whether or not a node matched. The customer tree is saved first,
            // then the entity is persisted through DataCore, then EditIndicatorEvent listeners are
            // notified, so they see the state after saving.
            Save(OperatorType.ReName, CollectIndicator.IndicatorType.CustomerIndicator);
            (CalveTor.Data.DataCore.DataCore.CreateInstance()).SaveIndicatorEntityCustomer(indicatorEntity);
            if (EditIndicatorEvent != null)
                EditIndicatorEvent(indicatorEntity);
        }
        /// <summary>
        /// 向默认节点存储编辑自定义指标
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <param name="indicator"></param>
        public void EditCustomerIndicator(BrowserType browserType,
            string oldName, string newName, IndicatorEntity indicator)
        {
            EditCustomerIndicator(browserType, CollectIndicatorConst.CustomerIndicator_Id.ToString(),
                oldName, newName, indicator);
        }
        /// <summary>
        /// 在默认节点下自定义指标名称是否已存在
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsCustomerIndicatorExist(BrowserType browserType, string name)
        {
            // Matches entry names (Dict keys), not folder names, anywhere under the default
            // customer root.
            var isExist = IsExist(browserType, CollectIndicator.IndicatorType.CustomerIndicator,
                CollectIndicatorConst.CustomerIndicator_Id.ToString(), name);
            return isExist != null;
        }
        /// <summary>
        /// 在自定义根节点下自定义指标名称是否已存在
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="name"></param>
        /// <param name="id">不为空，证明自定义指标名称重名，indicatorId是重复指标的ID</param>
        /// <returns></returns>
        public bool IsCustomerIndicatorExist(BrowserType browserType, string oldName,
            string newName, out string id)
        {
            // Renaming to the same name is never reported as a clash, so an unchanged name passes
            // this check.
            id = string.Empty;
            if (oldName == newName)
                return false;
            var isExist = IsExist(browserType, CollectIndicator.IndicatorType.CustomerIndicator,
                CollectIndicatorConst.CustomerIndicator_Id.ToString(), newName);
            if (isExist == null)
                return false;

            // id receives the Id of the catalog node that already holds newName, not an indicator
            // code.
            id = isExist.Id;
            return true;
        }
        /// <summary>
        /// 自定义指标名称是否已存在
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="itemType"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public CollectIndicatorItem IsCustomerIndicatorExist(BrowserType browserType,
            CollectIndicator.IndicatorType itemType, string name)
        {
            // Unlike the overloads above, this scans every node of the chosen tree rather than one
            // subtree, and it matches DictKeyList rather than Dict. It returns the first node
            // listing the name, or null.
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                  = GetItemDict(browserType, itemType);
            var helper = itemDict[browserType];
            CollectIndicatorItem item = null;
            foreach (var it in helper)
            {
                if (!it.DictKeyList.Contains(name))
                    continue;

                item = it;
                break;
            }
            return item;
        }

        #endregion

        #region 导入导出
        /// <summary>
        /// 导出指标
        /// </summary>
        /// <param name="indicatorName"></param>
        public void ExportIndicator(BrowserType browserType, IndicatorEntity indicator, string exportText)
        {
            // Writes a Hashtable with keys "browserType", "text" and "indicator", where
            // "indicator" is a single entity. BatchImportCustomerIndicator and ExportForQt tell
            // this layout from the batch layout by whether "indicator" holds one IndicatorEntity
            // or a list.
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                if (!string.IsNullOrEmpty(exportText))
                    saveFileDialog.FileName = exportText + ".cid";
                saveFileDialog.Filter = "Chioce筛选方案文件|*.cid";
                // Cancelling the dialog returns without writing anything and without a message.
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    return;
                string filePath = saveFileDialog.FileName;

                Hashtable indHash = new Hashtable();
                indHash.Add("browserType", browserType);
                indHash.Add("text", exportText);
                indHash.Add("indicator", indicator);

                SerializeFormatHelper.WriteFile(filePath, indHash);
                MessageHelper.MessageShow("提示", "导出成功！");
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user sees no message.
                LogUtility.LogTableMessage("数据中心：导出指标：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 批量导出自定义指标
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="idTextDict"></param>
        public void BatchExportCustomerIndicator(BrowserType browserType, Dictionary<string, string> idTextDict)
        {
            try
            {
                // idTextDict maps indicator codes to the display text written to the file. A null
                // or empty dictionary returns before any dialog opens.
                if (idTextDict == null || idTextDict.Count == 0)
                    return;
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                string fileName = "导出.cid";
                // Default file name: the single entry's text when there is one entry, a fixed
                // batch name when there are several.
                if (idTextDict.Count == 1)
                {
                    foreach (string id in idTextDict.Keys)
                    {
                        fileName = idTextDict[id] + ".cid";
                    }
                }
                else if (idTextDict.Count > 1)
                {
                    fileName = "批量导出.cid";
                }
                saveFileDialog.FileName = fileName;

                saveFileDialog.Filter = "Chioce筛选方案文件|*.cid";
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    return;
                string filePath = saveFileDialog.FileName;

                // indList and textList are appended together, so index i in one matches index i in
                // the other. BatchImportCustomerIndicator relies on that pairing when it names
                // each imported entity.
                List<IndicatorEntity> indList = new List<IndicatorEntity>(idTextDict.Count);
                List<string> textList = new List<string>();
                foreach (string id in idTextDict.Keys)
                {
                    // The same lookup runs for every id; after the first call GetCustomerDict
                    // returns the cached dictionary.
                    Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                                              = GetItemDict(browserType, CollectIndicator.IndicatorType.CustomerIndicator);
                    foreach (var item in itemDict[browserType])
                    {
                        foreach (var dictObj in item.Dict.Values)
                        {
                            IndicatorEntity indicator = dictObj as IndicatorEntity;
                            // The break ends only the scan of the current node's values; the
                            // remaining nodes are still searched for the same code.
                            if (indicator.IndicatorCode != id)
                                continue;
                            indList.Add(indicator);
                            textList.Add(idTextDict[id]);
                            break; ;
                        }
                    }
                }

                // Batch layout: "text" and "indicator" hold lists instead of the single values
                // that ExportIndicator writes.
                Hashtable indHash = new Hashtable();
                indHash.Add("browserType", browserType);
                indHash.Add("text", textList);
                indHash.Add("indicator", indList);

                SerializeFormatHelper.WriteFile(filePath, indHash);
                MessageHelper.MessageShow("提示", "导出成功！");
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：导出指标：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 批量导出自定义指标目录
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="idTextDict"></param>
        public void BatchExportCustomerIndicatorNode(BrowserType browserType, Dictionary<string, string> idTextDict)
        {
            // Here idTextDict holds both folder ids and indicator codes, each with its display
            // text. It is written whole under "idtext" so that the importer can name both folders
            // and entries.
            try
            {
                if (idTextDict == null || idTextDict.Count == 0)
                    return;
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = "批量导出.cidn";
                saveFileDialog.Filter = "Chioce筛选方案文件|*.cidn";
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    return;
                string filePath = saveFileDialog.FileName;

                List<IndicatorEntity> indList = new List<IndicatorEntity>(idTextDict.Count);
                List<CollectIndicatorItem> itemList = new List<CollectIndicatorItem>();
                Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                      = GetItemDict(browserType, CollectIndicator.IndicatorType.CustomerIndicator);
                Dictionary<string, List<IndicatorEntity>> indicatorDict = new Dictionary<string, List<IndicatorEntity>>();
                // Selected folders go to "item" and get an empty list in "itemInd", keyed by their
                // current Id.
                foreach (var item in itemDict[browserType])
                {
                    if (!idTextDict.ContainsKey(item.Id))
                        continue;

                    itemList.Add(item);
                    indicatorDict[item.Id] = new List<IndicatorEntity>();
                }

                // Each selected indicator is filed under its own folder's list when that folder
                // was selected, otherwise in the loose list "ind". Example: indicator X in
                // selected folder F lands in indicatorDict[F.Id]; indicator Y in unselected folder
                // G lands in indList.
                foreach (string id in idTextDict.Keys)
                {
                    foreach (var item in itemDict[browserType])
                    {
                        foreach (var dictObj in item.Dict.Values)
                        {
                            IndicatorEntity indicator = dictObj as IndicatorEntity;
                            if (indicator.IndicatorCode != id)
                                continue;
                            if (indicatorDict.ContainsKey(item.Id))
                                indicatorDict[item.Id].Add(indicator);
                            else
                                indList.Add(indicator);
                            break; ;
                        }
                    }
                }

                // File layout read by BatchImportCustomerIndicatorNode and by the "cidn" branch of
                // ExportForQt. The exported folders are the live node objects, Dict contents
                // included.
                Hashtable indHash = new Hashtable();
                indHash.Add("browserType", browserType);
                indHash.Add("item", itemList);
                indHash.Add("idtext", idTextDict);
                indHash.Add("itemInd", indicatorDict);
                indHash.Add("ind", indList);

                SerializeFormatHelper.WriteFile(filePath, indHash);

                MessageHelper.MessageShow("提示", "导出成功！");
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：导出指标：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 批量导入导出自定义指标
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string BatchImportCustomerIndicator(BrowserType browserType, string id)
        {
            // Returns the new IndicatorCode of the first imported indicator, or "" on cancel, type
            // mismatch, empty content or any caught exception.
            try
            {
                // Only one file can be chosen, and the filter offers only the indicator export
                // extension.
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Chioce筛选方案文件|*.cid";
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    Hashtable indHash = SerializeFormatHelper.ReadFile(openFileDialog.FileName) as Hashtable;
                    // Unboxing a missing "browserType" value, or reading a file that is not a
                    // Hashtable, throws; the catch below then returns "".
                    BrowserType inBrowser = (BrowserType)indHash["browserType"];
                    if (inBrowser != browserType)
                    {
                        // A STOCK browser also accepts files from FinancialCompare and
                        // BrokerFinancialCompare. Any other mismatch shows a message naming both
                        // browser types and imports nothing.
                        if ((browserType == BrowserType.STOCK) &&
                          (inBrowser == BrowserType.FinancialCompare || inBrowser == BrowserType.BrokerFinancialCompare))
                        {
                            //新旧财务纵横兼容
                        }
                        else
                        {
                            string strMessage = "您导入的是【{0}】指标，请选择【{1}】指标导入。";
                            strMessage = string.Format(strMessage, GetBrowserTypeString(inBrowser), GetBrowserTypeString(browserType));
                            MessageHelper.MessageShow("提示", strMessage);
                            return "";
                        }
                    }

                    List<IndicatorEntity> indicatorList = new List<IndicatorEntity>();
                    List<string> textList = new List<string>();
                    // Accepts both layouts: a single entity and string from ExportIndicator, or
                    // parallel lists from BatchExportCustomerIndicator. A list replaces whatever
                    // the single-value check added.
                    if (indHash["indicator"] != null)
                    {
                        if (indHash["indicator"] is IndicatorEntity)
                        {
                            IndicatorEntity ind = indHash["indicator"] as IndicatorEntity;
                            if (ind != null)
                                indicatorList.Add(ind);
                        }

                        if (indHash["indicator"] is List<IndicatorEntity>)
                        {
                            indicatorList = indHash["indicator"] as List<IndicatorEntity> ??
                                new List<IndicatorEntity>();
                        }
                    }

                    if (indHash["text"] != null)
                    {
                        if (indHash["text"] is string)
                        {
                            textList.Add(indHash["text"] as string);
                        }

                        if (indHash["text"] is List<string>)
                        {
                            textList = indHash["text"] as List<string> ?? new List<string>();
                        }
                    }

                    // Nothing to import: no dialog message, no folder creation and no save.
                    if (indicatorList.Count == 0)
                        return "";

                    // Calls GetCustomerDict directly, which adds a root for any browser type it
                    // has not seen, so the indexing below finds a list.
                    Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                                                    = GetCustomerDict(browserType);
                    List<CollectIndicatorItem> itemList = itemDict[browserType];
                    CollectIndicatorItem cateItem = null;
                    // Target folder: the node with the given id. Failing that, an existing node
                    // named "导入的指标" directly under the default customer root. Failing that, a new
                    // one with a Guid Id is created under that root.
                    if (!string.IsNullOrEmpty(id))
                        cateItem = itemList.Find(t => t.Id == id);
                    if (cateItem == null)
                        cateItem = itemList.Find(t => t.Name == "导入的指标" && t.Pid == CollectIndicatorConst.CustomerIndicator_Id.ToString());
                    if (cateItem == null)
                    {
                        cateItem = new CollectIndicatorItem();
                        cateItem.Id = Guid.NewGuid().ToString();
                        cateItem.Name = "导入的指标";
                        cateItem.Pid = CollectIndicatorConst.CustomerIndicator_Id.ToString();
                        cateItem.Mark = CollectIndicatorConst.CustomerIndicator_Id.ToString();
                        itemList.Add(cateItem);
                    }

                    string firstId = "";
                    // Pairs textList[i] with indicatorList[i], so the two lists must have equal
                    // length. GetNewName makes each name unique under the default customer root.
                    // The result of Copy gets a new braced Guid as its IndicatorCode, so it never
                    // shares a code with the exported source.
                    for (int i = 0; i < textList.Count; i++)
                    {
                        string newName = GetNewName(browserType, textList[i]);
                        IndicatorEntity indNewEntity = indicatorList[i].Copy();
                        indNewEntity.IndicatorCode = "{" + Guid.NewGuid().ToString() + "}";
                        // The indexer replaces an entry of the same name instead of failing.
                        // DictKeyList is guarded by Contains, so the name is listed once.
                        cateItem.Dict[newName] = indNewEntity;
                        if (!cateItem.DictKeyList.Contains(newName))
                            cateItem.DictKeyList.Add(newName);
                        if (string.IsNullOrEmpty(firstId))
                            firstId = indNewEntity.IndicatorCode;
                    }
                    // One save after all entries are added; it uploads the customer tree when
                    // auto-sync is on.
                    Save(OperatorType.Collect, CollectIndicator.IndicatorType.CustomerIndicator);
                    return textList.Count == 0 ? "" : firstId;
                }
                return "";
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：导入指标：" + ex.Message + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// 批量导入导出自定义指标节点
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string BatchImportCustomerIndicatorNode(BrowserType browserType, string id)
        {
            // Returns the new Id of the first imported folder if any; otherwise the new code of
            // the first loose indicator; otherwise "".
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                // Only the folder export extension is offered, so files from the single-indicator
                // export are not picked here.
                openFileDialog.Filter = "Chioce筛选方案文件|*.cidn";
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    Hashtable indHash = SerializeFormatHelper.ReadFile(openFileDialog.FileName) as Hashtable;

                    // A file that does not deserialize to a Hashtable returns "" without a
                    // message.
                    if (indHash == null)
                        return "";

                    BrowserType inBrowser = (BrowserType)indHash["browserType"];
                    if (inBrowser != browserType)
                    {
                        if ((browserType == BrowserType.STOCK) &&
                          (inBrowser == BrowserType.FinancialCompare || inBrowser == BrowserType.BrokerFinancialCompare))
                        {
                            //新旧财务纵横兼容
                        }
                        else
                        {
                            string strMessage = "您导入的是【{0}】指标，请选择【{1}】指标导入。";
                            strMessage = string.Format(strMessage, GetBrowserTypeString(inBrowser), GetBrowserTypeString(browserType));
                            MessageHelper.MessageShow("提示", strMessage);
                            return "";
                        }
                    }

                    Dictionary<string, string> indIdTextDict = null;
                    if (indHash["idtext"] != null)
                    {
                        indIdTextDict = indHash["idtext"] as Dictionary<string, string>;
                    }
                    // Without "idtext" no folder or entry can be named, so the import stops before
                    // changing anything.
                    if (indIdTextDict == null || indIdTextDict.Count == 0)
                        return "";

                    List<CollectIndicatorItem> itemList = null;
                    if (indHash["item"] != null)
                    {
                        itemList = indHash["item"] as List<CollectIndicatorItem>;
                    }

                    Dictionary<string, List<IndicatorEntity>> itemIndDict = null;
                    if (indHash["itemInd"] != null)
                    {
                        itemIndDict = indHash["itemInd"] as Dictionary<string, List<IndicatorEntity>>;
                    }

                    List<IndicatorEntity> indList = null;
                    if (indHash["ind"] != null)
                    {
                        indList = indHash["ind"] as List<IndicatorEntity>;
                    }

                    Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                                                    = GetCustomerDict(browserType);
                    // The folder search below uses the same rules as the single-file import.
                    List<CollectIndicatorItem> itemListLocal = itemDict[browserType];
                    CollectIndicatorItem cateItem = null;
                    if (!string.IsNullOrEmpty(id))
                        cateItem = itemListLocal.Find(t => t.Id == id);
                    if (cateItem == null)
                        cateItem = itemListLocal.Find(t => t.Name == "导入的指标" && t.Pid == CollectIndicatorConst.CustomerIndicator_Id.ToString());
                    if (cateItem == null)
                    {
                        cateItem = new CollectIndicatorItem();
                        cateItem.Id = Guid.NewGuid().ToString();
                        cateItem.Name = "导入的指标";
                        cateItem.Pid = CollectIndicatorConst.CustomerIndicator_Id.ToString();
                        cateItem.Mark = CollectIndicatorConst.CustomerIndicator_Id.ToString();
                        itemListLocal.Add(cateItem);
                    }

                    //判断指标自定义显示名称是否跟默认名称相同，如果相同用默认名称+(数字)显示,指标节点分级问题
                    string firstId = "";
                    if (itemList != null && itemList.Count > 0)
                    {
                        // The first pass maps every exported folder's old Id to a new Guid. The
                        // second pass can then re-point each child's Pid to its parent's new Id,
                        // whatever the order of the list.
                        Dictionary<string, string> oldNewIDDict = new Dictionary<string, string>();
                        foreach (var item in itemList)
                        {
                            oldNewIDDict[item.Id] = Guid.NewGuid().ToString();
                        }

                        foreach (var item in itemList)
                        {
                            // oldId is kept because item.Id is overwritten below and the old value
                            // is still needed for the "itemInd" lookup.
                            string oldId = item.Id;
                            string textName = indIdTextDict[oldId];
                            int i = 0;
                            bool isSameName = true;
                            string newName = textName;
                            // The folder name is made unique by comparing catalog names (isCatelog
                            // true) under the default customer root: the plain name first, then
                            // "(1)", "(2)" and so on. Example: with "Growth" and "Growth(1)"
                            // taken, the result is "Growth(2)".
                            while (isSameName)
                            {
                                i = i + 1;
                                isSameName = IsExist(browserType, CollectIndicator.IndicatorType.CustomerIndicator,
                                    CollectIndicatorConst.CustomerIndicator_Id.ToString(), newName, true) != null;
                                if (isSameName)
                                {
                                    newName = textName + "(" + i.ToString() + ")";
                                }
                            }

                            string oldId1 = item.Id;
                            item.Id = oldNewIDDict[oldId1];
                            // A parent that was not exported is not in the map, so such a folder
                            // is attached under the target folder chosen above.
                            if (oldNewIDDict.ContainsKey(item.Pid))
                                item.Pid = oldNewIDDict[item.Pid];
                            else
                                item.Pid = cateItem.Id;
                            item.Name = newName;
                            // The deserialized node object itself joins the local tree, with its
                            // new Id, Pid and Name.
                            itemListLocal.Add(item);
                            if (string.IsNullOrEmpty(firstId))
                                firstId = item.Id;

                            // The node arrived with its exporter's entries. They are dropped and
                            // rebuilt from "itemInd" with new names and codes.
                            item.Dict.Clear();
                            item.DictKeyList.Clear();
                            if (itemIndDict != null && itemIndDict.ContainsKey(oldId))
                            {
                                foreach (var indEntity in itemIndDict[oldId])
                                {
                                    // indIdTextDict is keyed by the exporter's codes, so the
                                    // lookup uses the entity's original IndicatorCode before the
                                    // copy gets a new one.
                                    string indName = GetNewName(browserType, indIdTextDict[indEntity.IndicatorCode]);
                                    IndicatorEntity indNewEntity = indEntity.Copy();
                                    indNewEntity.IndicatorCode = "{" + Guid.NewGuid().ToString() + "}";
                                    item.DictKeyList.Add(indName);
                                    item.Dict[indName] = indNewEntity;
                                }
                                // Removing the folder's list consumes each exported list once.
                                itemIndDict.Remove(oldId);
                            }
                        }
                    }

                    // Indicators exported outside any selected folder go into the target folder,
                    // handled as in the single-file import.
                    if (indList != null && indList.Count > 0)
                    {
                        foreach (var indEntity in indList)
                        {
                            string oldIndName = indIdTextDict[indEntity.IndicatorCode];
                            string indName = GetNewName(browserType, oldIndName);
                            IndicatorEntity indNewEntity = indEntity.Copy();
                            indNewEntity.IndicatorCode = "{" + Guid.NewGuid().ToString() + "}";
                            cateItem.Dict[indName] = indNewEntity;
                            if (!cateItem.DictKeyList.Contains(indName))
                                cateItem.DictKeyList.Add(indName);
                            if (string.IsNullOrEmpty(firstId))
                                firstId = indNewEntity.IndicatorCode;
                        }
                    }

                    // One save at the end; it uploads the customer tree when auto-sync is on.
                    Save(OperatorType.Collect, CollectIndicator.IndicatorType.CustomerIndicator);
                    return firstId;
                }
                return "";
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：导入指标：" + ex.Message + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Candidates are always textName plus "(i)", never suffixes stacked on suffixes. Example:
        /// with "Rev" and "Rev(1)" taken, i=1 finds "Rev" taken and tries "Rev(1)", i=2 finds that
        /// taken and tries "Rev(2)", and i=3 finds it free and returns it.
        /// </summary>
        private string GetNewName(BrowserType browserType, string textName)
        {
            string newName = textName;
            int i = 0;
            bool isSameName = true;
            while (isSameName)
            {
                i = i + 1;
                isSameName = IsCustomerIndicatorExist(browserType, newName);
                if (isSameName)
                {
                    newName = textName + "(" + i.ToString() + ")";
                }
            }

            return newName;
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="browserType"></param>
        /// <returns></returns>
        public Template GetTemplate(BrowserType browserType, string id, bool isSystemTemplate)
        {
            // Scans every node of the user or system template tree for a Template with the given
            // Id. Non-Template values are skipped, and null is returned when nothing matches.
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict = GetItemDict(browserType,
                isSystemTemplate ? CollectIndicator.IndicatorType.SystemTemplate : CollectIndicator.IndicatorType.Template);
            Template template = null;
            foreach (var item in itemDict[browserType])
            {
                foreach (string key in item.Dict.Keys)
                {
                    if (item.Dict[key] is Template)
                    {
                        Template tempateEntity = item.Dict[key] as Template;
                        if (tempateEntity.Id != id)
                        {
                            continue;
                        }
                        template = tempateEntity;
                        // The break ends only the current node's scan; later nodes are still
                        // visited.
                        break;
                    }
                }
            }
            return template;
        }
        /// <summary>
        /// 添加模板
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="template"></param>
        public void AddTemplate(BrowserType browserType, Template template)
        {
            // Adds to the user template root (Id Template_Id_Str), not to a subfolder. A null
            // template only sets the root's Mark before the save.
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict = GetItemDict(browserType, CollectIndicator.IndicatorType.Template);
            foreach (var item in itemDict[browserType])
            {
                if (item.Id != CollectIndicatorConst.Template_Id_Str) continue;
                item.Mark = CollectIndicatorConst.Template_Id_Str;
                if (template != null)
                {
                    // Adds through Dict.Add and appends to DictKeyList, so the template shows last
                    // under the root.
                    item.Dict.Add(template.Name, template);
                    item.DictKeyList.Add(template.Name);
                }
                break;
            }
            Save(OperatorType.Collect, CollectIndicator.IndicatorType.Template);
        }

        /// <summary>
        /// 根据业绩基准和行业数据的更新，模板改变模板名
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="template"></param>
        public void UpdateTemplate(BrowserType browserType, Template template)
        {
            // Finds the template by Name, which is its Dict key, and replaces the stored object in
            // the first node holding that name. Nothing matches when the name has changed. Saves
            // even without a match.
            if (template == null)
                return;
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict = GetItemDict(browserType, CollectIndicator.IndicatorType.Template);
            foreach (var item in itemDict[browserType])
            {
                if (!item.Dict.ContainsKey(template.Name))
                    continue;
                item.Dict[template.Name] = template;
                break;
            }
            Save(OperatorType.Collect, CollectIndicator.IndicatorType.Template);
        }

        /// <summary>
        /// 模板是否存在
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsTemplateExist(BrowserType browserType, string name)
        {
            // Searches only the user root's subtree. The plan template node is a separate root, so
            // names stored there are not counted.
            return IsExist(browserType, CollectIndicator.IndicatorType.Template,
                CollectIndicatorConst.Template_Id_Str, name) != null;
        }

        public bool IsTemplateExist(List<CollectIndicatorItem> itemList, string name)
        {
            // Same check over a caller-supplied list instead of the loaded tree;
            // GetRepeatName(List, ...) relies on it.
            return IsExist(itemList, CollectIndicator.IndicatorType.Template,
                CollectIndicatorConst.Template_Id_Str, name) != null;
        }

        /// <summary>
        /// 模板是否存在
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsTemplateExist(BrowserType browserType, string name, out object obj, string templateId = "4")
        {
            // Searches the subtree under templateId, so callers can check a root other than the
            // default, and returns the stored entry through obj.
            obj = null;
            CollectIndicatorItem item = IsExist(browserType, CollectIndicator.IndicatorType.Template,
                templateId, name);
            if (item == null)
                return false;
            obj = item.Dict[name];
            return true;
        }

        /// <summary>
        /// 导出模板
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="templateId"></param>
        /// <param name="dateFile"></param>
        /// <param name="isNew"></param>
        public void ExportTemplate(BrowserType browserType, string templateId, string dateFile,
            bool isNew, bool isSysTemplate, string tempalateName)
        {
            // Cancelling the dialog returns before any lookup. The template's data is read from
            // the dateFile argument, not from template.DataFile.
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                if (!string.IsNullOrEmpty(tempalateName))
                    saveFileDialog.FileName = tempalateName + ".cpf";
                saveFileDialog.Filter = "Chioce筛选方案文件|*.cpf";
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    return;
                Template template = null;
                // Looks up only the user template tree, even when isSysTemplate is true.
                List<CollectIndicatorItem> itemList = GetTemplateDict(browserType)[browserType];
                foreach (var item in itemList)
                {
                    foreach (string key in item.Dict.Keys)
                    {
                        if (!(item.Dict[key] is Template))
                        {
                            break;
                        }
                        Template tempateEntity = item.Dict[key] as Template;
                        if (tempateEntity.Id != templateId)
                        {
                            continue;
                        }
                        template = tempateEntity;
                        break;
                    }
                }
                // An id that matches no template ends the export silently, after the dialog has
                // already been confirmed.
                if (template == null)
                    return;
                Hashtable resultHash = new Hashtable();
                // For stock-filter templates, IsNew is set on the stored template object itself,
                // so both the exported metadata and the in-memory entry change. The data comes
                // from the old stock-filter reader.
                if (template.IsFromStockFilter)
                {
                    template.IsNew = true;
                    resultHash = SerializeFormatHelper.ReadOldStockFilterTemplate(dateFile);
                }
                else
                {
                    // BLOCKSEQUENCE uses its own reader; every other type goes through
                    // GetTemplateData with the caller's flags and the template's OldCodeFile.
                    if (browserType == BrowserType.BLOCKSEQUENCE)
                        resultHash = UserTemplate.Instance.GetTemplateDataForBlock(dateFile);
                    else
                    {
                        resultHash = UserTemplate.Instance.GetTemplateData(dateFile, isNew, isSysTemplate,
                                                    false, template.OldCodeFile);
                    }
                    //如果是宏观指标，那么指标代码集合还要加上宏观代码集合
                    if (browserType == BrowserType.LocalDebt)
                    {
                        // LocalDebt templates also carry macro data, stored in the same hashtable
                        // under ModuleDataType.Marco.
                        resultHash[ModuleDataType.Marco] = UserTemplate.Instance.GetTemplateMacroShapeData(template.MacroDataFile);
                    }
                }
                // The template travels under "exporttemplate"; the import methods and ExportForQt
                // read it from that key.
                resultHash["exporttemplate"] = template;
                SerializeFormatHelper.WriteFile(saveFileDialog.FileName, resultHash);
                MessageHelper.MessageShow("提示", "导出成功！");
                resultHash = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：导出模板：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 批量导出模板
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="templateIdList"></param>
        public void BatchExportTemplate(BrowserType browserType, List<string> templateIdList, List<string> nameList)
        {
            try
            {
                // A null or empty id list returns before any dialog opens.
                if (templateIdList == null || templateIdList.Count == 0)
                    return;
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                string fileName = "导出.cpf";
                // nameList only sets the default file name: its single name, or a batch name when
                // there are several.
                if (nameList.Count == 1)
                    fileName = nameList[0] + ".cpf";
                else if (nameList.Count > 1)
                    fileName = "批量导出.cpf";
                saveFileDialog.FileName = fileName;
                saveFileDialog.Filter = "Chioce筛选方案文件|*.cpf";
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    return;
                // One hashtable per matched template. The file holds this list, which
                // BatchImportTemplate and ExportForQt tell apart from a single export by its type.
                List<Hashtable> resultHashList = new List<Hashtable>(templateIdList.Count);
                List<CollectIndicatorItem> itemList = GetTemplateDict(browserType)[browserType];
                foreach (var item in itemList)
                {
                    foreach (string key in item.Dict.Keys)
                    {
                        if (!(item.Dict[key] is Template))
                        {
                            break;
                        }
                        Template tempateEntity = item.Dict[key] as Template;
                        if (!templateIdList.Contains(tempateEntity.Id))
                        {
                            continue;
                        }
                        Hashtable resultHash = new Hashtable();
                        // Each template's own DataFile and IsNew are used here, and isSysTemplate
                        // is passed as false.
                        if (tempateEntity.IsFromStockFilter)
                        {
                            tempateEntity.IsNew = true;
                            resultHash = SerializeFormatHelper.ReadOldStockFilterTemplate(tempateEntity.DataFile);
                        }
                        else
                        {
                            //加载表格模板数据              
                            if (browserType == BrowserType.BLOCKSEQUENCE)
                            {
                                resultHash = UserTemplate.Instance.GetTemplateDataForBlock(tempateEntity.DataFile);
                            }
                            else
                            {
                                resultHash = UserTemplate.Instance.GetTemplateData(tempateEntity.DataFile,
                                    tempateEntity.IsNew, false, false, tempateEntity.OldCodeFile);
                            }
                            //如果是宏观指标，那么指标代码集合还要加上宏观代码集合
                            if (browserType == BrowserType.LocalDebt)
                            {
                                resultHash[ModuleDataType.Marco] = UserTemplate.Instance.GetTemplateMacroShapeData(tempateEntity.MacroDataFile);
                            }
                        }

                        resultHash["exporttemplate"] = tempateEntity;
                        resultHashList.Add(resultHash);
                    }
                }
                SerializeFormatHelper.WriteFile(saveFileDialog.FileName, resultHashList);
                MessageHelper.MessageShow("提示", "导出成功！");
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：导出模板：" + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// 批量导出模板目录
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="templateIdList"></param>
        public void BatchExportTemplateNode(BrowserType browserType, List<string> templateIdList)
        {
            // templateIdList mixes folder ids and template ids, like the customer indicator folder
            // export.
            try
            {
                if (templateIdList == null || templateIdList.Count == 0)
                    return;
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = "批量导出.cpfn";
                saveFileDialog.Filter = "Chioce筛选方案文件|*.cpfn";
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    return;

                List<CollectIndicatorItem> itemList = new List<CollectIndicatorItem>();
                Dictionary<string, List<Hashtable>> itemTemplateDict = new Dictionary<string, List<Hashtable>>();
                Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict = GetTemplateDict(browserType);
                // Selected folders are collected, each with an empty data list keyed by its
                // current Id.
                foreach (var item in itemDict[browserType])
                {
                    if (!templateIdList.Contains(item.Id))
                        continue;

                    itemList.Add(item);
                    itemTemplateDict[item.Id] = new List<Hashtable>();
                }

                List<Hashtable> resultHashList = new List<Hashtable>(templateIdList.Count);
                foreach (var item in itemDict[browserType])
                {
                    foreach (string key in item.Dict.Keys)
                    {
                        if (!(item.Dict[key] is Template))
                        {
                            break;
                        }
                        Template tempateEntity = item.Dict[key] as Template;
                        if (!templateIdList.Contains(tempateEntity.Id))
                        {
                            continue;
                        }
                        Hashtable resultHash = new Hashtable();
                        if (tempateEntity.IsFromStockFilter)
                        {
                            tempateEntity.IsNew = true;
                            resultHash = SerializeFormatHelper.ReadOldStockFilterTemplate(tempateEntity.DataFile);
                        }
                        else
                        {
                            //加载表格模板数据              
                            if (browserType == BrowserType.BLOCKSEQUENCE)
                            {
                                resultHash = UserTemplate.Instance.GetTemplateDataForBlock(tempateEntity.DataFile);
                            }
                            else
                            {
                                resultHash = UserTemplate.Instance.GetTemplateData(tempateEntity.DataFile,
                                    tempateEntity.IsNew, false, false, tempateEntity.OldCodeFile);
                            }
                            //如果是宏观指标，那么指标代码集合还要加上宏观代码集合
                            if (browserType == BrowserType.LocalDebt)
                            {
                                resultHash[ModuleDataType.Marco] = UserTemplate.Instance.GetTemplateMacroShapeData(tempateEntity.MacroDataFile);
                            }
                        }
                        resultHash["exporttemplate"] = tempateEntity;
                        // A template goes into its folder's list when that folder was selected,
                        // otherwise into the loose list "template".
                        if (itemTemplateDict.ContainsKey(item.Id))
                            itemTemplateDict[item.Id].Add(resultHash);
                        else
                            resultHashList.Add(resultHash);
                    }
                }

                // File layout read by BatchImportTemplateNode and by the ".cpfn" branch of
                // ExportForQt.
                Hashtable resultDictHash = new Hashtable();
                resultDictHash.Add("browserType", browserType);
                resultDictHash.Add("item", itemList);
                resultDictHash.Add("itemTemplate", itemTemplateDict);
                resultDictHash.Add("template", resultHashList);

                SerializeFormatHelper.WriteFile(saveFileDialog.FileName, resultDictHash);
                MessageHelper.MessageShow("提示", "导出成功！");
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：导出模板：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 批量导入导出模板
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public Template BatchImportTemplate(BrowserType browserType, string id)
        {
            // Returns the first imported template, or null on cancel, type mismatch, nothing
            // imported or any caught exception.
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Chioce筛选方案文件(*.cpf)|*.cpf|Chioce筛选方案文件(*.im)|*im";
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    object resultObj = SerializeFormatHelper.ReadFile(openFileDialog.FileName);
                    if (resultObj == null)
                        return null;

                    List<Hashtable> templateHashList = new List<Hashtable>();
                    // A batch file holds a List<Hashtable>; a single export holds one Hashtable,
                    // which is wrapped here into a one-item list.
                    if (resultObj is List<Hashtable>)
                    {
                        templateHashList = resultObj as List<Hashtable>;
                    }
                    else
                    {
                        templateHashList.Add(resultObj as Hashtable);
                    }

                    BrowserType inBrowser = BrowserType.None;
                    // ".im" files carry raw template data, so the type comes from the first
                    // hashtable with a BrowserMode entry. Other files take it from the first
                    // hashtable's "exporttemplate".MType. With neither, inBrowser stays None and
                    // the mismatch message is shown.
                    if (openFileDialog.FileName.EndsWith(".im"))
                    {
                        foreach (Hashtable tempHash in templateHashList)
                        {
                            if (tempHash.ContainsKey(ModuleDataType.BrowserMode))
                            {
                                BrowserType type = (BrowserType)tempHash[ModuleDataType.BrowserMode];
                                inBrowser = type;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (Hashtable tempHash in templateHashList)
                        {
                            Template tempTemplate = tempHash["exporttemplate"] as Template;
                            inBrowser = tempTemplate.MType;
                            break;
                        }
                    }

                    if (inBrowser != browserType)
                    {
                        string strMessage = "您导入的是【{0}】模板，请选择【{1}】模板导入。";
                        strMessage = string.Format(strMessage, GetBrowserTypeString(inBrowser), GetBrowserTypeString(browserType));
                        MessageHelper.MessageShow("提示", strMessage);
                        return null;
                    }

                    Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                                                    = GetTemplateDict(browserType);
                    List<CollectIndicatorItem> itemList = itemDict[browserType];
                    CollectIndicatorItem cateItem = null;

                    // The plan template folder is never used as a target; choosing it falls back
                    // to the import folder.
                    if (id == CollectIndicatorConst.PlanTemplate_id_str)
                        id = "";

                    if (!string.IsNullOrEmpty(id))
                        cateItem = itemList.Find(t => t.Id == id);
                    // Fallback folder: an existing "导入的模板" directly under the user root; otherwise
                    // a new one created there.
                    if (cateItem == null)
                        cateItem = itemList.Find(t => t.Name == "导入的模板" && t.Pid == CollectIndicatorConst.Template_Id_Str.ToString());
                    if (cateItem == null)
                    {
                        cateItem = new CollectIndicatorItem();
                        cateItem.Id = Guid.NewGuid().ToString();
                        cateItem.Name = "导入的模板";
                        cateItem.Pid = CollectIndicatorConst.Template_Id_Str; ;
                        cateItem.Mark = CollectIndicatorConst.Template_Id_Str;
                        itemList.Add(cateItem);
                    }

                    List<Template> importedTemplates = new List<Template>();
                    Template firstTemplate = null;
                    foreach (Hashtable tempHash in templateHashList)
                    {

                        Template imporTemplate = null;
                        int repeatNameIndex = 0;

                        if (openFileDialog.FileName.EndsWith(".im"))
                        {
                            string templateName = "模板";
                            string filterExpress = "";
                            if (tempHash.ContainsKey(ModuleDataType.TemplateType))
                            {
                                // Hashtables with a non-zero TemplateType are skipped, so only
                                // ordinary templates are imported.
                                int templateType = (int)tempHash[ModuleDataType.TemplateType];
                                if (templateType != 0)//导入模板时，过滤掉默认模板，如持仓模板
                                    continue;
                            }
                            if (tempHash.ContainsKey(ModuleDataType.TemplateSortInfo))
                            {
                                TemplateSortInfo info = tempHash[ModuleDataType.TemplateSortInfo] as TemplateSortInfo;
                                if (!string.IsNullOrEmpty(info.TemplateName))
                                    templateName = info.TemplateName;
                            }
                            if (tempHash.ContainsKey(ModuleDataType.Filter))
                            {
                                var fliterH = tempHash[ModuleDataType.Filter] as UI.Module.FilterManager.StockFilterHelper;
                                filterExpress = fliterH.Express;
                            }
                            // A ".im" hashtable has no Template, so one is built. Its name comes
                            // from the sort info, with "模板" as default, and its filter expression
                            // from the filter helper. It gets a new Guid Id, the current time for
                            // both timestamps and a Url from templateUrl; then the name is made
                            // unique.
                            imporTemplate = new Template();
                            imporTemplate.Id = Guid.NewGuid().ToString();
                            imporTemplate.Name = templateName;
                            imporTemplate.MType = browserType;
                            imporTemplate.IsNew = true;
                            imporTemplate.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            imporTemplate.UpdateTime = imporTemplate.CreateTime;
                            imporTemplate.FilterExpress = filterExpress;
                            imporTemplate.Url = string.Format(templateUrl, browserType, imporTemplate.Id);

                            imporTemplate.Name = GetRepeatName(browserType, imporTemplate.Name, out repeatNameIndex);
                        }
                        else
                        {
                            Template tempTemplate = tempHash["exporttemplate"] as Template;
                            // GetNewTemplate renames the template to a unique name and returns a
                            // new Template object with a new Id.
                            imporTemplate = GetNewTemplate(browserType, tempTemplate);
                        }
                        importedTemplates.Add(imporTemplate);
                        // The indexer replaces an entry of the same name; the Contains check keeps
                        // DictKeyList free of duplicates.
                        cateItem.Dict[imporTemplate.Name] = imporTemplate;
                        if (!cateItem.DictKeyList.Contains(imporTemplate.Name))
                            cateItem.DictKeyList.Add(imporTemplate.Name);
                        // Every imported template gets a new data file name. The hashtable is
                        // written under that name to the user module data path, "exporttemplate"
                        // key included for ".cpf" input.
                        imporTemplate.DataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_IM;
                        // For LocalDebt, the macro string is moved out of the hashtable into its
                        // own file, so the main data file written below no longer contains it.
                        if (browserType == BrowserType.LocalDebt)
                        {
                            imporTemplate.MacroDataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_MAC;
                            if (tempHash.ContainsKey(ModuleDataType.Marco))
                            {
                                string marco = tempHash[ModuleDataType.Marco] as string;
                                tempHash.Remove(ModuleDataType.Marco);
                                string filePath = PathUtility.UserModulesDataPath(imporTemplate.MacroDataFile);
                                Hashtable tempHashs = new Hashtable();
                                tempHashs[ModuleDataType.Marco] = marco;
                                SerializeFormatHelper.WriteFile(filePath, tempHashs);
                            }
                        }
                        string fileName = PathUtility.UserModulesDataPath(imporTemplate.DataFile);
                        SerializeFormatHelper.WriteFile(fileName, tempHash);

                        if (firstTemplate == null)
                            firstTemplate = imporTemplate;
                    }

                    // Saves and uploads only when at least one template was imported. In the else
                    // branch firstTemplate is null, because it is set only together with an
                    // addition to importedTemplates.
                    if (importedTemplates != null && importedTemplates.Count > 0)
                    {
                        Save(OperatorType.Collect, CollectIndicator.IndicatorType.Template);
                        UpDownFile.Intance.BaatchUpLoadTemplateSingle(importedTemplates);
                        return importedTemplates[0];
                    }
                    else
                    {
                        return firstTemplate;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：导入模板：" + ex.Message + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 批量导入导出模板目录
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public Template BatchImportTemplateNode(BrowserType browserType, string id)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Chioce筛选方案文件(*.cpfn)|*.cpfn";
                openFileDialog.Multiselect = false;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    object resultObj = SerializeFormatHelper.ReadFile(openFileDialog.FileName);
                    if (resultObj == null)
                        return null;

                    Hashtable resultHash = resultObj as Hashtable;
                    // Unboxing a missing "browserType" throws, and the catch returns null.
                    BrowserType inBrowser = (BrowserType)resultHash["browserType"];
                    if (inBrowser != browserType)
                    {
                        string strMessage = "您导入的是【{0}】模板，请选择【{1}】模板导入。";
                        strMessage = string.Format(strMessage, GetBrowserTypeString(inBrowser), GetBrowserTypeString(browserType));
                        MessageHelper.MessageShow("提示", strMessage);
                        return null;
                    }

                    List<CollectIndicatorItem> itemList = null;
                    if (resultHash["item"] != null)
                    {
                        itemList = resultHash["item"] as List<CollectIndicatorItem>;
                    }

                    Dictionary<string, List<Hashtable>> itemTemplateDict = null;
                    if (resultHash["itemTemplate"] != null)
                    {
                        itemTemplateDict = resultHash["itemTemplate"] as Dictionary<string, List<Hashtable>>;
                    }

                    List<Hashtable> templateHashList = null;
                    if (resultHash["template"] != null)
                    {
                        templateHashList = resultHash["template"] as List<Hashtable>;
                    }

                    Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                                                    = GetTemplateDict(browserType);
                    List<CollectIndicatorItem> itemListLocal = itemDict[browserType];
                    CollectIndicatorItem cateItem = null;

                    // As in BatchImportTemplate, choosing the plan template folder redirects the
                    // import to the import folder.
                    if (id == CollectIndicatorConst.PlanTemplate_id_str)
                        id = "";

                    if (!string.IsNullOrEmpty(id))
                        cateItem = itemListLocal.Find(t => t.Id == id);
                    if (cateItem == null)
                        cateItem = itemListLocal.Find(t => t.Name == "导入的模板" && t.Pid == CollectIndicatorConst.Template_Id_Str.ToString());
                    if (cateItem == null)
                    {
                        cateItem = new CollectIndicatorItem();
                        cateItem.Id = Guid.NewGuid().ToString();
                        cateItem.Name = "导入的模板";
                        cateItem.Pid = CollectIndicatorConst.Template_Id_Str; ;
                        cateItem.Mark = CollectIndicatorConst.Template_Id_Str;
                        itemListLocal.Add(cateItem);
                    }

                    List<Template> importedTemplates = new List<Template>();

                    bool isHasCate = false;
                    Template firstTemplate = null;
                    //判断指标自定义显示名称是否跟默认名称相同，如果相同用默认名称+(数字)显示,指标节点分级问题
                    if (itemList != null && itemList.Count > 0)
                    {
                        Dictionary<string, string> oldNewIDDict = new Dictionary<string, string>();
                        foreach (var item in itemList)
                        {
                            if (item.Mark == CollectIndicatorConst.PlanTemplate_id_str) continue;
                            oldNewIDDict[item.Id] = Guid.NewGuid().ToString();
                        }

                        foreach (var item in itemList)
                        {
                            if (item.Mark == CollectIndicatorConst.PlanTemplate_id_str) continue;

                            // oldId keeps the exporter's Id for the "itemTemplate" lookup after
                            // item.Id is replaced.
                            string oldId = item.Id;
                            string textName = item.Name;
                            int i = 0;
                            bool isSameName = true;
                            string newName = textName;
                            // Folder names are made unique by catalog name under the user root:
                            // the plain name first, then "(1)", "(2)" and so on.
                            while (isSameName)
                            {
                                i = i + 1;
                                isSameName = IsExist(browserType, CollectIndicator.IndicatorType.Template,
                                    CollectIndicatorConst.Template_Id_Str, newName, true) != null;
                                if (isSameName)
                                {
                                    newName = textName + "(" + i.ToString() + ")";
                                }
                            }

                            string oldId1 = item.Id;
                            item.Id = oldNewIDDict[oldId1];
                            if (oldNewIDDict.ContainsKey(item.Pid))
                                item.Pid = oldNewIDDict[item.Pid];
                            else
                                item.Pid = cateItem.Id;
                            item.Name = newName;
                            itemListLocal.Add(item);
                            // Records that a folder was added, so that the upload below still runs
                            // when the folders hold no templates.
                            isHasCate = true;

                            // Entries that came with the node are dropped and rebuilt from
                            // "itemTemplate" with new Ids and data files.
                            item.Dict.Clear();
                            item.DictKeyList.Clear();
                            if (itemTemplateDict != null && itemTemplateDict.ContainsKey(oldId))
                            {
                                Template imporTemplate = null;
                                foreach (var tempHash in itemTemplateDict[oldId])
                                {
                                    if (tempHash.ContainsKey(ModuleDataType.TemplateType))
                                    {
                                        int templateType = (int)tempHash[ModuleDataType.TemplateType];
                                        if (templateType != 0)//导入模板时，过滤掉默认模板，如持仓模板
                                            continue;
                                    }
                                    Template tempTemplate = tempHash["exporttemplate"] as Template;
                                    imporTemplate = GetNewTemplate(browserType, tempTemplate);
                                    importedTemplates.Add(imporTemplate);
                                    item.Dict[imporTemplate.Name] = imporTemplate;
                                    if (!item.DictKeyList.Contains(imporTemplate.Name))
                                        item.DictKeyList.Add(imporTemplate.Name);
                                    imporTemplate.DataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_IM;
                                    if (browserType == BrowserType.LocalDebt)
                                    {
                                        imporTemplate.MacroDataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_MAC;
                                        if (tempHash.ContainsKey(ModuleDataType.Marco))
                                        {
                                            string marco = tempHash[ModuleDataType.Marco] as string;
                                            tempHash.Remove(ModuleDataType.Marco);
                                            string filePath = PathUtility.UserModulesDataPath(imporTemplate.MacroDataFile);
                                            Hashtable tempHashs = new Hashtable();
                                            tempHashs[ModuleDataType.Marco] = marco;
                                            SerializeFormatHelper.WriteFile(filePath, tempHashs);
                                        }
                                    }
                                    string fileName = PathUtility.UserModulesDataPath(imporTemplate.DataFile);
                                    SerializeFormatHelper.WriteFile(fileName, tempHash);

                                    if (firstTemplate == null)
                                        firstTemplate = imporTemplate;
                                }
                                itemTemplateDict.Remove(oldId);
                            }
                        }
                    }

                    // Templates exported outside any selected folder go into the target folder,
                    // handled as in BatchImportTemplate.
                    if (templateHashList != null && templateHashList.Count > 0)
                    {
                        foreach (var tempHash in templateHashList)
                        {
                            if (tempHash.ContainsKey(ModuleDataType.TemplateType))
                            {
                                int templateType = (int)tempHash[ModuleDataType.TemplateType];
                                if (templateType != 0)//导入模板时，过滤掉默认模板，如持仓模板
                                    continue;
                            }
                            Template tempTemplate = tempHash["exporttemplate"] as Template;
                            Template imporTemplate = GetNewTemplate(browserType, tempTemplate);
                            importedTemplates.Add(imporTemplate);
                            cateItem.Dict[imporTemplate.Name] = imporTemplate;
                            if (!cateItem.DictKeyList.Contains(imporTemplate.Name))
                                cateItem.DictKeyList.Add(imporTemplate.Name);
                            imporTemplate.DataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_IM;
                            if (browserType == BrowserType.LocalDebt)
                            {
                                imporTemplate.MacroDataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_MAC;
                                if (tempHash.ContainsKey(ModuleDataType.Marco))
                                {
                                    string marco = tempHash[ModuleDataType.Marco] as string;
                                    tempHash.Remove(ModuleDataType.Marco);
                                    string filePath = PathUtility.UserModulesDataPath(imporTemplate.MacroDataFile);
                                    Hashtable tempHashs = new Hashtable();
                                    tempHashs[ModuleDataType.Marco] = marco;
                                    SerializeFormatHelper.WriteFile(filePath, tempHashs);
                                }
                            }
                            string fileName = PathUtility.UserModulesDataPath(imporTemplate.DataFile);
                            SerializeFormatHelper.WriteFile(fileName, tempHash);

                            if (firstTemplate == null)
                                firstTemplate = imporTemplate;
                        }
                    }

                    // importedTemplates is never null here, so Save runs on every completed
                    // import. The templates are uploaded when any were imported; otherwise the
                    // template list is uploaded when only folders were added. Returns the first
                    // import or null.
                    if (importedTemplates != null)
                    {
                        Save(OperatorType.Collect, CollectIndicator.IndicatorType.Template);

                        if (importedTemplates.Count > 0)
                            UpDownFile.Intance.BaatchUpLoadTemplateSingle(importedTemplates);
                        else if (isHasCate)
                            UpDownFile.Intance.UpLoadTemplateListSync(true);

                        return importedTemplates.Count > 0 ? importedTemplates[0] : firstTemplate;
                    }
                    else
                    {
                        return firstTemplate;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：导入模板：" + ex.Message + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 导入旧版本模板
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public Template ImportTemplate(BrowserType browserType, string id)
        {
            // Single-file import. It expects one Hashtable and returns the stored template, or
            // null on cancel, type mismatch or any caught exception.
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Chioce筛选方案文件(*.cpf)|*.cpf|Chioce筛选方案文件(*.im)|*im";
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    Hashtable resultHash = SerializeFormatHelper.ReadFile(openFileDialog.FileName) as Hashtable;
                    if (resultHash == null)
                        return null;
                    Template template = resultHash["exporttemplate"] as Template;
                    // ".im" files are checked only when they carry BrowserMode; other files only
                    // when they carry a Template. A file with neither is accepted for any browser
                    // type.
                    if (openFileDialog.FileName.EndsWith(".im"))
                    {
                        if (resultHash.ContainsKey(ModuleDataType.BrowserMode))
                        {
                            BrowserType type = (BrowserType)resultHash[ModuleDataType.BrowserMode];
                            if (type != browserType)
                            {
                                string strMessage = "您导入的是【{0}】模板，请选择【{1}】模板导入。";
                                strMessage = string.Format(strMessage, GetBrowserTypeString(type), GetBrowserTypeString(browserType));
                                MessageHelper.MessageShow("提示", strMessage);
                                return null;
                            }
                        }
                    }
                    else
                    {
                        if (template != null)
                        {
                            if (template.MType != browserType)
                            {
                                string strMessage = "您导入的是【{0}】模板，请选择【{1}】模板导入。";
                                strMessage = string.Format(strMessage, GetBrowserTypeString(template.MType), GetBrowserTypeString(browserType));
                                MessageHelper.MessageShow("提示", strMessage);
                                return null;
                            }
                        }
                    }
                    Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                                                    = GetTemplateDict(browserType);
                    List<CollectIndicatorItem> itemList = itemDict[browserType];
                    CollectIndicatorItem cateItem = null;
                    CollectIndicatorItem publicCateItem = null;
                    // With an empty id, the target is a direct child of the user root named
                    // "导入的模板"; with an id, it is the node with that Id. publicCateItem remembers
                    // the last node so named seen before the loop stopped and is the fallback; a
                    // new folder is created only when there is none.
                    foreach (var item in itemList)
                    {
                        if (item.Name == "导入的模板")
                            publicCateItem = item;
                        if (string.IsNullOrEmpty(id))
                        {
                            if (item.Pid != CollectIndicatorConst.Template_Id_Str)
                                continue;
                            else if (item.Name != "导入的模板")
                                continue;
                        }
                        else
                        {
                            if (item.Id != id)
                                continue;
                        }
                        cateItem = item;
                        break;
                    }
                    if (cateItem == null)
                    {
                        if (publicCateItem != null)
                            cateItem = publicCateItem;
                        else
                        {
                            cateItem = new CollectIndicatorItem();
                            cateItem.Id = Guid.NewGuid().ToString();
                            cateItem.Name = "导入的模板";
                            cateItem.Pid = CollectIndicatorConst.Template_Id_Str;
                            cateItem.Mark = CollectIndicatorConst.Template_Id_Str;
                            itemList.Add(cateItem);
                        }
                    }

                    int repeatNameIndex = 0;
                    //文件中没有模板信息且为.im文件时，创建新的模板
                    if (template == null && openFileDialog.FileName.EndsWith(".im"))
                    {
                        string templateName = "模板";
                        string filterExpress = "";
                        if (resultHash.ContainsKey(ModuleDataType.TemplateSortInfo))
                        {
                            TemplateSortInfo info = resultHash[ModuleDataType.TemplateSortInfo] as TemplateSortInfo;
                            if (!string.IsNullOrEmpty(info.TemplateName))
                                templateName = info.TemplateName;
                        }
                        if (resultHash.ContainsKey(ModuleDataType.Filter))
                        {
                            var fliterH = resultHash[ModuleDataType.Filter] as UI.Module.FilterManager.StockFilterHelper;
                            filterExpress = fliterH.Express;
                        }
                        template = new Template();
                        template.Id = Guid.NewGuid().ToString();
                        template.Name = templateName;
                        template.MType = browserType;
                        template.IsNew = true;
                        template.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        template.UpdateTime = template.CreateTime;
                        template.FilterExpress = filterExpress;
                        template.Url = string.Format(templateUrl, browserType, template.Id);
                    }
                    // Makes the name unique among the user root's templates before the template is
                    // stored.
                    template.Name = GetRepeatName(browserType, template.Name, out repeatNameIndex);
                    // GetRepeatName leaves repeatNameIndex at 1 or more after any call, so this
                    // branch always runs. The stored template is a new object with a new Id and
                    // Url, copying the name, flags, description, filter, frequency and timestamps.
                    if (repeatNameIndex > 0)
                    {
                        Template imporTemplate = new Template();
                        imporTemplate.Id = Guid.NewGuid().ToString();
                        imporTemplate.Name = template.Name;
                        imporTemplate.IsNew = template.IsNew;
                        imporTemplate.MType = template.MType;
                        imporTemplate.ModelDes = template.ModelDes;
                        imporTemplate.FilterExpress = template.FilterExpress;
                        imporTemplate.Frequency = template.Frequency;
                        imporTemplate.Url = string.Format(templateUrl, browserType, imporTemplate.Id);
                        imporTemplate.CreateTime = template.CreateTime;
                        imporTemplate.UpdateTime = template.UpdateTime;
                        template = imporTemplate;
                    }
                    // Stored under its final, unique name in the chosen folder.
                    cateItem.Dict[template.Name] = template;
                    if (!cateItem.DictKeyList.Contains(cateItem.Name))
                        cateItem.DictKeyList.Add(template.Name);
                    // The data file name is a new Guid with ".im" appended.
                    template.DataFile = Guid.NewGuid().ToString() + ".im";
                    Save(OperatorType.Collect, CollectIndicator.IndicatorType.Template);
                    if (browserType == BrowserType.LocalDebt)
                    {
                        template.MacroDataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_MAC;
                        if (resultHash.ContainsKey(ModuleDataType.Marco))
                        {
                            string marco = resultHash[ModuleDataType.Marco] as string;
                            resultHash.Remove(ModuleDataType.Marco);
                            string filePath = PathUtility.UserModulesDataPath(template.MacroDataFile);
                            Hashtable tempHash = new Hashtable();
                            tempHash[ModuleDataType.Marco] = marco;
                            SerializeFormatHelper.WriteFile(filePath, tempHash);
                        }
                    }
                    // The whole file hashtable, including any "exporttemplate" and BrowserMode
                    // entries, is written as the new template's data file.
                    string fileName = PathUtility.UserModulesDataPath(template.DataFile);
                    SerializeFormatHelper.WriteFile(fileName, resultHash);
                    // The single template is uploaded only when auto-sync is on.
                    if (UpDownFile.Intance.IsAutoSync)
                        UpDownFile.Intance.UpLoadTemplateSingle(template);
                    return template;
                }
                return null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：导入模板：" + ex.Message + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 用指标中心弹出框导入时内容返回
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string ExportForQt(string path)
        {
            // Converts an export file into a JSON string, choosing the layout by file suffix. Any
            // other suffix, or content that reads as null, returns "".
            string jsonResut = "";
            if (path.EndsWith(".cpfn"))
            {
                object resultObj = SerializeFormatHelper.ReadFile(path);
                if (resultObj == null)
                    return "";

                Hashtable resultHash = resultObj as Hashtable;
                BrowserType inBrowser = (BrowserType)resultHash["browserType"];

                List<CollectIndicatorItem> itemList = null;
                if (resultHash["item"] != null)
                {
                    itemList = resultHash["item"] as List<CollectIndicatorItem>;
                }

                Dictionary<string, List<Hashtable>> itemTemplateDict = null;
                if (resultHash["itemTemplate"] != null)
                {
                    itemTemplateDict = resultHash["itemTemplate"] as Dictionary<string, List<Hashtable>>;
                }

                // Each exported folder becomes a template Catalogues entry (mark 4) that holds its
                // templates by name. The folder's data hashtables are keyed by the template's
                // DataFile without ".im", or by a new Guid when no Template is present.
                List<Hashtable> cateHashList = new List<Hashtable>();
                if (itemList != null)
                {
                    foreach (var item in itemList)
                    {
                        Catalogues cate = new Catalogues();
                        cate.cataType = CataloguesType.TemplateCatalogues;
                        cate.text = item.Name;
                        cate.id = item.Id;
                        cate.pid = item.Pid;
                        cate.mark = 4;
                        cate.indicatorHash = new Dictionary<string, object>();
                        cate.nameList = new List<string>();
                        Hashtable templateDataFile = new Hashtable();
                        if (itemTemplateDict != null && itemTemplateDict.ContainsKey(item.Id))
                        {
                            List<Hashtable> templateList = itemTemplateDict[item.Id];
                            foreach (Hashtable tempHash in templateList)
                            {
                                string dataFile = Guid.NewGuid().ToString();
                                if (tempHash.Contains("exporttemplate"))
                                {
                                    if (tempHash["exporttemplate"] is Template)
                                    {
                                        Template temp = tempHash["exporttemplate"] as Template;
                                        dataFile = temp.DataFile.Replace(".im", "");
                                        cate.nameList.Add(temp.Name);
                                        cate.indicatorHash[temp.Name] = temp;
                                    }
                                }
                                // "exporttemplate" is removed from the deserialized hashtable, so
                                // only the data part is serialized under "templateDataFile"; the
                                // template itself goes into the Catalogues entry.
                                tempHash.Remove("exporttemplate");
                                templateDataFile.Add(dataFile, tempHash);
                            }
                        }

                        Hashtable resultHashTableLocal = new Hashtable();
                        resultHashTableLocal.Add("cate", cate);
                        resultHashTableLocal.Add("templateDataFile", templateDataFile);
                        cateHashList.Add(resultHashTableLocal);
                    }

                }

                // Loose templates become pairs of "template" and the remaining "templatedata".
                List<Hashtable> templateList1 = new List<Hashtable>();
                if (resultHash["template"] != null)
                {
                    List<Hashtable> templateHashList = resultHash["template"] as List<Hashtable>;
                    foreach (var tempHash in templateHashList)
                    {
                        Template temp = tempHash["exporttemplate"] as Template;
                        tempHash.Remove("exporttemplate");
                        Hashtable resultHashTableLocal = new Hashtable();
                        resultHashTableLocal.Add("template", temp);
                        resultHashTableLocal.Add("templatedata", tempHash);
                        templateList1.Add(resultHashTableLocal);
                    }
                }

                Hashtable resultDictHash = new Hashtable();
                resultDictHash.Add("browserType", inBrowser);
                resultDictHash.Add("catearr", cateHashList);
                resultDictHash.Add("templateArr", templateList1);
                jsonResut = JSONHelper.SerializeObject(resultDictHash);
            }
            else if (path.EndsWith(".cpf"))
            {
                object resultObj = SerializeFormatHelper.ReadFile(path);
                if (resultObj == null)
                {
                    return "";
                }

                List<Hashtable> templateHashList = new List<Hashtable>();
                if (resultObj is List<Hashtable>)
                {
                    templateHashList = resultObj as List<Hashtable>;
                }
                else
                {
                    templateHashList.Add(resultObj as Hashtable);
                }

                List<Hashtable> templateList1 = new List<Hashtable>();
                // The reported browser type is the MType of the last template in the file, or
                // STOCK when the list is empty.
                BrowserType inBrowser = BrowserType.STOCK;
                foreach (var tempHash in templateHashList)
                {
                    Template temp = tempHash["exporttemplate"] as Template;
                    inBrowser = temp.MType;
                    tempHash.Remove("exporttemplate");
                    Hashtable resultHashTableLocal = new Hashtable();
                    resultHashTableLocal.Add("template", temp);
                    resultHashTableLocal.Add("templatedata", tempHash);
                    templateList1.Add(resultHashTableLocal);
                }

                Hashtable resultDictHash = new Hashtable();
                resultDictHash.Add("browserType", inBrowser);
                resultDictHash.Add("templateArr", templateList1);
                jsonResut = JSONHelper.SerializeObject(resultDictHash);
            }
            else if (path.EndsWith("cidn"))
            {
                object resultObj = SerializeFormatHelper.ReadFile(path);
                if (resultObj == null)
                    return "";

                Hashtable indHash = resultObj as Hashtable;
                BrowserType inBrowser = (BrowserType)indHash["browserType"];
                List<CollectIndicatorItem> itemList = null;
                if (indHash["item"] != null)
                {
                    itemList = indHash["item"] as List<CollectIndicatorItem>;
                }

                List<Catalogues> cateHashList = new List<Catalogues>();
                if (itemList != null)
                {
                    foreach (var item in itemList)
                    {
                        Catalogues cate = new Catalogues();
                        // Customer folders become Catalogues entries (mark 1). Only
                        // IndicatorEntity values are copied, and nameList is copied from
                        // DictKeyList to keep the order.
                        cate.cataType = CataloguesType.CustomerCatalogues;
                        cate.text = item.Name;
                        cate.id = item.Id;
                        cate.pid = item.Pid;
                        cate.mark = 1;
                        cate.indicatorHash = new Dictionary<string, object>();
                        cate.nameList = new List<string>();
                        foreach (var key in item.Dict.Keys)
                        {
                            if (item.Dict[key] is IndicatorEntity)
                            {
                                cate.indicatorHash[key] = item.Dict[key];
                            }
                        }
                        cate.nameList.AddRange(item.DictKeyList);
                        cateHashList.Add(cate);
                    }
                }

                // Loose indicators come from "ind"; "text" is always written empty in this branch.
                List<IndicatorEntity> indList = new List<IndicatorEntity>();
                if (indHash.ContainsKey("ind"))
                {
                    indList = indHash["ind"] as List<IndicatorEntity>;
                }

                Hashtable resultHash = new Hashtable();
                resultHash.Add("browserType", inBrowser);
                resultHash.Add("text", "");
                resultHash.Add("item", cateHashList);
                resultHash.Add("indicator", indList);

                jsonResut = JSONHelper.SerializeObject(resultHash);
            }
            else if (path.EndsWith("cid"))
            {
                object resultObj = SerializeFormatHelper.ReadFile(path);
                if (resultObj == null)
                {
                    return "";
                }

                Hashtable indHash = resultObj as Hashtable;
                BrowserType inBrowser = (BrowserType)indHash["browserType"];

                List<IndicatorEntity> indList = new List<IndicatorEntity>();
                // A single exported entity is wrapped into a one-item list, so both ".cid" layouts
                // produce the same JSON shape.
                if (indHash["indicator"] is IndicatorEntity)
                {
                    indList.Add(indHash["indicator"] as IndicatorEntity);
                }
                else if (indHash.ContainsKey("indicator"))
                {
                    indList = indHash["indicator"] as List<IndicatorEntity>;
                }

                Hashtable resultHash = new Hashtable();
                resultHash.Add("browserType", inBrowser);
                resultHash.Add("text", "");
                resultHash.Add("indicator", indList);

                jsonResut = JSONHelper.SerializeObject(resultHash);
            }
            return jsonResut;
        }

        public void ExportOutTemplate(string path, bool isBatch, bool isHasNode)
        {
            Hashtable resultHash = SerializeFormatHelper.ReadFile(path) as Hashtable;
            if (resultHash == null)
                return;
            Template template = resultHash["exporttemplate"] as Template;
            BrowserType inBrowser = template.MType;
            resultHash.Add("browserType", inBrowser);
        }
        /// <summary>
        /// Unlike ExportForQt, keeps "exporttemplate" in each hashtable. The browser type is stored
        /// under ModuleDataType.BrowserMode, taken from the first template, or STOCK when the list
        /// is empty.
        /// </summary>
        public string ExportBatchOutTemplate(string path)
        {
            object resultObj = SerializeFormatHelper.ReadFile(path);
            if (resultObj == null)
                return "";
            List<Hashtable> templateHashList = new List<Hashtable>();
            if (resultObj is List<Hashtable>)
            {
                templateHashList = resultObj as List<Hashtable>;
            }
            else
            {
                templateHashList.Add(resultObj as Hashtable);
            }
            BrowserType inBrowser = BrowserType.STOCK;
            foreach (var tempHash in templateHashList)
            {
                Template temp = tempHash["exporttemplate"] as Template;
                inBrowser = temp.MType;
                break;
            }
            Hashtable resultDictHash = new Hashtable();
            resultDictHash.Add(ModuleDataType.BrowserMode, inBrowser);
            resultDictHash.Add("templateArr", templateHashList);
            return JSONHelper.SerializeObject(resultDictHash);
        }

        /// <summary>
        /// 获取不重复的模板名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetRepeatName(List<CollectIndicatorItem> itemList, string name, out int index)
        {
            // index counts attempts, so a free name returns unchanged with index 1. Example: with
            // "T" taken and "T(1)" free, the result is "T(1)" with index 2.
            index = 0;
            bool isSameName = true;
            string n = name;
            string newName = name;
            while (isSameName)
            {
                index = index + 1;
                isSameName = IsTemplateExist(itemList, newName);
                if (isSameName)
                {
                    newName = n + "(" + index.ToString() + ")";
                }
            }
            return newName;
        }

        /// <summary>
        /// Same as the public overload, but checks the loaded user template root of the browser
        /// type.
        /// </summary>
        private string GetRepeatName(BrowserType browserType, string name, out int index)
        {
            index = 0;
            bool isSameName = true;
            string n = name;
            string newName = name;
            while (isSameName)
            {
                index = index + 1;
                isSameName = IsTemplateExist(browserType, newName);
                if (isSameName)
                {
                    newName = n + "(" + index.ToString() + ")";
                }
            }
            return newName;
        }

        /// <summary>
        /// Renames the passed template in place to a unique name. GetRepeatName sets the index to
        /// at least 1, so the copy branch always runs and the result is a new Template with a new
        /// Id and Url. DataFile and MacroDataFile are not copied; callers assign new ones.
        /// </summary>
        private Template GetNewTemplate(BrowserType browserType, Template imporTemplate)
        {
            Template newTemplate = null;
            int repeatNameIndex = 0;
            imporTemplate.Name = GetRepeatName(browserType, imporTemplate.Name, out repeatNameIndex);
            if (repeatNameIndex > 0)
            {
                newTemplate = new Template();
                newTemplate.Id = Guid.NewGuid().ToString();
                newTemplate.Name = imporTemplate.Name;
                newTemplate.IsNew = imporTemplate.IsNew;
                newTemplate.MType = imporTemplate.MType;
                newTemplate.ModelDes = imporTemplate.ModelDes;
                newTemplate.FilterExpress = imporTemplate.FilterExpress;
                newTemplate.Frequency = imporTemplate.Frequency;
                newTemplate.Url = string.Format(templateUrl, browserType, newTemplate.Id);
                newTemplate.CreateTime = imporTemplate.CreateTime;
                newTemplate.UpdateTime = imporTemplate.UpdateTime;
            }
            else
            {
                newTemplate = imporTemplate;
            }
            return newTemplate;
        }
        #endregion

        #region 计划模板

        /// <summary>
        /// 已有计划模板情况下，新加报表后新增到计划模板
        /// </summary>
        /// <param name="template"></param>
        public void AddTemplateForPlanTemplate(Template template)
        {
            // Adds to the plan node of the template's own MType; nothing happens when that browser
            // type has no plan node.
            CollectIndicatorItem item = GetPlanTemplate(template.MType);
            if (item == null) return;
            item.Dict.Add(template.Name, template);
            item.DictKeyList.Add(template.Name);
            Save(OperatorType.Collect, CollectIndicator.IndicatorType.Template);
        }
        /// <summary>
        /// 更新计划模板名称
        /// </summary>
        public void UpdateTemplateForPlanTempalte(BrowserType browserType, Dictionary<string, GroupInfoEntity> urlNameDict)
        {
            // Queues the work on the thread pool and returns at once. The lambda edits the shared
            // plan node and saves from that worker thread; any exception is only logged.
            ThreadPool.QueueUserWorkItem(new WaitCallback(a =>
            {
                try
                {
                    CollectIndicatorItem item = GetPlanTemplate(browserType);
                    if (item == null || urlNameDict == null)
                        return;
                    bool isRename = false;

                    Dictionary<string, GroupInfoEntity> oldCriteriaDataFileDict = new Dictionary<string, GroupInfoEntity>();
                    Dictionary<string, string> dataFileNameDict = new Dictionary<string, string>();

                    //刷新旧版业绩基准有业绩基准发生更新的TAB，并且刷新模板名称
                    foreach (var url in urlNameDict.Keys)
                    {
                        // urlNameDict keys are template URLs. AnalysisUrl extracts the id, and the
                        // GroupInfoEntity carries the new display name and the old and new
                        // benchmark codes.
                        string id = AnalysisUrl(url);
                        GroupInfoEntity entity = urlNameDict[url];
                        if (entity == null)
                            continue;

                        string newName = entity.groupName;
                        string name = newName;
                        string oldPlanKey = "";
                        foreach (var planKey in item.Dict.Keys)
                        {
                            // Values that are not Template become null through as and are skipped
                            // together with non-matching ids.
                            Template planTemplate = item.Dict[planKey] as Template;
                            if (planTemplate == null || planTemplate.Id != id)
                                continue;

                            // A benchmark change is recorded only when the new code is non-empty
                            // and differs from the old one. The data file and the current name are
                            // kept for the rewrite below.
                            if (entity.oldCriteriaCode != entity.newCriteriaCode && !string.IsNullOrEmpty(entity.newCriteriaCode))
                            {
                                LogUtility.LogTableMessage("数据中心：update 旧业绩基准=" + entity.oldCriteriaCode + " 新业绩基准=" + entity.newCriteriaCode);
                                oldCriteriaDataFileDict[planTemplate.DataFile] = entity;
                                dataFileNameDict[planTemplate.DataFile] = planTemplate.Name;
                            }

                            if (planTemplate.Name == name)
                                continue;
                            oldPlanKey = planKey;
                            // The new name is made unique among the plan node's Dict keys. If that
                            // yields the template's current Name, nothing is renamed.
                            name = GetNoRepeatName(name, item);

                            if (planTemplate.Name == name)
                            {
                                oldPlanKey = "";
                                break;
                            }

                            // Re-keys the entry under the new name. The break right after it keeps
                            // the Keys enumeration from being advanced over the changed Dict.
                            item.Dict.Remove(oldPlanKey);
                            planTemplate.Name = name;
                            item.Dict[planTemplate.Name] = planTemplate;

                            isRename = true;
                            break;
                        }

                        if (!string.IsNullOrEmpty(oldPlanKey))
                        {
                            isRename = true;
                            // Replaces the old name at the same index, so the template keeps its
                            // place in the shown order.
                            for (int i = 0; i < item.DictKeyList.Count; i++)
                            {
                                if (item.DictKeyList[i] != oldPlanKey)
                                    continue;
                                item.DictKeyList.RemoveAt(i);
                                item.DictKeyList.Insert(i, name);
                                break;
                            }
                        }
                    }

                    // With Move, Save uploads the template list when auto-sync is on.
                    if (isRename)
                        Save(OperatorType.Move, CollectIndicator.IndicatorType.Template);

                    //更新数据文件中业绩基准值
                    foreach (string strDataFile in oldCriteriaDataFileDict.Keys)
                    {
                        GroupInfoEntity entity = oldCriteriaDataFileDict[strDataFile];
                        if (entity == null)
                            continue;

                        Hashtable resultHash = SerializeFormatHelper.ReadUserModuleData(strDataFile);
                        if (!resultHash.ContainsKey(ModuleDataType.Tag))
                            continue;

                        // The Tag value is a "|"-separated string whose third field is replaced by
                        // the new benchmark code. Example: "a|b|OLD|c" becomes "a|b|NEW|c". With
                        // fewer than three fields the text stays unchanged but is still rewritten
                        // and uploaded.
                        string str = resultHash[ModuleDataType.Tag] == null ? "" : resultHash[ModuleDataType.Tag].ToString();
                        string[] strArr = str.Split(new string[] { "|" }, StringSplitOptions.None);
                        if (strArr.Length > 2)
                            strArr[2] = entity.newCriteriaCode;

                        resultHash[ModuleDataType.Tag] = string.Join("|", strArr);
                        LogUtility.LogTableMessage("数据中心：update 旧业绩基准=" + str + "新业绩基准=" + resultHash[ModuleDataType.Tag]?.ToString());
                        string fileName = PathUtility.UserModulesDataPath(strDataFile);
                        SerializeFormatHelper.WriteFile(fileName, resultHash);
                        resultHash = null;

                        // The upload uses the name captured when the change was recorded, before
                        // any rename above.
                        UpDownFile.Intance.UploadTemplateDataFile(dataFileNameDict[strDataFile], strDataFile);
                    }
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                }
            }));
        }

        /// <summary>
        /// 启动时更新各报表tab业绩基准
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="urlNameDict"></param>
        public void RefreshTemplateCriteria(BrowserType browserType, Dictionary<string, GroupInfoEntity> urlNameDict)
        {
            // Same background pattern as UpdateTemplateForPlanTempalte, but it only rewrites
            // benchmark codes and never renames.
            ThreadPool.QueueUserWorkItem(new WaitCallback(a =>
            {
                try
                {
                    CollectIndicatorItem item = GetPlanTemplate(browserType);
                    if (item == null || urlNameDict == null)
                        return;

                    foreach (var url in urlNameDict.Keys)
                    {
                        string id = AnalysisUrl(url);
                        GroupInfoEntity entity = urlNameDict[url];
                        if (entity == null)
                            continue;

                        string newName = entity.groupName;
                        foreach (var planKey in item.Dict.Keys)
                        {
                            Template planTemplate = item.Dict[planKey] as Template;
                            if (planTemplate == null || planTemplate.Id != id)
                                continue;

                            // Each matching template's data file is read separately; files without
                            // a Tag entry are left alone.
                            Hashtable resultHash = SerializeFormatHelper.ReadUserModuleData(planTemplate.DataFile);
                            if (!resultHash.ContainsKey(ModuleDataType.Tag))
                            {
                                continue;
                            }
                            string str = resultHash[ModuleDataType.Tag] == null ? "" : resultHash[ModuleDataType.Tag].ToString();
                            string[] strArr = str.Split(new string[] { "|" }, StringSplitOptions.None);
                            if (strArr.Length > 2)
                            {
                                // Files whose third Tag field already equals the new code are
                                // neither written nor uploaded.
                                if (strArr[2] == entity.newCriteriaCode)
                                    continue;
                                strArr[2] = entity.newCriteriaCode;

                                resultHash[ModuleDataType.Tag] = string.Join("|", strArr);
                                LogUtility.LogTableMessage("数据中心：init 更新模板【" + planTemplate.Name + "】旧业绩基准=" + str + " 新业绩基准=" + resultHash[ModuleDataType.Tag]?.ToString());
                                string fileName = PathUtility.UserModulesDataPath(planTemplate.DataFile);
                                SerializeFormatHelper.WriteFile(fileName, resultHash);
                                UpDownFile.Intance.UploadTemplateDataFile(planTemplate.Name, planTemplate.DataFile);
                            }

                            resultHash = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                }
            }));
        }

        #region
        /// <summary>
        /// 取消计划模板
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="templateId"></param>
        public void DeletePlanTemplate(BrowserType browserType, string templateId)
        {
            // Removes from the plan node the entry whose Template Id matches; the break after the
            // removal stops the Keys enumeration over the changed Dict. Only the node entry is
            // removed here, and Save runs only when something was removed.
            CollectIndicatorItem item = GetPlanTemplate(browserType);
            if (item == null) return;
            bool isDelete = false;
            foreach (var key in item.Dict.Keys)
            {
                Template t = item.Dict[key] as Template;
                if (t.Id != templateId)
                    continue;

                isDelete = true;
                item.Dict.Remove(key);
                item.DictKeyList.Remove(key);
                break;
            }

            if (isDelete)
                Save(OperatorType.Move, CollectIndicator.IndicatorType.Template);
        }
        #endregion

        #region
        /// <summary>
        /// 获取计划模板中模板的名称
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetNewNameForPlanTemplate(BrowserType browserType, string name)
        {
            // Returns name unchanged when there is no plan node; otherwise the first of name,
            // name(1), name(2)... that is not yet a key in the plan node.
            CollectIndicatorItem item = GetPlanTemplate(browserType);
            if (item == null) return name;
            return GetNoRepeatName(name, item);
        }

        /// <summary>
        /// Runs only when the Dict and DictKeyList counts differ. It drops listed names that have
        /// no Dict entry; Dict keys missing from the list are not added. Example: Dict {A, B} with
        /// list [A, X, B] becomes [A, B].
        /// </summary>
        private void CheckSame(CollectIndicatorItem item)
        {
            if (item.Dict.Count == item.DictKeyList.Count)
                return;

            for (int i = 0; i < item.DictKeyList.Count; i++)
            {
                string name = item.DictKeyList[i];
                if (!item.Dict.ContainsKey(name))
                {
                    item.DictKeyList.Remove(name);
                    // The i-- makes up for the removal, so the element that moved into position i
                    // is checked next.
                    i--;
                }
            }
        }
        /// <summary>
        /// Checks only the given node's Dict keys. Example: with "R" and "R(1)" taken, the result
        /// is "R(2)".
        /// </summary>
        private string GetNoRepeatName(string name, CollectIndicatorItem item)
        {
            string newName = name;
            int i = 0;
            while (item.Dict.ContainsKey(newName))
            {
                i++;
                newName = name + "(" + i.ToString() + ")";
            }
            return newName;
        }




        /// <summary>
        /// 获取计划模板
        /// </summary>
        /// <returns></returns>
        public CollectIndicatorItem GetPlanTemplate(BrowserType browserType)
        {
            // Finds the node with Id PlanTemplate_id_str in the template tree and normalizes it
            // with CheckSame on every call. GetTemplateDict creates that node only for STOCK, so
            // other types get null unless their loaded data holds one.
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict = GetItemDict(browserType, CollectIndicator.IndicatorType.Template);
            CollectIndicatorItem item = null;
            foreach (var i in itemDict[browserType])
            {
                if (i.Id != CollectIndicatorConst.PlanTemplate_id_str)
                    continue;

                item = i;
                CheckSame(item);
                break;
            }
            return item;
        }
        /// <summary>
        /// 从地址中解析模板标识
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public string AnalysisUrl(string url)
        {
            // Splits on "&" and takes the text after "=" in a part that starts with "templateId";
            // a later such part overrides an earlier one. Example: a URL ending "&templateId=abc"
            // gives "abc". With no such part the result is "".
            if (string.IsNullOrEmpty(url))
                return "";
            string[] strArr = url.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
            if (strArr.Length == 0)
                return "";
            string id = "";
            for (int i = 0; i < strArr.Length; i++)
            {
                string str = strArr[i];
                if (!str.StartsWith("templateId"))
                    continue;
                string[] strid = str.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);

                // A part with nothing after "=" splits into one piece and is ignored.
                if (strid.Length > 1)
                {
                    id = strid[1];
                }
            }
            if (string.IsNullOrEmpty(id))
                return "";
            else
                return id;
        }
        #endregion

        /// <summary>
        /// 系统模板
        /// </summary>
        private const string systemTemplateUserId = "3724056911442674";
        /// <summary>
        /// 是系统模板用户，可以看系统模板
        /// </summary>
        public bool IsSystemTemplateUser
        {
            // True only when the signed-in user id equals the fixed systemTemplateUserId. When
            // true, GetSystemTemplateDict returns an empty dictionary and the cached path of
            // GetTemplateDict does not add the STOCK plan node.
            get { return systemTemplateUserId == Authentication.UserID; }
        }
        #endregion

        #region 目录创建

        /// <summary>
        /// Rotates the stored backup slot number through 1 to 10: the next slot is the stored value
        /// plus one, and 10 or any value outside 1 to 9 gives 1. Example: stored 3 returns 4;
        /// stored 10 returns 1. If reading fails, 1 is returned and nothing is saved.
        /// </summary>
        private int GetCopyNumber()
        {
            int userDataNumber = 1;
            try
            {
                int number = SerializeFormatHelper.GetCopyNumber();
                switch (number)
                {
                    case 1: userDataNumber = 2; break;
                    case 2: userDataNumber = 3; break;
                    case 3: userDataNumber = 4; break;
                    case 4: userDataNumber = 5; break;
                    case 5: userDataNumber = 6; break;
                    case 6: userDataNumber = 7; break;
                    case 7: userDataNumber = 8; break;
                    case 8: userDataNumber = 9; break;
                    case 9: userDataNumber = 10; break;
                    case 10: userDataNumber = 1; break;
                    default: break;
                }
                SerializeFormatHelper.SaveCopyNumber(userDataNumber);

            }
            catch
            { }
            return userDataNumber;
        }
        /// <summary>
        /// 重新加载模板
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="isFirst"></param>
        /// <returns></returns>
        public Dictionary<BrowserType, List<CollectIndicatorItem>> ReLoadTemplate(Dictionary<BrowserType, List<CollectIndicatorItem>> dict, bool isFirst)
        {
            // Before saving, copies the current template file and its backup into their copy
            // folders under the rotating slot number, so each file has at most ten numbered
            // copies; copy errors are ignored. Example: slot 4 writes "CusTemplate_4.tl" and
            // "BackTemplate_4.tls".
            try
            {
                try
                {
                    int number = GetCopyNumber();
                    string fileName = "CusTemplate_" + number.ToString() + ".tl";
                    if (File.Exists(PathUtility.UserTemplatePath))
                        File.Copy(PathUtility.UserTemplatePath, Path.Combine(PathUtility.UserTemplateCopyPath, fileName), true);
                    string fileNameBack = "BackTemplate_" + number.ToString() + ".tls";
                    if (File.Exists(PathUtility.UserTemplateBackPath))
                        File.Copy(PathUtility.UserTemplateBackPath, Path.Combine(PathUtility.UserTemplateBackCopyPath, fileNameBack), true);
                }
                catch
                { }
                // Only with isFirst does the passed dictionary replace templateDict; otherwise the
                // current one is saved as it is.
                if (isFirst)
                    templateDict = dict;
                // With isUpLoad false, the files are written and CollectIndicatorChanged is
                // raised, but nothing is uploaded.
                Save(OperatorType.Collect, CollectIndicator.IndicatorType.Template, false);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("重新加载模板" + ex.Message + ex.StackTrace);
            }
            return templateDict;
        }
        /// <summary>
        /// 重新加载收藏指标
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        public Dictionary<BrowserType, List<CollectIndicatorItem>> ReLoadCollect(Dictionary<BrowserType, List<CollectIndicatorItem>> dict)
        {
            try
            {
                // Replaces the collection tree and writes it without uploading; the dictionary
                // returned is the one just stored.
                collectIndicatorDict = dict;
                Save(OperatorType.Collect, CollectIndicator.IndicatorType.CollectIndicator, false);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("重新加载收藏指标" + ex.Message + ex.StackTrace);
            }
            return collectIndicatorDict;
        }
        /// <summary>
        /// 重新加载自定义指标
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        public Dictionary<BrowserType, List<CollectIndicatorItem>> ReLoadCustomer(Dictionary<BrowserType, List<CollectIndicatorItem>> dict)
        {
            try
            {
                // Replaces the customer tree and writes it without uploading; the dictionary
                // returned is the one just stored.
                customerIndicatorDict = dict;
                Save(OperatorType.Collect, CollectIndicator.IndicatorType.CustomerIndicator, false);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("重新加载自定义指标" + ex.Message + ex.StackTrace);
            }
            return customerIndicatorDict;
        }

        #endregion

        /// <summary>
        /// 根据打开界面类型取得对应list 
        /// </summary>
        /// <param name="browserType"></param>
        /// <returns></returns>
        public Dictionary<BrowserType, List<CollectIndicatorItem>> GetItemDict(BrowserType browserType,
            CollectIndicator.IndicatorType itemType)
        {
            // Maps a browser type and a tree kind to the cached dictionary, loading it on first
            // use. For the first three kinds the result is the shared field itself, so changes to
            // its lists are what Save writes.
            switch (browserType)
            {
                case BrowserType.STOCK:
                case BrowserType.FUND:
                case BrowserType.BOND:
                case BrowserType.FUTURE:
                case BrowserType.INDEX:
                case BrowserType.Option:
                case BrowserType.New3Board:
                case BrowserType.Combination:// 组合浏览器
                case BrowserType.FinancialCompare:// 财务纵横
                case BrowserType.BankFinancial:
                case BrowserType.BrokerageFinancial:
                case BrowserType.InsuranceFinancial:
                case BrowserType.SunshinePrivate:
                case BrowserType.TrustFinancial:
                case BrowserType.Block:// 板块浏览器
                case BrowserType.Broker:// 券商
                case BrowserType.BrokerFinancialCompare://券商财务纵横
                case BrowserType.Issuer:
                case BrowserType.FundManager://基金经理数据浏览器
                case BrowserType.LocalDebt://地方债务数据浏览器
                case BrowserType.REITS:
                case BrowserType.Pensions://年金养老金数据浏览器
                    switch (itemType)
                    {
                        case CollectIndicator.IndicatorType.CollectIndicator:
                            return GetCollectedIndicator(browserType);
                        case CollectIndicator.IndicatorType.CustomerIndicator:
                            return GetCustomerDict(browserType);
                        case CollectIndicator.IndicatorType.Template:
                            return GetTemplateDict(browserType);
                        case CollectIndicator.IndicatorType.SystemTemplate:
                            return GetSystemTemplateDict(browserType);
                        default: break;
                    }
                    break;

                // BLOCKSEQUENCE has templates only; any other kind requested for it falls through
                // to an empty dictionary.
                case BrowserType.BLOCKSEQUENCE:
                    switch (itemType)
                    {
                        case CollectIndicator.IndicatorType.Template:
                            return GetTemplateDict(browserType);
                        default: break;
                    }
                    break;
            }

            // Any other combination gets a new empty dictionary, so callers that index it by
            // browser type throw KeyNotFoundException.
            return new Dictionary<BrowserType, List<CollectIndicatorItem>>();
        }

        #region 是否已加载过  
        /// <summary>
        /// 收藏指标
        /// </summary>
        /// <param name="browserType"></param>
        /// <returns></returns>
        private bool OperatorCollect(BrowserType browserType)
        {
            // Repairs an already loaded collection tree for one type and reports whether it wrote
            // the files. Callers reach it only when the type's list exists, so the direct indexing
            // below finds it.
            if (collectIndicatorDict == null || collectIndicatorDict.Count == 0)
                return false;

            bool isSave = false;

            if (browserType == BrowserType.Block)
            {
                bool isOldBlock = false;
                // Only the first node whose Mark is the block root id is examined. If its Id is
                // the literal "27", it is rewritten to BlockBrowser_Id, so lookups by that id find
                // it.
                foreach (var item in collectIndicatorDict[browserType])
                {
                    if (item.Mark != CollectIndicatorConst.BlockBrowser_Id.ToString())
                        continue;

                    if (item.Id == "27")
                    {
                        isOldBlock = true;
                        item.Id = CollectIndicatorConst.BlockBrowser_Id.ToString();
                    }
                    break;
                }
                if (isOldBlock)
                {
                    SerializeFormatHelper.CollectionIndicator(collectIndicatorDict);
                    SerializeFormatHelper.SaveUserData(collectIndicatorDict, PathUtility.UserCollectIndicatorBackPath);
                    isSave = true;
                }
            }

            if (browserType == BrowserType.STOCK)
            {
                List<CollectIndicatorItem> itemList = collectIndicatorDict[browserType];
                bool hasHuShen = false;
                bool hasGanggu = false;
                bool hasQuote = false;
                bool hasLungu = false;
                List<CollectIndicatorItem> deleteItem = new List<CollectIndicatorItem>();
                // Nodes whose Id parses to one of the four STOCK root ids are kept and flagged.
                // Other nodes with an Id of at most six characters are removed; longer Ids, such
                // as Guid folders, are kept.
                foreach (var cate in itemList)
                {
                    int cateId = 0;
                    if (int.TryParse(cate.Id, out cateId))
                    {
                        if (cateId == CollectIndicatorConst.GuPiao_HuShen_Id)
                        {
                            hasHuShen = true;
                            continue;
                        }
                        if (cateId == CollectIndicatorConst.GuPiao_GangGuMeiGu_Id)
                        {
                            hasGanggu = true;
                            continue;
                        }
                        if (cateId == CollectIndicatorConst.GuPiao_Quote_Id)
                        {
                            hasQuote = true;
                            continue;
                        }
                        if (cateId == CollectIndicatorConst.GuPiao_LunGu_Id)
                        {
                            hasLungu = true;
                            continue;
                        }
                    }
                    if (cate.Id.Length > 6)
                        continue;
                    deleteItem.Add(cate);
                }

                bool isAdd = false;
                foreach (var item in deleteItem)
                {
                    // Removing a node also drops its entries, since they live in that node's Dict.
                    itemList.Remove(item);
                    isAdd = true;
                }

                // Missing roots are recreated with child types 0 to 3, the same indexes
                // GetNodeName uses for the four STOCK names.
                if (!hasHuShen)
                {
                    isAdd = true;
                    var item = CreateCollectIndicatorItem(browserType, "0", 0, "");
                    collectIndicatorDict[browserType].Add(item);
                }
                if (!hasGanggu)
                {
                    isAdd = true;
                    var item = CreateCollectIndicatorItem(browserType, "0", 1, "");
                    collectIndicatorDict[browserType].Add(item);
                }
                if (!hasQuote)
                {
                    isAdd = true;
                    var item = CreateCollectIndicatorItem(browserType, "0", 2, "");
                    collectIndicatorDict[browserType].Add(item);
                }
                if (!hasLungu)
                {
                    isAdd = true;
                    var item = CreateCollectIndicatorItem(browserType, "0", 3, "");
                    collectIndicatorDict[browserType].Add(item);
                }
                if (isAdd)
                {
                    SerializeFormatHelper.CollectionIndicator(collectIndicatorDict);
                    SerializeFormatHelper.SaveUserData(collectIndicatorDict, PathUtility.UserCollectIndicatorBackPath);
                    isSave = true;
                }
            }

            if (browserType == BrowserType.FinancialCompare)
            {
                List<CollectIndicatorItem> itemList = collectIndicatorDict[browserType];
                bool hasA = false;
                bool hasB = false;
                List<CollectIndicatorItem> deleteItem = new List<CollectIndicatorItem>();
                // Same rule as for STOCK, applied to the two FinancialCompare roots.
                foreach (var cate in itemList)
                {
                    int cateId = 0;
                    if (int.TryParse(cate.Id, out cateId))
                    {
                        if (cateId == CollectIndicatorConst.Financial_Id)
                        {
                            hasA = true;
                            continue;
                        }
                        if (cateId == CollectIndicatorConst.Financial_Id1)
                        {
                            hasB = true;
                            continue;
                        }
                    }
                    if (cate.Id.Length > 6)
                        continue;
                    deleteItem.Add(cate);
                }

                bool isAdd = false;
                foreach (var item in deleteItem)
                {
                    itemList.Remove(item);
                    isAdd = true;
                }

                if (!hasA)
                {
                    isAdd = true;
                    var item = CreateCollectIndicatorItem(browserType, "0", 0, "");
                    collectIndicatorDict[browserType].Add(item);
                }
                if (!hasB)
                {
                    isAdd = true;
                    var item = CreateCollectIndicatorItem(browserType, "0", 1, "");
                    collectIndicatorDict[browserType].Add(item);
                }
                if (isAdd)
                {
                    SerializeFormatHelper.CollectionIndicator(collectIndicatorDict);
                    SerializeFormatHelper.SaveUserData(collectIndicatorDict, PathUtility.UserCollectIndicatorBackPath);
                    isSave = true;
                }
            }

            if (browserType == BrowserType.FUND)
            {
                List<CollectIndicatorItem> itemList = collectIndicatorDict[browserType];
                bool hasPensions = false;
                bool hasREIT = false;
                bool hasXiangGang = false;
                // FUND only gets the three later roots (child types 6, 7 and 8) added when they
                // are missing; nothing is removed.
                foreach (var cate in itemList)
                {
                    int cateId = 0;
                    if (int.TryParse(cate.Id, out cateId))
                    {
                        if (cateId == CollectIndicatorConst.JiJin_Pensions_Id)
                        {
                            hasPensions = true;
                        }
                        if (cateId == CollectIndicatorConst.JiJin_REIT_Id)
                        {
                            hasREIT = true;
                        }
                        if (cateId == CollectIndicatorConst.JiJin_XiangGang_Id)
                        {
                            hasXiangGang = true;
                        }
                    }
                }

                bool isAdd = false;

                if (!hasPensions)
                {
                    isAdd = true;
                    var item = CreateCollectIndicatorItem(browserType, "0", 6, "");
                    collectIndicatorDict[browserType].Add(item);
                }
                if (!hasXiangGang)
                {
                    isAdd = true;
                    var item = CreateCollectIndicatorItem(browserType, "0", 7, "");
                    collectIndicatorDict[browserType].Add(item);
                }
                if (!hasREIT)
                {
                    isAdd = true;
                    var item = CreateCollectIndicatorItem(browserType, "0", 8, "");
                    collectIndicatorDict[browserType].Add(item);
                }

                if (isAdd)
                {
                    SerializeFormatHelper.CollectionIndicator(collectIndicatorDict);
                    SerializeFormatHelper.SaveUserData(collectIndicatorDict, PathUtility.UserCollectIndicatorBackPath);
                    isSave = true;
                }
            }

            // One upload after any repair, and only when auto-sync is on.
            if (isSave)
            {
                //重新加载，同步本地指标收藏到服务器
                if (UpDownFile.Intance.IsAutoSync)
                    UpDownFile.Intance.UpLoadCollectInfoSync();
            }
            return isSave;
        }

        /// <summary>
        /// 加载收藏指标
        /// </summary>
        /// <param name="browserType"></param>
        /// <returns></returns>
        private Dictionary<BrowserType, List<CollectIndicatorItem>> GetCollectedIndicator(
            BrowserType browserType)
        {
            // Fast path: the cached tree already has a non-empty list for this type, so only the
            // repairs run.
            if (collectIndicatorDict != null &&
                collectIndicatorDict.ContainsKey(browserType) &&
                collectIndicatorDict[browserType].Count > 0)
            {
                OperatorCollect(browserType);

                return collectIndicatorDict;
            }

            // Reloads from the main file. When that yields nothing, the main file is deleted and
            // the backup is read instead.
            collectIndicatorDict = SerializeFormatHelper.GetCollectedIndicator();
            bool isAdd = false;
            if (collectIndicatorDict == null || collectIndicatorDict.Count == 0)
            {
                isAdd = true;
                try
                {
                    if (File.Exists(PathUtility.UserCollectIndicatorPath))
                        File.Delete(PathUtility.UserCollectIndicatorPath);
                }
                catch { }

                collectIndicatorDict = SerializeFormatHelper.GetUserData(PathUtility.UserCollectIndicatorBackPath);
            }

            //从备份中恢复没有，要添加新的
            if (collectIndicatorDict.ContainsKey(browserType) && collectIndicatorDict[browserType].Count > 0)
            {
                // OperatorCollect already writes both files when it returns true, so they are
                // written once more here.
                isAdd = OperatorCollect(browserType);
                if (isAdd)
                {
                    SerializeFormatHelper.CollectionIndicator(collectIndicatorDict);
                    SerializeFormatHelper.SaveUserData(collectIndicatorDict, PathUtility.UserCollectIndicatorBackPath);
                }
                return collectIndicatorDict;
            }


            // No list yet, so the default roots are built. STOCK gets four, BOND and
            // FinancialCompare two, FUND nine with ids from its prefixes through GetNodeId, and
            // every other listed type one; a type not listed gets an empty list.
            List<CollectIndicatorItem> collectIndicatorItemList = new List<CollectIndicatorItem>();

            switch (browserType)
            {
                case BrowserType.STOCK:
                    CollectIndicatorItem item = CreateCollectIndicatorItem(browserType, "0", 0, "");
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 1, "");
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 2, "");
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 3, "");
                    collectIndicatorItemList.Add(item);
                    break;
                case BrowserType.BOND:
                    item = CreateCollectIndicatorItem(browserType, "0", 0, "");
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 1, "");
                    collectIndicatorItemList.Add(item);
                    break;
                case BrowserType.FUND:
                    item = CreateCollectIndicatorItem(browserType, "0", 0, JIJINcode);
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 1, QUANSHANGcode);
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 2, YANGGUANGcode);
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 3, BAOXIANcode);
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 4, BANKcode);
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 5, XINTUOcode);
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 6, PensionCode);
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 7, JiJin_XiangGangCode);
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 8, JiJin_REITCode);
                    collectIndicatorItemList.Add(item);
                    break;
                case BrowserType.FinancialCompare:
                    item = CreateCollectIndicatorItem(browserType, "0", 0, "");
                    collectIndicatorItemList.Add(item);
                    item = CreateCollectIndicatorItem(browserType, "0", 1, "");
                    collectIndicatorItemList.Add(item);
                    break;
                case BrowserType.FUTURE:
                case BrowserType.INDEX:
                case BrowserType.Option:
                case BrowserType.New3Board:
                case BrowserType.Combination:
                case BrowserType.BankFinancial:
                case BrowserType.BrokerageFinancial:
                case BrowserType.InsuranceFinancial:
                case BrowserType.SunshinePrivate:
                case BrowserType.TrustFinancial:
                case BrowserType.Block:
                case BrowserType.Broker:
                case BrowserType.BrokerFinancialCompare:
                case BrowserType.Issuer:
                case BrowserType.FundManager:
                case BrowserType.LocalDebt:
                case BrowserType.REITS:
                case BrowserType.Pensions:
                    item = CreateCollectIndicatorItem(browserType, "0", 0, "");
                    collectIndicatorItemList.Add(item);
                    break;
            }
            // Replaces any existing empty list for the type, then writes both files.
            collectIndicatorDict[browserType] = collectIndicatorItemList;

            SerializeFormatHelper.CollectionIndicator(collectIndicatorDict);
            SerializeFormatHelper.SaveUserData(collectIndicatorDict, PathUtility.UserCollectIndicatorBackPath);
            return collectIndicatorDict;
        }

        /// <summary>
        /// 获取自定义指标
        /// </summary>
        /// <param name="browserType"></param>
        /// <returns></returns>
        private Dictionary<BrowserType, List<CollectIndicatorItem>> GetCustomerDict(
            BrowserType browserType)
        {
            // Uses the cache whenever the type's key exists, even with an empty list.
            if (customerIndicatorDict != null && customerIndicatorDict.ContainsKey(browserType))
                return customerIndicatorDict;

            customerIndicatorDict = SerializeFormatHelper.GetCustomerIndicator();
            bool isAdd = false;
            // When the main file yields nothing, the main file is deleted and the backup file is
            // read instead.
            if (customerIndicatorDict == null || customerIndicatorDict.Count == 0)
            {
                isAdd = true;
                try
                {
                    if (File.Exists(PathUtility.UserCustomerIndicatorPath))
                        File.Delete(PathUtility.UserCustomerIndicatorPath);
                }
                catch { }

                customerIndicatorDict = SerializeFormatHelper.GetUserData(PathUtility.UserCustomerIndicatorBackPath);
            }

            bool isRefresh = false;
            // A type seen for the first time gets a single root with Pid "0", Id
            // CustomerIndicator_Id and Mark equal to its Id.
            if (!customerIndicatorDict.ContainsKey(browserType))
            {
                List<CollectIndicatorItem> itemList = new List<CollectIndicatorItem>();
                CollectIndicatorItem item = new CollectIndicatorItem()
                {
                    Pid = "0",
                    Id = CollectIndicatorConst.CustomerIndicator_Id.ToString(),
                    Name = CustomerIndicatorRootName
                };
                item.Mark = item.Id;
                itemList.Add(item);
                customerIndicatorDict.Add(browserType, itemList);
                isRefresh = true;
            }

            // Merges legacy customer indicators, keyed by CategoryName, into the root of each
            // browser type already present. This runs on every load from disk.
            Dictionary<BrowserType, List<IndicatorEntity>> oldIndDict
                = SerializeFormatHelper.GetOldCustomerIndicator();
            foreach (var outBrowserType in oldIndDict.Keys)
            {
                if (!customerIndicatorDict.ContainsKey(outBrowserType))
                    continue;
                List<CollectIndicatorItem> itemList = customerIndicatorDict[outBrowserType];
                CollectIndicatorItem cateItem = null;
                foreach (var item in itemList)
                {
                    if (item.Id != CollectIndicatorConst.CustomerIndicator_Id.ToString())
                        continue;
                    cateItem = item;
                    break;
                }

                if (cateItem == null)
                    continue;

                foreach (var ind in oldIndDict[outBrowserType])
                {
                    // customerIndicatorDict already holds outBrowserType here, so this call's
                    // GetItemDict returns the cached dictionary instead of loading again. Names
                    // already listed in any node are skipped, so a legacy entry is added once.
                    CollectIndicatorItem isExistItem = IsCustomerIndicatorExist(outBrowserType, CollectIndicator.IndicatorType.CustomerIndicator, ind.CategoryName);
                    if (isExistItem != null)
                        continue;

                    isRefresh = true;
                    cateItem.Dict[ind.CategoryName] = ind;
                    if (!cateItem.DictKeyList.Contains(ind.CategoryName))
                        cateItem.DictKeyList.Add(ind.CategoryName);
                }
            }

            // Writes both files when anything was added, or when the data came from the backup, so
            // that the main file is recreated.
            if (!isRefresh)
            {
                if (isAdd)
                {
                    SerializeFormatHelper.SaveCustomerIndicator(customerIndicatorDict);
                    SerializeFormatHelper.SaveUserData(customerIndicatorDict, PathUtility.UserCustomerIndicatorBackPath);
                }
                return customerIndicatorDict;
            }

            SerializeFormatHelper.SaveCustomerIndicator(customerIndicatorDict);
            SerializeFormatHelper.SaveUserData(customerIndicatorDict, PathUtility.UserCustomerIndicatorBackPath);
            return customerIndicatorDict;
        }

        /// <summary>
        /// 加载模板、报表
        /// </summary>
        /// <param name="browserType"></param>
        /// <returns></returns>
        private Dictionary<BrowserType, List<CollectIndicatorItem>> GetTemplateDict(
            BrowserType browserType)
        {
            // The cached path needs a non-empty list; a null or empty list falls through to a
            // reload from disk.
            if (templateDict != null && templateDict.ContainsKey(browserType))
            {

                if (templateDict[browserType] != null && templateDict[browserType].Count > 0)
                {
                    // For STOCK and any user other than the system template user, a missing plan
                    // node is added and both files are written, without upload or change event.
                    if (browserType == BrowserType.STOCK && IsSystemTemplateUser == false)
                    {
                        bool isHasPlanTemplate = false;
                        var itemListStock = templateDict[browserType];
                        for (int i = 0; i < itemListStock.Count; i++)
                        {
                            if (itemListStock[i].Id == CollectIndicatorConst.PlanTemplate_id_str)
                            {
                                isHasPlanTemplate = true;
                                break;
                            }
                        }
                        if (!isHasPlanTemplate)
                        {
                            CollectIndicatorItem item = new CollectIndicatorItem()
                            {
                                Pid = "0",
                                Id = CollectIndicatorConst.PlanTemplate_id_str,
                                Name = CollectIndicator.PlanTemplateName
                            };
                            item.Mark = item.Id;
                            itemListStock.Add(item);
                            SerializeFormatHelper.SaveTemplate(templateDict);
                            SerializeFormatHelper.SaveUserData(templateDict, PathUtility.UserTemplateBackPath);
                        }
                    }
                    return templateDict;
                }
            }


            // Reloads from the main file. When that yields nothing, the main file is deleted and
            // the backup is read.
            templateDict = SerializeFormatHelper.GetTemplate();
            bool isAdd = false;
            if (templateDict == null || templateDict.Count == 0)
            {
                isAdd = true;
                try
                {
                    if (File.Exists(PathUtility.UserTemplatePath))
                        File.Delete(PathUtility.UserTemplatePath);
                }
                catch { }

                templateDict = SerializeFormatHelper.GetUserData(PathUtility.UserTemplateBackPath);
            }

            CollectIndicatorItem rootItem = null;
            bool isAddTemplateItem = false;
            Dictionary<string, object> nameObjDict = new Dictionary<string, object>();
            // hasPlanTemplateItem stays true while no node has Id Template_Id_Str, which means the
            // user template root is missing.
            bool hasPlanTemplateItem = true;
            bool hasPlanStockTemplate = false;
            if (templateDict.ContainsKey(browserType))
            {
                foreach (var t in templateDict[browserType])
                {
                    if (t.Id == CollectIndicatorConst.Template_Id_Str)
                    {
                        hasPlanTemplateItem = false;
                        rootItem = t;
                    }

                    if (t.Id == CollectIndicatorConst.PlanTemplate_id_str && browserType == BrowserType.STOCK)
                    {
                        hasPlanStockTemplate = true;
                    }

                    // nameObjDict collects every entry of every node by name, with a later node
                    // overwriting an earlier same-name entry. It is handed to LoadOldTemplate
                    // together with the user root.
                    if (t.Dict != null && t.Dict.Count > 0)
                    {
                        foreach (var key in t.Dict.Keys)
                        {
                            nameObjDict[key] = t.Dict[key];
                        }
                    }
                }
            }

            //有分类，无分类下的模板
            if (hasPlanTemplateItem)
            {
                // With no user root, the type's whole list is replaced by a list holding only a
                // new root, so the nodes loaded for it are dropped.
                List<CollectIndicatorItem> itemList = new List<CollectIndicatorItem>();
                CollectIndicatorItem item = new CollectIndicatorItem()
                {
                    Pid = "0",
                    Id = CollectIndicatorConst.Template_Id_Str,
                    Name = CollectIndicator.TemplateName
                };
                item.Mark = item.Id;
                rootItem = item;
                itemList.Add(item);
                if (templateDict.ContainsKey(browserType))
                    templateDict[browserType] = itemList;
                else
                    templateDict.Add(browserType, itemList);
                isAddTemplateItem = true;
            }

            //新版模板中要增加计划模板项目,没有计划模板的时候创建
            if (hasPlanStockTemplate == false && browserType == BrowserType.STOCK)
            {
                // STOCK gets a plan node when the loaded data had none, whoever the user is.
                CollectIndicatorItem item = new CollectIndicatorItem()
                {
                    Pid = "0",
                    Id = CollectIndicatorConst.PlanTemplate_id_str,
                    Name = CollectIndicator.PlanTemplateName
                };
                item.Mark = item.Id;
                templateDict[browserType].Add(item);
                isAddTemplateItem = true;
            }

            // The files are written when a node was added or the backup was used; LoadOldTemplate
            // runs in both paths.
            if (!isAddTemplateItem)
            {
                if (isAdd)
                {
                    SerializeFormatHelper.SaveTemplate(templateDict);
                    SerializeFormatHelper.SaveUserData(templateDict, PathUtility.UserTemplateBackPath);
                }
                LoadOldTemplate(browserType, rootItem, nameObjDict);
                return templateDict;
            }

            SerializeFormatHelper.SaveTemplate(templateDict);
            SerializeFormatHelper.SaveUserData(templateDict, PathUtility.UserTemplateBackPath);
            LoadOldTemplate(browserType, rootItem, nameObjDict);
            return templateDict;
        }

        /// <summary>
        /// Converts one old stock-filter data file into the template's DataFile under the user
        /// module path, then uploads the template; errors are only logged.
        /// </summary>
        private void SaveOldFilterTemplate(Template template, string oldDataFile)
        {
            try
            {
                Hashtable resultHash = SerializeFormatHelper.ReadOldStockFilterTemplate(oldDataFile);
                string filePath = PathUtility.UserModulesDataPath(template.DataFile);
                SerializeFormatHelper.WriteFile(filePath, resultHash);
                UpDownFile.Intance.UpLoadTemplateSingle(template);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：旧版条件选股模板数据转化为新版数据格式 " + ex.Message + ex.StackTrace);
            }
        }

        private Dictionary<BrowserType, List<CollectIndicatorItem>> GetSystemTemplateDict(
            BrowserType browserType)
        {
            // The system template user gets an empty dictionary. Otherwise the cached field is
            // used when it holds the type; else SerializeFormatHelper is read on each call, and
            // the result is not stored in the field.
            if (IsSystemTemplateUser)
                return new Dictionary<BrowserType, List<CollectIndicatorItem>>();

            if (systemTemlateDict != null && systemTemlateDict.ContainsKey(browserType))
                return systemTemlateDict;

            return SerializeFormatHelper.GetSystemTemplate();
        }

        #endregion

        /// <summary>
        /// 编辑自定义指标名字,模板名字时用，只修改简称即显示名称
        /// </summary>
        public object EditItem(BrowserType browserType, CollectIndicator.IndicatorType itemType,
            string rootId, string catalogId, string oldName, string newName, string modelDes = "")
        {
            // The search is limited to the rootId node and its descendants. Only the first node
            // whose Id is catalogId and whose Dict holds oldName is changed.
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                            = GetItemDict(browserType, itemType);

            List<CollectIndicatorItem> retItemList_local = new List<CollectIndicatorItem>();
            foreach (var item in itemDict[browserType])
            {
                if (item.Id != rootId)
                    continue;
                retItemList_local.Add(item);
                GetCatelog(itemDict[browserType], item.Id, retItemList_local);
            }

            object obj = null;

            foreach (var item in retItemList_local)
            {
                if (item.Id != catalogId || !item.Dict.ContainsKey(oldName))
                    continue;

                // Templates: the same object gets the new Name and ModelDes, so a caller that
                // omits modelDes stores "" as the description. The key is replaced at the same
                // index in DictKeyList to keep the order.
                if (itemType == CollectIndicator.IndicatorType.Template)
                {
                    Template template = item.Dict[oldName] as Template;
                    template.Name = newName;
                    template.ModelDes = modelDes;

                    item.Dict.Remove(oldName);
                    if (item.DictKeyList != null && item.DictKeyList.Count > 0)
                    {
                        for (int i = 0; i < item.DictKeyList.Count; i++)
                        {
                            if (item.DictKeyList[i] != oldName)
                                continue;
                            item.DictKeyList[i] = newName;
                            break;
                        }
                    }

                    if (item.Dict.ContainsKey(newName))
                        item.Dict[newName] = template;
                    else
                    {
                        item.Dict.Add(newName, template);
                    }
                    obj = template;
                }
                else
                {
                    // Indicators: CategoryName follows the new name only when CustomIndicator is
                    // set. The entry is then persisted through DataCore.
                    IndicatorEntity indicatorEntity = item.Dict[oldName] as IndicatorEntity;
                    item.Dict.Remove(oldName);

                    if (indicatorEntity.CustomIndicator != null)
                    {
                        indicatorEntity.CategoryName = newName;
                    }

                    if (item.DictKeyList != null && item.DictKeyList.Count > 0)
                    {
                        for (int i = 0; i < item.DictKeyList.Count; i++)
                        {
                            if (item.DictKeyList[i] != oldName)
                                continue;
                            item.DictKeyList[i] = newName;
                            break;
                        }
                    }

                    if (item.Dict.ContainsKey(newName))
                        item.Dict[newName] = indicatorEntity;
                    else
                    {
                        item.Dict.Add(newName, indicatorEntity);
                    }
                    (CalveTor.Data.DataCore.DataCore.CreateInstance()).SaveIndicatorEntityCustomer(indicatorEntity);
                    obj = indicatorEntity;
                }
                break;
            }
            // Saves whether or not anything changed. For templates, a ReName save writes the files
            // but does not upload the list, since Save uploads templates only on Move. Returns the
            // changed object, or null.
            Save(OperatorType.ReName, itemType);
            return obj;
        }

        /// <summary>
        /// 移动指标
        /// </summary>
        public bool MoveItem(BrowserType browserType, int itemType,
            string catalogId, string movingItem, string toItem, int moveType)
        {
            // Reorders one node's DictKeyList without touching Dict; moveType 1 places movingItem
            // before toItem and 3 places it after. Example: in [A, B, C, D], moving A before C
            // removes A, giving [B, C, D]; movIndex 0 is not greater than toIndex 2, so A goes in
            // at 1, giving [B, A, C, D].
            CollectIndicator.IndicatorType iType = GetIndicatorType(itemType);
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                           = GetItemDict(browserType, iType);
            List<CollectIndicatorItem> itemList = itemDict[browserType];
            CollectIndicatorItem item = null;
            foreach (var i in itemList)
            {
                if (i.Id != catalogId)
                    continue;
                item = i;
                break;
            }

            // Returns true also when nothing is moved, so the result does not report success.
            if (item == null || !item.Dict.ContainsKey(movingItem))
                return true;

            int movIndex = -1;
            int toIndex = -1;
            for (int i = 0; i < item.DictKeyList.Count; i++)
            {
                if (movingItem == item.DictKeyList[i])
                    movIndex = i;

                if (toItem == item.DictKeyList[i])
                    toIndex = i;
            }

            if (movIndex < 0 || toIndex < 0)
                return true;

            switch (moveType)
            {
                case 1:
                    item.DictKeyList.Remove(movingItem);
                    // The -1 makes up for the removal shifting toItem left when movingItem came
                    // before it. When movingItem came after, no shift happens. Example: in [A, B,
                    // C, D], moving D before B has movIndex 3 > toIndex 1, so D goes in at 1,
                    // giving [A, D, B, C].
                    item.DictKeyList.Insert(movIndex > toIndex ? toIndex : toIndex - 1, movingItem);
                    break;
                case 3:
                    item.DictKeyList.Remove(movingItem);
                    // When movingItem came before toItem, the removal already shifted toItem left,
                    // so inserting at toIndex lands right after it. Example: in [A, B, C], moving
                    // A after B gives [B, C], then insertion at 1 gives [B, A, C].
                    item.DictKeyList.Insert(movIndex > toIndex ? toIndex + 1 : toIndex, movingItem);
                    break;
            }
            // Any other moveType leaves the order unchanged, but the save still runs.
            Save(OperatorType.Move, iType);
            return true;
        }

        /// <summary>
        /// 移动指标
        /// </summary>
        public bool MoveItem(BrowserType browserType, int itemType,
            string catalogId, string movingItem, string toCatalogId)
        {
            // Moves one entry to the end of another node's order. An entry of the same name
            // already in the target is replaced.
            CollectIndicator.IndicatorType iType = GetIndicatorType(itemType);
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                           = GetItemDict(browserType, iType);
            List<CollectIndicatorItem> itemList = itemDict[browserType];
            CollectIndicatorItem item = null;
            CollectIndicatorItem toItem = null;
            foreach (var i in itemList)
            {
                if (i.Id == catalogId)
                    item = i;
                if (i.Id == toCatalogId)
                    toItem = i;
            }

            if (item == null || toItem == null)
                return true;

            if (!item.Dict.ContainsKey(movingItem))
                return true;

            object obj = item.Dict[movingItem];
            item.Dict.Remove(movingItem);
            if (item.DictKeyList.Contains(movingItem))
                item.DictKeyList.Remove(movingItem);

            if (toItem.Dict.ContainsKey(movingItem))
            {
                toItem.Dict.Remove(movingItem);
                if (toItem.DictKeyList.Contains(movingItem))
                    toItem.DictKeyList.Remove(movingItem);
            }

            // The entry is appended to DictKeyList, so it shows last in the target folder.
            toItem.Dict.Add(movingItem, obj);
            toItem.DictKeyList.Add(movingItem);
            Save(OperatorType.Move, iType);
            return true;
        }

        /// <summary>
        /// 移动指标
        /// </summary>
        public bool MoveItem(BrowserType browserType, int itemType,
            string catalogId, string movingItem, string toCatalogId, string toItem, int moveType)
        {
            // Moves an entry to another node and places it before (1) or after (3) toItem there.
            // When toItem is missing, the entry is appended and saved as Collect, which for
            // templates writes the files without uploading.
            CollectIndicator.IndicatorType iType = GetIndicatorType(itemType);
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                           = GetItemDict(browserType, iType);
            List<CollectIndicatorItem> itemList = itemDict[browserType];
            CollectIndicatorItem item = null;
            CollectIndicatorItem toCatalog = null;
            foreach (var i in itemList)
            {
                if (i.Id == catalogId)
                    item = i;
                if (i.Id == toCatalogId)
                    toCatalog = i;
            }

            if (item == null || toCatalog == null)
                return true;

            if (!item.Dict.ContainsKey(movingItem))
                return true;

            object obj = item.Dict[movingItem];
            item.Dict.Remove(movingItem);
            if (item.DictKeyList.Contains(movingItem))
                item.DictKeyList.Remove(movingItem);

            if (toCatalog.Dict.ContainsKey(movingItem))
            {
                toCatalog.Dict.Remove(movingItem);
                if (toCatalog.DictKeyList.Contains(movingItem))
                    toCatalog.DictKeyList.Remove(movingItem);
            }

            toCatalog.Dict.Add(movingItem, obj);

            int toIndex = -1;
            for (int i = 0; i < toCatalog.DictKeyList.Count; i++)
            {
                if (toCatalog.DictKeyList[i] != toItem)
                    continue;
                toIndex = i;
                break;
            }

            if (toIndex < 0)
            {
                toCatalog.DictKeyList.Add(movingItem);
                Save(OperatorType.Collect, iType);
                return true;
            }

            switch (moveType)
            {
                case 1:
                    toCatalog.DictKeyList.Insert(toIndex, movingItem);
                    break;
                case 3:
                    toCatalog.DictKeyList.Insert(toIndex + 1, movingItem);
                    break;
            }
            Save(OperatorType.Move, iType);
            return true;
        }


        /// <summary>
        /// 批量移动
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="itemType"></param>
        /// <param name="catalogIdList"></param>
        /// <param name="itemNameList"></param>
        /// <param name="toCatalogId"></param>
        /// <returns></returns>
        public bool BatchMove(BrowserType browserType, int itemType, List<string> catalogIdList,
            List<string> itemNameList, string toCatalogId)
        {
            // itemType is used twice. GetIndicatorType turns it into the tree kind, and for STOCK,
            // BOND and FUND it is also compared with root ids to limit the search to that root's
            // subtree.
            if (catalogIdList.Count == 0 && itemNameList.Count == 0)
                return true;
            CollectIndicator.IndicatorType iType = GetIndicatorType(itemType);
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                           = GetItemDict(browserType, iType);

            List<CollectIndicatorItem> retItemList_local = new List<CollectIndicatorItem>();
            switch (browserType)
            {
                case BrowserType.STOCK:
                case BrowserType.BOND:
                case BrowserType.FUND:
                    switch (browserType)
                    {
                        case BrowserType.STOCK:
                            // When itemType is one of these root ids, only that root and its
                            // descendants are used; otherwise the whole list. For FUND, only the
                            // first six root ids restrict the search.
                            if (itemType == CollectIndicatorConst.GuPiao_HuShen_Id || itemType == CollectIndicatorConst.GuPiao_GangGuMeiGu_Id
                                || itemType == CollectIndicatorConst.GuPiao_LunGu_Id)
                            {
                                foreach (var item in itemDict[browserType])
                                {
                                    if (item.Id != itemType.ToString())
                                        continue;
                                    retItemList_local.Add(item);
                                    GetCatelog(itemDict[browserType], item.Id, retItemList_local);
                                }
                            }
                            else
                            {
                                // The live list itself is used, not a copy.
                                retItemList_local = itemDict[browserType];
                            }
                            break;
                        case BrowserType.BOND:
                            if (itemType == CollectIndicatorConst.ZhaiQuan_All_Id || itemType == CollectIndicatorConst.ZhaiQuan_KeZhuanZhai_Id)
                            {
                                foreach (var item in itemDict[browserType])
                                {
                                    if (item.Id != itemType.ToString())
                                        continue;
                                    retItemList_local.Add(item);
                                    GetCatelog(itemDict[browserType], item.Id, retItemList_local);
                                }
                            }
                            else
                            {
                                retItemList_local = itemDict[browserType];
                            }
                            break;
                        case BrowserType.FUND:
                            if (itemType == CollectIndicatorConst.JiJin_Id || itemType == CollectIndicatorConst.JiJin_QuanShang_Id ||
                                itemType == CollectIndicatorConst.JiJin_YangGuang_Id || itemType == CollectIndicatorConst.JiJin_BaoXian_Id ||
                                itemType == CollectIndicatorConst.JiJin_YinHang_Id || itemType == CollectIndicatorConst.JiJin_XinTuo_Id)
                            {
                                foreach (var item in itemDict[browserType])
                                {
                                    if (item.Id != itemType.ToString())
                                        continue;
                                    retItemList_local.Add(item);
                                    GetCatelog(itemDict[browserType], item.Id, retItemList_local);
                                }
                            }
                            else
                            {
                                retItemList_local = itemDict[browserType];
                            }
                            break;
                    }
                    break;
                default:
                    retItemList_local = itemDict[browserType];
                    break;
            }


            CollectIndicatorItem toItem = null;
            foreach (var item in retItemList_local)
            {
                if (item.Id != toCatalogId)
                    continue;
                toItem = item;
                break;
            }

            // Without the target folder in scope nothing moves and nothing is saved.
            if (toItem == null)
                return true;

            // For every node other than the target, selected non-root folders are re-parented
            // under the target, and listed entries move there, replacing same-name entries.
            foreach (var item in retItemList_local)
            {
                if (item.Id == toItem.Id)
                    continue;

                if (catalogIdList.Contains(item.Id) && item.Pid != "0")
                    item.Pid = toItem.Id;

                for (int i = 0; i < item.DictKeyList.Count; i++)
                {
                    string name = item.DictKeyList[i];
                    if (!itemNameList.Contains(name))
                        continue;

                    if (!toItem.DictKeyList.Contains(name))
                        toItem.DictKeyList.Add(name);

                    if (toItem.Dict.ContainsKey(name))
                        toItem.Dict[name] = item.Dict[name];
                    else
                        toItem.Dict.Add(name, item.Dict[name]);

                    item.Dict.Remove(name);
                    item.DictKeyList.Remove(name);

                    // The i-- makes up for the removal, so the next name is not skipped.
                    i--;
                }
            }
            Save(OperatorType.Move, iType);
            return true;
        }

        /// <summary>
        /// 批量取消收藏
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="itemNameList"></param>
        public void BatchCancelCollect(BrowserType browserType, List<string> itemNameList, string rootId)
        {
            // Removes each listed name from every node in the rootId subtree.
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                           = GetItemDict(browserType, CollectIndicator.IndicatorType.CollectIndicator);
            List<CollectIndicatorItem> itemList = itemDict[browserType];
            List<CollectIndicatorItem> retItemList_local = new List<CollectIndicatorItem>();
            foreach (var item in itemList)
            {
                if (item.Id != rootId)
                    continue;
                retItemList_local.Add(item);
                GetCatelog(itemList, item.Id, retItemList_local);
            }

            foreach (var item in retItemList_local)
            {
                foreach (var name in itemNameList)
                {
                    if (item.Dict.ContainsKey(name))
                        item.Dict.Remove(name);
                    else
                    {
                        // Without an exact key, the first key that name begins with is removed.
                        // Example: key "ROE" with name "ROE(一般企业)" removes "ROE". The break stops
                        // the enumeration once the Dict has changed.
                        foreach (var key in item.Dict.Keys)
                        {
                            if (!name.StartsWith(key))
                                continue;

                            item.Dict.Remove(key);
                            item.DictKeyList.Remove(key);
                            break;
                        }
                    }

                    // DictKeyList is cleaned separately, because the exact-key path above removes
                    // from Dict only.
                    if (item.DictKeyList.Contains(name))
                        item.DictKeyList.Remove(name);
                }
            }
            Save(OperatorType.DeleteCatalogOrIndicator, CollectIndicator.IndicatorType.CollectIndicator);
        }

        /// <summary>
        /// 批量收藏
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="indicatorList"></param>
        public void BatchCollect(BrowserType browserType, List<IndicatorEntity> indicatorList, string rootId)
        {
            // Only the node whose Id is rootId is changed. Entries are keyed by
            // CollectIndicatorName, so collecting the same indicator again replaces it instead of
            // adding a copy.
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                          = GetItemDict(browserType, CollectIndicator.IndicatorType.CollectIndicator);
            foreach (var item in itemDict[browserType])
            {
                if (item.Id != rootId)
                    continue;

                foreach (var indicator in indicatorList)
                {
                    item.Mark = item.Id;
                    string str = CollectIndicatorName(indicator);
                    item.Dict[str] = indicator;
                    if (!item.DictKeyList.Contains(str))
                        item.DictKeyList.Add(str);
                }
                break;
            }
            Save(OperatorType.Collect, CollectIndicator.IndicatorType.CollectIndicator);
        }
        /// <summary>
        /// 删除指标
        /// </summary>
        /// <returns>返回删除的指标标识切片</returns>
        public List<string> DeleteItem(BrowserType browserType, int itemType, string rootId, string name)
        {
            // Removes name from every node in the rootId subtree and returns the codes of the
            // removed indicator entries. Exceptions are logged, and the codes gathered so far are
            // returned.
            List<string> codeList = new List<string>();
            try
            {
                CollectIndicator.IndicatorType iType = GetIndicatorType(itemType);
                Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                               = GetItemDict(browserType, iType);

                List<CollectIndicatorItem> itemList = new List<CollectIndicatorItem>();
                List<CollectIndicatorItem> helper = itemDict[browserType];
                foreach (var item in helper)
                {
                    if (item.Id != rootId)
                        continue;
                    itemList.Add(item);
                    GetCatelog(helper, item.Id, itemList);
                }

                bool isUpDownFile = false;
                List<string> oldDataFileList = new List<string>();
                foreach (var item in itemList)
                {
                    if (iType == CollectIndicator.IndicatorType.Template)
                    {
                        // Templates: deleting the local data file also deletes the server copy;
                        // the macro file is handled the same way, and FilterExpress drops the
                        // template. The name, not the file, is recorded for BatchDeleteTemplate.
                        if (item.Dict.ContainsKey(name))
                        {
                            Template template = item.Dict[name] as Template;
                            oldDataFileList.Add(name);
                            item.Dict.Remove(name);
                            isUpDownFile = true;
                            string filePath = PathUtility.UserModulesDataPath(template.DataFile);
                            if (File.Exists(filePath))
                            {
                                File.Delete(filePath);
                                UpDownFile.Intance.DeleteTemplateDataFileSync(template);
                            }

                            if (!string.IsNullOrEmpty(template.MacroDataFile))
                            {
                                //如果是宏观指标，那么要删除宏观数据
                                string filePath1 = PathUtility.UserModulesDataPath(template.MacroDataFile);
                                if (File.Exists(filePath1))
                                {
                                    File.Delete(filePath1);
                                    UpDownFile.Intance.DeleteTemplateDataFileSync(template);
                                }
                            }
                            FilterExpress.Intance.DeleteTemplate(browserType, template);
                        }
                        if (item.DictKeyList.Contains(name))
                        {
                            isUpDownFile = true;
                            item.DictKeyList.Remove(name);
                        }
                    }
                    else
                    {
                        // Other kinds: the code comes from the entity's IndicatorCode, or from the
                        // text before the first comma of a string value, as in
                        // GetCollectIndicatorCodeList.
                        if (item.Dict.ContainsKey(name))
                        {
                            isUpDownFile = true;
                            object obj = item.Dict[name];
                            if (obj is IndicatorEntity)
                            {
                                IndicatorEntity indEn = obj as IndicatorEntity;
                                if (indEn != null)
                                    codeList.Add(indEn.IndicatorCode);
                            }
                            else
                            {
                                if (obj is string)
                                {
                                    string str = obj as string;
                                    if (str == null)
                                        str = "";
                                    string[] strArr = str.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                                    if (strArr.Length > 0)
                                        codeList.Add(strArr[0]);
                                }
                            }
                            item.Dict.Remove(name);
                        }
                        if (item.DictKeyList.Contains(name))
                        {
                            isUpDownFile = true;
                            item.DictKeyList.Remove(name);
                        }
                    }
                }
                // Save does not upload templates for deletions, so the template list is uploaded
                // here when anything changed and auto-sync is on.
                Save(OperatorType.DeleteCatalogOrIndicator, iType);
                if (oldDataFileList.Count > 0)
                {
                    UserTemplate.Instance.BatchDeleteTemplate(browserType, oldDataFileList);
                }
                if (isUpDownFile && UpDownFile.Intance.IsAutoSync)
                {
                    UpDownFile.Intance.UpLoadTemplateListSync(isUpDownFile);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：删除DeleteItem " + ex.Message + ex.StackTrace);
            }
            return codeList;

        }

        /// <summary>
        /// 删除模板数据文件
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="item"></param>
        private void DeleteData(BrowserType browserType, CollectIndicatorItem item)
        {
            // Deletes the local data file of each Template in the node, tells FilterExpress, then
            // empties both Dict and DictKeyList. Server copies are removed only when auto-sync is
            // on and a local file was deleted.
            if (item.Dict == null || item.Dict.Count == 0)
                return;
            bool isUpDownFile = false;
            List<Template> delTempalteList = new List<Template>();

            foreach (var key in item.Dict.Keys)
            {
                if (item.Dict[key] is Template)
                {
                    Template template = item.Dict[key] as Template;
                    string filePath = PathUtility.UserModulesDataPath(template.DataFile);
                    if (File.Exists(filePath))
                    {
                        isUpDownFile = true;
                        File.Delete(filePath);
                        delTempalteList.Add(template);
                    }

                    FilterExpress.Intance.DeleteTemplate(browserType, template);
                }
            }
            item.Dict.Clear();
            item.DictKeyList.Clear();

            if (isUpDownFile && UpDownFile.Intance.IsAutoSync)
            {
                UpDownFile.Intance.UpLoadTemplateListSync(isUpDownFile);
                if (delTempalteList.Count > 0)
                    UpDownFile.Intance.BatchDeleteTemplateDataFileSync(delTempalteList);
            }
        }

        /// <summary>
        /// 移动目录
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="itemType">
        ///     CustomerIndicator=1,
        ///     CollectIndicator=2,
        ///     Template=4
        /// </param>
        /// <param name="catalogId"></param>
        /// <param name="toCatalogId"></param>
        /// <param name="imoveType">
        ///     上方 = 1,
        ///     里面 = 2,
        ///     下方 = 3
        /// </param>
        /// <returns></returns>
        public bool MoveCatalog(BrowserType browserType, int itemType,
            string catalogId, string toCatalogId, int imoveType)
        {
            // imoveType 1 and 3 make the folder a sibling placed before or after the target; 2
            // makes it a child and leaves its list position unchanged. Roots (Pid "0") are never
            // moved. Returns false only when an exception is caught.
            int index = -1;
            try
            {
                CollectIndicator.IndicatorType iType = GetIndicatorType(itemType);
                Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                               = GetItemDict(browserType, iType);
                List<CollectIndicatorItem> itemList = itemDict[browserType];

                CollectIndicatorItem item = null;
                CollectIndicatorItem toItem = null;
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (itemList[i].Id == toCatalogId)
                    {
                        toItem = itemList[i];
                    }
                    if (itemList[i].Id == catalogId)
                    {
                        item = itemList[i];
                    }
                }

                if (item == null || toItem == null)
                    return true;
                if (item.Pid == "0")
                    return true;

                switch (imoveType)
                {
                    case 1:
                        {
                            // Example: in [R, A, B, C], moving C before A gives C the parent of A
                            // and removes C, giving [R, A, B]; C is then inserted at A's index 1,
                            // giving [R, C, A, B].
                            item.Pid = toItem.Pid;
                            itemList.Remove(item);
                            for (int i = 0; i < itemList.Count; i++)
                            {
                                if (itemList[i].Id == toCatalogId)
                                {
                                    itemList.Insert(i, item);
                                    index = i;
                                    break;
                                }
                            }
                        }
                        break;
                    case 2:
                        {
                            item.Pid = toItem.Id;
                        }
                        break;
                    case 3:
                        {
                            // After: the folder is inserted at the target's index plus one, so in
                            // [R, A, B] moving C after A gives [R, A, C, B].
                            item.Pid = toItem.Pid;
                            itemList.Remove(item);
                            for (int i = 0; i < itemList.Count; i++)
                            {
                                if (itemList[i].Id == toCatalogId)
                                {
                                    itemList.Insert(i + 1, item);
                                    index = i;
                                    break;
                                }
                            }
                        }
                        break;
                    default: break;
                }
                // Saves even when imoveType matches no case; with Move, Save uploads the template
                // list when auto-sync is on.
                Save(OperatorType.Move, iType);
                return true;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据浏览器|移动目录：" + ex.Message + Environment.NewLine +
                    ex.StackTrace + Environment.NewLine + ":" + index.ToString());
                return false;
            }
        }

        /// <summary>
        /// 添加目录
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="itemType"></param>
        public void Add(BrowserType browserType, int itemType,
            string catalogId, string catalogName)
        {
            // A new folder gets a Guid Id, Pid catalogId and Mark itemType as text, and is
            // appended to the end of the list.
            try
            {
                CollectIndicator.IndicatorType iType = GetIndicatorType(itemType);
                CollectIndicatorItem item = new CollectIndicatorItem()
                {
                    Pid = catalogId,
                    Name = catalogName
                };
                item.Id = Guid.NewGuid().ToString();
                item.Mark = itemType.ToString();
                Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                                   = GetItemDict(browserType, iType);
                itemDict[browserType].Add(item);
                Save(OperatorType.Add, iType);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("添加目录：" + ex.Message
                    + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 删除目录
        /// </summary>
        /// <returns>返回删除的指标标识切片</returns>
        public List<string> DeleteCatalog(BrowserType browserType, int itemType, string catalogId)
        {
            // Deletes every node whose Id is catalogId, together with all its descendants, and
            // returns the distinct codes of their indicator entries. Template data files go
            // through DeleteData.
            List<string> codeList = new List<string>();
            CollectIndicator.IndicatorType iType = GetIndicatorType(itemType);
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                           = GetItemDict(browserType, iType);
            List<CollectIndicatorItem> itemList = itemDict[browserType];
            for (int i = 0; i < itemList.Count; i++)
            {
                CollectIndicatorItem item = itemList[i];
                string id = item.Id;
                if (id != catalogId)
                    continue;

                foreach (var obj in item.Dict.Values)
                {
                    if (obj is IndicatorEntity)
                    {
                        IndicatorEntity indEn = obj as IndicatorEntity;
                        if (indEn != null && !codeList.Contains(indEn.IndicatorCode))
                            codeList.Add(indEn.IndicatorCode);
                    }
                    else
                    {
                        if (obj is string)
                        {
                            string str = obj as string;
                            if (str == null)
                                str = "";
                            string[] strArr = str.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                            if (strArr.Length > 0)
                            {
                                if (!codeList.Contains(strArr[0]))
                                    codeList.Add(strArr[0]);
                            }
                        }
                    }
                }

                DeleteData(browserType, item);
                // The i-- makes up for the removal before the recursive pass removes the children.
                itemList.Remove(item);
                i--;

                DeleteCatalog(browserType, id, itemList, ref codeList);
            }
            Save(OperatorType.DeleteCatalogOrIndicator, iType);
            return codeList;
        }
        /// <summary>
        /// Recursive part: removes each node whose Pid is id, gathering codes and deleting data
        /// first, then removes that node's own children.
        /// </summary>
        private void DeleteCatalog(BrowserType browserType, string id,
            List<CollectIndicatorItem> itemList, ref List<string> codeList)
        {
            for (int j = 0; j < itemList.Count; j++)
            {
                if (itemList[j].Pid != id)
                    continue;
                foreach (var obj in itemList[j].Dict.Values)
                {
                    if (obj is IndicatorEntity)
                    {
                        IndicatorEntity indEn = obj as IndicatorEntity;
                        if (indEn != null && !codeList.Contains(indEn.IndicatorCode))
                            codeList.Add(indEn.IndicatorCode);
                    }
                    else
                    {
                        if (obj is string)
                        {
                            string str = obj as string;
                            if (str == null)
                                str = "";
                            string[] strArr = str.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                            if (strArr.Length > 0)
                            {
                                if (!codeList.Contains(strArr[0]))
                                    codeList.Add(strArr[0]);
                            }
                        }
                    }
                }
                string pId = itemList[j].Id;
                DeleteData(browserType, itemList[j]);
                itemList.Remove(itemList[j]);
                j--;

                DeleteCatalog(browserType, pId, itemList, ref codeList);
            }
        }

        /// <summary>
        /// 目录下必须有项，自定义文件夹是否存在
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="itemType"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        public bool IsCatelogExist(BrowserType browserType, CollectIndicator.IndicatorType itemType, int rootId, string pid, string name)
        {
            // Looks for a folder by Name in the rootId subtree, the root itself included.
            CollectIndicatorItem item = IsExist(browserType, itemType, rootId.ToString(), name, true);
            return item != null;
        }

        /// <summary>
        /// 得到目录下的所有成员的list
        /// </summary>
        /// <param name="itemList"></param>
        /// <param name="pid"></param>
        /// <param name="itemTypeList"></param>
        private void GetCatelog(List<CollectIndicatorItem> itemList, string pid,
            List<CollectIndicatorItem> itemTypeList)
        {
            // Depth-first: each child is appended and followed by its own descendants, in list
            // order. Pid links must not form a cycle, or the recursion does not end.
            foreach (var item in itemList)
            {
                if (item.Pid != pid)
                    continue;

                itemTypeList.Add(item);
                GetCatelog(itemList, item.Id, itemTypeList);
            }
        }

        /// <summary>
        /// 重命名目录
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="itemType"></param>
        /// <param name="catalogId"></param>
        /// <param name="newName"></param>
        public void CatalogRepeatName(BrowserType browserType, CollectIndicator.IndicatorType itemType,
            string catalogId, string newName)
        {
            // An empty name or id is ignored. A missing folder still leads to a ReName save.
            if (string.IsNullOrEmpty(newName) || string.IsNullOrEmpty(catalogId))
                return;
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict
                     = GetItemDict(browserType, itemType);
            List<CollectIndicatorItem> itemList = itemDict[browserType];
            foreach (var item in itemList)
            {
                if (item.Id != catalogId)
                    continue;
                item.Name = newName;
                break;
            }
            Save(OperatorType.ReName, itemType);
        }

        #region 私有方法

        /// <summary>
        /// 创建收藏指标
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="pid"></param>
        /// <param name="childNodeType"></param>
        /// <param name="categoryCode">分类编码，
        /// 不等于“”证明是当前节点递归出来的子节点，导致id,name有问题</param>
        /// <returns></returns>
        private CollectIndicatorItem CreateCollectIndicatorItem(BrowserType browserType, string pid, int childNodeType, string categoryCode)
        {
            // The name comes from GetNodeName. The Id comes from GetNodeIdByName when there is no
            // category code, else from GetNodeId. Example: FUND, child type 1 and QUANSHANGcode
            // give the second FUND name and JiJin_QuanShang_Id. Mark equals Id.
            CollectIndicatorItem item = new CollectIndicatorItem();
            item.Pid = pid;
            item.Name = GetNodeName(browserType, childNodeType);
            item.Id = string.IsNullOrEmpty(categoryCode) ? GetNodeIdByName(browserType, item.Name) : this.GetNodeId(browserType, categoryCode).ToString() ?? "";
            item.Mark = item.Id;
            return item;
        }

        private void AddItemToDict(CollectIndicatorItem item, string name, object obj)
        {
            // Mark is set even when obj is null and nothing is added.
            item.Mark = item.Id;
            if (obj == null)
                return;
            item.Dict.Add(name, obj);
            item.DictKeyList.Add(name);
        }

        private CollectIndicatorItem IsExist(BrowserType browserType,
            CollectIndicator.IndicatorType itemType, string rootId, string name, bool isCatelog = false)
        {
            // The rootId node is checked first, then its descendants depth-first. With isCatelog,
            // folder names are compared; otherwise Dict keys. Returns the first match, or null.
            Dictionary<BrowserType, List<CollectIndicatorItem>> itemDict = GetItemDict(browserType, itemType);
            List<CollectIndicatorItem> helper = itemDict[browserType];
            List<CollectIndicatorItem> retItemList_local = new List<CollectIndicatorItem>();
            foreach (CollectIndicatorItem item in helper)
            {
                if (item.Id != rootId)
                    continue;
                retItemList_local.Add(item);
                GetCatelog(helper, item.Id, retItemList_local);
            }
            foreach (var item in retItemList_local)
            {
                if (isCatelog)
                {
                    if (item.Name != name)
                        continue;
                    return item;
                }
                if (!item.Dict.ContainsKey(name))
                    continue;
                return item;
            }
            return null;
        }

        /// <summary>
        /// Same search over a caller-supplied list instead of a loaded tree.
        /// </summary>
        public CollectIndicatorItem IsExist(List<CollectIndicatorItem> itemList,
            CollectIndicator.IndicatorType itemType, string rootId, string name, bool isCatelog = false)
        {
            List<CollectIndicatorItem> retItemList_local = new List<CollectIndicatorItem>();
            foreach (CollectIndicatorItem item in itemList)
            {
                if (item.Id != rootId)
                    continue;
                retItemList_local.Add(item);
                GetCatelog(itemList, item.Id, retItemList_local);
            }
            foreach (var item in retItemList_local)
            {
                if (isCatelog)
                {
                    if (item.Name != name)
                        continue;
                    return item;
                }
                if (!item.Dict.ContainsKey(name))
                    continue;
                return item;
            }
            return null;
        }

        public CollectIndicator.IndicatorType GetIndicatorType(int iType)
        {
            // Template is chosen by its own value or by 33; CustomerIndicator and SystemTemplate
            // by their own values. Any other number, root ids included, selects CollectIndicator.
            switch (iType)
            {
                case (int)CollectIndicator.IndicatorType.CustomerIndicator:
                    return CollectIndicator.IndicatorType.CustomerIndicator;
                case (int)CollectIndicator.IndicatorType.Template:
                case 33:
                    return CollectIndicator.IndicatorType.Template;
                case (int)CollectIndicator.IndicatorType.SystemTemplate:
                    return CollectIndicator.IndicatorType.SystemTemplate;
            }
            return CollectIndicator.IndicatorType.CollectIndicator;
        }

        /// <summary>
        /// 存储
        /// </summary>
        /// <param name="type"></param>
        private void Save(OperatorType oType, CollectIndicator.IndicatorType type, bool isUpLoad = true)
        {
            // Writes the main and backup files for the given tree. Customer and collection trees
            // upload on every operation when auto-sync and isUpLoad are both on; the template list
            // uploads only on Move. Any type other than CustomerIndicator and Template,
            // SystemTemplate included, writes the collection tree.
            switch (type)
            {
                case CollectIndicator.IndicatorType.CustomerIndicator:
                    if (customerIndicatorDict != null)
                    {
                        SerializeFormatHelper.SaveCustomerIndicator(customerIndicatorDict);
                        SerializeFormatHelper.SaveUserData(customerIndicatorDict, PathUtility.UserCustomerIndicatorBackPath);
                        //同步本地自定义指标到服务器
                        if (UpDownFile.Intance.IsAutoSync & isUpLoad)
                            UpDownFile.Intance.UpLoadCustomerInfoSync();
                    }
                    break;
                case CollectIndicator.IndicatorType.Template:
                    if (templateDict != null)
                    {
                        SerializeFormatHelper.SaveTemplate(templateDict);
                        SerializeFormatHelper.SaveUserData(templateDict, PathUtility.UserTemplateBackPath);
                        //同步本地模板列表到服务器
                        if (oType == OperatorType.Move)
                        {
                            bool isCpySystemTemplate = false;
                            if (UpDownFile.Intance.IsAutoSync & isUpLoad)
                                UpDownFile.Intance.UpLoadTemplateListSync(isCpySystemTemplate);
                        }
                    }
                    // Template listeners are notified even when templateDict is null.
                    TemplateInface.NotifyTempalateUpdate();
                    break;
                default:
                    if (collectIndicatorDict != null)
                    {
                        SerializeFormatHelper.CollectionIndicator(collectIndicatorDict);
                        SerializeFormatHelper.SaveUserData(collectIndicatorDict, PathUtility.UserCollectIndicatorBackPath);

                        //同步本地指标收藏到服务器
                        if (UpDownFile.Intance.IsAutoSync & isUpLoad)
                            UpDownFile.Intance.UpLoadCollectInfoSync();
                    }
                    break;
            }

            // Raised after every save, for every tree kind and operation.
            if (CollectIndicatorChanged != null)
                CollectIndicatorChanged(oType, type);
        }
        #endregion

        #region 获取浏览器名称
        /// <summary>
        /// 根据浏览器类型获取浏览器名称
        /// </summary>
        /// <param name="browserType"></param>
        /// <returns></returns>
        public string GetBrowserTypeString(BrowserType browserType)
        {
            // Returns "" for types without a case, such as None, so a mismatch message then shows
            // empty brackets.
            string name = "";
            switch (browserType)
            {
                case BrowserType.STOCK:
                    name = "股票数据浏览器";
                    break;
                case BrowserType.FUND:
                    name = "基金数据浏览器";
                    break;
                case BrowserType.REITS:
                    name = "REITs数据浏览器";
                    break;
                case BrowserType.BOND:
                    name = "债券数据浏览器";
                    break;
                case BrowserType.FUTURE:
                    name = "期货数据浏览器";
                    break;
                case BrowserType.BLOCKSEQUENCE:
                    name = "板块时序行情浏览器";
                    break;
                case BrowserType.INDEX:
                    name = "指数数据浏览器";
                    break;
                case BrowserType.Option:
                    name = "期权数据浏览器";
                    break;
                case BrowserType.BankFinancial:
                    name = "银行理财数据浏览器";
                    break;
                case BrowserType.BrokerageFinancial:
                    name = "券商理财数据浏览器";
                    break;
                case BrowserType.InsuranceFinancial:
                    name = "保险理财数据浏览器";
                    break;
                case BrowserType.SunshinePrivate:
                    name = "阳光私募数据浏览器";
                    break;
                case BrowserType.TrustFinancial:
                    name = "信托数据浏览器";
                    break;
                case BrowserType.New3Board:
                    name = "新三板数据浏览器";
                    break;
                case BrowserType.Combination:
                    name = "组合数据浏览器";
                    break;
                case BrowserType.Block:
                    name = "板块数据浏览器";
                    break;
                case BrowserType.Broker:
                    name = "券商数据浏览器";//券商
                    break;
                case BrowserType.FinancialCompare:
                    name = "财务纵比";
                    break;
                case BrowserType.BrokerFinancialCompare:
                    name = "券商财务纵比";
                    break;
                case BrowserType.Issuer:
                    name = "发行人数据浏览器";
                    break;
                case BrowserType.FundManager:
                    name = "基金经理数据浏览器";//基金经理
                    break;
                case BrowserType.LocalDebt:
                    name = "地方债务数据浏览器";//地方债务
                    break;
                case BrowserType.Pensions:
                    name = "年金养老金数据浏览器";//年金养老金
                    break;
                default: break;
            }
            return name;
        }
        #endregion


        /// <summary>
        /// 通知模板刷新
        /// </summary>
        public void SaveTemplateList()
        {
            // Writes and uploads the template list without raising CollectIndicatorChanged or the
            // template notification.
            if (templateDict != null)
            {
                SerializeFormatHelper.SaveTemplate(templateDict);
                SerializeFormatHelper.SaveUserData(templateDict, PathUtility.UserTemplateBackPath);
                //同步本地模板列表到服务器
                bool isCpySystemTemplate = false;
                if (UpDownFile.Intance.IsAutoSync)
                    UpDownFile.Intance.UpLoadTemplateListSync(isCpySystemTemplate);
            }
        }


        #region 指标集合变更通知 委托 事件
        /// <summary>
        /// Raised by Save with the operation and the tree kind.
        /// </summary>
        public delegate void CollectIndicatorChangedHandler(OperatorType oType, CollectIndicator.IndicatorType itemType);
        public event CollectIndicatorChangedHandler CollectIndicatorChanged;
        /// <summary>
        /// Raised by EditCustomerIndicator after the edited entity has been saved.
        /// </summary>
        public delegate void EditIndicatorHandler(IndicatorEntity indicatorEntity);
        public event EditIndicatorHandler EditIndicatorEvent;

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Skipped while an external request is active or a browser is open. ClearDict empties
            // the dictionaries in place, so any holder of the same references sees them empty.
            // Then handlers and fields are dropped and the instance is reset, so the next Intance
            // read starts fresh.
            if (DataInterface.ExternalInterface.IsRequest || CalveTor.UI.Module.CtrlStockDataCenter.HasBrowser)
                return;
            ClearDict();
            EditIndicatorEvent = null;
            CollectIndicatorChanged = null;
            collectIndicatorDict = null;
            customerIndicatorDict = null;
            templateDict = null;
            systemTemlateDict = null;
            intance = null;
            UnitDataHandle.Dispose();
            UserDataSynchronous.Instance.Dispose();
        }
        //释放内存
        public void ClearDict()
        {
            // Clears the contents without dropping the references; exceptions are only logged.
            try
            {
                if (collectIndicatorDict != null)
                    collectIndicatorDict.Clear();
                if (customerIndicatorDict != null)
                    customerIndicatorDict.Clear();
                if (templateDict != null)
                    templateDict.Clear();
                if (systemTemlateDict != null)
                    systemTemlateDict.Clear();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }
        #endregion

        #region 枚举类型

        /// <summary>
        /// 指标类型
        /// </summary>
        public enum IndicatorType
        {
            /// <summary>
            /// 无
            /// </summary>
            None = 0,
            /// <summary>
            /// 自定义指标
            /// </summary>
            CustomerIndicator = 1,
            /// <summary>
            /// 收藏指标
            /// </summary>
            CollectIndicator = 2,
            /// <summary>
            /// 模板，报表
            /// </summary>
            Template = 4,
            /// <summary>
            /// 系统模板，报表
            /// </summary>
            SystemTemplate = 5,
        }
        /// <summary>
        /// 收藏操作类型
        /// </summary>
        public enum OperatorType
        {
            /// <summary>
            /// 收藏
            /// </summary>
            Collect = 0,
            /// <summary>
            /// 重命名
            /// </summary>
            ReName = 1,
            /// <summary>
            /// 移动
            /// </summary>
            Move = 2,
            /// <summary>
            /// 删除节点
            /// </summary>
            DeleteIndicator = 3,
            /// <summary>
            /// 删除目录或指标
            /// </summary>
            DeleteCatalogOrIndicator = 4,
            /// <summary>
            /// 添加
            /// </summary>
            Add = 5,
        }
        #endregion
    }
}
