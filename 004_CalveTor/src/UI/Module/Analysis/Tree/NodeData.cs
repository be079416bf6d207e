/*
 * Holds the plain data for one tree node: its id and parent id, display name, flags, and status
 * values of the PortfolioNodeStatus and PortfolioNodeType types.
 */
namespace CalveTor.UI.Module.Analysis.Tree
{
    /// <summary>
    /// 树节点数据类
    /// </summary>
    public class NodeData
    {
        public string Id;
        /// <summary>
        /// The parent is referenced by its id string rather than by an object link.
        /// </summary>
        public string ParentId;
        public string Name;
        public bool IsCatalog;
        public bool HasLeaf;
        
        //以下新添加
        //内部编码
        public string InnerCode;
        //拼音
        public string PinYin;
        //分类：5股票组合节点，6股票节点
        public int Category;
        //标识
        public int Mark;
        //展开子节点
        public bool IsExpanding;
        //节点信息
        public string Info;
        public string Info2;
        //排序状态：0正常排序，1置顶排序
        public int SortIndex { get; set; }
        //是否按钮
        public bool IsButton;
        //是否合成指标
        public bool IsCombina;
        //节点状态
        public PortfolioNodeStatus NodeStatus;
        public PortfolioNodeType NodeType;
        public string code;
    }
}
