/*
 * Holds the ordered children of one parent node, or of no parent for a top-level list. It keeps
 * each child's BrotherNodes pointing back at it, so nodes can reach their parent and siblings.
 * Nodes enter through CreateNode, AddNode, Insert or InsertNode and leave through Remove or Clear,
 * which detach them; AddNode and InsertNode also assign the node's depth. The ITreeInfo given to
 * the constructor is passed to every node created here, and FindNodeById and FindNodeByIdAndPid
 * search depth first through each node's descendants.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CalveTor.Global;

namespace CalveTor.UI.Module.Analysis.Tree {
	/// <summary>
	/// 节点集合对象
	/// </summary>
	public sealed class TreeNodeCollection : IEnumerable<TreeNode>
	{
        private List<TreeNode> _treeNodes = new List<TreeNode>();
		
		private TreeNode _parentNode = null;

        private ITreeInfo _iTreeInfo = null;

		/// <summary>
		/// Returns the live list, so changes made through it bypass the BrotherNodes linking and
		/// depth setting done by the add and remove methods.
		/// </summary>
		public List<TreeNode> GetNodes()
		{
			return _treeNodes;
		}

		/// <summary>
		/// Replaces the list as given; the BrotherNodes of the new nodes are not changed.
		/// </summary>
		public void SetNodes(List<TreeNode> nodes)
		{
            _treeNodes = nodes;
		}
	
		/// <summary>
		/// 获取节点数目
		/// </summary>
		public int Count
		{
			get { return _treeNodes.Count; }
		}

		public TreeNode this[int index]
		{
			// An out-of-range index throws from the underlying List.
			get { return _treeNodes[index]; }
		}
		
		/// <summary>
		/// 该集合的父节点
		/// </summary>
		public TreeNode ParentNode
		{
            // Null for a top-level collection, which TreeNode treats as the top of the tree.
            get { return _parentNode; }
		}

        public TreeNodeCollection(TreeNode parentNode, ITreeInfo iTreeInfo)
		{
			_parentNode = parentNode;
            _iTreeInfo = iTreeInfo;
		}

		/// <summary>
		/// 在最后创建一个树节点
		/// </summary>
		/// <returns></returns>
		public TreeNode CreateNode()
		{
			// Does not set the depth, so the new node's Depth is computed on its first read; the
			// parent, if any, is marked as a catalog.
			TreeNode newNode = new TreeNode(_iTreeInfo);
			newNode.BrotherNodes = this;
			_treeNodes.Add(newNode);
			if(ParentNode != null) ParentNode.IsCatalog = true;
            return newNode;
		}

		/// <summary>
		/// 向最后添加一个树节点
		/// </summary>
		/// <returns></returns>
		public void AddNode(TreeNode newNode)
		{
			// The node is not removed from any collection it already belongs to, so callers must
			// detach it first. Only this node's depth is assigned and its descendants keep their
			// cached values; added under a parent whose Depth is 2, it gets 3.
			newNode.BrotherNodes = this;
            if (newNode.BrotherNodes.ParentNode == null)
                newNode.SetDepth(1);
            else
                newNode.SetDepth(newNode.BrotherNodes.ParentNode.Depth + 1);
			_treeNodes.Add(newNode);
		}

		/// <summary>
		/// 向指定位置开始插入一个结点
		/// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
		public TreeNode Insert(int index)
		{
			// An index equal to Count appends; a negative index passes this check and is then
			// rejected by List.Insert.
			if(index > _treeNodes.Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			
			TreeNode newNode = new TreeNode(_iTreeInfo);
			newNode.BrotherNodes = this;
			_treeNodes.Insert(index, newNode);
            return newNode;
		}

        /// <summary>
        /// 向指定位置开始插入一个结点
        /// </summary>
        /// <param name="newNode"></param>
        public void InsertNode(int index,TreeNode newNode)
        {
            if (index > _treeNodes.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            
            newNode.BrotherNodes = this;
            if (newNode.BrotherNodes.ParentNode == null)
                newNode.SetDepth(1);
            else
                newNode.SetDepth(newNode.BrotherNodes.ParentNode.Depth + 1);
            _treeNodes.Insert(index, newNode);
        }

		/// <summary>
		/// 移除一个树节点
		/// </summary>
		/// <param name="treeNode"></param>
		public void Remove(TreeNode treeNode)
		{
			if(treeNode == null)
				return;
			
			// A null node or one not held here is ignored; a removed node keeps its own children.
			if (!_treeNodes.Contains(treeNode))
				return;

            _treeNodes.Remove(treeNode);

			treeNode.BrotherNodes = null;
		}

		/// <summary>
		/// 移除所有的树节点
		/// </summary>
		public void Clear()
		{
            // Iterates over a copy because Remove changes _treeNodes, and changing a List while
            // enumerating it throws.
            List<TreeNode> nodes = new List<TreeNode>(_treeNodes);
			foreach (TreeNode child in nodes)
			{
                Remove(child);
			}
		}

        /// <summary>
        /// 查找指定的节点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TreeNode FindNodeById(string id)
        {
            return findNodeById(this, id);
        }

        /// <summary>
        /// 查找指定的节点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TreeNode FindNodeByIdAndPid(string id,string pid)
        {
            // Runs the same search as FindNodeById, but limited by pid as described in
            // DfsTreeNode.
            return findNodeById(this, id, pid);
        }

        /// <summary>
        /// 查找指定的节点
        /// </summary>
        /// <param name="treeNodeCollection"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private TreeNode findNodeById(TreeNodeCollection treeNodeCollection, string id, string pid = "")
        {
            try
            {
                // Searches each top-level node's subtree in order and returns the first match; any
                // exception gives null.
                foreach (TreeNode treeNode in treeNodeCollection)
                {
                    TreeNode foundNode = DfsTreeNode(treeNode, id, pid);
                    if (foundNode == null){

                    }else if (foundNode.Id == id)
                        return foundNode;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// dfs遍历节点树 查找指定节点
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private TreeNode DfsTreeNode(TreeNode treeNode, string id,string pid ="")
        {
            try
            {
                // The node passed in is returned on an Id match even when pid is set, so a match
                // at the top level ignores pid.
                if (treeNode.Id == id)
                    return treeNode;
                if (treeNode.ChildNodes != null && treeNode.ChildNodes.Count != 0)
                {
                    foreach (TreeNode child in treeNode.ChildNodes)
                    {
                        // With pid set, a match counts only below a node whose Id equals pid, and
                        // under that node every depth is searched without pid. Elsewhere, a child
                        // that matches directly is discarded by the findNode != child test and the
                        // search continues. For example, with R→P→X and R→Q→X and pid "P", only
                        // the X under P is returned.
                        if (!string.IsNullOrEmpty(pid))
                        {
                            if (treeNode.Id == pid)
                            {
                                TreeNode findNode = DfsTreeNode(child,id);
                                if (findNode != null)
                                    return findNode;
                            }
                            else
                            {
                                TreeNode findNode = DfsTreeNode(child, id, pid);
                                if (findNode != null && findNode != child)
                                    return findNode;
                            }
                        }
                        else
                        {
                            TreeNode findNode = DfsTreeNode(child, id);
                            if (findNode != null)
                                return findNode;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                return null;
            }
        }


		/// <summary>
		/// 获取指定树节点的位置索引
		/// </summary>
		/// <param name="treeNode"></param>
		/// <returns></returns>
		public int IndexOf(TreeNode treeNode)
		{
			// Matches by reference, since TreeNode does not override Equals.
			return _treeNodes.IndexOf(treeNode);
		}

		#region IEnumerable<TreeNode> 接口

		IEnumerator<TreeNode> IEnumerable<TreeNode>.GetEnumerator()
		{
			// Enumerates the live list, so adding or removing nodes during a foreach throws.
			return _treeNodes.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _treeNodes.GetEnumerator();
		}
		#endregion
    
	}
}
