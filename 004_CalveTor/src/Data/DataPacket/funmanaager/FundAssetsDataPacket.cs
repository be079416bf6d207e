/*
 * Builds the query for one fund's quarterly asset-allocation report and keeps the table that comes
 * back. The constructor fixes the fund code and date range. Coding turns them into a query string
 * and places the code with string.Format. Decoding stores the first table of the reply in dt,
 * where callers read it once the request completes.
 */
using System;
using CalveTor.Data.Define;
using CalveTor.Global;
using System.Windows.Forms;
using System.Data;

namespace CalveTor.Data.DataPacket.funmanaager
{
    /// <summary>
    /// 【基金一览-资产配置】
    /// </summary>
    public class FundAssetsDataPacket : DataPacketBase
    {
        public string StockCode;//基金code
        public DateTime StartDate;//开始时间
        public DateTime EndDate;//结束时间
        public DataTable dt;//返回数据
        /// <summary>
        /// 【基金一览-资产配置】
        /// </summary>
        /// <param name="code">基金code</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        public FundAssetsDataPacket(string code, DateTime startDate, DateTime endDate)
        {
            this.StockCode = code;
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.dt = new DataTable();
            // An end date of DateTime.MinValue or MaxValue means no end was given, so it is
            // replaced by the current time; as a result the query is always capped at the present
            // moment.
            if (this.EndDate == DateTime.MaxValue || this.EndDate == DateTime.MinValue)
                this.EndDate = DateTime.Now;
            this.RequestId = RequestType.FundAssets;
        }

        /// <summary>
        /// 基金一览-资产配置数据 - 编码
        /// </summary>
        /// <returns></returns>
        public override string Coding()
        {
            string urlGetGeneralTrend = "reportName=RPT_FUNDMANAGER_ASSET_ALLOCATE&columns=SECUCODE,SECURITY_NAME,SECURITY_NAME_ABBR,END_DATE,REPORT_TYPE,REPORT_TYPE_NAME,RIGHT_IMC_R,TOTAL_FUND_IMC_R,TOTAL_BOND_MARKETCAP_R,TOTAL_MF_R,OTHER_IMC_R&quoteColumns=&filter=(SECUCODE=\"{0}\")(REPORT_TYPE_NAME=\"季报\")";
            // The start bound is added only for a real date, so passing DateTime.MinValue leaves
            // the range open at the start. The constructor has already replaced the end sentinels,
            // so the end bound below is always appended.
            if (StartDate != DateTime.MinValue && StartDate != DateTime.MaxValue)
                urlGetGeneralTrend = urlGetGeneralTrend + "(END_DATE>='" + StartDate.ToString("yyyy-MM-dd") + "')";
            if (EndDate != DateTime.MinValue && EndDate != DateTime.MaxValue)
                urlGetGeneralTrend = urlGetGeneralTrend + "(END_DATE<='" + EndDate.ToString("yyyy-MM-dd") + "')";
            urlGetGeneralTrend = urlGetGeneralTrend + "&pageNumber=&pageSize=&sortTypes=1&sortColumns=END_DATE&source=CHOICE&client=SW";
            // Format runs after the date filters are joined, so {0} is the only placeholder; for a
            // code X the filter begins (SECUCODE="X").
            string requestStr = string.Format(urlGetGeneralTrend, StockCode);
            return requestStr;
        }

        /// <summary>
        /// 基金一览-资产配置 - 解码
        /// </summary>
        public override bool Decoding(object data)
        {
            DataSet ds = data as DataSet;
            // A missing or empty DataSet is not treated as a failure: dt keeps its current table
            // (the empty one from the constructor, or the last decoded one) and true is returned.
            if (ds == null || ds.Tables.Count == 0)
            {
                LogUtility.LogTableMessage("数据中心：基金一览-资产配置，无数据  msgId=" + this.MsgId);
                return true;
            }
            dt = ds.Tables[0];
            LogUtility.LogTableMessage("数据中心：基金一览-资产配置  msgId=" + this.MsgId + " 共" + dt.Rows.Count + "条");
            return true;
        }
    }
}
