using System;
using System.Collections.Generic;

namespace CalveTor.Data.Define
{
    /// <summary>
    /// Marked Serializable, so binary serialization also needs OptionInfo, which is marked too.
    /// TemplateId is a string and Id is an int; they are separate values. Date stays
    /// DateTime.MinValue if never set.
    /// </summary>
    [Serializable]
    public class OptionTemplate
    {
        /// <summary>
        /// Id
        /// </summary>
        public string TemplateId { get; set; }
        /// <summary>
        /// 模板Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 模板Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 基准日
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// 标的证券价格
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// 期权链
        /// </summary>
        public List<OptionInfo> InfoList { get; set; }
        /// <summary>
        /// 历史波动率
        /// </summary>
        public double WaveRate { get; set; }
        /// <summary>
        /// 隐含波动率
        /// </summary>
        public double HideRate { get; set; }
    }

    /// <summary>
    /// Serializable so that OptionTemplate.InfoList serializes with its template.
    /// </summary>
    [Serializable]
    public class OptionInfo
    {
        public OptionInfo()
        {
            // New records start with historical volatility and a step of 100. The other enum
            // members start at their zero value, and numeric members at 0.
            WaveRateType = WaveRate.History;
            Step = 100;
        }
        /// <summary>
        /// id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 期权代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 期权名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 显示
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string Secucode { get; set; }
        /// <summary>
        /// 证券InnerCode
        /// </summary>
        public int InnerCode { get; set; } 
        /// <summary>
        /// 买卖类型
        /// </summary>
        public BuySell BuySellType { get; set; }
        /// <summary>
        /// 沽购类型
        /// </summary>
        public GouGu GouGuType { get; set; }
        /// <summary>
        /// 行权方式
        /// </summary>
        public Exer ExerType { get; set; }
        /// <summary>
        /// 权利金
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// 上市日
        /// </summary>
        public DateTime Listing_Date { get; set; }
        /// <summary>
        /// 持仓数量（手）
        /// </summary>
        public int ShouCount { get; set; }
        /// <summary>
        /// 合约单位（份）
        /// </summary>
        public int Unit { get; set; }
        /// <summary>
        /// 波动率类型
        /// </summary>
        public WaveRate WaveRateType { get; set; }
        /// <summary>
        /// 波动率
        /// </summary>
        public double WaveRateValue { get; set; }
        /// <summary>
        /// 自定义波动率
        /// </summary>
        public double WaveRateValue_Customer { get; set; }
        /// <summary>
        /// 利率类型
        /// </summary>
        public InterestRate InterestRateType { get; set; }
        /// <summary>
        /// 利率
        /// </summary>
        public double InterestRateValue { get; set; }
        /// <summary>
        /// 自定义利率
        /// </summary>
        public double InterestRateValue_Customer { get; set; }
        /// <summary>
        /// 股息率
        /// </summary>
        public double StockRateLv { get; set; }
        /// <summary>
        /// 步长
        /// </summary>
        public int Step { get; set; }
        /// <summary>
        /// 组合名称
        /// </summary>
        public string Contract_Name { get; set; }
        /// <summary>
        /// 期权费
        /// </summary>
        public double Price_Single { get; set; }
        /// <summary>
        /// 理论权利金
        /// </summary>
        public double Price_Theory_Sum { get; set; }
        /// <summary>
        /// 理论单价
        /// </summary>
        public double Price_Theory_Single { get; set; }
        /// <summary>
        /// 理论价值
        /// </summary>
        public double Price_Theory { get; set; }
        /// <summary>
        /// Delta
        /// </summary>
        public double Delta { get; set; }
        /// <summary>
        /// Gamma
        /// </summary>
        public double Gamma { get; set; }
        /// <summary>
        /// Vega
        /// </summary>
        public double Vega { get; set; }
        /// <summary>
        /// Theta
        /// </summary>
        public double Theta { get; set; }
        /// <summary>
        /// Rho
        /// </summary>
        public double Rho { get; set; }
        /// <summary>
        /// 合计
        /// </summary>
        public bool IsSum { get; set; }
        /// <summary>
        /// 是否是股票
        /// </summary>
        public bool IsShare { get; set; }
        /// <summary>
        /// 是否是自定义
        /// </summary>
        public bool IsCustomer { get; set; }
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="info"></param>
        public void Copy(OptionInfo info)
        {
            // Copies market data, inputs, theoretical prices and Greeks. Id, DisplayName, IsShare
            // and IsCustomer are not copied, so the target keeps its own values for these.
            this.Code = info.Code;
            this.Name = info.Name;
            this.BuySellType = info.BuySellType;
            this.GouGuType = info.GouGuType;
            this.ExerType = info.ExerType;
            this.Price = info.Price;
            this.Date = info.Date;
            this.Listing_Date = info.Listing_Date;
            this.ShouCount = info.ShouCount;
            this.Unit = info.Unit;
            this.WaveRateType = info.WaveRateType;
            this.WaveRateValue = info.WaveRateValue;
            this.WaveRateValue_Customer = info.WaveRateValue_Customer;
            this.InterestRateType = info.InterestRateType;
            this.InterestRateValue = info.InterestRateValue;
            this.InterestRateValue_Customer = info.InterestRateValue_Customer;
            this.StockRateLv = info.StockRateLv;
            this.Step = info.Step;
            this.Contract_Name = info.Contract_Name;
            this.Price_Single = info.Price_Single;
            this.Price_Theory_Sum = info.Price_Theory_Sum;
            this.Price_Theory_Single = info.Price_Theory_Single;
            this.Price_Theory = info.Price_Theory;
            this.Delta = info.Delta;
            this.Gamma = info.Gamma;
            this.Vega = info.Vega;
            this.Theta = info.Theta;
            this.Rho = info.Rho;
            this.IsSum = info.IsSum;
            this.Secucode = info.Secucode;
            this.InnerCode = info.InnerCode;
        }
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="info"></param>
        public void CopyBaseInfo(OptionInfo info)
        {
            // Copies inputs only, and unlike Copy also takes IsShare and IsCustomer. The
            // Price_Theory fields and the Greeks keep the target's old values until they are
            // calculated again. Id and DisplayName are not copied.
            this.Code = info.Code;
            this.Name = info.Name;
            this.BuySellType = info.BuySellType;
            this.GouGuType = info.GouGuType;
            this.ExerType = info.ExerType;
            this.Price = info.Price;
            this.Date = info.Date;
            this.Listing_Date = info.Listing_Date;
            this.ShouCount = info.ShouCount;
            this.Unit = info.Unit;
            this.WaveRateType = info.WaveRateType;
            this.WaveRateValue = info.WaveRateValue;
            this.WaveRateValue_Customer = info.WaveRateValue_Customer;
            this.InterestRateType = info.InterestRateType;
            this.InterestRateValue = info.InterestRateValue;
            this.InterestRateValue_Customer = info.InterestRateValue_Customer;
            this.StockRateLv = info.StockRateLv;
            this.Step = info.Step;
            this.Contract_Name = info.Contract_Name;
            this.Price_Single = info.Price_Single;
            this.IsSum = info.IsSum;
            this.Secucode = info.Secucode;
            this.InnerCode = info.InnerCode;
            this.IsShare = info.IsShare;
            this.IsCustomer = info.IsCustomer;
        }
    }

