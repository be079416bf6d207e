using System.Collections.Generic;

namespace CalveTor.UI.Module.Analysis.Tree
{
    /// <summary>
    /// Selection set for tree nodes. Membership and each node's Selected flag are kept together:
    /// Add sets it, Remove and Clear reset it. The hover list is tracked separately and never
    /// affects selection.
    /// </summary>
    public class SelectedNodeCollection : ICollection<TreeNode>
    {
        private List<TreeNode> _selectedNodes;
        private List<TreeNode> _hoverNodeList;

        public SelectedNodeCollection()
        {
            _selectedNodes = new List<TreeNode>();
        }

        /// <summary>
        /// Returns the live backing list, not a copy, so changes made through it skip the Selected
        /// flag updates done here.
        /// </summary>
        public List<TreeNode> GetNodeList()
        {
            return _selectedNodes;
        }
        
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<TreeNode> GetEnumerator()
        {
            return _selectedNodes.GetEnumerator();
        }

        // Summary:
        //     Returns an enumerator that iterates through a collection.
        //
        // Returns:
        //     An System.Collections.IEnumerator object that can be used to iterate through
        //     the collection.
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _selectedNodes.GetEnumerator();
        }

        /// <summary>
        /// Adds an element to the collection.
        /// </summary>
        /// <param name="item">The element to add.</param>
        public void Add(TreeNode item)
        {
            // The list can only be null if it was set to null elsewhere, since the constructor
            // always creates it; this guard keeps Add working either way.
            if(_selectedNodes == null)
            {
                _selectedNodes = new List<TreeNode>();
            }

            // Duplicates are ignored, so adding the same node twice leaves Count unchanged.
            if(!_selectedNodes.Contains(item))
            {
                _selectedNodes.Add(item);
            }

            // Every selected node gets its flag set again, not only the new one, so a flag that
            // was reset outside this class is restored on the next Add.
            foreach (var selectedNode in _selectedNodes)
            {
                selectedNode.Selected = true;
            }
        }

        /// <summary>
        /// 悬停列表
        /// </summary>
        /// <param name="item"></param>
        /// <param name="clickType"></param>
        public void HoverNodeList(TreeNode item, EPosition clickType)
        {
            if (_hoverNodeList == null) _hoverNodeList = new List<TreeNode>();
            if (_hoverNodeList.Count > 0)
            {
                foreach (var hoverNode in _hoverNodeList)
                {
                    hoverNode.Hovered = false;
                }

                _hoverNodeList.Clear();
            }
            if(clickType == EPosition.CheckBox)
            {
                item.Hovered = true;
                _hoverNodeList.Add(item);
            }
        }
        
        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            if(_selectedNodes != null)
            {
                // Flags are reset before the list is emptied; clearing first would leave nodes
                // still drawn as selected.
                foreach (var onechecked in _selectedNodes)
                {
                    onechecked.Selected = false;
                }
                _selectedNodes.Clear();
            }
        }


        /// <summary>
        /// Empties both lists and releases their spare capacity without touching the Selected or
        /// Hovered flags, so nodes keep whatever state they were last drawn with.
        /// </summary>
        public void Dispose()
        {
            if(_selectedNodes != null)
            {
                _selectedNodes.Clear();
                _selectedNodes.TrimExcess();
            }

            if(_hoverNodeList != null)
            {
                _hoverNodeList.Clear();
                _hoverNodeList.TrimExcess();
            }
        }

        /// <summary>
        /// Determines whether [contains] [the specified item].
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns><c>true</c> if [contains] [the specified item]; otherwise, <c>false</c>.</returns>
        public bool Contains(TreeNode item)
        {
            if (_selectedNodes == null)
                return false;

            return _selectedNodes.Contains(item);
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(TreeNode[] array, int arrayIndex)
        {
            if(_selectedNodes != null)
            {
                _selectedNodes.CopyTo(array, arrayIndex);
            }
        }
        
        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public bool Remove(TreeNode item)
        {
            if(_selectedNodes != null)
            {
                // The item must be in the list, so the Selected flag of a node this collection
                // never held is left as it is.
                if (!_selectedNodes.Contains(item))
                {
                    return false;
                }

                _selectedNodes.Remove(item);
                item.Selected = false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get 
            {
                return _selectedNodes == null ? 0 : _selectedNodes.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly { get; private set; }
    }
}
