/*
 * Builds the query for one fund's performance-trend report and keeps the reply table. Coding
 * assembles a filter from the code and optional date bounds, and Decoding stores the first
 * returned table in dt.
 */
using System;
using CalveTor.Data.Define;
using CalveTor.Global;
using System.Windows.Forms;
using System.Data;

namespace CalveTor.Data.DataPacket.funmanaager
{
    /// <summary>
    /// 【基金一览-业绩走势】
    /// </summary>
    public class FundTrendDataPacket : DataPacketBase
    {
        public string StockCode;//基金code
        public DateTime StartDate;//开始时间
        public DateTime EndDate;//结束时间
        public DataTable dt;//返回数据
        /// <summary>
        /// 【大屏-基金一览-业绩走势】
        /// </summary>
        /// <param name="code">基金code</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        public FundTrendDataPacket(string code, DateTime startDate, DateTime endDate)
        {
            this.StockCode = code;
            this.StartDate = startDate;
            // The end date is kept exactly as given, unlike in the asset and size packets, so
            // MinValue or MaxValue leaves the query without an upper bound.
            this.EndDate = endDate;
            this.dt = new DataTable();
            this.RequestId = RequestType.FundTrend;
        }

        /// <summary>
        ///基金一览-业绩走势数据 - 编码
        /// </summary>
        /// <returns></returns>
        public override string Coding()
        {
            string urlGetGeneralTrend = "reportName=RPT_FUND_ACHIEVEMENT_PICTURE&columns=SECUCODE,SECURITY_NAME_ABBR,INDEX_SECUCODE,SECURITY_NAME,END_DATE,DAY_ADJNAV_GR,PCT_CHANGE_JZ&quoteColumns=&filter=(secucode=\"{0}\")";
            // Each bound is added only for a real date; when both dates are sentinels the query
            // covers the fund's full history, sorted by END_DATE.
            if (StartDate != DateTime.MinValue && StartDate != DateTime.MaxValue)
                urlGetGeneralTrend = urlGetGeneralTrend + "(startdate>='" + StartDate.ToString("yyyy-MM-dd") + "')";
            if (EndDate != DateTime.MinValue && EndDate != DateTime.MaxValue)
                urlGetGeneralTrend = urlGetGeneralTrend + "(enddate<='" + EndDate.ToString("yyyy-MM-dd") + "')";
            urlGetGeneralTrend = urlGetGeneralTrend + "&pageNumber=&pageSize=&sortTypes=1&sortColumns=END_DATE&source=CHOICE&client=SW";
            // The code fills the single {0} placeholder in the secucode condition.
            string requestStr = string.Format(urlGetGeneralTrend, StockCode);
            return requestStr;
        }

        /// <summary>
        /// 基金一览-业绩走势 - 解码
        /// </summary>
        public override bool Decoding(object data)
        {
            DataSet ds = data as DataSet;
            // Missing data still returns true, leaving dt as the constructor's empty table or the
            // last decoded one.
            if (ds == null || ds.Tables.Count == 0)
            {
                LogUtility.LogTableMessage("数据中心：基金一览-业绩走势，无数据  msgId=" + this.MsgId);
                return true;
            }
            dt = ds.Tables[0];
            LogUtility.LogTableMessage("数据中心：基金一览-业绩走势  msgId=" + this.MsgId + " 共"+dt.Rows.Count+"条");
            return true;
        }
    }
}
