namespace CalveTor.Global
{
    /// <summary>
    /// 数据中心资源分类（数据浏览器类型）。
    /// Stock, A, Index and Bonds are second names of STOCK, INDEX and BOND.
    /// </summary>
    public enum BrowserType
    {
        /// <summary>
        /// 股票
        /// </summary>
        STOCK,

        /// <summary>
        /// 基金
        /// </summary>
        FUND,

        /// <summary>
        /// 债券
        /// </summary>
        BOND,

        /// <summary>
        /// 期货
        /// </summary>
        FUTURE,

        /// <summary>
        /// 指数
        /// </summary>
        INDEX,

        /// <summary>
        /// 期权
        /// </summary>
        Option,

        /// <summary>
        /// 新三板
        /// </summary>
        New3Board,

        /// <summary>
        /// 板块序列
        /// </summary>
        BLOCKSEQUENCE,

        /// <summary>
        /// 板块
        /// </summary>
        Block,

        /// <summary>
        /// 组合
        /// </summary>
        Combination,

        /// <summary>
        /// 拆分组合
        /// </summary>
        SplitCombination,

        /// <summary>
        /// 券商
        /// </summary>
        Broker,

        /// <summary>
        /// 银行财务
        /// </summary>
        BankFinancial,

        /// <summary>
        /// 券商财务
        /// </summary>
        BrokerageFinancial,

        /// <summary>
        /// 保险财务
        /// </summary>
        InsuranceFinancial,

        /// <summary>
        /// 阳光私募
        /// </summary>
        SunshinePrivate,

        /// <summary>
        /// 信托财务
        /// </summary>
        TrustFinancial,

        /// <summary>
        /// 发行人
        /// </summary>
        Issuer,

        /// <summary>
        /// 基金经理
        /// </summary>
        FundManager,

        /// <summary>
        /// 地方债
        /// </summary>
        LocalDebt,

        /// <summary>
        /// REITs
        /// </summary>
        REITS,

        /// <summary>
        /// 年金养老金
        /// </summary>
        Pensions,

        /// <summary>
        /// 银行财务比较
        /// </summary>
        FinancialCompare,

        /// <summary>
        /// 公司财务比较
        /// </summary>
        BrokerFinancialCompare,

        /// <summary>
        /// 财务比较板块
        /// </summary>
        FinancialCompareBlock,

        /// <summary>
        /// 金融衍生品
        /// </summary>
        FinancialDerivative,

        /// <summary>
        /// 专题
        /// </summary>
        Special,

        /// <summary>
        /// 现货
        /// </summary>
        SPOT,

        /// <summary>
        /// 股票指标
        /// </summary>
        STKINDI,

        /// <summary>
        /// 系统
        /// </summary>
        SYSTEM,

        /// <summary>
        /// 未定义
        /// </summary>
        UNDEFINE,

        /// <summary>
        /// 条件选股
        /// </summary>
        StockFilter,

        /// <summary>
        /// 浏览器
        /// </summary>
        EmBrowser,

        /// <summary>
        /// 无
        /// </summary>
        None,

        Stock = STOCK,

        A = STOCK,

        Index = INDEX,

        Bonds = BOND,
    }
}
