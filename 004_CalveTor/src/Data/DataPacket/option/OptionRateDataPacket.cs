/*
 * Requests one day's RPT_SHIBOR_CLOSERATE rows and appends each one as an OptionRate to a list
 * cached in IndicatorDataCore under the row's trade date. Coding filters only on the date.
 * Decoding parses each row of a matching table in its own try block. SetOptionRate creates the
 * list for a new date or appends to the existing one, so decoding the same day again adds those
 * rows a second time.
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
    public class OptionRateDataPacket : DataPacketBase
    {
        DateTime dateTime;
        CommonEnumerators.IndicatorRequestType _requestDataType;
        // 设置请求数据类型枚举(CmdType)
        public CommonEnumerators.IndicatorRequestType RequestDataType { get { return _requestDataType; } }

        public OptionRateDataPacket(DateTime dateTime)
        {
            this.dateTime = dateTime;
            this._requestDataType = CommonEnumerators.IndicatorRequestType.Type;
            this.RequestId = RequestType.OptionRate;
        }

        public bool IsDateTimeModifyTrigger { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        /// <returns></returns>
        public override string Coding()
        {
            StringBuilder postString = new StringBuilder();
            // Only the date part is sent; the time of day is dropped.
            string date = this.dateTime.ToString("yyyy-MM-dd");
            // The output has the form
            // <cmd>=RPT_SHIBOR_CLOSERATE&sty=ALL&filter=(TRADE_DATE='2020-01-02').
            postString.AppendFormat("{0}={1}",
                CommonEnumerators.GetIndicatorRequestTypeCmd(this._requestDataType),
                "RPT_SHIBOR_CLOSERATE");

            postString.Append("&sty=ALL&filter=");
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
                LogUtility.LogTableMessage("期权计算器：期权利率数据返回，无数据 msgId=" + this.MsgId.ToString());
                return true;
            }

            foreach (DataTable dt in ds.Tables)
            {
                // Tables with any other name are logged and skipped.
                if (!dt.TableName.StartsWith("RPT_SHIBOR_CLOSERATE"))
                {
                    LogUtility.LogTableMessage("期权计算器：期权利率指标数据返回，RPT_SHIBOR_CLOSERATE  msgId=" + this.MsgId.ToString() + " dt.TableName=" + dt.TableName);
                }
                else
                {
                    if (dt.Rows.Count == 0)
                    {
                        LogUtility.LogTableMessage("期权计算器：期权利率数据返回，无数据 msgId=" + this.MsgId.ToString());
                    }
                    else
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            try
                            {
                                OptionRate rate = new OptionRate();
                                rate.Code = dr["SECUCODE"].ToString();
                                rate.Name = dr["SECURITY_NAME_ABBR"].ToString();

                                int a;
                                if (int.TryParse(dr["SECURITY_INNER_CODE"].ToString(), out a))
                                {
                                    rate.InnerCode = a;
                                }
                                DateTime b;
                                // The full parsed value is kept, including any time part, and it
                                // becomes the cache key; an unparsable TRADE_DATE leaves TradeDate
                                // unset.
                                if (DateTime.TryParse(dr["TRADE_DATE"].ToString(), out b))
                                {
                                    rate.TradeDate = b;
                                }
                                double d;
                                if (double.TryParse(dr["CLOSE_RATE"].ToString(), out d))
                                {
                                    rate.Rate = d;
                                }

                                // The row is filed under its own trade date, not under the date
                                // that was requested.
                                SetOptionRate(rate.TradeDate, rate);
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
        /// Appends the rate to the cached list for that date. For a new date it creates a one-item
        /// list and registers it, so later rows for the same date join that list.
        /// </summary>
        void SetOptionRate(DateTime dt, OptionRate rate)
        {
            List<OptionRate> rates = IndicatorDataCore.GetOptionRate(dt);

            if (rates == null)
            {
                rates = new List<OptionRate>() { rate };

                IndicatorDataCore.SetOptionRate(dt, rates);
            }
            else
            {
                rates.Add(rate);
            }
        }
    }
}
