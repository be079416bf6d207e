/*
 * Fetches the board tree catalog, sorted by BOARD_CODE, and turns each row into a NodeData. The
 * whole list is then passed to IndicatorDataCore.SetBlockCategoryValue under the BrowserType given
 * to the constructor. The browser type is the only per-instance state, and the query string itself
 * is fixed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Tree;

namespace CalveTor.Data.DataPacket
{
    public class BlockTreeDataDataPacket : DataPacketBase
    {
        private BrowserType browserType;

        public BlockTreeDataDataPacket(BrowserType broType)
        {
            this.RequestId    = RequestType.BlockTreeData;
            this.browserType = broType;
        }

        public override string Coding()
        {
            string sqlStr = "reportName=RPT_BOND_BS_BOARDRELCATA&columns=BOARD_NAME,BOARD_CODE,PARENT_CODE,IS_LEAFTYPE,SECUCODE,TYPE_CODE&quoteColumns=&filter=&pageNumber=&pageSize=&sortTypes=1&sortColumns=BOARD_CODE&source=choice&client=SW";
            return sqlStr;
        }

        public override bool Decoding(object data)
        {
                DataSet valueSet = data as DataSet;
                if (valueSet == null || valueSet.Tables.Count == 0) { LogUtility.LogTableMessage("数据中心：板块树目录，无数据  msgId=" + this.MsgId.ToString()); return true; }
                // Only the first table of the reply is read, and any further tables are ignored.
                DataTable tradeTable = valueSet.Tables[0];
                List<NodeData> list = new List<NodeData>();

                foreach (DataRow row in tradeTable.Rows)
                {
                    NodeData node = new NodeData();
                    node.Name = row["BOARD_NAME"].ToString();
                    node.Id = row["BOARD_CODE"].ToString();
                    node.ParentId = row["PARENT_CODE"].ToString();
                    if (row["SECUCODE"] != null)
                        node.InnerCode = row["SECUCODE"].ToString();
                    // InnerCode falls back to the board code when SECUCODE is empty, e.g. SECUCODE
                    // "" with BOARD_CODE "B1" gives InnerCode "B1".
                    if (String.IsNullOrEmpty(node.InnerCode)) node.InnerCode = node.Id;
                    if (row["IS_LEAFTYPE"] != null)
                    {
                        string isAbstractTrade = row["IS_LEAFTYPE"].ToString();
                        // Only the exact text "1" marks a node as having leaves, and any other
                        // value leaves HasLeaf false.
                        node.HasLeaf = isAbstractTrade == "1";
                    }
                    // Nodes with leaves are also flagged as catalogs, while other nodes keep
                    // whatever IsCatalog value NodeData starts with.
                    if (node.HasLeaf) node.IsCatalog = true;
                    int no;
                    // A TYPE_CODE that does not parse as an integer leaves Category unchanged, and
                    // the row is still added.
                    if (row["TYPE_CODE"] != null && int.TryParse(row["TYPE_CODE"].ToString(), out no))
                    {
                        node.Category = no;
                    }
                    list.Add(node);
                }
                IndicatorDataCore.SetBlockCategoryValue(browserType, list);
                return true;
        }

        public override bool Decoding(byte[] bytes)
        {
            return base.Decoding(bytes);
        }
    }
}
