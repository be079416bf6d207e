/*
 * Serializable holders for report dates. ReportDateItem covers a begin year to an end year with an
 * array of per-quarter dates. FirstDaayReportDataItem holds one current year with a list of
 * quarter dates. The years are kept as strings, and nothing here compares or checks them.
 */
using System;
using System.Collections.Generic;

namespace CalveTor.Entity
{
    [Serializable]
    public class ReportDateItem
    {
        public ReportDateItem()
        {
            
        }

        /// <summary>
        /// The array reference is stored as given, so any later change the caller makes to its
        /// elements shows through ReportQuarterDate.
        /// </summary>
        public ReportDateItem(string beginYear, string endYear, ReportDateByQuarter[] reportDateByQuarter)
        {
            BeginYear = beginYear;
            EndYear = endYear;
            ReportQuarterDate = reportDateByQuarter;
        }

        private string _beginYear;

        public string BeginYear
        {
            get { return _beginYear; }
            set { _beginYear = value; }
        }
        private string _endYear;

        public string EndYear
        {
            get { return _endYear; }
            set { _endYear = value; }
        }
        private ReportDateByQuarter[] _reportQuarterDate;

        public ReportDateByQuarter[] ReportQuarterDate
        {
            get { return _reportQuarterDate; }
            set { _reportQuarterDate = value; }
        }
    }

    [Serializable]
    public class FirstDaayReportDataItem
    {
        public FirstDaayReportDataItem()
        {
        }

        /// <summary>
        /// The quarter list isn't created in the constructor, so it stays null until set.
        /// </summary>
        public string CurrentYear { get; set; }

        public List<ReportDateByQuarter> ReportQuarterDate { get; set; }
    }
}
