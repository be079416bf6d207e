/*
 * Hosts the stock-picker's static entry points, each taking a JSON string and returning an empty
 * string: two open the data-center page in different modes, and one copies a system template plan
 * into the user's own template. SeeSelectStock and UpdateAttention deserialize their parameter
 * into NewBroadInterface, whose ids select a category and then a plan within it.
 * BroadDataHelper.Intance supplies both the system template and the user's template, and saves the
 * user's one after a change. OpenTemplateManage and RefreshModel raise the static NotifyRefresh
 * event so that listeners reload after the template manager closes with OK.
 */
using EmAppBase;
using EmCore;
using CalveTor.Global;
using CalveTor.UI.Module.StockDevice.BroadForm;
using CalveTor.UI.Module.StockDevice.NewTemplate;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice
{
    public class BoradInterface
    {
        /// <summary>
        /// Used as the page title for every OpenPage call in this class.
        /// </summary>
        public const string BoradTitle = "新三板中心";

        /// <summary>
        /// The parameter is ignored: this always opens the data center in its create-stock mode and
        /// returns an empty string.
        /// </summary>
        public static String CreateSelectStock(string strParamter)
        {
            ServiceHelper.GetService<IApp>().OpenPage(BoradTitle, "EM://stockdatacenter?type=new3broad&createstock=stock", false);
            return "";
        }

        public static String SeeSelectStock(string strParamter)
        {
            try
            {
                NewBroadInterface broadInterface = JSONHelper.DeserializeObject<NewBroadInterface>(strParamter);
                // Only the exact string "0" maps to true; any other value, null included, maps to
                // false.
                bool isMyTem = broadInterface.isMyTem == "0" ? true : false;
                // Both ids are required, because the page URL below needs them; without either, no
                // page opens.
                if (string.IsNullOrEmpty(broadInterface.categoryid) || string.IsNullOrEmpty(broadInterface.templateId))
                    return "";
                // The query packs three values separated by "|". Since bool.ToString gives "True"
                // or "False", ids A and B with isMyTem "0" give categoryId=A|B|True.
                ServiceHelper.GetService<IApp>().OpenPage(BoradTitle, "EM://stockdatacenter?type=new3broad&categoryId=" + broadInterface.categoryid + "|" + broadInterface.templateId + "|" + isMyTem.ToString(), false);
            }
            catch (Exception ex)
            {
                // Deserialization and page errors are logged and swallowed, so the caller still
                // receives an empty string.
                LogUtility.LogTableMessage("查看选股事件：" + ex);
            }
            return "";
        }

        public static String UpdateAttention(string strParamter)
        {
            try
            {
                NewBroadInterface broadInterface = JSONHelper.DeserializeObject<NewBroadInterface>(strParamter);
                // Step one looks up the requested plan in the system template.
                BroadTemplate broadSys = BroadDataHelper.Intance.GetBroadSysTemplate();
                BroadTemplateCategory sysCategory = null;
                BroadTemplatePlan sysPlan = null;
                if (broadSys.BroadTemplateCategoryList != null)
                {
                    // Only the first category with a matching id is searched; if its plans lack
                    // the template, the loop still stops with sysPlan null. A null plan list
                    // throws, which the catch below logs.
                    foreach (BroadTemplateCategory bt in broadSys.BroadTemplateCategoryList)
                    {
                        if (bt.CategoryID != broadInterface.categoryid)
                            continue;
                        sysCategory = bt;
                        foreach (BroadTemplatePlan pl in bt.BroadTemplatePlanList)
                        {
                            if (pl.TemplateID != broadInterface.templateId)
                                continue;
                            sysPlan = pl;
                            break;
                        }
                        break;
                    }
                }

                // The user's template is left unchanged unless both the system category and its
                // plan were found.
                if (sysCategory == null || sysPlan == null)
                    return "";
                // Step two finds the user's attention category, which is the first category
                // flagged IsMyAttention.
                BroadTemplate broad = BroadDataHelper.Intance.GetBroadTemplate();
                if (broad.BroadTemplateCategoryList == null)
                    broad.BroadTemplateCategoryList = new List<BroadTemplateCategory>();
                BroadTemplateCategory attCategory = null;
                foreach (BroadTemplateCategory bt in broad.BroadTemplateCategoryList)
                {
                    if (!bt.IsMyAttention)
                        continue;
                    attCategory = bt;
                    break;
                }

                BroadTemplatePlan attPlan = null;
                // With no attention category yet, a new one is built with a fresh GUID and the
                // current user id, holding one new plan that receives the fields copied below.
                if (attCategory == null)
                {
                    attCategory = new BroadTemplateCategory()
                    {
                        BroadTemplatePlanList = new List<BroadTemplatePlan>(),
                        CategoryID = Guid.NewGuid().ToString(),
                        CategoryName = "我的关注",
                        IsMyAttention = true,
                        UserID = EmAppBase.Authentication.UniqueID,
                    };
                    attPlan = new BroadTemplatePlan();
                    attPlan.TemplateID = Guid.NewGuid().ToString();
                    // This replaces the empty list from the initializer, so the category starts
                    // with exactly one plan.
                    attCategory.BroadTemplatePlanList = new List<BroadTemplatePlan>() { attPlan };
                    broad.BroadTemplateCategoryList.Add(attCategory);
                }
                else
                {
                    // An existing plan matches only when its TemplateID equals the requested
                    // template id.
                    foreach (BroadTemplatePlan pl in attCategory.BroadTemplatePlanList)
                    {
                        if (pl.TemplateID != broadInterface.templateId)
                            continue;
                        attPlan = pl;
                        break;
                    }

                    if (attPlan == null)
                    {
                        attPlan = new BroadTemplatePlan();
                        attPlan.TemplateID = Guid.NewGuid().ToString();
                        // This adds the new plan to the category's plan list, keeping every plan
                        // already in it.
                        attCategory.BroadTemplatePlanList.Add(attPlan);
                    }
                }

                // Step three overwrites the target plan's name, links, filter elements, keyword
                // and description with the system plan's values and stamps the current user. It
                // then saves the whole user template.
                attPlan.TemplateName = sysPlan.TemplateName;
                attPlan.Socialurl = sysPlan.Socialurl;
                attPlan.PicUrl = sysPlan.PicUrl;
                attPlan.NewBroadFilterElementList = sysPlan.NewBroadFilterElementList;
                attPlan.Keyword = sysPlan.Keyword;
                attPlan.Description = sysPlan.Description;
                attPlan.UserID = Authentication.UniqueID;
                BroadDataHelper.Intance.SaveBroadTemplate();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("关注模板事件：" + ex);
            }
            return "";
        }

        public static void OpenTemplateManage()
        {
            try
            {
                // The form is shown modally, and only an OK result makes listeners refresh.
                BoradTemplateManageForm frm = new BoradTemplateManageForm(true, true);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    RefreshModel();
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("选股器-打开模板管理：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Static event raised with a null sender and null args; subscribers stay referenced until
        /// they unsubscribe.
        /// </summary>
        public static event EventHandler NotifyRefresh;

        public static void RefreshModel()
        {
            if (NotifyRefresh != null)
                NotifyRefresh(null, null);
        }

        /// <summary>
        /// 默认模板管理获取模板
        /// </summary>
        public static BroadTemplatePlan GetBroadTemplate(string categoryid, string templateId, bool isMyTem)
        {
            try
            { 
                // True reads the system template and false the user's template. This is the
                // reverse of how SeeSelectStock derives isMyTem from "0".
                BroadTemplate broadSys =isMyTem? BroadDataHelper.Intance.GetBroadSysTemplate():BroadDataHelper.Intance.GetBroadTemplate();
                if (broadSys.BroadTemplateCategoryList == null || broadSys.BroadTemplateCategoryList.Count == 0)
                    return null;

                BroadTemplatePlan plan = null;
                // Only the first category whose id matches and whose plan list is non-null is
                // searched. The inner loop does not stop at a match, so if two plans share the id
                // the last one wins. The result is null when nothing matches or anything throws.
                for (int i = 0; i < broadSys.BroadTemplateCategoryList.Count; i++)
                {
                    BroadTemplateCategory category = broadSys.BroadTemplateCategoryList[i];
                    if (category.CategoryID != categoryid || category.BroadTemplatePlanList == null)
                        continue;
                    for (int j = 0; j < category.BroadTemplatePlanList.Count; j++)
                    {
                        if (category.BroadTemplatePlanList[j].TemplateID == templateId)
                        {
                            plan = category.BroadTemplatePlanList[j];
                        }
                    }
                    break;
                }
                return plan;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Holds the fields parsed from the JSON parameter; the property names are kept exactly as the
    /// methods above read them.
    /// </summary>
    [Serializable]
    public class NewBroadInterface
    {
        public string category { get; set; }
        public string categoryid { get; set; }
        public string templateId { get; set; }
        public string isAttention { get; set; }

        /// <summary>
        /// 是否是免费默认的
        /// </summary>
        public string isMyTem { get; set; }
    }
}
