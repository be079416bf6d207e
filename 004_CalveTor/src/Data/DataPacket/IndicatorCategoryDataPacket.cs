using CalveTor.Data.DataCore.Analysis;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Tree;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// Asks the indicator service for the indicator catalogue of a browser type, from the root
    /// node given; as IndicatorLeafDataPacket, for the children of one node. The reply
    /// (IndicatorCategoryCollection list, JSON) is kept in IndicatorDataCore.
    /// </summary>
    public class IndicatorCategoryDataPacket : DataPacketBase
    {
        protected string _parentId;

        public IndicatorCategoryDataPacket(BrowserType browserType, string rootParentId)
        {
            RequestId = RequestType.IndicatorCategory;
            Browser_Type = browserType;
            _parentId = rootParentId;
        }

        public override string Coding()
        {
            // Command 5: the catalogue of one browser type under the root node, e.g. "5,STOCK@0";
            // command 6: the children of one node, e.g. "6,STOCK@101001".
            return ServiceRequest(string.Format("{0},{1}@{2}", RequestId == RequestType.IndicatorLeaf ? 6 : 5, Browser_Type, _parentId));
        }

        public override bool Decoding(byte[] bytes)
        {
            try
            {
                List<NodeData> nodes = ReplyNodes(bytes);
                if (nodes == null)
                    return false;
                if (RequestId == RequestType.IndicatorLeaf)
                    IndicatorDataCore.SetCategoryLeafList(_parentId, nodes);
                else
                    IndicatorDataCore.SetCategoryList(Browser_Type, nodes);
                return true;
            }
            catch (Exception ex)
            {
                LogUtility.LogTreeMessage("数据中心：指标" + (RequestId == RequestType.IndicatorLeaf ? "叶子节点" : "分类") + "解包失败," + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The indicator service request of the command (e.g. "5,STOCK@0").
        /// </summary>
        internal static string ServiceRequest(string command)
        {
            return "1001◎UniqueId◎IndicatorService◎[PreVersion]◎[NowVersion]◎" + command;
        }

        /// <summary>
        /// The tree nodes of a catalogue reply (IndicatorCategoryCollection list, JSON); null when
        /// the service answered nothing or "0".
        /// </summary>
        internal static List<NodeData> ReplyNodes(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0 || bytes[0] == 48)
                return null;
            return ToNodeList(JsonConvert.DeserializeObject<List<IndicatorCategoryCollection>>(Encoding.UTF8.GetString(bytes)));
        }

        /// <summary>
        /// The tree nodes of the collections, visible entries only, in their order.
        /// </summary>
        private static List<NodeData> ToNodeList(List<IndicatorCategoryCollection> collections)
        {
            List<NodeData> list = new List<NodeData>();
            if (collections == null)
                return list;
            foreach (IndicatorCategoryCollection collection in collections)
            {
                if (collection == null || collection.Children == null)
                    continue;
                foreach (IndicatorCategoryInfo info in collection.Children)
                {
                    if (info.ISVISIBLE == "0")
                        continue;
                    NodeData node = new NodeData();
                    node.Id = info.CATEGORYCODE;
                    node.ParentId = string.IsNullOrEmpty(info.PCATEGORYCODE) ? collection.PCATEGORYCODE : info.PCATEGORYCODE;
                    node.Name = info.CATEGORYNAME;
                    node.SortIndex = info.ORDERNUM;
                    node.HasLeaf = info.ISPCODE == 1;
                    node.IsCatalog = node.HasLeaf;
                    node.InnerCode = info.INDICATORCODE;
                    node.Info = info.INDDATATYPE;
                    list.Add(node);
                }
            }
            return list;
        }
    }
}
