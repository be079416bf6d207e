/*
 * Builds the text request for block data: a "$-rpt" command naming EM_Stock_Info_Block, with the
 * security code and the block type codes joined by commas. The constructor sets the security code
 * to 000001.SZ, and the Code property can change it.
 */
using System.Collections.Generic;
using CalveTor.Data.DataCore;
using CalveTor.Global;

namespace CalveTor.Data.DataPacket
{
    public class BlockDataPacket : DataPacketBase
    {
        private List<string> blockCodeList;
        public string Code { get; set; }
        public BlockDataPacket(List<string> blockList)
        {
            this.Code = "000001.SZ";
            this.blockCodeList = blockList;
            this.RequestId = RequestType.BlockData;
        }
        public override string Coding()
        {
            string code = string.Format("$-rpt\r\n$name=EM_Stock_Info_Block\r\n$secucode={0}\r\n$BLKTYPE={1}", this.Code, string.Join(",", this.blockCodeList.ToArray()));
            return code;
        }
    }
}
