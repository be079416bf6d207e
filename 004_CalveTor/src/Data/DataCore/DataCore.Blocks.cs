using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Tree;
using EmHost;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;

namespace CalveTor.Data.DataCore
{
    /// <summary>
    /// Blocks and securities: block trees and members come from the data service's reports
    /// (RPT_BLOCK_TREE, RPT_BLOCK_ELEMENT) and are kept here; securities from the terminal's table.
    /// </summary>
    public partial class DataCore
    {
        /// <summary>
        /// Members of each block received: block code, then security code to entity.
        /// </summary>
        public Dictionary<string, Dictionary<string, StockEntity>> BlockCodeStockDict = new Dictionary<string, Dictionary<string, StockEntity>>();

        // Every block tree node received, by id, and the ids under the user's own blocks (".U").
        private readonly Dictionary<string, NodeData> _blockNodeDict = new Dictionary<string, NodeData>();
        private readonly HashSet<string> _selfBlockIdSet = new HashSet<string>();

        public event EventHandler<BlockElementsEventArgs> BlockElementsDataReceived;
        public event EventHandler<BlockElementsEventArgs> FilterBlockElementsCompleted;
        public event Action<TemplateBlockElementsEventArgs> TemlpateBlockElementsReceived;

        #region 数据服务
        private static DorsaTec.DataQuery DataQuery
        {
            get { return EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>().DataQuery; }
        }

        /// <summary>
        /// A report of the data service, by name, columns and filter; null when there is none.
        /// </summary>
        private static DataTable QueryReport(string reportName, string columns, string filter)
        {
            string request = string.Format("reportName={0}&columns={1}&quoteColumns=&filter={2}&pageNumber=&pageSize=&sortTypes=&sortColumns=&source=choice&client=SW",
                reportName, columns, filter);
            DataSet ds = DataQuery.QueryDataSet(request);
            if (ds == null || ds.Tables.Count == 0)
                return null;
            return ds.Tables[0];
        }

        /// <summary>
        /// A filter "(FIELD in ("a","b"))".
        /// </summary>
        private static string InFilter(string field, IEnumerable<string> values)
        {
            return "(" + field + " in (" + string.Join(",", values.Select(v => "\"" + v + "\"").ToArray()) + "))";
        }

        private static string Cell(DataRow row, string column)
        {
            if (!row.Table.Columns.Contains(column) || row[column] == DBNull.Value)
                return string.Empty;
            return row[column].ToString();
        }

        // On a pool thread of RunAsync: the SynchronizationContext of the thread that made its request.
        [ThreadStatic]
        private static SynchronizationContext _replyContext;

        private static void RunAsync(string name, Action action)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            ThreadPool.QueueUserWorkItem(delegate
            {
                _replyContext = context;
                Try(name, action);
            });
        }