    /// <summary>
    /// One option code with its list of points. RiskIndicatorDataList is null until assigned.
    /// </summary>
    public class OptionRiskIndicatorInfo
    {
        /// <summary>
        /// id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 期权代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// RiskIndicatorDataList
        /// </summary>
        public List<OptionRiskIndicatorData> RiskIndicatorDataList { get; set; }
    }

    /// <summary>
    /// One point per underlying price. It holds the Greeks, the theoretical value and the profit at
    /// that price.
    /// </summary>
    public class OptionRiskIndicatorData
    {
        /// <summary>
        /// 标的证券价格
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// Delta
        /// </summary>
        public double Delta { get; set; }
        /// <summary>
        /// Gamma
        /// </summary>
        public double Gamma { get; set; }
        /// <summary>
        /// Vega
        /// </summary>
        public double Vega { get; set; }
        /// <summary>
        /// Theta
        /// </summary>
        public double Theta { get; set; }
        /// <summary>
        /// Rho
        /// </summary>
        public double Rho { get; set; }
        /// <summary>
        /// 理论价值
        /// </summary>
        public double Theory_Price { get; set; }
        /// <summary>
        /// 最终盈亏
        /// </summary>
        public double EndProfit { get; set; }
        /// <summary>
        /// 当前盈亏
        /// </summary>
        public double CurrentProfit { get; set; }
    }

    /// <summary>
    /// Rate holds either an interest rate or a price, so the reader must know from context which
    /// series was loaded.
    /// </summary>
    public class OptionRate
    {
        /// <summary>
        /// Code
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// An integer, the same type as OptionInfo.InnerCode.
        /// </summary>
        public int InnerCode { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime TradeDate { get; set; }
        /// <summary>
        /// 利率或者股价
        /// </summary>
        public double Rate { get; set; }
    }
    public class OptionHistoryInfo
    {
        /// <summary>
        /// 期权代码
        /// </summary>
        public string Code { get; set; }
        public string SecuCode { get; set; }
        /// <summary>
        /// An integer here, while StockEntity.InnerCode is a string, so matching the two needs a
        /// conversion.
        /// </summary>
        public int InnerCode { get; set; }
        /// <summary>
        /// 交易日
        /// </summary>
        public DateTime TrateDate { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// 目标价格
        /// </summary>
        public double Rarget_Price { get; set; }
        /// <summary>
        /// 历史波动率 基准日90日
        /// </summary>
        public double HideWaveRate { get; set; }
        /// <summary>
        /// 历史波动率 基准日60日
        /// </summary>
        public double WaveRate60Day { get; set; }
        /// <summary>
        /// 是否是标的证券
        /// </summary>
        public bool IsShare { get; set; }
    }
}
