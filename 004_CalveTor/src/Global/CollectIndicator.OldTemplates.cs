using System.Collections.Generic;

namespace CalveTor.Global
{
    public partial class CollectIndicator
    {
        /// <summary>
        /// Adds the templates of the old data browser for browserType under rootItem, leaving out
        /// the names already held (nameObjDict), and saves the list when one was added.
        /// </summary>
        private void LoadOldTemplate(BrowserType browserType, CollectIndicatorItem rootItem, Dictionary<string, object> nameObjDict)
        {
            Dictionary<BrowserType, List<Template>> oldDict = UserTemplate.Instance.GetOldTemplates(browserType == BrowserType.Block);
            if (rootItem == null || !oldDict.ContainsKey(browserType))
                return;
            if (rootItem.Dict == null) rootItem.Dict = new Dictionary<string, object>();
            if (rootItem.DictKeyList == null) rootItem.DictKeyList = new List<string>();
            bool isAdd = false;
            foreach (Template template in oldDict[browserType])
            {
                if (string.IsNullOrEmpty(template.Name) || nameObjDict.ContainsKey(template.Name))
                    continue;
                rootItem.Dict[template.Name] = template;
                rootItem.DictKeyList.Add(template.Name);
                nameObjDict[template.Name] = template;
                isAdd = true;
            }
            if (!isAdd)
                return;
            SerializeFormatHelper.SaveTemplate(templateDict);
            SerializeFormatHelper.SaveUserData(templateDict, PathUtility.UserTemplateBackPath);
        }
    }
}
