/*
 * Builds a block-comparison request from a list of publish codes and a set of report indicators
 * grouped by table, then unpacks the returned DataSet into the shared
 * IndicatorTableDataCore.DoubleDataDict. The constructor keeps the caller's list and dictionary by
 * reference, and the optional StaticalType, StaticalCompareType and BaseDataTime properties must
 * be set before Coding, which turns them into extra request lines. Decoding reads each row by
 * column position to build a key and by column name for the values, writing one dictionary entry
 * per present, parseable statistic. Dispose clears the publish-code list and drops the packet's
 * references, so Coding cannot run after it.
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
    public class BlockCompareDataPacket : DataPacketBase, IDisposable
    {
        /// <summary>
        /// Returns the same list that was passed to the constructor, not a copy, so changes made
        /// through it show up in the next Coding call, and Dispose empties it for the caller as
        /// well.
        /// </summary>
        public List<string> PuslishCodeList
        {
            get { return publishCodeList; }
        }
        /// <summary>
        /// Maps a table name to its indicators; each non-null indicator becomes one segment of the
        /// $Parameters line in Coding.
        /// </summary>
        public Dictionary<string, List<IndicatorEntity>> ReportIndciatorDict
        {
            get { return reportIndciatorDict; }
        }
        /// <summary>
        /// Sent as $CalType1 when non-empty; a null or empty value leaves the line out.
        /// </summary>
        public string StaticalType { get; set; }
        /// <summary>
        /// Sent as $CalType2 under the same omission rule.
        /// </summary>
        public string StaticalCompareType { get; set; }
        /// <summary>
        /// Sent as $BaseDate exactly as given, with no date formatting applied.
        /// </summary>
        public string BaseDataTime { get; set; }
        /// <summary>
        /// Passed unchanged, together with money, to GetIndciatorParamsKVForFinicalCompare for
        /// every indicator.
        /// </summary>
        private int reportType;
        private string money;
        private List<string> publishCodeList;
        private Dictionary<string, List<IndicatorEntity>> reportIndciatorDict;
        /// <summary>
        /// Set to Rpt by the constructor; its command text forms the first request line.
        /// </summary>
        private CommonEnumerators.IndicatorRequestType requestType;
        /// <summary>
        /// Stores references to publishCodeList and reportIndDict rather than copies. A null list
        /// or dictionary is accepted here but makes Coding throw when it enumerates them.
        /// </summary>
        public BlockCompareDataPacket(List<string> publishCodeList, Dictionary<string, List<IndicatorEntity>> reportIndDict, int reportedType, string moneyType)
        {
            this.publishCodeList = publishCodeList;
            reportIndciatorDict = reportIndDict;
            money = moneyType;
            reportType = reportedType;
            RequestId = RequestType.BlockCompare;
            requestType = CommonEnumerators.IndicatorRequestType.Rpt;
        }

        /// <summary>
        /// Produces newline-separated $key=value lines. For publish codes A and B, no optional
        /// properties and one indicator I1 under table T, the output is the command line, then
        /// $name=EM_Stock_BLKCOMPARE, $PublishCode=A,B and
        /// $Parameters=IndCode:I1&amp;TableName:TI1, followed by whatever pairs the base helper
        /// adds.
        /// </summary>
        public override string Coding()
        {
            var requestStr = new StringBuilder();
            requestStr.AppendFormat("$-{0}{1}$name=EM_Stock_BLKCOMPARE{1}", CommonEnumerators.GetIndicatorRequestTypeCmd(requestType), Environment.NewLine);
            requestStr.AppendFormat("$PublishCode={0}{1}", string.Join(",", publishCodeList.ToArray()), Environment.NewLine);
            if (!string.IsNullOrEmpty(StaticalType))
                requestStr.AppendFormat("$CalType1={0}{1}", StaticalType, Environment.NewLine);
            if (!string.IsNullOrEmpty(StaticalCompareType))
                requestStr.AppendFormat("$CalType2={0}{1}", StaticalCompareType, Environment.NewLine);
            if (!string.IsNullOrEmpty(BaseDataTime))
                requestStr.AppendFormat("$BaseDate={0}{1}", BaseDataTime, Environment.NewLine);
            var paramsList = new List<string>();
            var parameterList = new List<string>();
            // Indicators from all tables are flattened into one list. The table name is not sent
            // as a separate field; it is prefixed to the indicator code to form TableName.
            foreach (var tableName in reportIndciatorDict.Keys)
            {
                foreach (var indicator in reportIndciatorDict[tableName])
                {
                    // Null entries are skipped before anything is added, so they leave no empty
                    // segment between the '|' separators.
                    if (indicator == null) continue;
                    paramsList.Add(indicator.IndicatorCode);
                    var paramKV = new List<string>();
                    string tName = tableName + indicator.IndicatorCode;
                    paramKV.Add(string.Format("IndCode:{0}&TableName={1}", indicator.IndicatorCode, tName));
                    paramKV.AddRange(GetIndciatorParamsKVForFinicalCompare(indicator, tableName, reportType, money));
                    // Every '=' in the joined pairs becomes ':', including any '=' inside values
                    // from the base helper. Each indicator therefore ends up as ':'-style pairs
                    // joined by '&', and '|' separates indicators.
                    string params_ = string.Join("&", paramKV.ToArray()).Replace("=", ":");
                    parameterList.Add(params_);
                }
            }
            requestStr.AppendFormat("$Parameters={0}{1}", string.Join("|", parameterList.ToArray()), Environment.NewLine);
            // Trim drops the newline left after the $Parameters line.
            return requestStr.ToString().Trim();
        }

        /// <summary>
        /// Always returns true, even when the data is not a DataSet or has no tables; in that case
        /// only a log line is written. Nothing is cleared first, so values from earlier responses
        /// stay in the shared dictionary unless the same key is written again.
        /// </summary>
        public override bool Decoding(object data)
        {
            DataSet ds = data as DataSet;
            if (ds == null || ds.Tables.Count == 0)
            {
                LogUtility.LogTableMessage("数据中心关键点|板块对比数据返回，无数据");
                return true;
            }
            foreach (DataTable table in ds.Tables)
            {
                foreach (DataRow dr in table.Rows)
                {
                    // Columns are read by position: 0 is the indicator code, 1 the date and 2 the
                    // security code. A date cell that DateTime.Parse rejects under the current
                    // culture throws out of Decoding.
                    var indicatorCode = dr[0].ToString();
                    // Normalising to yyyy-MM-dd makes the key independent of the server's date
                    // text format, as long as the text parses.
                    var dt = DateTime.Parse(dr[1].ToString()).ToString("yyyy-MM-dd");
                    var code = dr[2].ToString();
                    var key = code + dt + indicatorCode;
                    double temp;
                    // Each statistic is optional. A missing column, DBNull, or text that
                    // double.TryParse rejects leaves its key unwritten, so any earlier value under
                    // that key survives, while a parseable value overwrites the existing entry.
                    if (table.Columns.Contains("SUM"))
                    {
                        if (dr["SUM"] != DBNull.Value)
                            if (double.TryParse(dr["SUM"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "s"] = temp;
                    }
                    if (table.Columns.Contains("AVG"))
                    {
                        if (dr["AVG"] != DBNull.Value)
                            if (double.TryParse(dr["AVG"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "a"] = temp;
                    }
                    if (table.Columns.Contains("RATIO"))
                    {
                        if (dr["RATIO"] != DBNull.Value)
                            if (double.TryParse(dr["RATIO"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "r"] = temp;
                    }
                    if (table.Columns.Contains("RANK"))
                    {
                        if (dr["RANK"] != DBNull.Value)
                            if (double.TryParse(dr["RANK"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "ra"] = temp;
                    }
                    // The comparison columns follow one suffix scheme. The base is s (SUM), a
                    // (AVG), r (RATIO) or ra (RANK); then comes s for YOY, h for QOQ or b for
                    // BASEGROWTH, with a trailing r for the RATE variant. For example, SUMYOYRATE
                    // maps to ssr and RANKBASEGROWTHRATE to rabr.
                    if (table.Columns.Contains("SUMYOYVALUE"))
                    {
                        if (dr["SUMYOYVALUE"] != DBNull.Value)
                            if (double.TryParse(dr["SUMYOYVALUE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "ss"] = temp;
                    }
                    if (table.Columns.Contains("SUMYOYRATE"))
                    {
                        if (dr["SUMYOYRATE"] != DBNull.Value)
                            if (double.TryParse(dr["SUMYOYRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "ssr"] = temp;
                    }

                    if (table.Columns.Contains("SUMQOQADDVALUE"))
                    {
                        if (dr["SUMQOQADDVALUE"] != DBNull.Value)
                            if (double.TryParse(dr["SUMQOQADDVALUE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "sh"] = temp;
                    }

                    if (table.Columns.Contains("SUMQOQRATE"))
                    {
                        if (dr["SUMQOQRATE"] != DBNull.Value)
                            if (double.TryParse(dr["SUMQOQRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "shr"] = temp;
                    }

                    if (table.Columns.Contains("SUMBASEGROWTH"))
                    {
                        if (dr["SUMBASEGROWTH"] != DBNull.Value)
                            if (double.TryParse(dr["SUMBASEGROWTH"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "sb"] = temp;
                    }

                    if (table.Columns.Contains("SUMBASEGROWTHRATE"))
                    {
                        if (dr["SUMBASEGROWTHRATE"] != DBNull.Value)
                            if (double.TryParse(dr["SUMBASEGROWTHRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "sbr"] = temp;
                    }

                    if (table.Columns.Contains("AVGYOYVALUE"))
                    {
                        if (dr["AVGYOYVALUE"] != DBNull.Value)
                            if (double.TryParse(dr["AVGYOYVALUE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "as"] = temp;
                    }

                    if (table.Columns.Contains("AVGYOYRATE"))
                    {
                        if (dr["AVGYOYRATE"] != DBNull.Value)
                            if (double.TryParse(dr["AVGYOYRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "asr"] = temp;
                    }

                    // The QOQ value column is named AVGQOQVALUE here and RANKQOQVALUE for RANK,
                    // but SUMQOQADDVALUE and RATIOQOQADDVALUE for the other two groups. All of
                    // them map to suffix h after their base, so check the exact column name before
                    // changing one.
                    if (table.Columns.Contains("AVGQOQVALUE"))
                    {
                        if (dr["AVGQOQVALUE"] != DBNull.Value)
                            if (double.TryParse(dr["AVGQOQVALUE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "ah"] = temp;
                    }

                    if (table.Columns.Contains("AVGQOQRATE"))
                    {
                        if (dr["AVGQOQRATE"] != DBNull.Value)
                            if (double.TryParse(dr["AVGQOQRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "ahr"] = temp;
                    }

                    if (table.Columns.Contains("AVGBASEGROWTH"))
                    {
                        if (dr["AVGBASEGROWTH"] != DBNull.Value)
                            if (double.TryParse(dr["AVGBASEGROWTH"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "ab"] = temp;
                    }

                    if (table.Columns.Contains("AVGBASEGROWTHRATE"))
                    {
                        if (dr["AVGBASEGROWTHRATE"] != DBNull.Value)
                            if (double.TryParse(dr["AVGBASEGROWTHRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "abr"] = temp;
                    }

                    if (table.Columns.Contains("RATIOYOYVALUE"))
                    {
                        if (dr["RATIOYOYVALUE"] != DBNull.Value)
                            if (double.TryParse(dr["RATIOYOYVALUE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "rs"] = temp;
                    }

                    if (table.Columns.Contains("RATIOYOYRATE"))
                    {
                        if (dr["RATIOYOYRATE"] != DBNull.Value)
                            if (double.TryParse(dr["RATIOYOYRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "rsr"] = temp;
                    }

                    if (table.Columns.Contains("RATIOQOQADDVALUE"))
                    {
                        if (dr["RATIOQOQADDVALUE"] != DBNull.Value)
                            if (double.TryParse(dr["RATIOQOQADDVALUE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "rh"] = temp;
                    }

                    if (table.Columns.Contains("RATIOQOQRATE"))
                    {
                        if (dr["RATIOQOQRATE"] != DBNull.Value)
                            if (double.TryParse(dr["RATIOQOQRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "rhr"] = temp;
                    }

                    if (table.Columns.Contains("RATIOBASEGROWTH"))
                    {
                        if (dr["RATIOBASEGROWTH"] != DBNull.Value)
                            if (double.TryParse(dr["RATIOBASEGROWTH"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "rb"] = temp;
                    }

                    if (table.Columns.Contains("RATIOBASEGROWTHRATE"))
                    {
                        if (dr["RATIOBASEGROWTHRATE"] != DBNull.Value)
                            if (double.TryParse(dr["RATIOBASEGROWTHRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "rbr"] = temp;
                    }

                    if (table.Columns.Contains("RANKYOYVALUE"))
                    {
                        if (dr["RANKYOYVALUE"] != DBNull.Value)
                            if (double.TryParse(dr["RANKYOYVALUE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "ras"] = temp;
                    }

                    if (table.Columns.Contains("RANKYOYRATE"))
                    {
                        if (dr["RANKYOYRATE"] != DBNull.Value)
                            if (double.TryParse(dr["RANKYOYRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "rasr"] = temp;
                    }

                    if (table.Columns.Contains("RANKQOQVALUE"))
                    {
                        if (dr["RANKQOQVALUE"] != DBNull.Value)
                            if (double.TryParse(dr["RANKQOQVALUE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "rah"] = temp;
                    }

                    if (table.Columns.Contains("RANKQOQRATE"))
                    {
                        if (dr["RANKQOQRATE"] != DBNull.Value)
                            if (double.TryParse(dr["RANKQOQRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "rahr"] = temp;
                    }

                    if (table.Columns.Contains("RANKBASEGROWTH"))
                    {
                        if (dr["RANKBASEGROWTH"] != DBNull.Value)
                            if (double.TryParse(dr["RANKBASEGROWTH"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "rab"] = temp;
                    }

                    if (table.Columns.Contains("RANKBASEGROWTHRATE"))
                    {
                        if (dr["RANKBASEGROWTHRATE"] != DBNull.Value)
                            if (double.TryParse(dr["RANKBASEGROWTHRATE"].ToString(), out temp))
                                IndicatorTableDataCore.DoubleDataDict[key + "rabr"] = temp;
                    }
                }
            }
            // Reached after all rows; row counts and absent columns do not change the result.
            return true;
        }

        /// <summary>
        /// After this call publishCodeList, reportIndciatorDict and the optional properties are
        /// null, so Coding would throw. Because the list belongs to the caller, Clear empties it
        /// for them too. Exceptions are logged instead of rethrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (publishCodeList != null)
                {
                    publishCodeList.Clear();
                    publishCodeList.TrimExcess();
                    publishCodeList = null;
                }
                money = null;
                reportIndciatorDict = null;
                StaticalType = null;
                StaticalCompareType = null;
                BaseDataTime = null;
                // TableDict comes from DataPacketBase and is dropped here as well.
                this.TableDict = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }


    }
}
