using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// Block indicator values over the dates of BlockIndicatorParams, one a cycle. The reply has
    /// the series form (column 0 the block code, the others "customerId_yyyy-MM-dd"); each value is
    /// kept in IndicatorTableDataCore.DoubleDataDict under GetSeriesKey.
    /// </summary>
    public class BlockIndicatorDataPacket : DataPacketBase
    {
        private CommonEnumerators.IndicatorRequestType _requestDataType;
        private List<string> _blockCodeList;
        private List<IndicatorEntity> _indicatorList = new List<IndicatorEntity>();
        private List<int> _customerIndicatorIdList = new List<int>();
        private BlockIndicatorParams _params;

        public BlockIndicatorDataPacket(CommonEnumerators.IndicatorRequestType requestDataType, List<string> blockCodeList, List<int> customerIndicatorIdList, BlockIndicatorParams blockIndicatorParams)
        {
            RequestId = RequestType.BlockQuoteSeriesData;
            _requestDataType = requestDataType;
            _blockCodeList = blockCodeList ?? new List<string>();
            _params = blockIndicatorParams;
            foreach (int id in customerIndicatorIdList ?? new List<int>())
            {
                IndicatorEntity indicator = IndicatorDataCore.GetIndicatorEntityByCustomerId(id, false);
                if (indicator == null)
                    continue;
                _indicatorList.Add(indicator);
                _customerIndicatorIdList.Add(id);
            }
        }

        public List<IndicatorEntity> IndicatorList
        {
            get { return _indicatorList; }
        }

        public List<string> BlockCodeList
        {
            get { return _blockCodeList; }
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
            StringBuilder content = new StringBuilder();
            content.AppendFormat("$-{0}{1}", CommonEnumerators.GetIndicatorRequestTypeCmd(_requestDataType), Environment.NewLine);
            content.AppendFormat("$name={0}{1}", string.Join(",", _indicatorList.Select(i => i.IndicatorCode).ToArray()), Environment.NewLine);
            content.AppendFormat("$publishcode={0}{1}", string.Join(",", _blockCodeList.ToArray()), Environment.NewLine);
            content.AppendFormat("$startdate={0:yyyy-MM-dd}{1}", _params.StartDate, Environment.NewLine);
            content.AppendFormat("$enddate={0:yyyy-MM-dd}{1}", _params.EndDate, Environment.NewLine);
            content.AppendFormat("$cycle={0}{1}", _params.Cycle, Environment.NewLine);
            AppendIndicatorLines(content, _indicatorList, _customerIndicatorIdList);
            return content.ToString().Trim();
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
