// Stand-in for the terminal's EmBlockService library: the host's push of block changes. A push
// comes when the block manager stand-in (EmBlockMag's UserBlock) changes the user's blocks, or the
// host calls RaiseBlockTreeUpdated or RaiseBlockElementUpdated.
using System.Collections.Generic;

namespace EmBlockService
{
    public delegate void BlockTreeUpdateEventHandle(string addBlocks, string modifyBlocks, string deleteBlocks);

    public delegate void BlockElementUpdateEventHandle(string blockCd, List<string> lstUpdCodes, List<string> lstDelCodes);

    public interface IBlockService
    {
        event BlockTreeUpdateEventHandle OnBlockTreeUpdated;
        event BlockElementUpdateEventHandle OnBlockElementUpdated;
    }

    public class LocalBlockService : IBlockService
    {
        public event BlockTreeUpdateEventHandle OnBlockTreeUpdated;
        public event BlockElementUpdateEventHandle OnBlockElementUpdated;

        public void RaiseBlockTreeUpdated(string addBlocks, string modifyBlocks, string deleteBlocks)
        {
            var handler = OnBlockTreeUpdated;
            if (handler != null) handler(addBlocks, modifyBlocks, deleteBlocks);
        }

        public void RaiseBlockElementUpdated(string blockCd, List<string> updated, List<string> deleted)
        {
            var handler = OnBlockElementUpdated;
            if (handler != null) handler(blockCd, updated, deleted);
        }
    }
}
