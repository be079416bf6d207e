namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// 数据包的请求类型，回包按它分发给发起请求的模块。
    /// Packets set the request names (StockIndicator, RefIndParse...) and the receivers read the
    /// data names (IndicatorData, RefIndicatorData...): each data name is the same value as its
    /// request name. TargetHistoryClosePrice is answered as OptionClosePrice.
    /// </summary>
    public enum RequestType
    {
        StockIndicator,
        AuthorityIndicator,
        CombineIndicator,
        AuthorityCombinesIndicator,
        RefIndParse,
        RefAutIndParse,
        RefIndConRep,
        RefAutIndConRep,
        CustomIndicatorData,
        FinancelCustomerIndicatorData,
        IndicatorEntity,
        IndicatorEntityList,
        IndicatorCategory,
        IndicatorLeaf,
        QuoteSeriesData,
        CombinaQuoteSeriesData,
        BlockQuoteSeriesData,
        FinanceSeriesData,
        BlockData,
        BlockTreeData,
        BlockTreeLeafData,
        BlockCompare,
        BlockAnysis,
        BlockCorssMarked,
        FinanncialCompareData,
        TestAnysis,
        TestAnysisUpdate,
        BondProfit,
        FundMainCode,
        FundAssets,
        FundDetail,
        FundSize,
        FundTrend,
        OptionContract,
        OptionHistory,
        OptionClosePrice,
        OptionClosePrice60Day,
        OptionIndicator,
        OptionRiskIndicator,
        OptionRate,

        IndicatorData = StockIndicator,
        AuthorityIndicatorData = AuthorityIndicator,
        CombinaIndicatorData = CombineIndicator,
        AuthorityCombinaIndicatorData = AuthorityCombinesIndicator,
        RefIndicatorData = RefIndParse,
        AuthorityRefIndicatorData = RefAutIndParse,
        CombinaRefIndicatorData = RefIndConRep,
        AuthorityCombinaRefIndicatorData = RefAutIndConRep,
        TargetHistoryClosePrice = OptionClosePrice
    }
}
