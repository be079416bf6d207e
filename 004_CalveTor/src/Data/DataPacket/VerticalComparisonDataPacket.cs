/*
 * Builds a vertical-comparison request for a list of security codes against a block type and a set
 * of report indicators grouped by table, then stores the returned RATIO and RANK values in the
 * shared IndicatorTableDataCore.DoubleDataDict. The constructor copies the code list but keeps the
 * indicator dictionary by reference; BaseBlockType and StaticalType are set afterwards.
 * BaseBlockType must hold the same value for Coding and Decoding, because it is both sent as
 * $BlkType and appended to every stored key.
 */
using CalveTor.Data.Define;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace CalveTor.Data.DataPacket
{
    public class VerticalComparisonDataPacket : DataPacketBase
    {
        /// <summary>
        /// The packet's own copy of the constructor's codes, filled by IniCodeList.
        /// </summary>
        private List<string> stockCodeList;
        private Dictionary<string, List<IndicatorEntity>> reportIndciatorDict;
        private CommonEnumerators.IndicatorRequestType requestType;

        private int reportType;
        private string money;

        public string StaticalType { get; set; }

        public string BaseBlockType { get; set; }
        public VerticalComparisonDataPacket(List<string> stockCodeList, Dictionary<string, List<IndicatorEntity>> reportIndDict, int reportedType, string moneyType)
        {
            IniCodeList(stockCodeList);
            reportIndciatorDict = reportIndDict;
            money = moneyType;
            reportType = reportedType;
            RequestId = RequestType.BlockAnysis;
            requestType = CommonEnumerators.IndicatorRequestType.Rpt;
        }

        /// <summary>
        /// When called from the constructor, stockCodeList is still null, so a fresh list is
        /// created and codeList's entries are copied into it. A null or empty codeList leaves that
        /// list empty, which Coding then sends as an empty $secucode value.
        /// </summary>
        private void IniCodeList(List<string> codeList)
        {
            if (stockCodeList != null)
                stockCodeList = new List<string>();
            else
            {
                if (stockCodeList == null)
                    stockCodeList = new List<string>();
                else
                {
                    stockCodeList.Clear();
                    stockCodeList.TrimExcess();
                }
            }
            if (codeList == null || codeList.Count == 0)
                return;
            stockCodeList.AddRange(codeList);
        }

        /// <summary>
        /// Uses the same line layout and $Parameters encoding as the block-comparison packet, with
        /// EM_Stock_FINACOMPARE and $secucode. $BlkType is written even when BaseBlockType is null,
        /// giving an empty value, while $CalType is left out when StaticalType is null or empty.
        /// </summary>
        public override string Coding()
        {
            var requestStr = new StringBuilder();
            requestStr.AppendFormat("$-{0}{1}$name=EM_Stock_FINACOMPARE{1}", CommonEnumerators.GetIndicatorRequestTypeCmd(requestType), Environment.NewLine);
            requestStr.AppendFormat("$secucode={0}{1}", string.Join(",", stockCodeList.ToArray()), Environment.NewLine);
            requestStr.AppendFormat("$BlkType={0}{1}", BaseBlockType, Environment.NewLine);
            if (!string.IsNullOrEmpty(StaticalType))
                requestStr.AppendFormat("$CalType={0}{1}", StaticalType, Environment.NewLine);
            var parameterList = new List<string>();
            foreach (var tableName in reportIndciatorDict.Keys)
            {
                foreach (var indicator in reportIndciatorDict[tableName])
                {
                    if (indicator == null) continue;

                    var paramKV = new List<string>();
                    string tName = tableName + indicator.IndicatorCode;
                    paramKV.Add(string.Format("IndCode:{0}&TableName={1}", indicator.IndicatorCode, tName));
                    paramKV.AddRange(GetIndciatorParamsKVForFinicalCompare(indicator, tableName, reportType, money));
                    // '=' becomes ':' across the whole joined string; for example, indicator I1
                    // under table T gives IndCode:I1&TableName:TI1 plus the helper's pairs.
                    string params_ = string.Join("&", paramKV.ToArray()).Replace("=", ":");
                    parameterList.Add(params_);
                }
            }
            requestStr.AppendFormat("$Parameters={0}{1}", string.Join("|", parameterList.ToArray()), Environment.NewLine);
            return requestStr.ToString().Trim();
        }

        /// <summary>
        /// Returns true in every case. Only a null DataSet is logged; a DataSet with no tables
        /// simply stores nothing.
        /// </summary>
        public override bool Decoding(object data)
        {
            DataSet ds = data as DataSet;
            if (ds == null)
            {
                LogUtility.LogTableMessage("数据中心关键点|纵比分析数据返回，无数据");
                return true;
            }
            foreach (DataTable table in ds.Tables)
            {
                foreach (DataRow dr in table.Rows)
                {
                    // The column order differs from the block-comparison response: 0 is the
                    // security code, 1 the indicator code and 2 the date. DateTime.Parse must
                    // accept the date cell, or Decoding throws.
                    var code = dr[0].ToString();
                    var dt = DateTime.Parse(dr[2].ToString()).ToString("yyyy-MM-dd");
                    var indicatorCode = dr[1].ToString();
                    var key = code + dt + indicatorCode + BaseBlockType;
                    if (table.Columns.Contains("RATIO"))
                    {
                        // The MinValue start is never stored; an entry is written only when
                        // TryParse succeeds.
                        double temp = double.MinValue;
                        if (dr["RATIO"] != DBNull.Value)
                            if (double.TryParse(dr["RATIO"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "r"] = temp;
                    }

                    if (table.Columns.Contains("RANK"))
                    {
                        double temp = double.MinValue;
                        if (dr["RANK"] != DBNull.Value)
                            if (double.TryParse(dr["RANK"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "ra"] = temp;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Empties and drops the packet's own code list, which is a copy, so the caller's list is
        /// untouched. It also clears the remaining references, including the base TableDict, and
        /// logs any exception.
        /// </summary>
        private void Dispose()
        {
            try
            {
                if (stockCodeList != null)
                {
                    stockCodeList.Clear();
                    stockCodeList.TrimExcess();
                    stockCodeList = null;
                }
                reportIndciatorDict = null;
                money = null;
                BaseBlockType = null;
                StaticalType = null;
                this.TableDict = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
