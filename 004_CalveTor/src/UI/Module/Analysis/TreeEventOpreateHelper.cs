/*
 * Static helpers that turn node selections from the analysis tree into calls on the
 * CollectIndicator and UpDownFile singletons. They cover export and import of customer indicators
 * and templates, deletion, batch collecting and uncollecting, and showing description text or
 * pages. Nodes are mostly sorted by Mark, by Depth (depth 0 is skipped on export) and by IsCatalog
 * before the singleton is called. Deletions first show the user-data tip form and then upload the
 * changed category when UpDownFile's IsAutoSync is on.
 */
using System;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.UI.Base;
using System.Collections.Generic;
using CalveTor.Data.Define;
using CalveTor.DataInterface;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Tree;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;

namespace CalveTor.UI.Module.Analysis
{
    public class TreeEventOpreateHelper
    {
        /// <summary>
        /// 外部导出
        /// </summary>
        /// <param name="browser_type">浏览器类型</param>
        /// <param name="nodeList">节点数据</param>
        /// <param name="isNodeOut">是否已节点为单位导出</param>
        public static void ExportOutCustomerIndicator(BrowserType browser_type, List<TreeNode> nodeList, bool isNodeOut)
        {
            if (nodeList == null || nodeList.Count == 0) return;
            Dictionary<string, string> dict = new Dictionary<string, string>();
            //过滤掉错误的数据
            foreach (var treeNode in nodeList)
            {
                if (treeNode.Mark != CollectIndicatorConst.CustomerIndicator_Id || treeNode.Depth == 0) continue;
                dict[treeNode.Id] = treeNode.Text;
            }
            if (isNodeOut)
                CollectIndicator.Intance.BatchExportCustomerIndicatorNode(browser_type, dict);
            else
                CollectIndicator.Intance.BatchExportCustomerIndicator(browser_type, dict);
        }
        /// <summary>
        /// 外部导入
        /// </summary>
        /// <param name="browser_type">浏览器类型</param>
        /// <param name="treeNode">节点数据</param>
        /// <param name="isNodeIn">是否已节点为单位导入</param>
        public static string ExportInCustomerIndicator(BrowserType browser_type, TreeNode treeNode, bool isNodeIn)
        {
            if (isNodeIn)
                return CollectIndicator.Intance.BatchImportCustomerIndicatorNode(browser_type, treeNode == null || !treeNode.IsCatalog ? "" : treeNode.Id);
            else
                return CollectIndicator.Intance.BatchImportCustomerIndicator(browser_type, treeNode == null || !treeNode.IsCatalog ? "" : treeNode.Id);
        }

        /// <summary>
        /// 删除自定义指标或收藏指标
        /// </summary>
        /// <param name="browser_type">浏览器类型</param>
        /// <param name="nodeList">节点数据</param>
        public static void DeleteCustomerIndicatorOrCollectionInd(BrowserType browser_type,List<TreeNode> nodeList)
        {
            if (nodeList == null || !(nodeList.Count > 0)) return;
            UpDownFile.Intance.ShowUserDataTipForm();
            List<TreeNode> customerIndList = new List<TreeNode>();
            List<TreeNode> collectInd = new List<TreeNode>();
            // "D" formats the enum as its decimal number, which is parsed back into the int stored
            // in Mark.
            int collectIndMrk = int.Parse(CollectIndicator.IndicatorType.CollectIndicator.ToString("D"));
            foreach (var node in nodeList)
            {
                if (node.Mark == collectIndMrk)
                    collectInd.Add(node);
                else
                    customerIndList.Add(node);
            }
            if (collectInd.Count > 0)
            {
                DeleteNode(browser_type, collectInd);
                if (UpDownFile.Intance.IsAutoSync) UpDownFile.Intance.UpLoadCollectInfoSync();
            }
            if (customerIndList.Count > 0)
            {
                DeleteNode(browser_type, customerIndList);
                if(UpDownFile.Intance.IsAutoSync)UpDownFile.Intance.UpLoadCustomerInfoSync();
            }
        }

        /// <summary>
        /// Catalogs are deleted by id; items are deleted by Mark and display text. Each node makes
        /// its own call.
        /// </summary>
        private static void DeleteNode(BrowserType browser_type, List<TreeNode> nodeList)
        {
            foreach (TreeNode node in nodeList)
            {
                List<string> listFailedName = new List<string>();
                listFailedName = node.IsCatalog
                         ? CollectIndicator.Intance.DeleteCatalog(browser_type, node.Mark, node.Id)
                         : CollectIndicator.Intance.DeleteItem(browser_type, node.Mark, node.Mark + "", node.Text);
            }
        }

