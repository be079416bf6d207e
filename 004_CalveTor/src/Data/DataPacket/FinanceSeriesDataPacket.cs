using CalveTor.Data.Define;
using CalveTor.Global;
using System.Collections.Generic;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// Report-period indicator values over the report dates of ParamDictionary (ReportDate...).
    /// </summary>
    public class FinanceSeriesDataPacket : SeriesDataPacket
    {
        public FinanceSeriesDataPacket(CommonEnumerators.IndicatorRequestType requestDataType, List<StockEntity> stockList, List<int> customerIndicatorIdList, BrowserType browserType)
            : base(requestDataType, stockList, null, customerIndicatorIdList, browserType)
        {
            RequestId = RequestType.FinanceSeriesData;
        }
    }
}
