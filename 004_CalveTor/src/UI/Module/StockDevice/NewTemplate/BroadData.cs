/*
 * Parses the screener filter definition file line by line into a BroadData tree of blocks,
 * elements, parameters and value ranges, and caches it with the user template, the system template
 * and a list of picture files. The helper is one eagerly created instance reached through Intance.
 * Its private fields are caches that the Get methods fill on first use and return afterwards.
 * ReadBroadData walks the file as records with one tag per line and hands each <valuerange>
 * section to ReadValueList, which fills a BroadElementValue and moves the shared reader past the
 * closing tag. Template access goes through GetBroadTemplate, which loads
 * PathUtility.BroadTemplatePath or creates and saves a default pair of categories; IsExist and
 * SaveBroadTemplate work on that cached template.
 */
namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    using CalveTor.Global;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// 筛选参数取值
    /// </summary>
    [Serializable]
    public class BroadParamterValue
    {
        /// <summary>
        /// These are plain XmlSerializer mappings; the line parser in BroadDataHelper never sets
        /// them.
        /// </summary>
        [XmlElement("value")]
        public String ParamterValue { get; set; }
        [XmlElement("showname")]
        public String ShowName { get; set; }
        [XmlElement("valuerange")]
        public BroadElementValue ParamterValueValue { get; set; }
    }
    /// <summary>
    /// Value range attached to an element or a parameter: preset ranges in ParamterValueRangeList
    /// plus an optional user-entered start/end pair. ReadValueList parses IsInPut with
    /// bool.TryParse, so any text that is not a Boolean literal becomes false.
    /// </summary>
    [Serializable]
    public class BroadElementValue
    {
        /// <summary>
        /// 是否是自定义取值范围
        /// </summary>
        [XmlElement("isinput")]
        public bool IsInPut { get; set; }

        /// <summary>
        /// 自定义取值范围起始值
        /// </summary>
        [XmlElement("inputstartvalue")]
        public String CustomerStartValue { get; set; }

        /// <summary>
        /// 自定义取值范围结束值
        /// </summary>
        [XmlElement("inputendvalue")]
        public String CustomerEndValue { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        [XmlElement("unit")]
        public String Unit { get; set; }
        /// <summary>
        /// Written as &lt;valueList&gt; with one &lt;value&gt; per entry. ReadValueList always
        /// assigns a new list, so after parsing this is empty rather than null when a range has no
        /// presets.
        /// </summary>
        [XmlArray("valueList")]
        [XmlArrayItem("value")]
        public List<BroadParamterValueValue> ParamterValueRangeList { get; set; }
    }

    /// <summary>
    /// One preset range with a display name and start and end values, kept as the raw strings from
    /// the file without numeric parsing. IsAll marks the unrestricted choice.
    /// </summary>
    [Serializable]
    public class BroadParamterValueValue
    {
        /// <summary>
        /// 值显示名称
        /// </summary>
        [XmlElement("showname")]
        public String ShowName { get; set; }

        /// <summary>
        /// 取值范围起始值 
        /// </summary>
        [XmlElement("startvalue")]
        public String StartValue { get; set; }

        /// <summary>
        /// 取值范围结束值
        /// </summary>
        [XmlElement("endvalue")]
        public String EndValue { get; set; }

        /// <summary>
        /// 不限
        /// </summary>
        [XmlElement("isall")]
        public bool IsAll { get; set; }
    }



    /// <summary>
    /// 新三板选股器数据辅助类
    /// </summary>
    public class BroadDataHelper
    {
        /// <summary>
        /// 新三板数据驱动类的公共静态句柄
        /// </summary>
        public static BroadDataHelper Intance=new BroadDataHelper();

       
        /// <summary>
        /// 选股器类缓冲对象
        /// </summary>
        private BroadData broadData = null;
      

        /// <summary>
        /// 新三版内部模板类缓存对象
        /// </summary>
        private BroadTemplate broadTemplate;

        /// <summary>
        /// Cached system template, loaded by GetBroadSysTemplate from
        /// PathUtility.NewBroadSystemTemplatePath. It is kept apart from broadTemplate, which
        /// GetBroadTemplate manages and SaveBroadTemplate writes.
        /// </summary>
        private BroadTemplate broadSysTemplate;

        /// <summary>
        /// Picture file paths, filled once by GetPictrueList and then returned as they are. Every
        /// caller gets this same list instance.
        /// </summary>
        private List<string> pathList = new List<string>();

        /// <summary>
        /// 选股器数据类的单件实现
        /// </summary>
        private BroadDataHelper() { }

        /// <summary>
        /// 读取新三板数据；同时创建新三板的模板
        /// 这个方法放在线程里面是否存在锁的问题；新三板选股器模板的创建是在线程池里面做的
        /// </summary>
        /// <returns></returns>
        public BroadData ReadBroadData()
        {
            // Any exception in the parse is caught and logged below, and the method then returns
            // whatever was built so far. This includes the NullReferenceException from Trim when
            // ReadLine returns null at end of file.
            try
            {
                // The cache is replaced before parsing starts. GetBroadData therefore sees a
                // non-null object even if the read fails part-way, and it will not retry.
                broadData = new BroadData();
                broadData.BroadBlockList = new List<BroadBlock>();

                // Only the parse is timed. The elapsed milliseconds are logged after the reader is
                // closed, and only when no exception occurred.
                Stopwatch sw = Stopwatch.StartNew();
                using (StreamReader reader = new StreamReader(PathUtility.BroadDataPath))
                {
                    // The parser expects one tag per line. Trim removes indentation so each line
                    // can be compared with an exact tag string. Everything before <filter> is
                    // skipped.
                    string line = reader.ReadLine().Trim();
                    //找到第一个是板块的位置
                    while (line != "<filter>")
                    {
                        line = reader.ReadLine().Trim();
                    }

                    // The line after <filter> must be <block>. Otherwise the block loop never runs
                    // and an empty block list is returned.
                    line = reader.ReadLine().Trim();
                    //读取板块列表,读取基本信息、联动信息、参数;数据逐步的创建
                    while (line == "<block>")
                    {
                        BroadBlock broadBlock = new BroadBlock();
                        //读取板块信息：ID，名称
                        line = reader.ReadLine().Trim();
                        // Values are taken by stripping the opening and closing tags from the
                        // line, so "<id>7</id>" becomes "7". A line carrying a different tag is
                        // kept whole.
                        broadBlock.ID = line.Replace("<id>", "").Replace("</id>", "");

                        line = reader.ReadLine().Trim();
                        broadBlock.Name = line.Replace("<name>", "").Replace("</name>", "");

                        // The block is added to the list before its elements are read. A block
                        // interrupted by an exception still appears, but without an ElementList.
                        line = reader.ReadLine().Trim();
                        broadData.BroadBlockList.Add(broadBlock);

                        if (broadBlock.Name == "估值指标")
                        {
                        }

                        //读取板块数据
                        while (line != "<elementList>")
                        {
                            line = reader.ReadLine().Trim();
                        }
                        // Collects every element of the block. It is assigned to the block only
                        // after the <elementList> section has ended.
                        List<BroadElement> elementList = new List<BroadElement>();

                        while (line == "<elementList>")
                        {

                            line = reader.ReadLine().Trim();
                            // Skips any lines between <elementList> and the first <element>.
                            while (line != "<element>")
                            {
                                line = reader.ReadLine().Trim();
                            }

                            while (line == "<element>")
                            {
                                // The first line inside <element> is normally <name>. A bare
                                // </element> here is an empty element; it is skipped without
                                // creating an object.
                                line = reader.ReadLine().Trim();

                                //如果没有参数说明是空的；readline会出现遗漏的情况
                                if (line == "</element>")
                                {
                                    line = reader.ReadLine().Trim();
                                    //新的元素
                                    if (line == "<element>")
                                        continue;
                                    else if (line == "</elementList>")
                                        break;
                                }

                                // Every element gets the same fixed Pcode, because the file does
                                // not supply one.
                                BroadElement element = new BroadElement();
                                element.Pcode = "101004";
                                elementList.Add(element);
                                //参数元素名称
                                element.Name = line.Replace("<name>", "").Replace("</name>", "");

                                line = reader.ReadLine().Trim();
                                //参数元素代码
                                element.Code = line.Replace("<code>", "").Replace("</code>", "");

                                line = reader.ReadLine().Trim();
                                //模板代码
                                element.Template = line.Replace("<template>", "").Replace("</template>", "");

                                line = reader.ReadLine().Trim();
                                //元素类型
                                element.Type = line.Replace("<type>", "").Replace("</type>", "");

                                // After <type> the parser scans forward for the parameter list. A
                                // self-closed <paramterlist></paramterlist> or a closing
                                // </paramterlist> ends the scan on a line other than
                                // <paramterlist>. The loop below is then skipped and the element
                                // keeps an empty ParamterList.
                                line = reader.ReadLine().Trim();
                                // 读取参数
                                #region 先读取联动
                                while (line != "<paramterlist>")
                                {
                                    if (line == "<paramterlist></paramterlist>")
                                        break;
                                    line = reader.ReadLine().Trim();
                                    if (line == "</paramterlist>")
                                        break;
                                }
                                // The list is assigned before it is filled, so ParamterList is
                                // never null for a parsed element.
                                List<BroadParamter> paramterList = new List<BroadParamter>();
                                element.ParamterList = paramterList;
                                while (line == "<paramterlist>")
                                {

                                    line = reader.ReadLine().Trim();

                                    // <paramterlist> followed directly by </paramterlist> is an
                                    // empty list.
                                    if (line == "</paramterlist>")
                                        break;

                                    #region 读取联动参数
                                    // Skips lines between <paramterlist> and the first <paramter>.
                                    while (line != "<paramter>")
                                    {
                                        line = reader.ReadLine().Trim();
                                    }
                                    while (line == "<paramter>")
                                    {
                                        // A bare </paramter> right after <paramter> ends parameter
                                        // reading without adding an object.
                                        line = reader.ReadLine().Trim();
                                        if (line == "</paramter>")
                                            break;

                                        // Fields are read by position (name, typecode, paramtype,
                                        // paramdefaultvalue). A missing or reordered line shifts
                                        // every later field.
                                        BroadParamter paramter = new BroadParamter();
                                        paramterList.Add(paramter);

                                        //参数元素名称
                                        paramter.Name = line.Replace("<name>", "")
                                                            .Replace("</name>", "");

                                        line = reader.ReadLine().Trim();
                                        // 参数代码
                                        paramter.TypeCode = line.Replace("<typecode>", "")
                                                                .Replace("</typecode>", "");

                                        line = reader.ReadLine().Trim();
                                        // 参数类型：radio,text,date,custprompt
                                        paramter.ParamType = line.Replace("<paramtype>", "")
                                                                 .Replace("</paramtype>", "");

                                        line = reader.ReadLine().Trim();
                                        // 参数默认值
                                        paramter.ParamDefaultValue = line.Replace("<paramdefaultvalue>", "")
                                                                         .Replace("</paramdefaultvalue>", "");

                                        line = reader.ReadLine().Trim();
                                        // The range object is created before the range is read, so
                                        // ReadValueList always has a target. The scan below skips
                                        // any lines between <paramdefaultvalue> and <valuerange>.
                                        paramter.ParamterValueValue = new BroadElementValue();
                                        // 取值范围（预置值）
                                        #region 读取联动参数中读取valueList
                                        while (line != "<valuerange>")
                                        {
                                            line = reader.ReadLine().Trim();
                                        }

                                        // line is passed by value. ReadValueList advances the
                                        // shared reader through the matching </valuerange>, but
                                        // this method's line still holds <valuerange>, so the next
                                        // line is read fresh below.
                                        ReadValueList(reader, line, paramter.ParamterValueValue);
                                        #endregion

                                        // After its range the parameter is expected to close. On
                                        // </paramter> the parameter loop ends and the next line is
                                        // checked for the end of the list.
                                        line = reader.ReadLine().Trim();
                                        if (line == "</paramter>")
                                            break;
                                    }
                                    #endregion

                                    // If the line after a parameter is not </paramterlist>, the
                                    // outer loop continues only when that line is another
                                    // <paramterlist>.
                                    line = reader.ReadLine().Trim();
                                    if (line == "</paramterlist>")
                                        break;

                                }
                                #endregion

                                #region 读取ValueList
                                // Reads past the parameter section and scans for the element's own
                                // <valuerange>. As with the parameter list, a self-closed or
                                // closing tag stops the scan and leaves the element with an empty
                                // range.
                                line = reader.ReadLine().Trim();
                                while (line != "<valuerange>")
                                {
                                    if (line == "<valuerange></valuerange>")
                                        break;
                                    line = reader.ReadLine().Trim();
                                    if (line == "</valuerange>")
                                        break;
                                }
                                // Assigned unconditionally, so ElementParamterValue is never null.
                                // When line is not <valuerange>, ReadValueList only creates its
                                // empty list.
                                element.ElementParamterValue = new BroadElementValue();

                                ReadValueList(reader, line, element.ElementParamterValue);

                                #endregion

                                // The line after the element's range decides the next step.
                                // </element> followed by <element> starts the next element;
                                // </element> followed by </elementList> ends the block's element
                                // list.
                                line = reader.ReadLine().Trim();
                                //没有取值范围了
                                if (line == "</element>")
                                {

                                    line = reader.ReadLine().Trim();
                                    //新的元素
                                    if (line == "<element>")
                                        continue;
                                    else if (line == "</elementList>")
                                        break;
                                }
                            }//</element>
                        }
                        broadBlock.ElementList = elementList;

                        // Closing tags after the element list: </block> is consumed, then
                        // </filter> ends the whole parse.
                        line = reader.ReadLine().Trim();
                        if (line == "</block>")
                            line = reader.ReadLine().Trim();
                        //筛选器结束
                        if (line == "</filter>")
                            break;
                        //可能有换行
                        while (line != "<block>")
                        {
                            // Blank lines between blocks are tolerated. At end of file, line stays
                            // on something other than <block>, so the block loop exits instead of
                            // throwing.
                            var dr = reader.ReadLine();
                            if (dr == null)
                                break;
                            if (string.IsNullOrEmpty(dr))
                                continue;
                            line = dr.Trim();
                        }
                    }//<block>
                }
                sw.Stop();

                LogUtility.LogTableMessage("读取新三版界面信息耗时：" + sw.ElapsedMilliseconds + "毫秒");
            }
            catch (Exception ex)
            {
                // The error is logged rather than rethrown, so callers receive the partial or
                // empty BroadData.
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
            return broadData;
        }



        /// <summary>
        /// 读取value值
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="line"></param>
        /// <param name="broadElementValue"></param>
        private void ReadValueList(StreamReader reader, string line, BroadElementValue broadElementValue)
        {
            // Precondition: line holds the last line the caller read, and the reader sits just
            // after it. The range list is assigned first, so it exists even when line is not
            // <valuerange> and nothing else is read.
            List<BroadParamterValueValue> paramterValueValueList = new List<BroadParamterValueValue>();
            broadElementValue.ParamterValueRangeList = paramterValueValueList;
            // Normally runs once. It repeats only if the line read after <unit> is another
            // <valuerange>.
            while (line == "<valuerange>")
            {
                // <valuerange> followed directly by </valuerange> is an empty range. The method
                // returns with IsInPut false and the custom values and unit left null.
                line = reader.ReadLine().Trim();
                //空范围的数据
                if (line == "</valuerange>")
                {
                    break;
                }
                else
                {
                    // Each <valueList> holds <value> records of four lines: showname, startvalue,
                    // endvalue and isall, in that order.
                    while (line == "<valueList>")
                    {
                        line = reader.ReadLine().Trim();

                        if (line == "</valueList>")
                        {
                            break;
                        }

                        while (line == "<value>")
                        {
                            // An empty <value> / </value> pair adds no entry. Reading continues
                            // with the next <value> or stops at </valueList>.
                            line = reader.ReadLine().Trim();
                            //没有值列表
                            if (line == "</value>")
                            {
                                line = reader.ReadLine().Trim();
                                //读取值列表
                                if (line == "</valueList>")
                                {
                                    break;
                                }
                                else if (line == "<value>")
                                {
                                    continue;
                                }
                            }

                            // The entry is added before its fields are read, and the fields are
                            // taken by position. A missing line shifts every later field into the
                            // wrong property.
                            BroadParamterValueValue valueValue = new BroadParamterValueValue();
                            paramterValueValueList.Add(valueValue);

                            valueValue.ShowName = line.Replace("<showname>", "").Replace("</showname>", "");
                            line = reader.ReadLine().Trim();

                            valueValue.StartValue = line.Replace("<startvalue>", "").Replace("</startvalue>", "");
                            line = reader.ReadLine().Trim();

                            valueValue.EndValue = line.Replace("<endvalue>", "").Replace("</endvalue>", "");
                            line = reader.ReadLine().Trim();

                            // bool.TryParse ignores case and leaves bisall false for any other
                            // text: "True" gives true, "1" gives false.
                            string isall = line.Replace("<isall>", "").Replace("</isall>", "");
                            bool bisall = false;
                            bool.TryParse(isall, out bisall);
                            valueValue.IsAll = bisall;
                            line = reader.ReadLine().Trim();

                            //还没有读到值列表
                            if (line == "</value>")
                            {
                                // After </value> the next line either opens another value or
                                // closes the list. Any other line also leaves the inner loop,
                                // because it is no longer <value>.
                                line = reader.ReadLine().Trim();
                                if (line == "<value>")
                                {
                                    continue;
                                }
                                else if (line == "</valueList>")
                                {
                                    break;
                                }
                            }
                        }

                        // Leaves the <valueList> loop once its closing tag is reached, whichever
                        // inner path stopped on it.
                        if (line == "</valueList>")
                        {
                            break;
                        }
                    }
                }


                // After the value list come four fixed lines: isinput, inputstartvalue,
                // inputendvalue and unit. They are read in that order whatever their tags.
                line = reader.ReadLine().Trim();
                string isinput = line.Replace("<isinput>", "").Replace("</isinput>", "");
                bool bisinput = false;
                bool.TryParse(isinput, out bisinput);
                broadElementValue.IsInPut = bisinput;

                line = reader.ReadLine().Trim();
                broadElementValue.CustomerStartValue = line.Replace("<inputstartvalue>", "").Replace("</inputstartvalue>", "");

                line = reader.ReadLine().Trim();
                broadElementValue.CustomerEndValue = line.Replace("<inputendvalue>", "").Replace("</inputendvalue>", "");

                line = reader.ReadLine().Trim();
                broadElementValue.Unit = line.Replace("<unit>", "").Replace("</unit>", "");

                // Consumes the closing </valuerange>, leaving the reader where the caller expects
                // it.
                line = reader.ReadLine().Trim();

                if (line == "</valuerange>")
                    break;
            }
        }

        /// <summary>
        /// 单件读取选股器数据
        /// </summary>
        /// <returns></returns>
        public BroadData GetBroadData()
        {
            // Later calls return the cached tree. Because ReadBroadData sets the cache before
            // reading, a failed first read is not retried here.
            if (broadData != null)
                return broadData;
            // ReadBroadData catches its own exceptions, so this handler only sees what escapes it.
            try
            {
                return ReadBroadData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("加载三版数据：缺少数据文件；" + ex);
            }
            // Reached only after an escaped exception. broadData may then be null or partly
            // filled.
            return broadData;
        }

        /// <summary>
        /// 重新生成本地股票池模板(新三板选股股票池)
        /// </summary>
        public void ReLoadBroadTemplate()
        {
            try
            {
              
                // Re-reads the template file and replaces the cache with the result. If reading
                // throws, the previously cached template is kept.
                BroadTemplate bt=CalveTor.Global.SerializeFormatHelper.ReadNew3BroadTemplate(PathUtility.BroadTemplatePath);
                broadTemplate = bt;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：重新加载新三板模板：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获得新三板模板
        /// </summary>
        /// <returns></returns>
        public BroadTemplate GetBroadTemplate()
        {
            try
            {
                // A cached template with no categories is replaced by the default pair, which
                // CreateBroadTemlate also saves. A template freshly loaded from file is returned
                // as loaded, even with no categories; that case is only caught on the next call.
                if (broadTemplate != null)
                {
                    if (broadTemplate.BroadTemplateCategoryList == null || broadTemplate.BroadTemplateCategoryList.Count == 0)
                        CreateBroadTemlate();
                    return broadTemplate;
                }
                //加载模板文件
                if (File.Exists(PathUtility.BroadTemplatePath))
                {
                    //加载新三板模板文件；这里模板的结构主要是ID-Category文件夹和ID-FilterPlan模板方案
                    broadTemplate = SerializeFormatHelper.ReadNew3BroadTemplate(PathUtility.BroadTemplatePath);
                }
                //如果模板为null说明没有模板文件
                if (broadTemplate == null)
                {
                    //否则创建新三板的原始模板
                    CreateBroadTemlate();
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("加载三版模板数据：" + ex);
            }
            // Null when loading or creating threw; the exception is logged above.
            return broadTemplate;
        }

        /// <summary>
        /// 获得新三系统模板
        /// </summary>
        /// <returns></returns>
        public BroadTemplate GetBroadSysTemplate()
        {
            try
            {
                if (broadSysTemplate != null)
                {
                    // A cached system template without categories makes the method return the user
                    // template in broadTemplate instead.
                    if (broadSysTemplate.BroadTemplateCategoryList== null || broadSysTemplate.BroadTemplateCategoryList.Count == 0)
                        return broadTemplate;
                }
                //加载模板文件
                if (File.Exists(PathUtility.NewBroadSystemTemplatePath))
                {
                    // Whenever the file exists, the system template is read from it, even if a
                    // cached copy is present. Each call can therefore reload it.
                    broadSysTemplate = SerializeFormatHelper.ReadNew3BroadTemplate(PathUtility.NewBroadSystemTemplatePath);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("加载三版模板数据：" + ex);
            }
            // Null when the file is missing and nothing was cached.
            return broadSysTemplate;
        }

        /// <summary>
        /// 创建新三板的模板
        /// </summary>
        private void CreateBroadTemlate()
        {
            // Replaces any existing template with two empty categories, each with a new GUID and
            // the current authenticated UniqueID. Only the second is flagged IsMyAttention.
            broadTemplate = new BroadTemplate();
            broadTemplate.BroadTemplateCategoryList = new List<BroadTemplateCategory>()
            {
                new BroadTemplateCategory 
                { 
                    CategoryID = Guid.NewGuid().ToString(),
                    CategoryName="我的模板",
                    BroadTemplatePlanList = new List<BroadTemplatePlan>(),
                    UserID = EmAppBase.Authentication.UniqueID
                },
                 new BroadTemplateCategory
                 { 
                     CategoryID = Guid.NewGuid().ToString(),
                    CategoryName="我的关注",
                    IsMyAttention=true,
                    BroadTemplatePlanList = new List<BroadTemplatePlan>(),
                     UserID = EmAppBase.Authentication.UniqueID
                 }
            };

            // Save failures are logged inside SaveBroadTemplate and not reported here. The
            // in-memory template is used either way.
            SaveBroadTemplate();
        }

        /// <summary>
        /// 保存新三板模板文件
        /// </summary>
        /// <returns></returns>
        public bool SaveBroadTemplate()
        {
            try
            {

                // Nothing cached means nothing to write. The target location is chosen by
                // SaveNew3BroadTemplate, not by this class.
                if (broadTemplate == null)
                    return false;
                CalveTor.Global.SerializeFormatHelper.SaveNew3BroadTemplate(broadTemplate);
                return true;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("保存三版模板数据：" + ex);
            }
            // Reached only when the save threw.
            return false;
        }

        /// <summary>
        /// 获取单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public double GetUnit(string unit)
        {
            // A switch on a null or unlisted string falls through, so those inputs yield 0. For
            // example, GetUnit("万") is 10000, GetUnit("户") is 1 and GetUnit("%") is 0.
            double ret=0;
            switch (unit)
            {
                case "万":
                    ret = 10000;
                    break;
                case "元":
                case "家":
                case "户":
                    ret = 1;
                    break;

            }
            return ret;
        }

        /// <summary>
        /// 方案或分类是否已存在 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public bool IsExist(string id,string text)
        {
            bool isExist = false;
            // Precondition: broadTemplate must already be loaded, for example by GetBroadTemplate,
            // since its category list is read directly.
            if (broadTemplate.BroadTemplateCategoryList == null || broadTemplate.BroadTemplateCategoryList.Count == 0)
                return false;
            foreach (BroadTemplateCategory cat in broadTemplate.BroadTemplateCategoryList)
            {

                // The item being renamed is excluded by its id. A category whose ID matches is
                // skipped entirely, so the names of its plans are not compared either.
                if (cat.CategoryID == id)
                    continue;
                // Names are compared case-sensitively across categories and plans together. A new
                // plan named like an existing category returns true.
                if (cat.CategoryName == text)
                {
                    isExist = true;
                    break;
                }

                if (cat.BroadTemplatePlanList == null || cat.BroadTemplatePlanList.Count == 0)
                    continue;
                foreach (BroadTemplatePlan plan in cat.BroadTemplatePlanList)
                {
                    if (plan.TemplateID ==id )
                        continue;
                    if (plan.TemplateName == text)
                    {
                        isExist = true;
                        break;
                    }
                }
                // Stops at the first clash found among any category's plans.
                if (isExist)
                    break;
            }
            return isExist;
        }

        /// <summary>
        /// 获取新三板图片文件列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetPictrueList()
        {
            try
            {

                // With no directory, the cached list is returned (possibly empty) and nothing is
                // read.
                if (!Directory.Exists(PathUtility.BroadPicturePath))
                    return pathList;
                // Files are listed only once. Later calls return the cache even if the directory's
                // contents change.
                if (pathList.Count > 0)
                    return pathList;
                // Directory.GetFiles returns full paths from the top directory only.
                string[] files = Directory.GetFiles(PathUtility.BroadPicturePath);
                foreach (var file in files)
                {
                    pathList.Add(file);
                }
            }
            catch (Exception ex)
            {
                // An exception part-way through leaves the list partly filled. Since it is then
                // non-empty, it will not be refilled.
                LogUtility.LogTableMessage("新三板加载图片：" + ex.Message + ex.StackTrace);
            }
            return pathList;
        }
   }
}
