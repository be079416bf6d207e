using CalveTor.Data.Define;
using CalveTor.Global;
using System.Collections.Generic;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// Market (quote) indicator values over the dates of ParamDictionary (startdate, enddate,
    /// period; startmonth, endmonth for monthly series).
    /// </summary>
    public class QuoteSeriesDataPacket : SeriesDataPacket
    {
        public QuoteSeriesDataPacket(CommonEnumerators.IndicatorRequestType requestDataType, List<StockEntity> stockList, List<int> customerIndicatorIdList, BrowserType browserType)
            : base(requestDataType, stockList, null, customerIndicatorIdList, browserType)
        {
            RequestId = RequestType.QuoteSeriesData;
        }

        public QuoteSeriesDataPacket(CommonEnumerators.IndicatorRequestType requestDataType, List<string> combinaIdList, List<int> customerIndicatorIdList, BrowserType browserType)
            : base(requestDataType, null, combinaIdList, customerIndicatorIdList, browserType)
        {
            RequestId = requestDataType == CommonEnumerators.IndicatorRequestType.Combina ? RequestType.CombinaQuoteSeriesData : RequestType.QuoteSeriesData;
        }
    }
}
