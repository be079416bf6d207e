using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CalveTor.Data.Define;
using CalveTor.UI.Module.Analysis.BlockSequenceBrowser;
using CalveTor.UI.Module.Analysis.Tree;
using EmSecuAsst;
using EmAppBase;
using System.Windows.Forms;


namespace CalveTor.Global
{
    /// <summary>
    /// 创建板块时的模板类
    /// </summary>
    [Serializable]
    public class BlockTemplateInfo
    {
        /// <summary>
        /// 指标
        /// </summary>
        public List<IndicatorEntity> IndicatorList
        {
            // May be null when the template is built without indicators; readers should check
            // before iterating.
            get;
            set;
        }

        /// <summary>
        /// 证券
        /// </summary>
        public Dictionary<string, string> StockCodeNameDict
        {
            // Keyed by security code with the display name as value, so adding the same code twice
            // replaces the earlier name.
            get;
            set;
        }

        /// <summary>
        /// 股票指数板块标记
        /// </summary>
        public string RadioType
        {
            // Kept as a string tag rather than an enum, so any value set here is stored as given.
            get;
            set;
        }
        /// <summary>
        /// 收盘价开始时间
        /// </summary>
        public DateTime StartDateTime
        {
            // Paired with EndDateTime to bound the closing-price range; nothing here checks that
            // start falls before end.
            get;
            set;
        }

        /// <summary>
        /// 收盘价结束时间
        /// </summary>
        public DateTime EndDateTime
        {
            get;
            set;
        }

        /// <summary>
        /// 列合并样式
        /// </summary>
        public BlockSequenceBrowserContainer.MergeColumnStyle ColumnStyle
        {
            get;
            set;
        }

        /// <summary>
        /// 日期周期
        /// </summary>
        public CommonEnumerators.DateCycle Cycle
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 存储在本地的条件选股模板类
    /// </summary>
    public class StockFilterTemplate
    {

        /// <summary>
        /// 条件选股表达式
        /// 表达式示例如：[第1行][开关1 选择 查询指标A][关系1 介于 V(0||7)到V(7||7)][集合运算][第2行][开关2 选择 查询指标B][关系1 大于 V(0||7)][集合运算][第3行][开关3 选择 查询指标B][关系1 小于 V(0||7)][集合运算][第4行][开关4 选择  查询指标C][关系1 介于 V(1|'000001'|7)到V(7||7)][集合运算]
        /// (1 AND 0) OR (1 OR 0) NOT(1 OR 0)
        ///  [第1行]、[第2行]、[第3行]、[第4行]表示实际的行
        ///  开关1 [查询指标A] [介于] V(0||7) 到V(7||7)　[集合运算] 逻辑运算
        ///  开关2 [查询指标B] [大于] V(0||7)  [集合运算] 逻辑运算
        ///  开关3 [查询指标B] [小于] V(0||7)  [集合运算] 逻辑运算
        ///  开关4 [查询指标C] [介于] V(1|'000001'|7) 到V(7||7) [集合运算] 逻辑运算
        /// </summary>
        public string Express
        {
            // The bracketed text is the whole screen definition; each row carries its switch,
            // indicator, relation and set operation in that order.
            get;
            set;
        }

        /// <summary>
        /// 本地缓存时唯一标示Id
        /// </summary>
        public string Id
        {
            // Used as the key for the local cache, so two templates with the same Id collide.
            get;
            set;
        }

        /// <summary>
        /// 用户数据同步模板名称
        /// </summary>
        public string CaseName
        {
            get;
            set;
        }

        /// <summary>
        /// 模板集合
        /// </summary>
        public List<StockFilterRecord> LstRecords
        {
            // One entry per screen row; its order should follow the row numbers inside Express.
            get;
            set;
        }
    }

    /// <summary>
    /// 条件选股的记录
    /// </summary>
    public class StockFilterRecord
    {
        /// <summary>
        /// 序号
        /// </summary>
        public string No
        {
            // Held as a string, so sorting by it is textual: "10" comes before "2".
            get;
            set;
        }

        /// <summary>
        /// 关系选中状态
        /// </summary>
        public string Opsign
        {
            get;
            set;
        }

        /// <summary>
        /// 关系值
        /// </summary>
        public string OperationValue
        {
            get;
            set;
        }

        /// <summary>
        /// 指标
        /// </summary>
        public IndicatorEntity Indicator
        {
            get;
            set;
        }
    }
}
