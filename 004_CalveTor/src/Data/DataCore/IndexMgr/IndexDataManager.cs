/*
 * Builds the flat parent-linked node lists that fill the indicator and template trees, and runs
 * the dialogs that add, rename, delete and move their catalogs and entries. Every read goes
 * through the CollectIndicator singleton: root catalog nodes are made here, and LoadNodes then
 * turns each CollectIndicatorItem into a catalog node plus one leaf per dictionary entry, linked
 * by ParentId. Each edit method first shows the user-data tip form, then a modal form, checks the
 * new name for duplicates against CollectIndicator, writes the change back, and calls
 * UpdateUserFile to upload it when auto sync is on. The rename methods share the oldName field
 * across their own recursive retries, so they expect to run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CalveTor.Data.Define;
using CalveTor.UI.Base;
using CalveTor.Global;
using CalveTor.DataInterface;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.IndexMgr.form;
using CalveTor.UI.Module.FilterManager.FilterForm;
using TreeNode = CalveTor.UI.Module.Analysis.Tree.TreeNode;

namespace CalveTor.Data.DataCore.IndexMgr
{
	/// <summary>
	/// 指标管理，数据管理类
	/// </summary>
	public class IndexDataManager
	{
		#region singleton
		/// <summary>
		/// Lock object for the first creation of the singleton instance.
		/// </summary>
		private static readonly object objIni = new object();
		/// <summary>
		/// The lazily created shared instance; null until the first get of Instance, and again
		/// after the setter runs.
		/// </summary>
		private static IndexDataManager intance;
		/// <summary>
		/// Name shown when a rename dialog first opens, kept across the recursive retries after a
		/// duplicate so later checks compare against the starting name; reset to an empty string
		/// whenever a rename ends.
		/// </summary>
		private string oldName = "";
		private IndexDataManager()
		{
		}

		/// <summary>
		/// Shared access point: get returns the single instance and creates it on first use, set
		/// clears it.
		/// </summary>
		public static IndexDataManager Instance
		{
			get
			{
				// Double-checked locking: the outer test skips the lock once the instance exists,
				// and the inner test stops two threads that both saw null from each creating an
				// instance.
				if (intance == null)
				{
					lock (objIni)
					{
						if (intance == null)
							intance = new IndexDataManager();
					}
				}
				return intance;
			}
			// The assigned value is ignored: any assignment only clears the cached instance, so
			// the next get builds a new manager and its oldName starts empty again.
			set { intance = null; }
		}


		#endregion
		/// <summary>
		/// 获取树及下层子节点数据集合
		/// </summary>
		/// <param name="browserType"></param>
		/// <param name="isOnlyCustomerIndicator">系统指标模式下，是否只显示客户自建指标</param>
		/// <returns></returns>
		public List<NodeData> GetNodeDataList(BrowserType browserType, bool isOnlyCustomerIndicator)
		{
			// The customer-indicator root and its items always come first in the returned list.
			List<NodeData> nodeDatas = LoadCustomerNodes(browserType);
			// When only customer-built indicators are wanted, the system indicator roots and items
			// are left out.
			if (isOnlyCustomerIndicator)
				return nodeDatas;
			// Appends the system indicator roots for this browser type and all their items to the
			// same list.
			LoadCollectIndicatorNodes(browserType, nodeDatas);

			return nodeDatas;
		}

		/// <summary>
		/// 获取树及下层子节点数据集合
		/// </summary>
		/// <param name="browserType"></param>
		/// <param name="rootId">根节点</param>
		/// <returns></returns>
		public List<NodeData> LoadNodeDataList(BrowserType browserType, int rootId)
		{
			List<NodeData> nodeDatas = null;
			// rootId picks which single root to load: the two enum values for customer indicators
			// and templates are handled directly, and any other value is treated as the node id of
			// a system indicator root.
			switch (rootId)
			{
				case (int)CollectIndicator.IndicatorType.CustomerIndicator:
					nodeDatas = LoadCustomerNodes(browserType);
					break;
				case (int)CollectIndicator.IndicatorType.Template:
					// The template root's Id is the enum's integer in plain decimal form ("D"), so
					// it can match the Pid values of template items; ParentId "0" marks it as a
					// top-level node.
					nodeDatas = new List<NodeData>()
					{ 
						new NodeData() 
						{ 
							Name = "我的模板", 
							Id = ((int)CollectIndicator.IndicatorType.Template).ToString("D"), 
							ParentId = "0", 
							IsCatalog = true, 
							Mark = (int)CollectIndicator.IndicatorType.Template, 
							Info = CollectIndicator.IndicatorType.Template.ToString() 
						} 
					};
					// Indexes the returned dictionary by browserType without a check, so the key
					// is expected to be present.
					Dictionary<BrowserType, List<CollectIndicatorItem>> itemDicts = CollectIndicator.Intance.GetItemDict(browserType, CollectIndicator.IndicatorType.Template);
					List<CollectIndicatorItem> unvisitInfoBarList = itemDicts[browserType];
					List<CollectIndicatorItem> itemList = new List<CollectIndicatorItem>();
					// Unlike LoadNodes, which skips PlanTemplate_id_str items only for
					// system-template users, this filter drops them for every user before loading.
					foreach (var item in unvisitInfoBarList)
					{
						if (item.Mark == CollectIndicatorConst.PlanTemplate_id_str)
							continue;
						itemList.Add(item);
					}
					// Adds each remaining template item as a catalog node and its templates as
					// leaves under it.
					LoadNodes(CollectIndicator.IndicatorType.Template, nodeDatas, itemList);
					break;
				// For the four browser types handled below, each block asks GetNodeId for one
				// root's id from a code string and adds that root only when the id equals rootId,
				// so at most one matching root is added and none when nothing matches.
				default:
					NodeData nodeData=null;
					nodeDatas = new List<NodeData>();
					// isAdd records that roots were built here and items still need loading; the
					// inner default branch loads its own items, so isAdd stays false there and
					// items are not loaded twice.
					bool isAdd = false;
					int mkId = -1;
					// The code strings and GetNodeName indexes in each case mirror the ones in
					// LoadCollectIndicatorNodes; a root added or changed there must be changed
					// here too, or that root cannot be loaded on its own.
					switch (browserType)
					{
						case BrowserType.STOCK:
							isAdd = true;
							// mkId is reused for every root in this case; each comparison uses the
							// id just fetched.
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "101001");
							if(mkId == rootId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								// GetNodeName takes a position index while GetNodeId takes a code
								// string; the two are paired by hand for each root.
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 0);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "101002");
							if(rootId == mkId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString()
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 1);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "106006");
							if(rootId == mkId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString()
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 2);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "101005");
							if(rootId == mkId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString()
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 3);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							break;
						// Same pattern with two roots.
						case BrowserType.BOND:
							isAdd = true;
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "103001");
							if (mkId ==rootId)
							{
								nodeData=new NodeData(){
									ParentId="0",
									IsCatalog=true,
									Info=CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 0);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "103002");
							if (mkId == rootId)
							{
								nodeData=new NodeData(){
									ParentId="0",
									IsCatalog=true,
									Info=CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 1);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							break;
						// The GetNodeName indexes here do not follow the order of the code strings
						// (the second root uses index 6), so each index belongs to its own code
						// and must not be renumbered by position.
						case BrowserType.FUND:
							isAdd = true;
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "102001");
							if (mkId == rootId)
							{  
								nodeData=new NodeData(){
									ParentId="0",
									IsCatalog=true,
									Info=CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 0);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "102012");
							if (mkId == rootId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 6);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "102002");
							if (mkId == rootId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 1);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "102003");
							if (mkId == rootId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 2);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "102004");
							if (mkId == rootId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 3);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "102005");
							if (mkId == rootId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 4);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "102006");
							if (mkId == rootId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 5);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "102008");
							if (mkId == rootId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 7);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "102009");
							if (mkId == rootId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 8);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							break;
						// Same two code strings as the first two stock roots, but looked up with
						// this browser type, so ids and names come from this type's own data.
						case BrowserType.FinancialCompare:
							isAdd = true;
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "101001");
							if (mkId == rootId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 0);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							mkId = CollectIndicator.Intance.GetNodeId(browserType, "101002");
							if (rootId == mkId)
							{
								nodeData = new NodeData()
								{
									ParentId = "0",
									IsCatalog = true,
									Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
								};
								nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 1);
								nodeData.Mark = mkId;
								nodeData.Id = nodeData.Mark.ToString();
								nodeDatas.Add(nodeData);
							}
							break;
						// Other browser types do not filter by rootId: all their roots and all
						// their items are added.
						default:
							LoadCollectIndicatorNodes(browserType, nodeDatas);
							break;
					}
					// All system indicator items for the browser type are loaded, not only those
					// under the matched root, so items belonging to other roots keep ParentIds
					// that point to roots missing from this list.
					if (isAdd)
					{
						Dictionary<BrowserType, List<CollectIndicatorItem>> itemDicts2 = CollectIndicator.Intance.GetItemDict(browserType, CollectIndicator.IndicatorType.CollectIndicator);
						LoadNodes(CollectIndicator.IndicatorType.CollectIndicator, nodeDatas, itemDicts2[browserType]);
					}
					break;
			}
			return nodeDatas;
		}

		/// <summary>
		/// 加载客户自建指标信息
		/// </summary>
		/// <param name="browserType"></param>
		private List<NodeData> LoadCustomerNodes(BrowserType browserType)
		{
			// The customer root uses the enum's integer as its Id and Mark, so items whose Pid is
			// that value attach directly under it.
			List<NodeData> nodeDatas = new List<NodeData>()
				{ 
					new NodeData() 
					{ 
						Name = "我的指标", 
						Id = ((int)CollectIndicator.IndicatorType.CustomerIndicator).ToString("D"), 
						ParentId = "0", 
						IsCatalog = true, 
						Mark = (int)CollectIndicator.IndicatorType.CustomerIndicator, 
						Info = CollectIndicator.IndicatorType.CustomerIndicator.ToString() 
					} 
				};
			// The dictionary lookup assumes an entry exists for browserType.
			Dictionary<BrowserType, List<CollectIndicatorItem>> itemDicts = CollectIndicator.Intance.GetItemDict(browserType, CollectIndicator.IndicatorType.CustomerIndicator);
			LoadNodes(CollectIndicator.IndicatorType.CustomerIndicator, nodeDatas, itemDicts[browserType]);
			return nodeDatas;
		}

		/// <summary>
		/// 加载各类树型组织结构
		/// </summary>
		/// <param name="browserType"></param>
		/// <param name="nodeDatas"></param>
		private void LoadCollectIndicatorNodes(BrowserType browserType, List<NodeData> nodeDatas)
		{
			NodeData nodeData = null;
			// Browser types not listed in any case add no root, but their items are still loaded
			// by the call after the switch.
			switch (browserType)
			{
				case BrowserType.STOCK:
					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					// Each root gets its display name by index and its Mark from GetNodeId; the Id
					// is the Mark as text, so child items point to it through that number.
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 0);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "101001");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);

					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 1);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "101002");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);
					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 2);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "106006");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);
					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 3);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "101005");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);
					break;
				case BrowserType.BOND:
					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 0);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "103001");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);

					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 1);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "103002");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);
					break;
				case BrowserType.FUND:
					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 0);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "102001");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);

					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 6);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "102012");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);

					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 1);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "102002");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);

					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 2);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "102003");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);

					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 3);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "102004");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);

					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 4);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "102005");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);

					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 5);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "102006");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);

					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 7);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "102008");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);

					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 8);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "102009");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);
					break;
				case BrowserType.FinancialCompare:
					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 0);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "101001");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);

					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 1);
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "101002");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);
					break;
				// These browser types have a single system indicator root, looked up with an empty
				// code string.
				case BrowserType.FUTURE:
				case BrowserType.INDEX:
				case BrowserType.Option:
				case BrowserType.New3Board:
				case BrowserType.Combination:
				case BrowserType.BankFinancial:
				case BrowserType.BrokerageFinancial:
				case BrowserType.InsuranceFinancial:
				case BrowserType.SunshinePrivate:
				case BrowserType.TrustFinancial:
				case BrowserType.Block:
				case BrowserType.Broker:
				case BrowserType.BrokerFinancialCompare:
				case BrowserType.Issuer:
				case BrowserType.LocalDebt:
				case BrowserType.REITS:
				case BrowserType.Pensions:
					nodeData = new NodeData()
					{
						ParentId = "0",
						IsCatalog = true,
						Info = CollectIndicator.IndicatorType.CollectIndicator.ToString(),
					};
					nodeData.Name = CollectIndicator.Intance.GetNodeName(browserType, 0);
					// Passes an empty code string for these types; the id returned is whatever
					// GetNodeId gives for that input.
					nodeData.Mark = CollectIndicator.Intance.GetNodeId(browserType, "");
					nodeData.Id = nodeData.Mark.ToString() ?? "";
					nodeDatas.Add(nodeData);
					break;
			}

			// Items are appended after all roots, so in the returned list parents come before
			// their children.
			Dictionary<BrowserType, List<CollectIndicatorItem>> itemDicts = CollectIndicator.Intance.GetItemDict(browserType, CollectIndicator.IndicatorType.CollectIndicator);
			LoadNodes(CollectIndicator.IndicatorType.CollectIndicator, nodeDatas, itemDicts[browserType]);
		}

		/// <summary>
		/// 获取模板树及下层子节点数据集合
		/// </summary>
		/// <param name="browserType"></param>
		/// <returns></returns>
		public List<NodeData> GetTemplateDataList(BrowserType browserType)
		{
			// User templates always come first in the list.
			List<NodeData> nodeDatas = new List<NodeData>()
					{ 
						new NodeData() 
						{ 
							Name = "我的模板", 
							Id = ((int)CollectIndicator.IndicatorType.Template).ToString("D"), 
							ParentId = "0", 
							IsCatalog = true, 
							Mark = (int)CollectIndicator.IndicatorType.Template, 
							Info = CollectIndicator.IndicatorType.Template.ToString() 
						} 
					};
			// After user templates load, the guard that follows evaluates as (not BLOCKSEQUENCE
			// and not a system-template user) or LocalDebt: LocalDebt never gets system templates,
			// BLOCKSEQUENCE gets them unless it is LocalDebt, and other types get them only for
			// system-template users.
			Dictionary<BrowserType, List<CollectIndicatorItem>> itemDicts = CollectIndicator.Intance.GetItemDict(browserType, CollectIndicator.IndicatorType.Template);
			LoadNodes(CollectIndicator.IndicatorType.Template, nodeDatas, itemDicts[browserType]);

			//添加系统模板
			if (browserType != BrowserType.BLOCKSEQUENCE && !CollectIndicator.Intance.IsSystemTemplateUser || browserType == BrowserType.LocalDebt)
				return nodeDatas;
			var nodeData = new NodeData()
			{
				Name = "系统模板",
				Id = ((int)CollectIndicator.IndicatorType.SystemTemplate).ToString("D"),
				ParentId = "0",
				IsCatalog = true,
				Mark = (int)CollectIndicator.IndicatorType.SystemTemplate,
				Info = CollectIndicator.IndicatorType.SystemTemplate.ToString() 
			};
			// The system-template root is added before its items, so their ParentIds resolve to a
			// node already in the list.
			nodeDatas.Add(nodeData);
			
			//添加系统模板节点数据
			Dictionary<BrowserType, List<CollectIndicatorItem>> dic = CollectIndicator.Intance.GetItemDict(browserType, CollectIndicator.IndicatorType.SystemTemplate);
			// Unlike the other lookups, this one checks for a null dictionary and a missing key,
			// leaving just the empty system-template root in that case.
			if (dic != null && dic.ContainsKey(browserType))
				LoadNodes(CollectIndicator.IndicatorType.SystemTemplate, nodeDatas, dic[browserType], true);
			return nodeDatas;
		}

		/// <summary>
		/// 加载各类型节点
		/// </summary>
		/// <param name="itemType"></param>
		/// <param name="nodeDatas"></param>
		/// <param name="itemList"></param>
		private void LoadNodes(CollectIndicator.IndicatorType itemType, List<NodeData> nodeDatas, List<CollectIndicatorItem> itemList, bool isSystemlate = false)
		{
			// Any exception while loading is logged, and the nodes added before the failure stay
			// in the caller's list.
			try
			{
				// Each item gives at most one catalog node and then one leaf per key in its Dict.
				foreach (var item in itemList)
				{
					// For system-template users, items marked PlanTemplate_id_str are skipped
					// along with all their leaves.
					if (CollectIndicator.Intance.IsSystemTemplateUser && item.Mark == CollectIndicatorConst.PlanTemplate_id_str)
						continue;
					// With isSystemlate every node is marked as SystemTemplate; otherwise
					// item.Mark must parse as an integer, and a Mark that does not throws, which
					// the catch turns into a log entry ending the load.
					int mark = isSystemlate ? (int)CollectIndicator.IndicatorType.SystemTemplate : int.Parse(item.Mark);
					// Items whose Id is in ItemIdList get no catalog node, but their leaves are
					// still added with ParentId set to that Id.
					if (!CollectIndicator.Intance.ItemIdList.Contains(item.Id))
					{
						NodeData nd = new NodeData();
						nd.Name = item.Name;
						nd.Id = item.Id;
						// System template items hanging from the user template root are moved
						// under the system template root, so both kinds of templates are not mixed
						// under one parent. Example: Pid equal to the Template enum's decimal
						// value becomes the SystemTemplate enum's value.
						if (isSystemlate && item.Pid == ((int)CollectIndicator.IndicatorType.Template).ToString("D"))
							nd.ParentId = ((int)CollectIndicator.IndicatorType.SystemTemplate).ToString("D");
						else
							nd.ParentId = item.Pid;
						nd.IsCatalog = true;
						nd.Mark = mark;
						nd.Info = itemType.ToString();
						// A catalog node with a null Id is dropped.
						if (nd.Id != null)
							nodeDatas.Add(nd);
					}
					// Items with a null or empty Dict have no leaves.
					if (item.Dict == null || item.Dict.Count <= 0) continue;

					// Walks DictKeyList rather than the dictionary so leaves come out in the
					// stored list order; keys listed there but absent from Dict are skipped.
					for (int i = 0; i < item.DictKeyList.Count; i++)
					{
						string key = item.DictKeyList[i];
						// The leaf's Name starts as the dictionary key; the cases below fill Id,
						// Info and sometimes InnerCode according to the kind of value stored.
						if (!item.Dict.ContainsKey(key)) continue;
						var _node = new NodeData();
						_node.Name = key;
						_node.Mark = mark;

						switch (itemType)
						{
							// Customer indicators store IndicatorEntity values; the leaf Id is the
							// indicator code. Values of other types leave Id and Info unset.
							case CollectIndicator.IndicatorType.CustomerIndicator:
								if (item.Dict[key] is IndicatorEntity)
								{
									IndicatorEntity customerIndicatorEntity = item.Dict[key] as IndicatorEntity;
									_node.Id = customerIndicatorEntity == null ? "" : customerIndicatorEntity.IndicatorCode;
									_node.Info = itemType.ToString();
								}
								break;
							// System indicator values are either IndicatorEntity objects or
							// comma-separated strings.
							case CollectIndicator.IndicatorType.CollectIndicator:
								if (item.Dict[key] is IndicatorEntity)
								{
									IndicatorEntity indicatorEntity = item.Dict[key] as IndicatorEntity;
									_node.Id = indicatorEntity == null ? "" : indicatorEntity.IndicatorCode;
									_node.Info = itemType.ToString();
									_node.InnerCode = indicatorEntity == null ? "" : indicatorEntity.PCategoryCode;
									var categoryName = indicatorEntity == null ? "" : indicatorEntity.CategoryName;
									// Both branches of this check leave Name equal to key, since
									// Name was already set to key above.
									if (key != categoryName)
										_node.Name = key;
								}
								else
								{
									// A string value is split on commas with empty parts removed:
									// "X,Y" gives Id "X" and InnerCode "Y"; "X" alone gives only
									// an Id; an empty string gives neither.
									if (item.Dict[key] is string)
									{
										_node.Info = itemType.ToString();
										_node.Name = key;
										string info = item.Dict[key] as string;

										string[] infos = info.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
										if (infos.Length > 0)
											_node.Id = infos[0];
										if (infos.Length > 1)
											_node.InnerCode = infos[1];
									}
								}
								break;
							// User templates store Template values.
							case CollectIndicator.IndicatorType.Template:
								if (item.Dict[key] is Template)
								{
									Template entity = item.Dict[key] as Template;
									_node.Id = entity.Id;
									_node.Info2 = SerializeFormatHelper.ESCToString(entity.ModelDes);//模板描述
									// Info packs five template fields into one underscore-joined
									// string: DataFile, IsNew, FilterExpress, IsFromStockFilter
									// and OldCodeFile. Example: "a.dat", false, "f", true, "old"
									// gives "a.dat_False_f_True_old". An underscore inside any
									// field makes the string ambiguous to split.
									_node.Info = entity.DataFile + "_" + entity.IsNew.ToString() + "_" + entity.FilterExpress + "_" + entity.IsFromStockFilter.ToString() + "_" + entity.OldCodeFile;
									// Whichever branch is taken, the result equals key.
									_node.Name = key == entity.Name ? entity.Name : key;
								}
								break;
							// System templates carry only three Info parts, with the IsNew slot
							// fixed to "True", and take their Name from the template rather than
							// the key.
							case CollectIndicator.IndicatorType.SystemTemplate:
								if (item.Dict[key] is Template)
								{
									Template systemTemplate = item.Dict[key] as Template;
									_node.Id = systemTemplate.Id;
									_node.Name = systemTemplate.Name;
									_node.Info2 = SerializeFormatHelper.ESCToString(systemTemplate.ModelDes);
									// bool.ToString gives "True", so this slot reads the same as a
									// user template whose IsNew is true.
									_node.Info = systemTemplate.DataFile + "_" + true.ToString() + "_" + systemTemplate.FilterExpress;
								}
								break;
						}
						// Leaves of the system item whose Id equals the Template enum's value are
						// re-parented to the system template root, matching the catalog
						// re-parenting above so the system templates stay after the user ones.
						if (isSystemlate)
						{
							_node.ParentId = item.Id == ((int)CollectIndicator.IndicatorType.Template).ToString("D") ? ((int)CollectIndicator.IndicatorType.SystemTemplate).ToString("D") : item.Id;//为了把系统模板加到用户模板后面
						}
						else
							_node.ParentId = item.Id;
						// Leaves are added in order right after their catalog node.
						_node.IsCatalog = false;
						nodeDatas.Add(_node);
					}
				}
			}
			catch (Exception ex)
			{
				// Logs the message and stack trace; the caller gets no signal that loading stopped
				// early.
				LogUtility.LogTableMessage("加载模板树或指标树：" + ex.Message + Environment.NewLine + ex.StackTrace);
			}
		}

		/// <summary>
		/// 增加分类树节点
		/// </summary>
		/// <param name="browserType"></param>
		public bool AddCatalog(BrowserType browserType, int itemType, string pId, string catalogName, bool isRepeat = false)
		{
			// Each edit method starts by showing the user-data tip form before its own dialog.
			UpDownFile.Intance.ShowUserDataTipForm();
			CollectIndicator.IndicatorType indicatorType = CollectIndicator.Intance.GetIndicatorType(itemType);
			// On a retry after a duplicate, the form opens with the rejected name and the
			// duplicate hint text.
			AddForm frm = new AddForm("新增目录", catalogName, isRepeat ? "目录名称重复" : "");
			if (frm.ShowDialog() != DialogResult.OK)
				return false;
			// Names are checked for duplicates within parent pId for the given indicator type and
			// item type.
			if (CollectIndicator.Intance.IsCatelogExist(browserType, indicatorType, itemType, pId, frm.CatalogName))
			{
				MessageHelper.MessageShow("提示", "目录名称重复！");
				// Retries by calling itself with the rejected name, so the dialog reopens until
				// the user picks a new name or cancels; the method's result is the result of the
				// last attempt.
				return AddCatalog(browserType, itemType, pId, frm.CatalogName, true);
			}
			// The catalog is added only after a name passes the duplicate check, then the change
			// is uploaded if auto sync is on.
			CollectIndicator.Intance.Add(browserType, itemType, pId, frm.CatalogName);
			UpdateUserFile(itemType);
			return true;
		}

		/// <summary>
		/// 修改目录名称
		/// </summary>
		/// <param name="browserType"></param>
		/// <param name="itemType"></param>
		/// <param name="pId"></param>
		/// <param name="catalogName"></param>
		public void EidtCatalogName(BrowserType browserType, int itemType, string pId, string catalogName, bool isRepeat = false)
		{
			// Unlike AddCatalog, this method returns nothing, so callers cannot tell a cancel from
			// a rename.
			UpDownFile.Intance.ShowUserDataTipForm();
			// Only the first call in a retry chain records the starting name; retries find oldName
			// already set and keep it.
			if (String.IsNullOrEmpty(oldName))
				oldName = catalogName;

			AddForm frm = new AddForm("修改目录名称", catalogName, isRepeat ? "目录名称重复" : "");
			if (frm.ShowDialog() != DialogResult.OK)
			{
				oldName = "";
				return;
			}
			// Leaving the name unchanged skips the duplicate check, so saving the same name is
			// allowed even though it already exists.
			if (oldName != frm.CatalogName && CollectIndicator.Intance.IsCatelogExist(browserType, CollectIndicator.Intance.GetIndicatorType(itemType), itemType, pId, frm.CatalogName))
			{
				MessageHelper.MessageShow("提示", "目录名称重复！");
				// The retry finishes the whole rename itself, so after it returns this call only
				// clears oldName and stops.
				EidtCatalogName(browserType, itemType, pId, frm.CatalogName, true);
				oldName = "";
				return;
			}
			oldName = "";
			// Uses this class's GetIndicatorType(int), which passes straight through to
			// CollectIndicator.
			CollectIndicator.Intance.CatalogRepeatName(browserType, GetIndicatorType(itemType), pId, frm.CatalogName);
			UpdateUserFile(itemType);
		}

		/// <summary>
		/// 删除指标树节点
		/// </summary>
		/// <param name="browserType"></param>
		public void DeleteCatalog(BrowserType browserType, int itemType, string catalogId)
		{
			// Deletes without a confirmation dialog, then uploads if auto sync is on.
			UpDownFile.Intance.ShowUserDataTipForm();
			CollectIndicator.Intance.DeleteCatalog(browserType, itemType, catalogId);
			UpdateUserFile(itemType);
		}

		/// <summary>
		/// 更新文件上传到服务器上
		/// </summary>
		/// <param name="itemType"></param>
		private void UpdateUserFile(int itemType)
		{
			// Nothing is uploaded when auto sync is off; local changes stay as they are.
			if (!UpDownFile.Intance.IsAutoSync)
				return;
			// Only the three user-editable kinds upload; SystemTemplate, None or any other type
			// uploads nothing.
			CollectIndicator.IndicatorType st = CollectIndicator.Intance.GetIndicatorType(itemType);
			switch (st)
			{
				case CollectIndicator.IndicatorType.CollectIndicator://系统指标
					UpDownFile.Intance.UpLoadCollectInfoSync();
					break;
				case CollectIndicator.IndicatorType.CustomerIndicator:
					UpDownFile.Intance.UpLoadCustomerInfoSync();
					break;
				case CollectIndicator.IndicatorType.Template:
					// Uploads the template list without child templates.
					bool isIncludChildTemplate = false;
					UpDownFile.Intance.UpLoadTemplateListSync(isIncludChildTemplate);
					break;
			}
		}

		/// <summary>
		/// 编辑指标名称
		/// </summary>
		/// <param name="browserType"></param>
		/// <param name="itemType"></param>
		/// <param name="id"></param>
		/// <param name="indicatorName"></param>
		public void EditIndicatorName(BrowserType browserType, int itemType, string id, string oldIndicatorName, string indicatorName, bool isRepeat = false)
		{
			// Shares oldName with the other rename methods, so the same first-call rule applies.
			UpDownFile.Intance.ShowUserDataTipForm();
			if (String.IsNullOrEmpty(oldName))
				oldName = indicatorName;
			AddForm frm = new AddForm("修改指标名称", indicatorName, isRepeat ? "指标名称重复" : "");
			if (frm.ShowDialog() != DialogResult.OK)
			{
				oldName = "";
				return;
			}

			// Customer indicators are checked by name across the whole browser type; other kinds
			// are checked within their item type.
			bool isExist = false;
			CollectIndicator.IndicatorType st = CollectIndicator.Intance.GetIndicatorType(itemType);
			if (st == CollectIndicator.IndicatorType.CustomerIndicator)
				isExist = CollectIndicator.Intance.IsCustomerIndicatorExist(browserType, frm.CatalogName);
			else
				isExist = CollectIndicator.Intance.IsIndicatorExist(browserType, itemType, frm.CatalogName);
			// As in the catalog rename, an unchanged name skips the duplicate check.
			if (oldName != frm.CatalogName && isExist)
			{
				MessageHelper.MessageShow("提示", "指标名称重复！");
				// The retry keeps the original id and oldIndicatorName so the final edit still
				// targets the same entry.
				EditIndicatorName(browserType, itemType, id, oldIndicatorName, frm.CatalogName, true);
				oldName = "";
				return;
			}
			oldName = "";
			// The item type is passed as text; the last argument is an empty description because
			// indicators have none.
			CollectIndicator.Intance.EditItem(browserType, st, itemType.ToString() ?? "", id, oldIndicatorName, frm.CatalogName, "");
			UpdateUserFile(itemType);
		}

		/// <summary>
		/// 编辑模板名称和模板描述
		/// </summary>
		/// <param name="browserType"></param>
		/// <param name="itemType"></param>
		/// <param name="id"></param>
		/// <param name="templateName"></param>
		/// <param name="templateDes"></param>
		/// <param name="isRepeat"></param>
		/// <returns></returns>
		public string EditTemplateName(BrowserType browserType, int itemType, string id, string templateName, string templateDes, bool isRepeat = false)
		{
			// Any exception from the dialog or the edit is logged and reported as an empty string.
			try
			{
				UpDownFile.Intance.ShowUserDataTipForm();
				if (String.IsNullOrEmpty(oldName))
					oldName = templateName;

				// Uses the template save form so both name and description can change.
				SaveModelForm frm = new SaveModelForm();
				frm.Text = "模板编辑";
				frm.ModelName = templateName;
				frm.ModelDes = templateDes;
				if (frm.ShowDialog() != DialogResult.OK)
				{
					oldName = "";
					return "";
				}
				object obj = null;
				// The out value is not used; only the yes/no answer matters.
				if (oldName != frm.ModelName && CollectIndicator.Intance.IsTemplateExist(browserType, frm.ModelName, out obj, "4"))
				{
					MessageHelper.MessageShow("提示", "模版名称重复！");
					// The retry passes the original templateName but the newly entered
					// description, so the dialog keeps the user's description while asking for
					// another name; the retry's id is returned.
					string newId = EditTemplateName(browserType, itemType, id, templateName, frm.ModelDes, true);
					oldName = "";
					return newId;
				}
				oldName = "";
				// EditItem receives the original templateName to find the entry and the new name
				// and description to apply.
				object dest = CollectIndicator.Intance.EditItem(browserType, CollectIndicator.IndicatorType.Template, itemType.ToString() ?? "", id, templateName, frm.ModelName, frm.ModelDes);
				UpdateUserFile(itemType);
				// The upload has already run by this point, so a null result still follows an
				// upload when auto sync is on.
				if (dest == null)
					return "";
				Template tmp = dest as Template;
				// The edited template is also passed to the filter expression store, and its Id is
				// returned to the caller.
				FilterExpress.Intance.UpdateTemplate(browserType, tmp);
				return tmp.Id;
			}
			catch (Exception e)
			{
				LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
				return "";
			}
		}

		/// <summary>
		/// 根据指标代码获取指标实体
		/// </summary>
		/// <param name="browserType"></param>
		/// <param name="code"></param>
		/// <returns></returns>
		public IndicatorEntity GetItem(BrowserType browserType, string code, int mark)
		{
			// Searches linearly through every item's dictionary values and returns the first
			// entity whose code matches, or null.
			IndicatorEntity ie;
			CollectIndicator.IndicatorType st = GetIndicatorType(mark);
			// Only system and customer indicators hold IndicatorEntity values; any other mark
			// returns null at once.
			if (st != CollectIndicator.IndicatorType.CollectIndicator && st != CollectIndicator.IndicatorType.CustomerIndicator)
				return null;
			Dictionary<BrowserType, List<CollectIndicatorItem>> itemDicts = CollectIndicator.Intance.GetItemDict(browserType, st);
			// Values that are not IndicatorEntity, such as comma-separated strings, are skipped.
			foreach (var item in itemDicts[browserType])
			{
				foreach (object obj in item.Dict.Values)
				{
					ie = obj as IndicatorEntity;
					if (ie != null && ie.IndicatorCode == code)
						return ie;
				}
			}
			return null;
		}

		/// <summary>
		/// 根据指标代码获取指标实体
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		public IndicatorEntity GetItem(BrowserType browserType, string code)
		{
			// Same search as the overload above, but always in system indicators.
			IndicatorEntity ie;
			Dictionary<BrowserType, List<CollectIndicatorItem>> itemDicts = CollectIndicator.Intance.GetItemDict(browserType, CollectIndicator.IndicatorType.CollectIndicator);
			// An item with a null Dict throws here, since Dict is read without a check.
			foreach (var item in itemDicts[browserType])
			{
				foreach (object obj in item.Dict.Values)
				{
					ie = obj as IndicatorEntity;
					if (ie == null) continue;
					if (ie.IndicatorCode == code)
						return ie;
				}
			}
			return null;
		}


		/// <summary>
		/// 获取指标类型
		/// </summary>
		/// <param name="itemType"></param>
		/// <returns></returns>
		public CollectIndicator.IndicatorType GetIndicatorType(string itemType)
		{
			// Only the three exact enum names map to a type; any other text, including
			// "SystemTemplate", gives None.
			CollectIndicator.IndicatorType it = CollectIndicator.IndicatorType.None;
			switch (itemType)
			{
				case "CollectIndicator":
					it = CollectIndicator.IndicatorType.CollectIndicator;
					break;
				case "CustomerIndicator":
					it = CollectIndicator.IndicatorType.CustomerIndicator;
					break;
				case "Template":
					it = CollectIndicator.IndicatorType.Template;
					break;
			}
			return it;
		}

		/// <summary>
		/// 获取指标类型
		/// </summary>
		/// <param name="itemType"></param>
		/// <returns></returns>
		public CollectIndicator.IndicatorType GetIndicatorType(int itemType)
		{
			// Passes straight through to CollectIndicator, so both overloads share one mapping
			// from integer.
			return CollectIndicator.Intance.GetIndicatorType(itemType);
		}

		/// <summary>
		/// 移动操作
		/// </summary>
		/// <param name="browserType"></param>
		/// <param name="sourceNode"></param>
		/// <param name="targetNode"></param>
		/// <param name="operType"></param>
		/// <returns>成功或失败目标移动节点ID值或空值</returns>
		public string MoveTo(BrowserType browserType, TreeNode sourceNode, TreeNode targetNode, int operType)
		{
			// Returns targetNode.Id when CollectIndicator reports success and an empty string on
			// any refusal or failure; only some refusals show a message.
			if (operType < 0)
			{
				MessageHelper.MessageShow("提示", "操作无效");
				return string.Empty;
			}
			// Refuses to drop a node onto itself or into its own subtree.
			if (targetNode.CheckIsParent(sourceNode.Id))
			{
				MessageHelper.MessageShow("提示", "操作无效");
				return string.Empty;
			}
			// Dropping with operType 2 onto the catalog the source already sits in changes
			// nothing, so it returns quietly.
			if (sourceNode.BrotherNodes != null && sourceNode.BrotherNodes.ParentNode.Id == targetNode.Id && operType == 2)
			{
				return string.Empty;
			}

			// Roots are the top-level trees; a root cannot move, and nodes cannot move from one
			// root's tree to another's.
			TreeNode sourceRoot = sourceNode.FindMyRootNode();
			TreeNode targetRoot = targetNode.FindMyRootNode();
			if (sourceRoot.Id == sourceNode.Id)
			{
				MessageHelper.MessageShow("提示", "根节点无法操作");
				return string.Empty;
			}
			if (sourceRoot.Id != targetRoot.Id)
			{
				MessageHelper.MessageShow("提示", "不可以跨越根节点操作");
				return string.Empty;
			}

			// When the target's Id is one of these four strings, only operType 2 is accepted,
			// without a message.
			if ((targetNode.Id == "1" || targetNode.Id == "2" || targetNode.Id == "3" || targetNode.Id == "4") && operType != 2)
			{
				return string.Empty;
			}

			try
			{
				// Catalog onto catalog: the catalog move uses the source's Mark to tell which data
				// set it belongs to.
				if (sourceNode.IsCatalog && targetNode.IsCatalog)
				{
					return CollectIndicator.Intance.MoveCatalog(browserType, sourceNode.Mark, sourceNode.Id, targetNode.Id, operType) ? targetNode.Id : string.Empty;
				}
				// Entry onto catalog: operType 2 puts the entry inside the target catalog; other
				// values put it beside the target, under the target's parent.
				if (!sourceNode.IsCatalog && targetNode.IsCatalog)
				{
					if (operType == 2)
					{
						// Entries are moved by their Text together with their current parent's id,
						// so the entry must have BrotherNodes with a ParentNode.
						return CollectIndicator.Intance.MoveItem(browserType, sourceNode.Mark, sourceNode.BrotherNodes.ParentNode.Id, sourceNode.Text, targetNode.Id) ? targetNode.Id : string.Empty;
					}
					//不同节点间移动
					return CollectIndicator.Intance.MoveItem(browserType, sourceNode.Mark, sourceNode.BrotherNodes.ParentNode.Id, sourceNode.Text, targetNode.BrotherNodes.ParentNode.Id) ? targetNode.Id : string.Empty;
				}
				// Entry onto entry: operType 2 is not handled and falls through to the empty
				// result.
				if (!sourceNode.IsCatalog && !targetNode.IsCatalog && operType != 2)
				{
					//如果为同一父节点
					if (sourceNode.BrotherNodes.ParentNode.Id == targetNode.BrotherNodes.ParentNode.Id)
					{
						// Within one parent the move reorders the entry relative to the target's
						// Text; across parents the entry moves into the target's parent at the
						// target's place.
						return CollectIndicator.Intance.MoveItem(browserType, sourceNode.Mark, sourceNode.BrotherNodes.ParentNode.Id, sourceNode.Text, targetNode.Text, operType) ? targetNode.Id : string.Empty;
					}
					//不同节点间移动
					return CollectIndicator.Intance.MoveItem(browserType, sourceNode.Mark, sourceNode.BrotherNodes.ParentNode.Id, sourceNode.Text, targetNode.BrotherNodes.ParentNode.Id, targetNode.Text, operType) ? targetNode.Id : string.Empty;
				}
				// A catalog dropped onto an entry, or an entry onto an entry with operType 2, does
				// nothing.
				return string.Empty;
			}
			catch (Exception ex)
			{
				LogUtility.LogTreeMessage("调用CollectIndicator接口报错:" + ex.Message);
				return string.Empty;
			}
		}
	}
}
