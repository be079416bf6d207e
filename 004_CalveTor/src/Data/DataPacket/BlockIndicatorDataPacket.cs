using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Global;
using System;
using System.Collections.Generic;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// Block indicator values over the dates of BlockIndicatorParams, one a cycle, asked as the
    /// other series are (the blocks as $publishcode). Each value of the reply is kept in
    /// IndicatorTableDataCore.DoubleDataDict under GetSeriesKey.
    /// </summary>
    public class BlockIndicatorDataPacket : SeriesDataPacket
    {
        private BlockIndicatorParams _params;

        public BlockIndicatorDataPacket(CommonEnumerators.IndicatorRequestType requestDataType, List<string> blockCodeList, List<int> customerIndicatorIdList, BlockIndicatorParams blockIndicatorParams)
            : base(requestDataType, null, blockCodeList, customerIndicatorIdList, default(BrowserType))
        {
            RequestId = RequestType.BlockQuoteSeriesData;
            _params = blockIndicatorParams;
        }

        /// <summary>
        /// Key of a block value: block code, customer id, cycle and date.
        /// </summary>
        public static string GetSeriesKey(string blockCode, int customerId, CommonEnumerators.DateCycle cycle, DateTime date)
        {
            return blockCode + "|" + customerId + "|" + cycle + "|" + date.ToString("yyyy-MM-dd");
        }

        public override string Coding()
        {
            ParamDictionary = new Dictionary<string, object> { { "startdate", _params.StartDate.ToString("yyyy-MM-dd") }, { "enddate", _params.EndDate.ToString("yyyy-MM-dd") }, { "cycle", _params.Cycle } };
            return base.Coding();
        }

        public override bool Decoding(byte[] bytes)
        {
            if (bytes == null)
                return true;
            lock (IndicatorTableDataCore.DoubleDataDict)
                ForEachSeriesCell(bytes, new string[] { "yyyy-MM-dd" }, (code, id, date, cell) =>
                {
                    string key = GetSeriesKey(code, id, _params.Cycle, date);
                    double value;
                    if (cell != DBNull.Value && double.TryParse(cell.ToString(), out value))
                        IndicatorTableDataCore.DoubleDataDict[key] = value;
                    else
                        IndicatorTableDataCore.DoubleDataDict.Remove(key);
                });
            return true;
        }
    }
}
