using CalveTor.Data.DataCore.Analysis;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Tree;
using System;
using System.Collections.Generic;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// Asks the indicator service for the children of one catalogue node. The reply
    /// (IndicatorCategoryCollection list, JSON) is kept in IndicatorDataCore under the parent code.
    /// </summary>
    public class IndicatorLeafDataPacket : DataPacketBase
    {
        private string _pCategoryCode;
        private BrowserType _browserType;

        public IndicatorLeafDataPacket(string pCategoryCode, BrowserType browserType)
        {
            RequestId = RequestType.IndicatorLeaf;
            Browser_Type = browserType;
            _pCategoryCode = pCategoryCode;
            _browserType = browserType;
        }

        public string PCategoryCode
        {
            get { return _pCategoryCode; }
        }

        public override string Coding()
        {
            // Command 6: the children of one node, e.g. "6,STOCK@101001".
            return IndicatorCategoryDataPacket.ServiceRequest(string.Format("6,{0}@{1}", _browserType, _pCategoryCode));
        }

        public override bool Decoding(byte[] bytes)
        {
            try
            {
                List<NodeData> nodes = IndicatorCategoryDataPacket.ReplyNodes(bytes);
                if (nodes == null)
                    return false;
                IndicatorDataCore.SetCategoryLeafList(_pCategoryCode, nodes);
                return true;
            }
            catch (Exception ex)
            {
                LogUtility.LogTreeMessage("数据中心：指标叶子节点解包失败," + ex.Message);
                return false;
            }
        }
    }
}