        /// <summary>
        /// 批量收藏
        /// </summary>
        /// <param name="indicatorList">指标列表</param>
        /// <param name="isCollect">批量收藏/取消收藏</param>
        public static void BatchCollect(BrowserType browser_type,List<IndicatorEntity> indicatorList, bool isCollect)
        {
            Dictionary<int, List<IndicatorEntity>> dict = new Dictionary<int, List<IndicatorEntity>>();
            foreach (var indicatorEntity in indicatorList)
            {
                int key = CollectIndicator.Intance.GetNodeId(browser_type,indicatorEntity.CategoryCode);
                if (dict.ContainsKey(key))
                    dict[key].Add(indicatorEntity);
                else
                {
                    List<IndicatorEntity> list = new List<IndicatorEntity>();
                    list.Add(indicatorEntity);
                    dict.Add(key,list);
                }
            }
            foreach (int key in dict.Keys)
            {
                List<string> existList = new List<string>();
                List<IndicatorEntity> notExistList = new List<IndicatorEntity>();
                List<string> notExistNameList = new List<string>();
                foreach (IndicatorEntity entity in dict[key])
                {
                    string name = CollectIndicator.Intance.CollectIndicatorName(entity);
                    bool isExist = CollectIndicator.Intance.IsIndicatorExist(browser_type, key, name);
                    if (isExist)
                        existList.Add(name);
                    else
                    {
                        notExistNameList.Add(name);
                        notExistList.Add(entity);
                    }
                }
                
                if (isCollect)//收藏
                {
                    if (notExistList.Count > 0)
                        CollectIndicator.Intance.BatchCollect(browser_type, notExistList , key + "");
                }
                else//取消收藏
                {
                    if(existList.Count > 0)
                        CollectIndicator.Intance.BatchCancelCollect(browser_type, existList , key + "");
                    if(notExistNameList.Count > 0)
                        CollectIndicator.Intance.BatchCancelCollect(browser_type, notExistNameList, key + "");
                }
            }
        }

        /// <summary>
        /// 显示指标详细信息
        /// </summary>
        /// <param name="indicator">节点实体</param>
        /// <param name="control">当前列表控件</param>
        public static void ShowIndicatorDesc(IndicatorEntity indicator, Control control)
        {
            // Nothing is shown when the description is empty or equals the bare section-heading
            // skeleton with no content between the headings.
            if (indicator.IndicatorDesc == null || indicator.IndicatorDesc.Length <= 0) return;
            if (indicator.IndicatorDesc == "【释义】\r\n\r\n【算法】\r\n\r\n【参数】\r\n\r\n【来源】")
                return;
            MessageHelper.ShowDes(indicator.CategoryName, indicator.IndicatorDesc, control);
        }
        
        /// <summary>
        /// 显示系统模板说明文档
        /// </summary>
        /// <param name="text">节点text</param>
        /// <param name="info">文档Url</param>
        /// <param name="pCon">控件</param>
        public static void ShowSystemTemplateDesc(string text, string info, Control pCon)
        {
            try
            {
                if (string.IsNullOrEmpty(info) || !info.Trim().ToLower().StartsWith("http")) return;
                var intPtr = pCon != null ? pCon.Handle : IntPtr.Zero;
                ServiceHelper.GetService<IApp>().OpenPage(text + "模板说明", info, false, intPtr);
}
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心-系统模板说明：" + ex.Message + ex.StackTrace);
            }
            
        }
        /// <summary>
        /// 外部导出
        /// </summary>
        /// <param name="browser_type">浏览器类型</param>
        /// <param name="nodeList">节点数据</param>
        /// <param name="isNodeOut">是否已节点为单位导出</param>
        public static void ExportOutTemplate(BrowserType browser_type, List<TreeNode> nodeList, bool isNodeOut)
        {
            if (nodeList == null || nodeList.Count == 0) return;
            List<string> ids = new List<string>(nodeList.Count);
            List<string> names = new List<string>(nodeList.Count);
            foreach (TreeNode node in nodeList)
            {
                if (node.Mark != CollectIndicatorConst.Template_Id || node.Depth == 0) continue;
                ids.Add(node.Id);
                names.Add(node.Text);
            }
            if (isNodeOut)
                CollectIndicator.Intance.BatchExportTemplateNode(browser_type, ids);
            else
                CollectIndicator.Intance.BatchExportTemplate(browser_type, ids,names);
        }
        /// <summary>
        /// 删除模板
        /// </summary>
        public static void DeleteTemplate(BrowserType browser_type, List<TreeNode> nodeList)
        {
            UpDownFile.Intance.ShowUserDataTipForm();
            List<string> cataLogList = new List<string>();
            Dictionary<int, List<string>> itemDic = new Dictionary<int, List<string>>();
            foreach (var treeNode in nodeList)
            {
                if (treeNode.IsCatalog)
                    cataLogList.Add(treeNode.Id);
                else
                {
                    if (itemDic.ContainsKey(treeNode.Mark))
                        itemDic[treeNode.Mark].Add(treeNode.Text);
                    else
                        itemDic[treeNode.Mark] = new List<string>() { treeNode.Text };
                }
            }
            foreach (var catalog in cataLogList)
            {
                CollectIndicator.Intance.DeleteCatalog(browser_type, (int)CollectIndicator.IndicatorType.Template, catalog);
            }

            foreach (var node in itemDic.Keys)
            {
                foreach (var name in itemDic[node])
                {
                    CollectIndicator.Intance.DeleteItem(browser_type, (int)CollectIndicator.IndicatorType.Template, node.ToString(), name);
                }
            }
            //是否自动同步到云端
            bool syncWait = false;
            if(UpDownFile.Intance.IsAutoSync)UpDownFile.Intance.UpLoadTemplateListSync(syncWait);
        }
    }
}