        private static void Try(string name, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + name + " " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Calls the page's callback or raises its event on the thread that made the request,
        /// posted to its SynchronizationContext as ConnectManager's replies are; here when it had none.
        /// </summary>
        private static void Reply(Action reply)
        {
            if (_replyContext == null)
                reply();
            else
                _replyContext.Post(state => Try("回复", reply), null);
        }
        #endregion

        #region 证券
        private const string SecurityColumns = "SECUCODE,SECURITY_NAME_ABBR,CATEGORY_CODE,PUBLISH_CODE,INNER_CODE";

        private static StockEntity ToStockEntity(DataRow row)
        {
            StockEntity entity = new StockEntity();
            entity.StockCode = Cell(row, "SECUCODE");
            entity.StockName = Cell(row, "SECURITY_NAME_ABBR");
            int number;
            if (int.TryParse(Cell(row, "CATEGORY_CODE"), out number))
                entity.CategoryCode = number;
            if (int.TryParse(Cell(row, "PUBLISH_CODE"), out number))
                entity.PublishCode = number;
            entity.InnerCode = Cell(row, "INNER_CODE");
            return entity;
        }

        /// <summary>
        /// The securities named by the codes (separated by ','), from the terminal's security table.
        /// </summary>
        public List<StockEntity> GetStockEntityList(string codes)
        {
            List<StockEntity> list = new List<StockEntity>();
            if (string.IsNullOrEmpty(codes))
                return list;
            List<string> codeList = new List<string>(codes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (KwItemCpy item in CppDllimport.GetKwItems(codeList))
            {
                if (string.IsNullOrEmpty(item.code))
                    continue;
                StockEntity entity = new StockEntity();
                entity.StockCode = item.code;
                entity.StockName = item.name;
                entity.PublishCode = item.id;
                entity.CategoryCode = item.type;
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// Completes the entities of the dictionary (name, category and publish code) from the
        /// terminal's security table.
        /// </summary>
        public void GetStockEntityByCode(Dictionary<string, StockEntity> stockDict)
        {
            if (stockDict == null || stockDict.Count == 0)
                return;
            List<StockEntity> list = GetStockEntityList(string.Join(",", stockDict.Keys.ToArray()));
            foreach (StockEntity found in list)
            {
                StockEntity entity;
                if (!stockDict.TryGetValue(found.StockCode, out entity) || entity == null)
                {
                    stockDict[found.StockCode] = found;
                    continue;
                }
                if (string.IsNullOrEmpty(entity.StockName)) entity.StockName = found.StockName;
                if (entity.CategoryCode == 0) entity.CategoryCode = found.CategoryCode;
                if (entity.PublishCode == 0) entity.PublishCode = found.PublishCode;
            }
        }

        /// <summary>
        /// Main fund codes and names, as the fund main code packet brought them.
        /// </summary>
        public Dictionary<string, string> GetAllFundMainCode()
        {
            return IndicatorTableDataCore.AllFundMainStockCode;
        }

        public Dictionary<string, string> GetBondProfit()
        {
            return IndicatorDataCore.GetBondProfit();
        }
        #endregion

        #region 板块树
        private const string BlockTreeColumns = "BOARD_NAME,BOARD_CODE,PARENT_CODE,IS_LEAFTYPE,SECUCODE,TYPE_CODE,CATEGORY";

        /// <summary>
        /// Block tree nodes of the report rows, recorded for IsSelf and the code look-ups.
        /// </summary>
        private List<NodeData> ToBlockNodes(DataTable table)
        {
            List<NodeData> list = new List<NodeData>();
            if (table == null)
                return list;
            lock (_blockNodeDict)
            {
                foreach (DataRow row in table.Rows)
                {
                    NodeData node = new NodeData();
                    node.Id = Cell(row, "BOARD_CODE");
                    node.Name = Cell(row, "BOARD_NAME");
                    node.ParentId = Cell(row, "PARENT_CODE");
                    node.InnerCode = Cell(row, "SECUCODE");
                    if (string.IsNullOrEmpty(node.InnerCode))
                        node.InnerCode = node.Id;
                    node.HasLeaf = Cell(row, "IS_LEAFTYPE") == "1";
                    node.IsCatalog = node.HasLeaf;
                    int category;
                    if (int.TryParse(Cell(row, "TYPE_CODE"), out category))
                        node.Category = category;
                    node.Info = node.InnerCode;
                    list.Add(node);
                    _blockNodeDict[node.Id] = node;
                    if (node.Id.EndsWith(".U") || node.ParentId.EndsWith(".U") || _selfBlockIdSet.Contains(node.ParentId))
                        _selfBlockIdSet.Add(node.Id);
                }
            }
            return list;
        }

        /// <summary>
        /// The block trees of the categories asked ("0.D", "-100.U", "-10.C", "15"...), or the
        /// subtree under ChildCategoryCode; the callback gets the nodes on the thread that asked.
        /// </summary>
        public void GetBlockTreeListAsync(BlockCatRequestEntity request, Action<List<NodeData>> callback)
        {
            if (request == null)
                return;
            RunAsync("板块树", delegate
            {
                string filter = !string.IsNullOrEmpty(request.ChildCategoryCode)
                    ? InFilter("PARENT_CODE", new string[] { request.ChildCategoryCode })
                    : InFilter("CATEGORY", request.CategoryList ?? new List<string>());
                List<NodeData> list = ToBlockNodes(QueryReport("RPT_BLOCK_TREE", BlockTreeColumns, filter));
                for (List<NodeData> level = list; !string.IsNullOrEmpty(request.ChildCategoryCode) && level.Count > 0; list.AddRange(level))
                    level = ToBlockNodes(QueryReport("RPT_BLOCK_TREE", BlockTreeColumns, InFilter("PARENT_CODE", level.Select(n => n.Id))));
                if (callback != null)
                    Reply(delegate { callback(list); });
            });
        }

        public void GetBlockTreeListAsyncNew(BlockCatRequestEntity request, Action<List<NodeData>> callback)
        {
            if (request != null)
            {
                List<NodeData> cached = request.CategoryList == null ? null : IndicatorDataCore.GetBlockCategoryValue(request.Browser);
                if (cached != null && cached.Count > 0 && string.IsNullOrEmpty(request.ChildCategoryCode))
                {
                    if (callback != null)
                        RunAsync("板块树", delegate { Reply(delegate { callback(cached); }); });
                    return;
                }
            }
            GetBlockTreeListAsync(request, delegate(List<NodeData> list)
            {
                if (request != null && string.IsNullOrEmpty(request.ChildCategoryCode))
                    IndicatorDataCore.SetBlockCategoryValue(request.Browser, list);
                if (callback != null)
                    callback(list);
            });
        }

        /// <summary>
        /// The nodes under the block id.
        /// </summary>
        public void GetBlockCategoryByBlockId(string blockId, Action<List<NodeData>> callback)
        {
            BlockCatRequestEntity request = new BlockCatRequestEntity();
            request.ChildCategoryCode = blockId;
            GetBlockTreeListAsync(request, callback);
        }

        /// <summary>
        /// The children of a catalogue node, kept as its leaves.
        /// </summary>
        public void GetBlockCatalogLeaf(string innerCode, Action<List<NodeData>> callback)
        {
            BlockCatRequestEntity request = new BlockCatRequestEntity();
            request.ChildCategoryCode = innerCode;
            GetBlockTreeListAsync(request, delegate(List<NodeData> list)
            {
                IndicatorDataCore.SetBlockTreeLeafValue(innerCode, list);
                if (callback != null)
                    callback(list);
            });
        }

        /// <summary>
        /// The block tree the block tree packet brought for the browser type.
        /// </summary>
        public List<NodeData> GetBlockTreeCategory(BrowserType browserType)
        {
            List<NodeData> list = IndicatorDataCore.GetBlockCategoryValue(browserType);
            if (list != null)
                lock (_blockNodeDict)
                    foreach (NodeData node in list)
                        _blockNodeDict[node.Id] = node;
            return list;
        }

        /// <summary>
        /// The leaves the block leaf packet brought for the node.
        /// </summary>
        public List<NodeData> GetBlockTreeLeafData(string id)
        {
            return IndicatorDataCore.GetBlockTreeLeafValue(id);
        }

        /// <summary>
        /// True for the lists whose members are asked by the list's own code: the ".D", ".U" and ".C"
        /// codes (系统板块, 我的板块, 条件选股) and every node received under the user's own blocks.
        /// </summary>
        public bool IsSelf(string id)
        {
            if (string.IsNullOrEmpty(id))
                return false;
            if (id.EndsWith(".D") || id.EndsWith(".U") || id.EndsWith(".C"))
                return true;
            lock (_blockNodeDict)
                return _selfBlockIdSet.Contains(id);
        }

        private NodeData FindBlockNode(Func<NodeData, bool> match)
        {
            lock (_blockNodeDict)
                return _blockNodeDict.Values.FirstOrDefault(match);
        }

        /// <summary>
        /// The block of the inner code, from the block trees received, else from the terminal's
        /// block table.
        /// </summary>
        public BkDataCpy GetBlockDataByInnerCode(string innerCode)
        {
            NodeData node = FindBlockNode(n => n.InnerCode == innerCode || n.Id == innerCode);
            if (node == null)
                return CppDllimport.GetBlock(innerCode);
            BkDataCpy data = new BkDataCpy();
            data.code = node.Id;
            data.name = node.Name;
            data.bkinnercode = node.InnerCode;
            return data;
        }

        /// <summary>
        /// Inner code of the block code; empty when the block is unknown.
        /// </summary>
        public string GetBlockInnerCodeByCode(string code)
        {
            NodeData node = FindBlockNode(n => n.Id == code);
            return node == null ? string.Empty : node.InnerCode;
        }

        /// <summary>
        /// Publish code (block code) of the inner code, from the block trees received, else from
        /// the terminal's block table; empty when the block is unknown.
        /// </summary>
        public string GetBlockPublishCodeByInnerCode(string innerCode)
        {
            NodeData node = FindBlockNode(n => n.InnerCode == innerCode || n.Id == innerCode);
            return node == null ? CppDllimport.GetBlock(innerCode).code ?? string.Empty : node.Id;
        }

        /// <summary>
        /// The description of the block, from the block service (BlockDesc JSON); empty when none.
        /// </summary>
        public string GetBlockDesc(string blockId)
        {
            if (string.IsNullOrEmpty(blockId))
                return string.Empty;
            byte[] bytes = DataQuery.QueryBytes(string.Format("1001◎UniqueId◎BlockService◎[PreVersion]◎[NowVersion]◎desc,{0}", blockId));
            if (bytes == null || bytes.Length == 0)
                return string.Empty;
            BlockDesc desc = Newtonsoft.Json.JsonConvert.DeserializeObject<BlockDesc>(Encoding.UTF8.GetString(bytes));
            if (desc == null || !desc.Status || desc.Data == null || desc.Data.Count == 0)
                return string.Empty;
            return desc.Data[0].Explain;
        }

        /// <summary>
        /// Records a block request in the terminal's usage log.
        /// </summary>
        public void BlockSearchBuriedInformation(BrowserType browserType, string blockCode)
        {
            LogUtility.LogTableMessage("数据中心：板块请求 " + browserType + " " + blockCode);
        }
        #endregion

        #region 板块成分
        private const string ElementColumns = "BOARD_CODE,SECUCODE,SECURITY_NAME_ABBR,CATEGORY_CODE,PUBLISH_CODE,INNER_CODE";

        /// <summary>
        /// Members of the blocks, by block code, kept in BlockCodeStockDict.
        /// </summary>
        private Dictionary<string, List<StockEntity>> QueryBlockElements(List<string> blockCodes)
        {
            Dictionary<string, List<StockEntity>> result = new Dictionary<string, List<StockEntity>>();
            if (blockCodes == null || blockCodes.Count == 0)
                return result;
            foreach (string code in blockCodes)
                result[code] = new List<StockEntity>();
            DataTable table = QueryReport("RPT_BLOCK_ELEMENT", ElementColumns, InFilter("BOARD_CODE", blockCodes));
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    string block = Cell(row, "BOARD_CODE");
                    if (!result.ContainsKey(block))
                        result[block] = new List<StockEntity>();
                    result[block].Add(ToStockEntity(row));
                }
            }
            lock (BlockCodeStockDict)
            {
                foreach (var kv in result)
                {
                    Dictionary<string, StockEntity> dict = new Dictionary<string, StockEntity>();
                    foreach (StockEntity entity in kv.Value)
                        dict[entity.StockCode] = entity;
                    BlockCodeStockDict[kv.Key] = dict;
                }
            }
            return result;
        }

        private void RaiseBlockElements(EventHandler<BlockElementsEventArgs> handler, string id, string blockCode, uint chartId, List<StockEntity> list, List<string> pcategoryList)
        {
            if (handler == null)
                return;
            Reply(delegate { handler(this, new BlockElementsEventArgs { Id = id, BlockCode = blockCode, ChartId = chartId, StockList = list, PcategoryList = pcategoryList }); });
        }

        /// <summary>
        /// Members of the blocks; BlockElementsDataReceived is raised once per block.
        /// </summary>
        public void GetBlockElementsAsync(List<string> blockCodes, uint chartId)
        {
            GetBlockElementsAsync(blockCodes, chartId, Guid.NewGuid().ToString());
        }

        public void GetBlockElementsAsync(List<string> blockCodes, uint chartId, string id)
        {
            if (blockCodes == null || blockCodes.Count == 0)
                return;
            List<string> codes = new List<string>(blockCodes);
            RunAsync("板块成分", delegate
            {
                foreach (var kv in QueryBlockElements(codes))
                    RaiseBlockElements(BlockElementsDataReceived, id, kv.Key, chartId, kv.Value, codes);
            });
        }

        /// <summary>
        /// Members of the user's own blocks, as GetBlockElementsAsync.
        /// </summary>
        public void GetBlockElementSelfsAsync(List<string> blockCodes, uint chartId, string id, BrowserType browserType)
        {
            GetBlockElementsAsync(blockCodes, chartId, id);
        }

        /// <summary>
        /// Members of the blocks of a template, kept in BlockCodeStockDict; then
        /// TemlpateBlockElementsReceived gets the block codes (ModuleDataType.StockCategoryCode),
        /// and BlockElementsDataReceived each block's members under the id.
        /// </summary>
        public void GetBlockElemnetDicByInnerCodeList(List<string> blockCodes, uint chartId, string id)
        {
            if (blockCodes == null || blockCodes.Count == 0)
                return;
            List<string> codes = new List<string>(blockCodes);
            RunAsync("模板板块成分", delegate
            {
                Dictionary<string, List<StockEntity>> elements = QueryBlockElements(codes);
                Hashtable ht = new Hashtable();
                ht[ModuleDataType.StockCategoryCode] = codes;
                ht["ishasinnercode"] = true;
                Action<TemplateBlockElementsEventArgs> handler = TemlpateBlockElementsReceived;
                if (handler != null)
                    Reply(delegate { handler(new TemplateBlockElementsEventArgs(chartId, ht)); });
                foreach (var kv in elements)
                    RaiseBlockElements(BlockElementsDataReceived, id, kv.Key, chartId, kv.Value, codes);
            });
        }

        /// <summary>
        /// The securities that belong to a block of every group (a group's blocks joined, the
        /// groups crossed); FilterBlockElementsCompleted gets them under the id.
        /// </summary>
        public void FilterBlockElemenstAsync(string id, List<List<string>> blockCodeGroups)
        {
            List<List<string>> groups = blockCodeGroups == null ? new List<List<string>>() : blockCodeGroups.Where(g => g != null).Select(g => new List<string>(g)).ToList();
            RunAsync("板块筛选", delegate
            {
                Dictionary<string, List<StockEntity>> elements = QueryBlockElements(groups.SelectMany(g => g).Distinct().ToList());
                List<StockEntity> result = null;
                foreach (List<string> group in groups)
                {
                    Dictionary<string, StockEntity> union = new Dictionary<string, StockEntity>();
                    foreach (string block in group)
                    {
                        List<StockEntity> list;
                        if (elements.TryGetValue(block, out list))
                            foreach (StockEntity entity in list)
                                if (!union.ContainsKey(entity.StockCode))
                                    union[entity.StockCode] = entity;
                    }
                    result = result == null ? union.Values.ToList() : result.Where(e => union.ContainsKey(e.StockCode)).ToList();
                }
                List<string> codes = groups.SelectMany(g => g).ToList();
                RaiseBlockElements(FilterBlockElementsCompleted, id, string.Join(",", codes.ToArray()), 0, result ?? new List<StockEntity>(), codes);
            });
        }

        /// <summary>
        /// Members of the block on the date; the callback gets the table (block code, security
        /// code, name, publish code, category code) and the block code.
        /// </summary>
        public void QueryBlockHistoryAsync(string blockCode, DateTime date, DelegateMgr.BlockHistoryReceiveHandler callback)
        {
            RunAsync("板块历史成分", delegate
            {
                string filter = InFilter("BOARD_CODE", new string[] { blockCode }) + "(TRADE_DATE='" + date.ToString("yyyy-MM-dd") + "')";
                DataTable table = QueryReport("RPT_BLOCK_ELEMENT_HISTORY", "BOARD_CODE,SECUCODE,SECURITY_NAME_ABBR,PUBLISH_CODE,CATEGORY_CODE", filter);
                if (callback != null)
                    Reply(delegate { callback(table, blockCode); });
            });
        }

        /// <summary>
        /// Codes of the members of the user's blocks, by block.
        /// </summary>
        public Dictionary<string, List<string>> GetSelfStockCodeDict(List<string> blockCodes)
        {
            return CodesOf(QueryBlockElements(blockCodes));
        }

        /// <summary>
        /// The members' codes of each block (or portfolio).
        /// </summary>
        private static Dictionary<string, List<string>> CodesOf(Dictionary<string, List<StockEntity>> elements)
        {
            return elements.ToDictionary(kv => kv.Key, kv => kv.Value.Select(s => s.StockCode).ToList());
        }

        public List<string> GetSelfStockCodeList(List<string> blockCodes)
        {
            return GetSelfStockCodeDict(blockCodes).Values.SelectMany(l => l).Distinct().ToList();
        }

        /// <summary>
        /// Members of the user's blocks by publish code; the callback gets each block's members as
        /// the quote service's block element result.
        /// </summary>
        public void GetSeltElementsCdsByPublishCodes(List<string> publishCodes, Action<string, object> callback)
        {
            if (publishCodes == null || publishCodes.Count == 0)
                return;
            List<string> codes = new List<string>(publishCodes);
            RunAsync("自选板块成分", delegate
            {
                foreach (var kv in QueryBlockElements(codes))
                {
                    var elements = new Dictionary<string, List<EmSerDataService.BlockElementInfo>>();
                    elements[kv.Key] = kv.Value.Select(s => new EmSerDataService.BlockElementInfo
                    {
                        PublishCode = s.PublishCode,
                        CategoryType = s.CategoryCode,
                        SecurityCode = s.StockCode,
                        SecurityChineseName = s.StockName
                    }).ToList();
                    var result = new EmSerDataService.QuotoBlockElemenetResultData();
                    result.DicBlockElementsMarshal = elements;
                    if (callback != null)
                        Reply(delegate { callback(kv.Key, result); });
                }
            });
        }
        #endregion
    }
}
