using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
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
            for (int i = 0; i < _indicatorList.Count; i++)
            {
                List<string> line = new List<string>();
                line.Add(string.Format("$TableName={0}", _customerIndicatorIdList[i]));
                line.AddRange(GetIndicatorParamsKV(_indicatorList[i]));
                content.AppendLine(string.Join(",", line.ToArray()));
            }
            return content.ToString().Trim();
        }

        public override bool Decoding(byte[] bytes)
        {
            if (bytes == null)
                return true;
            DataSet ds = new DataParse().Parse(bytes);
            lock (IndicatorTableDataCore.DoubleDataDict)
            {
                foreach (DataTable table in ds.Tables)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        string code = row[0].ToString();
                        for (int i = 1; i < table.Columns.Count; i++)
                        {
                            string[] parts = table.Columns[i].ColumnName.Split(new char[] { '_' }, 2);
                            int id;
                            DateTime date;
                            if (parts.Length != 2 || !int.TryParse(parts[0], out id)
                                || !DateTime.TryParseExact(parts[1], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                                continue;
                            string key = GetSeriesKey(code, id, _params.Cycle, date);
                            double value;
                            if (row[i] != DBNull.Value && double.TryParse(row[i].ToString(), out value))
                                IndicatorTableDataCore.DoubleDataDict[key] = value;
                            else
                                IndicatorTableDataCore.DoubleDataDict.Remove(key);
                        }
                    }
                }
            }
            return true;
        }
    }
}
