/*
 * Sends a batch of options to the server-side OptionSingleInfo calculation and writes the returned
 * theoretical prices and Greeks back into the same OptionInfo objects. The constructor indexes the
 * given options by Id and skips summary entries. Coding serialises each option as fifteen
 * underscore-separated fields, ending with the Id, and joins the options with "|". Decoding finds
 * each result row's OptionSign in that index and overwrites only fields that parse. Because the
 * caller's objects are changed directly, the results appear wherever those objects are already
 * held.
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
    public class OptionIndicatorDataPacket : DataPacketBase
    {
        CommonEnumerators.IndicatorRequestType _requestDataType;
        //设置请求数据类型枚举(CmdType)
        public CommonEnumerators.IndicatorRequestType RequestDataType { get { return _requestDataType; } }

        /// <summary>
        /// Keyed by OptionInfo.Id; if two options share an Id, the last one wins and only that one
        /// is sent.
        /// </summary>
        Dictionary<string, OptionInfo> optionInfoDict;
        /// <summary>
        /// The one underlying price sent with every option in the batch.
        /// </summary>
        double price;//隐含波动率反推标的价格
        string startTime;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="infoList">期权列表</param>
        /// <param name="price">标的资产价格</param>
        /// <param name="startTime">计算时间</param>
        public OptionIndicatorDataPacket(List<OptionInfo> infoList, double price,string startTime)
        {
            this._requestDataType = CommonEnumerators.IndicatorRequestType.Rpt;
            this.RequestId = RequestType.OptionIndicator;
            //期权列表
            this.optionInfoDict = new Dictionary<string, OptionInfo>();
            if (infoList != null)
            {
                foreach (OptionInfo info in infoList)
                {
                    // Summary entries are neither sent nor updated.
                    if (info.IsSum) continue;//统计数据跳过
                    this.optionInfoDict[info.Id] = info;
                }
            }
            this.price = price;
            this.startTime = startTime;
        }
        /// <summary>
        /// 编码
        /// </summary>
        /// <returns></returns>
        public override string Coding()
        {
            StringBuilder postString = new StringBuilder();
            postString.AppendFormat("$-{0}{1}", CommonEnumerators.GetIndicatorRequestTypeCmd(this._requestDataType), Environment.NewLine);
            postString.AppendLine("$name=OptionSingleInfo");
            postString.Append("$Parameters=");

            List<string> paraList = new List<string>();
            string p = "_";
            // Options are serialised in the dictionary's enumeration order; each result row
            // carries its Id, so Decoding does not depend on that order.
            foreach (string key in this.optionInfoDict.Keys)
            {
                OptionInfo info = this.optionInfoDict[key];
                // American exercise selects calculation type 2 and sends Step; European sends type
                // 1 and a step count of 0.
                bool isAmerica = info.ExerType == Exer.American;
                // Percent inputs are divided by 100 (a rate of 2.5 is sent as 0.025), using the
                // customer value when that type is Customer. Call/put enum 0 becomes 1 and
                // anything else becomes -1, and buy/sell is mapped the same way. A Price_Single
                // still at double.MinValue is sent as 0, otherwise as its absolute value.
                string strInfo = (isAmerica ? 2 : 1) + p +//计算类型欧式1,美式2
                         this.price + p +//标的资产价格
                         info.Price + p +//行权价格
                         this.startTime + p +//计算时间
                         info.Date.ToString("yyyy-MM-dd") + p +//到期日
                         (info.InterestRateType == InterestRate.Customer ? (info.InterestRateValue_Customer / 100) : (info.InterestRateValue / 100)) + p +//无风险利率
                         info.StockRateLv / 100 + p +//分红除息
                         (info.WaveRateType == WaveRate.Customer ? (info.WaveRateValue_Customer / 100) : (info.WaveRateValue / 100)) + p +//波动率
                         ((int)info.GouGuType == 0 ? 1 : -1) + p +//认购认沽
                        ((int)info.BuySellType == 0 ? 1 : -1) + p +//买卖方向
                        ((info.Price_Single == double.MinValue) ? 0 : Math.Abs(info.Price_Single)) + p +//市场价格，对应收盘价
                         info.Unit + p +//合约乘数（放大倍数）
                         info.ShouCount + p +//剩余数量
                         (isAmerica ? info.Step : 0) + p +//分步计算步数
                        info.Id;//记录ID

                paraList.Add(strInfo);
            }
            // Options are separated by "|"; an empty dictionary leaves "$Parameters=" with nothing
            // after it.
            postString.Append(string.Join("|", paraList.ToArray()));
            return postString.ToString();
        }
        /// <summary>
        /// 解码结果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool Decoding(object data)
        {
            DataSet ds = data as DataSet;
            if (ds == null || ds.Tables.Count == 0)
            {
                LogUtility.LogTableMessage("期权计算器：期权基本信息数据返回，无数据  msgId=" + this.MsgId.ToString());
                return true;
            }
            foreach (DataTable dt in ds.Tables)
            {
                // Empty tables are logged. The name check sits inside the row loop, so a wrongly
                // named table logs one message per row.
                if (dt.Rows.Count == 0)
                {
                    LogUtility.LogTableMessage("期权计算器：期权基本信息数据返回，无数据  msgId=" + this.MsgId.ToString());
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        try
                        {
                            if (!dt.TableName.StartsWith("OptionSingleInfo"))
                            {
                                LogUtility.LogTableMessage("期权计算器：期权基本信息数据返回，OptionSingleInfo  msgId=" + this.MsgId.ToString() + " dt.TableName=" + dt.TableName);
                            }
                            else
                            {
                                string key = dr["OptionSign"].ToString();

                                // An OptionSign that is not in the dictionary makes the indexer
                                // throw KeyNotFoundException; the row's catch logs it and moves on
                                // to the next row.
                                OptionInfo optionInfo = this.optionInfoDict[key];

                                double d;
                                // Each field changes only when its text parses; otherwise it keeps
                                // its previous value, which is double.MinValue if it has never
                                // been computed.
                                if (double.TryParse(dr["TheoryPrice"].ToString(), out d))
                                    optionInfo.Price_Theory_Single = d;

                                double a;
                                if (double.TryParse(dr["TheoryPriceTotal"].ToString(), out a))
                                    optionInfo.Price_Theory_Sum = a;

                                double x;
                                if (double.TryParse(dr["TheoryPriceExt"].ToString(), out x))
                                    optionInfo.Price_Theory = x;

                                double xx;
                                if (double.TryParse(dr["Delta"].ToString(), out xx))
                                    optionInfo.Delta = xx;
                                double xy;
                                if (double.TryParse(dr["Gamma"].ToString(), out xy))
                                    optionInfo.Gamma = xy;
                                double xz;
                                if (double.TryParse(dr["Vega"].ToString(), out xz))
                                    optionInfo.Vega = xz;
                                double xv;
                                if (double.TryParse(dr["Theta"].ToString(), out xv))
                                    optionInfo.Theta = xv;
                                double xt;
                                if (double.TryParse(dr["Rho"].ToString(), out xt))
                                    optionInfo.Rho = xt;
                            }
                        }
                        catch (Exception exp)
                        {
                            LogUtility.LogTableMessage("期权计算器：" + exp.Message + exp.StackTrace);
                        }
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// Drops the dictionary, the start time and TableDict and logs any exception; the
        /// OptionInfo objects are still held by the caller.
        /// </summary>
        void Dispose()
        {
            try
            {
                this.optionInfoDict = null;
                this.startTime = null;
                this.TableDict = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
