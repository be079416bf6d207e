// Stand-in for the terminal's EmBlockService library: the host's push of block changes. Nothing
// on this machine changes blocks behind the page, so a push comes only when the host calls
// RaiseBlockTreeUpdated or RaiseBlockElementUpdated.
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
