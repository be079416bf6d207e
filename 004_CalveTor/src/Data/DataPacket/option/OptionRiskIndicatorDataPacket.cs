/*
 * Sends a set of option positions to a remote risk calculation and passes the per-option results
 * to IndicatorDataCore. The constructor copies the caller's options into a private list. Coding
 * turns each non-summary option into one underscore-separated parameter group, joins the groups
 * with '|' and then empties the list, so a second Coding call sends no groups. Decoding reads
 * every result table whose name starts with OptionRiskAnalysis, groups its rows by OptionSign and
 * hands each group to IndicatorDataCore.SetOptionRiskIndicator.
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
    /// <summary>
    /// 【期权计算器】风险指标
    /// </summary>
    public class OptionRiskIndicatorDataPacket : DataPacketBase
    {
        /// <summary>
        /// This is always Rpt, set in the constructor, and it selects the command prefix that
        /// Coding writes first.
        /// </summary>
        CommonEnumerators.IndicatorRequestType _requestDataType;

        /// <summary>
        /// 数据类型
        /// </summary>
        public CommonEnumerators.IndicatorRequestType RequestDataType
        {
            get { return _requestDataType; }
        }

        /// <summary>
        /// Private copy of the options to send, filled by IniOptionInfoList and cleared at the end
        /// of Coding.
        /// </summary>
        List<OptionInfo> optionInfoList;

        /// <summary>
        /// 标的证券报价
        /// </summary>
        double price;

        /// <summary>
        /// Written unchanged into every parameter group as the start date, so it must already be in
        /// the form the service expects.
        /// </summary>
        string startTime;
        /// <summary>
        /// Appended as the Secucode value at the very end of the request.
        /// </summary>
        string targetCode;

        /// <summary>
        /// 【期权计算器】风险指标
        /// </summary>
        public OptionRiskIndicatorDataPacket(List<OptionInfo> infoList,
            double price, string startTime, string targetCode)
        {
            _requestDataType = CommonEnumerators.IndicatorRequestType.Rpt;
            RequestId = RequestType.OptionRiskIndicator;

            // The elements are copied into the packet's own list, so later changes to the caller's
            // list do not affect it, although the OptionInfo objects themselves are shared.
            IniOptionInfoList(infoList);

            this.price = price;
            this.startTime = startTime;
            this.targetCode = targetCode;
        }

        void IniOptionInfoList(List<OptionInfo> infoList)
        {
            // Creates the list on first use and otherwise empties it; a null or empty input leaves
            // an empty list, and Coding then sends no parameter groups.
            if (this.optionInfoList == null)
                this.optionInfoList = new List<OptionInfo>();
            else
            {
                this.optionInfoList.Clear();
                this.optionInfoList.TrimExcess();
            }

            if (infoList == null || infoList.Count == 0)
                return;

            this.optionInfoList.AddRange(infoList);
        }

        /// <summary>
        /// 编码
        /// </summary>
        /// <returns></returns>
        public override string Coding()
        {
            // Request layout: a command line, a name line, then one $Parameters line holding all
            // option groups, followed by ,Step=0.01,StepFirst=0.7,Secucode=<targetCode>.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("$-{0}{1}", CommonEnumerators.GetIndicatorRequestTypeCmd(_requestDataType),
                 Environment.NewLine);
            sb.AppendLine("$name=OptionRiskAnalysis");
            sb.Append("$Parameters=");

            List<string> Parameters = new List<string>();
            //参数使用带下划线的字符串，用|连接在一起
            string m_R = "_";
            foreach (OptionInfo item in this.optionInfoList)
            {
                // Summary rows are skipped, so only individual positions are sent.
                if (item.IsSum)
                    continue;

                // American options send type 2 together with their discretisation step; every
                // other exercise type is sent as type 1 with step 0.
                bool isAmerican = (item.ExerType == Exer.American);
                //期权类型
                Int32 putcallflag = 0;
                if (isAmerican)
                    putcallflag = 2;
                else
                    putcallflag = 1;

                // Fields are joined with '_' in a fixed order that the service reads by position,
                // so adding or reordering a field shifts the meaning of every later one. Numbers
                // use their default current-culture string form: an interest rate of 5 becomes
                // 0.05 and a volatility of 30 becomes 0.3. For GouGuType and BuySellType, enum
                // value 0 maps to 1 and any other value to -1. An unset Price_Single
                // (Double.MinValue) is sent as 0, otherwise as its absolute value. A European
                // option with price 3.5 and quote 0.12 begins 1_3.5_0.12_.
                string R_param = putcallflag + m_R +//欧式期权1，美式期权2
                    //标的证券报价
                    price + m_R +
                    //期权报价
                    item.Price + m_R +
                    //开始时间yyyy-MM-dd
                    this.startTime + m_R +
                    //到期时间yyyy-MM-dd
                    item.Date.ToString("yyyy-MM-dd") + m_R +
                    //参数5无风险利率（以年为单位，例如选择5%，则为0.05）
                    ((item.InterestRateType == InterestRate.Customer) ? (item.InterestRateValue_Customer / 100.0) : (item.InterestRateValue / 100.0)) + m_R +
                    //参数6标的证券波动率（以年为单位，例如选择30%，则为0.3）
                    ((item.StockRateLv / 100.0)) + m_R +
                    //参数7波动率（以年为单位，例如选择35%，则为0.35）
                    ((item.WaveRateType == WaveRate.Customer) ? (item.WaveRateValue_Customer / 100.0) : (item.WaveRateValue / 100.0)) + m_R +
                    //持有方向 1多-1空
                    ((int)item.GouGuType == 0 ? 1 : -1) + m_R +
                    //买卖方向 1买-1卖
                    ((int)item.BuySellType == 0 ? 1 : -1) + m_R +
                    //价格单位
                    (item.Price_Single == Double.MinValue ? 0.00 : Math.Abs(item.Price_Single)) + m_R +
                    //数量单位
                    item.Unit + m_R +
                    //数量
                    item.ShouCount + m_R +
                    //参数14离散化间隔，只有美式才传值，欧式传0
                    (isAmerican ? item.Step : 0) + m_R +
                    //期权编码
                    item.Id.ToString();

                Parameters.Add(R_param);

            }

            // The list is emptied after use, so calling Coding again produces a $Parameters line
            // with no groups.
            this.optionInfoList.Clear();
            this.optionInfoList.TrimExcess();

            sb.Append(string.Join("|", Parameters.ToArray()));

            // Step and StepFirst are fixed values sent with every request.
            sb.Append(",Step=0.01" + ",StepFirst=0.7" + ",Secucode=" + targetCode);
            return sb.ToString();
        }

        /// <summary>
        /// 解码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool Decoding(object data)
        {
            DataSet ds = data as DataSet;
            // An empty reply is logged and still reported as success.
            if (ds == null || ds.Tables.Count == 0)
            {
                LogUtility.LogTableMessage("期权计算器：期权风险指标数据返回，无数据  msgId=" + this.MsgId);
                return true;
            }

            foreach (DataTable dt in ds.Tables)
            {
                try
                {
                    // Only tables whose names start with OptionRiskAnalysis hold results; any
                    // other table is logged with its row count and skipped.
                    if (!dt.TableName.StartsWith("OptionRiskAnalysis"))
                    {
                        LogUtility.LogTableMessage("期权计算器：期权风险指标数据返回，OptionRiskAnalysis  msgId=" + this.MsgId + " dt.TableName=" + dt.TableName + " 个数=" + dt.Rows.Count);
                        continue;
                    }

                    if (dt.Rows.Count == 0)
                    {
                        LogUtility.LogTableMessage("期权计算器：期权风险指标数据返回，无数据  msgId=" + this.MsgId);
                        continue;
                    }
                    LogUtility.LogTableMessage("期权计算器：期权风险指标数据返回， msgId=" + this.MsgId + " 个数=" + dt.Rows.Count);

                    // Grouping happens per table: rows with the same OptionSign are collected
                    // under one OptionRiskIndicatorInfo, and each table's groups are pushed
                    // separately.
                    Dictionary<string, OptionRiskIndicatorInfo> dict = new Dictionary<string, OptionRiskIndicatorInfo>();

                    foreach (DataRow dr in dt.Rows)
                    {
                        // Several rows may share one OptionSign, and each becomes one
                        // OptionRiskIndicatorData in that option's list, in row order.
                        string optionId = dr["OptionSign"].ToString();//期权唯一标识，防止返回出现复数

                        OptionRiskIndicatorInfo riskInfo;
                        if (dict.ContainsKey(optionId))
                        {
                            riskInfo = dict[optionId];
                        }
                        else
                        {
                            riskInfo = new OptionRiskIndicatorInfo();
                            riskInfo.Id = dr["OptionSign"].ToString();
                            dict[optionId] = riskInfo;
                        }

                        if (riskInfo.RiskIndicatorDataList == null)
                        {
                            riskInfo.RiskIndicatorDataList = new List<OptionRiskIndicatorData>();
                        }

                        OptionRiskIndicatorData riskData = new OptionRiskIndicatorData();

                        // A column that does not parse leaves the matching field of riskData
                        // unassigned.
                        double tmpV;
                        if (Double.TryParse(dr["Price"].ToString(), out tmpV))
                            riskData.Price = tmpV;

                        if (Double.TryParse(dr["Delta"].ToString(), out tmpV))
                            riskData.Delta = tmpV;

                        if (Double.TryParse(dr["Gamma"].ToString(), out tmpV))
                            riskData.Gamma = tmpV;

                        if (Double.TryParse(dr["Vega"].ToString(), out tmpV))
                            riskData.Vega = tmpV;

                        if (Double.TryParse(dr["Theta"].ToString(), out tmpV))
                            riskData.Theta = tmpV;

                        if (Double.TryParse(dr["Rho"].ToString(), out tmpV))
                            riskData.Rho = tmpV;

                        if (Double.TryParse(dr["TheoryPrice"].ToString(), out tmpV))
                            riskData.Theory_Price = tmpV;

                        if (Double.TryParse(dr["MaturityProfitLoss"].ToString(), out tmpV))
                            riskData.EndProfit = tmpV;

                        if (Double.TryParse(dr["CurrentProfitLoss"].ToString(), out tmpV))
                            riskData.CurrentProfit = tmpV;

                        riskInfo.RiskIndicatorDataList.Add(riskData);

                    }

                    // Results are published only after every row of the table has been read, so an
                    // exception partway through a table publishes nothing for that table.
                    foreach (string key in dict.Keys)
                    {
                        IndicatorDataCore.SetOptionRiskIndicator(key, dict[key]);
                    }

                }
                catch (Exception ex)
                {
                    // The error is logged and decoding moves on to the next table.
                    LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
                }
            }

            return true;
        }

        /// <summary>
        /// Empties and releases the option list and clears the string fields and TableDict; any
        /// exception is logged rather than thrown.
        /// </summary>
        private void Dispose()
        {
            try
            {
                if (this.optionInfoList != null)
                {
                    this.optionInfoList.Clear();
                    this.optionInfoList.TrimExcess();
                    this.optionInfoList = null;
                }

                this.startTime = null;
                this.targetCode = null;
                this.TableDict = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
