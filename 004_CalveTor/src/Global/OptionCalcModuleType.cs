namespace CalveTor.Global
{
    /// <summary>
    /// 所有期权估值子模块类型
    /// </summary>
    public enum OptionCalcModuleType
    {
        /// <summary>
        /// Sub-module codes append three digits to the parent code: ParamSet 1301001 = 1301 × 1000
        /// + 1, and Save 1301001001 = 1301001 × 1000 + 1. Another level would pass int's limit of
        /// 2147483647, so nesting stops here. The 801–836 entries and LocalDebt 1719 are flat codes
        /// outside this scheme. None is 836, not 0, so default(OptionCalcModuleType) matches no
        /// member.
        /// </summary>
        OptionCalc = 1301,

        /// <summary>
        /// 参数设置
        /// </summary>
        ParamSet = 1301001,

        /// <summary>
        /// 保存当前参数界面
        /// </summary>
        Save = 1301001001,

        /// <summary>
        /// 另存为期权参数界面
        /// </summary>
        SaveAs = 1301001002,

        /// <summary>
        /// 参数输入界面-计算按钮
        /// </summary>
        CalcButton = 1301001003,

        /// <summary>
        /// 选择期权
        /// </summary>
        SelectOption = 1301001004,

        /// <summary>
        /// 增加期权
        /// </summary>
        AddOption = 1301001005,

        /// <summary>
        /// 盈亏
        /// </summary>
        Profit = 1301002,

        /// <summary>
        /// 风险
        /// </summary>
        Risk = 1301003,

        /// <summary>
        /// 债券
        /// </summary>
        BOND = 801,

        /// <summary>
        /// 股票
        /// </summary>
        STOCK = 802,

        /// <summary>
        /// 新三板
        /// </summary>
        New3Board = 803,

        /// <summary>
        /// 券商
        /// </summary>
        Broker = 804,

        /// <summary>
        /// 基金
        /// </summary>
        FUND = 805,

        /// <summary>
        /// 券商财务
        /// </summary>
        BrokerageFinancial = 806,

        /// <summary>
        /// 阳光私募
        /// </summary>
        SunshinePrivate = 807,

        /// <summary>
        /// 银行财务
        /// </summary>
        BankFinancial = 808,

        /// <summary>
        /// 信托财务
        /// </summary>
        TrustFinancial = 809,

        /// <summary>
        /// 保险信息
        /// </summary>
        InsuranceFinancial = 810,

        /// <summary>
        /// 指数
        /// </summary>
        INDEX = 811,

        /// <summary>
        /// 发行人
        /// </summary>
        Issuer = 812,

        /// <summary>
        /// 板块
        /// </summary>
        Block = 813,

        /// <summary>
        /// 期货合约
        /// </summary>
        FUTURE = 814,

        /// <summary>
        /// 期权合约
        /// </summary>
        Option = 815,

        /// <summary>
        /// 组合
        /// </summary>
        Combination = 816,

        /// <summary>
        /// 公司财务比较
        /// </summary>
        BrokerFinancialCompare = 831,

        /// <summary>
        /// 银行财务比较
        /// </summary>
        FinancialCompare = 832,

        /// <summary>
        /// 基金经理
        /// </summary>
        FundManager = 833,

        /// <summary>
        /// 地方债
        /// </summary>
        LocalDebt = 1719,

        /// <summary>
        /// Real Estate Investment Trusts
        /// </summary>
        REITs = 834,

        /// <summary>
        /// 养老金模块
        /// </summary>
        Pensions = 835,

        /// <summary>
        /// 默认模块
        /// </summary>
        None = 836
    }
}
