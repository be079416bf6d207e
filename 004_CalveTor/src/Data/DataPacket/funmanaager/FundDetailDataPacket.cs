/*
 * Requests the basic-info report for one fund code and turns each returned row into a FunDetail.
 * Coding only fills the code into a fixed query. Decoding sorts the rows, parses each into a
 * FunDetail and stores it under a sequential string key, while StockCodeList records those keys in
 * the same order so callers can walk FunDetailDict in sorted order. NewDate comes from the first
 * row with a parseable END_DATE. FunDetail uses DateTime.MinValue and Double.MinValue as no-data
 * markers, so values that fail to parse stay recognisable.
 */
using System;
using System.Collections.Generic;
using CalveTor.Data.Define;
using CalveTor.Global;
using System.Windows.Forms;
using System.Data;

namespace CalveTor.Data.DataPacket.funmanaager
{
    /// <summary>
    /// 【基金一览-基金一览明细】
    /// </summary>
    public class FundDetailDataPacket : DataPacketBase
    {
        public string StockCode;
        /// <summary>
        /// Keyed by the row's position after sorting ("1", "2", ...), not by fund code.
        /// </summary>
        public Dictionary<string, FunDetail> FunDetailDict;
        /// <summary>
        /// Holds the same keys as FunDetailDict, in insertion order.
        /// </summary>
        public List<string> StockCodeList;
        /// <summary>
        /// Holds the yyyy-MM-dd text of the first parseable END_DATE among the sorted rows, and
        /// stays empty when none parses.
        /// </summary>
        public string NewDate;//特殊

        /// <summary>
        /// 【基金一览-基金一览明细】
        /// </summary>
        /// <param name="code">基金code</param>
        public FundDetailDataPacket(string code)
        {
            this.StockCode = code;
            this.RequestId = RequestType.FundDetail;
            // Both collections start empty, so callers that read them before Decoding, or after an
            // empty reply, see no rows rather than null.
            this.StockCodeList = new List<string>();
            this.FunDetailDict = new Dictionary<string, FunDetail>();
        }

        /// <summary>
        /// 基金一览-基金一览明细数据 - 编码
        /// </summary>
        /// <returns></returns>
        public override string Coding()
        {
            string urlGetGeneralTrend = "reportName=RPT_FUNDBASICINFO&columns=SECUCODE,DERIVE_SECURITY_CODE,SECURITY_NAME_ABBR,END_DATE,CHANGE_DATE,INCUMBENT_RETURN,INCUMBENT_ANNU_RETURN,DIMISSION_DATE,SECURITY_CODE,EMCLASSIFY_CODE,EMCLASSIFY,TYPE,NAV,DEC_YEARBDL,MAXFALL,FOUND_DATE,ANNU_TOTAL_RETURN,YIELD_1W,YIELD_1M,YIELD_1Q,YIELD_TY,YIELD_3Y&quoteColumns=&filter=(TYPE=00)(SECUCODE=\"{0}\")&pageNumber=&pageSize=&sortTypes=&sortColumns=&source=CHOICE&client=SW";
            string requestStr = string.Format(urlGetGeneralTrend, StockCode);
            return requestStr;
        }

