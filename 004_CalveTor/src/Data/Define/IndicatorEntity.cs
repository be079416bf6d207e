using System;
using System.Collections.Generic;
using EmCore;
using EmCore.Utils;
using Newtonsoft.Json;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.UI.Module.IndexMgr;

namespace CalveTor.Data.Define
{
    /// <summary>
    /// 指标：定义、参数及单位。
    /// Parameters and ParaInfo hold the parameter lists as JSON; ParameterList and ParaInfoList
    /// read them back as new lists, so a caller that changes a list writes it back as JSON.
    /// CustomIndicator is set for custom (calculated) indicators.
    /// </summary>
    [Serializable]
    public class IndicatorEntity
    {
        /// <summary>
        /// 客户指标ID（指标代码与参数确定的ID）
        /// </summary>
        public int CustomerId { get; set; }

        /// <summary>
        /// 指标ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 指标代码
        /// </summary>
        public string IndicatorCode { get; set; }

        /// <summary>
        /// 指标名称
        /// </summary>
        public string IndicatorName { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 分类代码
        /// </summary>
        public string CategoryCode { get; set; }

        /// <summary>
        /// 上级分类代码
        /// </summary>
        public string PCategoryCode { get; set; }

        /// <summary>
        /// 指标类型
        /// </summary>
        public int IndicatorType { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public DataType IndDataType { get; set; }

        /// <summary>
        /// 指标说明
        /// </summary>
        public string IndicatorDesc { get; set; }

        /// <summary>
        /// 自定义指标说明
        /// </summary>
        public string CustomerIndicatorDesc { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 函数
        /// </summary>
        public string EMFunction { get; set; }

        /// <summary>
        /// 面板数据函数
        /// </summary>
        public string Eoifunction { get; set; }

        /// <summary>
        /// 接口英文名
        /// </summary>
        public string EngName_Api { get; set; }

        /// <summary>
        /// 在表达式中的序号，形如“{guid}”
        /// </summary>
        public string NO { get; set; }

        /// <summary>
        /// 在表达式中显示的名称
        /// </summary>
        public string ExpressName { get; set; }

        /// <summary>
        /// 所在列的筛选键（列号）
        /// </summary>
        public int FilterKey { get; set; }

        /// <summary>
        /// 回溯类型
        /// </summary>
        public string TraceBackType { get; set; }

        /// <summary>
        /// 权限类型，大于0时需要相应权限
        /// </summary>
        public int? AuthorityType { get; set; }

        /// <summary>
        /// 是否行情指标
        /// </summary>
        public bool IsQuoteIndicator { get; set; }

        /// <summary>
        /// 是否引用指标
        /// </summary>
        public bool IsReferenceIndicator { get; set; }

        /// <summary>
        /// 是否插入（到选中列前）
        /// </summary>
        public bool IsInsertIndicator { get; set; }

        /// <summary>
        /// 是否时间序列：1为行情序列
        /// </summary>
        public int IsTemporalSeq { get; set; }

        /// <summary>
        /// 参数界面位置信息
        /// </summary>
        public string LocationInfo { get; set; }

        /// <summary>
        /// 显示格式
        /// </summary>
        public string ShowFormat { get; set; }

        /// <summary>
        /// 显示格式类型
        /// </summary>
        public FormatType ShowFormatType { get; set; }

        /// <summary>
        /// 原始单位代码
        /// </summary>
        public string OriginalUnitCode { get; set; }

        /// <summary>
        /// 显示单位代码
        /// </summary>
        public string ShowUnitCode { get; set; }

        /// <summary>
        /// 单位系数
        /// </summary>
        public string UnitCOEfficient { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 单位类型
        /// </summary>
        public string UnitType { get; set; }

        /// <summary>
        /// 单位关系名称
        /// </summary>
        public string UnitRelationName { get; set; }

        /// <summary>
        /// 单位关系描述
        /// </summary>
        public string UnitRelationDesc { get; set; }

        /// <summary>
        /// 显示值与原始值之比，即单位系数；没有系数时为1
        /// </summary>
        [JsonIgnore]
        public double UnitValue
        {
            get
            {
                double value;
                return double.TryParse(UnitCOEfficient, out value) ? value : 1;
            }
        }

        /// <summary>
        /// 参数（List&lt;ParamterObject&gt; 的 JSON）
        /// </summary>
        public string Parameters { get; set; }

        /// <summary>
        /// 参数列表，由 Parameters 读出
        /// </summary>
        [JsonIgnore]
        public List<ParamterObject> ParameterList
        {
            get { return ReadParamList(Parameters); }
        }

        /// <summary>
        /// 参数信息（List&lt;ParamterObject&gt; 的 JSON）
        /// </summary>
        public string ParaInfo { get; set; }

        /// <summary>
        /// 参数信息列表，由 ParaInfo 读出
        /// </summary>
        [JsonIgnore]
        public List<ParamterObject> ParaInfoList
        {
            get { return ReadParamList(ParaInfo); }
        }

        /// <summary>
        /// 自定义指标的定义
        /// </summary>
        public CustomIndicatorEntity CustomIndicator { get; set; }

        private static List<ParamterObject> ReadParamList(string json)
        {
            if (string.IsNullOrEmpty(json))
                return new List<ParamterObject>();
            return JSONHelper.DeserializeObject<List<ParamterObject>>(json) ?? new List<ParamterObject>();
        }

        /// <summary>
        /// 指标名称及参数短语：第一项为名称，其后每个参数一项，如“[交易日期]最新交易日”
        /// </summary>
        public List<string> GetParamList()
        {
            string caption = IndicatorParamUtil.GetParaCaption(this, "\r\n");
            return new List<string>(caption.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// 复制：参数等文字随复制分开，自定义指标的定义仍为同一个
        /// </summary>
        public IndicatorEntity Copy()
        {
            return (IndicatorEntity)MemberwiseClone();
        }

        /// <summary>
        /// 由自定义指标的定义设置本指标
        /// </summary>
        public void CopyFromDefine(CustomIndicatorEntity customIndicator)
        {
            IndicatorCode = customIndicator.IndicatorCode;
            IndicatorName = customIndicator.IndicatorName;
            CategoryName = customIndicator.IndicatorName;
            CategoryCode = customIndicator.CategoryCode;
            IndicatorDesc = customIndicator.IndexDescription;
            IndDataType = customIndicator.DataType;
            Parameters = JSONHelper.SerializeObject(customIndicator.IndicatorPara);
            CustomIndicator = customIndicator;
        }
    }
}
