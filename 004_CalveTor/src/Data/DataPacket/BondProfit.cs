/*
 * Requests the curve list report RPT_BOND_ZZSYLQX_CODELIST with its STR_CURVE_CODE and
 * STR_CURVE_NAME columns. Each code and its name are stored in the map returned by
 * IndicatorDataCore.GetBondProfit(). Coding builds the query, and Decoding writes the reply
 * straight into that map.
 */
using System;
using System.Data;
using System.Text;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using static CalveTor.Data.Define.CommonEnumerators;
using CalveTor.Global;
using System.Web;
using CalveTor.Data.DataCore;

namespace CalveTor.Data.DataPacket
{
    public class BondProfit: DataPacketBase
    {
        private IndicatorRequestType _requestDataType;
        public IndicatorRequestType RequestDataType
        {
            get { return _requestDataType; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public BondProfit()
        {
            this._requestDataType = IndicatorRequestType.Report;
            this.RequestId        = RequestType.BondProfit;
        }

        public override string Coding()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}={1}", CommonEnumerators.GetIndicatorRequestTypeCmd(_requestDataType), "RPT_BOND_ZZSYLQX_CODELIST");
            builder.Append("&columns=STR_CURVE_CODE,STR_CURVE_NAME&quoteColumns=&filter=&pageNumber=&pageSize=&sortTypes=&sortColumns=");

            return builder.ToString();
        }

        public override bool Decoding(object data)
        {
            DataSet valueSet = data as DataSet;
            // A missing or empty reply is logged and returns true, and the map is not touched.
            if (valueSet == null || valueSet.Tables.Count == 0) { LogUtility.LogTableMessage("数据中心：板块成份剔除跨市场 数据返回，无数据  msgId=" + this.MsgId.ToString()); return true; }

            foreach (DataTable tb in valueSet.Tables)
            {
                // Only tables named with the report prefix are read, and all others are skipped.
                if (!tb.TableName.StartsWith("RPT_BOND_ZZSYLQX_CODELIST")) continue;

                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    // Columns are read by position, so this depends on the reply keeping the
                    // requested order, with the code first and the name second.
                    string code = tb.Rows[i][0].ToString();
                    string name = tb.Rows[i][1].ToString();
                    // A code that appears again overwrites the earlier name.
                    IndicatorDataCore.GetBondProfit()[code] = name;
                }
            }

            return true;
        }
    }
}
