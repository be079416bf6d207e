using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataPacket;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Linq;
using static CalveTor.Data.Define.CommonEnumerators;

namespace CalveTor.Data.DataCore
{
    /// <summary>
    /// Time series: the packets' series sorted for the tables, block values by date.
    /// </summary>
    public partial class DataCore
    {
        /// <summary>
        /// Reorders the packet's dates by date, value, change on the year or on the period before.
        /// </summary>
        public void SortSeriesData(SeriesDataPacket seriesDataPacket, string outId, int indicatorId, SeriesDataSortType sortType, SortMode sortMode, bool isHide)
        {
            if (seriesDataPacket == null)
                return;
            seriesDataPacket.SortDates(outId, indicatorId, sortType, sortMode, isHide);
        }

        /// <summary>
        /// The block's value of the indicator on the date; NaN when none was received.
        /// </summary>
        public double GetBlockSeriesValue(string blockCode, int indicatorId, DateTime date, DateCycle cycle)
        {
            double value;
            lock (IndicatorTableDataCore.DoubleDataDict)
                if (IndicatorTableDataCore.DoubleDataDict.TryGetValue(BlockIndicatorDataPacket.GetSeriesKey(blockCode, indicatorId, cycle, date), out value))
                    return value;
            return double.NaN;
        }

        /// <summary>
        /// The block's value divided by the unit and formatted; "--" when missing.
        /// </summary>
        public string GetBlockSeriesFormatValue(BrowserType browserType, string blockCode, int indicatorId, DateTime date, DateCycle cycle, double unitValue)
        {
            double value = GetBlockSeriesValue(blockCode, indicatorId, date, cycle);
            if (double.IsNaN(value))
                return DefaultString;
            bool isUnitIsOne = unitValue == 1 || unitValue == 0;
            return GetIndicatorFormatValue(browserType, EmCore.Utils.DataType.Double, isUnitIsOne ? value : value / unitValue, isUnitIsOne, true);
        }

        /// <summary>
        /// The date rows (yyyy-MM-dd) sorted by the block's values; dates without a value last.
        /// </summary>
        public List<string> SortBlockSeries(string blockCode, int indicatorId, List<string> dateList, DateCycle cycle, SortMode sortMode)
        {
            if (dateList == null || sortMode == SortMode.Normal)
                return dateList;
            var pairs = dateList.Select(d =>
            {
                DateTime date;
                double value = DateTime.TryParse(d, out date) ? GetBlockSeriesValue(blockCode, indicatorId, date, cycle) : double.NaN;
                return new KeyValuePair<string, double>(d, value);
            }).ToList();
            var valued = pairs.Where(p => !double.IsNaN(p.Value));
            valued = sortMode == SortMode.Asc ? valued.OrderBy(p => p.Value) : valued.OrderByDescending(p => p.Value);
            return valued.Concat(pairs.Where(p => double.IsNaN(p.Value))).Select(p => p.Key).ToList();
        }
    }
}