        /// <summary>
        /// 基金一览-基金一览明细 - 解码
        /// </summary>
        public override bool Decoding(object data)
        {
            DataSet ds = data as DataSet;
            // On an empty reply the collections and NewDate keep their earlier contents and true
            // is returned.
            if (ds == null || ds.Tables.Count == 0)
            {
                LogUtility.LogTableMessage("数据中心：基金一览-基金一览明细，无数据  msgId=" + this.MsgId);
                return true;
            }

            // Setting Sort on the DataView and copying it with ToTable yields a new table ordered
            // by DIMISSION_DATE, then CHANGE_DATE, then DERIVE_SECURITY_CODE; that order becomes
            // the numbering of the keys below.
            DataView dv=ds.Tables[0].DefaultView ;
            dv.Sort = "DIMISSION_DATE ASC, CHANGE_DATE ASC, DERIVE_SECURITY_CODE ASC";
            DataTable dt =dv.ToTable();

            LogUtility.LogTableMessage("数据中心：基金一览-基金一览明细  msgId=" + this.MsgId + " 共" + dt.Rows.Count + "条");

            // Fresh collections replace whatever a previous decode left, so each reply's results
            // stand alone.
            FunDetailDict = new Dictionary<string, FunDetail>();//基金一览
            StockCodeList = new List<string>();//所有基金编码

            NewDate = "";
            int count = 0;

            foreach (DataRow dr in dt.Rows)
            {
                // A failure on one row is logged and only that row is dropped; count is
                // incremented after all parsing, so the keys stay contiguous.
                try
                {
                    FunDetail de = new FunDetail();
                    de.Code = dr["DERIVE_SECURITY_CODE"].ToString();
                    de.Name = dr["SECURITY_NAME_ABBR"].ToString();

                    string startime = dr["CHANGE_DATE"].ToString();
                    // Empty text, including a DBNull cell whose ToString is empty, leaves the date
                    // at DateTime.MinValue from the FunDetail constructor.
                    if (!string.IsNullOrEmpty(startime) && DateTime.TryParse(startime, out DateTime dtime))
                    {
                        de.StartDateTime = dtime;
                    }
                    string enddime = dr["DIMISSION_DATE"].ToString();
                    if (!string.IsNullOrEmpty(enddime) && DateTime.TryParse(enddime, out DateTime dtimee))
                    {
                        de.EndDateTime = dtimee;
                    }
                    string fdotime = dr["FOUND_DATE"].ToString();
                    if (!string.IsNullOrEmpty(fdotime) && DateTime.TryParse(fdotime, out DateTime dtimef))
                    {
                        de.FoundDateTime = dtimef;
                    }
                    // The FunDetail constructor gives Incumbent_return and Incumbent_Anun_return
                    // no marker, unlike the other numbers, so an unparsable value leaves them at
                    // 0.
                    if (Double.TryParse(dr["INCUMBENT_RETURN"].ToString(), out double rrd))
                    {
                        de.Incumbent_return = rrd;
                    }
                    if (Double.TryParse(dr["INCUMBENT_ANNU_RETURN"].ToString(), out rrd))
                    {
                        de.Incumbent_Anun_return = rrd;
                    }
                    if (Double.TryParse(dr["NAV"].ToString(), out double navv))
                    {
                        de.Nav = navv;
                    }
                    if (Double.TryParse(dr["YIELD_1W"].ToString(), out double rrtg))
                    {
                        de.Week = rrtg;
                    }
                    if (Double.TryParse(dr["YIELD_1M"].ToString(), out double rrhm))
                    {
                        de.Month = rrhm;
                    }
                    if (Double.TryParse(dr["YIELD_1Q"].ToString(), out double rrhq))
                    {
                        de.Quarter = rrhq;
                    }
                    if (Double.TryParse(dr["YIELD_TY"].ToString(), out double rrtq))
                    {
                        de.Year = rrtq;
                    }
                    if (Double.TryParse(dr["YIELD_3Y"].ToString(), out double rrry))
                    {
                        de.ThreeYear = rrry;
                    }
                    if (Double.TryParse(dr["ANNU_TOTAL_RETURN"].ToString(), out double rrdt))
                    {
                        de.Fonnd = rrdt;
                    }
                    // MAXFALL and DEC_YEARBDL are multiplied by 100 (0.1234 becomes 12.34), while
                    // the yield columns are stored exactly as parsed.
                    if (Double.TryParse(dr["MAXFALL"].ToString(), out double maxy))
                    {
                        de.YearMaxBack = maxy * 100.0;
                    }
                    if (Double.TryParse(dr["DEC_YEARBDL"].ToString(), out double rater))
                    {
                        de.Rate = rater * 100.0;
                    }
                    // Only the first row with a parseable END_DATE sets NewDate; once it is set,
                    // later rows are not checked.
                    if (string.IsNullOrEmpty(NewDate))
                    {
                        if (DateTime.TryParse(dr["END_DATE"].ToString(), out DateTime rdtme))
                        {
                            NewDate = rdtme.ToString("yyyy-MM-dd");
                        }
                    }
                    de.EmType = dr["EMCLASSIFY"].ToString();
                    de.EmTypeCode = dr["EMCLASSIFY_CODE"].ToString();

                    // Keys run 1, 2, 3 and so on, following the sorted row order.
                    count++;
                    FunDetailDict[(count).ToString()] = de;
                    StockCodeList.Add((count).ToString());
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("数据中心：基金一览-明细 " + ex.ToString());
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Holds the values parsed from one row of the fund basic-info reply.
    /// </summary>
    public class FunDetail
    {
        public string Code;//证券代码
        public string Name;//证券名称
        public DateTime StartDateTime;//选择类别日期
        public DateTime EndDateTime;//离任日期
        public DateTime FoundDateTime;//成立日期
        public double Incumbent_return;//累计上任回报
        public double Incumbent_Anun_return;//年化上任回报
        public double Nav;//单位净值-累计
        public double Week;//业绩表现-近1周
        public double Month;//业绩表现-近1月
        public double Quarter;//业绩表现-近1季
        public double Year;//业绩表现-近1年
        public double ThreeYear;//业绩表现-近3年
        /// <summary>
        /// Filled from ANNU_TOTAL_RETURN.
        /// </summary>
        public double Fonnd;//成立以来
        /// <summary>
        /// Filled from MAXFALL, already multiplied by 100 in Decoding.
        /// </summary>
        public double YearMaxBack;//最大回撤
        /// <summary>
        /// Filled from DEC_YEARBDL, already multiplied by 100 in Decoding.
        /// </summary>
        public double Rate;//分红

        public string EmType;//类别描述
        public string EmTypeCode;//类别代码

        /// <summary>
        /// 默认给的字段null数据
        /// </summary>
        public FunDetail()
        {
            // DateTime.MinValue and Double.MinValue mark fields that Decoding could not fill;
            // readers must test for them before display or arithmetic.
            this.EndDateTime = DateTime.MinValue;
            this.StartDateTime = DateTime.MinValue;
            this.FoundDateTime = DateTime.MinValue;
            this.Nav = Double.MinValue;
            this.Week = Double.MinValue;
            this.Month = Double.MinValue;
            this.Quarter = Double.MinValue;
            this.Year = Double.MinValue;
            this.ThreeYear = Double.MinValue;
            this.Fonnd = Double.MinValue;
            this.YearMaxBack = Double.MinValue;
            this.Rate = Double.MinValue;
        }
    }
}
