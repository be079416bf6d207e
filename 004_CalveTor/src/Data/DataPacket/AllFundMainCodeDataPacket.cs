/*
 * Requests the report RPT_POFD_SF_CORRECODE, limited to rows with IS_CORRESCODE=1, and loads the
 * reply into IndicatorTableDataCore.AllFundMainStockCode, keyed by SECUCODE with CORRESCODE as the
 * value. Coding builds the query string and Decoding reads the returned DataSet. The only state
 * the packet holds is the Report request type fixed in the constructor.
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
using System.Linq;

namespace CalveTor.Data.DataPacket
{
    public class AllFundMainCodeDataPacket : DataPacketBase
    {

        private IndicatorRequestType _requestDataType;
        public IndicatorRequestType RequestDataType
        {
            get { return _requestDataType; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AllFundMainCodeDataPacket()
        {
            this._requestDataType = IndicatorRequestType.Report;
            this.RequestId        = RequestType.FundMainCode;
        }

        public override string Coding()
        {
            StringBuilder builder = new StringBuilder();
            // The command key comes from the Report request type, so the query starts with that
            // key followed by =RPT_POFD_SF_CORRECODE.
            builder.AppendFormat("{0}={1}", CommonEnumerators.GetIndicatorRequestTypeCmd(_requestDataType), "RPT_POFD_SF_CORRECODE");
            builder.Append("&columns=SECUCODE,CORRESCODE,IS_CORRESCODE,SECURITY_CODE,SECURITY_INNER_CODE,SECURITY_NAME_ABBR&quoteColumns=&filter=(IS_CORRESCODE=");
            builder.Append("1");
            builder.Append(")&pageNumber=1&pageSize=&sortTypes=&sortColumns=&source=CHOICE&client=SW");

            return builder.ToString();
        }

        public override bool Decoding(object data)
        {
            DataSet valueSet = data as DataSet;
            // A missing or empty reply is logged but still returns true, and the map is left
            // unchanged.
            if (valueSet == null || valueSet.Tables.Count == 0) { LogUtility.LogTableMessage("数据中心：板块成份剔除跨市场 数据返回，无数据  msgId=" + this.MsgId.ToString()); return true; }

            foreach (DataTable tb in valueSet.Tables)
            {
                // Tables whose names lack the report prefix are skipped, so only matching tables
                // feed the map.
                if (!tb.TableName.StartsWith("RPT_POFD_SF_CORRECODE")) continue;

                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    string code = tb.Rows[i]["SECUCODE"].ToString();
                    string name = tb.Rows[i]["CORRESCODE"].ToString();
                    // Assignment by index overwrites, so a SECUCODE seen twice keeps the
                    // CORRESCODE from the last row read.
                    IndicatorTableDataCore.AllFundMainStockCode[code] = name;
                }
            }

            return true;
        }
    }
}
