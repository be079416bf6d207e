/*
 * Asks the report service which of a set of stock codes are marked in RPT_BOND_CULLING_MARKET and
 * collects the codes it returns. The constructor copies each entity's StockCode, Coding turns
 * those codes into a single query string, and Decoding fills markedCodeList, which callers read
 * through MarkCodeList.
 */
using CalveTor.Data.Define;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// 板块剔除跨市场数据请求包
    /// </summary>
    public class BlockExcludingCrossMarketDataPacket : DataPacketBase
    {
        public CommonEnumerators.IndicatorRequestType RequestDataType
        {
            get { return _requestDataType; }
        }

        public List<string> MarkCodeList
        {
            get { return markedCodeList; }
        }

        private CommonEnumerators.IndicatorRequestType _requestDataType;   // 请求数据类型

        private List<string> stockList;

        private List<string> markedCodeList;

        /// <summary>
        /// Only StockCode is kept. A null list, or a null entry in it, throws here.
        /// </summary>
        public BlockExcludingCrossMarketDataPacket(List<StockEntity> stockEntityList)
        {
            markedCodeList = new List<string>();
            stockList = new List<string>();
            for (int i = 0; i < stockEntityList.Count; i++)
            {
                stockList.Add(stockEntityList[i].StockCode);
            }
            _requestDataType = CommonEnumerators.IndicatorRequestType.Report;
            RequestId = RequestType.BlockCorssMarked;
        }

    /// <summary>
    /// For codes A and B the filter reads (secucode="A,B")(number1=1). The request asks for the
    /// SECUCODE and IS_CULLING columns, sorted by SECUCODE, with page number and size left empty.
    /// </summary>
    public override string Coding()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}={1}", CommonEnumerators.GetIndicatorRequestTypeCmd(_requestDataType), "RPT_BOND_CULLING_MARKET");
            sb.Append("&columns=SECUCODE,IS_CULLING&quoteColumns=&filter=(secucode=\"");
            sb.Append(string.Join(",", stockList.ToArray()));
            sb.Append("\")(number1=1)&pageNumber=&pageSize=&sortTypes=1&sortColumns=SECUCODE");
            return sb.ToString();
        }

        /// <summary>
        /// Always returns true. An empty or non-DataSet response keeps the previous list; otherwise
        /// a new list replaces it, so a reference obtained earlier from MarkCodeList does not see
        /// the new codes.
        /// </summary>
        public override bool Decoding(object data)
        {
            DataSet set = data as DataSet;
            if (set == null || set.Tables.Count == 0)
            {
                LogUtility.LogTableMessage("数据中心：板块成份剔除跨市场 数据返回，无数据  msgId=" + MsgId);
                return true;
            }
            markedCodeList = new List<string>();
            foreach (DataTable table in set.Tables)
            {
                LogUtility.LogTableMessage("数据中心：板块成份剔除跨市场 TableName=" + table.TableName);
                // Only tables whose name starts with the report name count. Column 0 of each row
                // is taken as the code, and rows from several matching tables are appended, with
                // duplicates kept.
                if (!table.TableName.StartsWith("RPT_BOND_CULLING_MARKET"))
                    continue;
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    markedCodeList.Add(table.Rows[i][0].ToString());
                }
            }
            return true;
        }

    }
}
