/*
 * Builds a comparison request for financial indicators over several report dates and stocks. The
 * header command comes from the Fun request type. $name lists every indicator code, once per date
 * it appears under. $secucode groups stock codes by CategoryCode. Then one line per date and
 * indicator gives a $TableName and that indicator's parameters. Decoding is left to the base
 * class.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EmAppBase;
using EmBlockMag;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Global;

#endregion

namespace CalveTor.Data.DataPacket
{
    public class FinancialCompareDataPacket : DataPacketBase
    {
        private int reportType;
        private string money;
        private List<StockEntity> stockList;
        /// <summary>
        /// Report date to indicators for that date. Coding walks it in dictionary order, and null
        /// entries are skipped.
        /// </summary>
        private Dictionary<String, List<IndicatorEntity>> reportIndciatorDict;
        /// <summary>
        /// Category code to stock codes. It is filled during Coding and is not reset, so repeated
        /// Coding calls reuse the codes already gathered.
        /// </summary>
        private Dictionary<int, List<string>> categoryStockCodeDict = new Dictionary<int, List<string>>();
        private CommonEnumerators.IndicatorRequestType requestType;
        private string block_id;

        public Dictionary<string, List<IndicatorEntity>> ReportIndciatorDict
        {
            get { return reportIndciatorDict; }
        }

        public FinancialCompareDataPacket(List<StockEntity> stockCodeList, Dictionary<String, List<IndicatorEntity>> reportIndDict, int reportedType, string moneyType)
        {
            this.money = moneyType;
            this.reportType = reportedType;
            // Copies the caller's stocks into a private list; null or empty input leaves it empty.
            this.IniStockEntityList(stockCodeList);
            this.reportIndciatorDict = reportIndDict;
            this.RequestId = RequestType.FinanncialCompareData;
            this.requestType = CommonEnumerators.IndicatorRequestType.Fun;
        }

        /// <summary>
        ///     缓存传进来的股票列表
        /// </summary>
        private void IniStockEntityList(List<StockEntity> stockEntityList)
        {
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
        /// Appended as "_id" to every table name, so it must be set before Coding.
        /// </summary>
        public string BlockId
        {
            get { return this.block_id; }
            set { this.block_id = value; }
        }

        public override string Coding()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("$-{0}{1}", CommonEnumerators.GetIndicatorRequestTypeCmd(this.requestType), Environment.NewLine);
            List<string> indicatorlist = new List<string>();
            List<string> tablelist = new List<string>();
            foreach (String reportdate in this.reportIndciatorDict.Keys)
            {
                List<IndicatorEntity> inds = this.reportIndciatorDict[reportdate];
                foreach (IndicatorEntity ind in inds)
                {
                    if (ind == null)
                        continue;
                    indicatorlist.Add(ind.IndicatorCode);
                    List<string> paramlist = new List<string>();
                    // Table name is report date plus indicator code, plus "_" and the block id if
                    // set. Date D, code X and block B give "DX_B".
                    string key = reportdate + ind.IndicatorCode;
                    if (!string.IsNullOrEmpty(this.block_id))
                        key += "_" + this.block_id;
                    paramlist.Add(string.Format("$TableName={0}", key));
                    paramlist.AddRange(this.GetIndciatorParamsKVForFinicalCompare(ind, reportdate, this.reportType, this.money));
                    tablelist.Add(string.Join(",", paramlist.ToArray()));                    
                }                
            }
            sb.AppendFormat("$name={0}{1}", string.Join(",", indicatorlist.ToArray()), Environment.NewLine);
            foreach (StockEntity se in this.stockList)
            {
                // Groups stocks by category so $secucode reads "1:a,b#2:c" for stocks a and b in
                // category 1 and c in category 2.
                if (!categoryStockCodeDict.ContainsKey(se.CategoryCode))
                    categoryStockCodeDict[se.CategoryCode] = new List<string>();
                categoryStockCodeDict[se.CategoryCode].Add(se.StockCode);
            }
            // The stock list is emptied once its codes are moved into the category map.
            this.stockList.Clear();
            this.stockList.TrimExcess();
            List<string> categorylist = new List<string>();
            foreach (KeyValuePair<int, List<string>> kvp in categoryStockCodeDict)
            {
                categorylist.Add(string.Format("{0}:{1}", kvp.Key, string.Join(",", kvp.Value.ToArray())));
            }
            sb.AppendFormat("$secucode={0}{1}", string.Join("#", categorylist.ToArray()), Environment.NewLine);
            sb.Append(string.Join(Environment.NewLine, tablelist.ToArray()));
            // Table lines are joined with newlines. Trim drops the trailing newline after
            // $secucode when no indicator lines follow.
            return sb.ToString().Trim();
        }

        public override bool Decoding(byte[] bytes)
        {
            return base.Decoding(bytes);
        }

        private void Dispose()
        {
            if (this.stockList != null)
            {
                this.stockList.Clear();
                this.stockList.TrimExcess();
                this.stockList = null;
            }
            this.reportIndciatorDict = null;
        }
    }
}
