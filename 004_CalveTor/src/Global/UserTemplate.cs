/*
 * Loads, edits and saves lists of legacy templates kept in XML files, and turns legacy
 * financial-comparison files into new Template records, each with a Hashtable of settings. One
 * shared UserTemplate instance keeps the main cache, dicModule, keyed by BrowserType.
 * GetOldTemplates fills that cache from the main list file and the block file. Renaming and batch
 * deletion change the cached lists in place, then SaveXml rewrites whichever file the type belongs
 * to and, for the main list, raises UserTemplateChanged. Stock-filter lists and financial
 * templates are read fresh on every call and are not cached. Template holds one entry's fields,
 * and TemplateSortInfo and UserSyncOperatorInfo are serializable holders of settings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections;

using CalveTor.Data.Define;
using System.Windows.Forms;
using System.Xml.Serialization;
using Newtonsoft.Json;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.FinancialCompare;
using System.Reflection;
using CalveTor.UI.Controls.BC;
using CalveTor.UI;

namespace CalveTor.Global
{
    /// <summary>
    /// 管理用户模板的类
    /// </summary>
    public class UserTemplate
    {
        /// <summary>
        /// Backing field for the shared instance. Instance creates it on first access and Dispose
        /// sets it back to null, so the next access builds a new, empty one that reloads from disk.
        /// </summary>
        private static UserTemplate intance;
        /// <summary>
        /// Cache of the old data-browser lists, one list per BrowserType. GetOldTemplates fills it
        /// and returns it. Rename and delete change its lists in place before SaveXml writes them
        /// out, so the cache and the files must be kept in step.
        /// </summary>
        private Dictionary<BrowserType, List<Template>> dicModule = null;

        /// <summary>
        /// 旧版条件选股中的模板
        /// </summary>
        private Dictionary<BrowserType, List<Template>> dicStockModule = null;
        /// <summary>
        /// 旧版块指标从模板中的模板
        /// </summary>
        private Dictionary<BrowserType, List<Template>> dicBlockModule = null;

        /// <summary>
        /// Private, so the class can only be reached through Instance. All three dictionaries start
        /// empty, and an empty dicModule is what makes GetOldTemplates read the files.
        /// </summary>
        private UserTemplate()
        {
            dicModule = new Dictionary<BrowserType, List<Template>>();
            dicStockModule = new Dictionary<BrowserType, List<Template>>();
            dicBlockModule = new Dictionary<BrowserType, List<Template>>();
        }

        /// <summary>
        /// 用户模板的通知
        /// </summary>
        public event UserModuleChangedHandler UserTemplateChanged;

        /// <summary>
        /// 获取UserModule类的唯一实例
        /// </summary>
        public static UserTemplate Instance
        {
            get
            {
                // Lazy creation on first read. After Dispose has cleared the field, the next read
                // starts again from a new instance with an empty cache.
                if (intance == null)
                    intance = new UserTemplate();
                return intance;
            }
        }

        /// <summary>
        /// 从xml节点中加载所有模板
        /// </summary>
        private List<Template> LoadTemplates(XmlNode parentNode, BrowserType moduleType,bool isFromStockFilter=false)
        {
            // Every child node of the section becomes one template, whatever its element name.
            // Attributes that match none of the cases are ignored.
            List<Template> list = new List<Template>();
            foreach (XmlNode node in parentNode.ChildNodes)
            {
                // Type and origin come from the caller rather than from the XML, so the same
                // element loaded under different sections gets a different MType.
                Template module = new Template();
                module.MType = moduleType;
                module.IsFromStockFilter = isFromStockFilter;
                foreach (XmlAttribute attri in node.Attributes)
                {
                    // Attribute names are upper-cased before matching, so "name", "Name" and
                    // "NAME" are all read the same way.
                    string attriName = attri.Name.ToUpper();
                    switch (attriName)
                    {
                        case "NAME":
                            module.Name = attri.Value;
                            module.OldFilterName = attri.Value;
                            break;
                        case "PATH":
                            module.DataFile = attri.Value;
                            break;
                        case "ISNEW":
                            // A missing or empty isnew value counts as false. Convert.ToBoolean
                            // accepts "True" or "false" in any case and throws FormatException for
                            // anything else, which ends the load in the caller's catch.
                            module.IsNew = string.IsNullOrEmpty(attri.Value) ? false : Convert.ToBoolean(attri.Value) ;
                            break;
                        case "ID":
                            module.Id = attri.Value;
                            break;
                    }
                    //Block模板加载，增加数据模块专用的代码文件路径
                    if (moduleType == BrowserType.Block)
                    {
                        // The data attribute is kept only for BrowserType.Block, which only the
                        // block file's section is loaded as. The BlockModules section of the main
                        // file is loaded as BLOCKSEQUENCE, so its data attributes are dropped.
                        if (attriName == "DATA")
                        {
                            module.OldCodeFile = attri.Value;
                        }
                    }
                }
                // Templates keep the order of the XML elements, and SaveXml writes them back in
                // that same order.
                list.Add(module);
            }
            return list;
        }

        /// <summary>
        /// 获取所有旧版数据浏览器模板
        /// </summary>
        /// <returns></returns>
        public Dictionary<BrowserType, List<Template>> GetOldTemplates(bool isBolck)
        {
            // The flag picks only which directory must exist. When it is missing, a new empty
            // dictionary is returned and the cache is left untouched.
            string dir = isBolck ? PathUtility.OldBlockTemplateDirectory : PathUtility.UserModuleDirectory;
            if (!Directory.Exists(dir))
            {
                return new Dictionary<BrowserType, List<Template>>(0);
            }
            try
            {
                // A non-empty cache is returned as it is, whatever the flag. The files are read
                // again only when the cache is empty: on the first call, after an error cleared
                // it, or when the files gave no sections.
                if (dicModule.Count > 0)
                    return dicModule;
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities that the file
                // refers to.
                doc.XmlResolver = null;

                string path = isBolck ? PathUtility.OldBlockTemplatePath : PathUtility.UserModulesPath;
                //不仅加载块指标，还有加载旧版本中的个股、债券、基金、期货模块
                path = PathUtility.UserModulesPath;

                // Both files are read on every load, the main list first and then the block file.
                // hasTemplates records whether at least one of them exists.
                bool hasTemplates = false;//是否存在旧版模板兼容性文件
                if (System.IO.File.Exists(path))
                {
                    hasTemplates = true;
                    doc.Load(path);
                    XmlNode root = doc.DocumentElement;
                    // Each section name may appear only once. A repeated section makes
                    // Dictionary.Add throw; the catch logs it and clears the partly filled
                    // dictionary, so the next call loads again.
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        switch (node.Name.ToUpper())
                        {
                            case "STOCKMODULES":
                                // Sections are matched on the upper-cased element name, so
                                // StockModules and STOCKMODULES both land under STOCK. Unknown
                                // sections are skipped.
                                List<Template> stockList = LoadTemplates(node, BrowserType.STOCK);
                                dicModule.Add(BrowserType.STOCK, stockList);
                                break;
                            case "BONDMODULES":
                                List<Template> bondList = LoadTemplates(node, BrowserType.BOND);
                                dicModule.Add(BrowserType.BOND, bondList);
                                break;
                            case "FUNDMODULES":
                                List<Template> fundList = LoadTemplates(node, BrowserType.FUND);
                                dicModule.Add(BrowserType.FUND, fundList);
                                break;
                            case "FUTUREMODULES":
                                List<Template> futureList = LoadTemplates(node, BrowserType.FUTURE);
                                dicModule.Add(BrowserType.FUTURE, futureList);
                                break;
                                //block模板作为一个模块来加载
                            case "BLOCKMODULES":
                                // Both files use the element name BlockModules, but here it maps
                                // to BLOCKSEQUENCE, while in the block file it maps to Block.
                                // SaveXml keeps that split when it writes.
                                List<Template> BlocksequenceList = LoadTemplates(node, BrowserType.BLOCKSEQUENCE);
                                dicModule.Add(BrowserType.BLOCKSEQUENCE, BlocksequenceList);
                                break;
                            case "INDEXMODULES":
                                List<Template> IndexList = LoadTemplates(node, BrowserType.INDEX);
                                dicModule.Add(BrowserType.INDEX, IndexList);
                                break;
                        }
                    }
                }
                //加载块指标的模板
                path = PathUtility.OldBlockTemplatePath;
                // The same XmlDocument is reused. Load replaces whatever the main list put into
                // it.
                if (System.IO.File.Exists(path))
                {
                    hasTemplates = true;
                    doc.Load(path);
                    XmlNode root = doc.DocumentElement;
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        // Only BlockModules children of the block file's root are read, and every
                        // other element there is skipped.
                        if (node.Name.ToUpper() != "BLOCKMODULES")
                        {
                            continue;
                        }
                        List<Template> blockList = LoadTemplates(node, BrowserType.Block);
                        dicModule.Add(BrowserType.Block, blockList);
                    }
                }
                //不存在模板兼容性文件的情况下，新建空白
                if (!hasTemplates)
                {
                    // Default empty lists are added only when neither file exists. Block is not
                    // among them, so every Block lookup must check ContainsKey first. Example: the
                    // directory exists but has no files, which gives six empty lists, and
                    // IsRepeatName(Block, ...) returns false.
                    if (!dicModule.ContainsKey(BrowserType.STOCK))
                        dicModule.Add(BrowserType.STOCK, new List<Template>());
                    if (!dicModule.ContainsKey(BrowserType.BOND))
                        dicModule.Add(BrowserType.BOND, new List<Template>());
                    if (!dicModule.ContainsKey(BrowserType.FUND))
                        dicModule.Add(BrowserType.FUND, new List<Template>());
                    if (!dicModule.ContainsKey(BrowserType.FUTURE))
                        dicModule.Add(BrowserType.FUTURE, new List<Template>());
                    if (!dicModule.ContainsKey(BrowserType.BLOCKSEQUENCE))
                        dicModule.Add(BrowserType.BLOCKSEQUENCE, new List<Template>());
                    if (!dicModule.ContainsKey(BrowserType.INDEX))
                        dicModule.Add(BrowserType.INDEX, new List<Template>());
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and whatever was loaded before the exception is
                // discarded, so an empty dictionary is returned and the next call loads again.
                LogUtility.LogTableMessage("用户模板(旧版数据浏览器)：" + ex.Message + ex.StackTrace);
                dicModule.Clear();
            }
            // The cached dictionary itself is returned rather than a copy, so a caller that edits
            // its lists edits the cache.
            return dicModule;

        }

        /// <summary>
        /// 获取旧版条件选股模板
        /// </summary>
        /// <returns></returns>
        public Dictionary<BrowserType, List<Template>> GetStockFileterTemplate()
        {
            // A local dictionary, built anew on every call and never stored in a field.
            Dictionary<BrowserType, List<Template>> dic=new Dictionary<BrowserType,List<Template>>();
            // The directory is created when it is absent. SaveOldFilterTemplate later writes its
            // list file into this same directory.
            if (!Directory.Exists(PathUtility.UserStockFilterDirectory))
                Directory.CreateDirectory(PathUtility.UserStockFilterDirectory);
            try
            {
                if (System.IO.File.Exists(PathUtility.UserStockFilterPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(PathUtility.UserStockFilterPath);
                    XmlNode root = doc.DocumentElement;
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        switch (node.Name.ToUpper())
                        {
                            case "STOCKMODULES":
                                // Same section mapping as GetOldTemplates, except that every
                                // template is flagged IsFromStockFilter.
                                List<Template> stockList = LoadTemplates(node, BrowserType.STOCK,true);
                                dic.Add(BrowserType.STOCK, stockList);
                                break;
                            case "BONDMODULES":
                                List<Template> bondList = LoadTemplates(node, BrowserType.BOND,true);
                                dic.Add(BrowserType.BOND, bondList);
                                break;
                            case "FUNDMODULES":
                                List<Template> fundList = LoadTemplates(node, BrowserType.FUND,true);
                                dic.Add(BrowserType.FUND, fundList);
                                break;
                            case "FUTUREMODULES":
                                List<Template> futureList = LoadTemplates(node, BrowserType.FUTURE,true);
                                dic.Add(BrowserType.FUTURE, futureList);
                                break;
                            //block模板作为一个模块来加载
                            case "BLOCKMODULES":
                                List<Template> BlocksequenceList = LoadTemplates(node, BrowserType.BLOCKSEQUENCE,true);
                                dic.Add(BrowserType.BLOCKSEQUENCE, BlocksequenceList);
                                break;
                            case "INDEXMODULES":
                                List<Template> IndexList = LoadTemplates(node, BrowserType.INDEX,true);
                                dic.Add(BrowserType.INDEX, IndexList);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike GetOldTemplates, nothing is cleared here. Sections added before the error
                // stay in the returned dictionary. A repeated section name, for example, makes Add
                // throw after the first copy was stored.
                LogUtility.LogTableMessage("用户模板(旧版条件选股)：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return dic;
        }

        /// <summary>
        /// 获取旧版财务数据比较模板
        /// </summary>
        /// <param name="dict">模板ID对应的模板数据</param>
        /// <returns></returns>
        public List<Template> GetFinancialTemplate(out Dictionary<String, System.Collections.Hashtable> dict)
        {
            // Both results start empty and non-null, so a missing directory or an early error
            // still gives the caller empty collections.
            dict = new Dictionary<string, Hashtable>(10);
            List<Template> templist = new List<Template>(30);

            try
            {
                string oldDir = PathUtility.FinancialOldTmeplatePath;
                if (!Directory.Exists(oldDir))
                {
                    return templist;
                }
                // Only the top level of the directory is listed. Subfolders are not searched.
                string[] files = Directory.GetFiles(oldDir);
                foreach (string filepath in files)
                {
                    string fileName = System.IO.Path.GetFileName(filepath);
                    // The suffix test is case-sensitive: "Plan.FCT" is converted, while "Plan.fct"
                    // is skipped.
                    if (!fileName.EndsWith(".FCT"))
                    {
                        continue;
                    }
                    // A file that has vanished or fails to deserialize comes back as null and is
                    // skipped without logging.
                    CustomerConfig customconfig = GetOldFinancialTemplate(filepath);
                    if (customconfig == null)
                    {
                        continue;
                    }
                    string extension = System.IO.Path.GetExtension(filepath);
                    // The template name is the file name minus its extension. For "Profit
                    // Plan.FCT" the extension ".FCT" has 4 characters, so removing the last 4
                    // leaves "Profit Plan".
                    string templateName = fileName.Remove(fileName.Length - extension.Length);

                    Template template = new Template();
                    // Each converted file gets a new data-file name and a separate new Id, both
                    // GUIDs. Converting the same file twice therefore gives two distinct
                    // templates.
                    template.DataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_IM;
                    template.Name = templateName;
                    template.MType = BrowserType.FinancialCompare;
                    template.IsNew = true;
                    template.ModelDes = "";
                    template.IsFromStockFilter = false;
                    template.Id = Guid.NewGuid().ToString();
                    // The Url is built by placing the new Id into CollectIndicator's format
                    // string.
                    template.Url = string.Format(CollectIndicator.templateFinancalUrl, template.Id);
                    // Creation and update time share one local timestamp string, such as
                    // "2021-03-05 14:07:09".
                    template.CreateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    template.UpdateTime = template.CreateTime;
                    templist.Add(template);

                    // One Hashtable per template holds every setting under a string or
                    // ModuleDataType key, and is returned through dict under the template's Id.
                    Hashtable ht = new Hashtable();

                    ht.Add(ModuleDataType.BrowserMode, BrowserType.FinancialCompare);
                    List<IndicatorEntity> indList = new List<IndicatorEntity>();
                    List<string> reportDataList = new List<string>();
                    List<StockEntity> stockEntityList = new List<StockEntity>();
                    List<StockEntity> stockAllList = new List<StockEntity>();
                    // The analysis string starts as "1" and each option appends its text after a
                    // comma. Example: IsAscending true, with ChainIncrease and Average on, gives
                    // "1,True,环比增长,平均". Without periodAddapter the same options give "1,环比增长,平均".
                    string analysis = "1";
                    if (customconfig.IndicatorAdapter.Indicators != null)
                    {
                        customconfig.IndicatorAdapter.Indicators.ForEach(t =>
                          {
                              IndicatorEntity indicator = new IndicatorEntity()
                              {
                                  IndicatorCode = t.Code,
                                  ShowFormat = t.ShowFormat,
                                  CategoryName = t._CNName.Trim(),
                                  Parameters = t.parameter,
                                  IndicatorDesc=t.IndexDescription
                              };
                              indList.Add(indicator);
                          });
                    }
                    // The sort direction enters the analysis string as bool.ToString(), so "True"
                    // or "False". The report dates are only gathered when the period settings
                    // exist.
                    if (customconfig.periodAddapter != null)
                    {
                        if (!string.IsNullOrEmpty(analysis))
                            analysis += ",";
                        analysis += customconfig.periodAddapter.IsAscending.ToString();
                        if (customconfig.periodAddapter.CheckedDatePeriod != null)
                        {
                            customconfig.periodAddapter.CheckedDatePeriod.ForEach(t =>
                            {
                                // Each checked period becomes a yyyy-MM-dd string, for example
                                // "2020-12-31".
                                reportDataList.Add(t.ToString("yyyy-MM-dd"));
                            });
                        }
                    }
                    // All candidate stocks and the chosen stocks go into two separate lists, each
                    // keeping only code and name. A null source leaves its list empty, but the
                    // list is still stored.
                    if (customconfig.StocksAdatper.AllCandidateStocks != null)
                    {
                        customconfig.StocksAdatper.AllCandidateStocks.ForEach(t =>
                        {
                            StockEntity stockEntity = new StockEntity()
                            {
                                StockCode = t.Code,
                                StockName = t.CNName
                            };
                            stockAllList.Add(stockEntity);
                        });
                    }

                    if (customconfig.StocksAdatper.Stocks != null)
                    {
                        customconfig.StocksAdatper.Stocks.ForEach(t =>
                        {
                            StockEntity stockEntity = new StockEntity()
                            {
                                StockCode = t.Code,
                                StockName = t.CNName
                            };
                            stockEntityList.Add(stockEntity);
                        });
                    }

                    if (customconfig.GridStyle != null)
                    {
                        // Style2 to Style4 map to S2 to S4, and any other menu value maps to S1.
                        // The "style" key is added only when GridStyle exists.
                        FinancialCompareTable.Style grid_style = FinancialCompareTable.Style.S1;
                        switch (customconfig.GridStyle.StyleMenuSelected)
                        {
                            case EnumStyleMenu.Style2:
                                grid_style = FinancialCompareTable.Style.S2;
                                break;
                            case EnumStyleMenu.Style3:
                                grid_style = FinancialCompareTable.Style.S3;
                                break;
                            case EnumStyleMenu.Style4:
                                grid_style = FinancialCompareTable.Style.S4;
                                break;
                            default:
                                grid_style = FinancialCompareTable.Style.S1;
                                break;
                        }
                        ht.Add("style", grid_style);
                    }

                    if (customconfig.AspectRatioConfig != null)
                    {
                        if (customconfig.AspectRatioConfig.YearIncrease)
                        {
                            if (!string.IsNullOrEmpty(analysis))
                                analysis += ",";
                            analysis += "同比增长";
                        }
                        if (customconfig.AspectRatioConfig.YearIncreaseRatio)
                        {
                            if (!string.IsNullOrEmpty(analysis))
                                analysis += ",";
                            analysis += "同比增长率(%)";
                        }
                        if (customconfig.AspectRatioConfig.ChainIncrease)
                        {
                            if (!string.IsNullOrEmpty(analysis))
                                analysis += ",";
                            analysis += "环比增长";
                        }
                        if (customconfig.AspectRatioConfig.ChainIncreaseRatio)
                        {
                            if (!string.IsNullOrEmpty(analysis))
                                analysis += ",";
                            analysis += "环比增长率(%)";
                        }
                        if (customconfig.AspectRatioConfig.FixedBaseIncrease)
                        {
                            if (!string.IsNullOrEmpty(analysis))
                                analysis += ",";
                            analysis += "定基比增长";
                        }
                        if (customconfig.AspectRatioConfig.FixedBaseIncreaseRatio)
                        {
                            if (!string.IsNullOrEmpty(analysis))
                                analysis += ",";
                            analysis += "定基比增长率(%)";
                        }
                        if (customconfig.AspectRatioConfig.Sum)
                        {
                            if (!string.IsNullOrEmpty(analysis))
                                analysis += ",";
                            analysis += "合计";
                        }
                        if (customconfig.AspectRatioConfig.Average)
                        {
                            if (!string.IsNullOrEmpty(analysis))
                                analysis += ",";
                            analysis += "平均";
                        }

                        // The base year is stored as an Item whose Id and text are both the year.
                        // Example: a base period of 2019-09-30 gives BaseYear 2019 and
                        // BaseYearMonth with text 三季 and Name "-09-30".
                        DateTime statesPeried = customconfig.AspectRatioConfig.FixedStatementsPeriod;
                        CalveTor.UI.Controls.BC.Item year_item = new CalveTor.UI.Controls.BC.Item
                        {
                            Id = statesPeried.Year,
                            Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                            ItemText = statesPeried.Year.ToString()
                        };
                        ht.Add("BaseYear", year_item);
                        CalveTor.UI.Controls.BC.Item year_month_item = null;
                        // Only months 12, 9, 6 and 3 produce an item. Any other month leaves it
                        // null, and the null is still stored under BaseYearMonth. Neither key
                        // exists when AspectRatioConfig is null.
                        switch (statesPeried.Month)
                        {
                            case 12:
                                year_month_item = new CalveTor.UI.Controls.BC.Item
                                {
                                    Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                                    ItemText = "年报",
                                    Name = "-12-31"
                                };
                                break;
                            case 9:
                                year_month_item = new CalveTor.UI.Controls.BC.Item
                                {
                                    Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                                    ItemText = "三季",
                                    Name = "-09-30"
                                };
                                break;
                            case 6:
                                year_month_item = new CalveTor.UI.Controls.BC.Item
                                {
                                    Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                                    ItemText = "中报",
                                    Name = "-06-30"
                                };
                                break;
                            case 3:
                                year_month_item = new CalveTor.UI.Controls.BC.Item
                                {
                                    Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                                    ItemText = "一季",
                                    Name = "-03-31"
                                };
                                break;
                        }
                        ht.Add("BaseYearMonth", year_month_item);
                    }

                    // These five keys are added for every converted file, even when the lists are
                    // empty.
                    ht.Add("indList", indList);//指标列表
                    ht.Add("reportdate", reportDataList);//日期列表
                    ht.Add("stockEntityList", stockEntityList);//股票
                    ht.Add("allstockEntityList", stockAllList);//所有股票
                    ht.Add("anysis", analysis);//分析类型
                    // BaseBlock is always present with a null value, which Hashtable allows.
                    ht.Add("BaseBlock", null);
                    // Id reads back the GUID assigned above, so each dict key matches the Id of
                    // the template just added to templist.
                    dict[template.Id] = ht;
                }
            }
            catch (Exception ex)
            {
                // The catch sits outside the loop, so one failing file ends the whole scan.
                // Templates converted before it stay in the returned list, and later files are not
                // read.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

            return templist;
        }

        /// <summary>
        /// 获取财务数据比较模板
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private CustomerConfig GetOldFinancialTemplate(string path)
        {
            // Returns the deserialized configuration, or null when the file is missing or cannot
            // be read as a CustomerConfig.
            CustomerConfig cc = null; ;
            if (!System.IO.File.Exists(path))
                return null;
            // Errors from opening the stream, such as a locked file, are not caught here and reach
            // the catch in GetFinancialTemplate. The using block closes the stream in every case.
            using (FileStream fs = new FileStream(path, FileMode.Open))
            {
                object objc = null;
                try
                {
                    XmlSerializer xml = new XmlSerializer(typeof(CustomerConfig));
                    // Deserialization errors are swallowed, leaving objc null, so a damaged file
                    // is simply skipped.
                    objc = xml.Deserialize(fs);
                }
                catch (Exception)
                {
                }

                if (objc != null)
                    cc = objc as CustomerConfig;
            }
            return cc;
        }

        /// <summary>
        /// 是否重名
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public bool IsRepeatName(BrowserType browserType, string oldName, string newName)
        {
            // Reloads through GetOldTemplates, which uses the cache when it is filled, and stores
            // the result in dicModule. A missing directory replaces the cache field with a new
            // empty dictionary.
            dicModule = GetOldTemplates(browserType == BrowserType.Block);
            if (!dicModule.ContainsKey(browserType))
                return false;
            List<Template> list = dicModule[browserType];
            if (list.Count == 0)
                return false;

            foreach (Template module in list)
            {
                // The template's own current name is skipped, so keeping the same name is not a
                // clash. Example: names {A, B}. oldName A with newName B returns true, and oldName
                // A with newName A returns false. The comparison is ordinal and case-sensitive.
                if (module.Name == oldName)
                    continue;
                if (module.Name == newName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 重命名模板
        /// </summary>
        /// <param name="oldName">旧名称</param>
        /// <param name="newName">新名称</param>
        public void TemplateReName(BrowserType browserType, string oldName, string newName)
        {
            dicModule = GetOldTemplates(browserType == BrowserType.Block);
            if (!dicModule.ContainsKey(browserType))
                return;
            List<Template> list = dicModule[browserType];
            if (list.Count == 0)
                return;

            bool isRename = false;
            // Only the first template with a matching name is renamed, and the search stops there.
            foreach (Template module in list)
            {
                if (module.Name != oldName)
                    continue;
                // Only Name changes. OldFilterName keeps the name first read from the file, and
                // that is what WriterTemplateforFilter writes.
                module.Name = newName;
                isRename = true;
                break;
            }
            // Block templates are written to the block file, the others to the main list.
            if (isRename) SaveXml(browserType == BrowserType.Block);
        }

        public void BatchDeleteTemplate(BrowserType browserType, List<string> templateNameList)
        {
            try
            {
                // Same cache refresh as in rename. The whole body is inside a try, so write errors
                // are logged instead of thrown.
                dicModule = GetOldTemplates(browserType == BrowserType.Block);
                if (!dicModule.ContainsKey(browserType))
                    return;//不包含此key
                List<Template> list = dicModule[browserType];

                if (list.Count == 0)
                    return;//list为空

                bool isDele = false;
                // Every template whose name appears in templateNameList is removed, not just the
                // first match.
                for (int i = 0; i < list.Count; i++)
                {
                    if (!templateNameList.Contains(list[i].Name))
                        continue;
                    // The data file path comes from UserModulesDataPath applied to DataFile. A
                    // failed delete is ignored and the entry is still removed from the list.
                    string tempPath = PathUtility.UserModulesDataPath(list[i].DataFile);
                    if (System.IO.File.Exists(tempPath))
                    {
                        try { System.IO.File.Delete(tempPath); }
                        catch { }
                    }
                    isDele = true;
                    // Stepping i back after RemoveAt makes the loop look at the element that moved
                    // into slot i. Example: [A, B, C] while deleting A and B: A is removed at 0, B
                    // shifts to 0 and is removed there, and C stays.
                    list.RemoveAt(i);
                    i--;
                }
                // The list is written only if something was removed.
                if (isDele) SaveXml(browserType == BrowserType.Block);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：删除旧版数据浏览器模板 " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获取模板数据
        /// </summary>
        /// <param name="dataFile"></param>
        /// <returns></returns>
        public Hashtable GetTemplateData(string dataFile, bool isNew, bool isSysTemplate, bool isFromStock, string blockCodeFile)
        {
            // The flags are checked in a fixed order: system template first, then stock filter,
            // then new against old. isSysTemplate wins even when isFromStock is also true, and
            // blockCodeFile is used only on the old-module branch.
            if (isSysTemplate)
                return SerializeFormatHelper.ReadSystemtemplate(dataFile);
            else if (isFromStock)
                return SerializeFormatHelper.ReadOldStockFilterTemplate(dataFile);
            else
                return isNew ? SerializeFormatHelper.ReadUserModuleData(dataFile)
                : SerializeFormatHelper.ReadOldUserModule(dataFile, blockCodeFile);
        }

        /// <summary>
        /// Passes straight through to SerializeFormatHelper, which reads the macro chart data for
        /// the given file.
        /// </summary>
        public string GetTemplateMacroShapeData(string dataFile)
        {
            return SerializeFormatHelper.ReadMacroShapeData(dataFile);
        }

        /// <summary>
        /// 获取模板数据(Block模板，不包含旧版本的条件选股模块)
        /// </summary>
        /// <param name="dataFile"></param>
        /// <returns></returns>
        public Hashtable GetTemplateDataForBlock(string dataFile)
        {
            // Passes straight through to the block reader.
            return SerializeFormatHelper.ReadTemplateForBlock(dataFile);
        }

        /// <summary>
        /// 保存旧数据浏览器的模板清单
        /// </summary>
        /// <param name="isBlock"></param>
        private void SaveXml(bool isBlock)
        {
            // The Block list goes to the block file alone, in its BlockModules section, and no
            // change event is raised for it.
            if (isBlock)
            {
                // Both callers reach this point only after finding the Block key in dicModule, so
                // the indexer below has a list to return.
                StringBuilder blockSb = new StringBuilder();
                blockSb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n");
                blockSb.Append("<AnalysisModules>\r\n<BlockModules>\r\n");
                WriterTemplate(dicModule[BrowserType.Block], ref blockSb);
                blockSb.Append("</BlockModules>\r\n</AnalysisModules>");
                // WriteAllText replaces the whole block file with just this one section.
                File.WriteAllText(PathUtility.OldBlockTemplatePath, blockSb.ToString());
                return;
            }
            StringBuilder sb = new StringBuilder();
            // All six sections are always written, empty ones included, in this fixed order.
            // The BLOCKSEQUENCE list is what goes into BlockModules.
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n");
            sb.Append("<AnalysisModules>\r\n");
            sb.Append("<StockModules>\r\n");
            // Each type is written only if its key is present, but its opening and closing tags
            // are written either way.
            if (dicModule.ContainsKey(BrowserType.STOCK))
                WriterTemplate(dicModule[BrowserType.STOCK], ref sb);
            sb.Append("</StockModules>\r\n");
            sb.Append("<BondModules>\r\n");
            if (dicModule.ContainsKey(BrowserType.BOND))
                WriterTemplate(dicModule[BrowserType.BOND], ref sb);
            sb.Append("</BondModules>\r\n");
            sb.Append("<FundModules>\r\n");
            if (dicModule.ContainsKey(BrowserType.FUND))
                WriterTemplate(dicModule[BrowserType.FUND], ref sb);
            sb.Append("</FundModules>\r\n");
            sb.Append("<FutureModules>\r\n");
            if (dicModule.ContainsKey(BrowserType.FUTURE))
                WriterTemplate(dicModule[BrowserType.FUTURE], ref sb);
            sb.Append("</FutureModules>\r\n");
            sb.Append("<BlockModules>\r\n");
            if (dicModule.ContainsKey(BrowserType.BLOCKSEQUENCE))
                WriterTemplate(dicModule[BrowserType.BLOCKSEQUENCE], ref sb);
            sb.Append("</BlockModules>\r\n");
            sb.Append("<IndexModules>\r\n");
            if (dicModule.ContainsKey(BrowserType.INDEX))
                WriterTemplate(dicModule[BrowserType.INDEX], ref sb);
            sb.Append("</IndexModules>\r\n");
            sb.Append("</AnalysisModules>");
            // The whole main list file is rewritten from the cache, including types that were not
            // changed.
            File.WriteAllText(PathUtility.UserModulesPath, sb.ToString());
            // The event fires only after the write has succeeded. An exception from WriteAllText
            // stops before it, so handlers never see a save that did not happen.
            if (UserTemplateChanged != null)
                UserTemplateChanged();
        }

        /// <summary>
        /// 保存条件选股中旧版兼容性文件
        /// </summary>
        /// <param name="tempStockDict"></param>
        public void SaveOldFilterTemplate(Dictionary<BrowserType, List<Template>> tempStockDict)
        {
            try
            {
                // A null or empty dictionary leaves the existing file as it is, instead of writing
                // an empty list.
                if (tempStockDict == null || tempStockDict.Count == 0) return;
                StringBuilder sb = new StringBuilder();
                sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n");
                sb.Append("<IxreBex>\r\n");
                // Sections follow the dictionary's key order. Only STOCK, BOND and FUND are
                // written, so FUTURE, BLOCKSEQUENCE or INDEX lists that GetStockFileterTemplate
                // read are left out of the rewritten file.
                foreach (BrowserType browserType in tempStockDict.Keys)
                {
                    switch (browserType)
                    {
                        case BrowserType.STOCK:
                            sb.Append("<StockModules>\r\n");
                            WriterTemplateforFilter(tempStockDict[browserType], ref sb);
                            sb.Append("</StockModules>\r\n");
                            break;
                        case BrowserType.BOND:
                            sb.Append("<BondModules>\r\n");
                            WriterTemplateforFilter(tempStockDict[browserType], ref sb);
                            sb.Append("</BondModules>\r\n");
                            break;
                        case BrowserType.FUND:
                            sb.Append("<FundModules>\r\n");
                            WriterTemplateforFilter(tempStockDict[browserType], ref sb);
                            sb.Append("</FundModules>\r\n");
                            break;
                    }
                }
                sb.Append("</IxreBex>");
                // The file is always named TemplateNames.xml inside the stock filter directory,
                // and it is replaced as a whole.
                File.WriteAllText(PathUtility.UserStockFilterDirectory + "\\TemplateNames.xml", sb.ToString());
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：更新旧版条件选股模板清单 " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 条件选股兼容性文件模板
        /// </summary>
        /// <param name="moduleList"></param>
        /// <param name="sb"></param>
        private void WriterTemplateforFilter(List<Template> moduleList, ref StringBuilder sb)
        {
            // Writes the name, isnew and path attributes but no id.
            for (int i = 0; i < moduleList.Count; i++)
            {
                // Uses OldFilterName rather than Name. IsNew is written as "True" or "False",
                // which LoadTemplates reads back through Convert.ToBoolean. SecurityElement.Escape
                // turns &, <, >, quotes and apostrophes into entities, so a name that contains a
                // quote does not break the attribute.
                sb.Append("<Module name=\"" + System.Security.SecurityElement.Escape(moduleList[i].OldFilterName) + "\" isnew=\"" + moduleList[i].IsNew.ToString() + "\" path=\"" + System.Security.SecurityElement.Escape(moduleList[i].DataFile) + "\"/>\r\n");
            }
        }

        /// <summary>
        /// Writes one Module element per template. Reading Id creates a new GUID for templates that
        /// had none, so such templates get an id the next time they are saved. Block templates
        /// also keep their code file in the data attribute.
        /// </summary>
        private void WriterTemplate(List<Template> moduleList, ref StringBuilder sb)
        {
            // Elements are written in list order. LoadTemplates reads attributes by name, so their
            // order inside an element does not matter when reading.
            for (int i = 0; i < moduleList.Count; i++)
            {
                sb.Append("<Module name=\"" + System.Security.SecurityElement.Escape(moduleList[i].Name) + "\" isnew=\"" + moduleList[i].IsNew.ToString() + "\" id=\"" + System.Security.SecurityElement.Escape(moduleList[i].Id) + "\" path=\"" + System.Security.SecurityElement.Escape(moduleList[i].DataFile) + "\"" + (moduleList[i].MType == BrowserType.Block ? " data=\"" + System.Security.SecurityElement.Escape(moduleList[i].OldCodeFile) + "\"" : "") + "/>\r\n");
            }
        }

        /// <summary>
        /// 进行全局委托数据清除
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Removes every subscriber to UserTemplateChanged and drops all three caches.
                UserTemplateChanged = null;
                this.dicModule = null;
                this.dicStockModule = null;
                this.dicBlockModule = null;
                // With the instance field cleared, the next Instance read builds a new
                // UserTemplate that reloads from disk. Anyone still holding the old object keeps a
                // copy whose dicModule is null.
                intance = null;
            }
            catch { }
        }

        #region 委托类型的定义
        /// <summary>
        /// 用户模板修改时委托类型的声明
        /// </summary>
        public delegate void UserModuleChangedHandler();
        #endregion
    }

    /// <summary>
    /// 模板
    /// </summary>
    [Serializable]
    public class Template
    {
        #region 字段
        /// <summary>
        /// Display name. Rename changes it, and WriterTemplate writes it to the main and block
        /// lists.
        /// </summary>
        private string name;
        /// <summary>
        /// LoadTemplates fills this from the same name attribute as Name, but rename leaves it
        /// alone. It is the value written back to the stock filter list.
        /// </summary>
        private string oldFilterName;
        private string dataFile;
        private string macroDataFile;
        private bool isNew;
        /// <summary>
        /// Set from the section the template was loaded under. WriterTemplate adds the data
        /// attribute only when this is Block.
        /// </summary>
        private BrowserType mType;
        private string id;
        private string express;
        private string modelDes;
        private bool isFromStockFilter;
        #endregion

        #region 属性
        /// <summary>
        /// 模板的名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 旧版条件选股中模板的名称
        /// </summary>
        public string OldFilterName
        {
            get { return oldFilterName; }
            set { oldFilterName = value; }
        }

        /// <summary>
        /// 模板数据的文件路径
        /// </summary>
        public string DataFile
        {
            get { return dataFile; }
            set { dataFile = value; }
        }

        /// <summary>
        /// 模板中宏图的数据
        /// </summary>
        public string MacroDataFile
        {
            get { return macroDataFile; }
            set { macroDataFile = value; }
        }

        /// <summary>
        /// 模板数据是否为用数据数据模块中间件创建的
        /// </summary>
        public bool IsNew
        {
            get { return isNew; }
            set { isNew = value; }
        }

        /// <summary>
        /// 模板对应的模块
        /// </summary>
        public BrowserType MType
        {
            get { return mType; }
            set { mType = value; }
        }

        /// <summary>
        /// 模板ID
        /// </summary>
        public string Id
        {
            // Reading Id when it is null or empty stores a new GUID and returns it, so later reads
            // agree. Assigning null or an empty string makes the next read create a different one.
            get { if (string.IsNullOrEmpty(id)) id = Guid.NewGuid().ToString(); return id; }
            set { id = value; }
        }

        /// <summary>
        /// 模板表达式
        /// </summary>
        public string FilterExpress
        {
            get { return express; }
            set { express = value; }
        }

        /// <summary>
        /// 模板的描述
        /// </summary>
        public string ModelDes
        {
            get { return modelDes; }
            set { modelDes = value; }
        }

        /// <summary>
        /// 频率:0表示日线，1表示周线，2表示月线
        /// </summary>
        public int Frequency { get; set; }

        /// <summary>
        /// 模板url
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 是否是从条件选股筛选出的
        /// </summary>
        public bool IsFromStockFilter { get { return isFromStockFilter; } set { isFromStockFilter = value; } }

        /// <summary>
        /// 模板创建时间
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// 模板最近更新时间
        /// </summary>
        public string UpdateTime { get; set; }

        /// <summary>
        /// 模板中代码模块需要的数据文件路径,自定义块指标自身也算代码模块需要的
        /// </summary>
        public string OldCodeFile { get; set; }

        /// <summary>
        /// 模板关系树类型
        /// </summary>
        public RelationType RelaType { get; set; }
        #endregion
    }

    /// <summary>
    /// 模板表格排序信息
    /// </summary>
    [Serializable]
    public class TemplateSortInfo
    {
        /// <summary>
        /// 是否需要冻结
        /// </summary>
        public bool IsFroze { get; set; }
        /// <summary>
        /// 排序指标所在的列
        /// </summary>
        public int ColIndex { get; set; }
        /// <summary>
        /// 是否升序
        /// </summary>
        public bool IsAsc { get; set; }
        /// <summary>
        /// 排序指标
        /// </summary>
        public IndicatorEntity Indicator { get; set; }
        /// <summary>
        /// 对应的模板名称
        /// </summary>
        public string TemplateName { get; set; }
    }

    /// <summary>
    /// 登录用户的同步操作信息
    /// </summary>
    [Serializable]
    public class UserSyncOperatorInfo
    {
        /// <summary>
        /// 是否自动同步
        /// </summary>
        public bool IsAutoSync { get; set; }
        /// <summary>
        /// 是否提示
        /// </summary>
        public bool IsRemind { get; set; }
        /// <summary>
        /// 是否已经更新(新买数据库和服务端已有关系)
        /// </summary>
        public bool IsUpdate { get; set; }
    }
}
