using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.DataInterface;
using CalveTor.Global;
using DataType = EmCore.Utils.DataType;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// 数据包基类：Coding 生成请求，Decoding 解析回包。
    /// Every packet gets its own MsgId when created. A packet that reads tables overrides
    /// Decoding(object) and gets a DataSet; the others get the reply bytes, which the base
    /// Decoding(byte[]) parses into TableDict.
    /// </summary>
    public abstract class DataPacketBase
    {
        private static int _lastMsgId;

        protected DataPacketBase()
        {
            MsgId = Interlocked.Increment(ref _lastMsgId);
        }

        /// <summary>
        /// 消息ID，回包按它找到发起的请求
        /// </summary>
        public int MsgId { get; private set; }

        /// <summary>
        /// 请求类型
        /// </summary>
        public RequestType RequestId { get; set; }

        /// <summary>
        /// 发起请求的图表ID
        /// </summary>
        public uint ChartId { get; set; }

        /// <summary>
        /// 保留标志：用户操作为1，加载模板为0，3为批量请求
        /// </summary>
        public byte ReserveFlag { get; set; }

        /// <summary>
        /// 数据浏览器类型
        /// </summary>
        public BrowserType Browser_Type { get; set; }

        /// <summary>
        /// 权限数据（权限指标的请求带上账户的权限）
        /// </summary>
        public string Permission { get; set; }

        /// <summary>
        /// 回包中的表，按表名
        /// </summary>
        public Dictionary<string, DataTable> TableDict { get; set; }

        /// <summary>
        /// 所请求指标的数据类型，按客户指标ID
        /// </summary>
        public Dictionary<string, DataType> IndicatorDataDict { get; set; }

        /// <summary>
        /// 请求内容
        /// </summary>
        public abstract string Coding();

        /// <summary>
        /// 解析表格形式的回包：DataSet 的表放入 TableDict，字节交给 Decoding(byte[])
        /// </summary>
        public virtual bool Decoding(object data)
        {
            byte[] bytes = data as byte[];
            if (bytes != null)
                return Decoding(bytes);
            DataSet dataSet = data as DataSet;
            if (dataSet == null)
                return false;
            TableDict = new Dictionary<string, DataTable>();
            foreach (DataTable table in dataSet.Tables)
                TableDict[table.TableName] = table;
            return true;
        }

        /// <summary>
        /// 解析字节形式的回包
        /// </summary>
        public virtual bool Decoding(byte[] bytes)
        {
            if (bytes == null)
                return true;
            BaseDecoding(bytes, new Dictionary<int, List<string>>());
            return true;
        }

        /// <summary>
        /// 解析回包的表，放入 TableDict。
        /// Indicator replies go to the value cache; a requested code that has no row in a table
        /// loses its cached values for that table's columns. Back-test command replies (id,
        /// command, parameters) go to FilterInfoDict and FilterPramterDict.
        /// </summary>
        protected void BaseDecoding(byte[] bytes, Dictionary<int, List<string>> categoryStockCodeDict)
        {
            DataSet dataSet = new DataParse().Parse(bytes);
            TableDict = new Dictionary<string, DataTable>();
            foreach (DataTable table in dataSet.Tables)
            {
                TableDict[table.TableName] = table;
                if (RequestId == RequestType.TestAnysis)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        string id = row[0].ToString();
                        if (table.Columns.Count > 1)
                            IndicatorTableDataCore.FilterInfoDict[id] = row[1].ToString();
                        if (table.Columns.Count > 2)
                            IndicatorTableDataCore.FilterPramterDict[id] = row[2].ToString();
                    }
                }
                else if (IsIndicatorRequest())
                {
                    IndicatorTableDataCore.SaveIndicatorTable(table);
                    RemoveMissingCodes(table, categoryStockCodeDict);
                }
            }
        }

        private bool IsIndicatorRequest()
        {
            switch (RequestId)
            {
                case RequestType.StockIndicator:
                case RequestType.AuthorityIndicator:
                case RequestType.CombineIndicator:
                case RequestType.AuthorityCombinesIndicator:
                case RequestType.RefIndParse:
                case RequestType.RefAutIndParse:
                case RequestType.RefIndConRep:
                case RequestType.RefAutIndConRep:
                    return true;
                default:
                    return false;
            }
        }

        private static void RemoveMissingCodes(DataTable table, Dictionary<int, List<string>> categoryStockCodeDict)
        {
            if (categoryStockCodeDict == null || categoryStockCodeDict.Count == 0 || table.Columns.Count < 2)
                return;
            HashSet<string> returned = new HashSet<string>();
            foreach (DataRow row in table.Rows)
                returned.Add(row[0].ToString());
            lock (IndicatorTableDataCore.DoubleIndicatorDict)
            {
                foreach (List<string> codeList in categoryStockCodeDict.Values)
                {
                    foreach (string code in codeList)
                    {
                        if (returned.Contains(code))
                            continue;
                        for (int i = 1; i < table.Columns.Count; i++)
                        {
                            string key = code + table.Columns[i].ColumnName;
                            IndicatorTableDataCore.DoubleIndicatorDict.Remove(key);
                            IndicatorTableDataCore.StrIndicatorDict.Remove(key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 参数值转换为请求所用的代码（复权方式、日期、下拉项等）
        /// </summary>
        protected void ResolveObjectParameters(List<ParamterObject> parameterList)
        {
            FilterExpress.Intance.ResolveObjectParameters(parameterList);
        }

        /// <summary>
        /// 指标参数，每项为“名称=值”。
        /// The unit parameter (261) gives divisor=unit when the unit is not 1 or 0. A parameter
        /// bound to another indicator sends that indicator's customer id when isRefIndicator,
        /// otherwise its stored value.
        /// </summary>
        protected List<string> GetIndicatorParamsKV(IndicatorEntity indicator, bool isRefIndicator = false)
        {
            return ParamsKV(indicator, pm => isRefIndicator && pm.ReferenceParamInfo != null && pm.ReferenceParamInfo.Indicator != null
                ? pm.ReferenceParamInfo.Indicator.CustomerId.ToString() : null);
        }

        /// <summary>
        /// 财务比较的指标参数：报告期、报告类型（115）、币种（453）取自请求，其余同 GetIndicatorParamsKV
        /// </summary>
        protected List<string> GetIndciatorParamsKVForFinicalCompare(IndicatorEntity indicator, string reportDate, int reportType, string moneyType)
        {
            return ParamsKV(indicator, pm =>
            {
                string lowerName = pm.Name.Trim().ToLower();
                if (pm.Type == "453")
                    return moneyType;
                if (pm.Type == "115")
                    return reportType.ToString();
                return lowerName == "reportdate" || lowerName == "enddate" || lowerName == "startdate" ? reportDate : null;
            });
        }

        /// <summary>
        /// The parameters as "name=value": the unit (261) as divisor=unit when not 1 or 0, a
        /// parameter without a name as FieldName (type 279 as type, the last character of its
        /// value), "type" (but for types 115 and 219) as its period; any other named one with the
        /// value given by valueOf, or its own when that gives null.
        /// </summary>
        private List<string> ParamsKV(IndicatorEntity indicator, Func<ParamterObject, string> valueOf)
        {
            List<string> listKV = new List<string>();
            List<ParamterObject> parameterList = indicator.ParameterList;
            if (parameterList == null || parameterList.Count == 0)
                return listKV;
            ResolveObjectParameters(parameterList);
            foreach (ParamterObject pm in parameterList)
            {
                if (pm.Type.Equals("261"))
                {
                    double unitValue = indicator.UnitValue;
                    if (unitValue != 1 && unitValue != 0)
                        listKV.Add("divisor=" + unitValue);
                }
                else if (string.IsNullOrEmpty(pm.Name))
                {
                    if (pm.Type != "279")
                        listKV.Add(string.Format("FieldName={0}", pm.DefaultValue));
                    else
                        listKV.Add(string.Format("type={0}", pm.DefaultValue.ToString().Substring(pm.DefaultValue.ToString().Length - 1, 1)));
                }
                else if (pm.Name.Trim().Equals("type") && pm.Type != "115" && pm.Type != "219")
                    listKV.Add(string.Format("type={0}", GetTypeValue(pm.DefaultValue.ToString())));
                else
                    listKV.Add(string.Format("{0}={1}", pm.Name.Trim(), valueOf(pm) ?? pm.DefaultValue));
            }
            return listKV;
        }

        /// <summary>
        /// Each cell of a series reply (column 0 the code, the others named "customerId_date" in
        /// one of the date formats): code, customer id, date and the cell.
        /// </summary>
        protected static void ForEachSeriesCell(byte[] bytes, string[] dateFormats, Action<string, int, DateTime, object> take)
        {
            foreach (DataTable table in new DataParse().Parse(bytes).Tables)
                foreach (DataRow row in table.Rows)
                    for (int i = 1; i < table.Columns.Count; i++)
                    {
                        string[] parts = table.Columns[i].ColumnName.Split(new char[] { '_' }, 2);
                        int id;
                        DateTime date;
                        if (parts.Length == 2 && int.TryParse(parts[0], out id)
                            && DateTime.TryParseExact(parts[1], dateFormats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                            take(row[0].ToString(), id, date, row[i]);
                    }
        }

        /// <summary>
        /// 周期类型：数字原样，否则取最后一个字符（如“abc2”为“2”）
        /// </summary>
        private static string GetTypeValue(string value)
        {
            int number;
            if (int.TryParse(value, out number) || value.Length == 0)
                return value;
            return value.Substring(value.Length - 1, 1);
        }
    }
}
