using System.Collections.Generic;

namespace CalveTor.Data.DataCore.Analysis.Entity
{
    /// <summary>
    /// 板块树的一个节点：板块代码、上级板块代码、所在层级及子节点。
    /// Kid and KPid are the node's own id and its parent's in the drawn tree.
    /// </summary>
    public class BlockEntityBase
    {
        /// <summary>
        /// 节点ID
        /// </summary>
        public string Kid { get; set; }

        /// <summary>
        /// 上级节点ID
        /// </summary>
        public string KPid { get; set; }

        /// <summary>
        /// 板块代码
        /// </summary>
        public string BlockCode { get; set; }

        /// <summary>
        /// 上级板块代码
        /// </summary>
        public string PBlockCode { get; set; }

        /// <summary>
        /// 显示文字
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 层级，根为0
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 是否目录
        /// </summary>
        public bool IsCatalog { get; set; }

        /// <summary>
        /// 子节点
        /// </summary>
        public List<BlockEntityBase> ChildBlockList { get; set; }

        /// <summary>
        /// 是否有子节点
        /// </summary>
        public bool HasChild
        {
            get { return ChildBlockList != null && ChildBlockList.Count > 0; }
        }
    }
}
