/*
 * Builds a close-price request for an option underlying and stores the returned closes in the
 * shared IndicatorDataCore caches. Each packet works in one of three modes held in type: 1 asks
 * for one code on one date, 2 asks for a list of security codes, and 3 asks for underlying
 * history. The constructor that is used sets the mode and the RequestId. Coding writes a "$-"
 * command header, the "$name=OptionClosePrice" line and the parameter lines for the mode. Decoding
 * reads tables whose names start with "OptionClosePrice" and stores each parsed close under a code
 * plus yyyy-MM-dd key.
 */
using CalveTor.Global;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore.Analysis;
using System.Text;
using System.Data;
using System;
using System.Collections.Generic;

namespace CalveTor.Data.DataPacket.option
{
    public class OptionClosePriceDataPacket : DataPacketBase
    {
        //设置请求数据类型枚举(CmdType)
        CommonEnumerators.IndicatorRequestType _requestDataType;
        /// <summary>
        /// Both constructors set this to Rpt, and Coding passes it to GetIndicatorRequestTypeCmd to
        /// produce the command text in the header line.
        /// </summary>
        public CommonEnumerators.IndicatorRequestType RequestDataType { get { return _requestDataType; } }

        string code;
        string dateTime;
        /// <summary>
        /// Both constructors overwrite this default. The first constructor accepts any int, and for
        /// a value other than 1, 2 or 3, Coding emits only the header and name lines and Decoding
        /// stores nothing.
        /// </summary>
        private int type = 1;
        public int Type { get { return this.type; } }
        /// <summary>
        /// Only the list constructor (mode 2) fills this; in modes 1 and 3 it stays null, which
        /// Dispose allows for.
        /// </summary>
        List<string> secuCodeList;

        /// <summary>
        /// 请求单只合约
        /// </summary>
        /// <param name="code">对应标的品种代码</param>
        /// <param name="dateTime"></param>
        /// <param name="type">1当前一只合约；3标的历史收盘价</param>
        public OptionClosePriceDataPacket(string code, string dateTime, int type)
        {
            this.type = type;
            this.code = code;
            this.dateTime = dateTime;
            this._requestDataType = CommonEnumerators.IndicatorRequestType.Rpt;
            // Only type 1 maps to OptionClosePrice; 3, and any other value, map to
            // TargetHistoryClosePrice.
            this.RequestId = type == 1 ? RequestType.OptionClosePrice : RequestType.TargetHistoryClosePrice;
        }

        /// <summary>
        /// 构造函数（期权收盘价）
        /// </summary>
        /// <param name="code"></param>
        /// <param name="secuCodeList"></param>
        /// <param name="dateTime"></param>
        public OptionClosePriceDataPacket(string code, string dateTime,List<string> secuCodeList)
        {
            this.type = 2;
            this.code = code;
            this.dateTime = dateTime;
            // The packet copies the caller's items into a list it owns, so later edits to the
            // caller's list do not change the request.
            this.IniCodeList(secuCodeList);
            this._requestDataType = CommonEnumerators.IndicatorRequestType.Rpt;
            this.RequestId = RequestType.OptionClosePrice;
        }

