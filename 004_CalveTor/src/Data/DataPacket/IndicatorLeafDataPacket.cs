using CalveTor.Global;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// Asks the indicator service for the children of one catalogue node; they are kept in
    /// IndicatorDataCore under the parent code.
    /// </summary>
    public class IndicatorLeafDataPacket : IndicatorCategoryDataPacket
    {
        public IndicatorLeafDataPacket(string pCategoryCode, BrowserType browserType)
            : base(browserType, pCategoryCode)
        {
            RequestId = RequestType.IndicatorLeaf;
        }

        public string PCategoryCode
        {
            get { return _parentId; }
        }
    }
}
