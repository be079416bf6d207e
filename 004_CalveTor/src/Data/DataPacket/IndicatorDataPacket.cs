/*
 * Builds text requests for indicator values on stocks, security lists or publish codes, and parses
 * the binary table replies into a DataSet. An IndicatorDataPacket resolves customer indicator ids
 * to IndicatorEntity objects when it is constructed. Coding then writes the request lines and
 * fills IndicatorDataDict and the category-to-stock grouping. Decoding hands that grouping to
 * BaseDecoding, so Coding must run before Decoding for stock requests. DataParse reads the reply
 * layout: an Int64 header, then length-prefixed tables, each with a column header followed by one
 * row per security code.
 */
using EmAppBase;
using EmCore;
using EmCore.Utils;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// Request packet for the indicator values of a set of indicators over stocks or ids. Its
    /// RequestId depends on the authority flag and, in the id-list constructors, on whether the
    /// request type is Combina.
    /// </summary>
    public class IndicatorDataPacket : DataPacketBase
    {
        /// <summary>
        /// Resolved indicators. This list always has the same length and order as
        /// _customerIndicatorIdList, because both are appended in the same constructor step.
        /// </summary>
        private List<IndicatorEntity> _indicatorList;

        /// <summary>
        /// Customer ids that resolved to an entity, kept index-aligned with _indicatorList so
        /// Coding can pair _indicatorList[i] with _customerIndicatorIdList[i].
        /// </summary>
        private List<int> _customerIndicatorIdList;

        /// <summary>
        /// Stocks for the default request path. Coding empties this list once it has grouped the
        /// stocks by category.
        /// </summary>
        private List<StockEntity> _stockList;

        private CommonEnumerators.IndicatorRequestType _requestDataType;
        /// <summary>
        /// Security or publish codes. Only the id-list constructors set this field; Coding reads it
        /// for Combina and Blk requests.
        /// </summary>
        private List<string> _idList;

        /// <summary>
        /// Maps each category code to its stock codes. Coding fills it, and Decoding passes it on
        /// to BaseDecoding.
        /// </summary>
        private Dictionary<int, List<string>> _categoryStockCodeDict = null;

        /// <summary>
        /// Stock-list form: copies the stocks and keeps only those customer indicator ids that
        /// IndicatorDataCore resolves, dropping unknown ids silently.
        /// </summary>
        public IndicatorDataPacket(CommonEnumerators.IndicatorRequestType requestDatType, List<StockEntity> stockList, List<int> customerIndicatorIdList, bool isAuthorityInd)
        {
            RequestId = isAuthorityInd ? RequestType.AuthorityIndicator : RequestType.StockIndicator;
            _requestDataType = requestDatType;
            IniStockEntityList(stockList);
            _customerIndicatorIdList = new List<int>();
            _categoryStockCodeDict = new Dictionary<int, List<string>>();
            _indicatorList = new List<IndicatorEntity>();
            foreach (var indId in customerIndicatorIdList)
            {
                var indEntity = IndicatorDataCore.GetIndicatorEntityByCustomerId(indId, false);
                if (indEntity == null)
                    continue;
                _indicatorList.Add(indEntity);
                // The id is added only after its entity is found, which keeps the two lists
                // aligned; for ids [5, 9] where 9 is unknown, both lists end with one element.
                _customerIndicatorIdList.Add(indId);
            }
        }

        /// <summary>
        /// Id-list form: for a Combina request the authority flag picks between the two combine
        /// request ids instead of the plain indicator ids.
        /// </summary>
        public IndicatorDataPacket(CommonEnumerators.IndicatorRequestType requestDatType, List<string> idList, List<int> customerIndicatorIdList, bool isAuthorityInd)
        {
            RequestId = isAuthorityInd ? RequestType.AuthorityIndicator : RequestType.StockIndicator;
            if (requestDatType == CommonEnumerators.IndicatorRequestType.Combina)
                RequestId = isAuthorityInd ? RequestType.AuthorityCombinesIndicator : RequestType.CombineIndicator;
            _requestDataType = requestDatType;
            _idList = idList;
            _customerIndicatorIdList = new List<int>();
            _categoryStockCodeDict = new Dictionary<int, List<string>>();
            _indicatorList = new List<IndicatorEntity>();
            foreach (var indId in customerIndicatorIdList)
            {
                var indEntity = IndicatorDataCore.GetIndicatorEntityByCustomerId(indId, false);
                if (indEntity == null)
                    continue;
                _indicatorList.Add(indEntity);
                _customerIndicatorIdList.Add(indId);
            }
        }

        /// <summary>
        /// Same as the stock-list constructor, but also records the browser type on the base
        /// packet.
        /// </summary>
        public IndicatorDataPacket(CommonEnumerators.IndicatorRequestType requestDatType, List<StockEntity> stockList, List<int> customerIndicatorIdList, bool isAuthorityInd, BrowserType browserType)
        {
            RequestId = isAuthorityInd ? RequestType.AuthorityIndicator : RequestType.StockIndicator;
            Browser_Type = browserType;
            _requestDataType = requestDatType;
            IniStockEntityList(stockList);
            _customerIndicatorIdList = new List<int>();
            _categoryStockCodeDict = new Dictionary<int, List<string>>();
            _indicatorList = new List<IndicatorEntity>();
            foreach (var indId in customerIndicatorIdList)
            {
                var indEntity = IndicatorDataCore.GetIndicatorEntityByCustomerId(indId, false);
                if (indEntity == null)
                    continue;
                _indicatorList.Add(indEntity);
                _customerIndicatorIdList.Add(indId);
            }
        }

        /// <summary>
        /// Same as the id-list constructor, but also records the browser type on the base packet.
        /// </summary>
        public IndicatorDataPacket(CommonEnumerators.IndicatorRequestType requestDatType, List<string> idList, List<int> customerIndicatorIdList, bool isAuthorityInd, BrowserType browserType)
        {
            RequestId = isAuthorityInd ? RequestType.AuthorityIndicator : RequestType.StockIndicator;
            Browser_Type = browserType;
            if (requestDatType == CommonEnumerators.IndicatorRequestType.Combina)
                RequestId = isAuthorityInd ? RequestType.AuthorityCombinesIndicator : RequestType.CombineIndicator;
            _requestDataType = requestDatType;
            _idList = idList;
            _customerIndicatorIdList = new List<int>();
            _categoryStockCodeDict = new Dictionary<int, List<string>>();
            _indicatorList = new List<IndicatorEntity>();
            foreach (var indId in customerIndicatorIdList)
            {
                var indEntity = IndicatorDataCore.GetIndicatorEntityByCustomerId(indId, false);
                if (indEntity == null)
                    continue;
                _indicatorList.Add(indEntity);
                _customerIndicatorIdList.Add(indId);
            }
        }

        /// <summary>
        /// Copies the caller's stock references into this packet's own list, so later changes to
        /// the caller's list do not alter it; a null or empty input leaves the list empty rather
        /// than null.
        /// </summary>
        private void IniStockEntityList(List<StockEntity> stockList)
        {
            if (_stockList == null)
                _stockList = new List<StockEntity>();
            else
            {
                _stockList.Clear(); _stockList.TrimExcess();
            }
            if (stockList == null || stockList.Count == 0)
                return;
            _stockList.AddRange(stockList);
        }

        public List<IndicatorEntity> IndicatorList
        {
            get { return _indicatorList; }
        }

        public List<int> CustomerIndicatorIdList
        {
            get { return _customerIndicatorIdList; }
        }

        public List<StockEntity> StockList
        {
            get { return _stockList; }
        }

        public CommonEnumerators.IndicatorRequestType RequestDataType
        {
            get { return _requestDataType; }
        }

        public List<string> IdList
        {
            get
            {
                return _idList;
            }
        }

        /// <summary>
        /// Builds the request text: a command line, a $name line of indicator codes, a code line
        /// chosen by request type, one parameter line per indicator and an optional $authorityType
        /// line.
        /// </summary>
        public override string Coding()
        {
            StringBuilder content = new StringBuilder();
            content.AppendFormat("$-{0}{1}", CommonEnumerators.GetIndicatorRequestTypeCmd(_requestDataType), Environment.NewLine);
            List<string> indCodeList = new List<string>();
            List<string> indIdList = new List<string>();
            IndicatorDataDict = new Dictionary<string, DataType>();
            // Keeps the last positive AuthorityType seen; for indicators with types null, 2 and 3,
            // the request carries 3, and when none is positive the line is omitted.
            int authorityType = 0;
            for (int i = 0; i < _indicatorList.Count; i++)
            {
                IndicatorEntity ind = _indicatorList[i];
                // A null entry is skipped but still consumes index i, so the table name stays
                // paired with the customer id at the same position.
                if (ind == null)
                    continue;
                if (ind.AuthorityType.HasValue && ind.AuthorityType.Value > 0)
                    authorityType = ind.AuthorityType.Value;
                indCodeList.Add(ind.IndicatorCode);
                List<string> _tempList = new List<string>();
                // Each indicator line starts with its customer id as the table name, followed by
                // the key/value parameters of that indicator.
                _tempList.Add(string.Format("$TableName={0}", _customerIndicatorIdList[i]));
                _tempList.AddRange(GetIndicatorParamsKV(ind));
                indIdList.Add(string.Join(",", _tempList.ToArray()));
                // Records the normalised column type for each indicator, keyed by the entity's
                // CustomerId, for use when the reply is read.
                IndicatorDataDict[ind.CustomerId.ToString()] = GetDataType(ind.IndDataType);
            }
            content.AppendFormat("$name={0}{1}", string.Join(",", indCodeList.ToArray()), Environment.NewLine);
            // Combina and Blk requests join _idList, so they need a packet built with an id list;
            // the stock-list constructors leave _idList null.
            if (_requestDataType == CommonEnumerators.IndicatorRequestType.Combina)
            {
                content.AppendFormat("$secucode={0}{1}", string.Join(",", _idList.ToArray()), Environment.NewLine);
            }
            else if (_requestDataType == CommonEnumerators.IndicatorRequestType.Blk)
            {
                content.AppendFormat("$publishcode={0}{1}", string.Join(",", _idList.ToArray()), Environment.NewLine);
            }
            else//数据组装
            {
                // Groups stock codes by category. For stocks (1,"a"), (1,"b") and (2,"c") the line
                // becomes "$secucode=1:a,b#2:c".
                foreach (StockEntity stock in _stockList)
                {
                    if (!_categoryStockCodeDict.ContainsKey(stock.CategoryCode))
                        _categoryStockCodeDict[stock.CategoryCode] = new List<string>();
                    _categoryStockCodeDict[stock.CategoryCode].Add(stock.StockCode);
                }
                List<string> sbStockCode = new List<string>();
                foreach (var kv in _categoryStockCodeDict)
                {
                    sbStockCode.Add(string.Format("{0}:{1}", kv.Key, string.Join(",", kv.Value.ToArray())));
                }
                // The stocks are released after grouping, but the grouping itself is kept for
                // Decoding. A second Coding call adds no stocks and reuses the earlier grouping.
                _stockList.Clear(); _stockList.TrimExcess();
                content.AppendFormat("$secucode={0}{1}", string.Join("#", sbStockCode.ToArray()), Environment.NewLine);
            }
            content.Append(string.Join(Environment.NewLine, indIdList.ToArray()));
            if (_requestDataType == CommonEnumerators.IndicatorRequestType.Combina)
            {
                // The user id is appended to the end of the last indicator line, not on a line of
                // its own.
                content.Append(",userid=" + Authentication.UserID);
            }
            if (authorityType > 0)
            {
                // Ends the last indicator line before the authority line is written.
                content.AppendLine();
                content.AppendFormat("$authorityType={0}{1}", authorityType, Environment.NewLine);
            }
            // Trim removes the trailing newline left by the last AppendFormat.
            return content.ToString().Trim();
        }

        /// <summary>
        /// Reduces a column type to one of four kinds: Float becomes Double, UshortDate becomes
        /// DateTime, UInt becomes Int, and any other type, such as Bool, becomes String.
        /// </summary>
        private DataType GetDataType(DataType dataType)
        {
            if (dataType == DataType.Decimal || dataType == DataType.Float || dataType == DataType.Double)
                return DataType.Double;
            else if (dataType == DataType.DateTime || dataType == DataType.UshortDate)
                return DataType.DateTime;
            else if (dataType == DataType.Int || dataType == DataType.UInt || dataType == DataType.Long || dataType == DataType.ULong)
                return DataType.Int;
            else
                return DataType.String;
        }

        /// <summary>
        /// Logs the indicator ids and always returns true, even when there is no data. Only replies
        /// longer than 8 bytes reach BaseDecoding, together with the grouping built by Coding.
        /// </summary>
        public override bool Decoding(byte[] bytes)
        {
            List<string> indIdList = new List<string>();
            foreach (int id in CustomerIndicatorIdList)
            {
                indIdList.Add(id.ToString());
            }
            if (bytes == null)
            {
                LogUtility.LogTableMessage("数据中心关键点|指标表格数据返回，无数据, 指标ID：" + string.Join("|", indIdList.ToArray()) + " bytes=null");
                return true;
            }
            // An 8-byte reply holds only the leading Int64 header with no tables, so it is logged
            // as empty.
            if (bytes != null && bytes.Length == 8)
            {
                LogUtility.LogTableMessage("数据中心关键点|指标表格数据返回，无数据, 指标ID：" + string.Join("|", indIdList.ToArray()));
                return true;
            }
            LogUtility.LogTableMessage(string.Format("数据中心关键点|指标表格数据开始解析, 指标ID：{0}, 包大小：{1}", string.Join("|", indIdList.ToArray()), bytes.Length));
            BaseDecoding(bytes, _categoryStockCodeDict);
            return true;
        }

        /// <summary>
        /// Clears and drops every list and both dictionaries. After this call the list properties
        /// return null, and Coding can no longer run.
        /// </summary>
        public void Dispose()
        {
            if (_idList != null)
            {
                _idList.Clear();
                _idList.TrimExcess();
                _idList = null;
            }
            if (_stockList != null)
            {
                _stockList.Clear();
                _stockList.TrimExcess();
                _stockList = null;
            }
            if (_indicatorList != null)
            {
                _indicatorList.Clear();
                _indicatorList.TrimExcess();
                _indicatorList = null;
            }
            if (_customerIndicatorIdList != null)
            {
                _customerIndicatorIdList.Clear();
                _customerIndicatorIdList.TrimExcess();
                _customerIndicatorIdList = null;
            }
            _categoryStockCodeDict = null;
            IndicatorDataDict = null;
        }
    }

    /// <summary>
    /// Turns a binary indicator reply into a DataSet with one DataTable per table block in the
    /// stream.
    /// </summary>
    public class DataParse
    {
        /// <summary>
        /// Security code to row lookup, recreated by each Parse call and consulted before a new row
        /// is created.
        /// </summary>
        private Dictionary<string, DataRow> rowDict = null;
        #region data type
        /// <summary>
        /// The numeric order of these members matters, because each column type arrives as a single
        /// byte parsed by number: Bool is 0, Double is 7, String is 12 and Stop is 16.
        /// </summary>
        public enum DataType
        {
            Bool,

            Byte,

            ByteArray,

            Char,

            UshortDate,

            DateTime,

            Decimal,

            Double,

            Float,

            Int,

            Long,

            Short,

            String,

            UInt,

            ULong,

            UShort,

            Stop,
        }
        #endregion

        /// <summary>
        /// 解析原始数据
        /// </summary>
        public DataSet Parse(byte[] bytes)
        {
            // Null input and an 8-byte header-only reply both give an empty DataSet rather than
            // null.
            DataSet dataSet = new DataSet();
            if (bytes == null || bytes.Length == 8) return dataSet;
            // Any read failure ends parsing silently; tables added before the failure stay in the
            // returned DataSet.
            try
            {
                rowDict = new Dictionary<string, DataRow>();
                using (MemoryStream ms = new MemoryStream(bytes))
                using (BinaryReader br = new BinaryReader(ms, Encoding.UTF8))
                {
                    // The leading Int64 header is consumed so that the reader starts at the first
                    // table block.
                    long protocolLength = br.ReadInt64();
                    // Reads table blocks until the stream ends; each block yields one table, an
                    // empty one included.
                    while (br.BaseStream.Position < br.BaseStream.Length)
                    {
                        DataTable dtResult = new DataTable();
                        ExtractIndicatorTableData(br, dtResult);
                        dataSet.Tables.Add(dtResult);
                    }
                }
            }
            catch
            { }
            return dataSet;
        }
        /// <summary>
        /// 提取表头数据
        /// </summary>
        private void ExtractIndicatorTableData(BinaryReader br, DataTable dt)
        {
            // A zero length marks an empty table: it is still added, with no name, columns or
            // rows.
            long tableLength = br.ReadInt64();
            if (tableLength == 0)
                return;
            // The length counts the bytes after the Int64 itself, so a length of 100 read at
            // position 16 ends the table at 116.
            long nEndTablePos = tableLength + br.BaseStream.Position;
            // Table name, column header and rows follow in this order; the rows are read until the
            // end position is reached.
            dt.TableName = br.ReadString();
            List<KeyValuePair<string, DataType>> colNameTypeList = ExtractColumnDataType(br, dt);

            while (br.BaseStream.Position < nEndTablePos)
                ExtractSecuIndicator(br, colNameTypeList, dt);
        }

        /// <summary>
        /// 解析列头数据
        /// </summary>
        protected List<KeyValuePair<string, DataType>> ExtractColumnDataType(BinaryReader br, DataTable dt)
        {
            // An Int16 gives the byte size of the column header block, not the number of columns.
            long columnLength = br.ReadInt16();
            long columnLengthTmp = 0;
            List<KeyValuePair<string, DataType>> colNameTypeList = new List<KeyValuePair<string, DataType>>();
            long startColumnPos = br.BaseStream.Position;
            // Columns are read until the bytes consumed reach the header size. Each column is a
            // length-prefixed name followed by one type byte.
            while (columnLengthTmp < columnLength)
            {
                string columnName = br.ReadString();
                int cur_type = br.ReadByte();
                // Enum.Parse on the numeric string maps the byte to the member with that value, so
                // 7 yields Double. A number with no matching member falls through GetType to a
                // string column.
                DataType nDataType = (DataType)Enum.Parse(typeof(DataType), cur_type.ToString(), true);
                colNameTypeList.Add(new KeyValuePair<string, DataType>(columnName, nDataType));
                columnLengthTmp = br.BaseStream.Position - startColumnPos;
                // Column types come from GetType, so a DataTable column type may differ from the
                // type read from the wire, for example DateTime values stored as text.
                dt.Columns.Add(columnName, GetType(nDataType));
            }
            return colNameTypeList;

        }

        /// <summary>
        /// 提取数据
        /// </summary>
        private void ExtractSecuIndicator(BinaryReader br, List<KeyValuePair<string, DataType>> FColumnsType, DataTable dt)
        {
            // Reads one row. Column 0 is always the security code, and each later column is read
            // according to its declared type.
            DataRow drResult = null;
            string secucode = "";
            for (int i = 0; i < FColumnsType.Count; i++)
            {
                if (i == 0)
                {
                    try
                    {
                        secucode = br.ReadString();
                        // A code already present in rowDict reuses its row, so later values for
                        // that code land in the same row instead of a new one.
                        if (rowDict.ContainsKey(secucode))
                            drResult = rowDict[secucode];
                        else
                        {
                            drResult = dt.NewRow();
                            drResult[0] = secucode;
                            dt.Rows.Add(drResult);
                        }
                    }
                    catch
                    { }
                    // The code column is complete once the row is found or created; the value
                    // reads start at column 1.
                    continue;
                }
                string colName = FColumnsType[i].Key;
                switch (FColumnsType[i].Value)
                {
                    case DataType.String:
                        drResult[colName] = br.ReadString();
                        break;
                    // MinValue and MaxValue mark a missing value, so such cells are left unset and
                    // stay DBNull.
                    case DataType.Float:
                        float dbALL = br.ReadSingle();
                        if (dbALL != float.MinValue && dbALL != float.MaxValue)
                            drResult[colName] = dbALL;
                        break;
                    case DataType.Double:
                        double dbAll = br.ReadDouble();
                        if (dbAll != double.MinValue && dbAll != double.MaxValue)
                            drResult[colName] = dbAll;
                        break;
                    // A decimal is checked against the decimal sentinels, then converted to double
                    // and checked against the double sentinels before it is stored.
                    case DataType.Decimal:
                        decimal dec = br.ReadDecimal();
                        if (dec != decimal.MinValue && dec != decimal.MaxValue)
                        {
                            double dbDec = (double)dec;
                            if (dbDec != double.MinValue && dbDec != double.MaxValue)
                                drResult[colName] = dbDec;
                        }
                        break;
                    case DataType.Bool:
                        drResult[colName] = br.ReadBoolean();
                        break;
                    case DataType.Byte:
                        drResult[colName] = br.ReadByte();
                        break;
                    // Byte-array values are skipped by their Int32 length and never stored, which
                    // keeps the reader positioned on the next column.
                    case DataType.ByteArray:
                        int byteArrayLength = br.ReadInt32();
                        br.ReadBytes(byteArrayLength);
                        break;
                    case DataType.Char:
                        drResult[colName] = br.ReadChar().ToString();
                        break;
                    case DataType.Short:
                        short shortValue = br.ReadInt16();
                        if (shortValue != short.MinValue && shortValue != short.MaxValue)
                            drResult[colName] = shortValue;
                        break;
                    case DataType.Int:
                        int intValue = br.ReadInt32();
                        if (intValue != int.MinValue && intValue != int.MaxValue)
                            drResult[colName] = intValue;
                        break;
                    case DataType.Long:
                        long longValue = br.ReadInt64();
                        if (longValue != long.MinValue && longValue != long.MaxValue)
                            drResult[colName] = longValue;
                        break;
                    case DataType.UShort:
                        // UShort, UInt and ULong are read as unsigned values of the same width, and
                        // only their MaxValue marks a missing value.
                        ushort ushortValue = br.ReadUInt16();
                        if (ushortValue != ushort.MaxValue)
                            drResult[colName] = ushortValue;
                        break;
                    case DataType.UInt:
                        uint uintValue = br.ReadUInt32();
                        if (uintValue != uint.MaxValue)
                            drResult[colName] = uintValue;
                        break;
                    case DataType.ULong:
                        ulong ulongValue = br.ReadUInt64();
                        if (ulongValue != ulong.MaxValue)
                            drResult[colName] = ulongValue;
                        break;
                    // Dates arrive as text. Unparsable text leaves the cell empty, and parsed
                    // dates are written as yyyy-MM-dd strings.
                    case DataType.DateTime:
                        string dateTimeValue = br.ReadString();
                        DateTime _dt;
                        if (DateTime.TryParse(dateTimeValue, out _dt))
                            drResult[colName] = _dt.ToString("yyyy-MM-dd");
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a wire type to the column type of the DataTable. UshortDate, String, ByteArray and
        /// Stop all fall through to string.
        /// </summary>
        private Type GetType(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.Float:
                    return typeof(float);
                case DataType.Double:
                    return typeof(double);
                case DataType.Decimal:
                    return typeof(decimal);
                case DataType.Bool:
                    return typeof(bool);
                case DataType.Byte:
                    return typeof(byte);
                case DataType.Char:
                    return typeof(char);
                case DataType.Short:
                    return typeof(short);
                case DataType.Int:
                    return typeof(int);
                case DataType.Long:
                    return typeof(long);
                case DataType.UShort:
                    return typeof(ushort);
                case DataType.UInt:
                    return typeof(uint);
                case DataType.ULong:
                    return typeof(ulong);
                case DataType.DateTime:
                    return typeof(DateTime);
                default:
                    return typeof(string);
            }
        }
    }
}