        /// <summary>
        /// Creates the list on the first call, or empties and shrinks an existing one, then
        /// appends. A null or empty argument leaves an empty list rather than null, so string.Join
        /// in Coding's mode 2 always has a list to read.
        /// </summary>
        void IniCodeList(List<string> codeList)
        {
            if (this.secuCodeList == null)
                this.secuCodeList = new List<string>();
            else
            {
                this.secuCodeList.Clear();
                this.secuCodeList.TrimExcess();
            }

            if (codeList == null || codeList.Count == 0) return;
            this.secuCodeList.AddRange(codeList);
        }
        /// <summary>
        /// 编码数据请求指令
        /// </summary>
        /// <returns></returns>
        public override string Coding()
        {
            StringBuilder postString = new StringBuilder();
            // The header is "$-" plus the command text for Rpt and a newline, and the request name
            // follows on its own line.
            postString.AppendFormat("$-{0}{1}", CommonEnumerators.GetIndicatorRequestTypeCmd(this._requestDataType), Environment.NewLine);
            postString.AppendLine("$name=OptionClosePrice");

            switch (this.type)
            {
                case 1:
                    // Modes 1 and 3 put code, date and type on one line with no trailing newline,
                    // e.g. code X and date 2020-01-02 give "$Secucode=X,date=2020-01-02,type=1".
                    postString.AppendFormat("$Secucode={0},date={1},type=1", this.code, this.dateTime);
                    break;
                case 2:
                    // Mode 2 uses two lines. Codes A and B with date D give "$Secucode=A,B" and
                    // then "$date=D,type=2".
                    postString.AppendLine("$Secucode=" + string.Join(",", this.secuCodeList.ToArray()));
                    postString.AppendFormat("$date={0},type=2", this.dateTime);
                    // The list is emptied after encoding, so a second Coding call on the same
                    // packet sends an empty Secucode line.
                    this.secuCodeList.Clear();
                    this.secuCodeList.TrimExcess();
                    break;
                case 3:
                    postString.AppendFormat("$Secucode={0},date={1},type=3", this.code, this.dateTime);
                    break;
            }

            return postString.ToString();
        }
        /// <summary>
        /// 解码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool Decoding(object data)
        {
            // A missing DataSet, or one with no tables, is logged and still reported as handled.
            DataSet ds = data as DataSet;
            if (ds == null || ds.Tables.Count == 0)
            {
                LogUtility.LogTableMessage("期权计算器：收盘价数据返回，无数据 " + this.RequestId.ToString() + " MsgId=" + this.MsgId.ToString() + " type=" + this.type);
                return true;
            }

            switch (this.type)
            {
                case 1:
                    // Mode 1 accumulates closes in a list cached under code plus request date,
                    // e.g. "X" and "2020-01-02" give "X2020-01-02". The list is created and
                    // registered on first use, so later decodes append to the same list.
                    string securitycode = this.code + this.dateTime;
                    //加入数据
                    List<double> dataList = IndicatorDataCore.GetOptionClosePriceData(securitycode);
                    if (dataList == null)
                    {
                        dataList = new List<double>();
                        IndicatorDataCore.SetOptionClosePriceData(securitycode, dataList);
                    }

                    foreach (DataTable dt in ds.Tables)
                    {
                        // Tables with any other name are logged and skipped.
                        if (!dt.TableName.StartsWith("OptionClosePrice"))
                        {
                            LogUtility.LogTableMessage("期权计算器：收盘价数据返回，OptionClosePrice  msgId=" + this.MsgId.ToString() + " dt.TableName=" + dt.TableName);
                        }
                        else
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                DateTime date;
                                // The parse result is ignored, so an unparsable Date leaves
                                // DateTime.MinValue and that close is filed under "0001-01-01".
                                DateTime.TryParse(dr["Date"].ToString(), out date);
                                double d;
                                // A row whose Close does not parse is skipped entirely. A parsed
                                // close goes into the mode-1 list and also into the per-day
                                // history cache keyed by this.code plus the row date.
                                if (double.TryParse(dr["Close"].ToString(), out d))
                                {
                                    dataList.Add(d);
                                    IndicatorDataCore.SetOptionHistoryClosePrice(this.code + date.ToString("yyyy-MM-dd"), d);
                                }
                            }
                        }
                    }

                    break;
                // Modes 2 and 3 take the code from each row's Secucode column rather than
                // this.code, and they fill only the per-day history cache.
                case 2:
                case 3:
                    //加入数据
                    #region set data
                    foreach (DataTable dt in ds.Tables)
                    {
                        if (!dt.TableName.StartsWith("OptionClosePrice"))
                        {
                            LogUtility.LogTableMessage("期权计算器：收盘价数据返回，OptionClosePrice  msgId=" + this.MsgId.ToString() + " dt.TableName=" + dt.TableName);
                        }
                        else
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                string scode = dr["Secucode"].ToString();
                                DateTime date;
                                DateTime.TryParse(dr["date"].ToString(), out date);
                                double d;
                                if (double.TryParse(dr["Close"].ToString(), out d))
                                {
                                    // Secucode S with date 2020-01-02 gives key "S2020-01-02".
                                    IndicatorDataCore.SetOptionHistoryClosePrice(scode + date.ToString("yyyy-MM-dd"), d);
                                }
                            }
                        }
                    }
                    #endregion
                    break;
            }

            // Every path returns true, so the result does not show whether anything was stored.
            return true;
        }

        /// <summary>
        /// Releases the code list, both strings and TableDict; any exception is logged instead of
        /// thrown.
        /// </summary>
        void Dispose()
        {
            try
            {
                if (this.secuCodeList != null)
                {
                    this.secuCodeList.Clear();
                    this.secuCodeList.TrimExcess();
                    this.secuCodeList = null;
                }
                this.dateTime = null;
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
