namespace CalveTor.UI.Module.Analysis.Tree
{
    /// <summary>
    /// 树节点位置信息
    /// </summary>
    public class TreeNodePositionInfo
    {
        /// <summary>
        /// 树节点
        /// </summary>
        public TreeNode MyTreeNode;
        /// <summary>
        /// 位置类型 0：当前节点 1：后续兄弟节点 2：祖先节点后续兄弟节点 
        /// </summary>
        public int PositionType;
    }
}
