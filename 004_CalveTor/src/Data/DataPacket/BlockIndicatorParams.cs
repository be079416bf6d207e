/*
 * Holds the date range, date cycle and sort order for a block indicator request. The properties
 * read and write their backing fields with no validation, so a start date later than the end date
 * is stored as given.
 */
using CalveTor.Data.Define;
using System;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// 板块类（行业，地域，概念）的参数模型
    /// </summary>
    public class BlockIndicatorParams 
    {
        private DateTime _startDate;
        private DateTime _endDate;
        private CommonEnumerators.DateCycle _cycle;
        private CommonEnumerators.SortMode _sort;
        public BlockIndicatorParams(DateTime startDate, DateTime endDate, CommonEnumerators.DateCycle cycle, CommonEnumerators.SortMode sort)
        {
            _startDate = startDate;
            _endDate = endDate;
            _cycle = cycle;
            _sort = sort;
        }

        /// <summary>
        /// Defaults to a daily cycle with descending sort; setting a property later changes only
        /// that one value.
        /// </summary>
        public BlockIndicatorParams(DateTime startDate, DateTime endDate)
            : this(startDate, endDate, CommonEnumerators.DateCycle.Day, CommonEnumerators.SortMode.Desc)
        { }

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
            }
        }

        public CommonEnumerators.DateCycle Cycle
        {
            get { return _cycle; }
            set
            {
                _cycle = value;
            }
        }

        public CommonEnumerators.SortMode Sort
        {
            get { return _sort; }
            set
            {
                _sort = value;
            }
        }
    }
}
