/*
 * Requests one trading day's RPT_OPTION_DAILYHIS rows for an underlying and/or a list of
 * contracts, and caches them per underlying in IndicatorDataCore. Coding adds the underlying and
 * contract filters only when those inputs are present, and always ends with the trade date.
 * Decoding converts each row of a matching table into an OptionHistoryInfo and multiplies the
 * volatility fields by 100. SetHistoryInfo then files each row in a dictionary per underlying,
 * keyed by trade date plus contract code. Each row is parsed in its own try block, so one
 * malformed row is logged and skipped.
 */
using CalveTor.Data.Define;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace CalveTor.Data.DataPacket.option
{
    public class OptionHistoryInfoDataPacket : DataPacketBase
    {
        string code;
        List<string> secucodeList;
        /// <summary>
        /// Stored as a DateTime; Coding keeps only its date part.
        /// </summary>
        DateTime dateTime;
        CommonEnumerators.IndicatorRequestType _requestDataType;
        //设置请求数据类型枚举(CmdType)
        public CommonEnumerators.IndicatorRequestType RequestDataType { get { return _requestDataType; } }

        public bool IsDateTimeModifyTrigger { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="code">当前品种</param>
        /// <param name="secucodeList">期权合约代码列表</param>
        /// <param name="dateTime">当前时间</param>
        public OptionHistoryInfoDataPacket(string code, List<string> secucodeList, DateTime dateTime)
        {
            this.code = code;
            // The caller's codes are copied into a list the packet owns.
            this.IniCodeList(secucodeList);
            this.dateTime = dateTime;
            this._requestDataType = CommonEnumerators.IndicatorRequestType.Type;
            this.RequestId = RequestType.OptionHistory;
        }

        /// <summary>
        /// Creates or empties and shrinks the list, then appends. A null or empty argument leaves
        /// an empty list, and Coding then omits the SECUCODE filter.
        /// </summary>
        void IniCodeList(List<string> codeList)
        {
            if (this.secucodeList == null)
                this.secucodeList = new List<string>();
            else
            {
                this.secucodeList.Clear();
                this.secucodeList.TrimExcess();
            }

            if (codeList == null || codeList.Count == 0) return;
            this.secucodeList.AddRange(codeList);
        }
        /// <summary>
        /// 编码
        /// </summary>
        /// <returns></returns>
        public override string Coding()
        {
            StringBuilder postString = new StringBuilder();
            postString.AppendFormat("{0}={1}",
                CommonEnumerators.GetIndicatorRequestTypeCmd(this._requestDataType),
                "RPT_OPTION_DAILYHIS");
            postString.Append("&sty=ALL&filter=");
            //期权标的，通用曲线品种代码， TARGET_SECURITY_CODE
            if (!string.IsNullOrEmpty(code))
                postString.Append("(TARGET_SECURITY_CODE =\"" + code + "\")");
            //期权市场代码，如 10008773，期权合约的PARENT_SECUCODE
            if (secucodeList != null && secucodeList.Count > 0)
            {
                // Codes are joined with commas and no quotes, e.g. A and B give "(SECUCODE IN
                // (A,B))".
                postString.Append("(SECUCODE IN (" + string.Join(",", secucodeList.ToArray()) + "))");
            }
            // With code X, codes A and B and date 2020-01-02, the filter is (TARGET_SECURITY_CODE
            // ="X")(SECUCODE IN (A,B))(TRADE_DATE='2020-01-02').
            string date = this.dateTime.ToString("yyyy-MM-dd");
            postString.Append("(TRADE_DATE='" + date + "')");

            return postString.ToString();
        }
        /// <summary>
        /// 解码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool Decoding(object data)
        {
            DataSet ds = data as DataSet;
            if (ds == null || ds.Tables.Count == 0)
            {
                LogUtility.LogTableMessage("期权计算器：期权历史行情数据返回，无数据  msgId=" + MsgId.ToString());
                return true;
            }

            foreach (DataTable dt in ds.Tables)
            {
                // Tables with any other name are logged and skipped.
                if (!dt.TableName.StartsWith("RPT_OPTION_DAILYHIS"))
                {
                    LogUtility.LogTableMessage("期权计算器：期权历史行情数据返回，RPT_OPTION_DAILYHIS  msgId=" + MsgId.ToString() + " dt.TableName=" + dt.TableName);
                }
                else
                {
                    if (dt.Rows.Count == 0)
                    {
                        LogUtility.LogTableMessage("期权计算器：期权历史行情数据返回，无数据  msgId=" + MsgId.ToString());
                    }
                    else
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            try
                            {
                                OptionHistoryInfo historyInfo = new OptionHistoryInfo();
                                historyInfo.Code = dr["TARGET_SECURITY_CODE"].ToString();
                                historyInfo.SecuCode = dr["SECUCODE"].ToString();

                                DateTime tempDt;
                                if (DateTime.TryParse(dr["TRADE_DATE"].ToString(), out tempDt))
                                {
                                    // The time of day is dropped, because this date later becomes
                                    // part of the cache key.
                                    historyInfo.TrateDate = new DateTime(tempDt.Year, tempDt.Month, tempDt.Day);
                                }

                                double d;
                                if (double.TryParse(dr["CLOSE"].ToString(), out d))
                                {
                                    historyInfo.Price = d;
                                }
                                double b;
                                if (double.TryParse(dr["TARGET_CLOSE"].ToString(), out b))
                                {
                                    historyInfo.Rarget_Price = b;
                                }

                                double e;
                                if (double.TryParse(dr["IMPLIED_VOLATILITY"].ToString(), out e))
                                {
                                    // The value is scaled by 100, e.g. 0.235 is stored as 23.5;
                                    // the 60-day figure below is scaled the same way.
                                    historyInfo.HideWaveRate = e * 100;
                                }
                                double c;
                                if (double.TryParse(dr["IMPLIED_VOLATILITY_60DAY"].ToString(), out c))
                                {
                                    historyInfo.WaveRate60Day = c * 100;
                                }
                                bool a;
                                // bool.TryParse accepts only "True" or "False" text
                                // (case-insensitive), so values such as "1" leave IsShare
                                // unchanged.
                                if (bool.TryParse(dr["IS_SHARE"].ToString(), out a))
                                {
                                    historyInfo.IsShare = a;
                                }

                                int x;
                                if (int.TryParse(dr["SECURITY_INNER_CODE"].ToString(), out x))
                                {
                                    historyInfo.InnerCode = x;
                                }

                                // The trade date is formatted as yyyy-MM-dd here so it can become
                                // the first part of the cache key.
                                this.SetHistoryInfo(historyInfo, historyInfo.TrateDate.ToString("yyyy-MM-dd"));
                            }
                            catch (Exception exp)
                            {
                                LogUtility.LogTableMessage("期权计算器：" + exp.Message + exp.StackTrace);
                            }
                        }

                    }
                }
            }

            return true;
        }
        /// <summary>
        /// The key is trade date followed by contract code, e.g. "2020-01-02A". A later row for the
        /// same day and contract replaces the earlier one. A new dictionary is created and
        /// registered only when the underlying has none; otherwise the cached dictionary is changed
        /// in place.
        /// </summary>
        void SetHistoryInfo(OptionHistoryInfo historyInfo, string tradeTime)
        {
            Dictionary<string, OptionHistoryInfo> dic = IndicatorDataCore.GetOptionHistory(historyInfo.Code);
            string key = tradeTime + historyInfo.SecuCode;

            if (dic == null)
            {
                dic = new Dictionary<string, OptionHistoryInfo>();
                dic[key] = historyInfo;
                IndicatorDataCore.SetOptionHistory(historyInfo.Code, dic);
            }
            else
            {
                dic[key] = historyInfo;
            }
        }

        /// <summary>
        /// Releases the code list, code and TableDict and logs any exception. dateTime is a value
        /// type and is left as it is.
        /// </summary>
        void Dispose()
        {
            try
            {
                if (this.secucodeList != null)
                {
                    this.secucodeList.Clear();
                    this.secucodeList.TrimExcess();
                    this.secucodeList = null;
                }
                this.code = null;
                this.TableDict = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }
    }
}
