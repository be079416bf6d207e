/*
 * Arranges the terminal's portfolio entries into a parent-first tree, turns them into tree nodes,
 * and looks up their holdings. GetCombina orders the entries so every parent comes before its
 * children. GetNodesByIdForCombina relies on that order to collect a whole subtree in one pass.
 * QueryCombinaElements fetches the holdings of many portfolios with one RPT_PORTFOLIO_HOLDING
 * query; both the asynchronous element request and the code-list helpers are built on it.
 */
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Tree;
using EmHost;
using PortfolioNodeType = CalveTor.UI.Module.Analysis.Tree.PortfolioNodeType;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CalveTor.Data.DataCore
{
    /// <summary>
    /// The user's portfolios (combinations): the list comes from the terminal, the holdings from
    /// the data service (RPT_PORTFOLIO_HOLDING).
    /// </summary>
    public partial class DataCore
    {
        /// <summary>
        /// The portfolios whose parent is in the list (or at the top, parent 0), parents first.
        /// </summary>
        public List<PortfolioEntry> GetCombina(List<PortfolioEntry> portfolioList)
        {
            List<PortfolioEntry> result = new List<PortfolioEntry>();
            if (portfolioList == null)
                return result;
            // Ids already placed in the result; an entry is placed only once its parent's id is
            // here or its parent is 0.
            HashSet<int> added = new HashSet<int>();
            List<PortfolioEntry> pending = portfolioList.Where(p => p != null).ToList();
            bool progress = true;
            // Repeats passes until a pass places nothing, so entries whose parent never appears,
            // or which wait on each other in a cycle, are left out instead of looping forever.
            // Example: B(id 2, parent 1) listed before A(id 1, parent 0) is skipped in pass one,
            // where A is placed, and is placed in pass two; C(parent 9) is never placed.
            while (pending.Count > 0 && progress)
            {
                progress = false;
                // Iterates a copy because entries are removed from pending inside the loop.
                foreach (PortfolioEntry entry in pending.ToList())
                {
                    if (entry.parentId != 0 && !added.Contains(entry.parentId))
                        continue;
                    result.Add(entry);
                    added.Add(entry.id);
                    pending.Remove(entry);
                    progress = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The portfolio group and everything under it.
        /// </summary>
        public List<PortfolioEntry> GetNodesByIdForCombina(int groupId, List<PortfolioEntry> portfolioList)
        {
            List<PortfolioEntry> result = new List<PortfolioEntry>();
            if (portfolioList == null)
                return result;
            // Seeding groupId means its children are collected even when no entry has that id.
            HashSet<int> ids = new HashSet<int>() { groupId };
            // A single pass is enough because GetCombina puts each parent before its children, so
            // a parent's id is in ids before any child is checked.
            foreach (PortfolioEntry entry in GetCombina(portfolioList))
            {
                if (entry.id == groupId || ids.Contains(entry.parentId))
                {
                    ids.Add(entry.id);
                    result.Add(entry);
                }
            }
            return result;
        }

        /// <summary>
        /// Tree nodes of the portfolios: groups are catalogues, portfolios and accounts are leaves
        /// whose Info names their kind.
        /// </summary>
        public List<NodeData> SplitCombina(List<PortfolioEntry> portfolioList)
        {
            List<NodeData> list = new List<NodeData>();
            if (portfolioList == null)
                return list;
            foreach (PortfolioEntry entry in portfolioList)
            {
                if (entry == null)
                    continue;
                NodeData node = new NodeData();
                node.Id = entry.id.ToString();
                node.ParentId = entry.parentId.ToString();
                node.Name = entry.name;
                // Id, InnerCode and code all carry the same numeric id string.
                node.InnerCode = node.Id;
                node.code = node.Id;
                node.IsCombina = true;
                // Info holds the enum member's name, while NodeType is converted by numeric value,
                // so both enums must give each kind the same number.
                node.Info = entry.nodeType.ToString();
                node.NodeType = (PortfolioNodeType)(int)entry.nodeType;
                // A node is a catalogue whenever any entry names it as its parent; this scans the
                // whole list once for each entry.
                node.IsCatalog = portfolioList.Any(p => p != null && p.parentId == entry.id);
                list.Add(node);
            }
            return list;
        }

        /// <summary>
        /// SplitCombina for the block tree, where the portfolios hang under the node "-1000E".
        /// </summary>
        public List<NodeData> SplitCombinaForBlock(List<PortfolioEntry> portfolioList, bool isBrowser)
        {
            List<NodeData> list = SplitCombina(portfolioList);
            foreach (NodeData node in list)
            {
                // Only top-level entries are re-parented; deeper nodes keep their own parents.
                if (node.ParentId == "0")
                    node.ParentId = "-1000E";
            }
            return list;
        }

        /// <summary>
        /// Holdings of the portfolios, by portfolio id.
        /// </summary>
        private Dictionary<string, List<StockEntity>> QueryCombinaElements(List<string> portfolioIds)
        {
            Dictionary<string, List<StockEntity>> result = new Dictionary<string, List<StockEntity>>();
            if (portfolioIds == null || portfolioIds.Count == 0)
                return result;
            // Every requested id gets a list up front, so ids with no holdings, or a failed query,
            // still yield empty lists.
            foreach (string id in portfolioIds)
                result[id] = new List<StockEntity>();
            DataTable table = QueryReport("RPT_PORTFOLIO_HOLDING", "PORTFOLIO_ID," + SecurityColumns, InFilter("PORTFOLIO_ID", portfolioIds));
            if (table == null)
                return result;
            foreach (DataRow row in table.Rows)
            {
                string id = Cell(row, "PORTFOLIO_ID");
                // Rows for ids that were not requested still get their own list.
                if (!result.ContainsKey(id))
                    result[id] = new List<StockEntity>();
                result[id].Add(ToStockEntity(row));
            }
            return result;
        }

        /// <summary>
        /// Holdings of the portfolio; BlockElementsDataReceived gets them as a combination block.
        /// </summary>
        public void _GetCombinaElement(int portfolioId, string nodeType, uint chartId, string id)
        {
            RunAsync("组合成分", delegate
            {
                string code = portfolioId.ToString();
                List<StockEntity> list;
                QueryCombinaElements(new List<string>() { code }).TryGetValue(code, out list);
                // Reads the event into a local so that an unsubscribe between the null check and
                // the call cannot null it.
                EventHandler<BlockElementsEventArgs> handler = BlockElementsDataReceived;
                if (handler != null)
                    Reply(delegate { handler(this, new BlockElementsEventArgs { Id = id, BlockCode = code, ChartId = chartId, StockList = list ?? new List<StockEntity>(), IsCombina = true, CombinaElmentType = nodeType }); });
            });
        }

        /// <summary>
        /// Maps each portfolio id to the security codes of its holdings.
        /// </summary>
        public Dictionary<string, List<string>> GetCombineStockCodeDict(List<string> portfolioIds)
        {
            return CodesOf(QueryCombinaElements(portfolioIds));
        }

        public List<string> GetCombineStockCodeList(List<string> portfolioIds)
        {
            // Flattens every portfolio's codes; Distinct keeps a code held by several portfolios
            // once, at its first position.
            return GetCombineStockCodeDict(portfolioIds).Values.SelectMany(l => l).Distinct().ToList();
        }
    }
}
