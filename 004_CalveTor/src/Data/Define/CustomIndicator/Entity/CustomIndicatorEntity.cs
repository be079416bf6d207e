using System;
using System.Collections.Generic;
using EmCore.Utils;
using Newtonsoft.Json;
using CalveTor.UI.Module.IndexMgr;

namespace CalveTor.Data.Define.CustomIndicator.Entity
{
    /// <summary>
    /// 自定义（计算）指标的定义：由子指标及表达式组成。
    /// SimpleExp shows the sub-indicators by their express names, DefaultValue by their NO, and
    /// SimpleExpOutId by table column numbers (#1, #2...).
    /// </summary>
    [Serializable]
    public class CustomIndicatorEntity
    {
        /// <summary>
        /// 指标代码，形如“{guid}”
        /// </summary>
        public string IndicatorCode { get; set; }

        /// <summary>
        /// 指标名称
        /// </summary>
        public string IndicatorName { get; set; }

        /// <summary>
        /// 分类代码
        /// </summary>
        public string CategoryCode { get; set; }

        /// <summary>
        /// 指标说明
        /// </summary>
        public string IndexDescription { get; set; }

        /// <summary>
        /// 指标类型
        /// </summary>
        public int IndexType { get; set; }

        /// <summary>
        /// 结果的数据类型
        /// </summary>
        public DataType DataType { get; set; }

        /// <summary>
        /// 以子指标 NO 表示的表达式
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// 以子指标名称表示的表达式（显示用）
        /// </summary>
        public string SimpleExp { get; set; }

        /// <summary>
        /// 以表格列号表示的表达式，如“(#1+#3)/2”
        /// </summary>
        public string SimpleExpOutId { get; set; }

        /// <summary>
        /// 计算用表达式：普通子指标为 NO，自定义子指标为其代码
        /// </summary>
        public string CalculateIndicatorExp { get; set; }

        /// <summary>
        /// 依赖的自定义子指标
        /// </summary>
        public List<string> DependIndicatorNoList { get; set; }

        /// <summary>
        /// 子指标
        /// </summary>
        public List<IndicatorEntity> IndicatorList { get; set; }

        /// <summary>
        /// 指标参数
        /// </summary>
        public List<ParamterObject> IndicatorPara { get; set; }

        /// <summary>
        /// 参数表格中编辑过的参数（合并、常量）
        /// </summary>
        public List<BindParamter> Meger_ParamterList { get; set; }

        /// <summary>
        /// 是否新建
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// 是否计算指标（由表格列计算）
        /// </summary>
        public bool IsCalculateIndicator { get; set; }

        /// <summary>
        /// SimpleExpOutId 中的指标（列号），如“#1”，按出现顺序
        /// </summary>
        [JsonIgnore]
        public List<string> IndicatorNoList
        {
            get { return CalculateIndicatorManager.Instance.GetExpressNo(SimpleExpOutId); }
        }

        /// <summary>
        /// 参数值表达式
        /// </summary>
        public string ParamExp { get; set; }

        /// <summary>
        /// 计算用的参数值表达式
        /// </summary>
        public string ParamExpForCalculate { get; set; }

        /// <summary>
        /// 参数名称表达式
        /// </summary>
        public string ParamNameExp { get; set; }

        /// <summary>
        /// 计算用的参数名称表达式
        /// </summary>
        public string ParamNameExpForCalculate { get; set; }
    }
}
