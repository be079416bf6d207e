/*
 * Defines the XML shape of saved screener templates: a root holding categories, each category
 * holding plans, and each plan holding the filter elements that describe its conditions. They are
 * plain XmlSerializer models that BroadDataHelper reads and writes through SerializeFormatHelper.
 * The category and plan constructors turn null strings into "", so deserialized objects missing
 * those elements get empty strings rather than null.
 */
namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    using CalveTor.Data.Define;
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// 股票池根节点
    /// </summary>
    [Serializable]
    [XmlRoot("FilerPlan")]
    public class BroadTemplate
    {
        /// <summary>
        /// 新三板模板分类数据网
        /// </summary>
        [XmlArray("categorylist")]
        [XmlArrayItem("category")]
        public List<BroadTemplateCategory> BroadTemplateCategoryList { get; set; }
    }

    /// <summary>
    /// 股票池分类
    /// </summary>
    [Serializable]
    public class BroadTemplateCategory
    {
        /// <summary>
        /// At construction these properties are still null, so each check sets "". XmlSerializer
        /// runs this constructor before applying elements, so only elements present in the file
        /// overwrite the empty defaults.
        /// </summary>
        public BroadTemplateCategory()
        {
            if (string.IsNullOrEmpty(CategoryID))
                CategoryID = "";
            if (string.IsNullOrEmpty(CategoryName))
                CategoryName = "";
            if (string.IsNullOrEmpty(UserID))
                UserID = "";
        }
        /// <summary>
        /// 方案分类内部编号
        /// </summary>
        [XmlElement("categoryid")]
        public String CategoryID { get; set; }

        /// <summary>
        /// 方案分类名称
        /// </summary>
        [XmlElement("categoryname")]
        public String CategoryName { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        [XmlElement("userid")]
        public String UserID { get; set; }

        /// <summary>
        /// CreateBroadTemlate sets this on the second of its two default categories. When the
        /// element is absent from XML the value is false.
        /// </summary>
        [XmlElement("ismyattention")]
        public bool IsMyAttention { get; set; }
        
        /// <summary>
        /// 方案列表
        /// </summary>
        [XmlArray("planList")]
        [XmlArrayItem("plan")]
        public List<BroadTemplatePlan> BroadTemplatePlanList { get; set; }
    }
    /// <summary>
    /// 股票池方案
    /// </summary>
    [Serializable]
    public class BroadTemplatePlan
    {
        /// <summary>
        /// Same defaulting as the category constructor. LocalPicPath is not covered and stays null
        /// when absent, as do the two dates.
        /// </summary>
        public BroadTemplatePlan()
        {
            if (string.IsNullOrEmpty(UserID))
                UserID = "";
            if (string.IsNullOrEmpty(PicUrl))
                PicUrl = "";
            if (string.IsNullOrEmpty(TemplateName))
                TemplateName = "";
            if (string.IsNullOrEmpty(TemplateID))
                TemplateID = "";
            if (string.IsNullOrEmpty(Keyword))
                Keyword = "";
            if (string.IsNullOrEmpty(Description))
                Description = "";
            if (string.IsNullOrEmpty(Attention))
                Attention = "";
            if (string.IsNullOrEmpty(Socialurl))
                Socialurl = "";
           
        }

        /// <summary>
        /// 方案内部编号
        /// </summary>
        [XmlElement("guidid")]
        public String TemplateID { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        [XmlElement("userid")]
        public String UserID { get; set; }

        /// <summary>
        /// 方案名称
        /// </summary>
        [XmlElement("name")]
        public String TemplateName { get; set; }

        /// <summary>
        /// 网络地址
        /// </summary>
        [XmlElement("picture")]
        public String PicUrl { get; set; }

        /// <summary>
        /// 本地图片地址
        /// </summary>
        [XmlElement("localpicture")]
        public String LocalPicPath { get; set; }

        /// <summary>
        /// 关键字
        /// </summary>
        [XmlElement("keyword")]
        public String Keyword { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        [XmlElement("description")]
        public String Description { get; set; }

        /// <summary>
        /// :关注
        /// </summary>
        [XmlElement("attention")]
        public String Attention { get; set; }

        /// <summary>
        /// 社区
        /// </summary>
        [XmlElement("socialurl")]
        public String Socialurl { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [XmlElement("createdatetime")]
        public Nullable<DateTime> CreateDateTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        [XmlElement("updatedatetime")]
        public Nullable<DateTime> UpdateDateTime { get; set; }
        /// <summary>
        /// 是否显示在首页
        /// </summary>
        [XmlElement("isimportant")]
        public bool IsImportant { get; set; }
        /// <summary>
        /// 数据结构信息
        /// </summary>
        [XmlArray("filter")]
        [XmlArrayItem("block")]
        public List<NewBroadFilterElement> NewBroadFilterElementList { get; set; }
    }

    /// <summary>
    /// 新三板选股器每个参数的内容
    /// </summary>
    [Serializable]
    public class NewBroadFilterElement
    {
        /// <summary>
        /// 父节点
        /// </summary>
        [XmlElement("parentcode")]
        public String ParentCode { get; set; }

        /// <summary>
        /// 参数代码
        /// </summary>
        [XmlElement("code")]
        public String Code { get; set; }

        /// <summary>
        /// 参数名称
        /// </summary>
        [XmlElement("blockname")]
        public String BlockName { get; set; }

        /// <summary>
        /// 参数类型
        /// </summary>
        [XmlElement("type")]
        public String Type { get; set; }      

        /// <summary>
        /// 报告期起始 
        /// </summary>
        [XmlElement("startreportdate")]
        public String StartReportDate { get; set; }

        /// <summary>
        /// 报告期结束
        /// </summary>
        [XmlElement("endreportdate")]
        public String EndReportDate { get; set; }

        /// <summary>
        /// 值范围起始值
        /// </summary>
        [XmlElement("startvalue")]
        public String StartValue { get; set; }      

        /// <summary>
        /// 值范围结束值
        /// </summary>
        [XmlElement("endvalue")]
        public String EndValue { get; set; }      

        /// <summary>
        /// 显示的参数值
        /// </summary>
        [XmlElement("showparamter")]
        public String ShowParamter { get; set; }      

        /// <summary>
        /// 参数值显示
        /// </summary>
        [XmlElement("showvalue")]
        public String ShowValue { get; set; }

        /// <summary>
        /// 高级选股器添加的赋值[添加多个条件] 用来标记元素对应的高级模板的ID
        /// </summary>
        [XmlElement("outid")]
        public String OutId { get; set; }

        /// <summary>
        /// 自定义公式：高级选股器ID
        /// </summary>
        [XmlElement("seniorkey")]
        public int SeniorKey { get; set; }

        /// <summary>
        /// Derived from SeniorKey and left out of XML. SeniorKey 5 gives true, while 0 (its value
        /// when the element is absent) gives false.
        /// </summary>
        [XmlIgnore]
        public bool IsFormSenior { get { return (SeniorKey > 0); } }
              
        #region 指标属性
        /// <summary>
        /// 参数指标、公式
        /// </summary>
        [XmlElement("indicator")]
        public IndicatorEntity Indicator { get; set; }

        /// <summary>
        /// 结果指标、公式
        /// </summary>
        [XmlElement("compareindicator")]
        public IndicatorEntity CompareIndicator { get; set; }

        #endregion
    }
}
