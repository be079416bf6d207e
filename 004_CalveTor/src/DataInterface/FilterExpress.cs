/*
 * Turns a saved filter template into a line-based command script for a dynamic stock-selection
 * block, then hands that script to the host or to a creation dialog. The template methods first
 * skip six browser types, load the template's Hashtable through UserTemplate, and call GetCommon.
 * GetCommon joins three parts: the $-filter/$secucode/$exceptCode header from GetStockCommand, a
 * $filterExpression line from GetExpress, and the "$#" indicator definitions plus $orderby from
 * GetIndicatorCommand. GetCommon assigns the shared stockFilterHelper field, and ExpressToMark,
 * GetColNoList and GetExpress read it, so they depend on GetCommon running first.
 * ResolveObjectParameters rewrites indicator parameter values in place into the short codes the
 * script expects.
 */
using EmAppBase;
using EmBlockMag.BlockDetails;
using EmBlockMag.Comm;
using EmCore;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.FilterManager.Util;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.FilterManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace CalveTor.DataInterface
{
    /// <summary>
    /// 通达信实现
    /// </summary>
    public class FilterExpress
    {
        /// <summary>
        /// 筛选帮助
        /// </summary>
        private StockFilterHelper stockFilterHelper;

        /// <summary>
        /// 单例构造
        /// </summary>
        private static FilterExpress intance;

        /// <summary>
        /// 单例构造
        /// </summary>
        public static FilterExpress Intance
        {
            // Creates the shared instance on the first read. Every later read returns that same
            // object, so the stockFilterHelper field is shared by all callers.
            get { return intance ?? (intance = new FilterExpress()); }
        }

        /// <summary>
        /// 存在动态选股板块
        /// </summary>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public bool ExistDynamicStock(string templateId)
        {
            // Starts as false, so a native call that throws is logged below and reported as "no
            // block".
            bool isEXist = false;
            try
            {
                // Only a result above zero counts as an existing block. Zero and negative results
                // both return false.
                int total = EmHost.CppDllimport.ExistConditionStock(templateId);
                isEXist = total>0;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers always get a boolean.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            return isEXist;
        }

        /// <summary>
        /// 内存模板修改（cpp已实现）
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        public void UpdateTemplate(BrowserType browserType, Template template)
        {
            try
            {
                // Block, combination, broker, issuer, fund-manager and local-debt browsers build
                // no dynamic selection block. The same guard opens each template method in this
                // class, so for these six types the call returns without any message.
                if(browserType == BrowserType.Block
                    || browserType == BrowserType.Combination
                    || browserType == BrowserType.Broker
                    || browserType == BrowserType.Issuer
                    || browserType == BrowserType.FundManager
                    || browserType == BrowserType.LocalDebt
                    )
                    return;
                // Passes false for the system-template flag, so an update always loads the
                // template as a user template, whatever its origin.
                Hashtable hashTable = UserTemplate.Instance.GetTemplateData(template.DataFile, template.IsNew, false, template.IsFromStockFilter, template.OldCodeFile);
                // GetCommon returns one of three things: the full script, an empty string when the
                // table holds no filter helper, or "iserror" when a category code has no published
                // block code.
                string commond = GetCommon(hashTable);
                // "iserror" only arises from GetStockCommand, when an inner block code cannot be
                // resolved. The user is told to re-save the template and nothing is sent to the
                // host.
                if (commond == "iserror")
                {
                    //创建动态选股板块失败：
                    MessageHelper.MessageShow("提示", "抱歉，旧模板不支持存为动态选股板块，请重新保存后进行添加。");
                    return;
                }

                // The data object carries the script and the template's identity. blockType is the
                // numeric value of the category chosen by BrowserTypeToCategory.
                DataBrowserTempletDataClass dataBrowserTempletDataClass = new DataBrowserTempletDataClass();
                dataBrowserTempletDataClass.expression = commond;
                // A browser type without a case in BrowserTypeToCategory maps to the ShangHai
                // category, whose numeric value is stored here.
                dataBrowserTempletDataClass.blockType = (int)BrowserTypeToCategory(browserType);
                dataBrowserTempletDataClass.browserType = CalveTor.Global.TemplateInface.GetType(browserType);
                dataBrowserTempletDataClass.templetId = template.Id;
                dataBrowserTempletDataClass.templetName = template.Name;
                dataBrowserTempletDataClass.templetUrl = template.Url;
                dataBrowserTempletDataClass.templetDesc = template.ModelDes;

                // Sends the rebuilt block to the host. An empty script, from a table without a
                // filter helper, is not stopped and goes through as the expression.
                EmHost.PublicInterfaceForModel.UpdateConditionStock(dataBrowserTempletDataClass);
                
                hashTable = null;
            }
            catch (Exception ex)
            {
                // Any failure while loading, building or sending is logged and swallowed, so the
                // caller is not told the update did not happen.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 删除模板（本地WinApp已实现）
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        public void DeleteTemplate(BrowserType browserType, Template template)
        {
            try
            {
                // Same six-type guard as UpdateTemplate; for these types deletion is a silent
                // no-op.
                if (browserType == BrowserType.Block
                    || browserType == BrowserType.Combination
                    || browserType == BrowserType.Broker
                    || browserType == BrowserType.Issuer
                    || browserType == BrowserType.FundManager
                    || browserType == BrowserType.LocalDebt
                    )
                    return;

                // The host removes the block by template id alone, so the other fields are left at
                // their defaults.
                DataBrowserTempletDataClass dataBrowserTempletDataClass = new DataBrowserTempletDataClass();
                dataBrowserTempletDataClass.templetId = template.Id;

                // Asks the host to delete the condition-stock block matching the id set above.
                EmHost.PublicInterfaceForModel.DeleteConditionStock(dataBrowserTempletDataClass);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获取模板数据（本地WinApp已实现）
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        public void GetTemplateData(BrowserType browserType, Template template, bool isSystemTemplate = false)
        {
            try
            {
                // Same six-type guard as the other template methods.
                if (browserType == BrowserType.Block
                    || browserType == BrowserType.Combination
                    || browserType == BrowserType.Broker
                    || browserType == BrowserType.Issuer
                    || browserType == BrowserType.FundManager
                    || browserType == BrowserType.LocalDebt
                    )
                    return;
                // Unlike UpdateTemplate, this passes the caller's isSystemTemplate flag, so system
                // templates can be loaded here too.
                Hashtable hashTable = UserTemplate.Instance.GetTemplateData(template.DataFile, template.IsNew, isSystemTemplate, template.IsFromStockFilter, template.OldCodeFile);
                string commond = GetCommon(hashTable);
                // The table is only needed to build the command and is dropped before the dialog
                // opens.
                hashTable = null;
                if (commond == "iserror")
                {
                    //创建动态选股板块失败：
                    MessageHelper.MessageShow("提示", "抱歉，旧模板不支持存为动态选股板块，请重新保存后进行添加。");
                    return;
                }

                // Fills the same fields as UpdateTemplate, so both paths describe a given template
                // identically.
                DataBrowserTempletDataClass dataBrowserTempletDataClass = new DataBrowserTempletDataClass();
                dataBrowserTempletDataClass.expression = commond;
                dataBrowserTempletDataClass.blockType = (int)BrowserTypeToCategory(browserType);
                dataBrowserTempletDataClass.browserType = CalveTor.Global.TemplateInface.GetType(browserType);
                dataBrowserTempletDataClass.templetId = template.Id;
                dataBrowserTempletDataClass.templetName = template.Name;
                dataBrowserTempletDataClass.templetUrl = template.Url;
                dataBrowserTempletDataClass.templetDesc = template.ModelDes;

                
                //由HRenew主程序创建动态板块提示框

                AddBlockForm frm = new AddBlockForm("创建动态选股板块", dataBrowserTempletDataClass);
                // The flag marks the dialog as creating a condition-stock block. ShowDialog blocks
                // until the user closes it, and this method sends nothing to the host itself.
                frm.IsAddConditionStock = true;
                ((EMBaseForm)frm).ShowDialog();
                
            }
            catch (Exception ex)
            {
                // Errors from loading, building or the dialog are logged and not rethrown.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获取模板数据
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public void GetTemplateData(BrowserType browserType, string templateId, bool isSystemTemplate)
        {
            // Same six-type guard. It stands outside any try block here, as does the rest of this
            // overload.
            if (browserType == BrowserType.Block
                    || browserType == BrowserType.Combination
                    || browserType == BrowserType.Broker
                    || browserType == BrowserType.Issuer
                    || browserType == BrowserType.FundManager
                    || browserType == BrowserType.LocalDebt
                    )
                return;
            //查找指定templateId模板
            CollectIndicator.IndicatorType indicatorType = isSystemTemplate ? CollectIndicator.IndicatorType.SystemTemplate : CollectIndicator.IndicatorType.Template;
            // Gets the collected items for this browser type and the chosen indicator type. The
            // indexer on the next line throws KeyNotFoundException if the returned dictionary has
            // no entry for the type, and this overload does not catch it.
            Dictionary<BrowserType, List<CollectIndicatorItem>> collectIndicatorTypeDict  = CollectIndicator.Intance.GetItemDict(browserType, indicatorType);
            List<CollectIndicatorItem> listItems = collectIndicatorTypeDict[browserType];
            Template temp = null;
            // Linear search through every item's dictionary values for the first Template whose Id
            // equals templateId. Values of other types are ignored.
            foreach (CollectIndicatorItem item in listItems)
            {
                foreach (object obj in item.Dict.Values)
                {
                    if(obj is Template)
                    {
                        Template template = obj as Template;
                        if (template.Id != templateId)
                            continue;
                        temp = template;
                        // This break only leaves the inner loop over values. The null check below
                        // then ends the outer loop as soon as a match is found.
                        break;
                    }
                }
                if (temp != null)
                {
                    break;
                }
            }
            //找到temp模板
            if (temp != null)
            {
                // Hands off to the Template overload with the same system flag. When no template
                // matches, nothing happens and the user sees no message.
                GetTemplateData(browserType,temp,isSystemTemplate);
            }
            
        }

        /// <summary>
        /// 浏览器类型
        /// </summary>
        /// <param name="browserType"></param>
        /// <returns></returns>
        private BlockTreeListCategory BrowserTypeToCategory(BrowserType browserType)
        {
            // ShangHai is the default, so STOCK and every type without its own case share it,
            // including LocalDebt and the four empty cases below.
            BlockTreeListCategory blockTreeListCategory = BlockTreeListCategory.ShangHai;
            switch (browserType)
            {
                case BrowserType.BOND:
                    blockTreeListCategory = BlockTreeListCategory.Bond;
                    break;
                case BrowserType.FUND:
                    blockTreeListCategory = BlockTreeListCategory.Fund;
                    break;
                case BrowserType.FUTURE:
                    blockTreeListCategory = BlockTreeListCategory.FuTrue;
                    break;
                case BrowserType.INDEX:
                    blockTreeListCategory = BlockTreeListCategory.Index;
                    break;
                case BrowserType.STOCK:
                    blockTreeListCategory = BlockTreeListCategory.ShangHai;
                    break;
                case BrowserType.Option:
                    blockTreeListCategory = BlockTreeListCategory.BondOption;
                    break;
                case BrowserType.New3Board:
                    blockTreeListCategory = BlockTreeListCategory.NewThreeBoard;
                    break;
                case BrowserType.BankFinancial:
                    blockTreeListCategory = BlockTreeListCategory.BankFinancial;
                    break;
                case BrowserType.BrokerageFinancial:
                    blockTreeListCategory = BlockTreeListCategory.BrokerageFinancial;
                    break;
                case BrowserType.InsuranceFinancial:
                    blockTreeListCategory = BlockTreeListCategory.InsuranceFinancial;
                    break;
                case BrowserType.SunshinePrivate:
                    blockTreeListCategory = BlockTreeListCategory.SunshinePrivate;
                    break;
                case BrowserType.TrustFinancial:
                    blockTreeListCategory = BlockTreeListCategory.TrustFinancial;
                    break;
                case BrowserType.Block:
                    blockTreeListCategory = BlockTreeListCategory.Block;
                    break;
                case BrowserType.Combination:
                    // These empty cases leave the ShangHai default unchanged.
                    break;
                case BrowserType.Broker:
                    break;
                case BrowserType.Issuer:
                    break;
                case BrowserType.FundManager:
                    break;
            }
            return blockTreeListCategory;
        }

        /// <summary>
        /// 通达信命令
        /// 1.全部股票公式：去掉
        /// 2.成份股公式：板块添加，公式：（B_+小写+，）A_300023.SH,A_300024.SH,A_300185.SH
        /// 3.自选股公式：A_300023.SH,A_300024.SH,A_300185.SH
        /// 4.Undo，Delete
        /// </summary>
        /// <param name="hsTable"></param>
        /// <returns></returns>
        private string GetCommon(Hashtable hsTable)
        {
            // Stores the helper on the instance field before anything else, because ExpressToMark,
            // GetColNoList and GetExpress read that field. A table without a Filter entry yields
            // an empty command.
            stockFilterHelper = (hsTable.ContainsKey(ModuleDataType.Filter)) ? hsTable[ModuleDataType.Filter] as StockFilterHelper : null;
            if (stockFilterHelper == null)
                return "";
            // Hashtable returns null for a missing key, so absent entries become null lists or
            // dictionaries here. GetStockCommand checks each of them for null.
            List<string> categoryCode = hsTable[ModuleDataType.StockCategoryCode] as List<string>;//股票代码
            List<string> delStockCodeList = hsTable[ModuleDataType.DeleteStockEntity] as List<string>;//删除的板块
            Dictionary<string, StockEntity> addStockCodeDict = hsTable[ModuleDataType.AddStockEntity] as Dictionary<string, StockEntity>;
            Dictionary<string, string> combinaAndTypeDict = hsTable[ModuleDataType.CombinaInfo] as Dictionary<string, string>;
            
            // This list is enumerated at once with no null check, so a table without it throws
            // NullReferenceException. The calling method's catch logs it.
            List<IndicatorEntity> indActiveList = hsTable[ModuleDataType.IndicatorEntity] as List<IndicatorEntity>;
            Dictionary<string, IndicatorEntity> allIndDict = new Dictionary<string, IndicatorEntity>();
            foreach (IndicatorEntity ind in indActiveList)
            {
                // Keys take the same "#n" form as column operands in the expression. For example,
                // FilterKey 432 becomes "#432", which lets GetExpress look up an indicator by a
                // mark's value. A repeated FilterKey overwrites the earlier entry.
                allIndDict["#"+ind.FilterKey.ToString()] = ind;
            }
            bool isInterction = false;
            // Defaults to false when the key is absent. When true, blocks and groups are joined
            // with "&" rather than ",".
            if (hsTable.ContainsKey(ModuleDataType.Intersection)) isInterction = (bool)hsTable[ModuleDataType.Intersection];
            // May be null. GetIndicatorCommand then writes an empty "$orderby=" line.
            RankFilter rankFilter = hsTable[ModuleDataType.RankingCondition] as RankFilter;//排名条件

            //1.1股票代码公式，失败返回"iserror"
            string stockCommond = GetStockCommand(categoryCode, addStockCodeDict, delStockCodeList, combinaAndTypeDict, isInterction);
            if (stockCommond == "iserror")
                return "iserror";
            Dictionary<string, string> dictNo = new Dictionary<string, string>();
            // colNoList receives "#n" for each column in DictColNoNo. dictNo maps each indicator
            // name to that "#n" text, which is what ExpressParse needs to translate names.
            List<string> colNoList = GetColNoList(out dictNo);
            #region 表达式转换
            string express = this.stockFilterHelper.ValidExpress;

            bool isHasColNo = false;
            if (!string.IsNullOrEmpty(express) )
            {
                // Returns the values of operand (ALGEBRA) marks only, skipping operators,
                // parentheses and constants.
                List<string> listEID = ExpressToMark(express);     
                // If any operand already matches a known "#n" column, the expression is taken to
                // be written in column numbers and is not translated.
                foreach (string no in listEID)
                {
                    if (!colNoList.Contains(no))
                    {
                        continue;
                    }
                    isHasColNo = true;
                    break;
                }

                // Otherwise the operands are names, and ExpressParse rewrites them to "#n" through
                // dictNo. With an empty dictNo the expression is left as it is.
                if (!isHasColNo && dictNo.Count > 0)//表达式处理
                {
                    express = ExpressParse(express, dictNo);
                }
            }
            #endregion

            List<string> outColNoList = new List<string>();
            // outColNoList receives every column the filter uses, in first-seen order. This
            // decides which indicator definitions GetIndicatorCommand writes.
            string filterExpress = GetExpress(express, isHasColNo, out outColNoList,allIndDict);
            // Each part ends in CRLF, so the script reads as "$-filter", "$secucode=…",
            // "$exceptCode=…", "$filterExpression=…", then the "$#" definition lines and
            // "$orderby=…".
            string filterCommand = "$filterExpression=" + filterExpress + "\r\n";
            string indicatorCommand = GetIndicatorCommand(outColNoList, indActiveList, rankFilter);
            string commond = stockCommond + filterCommand + indicatorCommand;
            // Logs the whole script before returning it.
            LogUtility.LogTableMessage("数据中心：命令---" + commond);
            return commond;
        }

        /// <summary>
        /// 1.1股票代码公式
        /// </summary>
        /// <param name="pCategoryCodeList"></param>
        /// <param name="addStockCodeDict"></param>
        /// <param name="delStockCodeList"></param>
        /// <param name="combinaAndTypeDict"></param>
        /// <param name="isInterction"></param>
        /// <returns></returns>
        private string GetStockCommand(List<String> pCategoryCodeList, Dictionary<string, StockEntity> addStockCodeDict, List<string> delStockCodeList, Dictionary<string, string> combinaAndTypeDict, bool isInterction)
        {
            // All three lines are appended only at the end of the try. An exception before them
            // therefore returns an empty string rather than "iserror".
            StringBuilder sb = new StringBuilder();
            try
            {
                
                // Accumulates the $secucode value: "B_" block codes, combination and self-selected
                // member codes, and individually added stock codes.
                string blockCodeStr = "";
                //2019-10-21 板块类型的Direct必须包含
                List<string> codeLike = new List<string>();
                List<string> combinaCodeList = new List<string>();
                if (pCategoryCodeList != null)
                {
                    foreach (string temp in pCategoryCodeList)
                    {
                        // Combination membership is tested first, so a combination key ending in
                        // ".D" still goes to the combination list.
                        if (combinaAndTypeDict != null && combinaAndTypeDict.ContainsKey(temp))
                        {
                            combinaCodeList.Add(temp);
                        }
                        else if (temp.EndsWith(".D") || temp.EndsWith(".U") || temp.EndsWith(".C"))//上证板块，添加为自选
                        {
                            codeLike.Add(temp);
                        }
                        else
                        {
                            // If even one inner code has no published code, the whole build stops
                            // with "iserror", which the callers report to the user.
                            string blockCode = DataCore.CreateInstance().GetBlockPublishCodeByInnerCode(temp);
                            if (String.IsNullOrEmpty(blockCode))
                                return "iserror";
                            string blockCodeAdd = "B_" + blockCode;
                            // Skips a block code already present in the joined string, so repeated
                            // categories are written once.
                            if (blockCodeStr.Contains(blockCodeAdd))
                                continue;
                            // A separator goes in only between codes. For example, blocks X and Y
                            // give "B_X,B_Y" normally and "B_X&B_Y" in intersection mode.
                            if (!String.IsNullOrEmpty(blockCodeStr))
                            {
                                //WFC_150
                                if (isInterction)
                                    blockCodeStr += "&";
                                else
                                    blockCodeStr += ",";
                            }
                            blockCodeStr += blockCodeAdd;
                        }
                    }
                }

                //组合公式
                if (combinaCodeList.Count > 0)
                {
                    // Each returned key maps to the list of member stock codes for one
                    // combination.
                    Dictionary<string, List<string>> combineProductDict = DataCore.CreateInstance().GetCombineStockCodeDict(combinaCodeList);
                    if (combineProductDict != null && combineProductDict.Count > 0)
                    {
                        if (combineProductDict != null && combineProductDict.Count > 0)
                        {
                            string combinaCommand = "";
                            // In intersection mode, each combination becomes a parenthesised comma
                            // list and groups are joined by "&". For example, K1{a,b} and K2{c}
                            // give "(a,b)&(c)". Otherwise members are appended to blockCodeStr as
                            // one flat comma list.
                            foreach (string key in combineProductDict.Keys)
                            {
                                if (String.IsNullOrEmpty(combinaCommand))
                                    combinaCommand = "(";
                                else
                                    combinaCommand += "&(";
                                foreach (string code in combineProductDict[key])
                                {
                                    if (isInterction)//WFC_150
                                    {
                                        if (!String.IsNullOrEmpty(combinaCommand) && !combinaCommand.EndsWith("("))
                                            combinaCommand += ",";
                                        combinaCommand += code;
                                    }
                                    else
                                    {
                                        if (!String.IsNullOrEmpty(blockCodeStr))
                                            blockCodeStr += ",";
                                        blockCodeStr += code;
                                    }

                                }
                                if (!String.IsNullOrEmpty(combinaCommand))
                                    combinaCommand += ")";
                            }
                            // Only intersection mode attaches the grouped text, joined to any
                            // block codes with "&". For example, "B_X&(a,b)&(c)".
                            if (isInterction)
                            {
                                if (String.IsNullOrEmpty(blockCodeStr))
                                    blockCodeStr = combinaCommand;
                                else
                                    blockCodeStr = blockCodeStr + "&" + combinaCommand;
                            }
                        }
                    }
                }

                if (codeLike.Count > 0)
                {
                    // Self-selected lists come back in the same key-to-codes shape as combinations
                    // and are handled the same way below.
                    Dictionary<string, List<string>> selfProductDict = DataCore.CreateInstance().GetSelfStockCodeDict(codeLike);
                    if (selfProductDict != null && selfProductDict.Count > 0)
                    {
                        string selfCommand = "";
                        // Same grouping rule as combinations. In intersection mode each list
                        // becomes "(…)" and lists are joined with "&"; otherwise codes are
                        // appended flat with ",".
                        foreach (string key in selfProductDict.Keys)
                        {
                            if (String.IsNullOrEmpty(selfCommand))
                                selfCommand = "(";
                            else
                                selfCommand += "&(";
                            foreach (string code in selfProductDict[key])
                            {
                                if (isInterction)//WFC_150
                                {
                                    if (!String.IsNullOrEmpty(selfCommand) && !selfCommand.EndsWith("("))
                                        selfCommand += ",";
                                    selfCommand += code;
                                }
                                else
                                {
                                    if (!String.IsNullOrEmpty(blockCodeStr))
                                        blockCodeStr += ",";
                                    blockCodeStr += code;
                                }

                            }
                            if (!String.IsNullOrEmpty(selfCommand))
                                selfCommand += ")";
                        }

                        // Appends the self-selected groups after any blocks and combination groups
                        // already present, using "&".
                        if (isInterction)
                        {
                            if (String.IsNullOrEmpty(blockCodeStr))
                                blockCodeStr = selfCommand;
                            else
                                blockCodeStr = blockCodeStr + "&" + selfCommand;
                        }
                    }
                }
                // Manually added stocks are always joined with ",", even in intersection mode. A
                // code already found anywhere in the string is skipped.
                if (addStockCodeDict != null)
                {
                    foreach (string code in addStockCodeDict.Keys)
                    {
                        if (blockCodeStr.Contains(code))
                            continue;
                        if (!String.IsNullOrEmpty(blockCodeStr))
                            blockCodeStr += ",";
                        blockCodeStr += code;
                    }
                }

                // Removed codes become a comma list for $exceptCode. A null list gives an empty
                // value.
                string delCodeStr = delStockCodeList == null ? "" : string.Join(",", delStockCodeList.ToArray());

                // The header line comes first, followed by the code list and the exception list,
                // each on its own line.
                sb.AppendLine("$-filter");
                sb.AppendLine("$secucode=" + blockCodeStr);
                sb.AppendLine("$exceptCode=" + delCodeStr);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 将原表达式翻译成带指标名称的表达式
        /// </summary>
        /// <param name="exp">表达式</param>
        /// <param name="dictNo"></param>
        /// <returns></returns>
        private string ExpressParse(string exp, Dictionary<string, string> dictNo)
        {
            // Delegates the name-to-"#n" translation to FilterExpressUtil, passing null as the
            // third argument.
            FilterExpressUtil filterExp = new FilterExpressUtil();
            return filterExp.FilterToString(exp, dictNo, null);
        }

        /// <summary>
        /// 表达式拆分
        /// </summary>
        /// <param name="express"></param>
        /// <returns></returns>
        private List<string> ExpressToMark(string express)
        {
            List<string> colNOList = new List<string>();

            // Tokenises with the helper's GetMarkList, so stockFilterHelper must already be set by
            // GetCommon.
            List<Mark> markList = stockFilterHelper.GetMarkList(express);
            
            foreach (Mark mark in markList)
            {
                // Only operand tokens are collected; operators, parentheses and values are
                // dropped.
                if (mark.Type() != MarkType.ALGEBRA)
                    continue;
                colNOList.Add(mark.Value());
            }
            return colNOList;
        }

        /// <summary>
        /// 指标col list
        /// </summary>
        /// <param name="dict">col no和指标名称的对应关系</param>
        /// <returns></returns>
        private List<string> GetColNoList(out Dictionary<string, string> dict)
        {
            List<string> colNoList = new List<string>();
            dict = new Dictionary<string, string>();
            // With no helper or no column map, returns an empty list and an empty dictionary.
            // GetCommon then skips both the column check and the translation.
            if (stockFilterHelper == null || stockFilterHelper.DictColNoNo == null)
                return colNoList;
           
            // For example, the entry 432→"A" adds "#432" to the list and sets dict["A"]="#432". If
            // two columns share a name, the later one wins in the dictionary.
            foreach (int colNO in stockFilterHelper.DictColNoNo.Keys)
            {
                string tempColNo = "#" + colNO.ToString();
                colNoList.Add(tempColNo);
                //指标名称  key value=#colNO
                dict[stockFilterHelper.DictColNoNo[colNO]] = tempColNo;
            }
            return colNoList;
        }

        /// <summary>
        /// 指标名称
        /// </summary>
        /// <param name="colNoList">指标表达式集合如#432</param>
        /// <param name="indicatorList">指标集合</param>
        /// <param name="rankFilter">排名条件</param>
        /// <returns></returns>
        private string GetIndicatorCommand(List<string> colNoList, List<IndicatorEntity> indicatorList, RankFilter rankFilter)
        {
            // Output order is: definitions for filter columns, then definitions for ranking
            // columns, then one line per referenced indicator gathered in indDict, then $orderby.
            StringBuilder sb = new StringBuilder();
            try
            {
                #region 指标
                //引用指标需考虑优先级（参数指标 > 第一指标 》 第二指标）
                Dictionary<string, IndicatorEntity> indDict = new Dictionary<string, IndicatorEntity>();
                // Records each column already defined, so each "$#" column line is written only
                // once across both regions below.
                List<string> addColNoList = new List<string>();

                //用正确的批量添加，需进行循环
                foreach (string colNo in colNoList)
                {
                    int tempColNo;
                    // A null indicator list stops the loop at once, so no filter-column
                    // definitions are written.
                    if (indicatorList == null)
                    {
                        break;
                    }
                    // Strips "#" and parses the column number. Operands that are not numeric after
                    // stripping are skipped.
                    if (int.TryParse(colNo.Replace("#", ""), out tempColNo))
                    {
                        // Takes the first indicator with that FilterKey. A column with no matching
                        // indicator gets no definition.
                        IndicatorEntity curData = indicatorList.Find(t => t.FilterKey == tempColNo);
                        if (curData == null)
                            continue;
                        // Command writes the column's definition line(s) and adds any indicators
                        // its parameters reference into indDict.
                        Command(curData, colNo, addColNoList, ref indDict, ref sb);
                    }
                }
                #endregion

                #region 排位条件
                // Collects each ranking expression in turn, joined by "=>".
                string raidDatas = "";
                if (rankFilter != null && rankFilter.RaRdList != null && rankFilter.RaRdList.Count > 0)
                {
                    foreach (RaRdExpress data in rankFilter.RaRdList)
                    {
                        // ColumnNoExpress holds the ranking text with bare "#n" column references,
                        // which are bracketed below.
                        string raDyn = data.ColumnNoExpress;
                        foreach (int no in data.ColNoIndDict.Keys)
                        {
                            string colNo = "#" + no.ToString();
                            // Column numbers in a ranking expression are bracketed for the
                            // terminal; a number followed by further digits, e.g. "#1" inside
                            // "#12", is left alone.
                            if (raDyn.Contains(colNo)) raDyn = Regex.Replace(raDyn, Regex.Escape(colNo) + @"(?!\d)", "[" + colNo + "]");
                            // A column already defined is not written again, but its reference in
                            // the ranking text has still been bracketed.
                            if (addColNoList.Contains(colNo))
                                continue;

                            IndicatorEntity curData = indicatorList.Find(t => t.FilterKey == no);
                            if (curData == null)
                                continue;
                            Command(curData, colNo, addColNoList, ref indDict, ref sb);
                        }
                        // For example, ranking expressions E1 and E2 give "E1=>E2". A single
                        // expression is written with no arrow.
                        if (!String.IsNullOrEmpty(raidDatas))
                            raidDatas += "=>";
                        raidDatas += raDyn;
                    }
                }
                #endregion

                #region 器材条件（参数指标和引用指标）

                // Keys in indDict already start with "#" (see GetIndicatorParamsKV), so these
                // lines read "$##n=…", matching the form Command writes for "#n" columns.
                foreach (string name in indDict.Keys)
                {
                    IndicatorEntity curData = indDict[name];
                    // References found while building these lines go into a fresh dictionary that
                    // is not read again, so only one level of references gets its own line.
                    Dictionary<string, IndicatorEntity> refIndList = new Dictionary<string, IndicatorEntity>();
                    string indicatorCommand = "$#" + name + "=" + IndicatorParam(curData, ref refIndList);
                    sb.AppendLine(indicatorCommand);
                    
                }
                #endregion
                // The value already ends with CRLF and AppendLine adds another, so the script ends
                // with an empty line.
                string orderByCommand = "$orderby=" + raidDatas + "\r\n";
                sb.AppendLine(orderByCommand);

            }
            catch (Exception ex)
            {
                // A failure is logged, and whatever lines were appended so far are still returned.
                LogUtility.LogTableMessage("数据中心：" + ex.Message+ex.StackTrace);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 添加引用指标
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="refIndList"></param>
        private void Command(IndicatorEntity indicator, string colNo,List<string> addColNoList, ref Dictionary<string, IndicatorEntity> refIndList, ref StringBuilder sbBody)
        {
            // A plain indicator gets one IndicatorParam line. The indicators it references are
            // merged into refIndList so GetIndicatorCommand can write them later.
            if (indicator.CustomIndicator == null)
            {
                // Both branches return early for a column already defined and record the column
                // before writing, so a column is never emitted twice.
                if (addColNoList.Contains(colNo))
                    return;
                addColNoList.Add(colNo);
                Dictionary<string, IndicatorEntity> tempDict = new Dictionary<string, IndicatorEntity>();
                // For example, column "#432" with indicator code C and a single parameter type=1
                // gives "$##432=ind('C@type','1')".
                string scri = "$#" + colNo + "=" + IndicatorParam(indicator, ref tempDict);
                sbBody.AppendLine(scri);
                foreach (string no in tempDict.Keys)
                {
                    refIndList[no] = tempDict[no];
                }
            }
            else//直接用解析表达式add
            {
                if (addColNoList.Contains(colNo))
                    return;
                addColNoList.Add(colNo);

                // A custom indicator's formula text is rewritten: braces become brackets, AND/OR
                // are lowercased, and log is uppercased. For example, "{#5} AND log({#6})" becomes
                // "[#5] and LOG([#6])".
                string expreStr = indicator.CustomIndicator.DefaultValue
                                                            .Replace("{", "[")
                                                            .Replace("}", "]")
                                                            .Replace("AND", "and")
                                                            .Replace("OR", "or")
                                                            .Replace("log", "LOG");
                // Bare "#"-keys from the indicator's number list are bracketed. For example, "#7"
                // becomes "[#7]".
                foreach (string filterKey in indicator.CustomIndicator.IndicatorNoList)
                {
                    if (filterKey.StartsWith("#"))
                        expreStr = expreStr.Replace(filterKey, "[" + filterKey + "]");
                }

                //修改客户端自定义指标中有引用本身情况
                bool isExist = false;
                Dictionary<string, string> dictExpress = new Dictionary<string, string>();
                // If the identical rewritten formula already appears in the script, its
                // sub-indicator numbers are replaced with fresh GUID strings. Its sub-definitions
                // below are then written under new names instead of existing ones.
                if (sbBody.ToString().Contains(expreStr))
                {
                    isExist = true;
                    foreach (IndicatorEntity tempData in indicator.CustomIndicator.IndicatorList)
                    {
                        string tempNo = tempData.NO.Replace("{", "").Replace("}", "");
                        // Each sub-indicator number, with braces removed, gets its own new GUID.
                        dictExpress[tempNo] = Guid.NewGuid().ToString();                       
                    }

                    foreach (string tempNo in dictExpress.Keys)
                    {
                        expreStr = expreStr.Replace(tempNo, dictExpress[tempNo]);
                    }
                }

                // Together with the earlier log→LOG step, both "log(" and "LOG(" end up as
                // "LOG10(". For example, the formula above becomes "[#5] and LOG10([#6])".
                if (expreStr.Contains("LOG"))
                    expreStr = expreStr.Replace("LOG", "LOG10");
                string scri = "$#" + colNo + "=" + expreStr;
                sbBody.AppendLine(scri);

                // Sub-indicators are written after the formula line. Nested custom ones recurse
                // through OperatorCustomerExpress, and plain ones get an IndicatorParam line under
                // their own number.
                foreach (IndicatorEntity tempData in indicator.CustomIndicator.IndicatorList)
                {
                    if (tempData.CustomIndicator != null)//表达式自定义指标
                    {
                        OperatorCustomerExpress(tempData, ref sbBody, ref refIndList);
                    }
                    else
                    {
                        string tempNo = tempData.NO.Replace("{", "").Replace("}", "");
                        // The GUID name replaces the number only when the formula was renamed
                        // above.
                        if (isExist && dictExpress.ContainsKey(tempNo))
                            tempNo = dictExpress[tempNo];

                        Dictionary<string, IndicatorEntity> tempDict = new Dictionary<string, IndicatorEntity>();
                        scri = "$#" + tempNo + "=" + IndicatorParam(tempData, ref tempDict);
                        sbBody.AppendLine(scri);
                        foreach (string no in tempDict.Keys)
                        {
                            refIndList[no] = tempDict[no];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 处理表达式自定义指标
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="sbBody"></param>
        private void OperatorCustomerExpress(IndicatorEntity indicator, ref StringBuilder sbBody, ref Dictionary<string, IndicatorEntity> refIndList)
        {
            // Handles a custom indicator nested inside another. It uses the same formula rewrite
            // as Command, but avoids duplicates by searching the script for a "$#name=" prefix
            // rather than using addColNoList.
            if (indicator.CustomIndicator == null)
                return;

            // The indicator number with braces removed becomes the definition name.
            string colNo = indicator.NO.Replace("{", "").Replace("}", "");
            //表达式无效#存在表达式当中
            string expreStr = indicator.CustomIndicator.DefaultValue
                                                           .Replace("{", "[")
                                                           .Replace("}", "]")
                                                           .Replace("AND", "and")
                                                           .Replace("OR", "or")
                                                           .Replace("log", "LOG");
            foreach (string filterKey in indicator.CustomIndicator.IndicatorNoList)
            {
                if (filterKey.StartsWith("#"))
                    expreStr = expreStr.Replace(filterKey, "[" + filterKey + "]");
            }
            if (expreStr.Contains("LOG"))
                expreStr = expreStr.Replace("LOG", "LOG10");
            string strContains = "$#" + colNo + "=";
            string scri = strContains + expreStr;

            // Writes the formula only if no line with this name exists yet. Its sub-indicators are
            // still visited either way.
            if (!sbBody.ToString().Contains(strContains))
                sbBody.AppendLine(scri);

            // Depth-first. A nested custom sub-indicator recurses first and writes "$#no=" itself,
            // so the prefix check below then skips a second, plain line for the same number.
            foreach (IndicatorEntity tempData in indicator.CustomIndicator.IndicatorList)
            {
                if (tempData.CustomIndicator != null)
                {
                    OperatorCustomerExpress(tempData, ref sbBody, ref refIndList);
                }
                string tempNo = tempData.NO.Replace("{", "").Replace("}", "");
                string strContainsNo = "$#" + tempNo + "=";
                // Any sub-indicator already defined anywhere in the script is skipped. Each check
                // scans the whole builder text.
                if (sbBody.ToString().Contains(strContainsNo))
                    continue;
                Dictionary<string, IndicatorEntity> tempDict = new Dictionary<string, IndicatorEntity>();
                scri = strContainsNo + IndicatorParam(tempData, ref tempDict);
                sbBody.AppendLine(scri);
                foreach (string no in tempDict.Keys)
                {
                    // The sub-indicator's references are merged into refIndList, keyed by their
                    // "#" numbers.
                    refIndList[no] = tempDict[no];
                }
            }
        }

        /// <summary>
        /// 获取表达式中涉及指标信息(命令语句，需保证顺序)
        /// </summary>
        /// <param name="express">翻译后表达式，含指标名称</param>
        /// <param name="colNoList">返回vlookups指标名称集合</param>
        /// <param name="indDict">指标对应信息</param>
        /// <returns></returns>
        private string GetExpress(string express, bool isHasColNo, out List<string> colNoList, Dictionary<string, IndicatorEntity> indDict)
        {
            // Always assigns the out list first, so callers get an empty list when the expression
            // is empty.
            colNoList = new List<string>();

            if (string.IsNullOrEmpty(express))
                return "";
            
            // Walks the tokens with a manual index, because CONTAIN handling consumes the tokens
            // that follow it.
            List<Mark> markList = stockFilterHelper.GetMarkList(express);
            string priceConditionCommand = "";
            int i = 0;
            // Each token has its own try/catch. A failing token is logged, i still advances, and
            // the walk goes on, so the result can lack that token's text.
            while (i < markList.Count)
            {
                try
                {
                    Mark mark = markList[i];
                    if (mark.Type() == MarkType.ALGEBRA)
                    {
                        #region 指标
                        string value = mark.Value();
                        // Records each operand once, in first-seen order, so GetIndicatorCommand
                        // defines it.
                        if (!colNoList.Contains(value)) colNoList.Add(value);
                        // name is used to look up the stored filter, while value keeps the "#n"
                        // text that is written out. When the expression is not in column form,
                        // "#n" is mapped back to its indicator name below.
                        string name = value;
                        //传入的表达式有指标名称，将其改为#+colNo
                        if (!isHasColNo && !stockFilterHelper.DictFilter.ContainsKey(name))
                        {
                            int tempColNo;
                            if (int.TryParse(name.Replace("#", ""), out tempColNo))
                            {
                                if (stockFilterHelper.DictColNoNo != null && stockFilterHelper.DictColNoNo.ContainsKey(tempColNo))
                                    name = stockFilterHelper.DictColNoNo[tempColNo];
                            }
                        }

                        //指标名称加#指指标编号
                        if (stockFilterHelper.DictFilter.ContainsKey(name))//指标名称
                        {
                            //操作符、括号，都是这个之前保存的，这样操作才有意义
                            if(!String.IsNullOrEmpty(priceConditionCommand))
                                priceConditionCommand += " ";
                            // Only operands with a stored StockFilter produce text. An operand
                            // without one contributes nothing to the output.
                            StockFilter tempFilter = stockFilterHelper.DictFilter[name];
                            // The filter shape is tested in order: between, top, bottom, compare.
                            // Everything else is treated as an operator filter.
                            if (tempFilter.IsBetween)
                            {
                                //特殊处理日期类型筛选值两边增加单引号，兼容csk操作符的一致性
                                if (indDict != null && indDict.ContainsKey(value))
                                {
                                    // For date-typed indicators, quotes are stripped and parseable
                                    // bounds become "#yyyy-MM-dd#". For example, a value in
                                    // yyyyMMdd form is reformatted with dashes between "#" marks.
                                    if (FunctionHelper.IsDateTime(indDict[value]))
                                    {
                                        string startValue = tempFilter.StartValue.Replace("'", "");
                                        string endValue = tempFilter.EndValue.Replace("'", "");
                                        DateTime startTime = DateTime.Now;
                                        DateTime endTime = DateTime.Now;
                                        // A bound that matches none of the formats is written with
                                        // its quotes removed but otherwise unchanged.
                                        if (DateTime.TryParseExact(startValue, new string[] { "yyyy", "yyyyM", "yyyyMM", "yyyyMMdd", "yyyy-MM-dd", "yyyy/MM/dd", "yyyy/M/d" }, null, System.Globalization.DateTimeStyles.None, out startTime))
                                        {
                                            startValue = "#" + startTime.ToString("yyyy-MM-dd") + "#";
                                        }
                                        if (DateTime.TryParseExact(endValue, new string[] { "yyyy", "yyyyM", "yyyyMM", "yyyyMMdd", "yyyy-MM-dd", "yyyy/MM/dd", "yyyy/M/d" }, null, System.Globalization.DateTimeStyles.None, out endTime))
                                        {
                                            endValue = "#" + endTime.ToString("yyyy-MM-dd") + "#";
                                        }
                                        // The between filter becomes an inclusive range,
                                        // "([#n]>=start and [#n]<=end)".
                                        priceConditionCommand += "([" + value + "]>=" + startValue + " and [" + value + "]<=" + endValue + ")";
                                    }
                                    else
                                        priceConditionCommand += "([" + value + "]>=" + tempFilter.StartValue + " and [" + value + "]<=" + tempFilter.EndValue + ")";
                                }
                                else
                                    priceConditionCommand += "([" + value + "]>=" + tempFilter.StartValue + " and [" + value + "]<=" + tempFilter.EndValue + ")";
                            }
                            else if (tempFilter.IsTop)//top
                            {
                                // Top N becomes "tops([#n],N)". Bottom N below uses the same
                                // TopNum field with "bottoms".
                                priceConditionCommand += "tops([" + value + "]," + tempFilter.TopNum.ToString() + ")";
                            }
                            else if (tempFilter.IsBottom)//buttom
                            {
                                priceConditionCommand += "bottoms([" + value + "]," + tempFilter.TopNum.ToString() + ")";
                            }
                            else if (tempFilter.IsCompareIndicator)
                            {
                                // Compare filters use a second column, which is added to colNoList
                                // so it gets a definition. For example, "([#5]>[#6])".
                                string tempColNo = "#" + tempFilter.ComColNo.ToString();
                                if (!colNoList.Contains(tempColNo)) colNoList.Add(tempColNo);
                                priceConditionCommand += "([" + value + "]" + tempFilter.CompareIndicatorOperation + "[" + tempColNo + "])";//1017
                            }
                            else//操作符
                            {
                                #region 操作符，判断数据类型是否为日期，若是加#
                                // Sentinel values mean "no value": double min/max text, "--", a
                                // null value with an operator, or the quoted DateTime min/max. In
                                // that case "=" becomes IsNull([#n]), "<>" becomes
                                // IsNotNull([#n]), and other operators write nothing.
                                if (tempFilter.OperationValue == double.MinValue.ToString() || tempFilter.OperationValue == double.MaxValue.ToString() || tempFilter.OperationValue == "--"
                                    || (tempFilter.OperationValue == null && !string.IsNullOrEmpty(tempFilter.Operation)) || tempFilter.OperationValue == "'" + DateTime.MinValue.ToString("yyyy-MM-dd") + "'"
                                     || tempFilter.OperationValue == "'" + DateTime.MaxValue.ToString("yyyy-MM-dd") + "'")
                                {
                                    if (tempFilter.Operation == "=") priceConditionCommand += "IsNull([" + value + "]) ";
                                    if (tempFilter.Operation == "<>") priceConditionCommand += "IsNotNull([" + value + "]) ";
                                }
                                else if (tempFilter.Operation == "包含" || tempFilter.Operation == "不包含")
                                {
                                    // Contain and not-contain filters are built by OperContain
                                    // from the column and the value text.
                                    priceConditionCommand += OperContain(tempFilter.Operation == "包含", value, tempFilter.OperationValue);
                                }
                                else
                                {
                                    #region 特殊处理中文字段（数据类型为string的，产品统一要求这些字符串必须以单引号’字符串‘表示，可参考使用csk的筛选次数）
                                    // Values are formatted by indicator type: dates as
                                    // "#yyyy-MM-dd#", numbers unchanged, anything else
                                    // single-quoted (abc gives 'abc'). indDict[value] throws if
                                    // the column is missing, and the token's catch handles it.
                                    string operationValue = tempFilter.OperationValue;
                                    string operation = tempFilter.Operation;

                                    if (!String.IsNullOrEmpty(operationValue))
                                    {
                                        DateTime dateFilter = DateTime.Now;
                                        string tempFilterValue = operationValue.Replace("'", "");
                                        if (FunctionHelper.IsDateTime(indDict[value]))//为日期的则去掉单引号
                                        {
                                            if (DateTime.TryParseExact(tempFilterValue, new string[] { "yyyy", "yyyyM", "yyyyMM", "yyyyMMdd", "yyyy-MM-dd", "yyyy/MM/dd", "yyyy/M/d" }, null, System.Globalization.DateTimeStyles.None, out dateFilter))
                                            {
                                                operationValue = "#" + dateFilter.ToString("yyyy-MM-dd") + "#";
                                            }
                                        }
                                        else
                                        {
                                            if (FunctionHelper.IsDouble(indDict[value]))//为数值 不加单引号
                                            {
                                                //操作符后跟常量，常量为数字时无需任何操作
                                            }
                                            else
                                            {
                                                if (!operationValue.EndsWith("'"))
                                                    operationValue += "'";
                                                if (!operationValue.StartsWith("'"))
                                                    operationValue = "'" + operationValue;
                                            }
                                        }
                                    }                                    
                                    #endregion
                                    // With both an operator and a value the result is "([#n]op
                                    // value)"; otherwise only the bare "[#n]" is written.
                                    if (!String.IsNullOrEmpty(operation) && !String.IsNullOrEmpty(operationValue))
                                        priceConditionCommand += "([" + value + "]" + operation + operationValue + ")";
                                    else
                                        priceConditionCommand += "[" + value + "]";
                                }
                                #endregion
                            }
                        }
                        #endregion
                    }
                    else //连接符号，操作符，括号
                    {
                        #region 连接符号
                        // Separator tokens are preceded by a space, so joined conditions read like
                        // "(…) and (…)".
                        if (!String.IsNullOrEmpty(priceConditionCommand)) priceConditionCommand += " ";
                        // A null token after "=" or "<>" that follows an operand replaces the
                        // already written "[#n] =" tail. For example, "… [#5] =" becomes "…
                        // IsNull([#5])". Trim first removes the space added just above.
                        if (mark.Type() == MarkType.NULLVALUE)//指标判断null
                        {
                            if (i > 0)
                            {
                                Mark symbol = markList[i - 1];
                                //判断等于时以函数IsNull([ROE.R.P.DEDUCTED]) IsNotNull([ROE.R.P.DEDUCTED])
                                if (i > 1 && markList[i - 1].Type() == MarkType.OPER && markList[i - 2].Type() == MarkType.ALGEBRA)
                                {
                                    // The operand two tokens back supplies the column name for the
                                    // IsNull/IsNotNull call.
                                    string value = markList[i - 2].Value();
                                    if (symbol.Value() == "=")
                                    {
                                        string befor = "[" + value + "] =";
                                        string temp = priceConditionCommand.Trim();
                                        priceConditionCommand = temp.Substring(0, temp.Length - befor.Length);
                                        priceConditionCommand += "IsNull([" + value + "])";
                                    }
                                    if (symbol.Value() == "<>")
                                    {
                                        string befor = "[" + value + "] <>";
                                        string temp = priceConditionCommand.Trim();
                                        priceConditionCommand = temp.Substring(0, temp.Length - befor.Length);
                                        priceConditionCommand += "IsNotNull([" + value + "])";
                                    }
                                }
                            }
                        }
                        else if (mark.Type() == MarkType.OPER)//操作符
                        {
                            #region 操作符
                            string value = mark.Value();
                            // CONTAIN/NOTCONTAIN remove the preceding "[col]" and consume the next
                            // token, along with any parentheses around it. For example, tokens #5,
                            // CONTAIN, (, x|y, ) give "CONTAINANY([#5],'x','y')".
                            if (value == "CONTAIN" || value == "NOTCONTAIN")
                            {
                                if (i > 0)
                                {
                                    //包含不抛异常
                                    bool isContain = (value == "CONTAIN");
                                    string colName = markList[i - 1].Value();
                                    //包含包含
                                    string befor = "[" + colName + "]";
                                    string temp = priceConditionCommand.Trim();
                                    priceConditionCommand = temp.Substring(0, temp.Length - befor.Length);
                                    i++;
                                    string input = markList[i].Value();
                                    bool isBracket = false;
                                    // Both ASCII and full-width opening parentheses are accepted
                                    // and skipped.
                                    if (input == "(" || input == "（")
                                    {
                                        i++;
                                        input = markList[i].Value();
                                        isBracket = true;
                                    }

                                    priceConditionCommand += OperContain(isContain, colName, input);
                                    if (isBracket)//跳过后闭括号
                                    {
                                        // The closing parenthesis is consumed only if it is really
                                        // there. The loop's i++ then moves past the last token
                                        // used.
                                        string output = markList[i + 1].Value();
                                        if (output == ")" || output == "）")
                                        {
                                            i++;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Any other operator is copied as it stands.
                                priceConditionCommand += mark.Value();
                            }
                            #endregion
                        }
                        else//左右括号和带颜色的#22123,
                        {
                            #region 左右括号
                            string value = mark.Value();
                            // LRP tokens, the parentheses, are copied unchanged.
                            if (mark.Type() == MarkType.LRP)
                            {
                                priceConditionCommand += value;
                            }
                            else if (i > 0 && markList[i - 1].Type() == MarkType.OPER)//操作符号处理成"'#值#'"
                            {
                                // A value right after an operator is formatted by the operand two
                                // tokens back: dates as "#yyyy-MM-dd#", numbers unchanged, text
                                // single-quoted when IsContainsCharacters holds.
                                if (i > 1 && markList[i - 2].Type() == MarkType.ALGEBRA)
                                {
                                    string colName = markList[i - 2].Value();
                                    DateTime dateFilter = DateTime.Now;
                                    // A date value that matches none of the formats appends
                                    // nothing at all.
                                    if (FunctionHelper.IsDateTime(indDict[colName]))//为日期的则去掉单引号
                                    {
                                        string tempTime = value.Replace("'", "");
                                        if (DateTime.TryParseExact(tempTime, new string[] { "yyyy", "yyyyM", "yyyyMM", "yyyyMMdd", "yyyy-MM-dd", "yyyy/MM/dd", "yyyy/M/d" }, null, System.Globalization.DateTimeStyles.None, out dateFilter))
                                        {
                                            priceConditionCommand += "#" + dateFilter.ToString("yyyy-MM-dd") + "#";
                                        }
                                    }
                                    else if (FunctionHelper.IsDouble(indDict[colName]))//为数值 不加单引号
                                    {
                                        priceConditionCommand += value;
                                    }
                                    else
                                    {
                                        if (FontHelper.IsContainsCharacters(value))
                                            priceConditionCommand += "'" + value + "'";
                                        else
                                            priceConditionCommand += value;
                                    }
                                }
                                else
                                {
                                    // With no operand before the operator, the value decides for
                                    // itself: numbers unchanged, anything DateTime.TryParse
                                    // accepts wrapped in "#…#", and text quoted when
                                    // IsContainsCharacters holds.
                                    double result = 0;
                                    DateTime dateFilter = DateTime.Now;
                                    if (double.TryParse(value, out result))
                                    {
                                        priceConditionCommand += value;
                                    }
                                    else if (DateTime.TryParse(value, out dateFilter))
                                        priceConditionCommand += "#" + value + "#";
                                    else if (FontHelper.IsContainsCharacters(value))
                                        priceConditionCommand += "'" + value + "'";
                                    else
                                        priceConditionCommand += value;
                                }
                            }
                            else
                            {
                                // Any other token that does not follow an operator is copied
                                // unchanged.
                                priceConditionCommand += value;
                            }
                            #endregion
                        }
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("数据中心：" + ex.Message+ex.StackTrace);
                }
                // Moves past the current token, and past any tokens the CONTAIN branch consumed.
                i++;
            }
            // Lowercases every AND/OR in the final string, including any inside quoted values.
            return priceConditionCommand.Replace("AND", "and").Replace("OR", "or");
        }

        /// <summary>
        /// 包含 不包含
        /// </summary>
        /// <param name="isContain"></param>
        /// <param name="colNo"></param>
        /// <param name="operationValue"></param>
        /// <returns></returns>
        private string OperContain(bool isContain, string colNo, string operationValue)
        {
            // "|" separates any-of values and "&" separates all-of values; "|" is checked first
            // when both appear.
            string contain = isContain ? "CONTAIN" : "not CONTAIN";
            string command = "";
            // For example, contain "a|b" gives "CONTAINANY([c],'a','b')", and not-contain "a|b"
            // gives "UnContainAny([c],'a','b')".
            if (operationValue.Contains("|"))
            {
                // Empty pieces are dropped, so "a||b" still yields two values.
                string[] strs = operationValue.Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries);
                string temp = "";
                foreach (string str in strs)
                {
                    if (!String.IsNullOrEmpty(temp))
                        temp += ",";
                    temp += "'" + str + "'";
                }
                if (isContain)
                    command = contain + "ANY([" + colNo + "]," + temp + ")";
                else
                    command = "UnContainAny([" + colNo + "]," + temp + ")";
            }
            else if (operationValue.Contains("&"))
            {
                // Contain "a&b" gives "CONTAINALL([c],'a','b')"; not-contain gives "not
                // CONTAINANY([c],'a','b')".
                string[] strs = operationValue.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                string temp = "";
                foreach (string str in strs)
                {
                    if (!String.IsNullOrEmpty(temp))
                        temp += ",";
                    temp += "'" + str + "'";
                }
                if (isContain)
                    command = contain + "ALL([" + colNo + "]," + temp + ")";
                else
                    command = contain + "ANY([" + colNo + "]," + temp + ")";
            }
            else
            {
                // A single value gives "CONTAINANY([c],'v')" or "not CONTAINANY([c],'v')".
                command = contain + "ANY([" + colNo + "]," + "'" + operationValue + "'" + ")";
            }
            return command;
        }

        /// <summary>
        /// 表达式指标未添加颜色的处理
        /// </summary>
        /// <param name="markList"></param>
        /// <param name="express"></param>
        /// <returns></returns>
        private List<Mark> OpreateExpress(List<Mark> markList, string express)
        {
            // If any operand is a DictFilter key, the marks are returned unchanged. Otherwise the
            // expression is re-tokenised after names are replaced by "#n".
            bool isContainsColorNO = false;
            foreach (Mark mark in markList)
            {
                if (mark.Type() != MarkType.ALGEBRA)
                    continue;
                if (!stockFilterHelper.DictFilter.ContainsKey(mark.Value()))//指标字符转指标编号
                {
                    continue;
                }
                isContainsColorNO = true;
                break;
            }
            if (!isContainsColorNO)//自定义指标更新，列中的指标编码自动颜色标示编号
            {
                // Builds the same name→"#n" map as GetColNoList, but reads DictColNoNo directly.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                foreach (int colNO in stockFilterHelper.DictColNoNo.Keys)
                {
                    string tempColNo = "#" + colNO.ToString();
                    //指标编号字符找出指标名称 替换为 指标编号
                    string indicatorExpressValue = stockFilterHelper.DictColNoNo[colNO];
                    dict[indicatorExpressValue] = tempColNo;
                }
                FilterExpressUtil filterExp = new FilterExpressUtil();
                // Translates the names to "#n" and re-tokenises the result.
                string innerExpress = filterExp.FilterToString(express, dict, null);

                return stockFilterHelper.GetMarkList(innerExpress);
            }
            else
                return markList;
        }

        #region 引用指标

        /// <summary>
        /// 表达式（参数和引用指标）
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="refIndList"></param>
        /// <returns></returns>
        private string IndicatorParam(IndicatorEntity indicator, ref Dictionary<string, IndicatorEntity> refIndList)
        {
            // Builds "ind('code@p1@p2',v1,v2)": parameter names sit inside the quoted code and
            // values follow in the same order. For example, type=1 and base=#9 (a reference) give
            // "ind('C@type@base','1',[#9])".
            string indicatorExpression = "ind('" + indicator.IndicatorCode;
            List<string> paramList = GetIndicatorParamsKV(indicator, ref refIndList);

            string paramCommand = "";
            foreach (string param in paramList)
            {
                // Only the first two pieces of the split are used, so text after a second "=" is
                // dropped.
                string[] paramS = param.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                indicatorExpression += "@" + paramS[0];
                if (!String.IsNullOrEmpty(paramCommand))
                    paramCommand += ",";
                // Values that are reference keys are bracketed as columns; every other value is
                // quoted as a literal.
                if (refIndList.ContainsKey(paramS[1]))
                    paramCommand += "[" + paramS[1] + "]";
                else
                    paramCommand += "'" + paramS[1] + "'";
            }
            indicatorExpression += "'";
            if (!String.IsNullOrEmpty(paramCommand))
                indicatorExpression += "," + paramCommand;
            indicatorExpression += ")";

            return indicatorExpression;
        }

        /// <summary>
        /// 获取表达式[参数=值]
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        private List<string> GetIndicatorParamsKV(IndicatorEntity indicator, ref Dictionary<string, IndicatorEntity> refIndList)
        {
            // With no parameters the list is empty, and IndicatorParam then writes "ind('code')".
            List<string> listKV = new List<string>();
            List<string> paramNoList = new List<string>();
            if (indicator.ParameterList == null || indicator.ParameterList.Count == 0)
            {
                return listKV;
            }
            List<ParamterObject> parameterList = indicator.ParameterList;
            // Converts parameter values in place on the indicator's own list, so a later call sees
            // values that are already converted.
            ResolveObjectParameters(parameterList);
            foreach (ParamterObject pm in parameterList)
            {
                // Type 261 becomes a divisor from the indicator's UnitValue. Only values other
                // than 1 and 0 are sent.
                if (pm.Type.Equals("261"))//FormulaPrivateFirst442 => 金融
                {
                    //前端自定义格式化单位
                    double unitValue = indicator.UnitValue;
                    // For example, a UnitValue of 10000 adds "divisor=10000".
                    if (unitValue != 1 && unitValue != 0) listKV.Add("divisor=" + unitValue);
                }
                else if (pm.ReferenceParamInfo != null && pm.ReferenceParamInfo.Indicator != null)
                {
                    // A referencing parameter passes "#"+OutId and registers the target under that
                    // key. IndicatorParam then brackets it, and GetIndicatorCommand writes its
                    // definition.
                    string outId = "#" + pm.ReferenceParamInfo.OutId.ToString();
                    refIndList[outId] = pm.ReferenceParamInfo.Indicator;
                    listKV.Add(string.Format("{0}={1}", pm.Name.Trim(), outId));//推送时使用自定义#编号作为指标编号传入        
                }
                else
                {
                    // An empty name marks a field-style parameter; the field name comes from the
                    // default value. Type 279 is the first parameter of an interval indicator and
                    // sends its type instead.
                    if (string.IsNullOrEmpty(pm.Name))
                    {
                        //xml中FormularyFunc = FormulaNonFinance(FinFunc = 0) + FormulaFinance(FinFunc = 1) 通过name为空进行标识
                        //非Params：（指标库失效：ROEPARAM等）
                        //FormulaFinance
                        //1.WorkingCapitalReturn = WorkingCapitalReturnParam => $infFunc = 1 Type = 279, DefaultValue = cr
                        //FormulaNonFinance
                        //1.FormulaNonFinance:StockProfit=StockProfitParam, SaleProfit=SaleProfitParam,SaleProfitParam=SaleProfitParam
                        //2.SaleProfitRate=SaleProfitRateParam, NetFitProfit=NetFitProfitParams, NetFitProfitRate=NetFitProfitRateParam
                        //3.ShareHoldersEquity=ShareHoldersEquityParam
                        if (pm.Type != "279")
                        {
                            // For example, a default value of X gives "FieldName=X".
                            listKV.Add(string.Format("FieldName={0}", pm.DefaultValue));
                        }
                        else//Type一般取DefaultValue最后一个字段
                        {
                            //某些类型的DefaultValue是{'YYQ','RDQ'}，目前来说，最后是取后一个
                            string tempTypeW = pm.DefaultValue.ToString();
                            // Only the last character of the value's text is kept. For example, a
                            // value ending in "3" gives "type=3".
                            listKV.Add(string.Format("type={0}", tempTypeW.Substring(tempTypeW.Length - 1, 1)));

                        }
                    }
                    else
                    {
                        if (pm.Name.Trim().Equals("type") && pm.Type != "115" && pm.Type != "219")//财报类型是枚举值
                        {
                            int temp = 0;
                            // A "type" parameter (other than types 115 and 219) sends a number: a
                            // numeric default as it is, otherwise its last character. For example,
                            // "Q2" gives "type=2".
                            string typeValue = pm.DefaultValue.ToString();//2017-8-17 type等于null
                            if (!int.TryParse(typeValue, out temp))
                            {
                                typeValue = typeValue.Substring(typeValue.Length - 1, 1);
                            }
                            listKV.Add(string.Format("type={0}", typeValue));
                        }
                        else
                        {
                            // All other parameters send the trimmed name and the default value's
                            // string form.
                            listKV.Add(string.Format("{0}={1}", pm.Name.Trim(), pm.DefaultValue));
                        }
                    }
                }
            }
            return listKV;
        }

        /// <summary>
        /// 参数类型转换
        /// </summary>
        /// <param name="indicatorParameterList"></param>
        internal void ResolveObjectParameters(List<ParamterObject> indicatorParameterList)
        {
            //处理参数
            Dictionary<string, string> exAio2Dictionary = new Dictionary<string, string>();
           
            // Both values persist across the loop. blockInnerCode, set by a type 217 parameter, is
            // used by a later type 444 parameter, so list order matters.
            string paramAdjustFlag = string.Empty;
            string blockInnerCode = string.Empty;
            foreach (ParamterObject p in indicatorParameterList)
            {
                //复权方式
                if (p.Type.Equals("106") || p.Type.Equals("219") || p.Type.Equals("274") || p.Type.Equals("275"))//费用类型与574，ai2一致 ,系统自定义有273xr
                {
                    // Adjustment labels map to codes: unadjusted and clean price give "1",
                    // backward-adjusted and full price give "2", forward-adjusted gives "3". Any
                    // other text passes through unchanged.
                    switch (p.DefaultValue.ToString())
                    {
                        case "不复权":
                            paramAdjustFlag = "1";
                            break;
                        case "前复权":
                            paramAdjustFlag = "3";
                            break;
                        case "后复权":
                            paramAdjustFlag = "2";
                            break;
                        case "净价":
                            paramAdjustFlag = "1";
                            break;
                        case "全价":
                            paramAdjustFlag = "2";
                            break;
                        default:
                            paramAdjustFlag = p.DefaultValue.ToString();
                            break;
                    }
                    // Type 219 keeps its own name; the other adjustment types are renamed
                    // "AdjustFlag".
                    if(!p.Type.Equals("219"))//债券如果是AdjustFlag，终端是以Adjust传输的
                        p.Name = "AdjustFlag";
                    p.DefaultValue = paramAdjustFlag;
                }
                else
                {
                    // Drop-down types hold a JSON NameValue list. The first Selected entry's Value
                    // becomes the default; with none selected, the JSON text stays.
                    if (CreateParameter.IsDropDownSet(p.Type))//变长数组为涨幅方式
                    {
                        List<NameValue> listNV = JSONHelper.DeserializeObject<List<NameValue>>(p.DefaultValue.ToString());
                        if (listNV != null && listNV.Count > 0)
                        {
                            for(int k=0;k<listNV.Count;k++)
                            {
                                if (listNV[k].Selected)
                                {
                                    p.DefaultValue = listNV[k].Value;
                                    break;
                                }
                            }
                        }
                    }
                }
                // This switch runs for every parameter, after the conversion above.
                switch (p.Type)
                {
                    //债券收益率.日期参数
                    case "119":
                    case "267":
                    case "273":
                        string dateTemp = p.DefaultValue.ToString();
                        // Date functions named in the text become "N". A value starting with "NP"
                        // (case-insensitive test) has "NP" replaced by "ND"; for example, "NP5"
                        // becomes "ND5".
                        if (dateTemp.Contains("LordeRex"))
                            dateTemp = dateTemp.Replace("LordeRex", "CalveTor");
                        if (dateTemp.Contains("GetLatestDay") || dateTemp.Contains("GetLastestClosingDate") || dateTemp.Contains("GetLatestPhase"))
                        {
                            p.DefaultValue = "N";
                        }
                        if (dateTemp.StartsWith("NP", StringComparison.InvariantCultureIgnoreCase))
                        {
                            string tempValue = dateTemp.Replace("NP", "ND");
                            p.DefaultValue = tempValue;
                        }
                        break;
                    //债券依赖关系
                    case "133":
                        string indexPublisherTemp = p.DefaultValue.ToString();
                        // Rate-benchmark text maps to codes: one-year and five-year deposit rates
                        // 1 and 2, interbank seven-day repo 3, latest issued one-year 4, ten-,
                        // five- and one-year government bond yields 5, 6 and 7. Unmatched text is
                        // left as it is.
                        if (indexPublisherTemp.Contains("一年定存")) p.DefaultValue = "1";
                        else if (indexPublisherTemp.Contains("五年定存")) p.DefaultValue = "2";
                        else if (indexPublisherTemp.Contains("银行间市场七日回购")) p.DefaultValue = "3";
                        else if (indexPublisherTemp.Contains("最新发行的一年期")) p.DefaultValue = "4";
                        else if (indexPublisherTemp.Contains("十年期国债收益")) p.DefaultValue = "5";
                        else if (indexPublisherTemp.Contains("五年期国债收益")) p.DefaultValue = "6";
                        else if (indexPublisherTemp.Contains("一年期国债收益")) p.DefaultValue = "7";
                        break;
                    //财报类型 
                    //2018-4-16 客户端自定义公式白名单自定义财报类型时传枚举
                    case "115":
                        // Statement types use exact matches: consolidated 1, parent company 2,
                        // consolidated adjusted 3, parent adjusted 4.
                        if (p.DefaultValue.ToString().Equals("合并"))
                        {
                            p.DefaultValue = "1";
                        }
                        else if (p.DefaultValue.ToString().Equals("母公司"))
                        {
                            p.DefaultValue = "2";
                        }
                        else if (p.DefaultValue.ToString().Equals("合并调整"))
                        {
                            p.DefaultValue = "3";
                        }
                        else if (p.DefaultValue.ToString().Equals("母公司调整"))
                        {
                            p.DefaultValue = "4";
                        }
                        break;
                    //财报调整前后
                    case "314":
                        // Before and after adjustment become the integers 1 and 2, not strings.
                        if (p.DefaultValue.Equals("调整前"))
                        {
                            p.DefaultValue = 1;
                        }
                        else if (p.DefaultValue.Equals("调整后"))
                        {
                            p.DefaultValue = 2;
                        }
                        break;
                    //日期参数
                    case "310":
                    case "121":
                    case "101"://热点概念.起始日
                    case "100"://LordeRex.GetLastestClosingDate()
                    case "264"://内在价值阶段涨跌停板:LordeRex.GetLatestPhase()
                    case "102"://排名.日期
                    case "520"://重要事件被动提示
                    case "535"://重要事件主动提示有效时间
                    case "544"://业绩预告.开始时间
                    case "283"://最早披露
                    case "284"://最晚披露
                    case "285"://最近报告期
                    case "272"://自定义日期
                    case "606"://查询日,与接口人沟通设置为当前日期
                        // Date function names map to short codes in the order shown. Because
                        // Contains is used, order matters: "GetLastYearFirstQuarter",
                        // "GetLastYearEndDate" and "GetLastYearDay" are tested before the plain
                        // "GetLastYear", which matches all three.
                        string dateTempTemp = p.DefaultValue.ToString();
                        if (dateTempTemp.Contains("LordeRex"))
                            dateTempTemp = dateTempTemp.Replace("LordeRex", "CalveTor");
                        if (dateTempTemp.Contains("GetLatestDay") || dateTempTemp.Contains("GetLastestClosingDate") || dateTempTemp.Contains("GetLatestPhase"))
                        {
                            p.DefaultValue = "N";//昨日
                        }
                        else if(dateTempTemp.Contains("GetLastTradingDate"))
                        {
                            p.DefaultValue = "P";//前一交易日
                        }
                        else if (dateTempTemp.Contains("GetListingFirstDate"))
                        {
                            p.DefaultValue = "S";//上市第一天
                        }
                        else if (dateTempTemp.Contains("GetThisYearFirstDay") || dateTempTemp.Contains("GetThisYearStartDate"))
                        {
                            p.DefaultValue = "YS";//今年第一天
                        }
                        else if (dateTempTemp.Contains("GetThisMonthFirstDay") || dateTempTemp.Contains("GetThisMonthStartDate"))
                        {
                            p.DefaultValue = "MS";//本月第1天
                        }
                        else if (dateTempTemp.Contains("GetTradingDateBeforeClosingDate"))//收盘前一个交易日来用前1交易日代替
                        {
                            p.DefaultValue = "EP";//前一交易日
                        }
                        else if (dateTempTemp.Contains("GetOneWeekDateBeforeClosingDate"))//目前根据这个N的类型，需要返回交易日
                        {
                            p.DefaultValue = "E1W";//收盘前一周的日期
                        }
                        else if (dateTempTemp.Contains("GetTwoWeekDateBeforeClosingDate"))
                        {
                            p.DefaultValue = "E2W";//收盘前二周的日期
                        }
                        else if (dateTempTemp.Contains("Get52WeekDateBeforeClosingDate"))
                        {
                            p.DefaultValue = "E52W";//收盘前52周的日期
                        }
                        else if (dateTempTemp.Contains("GetOneMonthDateBeforeClosingDate"))
                        {
                            p.DefaultValue = "E1M";//收盘前一月的日期
                        }
                        else if (dateTempTemp.Contains("GetThreeMonthDateBeforeClosingDate"))
                        {
                            p.DefaultValue = "E3M";//收盘前三月的日期
                        }
                        else if (dateTempTemp.Contains("GetSixMonthDateBeforeClosingDate"))
                        {
                            p.DefaultValue = "E6M";//收盘前六月的日期
                        }
                        else if (dateTempTemp.Contains("GetOneYearDateBeforeClosingDate"))
                        {
                            p.DefaultValue = "E1Y";//收盘前一年的日期
                        }
                        else if (dateTempTemp.Contains("GetTwoYearDateBeforeClosingDate"))
                        {
                            p.DefaultValue = "E2Y";//收盘前二年的日期
                        }
                        else if (dateTempTemp.Contains("GetThreeYearDateBeforeClosingDate"))
                        {
                            p.DefaultValue = "E3Y";//收盘前三年的日期
                        }
                        else if (dateTempTemp.Contains("GetFiveYearDateBeforeClosingDate"))
                        {
                            p.DefaultValue = "E5Y";//收盘前五年日期 
                        }//以下是自定义统计方式
                        else if (dateTempTemp.Contains("GetThisWeekMondayDate"))
                        {
                            p.DefaultValue = "WS";//本周一日期
                        }
                        else if (dateTempTemp.Contains("GetSecondHalfThisYearStartDate"))
                            p.DefaultValue = "HYS";//本年下半年起始日
                        else if (dateTempTemp.Contains("GetLastYearEndDate"))
                            p.DefaultValue = "YE";//上年年末日期
                        else if (dateTempTemp.Contains("GetLastMonthEndDate"))
                            p.DefaultValue = "ME";//上月月末日期
                        else if (dateTempTemp.Contains("GetLastWeekEndDate"))
                            p.DefaultValue = "WE";//上周周末日期
                        else if (dateTempTemp.Contains("GetLastFirstHalfYearStartDate"))
                        {
                            p.DefaultValue = "HYE";//去年上半年起始日
                        }
                        else if (dateTempTemp.Contains("GetLastWeekDay"))//一周前的这个日期（工作日）
                        {
                            p.DefaultValue = "B1W";//上周日期前一周 
                        }
                        else if (dateTempTemp.Contains("GetLastMonthDay"))
                        {
                            p.DefaultValue = "B1M";//上月日期前一月
                        }
                        else if (dateTempTemp.Contains("GetBeforeThreeMonthDay"))
                        {
                            p.DefaultValue = "B3M";//三月日前期
                        }
                        else if (dateTempTemp.Contains("GetBeforeSixMonthDay"))
                        {
                            p.DefaultValue = "B6M";//六月日前期
                        }
                        else if (dateTempTemp.Contains("GetLastYearDay"))
                        {
                            p.DefaultValue = "B1Y";//上年日期前一年
                        }
                        else if (dateTempTemp.Contains("GetBeforeTwoYearDay"))
                        {
                            p.DefaultValue = "B2Y";//二年日前期
                        }
                        else if (dateTempTemp.Contains("GetThisYearFirstQuarter"))
                        {
                            p.DefaultValue = "TY1";//本年第一季度
                        }
                        else if (dateTempTemp.Contains("GetThisYearSecondQuarter"))
                        {
                            p.DefaultValue = "TY2";//本年第二季度
                        }
                        else if (dateTempTemp.Contains("GetThisYearThirdQuarter"))
                        {
                            p.DefaultValue = "TY3";//本年第三季度
                        }
                        else if (dateTempTemp.Contains("GetLastYearFirstQuarter"))
                        {
                            p.DefaultValue = "LY1";//去年第一季度
                        }
                        else if (dateTempTemp.Contains("GetLastYearSecondQuarter"))
                        {
                            p.DefaultValue = "LY2";//去年第二季度
                        }
                        else if (dateTempTemp.Contains("GetLastYearThirdQuarter"))
                        {
                            p.DefaultValue = "LY3";//去年第三季度
                        }
                        else if (dateTempTemp.Contains("GetLastYear"))
                        {
                            p.DefaultValue = "LY4";//去年全年
                        }
                        else if (dateTempTemp.StartsWith("NP", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Only type 272 turns "NP…" into "ND…"; other types keep the text as
                            // it is.
                            if (p.Type == "272")
                                p.DefaultValue = dateTempTemp.Replace("NP", "ND");
                            else
                                p.DefaultValue = dateTempTemp;
                        }
                        else if (dateTempTemp.StartsWith("PY"))//自定义日期.点数  自定义涨幅.日期  系统们没有给N
                        {
                            // Skips the rest of this parameter's handling. Since the switch is the
                            // last statement in the loop, this acts like a break.
                            continue;                            
                        }
                        else
                        {
                            //大盘下跌.点数  后续因为源数字加了引号
                            int tempTime = 0;
                            // An empty or null default becomes today's date as yyyy-MM-dd.
                            if (p.DefaultValue == null || String.IsNullOrEmpty(p.DefaultValue.ToString()))//=>当前日期N
                            {
                                p.DefaultValue = DateTime.Now.ToString("yyyy-MM-dd");
                            }
                            else if (int.TryParse(p.DefaultValue.ToString(), out tempTime))
                            {
                                // An integer n becomes the date n days before today. For example,
                                // "30" gives today minus 30 days, and a negative number gives a
                                // later date.
                                p.DefaultValue = DateTime.Now.AddDays(-1 * tempTime).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                DateTime tempDate;
                                if (DateTime.TryParse(p.DefaultValue.ToString(), out tempDate))
                                {
                                    p.DefaultValue = tempDate.ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    // Text after the last "." names a TimeParameter member, whose
                                    // value is fetched through GetToolsMethodValue. Text with no
                                    // "." is used whole, and a result that parses as a date is
                                    // reformatted.
                                    p.DefaultValue = dateTempTemp.Substring(dateTempTemp.LastIndexOf(".") + 1);
                                    string toolM = string.Format("{0}.{1}", typeof(TimeParameter).FullName, p.DefaultValue);
                                    p.DefaultValue = GetMethodInfo.GetToolsMethodValue(toolM);
                                    if (DateTime.TryParse(p.DefaultValue.ToString(), out tempDate))
                                    {
                                        p.DefaultValue = tempDate.ToString("yyyy-MM-dd");
                                    }
                                }
                            }                            
                        }
                        break;

                    //枚举值
                    case "217":
                        if (p.DefaultValue == null)
                        {
                            break;
                        }
                        // "inner:value" keeps the value as the default and saves the inner part
                        // for type 444. Only exactly two parts are accepted, so "a:b:c" stays
                        // unchanged.
                        string[] enumItemAndValueArray = p.DefaultValue.ToString().Split(':');
                        if (enumItemAndValueArray.Length == 2)
                        {
                            p.DefaultValue = enumItemAndValueArray[1];
                            blockInnerCode = enumItemAndValueArray[0];
                        }
                        break;
                    case "444":
                        // Type 444 receives the inner code only if an earlier type 217 parameter
                        // in the list set one.
                        if (!String.IsNullOrEmpty(blockInnerCode))
                            p.DefaultValue = blockInnerCode;
                        break;
                    // Fund-size choices "1", "2" and "3" become "30", "90" and "180"; other values
                    // are unchanged.
                    case "297":
                        //资金规模
                        if (p.DefaultValue.Equals("1"))
                            p.DefaultValue = "30";
                        else if (p.DefaultValue.Equals("2"))
                            p.DefaultValue = "90";
                        else if (p.DefaultValue.Equals("3"))
                            p.DefaultValue = "180";
                        break;
                    //波动率得参数
                    case "451":
                        // A volatility parameter that names GetLatestPhase becomes "N".
                        if (p.DefaultValue.ToString().Contains("GetLatestPhase"))
                        {
                            p.DefaultValue = "N";
                        }
                        break;                    
                }
            }
        }
        #endregion
    }
}
