/*
 * Builds and decodes a request that evaluates one user-defined formula indicator for a list of
 * stocks over several report dates. The constructor copies the stocks and dates into private
 * lists. Coding writes a "$-CFun" request: for each date, Common emits one "$#name=ind(...)" line
 * per input indicator, built by IndicatorParam from GetIndicatorParamsKVReportDate, and then the
 * date-specific formula. If BaseBlockName is set, it also emits share and RD formulas grouped by
 * that block. Decoding splits each result column caption back into date and indicator id. It
 * stores the values in the static IndicatorTableDataCore dictionaries, under keys built from the
 * same BaseBlockName.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EmAppBase;
using EmBlockMag;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Global;

#endregion

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    ///     简单自定义指标的数据包类
    /// </summary>
    public class FinanceCustomerIndicatorDataPactet : DataPacketBase
    {
        /// <summary>
        /// Private copy of the caller's stocks. Coding reads it once to build $secucode and then
        /// empties it.
        /// </summary>
        private List<StockEntity> stockList;
        private IndicatorEntity indicator;
        /// <summary>
        /// Report dates in caller order. Coding emits one set of formula definitions per date and
        /// then empties this list.
        /// </summary>
        private List<string> reportDateList;
        private int reportType;
        private string moneyType;
        private CommonEnumerators.IndicatorRequestType requestType;

        /// <summary>
        ///     板块对比指标基本板块代码
        /// </summary>
        public string BaseBlockCode { get; set; }

        /// <summary>
        /// 板块对比指标基本板块ind
        /// </summary>
        public string BaseBlockInd { get; set; }

        /// <summary>
        /// 板块对比指标基本板块名
        /// </summary>
        public string BaseBlockName { get; set; }

        /// <summary>
        ///     构造函数
        /// </summary>
        public FinanceCustomerIndicatorDataPactet(List<StockEntity> stockCodeList, IndicatorEntity indicator,
            List<string> reportDateList, int reportedType,string moneyType)
        {
            // BaseBlockCode, BaseBlockInd and BaseBlockName are not constructor arguments and must
            // be set through their properties before Coding. Decoding reads BaseBlockName again to
            // rebuild result keys, so it must hold the same value then.
            this.IniStockEntityList(stockCodeList);
            this.IniStringList(reportDateList);
            this.indicator = indicator;
            this.moneyType = moneyType;
            this.reportType = reportedType;
            this.RequestId = RequestType.FinancelCustomerIndicatorData;
            this.requestType = CommonEnumerators.IndicatorRequestType.Filter;
        }

        /// <summary>
        /// 缓存传进来的股票列表
        /// </summary>
        private void IniStockEntityList(List<StockEntity> stockEntityList)
        {
            // Refills the internal list from the argument rather than keeping the caller's list
            // object, so later edits to that list do not reach this packet. A null or empty
            // argument leaves the list empty, and Coding then sends an empty $secucode.
            if (this.stockList == null)
                this.stockList = new List<StockEntity>();
            else
            {
                this.stockList.Clear();
                this.stockList.TrimExcess();
            }
            if (stockEntityList == null || stockEntityList.Count == 0)
                return;
            this.stockList.AddRange(stockEntityList);
        }

        /// <summary>
        /// Same copy-in pattern for report dates. An empty list means Coding emits no formula lines
        /// and an empty $pickIndicate.
        /// </summary>
        private void IniStringList(List<string> strList)
        {
            if (this.reportDateList == null)
                this.reportDateList = new List<string>();
            else
            {
                this.reportDateList.Clear();
                this.reportDateList.TrimExcess();
            }
            if (strList == null || strList.Count == 0)
                return;
            this.reportDateList.AddRange(strList);
        }        

        /// <summary>
        /// 编码
        /// </summary>
        /// <returns></returns>
        public override string Coding()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("$-CFun");
            string stockCodes = "";

            // Joins stock codes with commas and no trailing separator; codes A and B give "A,B".
            foreach (StockEntity s in this.stockList)
            {
                if (!String.IsNullOrEmpty(stockCodes))
                    stockCodes += ",";
                stockCodes += s.StockCode;
            }
            // The stock list is consumed here, so a later Coding call on the same packet would
            // send no stock codes.
            this.stockList.Clear();
            this.stockList.TrimExcess();

            sb.AppendLine("$secucode=" + stockCodes);
            // The base security range line is written only when a base block code was assigned.
            if (!String.IsNullOrEmpty(this.BaseBlockCode))
                sb.AppendLine("$BaseSecuRange=" + this.BaseBlockCode);

           sb.AppendLine("$exceptCode=");

           sb.AppendLine("$filterExpression=");
            // Without an indicator, the request ends after the filter lines and carries no
            // $pickIndicate, $UniqueID or $UToken.
            if (indicator == null)
                return sb.ToString();

            // Collects every "$#..." id the server should return. Common reads it to skip dates
            // that produce an id already defined, and adds the block share and average ids to it.
            Dictionary<string, string> oldIdDict = new Dictionary<string, string>();
            string uniqueID = "";        
            foreach (string reportDate in this.reportDateList)
            {
                string uniqueId = Common(sb, reportDate,  oldIdDict);
                oldIdDict[uniqueId] = uniqueId;
            }
            this.reportDateList.Clear();
            this.reportDateList.TrimExcess();
           
            // Defines the grouping name that the Groupby([BaseBlockName]) terms written by Common
            // refer to.
            if (!String.IsNullOrEmpty(BaseBlockName))
                sb.AppendLine("$#" + this.BaseBlockName + "="+this.BaseBlockInd);
            // Joins the collected ids with commas into the pick list; each id keeps its "$#"
            // prefix.
            foreach (string key in oldIdDict.Keys)
            {
                if (!String.IsNullOrEmpty(uniqueID))
                    uniqueID += ",";
                uniqueID += key;
            }            
            sb.AppendLine("$pickIndicate=" + uniqueID);
            // The user id and token are taken from the Authentication state at encode time.
            sb.AppendLine("$UniqueID=" + Authentication.UserID);
            sb.AppendLine("$UToken=" + Authentication.UToken);
            return sb.ToString();
        }

        /// <summary>
        ///     解码包体
        /// </summary>
        /// <returns></returns>
        public override bool Decoding(object data)
        {
            // A null result or one with no tables counts as success, and nothing is stored.
            DataSet ds = data as DataSet;            
            if (ds == null || ds.Tables.Count==0)
            {
                LogUtility.LogTableMessage("数据中心关键点|板块对比数据返回，无数据");
                return true;
            }
            // Result captions are lower-cased, so the block name is lower-cased before it is used
            // to recognise the "r" (share) and "ra" (average) suffixes.
            string inddPrefix = String.IsNullOrEmpty(this.BaseBlockName) ? "" : this.BaseBlockName.ToLower();
            string intH = inddPrefix + "r";
            string intA = inddPrefix + "ra";
            foreach (DataTable dt in ds.Tables)
            {                
                // Column 0 holds each row's name, which becomes the key prefix, so value columns
                // start at index 1.
                for (int j = 1; j < dt.Columns.Count; j++)
                {
                    try
                    {
                        string colName = dt.Columns[j].Caption.ToLower();
                        // The first ten characters of a caption are taken as the report date.
                        // Shorter captions are skipped, and an exception skips only the rest of
                        // that column.
                        if (colName.Length < 10)
                            continue;
                        string date = colName.Substring(0, 10);
                        string indicatorId = colName.Replace(date, "");                        
                        bool huanBi = false;
                        bool average = false;
                        // A caption ending in name+"ra" does not end in name+"r", so only one
                        // suffix is stripped. For name "b", "xb" is marked share and left as "x",
                        // while "xbra" is marked average and left as "x".
                        if (!String.IsNullOrEmpty(inddPrefix) && indicatorId.EndsWith(intH))
                        {
                            huanBi = true;
                            indicatorId = indicatorId.Substring(0, indicatorId.Length - intH.Length);
                        }
                        if (!String.IsNullOrEmpty(inddPrefix) && indicatorId.EndsWith(intA))
                        {
                            average = true;
                            indicatorId = indicatorId.Substring(0, indicatorId.Length - intA.Length);
                        }
                        foreach (DataRow dr in dt.Rows)
                        {
                            string indName = dr[0].ToString();
                            if (dr[j] == DBNull.Value)
                                continue; //null直接跳过
                            double value;
                            // Key layout is rowName + date + "{" + id + "}". For row "S", date D
                            // and id "x", the key is "SD{x}", and a share column adds
                            // BaseBlockName+"r". The block name is appended in its original case,
                            // although the id is lower-case.
                            string uniqueId = indName + date + "{" + indicatorId + "}";
                            if(huanBi)
                                uniqueId = uniqueId+this.BaseBlockName + "r";
                            if (average)
                                uniqueId = uniqueId+this.BaseBlockName + "ra";
                            // Finite numbers overwrite the stored value. Infinity or NaN removes
                            // any earlier value for that key, so stale numbers are not kept.
                            if (Double.TryParse(dr[j].ToString(), out value))
                            {                                    
                                if (Double.IsInfinity(value) || Double.IsNaN(value))
                                {
                                    if (IndicatorTableDataCore.DoubleDataDict.ContainsKey(uniqueId))
                                        IndicatorTableDataCore.DoubleDataDict.Remove(uniqueId);
                                }
                                else
                                {
                                    IndicatorTableDataCore.DoubleDataDict[uniqueId] = value;
                                }                                                                    
                            }
                            else
                            {
                                bool boolValue;
                                // Non-numeric cells are kept only if they parse as booleans and
                                // are stored as 是 or 否. Any other text is dropped.
                                if (Boolean.TryParse(dr[j].ToString(), out boolValue))
                                {
                                    IndicatorTableDataCore.StrIndicatorDict[uniqueId] = boolValue ? "是" : "否";
                                }                                
                            }                            
                        }
                    }
                    catch
                    {
                    }
                }
            }            
            return true;
        }

        private string Common(StringBuilder sb,string reportDate, Dictionary<string, string> oldIdList)
        {
            // Rewrites the custom formula into server syntax: braces become brackets, AND and OR
            // are lower-cased, and log becomes LOG10. For example, "{A} AND log({B})" becomes "[A]
            // and LOG10([B])".
            string formula =
                this.indicator.CustomIndicator.DefaultValue.Replace("{", "[").Replace("}", "]")
                    .Replace("AND", "and")
                    .Replace("OR", "or").Replace("log", "LOG");
            if (formula.Contains("LOG"))
                formula = formula.Replace("LOG", "LOG10"); 

            // The output indicator's code without braces. Prefixed with "$#" and the date, it
            // names this date's formula result.
            string indCode = this.indicator.IndicatorCode.Replace("{", "").Replace("}", "");

            string uniqueId = "$#" + reportDate + indCode;
            // A date whose id was already emitted returns at once, so the same definitions are not
            // written twice.
            if (oldIdList.ContainsKey(uniqueId)) //直接从已经计算过的中取值，不重复构造公式
                return uniqueId;                        
            //构造指标参数字典
            Dictionary<string, IndicatorEntity> indIdDict = new Dictionary<string, IndicatorEntity>();
            // Maps each input indicator's NO, with braces removed, to its entity. A repeated NO
            // keeps the last entity.
            foreach (IndicatorEntity ie in this.indicator.CustomIndicator.IndicatorList)
            {                
                string ieCode = ie.NO.Replace("{", "").Replace("}", "");
                indIdDict[ieCode] = ie;
            }
            // Makes every bracketed input name date-specific. With date D and input "A", "[A]"
            // becomes "[DA]", and a line "$#DA=ind(...)" defines it for that date.
            foreach (string k in indIdDict.Keys)
            {
                string interKey = reportDate + k;
                formula = formula.Replace("[" + k + "]", "[" + interKey + "]");
                string interUniqueId = "$#" + interKey + "=" + this.IndicatorParam(indIdDict[k],reportDate);
                sb.AppendLine(interUniqueId);
            }
            sb.AppendLine(uniqueId + "=" + formula);       
            // With a base block, writes two more formulas over the result, referenced by name
            // without "$#": its percentage of the Sum within each Groupby block (id ends in
            // name+"r"), and RD within each block (id ends in name+"ra"). Decoding matches these
            // same suffixes.
            if (!String.IsNullOrEmpty(BaseBlockName))
            {
                string huanbiFormulaid = uniqueId + this.BaseBlockName + "r";
                string intername = reportDate + indCode;
                string huanbiFormula = "[" + intername + "]*100/Sum([" + intername + "],Groupby([" + this.BaseBlockName
                                       + "]))";
                sb.AppendLine(huanbiFormulaid + "=" + huanbiFormula);
                string averageFormulaid = huanbiFormulaid + "a";
                string averageFormula =
                    averageFormulaid + "=RD([" + intername + "],Groupby([" + this.BaseBlockName + "]))";
                sb.AppendLine(averageFormula);
                // Registers the extra ids so Coding lists them in $pickIndicate.
                if (!oldIdList.ContainsKey(huanbiFormulaid))
                    oldIdList[huanbiFormulaid] = huanbiFormulaid;
                if (!oldIdList.ContainsKey(averageFormulaid))
                    oldIdList[averageFormulaid] = averageFormulaid;
            }

            return uniqueId;
        }

        /// <summary>
        /// Formats an indicator call with parameter names after "@" and quoted values after the
        /// code. With code C and entries "type=1" and "FieldName=X", the result is
        /// ind('C@type@FieldName','1','X'). Each entry is split on '=' with empty parts removed, so
        /// it needs non-empty text on both sides.
        /// </summary>
        private string IndicatorParam(IndicatorEntity indicator, string reportDate)
        {
            string param = "ind('" + indicator.IndicatorCode;
            List<string> paramsKV = GetIndicatorParamsKVReportDate(indicator, reportDate);
            string v2 = "";
            foreach (string p in paramsKV)
            {
                string[] pKV = p.Split(new[] {'='}, StringSplitOptions.RemoveEmptyEntries);
                param += "@" + pKV[0];
                if (!String.IsNullOrEmpty(v2))
                    v2 += ",";
                v2 += "'" + pKV[1] + "'";
            }            
            param += "'";
            if (!String.IsNullOrEmpty(v2))
                param = param + "," + v2;
            param += ")";
            return param;
        }
        
        /// <summary>
        /// 返回key=value格式的列表
        /// </summary>
        /// <returns></returns>
        private List<string> GetIndicatorParamsKVReportDate(IndicatorEntity indicator, string reportDate)
        {            
            List<string> indKV = new List<string>();           
            // An indicator without parameters gives an empty list, and IndicatorParam then writes
            // just ind('code').
            if (indicator.ParameterList == null || indicator.ParameterList.Count == 0)
            {                
                return indKV;                
            }

            List<ParamterObject> plist = indicator.ParameterList;
            ResolveObjectParameters(plist);
            //前面已经进行了参数的校验，不需要再次校验
            foreach (ParamterObject item in plist)
            {                
                // Branch order matters: type 261 is checked before name, so such a parameter never
                // reaches the other branches. A parameter named "type" is caught by the type
                // branch before the 453 and date checks.
                if (item.Type.Equals("261"))    //261是除权除息参数
                {
                    double uintValue = indicator.UnitValue;
                    // A unit value of 0 or 1 adds no divisor entry.
                    if (uintValue != 1 && uintValue != 0)
                        indKV.Add("divisor=" + uintValue);
                }
                else if (string.IsNullOrEmpty(item.Name))
                {
                    //兼容日期对应的type，goods_Underlying_Day_Value{type}
                    if (item.Type != "279")
                        indKV.Add(string.Format("FieldName={0}", item.DefaultValue)); //简单指标参数名为空(区间指标除外，区间指标参数名为空且类型为279，区间指标第一个参数需要特殊处理)
                    else
                    {
                        // For type 279 with no name, only the last character of the default value
                        // is sent, as type=.
                        string type = item.DefaultValue.ToString();
                        indKV.Add(string.Format("type={0}", type.Substring(type.Length - 1, 1)));
                    }
                }
                else if (item.Name.Trim().Equals("type") && item.Type != "115" && item.Type != "219") //汇总周期区分日周月
                {
                    // A numeric default is sent as-is. Otherwise only its last character is kept,
                    // so "ab2" gives type=2.
                    int intValue = 0;
                    string tempType = item.DefaultValue.ToString();
                    if (!Int32.TryParse(tempType, out intValue))
                    {
                        tempType = tempType.Substring(tempType.Length - 1, 1);
                    }
                    indKV.Add(string.Format("type={0}", tempType));
                }
                else if (item.Type == "453") // 币种
                {
                    indKV.Add(string.Format("{0}={1}", item.Name.Trim(), moneyType));
                }
                else if (item.Type == "115") // 报告类型
                {
                    indKV.Add(string.Format("{0}={1}", item.Name.Trim(), reportType));
                }
                else if (item.Name.Trim().ToLower() == "reportdate" || item.Name.Trim().ToLower() == "enddate"||item.Name.Trim().ToLower()=="startdate")
                {
                    // Parameters named reportdate, enddate or startdate, in any case, all take the
                    // report date being encoded, not their defaults.
                    indKV.Add(string.Format("{0}={1}", item.Name.Trim(), reportDate)); //指标参数日期的特殊处理
                }
                else
                    indKV.Add(string.Format("{0}={1}", item.Name.Trim(), item.DefaultValue));
            }            

            return indKV;
        }

        
        //以第一列日期为最新 同比、环比
        private string GetSameDateTime(string reportDate)
        {
            // Returns the date one year earlier as yyyy-MM-dd. Text that does not parse yields an
            // empty string.
            try
            {
                DateTime d = DateTime.Parse(reportDate);
                d = d.AddYears(-1);                
                string tb = d.ToString("yyyy-MM-dd");
                return tb;
            }
            catch
            {
                return "";
            }                                       
        }

        private string GetHuanDateTime(string reportdate)
        {
            // Unlike the year-earlier helper, this overload lets a parse failure from
            // DateTime.Parse propagate.
            return GetHuanDateTime(DateTime.Parse(reportdate)).ToString("yyyy-MM-dd");
        }

        private DateTime GetHuanDateTime(DateTime time)
        {
            // Steps back three months and snaps quarter-end months to their last day. From June
            // 30, AddMonths gives March 30, which becomes March 31. From Dec 31, AddMonths clamps
            // to Sept 30, which stays 30. Other months keep the day AddMonths produced.
            DateTime d = time.AddMonths(-3);
            switch (d.Month)
            {
                case 3:
                case 12:
                    d = new DateTime(d.Year, d.Month, 31);
                    break;
                case 6:
                case 9:
                    d = new DateTime(d.Year, d.Month, 30);
                    break;
            }
            return d;
        }

        /// <summary>
        ///     回收资源
        /// </summary>
        private void Dispose()
        {
            // Releases the lists and the indicator, blanks the base block properties and clears
            // TableDict. Any exception is logged rather than thrown.
            try
            {
                if (this.reportDateList != null)
                {
                    this.reportDateList.Clear();
                    this.reportDateList.TrimExcess();
                    this.reportDateList = null;
                }
                if (this.stockList != null)
                {
                    this.stockList.Clear();
                    this.stockList.TrimExcess();
                    this.stockList = null;
                }
                this.indicator = null;
                this.BaseBlockCode = string.Empty;
                this.BaseBlockInd = string.Empty;
                this.BaseBlockName = string.Empty;
                TableDict = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
