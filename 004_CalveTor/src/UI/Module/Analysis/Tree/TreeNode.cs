/*
 * Models one node of the analysis tree: its id and text, the images for its expand button and
 * three-state checkbox, display flags, and its place in the tree. A node reaches its parent only
 * through BrotherNodes, the collection that holds it, whose ParentNode is the parent. The
 * constructor creates ChildNodes with this node as parent, so ChildNodes is never null. NodeCheck
 * and NodeUnCheck push a state down to all descendants, collect the leaves that changed, and then
 * recompute each ancestor from its siblings. FindNext and FindPrevious walk the nodes in display
 * order, entering only expanded nodes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CalveTor.Global;


namespace CalveTor.UI.Module.Analysis.Tree {
	/// <summary>
	/// 一个树节点
	/// </summary>
	public sealed class TreeNode
	{
        private string _id;
        private string _text;
        private object _tag = null;

        /// <summary>
        /// Expand images come in plain and selected pairs; ExpandCollapseImage picks one pair from
        /// _isExpanded and the image from _selected.
        /// </summary>
        private Image _expandSelectedImage = null;
        private Image _collapseSelectedImage = null;

        private Image _expandImage = null;
        private Image _collapseImage = null;

        /// <summary>
        /// 选择节点前面的checkbox框选中的的图片
        /// </summary>
        private Image _checkBoxSelectImage = null;

        /// <summary>
        /// 半选中的图片
        /// </summary>
        private Image _checkBoxSemiSelectImage = null;
        /// <summary>
        /// Each check state has a plain and a hover image; CheckBoxImage and CheckBoxHoverImage
        /// choose by _checkType.
        /// </summary>
        private Image _checkBoxUnSelectImage = null;
        private Image _checkBoxSelect_hoverImage = null;
        private Image _checkBoxSemiSelect_hoverImage = null;
        private Image _checkBoxUnSelect_hoverImage = null;

        private Image _extraButtonImage;
        private Image _extraButtonSelectedImage;
        
        /// <summary>
        /// 是否显示CheckBox
        /// </summary>
		private bool _bShowCheckBox = false;

        private bool _focused = false;
        private bool _selected = false;
        private bool _hovered = false;

		/// <summary>
		/// Created in the constructor and never replaced; children point back here through their
		/// BrotherNodes.
		/// </summary>
		private TreeNodeCollection _childNodes = null;
		/// <summary>
		/// The collection this node belongs to; it is null until a TreeNodeCollection adds the node
		/// and null again after Remove.
		/// </summary>
		private TreeNodeCollection _brotherNodes = null;

        /// <summary>
        /// Holds only the last value that Index computed.
        /// </summary>
        private int _index = 0;

        private int _sortIndex = 0;
		
		/// <summary>
		/// 树节点的深度(根节点算1，子节点算2，.... )
		/// </summary>
        private int? _depth = null;

        /// <summary>
        /// 节点是否展开状态
        /// </summary>
        private bool _isExpanded = false;

        /// <summary>
        /// 树节点的CheckBox的状态
        /// </summary>
        private ECheckType _checkType = ECheckType.UnChecked;

        /// <summary>
        /// Set to true by TreeNodeCollection.CreateNode when a child is created under this node.
        /// </summary>
        private bool _isCatalog = false;

        /// <summary>
        /// 树节点是否有子节点
        /// </summary>
        private bool _hasLeaf = false;

        private Font _font = null;

        private int _mark = 0;

        private ITreeInfo _iTreeInfo = null;

        private bool _bGetDataBefore = false;
        /// <summary>
        /// Children created through ChildNodes receive this same ITreeInfo.
        /// </summary>
        public TreeNode(ITreeInfo iTreeInfo)
		{
            _iTreeInfo = iTreeInfo;
			_childNodes = new TreeNodeCollection(this,_iTreeInfo);
		}

        /// <summary>
        /// 节点id
        /// </summary>
        public string Id
        {
            get{return _id;}
            set{_id = value;}
        }

        /// <summary>
        /// 节点列表text
        /// </summary>
		public string Text
		{
            get{ return _text;}
            set{_text = value;}
		}

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// 节点被展开按钮
        /// </summary>
        public Image ExpandImage
        {
            // Write-only; the image is read back through ExpandCollapseImage and
            // GetCurrentExpandImageSize.
            set {
                this._expandImage = value; 
            }
        }
        /// <summary>
        /// 节点被折叠按钮
        /// </summary>
        public Image CollapseImage
        {
            set {
                this._collapseImage = value; 
            }
        }


        /// <summary>
        /// 节点被展开并选择按钮
        /// </summary>
        public Image ExpandSelectedImage
        {
            set {
                this._expandSelectedImage = value; 
            }
        }
        /// <summary>
        /// 节点被折叠并选择按钮
        /// </summary>
        public Image CollapseSelectedImage
        {
            set {
                this._collapseSelectedImage = value; 
            }
        }

        /// <summary>
        /// 选择节点前面的checkbox框选中的的图片
        /// </summary>
        public Image CheckBoxSelectImage
        {
            get
            {
                return this._checkBoxSelectImage;
            }
            set
            {
                _checkBoxSelectImage = value;
            }
        }

        /// <summary>
        /// CheckBox未选择状态
        /// </summary>
        public Image CheckBoxUnSelectImage
        {
            set
            {
                this._checkBoxUnSelectImage = value;
            }
        }

        /// <summary>
        /// CheckBox半选择状态
        /// </summary>
        public Image CheckBoxSemiSelectImage
        {
            set
            {
                this._checkBoxSemiSelectImage = value;
            }
        }

        public Image CheckBoxSelectHoverImage
        {
            set
            {
                this._checkBoxSelect_hoverImage = value;
            }
        }
        public Image CheckBoxUnSelectHoverImage
        {
            set
            {
                this._checkBoxUnSelect_hoverImage = value;
            }
        }
        public Image CheckBoxSemiSelectHoverImage
        {
            set
            {
                this._checkBoxSemiSelect_hoverImage = value;
            }
        }

        public Image ExtraButtonImage
        {
            get
            {
                return this._extraButtonImage;
            }
            set
            {
                _extraButtonImage = value;
            }
        }

        public Image ExtraButtonSelectedImage
        {
            get
            {
                return this._extraButtonSelectedImage;
            }
            set
            {
                _extraButtonSelectedImage = value;
            }
        }

        /// <summary>
        /// CheckBox是否显示
        /// </summary>
        public bool BShowCheckBox
        {
            get { return _bShowCheckBox; }
            set { _bShowCheckBox = value; }
        }

        public bool Focused
        {
            get{return _focused;}
            set{_focused = value;}
        }

        public bool Selected
        {
            get{return _selected;}
            set{_selected = value;}
        }
		
		public bool Hovered
		{
            get{return _hovered;}
            set{_hovered = value;}
		}

		public TreeNodeCollection ChildNodes
		{
            get { return _childNodes; }
		}

		public TreeNodeCollection BrotherNodes
		{
            get { return _brotherNodes; }
            set { _brotherNodes = value; }
		}

		public int Index
		{
			get 
			{ 
				// Recomputed by searching the sibling list on every call, so the cost grows with
				// the number of siblings. Returns -1 when the node is detached or missing from its
				// BrotherNodes list.
				if(BrotherNodes != null)
				{	
					_index = BrotherNodes.IndexOf(this);
					return _index;
				}
					
				return -1;
			}
		}

        public int SortIndex
        {
            get { return _sortIndex; }
            set { _sortIndex = value; }
        }

		public int Depth
		{
			get 
            { 
                // Computed only on the first read. Each ancestor that is itself held by a
                // collection adds 1, so a node in a top-level collection gets 0 and its grandchild
                // gets 2. AddNode and InsertNode assign 1 for top-level nodes and the parent's
                // Depth + 1 otherwise. A cached value is not refreshed when the node moves; only
                // SetDepth changes it.
                if(!_depth.HasValue)
				{
					int depth = 0;
					if(BrotherNodes!= null)
					{
						// The step expression reads parentNode.BrotherNodes only after the body
						// has confirmed it is not null, so the walk stops at the first ancestor
						// that has no collection.
						for(TreeNode parentNode = BrotherNodes.ParentNode; parentNode != null; parentNode = parentNode.BrotherNodes.ParentNode)
						{
							if(parentNode.BrotherNodes == null)
							{
								break;
							}

							depth ++;
						}
					}
					_depth = depth;
				}

				return _depth.Value; 
			}
		}

        /// <summary>
        /// 设置层次
        /// </summary>
        /// <param name="depth"></param>
        public void SetDepth(int depth)
        {
            // Replaces any cached or computed value; descendants keep their own cached depths.
            _depth = depth;
        }

        /// <summary>
        /// 节点是否展开状态
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded;}
            set { _isExpanded = value;}
        }

        /// <summary>
        /// 树节点的CheckBox的状态
        /// </summary>
        public ECheckType CheckType
        {
            get { return _checkType;}
            set{ _checkType = value; }
        }

        /// <summary>
        /// 节点字体
        /// </summary>
        public Font Font
        {
            get{return _font;}
            set{_font = value;}
        }

        /// <summary>
        /// IS Catalog
        /// </summary>
        public bool IsCatalog
        {
            get { return _isCatalog; }
            set { _isCatalog = value; }
        }

        /// <summary>
        /// 目录或项目下个数
        /// </summary>
        public int Category
        {
            get;
            set;
        }

        /// <summary>
        /// 不同状态的节点显示的折叠展开按钮不一样
        /// </summary>
        public Image ExpandCollapseImage
        {
            get
            {
                // An expanded, selected node returns _expandSelectedImage, and a collapsed,
                // unselected node returns _collapseImage; the result is null if the matching
                // setter was never called.
                if (_isExpanded)
                {
                    if (_selected)
                    {
                        return this._expandSelectedImage;
                    }
                    else
                    {
                        return this._expandImage;
                    }
                }
                else
                {
                    if (_selected)
                    {
                        return this._collapseSelectedImage;
                    }
                    else
                    {
                        return this._collapseImage;
                    }
                }
            }
        }

        /// <summary>
        /// 根据 checkbox的状态不同返回的 不同图片
        /// </summary>
        public Image CheckBoxImage
        {
            get
            {
                // Any value other than the three handled states falls back to the unchecked image.
                if (_checkType == ECheckType.Checked)
                {
                    return this._checkBoxSelectImage;
                }
                else if (_checkType == ECheckType.UnChecked)
                {
                    return this._checkBoxUnSelectImage;
                }
                else if (_checkType == ECheckType.SemiChecked)
                {
                    return this._checkBoxSemiSelectImage;
                }

                return _checkBoxUnSelectImage;

            }
        }

        public Image CheckBoxHoverImage
        {
            get
            {
                // Makes the same choice as CheckBoxImage, but from the hover images.
                if (_checkType == ECheckType.Checked)
                {
                    return this._checkBoxSelect_hoverImage;
                }
                else if (_checkType == ECheckType.UnChecked)
                {
                    return this._checkBoxUnSelect_hoverImage;
                }
                else if (_checkType == ECheckType.SemiChecked)
                {
                    return this._checkBoxSemiSelect_hoverImage;
                }

                return _checkBoxUnSelect_hoverImage;

            }
        }

        public bool IsGetDataBrefore
        {
            get { return _bGetDataBefore; }
            set { _bGetDataBefore = value; }
        }

        public bool HasLeaf
        {
            get { return _hasLeaf; }
            set { _hasLeaf = value; }
        }

        public int Mark
        {
            get { return _mark; }
            set { _mark = value; }
        }

        private bool _isButton;

        public bool IsButton
        {
            get { return _isButton; }
            set { _isButton = value; }
        }

        private string _info;

        public string Info
        {
            get { return _info; }
            set { _info = value; }
        }

         private string _info2;

         public string Info2
         {
             get { return _info2; }
             set { _info2 = value; }
         }

        private bool _showExtraButton;

        public bool ShowExtraButton
        {
            get { return _showExtraButton; }
            set { _showExtraButton = value; }
        }

        private bool _showTip;

        public bool ShowTip
        {
            get { return _showTip; }
            set { _showTip = value; }
        }

        private bool _showToolTip;

        public string InnerCode { get; set; }
        /// <summary>
        /// 是否是组合标的
        /// </summary>
        public bool IsCombina { get; set; }

        /// <summary>
        /// 组合节点状态
        /// </summary>
        public PortfolioNodeStatus NodeStatus { get; set; }

        /// <summary>
        /// 组合节点类型
        /// </summary>
        public PortfolioNodeType NodeType { get; set; }

        private bool _bShowBorder = false;
      
        private bool _bShowBgColor = false;

        /// <summary>
        /// 背景填充色
        /// </summary>
        private Brush _bgColorBrush = null;

        public bool BShowBorder
        {
            get { return _bShowBorder; }
            set { _bShowBorder = value; }
        }

        public bool BShowBgColor
        {
            get { return _bShowBgColor; }
            set { _bShowBgColor = value; }
        }

        /// <summary>
        /// 背景填充色
        /// </summary>
        public Brush BgColorBrush
        {
            get { return _bgColorBrush; }
            set { _bgColorBrush = value; }
        }

        public string code { get; set; }

		/// <summary>
		/// 获取当前节点的指定大小
		/// </summary>
		/// <returns></returns>
		public Size GetCurrentExpandImageSize()
		{
			// Reads only the non-selected images, even for a selected node, and throws
			// NullReferenceException if the needed image was never set.
			if(_isExpanded)
			{
				return this._expandImage.Size;
			}
			else
			{
				return this._collapseImage.Size;
			}
		}

		public Size GetCurrentCheckBoxImageSize()
		{
			// Any state other than Checked and UnChecked uses the size of the semi-checked image.
			if(_checkType == ECheckType.Checked)
			{
				return this._checkBoxSelectImage.Size;
			}
			else if(_checkType == ECheckType.UnChecked)
			{
				return this._checkBoxUnSelectImage.Size;
			}
            else
            { 
                return this._checkBoxSemiSelectImage.Size;
            }
		}

		/// <summary>
		/// 节点的选中操作，如果大于零级节点，选中后，该节点所有儿子节点全部选中
		/// </summary>
		/// <param name="checkedNodeList"></param>
		public void NodeCheck(ref List<TreeNode> checkedNodeList)
		{
			// The old state is saved before it is overwritten, so a leaf that was already Checked
			// is not added to the list again. Only leaves are ever added, never nodes that have
			// children.
			bool bChecked = _checkType == ECheckType.Checked;
			_checkType = ECheckType.Checked;
			if(ChildNodes != null && ChildNodes.Count != 0)
			{
				// Each child's call also re-evaluates this node and its ancestors from that
				// child's siblings. This node can therefore read SemiChecked while the loop runs,
				// and it ends Checked after the last child.
				foreach(TreeNode singleTreeNode in ChildNodes)
				{
					singleTreeNode.NodeCheck(ref checkedNodeList);
				}
			}
			else
			{
				if(!bChecked)
			        checkedNodeList.Add(this);
			}

            // Every sibling Checked makes the parent Checked; any other mix makes it SemiChecked.
            // For example, if parent P has leaves L1 Checked and L2 UnChecked, NodeCheck on L2
            // adds L2 to the list, sets P to Checked and then moves up to P's parent.
            if (this.BrotherNodes != null && this.BrotherNodes.Count != 0)
            {
                bool allChecked = true;
                foreach (TreeNode singleTreeNode in this.BrotherNodes)
                {
                    if (singleTreeNode.CheckType != ECheckType.Checked)
                    {
                        allChecked = false;
                        break;
                    }
                }
                if (this.BrotherNodes.ParentNode != null)
                {
                    this.BrotherNodes.ParentNode.CheckType = allChecked ? ECheckType.Checked : ECheckType.SemiChecked;
                    ParentNodeHalfCheckedStatus(this.BrotherNodes.ParentNode);
                }
            }

		}

        /// <summary>
        /// 父节点半选状态
        /// </summary>
        /// <param name="node"></param>
        private void ParentNodeHalfCheckedStatus(TreeNode node)
        {
            // Applies the sibling rule one level up and recurses until it reaches a collection
            // without a ParentNode; one SemiChecked sibling is enough to make the parent
            // SemiChecked.
            if (node.BrotherNodes != null && node.BrotherNodes.Count != 0)
            {
                bool allChecked = true;
                foreach (TreeNode singleTreeNode in node.BrotherNodes)
                {
                    if (singleTreeNode.CheckType != ECheckType.Checked)
                    {
                        allChecked = false;
                        break;
                    }
                }
                if (node.BrotherNodes.ParentNode != null)
                {
                    node.BrotherNodes.ParentNode.CheckType = allChecked ? ECheckType.Checked : ECheckType.SemiChecked;
                    ParentNodeHalfCheckedStatus(node.BrotherNodes.ParentNode);
                }
                
            }
        }

		/// <summary>
		/// 获取被checked的节点列表
		/// </summary>
		/// <param name="checkedNodeList"></param>
		public void GetCheckedTreeNodeList(ref List<TreeNode> checkedNodeList)
		{
			// Appends to the caller's list without clearing it first.
			GetCheckedTreeNodeList(this,ref checkedNodeList);
		}
		
		private void GetCheckedTreeNodeList(TreeNode node,ref List<TreeNode> checkedNodeList)
		{
            // Descends only through Checked or SemiChecked nodes, so an UnChecked subtree is
            // skipped entirely; only leaves that are fully Checked are added.
            if (node.CheckType == ECheckType.Checked || node.CheckType == ECheckType.SemiChecked)
            {
                if (node.ChildNodes != null && node.ChildNodes.Count != 0)
                {
                    foreach (TreeNode singleTreeNode in node.ChildNodes)
                    {
                        GetCheckedTreeNodeList(singleTreeNode, ref checkedNodeList);
                    }
                }
                else
                {
                    if (node.CheckType == ECheckType.Checked)
                        checkedNodeList.Add(node);
                }
            }
		}
		
		/// <summary>
		/// 节点的非选中操作，如果大于零级节点，非选中后，该节点所有儿子节点全部非选中
		/// </summary>
		/// <param name="unCheckedNodeList"></param>
		public void NodeUnCheck(ref List<TreeNode> unCheckedNodeList)
		{
			// Saves the old state so that only leaves whose state actually changes are reported,
			// then unchecks every descendant.
			bool bUnChecked = (_checkType == ECheckType.UnChecked);

			_checkType = ECheckType.UnChecked;
			if(ChildNodes != null && ChildNodes.Count != 0)
			{
				foreach (TreeNode singleTreeNode in ChildNodes)
				{
					singleTreeNode.NodeUnCheck(ref unCheckedNodeList);
				}
			}
			else
			{
				if(!bUnChecked)
				    unCheckedNodeList.Add(this);
			}
			
			// BrotherNodes is read here without a null test, so the node must be held by a
			// collection when this is called.
			bool allUnChecked = true;
            foreach (TreeNode singleTreeNode in this.BrotherNodes)
            {
                if (singleTreeNode.CheckType != ECheckType.UnChecked)
                {
                    allUnChecked = false;
                    break;
                }
            }
            if (this.BrotherNodes.ParentNode != null)
            {
                // The parent becomes UnChecked only when every sibling is UnChecked; a Checked or
                // SemiChecked sibling leaves it SemiChecked.
                this.BrotherNodes.ParentNode.CheckType = allUnChecked ? ECheckType.UnChecked : ECheckType.SemiChecked;
                ParentNodeHalfNoCheckedStatus(this.BrotherNodes.ParentNode);
            }
		}

        /// <summary>
        /// 父节点半未选状态
        /// </summary>
        /// <param name="node"></param>
        private void ParentNodeHalfNoCheckedStatus(TreeNode node)
        {
            // Climbs the same way as ParentNodeHalfCheckedStatus, but UnChecked is the state every
            // sibling must share.
            if (node.BrotherNodes != null && node.BrotherNodes.Count != 0)
            {
                //兄弟节点中是否存在 非未选状态
                bool allUnChecked = true;
                foreach (TreeNode singleTreeNode in node.BrotherNodes)
                {
                    if (singleTreeNode.CheckType != ECheckType.UnChecked)
                    {
                        allUnChecked = false;
                        break;
                    }
                }
                if (node.BrotherNodes.ParentNode != null)
                {
                    node.BrotherNodes.ParentNode.CheckType = allUnChecked ? ECheckType.UnChecked : ECheckType.SemiChecked;
                    ParentNodeHalfNoCheckedStatus(node.BrotherNodes.ParentNode);
                }

            }
        }

		/// <summary>
		/// 查找下一个节点
		/// </summary>
		/// <returns></returns>
		public TreeNode FindNext()
		{
			//如果当前节点有儿子节点且当前节点展开了则返回第一个儿子节点
			if(ChildNodes != null && ChildNodes.Count != 0 && _isExpanded)
			{
				return ChildNodes[0];
			}
			
			//否则查找兄弟节点
			return FindNextBrotherNode(this);
		}

		/// <summary>
		/// 查找前一个节点
		/// </summary>
		/// <returns></returns>
		public TreeNode FindPrevious()
		{
			// Returns the node shown just above this one: the deepest visible last descendant of
			// the previous sibling, or the parent when this is the first child. Returns null for
			// the first top-level node or a detached node.
			if(BrotherNodes == null)
				return null;
			
			int index = Index - 1;
			if(index < 0)
			{
				if(BrotherNodes.ParentNode != null)
				{
					return	BrotherNodes.ParentNode;
				}
				
				return null;
			}
			
			if(index >= BrotherNodes.Count)
				return null;
			
			TreeNode eItem = BrotherNodes[index];
			
			// If the previous sibling S is expanded and its last child T is collapsed, the result
			// is T; if S is collapsed, the result is S.
			return FindLastChild(eItem);
		}

		/// <summary>
		/// 判断当前节点是否有儿子节点
		/// </summary>
		/// <returns></returns>
		public bool HasChildNodes()
		{
			if(ChildNodes != null && ChildNodes.Count != 0)
				return true;
			
			return false;
		}

		/// <summary>
		/// 展开当前控件的父亲节点
		/// </summary>
		/// <returns></returns>
		public bool ExpandParent()
		{
			// Marks every ancestor as expanded. Returns false if this node or any ancestor is
			// detached, and true once a node in a collection without a parent is reached.
			if(BrotherNodes == null)
				return false;
			
			if(BrotherNodes.ParentNode == null)
				return true;
			
			BrotherNodes.ParentNode.IsExpanded = true;

			return BrotherNodes.ParentNode.ExpandParent();
		}

		/// <summary>
		/// 查找当前被选中节点的根节点
		/// </summary>
		/// <returns></returns>
		public TreeNode FindMyRootNode()
		{
            try{
			// Climbs through ParentNode to the topmost ancestor; if anything throws on the way,
			// the current node is returned.
			if(BrotherNodes != null && BrotherNodes.ParentNode != null)
			{
				return BrotherNodes.ParentNode.FindMyRootNode();
			}
			
			return this;
            }catch(Exception){
                // 节点异常
                return this;
            }
		}
		
		/// <summary>
		/// Compares Depth, computing it when not yet cached, and climbs one parent at a time
		/// until it reaches a node whose depth is not greater than depth.
		/// </summary>
		public TreeNode FindMyRootNode(int depth)
		{
            try
            {
                // For example, with depth 1 and ancestors whose Depth values are 3, 2 and 1, it
                // climbs twice and returns the ancestor at Depth 1.
                if (BrotherNodes != null && BrotherNodes.ParentNode != null && this.Depth > depth)
                {
                    return BrotherNodes.ParentNode.FindMyRootNode(depth);
                }

                return this;
            }
            catch (Exception)
            {
                // 节点异常
                return this;
            }
		}

        public bool CheckIsParent(string pId)
        {
            // Tests every ancestor, not only the direct parent, using exact string equality on Id.
            if (BrotherNodes != null && BrotherNodes.ParentNode != null)
            {
                if (BrotherNodes.ParentNode.Id == pId)
                    return true;
                else
                    return BrotherNodes.ParentNode.CheckIsParent(pId);
            }

            return false;
        }

        public string GetParentNodeId()
        {
            // Returns an empty string rather than null when there is no parent.
            if (BrotherNodes != null && BrotherNodes.ParentNode != null)
            {
                return BrotherNodes.ParentNode.Id;
            }

            return "";
        }

        public TreeNode GetParentNode()
        {
            return BrotherNodes != null ? BrotherNodes.ParentNode : null;
        }

		private TreeNode FindNextBrotherNode(TreeNode node)
		{
			// When the node is the last sibling, the result is the next sibling of the nearest
			// ancestor that has one. For example, the last child of P gives P's next sibling Q, or
			// null at the end of the tree.
			if(node == null || node.BrotherNodes == null)
				return null;
			
			int index = node.Index + 1;
			if(index >= node.BrotherNodes.Count)
			{
				if(node.BrotherNodes.ParentNode != null)
				{
					return	FindNextBrotherNode(node.BrotherNodes.ParentNode);
				}

				return null;
			}

			if(index >= node.BrotherNodes.Count)
				return null;
			
			return node.BrotherNodes[index];
		}

		private TreeNode FindLastChild(TreeNode node)
		{
			// Follows last children downward only while each node is expanded, so the result is
			// the last visible node.
			if(node.ChildNodes != null && node.ChildNodes.Count != 0 && node._isExpanded)
			{
				TreeNode eTreeNode = node.ChildNodes[node.ChildNodes.Count-1];
				return FindLastChild(eTreeNode);
			}
			else
			{
				return node;
			}
		}
	}
}
