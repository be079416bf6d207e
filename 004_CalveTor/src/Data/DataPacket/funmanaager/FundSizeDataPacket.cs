/*
 * Builds the query for one fund's quarterly scale-and-share report and keeps the reply table. The
 * constructor fixes the code and date range, Coding turns them into a query string, and Decoding
 * stores the first returned table in dt.
 */
using System;
using CalveTor.Data.Define;
using CalveTor.Global;
using System.Windows.Forms;
using System.Data;

namespace CalveTor.Data.DataPacket.funmanaager
{
    /// <summary>
    /// 【基金一览-规模份额】
    /// </summary>
    public class FundSizeDataPacket : DataPacketBase
    {
        public string StockCode;//基金code
        public DateTime StartDate;//开始时间
        public DateTime EndDate;//结束时间
        public DataTable dt;//返回数据
        /// <summary>
        /// 【基金一览-规模份额】
        /// </summary>
        /// <param name="code">基金code</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        public FundSizeDataPacket(string code, DateTime startDate, DateTime endDate)
        {
            this.StockCode = code;
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.dt = new DataTable();
            // A missing end date (MinValue or MaxValue) becomes the current time, so Coding always
            // appends an upper bound.
            if (this.EndDate == DateTime.MaxValue || this.EndDate == DateTime.MinValue)
                this.EndDate = DateTime.Now;
            this.RequestId = RequestType.FundSize;
        }

        /// <summary>
        ///基金一览-规模份额数据 - 编码
        /// </summary>
        /// <returns></returns>
        public override string Coding()
        {

            // The date bounds are appended inside the filter part, ahead of the paging and sort
            // parameters that order the rows by END_DATE.
            string urlGetGeneralTrend = "reportName=RPT_FUND_SCA_SHARE&columns=SECUCODE,SECURITY_NAME_ABBR,END_DATE,NAV,END_FUND_SHARE&quoteColumns=&filter=(SECUCODE=\"{0}\")(type3=\"季报\")";
            // The start bound is left out when StartDate is MinValue or MaxValue, which leaves the
            // range open at the start.
            if (StartDate != DateTime.MinValue && StartDate != DateTime.MaxValue)
                urlGetGeneralTrend = urlGetGeneralTrend + "(startdate>='" + StartDate.ToString("yyyy-MM-dd") + "')";
            if (EndDate != DateTime.MinValue && EndDate != DateTime.MaxValue)
                urlGetGeneralTrend = urlGetGeneralTrend + "(enddate<='" + EndDate.ToString("yyyy-MM-dd") + "')";
            urlGetGeneralTrend = urlGetGeneralTrend + "&pageNumber=&pageSize=&sortTypes=1&sortColumns=END_DATE&source=CHOICE&client=SW";
            // {0} is the only placeholder, so the fund code lands in the SECUCODE condition.
            string requestStr = string.Format(urlGetGeneralTrend, StockCode);

            return requestStr;
        }

        /// <summary>
        /// 基金一览-规模份额 - 解码
        /// </summary>
        public override bool Decoding(object data)
        {
            DataSet ds = data as DataSet;
            // An empty reply still returns true; dt keeps the empty table from the constructor or
            // the last decoded one.
            if (ds == null || ds.Tables.Count == 0)
            {
                LogUtility.LogTableMessage("数据中心：基金一览-规模份额，无数据  msgId=" + this.MsgId);
                return true;
            }
            dt = ds.Tables[0];
            LogUtility.LogTableMessage("数据中心：基金一览-规模份额  msgId=" + this.MsgId + " 共" + dt.Rows.Count + "条");
            return true;
        }
    }
}
