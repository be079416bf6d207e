/*
 * Loads the leaf items of the board tree for a given set of board codes. Coding puts those codes
 * into an IN filter on RPT_BOND_BS_BOARDRELINFO. Decoding groups the returned rows by BOARD_CODE
 * and passes each group to IndicatorDataCore.SetBlockTreeLeafValue. StockCodeList exposes the same
 * list that was passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Tree;

namespace CalveTor.Data.DataPacket
{
    public class BlockTreeLeafDataDataPacket : DataPacketBase
    {
        private BrowserType browserType;
        private List<string> stockCodeList;
        public BlockTreeLeafDataDataPacket(BrowserType broType, List<string> stockCodeList)
        {
            this.RequestId    = RequestType.BlockTreeLeafData;
            this.browserType = broType;
            this.stockCodeList = stockCodeList;

        }
        public List<string> StockCodeList
        {
            get { return stockCodeList; }
        }

        public override string Coding()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("reportName=RPT_BOND_BS_BOARDRELINFO&columns=SECUCODE,SECURITY_NAME,BOARD_CODE,PARENT_CODE,ITEM_CODE,TYPE_CODE&quoteColumns=&filter=(BOARD_CODE in (");
            // Codes are joined with commas exactly as given, with no quoting added, and an empty
            // list yields BOARD_CODE in ().
            builder.Append(String.Join(",", stockCodeList.ToArray()));
            // The query excludes rows whose ITEM_CODE or SECUCODE is the text NULL and asks for
            // results sorted by ITEM_CODE.
            builder.Append("))(@ITEM_CODE<>\"NULL\")(@SECUCODE<>\"NULL\")&pageNumber=&pageSize=&sortTypes=1&sortColumns=ITEM_CODE&source=choice&client=SW");
            
            return builder.ToString();
        }

        public override bool Decoding(object data)
        {
                DataSet valueSet = data as DataSet;
                if (valueSet == null || valueSet.Tables.Count == 0) { LogUtility.LogTableMessage("数据中心：板块树目录，无数据  msgId=" + this.MsgId.ToString()); return true; }
                DataTable tradeTable = valueSet.Tables[0];
                Dictionary<string, List<NodeData>> dic = new  Dictionary<string, List<NodeData>>();

                foreach (DataRow row in tradeTable.Rows)
                {
                    NodeData node        = new NodeData();
                    node.Name            = row["SECURITY_NAME"].ToString();
                    node.Id              = row["ITEM_CODE"].ToString();
                    node.ParentId        = row["BOARD_CODE"].ToString();
                    // InnerCode and Info both take SECUCODE, so a leaf carries the same security
                    // code in both fields.
                    node.InnerCode       = row["SECUCODE"].ToString();
                    int no;
                    if (row["TYPE_CODE"] != null && int.TryParse(row["TYPE_CODE"].ToString(), out no))
                    {
                        node.Category = no;
                    }
                    if (row["SECUCODE"] != null)
                        node.Info    = row["SECUCODE"].ToString();
                    // Rows are bucketed by BOARD_CODE in reading order, e.g. rows for boards A, A,
                    // B give A two nodes and B one.
                    if (dic.ContainsKey(node.ParentId))
                    {
                        dic[node.ParentId].Add(node);
                    }
                    else
                    {
                        dic[node.ParentId] = new List<NodeData>() { node };
                    }
               
                }
                foreach (string parentId in dic.Keys)
                {
                    // Each board gets one call, receiving all of its leaves as a single list.
                    IndicatorDataCore.SetBlockTreeLeafValue(parentId, dic[parentId]);
                }
                // The logged count is the number of boards, not the number of leaf nodes, so it is
                // 2 in the example above.
                LogUtility.LogTableMessage("数据中心：-地区树-叶子节点个数：" + dic.Count);
         
                return true;
        }

        public override bool Decoding(byte[] bytes)
        {
            return base.Decoding(bytes);
        }
    }
}
