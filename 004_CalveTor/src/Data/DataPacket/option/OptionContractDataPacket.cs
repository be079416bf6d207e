/*
 * Requests the option contracts on an underlying that are listed on or before a given date and
 * expire on or after it, and files each returned contract into IndicatorDataCore. Coding builds a
 * query string for the RPT_OPTIONINFO report. Decoding turns each row of a matching table into an
 * OptionInfo and stores it in a per-underlying map keyed first by expiry date and then by contract
 * code. New OptionInfo objects start with their computed pricing fields at double.MinValue.
 * OptionIndicatorDataPacket's Coding reads that value in Price_Single as "no market price" and
 * sends 0.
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
    public  class OptionContractDataPacket:DataPacketBase
    {
        public bool IsDateTimeModifyTrigger { get; set; }
        string code;
        string dateTime;
        CommonEnumerators.IndicatorRequestType _requestDataType;
        //设置请求数据类型枚举(CmdType)
        public CommonEnumerators.IndicatorRequestType RequestDataType { get { return _requestDataType; } }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="code">品种代码</param>
        /// <param name="time">s时间</param>
        public OptionContractDataPacket(string code, string time)
        {
            this.code = code;
            this.dateTime = time;
            // This request type supplies the command text that forms the key of the query's first
            // parameter.
            this._requestDataType = CommonEnumerators.IndicatorRequestType.Type;
            this.RequestId = RequestType.OptionContract;
        }
        /// <summary>
        /// 编码
        /// </summary>
        /// <returns></returns>
        public override string Coding()
        {
            StringBuilder postString = new StringBuilder();
            // With code X and date D, the output is
            // <cmd>=RPT_OPTIONINFO&sty=ALL&filter=(TARGET_SECURITY_CODE="X")(EXPIRE_DATE>='D')(LISTING_DATE<='D').
            // dateTime is inserted exactly as given, so it must already be in the format the
            // server compares.
            postString.AppendFormat("{0}={1}",
                CommonEnumerators.GetIndicatorRequestTypeCmd(this._requestDataType),
                "RPT_OPTIONINFO");

            postString.Append("&sty=ALL&filter=(TARGET_SECURITY_CODE=");
            postString.Append("\"" + this.code + "\")");
            postString.Append("(EXPIRE_DATE>='" + this.dateTime + "')(LISTING_DATE<='" + this.dateTime + "')");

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
                LogUtility.LogTableMessage("期权计算器：期权合约数据返回，无数据  msgId=" + this.MsgId.ToString());
                return true;
            }

            foreach (DataTable dt in ds.Tables)
            {
                // Only tables whose names start with RPT_OPTIONINFO are read; all others are
                // logged.
                if (!dt.TableName.StartsWith("RPT_OPTIONINFO"))
                {
                    LogUtility.LogTableMessage("期权计算器：期权合约数据返回，RPT_OPTIONINFO  msgId=" + this.MsgId.ToString() + " dt.TableName=" + dt.TableName);
                }
                else
                {
                    if (dt.Rows.Count == 0)
                    {
                        LogUtility.LogTableMessage("期权计算器：期权合约数据返回，无数据  msgId=" + this.MsgId.ToString());
                    }
                    else
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Each row has its own try block, so a bad row (for example a missing
                            // column) is logged and the remaining rows still load.
                            try
                            {
                                OptionInfo info = this.CreateOptionInfo();
                                info.Secucode = dr["SECUCODE"].ToString();
                                info.Code = dr["TARGET_SECURITY_CODE"].ToString();
                                info.Contract_Name = dr["SECURITY_NAME_ABBR"].ToString();
                                info.Name = dr["TARGET_SECURITY_NAME"].ToString();

                                DateTime tempDt;
                                if (DateTime.TryParse(dr["LISTING_DATE"].ToString(), out tempDt))
                                {
                                    // Only the date part of the listing date is kept.
                                    info.Listing_Date = new DateTime(tempDt.Year, tempDt.Month, tempDt.Day);
                                }
                                DateTime tempDt2;
                                if (DateTime.TryParse(dr["EXPIRE_DATE"].ToString(), out tempDt2))
                                {
                                    // Only the date part is kept, so contracts expiring on the
                                    // same day share one key in the expiry map below. An
                                    // unparsable EXPIRE_DATE leaves info.Date unset.
                                    info.Date = new DateTime(tempDt2.Year, tempDt2.Month, tempDt2.Day);
                                }
                                // Any OPTION_TYPE other than 认购 becomes 1, and any EXERCISE_WAY
                                // other than 欧式 becomes 1, so unexpected text falls into the
                                // second enum value.
                                info.GouGuType = (GouGu)(dr["OPTION_TYPE"].ToString() == "认购" ? 0 : 1);
                                info.ExerType = (Exer)(dr["EXERCISE_WAY"].ToString() == "欧式" ? 0 : 1);

                                double d;
                                // OPTION_PRICE becomes Price, and OptionIndicatorDataPacket sends
                                // that value as the strike price.
                                if (double.TryParse(dr["OPTION_PRICE"].ToString(), out d))
                                {
                                    info.Price = d;
                                }
                                int a;
                                if (int.TryParse(dr["CONTRACT_UNIT"].ToString(), out a))
                                {
                                    info.Unit = a;
                                }
                                int x;
                                if (int.TryParse(dr["SECURITY_INNER_CODE"].ToString(), out x))
                                {
                                    info.InnerCode = x;
                                }

                                #region 设置值 Dictionary<DateTime, Dictionary<string, OptionInfo>> optionContractDict

                                // The store has the shape underlying code → expiry date → contract
                                // code → OptionInfo. A missing or empty date map is replaced by a
                                // new one that is registered before use.
                                Dictionary<DateTime, Dictionary<string, OptionInfo>> dateInfoDict =
                                    IndicatorDataCore.GetOptionContract(info.Code);

                                if (dateInfoDict == null || dateInfoDict.Count == 0)
                                {
                                    dateInfoDict = new Dictionary<DateTime, Dictionary<string, OptionInfo>>();
                                    IndicatorDataCore.SetOptionContract(info.Code, dateInfoDict);
                                }

                                if (dateInfoDict.ContainsKey(info.Date))
                                {
                                    // A contract with the same code under the same expiry is
                                    // overwritten, so a repeated request refreshes entries instead
                                    // of duplicating them.
                                    dateInfoDict[info.Date][info.Secucode] = info;
                                }
                                else
                                {
                                    Dictionary<string, OptionInfo> dic = new Dictionary<string, OptionInfo>();
                                    dic[info.Secucode] = info;

                                    dateInfoDict[info.Date] = dic;
                                }

                                #endregion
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
        /// double.MinValue marks fields that have not been computed yet.
        /// OptionIndicatorDataPacket.Decoding overwrites them with values it parses from the
        /// server.
        /// </summary>
        private OptionInfo CreateOptionInfo()
        {
            return new OptionInfo
            {
                Price_Single = double.MinValue,
                Price_Theory = double.MinValue,
                Price_Theory_Single = double.MinValue,
                Price_Theory_Sum = double.MinValue,
                Vega = double.MinValue,
                Gamma = double.MinValue,
                Theta = double.MinValue,
                Rho = double.MinValue,
                Delta = double.MinValue
            };
        }
    }
}
