/*
 * Holds a chart's result table, title, date range and security code, and Clone copies every
 * property into a new instance. Strings and dates are assigned over directly, while the table is
 * copied.
 */
using System;

namespace CalveTor.Data.DataPacket
{
    public class BondInDataPacket : ICloneable
    {
        public string ChartID { get; set; }
        public System.Data.DataTable ResultData { get; set; }
        public string TitleName { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string SecCode { get; set; }

        public bool isValueData { get; set; }

        /// <summary>
        /// ResultData is copied with DataTable.Copy, structure and rows together, so editing the
        /// clone leaves the original untouched.
        /// </summary>
        public object Clone()
        {
            BondInDataPacket inPacket = new BondInDataPacket();
            inPacket.ChartID = this.ChartID;
            // A null table stays null in the clone instead of being copied.
            inPacket.ResultData = this.ResultData == null ? null : this.ResultData.Copy();
            inPacket.TitleName = this.TitleName;
            inPacket.Start = this.Start;
            inPacket.End = this.End;
            inPacket.SecCode = this.SecCode;
            inPacket.isValueData = this.isValueData;
            return inPacket;
        }
    }
}
